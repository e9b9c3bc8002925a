/*
 * Converts Paris.Game.Actor.SeekerLauncher to and from a binary stream on top of EnemyReadWriter:
 * first the base enemy fields, then InitialDelay, ShootDelay and the three float components of
 * ShootOffset. Both branches of the ParisObject.SerializingInstances test read and write the same
 * five floats. The layout is therefore 20 bytes after the base fields whichever way the flag is
 * set.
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
    public class SeekerLauncherReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.SeekerLauncher";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
                obj = new Paris.Game.Actor.SeekerLauncher();

            // This call must run before the launcher's own reads, because Write emits the base
            // fields first.
            base.Read(reader, ref obj);

            Paris.Game.Actor.SeekerLauncher objTyped = (Paris.Game.Actor.SeekerLauncher)obj;

            // Temporaries that collect ShootOffset's X, Y and Z before a single Vector3 is
            // assigned.
            float shootOffsetX    , shootOffsetY, shootOffsetZ;
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                objTyped.InitialDelay = reader.ReadSingle();
                objTyped.ShootDelay = reader.ReadSingle();

                // Read in X, Y, Z order to match Write. For example, stored floats 12, -30 and 0
                // rebuild ShootOffset as (12, -30, 0).
                shootOffsetX    = reader.ReadSingle();
                shootOffsetY    = reader.ReadSingle();
                shootOffsetZ    = reader.ReadSingle();
                objTyped.ShootOffset = new Vector3(shootOffsetX, shootOffsetY, shootOffsetZ);
            }
            else
            {
                objTyped.InitialDelay = reader.ReadSingle();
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

            Paris.Game.Actor.SeekerLauncher objTyped = (Paris.Game.Actor.SeekerLauncher)obj;

            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write(objTyped.InitialDelay);
                writer.Write(objTyped.ShootDelay);
                writer.Write(objTyped.ShootOffset.X);
                writer.Write(objTyped.ShootOffset.Y);
                writer.Write(objTyped.ShootOffset.Z);
            }
            else
            {
                // This branch produces what Read's else branch parses, so the two must list the
                // same fields in the same order.
                writer.Write(objTyped.InitialDelay);
                writer.Write(objTyped.ShootDelay);
                writer.Write(objTyped.ShootOffset.X);
                writer.Write(objTyped.ShootOffset.Y);
                writer.Write(objTyped.ShootOffset.Z);
            }
        }

        /// <summary>
        /// Adds the reader-writer name and serializer source path to the base list; no enum type is
        /// involved.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.SeekerLauncher objTyped = (Paris.Game.Actor.SeekerLauncher)obj;

            List<string> ret = base.GetDendencies(obj);
            ret.Add("ParisSerializer.SeekerLauncherReadWriter");ret.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\SeekerLauncherSerializer.cs");
            return ret;
        }
   }
}
