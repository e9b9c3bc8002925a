// Engine stand-in: ColoredBoxControlReadWriter, a menu box's colour and size, after the controls it holds.
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine.Menu;

namespace ParisSerializer
{
	public class ColoredBoxControlReadWriter : GroupControlReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.Menu.ColoredBoxControl";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new ColoredBoxControl();
			}
			base.Read(reader, ref obj);
			ColoredBoxControl control = (ColoredBoxControl)obj;
			control.Color = new Color(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
			control.Size = new Vector2(reader.ReadSingle(), reader.ReadSingle());
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			ColoredBoxControl control = (ColoredBoxControl)obj;
			writer.Write(control.Color.R);
			writer.Write(control.Color.G);
			writer.Write(control.Color.B);
			writer.Write(control.Color.A);
			writer.Write(control.Size.X);
			writer.Write(control.Size.Y);
		}
	}
}
