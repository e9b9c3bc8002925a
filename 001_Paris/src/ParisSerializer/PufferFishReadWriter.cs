/*
 * Converts Paris.Game.Actor.PufferFish to and from a flat binary stream by building on
 * EnemyReadWriter. Read and Write each handle the inherited enemy fields through the base class
 * first, then fourteen PufferFish values in one fixed order. Both methods branch on the static
 * ParisObject.SerializingInstances flag, but here both branches carry the same fields, so the
 * stream layout is the same either way. GetDendencies extends the base list with the names this
 * reader-writer relies on.
 */
#region Using Statements

using System.Collections.Generic;

using System.IO;
using System.Linq.Expressions;

using Microsoft.Xna.Framework;

using Paris;
#endregion

namespace ParisSerializer
{
    public class PufferFishReadWriter : EnemyReadWriter
    {
        /// <summary>
        /// Returns the full namespace-qualified name of the class this reader-writer handles.
        /// </summary>
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.PufferFish";
        }

        /// <summary>
        /// Fills obj from the stream. If obj is null, a new PufferFish is created and handed back
        /// through the ref parameter; otherwise the existing object is filled in place.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
                obj = new Paris.Game.Actor.PufferFish();

            // The base fields come first in the stream, so this call must run before any
            // PufferFish value is read. Write calls base.Write first for the same reason.
            base.Read(reader, ref obj);

            // The cast throws InvalidCastException if a non-null obj of another type was passed
            // in.
            Paris.Game.Actor.PufferFish objTyped = (Paris.Game.Actor.PufferFish)obj;

            // The order of these reads must match Write exactly, because the stream holds no field
            // names. A swapped or missing line shifts every later value.
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                objTyped.BounceFactor = reader.ReadSingle();
                objTyped.FlyAccel = reader.ReadSingle();
                objTyped.FlyDurationMax = reader.ReadSingle();
                objTyped.FlyDurationMin = reader.ReadSingle();
                objTyped.FlySpeed = reader.ReadSingle();
                objTyped.HoverAccel = reader.ReadSingle();
                objTyped.HoverPauseDuration = reader.ReadSingle();
                objTyped.HoverReverseDuration = reader.ReadSingle();
                objTyped.HoverSpeed = reader.ReadSingle();
                objTyped.IdleAccel = reader.ReadSingle();
                objTyped.IdleDuration = reader.ReadSingle();
                // RegenAmountHP and SpikesAtDeath are the two 4-byte ints and the other twelve
                // values are 4-byte floats, so this block consumes 56 bytes after the base fields
                // in both branches.
                objTyped.RegenAmountHP = reader.ReadInt32();
                objTyped.RegenDelay = reader.ReadSingle();
                objTyped.SpikesAtDeath = reader.ReadInt32();
            }
            else
            {
                // Same fields and order as the branch above; each branch must stay in step with
                // the matching branch of Write.
                objTyped.BounceFactor = reader.ReadSingle();
                objTyped.FlyAccel = reader.ReadSingle();
                objTyped.FlyDurationMax = reader.ReadSingle();
                objTyped.FlyDurationMin = reader.ReadSingle();
                objTyped.FlySpeed = reader.ReadSingle();
                objTyped.HoverAccel = reader.ReadSingle();
                objTyped.HoverPauseDuration = reader.ReadSingle();
                objTyped.HoverReverseDuration = reader.ReadSingle();
                objTyped.HoverSpeed = reader.ReadSingle();
                objTyped.IdleAccel = reader.ReadSingle();
                objTyped.IdleDuration = reader.ReadSingle();
                objTyped.RegenAmountHP = reader.ReadInt32();
                objTyped.RegenDelay = reader.ReadSingle();
                objTyped.SpikesAtDeath = reader.ReadInt32();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            Paris.Game.Actor.PufferFish objTyped = (Paris.Game.Actor.PufferFish)obj;

            // Each writer.Write overload picks its encoding from the property's static type. If a
            // property changes between float and int, the layout changes and the matching
            // ReadSingle or ReadInt32 call must change with it.
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write(objTyped.BounceFactor);
                writer.Write(objTyped.FlyAccel);
                writer.Write(objTyped.FlyDurationMax);
                writer.Write(objTyped.FlyDurationMin);
                writer.Write(objTyped.FlySpeed);
                writer.Write(objTyped.HoverAccel);
                writer.Write(objTyped.HoverPauseDuration);
                writer.Write(objTyped.HoverReverseDuration);
                writer.Write(objTyped.HoverSpeed);
                writer.Write(objTyped.IdleAccel);
                writer.Write(objTyped.IdleDuration);
                writer.Write(objTyped.RegenAmountHP);
                writer.Write(objTyped.RegenDelay);
                writer.Write(objTyped.SpikesAtDeath);
            }
            else
            {
                writer.Write(objTyped.BounceFactor);
                writer.Write(objTyped.FlyAccel);
                writer.Write(objTyped.FlyDurationMax);
                writer.Write(objTyped.FlyDurationMin);
                writer.Write(objTyped.FlySpeed);
                writer.Write(objTyped.HoverAccel);
                writer.Write(objTyped.HoverPauseDuration);
                writer.Write(objTyped.HoverReverseDuration);
                writer.Write(objTyped.HoverSpeed);
                writer.Write(objTyped.IdleAccel);
                writer.Write(objTyped.IdleDuration);
                writer.Write(objTyped.RegenAmountHP);
                writer.Write(objTyped.RegenDelay);
                writer.Write(objTyped.SpikesAtDeath);
            }
        }

        /// <summary>
        /// Starts from the base list and appends this reader-writer's own name and a serializer
        /// source path. PufferFish stores no enum values, so nothing else is added.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.PufferFish objTyped = (Paris.Game.Actor.PufferFish)obj;

            List<string> ret = base.GetDendencies(obj);
            ret.Add("ParisSerializer.PufferFishReadWriter");ret.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\PufferFishSerializer.cs");
            return ret;
        }
   }
}
