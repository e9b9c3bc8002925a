/*
 * Saves and loads a LibraryBook by writing the Actor2dReadWriter data first and then its
 * ActionIndicatorOffset as two floats, X then Y. It also reports which files a build needs to read
 * the object back. Both branches of the ParisObject.SerializingInstances test carry the same two
 * floats, so the format does not depend on the flag.
 */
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
    public class LibraryBookReadWriter : Actor2dReadWriter
    {
        //Write instance data about which class these readers will be able to read
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.LibraryBook"; }

        //Read a object from file
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Only a missing object is created here; an object passed in is reused and filled.
            if (obj == null)
            {
                obj = new LibraryBook();
            }

            base.Read(reader, ref obj);

            LibraryBook casted = (LibraryBook)obj;

            if (ParisObject.SerializingInstances)
            {
                float _X = reader.ReadSingle();
                float _Y = reader.ReadSingle();
                // Two floats, 8 bytes, become the offset; e.g. 4.0 and -12.5 written by Write give
                // a Vector2 of (4, -12.5).
                casted.ActionIndicatorOffset = new Vector2(_X, _Y);
            }

            else
            {
                float _X2 = reader.ReadSingle();
                float _Y2 = reader.ReadSingle();
                casted.ActionIndicatorOffset = new Vector2(_X2, _Y2);
            }

        }

        //Write a object to file
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            LibraryBook casted = (LibraryBook)obj;

            if (ParisObject.SerializingInstances)
            {
                // X goes before Y, matching the order Read uses; swapping them here alone would
                // swap the offset's axes on load.
                writer.Write(casted.ActionIndicatorOffset.X);
                writer.Write(casted.ActionIndicatorOffset.Y);
            }

            else
            {
                writer.Write(casted.ActionIndicatorOffset.X);
                writer.Write(casted.ActionIndicatorOffset.Y);
            }
        }

        //What all files need to be included in the build for this reader to read this object
        public override List<string> GetDendencies(object obj)
        {
            LibraryBook casted = (LibraryBook)obj;
            List<string> toReturn;

            // The list starts from the base reader's entries, and this type's reader name and
            // source path are appended.
            toReturn = base.GetDendencies(obj);

            toReturn.Add("ParisSerializer.LibraryBookReadWriter");
            toReturn.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\LibraryBookSerializer.cs");

            return toReturn;
        }
    }
}
