/*
 * Serializes a WizorbArcade through the NPC read-writer, adding no fields of its own, so its
 * record is the NPC record. Read creates a WizorbArcade before calling the base, and GetDendencies
 * appends this read-writer's name and source path to the NPC list.
 */
using System;
using System.Collections.Generic;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Game.Actor;
using Paris.Game.Actor.Deco;
using Paris.Game.Actor.NPC;
using Paris.Game;
using Paris.Game.Data;
using System.IO;

namespace ParisSerializer
{
    public class WizorbArcadeReadWriter : ParisSerializer.NPCReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Deco.WizorbArcade";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                // Must happen before base.Read: NPCReadWriter.Read creates an NPC when given null,
                // and casting that NPC to WizorbArcade below would throw InvalidCastException.
                obj = new WizorbArcade();
            }
            base.Read(reader, ref obj);

            WizorbArcade obj1 = (WizorbArcade)obj;

            if (ParisObject.SerializingInstances)
            {
            }
        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            
            WizorbArcade obj1 = (WizorbArcade)obj;

            if (ParisObject.SerializingInstances)
            {
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            WizorbArcade obj1 = (WizorbArcade)obj;
            // Starts from the NPC list, so NPC dependencies come before these entries.
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.WizorbArcadeReadWriter");
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Deco\\WizorbArcadeSerializer.cs");
            return deps;
        }
        #endregion
    }
}
