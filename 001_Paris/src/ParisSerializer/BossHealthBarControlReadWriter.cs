/*
 * Converts a BossHealthBarControl to and from a binary stream after the MenuObjectReadWriter base
 * has handled the inherited fields. When ParisObject.SerializingInstances is set, it stores six
 * colours, two offsets, eight image paths, several integers and a font enum. Read and Write must
 * list these fields in exactly the same order, because the stream carries no field names or
 * lengths beyond the strings' own prefixes. GetDendencies adds every non-empty image path under
 * "Data\\" and the font enum type to the base list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Paris;
using Paris.Engine;
using Paris.Game.Menu.Control;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
	public class BossHealthBarControlReadWriter : MenuObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Menu.Control.BossHealthBarControl";
		}

		/// <summary>
		/// Creates a new control only when obj is null, fills the inherited fields through
		/// base.Read, then reads this class's fields onto the same instance.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new BossHealthBarControl();
			base.Read(reader, ref obj);
			BossHealthBarControl obj_casted = (BossHealthBarControl)obj;

			// These temporaries are reused for every Vector2 and Color. Each value is built only
			// after all of its parts are read, so the parts must stay in the order they were
			// written.
			System.Single temp_float_read1 = 0f;
			System.Single temp_float_read2 = 0f;
			System.Byte temp_byte_read1 = 0;
			System.Byte temp_byte_read2 = 0;
			System.Byte temp_byte_read3 = 0;
			System.Byte temp_byte_read4 = 0;

			#region new code
			if (ParisObject.SerializingInstances)
			{
				// Each Color is four single bytes in R, G, B, A order, matching Write. For
				// example, the bytes FF 00 00 80 give a red colour with alpha 128.
				temp_byte_read1 = reader.ReadByte();
				temp_byte_read2 = reader.ReadByte();
				temp_byte_read3 = reader.ReadByte();
				temp_byte_read4 = reader.ReadByte();
				obj_casted.BackgroundColor = new Microsoft.Xna.Framework.Color(temp_byte_read1, temp_byte_read2, temp_byte_read3, temp_byte_read4);
				temp_byte_read1 = reader.ReadByte();
				temp_byte_read2 = reader.ReadByte();
				temp_byte_read3 = reader.ReadByte();
				temp_byte_read4 = reader.ReadByte();
				obj_casted.DropShadowColor = new Microsoft.Xna.Framework.Color(temp_byte_read1, temp_byte_read2, temp_byte_read3, temp_byte_read4);
				// Each offset is two Singles, X then Y, which makes 8 bytes per Vector2.
				temp_float_read1 = reader.ReadSingle();
				temp_float_read2 = reader.ReadSingle();
				obj_casted.DropShadowOffset = new Microsoft.Xna.Framework.Vector2(temp_float_read1, temp_float_read2);
				temp_float_read1 = reader.ReadSingle();
				temp_float_read2 = reader.ReadSingle();
				obj_casted.EmptyBarOffset = new Microsoft.Xna.Framework.Vector2(temp_float_read1, temp_float_read2);
				// These are eight length-prefixed strings in a fixed order: EmptyHLine, EmptyLine,
				// EmptyTriangleLeft, EmptyTriangleRight, then the same four for Fill. Swapping any
				// two here or in Write would silently exchange their values.
				obj_casted.EmptyHLinePath = reader.ReadString();
				obj_casted.EmptyLinePath = reader.ReadString();
				obj_casted.EmptyTriangleLeftPath = reader.ReadString();
				obj_casted.EmptyTriangleRightPath = reader.ReadString();
				obj_casted.FillHLinePath = reader.ReadString();
				obj_casted.FillLinePath = reader.ReadString();
				obj_casted.FillTriangleLeftPath = reader.ReadString();
				obj_casted.FillTriangleRightPath = reader.ReadString();
				// The fixed-size part of this block is 64 bytes: two colours and two Vector2 (24)
				// before the strings, then ten 4-byte values after them (MaxValue, OldValue,
				// OldValueColor, Sections, TextColor, TextFont, Tint, Value, ValueColor, Width).
				obj_casted.MaxValue = reader.ReadInt32();
				obj_casted.OldValue = reader.ReadInt32();
				temp_byte_read1 = reader.ReadByte();
				temp_byte_read2 = reader.ReadByte();
				temp_byte_read3 = reader.ReadByte();
				temp_byte_read4 = reader.ReadByte();
				obj_casted.OldValueColor = new Microsoft.Xna.Framework.Color(temp_byte_read1, temp_byte_read2, temp_byte_read3, temp_byte_read4);
				obj_casted.Sections = reader.ReadInt32();
				temp_byte_read1 = reader.ReadByte();
				temp_byte_read2 = reader.ReadByte();
				temp_byte_read3 = reader.ReadByte();
				temp_byte_read4 = reader.ReadByte();
				obj_casted.TextColor = new Microsoft.Xna.Framework.Color(temp_byte_read1, temp_byte_read2, temp_byte_read3, temp_byte_read4);
				// The font is stored as its Int32 value and cast back here. The cast does not
				// check whether the number is a defined member of FontType.
				obj_casted.TextFont = (Paris.FontData.FontType)reader.ReadInt32();
				temp_byte_read1 = reader.ReadByte();
				temp_byte_read2 = reader.ReadByte();
				temp_byte_read3 = reader.ReadByte();
				temp_byte_read4 = reader.ReadByte();
				obj_casted.Tint = new Microsoft.Xna.Framework.Color(temp_byte_read1, temp_byte_read2, temp_byte_read3, temp_byte_read4);
				obj_casted.Value = reader.ReadInt32();
				temp_byte_read1 = reader.ReadByte();
				temp_byte_read2 = reader.ReadByte();
				temp_byte_read3 = reader.ReadByte();
				temp_byte_read4 = reader.ReadByte();
				obj_casted.ValueColor = new Microsoft.Xna.Framework.Color(temp_byte_read1, temp_byte_read2, temp_byte_read3, temp_byte_read4);
				obj_casted.Width = reader.ReadInt32();
			}
			#endregion
		}

		/// <summary>
		/// Mirrors Read step for step: the base fields first, then this control's fields under the
		/// same flag and in the same order.
		/// </summary>
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			BossHealthBarControl obj_casted = (BossHealthBarControl)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
				// Writing each colour channel as a byte keeps every Color at 4 bytes and in the R,
				// G, B, A order that Read expects.
				writer.Write(obj_casted.BackgroundColor.R);
				writer.Write(obj_casted.BackgroundColor.G);
				writer.Write(obj_casted.BackgroundColor.B);
				writer.Write(obj_casted.BackgroundColor.A);
				writer.Write(obj_casted.DropShadowColor.R);
				writer.Write(obj_casted.DropShadowColor.G);
				writer.Write(obj_casted.DropShadowColor.B);
				writer.Write(obj_casted.DropShadowColor.A);
				writer.Write(obj_casted.DropShadowOffset.X);
				writer.Write(obj_casted.DropShadowOffset.Y);
				writer.Write(obj_casted.EmptyBarOffset.X);
				writer.Write(obj_casted.EmptyBarOffset.Y);
				// A null path is written as "", so after a round trip it comes back as an empty
				// string and not null.
				writer.Write(obj_casted.EmptyHLinePath == null ? "" : obj_casted.EmptyHLinePath);
				writer.Write(obj_casted.EmptyLinePath == null ? "" : obj_casted.EmptyLinePath);
				writer.Write(obj_casted.EmptyTriangleLeftPath == null ? "" : obj_casted.EmptyTriangleLeftPath);
				writer.Write(obj_casted.EmptyTriangleRightPath == null ? "" : obj_casted.EmptyTriangleRightPath);
				writer.Write(obj_casted.FillHLinePath == null ? "" : obj_casted.FillHLinePath);
				writer.Write(obj_casted.FillLinePath == null ? "" : obj_casted.FillLinePath);
				writer.Write(obj_casted.FillTriangleLeftPath == null ? "" : obj_casted.FillTriangleLeftPath);
				writer.Write(obj_casted.FillTriangleRightPath == null ? "" : obj_casted.FillTriangleRightPath);
				writer.Write(obj_casted.MaxValue);
				writer.Write(obj_casted.OldValue);
				writer.Write(obj_casted.OldValueColor.R);
				writer.Write(obj_casted.OldValueColor.G);
				writer.Write(obj_casted.OldValueColor.B);
				writer.Write(obj_casted.OldValueColor.A);
				writer.Write(obj_casted.Sections);
				writer.Write(obj_casted.TextColor.R);
				writer.Write(obj_casted.TextColor.G);
				writer.Write(obj_casted.TextColor.B);
				writer.Write(obj_casted.TextColor.A);
				// The explicit Int32 cast fixes the enum at 4 bytes, matching the ReadInt32 in
				// Read.
				writer.Write((Int32)obj_casted.TextFont);
				writer.Write(obj_casted.Tint.R);
				writer.Write(obj_casted.Tint.G);
				writer.Write(obj_casted.Tint.B);
				writer.Write(obj_casted.Tint.A);
				writer.Write(obj_casted.Value);
				writer.Write(obj_casted.ValueColor.R);
				writer.Write(obj_casted.ValueColor.G);
				writer.Write(obj_casted.ValueColor.B);
				writer.Write(obj_casted.ValueColor.A);
				writer.Write(obj_casted.Width);
			}
			#endregion
		}

		/// <summary>
		/// Starts from the base list and then adds this reader's type name and its serializer
		/// source path.
		/// </summary>
		public override List<System.String> GetDendencies(object obj)
		{
			BossHealthBarControl obj_casted = (BossHealthBarControl)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.BossHealthBarControlReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\BossHealthBarControlSerializer.cs");
			// The entries here follow a different order from the stream. Only the data layout in
			// Read and Write depends on order, so this list does not. Null or empty paths are
			// skipped.
			if (obj_casted.EmptyLinePath != null && obj_casted.EmptyLinePath.Length > 0)
			deps.Add("Data\\" + obj_casted.EmptyLinePath);
			if (obj_casted.EmptyHLinePath != null && obj_casted.EmptyHLinePath.Length > 0)
			deps.Add("Data\\" + obj_casted.EmptyHLinePath);
			if (obj_casted.EmptyTriangleLeftPath != null && obj_casted.EmptyTriangleLeftPath.Length > 0)
			deps.Add("Data\\" + obj_casted.EmptyTriangleLeftPath);
			if (obj_casted.EmptyTriangleRightPath != null && obj_casted.EmptyTriangleRightPath.Length > 0)
			deps.Add("Data\\" + obj_casted.EmptyTriangleRightPath);
			if (obj_casted.FillLinePath != null && obj_casted.FillLinePath.Length > 0)
			deps.Add("Data\\" + obj_casted.FillLinePath);
			if (obj_casted.FillHLinePath != null && obj_casted.FillHLinePath.Length > 0)
			deps.Add("Data\\" + obj_casted.FillHLinePath);
			if (obj_casted.FillTriangleLeftPath != null && obj_casted.FillTriangleLeftPath.Length > 0)
			deps.Add("Data\\" + obj_casted.FillTriangleLeftPath);
			if (obj_casted.FillTriangleRightPath != null && obj_casted.FillTriangleRightPath.Length > 0)
			deps.Add("Data\\" + obj_casted.FillTriangleRightPath);
			// The '+' joins the enclosing and nested type names, the form .NET uses for nested
			// types, so the nested font enum is listed by its full name.
			deps.Add("Paris.FontData+FontType");
			return deps;
		}
	}
}
