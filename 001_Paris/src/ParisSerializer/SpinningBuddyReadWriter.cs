using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Paris.Game.Actor.Objects;
using Paris.Engine;

namespace ParisSerializer
{
    /// <summary>
    /// Serializer for SpinningBuddy. It stores nothing beyond the Actor2d base fields.
    /// </summary>
    public class SpinningBuddyReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.SpinningBuddy"; }

        /// <summary>
        /// Deserializes the game object.
        /// </summary>
        /// <param name="reader">The BinaryReader used to deserialize this game object.</param>
        /// <param name="obj">The game object to fill, created when null.</param>
        public override void Read(BinaryReader reader, ref Object obj)
        {
            // A new SpinningBuddy is created here, so the base reader fills the correct type.
            if (obj == null)
            {
                obj = new SpinningBuddy();
            }

            base.Read(reader, ref obj);

            SpinningBuddy spinningbuddy = (SpinningBuddy)obj;
        }

        /// <summary>
        /// Serializes the game object.
        /// </summary>
        /// <param name="writer">The BinaryWriter used to serialize this game object.</param>
        /// <param name="obj">The game object to serialize.</param>
        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            SpinningBuddy spinningbuddy = (SpinningBuddy)obj;
        }

        /// <summary>
        /// Lists this serializer and its source file on top of the base dependencies.
        /// </summary>
        public override List<string> GetDendencies(Object obj)
        {
            SpinningBuddy spinningbuddy = (SpinningBuddy)obj;

            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.SpinningBuddyReadWriter");
            result.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\Objects\SpinningBuddySerializer.cs");
            return result;
        }
    }

}
