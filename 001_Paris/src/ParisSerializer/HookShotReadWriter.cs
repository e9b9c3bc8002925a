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
    /// Handles HookShot objects. It adds no fields of its own, so its stream holds exactly what
    /// AnimatedGameObjectReadWriter stores.
    /// </summary>
    public class HookShotReadWriter : AnimatedGameObjectReadWriter
    {
        //Write instance data about which class these readers will be able to read
        public override string LinkedClass() { return "Paris.Game.Actor.Objects.HookShot"; }

        //Read a object from file
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Only a null reference gets a new HookShot. A passed object is filled in place.
            if (obj == null)
            {
                obj = new HookShot();
            }

            base.Read(reader, ref obj);

            HookShot casted = (HookShot)obj;

            // Nothing follows the base data in either mode. Any field added here must also be
            // added in Write at the same spot.
            if (ParisObject.SerializingInstances)
            {
            }

        }

        //Write a object to file
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            HookShot casted = (HookShot)obj;

            if (ParisObject.SerializingInstances)
            {
            }
        }

        //What all files need to be included in the build for this reader to read this object
        public override List<string> GetDendencies(object obj)
        {
            HookShot casted = (HookShot)obj;
            List<string> toReturn;

            toReturn = base.GetDendencies(obj);

            // Adds this handler's type name and its serializer source to the base class's
            // dependency list.
            toReturn.Add("ParisSerializer.HookShotReadWriter");
            toReturn.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\HookShotSerializer.cs");

            return toReturn;
        }
    }
}
