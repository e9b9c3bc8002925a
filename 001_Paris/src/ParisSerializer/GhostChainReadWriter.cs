/*
 * Serializes GhostChain enemies after the EnemyReadWriter base data. It stores four float spacing,
 * flash and repulse settings in both branches, plus a trailing Rotate90 boolean only when
 * ParisObject.SerializingInstances is true. The flag must hold the same value during Write and the
 * later Read, since the two layouts differ by that final byte. GetDendencies appends this
 * read-writer's name and a source path to the base list.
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
    public class GhostChainReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.GhostChain";
        }

        public override void Read(BinaryReader reader, ref Object obj)
        {
            if (obj == null)
            {
                // Created only when obj is null. A supplied GhostChain is updated in place.
                obj = new GhostChain();
            }

            base.Read(reader, ref obj);

            GhostChain newObj = (GhostChain)obj;

            if (ParisObject.SerializingInstances)
            {
                newObj.ChainEndSpacing = reader.ReadSingle();

                newObj.ChainSpacing = reader.ReadSingle();

                newObj.FlashTime = reader.ReadSingle();

                newObj.RepulseSpeed = reader.ReadSingle();

                // The boolean comes last, so the instance layout is 4*4 + 1 = 17 bytes. If it were
                // read without the flag, that byte would be left in the stream for whatever reads
                // next.
                newObj.Rotate90 = reader.ReadBoolean();
            }
            else
            {
                // Rotate90 is not read here and keeps the value the object already held.
                newObj.ChainEndSpacing = reader.ReadSingle();

                newObj.ChainSpacing = reader.ReadSingle();

                newObj.FlashTime = reader.ReadSingle();

                newObj.RepulseSpeed = reader.ReadSingle();

            }
        }

        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            GhostChain castedObj = (GhostChain)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(castedObj.ChainEndSpacing);

                writer.Write(castedObj.ChainSpacing);

                writer.Write(castedObj.FlashTime);

                writer.Write(castedObj.RepulseSpeed);

                writer.Write(castedObj.Rotate90);
            }
            else 
            {
                // Writes 16 bytes, leaving out Rotate90, to match the else branch of Read.
                writer.Write(castedObj.ChainEndSpacing);

                writer.Write(castedObj.ChainSpacing);

                writer.Write(castedObj.FlashTime);

                writer.Write(castedObj.RepulseSpeed);

            }
        }

        //Everything derived from GameObject, including this, must list its dependancies
        public override List<string> GetDendencies(object obj)
        {
            GhostChain castedObj = (GhostChain)obj;

            //Make sure the base class dependancies are included
            List<string> dependancies = base.GetDendencies(obj);

            //Include this file for dependancies list
            dependancies.Add("ParisSerializer.GhostChainReadWriter");
            dependancies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\GhostChainSerializer.cs");

            return dependancies;
        }
    }
}
