using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Paris.Game.Actor.Objects;
using Paris.Engine;

namespace ParisSerializer
{
    /// <summary>
    /// Serializer for RockWagonPullRing. It stores nothing beyond the Actor2d base fields, so the
    /// stream layout is the base layout.
    /// </summary>
    public class RockWagonPullRingReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.RockWagonPullRing"; }

        /// <summary>
        /// Deserializes the game object.
        /// </summary>
        /// <param name="reader">The BinaryReader used to deserialize this game object.</param>
        /// <param name="obj">The game object to fill, created when null.</param>
        public override void Read(BinaryReader reader, ref Object obj)
        {
            // A new RockWagonPullRing is created here, so the base reader fills an object of the
            // right type.
            if (obj == null)
            {
                obj = new RockWagonPullRing();
            }

            base.Read(reader, ref obj);

            RockWagonPullRing rockwagonpullring = (RockWagonPullRing)obj;
        }

        /// <summary>
        /// Serializes the game object.
        /// </summary>
        /// <param name="writer">The BinaryWriter used to serialize this game object.</param>
        /// <param name="obj">The game object to serialize.</param>
        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            RockWagonPullRing rockwagonpullring = (RockWagonPullRing)obj;
        }

        /// <summary>
        /// Lists this serializer and its source file on top of the base dependencies.
        /// </summary>
        public override List<string> GetDendencies(Object obj)
        {
            RockWagonPullRing rockwagonpullring = (RockWagonPullRing)obj;

            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.RockWagonPullRingReadWriter");
            result.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\Objects\RockWagonPullRingSerializer.cs");
            return result;
        }
    }

}
