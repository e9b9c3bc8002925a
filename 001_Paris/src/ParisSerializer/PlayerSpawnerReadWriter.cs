using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Paris.Game.Actor.Objects;
using Paris.Engine;

namespace ParisSerializer
{
    /// <summary>
    /// Serializer for PlayerSpawner. It adds fields only when scene instances are serialized, so
    /// outside instances its stream layout is the same as the base layout.
    /// </summary>
    public class PlayerSpawnerReadWriter : AnimatedGameObjectReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.PlayerSpawner"; }

        /// <summary>
        /// Deserializes the game object.
        /// </summary>
        /// <param name="reader">The BinaryReader used to deserialize this game object.</param>
        /// <param name="obj">The game object to fill, created when null.</param>
        public override void Read(BinaryReader reader, ref Object obj)
        {
            if (obj == null)
            {
                obj = new PlayerSpawner();
            }

            base.Read(reader, ref obj);

            PlayerSpawner playerspawner = (PlayerSpawner)obj;

            // In non-instance mode nothing extra is read, which must match Write writing nothing
            // extra.
            if (ParisObject.SerializingInstances == true)
            {
                playerspawner.PlayIntroAnimation = reader.ReadBoolean();
                // SwitchColor is stored as an Int32 enum value, so changing the enum numbering
                // alters saved data.
                playerspawner.SwitchColor = (Paris.Game.RedBlueSwitch.SwitchColor)reader.ReadInt32();
            }
        }

        /// <summary>
        /// Serializes the game object.
        /// </summary>
        /// <param name="writer">The BinaryWriter used to serialize this game object.</param>
        /// <param name="obj">The game object to serialize.</param>
        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            PlayerSpawner playerspawner = (PlayerSpawner)obj;

            if (ParisObject.SerializingInstances == true)
            {
                writer.Write(playerspawner.PlayIntroAnimation);
                writer.Write((int)playerspawner.SwitchColor);
            }
        }

        public override List<string> GetDendencies(Object obj)
        {
            PlayerSpawner playerspawner = (PlayerSpawner)obj;

            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.PlayerSpawnerReadWriter");
            result.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\Objects\PlayerSpawnerSerializer.cs");
            // SwitchColor is listed as a dependency because its values are stored in the stream.
            result.Add("Paris.Game.RedBlueSwitch+SwitchColor");
            return result;
        }
    }

}
