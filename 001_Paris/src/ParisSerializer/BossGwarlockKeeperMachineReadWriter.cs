/*
 * Converts a BossGwarlockKeeperMachine to and from a binary stream and reports what it depends on.
 * Read and Write each hand the object to the Actor2dReadWriter base first. The stream therefore
 * holds the base data followed by twelve floats for this type. Both methods must keep those floats
 * in the same order, or every later value is read into the wrong field. The two
 * SerializingInstances branches are identical here, so the flag does not change this type's part
 * of the layout. GetDendencies extends the base list with two fixed entries.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Paris.Game.Actor;
using Paris;
using Paris.Engine;
using Microsoft.Xna.Framework;
using ParisSerializer;



namespace ParisSerializer
{
	public class BossGwarlockKeeperMachineReadWriter : Actor2dReadWriter
	{
		/// <summary>
		/// Returns the namespace-qualified name of the type that Read creates and Write casts to,
		/// as a plain string. Renaming or moving BossGwarlockKeeperMachine does not update this
		/// text.
		/// </summary>
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.BossGwarlockKeeperMachine";
		}

		/// <summary>
		/// Fills obj from the stream. When the caller passes null it first creates a
		/// BossGwarlockKeeperMachine, and because obj is passed by ref the caller gets that new
		/// instance back. A non-null obj of another type fails the cast below.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new BossGwarlockKeeperMachine();
				
			base.Read(reader, ref obj);
			BossGwarlockKeeperMachine _ParisObject = (BossGwarlockKeeperMachine)obj;
			
			// Reads 12 floats, 48 bytes after the base data. The order is BeamEndSpacingAbove,
			// BeamMidSpacingAbove, then X, Y, Z of BeamOffsetAbove, BeamStartSpacingAbove, then X,
			// Y, Z of GemOffset and of HelmetOffset. Each Vector3 is rebuilt from three separate
			// floats because Write stores it one component at a time.
			if (ParisObject.SerializingInstances)
			{
				
				_ParisObject.BeamEndSpacingAbove = reader.ReadSingle();
				_ParisObject.BeamMidSpacingAbove = reader.ReadSingle();
				{ float _x_BeamOffsetAbove = reader.ReadSingle(); float _y_BeamOffsetAbove = reader.ReadSingle(); float _z_BeamOffsetAbove = reader.ReadSingle(); _ParisObject.BeamOffsetAbove = new Vector3(_x_BeamOffsetAbove, _y_BeamOffsetAbove, _z_BeamOffsetAbove);}
				_ParisObject.BeamStartSpacingAbove = reader.ReadSingle();
				{ float _x_GemOffset = reader.ReadSingle(); float _y_GemOffset = reader.ReadSingle(); float _z_GemOffset = reader.ReadSingle(); _ParisObject.GemOffset = new Vector3(_x_GemOffset, _y_GemOffset, _z_GemOffset);}
				{ float _x_HelmetOffset = reader.ReadSingle(); float _y_HelmetOffset = reader.ReadSingle(); float _z_HelmetOffset = reader.ReadSingle(); _ParisObject.HelmetOffset = new Vector3(_x_HelmetOffset, _y_HelmetOffset, _z_HelmetOffset);} 
			}else{
				
				_ParisObject.BeamEndSpacingAbove = reader.ReadSingle();
				_ParisObject.BeamMidSpacingAbove = reader.ReadSingle();
				{ float _x_BeamOffsetAbove = reader.ReadSingle(); float _y_BeamOffsetAbove = reader.ReadSingle(); float _z_BeamOffsetAbove = reader.ReadSingle(); _ParisObject.BeamOffsetAbove = new Vector3(_x_BeamOffsetAbove, _y_BeamOffsetAbove, _z_BeamOffsetAbove);}
				_ParisObject.BeamStartSpacingAbove = reader.ReadSingle();
				{ float _x_GemOffset = reader.ReadSingle(); float _y_GemOffset = reader.ReadSingle(); float _z_GemOffset = reader.ReadSingle(); _ParisObject.GemOffset = new Vector3(_x_GemOffset, _y_GemOffset, _z_GemOffset);}
				{ float _x_HelmetOffset = reader.ReadSingle(); float _y_HelmetOffset = reader.ReadSingle(); float _z_HelmetOffset = reader.ReadSingle(); _ParisObject.HelmetOffset = new Vector3(_x_HelmetOffset, _y_HelmetOffset, _z_HelmetOffset);} 
			}
		}
		
		/// <summary>
		/// Writes the base fields before this type's fields so that the stream matches the order
		/// Read consumes. A Vector3 goes out as its X, Y and Z floats, four bytes each.
		/// </summary>
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			BossGwarlockKeeperMachine _ParisObject = (BossGwarlockKeeperMachine)obj;
			
			if (ParisObject.SerializingInstances)
			{
				
				writer.Write(_ParisObject.BeamEndSpacingAbove);
				writer.Write(_ParisObject.BeamMidSpacingAbove);
				writer.Write(_ParisObject.BeamOffsetAbove.X);
				writer.Write(_ParisObject.BeamOffsetAbove.Y);
				writer.Write(_ParisObject.BeamOffsetAbove.Z);
				writer.Write(_ParisObject.BeamStartSpacingAbove);
				writer.Write(_ParisObject.GemOffset.X);
				writer.Write(_ParisObject.GemOffset.Y);
				writer.Write(_ParisObject.GemOffset.Z);
				writer.Write(_ParisObject.HelmetOffset.X);
				writer.Write(_ParisObject.HelmetOffset.Y);
				writer.Write(_ParisObject.HelmetOffset.Z);
			}else{
				
				writer.Write(_ParisObject.BeamEndSpacingAbove);
				writer.Write(_ParisObject.BeamMidSpacingAbove);
				writer.Write(_ParisObject.BeamOffsetAbove.X);
				writer.Write(_ParisObject.BeamOffsetAbove.Y);
				writer.Write(_ParisObject.BeamOffsetAbove.Z);
				writer.Write(_ParisObject.BeamStartSpacingAbove);
				writer.Write(_ParisObject.GemOffset.X);
				writer.Write(_ParisObject.GemOffset.Y);
				writer.Write(_ParisObject.GemOffset.Z);
				writer.Write(_ParisObject.HelmetOffset.X);
				writer.Write(_ParisObject.HelmetOffset.Y);
				writer.Write(_ParisObject.HelmetOffset.Z);
			}
		}
		
		/// <summary>
		/// Takes the list from the base call and appends this read-writer's type name and a
		/// backslash-separated source path. This type adds no data-file entries because it has no
		/// string fields.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
            BossGwarlockKeeperMachine _ParisObject = (BossGwarlockKeeperMachine)obj;
            List<String> dependencies = base.GetDendencies(obj);

			
			dependencies.Add("ParisSerializer.BossGwarlockKeeperMachineReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGwarlockKeeperMachineSerializer.cs");
			
			return dependencies;
		}
		
	}//End base
}//End Namespace
