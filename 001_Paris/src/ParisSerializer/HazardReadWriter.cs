/*
 * Serializes Hazard objects: the AnimatedGameObjectReadWriter base goes first, then RawDamage as
 * one float in both modes. It is the base of the spike, spike trap and spout read/writers, so this
 * float sits before their own fields in each of those streams.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class HazardReadWriter : AnimatedGameObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.Hazard";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// Only creates a plain Hazard when no object was passed; the derived read/writers
			// create their own type first, so this is skipped for them.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.Hazard();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.Hazard serialize = (Paris.Game.Actor.Objects.Hazard)obj;
			
			if (ParisObject.SerializingInstances)
			{
				serialize.RawDamage = reader.ReadSingle();
				
			}
			else
			{
				serialize.RawDamage = reader.ReadSingle();
				
			}
			
			
			
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			
			Paris.Game.Actor.Objects.Hazard serialize = (Paris.Game.Actor.Objects.Hazard)obj;
			
			if (ParisObject.SerializingInstances)
			{
				writer.Write( serialize.RawDamage );
				
			}
			else
			{
				writer.Write( serialize.RawDamage );
				
			}
			
			
			
		}
		
		/// <summary>
		/// Subclasses call this and append to the returned list, so the entries added here come
		/// before theirs.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.Hazard target = (Paris.Game.Actor.Objects.Hazard)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.HazardReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\HazardSerializer.cs");
			
			#region Additional dependancies
			
			
			#endregion
			
			
			return deps;
		}
	}
}
