/*
 * Serializes a WheelDeco's rotation speed after the base Actor2d fields, and in the instance
 * layout its environment type too. With ParisObject.SerializingInstances set the record adds an
 * Int32 then a float, 8 bytes; otherwise only the float, 4 bytes.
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
    public class WheelDecoReadWriter : ParisSerializer.Actor2dReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Deco.WheelDeco";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new WheelDeco();
            }
            base.Read(reader, ref obj);

            WheelDeco obj1 = (WheelDeco)obj;

            if (ParisObject.SerializingInstances)
            {
                // Environment type comes before rotation speed here, so a record written without
                // the flag and read with it would take the speed's bytes as the environment type.
                obj1.EnvironmentType = (Paris.Engine.Scene.EnvironmentTypes)reader.ReadInt32();
                obj1.RotationSpeed = reader.ReadSingle();
            }
            else
            {
                obj1.RotationSpeed = reader.ReadSingle();
            }

        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            
            WheelDeco obj1 = (WheelDeco)obj;

            if (ParisObject.SerializingInstances)
            {
                // Cast to Int32 so the enum takes the 4 bytes ReadInt32 expects.
                writer.Write((Int32)obj1.EnvironmentType);
                writer.Write(obj1.RotationSpeed);
            }
            else
            {
                writer.Write(obj1.RotationSpeed);
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            WheelDeco obj1 = (WheelDeco)obj;
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.WheelDecoReadWriter");
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Deco\\WheelDecoSerializer.cs");
            // Listed because the instance layout stores a value of this enum.
            deps.Add("Paris.Engine.Scene.EnvironmentTypes");
            return deps;
        }
        #endregion
    }
}
