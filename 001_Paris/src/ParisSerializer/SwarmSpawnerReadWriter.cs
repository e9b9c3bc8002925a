/*
 * Reads and writes SwarmSpawner settings after the Enemy base fields. Both layouts are identical,
 * so the SerializingInstances flag does not change the stream. Delays and rates are stored as
 * floats, spawn counts as 32-bit ints, and the two Vector2 values as X and Y floats. Read rebuilds
 * each vector from two consecutive floats, in the order Write emits them.
 */
namespace ParisSerializer
{
	using System.IO;
	using Paris;
	using Paris.Game;
	using Paris.Game.Actor;
	using Microsoft.Xna.Framework.Graphics;

	public class SwarmSpawnerReadWriter : EnemyReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.Actor.SwarmSpawner";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Paris.Game.Actor.SwarmSpawner();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.Actor.SwarmSpawner)obj;

			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// There are eleven 4-byte values in all, 44 bytes after the base fields. Nine are
				// floats; the two ints are SwarmSpawnAmount and SwarmSpawnMaxAlive.
				senum.AttackDelay = reader.ReadSingle();
				senum.InitialDelay = reader.ReadSingle();
				senum.SwarmSpawnAmount = reader.ReadInt32();
				senum.SwarmSpawnAnimationPause = reader.ReadSingle();
				// X is read before Y. Write stores X then Y, so a base of (4, -2) goes out as 4
				// then -2 and comes back unchanged.
				var temp_0 = reader.ReadSingle();
				var temp_1 = reader.ReadSingle();
				senum.SwarmSpawnBarfBase = new Microsoft.Xna.Framework.Vector2(temp_0, temp_1);
				var temp_2 = reader.ReadSingle();
				var temp_3 = reader.ReadSingle();
				senum.SwarmSpawnBarfSpread = new Microsoft.Xna.Framework.Vector2(temp_2, temp_3);
				// SwarmSpawnMaxAlive is written as an int32 and must be read with ReadInt32.
				// ReadSingle would reinterpret the same four bytes as a float.
				senum.SwarmSpawnMaxAlive = reader.ReadInt32();
				senum.SwarmSpawnRate = reader.ReadSingle();
				senum.TurnDelay = reader.ReadSingle();
			}
			else
			{
				// This uses the same order as the instance branch, so either flag setting reads
				// the same data.
				senum.AttackDelay = reader.ReadSingle();
				senum.InitialDelay = reader.ReadSingle();
				senum.SwarmSpawnAmount = reader.ReadInt32();
				senum.SwarmSpawnAnimationPause = reader.ReadSingle();
				var temp_0 = reader.ReadSingle();
				var temp_1 = reader.ReadSingle();
				senum.SwarmSpawnBarfBase = new Microsoft.Xna.Framework.Vector2(temp_0, temp_1);
				var temp_2 = reader.ReadSingle();
				var temp_3 = reader.ReadSingle();
				senum.SwarmSpawnBarfSpread = new Microsoft.Xna.Framework.Vector2(temp_2, temp_3);
				senum.SwarmSpawnMaxAlive = reader.ReadInt32();
				senum.SwarmSpawnRate = reader.ReadSingle();
				senum.TurnDelay = reader.ReadSingle();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.Actor.SwarmSpawner)obj;
			
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				writer.Write(senum.AttackDelay);
				writer.Write(senum.InitialDelay);
				writer.Write(senum.SwarmSpawnAmount);
				writer.Write(senum.SwarmSpawnAnimationPause);
				// The vectors are written one component at a time because BinaryWriter has no
				// overload for Vector2.
				writer.Write(senum.SwarmSpawnBarfBase.X);
				writer.Write(senum.SwarmSpawnBarfBase.Y);
				writer.Write(senum.SwarmSpawnBarfSpread.X);
				writer.Write(senum.SwarmSpawnBarfSpread.Y);
				writer.Write(senum.SwarmSpawnMaxAlive);
				writer.Write(senum.SwarmSpawnRate);
				writer.Write(senum.TurnDelay);
			}
			else
			{
				writer.Write(senum.AttackDelay);
				writer.Write(senum.InitialDelay);
				writer.Write(senum.SwarmSpawnAmount);
				writer.Write(senum.SwarmSpawnAnimationPause);
				writer.Write(senum.SwarmSpawnBarfBase.X);
				writer.Write(senum.SwarmSpawnBarfBase.Y);
				writer.Write(senum.SwarmSpawnBarfSpread.X);
				writer.Write(senum.SwarmSpawnBarfSpread.Y);
				writer.Write(senum.SwarmSpawnMaxAlive);
				writer.Write(senum.SwarmSpawnRate);
				writer.Write(senum.TurnDelay);
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{ 
			var senum = (Paris.Game.Actor.SwarmSpawner)obj;
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.SwarmSpawnerReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\SwarmSpawnerSerializer.cs");
			return result;
		}
		
	}
}
