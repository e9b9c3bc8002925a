/*
 * Converts a GhostSiren cutscene object to and from a binary stream after the
 * AnimatedGameObjectReadWriter base. It stores one length-prefixed string,
 * DisappearFXAnimationPath, in both branches of the SerializingInstances test. GetDendencies adds
 * that path to the dependency list when it is set.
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
    public class GhostSirenReadWriter : AnimatedGameObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.InGameCutscene.GhostSiren";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Paris.Game.Actor.InGameCutscene.GhostSiren();
            }

            // Base fields are read first, mirroring base.Write being called first in Write.
            base.Read(reader, ref obj);

            Paris.Game.Actor.InGameCutscene.GhostSiren tObj = (Paris.Game.Actor.InGameCutscene.GhostSiren)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                // A null path was written as an empty string, so after reading it is empty rather
                // than null.
                tObj.DisappearFXAnimationPath = reader.ReadString(); // DisappearFXAnimationPath

            }
            else
            {

                tObj.DisappearFXAnimationPath = reader.ReadString(); // DisappearFXAnimationPath

            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Paris.Game.Actor.InGameCutscene.GhostSiren tObj = (Paris.Game.Actor.InGameCutscene.GhostSiren)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                // Null becomes an empty string because BinaryWriter.Write(string) throws
                // ArgumentNullException on null.
                writer.Write(tObj.DisappearFXAnimationPath == null ? "" : tObj.DisappearFXAnimationPath); // DisappearFXAnimationPath

            }
            else
            {

                writer.Write(tObj.DisappearFXAnimationPath == null ? "" : tObj.DisappearFXAnimationPath); // DisappearFXAnimationPath

            }
        }

		public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.InGameCutscene.GhostSiren tObj = (Paris.Game.Actor.InGameCutscene.GhostSiren)obj;
            List<string> depList = base.GetDendencies(obj);
            depList.Add("ParisSerializer.GhostSirenReadWriter");
            depList.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\InGameCutscene\\GhostSirenSerializer.cs");
            // Null or empty paths add nothing; otherwise the path is prefixed with Data and a
            // backslash, so FX\Fade becomes Data\FX\Fade.
            if (tObj.DisappearFXAnimationPath != null && tObj.DisappearFXAnimationPath.Length > 0) depList.Add("Data" + "\\" + tObj.DisappearFXAnimationPath);
			return depList;
        }
    }
}
