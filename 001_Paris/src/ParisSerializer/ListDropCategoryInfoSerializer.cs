/*
 * Converts a list of drop categories to and from a flat, position-based binary stream. Write emits
 * the base header and a count. Then, for each category, it writes the name and two rule lists,
 * Standard and then Chain, both through WriteListDropRuleInfo. Read mirrors that order field by
 * field and uses ReadListDropRuleInfo for both lists. There are no field tags, so the two sides
 * must change together or every later byte is misread.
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
    public class ListDropCategoryInfoSerializer : BinaryReadWriter
    {
        /// <summary>
        /// Names List&lt;DropCategoryInfo&gt; in .NET reflection notation, where `1 marks a single
        /// type argument and the double brackets hold it.
        /// </summary>
        public override string LinkedClass()
        {
            return "System.Collections.Generic.List`1[[Paris.Game.Data.DropCategoryInfo]]";
        }

        public override List<string> GetDendencies(object obj)
        {
            List<string> list = base.GetDendencies(obj);
            list.Add(@"ParisSerializer.ListDropCategoryInfoSerializer");
            list.Add(@"Paris\Game\System\Serializers\ListDropCategoryInfoSerializer.cs");

            list.Add(@"Paris.Game.Data.DropTableType");
                        
            return list;
        }

        /// <summary>
        /// Reads one rule list: an Int32 rule count, then per rule a 16-bit table value, an Int32
        /// guarantee, an Int32 draw count and that many Int32 draws. A rule with draws [5, 7] takes
        /// 2+4+4+8 = 18 bytes. A count of zero yields an empty list.
        /// </summary>
        private List<DropRuleInfo> ReadListDropRuleInfo(BinaryReader reader)
        {
            List<DropRuleInfo> list = new List<DropRuleInfo>();
            int count = reader.ReadInt32();
            for (int j = 0; j < count; ++j)
            {
                DropRuleInfo rule = new DropRuleInfo();
                rule.Table = (DropTableType)reader.ReadInt16();
                rule.Guarantee = reader.ReadInt32();
                int drawCount = reader.ReadInt32();
                for (int i = 0; i < drawCount; ++i)
                {
                    rule.LuckDraws.Add(reader.ReadInt32());
                }
                list.Add(rule);
            }

            return list;
        }

        private void WriteListDropRuleInfo(BinaryWriter writer, List<DropRuleInfo> rules)
        {
            writer.Write(rules.Count);
            for (int j = 0; j < rules.Count; ++j)
            {
                DropRuleInfo rule = rules[j];
                // The table value is narrowed to 16 bits to match ReadInt16, so only values within
                // the short range survive the round trip.
                writer.Write((short)rule.Table);
                writer.Write(rule.Guarantee);
                writer.Write(rule.LuckDraws.Count);
                for (int i = 0; i < rule.LuckDraws.Count; ++i)
                {
                    writer.Write(rule.LuckDraws[i]);
                }
            }
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new List<DropCategoryInfo>();
            }

            // Decoded categories are appended, so a non-empty list passed in keeps its old entries
            // in front.
            List<DropCategoryInfo> list = (List<DropCategoryInfo>)obj;
            int count = reader.ReadInt32();
            for (int j = 0; j < count; ++j)
            {
                DropCategoryInfo category = new DropCategoryInfo();
                category.EnumName = reader.ReadString();
                category.Standard = ReadListDropRuleInfo(reader);
                category.Chain = ReadListDropRuleInfo(reader);
                list.Add(category);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            
            base.Write(writer, obj);
            List<DropCategoryInfo> list = (List<DropCategoryInfo>)obj;
            writer.Write(list.Count);
            foreach (DropCategoryInfo category in list)
            {
                writer.Write(category.EnumName);
                WriteListDropRuleInfo(writer, category.Standard);
                WriteListDropRuleInfo(writer, category.Chain);
                
            }
            
        }
    }

}
