/*
 * Serializes Rock actors over the Actor2d base, but only when
 * Paris.Engine.ParisObject.SerializingInstances is true; otherwise Read and Write handle nothing
 * beyond the base fields. In instance mode the payload is IsDecoration (1 byte), StartFallingSpeed
 * as three floats (12 bytes) and StartRockType as an int (4 bytes), 17 bytes after the base.
 */
using System.IO;

namespace ParisSerializer
{
    public class RockReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Projectiles.Rock";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // The Rock is allocated before base.Read so the base populates this instance.
            if (obj == null) { obj = new Paris.Game.Actor.Projectiles.Rock(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Projectiles.Rock)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                    // When the flag is false these fields are not read, so they keep their
                    // existing values.
                    _object.IsDecoration = (bool)reader.ReadBoolean();

                    float startFallingSpeedX = reader.ReadSingle();
                    float startFallingSpeedY = reader.ReadSingle();
                    float startFallingSpeedZ = reader.ReadSingle();
                    // The three floats are X, Y and Z, in the order Write emits them.
                    _object.StartFallingSpeed = new Microsoft.Xna.Framework.Vector3(startFallingSpeedX, startFallingSpeedY, startFallingSpeedZ);

                    _object.StartRockType = (Paris.Game.Actor.Projectiles.RockTypes)reader.ReadInt32();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            var _object = (Paris.Game.Actor.Projectiles.Rock)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write((bool)_object.IsDecoration);

                writer.Write((float)_object.StartFallingSpeed.X);
                writer.Write((float)_object.StartFallingSpeed.Y);
                writer.Write((float)_object.StartFallingSpeed.Z);

                writer.Write((int)_object.StartRockType);
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Projectiles.Rock)obj;

            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                result.Add("ParisSerializer.RockReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Projectiles\\RockSerializer.cs");
                // The RockTypes enum is listed alongside the read-writer entries because it is
                // stored as an int in the layout.
                result.Add("Paris.Game.Actor.Projectiles.RockTypes");

            return result;
        }
    }
}
