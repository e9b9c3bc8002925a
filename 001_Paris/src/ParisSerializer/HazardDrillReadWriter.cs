/*
 * Serializes HazardDrill objects after the Actor2dReadWriter base has handled inherited state. The
 * data is mostly floats, plus two animation set names and a Vector2 stored as X then Y. Instance
 * mode stores two more values than the other mode, InstanceAttackDelay just before RawDamage and
 * Rotate90 at the end, so the layouts differ and each stream must be read in the mode it was
 * written in. GetDendencies turns the two animation set names into paths under Data.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class HazardDrillReadWriter : Actor2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.HazardDrill";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// Building a HazardDrill first means base.Read fills it instead of creating its own
			// object.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.HazardDrill();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.HazardDrill serialize = (Paris.Game.Actor.Objects.HazardDrill)obj;
			
			// Held until both components are read, then combined into one Vector2.
			float x_DrillArmSpriteSize, y_DrillArmSpriteSize;
			if (ParisObject.SerializingInstances)
			{
				serialize.BeamOffset = reader.ReadSingle();
				
				// Write stores a null name as an empty string, so after a round trip this field is
				// "" rather than null.
				serialize.CrushDebrisAnimationSet = reader.ReadString();
				
				x_DrillArmSpriteSize = reader.ReadSingle();
				y_DrillArmSpriteSize = reader.ReadSingle();
				serialize.DrillArmSpriteSize = new Vector2(x_DrillArmSpriteSize,y_DrillArmSpriteSize);
				
				serialize.DrillAttackCooldown = reader.ReadSingle();
				serialize.DrillAttackDelay = reader.ReadSingle();
				serialize.DrillAttackOutroDuration = reader.ReadSingle();
				
				serialize.DrillDoorAnimationSet = reader.ReadString();
				
				serialize.DrillDoorOffset = reader.ReadSingle();
				serialize.DrillImpactDelay = reader.ReadSingle();
				serialize.DrillLaunchAccel = reader.ReadSingle();
				serialize.DrillLaunchSpeed = reader.ReadSingle();
				serialize.DrillReturnAccel = reader.ReadSingle();
				serialize.DrillReturnSpeed = reader.ReadSingle();
				serialize.DrillSteamEffectSpawnTime = reader.ReadSingle();
				serialize.DrillWarningIntroDuration = reader.ReadSingle();
				serialize.DrillWarningLoopDuration = reader.ReadSingle();
				// Read only in instance mode; the other branch goes straight from
				// DrillWarningLoopDuration to RawDamage.
				serialize.InstanceAttackDelay = reader.ReadSingle();
				serialize.RawDamage = reader.ReadSingle();
				// Last value of the instance layout, one byte.
				serialize.Rotate90 = reader.ReadBoolean();
				
			}
			else
			{
				// Non-instance layout: 16 floats (64 bytes) and two length-prefixed strings;
				// instance mode adds one float and one bool, 5 bytes more.
				serialize.BeamOffset = reader.ReadSingle();
				
				serialize.CrushDebrisAnimationSet = reader.ReadString();
				
				x_DrillArmSpriteSize = reader.ReadSingle();
				y_DrillArmSpriteSize = reader.ReadSingle();
				serialize.DrillArmSpriteSize = new Vector2(x_DrillArmSpriteSize,y_DrillArmSpriteSize);
				
				serialize.DrillAttackCooldown = reader.ReadSingle();
				serialize.DrillAttackDelay = reader.ReadSingle();
				serialize.DrillAttackOutroDuration = reader.ReadSingle();
				
				serialize.DrillDoorAnimationSet = reader.ReadString();
				
				serialize.DrillDoorOffset = reader.ReadSingle();
				serialize.DrillImpactDelay = reader.ReadSingle();
				serialize.DrillLaunchAccel = reader.ReadSingle();
				serialize.DrillLaunchSpeed = reader.ReadSingle();
				serialize.DrillReturnAccel = reader.ReadSingle();
				serialize.DrillReturnSpeed = reader.ReadSingle();
				serialize.DrillSteamEffectSpawnTime = reader.ReadSingle();
				serialize.DrillWarningIntroDuration = reader.ReadSingle();
				serialize.DrillWarningLoopDuration = reader.ReadSingle();
				serialize.RawDamage = reader.ReadSingle();
				
			}
			
			
			
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			
			Paris.Game.Actor.Objects.HazardDrill serialize = (Paris.Game.Actor.Objects.HazardDrill)obj;
			
			if (ParisObject.SerializingInstances)
			{
				writer.Write( serialize.BeamOffset );
				// BinaryWriter.Write(string) does not accept null, so a missing name is written as
				// "" instead.
				writer.Write( serialize.CrushDebrisAnimationSet == null? "" : serialize.CrushDebrisAnimationSet );
				writer.Write(serialize.DrillArmSpriteSize.X);
				writer.Write(serialize.DrillArmSpriteSize.Y);
				
				writer.Write( serialize.DrillAttackCooldown );
				writer.Write( serialize.DrillAttackDelay );
				writer.Write( serialize.DrillAttackOutroDuration );
				writer.Write( serialize.DrillDoorAnimationSet == null? "" : serialize.DrillDoorAnimationSet );
				writer.Write( serialize.DrillDoorOffset );
				writer.Write( serialize.DrillImpactDelay );
				writer.Write( serialize.DrillLaunchAccel );
				writer.Write( serialize.DrillLaunchSpeed );
				writer.Write( serialize.DrillReturnAccel );
				writer.Write( serialize.DrillReturnSpeed );
				writer.Write( serialize.DrillSteamEffectSpawnTime );
				writer.Write( serialize.DrillWarningIntroDuration );
				writer.Write( serialize.DrillWarningLoopDuration );
				// Written just before RawDamage, where Read expects it in this mode.
				writer.Write( serialize.InstanceAttackDelay );
				writer.Write( serialize.RawDamage );
				writer.Write( serialize.Rotate90 );
				
			}
			else
			{
				writer.Write( serialize.BeamOffset );
				writer.Write( serialize.CrushDebrisAnimationSet == null? "" : serialize.CrushDebrisAnimationSet );
				writer.Write(serialize.DrillArmSpriteSize.X);
				writer.Write(serialize.DrillArmSpriteSize.Y);
				
				writer.Write( serialize.DrillAttackCooldown );
				writer.Write( serialize.DrillAttackDelay );
				writer.Write( serialize.DrillAttackOutroDuration );
				writer.Write( serialize.DrillDoorAnimationSet == null? "" : serialize.DrillDoorAnimationSet );
				writer.Write( serialize.DrillDoorOffset );
				writer.Write( serialize.DrillImpactDelay );
				writer.Write( serialize.DrillLaunchAccel );
				writer.Write( serialize.DrillLaunchSpeed );
				writer.Write( serialize.DrillReturnAccel );
				writer.Write( serialize.DrillReturnSpeed );
				writer.Write( serialize.DrillSteamEffectSpawnTime );
				writer.Write( serialize.DrillWarningIntroDuration );
				writer.Write( serialize.DrillWarningLoopDuration );
				writer.Write( serialize.RawDamage );
				
			}
			
			
			
		}
		
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.HazardDrill target = (Paris.Game.Actor.Objects.HazardDrill)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.HazardDrillReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\HazardDrillSerializer.cs");
			
			#region Additional dependancies
			
			
			// Skips null and empty names, so the "" stored for a missing set adds nothing; a set
			// named Door would add the path Data\Door.
			if( target.DrillDoorAnimationSet != null && target.DrillDoorAnimationSet.Length > 0 )
			deps.Add( "Data\\" + target.DrillDoorAnimationSet );
			
			
			
			// Same rule for the crush debris set, which is appended after the door set.
			if( target.CrushDebrisAnimationSet != null && target.CrushDebrisAnimationSet.Length > 0 )
			deps.Add( "Data\\" + target.CrushDebrisAnimationSet );
			
			
			#endregion
			
			
			return deps;
		}
	}
}
