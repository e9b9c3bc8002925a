/*
 * Converts a list of relic records to and from binary. Each record is a length-prefixed name,
 * three Int32 localisation ids, a one-byte rarity, two boolean flags, an Int32 shop price and two
 * Int32 animation values. That makes each record 27 bytes plus its name. Write emits the base
 * header, then the count, then the records. Read appends them in the same field order.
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
    public class ListRelicInfoSerializer : BinaryReadWriter
    {
        public override string LinkedClass()
        {
            // Names List<RelicInfo> in .NET reflection notation, where `1 marks one type argument.
            return "System.Collections.Generic.List`1[[Paris.Game.Data.RelicInfo]]";
        }

        public override List<string> GetDendencies(object obj)
        {
            List<string> list = base.GetDendencies(obj);
            list.Add(@"ParisSerializer.ListRelicInfoSerializer");
            list.Add(@"Paris\Game\System\Serializers\ListRelicInfoSerializer.cs");

            list.Add(@"Paris.Game.Data.LocID");
            list.Add(@"Paris.Game.Data.DropRarity");
            list.Add(@"Paris.AnimationData.PickupsAnimList");
                        
            return list;
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new List<RelicInfo>();
            }

            // Records are appended, so reading twice into the same list doubles its length rather
            // than replacing the contents.
            List<RelicInfo> list = (List<RelicInfo>)obj;
            int count = reader.ReadInt32();
            for (int j = 0; j < count; ++j)
            {
                RelicInfo relic = new RelicInfo();
                relic.EnumName = reader.ReadString();
                relic.Name = (LocID)reader.ReadInt32();
                relic.Subtitle = (LocID)reader.ReadInt32();
                relic.Description = (LocID)reader.ReadInt32();
                // Rarity takes one byte, then the achievement and special flags take one byte
                // each, matching the byte and bool writes in Write.
                relic.Rarity = (DropRarity)reader.ReadByte();
                relic.IsAchievement = reader.ReadBoolean();
                relic.IsSpecial = reader.ReadBoolean();
                relic.ShopCreditPrice = reader.ReadInt32();
                relic.Anim = (PickupsAnimList)reader.ReadInt32();
                relic.AnimSelected = (PickupsAnimList)reader.ReadInt32();

                list.Add(relic);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            
            base.Write(writer, obj);
            List<RelicInfo> list = (List<RelicInfo>)obj;
            writer.Write(list.Count);
            foreach (RelicInfo relic in list)
            {
                writer.Write(relic.EnumName);
                writer.Write((int)relic.Name);
                writer.Write((int)relic.Subtitle);
                writer.Write((int)relic.Description);
                writer.Write((byte)relic.Rarity);
                // The bool casts leave the values unchanged, and each flag is written as one byte,
                // 1 for true and 0 for false.
                writer.Write((bool)relic.IsAchievement);
                writer.Write((bool)relic.IsSpecial);                
                writer.Write(relic.ShopCreditPrice);
                writer.Write((int)relic.Anim);
                writer.Write((int)relic.AnimSelected);
                
            }
        }
    }

}
