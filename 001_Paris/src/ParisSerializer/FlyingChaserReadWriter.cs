/*
 * Serializes FlyingChaser enemies to and from a binary stream. The EnemyReadWriter base handles
 * the inherited state first, then this class adds nine chaser settings in a fixed order. Read and
 * Write branch on the static ParisObject.SerializingInstances flag, but both branches of each
 * method handle the same fields in the same order, so the layout here is the same either way.
 * GetDendencies extends the base list with this read-writer's name and a source path.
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
    public class FlyingChaserReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            // Fully qualified name of the class this read-writer is paired with. As a string
            // literal it does not follow a rename or move of that class.
            return "Paris.Game.Actor.FlyingChaser";
        }

        public override void Read(BinaryReader reader, ref Object obj)
        {
            if (obj == null)
            {
                obj = new FlyingChaser();
            }

            // Base fields come first in the stream, matching Write, which calls base.Write before
            // writing its own values. Swapping that order would misalign every field.
            base.Read(reader, ref obj);

            FlyingChaser newObj = (FlyingChaser)obj;

            if (ParisObject.SerializingInstances)
            {
                // The eight ReadSingle calls take 4 bytes each and ReadBoolean takes 1, so this
                // block consumes 33 bytes after the base data.
                newObj.ChaseStopDelay = reader.ReadSingle();

                newObj.DirectionChangeDelayMax = reader.ReadSingle();

                newObj.DirectionChangeDelayMin = reader.ReadSingle();

                newObj.DirectionRandomSpread = reader.ReadSingle();

                newObj.FlyAccel = reader.ReadSingle();

                newObj.FlySpeed = reader.ReadSingle();

                newObj.HurtPlayerDelay = reader.ReadSingle();

                newObj.IdleAccel = reader.ReadSingle();

                newObj.RespectObstructions = reader.ReadBoolean();
            }
            else
            {
                // Same sequence as the branch above. A change to the field list must be made in
                // both branches here and in both branches of Write.
                newObj.ChaseStopDelay = reader.ReadSingle();

                newObj.DirectionChangeDelayMax = reader.ReadSingle();

                newObj.DirectionChangeDelayMin = reader.ReadSingle();

                newObj.DirectionRandomSpread = reader.ReadSingle();

                newObj.FlyAccel = reader.ReadSingle();

                newObj.FlySpeed = reader.ReadSingle();

                newObj.HurtPlayerDelay = reader.ReadSingle();

                newObj.IdleAccel = reader.ReadSingle();

                newObj.RespectObstructions = reader.ReadBoolean();

            }
        }

        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            FlyingChaser castedObj = (FlyingChaser)obj;

            // The flag is checked again here, so it must hold the same value when data is written
            // as when it is later read back.
            if (ParisObject.SerializingInstances)
            {
                writer.Write(castedObj.ChaseStopDelay);

                writer.Write(castedObj.DirectionChangeDelayMax);

                writer.Write(castedObj.DirectionChangeDelayMin);

                writer.Write(castedObj.DirectionRandomSpread);

                writer.Write(castedObj.FlyAccel);

                writer.Write(castedObj.FlySpeed);

                writer.Write(castedObj.HurtPlayerDelay);

                writer.Write(castedObj.IdleAccel);

                writer.Write(castedObj.RespectObstructions);
            }
            else 
            {
                writer.Write(castedObj.ChaseStopDelay);

                writer.Write(castedObj.DirectionChangeDelayMax);

                writer.Write(castedObj.DirectionChangeDelayMin);

                writer.Write(castedObj.DirectionRandomSpread);

                writer.Write(castedObj.FlyAccel);

                writer.Write(castedObj.FlySpeed);

                writer.Write(castedObj.HurtPlayerDelay);

                writer.Write(castedObj.IdleAccel);

                writer.Write(castedObj.RespectObstructions);
            }
        }

        //Everything derived from GameObject, including this, must list its dependancies
        public override List<string> GetDendencies(object obj)
        {
            FlyingChaser castedObj = (FlyingChaser)obj;

            //Make sure the base class dependancies are included
            List<string> dependancies = base.GetDendencies(obj);

            //Include this file for dependancies list
            dependancies.Add("ParisSerializer.FlyingChaserReadWriter");
            dependancies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\FlyingChaserSerializer.cs");

            return dependancies;
        }
    }
}
