/*
 * Reads and writes a CameraZoneTrigger. After the base trigger fields, and only in instance mode,
 * the CameraZone rectangle is stored as four 32-bit integers.
 */
namespace ParisSerializer
{
	using System.IO;
	using Paris;
	using Paris.Game;
	using Microsoft.Xna.Framework.Graphics;

	public class CameraZoneTriggerReadWriter : TriggerReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.CameraZoneTrigger";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Paris.Game.CameraZoneTrigger();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.CameraZoneTrigger)obj;

			// Outside instance mode nothing is read here, matching Write, which also skips the
			// zone.
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// The four ints arrive in the order Write emits them: X, Y, Width, Height. A zone
				// at (10, 20) sized 300 by 200 takes 16 bytes laid out as 10, 20, 300, 200.
				var temp_0 = reader.ReadInt32();
				var temp_1 = reader.ReadInt32();
				var temp_2 = reader.ReadInt32();
				var temp_3 = reader.ReadInt32();
				senum.CameraZone = new Microsoft.Xna.Framework.Rectangle(temp_0, temp_1, temp_2, temp_3);
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.CameraZoneTrigger)obj;
			
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				writer.Write(senum.CameraZone.X);
				writer.Write(senum.CameraZone.Y);
				writer.Write(senum.CameraZone.Width);
				writer.Write(senum.CameraZone.Height);
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{ 
			var senum = (Paris.Game.CameraZoneTrigger)obj;
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.CameraZoneTriggerReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\CameraZoneTriggerSerializer.cs");
			return result;
		}
		
	}
}
