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
    /// Handles ItemSelectionHub objects. Everything stored comes from TriggerReadWriter, because
    /// this class adds no fields.
    /// </summary>
    public class ItemSelectionHubReadWriter : TriggerReadWriter
    {
        //Write instance data about which class these readers will be able to read
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.ItemSelectionHub"; }

        //Read a object from file
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Only a null reference gets a new ItemSelectionHub. A passed object is filled in
            // place.
            if (obj == null)
            {
                obj = new ItemSelectionHub();
            }

            base.Read(reader, ref obj);

            ItemSelectionHub casted = (ItemSelectionHub)obj;

            // Nothing follows the trigger data in either mode. Read and Write must gain any new
            // field together.
            if (ParisObject.SerializingInstances)
            {
            }

        }

        //Write a object to file
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            ItemSelectionHub casted = (ItemSelectionHub)obj;

            if (ParisObject.SerializingInstances)
            {
            }
        }

        //What all files need to be included in the build for this reader to read this object
        public override List<string> GetDendencies(object obj)
        {
            ItemSelectionHub casted = (ItemSelectionHub)obj;
            List<string> toReturn;

            toReturn = base.GetDendencies(obj);

            // Adds this handler's type name and its serializer source to the trigger dependencies.
            toReturn.Add("ParisSerializer.ItemSelectionHubReadWriter");
            toReturn.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\ItemSelectionHubSerializer.cs");

            return toReturn;
        }
    }
}
