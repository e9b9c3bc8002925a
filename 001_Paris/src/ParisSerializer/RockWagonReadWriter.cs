/*
 * Converts RockWagon objects, a kind of Platform, to and from a binary stream. Because it extends
 * PlatformReadWriter, each stream holds the Actor2d fields, then the Platform fields in whichever
 * layout SerializingInstances selects, then nine floats of its own. Those nine floats are two
 * durations, a ring offset vector, a damage value and a rock offset vector. They are the same in
 * both branches, so the flag matters here only through the Platform part. GetDendencies likewise
 * builds on the Platform list.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Paris.Game.Actor.Objects;
using Paris.Engine;

namespace ParisSerializer
{
    public class RockWagonReadWriter : PlatformReadWriter
    {
        /// <summary>
        /// Returns the full name of the class handled, as a string.
        /// </summary>
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.RockWagon"; }

        /// <summary>
        /// Deserializes the game object.
        /// </summary>
        /// <param name="reader">The BinaryReader used to deserialize this game object.</param>
        /// <param name="obj">The game object to fill, created when null.</param>
        public override void Read(BinaryReader reader, ref Object obj)
        {
            // Creating the RockWagon before calling base.Read means PlatformReadWriter sees a
            // non-null obj and skips its own new Platform(), so the RockWagon cast below succeeds.
            if (obj == null)
            {
                obj = new RockWagon();
            }

            // Reads the Actor2d and Platform fields, which precede RockWagon's in the stream.
            base.Read(reader, ref obj);

            RockWagon rockwagon = (RockWagon)obj;

            if (ParisObject.SerializingInstances == true)
            {
                // Reads nine 4-byte floats, 36 bytes, that follow the Platform data in the order
                // Write emits them.
                rockwagon.OpenPauseDuration = reader.ReadSingle();
                rockwagon.ReloadDelay = reader.ReadSingle();
                // Three floats rebuild the vector in X, Y, Z order. For example, 1, 2, 0 becomes
                // Vector3(1, 2, 0).
                float tempValue1 = reader.ReadSingle();
                float tempValue2 = reader.ReadSingle();
                float tempValue3 = reader.ReadSingle();
                rockwagon.RingOffset = new Vector3(tempValue1, tempValue2, tempValue3);
                rockwagon.RockDamage = reader.ReadSingle();
                float tempValue4 = reader.ReadSingle();
                float tempValue5 = reader.ReadSingle();
                float tempValue6 = reader.ReadSingle();
                rockwagon.RockOffset = new Vector3(tempValue4, tempValue5, tempValue6);
            }
            else
            {
                // Uses the same layout as the instance branch and must stay identical to it and to
                // Write.
                rockwagon.OpenPauseDuration = reader.ReadSingle();
                rockwagon.ReloadDelay = reader.ReadSingle();
                float tempValue1 = reader.ReadSingle();
                float tempValue2 = reader.ReadSingle();
                float tempValue3 = reader.ReadSingle();
                rockwagon.RingOffset = new Vector3(tempValue1, tempValue2, tempValue3);
                rockwagon.RockDamage = reader.ReadSingle();
                float tempValue4 = reader.ReadSingle();
                float tempValue5 = reader.ReadSingle();
                float tempValue6 = reader.ReadSingle();
                rockwagon.RockOffset = new Vector3(tempValue4, tempValue5, tempValue6);
            }
        }

        /// <summary>
        /// Serializes the game object.
        /// </summary>
        /// <param name="writer">The BinaryWriter used to serialize this game object.</param>
        /// <param name="obj">The game object to serialize.</param>
        public override void Write(BinaryWriter writer, Object obj)
        {
            // Writes the Actor2d and Platform fields first, mirroring the order in Read.
            base.Write(writer, obj);

            RockWagon rockwagon = (RockWagon)obj;

            if (ParisObject.SerializingInstances == true)
            {
                writer.Write(rockwagon.OpenPauseDuration);
                writer.Write(rockwagon.ReloadDelay);
                // The vector is written as three separate floats, matching the three reads in
                // Read.
                writer.Write(rockwagon.RingOffset.X);
                writer.Write(rockwagon.RingOffset.Y);
                writer.Write(rockwagon.RingOffset.Z);
                writer.Write(rockwagon.RockDamage);
                writer.Write(rockwagon.RockOffset.X);
                writer.Write(rockwagon.RockOffset.Y);
                writer.Write(rockwagon.RockOffset.Z);
            }
            else
            {
                // Uses the same order as the instance branch.
                writer.Write(rockwagon.OpenPauseDuration);
                writer.Write(rockwagon.ReloadDelay);
                writer.Write(rockwagon.RingOffset.X);
                writer.Write(rockwagon.RingOffset.Y);
                writer.Write(rockwagon.RingOffset.Z);
                writer.Write(rockwagon.RockDamage);
                writer.Write(rockwagon.RockOffset.X);
                writer.Write(rockwagon.RockOffset.Y);
                writer.Write(rockwagon.RockOffset.Z);
            }
        }

        /// <summary>
        /// Through the base call, the list already includes Platform's enum names and any
        /// animation-set paths. Only the class name and source path are added here.
        /// </summary>
        public override List<string> GetDendencies(Object obj)
        {
            RockWagon rockwagon = (RockWagon)obj;

            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.RockWagonReadWriter");
            result.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\Objects\RockWagonSerializer.cs");
            return result;
        }
    }

}
