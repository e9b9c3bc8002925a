/*
 * Reads and writes Worm enemy settings after the Enemy base fields. Instance mode stores
 * FaceDownOnStart as an extra boolean right after AttackDelay; otherwise the two layouts match.
 * Speeds and spacings are floats, PartCount and PartHP are ints, and PartDropCategory is an
 * int-coded enum.
 */
namespace ParisSerializer
{
	using System.IO;
	using Paris;
	using Paris.Game;
	using Paris.Game.Actor;
	using Microsoft.Xna.Framework.Graphics;

	public class WormReadWriter : EnemyReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Worm";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Paris.Game.Actor.Worm();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.Actor.Worm)obj;

			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// The instance layout is six floats, three ints and one boolean: 37 bytes after
				// the base fields.
				senum.Acceleration = reader.ReadSingle();
				senum.AttackDelay = reader.ReadSingle();
				senum.FaceDownOnStart = reader.ReadBoolean();
				senum.HeadSpacing = reader.ReadSingle();
				senum.PartCount = reader.ReadInt32();
				// The value is cast directly from the stored int, so an unknown value is kept as
				// is.
				senum.PartDropCategory = (Paris.Game.Data.DropCategoryType)reader.ReadInt32();
				senum.PartHP = reader.ReadInt32();
				senum.PartSpacing = reader.ReadSingle();
				senum.Speed = reader.ReadSingle();
				senum.SpeedUpRatio = reader.ReadSingle();
			}
			else
			{
				// FaceDownOnStart is skipped in this 36-byte layout and keeps whatever value the
				// object already has.
				senum.Acceleration = reader.ReadSingle();
				senum.AttackDelay = reader.ReadSingle();
				senum.HeadSpacing = reader.ReadSingle();
				senum.PartCount = reader.ReadInt32();
				senum.PartDropCategory = (Paris.Game.Data.DropCategoryType)reader.ReadInt32();
				senum.PartHP = reader.ReadInt32();
				senum.PartSpacing = reader.ReadSingle();
				senum.Speed = reader.ReadSingle();
				senum.SpeedUpRatio = reader.ReadSingle();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.Actor.Worm)obj;
			
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				writer.Write(senum.Acceleration);
				writer.Write(senum.AttackDelay);
				// This boolean is the only difference between the branches, and Read's instance
				// branch expects it in exactly this position.
				writer.Write(senum.FaceDownOnStart);
				writer.Write(senum.HeadSpacing);
				writer.Write(senum.PartCount);
				writer.Write((int)senum.PartDropCategory);
				writer.Write(senum.PartHP);
				writer.Write(senum.PartSpacing);
				writer.Write(senum.Speed);
				writer.Write(senum.SpeedUpRatio);
			}
			else
			{
				writer.Write(senum.Acceleration);
				writer.Write(senum.AttackDelay);
				writer.Write(senum.HeadSpacing);
				writer.Write(senum.PartCount);
				writer.Write((int)senum.PartDropCategory);
				writer.Write(senum.PartHP);
				writer.Write(senum.PartSpacing);
				writer.Write(senum.Speed);
				writer.Write(senum.SpeedUpRatio);
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{ 
			var senum = (Paris.Game.Actor.Worm)obj;
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.WormReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\WormSerializer.cs");
			// The enum type used by PartDropCategory is added to the base dependency list.
			result.Add("Paris.Game.Data.DropCategoryType");
			return result;
		}
		
	}
}
