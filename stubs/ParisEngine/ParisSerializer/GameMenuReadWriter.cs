// Engine stand-in: GameMenuReadWriter, the layout of a menu file.
using System;
using System.IO;
using Paris.Engine;
using Paris.Engine.Context;

namespace ParisSerializer
{
	/// <summary>
	/// A menu file holds instances (ParisObject.SerializingInstances is on while it is read or
	/// written): a count of controls, each written as the full name of its class followed
	/// by what the read-writer of that class (or of its nearest base class that has one)
	/// writes.
	/// </summary>
	public class GameMenuReadWriter : BinaryReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.GameMenu";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new GameMenu();
			}
			GameMenu menu = (GameMenu)obj;
			bool instances = ParisObject.SerializingInstances;
			ParisObject.SerializingInstances = true;
			try
			{
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					menu.ObjectList.Add(ReadControl(reader));
				}
			}
			finally
			{
				ParisObject.SerializingInstances = instances;
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			GameMenu menu = (GameMenu)obj;
			bool instances = ParisObject.SerializingInstances;
			ParisObject.SerializingInstances = true;
			try
			{
				writer.Write(menu.ObjectList.Count);
				foreach (MenuObject control in menu.ObjectList)
				{
					WriteControl(writer, control);
				}
			}
			finally
			{
				ParisObject.SerializingInstances = instances;
			}
		}

		public static MenuObject ReadControl(BinaryReader reader)
		{
			string typeName = reader.ReadString();
			Type type = ContextManager.FindType(typeName);
			if (type == null)
			{
				throw new InvalidDataException("Menu control of unknown class " + typeName);
			}
			object control = Activator.CreateInstance(type, true);
			ContextManager.GetReadWriter(type).Read(reader, ref control);
			return (MenuObject)control;
		}

		public static void WriteControl(BinaryWriter writer, MenuObject control)
		{
			writer.Write(control.GetType().FullName);
			ContextManager.GetReadWriter(control.GetType()).Write(writer, control);
		}
	}
}
