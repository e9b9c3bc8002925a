using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Paris;
using Paris.Engine;
using System.IO;
using Paris.Game.Actor.Objects;
using BinaryReader = System.IO.BinaryReader;
using BinaryWriter = System.IO.BinaryWriter;
using Paris.Game;
using Paris.Game.Actor.Objects;

namespace ParisSerializer
{
    /// <summary>
    /// Handles Ladder objects. Only the TriggerReadWriter data is stored, because Ladder adds no
    /// fields here.
    /// </summary>
    public class LadderReadWriter : TriggerReadWriter
    {
        //Write instance data about which class these readers will be able to read
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.Ladder"; }

        //Read a object from file
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Only a null reference gets a new Ladder.
            if (obj == null)
            {
                obj = new Ladder();
            }

            base.Read(reader, ref obj);

            Ladder casted = (Ladder)obj;

            // No ladder fields follow the base data. Any field added here needs a matching write
            // in Write.
            if (ParisObject.SerializingInstances)
            {
            }

        }

        //Write a object to file
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            Ladder casted = (Ladder)obj;

            if (ParisObject.SerializingInstances)
            {
            }
        }

        //What all files need to be included in the build for this reader to read this object
        public override List<string> GetDendencies(object obj)
        {
            Ladder casted = (Ladder)obj;
            List<string> toReturn;

            toReturn = base.GetDendencies(obj);

            // Adds this handler's type name and its serializer source to the trigger dependencies.
            toReturn.Add("ParisSerializer.LadderReadWriter");
            toReturn.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\LadderSerializer.cs");

            return toReturn;
        }
    }
}
