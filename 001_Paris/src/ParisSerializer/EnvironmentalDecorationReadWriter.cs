/*
 * Serializes an EnvironmentalDecoration after the base Actor2d fields, with a layout that depends
 * on ParisObject.SerializingInstances: the instance layout stores decoration type, preview bounty
 * and preview mission, the other only the decoration type. GetDendencies names the three enum
 * types those fields use.
 */
using System;
using System.Collections.Generic;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Game.Actor;
using Paris.Game.Actor.Deco;
using Paris.Game;
using Paris.Game.Data;
using System.IO;

namespace ParisSerializer
{
    public class EnvironmentalDecorationReadWriter : ParisSerializer.Actor2dReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Deco.EnvironmentalDecoration";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new EnvironmentalDecoration();
            }
            // Base fields precede these in the stream, so the base must read first.
            base.Read(reader, ref obj);

            EnvironmentalDecoration obj1 = (EnvironmentalDecoration)obj;

            if (ParisObject.SerializingInstances)
            {
                // Three Int32 values, 12 bytes, in this order; the other layout is only the first
                // of them, 4 bytes, so reading with the wrong flag shifts every later read by 8
                // bytes.
                obj1.DecorationType = (EnvironmentalDecoration.EnvironmentalDecorationTypes)reader.ReadInt32();
                obj1.PreviewBounty = (BountyTypes)reader.ReadInt32();
                obj1.PreviewMission = (MissionTypes)reader.ReadInt32();
            }
            else
            {
                obj1.DecorationType = (EnvironmentalDecoration.EnvironmentalDecorationTypes)reader.ReadInt32();
            }

        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            
            EnvironmentalDecoration obj1 = (EnvironmentalDecoration)obj;

            if (ParisObject.SerializingInstances)
            {
                // Enums are cast to Int32 so each takes 4 bytes, matching ReadInt32 in Read.
                writer.Write((Int32)obj1.DecorationType);
                writer.Write((Int32)obj1.PreviewBounty);
                writer.Write((Int32)obj1.PreviewMission);
            }
            else
            {
                writer.Write((Int32)obj1.DecorationType);
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            EnvironmentalDecoration obj1 = (EnvironmentalDecoration)obj;
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.EnvironmentalDecorationReadWriter");
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Deco\\EnvironmentalDecorationSerializer.cs");
            // The plus sign is the .NET full-name form for a nested type, here the enum declared
            // inside EnvironmentalDecoration.
            deps.Add("Paris.Game.Actor.Deco.EnvironmentalDecoration+EnvironmentalDecorationTypes");
            deps.Add("Paris.Game.Data.BountyTypes");
            deps.Add("Paris.Game.Data.MissionTypes");
            return deps;
        }
        #endregion
    }
}
