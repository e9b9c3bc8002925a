/*
 * Serializes a MenuParticleSystem's ReservedPatterns list by count only. In instance mode Write
 * stores the number of entries after the base fields. Read then appends that many new default
 * PatternAllocationHint objects, so none of the hints' own contents survive.
 */
namespace ParisSerializer
{
	using System;
	using System.IO;
	using Paris;
	using Paris.Game;
	using Paris.Game.Effects;
	using Microsoft.Xna.Framework.Graphics;

	public class MenuParticleSystemReadWriter : GameObject2dReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.Effects.MenuParticleSystem";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Paris.Game.Effects.MenuParticleSystem();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.Effects.MenuParticleSystem)obj;

			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// Entries are appended without clearing the list, so a count of 3 read into an
				// object already holding 2 hints leaves 5. A zero or negative count adds nothing.
				var reservedpatterncount = reader.ReadInt32();
				for (int i = 0; i < reservedpatterncount; i++)
				{
					Paris.Game.Effects.MenuParticleSystem.PatternAllocationHint tempreservedpattern = new Paris.Game.Effects.MenuParticleSystem.PatternAllocationHint();
					senum.ReservedPatterns.Add(tempreservedpattern);
				}
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.Effects.MenuParticleSystem)obj;
			
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				writer.Write(senum.ReservedPatterns.Count);
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{ 
			var senum = (Paris.Game.Effects.MenuParticleSystem)obj;
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.MenuParticleSystemReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Effects\\MenuParticleSystemSerializer.cs");
			return result;
		}
		
	}
}
