/*
 * Serializes FlyingShielder enemies after the EnemyReadWriter base data. It stores four hover
 * settings in both branches, plus a leading DisableShieldSound flag only when
 * ParisObject.SerializingInstances is true. Because the two layouts differ by that one byte, the
 * flag must have the same value when a stream is written and when it is read back. GetDendencies
 * appends this read-writer's name and a source path to the base list.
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
    public class FlyingShielderReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.FlyingShielder";
        }

        public override void Read(BinaryReader reader, ref Object obj)
        {
            if (obj == null)
            {
                obj = new FlyingShielder();
            }

            base.Read(reader, ref obj);

            FlyingShielder newObj = (FlyingShielder)obj;

            if (ParisObject.SerializingInstances)
            {
                // In this branch the boolean comes first, so the layout is 1 + 4*4 = 17 bytes. If
                // it were read with the flag off, that byte and the first three bytes of
                // HoverAccel would be taken together as HoverAccel.
                newObj.DisableShieldSound = reader.ReadBoolean();

                newObj.HoverAccel = reader.ReadSingle();

                newObj.HoverPauseDuration = reader.ReadSingle();

                newObj.HoverReverseDuration = reader.ReadSingle();

                newObj.HoverSpeed = reader.ReadSingle();
            }
            else
            {
                // Without the flag, DisableShieldSound is not read and keeps whatever value the
                // object already had, whether from its constructor or from the instance passed in.
                newObj.HoverAccel = reader.ReadSingle();

                newObj.HoverPauseDuration = reader.ReadSingle();

                newObj.HoverReverseDuration = reader.ReadSingle();

                newObj.HoverSpeed = reader.ReadSingle();

            }
        }

        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            FlyingShielder castedObj = (FlyingShielder)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(castedObj.DisableShieldSound);

                writer.Write(castedObj.HoverAccel);

                writer.Write(castedObj.HoverPauseDuration);

                writer.Write(castedObj.HoverReverseDuration);

                writer.Write(castedObj.HoverSpeed);
            }
            else 
            {
                // Omits DisableShieldSound, giving 16 bytes, to match the else branch of Read.
                writer.Write(castedObj.HoverAccel);

                writer.Write(castedObj.HoverPauseDuration);

                writer.Write(castedObj.HoverReverseDuration);

                writer.Write(castedObj.HoverSpeed);
            }
        }

        //Everything derived from GameObject, including this, must list its dependancies
        public override List<string> GetDendencies(object obj)
        {
            FlyingShielder castedObj = (FlyingShielder)obj;

            //Make sure the base class dependancies are included
            List<string> dependancies = base.GetDendencies(obj);

            //Include this file for dependancies list
            dependancies.Add("ParisSerializer.FlyingShielderReadWriter");
            dependancies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\FlyingShielderSerializer.cs");

            return dependancies;
        }
    }
}
