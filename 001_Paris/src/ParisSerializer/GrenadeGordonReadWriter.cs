/*
 * Converts a GrenadeGordon enemy to and from a binary stream after the EnemyReadWriter base. Write
 * emits eight floats, one Int32, one Boolean and one Vector3 in a fixed order, 49 bytes after the
 * base part, and Read assigns them back in that order. Both branches of the SerializingInstances
 * test use the same sequence. GetDendencies adds only this class's own names to the base list.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Paris.Game.Actor;
using Paris.Engine;
using ParisSerializer;
using Paris;

namespace ParisSerializer
{
    public class GrenadeGordonReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.GrenadeGordon";
        }

        /// <summary>
        /// Updates the obj passed in, or creates a GrenadeGordon when obj is null and returns it
        /// through ref.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Paris.Game.Actor.GrenadeGordon();
            }

            // Enemy fields are read before these, matching base.Write being called first in Write.
            base.Read(reader, ref obj);

            Paris.Game.Actor.GrenadeGordon tObj = (Paris.Game.Actor.GrenadeGordon)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                tObj.GrenadeAimShift = (float)reader.ReadSingle(); // GrenadeAimShift

                // GrenadeCount is a 4-byte Int32 sitting between floats, so each read must keep
                // its field's type as well as its position; ReadSingle here would turn the same
                // four bytes into a float.
                tObj.GrenadeCount = (int)reader.ReadInt32(); // GrenadeCount

                tObj.GrenadeDamage = (float)reader.ReadSingle(); // GrenadeDamage

                tObj.GrenadeHSpeedMax = (float)reader.ReadSingle(); // GrenadeHSpeedMax

                tObj.GrenadeHSpeedMin = (float)reader.ReadSingle(); // GrenadeHSpeedMin

                tObj.GrenadeVSpeed = (float)reader.ReadSingle(); // GrenadeVSpeed

                tObj.InitialDelay = (float)reader.ReadSingle(); // InitialDelay

                // IsGhost is the single byte at offset 28 of this class's data, after six floats
                // and the Int32, so ShootDelay starts at 29, ShootOffset at 33 and
                // ShootWarningDuration at 45, ending at 49.
                tObj.IsGhost = (bool)reader.ReadBoolean(); // IsGhost

                tObj.ShootDelay = (float)reader.ReadSingle(); // ShootDelay

                // ShootOffset follows as X, Y, Z floats and is rebuilt into a Vector3 only after
                // all three are read.
                float lgx52 = (float)reader.ReadSingle(); // ShootOffset X

                float lgy52 = (float)reader.ReadSingle(); // ShootOffset Y

                float lgz52 = (float)reader.ReadSingle(); // ShootOffset Z

                tObj.ShootOffset = new Vector3(lgx52, lgy52, lgz52);

                tObj.ShootWarningDuration = (float)reader.ReadSingle(); // ShootWarningDuration

            }
            else
            {

                // Same order and types as the branch above.
                tObj.GrenadeAimShift = (float)reader.ReadSingle(); // GrenadeAimShift

                tObj.GrenadeCount = (int)reader.ReadInt32(); // GrenadeCount

                tObj.GrenadeDamage = (float)reader.ReadSingle(); // GrenadeDamage

                tObj.GrenadeHSpeedMax = (float)reader.ReadSingle(); // GrenadeHSpeedMax

                tObj.GrenadeHSpeedMin = (float)reader.ReadSingle(); // GrenadeHSpeedMin

                tObj.GrenadeVSpeed = (float)reader.ReadSingle(); // GrenadeVSpeed

                tObj.InitialDelay = (float)reader.ReadSingle(); // InitialDelay

                tObj.IsGhost = (bool)reader.ReadBoolean(); // IsGhost

                tObj.ShootDelay = (float)reader.ReadSingle(); // ShootDelay

                float lgx53 = (float)reader.ReadSingle(); // ShootOffset X

                float lgy53 = (float)reader.ReadSingle(); // ShootOffset Y

                float lgz53 = (float)reader.ReadSingle(); // ShootOffset Z

                tObj.ShootOffset = new Vector3(lgx53, lgy53, lgz53);

                tObj.ShootWarningDuration = (float)reader.ReadSingle(); // ShootWarningDuration

            }
        }

        /// <summary>
        /// Writes the base part, then the 49 bytes in the order Read consumes. obj must be a
        /// GrenadeGordon, or the cast throws after the base part is written.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Paris.Game.Actor.GrenadeGordon tObj = (Paris.Game.Actor.GrenadeGordon)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                // The explicit casts pick the BinaryWriter overload whose size matches the Read
                // call for each field: 4 bytes for float and for int.
                writer.Write((float)tObj.GrenadeAimShift); // GrenadeAimShift

                writer.Write((int)tObj.GrenadeCount); // GrenadeCount

                writer.Write((float)tObj.GrenadeDamage); // GrenadeDamage

                writer.Write((float)tObj.GrenadeHSpeedMax); // GrenadeHSpeedMax

                writer.Write((float)tObj.GrenadeHSpeedMin); // GrenadeHSpeedMin

                writer.Write((float)tObj.GrenadeVSpeed); // GrenadeVSpeed

                writer.Write((float)tObj.InitialDelay); // InitialDelay

                // The bool overload writes one byte, which ReadBoolean consumes.
                writer.Write((bool)tObj.IsGhost); // IsGhost

                writer.Write((float)tObj.ShootDelay); // ShootDelay

                writer.Write((float)tObj.ShootOffset.X); // ShootOffset X

                writer.Write((float)tObj.ShootOffset.Y); // ShootOffset Y

                writer.Write((float)tObj.ShootOffset.Z); // ShootOffset Z

                writer.Write((float)tObj.ShootWarningDuration); // ShootWarningDuration

            }
            else
            {

                writer.Write((float)tObj.GrenadeAimShift); // GrenadeAimShift

                writer.Write((int)tObj.GrenadeCount); // GrenadeCount

                writer.Write((float)tObj.GrenadeDamage); // GrenadeDamage

                writer.Write((float)tObj.GrenadeHSpeedMax); // GrenadeHSpeedMax

                writer.Write((float)tObj.GrenadeHSpeedMin); // GrenadeHSpeedMin

                writer.Write((float)tObj.GrenadeVSpeed); // GrenadeVSpeed

                writer.Write((float)tObj.InitialDelay); // InitialDelay

                writer.Write((bool)tObj.IsGhost); // IsGhost

                writer.Write((float)tObj.ShootDelay); // ShootDelay

                writer.Write((float)tObj.ShootOffset.X); // ShootOffset X

                writer.Write((float)tObj.ShootOffset.Y); // ShootOffset Y

                writer.Write((float)tObj.ShootOffset.Z); // ShootOffset Z

                writer.Write((float)tObj.ShootWarningDuration); // ShootWarningDuration

            }
        }

		/// <summary>
		/// Returns the base dependency list with this reader-writer's name and its serializer
		/// source path appended.
		/// </summary>
		public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.GrenadeGordon tObj = (Paris.Game.Actor.GrenadeGordon)obj;
            List<string> depList = base.GetDendencies(obj);
            depList.Add("ParisSerializer.GrenadeGordonReadWriter");
            depList.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\GrenadeGordonSerializer.cs");
			return depList;
        }
    }
}
