/*
 * Converts Paris.Game.Actor.QuadTurret to and from a binary stream on top of EnemyReadWriter,
 * writing the base enemy fields first and then the turret's own values. The field list depends on
 * the static ParisObject.SerializingInstances flag: when it is set, InitialDelay is included, and
 * when it is clear, InitialDelay is left out. A stream must therefore be read with the flag in the
 * same state it had when it was written. GetDendencies adds the ProjectileSettingType enum to the
 * base list.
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
    public class QuadTurretReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.QuadTurret";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
                obj = new Paris.Game.Actor.QuadTurret();

            // Base fields precede the turret fields in the stream, so this call stays before the
            // reads below.
            base.Read(reader, ref obj);

            Paris.Game.Actor.QuadTurret objTyped = (Paris.Game.Actor.QuadTurret)obj;

            // With the flag set there are eight 4-byte values, which is 32 bytes after the base
            // fields.
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                objTyped.ClassInitialDelay = reader.ReadSingle();
                objTyped.InitialAttackPattern = reader.ReadInt32();
                objTyped.InitialDelay = reader.ReadSingle();
                objTyped.PreShootWarningDuration = reader.ReadSingle();
                // The enum is stored as its underlying int. The int read back is cast without a
                // range check, so an unknown number still becomes a ProjectileSettingType value.
                objTyped.ProjectileType = (Paris.Game.Data.ProjectileSettingType)reader.ReadInt32();
                objTyped.ShootDelay = reader.ReadSingle();
                objTyped.SpinCannonDelay = reader.ReadSingle();
                objTyped.WarningDuration = reader.ReadSingle();
            }
            else
            {
                // Without the flag there are seven values and 28 bytes, in the same order as above
                // minus InitialDelay. InitialDelay keeps whatever value obj already held.
                objTyped.ClassInitialDelay = reader.ReadSingle();
                objTyped.InitialAttackPattern = reader.ReadInt32();
                objTyped.PreShootWarningDuration = reader.ReadSingle();
                objTyped.ProjectileType = (Paris.Game.Data.ProjectileSettingType)reader.ReadInt32();
                objTyped.ShootDelay = reader.ReadSingle();
                objTyped.SpinCannonDelay = reader.ReadSingle();
                objTyped.WarningDuration = reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            Paris.Game.Actor.QuadTurret objTyped = (Paris.Game.Actor.QuadTurret)obj;

            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write(objTyped.ClassInitialDelay);
                writer.Write(objTyped.InitialAttackPattern);
                writer.Write(objTyped.InitialDelay);
                writer.Write(objTyped.PreShootWarningDuration);
                // Cast to int so the enum is written as the 4-byte integer that Read's ReadInt32
                // expects.
                writer.Write((int)objTyped.ProjectileType);
                writer.Write(objTyped.ShootDelay);
                writer.Write(objTyped.SpinCannonDelay);
                writer.Write(objTyped.WarningDuration);
            }
            else
            {
                writer.Write(objTyped.ClassInitialDelay);
                writer.Write(objTyped.InitialAttackPattern);
                writer.Write(objTyped.PreShootWarningDuration);
                writer.Write((int)objTyped.ProjectileType);
                writer.Write(objTyped.ShootDelay);
                writer.Write(objTyped.SpinCannonDelay);
                writer.Write(objTyped.WarningDuration);
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.QuadTurret objTyped = (Paris.Game.Actor.QuadTurret)obj;

            List<string> ret = base.GetDendencies(obj);
            // Adds ProjectileSettingType alongside the reader-writer name and serializer path,
            // because Read and Write encode values of that enum.
            ret.Add("ParisSerializer.QuadTurretReadWriter");ret.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\QuadTurretSerializer.cs");ret.Add("Paris.Game.Data.ProjectileSettingType");
            return ret;
        }
   }
}
