/*
 * Reads and writes a HoverRing's four float settings after the Actor2dReadWriter data, and names
 * the build dependencies for it. Both branches of the ParisObject.SerializingInstances test read
 * or write the same four floats in the same order, so the layout for this type does not change
 * with the flag. After the base data come 16 bytes: acceleration, pause duration, reverse duration
 * and speed. Read must stay in step with Write field by field, because BinaryReader sees no
 * markers and a moved field would shift every value after it.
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
    public class HoverRingReadWriter : Actor2dReadWriter
    {
        //Write instance data about which class these readers will be able to read
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.HoverRing"; }

        //Read a object from file
        public override void Read(BinaryReader reader, ref object obj)
        {
            // When no object is passed in, a new HoverRing is made so the base reader has an
            // instance to fill.
            if (obj == null)
            {
                obj = new HoverRing();
            }

            base.Read(reader, ref obj);

            HoverRing casted = (HoverRing)obj;

            if (ParisObject.SerializingInstances)
            {
                casted.HoverAccel = reader.ReadSingle();
                casted.HoverPauseDuration = reader.ReadSingle();
                casted.HoverReverseDuration = reader.ReadSingle();
                casted.HoverSpeed = reader.ReadSingle();
            }

            else
            {
                casted.HoverAccel = reader.ReadSingle();
                casted.HoverPauseDuration = reader.ReadSingle();
                casted.HoverReverseDuration = reader.ReadSingle();
                casted.HoverSpeed = reader.ReadSingle();
            }

        }

        //Write a object to file
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            HoverRing casted = (HoverRing)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(casted.HoverAccel);
                writer.Write(casted.HoverPauseDuration);
                writer.Write(casted.HoverReverseDuration);
                writer.Write(casted.HoverSpeed);
            }

            else
            {
                writer.Write(casted.HoverAccel);
                writer.Write(casted.HoverPauseDuration);
                writer.Write(casted.HoverReverseDuration);
                writer.Write(casted.HoverSpeed);
            }
        }

        //What all files need to be included in the build for this reader to read this object
        public override List<string> GetDendencies(object obj)
        {
            HoverRing casted = (HoverRing)obj;
            List<string> toReturn;

            // The base list already holds the parent type's entries; this reader's name and its
            // source path are appended after them.
            toReturn = base.GetDendencies(obj);

            toReturn.Add("ParisSerializer.HoverRingReadWriter");
            toReturn.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\HoverRingSerializer.cs");

            return toReturn;
        }
    }
}
