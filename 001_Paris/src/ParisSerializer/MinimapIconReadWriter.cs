/*
 * Converts a MinimapIcon to and from a binary stream after GameObject2dReadWriter has handled the
 * inherited fields. When ParisObject.SerializingInstances is set, it adds an Int32 animation id
 * followed by the animation set path. GetDendencies lists that path under "Data\\" when it is not
 * empty.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Paris;
using Paris.Engine;
using Paris.Game.HUD;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
	public class MinimapIconReadWriter : GameObject2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.HUD.MinimapIcon";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new MinimapIcon();
			base.Read(reader, ref obj);
			MinimapIcon obj_casted = (MinimapIcon)obj;

			#region new code
			if (ParisObject.SerializingInstances)
			{
				// The Int32 comes before the length-prefixed string, the same order Write uses.
				obj_casted.AnimationID = reader.ReadInt32();
				obj_casted.AnimationSet = reader.ReadString();
			}
			#endregion
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			MinimapIcon obj_casted = (MinimapIcon)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
				writer.Write(obj_casted.AnimationID);
				// A null AnimationSet is written as "", so it reads back as an empty string and
				// not null.
				writer.Write(obj_casted.AnimationSet == null ? "" : obj_casted.AnimationSet);
			}
			#endregion
		}

		public override List<System.String> GetDendencies(object obj)
		{
			MinimapIcon obj_casted = (MinimapIcon)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.MinimapIconReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\HUD\\MinimapIconSerializer.cs");
			// A null or empty set adds no dependency entry.
			if (obj_casted.AnimationSet != null && obj_casted.AnimationSet.Length > 0)
			deps.Add("Data\\" + obj_casted.AnimationSet);
			return deps;
		}
	}
}
