/*
 * Serializes the BossGhostSquid-specific settings after the EnemyReadWriter base fields, as a
 * fixed sequence of floats and 32-bit integers, and lists this serializer's dependency names. Read
 * fills the object, creating it first if needed, and lets the base consume its part of the stream
 * before reading 32 values of its own. Write emits the base part and then the same 32 values in
 * the same order. Both methods branch on the static ParisObject.SerializingInstances flag, but the
 * two branches here carry identical fields, so one layout serves both modes. A field that is added
 * or moved must change in all four blocks to keep them aligned.
 */
using System.IO;
using Paris;
using System.Collections.Generic;
using Paris.Engine;
using Paris.Game.Actor;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
	public class BossGhostSquidReadWriter : EnemyReadWriter
	{
		/// <summary>
		/// Full type name of the handled class, as a string; it must follow any rename or move of
		/// BossGhostSquid.
		/// </summary>
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.BossGhostSquid";
		}

		/// <summary>
		/// A null obj is replaced with a new BossGhostSquid and returned through ref. The base read
		/// runs before the casts and reads below because its data comes first in the stream.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if(obj == null)
			{
				obj = new BossGhostSquid();
			}
			base.Read(reader, ref obj);
			var realObj = (BossGhostSquid)obj;

			if(ParisObject.SerializingInstances)
			{
				// After the base data, this block takes 32 four-byte values, 128 bytes in all: 28
				// floats plus the 4 integers of EyeCollision. Every read here must stay in step
				// with the matching write in Write.
				var bubbleOffsetX = reader.ReadSingle();
				var bubbleOffsetY = reader.ReadSingle();
				var bubbleOffsetZ = reader.ReadSingle();
				realObj.BubbleOffset = new Vector3(bubbleOffsetX, bubbleOffsetY, bubbleOffsetZ);
				realObj.DeathDuration = reader.ReadSingle();
				realObj.DeathFadeInDuration = reader.ReadSingle();
				// EyeCollision is a Rectangle, so its four parts are Int32 in X, Y, Width, Height
				// order, unlike the float vectors around it. For example, stored values 10, 20,
				// 30, 40 rebuild a rectangle 30 wide and 40 high with its corner at (10, 20).
				var eyeCollisionX = reader.ReadInt32();
				var eyeCollisionY = reader.ReadInt32();
				var eyeCollisionWidth = reader.ReadInt32();
				var eyeCollisionHeight = reader.ReadInt32();
				realObj.EyeCollision = new Rectangle(eyeCollisionX, eyeCollisionY, eyeCollisionWidth, eyeCollisionHeight);
				var ghostSirenOffsetX = reader.ReadSingle();
				var ghostSirenOffsetY = reader.ReadSingle();
				var ghostSirenOffsetZ = reader.ReadSingle();
				realObj.GhostSirenOffset = new Vector3(ghostSirenOffsetX, ghostSirenOffsetY, ghostSirenOffsetZ);
				realObj.IntroBubbleDuration = reader.ReadSingle();
				realObj.IntroEmergingDuration = reader.ReadSingle();
				realObj.IntroPauseDuration = reader.ReadSingle();
				var maxShakeX = reader.ReadSingle();
				var maxShakeY = reader.ReadSingle();
				var maxShakeZ = reader.ReadSingle();
				realObj.MaxShake = new Vector3(maxShakeX, maxShakeY, maxShakeZ);
				var minShakeX = reader.ReadSingle();
				var minShakeY = reader.ReadSingle();
				var minShakeZ = reader.ReadSingle();
				realObj.MinShake = new Vector3(minShakeX, minShakeY, minShakeZ);
				realObj.TimeBetweenPatternStep = reader.ReadSingle();
				realObj.WaitBeforePatternTime = reader.ReadSingle();
				// WanderAmplitude, WanderFrequency and WaveOffset close the block as three X, Y, Z
				// float triples, and Write must end with the same three.
				var wanderAmplitudeX = reader.ReadSingle();
				var wanderAmplitudeY = reader.ReadSingle();
				var wanderAmplitudeZ = reader.ReadSingle();
				realObj.WanderAmplitude = new Vector3(wanderAmplitudeX, wanderAmplitudeY, wanderAmplitudeZ);
				var wanderFrequencyX = reader.ReadSingle();
				var wanderFrequencyY = reader.ReadSingle();
				var wanderFrequencyZ = reader.ReadSingle();
				realObj.WanderFrequency = new Vector3(wanderFrequencyX, wanderFrequencyY, wanderFrequencyZ);
				var waveOffsetX = reader.ReadSingle();
				var waveOffsetY = reader.ReadSingle();
				var waveOffsetZ = reader.ReadSingle();
				realObj.WaveOffset = new Vector3(waveOffsetX, waveOffsetY, waveOffsetZ);
			}
			else
			{
				// Identical fields, types and order to the branch above, so the flag leaves this
				// class's layout unchanged.
				var bubbleOffsetX = reader.ReadSingle();
				var bubbleOffsetY = reader.ReadSingle();
				var bubbleOffsetZ = reader.ReadSingle();
				realObj.BubbleOffset = new Vector3(bubbleOffsetX, bubbleOffsetY, bubbleOffsetZ);
				realObj.DeathDuration = reader.ReadSingle();
				realObj.DeathFadeInDuration = reader.ReadSingle();
				var eyeCollisionX = reader.ReadInt32();
				var eyeCollisionY = reader.ReadInt32();
				var eyeCollisionWidth = reader.ReadInt32();
				var eyeCollisionHeight = reader.ReadInt32();
				realObj.EyeCollision = new Rectangle(eyeCollisionX, eyeCollisionY, eyeCollisionWidth, eyeCollisionHeight);
				var ghostSirenOffsetX = reader.ReadSingle();
				var ghostSirenOffsetY = reader.ReadSingle();
				var ghostSirenOffsetZ = reader.ReadSingle();
				realObj.GhostSirenOffset = new Vector3(ghostSirenOffsetX, ghostSirenOffsetY, ghostSirenOffsetZ);
				realObj.IntroBubbleDuration = reader.ReadSingle();
				realObj.IntroEmergingDuration = reader.ReadSingle();
				realObj.IntroPauseDuration = reader.ReadSingle();
				var maxShakeX = reader.ReadSingle();
				var maxShakeY = reader.ReadSingle();
				var maxShakeZ = reader.ReadSingle();
				realObj.MaxShake = new Vector3(maxShakeX, maxShakeY, maxShakeZ);
				var minShakeX = reader.ReadSingle();
				var minShakeY = reader.ReadSingle();
				var minShakeZ = reader.ReadSingle();
				realObj.MinShake = new Vector3(minShakeX, minShakeY, minShakeZ);
				realObj.TimeBetweenPatternStep = reader.ReadSingle();
				realObj.WaitBeforePatternTime = reader.ReadSingle();
				var wanderAmplitudeX = reader.ReadSingle();
				var wanderAmplitudeY = reader.ReadSingle();
				var wanderAmplitudeZ = reader.ReadSingle();
				realObj.WanderAmplitude = new Vector3(wanderAmplitudeX, wanderAmplitudeY, wanderAmplitudeZ);
				var wanderFrequencyX = reader.ReadSingle();
				var wanderFrequencyY = reader.ReadSingle();
				var wanderFrequencyZ = reader.ReadSingle();
				realObj.WanderFrequency = new Vector3(wanderFrequencyX, wanderFrequencyY, wanderFrequencyZ);
				var waveOffsetX = reader.ReadSingle();
				var waveOffsetY = reader.ReadSingle();
				var waveOffsetZ = reader.ReadSingle();
				realObj.WaveOffset = new Vector3(waveOffsetX, waveOffsetY, waveOffsetZ);
			}
		}

		/// <summary>
		/// Mirrors Read: the base fields go first, then this class's 32 values in the order Read
		/// expects them.
		/// </summary>
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var realObj = (BossGhostSquid)obj;
			if(ParisObject.SerializingInstances)
			{
				writer.Write(realObj.BubbleOffset.X);
				writer.Write(realObj.BubbleOffset.Y);
				writer.Write(realObj.BubbleOffset.Z);
				writer.Write(realObj.DeathDuration);
				writer.Write(realObj.DeathFadeInDuration);
				// The Rectangle parts go out through the Int32 overload of Write, 4 bytes each,
				// which is what ReadInt32 in Read expects. Switching them to floats would keep the
				// byte count but corrupt the values.
				writer.Write(realObj.EyeCollision.X);
				writer.Write(realObj.EyeCollision.Y);
				writer.Write(realObj.EyeCollision.Width);
				writer.Write(realObj.EyeCollision.Height);
				writer.Write(realObj.GhostSirenOffset.X);
				writer.Write(realObj.GhostSirenOffset.Y);
				writer.Write(realObj.GhostSirenOffset.Z);
				writer.Write(realObj.IntroBubbleDuration);
				writer.Write(realObj.IntroEmergingDuration);
				writer.Write(realObj.IntroPauseDuration);
				writer.Write(realObj.MaxShake.X);
				writer.Write(realObj.MaxShake.Y);
				writer.Write(realObj.MaxShake.Z);
				writer.Write(realObj.MinShake.X);
				writer.Write(realObj.MinShake.Y);
				writer.Write(realObj.MinShake.Z);
				writer.Write(realObj.TimeBetweenPatternStep);
				writer.Write(realObj.WaitBeforePatternTime);
				writer.Write(realObj.WanderAmplitude.X);
				writer.Write(realObj.WanderAmplitude.Y);
				writer.Write(realObj.WanderAmplitude.Z);
				writer.Write(realObj.WanderFrequency.X);
				writer.Write(realObj.WanderFrequency.Y);
				writer.Write(realObj.WanderFrequency.Z);
				writer.Write(realObj.WaveOffset.X);
				writer.Write(realObj.WaveOffset.Y);
				writer.Write(realObj.WaveOffset.Z);
			}
			else
			{
				// Same sequence as the branch above, one value for one value.
				writer.Write(realObj.BubbleOffset.X);
				writer.Write(realObj.BubbleOffset.Y);
				writer.Write(realObj.BubbleOffset.Z);
				writer.Write(realObj.DeathDuration);
				writer.Write(realObj.DeathFadeInDuration);
				writer.Write(realObj.EyeCollision.X);
				writer.Write(realObj.EyeCollision.Y);
				writer.Write(realObj.EyeCollision.Width);
				writer.Write(realObj.EyeCollision.Height);
				writer.Write(realObj.GhostSirenOffset.X);
				writer.Write(realObj.GhostSirenOffset.Y);
				writer.Write(realObj.GhostSirenOffset.Z);
				writer.Write(realObj.IntroBubbleDuration);
				writer.Write(realObj.IntroEmergingDuration);
				writer.Write(realObj.IntroPauseDuration);
				writer.Write(realObj.MaxShake.X);
				writer.Write(realObj.MaxShake.Y);
				writer.Write(realObj.MaxShake.Z);
				writer.Write(realObj.MinShake.X);
				writer.Write(realObj.MinShake.Y);
				writer.Write(realObj.MinShake.Z);
				writer.Write(realObj.TimeBetweenPatternStep);
				writer.Write(realObj.WaitBeforePatternTime);
				writer.Write(realObj.WanderAmplitude.X);
				writer.Write(realObj.WanderAmplitude.Y);
				writer.Write(realObj.WanderAmplitude.Z);
				writer.Write(realObj.WanderFrequency.X);
				writer.Write(realObj.WanderFrequency.Y);
				writer.Write(realObj.WanderFrequency.Z);
				writer.Write(realObj.WaveOffset.X);
				writer.Write(realObj.WaveOffset.Y);
				writer.Write(realObj.WaveOffset.Z);
			}
		}

		/// <summary>
		/// Appends this read-writer's name and a source path string to the base list. The cast
		/// throws InvalidCastException for any object that is not a BossGhostSquid.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
			var realObj = (BossGhostSquid)obj;
			var dependencies = base.GetDendencies(obj);

			dependencies.Add("ParisSerializer.BossGhostSquidReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGhostSquidSerializer.cs");

			return dependencies;
		}
	}
}
