/*
 * Serializes ElectroBullet projectiles through ProjectileReadWriter alone. Both
 * SerializingInstances branches are empty here, so the bytes written or read are exactly the base
 * projectile layout in either mode.
 */
using System.IO;

namespace ParisSerializer
{
    public class ElectroBulletReadWriter : ProjectileReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Projectiles.ElectroBullet";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // Allocating the ElectroBullet first matters: ProjectileReadWriter only creates a
            // Projectile when obj is null, so this keeps the derived type.
            if (obj == null) { obj = new Paris.Game.Actor.Projectiles.ElectroBullet(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Projectiles.ElectroBullet)obj;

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

            var _object = (Paris.Game.Actor.Projectiles.ElectroBullet)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
            }
            else
            {
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Projectiles.ElectroBullet)obj;

            // The result is the base dependency list with this read-writer's type name and path
            // string added at the end.
            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                result.Add("ParisSerializer.ElectroBulletReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Projectiles\\ElectroBulletSerializer.cs");

            return result;
        }
    }
}
