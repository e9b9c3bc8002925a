/*
 * Serializes the shared Projectile fields and serves as the base for projectile read-writers such
 * as Bomb, CannonBall, ElectroBullet and SeekerMissile, which call into it before adding their own
 * data. After Actor2dReadWriter's fields it writes BounceMax and DeathAnimationCount as ints and
 * SineAmplitude and SineFrequency as floats, 16 bytes, identically in both SerializingInstances
 * modes.
 */
using System.IO;

namespace ParisSerializer
{
    public class ProjectileReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Projectiles.Projectile";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // This only allocates when obj is null. Subclasses create their own type first, so a
            // Projectile is built here only when this class is the top-level read-writer.
            if (obj == null) { obj = new Paris.Game.Actor.Projectiles.Projectile(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Projectiles.Projectile)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                // The order BounceMax, DeathAnimationCount, SineAmplitude, SineFrequency must stay
                // in step with Write and with every subclass that reads after these 16 bytes.
                _object.BounceMax = (int)reader.ReadInt32();

                _object.DeathAnimationCount = (int)reader.ReadInt32();

                _object.SineAmplitude = (float)reader.ReadSingle();

                _object.SineFrequency = (float)reader.ReadSingle();
            }
            else
            {
                _object.BounceMax = (int)reader.ReadInt32();

                _object.DeathAnimationCount = (int)reader.ReadInt32();

                _object.SineAmplitude = (float)reader.ReadSingle();

                _object.SineFrequency = (float)reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            var _object = (Paris.Game.Actor.Projectiles.Projectile)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write((int)_object.BounceMax);

                writer.Write((int)_object.DeathAnimationCount);

                writer.Write((float)_object.SineAmplitude);

                writer.Write((float)_object.SineFrequency);
            }
            else
            {
                writer.Write((int)_object.BounceMax);

                writer.Write((int)_object.DeathAnimationCount);

                writer.Write((float)_object.SineAmplitude);

                writer.Write((float)_object.SineFrequency);
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Projectiles.Projectile)obj;

            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                // Subclass lists begin with these two entries, because subclasses call this method
                // first.
                result.Add("ParisSerializer.ProjectileReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Projectiles\\ProjectileSerializer.cs");

            return result;
        }
    }
}
