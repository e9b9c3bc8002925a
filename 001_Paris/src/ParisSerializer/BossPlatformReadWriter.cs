/*
 * Registers BossPlatform with the serializer but adds no bytes of its own. Read and Write only
 * delegate to the Actor2d read-writer, so the stream for a BossPlatform is exactly the base
 * layout.
 */
using Paris.Engine;
using Paris.Game.Actor.Objects;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class BossPlatformReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.BossPlatform"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Creating the object before base.Read means the base fills a BossPlatform instead of
            // getting null.
            if (obj == null) { obj = new BossPlatform(); }
            base.Read(reader, ref obj);
            BossPlatform o = (BossPlatform)obj;
            
            if(ParisObject.SerializingInstances){
                ;
            }else{
                ;
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            BossPlatform o = (BossPlatform)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
            }else{
                ;
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            BossPlatform o = (BossPlatform)obj;
            List<string> dependencies = base.GetDendencies(obj);
            // The list starts with the base entries, so ancestors come before this read-writer's
            // own name and path string.
            dependencies.Add("ParisSerializer.BossPlatformReadWriter");
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\BossPlatformSerializer.cs");return dependencies;
        }
    }
}
