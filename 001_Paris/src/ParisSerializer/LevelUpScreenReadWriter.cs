/*
 * Handles stream conversion for LevelUpScreen entirely through ParisObjectReadWriter. The empty
 * flag-guarded blocks contribute no bytes, and GetDendencies adds only this reader's name and
 * serializer source path to the base list.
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
	public class LevelUpScreenReadWriter : ParisObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.HUD.LevelUpScreen";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new LevelUpScreen();
			base.Read(reader, ref obj);
			LevelUpScreen obj_casted = (LevelUpScreen)obj;

			#region new code
			// This block reads nothing, so the stream for this class ends where base.Read stops.
			// Any new field needs the same position in both Read and Write.
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			LevelUpScreen obj_casted = (LevelUpScreen)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override List<System.String> GetDendencies(object obj)
		{
			LevelUpScreen obj_casted = (LevelUpScreen)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.LevelUpScreenReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\HUD\\LevelUpScreenSerializer.cs");
			return deps;
		}
	}
}
