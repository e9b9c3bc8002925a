// Engine stand-in: SelectionMenuControlReadWriter, the layout of a selection list; its entries are added by code.
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine.Menu.Control;

namespace ParisSerializer
{
	public class SelectionMenuControlReadWriter : MenuObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.Menu.Control.SelectionMenuControl";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new SelectionMenuControl();
			}
			base.Read(reader, ref obj);
			SelectionMenuControl control = (SelectionMenuControl)obj;
			control.Offset = new Vector2(reader.ReadSingle(), reader.ReadSingle());
			control.Centered = reader.ReadBoolean();
			control.MoveSound = reader.ReadInt32();
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			SelectionMenuControl control = (SelectionMenuControl)obj;
			writer.Write(control.Offset.X);
			writer.Write(control.Offset.Y);
			writer.Write(control.Centered);
			writer.Write(control.MoveSound);
		}
	}
}
