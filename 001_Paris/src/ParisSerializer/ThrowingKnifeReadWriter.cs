/*
 * Converts Paris.Game.Actor.Projectiles.ThrowingKnife to and from a binary stream on top of
 * Actor2dReadWriter, so the fields that precede the knife's own come from that base rather than
 * from an enemy reader-writer. Seven values follow: three animation ints and four floats. They
 * appear in the same order in both branches of the ParisObject.SerializingInstances test, which
 * gives 28 bytes either way.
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
    public class ThrowingKnifeReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            // The knife is in the Projectiles sub-namespace, so the returned name has one more
            // segment than the actor types handled by the other reader-writers.
            return "Paris.Game.Actor.Projectiles.ThrowingKnife";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // A null obj is replaced by a new ThrowingKnife that is returned through ref; an
            // object that is passed in is filled in place.
            if (obj == null)
                obj = new Paris.Game.Actor.Projectiles.ThrowingKnife();

            // The base actor fields come first in the stream, mirroring the base.Write call at the
            // start of Write.
            base.Read(reader, ref obj);

            Paris.Game.Actor.Projectiles.ThrowingKnife objTyped = (Paris.Game.Actor.Projectiles.ThrowingKnife)obj;

            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                // Ints and floats alternate unevenly here, so each ReadInt32 or ReadSingle must
                // pair with a property of the same type in Write. Both types take four bytes, so a
                // mismatch does not shift later fields; it reinterprets the bits of that one
                // value.
                objTyped.BouncingAnimation = reader.ReadInt32();
                objTyped.BouncingIntensity = reader.ReadSingle();
                objTyped.DeathAnimation = reader.ReadInt32();
                objTyped.DeathBlinkDuration = reader.ReadSingle();
                objTyped.DeathBlinkStart = reader.ReadSingle();
                objTyped.GravityFactor = reader.ReadSingle();
                objTyped.IdleAnimation = reader.ReadInt32();
            }
            else
            {
                objTyped.BouncingAnimation = reader.ReadInt32();
                objTyped.BouncingIntensity = reader.ReadSingle();
                objTyped.DeathAnimation = reader.ReadInt32();
                objTyped.DeathBlinkDuration = reader.ReadSingle();
                objTyped.DeathBlinkStart = reader.ReadSingle();
                objTyped.GravityFactor = reader.ReadSingle();
                objTyped.IdleAnimation = reader.ReadInt32();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            Paris.Game.Actor.Projectiles.ThrowingKnife objTyped = (Paris.Game.Actor.Projectiles.ThrowingKnife)obj;

            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                // The same seven fields, in Read's order.
                writer.Write(objTyped.BouncingAnimation);
                writer.Write(objTyped.BouncingIntensity);
                writer.Write(objTyped.DeathAnimation);
                writer.Write(objTyped.DeathBlinkDuration);
                writer.Write(objTyped.DeathBlinkStart);
                writer.Write(objTyped.GravityFactor);
                writer.Write(objTyped.IdleAnimation);
            }
            else
            {
                writer.Write(objTyped.BouncingAnimation);
                writer.Write(objTyped.BouncingIntensity);
                writer.Write(objTyped.DeathAnimation);
                writer.Write(objTyped.DeathBlinkDuration);
                writer.Write(objTyped.DeathBlinkStart);
                writer.Write(objTyped.GravityFactor);
                writer.Write(objTyped.IdleAnimation);
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.Projectiles.ThrowingKnife objTyped = (Paris.Game.Actor.Projectiles.ThrowingKnife)obj;

            List<string> ret = base.GetDendencies(obj);
            // Appends the reader-writer name and a serializer source path that includes the
            // Projectiles folder; no enum type is added.
            ret.Add("ParisSerializer.ThrowingKnifeReadWriter");ret.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Projectiles\\ThrowingKnifeSerializer.cs");
            return ret;
        }
   }
}
