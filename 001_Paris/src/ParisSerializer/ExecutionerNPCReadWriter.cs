/*
 * Adds an ExecutionerNPC block to the TalkNPC layout: a chest spawn offset as three floats, a drop
 * category enum as an int, and a fade-out time float. These 20 bytes look the same under either
 * value of ParisObject.SerializingInstances. Read and Write walk the fields in the same order
 * after the base call, and GetDendencies also names the drop category enum type.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Game.Actor.NPC;
using Paris.Game.Data;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class ExecutionerNPCReadWriter : TalkNPCReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.NPC.ExecutionerNPC"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Created here before base.Read so the TalkNPC chain fills this object instead of
            // making a plain TalkNPC.
            if (obj == null) { obj = new ExecutionerNPC(); }
            base.Read(reader, ref obj);
            ExecutionerNPC o = (ExecutionerNPC)obj;
            
            if(ParisObject.SerializingInstances){
                float tmp_ChestSpawnOffset_X = reader.ReadSingle();
                float tmp_ChestSpawnOffset_Y = reader.ReadSingle();
                float tmp_ChestSpawnOffset_Z = reader.ReadSingle();
                o.ChestSpawnOffset = new Vector3(tmp_ChestSpawnOffset_X,tmp_ChestSpawnOffset_Y,tmp_ChestSpawnOffset_Z);
                // The int is cast straight to DropCategoryType; C# does no range check, so a
                // number outside the enum's members is kept as is.
                o.DropCategory = (DropCategoryType)reader.ReadInt32();
                o.FadeoutTime = reader.ReadSingle();
            }else{
                float tmp_ChestSpawnOffset_X = reader.ReadSingle();
                float tmp_ChestSpawnOffset_Y = reader.ReadSingle();
                float tmp_ChestSpawnOffset_Z = reader.ReadSingle();
                o.ChestSpawnOffset = new Vector3(tmp_ChestSpawnOffset_X,tmp_ChestSpawnOffset_Y,tmp_ChestSpawnOffset_Z);
                o.DropCategory = (DropCategoryType)reader.ReadInt32();
                o.FadeoutTime = reader.ReadSingle();
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            ExecutionerNPC o = (ExecutionerNPC)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
                // Writing X, Y and Z as separate floats gives 12 bytes, which Read turns back into
                // a Vector3 in the same order.
                writer.Write(o.ChestSpawnOffset.X);
                writer.Write(o.ChestSpawnOffset.Y);
                writer.Write(o.ChestSpawnOffset.Z);
                writer.Write((int)o.DropCategory);
                writer.Write(o.FadeoutTime);
            }else{
                ;
                writer.Write(o.ChestSpawnOffset.X);
                writer.Write(o.ChestSpawnOffset.Y);
                writer.Write(o.ChestSpawnOffset.Z);
                writer.Write((int)o.DropCategory);
                writer.Write(o.FadeoutTime);
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            ExecutionerNPC o = (ExecutionerNPC)obj;
            List<string> dependencies = base.GetDendencies(obj);
            dependencies.Add("ParisSerializer.ExecutionerNPCReadWriter");
            // Adds the DropCategoryType name alongside this read-writer's own entries, since a
            // value of that enum is stored in the stream.
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\NPC\\ExecutionerNPCSerializer.cs");dependencies.Add("Paris.Game.Data.DropCategoryType");return dependencies;
        }
    }
}
