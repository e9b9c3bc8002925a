/*
 * Serializes HazardSpout objects after the HazardReadWriter data, and is itself the base of
 * HazardPistonReadWriter. Instance mode stores Direction as an int32, then SpoutDelay,
 * SpoutDuration and StartDelay; the other mode stores only SpoutDelay and SpoutDuration.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class HazardSpoutReadWriter : HazardReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.HazardSpout";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// Also skipped when HazardPistonReadWriter has already built a HazardPiston, so the
			// derived type is kept.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.HazardSpout();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.HazardSpout serialize = (Paris.Game.Actor.Objects.HazardSpout)obj;
			
			if (ParisObject.SerializingInstances)
			{
				// 16 bytes in this mode (the enum as an int and three floats), against 8 bytes in
				// the other branch.
				serialize.Direction = (Paris.Game.Actor.Objects.HazardSpout.Directions)reader.ReadInt32();
				serialize.SpoutDelay = reader.ReadSingle();
				serialize.SpoutDuration = reader.ReadSingle();
				serialize.StartDelay = reader.ReadSingle();
				
			}
			else
			{
				serialize.SpoutDelay = reader.ReadSingle();
				serialize.SpoutDuration = reader.ReadSingle();
				
			}
			
			
			
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			
			Paris.Game.Actor.Objects.HazardSpout serialize = (Paris.Game.Actor.Objects.HazardSpout)obj;
			
			if (ParisObject.SerializingInstances)
			{
				writer.Write((int)serialize.Direction);
				writer.Write( serialize.SpoutDelay );
				writer.Write( serialize.SpoutDuration );
				writer.Write( serialize.StartDelay );
				
			}
			else
			{
				writer.Write( serialize.SpoutDelay );
				writer.Write( serialize.SpoutDuration );
				
			}
			
			
			
		}
		
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.HazardSpout target = (Paris.Game.Actor.Objects.HazardSpout)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.HazardSpoutReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\HazardSpoutSerializer.cs");
			
			#region Additional dependancies
			
			
			// A nested enum, named with '+' as reflection names a type declared inside another.
			deps.Add( "Paris.Game.Actor.Objects.HazardSpout+Directions" );
			
			
			
			#endregion
			
			
			return deps;
		}
	}
}
