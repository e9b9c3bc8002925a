/*
 * Serializes a BossGoblinBabyEgg as the Actor2dReadWriter base fields followed by one float,
 * TimeLimit, and lists its dependency names. Both branches of the SerializingInstances flag read
 * and write that same single 4-byte value, so the layout does not depend on the mode.
 */
using System.IO;
using Paris;
using System.Collections.Generic;
using Paris.Engine;
using Paris.Game.Actor;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
	public class BossGoblinBabyEggReadWriter : Actor2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.BossGoblinBabyEgg";
		}

		/// <summary>
		/// A null obj is replaced by a new BossGoblinBabyEgg before the base read, so the result
		/// reaches the caller through ref.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if(obj == null)
			{
				obj = new BossGoblinBabyEgg();
			}
			base.Read(reader, ref obj);
			var realObj = (BossGoblinBabyEgg)obj;

			if(ParisObject.SerializingInstances)
			{
				realObj.TimeLimit = reader.ReadSingle();
			}
			else
			{
				realObj.TimeLimit = reader.ReadSingle();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var realObj = (BossGoblinBabyEgg)obj;
			if(ParisObject.SerializingInstances)
			{
				writer.Write(realObj.TimeLimit);
			}
			else
			{
				writer.Write(realObj.TimeLimit);
			}
		}

		public override List<string> GetDendencies(object obj)
		{
			var realObj = (BossGoblinBabyEgg)obj;
			var dependencies = base.GetDendencies(obj);

			dependencies.Add("ParisSerializer.BossGoblinBabyEggReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGoblinBabyEggSerializer.cs");

			return dependencies;
		}
	}
}
