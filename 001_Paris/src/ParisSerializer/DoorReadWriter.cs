/*
 * Reads and writes Door objects after the Actor2d base fields, using two layouts chosen by
 * ParisObject.SerializingInstances. In instance mode eighteen primitive values are stored,
 * including direction, stash and shielding flags. Otherwise only tube spacing, the two rectangles,
 * MaxHP and UnshieldDelay are stored. Read and Write keep the same field order within each layout,
 * so a stream only reads correctly with the flag set as it was when written.
 */
namespace ParisSerializer
{
	using System.IO;
	using Paris;
	using Paris.Game;
	using Microsoft.Xna.Framework.Graphics;

	public class DoorReadWriter : Actor2dReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.Door";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Paris.Game.Door();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.Door)obj;

			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// Direction is an int32 cast to PathDirections without a range check. The whole
				// instance layout is twelve 32-bit ints, five one-byte booleans and one float: 57
				// bytes after the base fields.
				senum.Direction = (Paris.PathDirections)reader.ReadInt32();
				senum.DisabledTubeSpacing = reader.ReadInt32();
				senum.HasSecretStash = reader.ReadBoolean();
				var temp_0 = reader.ReadInt32();
				var temp_1 = reader.ReadInt32();
				var temp_2 = reader.ReadInt32();
				var temp_3 = reader.ReadInt32();
				senum.InteractionArea = new Microsoft.Xna.Framework.Rectangle(temp_0, temp_1, temp_2, temp_3);
				senum.IsAlwaysShielded = reader.ReadBoolean();
				senum.IsDecoration = reader.ReadBoolean();
				senum.MaxHP = reader.ReadInt32();
				var temp_4 = reader.ReadInt32();
				var temp_5 = reader.ReadInt32();
				var temp_6 = reader.ReadInt32();
				var temp_7 = reader.ReadInt32();
				senum.ObstructionArea = new Microsoft.Xna.Framework.Rectangle(temp_4, temp_5, temp_6, temp_7);
				senum.StashAlwaysShielded = reader.ReadBoolean();
				senum.StashStartBroken = reader.ReadBoolean();
				senum.TubeRepetitions = reader.ReadInt32();
				senum.UnshieldDelay = reader.ReadSingle();
			}
			else
			{
				// The non-instance layout holds DisabledTubeSpacing, both rectangles as X, Y,
				// Width, Height, MaxHP and UnshieldDelay. That is ten ints plus a float, 44 bytes.
				// The flag and stash fields are not assigned by this branch.
				senum.DisabledTubeSpacing = reader.ReadInt32();
				var temp_0 = reader.ReadInt32();
				var temp_1 = reader.ReadInt32();
				var temp_2 = reader.ReadInt32();
				var temp_3 = reader.ReadInt32();
				senum.InteractionArea = new Microsoft.Xna.Framework.Rectangle(temp_0, temp_1, temp_2, temp_3);
				senum.MaxHP = reader.ReadInt32();
				var temp_4 = reader.ReadInt32();
				var temp_5 = reader.ReadInt32();
				var temp_6 = reader.ReadInt32();
				var temp_7 = reader.ReadInt32();
				senum.ObstructionArea = new Microsoft.Xna.Framework.Rectangle(temp_4, temp_5, temp_6, temp_7);
				senum.UnshieldDelay = reader.ReadSingle();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.Door)obj;
			
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// This order is the contract with Read. Inserting or moving a field without
				// changing Read the same way shifts every later value.
				writer.Write((int)senum.Direction);
				writer.Write(senum.DisabledTubeSpacing);
				writer.Write(senum.HasSecretStash);
				writer.Write(senum.InteractionArea.X);
				writer.Write(senum.InteractionArea.Y);
				writer.Write(senum.InteractionArea.Width);
				writer.Write(senum.InteractionArea.Height);
				writer.Write(senum.IsAlwaysShielded);
				writer.Write(senum.IsDecoration);
				writer.Write(senum.MaxHP);
				writer.Write(senum.ObstructionArea.X);
				writer.Write(senum.ObstructionArea.Y);
				writer.Write(senum.ObstructionArea.Width);
				writer.Write(senum.ObstructionArea.Height);
				writer.Write(senum.StashAlwaysShielded);
				writer.Write(senum.StashStartBroken);
				writer.Write(senum.TubeRepetitions);
				writer.Write(senum.UnshieldDelay);
			}
			else
			{
				writer.Write(senum.DisabledTubeSpacing);
				writer.Write(senum.InteractionArea.X);
				writer.Write(senum.InteractionArea.Y);
				writer.Write(senum.InteractionArea.Width);
				writer.Write(senum.InteractionArea.Height);
				writer.Write(senum.MaxHP);
				writer.Write(senum.ObstructionArea.X);
				writer.Write(senum.ObstructionArea.Y);
				writer.Write(senum.ObstructionArea.Width);
				writer.Write(senum.ObstructionArea.Height);
				writer.Write(senum.UnshieldDelay);
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{ 
			var senum = (Paris.Game.Door)obj;
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.DoorReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\DoorSerializer.cs");
			// Listed alongside the enum that Direction is stored as.
			result.Add("Paris.PathDirections");
			return result;
		}
		
	}
}
