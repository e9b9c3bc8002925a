/*
 * Reader-writer for SPActor that adds no bytes: it delegates to Actor2dReadWriter, and both
 * SerializingInstances branches are empty. It still matters as a link in the chain, because
 * CharacterReadWriter calls it and GetDendencies adds its name and serializer path to the list.
 */
namespace ParisSerializer
{
    using System.IO;
    using Paris.Engine;
    using Paris.Game.Actor;
    using System.Collections.Generic;

    public class SPActorReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.SPActor";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // This sees null only when SPActor itself is read; the derived readers pass in the
            // object they already created.
            if (obj == null)
                obj = new SPActor();
            base.Read(reader, ref obj);
            SPActor typedObj = (SPActor)obj;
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
            SPActor typedObj = (SPActor)obj;
            if(ParisObject.SerializingInstances)
            {
            }
            else
            {
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            SPActor typedObj = (SPActor)obj;
            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.SPActorReadWriter");
            result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\SPActorSerializer.cs");
            return result;
        }
    }
}
