/*
 * Converts ShipHelm objects to and from a binary stream and lists their dependencies. After the
 * Actor2dReadWriter fields, the only data of its own is one two-component offset, stored the same
 * way in either SerializingInstances branch.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Paris.Game.Actor.Objects;
using Paris.Engine;

namespace ParisSerializer
{
    public class ShipHelmReadWriter : Actor2dReadWriter
    {
        /// <summary>
        /// Returns the full name of the class handled, as a string.
        /// </summary>
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.ShipHelm"; }

        /// <summary>
        /// Deserializes the game object.
        /// </summary>
        /// <param name="reader">The BinaryReader used to deserialize this game object.</param>
        /// <param name="obj">The game object to fill, created when null.</param>
        public override void Read(BinaryReader reader, ref Object obj)
        {
            // A ShipHelm is created only for a null obj, and it reaches the caller through the ref
            // parameter.
            if (obj == null)
            {
                obj = new ShipHelm();
            }

            // The base fields come first, so this call must precede the reads below.
            base.Read(reader, ref obj);

            ShipHelm shiphelm = (ShipHelm)obj;

            if (ParisObject.SerializingInstances == true)
            {
                // Two floats, 8 bytes, become the offset's X and Y in the order Write emits them.
                // For example, 0, -40 gives Vector2(0, -40).
                float tempValue1 = reader.ReadSingle();
                float tempValue2 = reader.ReadSingle();
                shiphelm.ActionIndicatorOffset = new Vector2(tempValue1, tempValue2);
            }
            else
            {
                // Uses the same two reads as the instance branch.
                float tempValue1 = reader.ReadSingle();
                float tempValue2 = reader.ReadSingle();
                shiphelm.ActionIndicatorOffset = new Vector2(tempValue1, tempValue2);
            }
        }

        /// <summary>
        /// Serializes the game object.
        /// </summary>
        /// <param name="writer">The BinaryWriter used to serialize this game object.</param>
        /// <param name="obj">The game object to serialize.</param>
        public override void Write(BinaryWriter writer, Object obj)
        {
            // Writes the base fields before the offset, matching Read.
            base.Write(writer, obj);

            ShipHelm shiphelm = (ShipHelm)obj;

            if (ParisObject.SerializingInstances == true)
            {
                // Writes X then Y, which Read pairs back into one Vector2.
                writer.Write(shiphelm.ActionIndicatorOffset.X);
                writer.Write(shiphelm.ActionIndicatorOffset.Y);
            }
            else
            {
                writer.Write(shiphelm.ActionIndicatorOffset.X);
                writer.Write(shiphelm.ActionIndicatorOffset.Y);
            }
        }

        /// <summary>
        /// Appends this serializer's class name and a source path to the base list.
        /// </summary>
        public override List<string> GetDendencies(Object obj)
        {
            ShipHelm shiphelm = (ShipHelm)obj;

            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.ShipHelmReadWriter");
            result.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\Objects\ShipHelmSerializer.cs");
            return result;
        }
    }

}
