/*
 * Serializes ArmoredForger actors to and from a binary stream by adding three float fields on top
 * of the Enemy reader-writer chain. Read builds the object if none is given, lets the base chain
 * fill the inherited fields, then reads its own. Write mirrors that order, so both methods must
 * list the fields identically for a stream to round-trip.
 */
namespace ParisSerializer
{
    using System.IO;
    using Paris.Engine;
    using Paris.Game.Actor;
    using System.Collections.Generic;

    public class ArmoredForgerReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.ArmoredForger";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // Creating the most derived type here, before base.Read, hands the base readers a
            // non-null object, so they fill this instance instead of making their own base type.
            if (obj == null)
                obj = new ArmoredForger();
            base.Read(reader, ref obj);
            ArmoredForger typedObj = (ArmoredForger)obj;
            // Both branches read the same three floats (12 bytes), so this layer's layout does not
            // depend on SerializingInstances.
            if(ParisObject.SerializingInstances)
            {
                typedObj.ExposeDuration = reader.ReadSingle();
                typedObj.IdleDuration = reader.ReadSingle();
                typedObj.TurnDelay = reader.ReadSingle();
            }
            else
            {
                typedObj.ExposeDuration = reader.ReadSingle();
                typedObj.IdleDuration = reader.ReadSingle();
                typedObj.TurnDelay = reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            ArmoredForger typedObj = (ArmoredForger)obj;
            if(ParisObject.SerializingInstances)
            {
                writer.Write(typedObj.ExposeDuration);
                writer.Write(typedObj.IdleDuration);
                writer.Write(typedObj.TurnDelay);
            }
            else
            {
                writer.Write(typedObj.ExposeDuration);
                writer.Write(typedObj.IdleDuration);
                writer.Write(typedObj.TurnDelay);
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            ArmoredForger typedObj = (ArmoredForger)obj;
            List<string> result = base.GetDendencies(obj);
            result.Add("ParisSerializer.ArmoredForgerReadWriter");
            result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\ArmoredForgerSerializer.cs");
            return result;
        }
    }
}
