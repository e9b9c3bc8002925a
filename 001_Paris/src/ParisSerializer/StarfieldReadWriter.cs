/*
 * Handles stream conversion for Starfield through GameObject2dReadWriter alone. The flag-guarded
 * blocks add no bytes, and GetDendencies appends only this reader's name and its serializer source
 * path.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Paris;
using Paris.Engine;
using Paris.Game.Effects;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
	public class StarfieldReadWriter : GameObject2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Effects.Starfield";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new Starfield();
			base.Read(reader, ref obj);
			Starfield obj_casted = (Starfield)obj;

			#region new code
			// This block reads nothing, so the record ends where base.Read stops. Any field added
			// here must be written at the same point in Write.
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			Starfield obj_casted = (Starfield)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override List<System.String> GetDendencies(object obj)
		{
			Starfield obj_casted = (Starfield)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.StarfieldReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Effects\\StarfieldSerializer.cs");
			return deps;
		}
	}
}
