/*
 * Reads and writes a PickControl menu control in binary form. Read and Write each pass the stream
 * to the base menu-object read-writer first. They then handle this control's own settings only
 * while ParisObject.SerializingInstances is set, so both sides must see the same flag value and
 * the same field order for the stream to line up. GetDendencies extends the base list with the
 * names this read-writer relies on.
 */
using System.Collections.Generic;
using System.IO;
using Paris.Engine;
using Paris.Game.Menu;
using Paris.Game.Menu.Control;
using Microsoft.Xna.Framework;
namespace ParisSerializer
{
	public class PickControlReadWriter:MenuObjectReadWriter
	{
		/// <summary>
		/// Gives the full type name of the control this read-writer serializes.
		/// </summary>
		public override string LinkedClass()
		{
			return "Paris.Game.Menu.Control.PickControl";
		}
		public override void Read(BinaryReader reader, ref object obj)
		{
			// A null target gets a fresh PickControl, and because obj is passed by ref, the caller
			// receives that instance.
			if (obj==null)
				obj=new Paris.Game.Menu.Control.PickControl();

			base.Read(reader,ref obj);
			Paris.Game.Menu.Control.PickControl pobj=(Paris.Game.Menu.Control.PickControl)obj;
			if (ParisObject.SerializingInstances)
			{
				// Fields are read in exactly the order Write emits them. With BinaryWriter sizes
				// this block is 31 bytes: three Int32 values, two Single values and eleven
				// one-byte booleans.
				pobj.ArrowPadding=reader.ReadInt32();
				pobj.CanMarkReadItem=reader.ReadBoolean();
				pobj.HideButton=reader.ReadBoolean();
				pobj.HideCards=reader.ReadBoolean();
				float vx=reader.ReadSingle();
				float vy=reader.ReadSingle();
				pobj.NameOffset=new Microsoft.Xna.Framework.Vector2(vx,vy);
				pobj.ShowCoresOnItem=reader.ReadBoolean();
				pobj.ShowDifficultyOnItem=reader.ReadBoolean();
				pobj.ShowEquipArrows=reader.ReadBoolean();
				pobj.ShowSelectedIconOnHover=reader.ReadBoolean();
				pobj.ShowValueOnItem=reader.ReadBoolean();
				pobj.ShowValueUnderSelectionName=reader.ReadBoolean();
				pobj.ToggleItems=reader.ReadBoolean();
				pobj.ToggleWithAccept=reader.ReadBoolean();
				pobj.ValueIconType=(Paris.Game.Menu.Control.PickControl.ValueIconTypes)reader.ReadInt32();
				pobj.WindowCount=reader.ReadInt32();
			}
		}
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer,obj);
			Paris.Game.Menu.Control.PickControl pobj=(Paris.Game.Menu.Control.PickControl)obj;
			if (ParisObject.SerializingInstances)
			{
				writer.Write(pobj.ArrowPadding);
				writer.Write(pobj.CanMarkReadItem);
				writer.Write(pobj.HideButton);
				writer.Write(pobj.HideCards);
				writer.Write(pobj.NameOffset.X);
				writer.Write(pobj.NameOffset.Y);
				writer.Write(pobj.ShowCoresOnItem);
				writer.Write(pobj.ShowDifficultyOnItem);
				writer.Write(pobj.ShowEquipArrows);
				writer.Write(pobj.ShowSelectedIconOnHover);
				writer.Write(pobj.ShowValueOnItem);
				writer.Write(pobj.ShowValueUnderSelectionName);
				writer.Write(pobj.ToggleItems);
				writer.Write(pobj.ToggleWithAccept);
				writer.Write((int)pobj.ValueIconType);
				writer.Write(pobj.WindowCount);
			}
		}
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Menu.Control.PickControl pobj=(Paris.Game.Menu.Control.PickControl)obj;
			List<string> l=base.GetDendencies(obj);
			l.Add("ParisSerializer.PickControlReadWriter");
			l.Add(@"Paris\Game\ParisSerializer\Paris\Game\Menu\Control\PickControlSerializer.cs");
			// The nested enum is named with the CLR '+' separator; ValueIconType travels in the
			// stream as its Int32 value.
			l.Add("Paris.Game.Menu.Control.PickControl+ValueIconTypes");
			return l;
		}
	}
}
