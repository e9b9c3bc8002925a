using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Paris.Game.Actor.Objects;
using Paris.Engine;

namespace ParisSerializer
{
    /// <summary>
    /// Serializer for PoisonZone, built on the GameObject2d base. Zone is stored only for scene
    /// instances.
    /// </summary>
    public class PoisonZoneReadWriter : GameObject2dReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.PoisonZone"; }

        /// <summary>
        /// Deserializes the game object.
        /// </summary>
        /// <param name="reader">The BinaryReader used to deserialize this game object.</param>
        /// <param name="obj">The game object to fill, created when null.</param>
        public override void Read(BinaryReader reader, ref Object obj)
        {
            if (obj == null)
            {
                obj = new PoisonZone();
            }

            base.Read(reader, ref obj);

            PoisonZone poisonzone = (PoisonZone)obj;

            // Zone is read as four Int32 values in the order X, Y, Width, Height. Outside instance
            // mode nothing is read after the base fields.
            if (ParisObject.SerializingInstances == true)
            {
                int tempValue1 = reader.ReadInt32();
                int tempValue2 = reader.ReadInt32();
                int tempValue3 = reader.ReadInt32();
                int tempValue4 = reader.ReadInt32();
                poisonzone.Zone = new Rectangle(tempValue1, tempValue2, tempValue3, tempValue4);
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

            PoisonZone poisonzone = (PoisonZone)obj;

            // Must stay in step with Read. Writing Zone in non-instance mode would shift the next
            // object's data.
            if (ParisObject.SerializingInstances == true)
            {
                writer.Write(poisonzone.Zone.X);
                writer.Write(poisonzone.Zone.Y);
                writer.Write(poisonzone.Zone.Width);
                writer.Write(poisonzone.Zone.Height);
            }
        }

        public override List<string> GetDendencies(Object obj)
        {
            PoisonZone poisonzone = (PoisonZone)obj;

            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.PoisonZoneReadWriter");
            result.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\Objects\PoisonZoneSerializer.cs");
            return result;
        }
    }

}
