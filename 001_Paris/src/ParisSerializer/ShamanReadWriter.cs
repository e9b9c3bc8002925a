/*
 * Converts Paris.Game.Actor.Shaman to and from a binary stream on top of EnemyReadWriter. The base
 * enemy fields come first, then GhostPlaySpeed, InitialDelay, IsGhost, ShootBulletCount,
 * ShootDelay and the three components of ShootOffset. Both branches of the
 * ParisObject.SerializingInstances test carry the same fields in the same order, so the layout
 * does not vary with the flag.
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
    public class ShamanReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Shaman";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
                obj = new Paris.Game.Actor.Shaman();

            // Base fields precede the shaman's in the stream and must be consumed first.
            base.Read(reader, ref obj);

            Paris.Game.Actor.Shaman objTyped = (Paris.Game.Actor.Shaman)obj;

            float shootOffsetX    , shootOffsetY, shootOffsetZ;
            // The layout is two floats, a 1-byte bool, an int, a float and three offset floats: 29
            // bytes after the base fields.
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                objTyped.GhostPlaySpeed = reader.ReadSingle();
                objTyped.InitialDelay = reader.ReadSingle();
                // IsGhost takes one byte. Moving it relative to a 4-byte field in only one of Read
                // and Write would misalign every value after it.
                objTyped.IsGhost = reader.ReadBoolean();
                objTyped.ShootBulletCount = reader.ReadInt32();
                objTyped.ShootDelay = reader.ReadSingle();

                // The components are collected into temporaries and combined into one Vector3, in
                // the X, Y, Z order that Write uses.
                shootOffsetX    = reader.ReadSingle();
                shootOffsetY    = reader.ReadSingle();
                shootOffsetZ    = reader.ReadSingle();
                objTyped.ShootOffset = new Vector3(shootOffsetX, shootOffsetY, shootOffsetZ);
            }
            else
            {
                objTyped.GhostPlaySpeed = reader.ReadSingle();
                objTyped.InitialDelay = reader.ReadSingle();
                objTyped.IsGhost = reader.ReadBoolean();
                objTyped.ShootBulletCount = reader.ReadInt32();
                objTyped.ShootDelay = reader.ReadSingle();

                shootOffsetX    = reader.ReadSingle();
                shootOffsetY    = reader.ReadSingle();
                shootOffsetZ    = reader.ReadSingle();
                objTyped.ShootOffset = new Vector3(shootOffsetX, shootOffsetY, shootOffsetZ);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            Paris.Game.Actor.Shaman objTyped = (Paris.Game.Actor.Shaman)obj;

            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write(objTyped.GhostPlaySpeed);
                writer.Write(objTyped.InitialDelay);
                // Written with the bool overload, which takes one byte, to match ReadBoolean in
                // Read.
                writer.Write(objTyped.IsGhost);
                writer.Write(objTyped.ShootBulletCount);
                writer.Write(objTyped.ShootDelay);
                writer.Write(objTyped.ShootOffset.X);
                writer.Write(objTyped.ShootOffset.Y);
                writer.Write(objTyped.ShootOffset.Z);
            }
            else
            {
                writer.Write(objTyped.GhostPlaySpeed);
                writer.Write(objTyped.InitialDelay);
                writer.Write(objTyped.IsGhost);
                writer.Write(objTyped.ShootBulletCount);
                writer.Write(objTyped.ShootDelay);
                writer.Write(objTyped.ShootOffset.X);
                writer.Write(objTyped.ShootOffset.Y);
                writer.Write(objTyped.ShootOffset.Z);
            }
        }

        /// <summary>
        /// Appends the reader-writer name and its serializer source path to the base list; no enum
        /// type is involved.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.Shaman objTyped = (Paris.Game.Actor.Shaman)obj;

            List<string> ret = base.GetDendencies(obj);
            ret.Add("ParisSerializer.ShamanReadWriter");ret.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\ShamanSerializer.cs");
            return ret;
        }
   }
}
