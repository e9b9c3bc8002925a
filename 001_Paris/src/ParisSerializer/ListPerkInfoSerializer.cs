/*
 * Converts a list of perk records to and from binary. Each record holds a name, three localisation
 * ids, a category, two icons, two flags and two prices. These are followed by rarity, slot, an
 * always-present EffectStats block, drop requirement, item sound and a counted list of extra drop
 * entries. Write emits the base header, the count and then each record. Read appends records in
 * the same order, giving each perk a new EffectStats before letting it read its own bytes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Paris;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.AnimationData;
using Paris.Game.Data;
using ParisSerializer;

namespace ParisSerializer
{
    public class ListPerkInfoSerializer : BinaryReadWriter
    {
        public override string LinkedClass()
        {
            return "System.Collections.Generic.List`1[[Paris.Game.Data.PerkInfo]]";
        }

        public override List<string> GetDendencies(object obj)
        {
            List<string> list = base.GetDendencies(obj);
            list.Add(@"ParisSerializer.ListPerkInfoSerializer");
            list.Add(@"Paris\Game\System\Serializers\ListPerkInfoSerializer.cs");

            list.Add(@"Paris.Game.Data.LocID");
            list.Add(@"Paris.Game.Data.PerkCategory");
            list.Add(@"Paris.Game.Data.EffectSlot");
            list.Add(@"Paris.Game.Data.EffectUnlockCategory");
            list.Add(@"Paris.AnimationData.PickupsAnimList");
            list.Add(@"Paris\Game\Data\DropTableInfo.cs");
            list.Add(@"Paris.Game.Data.DropTableType");
            list.Add(@"Paris.Game.Data.DropRarity");

            return list;
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new List<PerkInfo>();
            }

            // Perks are appended to the list, so a list passed in with entries keeps them ahead of
            // the decoded ones.
            List<PerkInfo> list = (List<PerkInfo>)obj;
            int count = reader.ReadInt32();
            for (int j = 0; j < count; ++j)
            {
                PerkInfo perk = new PerkInfo();
                perk.EnumName = reader.ReadString();
                perk.Name = (LocID)reader.ReadInt32();
                perk.Subtitle = (LocID)reader.ReadInt32();
                perk.Description = (LocID)reader.ReadInt32();
                // Category, rarity, slot, drop requirement and item sound are single bytes, while
                // icons use Int32, matching the casts in Write.
                perk.Category = (PerkCategory)reader.ReadByte();
                perk.Icon = (PickupsAnimList)reader.ReadInt32();
                perk.IconSelected = (PickupsAnimList)reader.ReadInt32();
                perk.AvailableAsItem = reader.ReadBoolean();
                perk.AvailableFromStart = reader.ReadBoolean();
                perk.PerksPrice = reader.ReadInt32();
                perk.ShopCreditPrice = reader.ReadInt32();
                perk.Rarity = (DropRarity)reader.ReadByte();
                perk.Slot = (EffectSlot)reader.ReadByte();
                // Stats always follow the slot byte with no presence flag, so every perk passed to
                // Write needs non-null Stats.
                perk.Stats = new EffectStats();
                perk.Stats.Read(reader);
                perk.DropRequirement = (EffectUnlockCategory)reader.ReadByte();
                perk.ItemSound = (ItemSoundCategoryType)reader.ReadByte();
                // The Int32 count is followed by that many entries, each reading its own bytes. A
                // count of 0 consumes nothing more for this perk.
                int drops = reader.ReadInt32();
                for (int i = 0; i < drops; ++i)
                {
                    EntryDropInfo drop = new EntryDropInfo();
                    drop.Read(reader);
                    perk.ExtraItemDrops.Add(drop);
                }


                list.Add(perk);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {

            base.Write(writer, obj);

            {
                List<PropertyInfo> perks = EffectStats.EffectProps;
                for (int i = 0; i < perks.Count; ++i)
                {
                    System.Console.WriteLine(String.Format("case {0}:", i));
                    System.Console.WriteLine(String.Format("    return {0};",perks[i].Name));
                }               
            }
            
            List<PerkInfo> list = (List<PerkInfo>)obj;
            writer.Write(list.Count);
            foreach (PerkInfo perk in list)
            {
                writer.Write(perk.EnumName);
                writer.Write((int)perk.Name);
                writer.Write((int)perk.Subtitle);
                writer.Write((int)perk.Description);
                writer.Write((byte)perk.Category);
                writer.Write((int)perk.Icon);
                writer.Write((int)perk.IconSelected);
                writer.Write(perk.AvailableAsItem);
                writer.Write(perk.AvailableFromStart);
                writer.Write(perk.PerksPrice);
                writer.Write(perk.ShopCreditPrice);
                writer.Write((byte)perk.Rarity);
                writer.Write((byte)perk.Slot);                
                // Stats are written between the slot and the drop requirement, the same position
                // where Read expects them.
                perk.Stats.Write(writer);
                writer.Write((byte)perk.DropRequirement);
                writer.Write((byte)perk.ItemSound);
                // The count goes first so Read knows how many EntryDropInfo blocks follow, since
                // each block's size is set by EntryDropInfo itself.
                writer.Write(perk.ExtraItemDrops.Count);
                foreach (EntryDropInfo drop in perk.ExtraItemDrops)
                {
                    drop.Write(writer);
                }
                
            }
        }
    }

}
