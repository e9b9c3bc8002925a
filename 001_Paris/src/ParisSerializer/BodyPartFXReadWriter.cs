/*
 * Reader-writer for BodyPartFX that sits on top of the GameFX chain and adds no fields. Both
 * SerializingInstances branches are empty, so everything written comes from GameFXReadWriter and
 * its bases, including the 53 bytes the GameFX layer itself contributes.
 */
namespace ParisSerializer
{
    using System.IO;
    using System.Collections.Generic;
    using Paris;
    using Paris.Engine;
    using Paris.Game.Actor;
    using Paris.Game.Actor.Objects;
    using Paris.Game.Data;
    using Microsoft.Xna.Framework;

    public class BodyPartFXReadWriter : GameFXReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.BodyPartFX";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
                obj = new BodyPartFX();
            // The base readers run first and fill the instance created above, so the GameFX fields
            // come before anything this class could add.
            base.Read(reader, ref obj);
            BodyPartFX typedObj = (BodyPartFX)obj;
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
            BodyPartFX typedObj = (BodyPartFX)obj;
            if(ParisObject.SerializingInstances)
            {
            }
            else
            {
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            BodyPartFX typedObj = (BodyPartFX)obj;
            List<string> result = base.GetDendencies(obj);
            // Appends this reader's own type name and serializer path after whatever the GameFX
            // chain returned.
            result.Add("ParisSerializer.BodyPartFXReadWriter");
            result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BodyPartFXSerializer.cs");
            return result;
        }
    }
}
