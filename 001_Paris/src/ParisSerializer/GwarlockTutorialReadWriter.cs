/*
 * Binds the GwarlockTutorial type to the Actor2dReadWriter base. Neither branch of the
 * SerializingInstances test reads or writes a field of its own, so the stream carries only what
 * the base handles.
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
    public class GwarlockTutorialReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.InGameCutscene.GwarlockTutorial";
        }

        /// <summary>
        /// When obj is null, a GwarlockTutorial is created first, so the base fills the concrete
        /// type and the caller gets it back through ref.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Paris.Game.Actor.InGameCutscene.GwarlockTutorial();
            }

            base.Read(reader, ref obj);

            Paris.Game.Actor.InGameCutscene.GwarlockTutorial tObj = (Paris.Game.Actor.InGameCutscene.GwarlockTutorial)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {



            }
            else
            {



            }
        }

        /// <summary>
        /// Writes only through base.Write, matching Read, which consumes only the base part.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Paris.Game.Actor.InGameCutscene.GwarlockTutorial tObj = (Paris.Game.Actor.InGameCutscene.GwarlockTutorial)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {



            }
            else
            {



            }
        }

		/// <summary>
		/// Returns the base dependency list with this reader-writer's name and its serializer
		/// source path appended.
		/// </summary>
		public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.InGameCutscene.GwarlockTutorial tObj = (Paris.Game.Actor.InGameCutscene.GwarlockTutorial)obj;
            List<string> depList = base.GetDendencies(obj);
            depList.Add("ParisSerializer.GwarlockTutorialReadWriter");
            depList.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\InGameCutscene\\GwarlockTutorialSerializer.cs");
			return depList;
        }
    }
}
