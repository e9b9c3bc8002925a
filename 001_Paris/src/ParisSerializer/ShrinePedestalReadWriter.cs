/*
 * Converts ShrinePedestal objects to and from a binary stream and lists their dependencies. After
 * the Actor2dReadWriter fields, Read and Write handle a 2D offset, three floats, a boolean and a
 * 3D offset, in one fixed order. Both SerializingInstances branches share that layout, so the two
 * methods only need to agree with each other, not with the flag.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Paris.Game.Actor.Objects;
using Paris.Engine;

namespace ParisSerializer
{
    public class ShrinePedestalReadWriter : Actor2dReadWriter
    {
        /// <summary>
        /// Returns the full name of the class handled, as a string.
        /// </summary>
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.ShrinePedestal"; }

        /// <summary>
        /// Deserializes the game object.
        /// </summary>
        /// <param name="reader">The BinaryReader used to deserialize this game object.</param>
        /// <param name="obj">The game object to fill, created when null.</param>
        public override void Read(BinaryReader reader, ref Object obj)
        {
            // A ShrinePedestal is created only when the caller passes null, and it is returned
            // through the ref parameter.
            if (obj == null)
            {
                obj = new ShrinePedestal();
            }

            // The base fields precede this type's in the stream, so this call must run first.
            base.Read(reader, ref obj);

            ShrinePedestal shrinepedestal = (ShrinePedestal)obj;

            if (ParisObject.SerializingInstances == true)
            {
                // The own data is 33 bytes: 2 floats (8), 3 floats (12), 1 boolean (1), then 3
                // floats (12), read in this order.
                float tempValue1 = reader.ReadSingle();
                float tempValue2 = reader.ReadSingle();
                // X and Y are taken in the order Write emits them.
                shrinepedestal.ActionIndicatorOffset = new Vector2(tempValue1, tempValue2);
                shrinepedestal.DemolishDelay = reader.ReadSingle();
                shrinepedestal.HoverDistance = reader.ReadSingle();
                shrinepedestal.HoverSpeed = reader.ReadSingle();
                // BinaryWriter stores the boolean as a single byte, and ReadBoolean treats any
                // non-zero byte as true.
                shrinepedestal.IsCursed = reader.ReadBoolean();
                float tempValue3 = reader.ReadSingle();
                float tempValue4 = reader.ReadSingle();
                float tempValue5 = reader.ReadSingle();
                // The three floats become X, Y and Z. For example, 0, 16, 8 gives Vector3(0, 16,
                // 8).
                shrinepedestal.PickupOffset = new Vector3(tempValue3, tempValue4, tempValue5);
            }
            else
            {
                // Must stay identical to the instance branch and to Write.
                float tempValue1 = reader.ReadSingle();
                float tempValue2 = reader.ReadSingle();
                shrinepedestal.ActionIndicatorOffset = new Vector2(tempValue1, tempValue2);
                shrinepedestal.DemolishDelay = reader.ReadSingle();
                shrinepedestal.HoverDistance = reader.ReadSingle();
                shrinepedestal.HoverSpeed = reader.ReadSingle();
                shrinepedestal.IsCursed = reader.ReadBoolean();
                float tempValue3 = reader.ReadSingle();
                float tempValue4 = reader.ReadSingle();
                float tempValue5 = reader.ReadSingle();
                shrinepedestal.PickupOffset = new Vector3(tempValue3, tempValue4, tempValue5);
            }
        }

        /// <summary>
        /// Serializes the game object.
        /// </summary>
        /// <param name="writer">The BinaryWriter used to serialize this game object.</param>
        /// <param name="obj">The game object to serialize.</param>
        public override void Write(BinaryWriter writer, Object obj)
        {
            // Writes the base fields first, matching the order Read expects.
            base.Write(writer, obj);

            ShrinePedestal shrinepedestal = (ShrinePedestal)obj;

            if (ParisObject.SerializingInstances == true)
            {
                // The vectors are written component by component, in the order Read rebuilds them.
                writer.Write(shrinepedestal.ActionIndicatorOffset.X);
                writer.Write(shrinepedestal.ActionIndicatorOffset.Y);
                writer.Write(shrinepedestal.DemolishDelay);
                writer.Write(shrinepedestal.HoverDistance);
                writer.Write(shrinepedestal.HoverSpeed);
                writer.Write(shrinepedestal.IsCursed);
                writer.Write(shrinepedestal.PickupOffset.X);
                writer.Write(shrinepedestal.PickupOffset.Y);
                writer.Write(shrinepedestal.PickupOffset.Z);
            }
            else
            {
                // Uses the same sequence as the instance branch.
                writer.Write(shrinepedestal.ActionIndicatorOffset.X);
                writer.Write(shrinepedestal.ActionIndicatorOffset.Y);
                writer.Write(shrinepedestal.DemolishDelay);
                writer.Write(shrinepedestal.HoverDistance);
                writer.Write(shrinepedestal.HoverSpeed);
                writer.Write(shrinepedestal.IsCursed);
                writer.Write(shrinepedestal.PickupOffset.X);
                writer.Write(shrinepedestal.PickupOffset.Y);
                writer.Write(shrinepedestal.PickupOffset.Z);
            }
        }

        /// <summary>
        /// Appends this serializer's class name and a source path to the list from the base. No
        /// field values affect it.
        /// </summary>
        public override List<string> GetDendencies(Object obj)
        {
            ShrinePedestal shrinepedestal = (ShrinePedestal)obj;

            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.ShrinePedestalReadWriter");
            result.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\Objects\ShrinePedestalSerializer.cs");
            return result;
        }
    }

}
