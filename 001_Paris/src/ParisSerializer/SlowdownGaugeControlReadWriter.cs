/*
 * Reads and writes a SlowdownGaugeControl menu control in binary by deferring to the base
 * menu-object read-writer. This control stores no fields of its own, so its stream layout is
 * whatever the base writes. When given null, Read creates the control and returns it through the
 * ref argument.
 */
using System.Collections.Generic;
using System.IO;
using Paris.Engine;
using Paris.Game.Menu;
using Paris.Game.Menu.Control;
using Microsoft.Xna.Framework;
namespace ParisSerializer
{
	public class SlowdownGaugeControlReadWriter:MenuObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Menu.Control.SlowdownGaugeControl";
		}
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj==null)
				obj=new Paris.Game.Menu.Control.SlowdownGaugeControl();

			base.Read(reader,ref obj);
			Paris.Game.Menu.Control.SlowdownGaugeControl pobj=(Paris.Game.Menu.Control.SlowdownGaugeControl)obj;
			if (ParisObject.SerializingInstances)
			{
			}
		}
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer,obj);
			Paris.Game.Menu.Control.SlowdownGaugeControl pobj=(Paris.Game.Menu.Control.SlowdownGaugeControl)obj;
			if (ParisObject.SerializingInstances)
			{
			}
		}
		/// <summary>
		/// Adds this read-writer's type name and its source path to the base dependency list.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Menu.Control.SlowdownGaugeControl pobj=(Paris.Game.Menu.Control.SlowdownGaugeControl)obj;
			List<string> l=base.GetDendencies(obj);
			l.Add("ParisSerializer.SlowdownGaugeControlReadWriter");
			l.Add(@"Paris\Game\ParisSerializer\Paris\Game\Menu\Control\SlowdownGaugeControlSerializer.cs");
			return l;
		}
	}
}
