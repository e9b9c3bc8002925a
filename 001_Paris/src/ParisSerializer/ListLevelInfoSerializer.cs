/*
 * Converts a list of level records to and from binary. Each record is a direction flag byte, two
 * 16-bit values for environments and level type, and a length-prefixed path, so a record takes 5
 * bytes plus the path. Write emits the base header and the count first. Read reads the count and
 * appends records in the same field order.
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
    public class ListLevelInfoSerializer : BinaryReadWriter
    {
        public override string LinkedClass()
        {
            // Names List<LevelInfo> in .NET reflection notation, with `1 marking its single type
            // argument.
            return "System.Collections.Generic.List`1[[Paris.Game.Data.LevelInfo]]";
        }

        public override List<string> GetDendencies(object obj)
        {
            List<string> list = base.GetDendencies(obj);
            list.Add(@"ParisSerializer.ListLevelInfoSerializer");
            list.Add(@"Paris\Game\System\Serializers\ListLevelInfoSerializer.cs");

            list.Add(@"Paris.Game.Data.DirectionFlags");
            list.Add(@"Paris.Engine.Scene.EnvironmentTypeFlags");
            list.Add(@"Paris.Engine.Scene.Scene2d+LevelType");
                        
            return list;
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new List<LevelInfo>();
            }

            // Decoded levels are appended after any entries the passed-in list already holds.
            List<LevelInfo> list = (List<LevelInfo>)obj;
            int count = reader.ReadInt32();
            for (int j = 0; j < count; ++j)
            {
                LevelInfo level = new LevelInfo();
                level.AvailableDirections = (DirectionFlags)reader.ReadByte();
                level.AvailableEnvironments = (EnvironmentTypeFlags)reader.ReadInt16();                                
                level.LevelType = (LevelType)reader.ReadInt16();
                level.Path = reader.ReadString();
                list.Add(level);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            
            base.Write(writer, obj);
            List<LevelInfo> list = (List<LevelInfo>)obj;
            writer.Write(list.Count);
            foreach (LevelInfo level in list)
            {
                // The flags are narrowed: directions to one byte and environments to 16 bits. Any
                // flag bit above those widths is dropped on write and absent when read back.
                writer.Write((byte)level.AvailableDirections);
                writer.Write((short)level.AvailableEnvironments);                
                writer.Write((short)level.LevelType);
                // The path is written last with a length prefix, so it may have any length without
                // shifting the fixed-size fields before it.
                writer.Write(level.Path);
            }
            
        }
    }

}
