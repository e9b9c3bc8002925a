/*
 * Handles stream conversion for SPHud by relying on GameHUDReadWriter for every field. The
 * flag-guarded blocks are empty, and GetDendencies adds only this reader's name and serializer
 * source path.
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
	public class SPHudReadWriter : GameHUDReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.HUD.SPHud";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new SPHud();
			base.Read(reader, ref obj);
			SPHud obj_casted = (SPHud)obj;

			#region new code
			// Nothing is read here, so GameHUDReadWriter's data is the whole record. A field added
			// here needs a matching write at the same point in Write.
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			SPHud obj_casted = (SPHud)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override List<System.String> GetDendencies(object obj)
		{
			SPHud obj_casted = (SPHud)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.SPHudReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\HUD\\SPHudSerializer.cs");
			return deps;
		}
	}
}
