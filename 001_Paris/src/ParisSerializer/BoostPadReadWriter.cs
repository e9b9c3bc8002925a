/*
 * Extends the Actor2d binary layout of a BoostPad with one 4-byte float for its boost speed. The
 * float is stored after the base fields and has the same shape whichever way
 * ParisObject.SerializingInstances is set.
 */
using Paris.Engine;
using Paris.Game.Actor.Objects;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class BoostPadReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.BoostPad"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            // A fresh BoostPad is made only when no object is passed in; otherwise the given
            // object is filled in place by the base chain and then here.
            if (obj == null) { obj = new BoostPad(); }
            base.Read(reader, ref obj);
            BoostPad o = (BoostPad)obj;
            
            if(ParisObject.SerializingInstances){
                o.BoostSpeed = reader.ReadSingle();
            }else{
                o.BoostSpeed = reader.ReadSingle();
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            BoostPad o = (BoostPad)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
                // The single float written here is the one read back by ReadSingle after
                // base.Read, so both sides must keep it after the base call.
                writer.Write(o.BoostSpeed);
            }else{
                ;
                writer.Write(o.BoostSpeed);
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            BoostPad o = (BoostPad)obj;
            List<string> dependencies = base.GetDendencies(obj);
            dependencies.Add("ParisSerializer.BoostPadReadWriter");
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\BoostPadSerializer.cs");return dependencies;
        }
    }
}
