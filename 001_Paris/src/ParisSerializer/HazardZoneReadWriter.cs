/*
 * Turns a HazardZone to and from a binary stream and lists what a build needs to load it. Read and
 * Write each run the GameObject2dReadWriter part first and then add this type's own fields, so the
 * two must keep the same order. The extra fields are a float damage value and a rectangle of four
 * ints. They are in the stream only while ParisObject.SerializingInstances is true, so that flag
 * must have the same value when reading as it had when writing.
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
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace ParisSerializer
{
    public class HazardZoneReadWriter : GameObject2dReadWriter
    {
        //Write instance data about which class these readers will be able to read
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.HazardZone"; }

        //Read a object from file
        public override void Read(BinaryReader reader, ref object obj)
        {
            // A caller may pass an existing object to fill; only when none is given is a fresh
            // HazardZone made, before the base reads into it.
            if (obj == null)
            {
                obj = new HazardZone();
            }

            base.Read(reader, ref obj);

            HazardZone casted = (HazardZone)obj;

            if (ParisObject.SerializingInstances)
            {
                casted.RawDamage = reader.ReadSingle();
                int _X = reader.ReadInt32();
                int _Y = reader.ReadInt32();
                int _Width = reader.ReadInt32();
                int _Height = reader.ReadInt32();
                // The rectangle is rebuilt from X, Y, Width and Height in the order Write puts
                // them; e.g. a Zone of (10, 20, 30, 40) follows RawDamage as four 4-byte ints,
                // giving 20 bytes in all.
                casted.Zone = new Rectangle(_X, _Y, _Width, _Height);
            }

        }

        //Write a object to file
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            HazardZone casted = (HazardZone)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(casted.RawDamage);
                writer.Write(casted.Zone.X);
                writer.Write(casted.Zone.Y);
                writer.Write(casted.Zone.Width);
                writer.Write(casted.Zone.Height);
            }
        }

        //What all files need to be included in the build for this reader to read this object
        public override List<string> GetDendencies(object obj)
        {
            HazardZone casted = (HazardZone)obj;
            List<string> toReturn;

            toReturn = base.GetDendencies(obj);

            toReturn.Add("ParisSerializer.HazardZoneReadWriter");
            toReturn.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\HazardZoneSerializer.cs");

            return toReturn;
        }
    }
}
