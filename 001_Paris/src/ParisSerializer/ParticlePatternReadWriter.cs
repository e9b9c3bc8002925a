/*
 * Converts a ParticlePattern to and from a binary stream after GameObject2dReadWriter has handled
 * the inherited fields. The pattern type is stored as a 4-byte Int32 in both branches of the flag
 * test, so it is present whatever the flag's value. GetDendencies also lists the nested enum type.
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
	public class ParticlePatternReadWriter : GameObject2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Effects.ParticlePattern";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new ParticlePattern();
			base.Read(reader, ref obj);
			ParticlePattern obj_casted = (ParticlePattern)obj;

			#region new code
			if (ParisObject.SerializingInstances)
			{
				// The enum is cast back from its Int32 value without checking whether the value is
				// a defined ParticlePatternTypes member.
				obj_casted.PatternType = (Paris.Game.Effects.ParticlePattern.ParticlePatternTypes)reader.ReadInt32();
			}
			#endregion
			#region old code
			else
			{
				// This branch reads the same four bytes as the one above, so the flag does not
				// change this layout.
				obj_casted.PatternType = (Paris.Game.Effects.ParticlePattern.ParticlePatternTypes)reader.ReadInt32();
			}
			#endregion
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			ParticlePattern obj_casted = (ParticlePattern)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
				writer.Write((Int32)obj_casted.PatternType);
			}
			#endregion
			#region old code
			else
			{
				writer.Write((Int32)obj_casted.PatternType);
			}
			#endregion
		}

		public override List<System.String> GetDendencies(object obj)
		{
			ParticlePattern obj_casted = (ParticlePattern)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.ParticlePatternReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Effects\\ParticlePatternSerializer.cs");
			// The '+' separates the enclosing class from the nested enum, the form .NET uses for
			// nested type names.
			deps.Add("Paris.Game.Effects.ParticlePattern+ParticlePatternTypes");
			return deps;
		}
	}
}
