/*
 * Serializes BossGhostSquidTentacle settings after the Actor2dReadWriter base fields, and lists
 * dependency names that include the nested TentacleTypes enum. Unlike the other fields,
 * TentacleIndex and TentacleType are read and written only when the static
 * ParisObject.SerializingInstances flag is set. The layout therefore depends on the mode: 10
 * values (40 bytes) with the flag, and 8 values (32 bytes) without it. Read and Write must see the
 * same flag value, or every field after the first difference is taken from the wrong bytes.
 */
using System.IO;
using Paris;
using System.Collections.Generic;
using Paris.Engine;
using Paris.Game.Actor;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
	public class BossGhostSquidTentacleReadWriter : Actor2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.BossGhostSquidTentacle";
		}

		/// <summary>
		/// A null obj becomes a new BossGhostSquidTentacle, returned through ref, and the base read
		/// consumes its part of the stream first.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if(obj == null)
			{
				obj = new BossGhostSquidTentacle();
			}
			base.Read(reader, ref obj);
			var realObj = (BossGhostSquidTentacle)obj;

			if(ParisObject.SerializingInstances)
			{
				realObj.TentacleActiveDuration = reader.ReadSingle();
				realObj.TentacleAttackMoveDuration = reader.ReadSingle();
				realObj.TentacleIndex = reader.ReadInt32();
				realObj.TentacleRetractedMoveDuration = reader.ReadSingle();
				// The enum travels as its Int32 value. The cast back accepts any integer,
				// including values that match no TentacleTypes member.
				realObj.TentacleType = (BossGhostSquidTentacle.TentacleTypes)reader.ReadInt32();
				realObj.TentacleWarningMoveDuration = reader.ReadSingle();
				realObj.TentacleWarningPauseDuration = reader.ReadSingle();
				var warningOffsetX = reader.ReadSingle();
				var warningOffsetY = reader.ReadSingle();
				var warningOffsetZ = reader.ReadSingle();
				realObj.WarningOffset = new Vector3(warningOffsetX, warningOffsetY, warningOffsetZ);
			}
			else
			{
				// Without the flag, the index and type are not read, so they keep whatever value
				// the object already had or its constructor gave it.
				realObj.TentacleActiveDuration = reader.ReadSingle();
				realObj.TentacleAttackMoveDuration = reader.ReadSingle();
				realObj.TentacleRetractedMoveDuration = reader.ReadSingle();
				realObj.TentacleWarningMoveDuration = reader.ReadSingle();
				realObj.TentacleWarningPauseDuration = reader.ReadSingle();
				var warningOffsetX = reader.ReadSingle();
				var warningOffsetY = reader.ReadSingle();
				var warningOffsetZ = reader.ReadSingle();
				realObj.WarningOffset = new Vector3(warningOffsetX, warningOffsetY, warningOffsetZ);
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var realObj = (BossGhostSquidTentacle)obj;
			if(ParisObject.SerializingInstances)
			{
				writer.Write(realObj.TentacleActiveDuration);
				writer.Write(realObj.TentacleAttackMoveDuration);
				writer.Write(realObj.TentacleIndex);
				writer.Write(realObj.TentacleRetractedMoveDuration);
				// Cast to int so the Int32 overload writes 4 bytes, matching ReadInt32 in Read.
				writer.Write((int)realObj.TentacleType);
				writer.Write(realObj.TentacleWarningMoveDuration);
				writer.Write(realObj.TentacleWarningPauseDuration);
				writer.Write(realObj.WarningOffset.X);
				writer.Write(realObj.WarningOffset.Y);
				writer.Write(realObj.WarningOffset.Z);
			}
			else
			{
				writer.Write(realObj.TentacleActiveDuration);
				writer.Write(realObj.TentacleAttackMoveDuration);
				writer.Write(realObj.TentacleRetractedMoveDuration);
				writer.Write(realObj.TentacleWarningMoveDuration);
				writer.Write(realObj.TentacleWarningPauseDuration);
				writer.Write(realObj.WarningOffset.X);
				writer.Write(realObj.WarningOffset.Y);
				writer.Write(realObj.WarningOffset.Z);
			}
		}

		public override List<string> GetDendencies(object obj)
		{
			var realObj = (BossGhostSquidTentacle)obj;
			var dependencies = base.GetDendencies(obj);

			dependencies.Add("ParisSerializer.BossGhostSquidTentacleReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGhostSquidTentacleSerializer.cs");
			// The nested enum is named with '+', the form .NET uses for nested types in full type
			// names.
			dependencies.Add("Paris.Game.Actor.BossGhostSquidTentacle+TentacleTypes");

			return dependencies;
		}
	}
}
