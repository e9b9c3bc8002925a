/*
 * Reader-writer for BigExplosionFX that adds no data of its own. Read and Write only delegate to
 * the GameObject2d chain, so the bytes in the stream are those of the base layers. Its job is to
 * construct the right class on read and to name itself in the dependency list.
 */
namespace ParisSerializer
{
    using System.IO;
    using Paris.Engine;
    using Paris.Game.Actor;
    using Paris.Game.Actor.Objects;
    using System.Collections.Generic;

    public class BigExplosionFXReadWriter : GameObject2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.BigExplosionFX";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // The cast below needs obj to be a BigExplosionFX, and creating it here lets the base
            // chain fill this instance.
            if (obj == null)
                obj = new BigExplosionFX();
            base.Read(reader, ref obj);
            BigExplosionFX typedObj = (BigExplosionFX)obj;
            if(ParisObject.SerializingInstances)
            {
            }
            else
            {
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            BigExplosionFX typedObj = (BigExplosionFX)obj;
            if(ParisObject.SerializingInstances)
            {
            }
            else
            {
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            BigExplosionFX typedObj = (BigExplosionFX)obj;
            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.BigExplosionFXReadWriter");
            result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BigExplosionFXSerializer.cs");
            return result;
        }
    }
}
