/*
 * Connects DebrisFX to the binary serializer by reusing the GameFX base read-writer: neither
 * layout adds any bytes, so a DebrisFX record is exactly what the base reads and writes. Its own
 * work is creating a DebrisFX when Read is given null and appending its own name and source path
 * to the base dependency list.
 */
using System;
using System.Collections.Generic;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Game.Actor;
using Paris.Game.Actor.Deco;
using Paris.Game;
using Paris.Game.Data;
using System.IO;

namespace ParisSerializer
{
    public class DebrisFXReadWriter : ParisSerializer.GameFXReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.DebrisFX";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new DebrisFX();
            }
            // obj is created before this call, so the base fills a DebrisFX rather than receiving
            // null.
            base.Read(reader, ref obj);

            DebrisFX obj1 = (DebrisFX)obj;

            if (ParisObject.SerializingInstances)
            {
            }
        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            
            DebrisFX obj1 = (DebrisFX)obj;

            if (ParisObject.SerializingInstances)
            {
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            DebrisFX obj1 = (DebrisFX)obj;
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.DebrisFXReadWriter");
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\DebrisFXSerializer.cs");
            return deps;
        }
        #endregion
    }
}
