/*
 * Converts a BossDefeatedShip cutscene actor to and from a binary stream, after the
 * Actor2dReadWriter base has handled the inherited part. Write emits nine Vector3 values as X, Y,
 * Z floats, three single floats, two enums as Int32 and one length-prefixed string. Read consumes
 * them in exactly the same order, so the two methods form one layout that must be edited together.
 * Both branches of the ParisObject.SerializingInstances test carry the same fields in the same
 * order. GetDendencies extends the base list with this reader-writer, its serializer source path
 * and the two enum types it stores.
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
using Paris.Game.Data;

namespace ParisSerializer
{
    /// <summary>
    /// Handles only the fields declared on BossDefeatedShip; everything it inherits is handed to
    /// the base reader-writer through the base calls in Read, Write and GetDendencies.
    /// </summary>
    public class BossDefeatedShipReadWriter : Actor2dReadWriter
    {
        /// <summary>
        /// Returns the full name of the class that Read constructs and that Write and GetDendencies
        /// cast to, so this string has to stay in step with those casts if the class is moved or
        /// renamed.
        /// </summary>
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.InGameCutscene.BossDefeatedShip";
        }

        /// <summary>
        /// Fills obj from the stream. The caller may pass an existing BossDefeatedShip to update in
        /// place, or null to have one created; because obj is passed by ref, the caller ends up
        /// holding the new instance.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            // A null obj is replaced before base.Read runs, so the base reader receives the
            // concrete subclass and fills its inherited part into the same object that the fields
            // below are then read into.
            if (obj == null)
            {
                obj = new Paris.Game.Actor.InGameCutscene.BossDefeatedShip();
            }

            // The base part is read first because Write calls base.Write before writing these
            // fields; reversing either order would make every later read take bytes meant for
            // another field.
            base.Read(reader, ref obj);

            // A non-null obj passed in must already be a BossDefeatedShip, otherwise this cast
            // throws InvalidCastException after base.Read has consumed the inherited bytes.
            Paris.Game.Actor.InGameCutscene.BossDefeatedShip tObj = (Paris.Game.Actor.InGameCutscene.BossDefeatedShip)obj;

            // The flag should have the same value here as when the stream was written; for this
            // class both branches read the identical sequence, 128 fixed bytes plus one string.
            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                // Each Vector3 is stored as three consecutive 4-byte floats in X, Y, Z order and
                // is rebuilt only after all three are read; for example, bytes holding 1.0, 2.0,
                // 0.0 become BossFloorExtraOffset (1, 2, 0).
                float lgx41 = (float)reader.ReadSingle(); // BossFloorExtraOffset X

                float lgy41 = (float)reader.ReadSingle(); // BossFloorExtraOffset Y

                float lgz41 = (float)reader.ReadSingle(); // BossFloorExtraOffset Z

                tObj.BossFloorExtraOffset = new Vector3(lgx41, lgy41, lgz41);

                float lgx42 = (float)reader.ReadSingle(); // BossOffset X

                float lgy42 = (float)reader.ReadSingle(); // BossOffset Y

                float lgz42 = (float)reader.ReadSingle(); // BossOffset Z

                tObj.BossOffset = new Vector3(lgx42, lgy42, lgz42);

                // BountyType is stored as its underlying Int32. The cast back does not check that
                // the number names a declared BountyTypes member, so any integer in the stream is
                // accepted.
                tObj.BountyType = (Paris.Game.Data.BountyTypes)reader.ReadInt32(); // BountyType

                float lgx43 = (float)reader.ReadSingle(); // EvilBannerOffset X

                float lgy43 = (float)reader.ReadSingle(); // EvilBannerOffset Y

                float lgz43 = (float)reader.ReadSingle(); // EvilBannerOffset Z

                tObj.EvilBannerOffset = new Vector3(lgx43, lgy43, lgz43);

                // Scalar floats sit between the vectors in the same order Write emits them, so
                // this value follows the twelve bytes of EvilBannerOffset.
                tObj.GoodBannerDropDelay = (float)reader.ReadSingle(); // GoodBannerDropDelay

                float lgx44 = (float)reader.ReadSingle(); // GoodBannerOffset X

                float lgy44 = (float)reader.ReadSingle(); // GoodBannerOffset Y

                float lgz44 = (float)reader.ReadSingle(); // GoodBannerOffset Z

                tObj.GoodBannerOffset = new Vector3(lgx44, lgy44, lgz44);

                float lgx45 = (float)reader.ReadSingle(); // LightOffset X

                float lgy45 = (float)reader.ReadSingle(); // LightOffset Y

                float lgz45 = (float)reader.ReadSingle(); // LightOffset Z

                tObj.LightOffset = new Vector3(lgx45, lgy45, lgz45);

                tObj.MoveDuration = (float)reader.ReadSingle(); // MoveDuration

                float lgx46 = (float)reader.ReadSingle(); // MoveEndDisplacement X

                float lgy46 = (float)reader.ReadSingle(); // MoveEndDisplacement Y

                float lgz46 = (float)reader.ReadSingle(); // MoveEndDisplacement Z

                tObj.MoveEndDisplacement = new Vector3(lgx46, lgy46, lgz46);

                // ShipVersion is the nested BossDefeatedShipVersions enum, read as an Int32 like
                // BountyType.
                tObj.ShipVersion = (Paris.Game.Actor.InGameCutscene.BossDefeatedShip.BossDefeatedShipVersions)reader.ReadInt32(); // ShipVersion

                // The string uses the length prefix that BinaryWriter.Write(string) produces. A
                // null SmokeAnimationSet was written as an empty string, so after a round trip
                // this property is empty, never null.
                tObj.SmokeAnimationSet = reader.ReadString(); // SmokeAnimationSet

                float lgx47 = (float)reader.ReadSingle(); // SmokeOffset X

                float lgy47 = (float)reader.ReadSingle(); // SmokeOffset Y

                float lgz47 = (float)reader.ReadSingle(); // SmokeOffset Z

                tObj.SmokeOffset = new Vector3(lgx47, lgy47, lgz47);

                float lgx48 = (float)reader.ReadSingle(); // TopOffset X

                float lgy48 = (float)reader.ReadSingle(); // TopOffset Y

                float lgz48 = (float)reader.ReadSingle(); // TopOffset Z

                tObj.TopOffset = new Vector3(lgx48, lgy48, lgz48);

                tObj.VictoryDelay = (float)reader.ReadSingle(); // VictoryDelay

                float lgx49 = (float)reader.ReadSingle(); // WindowBackgroundOffset X

                float lgy49 = (float)reader.ReadSingle(); // WindowBackgroundOffset Y

                float lgz49 = (float)reader.ReadSingle(); // WindowBackgroundOffset Z

                tObj.WindowBackgroundOffset = new Vector3(lgx49, lgy49, lgz49);

            }
            else
            {

                // Same layout as the branch above, field for field, so data written under either
                // flag value reads back the same here.
                float lgx50 = (float)reader.ReadSingle(); // BossFloorExtraOffset X

                float lgy50 = (float)reader.ReadSingle(); // BossFloorExtraOffset Y

                float lgz50 = (float)reader.ReadSingle(); // BossFloorExtraOffset Z

                tObj.BossFloorExtraOffset = new Vector3(lgx50, lgy50, lgz50);

                float lgx51 = (float)reader.ReadSingle(); // BossOffset X

                float lgy51 = (float)reader.ReadSingle(); // BossOffset Y

                float lgz51 = (float)reader.ReadSingle(); // BossOffset Z

                tObj.BossOffset = new Vector3(lgx51, lgy51, lgz51);

                tObj.BountyType = (Paris.Game.Data.BountyTypes)reader.ReadInt32(); // BountyType

                float lgx52 = (float)reader.ReadSingle(); // EvilBannerOffset X

                float lgy52 = (float)reader.ReadSingle(); // EvilBannerOffset Y

                float lgz52 = (float)reader.ReadSingle(); // EvilBannerOffset Z

                tObj.EvilBannerOffset = new Vector3(lgx52, lgy52, lgz52);

                tObj.GoodBannerDropDelay = (float)reader.ReadSingle(); // GoodBannerDropDelay

                float lgx53 = (float)reader.ReadSingle(); // GoodBannerOffset X

                float lgy53 = (float)reader.ReadSingle(); // GoodBannerOffset Y

                float lgz53 = (float)reader.ReadSingle(); // GoodBannerOffset Z

                tObj.GoodBannerOffset = new Vector3(lgx53, lgy53, lgz53);

                float lgx54 = (float)reader.ReadSingle(); // LightOffset X

                float lgy54 = (float)reader.ReadSingle(); // LightOffset Y

                float lgz54 = (float)reader.ReadSingle(); // LightOffset Z

                tObj.LightOffset = new Vector3(lgx54, lgy54, lgz54);

                tObj.MoveDuration = (float)reader.ReadSingle(); // MoveDuration

                float lgx55 = (float)reader.ReadSingle(); // MoveEndDisplacement X

                float lgy55 = (float)reader.ReadSingle(); // MoveEndDisplacement Y

                float lgz55 = (float)reader.ReadSingle(); // MoveEndDisplacement Z

                tObj.MoveEndDisplacement = new Vector3(lgx55, lgy55, lgz55);

                tObj.ShipVersion = (Paris.Game.Actor.InGameCutscene.BossDefeatedShip.BossDefeatedShipVersions)reader.ReadInt32(); // ShipVersion

                tObj.SmokeAnimationSet = reader.ReadString(); // SmokeAnimationSet

                float lgx56 = (float)reader.ReadSingle(); // SmokeOffset X

                float lgy56 = (float)reader.ReadSingle(); // SmokeOffset Y

                float lgz56 = (float)reader.ReadSingle(); // SmokeOffset Z

                tObj.SmokeOffset = new Vector3(lgx56, lgy56, lgz56);

                float lgx57 = (float)reader.ReadSingle(); // TopOffset X

                float lgy57 = (float)reader.ReadSingle(); // TopOffset Y

                float lgz57 = (float)reader.ReadSingle(); // TopOffset Z

                tObj.TopOffset = new Vector3(lgx57, lgy57, lgz57);

                tObj.VictoryDelay = (float)reader.ReadSingle(); // VictoryDelay

                float lgx58 = (float)reader.ReadSingle(); // WindowBackgroundOffset X

                float lgy58 = (float)reader.ReadSingle(); // WindowBackgroundOffset Y

                float lgz58 = (float)reader.ReadSingle(); // WindowBackgroundOffset Z

                tObj.WindowBackgroundOffset = new Vector3(lgx58, lgy58, lgz58);

            }
        }

        /// <summary>
        /// Writes the fields that Read consumes, in the same order. obj must be a BossDefeatedShip,
        /// or the cast below throws after base.Write has already written the inherited part.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            // The inherited part goes first, matching base.Read being called first in Read.
            base.Write(writer, obj);
            Paris.Game.Actor.InGameCutscene.BossDefeatedShip tObj = (Paris.Game.Actor.InGameCutscene.BossDefeatedShip)obj;

            if (Paris.Engine.ParisObject.SerializingInstances == true)
            {

                // Layout after the base part is 9 vectors of 12 bytes (108), 3 floats (12) and 2
                // Int32 enums (8), which makes 128 bytes, plus the string. With SmokeAnimationSet
                // null, that string is a single zero length byte, giving 129 bytes.
                writer.Write((float)tObj.BossFloorExtraOffset.X); // BossFloorExtraOffset X

                writer.Write((float)tObj.BossFloorExtraOffset.Y); // BossFloorExtraOffset Y

                writer.Write((float)tObj.BossFloorExtraOffset.Z); // BossFloorExtraOffset Z

                writer.Write((float)tObj.BossOffset.X); // BossOffset X

                writer.Write((float)tObj.BossOffset.Y); // BossOffset Y

                writer.Write((float)tObj.BossOffset.Z); // BossOffset Z

                // The (int) cast selects the 4-byte Write(int) overload that ReadInt32 in Read
                // expects.
                writer.Write((int)tObj.BountyType); // BountyType

                writer.Write((float)tObj.EvilBannerOffset.X); // EvilBannerOffset X

                writer.Write((float)tObj.EvilBannerOffset.Y); // EvilBannerOffset Y

                writer.Write((float)tObj.EvilBannerOffset.Z); // EvilBannerOffset Z

                writer.Write((float)tObj.GoodBannerDropDelay); // GoodBannerDropDelay

                writer.Write((float)tObj.GoodBannerOffset.X); // GoodBannerOffset X

                writer.Write((float)tObj.GoodBannerOffset.Y); // GoodBannerOffset Y

                writer.Write((float)tObj.GoodBannerOffset.Z); // GoodBannerOffset Z

                writer.Write((float)tObj.LightOffset.X); // LightOffset X

                writer.Write((float)tObj.LightOffset.Y); // LightOffset Y

                writer.Write((float)tObj.LightOffset.Z); // LightOffset Z

                writer.Write((float)tObj.MoveDuration); // MoveDuration

                writer.Write((float)tObj.MoveEndDisplacement.X); // MoveEndDisplacement X

                writer.Write((float)tObj.MoveEndDisplacement.Y); // MoveEndDisplacement Y

                writer.Write((float)tObj.MoveEndDisplacement.Z); // MoveEndDisplacement Z

                writer.Write((int)tObj.ShipVersion); // ShipVersion

                // BinaryWriter.Write(string) throws ArgumentNullException on null, so null is
                // written as an empty string; Read therefore cannot tell a null value from an
                // empty one.
                writer.Write(tObj.SmokeAnimationSet == null ? "" : tObj.SmokeAnimationSet); // SmokeAnimationSet

                writer.Write((float)tObj.SmokeOffset.X); // SmokeOffset X

                writer.Write((float)tObj.SmokeOffset.Y); // SmokeOffset Y

                writer.Write((float)tObj.SmokeOffset.Z); // SmokeOffset Z

                writer.Write((float)tObj.TopOffset.X); // TopOffset X

                writer.Write((float)tObj.TopOffset.Y); // TopOffset Y

                writer.Write((float)tObj.TopOffset.Z); // TopOffset Z

                writer.Write((float)tObj.VictoryDelay); // VictoryDelay

                writer.Write((float)tObj.WindowBackgroundOffset.X); // WindowBackgroundOffset X

                writer.Write((float)tObj.WindowBackgroundOffset.Y); // WindowBackgroundOffset Y

                writer.Write((float)tObj.WindowBackgroundOffset.Z); // WindowBackgroundOffset Z

            }
            else
            {

                // Mirrors the branch above byte for byte. Any field added to one branch, here or
                // in Read, has to be added at the same position in the other three.
                writer.Write((float)tObj.BossFloorExtraOffset.X); // BossFloorExtraOffset X

                writer.Write((float)tObj.BossFloorExtraOffset.Y); // BossFloorExtraOffset Y

                writer.Write((float)tObj.BossFloorExtraOffset.Z); // BossFloorExtraOffset Z

                writer.Write((float)tObj.BossOffset.X); // BossOffset X

                writer.Write((float)tObj.BossOffset.Y); // BossOffset Y

                writer.Write((float)tObj.BossOffset.Z); // BossOffset Z

                writer.Write((int)tObj.BountyType); // BountyType

                writer.Write((float)tObj.EvilBannerOffset.X); // EvilBannerOffset X

                writer.Write((float)tObj.EvilBannerOffset.Y); // EvilBannerOffset Y

                writer.Write((float)tObj.EvilBannerOffset.Z); // EvilBannerOffset Z

                writer.Write((float)tObj.GoodBannerDropDelay); // GoodBannerDropDelay

                writer.Write((float)tObj.GoodBannerOffset.X); // GoodBannerOffset X

                writer.Write((float)tObj.GoodBannerOffset.Y); // GoodBannerOffset Y

                writer.Write((float)tObj.GoodBannerOffset.Z); // GoodBannerOffset Z

                writer.Write((float)tObj.LightOffset.X); // LightOffset X

                writer.Write((float)tObj.LightOffset.Y); // LightOffset Y

                writer.Write((float)tObj.LightOffset.Z); // LightOffset Z

                writer.Write((float)tObj.MoveDuration); // MoveDuration

                writer.Write((float)tObj.MoveEndDisplacement.X); // MoveEndDisplacement X

                writer.Write((float)tObj.MoveEndDisplacement.Y); // MoveEndDisplacement Y

                writer.Write((float)tObj.MoveEndDisplacement.Z); // MoveEndDisplacement Z

                writer.Write((int)tObj.ShipVersion); // ShipVersion

                writer.Write(tObj.SmokeAnimationSet == null ? "" : tObj.SmokeAnimationSet); // SmokeAnimationSet

                writer.Write((float)tObj.SmokeOffset.X); // SmokeOffset X

                writer.Write((float)tObj.SmokeOffset.Y); // SmokeOffset Y

                writer.Write((float)tObj.SmokeOffset.Z); // SmokeOffset Z

                writer.Write((float)tObj.TopOffset.X); // TopOffset X

                writer.Write((float)tObj.TopOffset.Y); // TopOffset Y

                writer.Write((float)tObj.TopOffset.Z); // TopOffset Z

                writer.Write((float)tObj.VictoryDelay); // VictoryDelay

                writer.Write((float)tObj.WindowBackgroundOffset.X); // WindowBackgroundOffset X

                writer.Write((float)tObj.WindowBackgroundOffset.Y); // WindowBackgroundOffset Y

                writer.Write((float)tObj.WindowBackgroundOffset.Z); // WindowBackgroundOffset Z

            }
        }

		/// <summary>
		/// Builds the dependency list by taking the base list and appending names tied to this
		/// class: the reader-writer itself, a serializer source path and the enum types whose
		/// integer values this layout stores.
		/// </summary>
		public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.InGameCutscene.BossDefeatedShip tObj = (Paris.Game.Actor.InGameCutscene.BossDefeatedShip)obj;
            // The base call supplies the list, so the entries below are appended after whatever
            // the base adds.
            List<string> depList = base.GetDendencies(obj);
            depList.Add("ParisSerializer.BossDefeatedShipReadWriter");
            depList.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\InGameCutscene\\BossDefeatedShipSerializer.cs");
            // The '+' is the CLR separator for a nested type, naming BossDefeatedShipVersions
            // declared inside BossDefeatedShip.
            depList.Add("Paris.Game.Actor.InGameCutscene.BossDefeatedShip+BossDefeatedShipVersions");
            // BountyTypes is listed because BountyType is stored by its integer value.
            depList.Add("Paris.Game.Data.BountyTypes");
			return depList;
        }
    }
}
