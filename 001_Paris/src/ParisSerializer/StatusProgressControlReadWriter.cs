/*
 * Reads and writes a StatusProgressControl menu control in binary by handing the stream to the
 * base menu-object read-writer. The control adds nothing of its own, so the bytes read and written
 * are exactly the base layout. When given null, Read builds a new control and passes it back
 * through the ref argument.
 */
using System.Collections.Generic;
using System.IO;
using Paris.Engine;
using Paris.Game.Menu;
using Paris.Game.Menu.Control;
using Microsoft.Xna.Framework;
namespace ParisSerializer
{
	public class StatusProgressControlReadWriter:MenuObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Menu.Control.StatusProgressControl";
		}
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj==null)
				obj=new Paris.Game.Menu.Control.StatusProgressControl();

			base.Read(reader,ref obj);
			Paris.Game.Menu.Control.StatusProgressControl pobj=(Paris.Game.Menu.Control.StatusProgressControl)obj;
			if (ParisObject.SerializingInstances)
			{
			}
		}
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer,obj);
			Paris.Game.Menu.Control.StatusProgressControl pobj=(Paris.Game.Menu.Control.StatusProgressControl)obj;
			if (ParisObject.SerializingInstances)
			{
			}
		}
		/// <summary>
		/// Extends the base dependencies with this read-writer's type name and source path.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Menu.Control.StatusProgressControl pobj=(Paris.Game.Menu.Control.StatusProgressControl)obj;
			List<string> l=base.GetDendencies(obj);
			l.Add("ParisSerializer.StatusProgressControlReadWriter");
			l.Add(@"Paris\Game\ParisSerializer\Paris\Game\Menu\Control\StatusProgressControlSerializer.cs");
			return l;
		}
	}
}
