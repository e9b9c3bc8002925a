/*
 * Serializes Swarm enemy tuning values after the Enemy base fields. Both branches of Read and
 * Write hold the same eight floats in the same order, so the stream layout does not depend on
 * ParisObject.SerializingInstances.
 */
namespace ParisSerializer
{
	using System.IO;
	using Paris;
	using Paris.Game;
	using Paris.Game.Actor;
	using Microsoft.Xna.Framework.Graphics;

	public class SwarmReadWriter : EnemyReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Swarm";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Paris.Game.Actor.Swarm();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.Actor.Swarm)obj;

			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// Eight 4-byte floats make 32 bytes after the base fields. Each ReadSingle
				// consumes the value Write stored at the same position.
				senum.ChargeAccel = reader.ReadSingle();
				senum.ChargeDelay = reader.ReadSingle();
				senum.ChargeSpeed = reader.ReadSingle();
				// Max is read before Min. Values are stored as given, with no ordering enforced
				// between them.
				senum.DirectionChangeDelayMax = reader.ReadSingle();
				senum.DirectionChangeDelayMin = reader.ReadSingle();
				senum.DirectionRandomSpread = reader.ReadSingle();
				senum.MinimumLifeSpan = reader.ReadSingle();
				senum.SpawnDecel = reader.ReadSingle();
			}
			else
			{
				// This branch is kept identical to the instance branch, which is why a Swarm
				// stream reads the same with either flag setting. Changing one branch alone would
				// end that.
				senum.ChargeAccel = reader.ReadSingle();
				senum.ChargeDelay = reader.ReadSingle();
				senum.ChargeSpeed = reader.ReadSingle();
				senum.DirectionChangeDelayMax = reader.ReadSingle();
				senum.DirectionChangeDelayMin = reader.ReadSingle();
				senum.DirectionRandomSpread = reader.ReadSingle();
				senum.MinimumLifeSpan = reader.ReadSingle();
				senum.SpawnDecel = reader.ReadSingle();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.Actor.Swarm)obj;
			
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// This order sets the stream layout, with ChargeAccel first and SpawnDecel last.
				writer.Write(senum.ChargeAccel);
				writer.Write(senum.ChargeDelay);
				writer.Write(senum.ChargeSpeed);
				writer.Write(senum.DirectionChangeDelayMax);
				writer.Write(senum.DirectionChangeDelayMin);
				writer.Write(senum.DirectionRandomSpread);
				writer.Write(senum.MinimumLifeSpan);
				writer.Write(senum.SpawnDecel);
			}
			else
			{
				writer.Write(senum.ChargeAccel);
				writer.Write(senum.ChargeDelay);
				writer.Write(senum.ChargeSpeed);
				writer.Write(senum.DirectionChangeDelayMax);
				writer.Write(senum.DirectionChangeDelayMin);
				writer.Write(senum.DirectionRandomSpread);
				writer.Write(senum.MinimumLifeSpan);
				writer.Write(senum.SpawnDecel);
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{ 
			var senum = (Paris.Game.Actor.Swarm)obj;
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.SwarmReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\SwarmSerializer.cs");
			return result;
		}
		
	}
}
