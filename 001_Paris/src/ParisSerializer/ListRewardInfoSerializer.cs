/*
 * Converts a list of reward records to and from binary. Each record carries localisation ids,
 * category and slot bytes, and optional EffectStats behind a presence flag. It continues with
 * price and unlock data, two icons, a card style byte, level and bounty requirements, and a secret
 * flag. Write emits the base header, then the count, then each record. Read appends records to the
 * supplied or new list, field for field in the same order.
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
using Paris.Game.Menu.Control;
using ParisSerializer;

namespace ParisSerializer
{
    public class ListRewardInfoSerializer : BinaryReadWriter
    {
        public override string LinkedClass()
        {
            return "System.Collections.Generic.List`1[[Paris.Game.Data.RewardInfo]]";
        }

        public override List<string> GetDendencies(object obj)
        {
            List<string> list = base.GetDendencies(obj);
            list.Add(@"ParisSerializer.ListRewardInfoSerializer");
            list.Add(@"Paris\Game\System\Serializers\ListRewardInfoSerializer.cs");

            list.Add(@"Paris.Game.Data.LocID");
            list.Add(@"Paris.Game.Data.RewardCategory");
            list.Add(@"Paris.AnimationData.PickupsAnimList");
            list.Add(@"Paris.Game.Data.EffectSlot");
            list.Add(@"Paris\Game\Data\EffectData.cs");
            list.Add(@"Paris.Game.Data.EffectUnlockCategory");
            list.Add(@"Paris.Game.Data.EffectMerge");
            list.Add(@"Paris.Game.Menu.Control.PickControl+CardStyle");
                        
            return list;
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new List<RewardInfo>();
            }

            // A null obj gets a fresh list; otherwise the rewards are added after the list's
            // existing entries.
            List<RewardInfo> list = (List<RewardInfo>)obj;
            int count = reader.ReadInt32();
            for (int j = 0; j < count; ++j)
            {
                RewardInfo reward = new RewardInfo();
                reward.EnumName = reader.ReadString();
                reward.Name = (LocID)reader.ReadInt32();
                reward.Subtitle = (LocID)reader.ReadInt32();
                // Category sits between Subtitle and Description, so single-byte and Int32 fields
                // interleave here. The order must mirror Write exactly.
                reward.Category = (RewardCategory)reader.ReadByte();
                reward.Description = (LocID)reader.ReadInt32();
                reward.Slot = (EffectSlot)reader.ReadByte();                
                // A false flag means no stats bytes follow and Stats is set to null. A true flag
                // means a new EffectStats reads its own block from this point.
                bool stats = reader.ReadBoolean();
                if (stats)
                {
                    reward.Stats = new EffectStats();
                    reward.Stats.Read(reader);
                }
                else
                {
                    reward.Stats = null;
                }
                reward.MarketPrice = reader.ReadInt32();
                reward.UnlockRewarded = (EffectUnlockCategory)reader.ReadByte();
                reward.AlwaysUnlocked = reader.ReadBoolean();
                reward.Icon = (PickupsAnimList)reader.ReadInt32();
                reward.IconSelected = (PickupsAnimList)reader.ReadInt32();
                // CardStyle is a type nested in the PickControl menu control and is stored as one
                // byte.
                reward.CardStyle = (PickControl.CardStyle)reader.ReadByte();
                reward.LevelRequired = reader.ReadInt32();
                reward.BountiesRequired = reader.ReadInt32();
                reward.IsSecretReward = reader.ReadBoolean();

                list.Add(reward);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            
            base.Write(writer, obj);
            
            {
                List<PropertyInfo> infos = EffectStats.EffectProps;
                for (int i = 0; i < infos.Count; ++i)
                {
                    System.Console.WriteLine(String.Format("case {0}:", i));
                    System.Console.WriteLine(String.Format("    return {0};", infos[i].Name));
                }                
            }
            
            List<RewardInfo> list = (List<RewardInfo>)obj;
            writer.Write(list.Count);
            foreach (RewardInfo reward in list)
            {
                writer.Write(reward.EnumName);
                writer.Write((int)reward.Name);
                writer.Write((int)reward.Subtitle);
                writer.Write((byte)reward.Category);
                writer.Write((int)reward.Description);
                writer.Write((byte)reward.Slot);
                // Writing the flag before the stats lets Read decide whether to create and read an
                // EffectStats. A null Stats costs just that one byte.
                if (reward.Stats == null)
                {
                    writer.Write(false);
                }
                else
                {
                    writer.Write(true);
                    reward.Stats.Write(writer);
                }
                writer.Write(reward.MarketPrice);
                writer.Write((byte)reward.UnlockRewarded);
                writer.Write(reward.AlwaysUnlocked);
                writer.Write((int)reward.Icon);
                writer.Write((int)reward.IconSelected);
                // CardStyle is narrowed to a byte to match ReadByte in Read.
                writer.Write((byte)reward.CardStyle);
                writer.Write(reward.LevelRequired);
                writer.Write(reward.BountiesRequired);
                // IsSecretReward is the last field, so any field added after it here must also be
                // read after it in Read.
                writer.Write(reward.IsSecretReward);
            }
        }
    }
}
