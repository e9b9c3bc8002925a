/*
 * Reads and writes the BossGhostCaptain-specific settings as a flat run of 32-bit values placed
 * after whatever the EnemyReadWriter base handles, and reports which names this serializer depends
 * on. Read and Write each hand off to the base first, then handle 21 fields in one fixed order, so
 * a stream made by Write is consumed field for field by Read. The static
 * ParisObject.SerializingInstances flag picks a branch in both methods. Here both branches hold
 * the same fields in the same order, so the layout is the same in either mode.
 */
using System.IO;
using Paris;
using System.Collections.Generic;
using Paris.Engine;
using Paris.Game.Actor;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
	public class BossGhostCaptainReadWriter : EnemyReadWriter
	{
		/// <summary>
		/// Returns the full type name of the class this read-writer handles, as a plain string, so
		/// renaming or moving BossGhostCaptain means changing it here too.
		/// </summary>
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.BossGhostCaptain";
		}

		/// <summary>
		/// When obj is null, a new BossGhostCaptain is created and handed back through ref. Callers
		/// can pass null to get a fresh instance, or pass an existing one to fill it in place. The
		/// base read must run first because the base fields come before these in the stream.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if(obj == null)
			{
				obj = new BossGhostCaptain();
			}
			base.Read(reader, ref obj);
			var realObj = (BossGhostCaptain)obj;

			if(ParisObject.SerializingInstances)
			{
				// The 21 values that follow are each 4 bytes (float or Int32), so this block
				// consumes 84 bytes. Reordering any line here without the matching change in Write
				// shifts every later value.
				realObj.DeathDuration = reader.ReadSingle();
				realObj.DeathFadeInDuration = reader.ReadSingle();
				// Vector3 fields are stored as three separate floats in X, Y, Z order and are
				// rebuilt into a vector once all three are read.
				var floaterSpawnOffsetX = reader.ReadSingle();
				var floaterSpawnOffsetY = reader.ReadSingle();
				var floaterSpawnOffsetZ = reader.ReadSingle();
				realObj.FloaterSpawnOffset = new Vector3(floaterSpawnOffsetX, floaterSpawnOffsetY, floaterSpawnOffsetZ);
				// FloaterToSpawn is the only integer in this block. Reading it with ReadSingle
				// would keep the byte count but misread its value.
				realObj.FloaterToSpawn = reader.ReadInt32();
				realObj.HorizontalSpeed = reader.ReadSingle();
				realObj.IntroFadedInDuration = reader.ReadSingle();
				realObj.IntroFadedOutDuration = reader.ReadSingle();
				realObj.IntroFadeInDuration = reader.ReadSingle();
				realObj.IntroFadeOutDuration = reader.ReadSingle();
				realObj.IntroWaitBeforeFadeOut = reader.ReadSingle();
				var maxShakeX = reader.ReadSingle();
				var maxShakeY = reader.ReadSingle();
				var maxShakeZ = reader.ReadSingle();
				realObj.MaxShake = new Vector3(maxShakeX, maxShakeY, maxShakeZ);
				var minShakeX = reader.ReadSingle();
				var minShakeY = reader.ReadSingle();
				var minShakeZ = reader.ReadSingle();
				realObj.MinShake = new Vector3(minShakeX, minShakeY, minShakeZ);
				realObj.TimeBetweenSpawn = reader.ReadSingle();
				realObj.VerticalSpeed = reader.ReadSingle();
				realObj.WaveAmplitude = reader.ReadSingle();
			}
			else
			{
				// Same order and types as the branch above, so the flag does not change this
				// class's layout.
				realObj.DeathDuration = reader.ReadSingle();
				realObj.DeathFadeInDuration = reader.ReadSingle();
				var floaterSpawnOffsetX = reader.ReadSingle();
				var floaterSpawnOffsetY = reader.ReadSingle();
				var floaterSpawnOffsetZ = reader.ReadSingle();
				realObj.FloaterSpawnOffset = new Vector3(floaterSpawnOffsetX, floaterSpawnOffsetY, floaterSpawnOffsetZ);
				realObj.FloaterToSpawn = reader.ReadInt32();
				realObj.HorizontalSpeed = reader.ReadSingle();
				realObj.IntroFadedInDuration = reader.ReadSingle();
				realObj.IntroFadedOutDuration = reader.ReadSingle();
				realObj.IntroFadeInDuration = reader.ReadSingle();
				realObj.IntroFadeOutDuration = reader.ReadSingle();
				realObj.IntroWaitBeforeFadeOut = reader.ReadSingle();
				var maxShakeX = reader.ReadSingle();
				var maxShakeY = reader.ReadSingle();
				var maxShakeZ = reader.ReadSingle();
				realObj.MaxShake = new Vector3(maxShakeX, maxShakeY, maxShakeZ);
				var minShakeX = reader.ReadSingle();
				var minShakeY = reader.ReadSingle();
				var minShakeZ = reader.ReadSingle();
				realObj.MinShake = new Vector3(minShakeX, minShakeY, minShakeZ);
				realObj.TimeBetweenSpawn = reader.ReadSingle();
				realObj.VerticalSpeed = reader.ReadSingle();
				realObj.WaveAmplitude = reader.ReadSingle();
			}
		}

		/// <summary>
		/// Writes in exactly the order Read reads: the base fields first, then the block below.
		/// </summary>
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var realObj = (BossGhostCaptain)obj;
			if(ParisObject.SerializingInstances)
			{
				writer.Write(realObj.DeathDuration);
				writer.Write(realObj.DeathFadeInDuration);
				// Vector components go out one by one as floats, matching the three ReadSingle
				// calls in Read.
				writer.Write(realObj.FloaterSpawnOffset.X);
				writer.Write(realObj.FloaterSpawnOffset.Y);
				writer.Write(realObj.FloaterSpawnOffset.Z);
				writer.Write(realObj.FloaterToSpawn);
				writer.Write(realObj.HorizontalSpeed);
				writer.Write(realObj.IntroFadedInDuration);
				writer.Write(realObj.IntroFadedOutDuration);
				writer.Write(realObj.IntroFadeInDuration);
				writer.Write(realObj.IntroFadeOutDuration);
				writer.Write(realObj.IntroWaitBeforeFadeOut);
				writer.Write(realObj.MaxShake.X);
				writer.Write(realObj.MaxShake.Y);
				writer.Write(realObj.MaxShake.Z);
				writer.Write(realObj.MinShake.X);
				writer.Write(realObj.MinShake.Y);
				writer.Write(realObj.MinShake.Z);
				writer.Write(realObj.TimeBetweenSpawn);
				writer.Write(realObj.VerticalSpeed);
				writer.Write(realObj.WaveAmplitude);
			}
			else
			{
				writer.Write(realObj.DeathDuration);
				writer.Write(realObj.DeathFadeInDuration);
				writer.Write(realObj.FloaterSpawnOffset.X);
				writer.Write(realObj.FloaterSpawnOffset.Y);
				writer.Write(realObj.FloaterSpawnOffset.Z);
				writer.Write(realObj.FloaterToSpawn);
				writer.Write(realObj.HorizontalSpeed);
				writer.Write(realObj.IntroFadedInDuration);
				writer.Write(realObj.IntroFadedOutDuration);
				writer.Write(realObj.IntroFadeInDuration);
				writer.Write(realObj.IntroFadeOutDuration);
				writer.Write(realObj.IntroWaitBeforeFadeOut);
				writer.Write(realObj.MaxShake.X);
				writer.Write(realObj.MaxShake.Y);
				writer.Write(realObj.MaxShake.Z);
				writer.Write(realObj.MinShake.X);
				writer.Write(realObj.MinShake.Y);
				writer.Write(realObj.MinShake.Z);
				writer.Write(realObj.TimeBetweenSpawn);
				writer.Write(realObj.VerticalSpeed);
				writer.Write(realObj.WaveAmplitude);
			}
		}

		/// <summary>
		/// Takes the base list and appends this read-writer's name and a source path string. The
		/// cast throws InvalidCastException when obj is not a BossGhostCaptain, before anything is
		/// added.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
			var realObj = (BossGhostCaptain)obj;
			var dependencies = base.GetDendencies(obj);

			dependencies.Add("ParisSerializer.BossGhostCaptainReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGhostCaptainSerializer.cs");

			return dependencies;
		}
	}
}
