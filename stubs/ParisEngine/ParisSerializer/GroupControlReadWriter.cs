// Engine stand-in: GroupControlReadWriter, a group and the controls it holds.
using System.IO;
using Paris.Engine;
using Paris.Engine.Menu.Control;

namespace ParisSerializer
{
	/// <summary>
	/// After the base fields, the count of children and each child as in a menu file; their
	/// positions are from the group's.
	/// </summary>
	public class GroupControlReadWriter : MenuObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.Menu.Control.GroupControl";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new GroupControl();
			}
			base.Read(reader, ref obj);
			GroupControl group = (GroupControl)obj;
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				group.Add(GameMenuReadWriter.ReadControl(reader));
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			GroupControl group = (GroupControl)obj;
			writer.Write(group.Children.Count);
			foreach (MenuObject child in group.Children)
			{
				GameMenuReadWriter.WriteControl(writer, child);
			}
		}
	}
}
