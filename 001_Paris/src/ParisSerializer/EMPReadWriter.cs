/*
 * Reads and writes EMP objects by passing everything to the Actor2dReadWriter base; both mode
 * branches are empty, so an EMP adds no bytes of its own to the stream.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class EMPReadWriter : Actor2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.EMP";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// Builds an EMP when none is supplied, so the base read fills the right type and the
			// cast below holds.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.EMP();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.EMP serialize = (Paris.Game.Actor.Objects.EMP)obj;
			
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
			
			Paris.Game.Actor.Objects.EMP serialize = (Paris.Game.Actor.Objects.EMP)obj;
			
			if (ParisObject.SerializingInstances)
			{
				
				
			}
			else
			{
				
				
			}
			
			
			
		}
		
		/// <summary>
		/// Returns the base list plus this read/writer's name and its generator source path; no
		/// further dependencies are added.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.EMP target = (Paris.Game.Actor.Objects.EMP)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.EMPReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\EMPSerializer.cs");
			
			#region Additional dependancies
			
			
			#endregion
			
			
			return deps;
		}
	}
}
