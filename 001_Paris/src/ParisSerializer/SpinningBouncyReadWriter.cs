/*
 * Reads and writes SpinningBouncy enemy settings after the Enemy base fields. Both layouts store
 * the same float and bool values in the same order, except that instance mode adds FaceDownOnStart
 * right after Acceleration. Read and Write mirror each other per branch, so the
 * SerializingInstances flag must match between writing and reading.
 */
namespace ParisSerializer
{
	using System.IO;
	using Paris;
	using Paris.Game;
	using Paris.Game.Actor;
	using Microsoft.Xna.Framework.Graphics;

	public class SpinningBouncyReadWriter : EnemyReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.Actor.SpinningBouncy";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Paris.Game.Actor.SpinningBouncy();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.Actor.SpinningBouncy)obj;

			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// The instance layout is seven floats and two one-byte booleans, 30 bytes after
				// the base fields, read in the order Write emits them.
				senum.Acceleration = reader.ReadSingle();
				senum.FaceDownOnStart = reader.ReadBoolean();
				senum.IdleDuration = reader.ReadSingle();
				senum.InitialDelay = reader.ReadSingle();
				senum.IsGhost = reader.ReadBoolean();
				senum.PostSpinDeceleration = reader.ReadSingle();
				senum.Speed = reader.ReadSingle();
				senum.SpinDuration = reader.ReadSingle();
				senum.StunStartSpeedThreshold = reader.ReadSingle();
			}
			else
			{
				// Without instance mode FaceDownOnStart is neither read nor written. The layout
				// shrinks to 29 bytes, and the object keeps its current FaceDownOnStart value.
				senum.Acceleration = reader.ReadSingle();
				senum.IdleDuration = reader.ReadSingle();
				senum.InitialDelay = reader.ReadSingle();
				senum.IsGhost = reader.ReadBoolean();
				senum.PostSpinDeceleration = reader.ReadSingle();
				senum.Speed = reader.ReadSingle();
				senum.SpinDuration = reader.ReadSingle();
				senum.StunStartSpeedThreshold = reader.ReadSingle();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.Actor.SpinningBouncy)obj;
			
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				writer.Write(senum.Acceleration);
				// Writing FaceDownOnStart here, in second place, is what keeps every later value
				// lined up with the instance branch of Read.
				writer.Write(senum.FaceDownOnStart);
				writer.Write(senum.IdleDuration);
				writer.Write(senum.InitialDelay);
				writer.Write(senum.IsGhost);
				writer.Write(senum.PostSpinDeceleration);
				writer.Write(senum.Speed);
				writer.Write(senum.SpinDuration);
				writer.Write(senum.StunStartSpeedThreshold);
			}
			else
			{
				writer.Write(senum.Acceleration);
				writer.Write(senum.IdleDuration);
				writer.Write(senum.InitialDelay);
				writer.Write(senum.IsGhost);
				writer.Write(senum.PostSpinDeceleration);
				writer.Write(senum.Speed);
				writer.Write(senum.SpinDuration);
				writer.Write(senum.StunStartSpeedThreshold);
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{ 
			var senum = (Paris.Game.Actor.SpinningBouncy)obj;
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.SpinningBouncyReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\SpinningBouncySerializer.cs");
			return result;
		}
		
	}
}
