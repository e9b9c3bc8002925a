/*
 * Converts PoisonCloud objects to and from a binary stream and lists their dependencies. After the
 * Actor2dReadWriter fields, Read and Write handle seven single-precision values in one fixed
 * order. Both SerializingInstances branches use the same layout, so the shape of the stream here
 * does not depend on that flag.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Paris.Game.Actor.Objects;
using Paris.Engine;

namespace ParisSerializer
{
    public class PoisonCloudReadWriter : Actor2dReadWriter
    {
        /// <summary>
        /// Returns the full name of the class handled, as a string.
        /// </summary>
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.PoisonCloud"; }

        /// <summary>
        /// Deserializes the game object.
        /// </summary>
        /// <param name="reader">The BinaryReader used to deserialize this game object.</param>
        /// <param name="obj">The game object to fill, created when null.</param>
        public override void Read(BinaryReader reader, ref Object obj)
        {
            // A new PoisonCloud is created only when the caller passes null, and it is returned
            // through the ref parameter.
            if (obj == null)
            {
                obj = new PoisonCloud();
            }

            // The base fields come first in the stream, so this call must precede the reads below.
            base.Read(reader, ref obj);

            PoisonCloud poisoncloud = (PoisonCloud)obj;

            if (ParisObject.SerializingInstances == true)
            {
                // Reads seven 4-byte floats, 28 bytes in all, in the order Write emits them: the
                // two aim delays, acceleration, speed, pursuit range, time limit and turn speed.
                poisoncloud.AimDelayMax = reader.ReadSingle();
                poisoncloud.AimDelayMin = reader.ReadSingle();
                poisoncloud.MovementAccel = reader.ReadSingle();
                poisoncloud.MovementSpeed = reader.ReadSingle();
                poisoncloud.PursuitMaxRange = reader.ReadSingle();
                poisoncloud.TimeLimit = reader.ReadSingle();
                poisoncloud.TurnSpeed = reader.ReadSingle();
            }
            else
            {
                // Uses the same sequence as the instance branch, and both must stay in step with
                // Write.
                poisoncloud.AimDelayMax = reader.ReadSingle();
                poisoncloud.AimDelayMin = reader.ReadSingle();
                poisoncloud.MovementAccel = reader.ReadSingle();
                poisoncloud.MovementSpeed = reader.ReadSingle();
                poisoncloud.PursuitMaxRange = reader.ReadSingle();
                poisoncloud.TimeLimit = reader.ReadSingle();
                poisoncloud.TurnSpeed = reader.ReadSingle();
            }
        }

        /// <summary>
        /// Serializes the game object.
        /// </summary>
        /// <param name="writer">The BinaryWriter used to serialize this game object.</param>
        /// <param name="obj">The game object to serialize.</param>
        public override void Write(BinaryWriter writer, Object obj)
        {
            // Writes the base fields before this type's own, as Read expects.
            base.Write(writer, obj);

            PoisonCloud poisoncloud = (PoisonCloud)obj;

            if (ParisObject.SerializingInstances == true)
            {
                // This order must match the reads in Read exactly.
                writer.Write(poisoncloud.AimDelayMax);
                writer.Write(poisoncloud.AimDelayMin);
                writer.Write(poisoncloud.MovementAccel);
                writer.Write(poisoncloud.MovementSpeed);
                writer.Write(poisoncloud.PursuitMaxRange);
                writer.Write(poisoncloud.TimeLimit);
                writer.Write(poisoncloud.TurnSpeed);
            }
            else
            {
                writer.Write(poisoncloud.AimDelayMax);
                writer.Write(poisoncloud.AimDelayMin);
                writer.Write(poisoncloud.MovementAccel);
                writer.Write(poisoncloud.MovementSpeed);
                writer.Write(poisoncloud.PursuitMaxRange);
                writer.Write(poisoncloud.TimeLimit);
                writer.Write(poisoncloud.TurnSpeed);
            }
        }

        /// <summary>
        /// Appends this serializer's class name and a source path to the list from the base. No
        /// field values affect the result.
        /// </summary>
        public override List<string> GetDendencies(Object obj)
        {
            PoisonCloud poisoncloud = (PoisonCloud)obj;

            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.PoisonCloudReadWriter");
            result.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\Objects\PoisonCloudSerializer.cs");
            return result;
        }
    }

}
