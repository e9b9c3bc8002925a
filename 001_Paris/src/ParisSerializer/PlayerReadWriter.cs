/*
 * Serializes Player actors on top of CharacterReadWriter, appending only the PlayerType enum as a
 * 4-byte int after the character fields. Both SerializingInstances branches are identical, so the
 * mode does not change this part of the layout.
 */
using System.IO;

namespace ParisSerializer
{
    public class PlayerReadWriter : CharacterReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Player";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // The Player is created first so base.Read receives and fills a Player, and the ref
            // parameter returns it to the caller.
            if (obj == null) { obj = new Paris.Game.Actor.Player(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Player)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                    // The cast from int has no range check, so an unknown value yields an unnamed
                    // PlayerType.
                    _object.Type = (Paris.Game.Data.PlayerType)reader.ReadInt32();
            }
            else
            {
                    _object.Type = (Paris.Game.Data.PlayerType)reader.ReadInt32();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            var _object = (Paris.Game.Actor.Player)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write((int)_object.Type);
            }
            else
            {
                writer.Write((int)_object.Type);
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Player)obj;

            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                result.Add("ParisSerializer.PlayerReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\PlayerSerializer.cs");
                // The PlayerType enum is listed alongside the read-writer entries, since Read and
                // Write store it.
                result.Add("Paris.Game.Data.PlayerType");

            return result;
        }
    }
}
