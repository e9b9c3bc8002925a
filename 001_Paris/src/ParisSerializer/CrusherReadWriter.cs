/*
 * Serializes a Crusher's charge and return tuning and its debris animation set name after the base
 * enemy fields, and lists its dependencies, including the data file named by that set. Both
 * SerializingInstances branches use one layout, five floats around a length-prefixed string, so
 * the flag does not change the bytes.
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
    public class CrusherReadWriter : ParisSerializer.EnemyReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Crusher";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Crusher();
            }
            // Called only once obj holds a Crusher, so the base works on this object and the cast
            // below succeeds.
            base.Read(reader, ref obj);

            Crusher obj1 = (Crusher)obj;

            if (ParisObject.SerializingInstances)
            {
                obj1.ChargeAccel = reader.ReadSingle();
                obj1.ChargeSpeed = reader.ReadSingle();
                // BinaryReader.ReadString reads the length prefix that BinaryWriter.Write(string)
                // emits; a value saved as null comes back as an empty string.
                obj1.CrushDebrisAnimationSet = reader.ReadString();
                obj1.ReturnAccel = reader.ReadSingle();
                obj1.ReturnDelay = reader.ReadSingle();
                obj1.ReturnSpeed = reader.ReadSingle();
            }
            else
            {
                obj1.ChargeAccel = reader.ReadSingle();
                obj1.ChargeSpeed = reader.ReadSingle();
                obj1.CrushDebrisAnimationSet = reader.ReadString();
                obj1.ReturnAccel = reader.ReadSingle();
                obj1.ReturnDelay = reader.ReadSingle();
                obj1.ReturnSpeed = reader.ReadSingle();
            }
        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            
            Crusher obj1 = (Crusher)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(obj1.ChargeAccel);
                writer.Write(obj1.ChargeSpeed);
                // BinaryWriter.Write(string) throws on null, so null is stored as an empty string,
                // and the loaded object then holds "" rather than null.
                writer.Write(obj1.CrushDebrisAnimationSet == null ? "" : obj1.CrushDebrisAnimationSet);
                writer.Write(obj1.ReturnAccel);
                writer.Write(obj1.ReturnDelay);
                writer.Write(obj1.ReturnSpeed);
            }
            else
            {
                writer.Write(obj1.ChargeAccel);
                writer.Write(obj1.ChargeSpeed);
                writer.Write(obj1.CrushDebrisAnimationSet == null ? "" : obj1.CrushDebrisAnimationSet);
                writer.Write(obj1.ReturnAccel);
                writer.Write(obj1.ReturnDelay);
                writer.Write(obj1.ReturnSpeed);
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            Crusher obj1 = (Crusher)obj;
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.CrusherReadWriter");
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\CrusherSerializer.cs");
            // Null and empty set names add nothing; a name such as Rocks.xml adds the path
            // Data\Rocks.xml, since the escaped literal is a single backslash at run time.
            if (obj1.CrushDebrisAnimationSet != null && obj1.CrushDebrisAnimationSet.Length > 0)
            {
                deps.Add("Data\\" + obj1.CrushDebrisAnimationSet);
            }
            return deps;
        }
        #endregion
    }
}
