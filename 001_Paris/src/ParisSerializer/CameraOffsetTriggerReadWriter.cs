/*
 * Serializes a CameraOffsetTrigger as its base trigger fields. Only while
 * ParisObject.SerializingInstances is set, these are followed by the CameraOffset enum stored as a
 * 32-bit integer. Outside that mode nothing beyond the base fields is read or written.
 */
namespace ParisSerializer
{
	using System.IO;
	using Paris;
	using Paris.Game;
	using Microsoft.Xna.Framework.Graphics;

	public class CameraOffsetTriggerReadWriter : TriggerReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.CameraOffsetTrigger";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Paris.Game.CameraOffsetTrigger();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.CameraOffsetTrigger)obj;

			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// The int is cast straight to OffsetPosition, so a value with no matching member
				// is kept as is.
				senum.CameraOffset = (Paris.Game.CameraOffsetTrigger.OffsetPosition)reader.ReadInt32();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.CameraOffsetTrigger)obj;
			
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				writer.Write((int)senum.CameraOffset);
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{ 
			var senum = (Paris.Game.CameraOffsetTrigger)obj;
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.CameraOffsetTriggerReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\CameraOffsetTriggerSerializer.cs");
			// The nested enum is listed under its runtime name, with '+' between the outer and
			// inner type.
			result.Add("Paris.Game.CameraOffsetTrigger+OffsetPosition");
			return result;
		}
		
	}
}
