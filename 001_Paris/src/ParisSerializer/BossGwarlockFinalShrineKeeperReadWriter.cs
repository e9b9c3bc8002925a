/*
 * Converts a Paris.Game.Actor.BossGwarlockFinalShrineKeeper to and from a binary stream on top of
 * the Actor2dReadWriter base, and lists its dependencies. Its own three Int32 values, including
 * the KeeperTypes enum, are read and written only while ParisObject.SerializingInstances is true;
 * otherwise the stream holds base data alone.
 */
#pragma warning disable
using Paris;
using System.IO;
using ParisSerializer;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace ParisSerializer
{
	public class BossGwarlockFinalShrineKeeperReadWriter : Actor2dReadWriter
	{
		public override string LinkedClass() { return "Paris.Game.Actor.BossGwarlockFinalShrineKeeper"; }

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null) { obj = new Paris.Game.Actor.BossGwarlockFinalShrineKeeper(); }
			base.Read(reader, ref obj);
			Paris.Game.Actor.BossGwarlockFinalShrineKeeper tObj = (Paris.Game.Actor.BossGwarlockFinalShrineKeeper)obj;
			// When the flag is false nothing beyond the base data is read, so Write must have run
			// with the same flag value or the stream offsets diverge.
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				tObj.KeeperIndex = reader.ReadInt32();
				tObj.KeeperType = (Paris.Game.Actor.BossGwarlockFinalShrineKeeper.KeeperTypes)reader.ReadInt32();
				tObj.StartingFrameOffset = reader.ReadInt32();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			Paris.Game.Actor.BossGwarlockFinalShrineKeeper tObj = (Paris.Game.Actor.BossGwarlockFinalShrineKeeper)obj;
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				writer.Write(tObj.KeeperIndex);
				// Enum stored as its Int32 value, the width ReadInt32 consumes.
				writer.Write((int)tObj.KeeperType);
				writer.Write(tObj.StartingFrameOffset);
			}
		}

		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.BossGwarlockFinalShrineKeeper tObj = (Paris.Game.Actor.BossGwarlockFinalShrineKeeper)obj;
			List<string> dep = base.GetDendencies(obj);
			dep.Add("ParisSerializer.BossGwarlockFinalShrineKeeperReadWriter");
			dep.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGwarlockFinalShrineKeeperSerializer.cs");
			dep.Add("Paris.Game.Actor.BossGwarlockFinalShrineKeeper+KeeperTypes");
			return dep;
		}
	}
}

#pragma warning restore
