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
    /// Handles Mine objects. It has no own fields, so only the Actor2dReadWriter data is stored.
    /// </summary>
    public class MineReadWriter : Actor2dReadWriter
    {
        //Write instance data about which class these readers will be able to read
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.Mine"; }

        //Read a object from file
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Only a null reference gets a new Mine.
            if (obj == null)
            {
                obj = new Mine();
            }

            base.Read(reader, ref obj);

            Mine casted = (Mine)obj;

            // No mine fields follow the base data. Read and Write must change together.
            if (ParisObject.SerializingInstances)
            {
            }

        }

        //Write a object to file
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            Mine casted = (Mine)obj;

            if (ParisObject.SerializingInstances)
            {
            }
        }

        //What all files need to be included in the build for this reader to read this object
        public override List<string> GetDendencies(object obj)
        {
            Mine casted = (Mine)obj;
            List<string> toReturn;

            toReturn = base.GetDendencies(obj);

            // Adds this handler's type name and its serializer source to the base list.
            toReturn.Add("ParisSerializer.MineReadWriter");
            toReturn.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\MineSerializer.cs");

            return toReturn;
        }
    }
}
