/*
 * Serializes ScatterBomb actors directly on Actor2dReadWriter, so no Projectile fields are
 * included even though the type sits in the Projectiles namespace. After the base fields come
 * ExplodeDelay and then WarningDelay as 4-byte floats, 8 bytes, in both SerializingInstances
 * modes.
 */
using System.IO;

namespace ParisSerializer
{
    public class ScatterBombReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Projectiles.ScatterBomb";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // Creating the ScatterBomb up front gives base.Read an instance of the right type to
            // fill.
            if (obj == null) { obj = new Paris.Game.Actor.Projectiles.ScatterBomb(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Projectiles.ScatterBomb)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                    // Both values are floats, so swapping their order in Read or Write would not
                    // fail; it would only exchange the two delays.
                    _object.ExplodeDelay = (float)reader.ReadSingle();

                    _object.WarningDelay = (float)reader.ReadSingle();
            }
            else
            {
                    _object.ExplodeDelay = (float)reader.ReadSingle();

                    _object.WarningDelay = (float)reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            var _object = (Paris.Game.Actor.Projectiles.ScatterBomb)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write((float)_object.ExplodeDelay);

                writer.Write((float)_object.WarningDelay);
            }
            else
            {
                writer.Write((float)_object.ExplodeDelay);

                writer.Write((float)_object.WarningDelay);
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Projectiles.ScatterBomb)obj;

            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                // This type's read-writer name and path string follow the base entries.
                result.Add("ParisSerializer.ScatterBombReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Projectiles\\ScatterBombSerializer.cs");

            return result;
        }
    }
}
