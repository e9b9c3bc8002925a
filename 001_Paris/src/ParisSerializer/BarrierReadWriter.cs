/*
 * Converts a Barrier to and from a binary stream. It adds one 32-bit value, the size enum, after
 * every field the Actor2d read-writer handles. Read and Write must both run the base call first
 * and keep the same order, or those four bytes land on the wrong field.
 */
using Paris.Engine;
using Paris.Game.Actor.Objects;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class BarrierReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.Barrier"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            // A new Barrier is made only when obj arrives null, before base.Read, so the base
            // chain fills a Barrier rather than receiving null.
            if (obj == null) { obj = new Barrier(); }
            base.Read(reader, ref obj);
            Barrier o = (Barrier)obj;
            
            if(ParisObject.SerializingInstances){
                o.BarrierSize = (Barrier.BarrierSizes)reader.ReadInt32();
            }else{
                o.BarrierSize = (Barrier.BarrierSizes)reader.ReadInt32();
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Barrier o = (Barrier)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
                writer.Write((int)o.BarrierSize);
            }else{
                ;
                writer.Write((int)o.BarrierSize);
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            Barrier o = (Barrier)obj;
            List<string> dependencies = base.GetDendencies(obj);
            dependencies.Add("ParisSerializer.BarrierReadWriter");
            // Nested enum types are listed as outer type, '+', inner type, which is the CLR form
            // of a nested type name; they follow the base entries.
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\BarrierSerializer.cs");dependencies.Add("Paris.Game.Actor.Objects.Barrier+BarrierSizes");return dependencies;
        }
    }
}
