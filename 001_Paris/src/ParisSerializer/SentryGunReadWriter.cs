/*
 * Converts Paris.Game.Actor.SentryGun to and from a binary stream on top of EnemyReadWriter,
 * writing the base enemy fields before the gun's own. The ParisObject.SerializingInstances flag
 * selects between two layouts. When it is set, InitialDelay, MovementType, MovementZone and
 * Rotate90 are included; when it is clear, those four are skipped and keep whatever values the
 * object already holds. BulletOffset is stored as three floats, MovementZone as four ints, and
 * both enums as ints.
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
    public class SentryGunReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.SentryGun";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
                obj = new Paris.Game.Actor.SentryGun();

            // Base fields are laid out first in the stream, so they are consumed before any
            // SentryGun value.
            base.Read(reader, ref obj);

            Paris.Game.Actor.SentryGun objTyped = (Paris.Game.Actor.SentryGun)obj;

            // Temporaries shared by both branches, used to rebuild the BulletOffset Vector3 and
            // the MovementZone Rectangle.
            float bulletOffsetX    , bulletOffsetY, bulletOffsetZ;
            int movementZoneX, movementZoneY, movementZoneWidth, movementZoneHeight;
            // With the flag set there are nineteen 4-byte values plus two 1-byte booleans, which
            // is 78 bytes after the base fields.
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                objTyped.AttackAnimationID = reader.ReadInt32();
                objTyped.BulletBurstCount = reader.ReadInt32();

                bulletOffsetX    = reader.ReadSingle();
                bulletOffsetY    = reader.ReadSingle();
                bulletOffsetZ    = reader.ReadSingle();
                objTyped.BulletOffset = new Vector3(bulletOffsetX, bulletOffsetY, bulletOffsetZ);
                objTyped.ClassInitialDelay = reader.ReadSingle();
                objTyped.IdleAnimationID = reader.ReadInt32();
                objTyped.InitialDelay = reader.ReadSingle();
                objTyped.MovementSpeed = reader.ReadSingle();
                // The stored int is cast to the nested MovementPatternType enum without a range
                // check.
                objTyped.MovementType = (Paris.Game.Actor.SentryGun.MovementPatternType)reader.ReadInt32();

                // Read in the order Write emits them (X, Y, Width, Height) and passed to the
                // Rectangle constructor in that same order. For example, 0, 0, 200, 64 gives a 200
                // by 64 zone at the origin.
                movementZoneX    = reader.ReadInt32();
                movementZoneY    = reader.ReadInt32();
                movementZoneWidth    = reader.ReadInt32();
                movementZoneHeight    = reader.ReadInt32();
                objTyped.MovementZone = new Rectangle(movementZoneX, movementZoneY, movementZoneWidth, movementZoneHeight);
                objTyped.PreAttackAnimationID = reader.ReadInt32();
                objTyped.ProjectileType = (Paris.Game.Data.ProjectileSettingType)reader.ReadInt32();
                objTyped.ReverseDelay = reader.ReadSingle();
                // ReadBoolean consumes one byte, not four, so the position of every later field
                // depends on this value being a bool.
                objTyped.Rotate90 = reader.ReadBoolean();
                objTyped.ShootCooldown = reader.ReadSingle();
                objTyped.ShootDelay = reader.ReadSingle();
                objTyped.ShootWhenReversingMovement = reader.ReadBoolean();
            }
            else
            {
                // With the flag clear, InitialDelay, MovementType, MovementZone and Rotate90 are
                // absent. That leaves thirteen 4-byte values and one boolean, 53 bytes in all.
                objTyped.AttackAnimationID = reader.ReadInt32();
                objTyped.BulletBurstCount = reader.ReadInt32();

                bulletOffsetX    = reader.ReadSingle();
                bulletOffsetY    = reader.ReadSingle();
                bulletOffsetZ    = reader.ReadSingle();
                objTyped.BulletOffset = new Vector3(bulletOffsetX, bulletOffsetY, bulletOffsetZ);
                objTyped.ClassInitialDelay = reader.ReadSingle();
                objTyped.IdleAnimationID = reader.ReadInt32();
                objTyped.MovementSpeed = reader.ReadSingle();
                objTyped.PreAttackAnimationID = reader.ReadInt32();
                objTyped.ProjectileType = (Paris.Game.Data.ProjectileSettingType)reader.ReadInt32();
                objTyped.ReverseDelay = reader.ReadSingle();
                objTyped.ShootCooldown = reader.ReadSingle();
                objTyped.ShootDelay = reader.ReadSingle();
                objTyped.ShootWhenReversingMovement = reader.ReadBoolean();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            Paris.Game.Actor.SentryGun objTyped = (Paris.Game.Actor.SentryGun)obj;

            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write(objTyped.AttackAnimationID);
                writer.Write(objTyped.BulletBurstCount);
                writer.Write(objTyped.BulletOffset.X);
                writer.Write(objTyped.BulletOffset.Y);
                writer.Write(objTyped.BulletOffset.Z);
                writer.Write(objTyped.ClassInitialDelay);
                writer.Write(objTyped.IdleAnimationID);
                writer.Write(objTyped.InitialDelay);
                writer.Write(objTyped.MovementSpeed);
                // Written as an int so that Read's ReadInt32 and cast recover the same enum
                // member.
                writer.Write((int)objTyped.MovementType);
                writer.Write(objTyped.MovementZone.X);
                writer.Write(objTyped.MovementZone.Y);
                writer.Write(objTyped.MovementZone.Width);
                writer.Write(objTyped.MovementZone.Height);
                writer.Write(objTyped.PreAttackAnimationID);
                writer.Write((int)objTyped.ProjectileType);
                writer.Write(objTyped.ReverseDelay);
                writer.Write(objTyped.Rotate90);
                writer.Write(objTyped.ShootCooldown);
                writer.Write(objTyped.ShootDelay);
                writer.Write(objTyped.ShootWhenReversingMovement);
            }
            else
            {
                // Mirrors Read's else branch field for field; the four fields that appear only
                // when the flag is set are omitted here too.
                writer.Write(objTyped.AttackAnimationID);
                writer.Write(objTyped.BulletBurstCount);
                writer.Write(objTyped.BulletOffset.X);
                writer.Write(objTyped.BulletOffset.Y);
                writer.Write(objTyped.BulletOffset.Z);
                writer.Write(objTyped.ClassInitialDelay);
                writer.Write(objTyped.IdleAnimationID);
                writer.Write(objTyped.MovementSpeed);
                writer.Write(objTyped.PreAttackAnimationID);
                writer.Write((int)objTyped.ProjectileType);
                writer.Write(objTyped.ReverseDelay);
                writer.Write(objTyped.ShootCooldown);
                writer.Write(objTyped.ShootDelay);
                writer.Write(objTyped.ShootWhenReversingMovement);
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.SentryGun objTyped = (Paris.Game.Actor.SentryGun)obj;

            List<string> ret = base.GetDendencies(obj);
            // Besides the reader-writer name and source path, lists both enum types that the
            // stream encodes. The nested enum is named in the CLR form, with '+' between the outer
            // and inner type names.
            ret.Add("ParisSerializer.SentryGunReadWriter");ret.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\SentryGunSerializer.cs");ret.Add("Paris.Game.Data.ProjectileSettingType");ret.Add("Paris.Game.Actor.SentryGun+MovementPatternType");
            return ret;
        }
   }
}
