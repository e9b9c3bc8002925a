/*
 * Reads and writes a list of rune records as a binary stream: an int32 count, then each record's
 * fields in a fixed order and width. A bool flag says whether stats follow, and a type-name
 * string, empty for none, picks which behaviour object is created before that object reads its own
 * data. GetDendencies adds type names and source paths to the base list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Paris.AnimationData;
using Paris.Game.Data;

namespace ParisSerializer
{
	public class ListRuneInfoSerializer : Paris.Engine.BinaryReadWriter
	{
		public override string LinkedClass()
		{
			return "System.Collections.Generic.List`1[[Paris.Game.Data.RuneInfo]]";
		}

		public override List<string> GetDendencies(object obj)
		{
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.ListRuneInfoSerializer");
			deps.Add("Paris\\Game\\System\\Serializers\\ListRuneInfoSerializer.cs");
			deps.Add("Paris.Game.Data.LocID");
			deps.Add("Paris.AnimationData.ShrinegemsAnimList");
			deps.Add("Paris.Game.Data.EffectSlot");
			deps.Add("Paris.Game.Data.DropRarity");
			deps.Add("Paris\\Game\\Data\\EffectData.cs");
			deps.Add("Paris.Game.Data.EffectUnlockCategory");
			deps.Add("Paris.Game.Data.EffectMerge");

			return deps;
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			// A null obj gets a new list; otherwise the records are appended after any entries the
			// list already holds.
			if (obj == null)
			{
				obj = new List<RuneInfo>();
			}

			List<RuneInfo> running = (List<RuneInfo>)obj;

			int length = reader.ReadInt32();

			for (int i = 0; i < length; i++)
			{
				RuneInfo r = new RuneInfo();
				r.EnumName = reader.ReadString();
				r.Name = (LocID)reader.ReadInt32();
				r.Description = (LocID)reader.ReadInt32();
				r.AnimIdle = (ShrinegemsAnimList)reader.ReadInt16();
				r.AnimCollect = (ShrinegemsAnimList)reader.ReadInt16();
				r.Slot = (EffectSlot)reader.ReadByte();
				r.Rarity = (DropRarity)reader.ReadByte();
				r.Sound = (SndID)reader.ReadInt32();
				r.IsCursed = reader.ReadBoolean();
				// True means stats follow, matching Write's true for non-null Stats.
				bool isEffectStaNull = reader.ReadBoolean();
				if (isEffectStaNull)
				{
				    r.Stats = new EffectStats();
                    r.Stats.Read(reader);
				}
				else
				{
					r.Stats = null;
				}

				string effectType = reader.ReadString();
				if (effectType.Length > 0)
				{
					// The stored full type name is resolved here, and the type needs a
					// parameterless constructor for Activator.CreateInstance.
					Type pt = Type.GetType(effectType);
					r.ItemBehaviour = (IItemBehaviour)Activator.CreateInstance(pt);
					r.ItemBehaviour.Read(reader);
				}

				running.Add(r);
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			// The base class's output comes before the record count.
			base.Write(writer, obj);

			List<PropertyInfo> props = EffectStats.EffectProps;

			// create the code fragment for "case_"
			for (int i = 0; i < props.Count; i++)
			{
				Console.WriteLine(string.Format("case {0}:", i));
				Console.WriteLine(string.Format("    return {0};", props[i].Name));
			}

			List<RuneInfo> rr = (List<RuneInfo>)obj;
			// The field order and widths below must match Read exactly, or every later field is
			// read misaligned.
			writer.Write(rr.Count);
			foreach (RuneInfo r in rr)
			{
				writer.Write(r.EnumName);
				writer.Write((int)r.Name);
				writer.Write((int)r.Description);
				// The animation enums are narrowed to two bytes, and slot and rarity to one, to
				// match ReadInt16 and ReadByte.
				writer.Write((short)r.AnimIdle);
				writer.Write((short)r.AnimCollect);
				writer.Write((byte)r.Slot);
				writer.Write((byte)r.Rarity);
				writer.Write((int)r.Sound);
				writer.Write(r.IsCursed);
				if (r.Stats == null)
				{
					writer.Write(false);
				}
				else
				{
					writer.Write(true);
				    r.Stats.Write(writer);
				}

				if (r.ItemBehaviour == null)
				{
					// An empty name tells Read that no behaviour data follows.
					writer.Write("");
				}
				else
			    {
                    Type itemType = r.ItemBehaviour.GetType();
					writer.Write(itemType.FullName);
					r.ItemBehaviour.Write(writer);
				}
			}
		}
	}
}
