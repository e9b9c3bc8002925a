/*
 * Converts Paris.Game.Actor.Sniper to and from a binary stream on top of EnemyReadWriter, writing
 * the base enemy fields before the sniper's own. The three Vector3 offsets
 * BulletOffsetDiagonalDown, BulletOffsetDiagonalUp and BulletOffsetForward come first as nine
 * floats. InitialDelay, IsGhost, ShootDelay, ShootWarningDuration and SpreadAngleOffset follow.
 * Both branches of ParisObject.SerializingInstances share this layout, so the flag does not change
 * what is stored.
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
    public class SniperReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Sniper";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
                obj = new Paris.Game.Actor.Sniper();

            // Base fields must be consumed first, because Write emits them before any sniper
            // value.
            base.Read(reader, ref obj);

            Paris.Game.Actor.Sniper objTyped = (Paris.Game.Actor.Sniper)obj;

            // Three sets of temporaries, one per Vector3 offset. Each set is filled X, Y, Z before
            // its vector is assigned.
            float bulletOffsetDiagonalDownX    , bulletOffsetDiagonalDownY, bulletOffsetDiagonalDownZ;
            float bulletOffsetDiagonalUpX    , bulletOffsetDiagonalUpY, bulletOffsetDiagonalUpZ;
            float bulletOffsetForwardX    , bulletOffsetForwardY, bulletOffsetForwardZ;
            // The layout is nine offset floats, one float, a 1-byte bool and three more floats:
            // thirteen floats plus the bool, 53 bytes after the base fields.
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                // The offsets are read in the fixed order down, up, forward. Every component is a
                // plain float, so reordering them here without doing the same in Write would raise
                // no error; it would silently give one offset another's values.
                bulletOffsetDiagonalDownX    = reader.ReadSingle();
                bulletOffsetDiagonalDownY    = reader.ReadSingle();
                bulletOffsetDiagonalDownZ    = reader.ReadSingle();
                objTyped.BulletOffsetDiagonalDown = new Vector3(bulletOffsetDiagonalDownX, bulletOffsetDiagonalDownY, bulletOffsetDiagonalDownZ);

                bulletOffsetDiagonalUpX    = reader.ReadSingle();
                bulletOffsetDiagonalUpY    = reader.ReadSingle();
                bulletOffsetDiagonalUpZ    = reader.ReadSingle();
                objTyped.BulletOffsetDiagonalUp = new Vector3(bulletOffsetDiagonalUpX, bulletOffsetDiagonalUpY, bulletOffsetDiagonalUpZ);

                bulletOffsetForwardX    = reader.ReadSingle();
                bulletOffsetForwardY    = reader.ReadSingle();
                bulletOffsetForwardZ    = reader.ReadSingle();
                objTyped.BulletOffsetForward = new Vector3(bulletOffsetForwardX, bulletOffsetForwardY, bulletOffsetForwardZ);
                objTyped.InitialDelay = reader.ReadSingle();
                // IsGhost is the only 1-byte field. Ten floats (40 bytes) precede it, so the three
                // floats after it start at byte 41 of the sniper fields.
                objTyped.IsGhost = reader.ReadBoolean();
                objTyped.ShootDelay = reader.ReadSingle();
                objTyped.ShootWarningDuration = reader.ReadSingle();
                objTyped.SpreadAngleOffset = reader.ReadSingle();
            }
            else
            {
                bulletOffsetDiagonalDownX    = reader.ReadSingle();
                bulletOffsetDiagonalDownY    = reader.ReadSingle();
                bulletOffsetDiagonalDownZ    = reader.ReadSingle();
                objTyped.BulletOffsetDiagonalDown = new Vector3(bulletOffsetDiagonalDownX, bulletOffsetDiagonalDownY, bulletOffsetDiagonalDownZ);

                bulletOffsetDiagonalUpX    = reader.ReadSingle();
                bulletOffsetDiagonalUpY    = reader.ReadSingle();
                bulletOffsetDiagonalUpZ    = reader.ReadSingle();
                objTyped.BulletOffsetDiagonalUp = new Vector3(bulletOffsetDiagonalUpX, bulletOffsetDiagonalUpY, bulletOffsetDiagonalUpZ);

                bulletOffsetForwardX    = reader.ReadSingle();
                bulletOffsetForwardY    = reader.ReadSingle();
                bulletOffsetForwardZ    = reader.ReadSingle();
                objTyped.BulletOffsetForward = new Vector3(bulletOffsetForwardX, bulletOffsetForwardY, bulletOffsetForwardZ);
                objTyped.InitialDelay = reader.ReadSingle();
                objTyped.IsGhost = reader.ReadBoolean();
                objTyped.ShootDelay = reader.ReadSingle();
                objTyped.ShootWarningDuration = reader.ReadSingle();
                objTyped.SpreadAngleOffset = reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            Paris.Game.Actor.Sniper objTyped = (Paris.Game.Actor.Sniper)obj;

            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                // The vectors are flattened component by component, in the same down, up, forward
                // order that Read uses to rebuild them.
                writer.Write(objTyped.BulletOffsetDiagonalDown.X);
                writer.Write(objTyped.BulletOffsetDiagonalDown.Y);
                writer.Write(objTyped.BulletOffsetDiagonalDown.Z);
                writer.Write(objTyped.BulletOffsetDiagonalUp.X);
                writer.Write(objTyped.BulletOffsetDiagonalUp.Y);
                writer.Write(objTyped.BulletOffsetDiagonalUp.Z);
                writer.Write(objTyped.BulletOffsetForward.X);
                writer.Write(objTyped.BulletOffsetForward.Y);
                writer.Write(objTyped.BulletOffsetForward.Z);
                writer.Write(objTyped.InitialDelay);
                writer.Write(objTyped.IsGhost);
                writer.Write(objTyped.ShootDelay);
                writer.Write(objTyped.ShootWarningDuration);
                writer.Write(objTyped.SpreadAngleOffset);
            }
            else
            {
                // Must stay field for field identical to Read's else branch.
                writer.Write(objTyped.BulletOffsetDiagonalDown.X);
                writer.Write(objTyped.BulletOffsetDiagonalDown.Y);
                writer.Write(objTyped.BulletOffsetDiagonalDown.Z);
                writer.Write(objTyped.BulletOffsetDiagonalUp.X);
                writer.Write(objTyped.BulletOffsetDiagonalUp.Y);
                writer.Write(objTyped.BulletOffsetDiagonalUp.Z);
                writer.Write(objTyped.BulletOffsetForward.X);
                writer.Write(objTyped.BulletOffsetForward.Y);
                writer.Write(objTyped.BulletOffsetForward.Z);
                writer.Write(objTyped.InitialDelay);
                writer.Write(objTyped.IsGhost);
                writer.Write(objTyped.ShootDelay);
                writer.Write(objTyped.ShootWarningDuration);
                writer.Write(objTyped.SpreadAngleOffset);
            }
        }

        /// <summary>
        /// Appends the reader-writer name and its serializer source path to the base list; no enum
        /// type is stored.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.Sniper objTyped = (Paris.Game.Actor.Sniper)obj;

            List<string> ret = base.GetDendencies(obj);
            ret.Add("ParisSerializer.SniperReadWriter");ret.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\SniperSerializer.cs");
            return ret;
        }
   }
}
