/*
 * Converts a list of item records, which may hold null slots, to and from a binary stream. Every
 * slot starts with a presence flag, so nulls keep their index when read back. A present item
 * carries fixed fields, then optional stats behind a flag, then an optional behaviour stored as a
 * type name followed by its own data. It ends with a counted list of drop entries whose bytes
 * EntryDropInfo defines. Read must consume exactly what Write produced, in the same order, or
 * every later item is misread.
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
    public class ListItemInfoSerializer : BinaryReadWriter
    {
        public override string LinkedClass()
        {
            return "System.Collections.Generic.List`1[[Paris.Game.Data.ItemInfo]]";
        }

        public override List<string> GetDendencies(object obj)
        {
            List<string> list = base.GetDendencies(obj);
            list.Add(@"ParisSerializer.ListItemInfoSerializer");
            list.Add(@"Paris\Game\System\Serializers\ListItemInfoSerializer.cs");

            list.Add(@"Paris.Game.Data.LocID");
            list.Add(@"Paris.Game.Data.EffectSlot");
            list.Add(@"Paris.Game.Data.ItemSoundCategoryType");
            list.Add(@"Paris.AnimationData.PickupsAnimList");
            list.Add(@"Paris.Game.Data.ItemContainerType");
            list.Add(@"Paris.Game.Data.EffectUnlockCategory");
            list.Add(@"Paris\Game\Data\DropTableInfo.cs");
            list.Add(@"Paris.Game.Data.DropTableType");
            list.Add(@"Paris.Game.Data.DropRarity");
                        
            return list;
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new List<ItemInfo>();
            }

            List<ItemInfo> list = (List<ItemInfo>)obj;
            int count = reader.ReadInt32();
            for (int j = 0; j < count; ++j)
            {
                // A false flag stands for a null slot and carries no further bytes. For example,
                // [a, null, b] is written as count 3, then true plus a's fields, false, true plus
                // b's fields, and it reads back with null still at index 1.
                bool valid = reader.ReadBoolean();
                if (!valid)
                {
                    list.Add(null);
                }
                else
                {
                    ItemInfo item = new ItemInfo();
                    item.EnumName = reader.ReadString();
                    item.Name = (LocID)reader.ReadInt32();
                    item.CreditPrice = reader.ReadInt32();
                    item.AutoCollect = reader.ReadBoolean();
                    item.QuickCollect = reader.ReadBoolean();
                    item.Slot = (EffectSlot)reader.ReadByte();

                    // When the flag is false, no stats bytes follow in the stream and the reader
                    // moves straight on to the sound byte.
                    bool addStats = reader.ReadBoolean();
                    if (addStats)
                    {
                        item.Stats.Read(reader);
                    }

                    item.Sound = (ItemSoundCategoryType)reader.ReadByte();
                    item.Anim = (PickupsAnimList)reader.ReadInt32();
                    item.Container = (ItemContainerType)reader.ReadByte();
                    item.DisappearAfterTime = reader.ReadBoolean();

                    // An empty string means the item has no behaviour. Otherwise the string is the
                    // full type name Write stored, and the behaviour then reads its own data from
                    // the same stream, so its Read and Write must stay in step.
                    string behaviourType = reader.ReadString();
                    if (behaviourType.Length > 0)
                    {
                        Type bt = Type.GetType(behaviourType);
                        item.ItemBehaviour = (IItemBehaviour)Activator.CreateInstance(bt);
                        item.ItemBehaviour.Read(reader);
                    }

                    item.DropRequirement = (EffectUnlockCategory)reader.ReadByte();
                    // The drop count prefixes the entries. Each EntryDropInfo consumes its own
                    // bytes, so the count alone does not tell how far the stream advances.
                    int drops = reader.ReadInt32();
                    for (int i = 0; i < drops; ++i)
                    {
                        EntryDropInfo drop = new EntryDropInfo();
                        drop.Read(reader);
                        item.Drops.Add(drop);
                    }

                    list.Add(item);
                }
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            
            base.Write(writer, obj);
            List<ItemInfo> list = (List<ItemInfo>)obj;
           
            writer.Write(list.Count);
            foreach (ItemInfo item in list)
            {
                // A null item is written as a single false byte and nothing else, which Read turns
                // back into a null entry.
                if (item == null)
                {
                    writer.Write(false);
                    continue;
                }

                writer.Write(true);
                writer.Write(item.EnumName);
                writer.Write((int)item.Name);
                writer.Write(item.CreditPrice);
                writer.Write(item.AutoCollect);
                writer.Write(item.QuickCollect);
                writer.Write((byte)item.Slot);

                // The flag goes out before the stats so Read knows whether a stats block follows.
                writer.Write(item.Stats != null);
                if (item.Stats != null)
                {
                    item.Stats.Write(writer);
                }

                writer.Write((byte)item.Sound);
                writer.Write((int)item.Anim);
                writer.Write((byte)item.Container);
                writer.Write(item.DisappearAfterTime);

                // An empty string marks the absence of a behaviour, which is why Read tests the
                // string length instead of reading a separate flag.
                if (item.ItemBehaviour == null)
                {   
                    writer.Write("");
                }
                else
                {
                    Type t = item.ItemBehaviour.GetType();
                    // The full type name precedes the behaviour's own data so Read can create an
                    // instance of the same type before reading that data.
                    writer.Write((string)t.FullName);
                    item.ItemBehaviour.Write(writer);
                }
                writer.Write((byte)item.DropRequirement);
                writer.Write(item.Drops.Count);
                foreach (EntryDropInfo drop in item.Drops)
                {
                    drop.Write(writer);
                }
                
            }
        }
    }

}
