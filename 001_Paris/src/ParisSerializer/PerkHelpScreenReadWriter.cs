/*
 * Handles stream conversion for PerkHelpScreen entirely through ParisObjectReadWriter. The empty
 * flag-guarded blocks add no bytes, and GetDendencies only appends this reader's name and
 * serializer source path.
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
	public class PerkHelpScreenReadWriter : ParisObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.HUD.PerkHelpScreen";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new PerkHelpScreen();
			base.Read(reader, ref obj);
			PerkHelpScreen obj_casted = (PerkHelpScreen)obj;

			#region new code
			// This block reads nothing, so the record ends where base.Read stops. Any new field
			// needs a matching write at the same point in Write.
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			PerkHelpScreen obj_casted = (PerkHelpScreen)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override List<System.String> GetDendencies(object obj)
		{
			PerkHelpScreen obj_casted = (PerkHelpScreen)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.PerkHelpScreenReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\HUD\\PerkHelpScreenSerializer.cs");
			return deps;
		}
	}
}
