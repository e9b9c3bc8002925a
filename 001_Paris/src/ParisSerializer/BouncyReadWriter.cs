/*
 * Reads and writes the Bouncy-specific fields of a binary record after the enemy fields handled by
 * the base read-writer, and reports the names and files this type depends on. Read and Write must
 * run with the same ParisObject.SerializingInstances value, because that flag picks one of two
 * field layouts and the bytes carry no marker saying which one was used.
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
    public class BouncyReadWriter : ParisSerializer.EnemyReadWriter
    {
        #region ParisReadWriter Members

        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Bouncy";
        }

        public override void Read(System.IO.BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Bouncy();
            }
            // Runs after obj is created, so the base fills in the inherited fields of this Bouncy;
            // the base fields come first in the stream, so this call must precede the reads below.
            base.Read(reader, ref obj);

            Bouncy obj1 = (Bouncy)obj;

            if (ParisObject.SerializingInstances)
            {
                obj1.Acceleration = reader.ReadSingle();
                obj1.DropBulletDelay = reader.ReadSingle();
                // FaceDownOnStart exists only in the instance layout, between DropBulletDelay and
                // IsGhost, so that layout is 4+4+1+1+4 = 14 bytes and the other is 13.
                obj1.FaceDownOnStart = reader.ReadBoolean();
                obj1.IsGhost = reader.ReadBoolean();
                obj1.Speed = reader.ReadSingle();
            }
            else
            {
                obj1.Acceleration = reader.ReadSingle();
                obj1.DropBulletDelay = reader.ReadSingle();
                obj1.IsGhost = reader.ReadBoolean();
                obj1.Speed = reader.ReadSingle();
            }

        }
                
        public override void Write(System.IO.BinaryWriter writer, object obj)
        {
            // Mirrors Read: base fields first, then the same fields in the same order for each
            // layout.
            base.Write(writer, obj);
            
            Bouncy obj1 = (Bouncy)obj;

            if (ParisObject.SerializingInstances)
            {
                writer.Write(obj1.Acceleration);
                writer.Write(obj1.DropBulletDelay);
                writer.Write(obj1.FaceDownOnStart);
                writer.Write(obj1.IsGhost);
                writer.Write(obj1.Speed);
            }
            else
            {
                writer.Write(obj1.Acceleration);
                writer.Write(obj1.DropBulletDelay);
                writer.Write(obj1.IsGhost);
                writer.Write(obj1.Speed);
            }
        }
        
        #endregion

        #region ParisReadWriter Members


        public override List<string> GetDendencies(object obj)
        {
            Bouncy obj1 = (Bouncy)obj;
            List<String> deps = base.GetDendencies(obj);
            deps.Add("ParisSerializer.BouncyReadWriter");
            deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BouncySerializer.cs");
            return deps;
        }
        #endregion
    }
}
