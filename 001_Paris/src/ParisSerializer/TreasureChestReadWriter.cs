/*
 * Serializes TreasureChest objects on top of CharacterReadWriter, with two layouts chosen by
 * Paris.Engine.ParisObject.SerializingInstances. Both layouts include the offsets, ChestType,
 * DropSpeedRatio, MinigameBonusItemCategory, ShouldRemainVisibleInBattle, SpawnDelayDuration and
 * SpawnDropHeight. Instance mode also carries CompleteMissionAfterTimeLimit and
 * PreventSpecialItem, placed between those fields. Reader and writer must agree on the flag, since
 * the two extra bools shift every field after them.
 */
using System.IO;

namespace ParisSerializer
{
    public class TreasureChestReadWriter : CharacterReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Objects.TreasureChest";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // Allocating the chest before base.Read lets the character fields be read straight
            // into it.
            if (obj == null) { obj = new Paris.Game.Actor.Objects.TreasureChest(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Objects.TreasureChest)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                    // ActionIndicatorOffset is two floats and AnchorDropOffset three, 20 bytes
                    // together, each rebuilt as a new vector.
                    float actionIndicatorOffsetX = reader.ReadSingle();
                    float actionIndicatorOffsetY = reader.ReadSingle();
                    _object.ActionIndicatorOffset = new Microsoft.Xna.Framework.Vector2(actionIndicatorOffsetX, actionIndicatorOffsetY);

                    float anchorDropOffsetX = reader.ReadSingle();
                    float anchorDropOffsetY = reader.ReadSingle();
                    float anchorDropOffsetZ = reader.ReadSingle();
                    _object.AnchorDropOffset = new Microsoft.Xna.Framework.Vector3(anchorDropOffsetX, anchorDropOffsetY, anchorDropOffsetZ);

                    // ChestTypes and DropCategoryType are enums stored as 4-byte ints and cast
                    // back without range checking.
                    _object.ChestType = (Paris.Game.Actor.Objects.TreasureChest.ChestTypes)reader.ReadInt32();

                    // Instance mode only: this bool sits between ChestType and DropSpeedRatio, so
                    // the byte offsets of later fields differ by mode.
                    _object.CompleteMissionAfterTimeLimit = (bool)reader.ReadBoolean();

                    _object.DropSpeedRatio = (float)reader.ReadSingle();

                    _object.MinigameBonusItemCategory = (Paris.Game.Data.DropCategoryType)reader.ReadInt32();

                    // This is the second instance-only bool; with it the instance payload totals
                    // 43 bytes, against 41 in the other mode.
                    _object.PreventSpecialItem = (bool)reader.ReadBoolean();

                    _object.ShouldRemainVisibleInBattle = (bool)reader.ReadBoolean();

                    _object.SpawnDelayDuration = (float)reader.ReadSingle();

                    // SpawnDropHeight is the last field, so the reader is left positioned right
                    // after this int.
                    _object.SpawnDropHeight = (int)reader.ReadInt32();
            }
            else
            {
                    // Non-instance layout: the same sequence minus the two bools, so
                    // CompleteMissionAfterTimeLimit and PreventSpecialItem keep whatever values
                    // the object already had.
                    float actionIndicatorOffsetX = reader.ReadSingle();
                    float actionIndicatorOffsetY = reader.ReadSingle();
                    _object.ActionIndicatorOffset = new Microsoft.Xna.Framework.Vector2(actionIndicatorOffsetX, actionIndicatorOffsetY);

                    float anchorDropOffsetX = reader.ReadSingle();
                    float anchorDropOffsetY = reader.ReadSingle();
                    float anchorDropOffsetZ = reader.ReadSingle();
                    _object.AnchorDropOffset = new Microsoft.Xna.Framework.Vector3(anchorDropOffsetX, anchorDropOffsetY, anchorDropOffsetZ);

                    _object.ChestType = (Paris.Game.Actor.Objects.TreasureChest.ChestTypes)reader.ReadInt32();

                    _object.DropSpeedRatio = (float)reader.ReadSingle();

                    _object.MinigameBonusItemCategory = (Paris.Game.Data.DropCategoryType)reader.ReadInt32();

                    _object.ShouldRemainVisibleInBattle = (bool)reader.ReadBoolean();

                    _object.SpawnDelayDuration = (float)reader.ReadSingle();

                    _object.SpawnDropHeight = (int)reader.ReadInt32();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            // The base character fields are written first, matching base.Read in Read.
            base.Write(writer, obj);

            var _object = (Paris.Game.Actor.Objects.TreasureChest)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write((float)_object.ActionIndicatorOffset.X);
                writer.Write((float)_object.ActionIndicatorOffset.Y);

                writer.Write((float)_object.AnchorDropOffset.X);
                writer.Write((float)_object.AnchorDropOffset.Y);
                writer.Write((float)_object.AnchorDropOffset.Z);

                writer.Write((int)_object.ChestType);

                // This must stay at this position to match Read's instance branch.
                writer.Write((bool)_object.CompleteMissionAfterTimeLimit);

                writer.Write((float)_object.DropSpeedRatio);

                writer.Write((int)_object.MinigameBonusItemCategory);

                writer.Write((bool)_object.PreventSpecialItem);

                writer.Write((bool)_object.ShouldRemainVisibleInBattle);

                writer.Write((float)_object.SpawnDelayDuration);

                // This is the last value written in instance mode, closing the 43-byte extension.
                writer.Write((int)_object.SpawnDropHeight);
            }
            else
            {
                writer.Write((float)_object.ActionIndicatorOffset.X);
                writer.Write((float)_object.ActionIndicatorOffset.Y);

                writer.Write((float)_object.AnchorDropOffset.X);
                writer.Write((float)_object.AnchorDropOffset.Y);
                writer.Write((float)_object.AnchorDropOffset.Z);

                writer.Write((int)_object.ChestType);

                // This branch goes straight from ChestType to DropSpeedRatio, mirroring Read's
                // non-instance branch.
                writer.Write((float)_object.DropSpeedRatio);

                writer.Write((int)_object.MinigameBonusItemCategory);

                writer.Write((bool)_object.ShouldRemainVisibleInBattle);

                writer.Write((float)_object.SpawnDelayDuration);

                writer.Write((int)_object.SpawnDropHeight);
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Objects.TreasureChest)obj;

            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                result.Add("ParisSerializer.TreasureChestReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\TreasureChestSerializer.cs");
                // The nested enum ChestTypes is named with '+', the CLR form for a type declared
                // inside TreasureChest; DropCategoryType is listed as well, so both enums stored
                // in the layout appear.
                result.Add("Paris.Game.Actor.Objects.TreasureChest+ChestTypes");
                result.Add("Paris.Game.Data.DropCategoryType");

            return result;
        }
    }
}
