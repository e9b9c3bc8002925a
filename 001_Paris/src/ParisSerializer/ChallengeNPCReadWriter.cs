/*
 * Serializes a ChallengeNPC as the full TalkNPC layout followed by two colours, each stored as
 * four single bytes in R, G, B, A order, eight bytes in all. Because the class derives from
 * TalkNPCReadWriter, the TalkNPC block comes first, and its size depends on
 * ParisObject.SerializingInstances. The colour block itself has the same shape under both flag
 * values. Read and Write must list these bytes in the same order.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Game.Actor.NPC;
using Paris.Game.HUD;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class ChallengeNPCReadWriter : TalkNPCReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.NPC.ChallengeNPC"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            // This check runs before base.Read, so the ChallengeNPC already exists when
            // TalkNPCReadWriter.Read sees obj. Its own null check then does not replace the object
            // with a plain TalkNPC.
            if (obj == null) { obj = new ChallengeNPC(); }
            base.Read(reader, ref obj);
            ChallengeNPC o = (ChallengeNPC)obj;
            
            if(ParisObject.SerializingInstances){
                // Each channel is one byte from 0 to 255, widened to int for the Color
                // constructor; for example bytes 255, 128, 0, 255 give an opaque orange tint.
                byte _ChallengeNPC_BackgroundTint4_R = reader.ReadByte();
                byte _ChallengeNPC_BackgroundTint4_G = reader.ReadByte();
                byte _ChallengeNPC_BackgroundTint4_B = reader.ReadByte();
                byte _ChallengeNPC_BackgroundTint4_A = reader.ReadByte();
                o.BackgroundTint = new Color((int)_ChallengeNPC_BackgroundTint4_R,(int)_ChallengeNPC_BackgroundTint4_G,(int)_ChallengeNPC_BackgroundTint4_B,(int)_ChallengeNPC_BackgroundTint4_A);
                // The foreground tint starts four bytes after the background tint, at the fifth
                // byte of this block.
                byte _ChallengeNPC_ForegroundTint4_R = reader.ReadByte();
                byte _ChallengeNPC_ForegroundTint4_G = reader.ReadByte();
                byte _ChallengeNPC_ForegroundTint4_B = reader.ReadByte();
                byte _ChallengeNPC_ForegroundTint4_A = reader.ReadByte();
                o.ForegroundTint = new Color((int)_ChallengeNPC_ForegroundTint4_R,(int)_ChallengeNPC_ForegroundTint4_G,(int)_ChallengeNPC_ForegroundTint4_B,(int)_ChallengeNPC_ForegroundTint4_A);
            }else{
                byte _ChallengeNPC_BackgroundTint4_R = reader.ReadByte();
                byte _ChallengeNPC_BackgroundTint4_G = reader.ReadByte();
                byte _ChallengeNPC_BackgroundTint4_B = reader.ReadByte();
                byte _ChallengeNPC_BackgroundTint4_A = reader.ReadByte();
                o.BackgroundTint = new Color((int)_ChallengeNPC_BackgroundTint4_R,(int)_ChallengeNPC_BackgroundTint4_G,(int)_ChallengeNPC_BackgroundTint4_B,(int)_ChallengeNPC_BackgroundTint4_A);
                byte _ChallengeNPC_ForegroundTint4_R = reader.ReadByte();
                byte _ChallengeNPC_ForegroundTint4_G = reader.ReadByte();
                byte _ChallengeNPC_ForegroundTint4_B = reader.ReadByte();
                byte _ChallengeNPC_ForegroundTint4_A = reader.ReadByte();
                o.ForegroundTint = new Color((int)_ChallengeNPC_ForegroundTint4_R,(int)_ChallengeNPC_ForegroundTint4_G,(int)_ChallengeNPC_ForegroundTint4_B,(int)_ChallengeNPC_ForegroundTint4_A);
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            ChallengeNPC o = (ChallengeNPC)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
                // Color channels are bytes, so each call writes exactly one byte and matches a
                // ReadByte on the reading side, keeping the block at 8 bytes.
                writer.Write(o.BackgroundTint.R);
                writer.Write(o.BackgroundTint.G);
                writer.Write(o.BackgroundTint.B);
                writer.Write(o.BackgroundTint.A);
                writer.Write(o.ForegroundTint.R);
                writer.Write(o.ForegroundTint.G);
                writer.Write(o.ForegroundTint.B);
                writer.Write(o.ForegroundTint.A);
            }else{
                ;
                writer.Write(o.BackgroundTint.R);
                writer.Write(o.BackgroundTint.G);
                writer.Write(o.BackgroundTint.B);
                writer.Write(o.BackgroundTint.A);
                writer.Write(o.ForegroundTint.R);
                writer.Write(o.ForegroundTint.G);
                writer.Write(o.ForegroundTint.B);
                writer.Write(o.ForegroundTint.A);
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            ChallengeNPC o = (ChallengeNPC)obj;
            List<string> dependencies = base.GetDendencies(obj);
            // The TalkNPC entries, including its nested enum names, come from base.GetDendencies
            // before this class adds its own name and path string.
            dependencies.Add("ParisSerializer.ChallengeNPCReadWriter");
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\NPC\\ChallengeNPCSerializer.cs");return dependencies;
        }
    }
}
