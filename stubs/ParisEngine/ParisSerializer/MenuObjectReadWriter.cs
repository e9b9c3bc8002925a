// Engine stand-in: MenuObjectReadWriter, the fields every menu control stores before its own.
using System.IO;
using Paris.Engine;
using Microsoft.Xna.Framework;

namespace ParisSerializer
{
	/// <summary>
	/// Reads and writes a control's name, position and visibility; the read-writers of the
	/// controls call it first.
	/// </summary>
	public class MenuObjectReadWriter : BinaryReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.MenuObject";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new MenuObject();
			}
			MenuObject menuObject = (MenuObject)obj;
			menuObject.Name = reader.ReadString();
			menuObject.Position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
			menuObject.Visible = reader.ReadBoolean();
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			MenuObject menuObject = (MenuObject)obj;
			writer.Write(menuObject.Name == null ? "" : menuObject.Name);
			writer.Write(menuObject.Position.X);
			writer.Write(menuObject.Position.Y);
			writer.Write(menuObject.Position.Z);
			writer.Write(menuObject.Visible);
		}
	}
}
