/*
 * Serializes Grenade actors purely through Actor2dReadWriter. Grenade contributes no fields of its
 * own, so its stream is the Actor2d layout in both SerializingInstances modes.
 */
using System.IO;

namespace ParisSerializer
{
    public class GrenadeReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Projectiles.Grenade";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // The Grenade is allocated before base.Read so the base populates this instance, and
            // the ref parameter returns it to the caller.
            if (obj == null) { obj = new Paris.Game.Actor.Projectiles.Grenade(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Projectiles.Grenade)obj;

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

            var _object = (Paris.Game.Actor.Projectiles.Grenade)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
            }
            else
            {
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Projectiles.Grenade)obj;

            // Extends the Actor2d dependency list with this read-writer's name and path string,
            // keeping the base entries first.
            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                result.Add("ParisSerializer.GrenadeReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Projectiles\\GrenadeSerializer.cs");

            return result;
        }
    }
}
