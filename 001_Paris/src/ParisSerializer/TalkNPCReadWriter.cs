/*
 * Serializes the speech settings of a TalkNPC after the NPC fields: speech box offset and size,
 * bubble position, left and right speech offsets, NPC type, start animation, talk time and a
 * random-frame flag. The ChallengeNPC, ExecutionerNPC and TributeCodeNPC read-writers derive from
 * this class, so their blocks follow this one in the stream. ParisObject.SerializingInstances
 * decides whether BubblePosition is present: the block is 49 bytes with the flag set and 45
 * without.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Game.Actor.NPC;
using Paris.Game.HUD;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class TalkNPCReadWriter : NPCReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.NPC.TalkNPC"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            // This runs only when obj arrives null. That is not the case when a derived
            // read-writer such as ChallengeNPCReadWriter calls in, since it has already created
            // its own object.
            if (obj == null) { obj = new TalkNPC(); }
            base.Read(reader, ref obj);
            TalkNPC o = (TalkNPC)obj;
            
            if(ParisObject.SerializingInstances){
                // Vector2 values travel as two floats, X then Y, and are rebuilt into new structs
                // here.
                float _TalkNPC_BoxInnerOffset2_X = reader.ReadSingle();
                float _TalkNPC_BoxInnerOffset2_Y = reader.ReadSingle();
                o.BoxInnerOffset = new Vector2(_TalkNPC_BoxInnerOffset2_X,_TalkNPC_BoxInnerOffset2_Y);
                float _TalkNPC_BoxSize2_X = reader.ReadSingle();
                float _TalkNPC_BoxSize2_Y = reader.ReadSingle();
                o.BoxSize = new Vector2(_TalkNPC_BoxSize2_X,_TalkNPC_BoxSize2_Y);
                // BubblePosition is read only in this branch, as the int value of
                // SpeechBubble.BubblePositions, at offset 16 between BoxSize and LeftSpeechOffset.
                // In the other layout LeftSpeechOffset comes right after BoxSize, at offset 16.
                o.BubblePosition = (SpeechBubble.BubblePositions)reader.ReadInt32();
                float _TalkNPC_LeftSpeechOffset2_X = reader.ReadSingle();
                float _TalkNPC_LeftSpeechOffset2_Y = reader.ReadSingle();
                o.LeftSpeechOffset = new Vector2(_TalkNPC_LeftSpeechOffset2_X,_TalkNPC_LeftSpeechOffset2_Y);
                o.NPCType = (TalkNPC.NPCTypes)reader.ReadInt32();
                float _TalkNPC_RightSpeechOffset2_X = reader.ReadSingle();
                float _TalkNPC_RightSpeechOffset2_Y = reader.ReadSingle();
                o.RightSpeechOffset = new Vector2(_TalkNPC_RightSpeechOffset2_X,_TalkNPC_RightSpeechOffset2_Y);
                // StartAnimation is a plain int, not an enum, so any number read is stored
                // unchanged.
                o.StartAnimation = reader.ReadInt32();
                o.TalkMaxTime = reader.ReadSingle();
                o.UseRandomFrame = reader.ReadBoolean();
            }else{
                float _TalkNPC_BoxInnerOffset2_X = reader.ReadSingle();
                float _TalkNPC_BoxInnerOffset2_Y = reader.ReadSingle();
                o.BoxInnerOffset = new Vector2(_TalkNPC_BoxInnerOffset2_X,_TalkNPC_BoxInnerOffset2_Y);
                float _TalkNPC_BoxSize2_X = reader.ReadSingle();
                float _TalkNPC_BoxSize2_Y = reader.ReadSingle();
                o.BoxSize = new Vector2(_TalkNPC_BoxSize2_X,_TalkNPC_BoxSize2_Y);
                // Without BubblePosition that property keeps its prior value, and every later
                // field sits four bytes earlier than in the instance layout.
                float _TalkNPC_LeftSpeechOffset2_X = reader.ReadSingle();
                float _TalkNPC_LeftSpeechOffset2_Y = reader.ReadSingle();
                o.LeftSpeechOffset = new Vector2(_TalkNPC_LeftSpeechOffset2_X,_TalkNPC_LeftSpeechOffset2_Y);
                o.NPCType = (TalkNPC.NPCTypes)reader.ReadInt32();
                float _TalkNPC_RightSpeechOffset2_X = reader.ReadSingle();
                float _TalkNPC_RightSpeechOffset2_Y = reader.ReadSingle();
                o.RightSpeechOffset = new Vector2(_TalkNPC_RightSpeechOffset2_X,_TalkNPC_RightSpeechOffset2_Y);
                o.StartAnimation = reader.ReadInt32();
                o.TalkMaxTime = reader.ReadSingle();
                o.UseRandomFrame = reader.ReadBoolean();
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            TalkNPC o = (TalkNPC)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
                writer.Write(o.BoxInnerOffset.X);
                writer.Write(o.BoxInnerOffset.Y);
                writer.Write(o.BoxSize.X);
                writer.Write(o.BoxSize.Y);
                // Write must place BubblePosition at the same point as Read, after BoxSize; moving
                // it on one side only would shift NPCType and every later field.
                writer.Write((int)o.BubblePosition);
                writer.Write(o.LeftSpeechOffset.X);
                writer.Write(o.LeftSpeechOffset.Y);
                writer.Write((int)o.NPCType);
                writer.Write(o.RightSpeechOffset.X);
                writer.Write(o.RightSpeechOffset.Y);
                writer.Write(o.StartAnimation);
                writer.Write(o.TalkMaxTime);
                // UseRandomFrame is the last value, one byte, ending the 49-byte block before any
                // derived class's fields.
                writer.Write(o.UseRandomFrame);
            }else{
                ;
                writer.Write(o.BoxInnerOffset.X);
                writer.Write(o.BoxInnerOffset.Y);
                writer.Write(o.BoxSize.X);
                writer.Write(o.BoxSize.Y);
                writer.Write(o.LeftSpeechOffset.X);
                writer.Write(o.LeftSpeechOffset.Y);
                writer.Write((int)o.NPCType);
                writer.Write(o.RightSpeechOffset.X);
                writer.Write(o.RightSpeechOffset.Y);
                writer.Write(o.StartAnimation);
                writer.Write(o.TalkMaxTime);
                writer.Write(o.UseRandomFrame);
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            TalkNPC o = (TalkNPC)obj;
            List<string> dependencies = base.GetDendencies(obj);
            dependencies.Add("ParisSerializer.TalkNPCReadWriter");
            // Both nested enums, NPCTypes and BubblePositions, are named with '+' after their
            // outer types. Derived read-writers inherit these entries through base.GetDendencies.
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\NPC\\TalkNPCSerializer.cs");dependencies.Add("Paris.Game.Actor.NPC.TalkNPC+NPCTypes");dependencies.Add("Paris.Game.HUD.SpeechBubble+BubblePositions");return dependencies;
        }
    }
}
