/*
 * Serializes SeekerMissile projectiles: ProjectileReadWriter handles the Actor2d and Projectile
 * fields first, then this class adds IsIndependant (1 byte) and RawDamage (a 4-byte float), 5
 * bytes, identically in both SerializingInstances modes.
 */
using System.IO;

namespace ParisSerializer
{
    public class SeekerMissileReadWriter : ProjectileReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Projectiles.SeekerMissile";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // The SeekerMissile is built here because ProjectileReadWriter only allocates a plain
            // Projectile when obj arrives null.
            if (obj == null) { obj = new Paris.Game.Actor.Projectiles.SeekerMissile(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Projectiles.SeekerMissile)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                    // Read order must match Write: the bool comes before the float, and reading
                    // them the other way would misalign every later byte.
                    _object.IsIndependant = (bool)reader.ReadBoolean();

                    _object.RawDamage = (float)reader.ReadSingle();
            }
            else
            {
                    _object.IsIndependant = (bool)reader.ReadBoolean();

                    _object.RawDamage = (float)reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            var _object = (Paris.Game.Actor.Projectiles.SeekerMissile)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write((bool)_object.IsIndependant);

                writer.Write((float)_object.RawDamage);
            }
            else
            {
                writer.Write((bool)_object.IsIndependant);

                writer.Write((float)_object.RawDamage);
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Projectiles.SeekerMissile)obj;

            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                // Entries are appended after ProjectileReadWriter's, which in turn follow the
                // Actor2d ones.
                result.Add("ParisSerializer.SeekerMissileReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Projectiles\\SeekerMissileSerializer.cs");

            return result;
        }
    }
}
