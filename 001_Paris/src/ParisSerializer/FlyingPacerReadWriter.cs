/*
 * Serializes FlyingPacer enemies to and from a binary stream, adding twenty pacer settings after
 * whatever the EnemyReadWriter base writes. Write and Read must walk the fields in exactly the
 * same order and with matching sizes, because the stream carries no field names or markers. The
 * static ParisObject.SerializingInstances flag selects a branch in both methods, though the two
 * branches list identical fields. GetDendencies adds this read-writer's name and a source path to
 * the base list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Paris;
using Paris.Game;
using Paris.Game.Actor;

namespace ParisSerializer
{
    public class FlyingPacerReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.FlyingPacer";
        }

        public override void Read(BinaryReader reader, ref Object obj)
        {
            if (obj == null)
            {
                // Creates the object only when the caller passed null. An existing object is
                // overwritten field by field.
                obj = new FlyingPacer();
            }

            base.Read(reader, ref obj);

            FlyingPacer newObj = (FlyingPacer)obj;

            // Per branch, 17 floats of 4 bytes, one Int32 of 4 bytes and two booleans of 1 byte
            // give 17*4 + 4 + 2 = 74 bytes after the base data.
            if (ParisObject.SerializingInstances)
            {
                newObj.BounceFactor = reader.ReadSingle();

                newObj.DodgeAccel = reader.ReadSingle();

                newObj.DodgeCooldown = reader.ReadSingle();

                newObj.DodgeDuration = reader.ReadSingle();

                newObj.DodgeMaxDistance = reader.ReadSingle();

                newObj.DodgeRandomSpread = reader.ReadSingle();

                newObj.DodgeSpeed = reader.ReadSingle();

                newObj.FlyAccel = reader.ReadSingle();

                newObj.FlyDurationMax = reader.ReadSingle();

                newObj.FlyDurationMin = reader.ReadSingle();

                newObj.FlySpeed = reader.ReadSingle();

                // GhostExtraBullet is the only field read as a 32-bit integer. If Write emitted a
                // different width for it, IdleAccel and everything after it would be read from the
                // wrong offsets.
                newObj.GhostExtraBullet = reader.ReadInt32();

                newObj.IdleAccel = reader.ReadSingle();

                newObj.IdleDuration = reader.ReadSingle();

                newObj.InitialDelay = reader.ReadSingle();

                // ReadBoolean takes one byte and treats any nonzero byte as true, so a misaligned
                // stream yields a flag value here rather than an error.
                newObj.IsGhost = reader.ReadBoolean();

                newObj.MaxRandomDodgeTime = reader.ReadSingle();

                // MaxRandomDodgeTime precedes MinRandomDodgeTime, the same as FlyDurationMax
                // before FlyDurationMin. The values are stored as read, with no check that the
                // minimum is not above the maximum.
                newObj.MinRandomDodgeTime = reader.ReadSingle();

                newObj.RespectObstructions = reader.ReadBoolean();

                newObj.ShootCooldown = reader.ReadSingle();
            }
            else
            {
                // Reads the same 74 bytes in the same order as the branch above.
                newObj.BounceFactor = reader.ReadSingle();

                newObj.DodgeAccel = reader.ReadSingle();

                newObj.DodgeCooldown = reader.ReadSingle();

                newObj.DodgeDuration = reader.ReadSingle();

                newObj.DodgeMaxDistance = reader.ReadSingle();

                newObj.DodgeRandomSpread = reader.ReadSingle();

                newObj.DodgeSpeed = reader.ReadSingle();

                newObj.FlyAccel = reader.ReadSingle();

                newObj.FlyDurationMax = reader.ReadSingle();

                newObj.FlyDurationMin = reader.ReadSingle();

                newObj.FlySpeed = reader.ReadSingle();

                newObj.GhostExtraBullet = reader.ReadInt32();

                newObj.IdleAccel = reader.ReadSingle();

                newObj.IdleDuration = reader.ReadSingle();

                newObj.InitialDelay = reader.ReadSingle();

                newObj.IsGhost = reader.ReadBoolean();

                newObj.MaxRandomDodgeTime = reader.ReadSingle();

                newObj.MinRandomDodgeTime = reader.ReadSingle();

                newObj.RespectObstructions = reader.ReadBoolean();

                newObj.ShootCooldown = reader.ReadSingle();

            }
        }

        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            FlyingPacer castedObj = (FlyingPacer)obj;

            // Fields are written in name order, as listed here. Read must list them in this same
            // order, and a new field has to go in at the same position in all four branches.
            if (ParisObject.SerializingInstances)
            {
                writer.Write(castedObj.BounceFactor);

                writer.Write(castedObj.DodgeAccel);

                writer.Write(castedObj.DodgeCooldown);

                writer.Write(castedObj.DodgeDuration);

                writer.Write(castedObj.DodgeMaxDistance);

                writer.Write(castedObj.DodgeRandomSpread);

                writer.Write(castedObj.DodgeSpeed);

                writer.Write(castedObj.FlyAccel);

                writer.Write(castedObj.FlyDurationMax);

                writer.Write(castedObj.FlyDurationMin);

                writer.Write(castedObj.FlySpeed);

                writer.Write(castedObj.GhostExtraBullet);

                writer.Write(castedObj.IdleAccel);

                writer.Write(castedObj.IdleDuration);

                writer.Write(castedObj.InitialDelay);

                writer.Write(castedObj.IsGhost);

                writer.Write(castedObj.MaxRandomDodgeTime);

                writer.Write(castedObj.MinRandomDodgeTime);

                writer.Write(castedObj.RespectObstructions);

                writer.Write(castedObj.ShootCooldown);
            }
            else 
            {
                writer.Write(castedObj.BounceFactor);

                writer.Write(castedObj.DodgeAccel);

                writer.Write(castedObj.DodgeCooldown);

                writer.Write(castedObj.DodgeDuration);

                writer.Write(castedObj.DodgeMaxDistance);

                writer.Write(castedObj.DodgeRandomSpread);

                writer.Write(castedObj.DodgeSpeed);

                writer.Write(castedObj.FlyAccel);

                writer.Write(castedObj.FlyDurationMax);

                writer.Write(castedObj.FlyDurationMin);

                writer.Write(castedObj.FlySpeed);

                writer.Write(castedObj.GhostExtraBullet);

                writer.Write(castedObj.IdleAccel);

                writer.Write(castedObj.IdleDuration);

                writer.Write(castedObj.InitialDelay);

                writer.Write(castedObj.IsGhost);

                writer.Write(castedObj.MaxRandomDodgeTime);

                writer.Write(castedObj.MinRandomDodgeTime);

                writer.Write(castedObj.RespectObstructions);

                writer.Write(castedObj.ShootCooldown);
            }
        }

        //Everything derived from GameObject, including this, must list its dependancies
        public override List<string> GetDendencies(object obj)
        {
            // The cast throws InvalidCastException for an object of another type before the base
            // list is built.
            FlyingPacer castedObj = (FlyingPacer)obj;

            //Make sure the base class dependancies are included
            List<string> dependancies = base.GetDendencies(obj);

            //Include this file for dependancies list
            dependancies.Add("ParisSerializer.FlyingPacerReadWriter");
            // The second entry is a path written with escaped backslashes in the string literal.
            dependancies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\FlyingPacerSerializer.cs");

            return dependancies;
        }
    }
}
