/*
 * Serializes a Floater's movement tuning after the base enemy fields: bounce, fly, hover and idle
 * timings and speeds plus a captain flag. The two SerializingInstances branches are the same, so
 * the record has one shape, eleven 4-byte floats and a 1-byte bool, 45 bytes past the base. Read
 * and Write list the fields in the same order, and that order is the only thing tying a byte to a
 * field.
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
    public class FloaterReadWriter : ParisSerializer.EnemyReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Floater";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Floater();
            }
            // obj is already a Floater here, so the base reads its enemy fields into this object
            // before the Floater fields are read from the bytes that follow.
            base.Read(reader, ref obj);

            Floater obj1 = (Floater)obj;

            if (ParisObject.SerializingInstances)
            {
                obj1.BounceFactor = reader.ReadSingle();
                obj1.FlyAccel = reader.ReadSingle();
                // FlyDurationMax comes before FlyDurationMin in the stream; swapping these two
                // lines in only one of Read or Write would exchange the values without any error,
                // since both are floats.
                obj1.FlyDurationMax = reader.ReadSingle();
                obj1.FlyDurationMin = reader.ReadSingle();
                obj1.FlySpeed = reader.ReadSingle();
                obj1.HoverAccel = reader.ReadSingle();
                obj1.HoverPauseDuration = reader.ReadSingle();
                obj1.HoverReverseDuration = reader.ReadSingle();
                obj1.HoverSpeed = reader.ReadSingle();
                obj1.IdleAccel = reader.ReadSingle();
                obj1.IdleDuration = reader.ReadSingle();
                // The single bool is last and takes one byte; moving it would shift every float
                // after its new position.
                obj1.IsCaptainFloater = reader.ReadBoolean();
            }
            else
            {
                obj1.BounceFactor = reader.ReadSingle();
                obj1.FlyAccel = reader.ReadSingle();
                obj1.FlyDurationMax = reader.ReadSingle();
                obj1.FlyDurationMin = reader.ReadSingle();
                obj1.FlySpeed = reader.ReadSingle();
                obj1.HoverAccel = reader.ReadSingle();
                obj1.HoverPauseDuration = reader.ReadSingle();
                obj1.HoverReverseDuration = reader.ReadSingle();
                obj1.HoverSpeed = reader.ReadSingle();
                obj1.IdleAccel = reader.ReadSingle();
                obj1.IdleDuration = reader.ReadSingle();
                obj1.IsCaptainFloater = reader.ReadBoolean();
            }

        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            // Writing base fields first matches the order in which Read consumes them.
            base.Write(writer, obj);
            
            Floater obj1 = (Floater)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(obj1.BounceFactor);
                writer.Write(obj1.FlyAccel);
                writer.Write(obj1.FlyDurationMax);
                writer.Write(obj1.FlyDurationMin);
                writer.Write(obj1.FlySpeed);
                writer.Write(obj1.HoverAccel);
                writer.Write(obj1.HoverPauseDuration);
                writer.Write(obj1.HoverReverseDuration);
                writer.Write(obj1.HoverSpeed);
                writer.Write(obj1.IdleAccel);
                writer.Write(obj1.IdleDuration);
                // Must stay the last value, matching the read of IsCaptainFloater.
                writer.Write(obj1.IsCaptainFloater);
            }
            else
            {
                writer.Write(obj1.BounceFactor);
                writer.Write(obj1.FlyAccel);
                writer.Write(obj1.FlyDurationMax);
                writer.Write(obj1.FlyDurationMin);
                writer.Write(obj1.FlySpeed);
                writer.Write(obj1.HoverAccel);
                writer.Write(obj1.HoverPauseDuration);
                writer.Write(obj1.HoverReverseDuration);
                writer.Write(obj1.HoverSpeed);
                writer.Write(obj1.IdleAccel);
                writer.Write(obj1.IdleDuration);
                writer.Write(obj1.IsCaptainFloater);
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            Floater obj1 = (Floater)obj;
            // The base list is extended in place and returned, so base entries come first.
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.FloaterReadWriter");
            // Backslashes in this literal are escaped, so the stored path uses single backslashes.
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\FloaterSerializer.cs");
            return deps;
        }
        #endregion
    }
}
