/*
 * Serializes HazardBouncySpikedBall objects: after the Actor2dReadWriter base, three floats follow
 * in the order Acceleration, RawDamage, Speed. The same three fields are stored in both modes, 12
 * bytes in all.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class HazardBouncySpikedBallReadWriter : Actor2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.HazardBouncySpikedBall";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// Creating the object before base.Read lets the base fill this instance, so the cast
			// below holds.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.HazardBouncySpikedBall();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.HazardBouncySpikedBall serialize = (Paris.Game.Actor.Objects.HazardBouncySpikedBall)obj;
			
			if (ParisObject.SerializingInstances)
			{
				// The order must match Write exactly; all three are floats, so swapping two would
				// still load without error but put the values in the wrong fields.
				serialize.Acceleration = reader.ReadSingle();
				serialize.RawDamage = reader.ReadSingle();
				serialize.Speed = reader.ReadSingle();
				
			}
			else
			{
				serialize.Acceleration = reader.ReadSingle();
				serialize.RawDamage = reader.ReadSingle();
				serialize.Speed = reader.ReadSingle();
				
			}
			
			
			
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			
			Paris.Game.Actor.Objects.HazardBouncySpikedBall serialize = (Paris.Game.Actor.Objects.HazardBouncySpikedBall)obj;
			
			if (ParisObject.SerializingInstances)
			{
				writer.Write( serialize.Acceleration );
				writer.Write( serialize.RawDamage );
				writer.Write( serialize.Speed );
				
			}
			else
			{
				writer.Write( serialize.Acceleration );
				writer.Write( serialize.RawDamage );
				writer.Write( serialize.Speed );
				
			}
			
			
			
		}
		
		/// <summary>
		/// Returns the base list plus this read/writer's name and its generator source path.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.HazardBouncySpikedBall target = (Paris.Game.Actor.Objects.HazardBouncySpikedBall)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.HazardBouncySpikedBallReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\HazardBouncySpikedBallSerializer.cs");
			
			#region Additional dependancies
			
			
			#endregion
			
			
			return deps;
		}
	}
}
