/*
 * Serializes FreeFoodShop objects on top of the Actor2dReadWriter base. Four Vector3 values are
 * stored as three floats each, in X, Y, Z order, and rebuilt from locals on read. In instance mode
 * an item identifier is stored as a string between the second and third vector; the other mode
 * leaves it out, so the two layouts differ and a stream must be read in the same mode it was
 * written in. Within each mode Read and Write must keep their field sequences in step.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class FreeFoodShopReadWriter : Actor2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.FreeFoodShop";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// Builds the derived type first, so base.Read fills it and the cast below succeeds.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.FreeFoodShop();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.FreeFoodShop serialize = (Paris.Game.Actor.Objects.FreeFoodShop)obj;
			
			// Locals hold each component until all three are read, since each Vector3 is built in
			// one call.
			float x_BubbleOffset, y_BubbleOffset, z_BubbleOffset;
			float x_FoodSpawnOffset, y_FoodSpawnOffset, z_FoodSpawnOffset;
			float x_TopFallImpulse, y_TopFallImpulse, z_TopFallImpulse;
			float x_TopFallMaxSpeed, y_TopFallMaxSpeed, z_TopFallMaxSpeed;
			if (ParisObject.SerializingInstances)
			{
				// Instance layout is 3 floats, 3 floats, a length-prefixed string, 3 floats, 3
				// floats: 12 floats give 48 bytes, plus the string.
				x_BubbleOffset = reader.ReadSingle();
				y_BubbleOffset = reader.ReadSingle();
				z_BubbleOffset = reader.ReadSingle();
				serialize.BubbleOffset = new Vector3(x_BubbleOffset,y_BubbleOffset,z_BubbleOffset);
				
				x_FoodSpawnOffset = reader.ReadSingle();
				y_FoodSpawnOffset = reader.ReadSingle();
				z_FoodSpawnOffset = reader.ReadSingle();
				serialize.FoodSpawnOffset = new Vector3(x_FoodSpawnOffset,y_FoodSpawnOffset,z_FoodSpawnOffset);
				
				// FreeItem is rebuilt by passing the stored text to the ItemIdentifier
				// constructor; Write stores FreeItem.Key as text at this same position.
				serialize.FreeItem = new Paris.Game.Data.ItemIdentifier(reader.ReadString());
				
				x_TopFallImpulse = reader.ReadSingle();
				y_TopFallImpulse = reader.ReadSingle();
				z_TopFallImpulse = reader.ReadSingle();
				serialize.TopFallImpulse = new Vector3(x_TopFallImpulse,y_TopFallImpulse,z_TopFallImpulse);
				
				x_TopFallMaxSpeed = reader.ReadSingle();
				y_TopFallMaxSpeed = reader.ReadSingle();
				z_TopFallMaxSpeed = reader.ReadSingle();
				serialize.TopFallMaxSpeed = new Vector3(x_TopFallMaxSpeed,y_TopFallMaxSpeed,z_TopFallMaxSpeed);
				
			}
			else
			{
				// This branch reads only the 12 floats (48 bytes) and does not touch FreeItem.
				x_BubbleOffset = reader.ReadSingle();
				y_BubbleOffset = reader.ReadSingle();
				z_BubbleOffset = reader.ReadSingle();
				serialize.BubbleOffset = new Vector3(x_BubbleOffset,y_BubbleOffset,z_BubbleOffset);
				
				x_FoodSpawnOffset = reader.ReadSingle();
				y_FoodSpawnOffset = reader.ReadSingle();
				z_FoodSpawnOffset = reader.ReadSingle();
				serialize.FoodSpawnOffset = new Vector3(x_FoodSpawnOffset,y_FoodSpawnOffset,z_FoodSpawnOffset);
				
				x_TopFallImpulse = reader.ReadSingle();
				y_TopFallImpulse = reader.ReadSingle();
				z_TopFallImpulse = reader.ReadSingle();
				serialize.TopFallImpulse = new Vector3(x_TopFallImpulse,y_TopFallImpulse,z_TopFallImpulse);
				
				x_TopFallMaxSpeed = reader.ReadSingle();
				y_TopFallMaxSpeed = reader.ReadSingle();
				z_TopFallMaxSpeed = reader.ReadSingle();
				serialize.TopFallMaxSpeed = new Vector3(x_TopFallMaxSpeed,y_TopFallMaxSpeed,z_TopFallMaxSpeed);
				
			}
			
			
			
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			
			Paris.Game.Actor.Objects.FreeFoodShop serialize = (Paris.Game.Actor.Objects.FreeFoodShop)obj;
			
			if (ParisObject.SerializingInstances)
			{
				writer.Write(serialize.BubbleOffset.X);
				writer.Write(serialize.BubbleOffset.Y);
				writer.Write(serialize.BubbleOffset.Z);
				
				writer.Write(serialize.FoodSpawnOffset.X);
				writer.Write(serialize.FoodSpawnOffset.Y);
				writer.Write(serialize.FoodSpawnOffset.Z);
				
				// BinaryWriter puts a length prefix before the string, which ReadString on the
				// read side uses to find where the text ends.
				writer.Write( serialize.FreeItem.Key.ToString() );
				
				writer.Write(serialize.TopFallImpulse.X);
				writer.Write(serialize.TopFallImpulse.Y);
				writer.Write(serialize.TopFallImpulse.Z);
				
				writer.Write(serialize.TopFallMaxSpeed.X);
				writer.Write(serialize.TopFallMaxSpeed.Y);
				writer.Write(serialize.TopFallMaxSpeed.Z);
				
			}
			else
			{
				// No FreeItem here, matching the non-instance branch of Read.
				writer.Write(serialize.BubbleOffset.X);
				writer.Write(serialize.BubbleOffset.Y);
				writer.Write(serialize.BubbleOffset.Z);
				
				writer.Write(serialize.FoodSpawnOffset.X);
				writer.Write(serialize.FoodSpawnOffset.Y);
				writer.Write(serialize.FoodSpawnOffset.Z);
				
				writer.Write(serialize.TopFallImpulse.X);
				writer.Write(serialize.TopFallImpulse.Y);
				writer.Write(serialize.TopFallImpulse.Z);
				
				writer.Write(serialize.TopFallMaxSpeed.X);
				writer.Write(serialize.TopFallMaxSpeed.Y);
				writer.Write(serialize.TopFallMaxSpeed.Z);
				
			}
			
			
			
		}
		
		/// <summary>
		/// Adds only this read/writer's name and its generator source path; FreeItem's type is not
		/// listed.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.FreeFoodShop target = (Paris.Game.Actor.Objects.FreeFoodShop)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.FreeFoodShopReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\FreeFoodShopSerializer.cs");
			
			#region Additional dependancies
			
			
			#endregion
			
			
			return deps;
		}
	}
}
