/*
 * Handles stream conversion for MenuPickupFX through ParticleFXReadWriter. The base therefore
 * supplies the ParticleFX fields, which it reads whether or not the flag is set. This class's own
 * flag-guarded blocks add nothing.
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
	public class MenuPickupFXReadWriter : ParticleFXReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Effects.MenuPickupFX";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new MenuPickupFX();
			base.Read(reader, ref obj);
			MenuPickupFX obj_casted = (MenuPickupFX)obj;

			#region new code
			// Nothing is read here, so the record ends with ParticleFX's 62-byte block. Any field
			// added here must be written at the same point in Write.
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			MenuPickupFX obj_casted = (MenuPickupFX)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
			}
			#endregion
		}

		public override List<System.String> GetDendencies(object obj)
		{
			MenuPickupFX obj_casted = (MenuPickupFX)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.MenuPickupFXReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Effects\\MenuPickupFXSerializer.cs");
			return deps;
		}
	}
}
