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
    /// Handles MeleeWeapon objects. It adds no fields, so the stream holds only
    /// AnimatedGameObjectReadWriter data.
    /// </summary>
    public class MeleeWeaponReadWriter : AnimatedGameObjectReadWriter
    {
        //Write instance data about which class these readers will be able to read
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.MeleeWeapon"; }

        //Read a object from file
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Only a null reference gets a new MeleeWeapon. An existing object is filled in place.
            if (obj == null)
            {
                obj = new MeleeWeapon();
            }

            base.Read(reader, ref obj);

            MeleeWeapon casted = (MeleeWeapon)obj;

            // Nothing is read after the base data. A new field must be added here and in Write at
            // the same point.
            if (ParisObject.SerializingInstances)
            {
            }

        }

        //Write a object to file
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            MeleeWeapon casted = (MeleeWeapon)obj;

            if (ParisObject.SerializingInstances)
            {
            }
        }

        //What all files need to be included in the build for this reader to read this object
        public override List<string> GetDendencies(object obj)
        {
            MeleeWeapon casted = (MeleeWeapon)obj;
            List<string> toReturn;

            toReturn = base.GetDendencies(obj);

            // Adds this handler's type name and its serializer source to the base list.
            toReturn.Add("ParisSerializer.MeleeWeaponReadWriter");
            toReturn.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\MeleeWeaponSerializer.cs");

            return toReturn;
        }
    }
}
