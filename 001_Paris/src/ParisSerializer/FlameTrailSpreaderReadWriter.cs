/*
 * Serializes FlameTrailSpreader actors on top of Actor2dReadWriter rather than
 * ProjectileReadWriter, so no projectile fields appear in its stream. After the base fields it
 * writes FlameSpawnInterval, MaxSpeed and TimeLimit as three 4-byte floats, 12 bytes, identically
 * in both SerializingInstances modes, and Read consumes them in the same order.
 */
using System.IO;

namespace ParisSerializer
{
    public class FlameTrailSpreaderReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Projectiles.FlameTrailSpreader";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // Creating the instance before base.Read hands the base an object of this type to
            // fill, and the ref parameter returns it to the caller.
            if (obj == null) { obj = new Paris.Game.Actor.Projectiles.FlameTrailSpreader(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Projectiles.FlameTrailSpreader)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                    // The read order FlameSpawnInterval, MaxSpeed, TimeLimit must match the write
                    // order in Write; a swap would silently exchange values, since all three are
                    // floats of the same size.
                    _object.FlameSpawnInterval = (float)reader.ReadSingle();

                    _object.MaxSpeed = (float)reader.ReadSingle();

                    _object.TimeLimit = (float)reader.ReadSingle();
            }
            else
            {
                    _object.FlameSpawnInterval = (float)reader.ReadSingle();

                    _object.MaxSpeed = (float)reader.ReadSingle();

                    _object.TimeLimit = (float)reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            var _object = (Paris.Game.Actor.Projectiles.FlameTrailSpreader)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write((float)_object.FlameSpawnInterval);

                writer.Write((float)_object.MaxSpeed);

                writer.Write((float)_object.TimeLimit);
            }
            else
            {
                writer.Write((float)_object.FlameSpawnInterval);

                writer.Write((float)_object.MaxSpeed);

                writer.Write((float)_object.TimeLimit);
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Projectiles.FlameTrailSpreader)obj;

            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                // Adds this type's two entries after whatever Actor2dReadWriter.GetDendencies
                // returned.
                result.Add("ParisSerializer.FlameTrailSpreaderReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Projectiles\\FlameTrailSpreaderSerializer.cs");

            return result;
        }
    }
}
