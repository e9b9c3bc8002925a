/*
 * Serializes a BossMechanaryHand's movement floats, rectangle zone and flag to a binary stream and
 * lists its dependencies. Read and Write call EnemyReadWriter first, then process this type's
 * fields in a shared order. Unlike the other fields, IsHook appears only in the
 * SerializingInstances branch. A stream written with the flag set is therefore one byte longer per
 * object, and reader and writer must run with the same flag value.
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
	public class BossMechanaryHandReadWriter : EnemyReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Actor.BossMechanaryHand";
		}

		/// <summary>
		/// Fills obj, creating a BossMechanaryHand for a null argument and returning it through
		/// ref. The cast after base.Read requires obj to be this type.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new BossMechanaryHand();
				
			base.Read(reader, ref obj);
			BossMechanaryHand _ParisObject = (BossMechanaryHand)obj;
			
			// With the flag set, this reads 11 floats, four Int32 values for DetectZone (16 bytes)
			// and one Boolean byte, 61 bytes in all after the base data. The four integers are X,
			// Y, Width and Height, rebuilt into a Rectangle.
			if (ParisObject.SerializingInstances)
			{
				
				_ParisObject.AttackAccel = reader.ReadSingle();
				_ParisObject.AttackCooldown = reader.ReadSingle();
				_ParisObject.AttackDistance = reader.ReadSingle();
				_ParisObject.AttackSpeed = reader.ReadSingle();
				{ int _x_DetectZone = reader.ReadInt32(); int _y_DetectZone = reader.ReadInt32(); int _width_DetectZone = reader.ReadInt32(); int _height_DetectZone = reader.ReadInt32(); _ParisObject.DetectZone = new Rectangle(_x_DetectZone, _y_DetectZone, _width_DetectZone, _height_DetectZone);}
				_ParisObject.InitialCooldown = reader.ReadSingle();
				// IsHook sits between InitialCooldown and OpeningDuration, so it must be read at
				// exactly this point to keep the remaining six floats aligned.
				_ParisObject.IsHook = reader.ReadBoolean();
				_ParisObject.OpeningDuration = reader.ReadSingle();
				_ParisObject.PauseDecel = reader.ReadSingle();
				_ParisObject.PauseDuration = reader.ReadSingle();
				_ParisObject.ReturnAccel = reader.ReadSingle();
				_ParisObject.ReturnSpeed = reader.ReadSingle();
				_ParisObject.WarningDuration = reader.ReadSingle(); 
			}else{
				
				_ParisObject.AttackAccel = reader.ReadSingle();
				_ParisObject.AttackCooldown = reader.ReadSingle();
				_ParisObject.AttackDistance = reader.ReadSingle();
				_ParisObject.AttackSpeed = reader.ReadSingle();
				{ int _x_DetectZone = reader.ReadInt32(); int _y_DetectZone = reader.ReadInt32(); int _width_DetectZone = reader.ReadInt32(); int _height_DetectZone = reader.ReadInt32(); _ParisObject.DetectZone = new Rectangle(_x_DetectZone, _y_DetectZone, _width_DetectZone, _height_DetectZone);}
				// No IsHook byte is read in this branch, so OpeningDuration comes straight after
				// InitialCooldown and IsHook keeps whatever value the object already held. The
				// branch reads 60 bytes after the base data.
				_ParisObject.InitialCooldown = reader.ReadSingle();
				_ParisObject.OpeningDuration = reader.ReadSingle();
				_ParisObject.PauseDecel = reader.ReadSingle();
				_ParisObject.PauseDuration = reader.ReadSingle();
				_ParisObject.ReturnAccel = reader.ReadSingle();
				_ParisObject.ReturnSpeed = reader.ReadSingle();
				_ParisObject.WarningDuration = reader.ReadSingle(); 
			}
		}
		
		/// <summary>
		/// Writes the base data first, then this type's fields in the order Read uses. IsHook is
		/// included only when SerializingInstances is set, matching the two read layouts.
		/// </summary>
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			BossMechanaryHand _ParisObject = (BossMechanaryHand)obj;
			
			if (ParisObject.SerializingInstances)
			{
				
				writer.Write(_ParisObject.AttackAccel);
				writer.Write(_ParisObject.AttackCooldown);
				writer.Write(_ParisObject.AttackDistance);
				writer.Write(_ParisObject.AttackSpeed);
				// DetectZone is stored as four 4-byte integers in X, Y, Width, Height order, which
				// is the order Read passes to the Rectangle constructor.
				writer.Write(_ParisObject.DetectZone.X);
				writer.Write(_ParisObject.DetectZone.Y);
				writer.Write(_ParisObject.DetectZone.Width);
				writer.Write(_ParisObject.DetectZone.Height);
				writer.Write(_ParisObject.InitialCooldown);
				// BinaryWriter writes a bool as one byte. That byte exists only in this branch,
				// and the matching ReadBoolean is likewise only in the flagged read branch.
				writer.Write(_ParisObject.IsHook);
				writer.Write(_ParisObject.OpeningDuration);
				writer.Write(_ParisObject.PauseDecel);
				writer.Write(_ParisObject.PauseDuration);
				writer.Write(_ParisObject.ReturnAccel);
				writer.Write(_ParisObject.ReturnSpeed);
				writer.Write(_ParisObject.WarningDuration);
			}else{
				
				writer.Write(_ParisObject.AttackAccel);
				writer.Write(_ParisObject.AttackCooldown);
				writer.Write(_ParisObject.AttackDistance);
				writer.Write(_ParisObject.AttackSpeed);
				writer.Write(_ParisObject.DetectZone.X);
				writer.Write(_ParisObject.DetectZone.Y);
				writer.Write(_ParisObject.DetectZone.Width);
				writer.Write(_ParisObject.DetectZone.Height);
				writer.Write(_ParisObject.InitialCooldown);
				writer.Write(_ParisObject.OpeningDuration);
				writer.Write(_ParisObject.PauseDecel);
				writer.Write(_ParisObject.PauseDuration);
				writer.Write(_ParisObject.ReturnAccel);
				writer.Write(_ParisObject.ReturnSpeed);
				writer.Write(_ParisObject.WarningDuration);
			}
		}
		
		/// <summary>
		/// Appends this read-writer's type name and a backslash-separated source path to the base
		/// list. It adds no data files because the type has no string fields.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
            BossMechanaryHand _ParisObject = (BossMechanaryHand)obj;
            List<String> dependencies = base.GetDendencies(obj);

			
			dependencies.Add("ParisSerializer.BossMechanaryHandReadWriter");
			dependencies.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossMechanaryHandSerializer.cs");
			
			return dependencies;
		}
		
	}//End base
}//End Namespace
