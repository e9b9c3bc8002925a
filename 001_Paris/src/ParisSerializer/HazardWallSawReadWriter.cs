/*
 * Serializes HazardWallSaw objects after the Actor2dReadWriter data. Instance mode stores two
 * floats, a Rectangle as four int32 values, another float, three booleans and a final float; the
 * other mode stores only ContactDamage, MovementSpeed and PauseDuration. Because the sequences
 * differ, Read and Write must agree on ParisObject.SerializingInstances.
 */
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;

namespace ParisSerializer
{
	public class HazardWallSawReadWriter : Actor2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.Objects.HazardWallSaw";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			// Created first so base.Read fills a HazardWallSaw and the cast below succeeds.
			if (obj == null)
			{
				
				obj = new Paris.Game.Actor.Objects.HazardWallSaw();
				
			}
			
			
			base.Read(reader, ref obj);
			
			
			Paris.Game.Actor.Objects.HazardWallSaw serialize = (Paris.Game.Actor.Objects.HazardWallSaw)obj;
			
			// Rectangle parts are read into locals in X, Y, Width, Height order and combined once
			// all four are in.
			int x_MovementZone, y_MovementZone, width_MovementZone, height_MovementZone;
			if (ParisObject.SerializingInstances)
			{
				serialize.ContactDamage = reader.ReadSingle();
				serialize.MovementSpeed = reader.ReadSingle();
				
				// Four ints take 16 bytes; with four floats (16 bytes) and three bools the
				// instance block totals 16 + 16 + 3 = 35 bytes.
				x_MovementZone = reader.ReadInt32();
				y_MovementZone = reader.ReadInt32();
				width_MovementZone = reader.ReadInt32();
				height_MovementZone = reader.ReadInt32();
				serialize.MovementZone = new Rectangle(x_MovementZone,y_MovementZone,width_MovementZone,height_MovementZone);
				
				serialize.PauseDuration = reader.ReadSingle();
				serialize.Rotate90 = reader.ReadBoolean();
				serialize.StartMovingForward = reader.ReadBoolean();
				serialize.StartUpsideDown = reader.ReadBoolean();
				serialize.TurningMargin = reader.ReadSingle();
				
			}
			else
			{
				// 12 bytes here: three floats in the same relative order as in instance mode,
				// without the zone, flags and margin between them.
				serialize.ContactDamage = reader.ReadSingle();
				serialize.MovementSpeed = reader.ReadSingle();
				serialize.PauseDuration = reader.ReadSingle();
				
			}
			
			
			
		}
		
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			
			Paris.Game.Actor.Objects.HazardWallSaw serialize = (Paris.Game.Actor.Objects.HazardWallSaw)obj;
			
			if (ParisObject.SerializingInstances)
			{
				writer.Write( serialize.ContactDamage );
				writer.Write( serialize.MovementSpeed );
				
				// Order must match the four ReadInt32 calls in Read.
				writer.Write(serialize.MovementZone .X);
				writer.Write(serialize.MovementZone .Y);
				writer.Write(serialize.MovementZone .Width);
				writer.Write(serialize.MovementZone .Height);
				
				writer.Write( serialize.PauseDuration );
				writer.Write( serialize.Rotate90 );
				writer.Write( serialize.StartMovingForward );
				writer.Write( serialize.StartUpsideDown );
				writer.Write( serialize.TurningMargin );
				
			}
			else
			{
				writer.Write( serialize.ContactDamage );
				writer.Write( serialize.MovementSpeed );
				writer.Write( serialize.PauseDuration );
				
			}
			
			
			
		}
		
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.Objects.HazardWallSaw target = (Paris.Game.Actor.Objects.HazardWallSaw)obj;
			
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.HazardWallSawReadWriter");
			deps.Add( "Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\HazardWallSawSerializer.cs");
			
			#region Additional dependancies
			
			
			#endregion
			
			
			return deps;
		}
	}
}
