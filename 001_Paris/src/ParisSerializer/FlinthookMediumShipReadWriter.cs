/*
 * Converts a FlinthookMediumShip cutscene actor to and from a binary stream on top of the
 * Actor2dReadWriter base. After the base part, Write emits two Vector3 offsets as three floats
 * each, and Read consumes the same 24 bytes in the same order, so the two methods must change
 * together. Both branches of the SerializingInstances test use that same layout.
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
    public class FlinthookMediumShipReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.InGameCutscene.FlinthookMediumShip";
        }

        /// <summary>
        /// Updates the obj passed in, or creates a FlinthookMediumShip when obj is null and hands
        /// it back through the ref parameter.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new Paris.Game.Actor.InGameCutscene.FlinthookMediumShip();
            }

            // Runs before the offsets are read because Write calls base.Write before writing them.
            base.Read(reader, ref obj);

            Paris.Game.Actor.InGameCutscene.FlinthookMediumShip tObj = (Paris.Game.Actor.InGameCutscene.FlinthookMediumShip)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                // PlayerJumpCurveControlOffset is read as X, Y, Z floats, then PlayerLandOffset
                // the same way; for example, 12 bytes holding 0, -8, 0 give the vector (0, -8, 0).
                float lgx8 = (float)reader.ReadSingle(); // PlayerJumpCurveControlOffset X

                float lgy8 = (float)reader.ReadSingle(); // PlayerJumpCurveControlOffset Y

                float lgz8 = (float)reader.ReadSingle(); // PlayerJumpCurveControlOffset Z

                tObj.PlayerJumpCurveControlOffset = new Vector3(lgx8, lgy8, lgz8);

                float lgx9 = (float)reader.ReadSingle(); // PlayerLandOffset X

                float lgy9 = (float)reader.ReadSingle(); // PlayerLandOffset Y

                float lgz9 = (float)reader.ReadSingle(); // PlayerLandOffset Z

                tObj.PlayerLandOffset = new Vector3(lgx9, lgy9, lgz9);

            }
            else
            {

                // Reads the same two vectors in the same order as the branch above.
                float lgx10 = (float)reader.ReadSingle(); // PlayerJumpCurveControlOffset X

                float lgy10 = (float)reader.ReadSingle(); // PlayerJumpCurveControlOffset Y

                float lgz10 = (float)reader.ReadSingle(); // PlayerJumpCurveControlOffset Z

                tObj.PlayerJumpCurveControlOffset = new Vector3(lgx10, lgy10, lgz10);

                float lgx11 = (float)reader.ReadSingle(); // PlayerLandOffset X

                float lgy11 = (float)reader.ReadSingle(); // PlayerLandOffset Y

                float lgz11 = (float)reader.ReadSingle(); // PlayerLandOffset Z

                tObj.PlayerLandOffset = new Vector3(lgx11, lgy11, lgz11);

            }
        }

        /// <summary>
        /// Writes the base fields first, then 24 bytes, 12 per offset. obj must be a
        /// FlinthookMediumShip, or the cast throws after the base part is written.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Paris.Game.Actor.InGameCutscene.FlinthookMediumShip tObj = (Paris.Game.Actor.InGameCutscene.FlinthookMediumShip)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                // Components go out in X, Y, Z order to match the three ReadSingle calls per
                // vector in Read.
                writer.Write((float)tObj.PlayerJumpCurveControlOffset.X); // PlayerJumpCurveControlOffset X

                writer.Write((float)tObj.PlayerJumpCurveControlOffset.Y); // PlayerJumpCurveControlOffset Y

                writer.Write((float)tObj.PlayerJumpCurveControlOffset.Z); // PlayerJumpCurveControlOffset Z

                writer.Write((float)tObj.PlayerLandOffset.X); // PlayerLandOffset X

                writer.Write((float)tObj.PlayerLandOffset.Y); // PlayerLandOffset Y

                writer.Write((float)tObj.PlayerLandOffset.Z); // PlayerLandOffset Z

            }
            else
            {

                writer.Write((float)tObj.PlayerJumpCurveControlOffset.X); // PlayerJumpCurveControlOffset X

                writer.Write((float)tObj.PlayerJumpCurveControlOffset.Y); // PlayerJumpCurveControlOffset Y

                writer.Write((float)tObj.PlayerJumpCurveControlOffset.Z); // PlayerJumpCurveControlOffset Z

                writer.Write((float)tObj.PlayerLandOffset.X); // PlayerLandOffset X

                writer.Write((float)tObj.PlayerLandOffset.Y); // PlayerLandOffset Y

                writer.Write((float)tObj.PlayerLandOffset.Z); // PlayerLandOffset Z

            }
        }

		/// <summary>
		/// Returns the base dependency list with this reader-writer's name and its serializer
		/// source path appended.
		/// </summary>
		public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.InGameCutscene.FlinthookMediumShip tObj = (Paris.Game.Actor.InGameCutscene.FlinthookMediumShip)obj;
            List<string> depList = base.GetDendencies(obj);
            depList.Add("ParisSerializer.FlinthookMediumShipReadWriter");
            depList.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\InGameCutscene\\FlinthookMediumShipSerializer.cs");
			return depList;
        }
    }
}
