/*
 * Serializes HazardSpikeTrap objects after the HazardReadWriter data. Both modes store
 * AttackActiveUntilPlayerMoves as one byte and AttackDuration as a float; instance mode also
 * stores Direction and Width as int32 values, making 13 bytes against 5.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class HazardSpikeTrapReadWriter : HazardReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.HazardSpikeTrap";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// Built here so HazardReadWriter.Read fills this instance rather than creating a plain
			// Hazard that the cast below would reject.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.HazardSpikeTrap();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.HazardSpikeTrap serialize = (Paris.Game.Actor.Objects.HazardSpikeTrap)obj;
			
			if (ParisObject.SerializingInstances)
			{
				serialize.AttackActiveUntilPlayerMoves = reader.ReadBoolean();
				serialize.AttackDuration = reader.ReadSingle();
				// Instance-only fields; the non-instance branches of Read and Write both stop
				// after AttackDuration.
				serialize.Direction = (Paris.PathDirections)reader.ReadInt32();
				serialize.Width = reader.ReadInt32();
				
			}
			else
			{
				serialize.AttackActiveUntilPlayerMoves = reader.ReadBoolean();
				serialize.AttackDuration = reader.ReadSingle();
				
			}
			
			
			
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			
			Paris.Game.Actor.Objects.HazardSpikeTrap serialize = (Paris.Game.Actor.Objects.HazardSpikeTrap)obj;
			
			if (ParisObject.SerializingInstances)
			{
				writer.Write( serialize.AttackActiveUntilPlayerMoves );
				writer.Write( serialize.AttackDuration );
				writer.Write((int)serialize.Direction);
				writer.Write( serialize.Width );
				
			}
			else
			{
				writer.Write( serialize.AttackActiveUntilPlayerMoves );
				writer.Write( serialize.AttackDuration );
				
			}
			
			
			
		}
		
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.HazardSpikeTrap target = (Paris.Game.Actor.Objects.HazardSpikeTrap)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.HazardSpikeTrapReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\HazardSpikeTrapSerializer.cs");
			
			#region Additional dependancies
			
			
			// Listed for the Direction enum stored in instance mode.
			deps.Add( "Paris.PathDirections" );
			
			
			#endregion
			
			
			return deps;
		}
	}
}
