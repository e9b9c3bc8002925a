/*
 * Converts a GoodEndingCompass cutscene actor to and from a binary stream after the
 * Actor2dReadWriter base. Write emits three Vector3 values, CurveControlOffset, PlayerJumpPos and
 * SmokePos, as X, Y, Z floats, 36 bytes in all. Read consumes them in the same order into the same
 * properties. Both branches of the SerializingInstances test share this layout, and GetDendencies
 * adds only this class's own names to the base list.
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
    public class GoodEndingCompassReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.InGameCutscene.GoodEndingCompass";
        }

        /// <summary>
        /// Updates the obj passed in, or creates a GoodEndingCompass when obj is null and returns
        /// it through ref, so base.Read fills the inherited part of that same instance.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Paris.Game.Actor.InGameCutscene.GoodEndingCompass();
            }

            // Inherited fields come before the three vectors in the stream, matching the
            // base.Write call at the top of Write.
            base.Read(reader, ref obj);

            // A non-null obj of another type makes this cast throw after base.Read has consumed
            // its bytes.
            Paris.Game.Actor.InGameCutscene.GoodEndingCompass tObj = (Paris.Game.Actor.InGameCutscene.GoodEndingCompass)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                // Each vector is three 4-byte floats: the first 12 bytes after the base part are
                // CurveControlOffset, bytes 12 to 23 are PlayerJumpPos and bytes 24 to 35 are
                // SmokePos.
                float lgx11 = (float)reader.ReadSingle(); // CurveControlOffset X

                float lgy11 = (float)reader.ReadSingle(); // CurveControlOffset Y

                float lgz11 = (float)reader.ReadSingle(); // CurveControlOffset Z

                tObj.CurveControlOffset = new Vector3(lgx11, lgy11, lgz11);

                float lgx12 = (float)reader.ReadSingle(); // PlayerJumpPos X

                float lgy12 = (float)reader.ReadSingle(); // PlayerJumpPos Y

                float lgz12 = (float)reader.ReadSingle(); // PlayerJumpPos Z

                tObj.PlayerJumpPos = new Vector3(lgx12, lgy12, lgz12);

                float lgx13 = (float)reader.ReadSingle(); // SmokePos X

                float lgy13 = (float)reader.ReadSingle(); // SmokePos Y

                float lgz13 = (float)reader.ReadSingle(); // SmokePos Z

                tObj.SmokePos = new Vector3(lgx13, lgy13, lgz13);

            }
            else
            {

                // Identical sequence to the branch above, so the flag does not change this class's
                // own 36 bytes.
                float lgx14 = (float)reader.ReadSingle(); // CurveControlOffset X

                float lgy14 = (float)reader.ReadSingle(); // CurveControlOffset Y

                float lgz14 = (float)reader.ReadSingle(); // CurveControlOffset Z

                tObj.CurveControlOffset = new Vector3(lgx14, lgy14, lgz14);

                float lgx15 = (float)reader.ReadSingle(); // PlayerJumpPos X

                float lgy15 = (float)reader.ReadSingle(); // PlayerJumpPos Y

                float lgz15 = (float)reader.ReadSingle(); // PlayerJumpPos Z

                tObj.PlayerJumpPos = new Vector3(lgx15, lgy15, lgz15);

                float lgx16 = (float)reader.ReadSingle(); // SmokePos X

                float lgy16 = (float)reader.ReadSingle(); // SmokePos Y

                float lgz16 = (float)reader.ReadSingle(); // SmokePos Z

                tObj.SmokePos = new Vector3(lgx16, lgy16, lgz16);

            }
        }

        /// <summary>
        /// Writes the base part, then the three vectors in the order Read expects; reordering them
        /// here without doing the same in Read would swap their values on load.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Paris.Game.Actor.InGameCutscene.GoodEndingCompass tObj = (Paris.Game.Actor.InGameCutscene.GoodEndingCompass)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                writer.Write((float)tObj.CurveControlOffset.X); // CurveControlOffset X

                writer.Write((float)tObj.CurveControlOffset.Y); // CurveControlOffset Y

                writer.Write((float)tObj.CurveControlOffset.Z); // CurveControlOffset Z

                writer.Write((float)tObj.PlayerJumpPos.X); // PlayerJumpPos X

                writer.Write((float)tObj.PlayerJumpPos.Y); // PlayerJumpPos Y

                writer.Write((float)tObj.PlayerJumpPos.Z); // PlayerJumpPos Z

                writer.Write((float)tObj.SmokePos.X); // SmokePos X

                writer.Write((float)tObj.SmokePos.Y); // SmokePos Y

                writer.Write((float)tObj.SmokePos.Z); // SmokePos Z

            }
            else
            {

                writer.Write((float)tObj.CurveControlOffset.X); // CurveControlOffset X

                writer.Write((float)tObj.CurveControlOffset.Y); // CurveControlOffset Y

                writer.Write((float)tObj.CurveControlOffset.Z); // CurveControlOffset Z

                writer.Write((float)tObj.PlayerJumpPos.X); // PlayerJumpPos X

                writer.Write((float)tObj.PlayerJumpPos.Y); // PlayerJumpPos Y

                writer.Write((float)tObj.PlayerJumpPos.Z); // PlayerJumpPos Z

                writer.Write((float)tObj.SmokePos.X); // SmokePos X

                writer.Write((float)tObj.SmokePos.Y); // SmokePos Y

                writer.Write((float)tObj.SmokePos.Z); // SmokePos Z

            }
        }

		/// <summary>
		/// Returns the base dependency list with this reader-writer's name and its serializer
		/// source path appended.
		/// </summary>
		public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.InGameCutscene.GoodEndingCompass tObj = (Paris.Game.Actor.InGameCutscene.GoodEndingCompass)obj;
            List<string> depList = base.GetDendencies(obj);
            depList.Add("ParisSerializer.GoodEndingCompassReadWriter");
            depList.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\InGameCutscene\\GoodEndingCompassSerializer.cs");
			return depList;
        }
    }
}
