/*
 * Serializes HazardPiston objects entirely through HazardSpoutReadWriter; both mode branches are
 * empty, so a piston's stream has exactly a spout's layout.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class HazardPistonReadWriter : HazardSpoutReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.HazardPiston";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// Builds the HazardPiston first; otherwise HazardSpoutReadWriter.Read would create a
			// HazardSpout, and the cast below to HazardPiston would throw.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.HazardPiston();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.HazardPiston serialize = (Paris.Game.Actor.Objects.HazardPiston)obj;
			
			if (ParisObject.SerializingInstances)
			{
				
				
			}
			else
			{
				
				
			}
			
			
			
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			
			Paris.Game.Actor.Objects.HazardPiston serialize = (Paris.Game.Actor.Objects.HazardPiston)obj;
			
			if (ParisObject.SerializingInstances)
			{
				
				
			}
			else
			{
				
				
			}
			
			
			
		}
		
		/// <summary>
		/// Adds this read/writer's name and its generator source path to the list built by the
		/// spout and hazard read/writers.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.HazardPiston target = (Paris.Game.Actor.Objects.HazardPiston)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.HazardPistonReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\HazardPistonSerializer.cs");
			
			#region Additional dependancies
			
			
			#endregion
			
			
			return deps;
		}
	}
}
