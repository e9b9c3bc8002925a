/*
 * Serializes Bomb actors entirely through ProjectileReadWriter. Bomb adds no fields of its own, so
 * in either SerializingInstances mode its stream layout is exactly the projectile layout.
 */
using System.IO;

namespace ParisSerializer
{
    public class BombReadWriter : ProjectileReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Projectiles.Bomb";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // The instance is created here, before base.Read, so ProjectileReadWriter finds obj
            // non-null and fills a Bomb instead of creating a plain Projectile.
            if (obj == null) { obj = new Paris.Game.Actor.Projectiles.Bomb(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Projectiles.Bomb)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
            }
            else
            {
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            var _object = (Paris.Game.Actor.Projectiles.Bomb)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
            }
            else
            {
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Projectiles.Bomb)obj;

            // Base entries come first, and this type appends its own two after them.
            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                result.Add("ParisSerializer.BombReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Projectiles\\BombSerializer.cs");

            return result;
        }
    }
}
