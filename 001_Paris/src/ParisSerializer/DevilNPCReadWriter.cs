/*
 * Serializes a DevilNPC by appending its skull offset after the NPC read-writer's fields. The
 * offset is a Vector2 stored as two 4-byte floats, X then Y. These eight bytes sit in the same
 * place under both values of ParisObject.SerializingInstances.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Game.Actor.NPC;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class DevilNPCReadWriter : NPCReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.NPC.DevilNPC"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            // The DevilNPC is created before base.Read so the NPC chain fills this object rather
            // than receiving null.
            if (obj == null) { obj = new DevilNPC(); }
            base.Read(reader, ref obj);
            DevilNPC o = (DevilNPC)obj;
            
            if(ParisObject.SerializingInstances){
                // The components are read into locals and rebuilt as a new Vector2, because the
                // pair travels as two separate floats.
                float tmp_SkullOffset_X = reader.ReadSingle();
                float tmp_SkullOffset_Y = reader.ReadSingle();
                o.SkullOffset = new Vector2(tmp_SkullOffset_X,tmp_SkullOffset_Y);
            }else{
                float tmp_SkullOffset_X = reader.ReadSingle();
                float tmp_SkullOffset_Y = reader.ReadSingle();
                o.SkullOffset = new Vector2(tmp_SkullOffset_X,tmp_SkullOffset_Y);
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            // The base fields go first, so the reading side, which also calls base.Read first,
            // finds the skull offset right after them.
            base.Write(writer, obj);
            DevilNPC o = (DevilNPC)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
                writer.Write(o.SkullOffset.X);
                writer.Write(o.SkullOffset.Y);
            }else{
                ;
                writer.Write(o.SkullOffset.X);
                writer.Write(o.SkullOffset.Y);
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            DevilNPC o = (DevilNPC)obj;
            List<string> dependencies = base.GetDendencies(obj);
            dependencies.Add("ParisSerializer.DevilNPCReadWriter");
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\NPC\\DevilNPCSerializer.cs");return dependencies;
        }
    }
}
