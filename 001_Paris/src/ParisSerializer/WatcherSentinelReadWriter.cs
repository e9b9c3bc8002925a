/*
 * Serializes WatcherSentinel settings after the Enemy base fields, with the same layout in both
 * branches of SerializingInstances. Cooldowns and radii are floats, the BulletOffset Vector3 is
 * three floats in X, Y, Z order, and ProjectileType is a 32-bit integer. GetDendencies also lists
 * the projectile enum type.
 */
namespace ParisSerializer
{
	using System.IO;
	using Paris;
	using Paris.Game;
	using Paris.Game.Actor;
	using Microsoft.Xna.Framework.Graphics;

	public class WatcherSentinelReadWriter : EnemyReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.Actor.WatcherSentinel";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Paris.Game.Actor.WatcherSentinel();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.Actor.WatcherSentinel)obj;

			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				senum.AlertCooldown = reader.ReadSingle();
				senum.AlertRadius = reader.ReadSingle();
				// Three consecutive floats rebuild BulletOffset, so an offset of (0, 12, -3)
				// written as 0, 12, -3 reads back as the same vector.
				var temp_0 = reader.ReadSingle();
				var temp_1 = reader.ReadSingle();
				var temp_2 = reader.ReadSingle();
				senum.BulletOffset = new Microsoft.Xna.Framework.Vector3(temp_0, temp_1, temp_2);
				senum.DetectRadius = reader.ReadSingle();
				senum.InitialDelay = reader.ReadSingle();
				// The stored int is cast to ProjectileSettingType without checking that it names a
				// member.
				senum.ProjectileType = (Paris.Game.Data.ProjectileSettingType)reader.ReadInt32();
				senum.ShootCooldown = reader.ReadSingle();
			}
			else
			{
				// This branch matches the instance branch, so a stream reads the same regardless
				// of the flag. The layout is eight floats and one int, 36 bytes after the base
				// fields.
				senum.AlertCooldown = reader.ReadSingle();
				senum.AlertRadius = reader.ReadSingle();
				var temp_0 = reader.ReadSingle();
				var temp_1 = reader.ReadSingle();
				var temp_2 = reader.ReadSingle();
				senum.BulletOffset = new Microsoft.Xna.Framework.Vector3(temp_0, temp_1, temp_2);
				senum.DetectRadius = reader.ReadSingle();
				senum.InitialDelay = reader.ReadSingle();
				senum.ProjectileType = (Paris.Game.Data.ProjectileSettingType)reader.ReadInt32();
				senum.ShootCooldown = reader.ReadSingle();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.Actor.WatcherSentinel)obj;
			
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				writer.Write(senum.AlertCooldown);
				writer.Write(senum.AlertRadius);
				writer.Write(senum.BulletOffset.X);
				writer.Write(senum.BulletOffset.Y);
				writer.Write(senum.BulletOffset.Z);
				writer.Write(senum.DetectRadius);
				writer.Write(senum.InitialDelay);
				// The enum goes out as its underlying int, matching ReadInt32 in Read. Changing
				// the enum's numeric values would change what earlier streams load as.
				writer.Write((int)senum.ProjectileType);
				writer.Write(senum.ShootCooldown);
			}
			else
			{
				writer.Write(senum.AlertCooldown);
				writer.Write(senum.AlertRadius);
				writer.Write(senum.BulletOffset.X);
				writer.Write(senum.BulletOffset.Y);
				writer.Write(senum.BulletOffset.Z);
				writer.Write(senum.DetectRadius);
				writer.Write(senum.InitialDelay);
				writer.Write((int)senum.ProjectileType);
				writer.Write(senum.ShootCooldown);
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{ 
			var senum = (Paris.Game.Actor.WatcherSentinel)obj;
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.WatcherSentinelReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\WatcherSentinelSerializer.cs");
			result.Add("Paris.Game.Data.ProjectileSettingType");
			return result;
		}
		
	}
}
