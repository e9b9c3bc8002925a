/*
 * Moves a BossGwarlockSpectator's vector, float and string settings through a binary stream and
 * lists what it needs. Read and Write call EnemyReadWriter first, then handle twenty-five floats
 * and one string in one fixed order that both methods share. DoorCoverAnimationSet is the only
 * string. Write turns a null value into an empty string, so after a round trip the field reads
 * back as empty rather than null. GetDendencies adds that string as a data path only when it is
 * non-empty, so null and empty behave alike there. The SerializingInstances branches hold
 * identical layouts.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Paris.Game.Actor;
using Paris;
using Paris.Engine;
using Microsoft.Xna.Framework;
using ParisSerializer;



namespace ParisSerializer
{
	public class BossGwarlockSpectatorReadWriter : EnemyReadWriter
	{
		/// <summary>
		/// Returns the actor type's namespace-qualified name as literal text. That name must match
		/// the type constructed in Read and cast to in Write, and nothing ties the two together if
		/// the class is renamed.
		/// </summary>
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.BossGwarlockSpectator";
		}

		/// <summary>
		/// Fills obj, creating a BossGwarlockSpectator when obj is null. The by-ref parameter
		/// returns the created object to the caller. Creating it before base.Read means the base
		/// reader is given an instance of this derived type, which the cast below relies on.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new BossGwarlockSpectator();
				
			base.Read(reader, ref obj);
			BossGwarlockSpectator _ParisObject = (BossGwarlockSpectator)obj;
			
			// Per object, after the base data, this reads 25 floats (100 bytes) plus one
			// length-prefixed string. The floats are three for AlternativeOffset,
			// AngryLoopDuration, three for CameraHintOffset, eight Death values, the string, five
			// Intro values, RunAcrossDuration, SummonIdleDuration and three for TagTeamOffset.
			if (ParisObject.SerializingInstances)
			{
				{ float _x_AlternativeOffset = reader.ReadSingle(); float _y_AlternativeOffset = reader.ReadSingle(); float _z_AlternativeOffset = reader.ReadSingle(); _ParisObject.AlternativeOffset = new Vector3(_x_AlternativeOffset, _y_AlternativeOffset, _z_AlternativeOffset);}
				_ParisObject.AngryLoopDuration = reader.ReadSingle();
				{ float _x_CameraHintOffset = reader.ReadSingle(); float _y_CameraHintOffset = reader.ReadSingle(); float _z_CameraHintOffset = reader.ReadSingle(); _ParisObject.CameraHintOffset = new Vector3(_x_CameraHintOffset, _y_CameraHintOffset, _z_CameraHintOffset);}
				_ParisObject.DeathExplodingDelay = reader.ReadSingle();
				_ParisObject.DeathExplodingDuration = reader.ReadSingle();
				_ParisObject.DeathFadeOutDelay = reader.ReadSingle();
				_ParisObject.DeathFadeOutDuration = reader.ReadSingle();
				_ParisObject.DeathFuriousLoopDuration = reader.ReadSingle();
				_ParisObject.DeathIdleBeforeEquipHelmetDuration = reader.ReadSingle();
				_ParisObject.DeathIdleBeforeRunningDuration = reader.ReadSingle();
				_ParisObject.DeathRunToHelmetDuration = reader.ReadSingle();
				// The string sits between the Death and Intro floats, so its length prefix decides
				// where the next float starts. An empty value occupies a single zero byte, which
				// makes the following IntroIdleDuration start one byte later.
				_ParisObject.DoorCoverAnimationSet = reader.ReadString();
				_ParisObject.IntroIdleDuration = reader.ReadSingle();
				_ParisObject.IntroLaughBeforeWarningDuration = reader.ReadSingle();
				_ParisObject.IntroSealExitCoverDoorDelay = reader.ReadSingle();
				_ParisObject.IntroSealExitIdleDuration = reader.ReadSingle();
				_ParisObject.IntroWarningFinishDuration = reader.ReadSingle();
				_ParisObject.RunAcrossDuration = reader.ReadSingle();
				// SummonIdleDuration is followed by TagTeamOffset's X, Y and Z, which are the last
				// values this type reads.
				_ParisObject.SummonIdleDuration = reader.ReadSingle();
				{ float _x_TagTeamOffset = reader.ReadSingle(); float _y_TagTeamOffset = reader.ReadSingle(); float _z_TagTeamOffset = reader.ReadSingle(); _ParisObject.TagTeamOffset = new Vector3(_x_TagTeamOffset, _y_TagTeamOffset, _z_TagTeamOffset);} 
			}else{
				{ float _x_AlternativeOffset = reader.ReadSingle(); float _y_AlternativeOffset = reader.ReadSingle(); float _z_AlternativeOffset = reader.ReadSingle(); _ParisObject.AlternativeOffset = new Vector3(_x_AlternativeOffset, _y_AlternativeOffset, _z_AlternativeOffset);}
				// This branch repeats the other one field for field. A change to either layout has
				// to be made in both branches and in both branches of Write.
				_ParisObject.AngryLoopDuration = reader.ReadSingle();
				{ float _x_CameraHintOffset = reader.ReadSingle(); float _y_CameraHintOffset = reader.ReadSingle(); float _z_CameraHintOffset = reader.ReadSingle(); _ParisObject.CameraHintOffset = new Vector3(_x_CameraHintOffset, _y_CameraHintOffset, _z_CameraHintOffset);}
				_ParisObject.DeathExplodingDelay = reader.ReadSingle();
				_ParisObject.DeathExplodingDuration = reader.ReadSingle();
				_ParisObject.DeathFadeOutDelay = reader.ReadSingle();
				_ParisObject.DeathFadeOutDuration = reader.ReadSingle();
				_ParisObject.DeathFuriousLoopDuration = reader.ReadSingle();
				_ParisObject.DeathIdleBeforeEquipHelmetDuration = reader.ReadSingle();
				_ParisObject.DeathIdleBeforeRunningDuration = reader.ReadSingle();
				_ParisObject.DeathRunToHelmetDuration = reader.ReadSingle();
				_ParisObject.DoorCoverAnimationSet = reader.ReadString();
				_ParisObject.IntroIdleDuration = reader.ReadSingle();
				_ParisObject.IntroLaughBeforeWarningDuration = reader.ReadSingle();
				_ParisObject.IntroSealExitCoverDoorDelay = reader.ReadSingle();
				_ParisObject.IntroSealExitIdleDuration = reader.ReadSingle();
				_ParisObject.IntroWarningFinishDuration = reader.ReadSingle();
				_ParisObject.RunAcrossDuration = reader.ReadSingle();
				_ParisObject.SummonIdleDuration = reader.ReadSingle();
				{ float _x_TagTeamOffset = reader.ReadSingle(); float _y_TagTeamOffset = reader.ReadSingle(); float _z_TagTeamOffset = reader.ReadSingle(); _ParisObject.TagTeamOffset = new Vector3(_x_TagTeamOffset, _y_TagTeamOffset, _z_TagTeamOffset);} 
			}
		}
		
		/// <summary>
		/// Writes the base fields first, then the same sequence Read expects. Vectors are split
		/// into X, Y and Z, and each float takes four bytes.
		/// </summary>
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			BossGwarlockSpectator _ParisObject = (BossGwarlockSpectator)obj;
			
			if (ParisObject.SerializingInstances)
			{
				
				writer.Write(_ParisObject.AlternativeOffset.X);
				writer.Write(_ParisObject.AlternativeOffset.Y);
				writer.Write(_ParisObject.AlternativeOffset.Z);
				writer.Write(_ParisObject.AngryLoopDuration);
				writer.Write(_ParisObject.CameraHintOffset.X);
				writer.Write(_ParisObject.CameraHintOffset.Y);
				writer.Write(_ParisObject.CameraHintOffset.Z);
				writer.Write(_ParisObject.DeathExplodingDelay);
				writer.Write(_ParisObject.DeathExplodingDuration);
				writer.Write(_ParisObject.DeathFadeOutDelay);
				writer.Write(_ParisObject.DeathFadeOutDuration);
				writer.Write(_ParisObject.DeathFuriousLoopDuration);
				writer.Write(_ParisObject.DeathIdleBeforeEquipHelmetDuration);
				writer.Write(_ParisObject.DeathIdleBeforeRunningDuration);
				writer.Write(_ParisObject.DeathRunToHelmetDuration);
				// BinaryWriter.Write(string) rejects null, so null is written as an empty string.
				// Read then stores an empty string, not null, in DoorCoverAnimationSet.
				writer.Write(_ParisObject.DoorCoverAnimationSet==null ? "" : _ParisObject.DoorCoverAnimationSet);
				writer.Write(_ParisObject.IntroIdleDuration);
				writer.Write(_ParisObject.IntroLaughBeforeWarningDuration);
				writer.Write(_ParisObject.IntroSealExitCoverDoorDelay);
				writer.Write(_ParisObject.IntroSealExitIdleDuration);
				writer.Write(_ParisObject.IntroWarningFinishDuration);
				writer.Write(_ParisObject.RunAcrossDuration);
				writer.Write(_ParisObject.SummonIdleDuration);
				writer.Write(_ParisObject.TagTeamOffset.X);
				writer.Write(_ParisObject.TagTeamOffset.Y);
				writer.Write(_ParisObject.TagTeamOffset.Z);
			}else{
				
				writer.Write(_ParisObject.AlternativeOffset.X);
				writer.Write(_ParisObject.AlternativeOffset.Y);
				writer.Write(_ParisObject.AlternativeOffset.Z);
				writer.Write(_ParisObject.AngryLoopDuration);
				writer.Write(_ParisObject.CameraHintOffset.X);
				writer.Write(_ParisObject.CameraHintOffset.Y);
				writer.Write(_ParisObject.CameraHintOffset.Z);
				writer.Write(_ParisObject.DeathExplodingDelay);
				writer.Write(_ParisObject.DeathExplodingDuration);
				writer.Write(_ParisObject.DeathFadeOutDelay);
				writer.Write(_ParisObject.DeathFadeOutDuration);
				writer.Write(_ParisObject.DeathFuriousLoopDuration);
				writer.Write(_ParisObject.DeathIdleBeforeEquipHelmetDuration);
				writer.Write(_ParisObject.DeathIdleBeforeRunningDuration);
				writer.Write(_ParisObject.DeathRunToHelmetDuration);
				// This is the same null-to-empty substitution as in the other branch. Without it,
				// an object with no door cover animation set would fail to serialize.
				writer.Write(_ParisObject.DoorCoverAnimationSet==null ? "" : _ParisObject.DoorCoverAnimationSet);
				writer.Write(_ParisObject.IntroIdleDuration);
				writer.Write(_ParisObject.IntroLaughBeforeWarningDuration);
				writer.Write(_ParisObject.IntroSealExitCoverDoorDelay);
				writer.Write(_ParisObject.IntroSealExitIdleDuration);
				writer.Write(_ParisObject.IntroWarningFinishDuration);
				writer.Write(_ParisObject.RunAcrossDuration);
				writer.Write(_ParisObject.SummonIdleDuration);
				writer.Write(_ParisObject.TagTeamOffset.X);
				writer.Write(_ParisObject.TagTeamOffset.Y);
				writer.Write(_ParisObject.TagTeamOffset.Z);
			}
		}
		
		/// <summary>
		/// Starts from the base list and appends this read-writer's type name and its
		/// backslash-separated source path. It then adds the animation set as a data dependency.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
            BossGwarlockSpectator _ParisObject = (BossGwarlockSpectator)obj;
            List<String> dependencies = base.GetDendencies(obj);

			
			dependencies.Add("ParisSerializer.BossGwarlockSpectatorReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGwarlockSpectatorSerializer.cs");
			
			// The null and empty checks skip the entry, so a value that round-tripped as an empty
			// string adds nothing. A set named "A" adds "Data\\A", with the "Data\\" prefix joined
			// directly and no separator check.
			if(_ParisObject.DoorCoverAnimationSet != null && _ParisObject.DoorCoverAnimationSet.Length > 0)
				dependencies.Add("Data\\" + _ParisObject.DoorCoverAnimationSet);
			
			return dependencies;
		}
		
	}//End base
}//End Namespace
