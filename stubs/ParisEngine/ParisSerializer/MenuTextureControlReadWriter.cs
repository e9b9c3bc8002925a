// Engine stand-in: MenuTextureControlReadWriter, a menu texture's path and tint.
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine.Menu.Control;

namespace ParisSerializer
{
	public class MenuTextureControlReadWriter : MenuObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.Menu.Control.MenuTextureControl";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new MenuTextureControl();
			}
			base.Read(reader, ref obj);
			MenuTextureControl control = (MenuTextureControl)obj;
			control.TexturePath = reader.ReadString();
			control.Color = new Color(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			MenuTextureControl control = (MenuTextureControl)obj;
			writer.Write(control.TexturePath == null ? "" : control.TexturePath);
			writer.Write(control.Color.R);
			writer.Write(control.Color.G);
			writer.Write(control.Color.B);
			writer.Write(control.Color.A);
		}
	}
}
