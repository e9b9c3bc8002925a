/*
 * Handles stream conversion for HUDSubMenu by delegating fully to ParisObjectReadWriter. The empty
 * flag-guarded blocks add no bytes, and GetDendencies only appends this reader's name and
 * serializer source path to the base list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Paris;
using Paris.Engine;
using Paris.Game.HUD.SubMenu;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
	public class HUDSubMenuReadWriter : ParisObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.HUD.SubMenu.HUDSubMenu";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new HUDSubMenu();
			base.Read(reader, ref obj);
			HUDSubMenu obj_casted = (HUDSubMenu)obj;

			#region new code
			// This block reads nothing, so the stream for this class ends where base.Read stops.
			// Any field added here needs a matching write at the same position in Write.
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			HUDSubMenu obj_casted = (HUDSubMenu)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override List<System.String> GetDendencies(object obj)
		{
			HUDSubMenu obj_casted = (HUDSubMenu)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.HUDSubMenuReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\HUD\\SubMenu\\HUDSubMenuSerializer.cs");
			return deps;
		}
	}
}
