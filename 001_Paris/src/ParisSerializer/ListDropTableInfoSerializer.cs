/*
 * Converts a list of drop table records to and from a fixed-order binary layout. Each record is a
 * length-prefixed name, two 16-bit enum values, a 32-bit float burst ratio and four Int32 values
 * (difficulty and three likelihoods). That makes every record 24 bytes plus its name. Write adds
 * the base header and the record count first. Read consumes the count and appends records in
 * stream order.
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
    public class ListDropTableInfoSerializer : BinaryReadWriter
    {
        public override string LinkedClass()
        {
            return "System.Collections.Generic.List`1[[Paris.Game.Data.DropTableInfo]]";
        }

        public override List<string> GetDendencies(object obj)
        {
            List<string> list = base.GetDendencies(obj);
            list.Add(@"ParisSerializer.ListDropTableInfoSerializer");
            list.Add(@"Paris\Game\System\Serializers\ListDropTableInfoSerializer.cs");

            list.Add(@"Paris.Game.Data.DropStatType");
            list.Add(@"Paris.Game.Data.DropTableForeignKeyType");
                        
            return list;
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new List<DropTableInfo>();
            }

            // A null obj gets a fresh list. Otherwise the records are added after whatever the
            // list already holds, and a count of zero leaves it unchanged.
            List<DropTableInfo> list = (List<DropTableInfo>)obj;
            int count = reader.ReadInt32();
            for (int j = 0; j < count; ++j)
            {
                DropTableInfo drop = new DropTableInfo();
                drop.EnumName = reader.ReadString();
                drop.DropStat = (DropStatType)reader.ReadInt16();
                drop.ForeignKey = (DropTableForeignKeyType)reader.ReadInt16();
                drop.BurstSpeedRatio = reader.ReadSingle();
                drop.Difficulty = reader.ReadInt32();
                drop.LikelihoodCommon = reader.ReadInt32();
                drop.LikelihoodUncommon = reader.ReadInt32();
                drop.LikelihoodRare = reader.ReadInt32();
                list.Add(drop);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            
            base.Write(writer, obj);
            List<DropTableInfo> list = (List<DropTableInfo>)obj;
            writer.Write(list.Count);
            foreach (DropTableInfo drop in list)
            {
                writer.Write(drop.EnumName);
                // Both enums go out as shorts to match the ReadInt16 calls. The order of these
                // eight writes must equal the order of the reads in Read.
                writer.Write((short)drop.DropStat);
                writer.Write((short)drop.ForeignKey);
                writer.Write(drop.BurstSpeedRatio);
                writer.Write(drop.Difficulty);
                writer.Write(drop.LikelihoodCommon);
                writer.Write(drop.LikelihoodUncommon);
                writer.Write(drop.LikelihoodRare);                
            }
            
        }
    }

}
