/*
 * Serializes CannonBall projectiles: base.Read and base.Write first handle the Projectile fields,
 * then this class appends ActivatedTimeRatio, AliveTime and IsIncendiary. Both
 * SerializingInstances branches read and write the same three fields in the same order, so the
 * extra payload is always 9 bytes (4 + 4 + 1), whatever the mode.
 */
using System.IO;

namespace ParisSerializer
{
    public class CannonBallReadWriter : ProjectileReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Projectiles.CannonBall";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // Creating the CannonBall before base.Read stops ProjectileReadWriter from allocating
            // a plain Projectile, so the base fields land on this instance.
            if (obj == null) { obj = new Paris.Game.Actor.Projectiles.CannonBall(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Projectiles.CannonBall)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                    // Field order must mirror Write exactly; BinaryReader has no field tags, so
                    // reordering one side shifts every later value.
                    _object.ActivatedTimeRatio = (float)reader.ReadSingle();

                    _object.AliveTime = (float)reader.ReadSingle();

                    _object.IsIncendiary = (bool)reader.ReadBoolean();
            }
            else
            {
                    _object.ActivatedTimeRatio = (float)reader.ReadSingle();

                    _object.AliveTime = (float)reader.ReadSingle();

                    _object.IsIncendiary = (bool)reader.ReadBoolean();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            var _object = (Paris.Game.Actor.Projectiles.CannonBall)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write((float)_object.ActivatedTimeRatio);

                writer.Write((float)_object.AliveTime);

                writer.Write((bool)_object.IsIncendiary);
            }
            else
            {
                writer.Write((float)_object.ActivatedTimeRatio);

                writer.Write((float)_object.AliveTime);

                writer.Write((bool)_object.IsIncendiary);
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Projectiles.CannonBall)obj;

            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                // These are appended after the base list, so ProjectileReadWriter's entries come
                // before these two.
                result.Add("ParisSerializer.CannonBallReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Projectiles\\CannonBallSerializer.cs");

            return result;
        }
    }
}
