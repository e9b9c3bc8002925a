/*
 * Converts a ParticleFX to and from a binary stream after FXReadWriter has handled the inherited
 * fields. Unlike most readers here, Read and Write handle the same fields in both branches of the
 * ParisObject.SerializingInstances test. Those fields are therefore present whatever the flag's
 * value, and so are those of every subclass that calls this reader as its base. Read and Write
 * must keep the same field order in both branches.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Paris;
using Paris.Engine;
using Paris.Game.Effects;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
	public class ParticleFXReadWriter : FXReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Effects.ParticleFX";
		}

		/// <summary>
		/// Creates a new ParticleFX only when obj is null. A subclass reader such as
		/// MenuPickupFXReadWriter passes its own instance, which is filled in place.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new ParticleFX();
			base.Read(reader, ref obj);
			ParticleFX obj_casted = (ParticleFX)obj;

			// These temporaries hold the X and Y of each Vector2 until both Singles are read. They
			// are reused for all three vectors.
			System.Single temp_float_read1 = 0f;
			System.Single temp_float_read2 = 0f;

			#region new code
			// This block is 62 bytes: five 4-byte values (20), two Booleans of 1 byte each (2),
			// two Vector2 (16), MovementRotation (4), a third Vector2 (8) and three Singles (12).
			if (ParisObject.SerializingInstances)
			{
				obj_casted.AngularAcceleration = reader.ReadSingle();
				obj_casted.AngularMaxSpeed = reader.ReadSingle();
				obj_casted.AngularStartSpeed = reader.ReadSingle();
				obj_casted.AnimationLoopCount = reader.ReadInt32();
				obj_casted.FadeOutDuration = reader.ReadSingle();
				// BinaryReader.ReadBoolean consumes one byte, matching the one byte BinaryWriter
				// writes for a bool.
				obj_casted.ForceCameraRelative = reader.ReadBoolean();
				obj_casted.IsParallaxWrapped = reader.ReadBoolean();
				temp_float_read1 = reader.ReadSingle();
				temp_float_read2 = reader.ReadSingle();
				obj_casted.MovementAcceleration = new Microsoft.Xna.Framework.Vector2(temp_float_read1, temp_float_read2);
				temp_float_read1 = reader.ReadSingle();
				temp_float_read2 = reader.ReadSingle();
				obj_casted.MovementMaxSpeed = new Microsoft.Xna.Framework.Vector2(temp_float_read1, temp_float_read2);
				obj_casted.MovementRotation = reader.ReadSingle();
				temp_float_read1 = reader.ReadSingle();
				temp_float_read2 = reader.ReadSingle();
				obj_casted.MovementStartSpeed = new Microsoft.Xna.Framework.Vector2(temp_float_read1, temp_float_read2);
				obj_casted.ParallaxFactor = reader.ReadSingle();
				// TimeLimitMax is stored before TimeLimitMin. Swapping the two reads without
				// changing Write would exchange the limits.
				obj_casted.TimeLimitMax = reader.ReadSingle();
				obj_casted.TimeLimitMin = reader.ReadSingle();
			}
			#endregion
			#region old code
			else
			{
				// This branch reads the same fields in the same order as the one above, so
				// flipping the flag leaves the layout unchanged.
				obj_casted.AngularAcceleration = reader.ReadSingle();
				obj_casted.AngularMaxSpeed = reader.ReadSingle();
				obj_casted.AngularStartSpeed = reader.ReadSingle();
				obj_casted.AnimationLoopCount = reader.ReadInt32();
				obj_casted.FadeOutDuration = reader.ReadSingle();
				obj_casted.ForceCameraRelative = reader.ReadBoolean();
				obj_casted.IsParallaxWrapped = reader.ReadBoolean();
				temp_float_read1 = reader.ReadSingle();
				temp_float_read2 = reader.ReadSingle();
				obj_casted.MovementAcceleration = new Microsoft.Xna.Framework.Vector2(temp_float_read1, temp_float_read2);
				temp_float_read1 = reader.ReadSingle();
				temp_float_read2 = reader.ReadSingle();
				obj_casted.MovementMaxSpeed = new Microsoft.Xna.Framework.Vector2(temp_float_read1, temp_float_read2);
				obj_casted.MovementRotation = reader.ReadSingle();
				temp_float_read1 = reader.ReadSingle();
				temp_float_read2 = reader.ReadSingle();
				obj_casted.MovementStartSpeed = new Microsoft.Xna.Framework.Vector2(temp_float_read1, temp_float_read2);
				obj_casted.ParallaxFactor = reader.ReadSingle();
				obj_casted.TimeLimitMax = reader.ReadSingle();
				obj_casted.TimeLimitMin = reader.ReadSingle();
			}
			#endregion
		}

		/// <summary>
		/// Writes the base fields first, then the same 62-byte block in either branch, mirroring
		/// Read.
		/// </summary>
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			ParticleFX obj_casted = (ParticleFX)obj;
			#region new code
			if (ParisObject.SerializingInstances)
			{
				writer.Write(obj_casted.AngularAcceleration);
				writer.Write(obj_casted.AngularMaxSpeed);
				writer.Write(obj_casted.AngularStartSpeed);
				writer.Write(obj_casted.AnimationLoopCount);
				writer.Write(obj_casted.FadeOutDuration);
				writer.Write(obj_casted.ForceCameraRelative);
				writer.Write(obj_casted.IsParallaxWrapped);
				writer.Write(obj_casted.MovementAcceleration.X);
				writer.Write(obj_casted.MovementAcceleration.Y);
				writer.Write(obj_casted.MovementMaxSpeed.X);
				writer.Write(obj_casted.MovementMaxSpeed.Y);
				writer.Write(obj_casted.MovementRotation);
				writer.Write(obj_casted.MovementStartSpeed.X);
				writer.Write(obj_casted.MovementStartSpeed.Y);
				writer.Write(obj_casted.ParallaxFactor);
				writer.Write(obj_casted.TimeLimitMax);
				writer.Write(obj_casted.TimeLimitMin);
			}
			#endregion
			#region old code
			else
			{
				// This branch writes the same sequence as the one above and must stay in step with
				// both read branches.
				writer.Write(obj_casted.AngularAcceleration);
				writer.Write(obj_casted.AngularMaxSpeed);
				writer.Write(obj_casted.AngularStartSpeed);
				writer.Write(obj_casted.AnimationLoopCount);
				writer.Write(obj_casted.FadeOutDuration);
				writer.Write(obj_casted.ForceCameraRelative);
				writer.Write(obj_casted.IsParallaxWrapped);
				writer.Write(obj_casted.MovementAcceleration.X);
				writer.Write(obj_casted.MovementAcceleration.Y);
				writer.Write(obj_casted.MovementMaxSpeed.X);
				writer.Write(obj_casted.MovementMaxSpeed.Y);
				writer.Write(obj_casted.MovementRotation);
				writer.Write(obj_casted.MovementStartSpeed.X);
				writer.Write(obj_casted.MovementStartSpeed.Y);
				writer.Write(obj_casted.ParallaxFactor);
				writer.Write(obj_casted.TimeLimitMax);
				writer.Write(obj_casted.TimeLimitMin);
			}
			#endregion
		}

		/// <summary>
		/// This class adds no asset paths, only this reader's name and its serializer source path
		/// on top of the base list.
		/// </summary>
		public override List<System.String> GetDendencies(object obj)
		{
			ParticleFX obj_casted = (ParticleFX)obj;
			List<string> deps = base.GetDendencies(obj);
			deps.Add("ParisSerializer.ParticleFXReadWriter");
			deps.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Effects\\ParticleFXSerializer.cs");
			return deps;
		}
	}
}
