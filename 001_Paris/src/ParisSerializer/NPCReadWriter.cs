/*
 * Serializes an NPC's action-indicator offset after the base Actor2d fields and reports this
 * read-writer's dependencies; WizorbArcadeReadWriter builds on it. Both SerializingInstances
 * branches store the same two floats, X then Y, 8 bytes, so the flag does not change this part of
 * the record.
 */
using System;
using System.Collections.Generic;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Game.Actor;
using Paris.Game.Actor.NPC;
using Paris.Game;
using Paris.Game.Data;
using System.IO;

namespace ParisSerializer
{
    public class NPCReadWriter : ParisSerializer.Actor2dReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.NPC.NPC";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                // A derived read-writer that creates its own object first reaches this line with
                // obj set, so no NPC replaces it and its later cast still holds.
                obj = new NPC();
            }
            base.Read(reader, ref obj);

            NPC obj1 = (NPC)obj;

            if (ParisObject.SerializingInstances)
            {
                // The Vector2 is rebuilt from two floats read in X, Y order, the order Write uses.
                float _oftX = reader.ReadSingle();
                float _oftY = reader.ReadSingle();

                obj1.ActionIndicatorOffset = new Vector2(_oftX, _oftY);
            }
            else
            {
                float _oftX = reader.ReadSingle();
                float _oftY = reader.ReadSingle();

                obj1.ActionIndicatorOffset = new Vector2(_oftX, _oftY);
            }

        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            
            NPC obj1 = (NPC)obj;

            if (ParisObject.SerializingInstances)
            {
                // X then Y, matching the two reads in Read.
                writer.Write(obj1.ActionIndicatorOffset.X);
                writer.Write(obj1.ActionIndicatorOffset.Y);
            }
            else
            {
                writer.Write(obj1.ActionIndicatorOffset.X);
                writer.Write(obj1.ActionIndicatorOffset.Y);
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            NPC obj1 = (NPC)obj;
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.NPCReadWriter");
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\NPC\\NPCSerializer.cs");
            return deps;
        }
        #endregion
    }
}
