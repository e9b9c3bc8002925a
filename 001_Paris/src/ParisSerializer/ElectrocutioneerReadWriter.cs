/*
 * Maps Electrocutioneer onto the enemy base read-writer without adding fields: Read and Write
 * leave all the bytes to the base, so either SerializingInstances value gives the same record.
 * Read supplies a new Electrocutioneer when given null, and GetDendencies adds this read-writer's
 * name and source path to the base list.
 */
using System;
using System.Collections.Generic;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Game.Actor;
using Paris.Game.Actor.Deco;
using Paris.Game;
using Paris.Game.Data;
using System.IO;

namespace ParisSerializer
{
    public class ElectrocutioneerReadWriter : ParisSerializer.EnemyReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Electrocutioneer";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Electrocutioneer();
            }
            // Runs on the already created Electrocutioneer, so the cast that follows holds even
            // when the caller passed null.
            base.Read(reader, ref obj);

            Electrocutioneer obj1 = (Electrocutioneer)obj;

            if (ParisObject.SerializingInstances)
            {
            }
        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            
            Electrocutioneer obj1 = (Electrocutioneer)obj;

            if (ParisObject.SerializingInstances)
            {
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            Electrocutioneer obj1 = (Electrocutioneer)obj;
            // Starts from the base list, so the enemy dependencies come first.
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.ElectrocutioneerReadWriter");
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\ElectrocutioneerSerializer.cs");
            return deps;
        }
        #endregion
    }
}
