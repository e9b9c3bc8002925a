/*
 * Converts a FloatingIslandTutorial actor to and from a binary stream after the Actor2dReadWriter
 * base. Its one own field, StartAnimation, is written and read as an Int32 only while
 * ParisObject.SerializingInstances is true; otherwise nothing beyond the base part is stored.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Paris.Game.Actor.InGameCutscene;
using Paris.Engine;
using ParisSerializer;
using Paris;

namespace ParisSerializer
{
    public class FloatingIslandTutorialReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.InGameCutscene.FloatingIslandTutorial";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Paris.Game.Actor.InGameCutscene.FloatingIslandTutorial();
            }

            base.Read(reader, ref obj);

            Paris.Game.Actor.InGameCutscene.FloatingIslandTutorial tObj = (Paris.Game.Actor.InGameCutscene.FloatingIslandTutorial)obj;

            // The flag must match the value used when writing: a stream written with it true holds
            // 4 extra bytes that a read with it false would leave unconsumed.
            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                tObj.StartAnimation = (int)reader.ReadInt32(); // StartAnimation

            }
            else
            {



            }
        }

        /// <summary>
        /// Base part first, as in Read, then the optional Int32.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Paris.Game.Actor.InGameCutscene.FloatingIslandTutorial tObj = (Paris.Game.Actor.InGameCutscene.FloatingIslandTutorial)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                // The (int) cast picks the 4-byte overload that ReadInt32 in Read consumes.
                writer.Write((int)tObj.StartAnimation); // StartAnimation

            }
            else
            {



            }
        }

		public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.InGameCutscene.FloatingIslandTutorial tObj = (Paris.Game.Actor.InGameCutscene.FloatingIslandTutorial)obj;
            List<string> depList = base.GetDendencies(obj);
            depList.Add("ParisSerializer.FloatingIslandTutorialReadWriter");
            depList.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\InGameCutscene\\FloatingIslandTutorialSerializer.cs");
			return depList;
        }
    }
}
