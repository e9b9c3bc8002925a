/*
 * Converts a list of mission variant records to and from binary. Each record holds scalar fields,
 * a nested stats block whose bytes MissionVariantStats defines, and an Int32 environment mask. It
 * ends with a description id, five per-environment rarities and a daily-run rarity. The five
 * rarities have no count prefix, so Read and Write must agree on that fixed number. Read appends
 * every decoded variant to the supplied or new list.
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
    public class ListMissionVariantInfoSerializer : BinaryReadWriter
    {
        public override string LinkedClass()
        {
            return "System.Collections.Generic.List`1[[Paris.Game.Data.MissionVariantInfo]]";
        }

        public override List<string> GetDendencies(object obj)
        {
            List<string> list = base.GetDendencies(obj);
            list.Add(@"ParisSerializer.ListMissionVariantInfoSerializer");
            list.Add(@"Paris\Game\System\Serializers\ListMissionVariantInfoSerializer.cs");

            list.Add(@"Paris.Engine.Scene.EnvironmentTypeFlags");
            list.Add(@"Paris.AnimationData.MissionvariantAnimList");
            list.Add(@"Paris.Game.Data.LocID");
            list.Add(@"Paris.Game.Data.DropRarity");
                        
            return list;
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new List<MissionVariantInfo>();
            }

            List<MissionVariantInfo> list = (List<MissionVariantInfo>)obj;
            int count = reader.ReadInt32();
            for (int j = 0; j < count; ++j)
            {
                MissionVariantInfo variant = new MissionVariantInfo();
                variant.EnumName = reader.ReadString();
                variant.DifficultyModifier = reader.ReadInt32();
                variant.Stacking = reader.ReadBoolean();
                // Icon is stored in 16 bits here, while the pickup animation values in the other
                // lists use 32, and the write side casts to short to match.
                variant.Icon = (MissionvariantAnimList)reader.ReadInt16();
                variant.IsHiddenVariant = reader.ReadBoolean();
                variant.MinimumCoresRequired = reader.ReadInt32();
                variant.HasCurse = reader.ReadBoolean();
                // Stats is replaced with a fresh object, which then reads its own block from the
                // current stream position.
                variant.Stats = new MissionVariantStats();
                variant.Stats.Read(reader);
                variant.Environment = (EnvironmentTypeFlags)reader.ReadInt32();
                variant.AvailableInDaily = reader.ReadBoolean();
                variant.VariantEffectDescription = (LocID)reader.ReadInt32();
                // Exactly five bytes are read with no length prefix. The loop indexes
                // RarityPerEnvironment directly, so that collection must already hold at least
                // five slots.
                for (int i= 0; i< 5; ++i)
                    variant.RarityPerEnvironment[i] = (DropRarity)reader.ReadByte();
                variant.RarityRunDaily = (DropRarity)reader.ReadByte();

                list.Add(variant);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            
            base.Write(writer, obj);
            List<MissionVariantInfo> list = (List<MissionVariantInfo>)obj;

            {
                List<PropertyInfo> infos = MissionVariantStats.EffectProps;
                for (int i = 0; i < infos.Count; ++i)
                {
                    System.Console.WriteLine(String.Format("case {0}:", i));
                    System.Console.WriteLine(String.Format("    return {0};", infos[i].Name));
                }                
            }
           
            writer.Write(list.Count);
            foreach (MissionVariantInfo variant in list)
            {
                writer.Write(variant.EnumName);
                writer.Write((int)variant.DifficultyModifier);
                writer.Write(variant.Stacking);                
                writer.Write((short)variant.Icon);
                writer.Write(variant.IsHiddenVariant);
                writer.Write(variant.MinimumCoresRequired);
                writer.Write(variant.HasCurse);
                // This stats block has no presence flag, unlike item and reward stats. Write
                // therefore needs a non-null Stats on every variant, and Read always expects its
                // bytes.
                variant.Stats.Write(writer);
                writer.Write((int)variant.Environment);
                writer.Write(variant.AvailableInDaily);
                writer.Write((int)variant.VariantEffectDescription);
                // This mirrors the fixed five-entry rarity block in Read. Changing the count on
                // one side only shifts every later byte, including the daily-run rarity.
                for (int i = 0; i < 5; ++i)
                    writer.Write((byte)variant.RarityPerEnvironment[i]);
                writer.Write((byte)variant.RarityRunDaily);
                
            }
        }
    }

}
