/*
 * Converts a list of lore records to and from binary. Each record is a length-prefixed name, three
 * Int32 localisation ids, an availability flag, a one-byte rarity, an Int32 shop price and two
 * Int32 animation values. Both sides use that order, and a record takes 26 bytes plus its name.
 * Write adds the base header and a count before the records. Read appends records to the supplied
 * list or to a new one.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using Paris;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.AnimationData;
using Paris.Game.Data;
using ParisSerializer;

namespace ParisSerializer
{
    public class ListLoreInfoSerializer : BinaryReadWriter
    {
        public override string LinkedClass()
        {
            return "System.Collections.Generic.List`1[[Paris.Game.Data.LoreInfo]]";
        }

        public override List<string> GetDendencies(object obj)
        {
            List<string> list = base.GetDendencies(obj);
            list.Add(@"ParisSerializer.ListLoreInfoSerializer");
            list.Add(@"Paris\Game\System\Serializers\ListLoreInfoSerializer.cs");

            list.Add(@"Paris.Game.Data.LocID");
            list.Add(@"Paris.Game.Data.DropRarity");
            list.Add(@"Paris.AnimationData.PickupsAnimList");
                        
            return list;
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new List<LoreInfo>();
            }

            // A null obj gets a fresh list; a non-null one is extended, so its earlier entries
            // stay in front.
            List<LoreInfo> list = (List<LoreInfo>)obj;
            int count = reader.ReadInt32();
            for (int j = 0; j < count; ++j)
            {
                LoreInfo lore = new LoreInfo();
                lore.EnumName = reader.ReadString();
                lore.Title = (LocID)reader.ReadInt32();
                lore.Subtitle = (LocID)reader.ReadInt32();
                lore.Description = (LocID)reader.ReadInt32();
                lore.AvailableAsItem = reader.ReadBoolean();
                // Rarity is the only single-byte enum in this record; the ids and animations
                // around it are four bytes each.
                lore.Rarity = (DropRarity)reader.ReadByte();
                lore.ShopCreditPrice = reader.ReadInt32();
                lore.Anim = (PickupsAnimList)reader.ReadInt32();
                lore.AnimSelected = (PickupsAnimList)reader.ReadInt32();

                list.Add(lore);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            
            base.Write(writer, obj);
            List<LoreInfo> list = (List<LoreInfo>)obj;
            writer.Write(list.Count);
            foreach (LoreInfo lore in list)
            {
                writer.Write(lore.EnumName);
                writer.Write((int)lore.Title);
                writer.Write((int)lore.Subtitle);
                writer.Write((int)lore.Description);
                writer.Write(lore.AvailableAsItem);
                // Rarity is narrowed to a byte to match ReadByte, so a value above 255 comes back
                // as its low byte; for example, 257 becomes 1.
                writer.Write((byte)lore.Rarity);
                writer.Write(lore.ShopCreditPrice);
                writer.Write((int)lore.Anim);
                writer.Write((int)lore.AnimSelected);
                
            }
        }
    }

}
