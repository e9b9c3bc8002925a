/*
 * Registers MegaBigExplosionFX with the serializer on top of the GameObject2d read-writer without
 * adding any bytes. Its stream is exactly the GameObject2d layout, whatever
 * ParisObject.SerializingInstances holds.
 */
using Paris.Engine;
using Paris.Game.Actor;
using System.Collections.Generic;
using System.IO;
namespace ParisSerializer
{
    public class MegaBigExplosionFXReadWriter : GameObject2dReadWriter
    {
        public override string LinkedClass() { return "Paris.Game.Actor.MegaBigExplosionFX"; }
        public override void Read(BinaryReader reader, ref object obj)
        {
            // The object is created here, before base.Read, so base.Read receives a non-null
            // MegaBigExplosionFX to fill.
            if (obj == null) { obj = new MegaBigExplosionFX(); }
            base.Read(reader, ref obj);
            MegaBigExplosionFX o = (MegaBigExplosionFX)obj;
            
            if(ParisObject.SerializingInstances){
                ;
            }else{
                ;
            }
        }
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            MegaBigExplosionFX o = (MegaBigExplosionFX)obj;
            if (ParisObject.SerializingInstances)
            {
                ;
            }else{
                ;
            }
        }
        public override List<string> GetDendencies(object obj)
        {
            MegaBigExplosionFX o = (MegaBigExplosionFX)obj;
            List<string> dependencies = base.GetDendencies(obj);
            // Adds this read-writer's name and path string after whatever GameObject2d's
            // GetDendencies returned.
            dependencies.Add("ParisSerializer.MegaBigExplosionFXReadWriter");
            dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\MegaBigExplosionFXSerializer.cs");return dependencies;
        }
    }
}
