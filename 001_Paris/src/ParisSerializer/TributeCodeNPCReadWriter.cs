/*
 * Lets TributeCodeNPC objects be stored and loaded through the TalkNPC layout without any fields
 * of their own. Read creates the object and defers to TalkNPCReadWriter, and Write only calls the
 * base.
 */
using Paris.Engine;
using Paris.Game.Actor.NPC;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class TributeCodeNPCReadWriter : TalkNPCReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.NPC.TributeCodeNPC"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Making the TributeCodeNPC before base.Read keeps the TalkNPC chain from seeing null,
            // so the loaded object keeps this type.
            if (obj == null) { obj = new TributeCodeNPC(); }
            base.Read(reader, ref obj);
            TributeCodeNPC o = (TributeCodeNPC)obj;
            
            if(ParisObject.SerializingInstances){
                ;
            }else{
                ;
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            TributeCodeNPC o = (TributeCodeNPC)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
            }else{
                ;
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            TributeCodeNPC o = (TributeCodeNPC)obj;
            List<string> dependencies = base.GetDendencies(obj);
            // Appended after the TalkNPC entries, which include its two nested enum names.
            dependencies.Add("ParisSerializer.TributeCodeNPCReadWriter");
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\NPC\\TributeCodeNPCSerializer.cs");return dependencies;
        }
    }
}
