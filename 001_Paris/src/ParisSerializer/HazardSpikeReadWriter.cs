/*
 * Serializes HazardSpike objects on top of HazardReadWriter, adding Direction and Width as int32
 * values only in instance mode. In the other mode both else branches are empty, so the stream
 * holds just the hazard data.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class HazardSpikeReadWriter : HazardReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.HazardSpike";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// Created here so HazardReadWriter.Read does not build a plain Hazard, which the cast
			// below could not convert.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.HazardSpike();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.HazardSpike serialize = (Paris.Game.Actor.Objects.HazardSpike)obj;
			
			if (ParisObject.SerializingInstances)
			{
				// 8 bytes: the direction enum as an int, then Width.
				serialize.Direction = (Paris.PathDirections)reader.ReadInt32();
				serialize.Width = reader.ReadInt32();
				
			}
			else{}
			
			
			
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			
			Paris.Game.Actor.Objects.HazardSpike serialize = (Paris.Game.Actor.Objects.HazardSpike)obj;
			
			if (ParisObject.SerializingInstances)
			{
				writer.Write((int)serialize.Direction);
				writer.Write( serialize.Width );
				
			}
			else{}
			
			
			
		}
		
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.HazardSpike target = (Paris.Game.Actor.Objects.HazardSpike)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.HazardSpikeReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\HazardSpikeSerializer.cs");
			
			#region Additional dependancies
			
			
			// Listed for the Direction field stored in instance mode.
			deps.Add( "Paris.PathDirections" );
			
			
			#endregion
			
			
			return deps;
		}
	}
}
