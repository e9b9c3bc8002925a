/*
 * Converts an AnimatedIconMeterControl to and from a binary stream and lists what it depends on.
 * Read and Write each let the MenuObjectReadWriter base handle the inherited fields first. Then,
 * only when ParisObject.SerializingInstances is set, they handle this control's own fields in one
 * fixed order. Nothing in the stream names a field, so the two sequences must stay identical.
 * GetDendencies extends the base list with this reader's name, its serializer source path and the
 * control's animation file.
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
	public class AnimatedIconMeterControlReadWriter : MenuObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Menu.Control.AnimatedIconMeterControl";
		}

		/// <summary>
		/// A passed-in object is reused, so a subclass reader can hand over its own instance. A
		/// plain control is created only when obj is null, and the ref parameter returns that new
		/// instance to the caller.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new AnimatedIconMeterControl();
			// Base fields come first in the stream, so this call must run before any field below
			// is read.
			base.Read(reader, ref obj);
			AnimatedIconMeterControl obj_casted = (AnimatedIconMeterControl)obj;

			System.Single temp_float_read1 = 0f;
			System.Single temp_float_read2 = 0f;

			#region new code
			// With the flag clear nothing more is read, so the stream must have been written with
			// the same flag value or the following read starts at the wrong byte.
			if (ParisObject.SerializingInstances)
			{
				// After this length-prefixed string come 60 bytes: five Int32 (20), a Vector2 as
				// two Singles (8), three Int32 (12), another Vector2 (8) and three Int32 (12).
				obj_casted.AnimationPath = reader.ReadString();
				obj_casted.EmptyIconAnim = reader.ReadInt32();
				obj_casted.EmptyIconWidth = reader.ReadInt32();
				obj_casted.FullIconAnim = reader.ReadInt32();
				obj_casted.FullIconWidth = reader.ReadInt32();
				obj_casted.LeftEdgeAnim = reader.ReadInt32();
				temp_float_read1 = reader.ReadSingle();
				temp_float_read2 = reader.ReadSingle();
				obj_casted.LeftEdgeOffset = new Microsoft.Xna.Framework.Vector2(temp_float_read1, temp_float_read2);
				obj_casted.LeftEdgeWidth = reader.ReadInt32();
				obj_casted.MaxValue = reader.ReadInt32();
				obj_casted.RightEdgeAnim = reader.ReadInt32();
				temp_float_read1 = reader.ReadSingle();
				temp_float_read2 = reader.ReadSingle();
				obj_casted.RightEdgeOffset = new Microsoft.Xna.Framework.Vector2(temp_float_read1, temp_float_read2);
				obj_casted.RightEdgeWidth = reader.ReadInt32();
				obj_casted.Spacing = reader.ReadInt32();
				obj_casted.Value = reader.ReadInt32();
			}
			#endregion
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			AnimatedIconMeterControl obj_casted = (AnimatedIconMeterControl)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
				// A null path is written as an empty string, so it reads back as "" and not as
				// null.
				writer.Write(obj_casted.AnimationPath == null ? "" : obj_casted.AnimationPath);
				writer.Write(obj_casted.EmptyIconAnim);
				writer.Write(obj_casted.EmptyIconWidth);
				writer.Write(obj_casted.FullIconAnim);
				writer.Write(obj_casted.FullIconWidth);
				writer.Write(obj_casted.LeftEdgeAnim);
				writer.Write(obj_casted.LeftEdgeOffset.X);
				writer.Write(obj_casted.LeftEdgeOffset.Y);
				writer.Write(obj_casted.LeftEdgeWidth);
				writer.Write(obj_casted.MaxValue);
				writer.Write(obj_casted.RightEdgeAnim);
				writer.Write(obj_casted.RightEdgeOffset.X);
				writer.Write(obj_casted.RightEdgeOffset.Y);
				writer.Write(obj_casted.RightEdgeWidth);
				writer.Write(obj_casted.Spacing);
				writer.Write(obj_casted.Value);
			}
			#endregion
		}

		public override List<System.String> GetDendencies(object obj)
		{
			AnimatedIconMeterControl obj_casted = (AnimatedIconMeterControl)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.AnimatedIconMeterControlReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\AnimatedIconMeterControlSerializer.cs");
			// A null or empty path adds no entry, so a path that went from null to "" through a
			// round trip still yields the same list.
			if (obj_casted.AnimationPath != null && obj_casted.AnimationPath.Length > 0)
			deps.Add("Data\\" + obj_casted.AnimationPath);
			return deps;
		}
	}
}
