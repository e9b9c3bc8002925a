/*
 * Handles stream conversion for ButtonMashMinigame by passing everything to ParisObjectReadWriter.
 * The flag-guarded blocks read and write nothing, so the stream holds only the base fields.
 * GetDendencies adds just this reader's name and its serializer source path.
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
	public class ButtonMashMinigameReadWriter : ParisObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.HUD.ButtonMashMinigame";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new ButtonMashMinigame();
			base.Read(reader, ref obj);
			ButtonMashMinigame obj_casted = (ButtonMashMinigame)obj;

			#region new code
			// The stream holds nothing for this class under either flag value, so adding a field
			// later means adding it here and in Write in the same order.
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			ButtonMashMinigame obj_casted = (ButtonMashMinigame)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override List<System.String> GetDendencies(object obj)
		{
			ButtonMashMinigame obj_casted = (ButtonMashMinigame)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.ButtonMashMinigameReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\HUD\\ButtonMashMinigameSerializer.cs");
			return deps;
		}
	}
}
