/*
 * Converts TrapDoor objects to and from a binary stream and lists their dependencies. After the
 * Actor2dReadWriter fields, Read and Write handle two rectangles, each followed by a float:
 * collision zone, detection delay, detection zone and open duration. Both SerializingInstances
 * branches use this same layout, so the order in Read and Write must simply match.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Paris.Game.Actor.Objects;
using Paris.Engine;

namespace ParisSerializer
{
    public class TrapDoorReadWriter : Actor2dReadWriter
    {
        /// <summary>
        /// Returns the full name of the class handled, as a string.
        /// </summary>
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.TrapDoor"; }

        /// <summary>
        /// Deserializes the game object.
        /// </summary>
        /// <param name="reader">The BinaryReader used to deserialize this game object.</param>
        /// <param name="obj">The game object to fill, created when null.</param>
        public override void Read(BinaryReader reader, ref Object obj)
        {
            // A TrapDoor is created only for a null obj, and it reaches the caller through the ref
            // parameter.
            if (obj == null)
            {
                obj = new TrapDoor();
            }

            // The base fields come first in the stream, so this call must precede the reads below.
            base.Read(reader, ref obj);

            TrapDoor trapdoor = (TrapDoor)obj;

            if (ParisObject.SerializingInstances == true)
            {
                // The own data is 40 bytes: four Int32 values (16), a float (4), four Int32 values
                // (16) and a float (4).
                int tempValue1 = reader.ReadInt32();
                int tempValue2 = reader.ReadInt32();
                int tempValue3 = reader.ReadInt32();
                int tempValue4 = reader.ReadInt32();
                // The integers are X, Y, Width and Height, in the order Write emits them and the
                // Rectangle constructor takes them. For example, 0, 0, 48, 16 gives a 48-by-16
                // zone at the origin.
                trapdoor.CollisionZone = new Rectangle(tempValue1, tempValue2, tempValue3, tempValue4);
                trapdoor.DetectionDelay = reader.ReadSingle();
                int tempValue5 = reader.ReadInt32();
                int tempValue6 = reader.ReadInt32();
                int tempValue7 = reader.ReadInt32();
                int tempValue8 = reader.ReadInt32();
                // The second rectangle follows the delay float, so swapping the two reads would
                // misalign every later value.
                trapdoor.DetectionZone = new Rectangle(tempValue5, tempValue6, tempValue7, tempValue8);
                trapdoor.OpenDuration = reader.ReadSingle();
            }
            else
            {
                // Must stay identical to the instance branch and to Write.
                int tempValue1 = reader.ReadInt32();
                int tempValue2 = reader.ReadInt32();
                int tempValue3 = reader.ReadInt32();
                int tempValue4 = reader.ReadInt32();
                trapdoor.CollisionZone = new Rectangle(tempValue1, tempValue2, tempValue3, tempValue4);
                trapdoor.DetectionDelay = reader.ReadSingle();
                int tempValue5 = reader.ReadInt32();
                int tempValue6 = reader.ReadInt32();
                int tempValue7 = reader.ReadInt32();
                int tempValue8 = reader.ReadInt32();
                trapdoor.DetectionZone = new Rectangle(tempValue5, tempValue6, tempValue7, tempValue8);
                trapdoor.OpenDuration = reader.ReadSingle();
            }
        }

        /// <summary>
        /// Serializes the game object.
        /// </summary>
        /// <param name="writer">The BinaryWriter used to serialize this game object.</param>
        /// <param name="obj">The game object to serialize.</param>
        public override void Write(BinaryWriter writer, Object obj)
        {
            // Writes the base fields before this type's own, mirroring Read.
            base.Write(writer, obj);

            TrapDoor trapdoor = (TrapDoor)obj;

            if (ParisObject.SerializingInstances == true)
            {
                // Each rectangle is written as four Int32 values, X, Y, Width and Height, in the
                // order Read rebuilds it.
                writer.Write(trapdoor.CollisionZone.X);
                writer.Write(trapdoor.CollisionZone.Y);
                writer.Write(trapdoor.CollisionZone.Width);
                writer.Write(trapdoor.CollisionZone.Height);
                writer.Write(trapdoor.DetectionDelay);
                writer.Write(trapdoor.DetectionZone.X);
                writer.Write(trapdoor.DetectionZone.Y);
                writer.Write(trapdoor.DetectionZone.Width);
                writer.Write(trapdoor.DetectionZone.Height);
                writer.Write(trapdoor.OpenDuration);
            }
            else
            {
                // Uses the same sequence as the instance branch.
                writer.Write(trapdoor.CollisionZone.X);
                writer.Write(trapdoor.CollisionZone.Y);
                writer.Write(trapdoor.CollisionZone.Width);
                writer.Write(trapdoor.CollisionZone.Height);
                writer.Write(trapdoor.DetectionDelay);
                writer.Write(trapdoor.DetectionZone.X);
                writer.Write(trapdoor.DetectionZone.Y);
                writer.Write(trapdoor.DetectionZone.Width);
                writer.Write(trapdoor.DetectionZone.Height);
                writer.Write(trapdoor.OpenDuration);
            }
        }

        /// <summary>
        /// Appends this serializer's class name and a source path to the base list. The cast result
        /// is not used.
        /// </summary>
        public override List<string> GetDendencies(Object obj)
        {
            TrapDoor trapdoor = (TrapDoor)obj;

            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.TrapDoorReadWriter");
            result.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\Objects\TrapDoorSerializer.cs");
            return result;
        }
    }

}
