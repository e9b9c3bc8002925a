/*
 * Carries a BossLeoLea's string, float and vector settings through a binary stream and lists what
 * it depends on. Read and Write defer to EnemyReadWriter first. They then handle one string and
 * thirty-seven floats in a shared fixed order, where any mismatch shifts every later field.
 * AppearFXAnimationPath is written as an empty string when null and read back as empty.
 * GetDendencies turns a non-empty path into a data entry. The SerializingInstances flag chooses
 * between two identical layouts.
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
	public class BossLeoLeaReadWriter : EnemyReadWriter
	{
		/// <summary>
		/// Returns the namespace-qualified type name as text. The text has to agree with the
		/// BossLeoLea type used by Read and Write, and no compile-time check links them.
		/// </summary>
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.BossLeoLea";
		}

		/// <summary>
		/// Populates obj from the stream and constructs a BossLeoLea when the caller passes null,
		/// handing it back through the ref parameter. The base fields are read before the cast so
		/// that base data is consumed first.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new BossLeoLea();
				
			base.Read(reader, ref obj);
			BossLeoLea _ParisObject = (BossLeoLea)obj;
			
			// After the base data, this type reads one length-prefixed string and then 37 floats
			// (148 bytes). Those floats are 4 Death values, 6 Intro values, 7 Lea values (three of
			// them for LeaStartOffset), 7 Leo values, 3 each for MaxShake and MinShake, 2 for
			// ScytheAttackExtraInflation and 5 trailing pauses and waits.
			if (ParisObject.SerializingInstances)
			{
				
				// The string is read first, so its length prefix fixes where the first float
				// starts. An empty path is one zero byte, and DeathDuration then begins one byte
				// after the base data.
				_ParisObject.AppearFXAnimationPath = reader.ReadString();
				_ParisObject.DeathDuration = reader.ReadSingle();
				_ParisObject.DeathFadeInDuration = reader.ReadSingle();
				_ParisObject.DeathSingleShakeDuration = reader.ReadSingle();
				_ParisObject.DeathSingleShakeFadeInDuration = reader.ReadSingle();
				_ParisObject.IntroDelayBeforeStartingAttack = reader.ReadSingle();
				_ParisObject.IntroFadedInDuration = reader.ReadSingle();
				_ParisObject.IntroFadedOutDuration = reader.ReadSingle();
				_ParisObject.IntroFadeInDuration = reader.ReadSingle();
				_ParisObject.IntroFadeOutDuration = reader.ReadSingle();
				_ParisObject.IntroWaitBeforeFadeOut = reader.ReadSingle();
				// The Lea group is three floats, then LeaStartOffset's X, Y and Z, then
				// LeaSwoopAttackWarningAccelerationFactor. The Leo group that follows uses the
				// same seven-value shape.
				_ParisObject.LeaFlySpeed = reader.ReadSingle();
				_ParisObject.LeaScytheRotationSpeed = reader.ReadSingle();
				_ParisObject.LeaScytheSpeed = reader.ReadSingle();
				{ float _x_LeaStartOffset = reader.ReadSingle(); float _y_LeaStartOffset = reader.ReadSingle(); float _z_LeaStartOffset = reader.ReadSingle(); _ParisObject.LeaStartOffset = new Vector3(_x_LeaStartOffset, _y_LeaStartOffset, _z_LeaStartOffset);}
				_ParisObject.LeaSwoopAttackWarningAccelerationFactor = reader.ReadSingle();
				// This mirrors the Lea group field for field. Keeping the two groups aligned
				// matters because swapping any pair would still parse without error but would
				// assign values to the wrong character's settings.
				_ParisObject.LeoFlySpeed = reader.ReadSingle();
				_ParisObject.LeoScytheRotationSpeed = reader.ReadSingle();
				_ParisObject.LeoScytheSpeed = reader.ReadSingle();
				{ float _x_LeoStartOffset = reader.ReadSingle(); float _y_LeoStartOffset = reader.ReadSingle(); float _z_LeoStartOffset = reader.ReadSingle(); _ParisObject.LeoStartOffset = new Vector3(_x_LeoStartOffset, _y_LeoStartOffset, _z_LeoStartOffset);}
				_ParisObject.LeoSwoopAttackWarningAccelerationFactor = reader.ReadSingle();
				{ float _x_MaxShake = reader.ReadSingle(); float _y_MaxShake = reader.ReadSingle(); float _z_MaxShake = reader.ReadSingle(); _ParisObject.MaxShake = new Vector3(_x_MaxShake, _y_MaxShake, _z_MaxShake);}
				{ float _x_MinShake = reader.ReadSingle(); float _y_MinShake = reader.ReadSingle(); float _z_MinShake = reader.ReadSingle(); _ParisObject.MinShake = new Vector3(_x_MinShake, _y_MinShake, _z_MinShake);}
				{ float _x_ScytheAttackExtraInflation = reader.ReadSingle(); float _y_ScytheAttackExtraInflation = reader.ReadSingle(); _ParisObject.ScytheAttackExtraInflation = new Vector2(_x_ScytheAttackExtraInflation, _y_ScytheAttackExtraInflation);}
				// ScytheAttackExtraInflation, read just before this, is a Vector2 with only X and
				// Y, so it takes two floats (8 bytes) rather than the three of the Vector3
				// offsets.
				_ParisObject.ScytheAttackWarningPause = reader.ReadSingle();
				_ParisObject.SwoopAttackWarningPause = reader.ReadSingle();
				_ParisObject.TeleportFlashDuration = reader.ReadSingle();
				_ParisObject.WaitAfterTeleportOut = reader.ReadSingle();
				_ParisObject.WaitBeforeAttack = reader.ReadSingle(); 
			}else{
				
				// This branch reads the same sequence as the other one. Editing the field order
				// here without matching the other branch and both Write branches makes streams
				// depend on the flag's value.
				_ParisObject.AppearFXAnimationPath = reader.ReadString();
				_ParisObject.DeathDuration = reader.ReadSingle();
				_ParisObject.DeathFadeInDuration = reader.ReadSingle();
				_ParisObject.DeathSingleShakeDuration = reader.ReadSingle();
				_ParisObject.DeathSingleShakeFadeInDuration = reader.ReadSingle();
				_ParisObject.IntroDelayBeforeStartingAttack = reader.ReadSingle();
				_ParisObject.IntroFadedInDuration = reader.ReadSingle();
				_ParisObject.IntroFadedOutDuration = reader.ReadSingle();
				_ParisObject.IntroFadeInDuration = reader.ReadSingle();
				_ParisObject.IntroFadeOutDuration = reader.ReadSingle();
				_ParisObject.IntroWaitBeforeFadeOut = reader.ReadSingle();
				_ParisObject.LeaFlySpeed = reader.ReadSingle();
				_ParisObject.LeaScytheRotationSpeed = reader.ReadSingle();
				_ParisObject.LeaScytheSpeed = reader.ReadSingle();
				{ float _x_LeaStartOffset = reader.ReadSingle(); float _y_LeaStartOffset = reader.ReadSingle(); float _z_LeaStartOffset = reader.ReadSingle(); _ParisObject.LeaStartOffset = new Vector3(_x_LeaStartOffset, _y_LeaStartOffset, _z_LeaStartOffset);}
				_ParisObject.LeaSwoopAttackWarningAccelerationFactor = reader.ReadSingle();
				_ParisObject.LeoFlySpeed = reader.ReadSingle();
				_ParisObject.LeoScytheRotationSpeed = reader.ReadSingle();
				_ParisObject.LeoScytheSpeed = reader.ReadSingle();
				{ float _x_LeoStartOffset = reader.ReadSingle(); float _y_LeoStartOffset = reader.ReadSingle(); float _z_LeoStartOffset = reader.ReadSingle(); _ParisObject.LeoStartOffset = new Vector3(_x_LeoStartOffset, _y_LeoStartOffset, _z_LeoStartOffset);}
				_ParisObject.LeoSwoopAttackWarningAccelerationFactor = reader.ReadSingle();
				{ float _x_MaxShake = reader.ReadSingle(); float _y_MaxShake = reader.ReadSingle(); float _z_MaxShake = reader.ReadSingle(); _ParisObject.MaxShake = new Vector3(_x_MaxShake, _y_MaxShake, _z_MaxShake);}
				{ float _x_MinShake = reader.ReadSingle(); float _y_MinShake = reader.ReadSingle(); float _z_MinShake = reader.ReadSingle(); _ParisObject.MinShake = new Vector3(_x_MinShake, _y_MinShake, _z_MinShake);}
				{ float _x_ScytheAttackExtraInflation = reader.ReadSingle(); float _y_ScytheAttackExtraInflation = reader.ReadSingle(); _ParisObject.ScytheAttackExtraInflation = new Vector2(_x_ScytheAttackExtraInflation, _y_ScytheAttackExtraInflation);}
				_ParisObject.ScytheAttackWarningPause = reader.ReadSingle();
				_ParisObject.SwoopAttackWarningPause = reader.ReadSingle();
				_ParisObject.TeleportFlashDuration = reader.ReadSingle();
				_ParisObject.WaitAfterTeleportOut = reader.ReadSingle();
				_ParisObject.WaitBeforeAttack = reader.ReadSingle(); 
			}
		}
		
		/// <summary>
		/// Writes base data first, then the string and floats in Read's order. Vector3 fields
		/// contribute three floats, and the one Vector2 contributes two.
		/// </summary>
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			BossLeoLea _ParisObject = (BossLeoLea)obj;
			
			if (ParisObject.SerializingInstances)
			{
				
				// A null AppearFXAnimationPath becomes an empty string, because
				// BinaryWriter.Write(string) does not accept null. Read later stores that empty
				// string instead of null.
				writer.Write(_ParisObject.AppearFXAnimationPath == null ? "" : _ParisObject.AppearFXAnimationPath);
				writer.Write(_ParisObject.DeathDuration);
				writer.Write(_ParisObject.DeathFadeInDuration);
				writer.Write(_ParisObject.DeathSingleShakeDuration);
				writer.Write(_ParisObject.DeathSingleShakeFadeInDuration);
				writer.Write(_ParisObject.IntroDelayBeforeStartingAttack);
				writer.Write(_ParisObject.IntroFadedInDuration);
				writer.Write(_ParisObject.IntroFadedOutDuration);
				writer.Write(_ParisObject.IntroFadeInDuration);
				writer.Write(_ParisObject.IntroFadeOutDuration);
				writer.Write(_ParisObject.IntroWaitBeforeFadeOut);
				writer.Write(_ParisObject.LeaFlySpeed);
				writer.Write(_ParisObject.LeaScytheRotationSpeed);
				writer.Write(_ParisObject.LeaScytheSpeed);
				writer.Write(_ParisObject.LeaStartOffset.X);
				writer.Write(_ParisObject.LeaStartOffset.Y);
				writer.Write(_ParisObject.LeaStartOffset.Z);
				writer.Write(_ParisObject.LeaSwoopAttackWarningAccelerationFactor);
				writer.Write(_ParisObject.LeoFlySpeed);
				writer.Write(_ParisObject.LeoScytheRotationSpeed);
				writer.Write(_ParisObject.LeoScytheSpeed);
				writer.Write(_ParisObject.LeoStartOffset.X);
				writer.Write(_ParisObject.LeoStartOffset.Y);
				writer.Write(_ParisObject.LeoStartOffset.Z);
				writer.Write(_ParisObject.LeoSwoopAttackWarningAccelerationFactor);
				writer.Write(_ParisObject.MaxShake.X);
				writer.Write(_ParisObject.MaxShake.Y);
				writer.Write(_ParisObject.MaxShake.Z);
				writer.Write(_ParisObject.MinShake.X);
				writer.Write(_ParisObject.MinShake.Y);
				writer.Write(_ParisObject.MinShake.Z);
				// Only X and Y are written for ScytheAttackExtraInflation, matching the two
				// ReadSingle calls that rebuild it as a Vector2.
				writer.Write(_ParisObject.ScytheAttackExtraInflation.X);
				writer.Write(_ParisObject.ScytheAttackExtraInflation.Y);
				writer.Write(_ParisObject.ScytheAttackWarningPause);
				writer.Write(_ParisObject.SwoopAttackWarningPause);
				writer.Write(_ParisObject.TeleportFlashDuration);
				writer.Write(_ParisObject.WaitAfterTeleportOut);
				writer.Write(_ParisObject.WaitBeforeAttack);
			}else{
				
				// This repeats the null-to-empty substitution of the first branch so that either
				// flag value writes the same bytes for this field.
				writer.Write(_ParisObject.AppearFXAnimationPath == null ? "" : _ParisObject.AppearFXAnimationPath);
				writer.Write(_ParisObject.DeathDuration);
				writer.Write(_ParisObject.DeathFadeInDuration);
				writer.Write(_ParisObject.DeathSingleShakeDuration);
				writer.Write(_ParisObject.DeathSingleShakeFadeInDuration);
				writer.Write(_ParisObject.IntroDelayBeforeStartingAttack);
				writer.Write(_ParisObject.IntroFadedInDuration);
				writer.Write(_ParisObject.IntroFadedOutDuration);
				writer.Write(_ParisObject.IntroFadeInDuration);
				writer.Write(_ParisObject.IntroFadeOutDuration);
				writer.Write(_ParisObject.IntroWaitBeforeFadeOut);
				writer.Write(_ParisObject.LeaFlySpeed);
				writer.Write(_ParisObject.LeaScytheRotationSpeed);
				writer.Write(_ParisObject.LeaScytheSpeed);
				writer.Write(_ParisObject.LeaStartOffset.X);
				writer.Write(_ParisObject.LeaStartOffset.Y);
				writer.Write(_ParisObject.LeaStartOffset.Z);
				writer.Write(_ParisObject.LeaSwoopAttackWarningAccelerationFactor);
				writer.Write(_ParisObject.LeoFlySpeed);
				writer.Write(_ParisObject.LeoScytheRotationSpeed);
				writer.Write(_ParisObject.LeoScytheSpeed);
				writer.Write(_ParisObject.LeoStartOffset.X);
				writer.Write(_ParisObject.LeoStartOffset.Y);
				writer.Write(_ParisObject.LeoStartOffset.Z);
				writer.Write(_ParisObject.LeoSwoopAttackWarningAccelerationFactor);
				writer.Write(_ParisObject.MaxShake.X);
				writer.Write(_ParisObject.MaxShake.Y);
				writer.Write(_ParisObject.MaxShake.Z);
				writer.Write(_ParisObject.MinShake.X);
				writer.Write(_ParisObject.MinShake.Y);
				writer.Write(_ParisObject.MinShake.Z);
				writer.Write(_ParisObject.ScytheAttackExtraInflation.X);
				writer.Write(_ParisObject.ScytheAttackExtraInflation.Y);
				writer.Write(_ParisObject.ScytheAttackWarningPause);
				writer.Write(_ParisObject.SwoopAttackWarningPause);
				writer.Write(_ParisObject.TeleportFlashDuration);
				writer.Write(_ParisObject.WaitAfterTeleportOut);
				writer.Write(_ParisObject.WaitBeforeAttack);
			}
		}
		
		/// <summary>
		/// Builds on the base list by adding this read-writer's type name and a backslash-separated
		/// source path. It then adds the appear effect path as a data dependency when one is set.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
            BossLeoLea _ParisObject = (BossLeoLea)obj;
            List<String> dependencies = base.GetDendencies(obj);

			
			dependencies.Add("ParisSerializer.BossLeoLeaReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossLeoLeaSerializer.cs");
			
			// The entry is skipped for null or empty, which covers the empty string produced by a
			// round trip of null. A path "P" yields "Data\\P", with the prefix concatenated as is.
			if(_ParisObject.AppearFXAnimationPath != null && _ParisObject.AppearFXAnimationPath.Length > 0)
				dependencies.Add("Data\\" + _ParisObject.AppearFXAnimationPath);
			
			return dependencies;
		}
		
	}//End base
}//End Namespace
