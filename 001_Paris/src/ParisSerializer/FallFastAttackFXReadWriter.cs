/*
 * Reads and writes FallFastAttackFX objects on a binary stream. It hands all of the work to the
 * AnimatedGameObjectReadWriter base, because no fields of its own are read or written here.
 * GetDendencies adds two entries to the dependency list it gets from the base.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Paris;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.FXs;

namespace ParisSerializer
{
    public class FallFastAttackFXReadWriter : AnimatedGameObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.FXs.FallFastAttackFX";
        }

        public override void Read(BinaryReader reader, ref Object obj)
        {
            if (obj == null)
            {
                // A null obj means a new instance is wanted. Otherwise the object passed in is
                // filled in place, and the ref hands a newly created one back to the caller.
                obj = new FallFastAttackFX();
            }

            base.Read(reader, ref obj);

            // The cast throws InvalidCastException if obj is some other type, so a mismatched
            // object fails here after the base fields have already been consumed from the stream.
            FallFastAttackFX newObj = (FallFastAttackFX)obj;
        }

        public override void Write(BinaryWriter writer, Object obj)
        {
            base.Write(writer, obj);

            FallFastAttackFX castedObj = (FallFastAttackFX)obj;
        }

        //Everything derived from GameObject, including this, must list its dependancies
        public override List<string> GetDendencies(object obj)
        {
            FallFastAttackFX castedObj = (FallFastAttackFX)obj;

            //Make sure the base class dependancies are included
            List<string> dependancies = base.GetDendencies(obj);

            //Include this file for dependancies list
            dependancies.Add("ParisSerializer.FallFastAttackFXReadWriter");
            dependancies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\FXs\\FallFastAttackFXSerializer.cs");

            return dependancies;
        }
    }
}
