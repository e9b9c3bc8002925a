/*
 * Reads and writes a TextEditControl menu control in binary. It first delegates to the base
 * menu-object read-writer and then, only while ParisObject.SerializingInstances is set, handles
 * the edit control's own settings. Read and Write must list these fields in the same order,
 * because nothing in the stream marks where one field ends.
 */
using System.Collections.Generic;
using System.IO;
using Paris.Engine;
using Paris.Game.Menu;
using Paris.Game.Menu.Control;
using Microsoft.Xna.Framework;
namespace ParisSerializer
{
	public class TextEditControlReadWriter:MenuObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.Menu.Control.TextEditControl";
		}
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj==null)
				obj=new Paris.Game.Menu.Control.TextEditControl();

			base.Read(reader,ref obj);
			Paris.Game.Menu.Control.TextEditControl pobj=(Paris.Game.Menu.Control.TextEditControl)obj;
			if (ParisObject.SerializingInstances)
			{
				// Layout: one boolean, four Singles for cursor offset and size, an Int32 character
				// limit, four colour bytes in R, G, B, A order and an Int32 font, 29 bytes in all.
				pobj.AllowSpaces=reader.ReadBoolean();
				float vx=reader.ReadSingle();
				float vy=reader.ReadSingle();
				pobj.CursorOffset=new Microsoft.Xna.Framework.Vector2(vx,vy);
				float vx1=reader.ReadSingle();
				float vy1=reader.ReadSingle();
				pobj.CursorSize=new Microsoft.Xna.Framework.Vector2(vx1,vy1);
				pobj.MaxCharacters=reader.ReadInt32();
				byte r=reader.ReadByte();
				byte g=reader.ReadByte();
				byte b=reader.ReadByte();
				byte a=reader.ReadByte();
				pobj.TextColor=new Microsoft.Xna.Framework.Color(r,g,b,a);
				pobj.TextFont=(Paris.FontData.FontType)reader.ReadInt32();
			}
		}
		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer,obj);
			Paris.Game.Menu.Control.TextEditControl pobj=(Paris.Game.Menu.Control.TextEditControl)obj;
			if (ParisObject.SerializingInstances)
			{
				writer.Write(pobj.AllowSpaces);
				writer.Write(pobj.CursorOffset.X);
				writer.Write(pobj.CursorOffset.Y);
				writer.Write(pobj.CursorSize.X);
				writer.Write(pobj.CursorSize.Y);
				writer.Write(pobj.MaxCharacters);
				// Each colour channel is written as a single byte, matching the four ReadByte
				// calls in Read.
				writer.Write(pobj.TextColor.R);
				writer.Write(pobj.TextColor.G);
				writer.Write(pobj.TextColor.B);
				writer.Write(pobj.TextColor.A);
				writer.Write((int)pobj.TextFont);
			}
		}
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Menu.Control.TextEditControl pobj=(Paris.Game.Menu.Control.TextEditControl)obj;
			List<string> l=base.GetDendencies(obj);
			l.Add("ParisSerializer.TextEditControlReadWriter");
			l.Add(@"Paris\Game\ParisSerializer\Paris\Game\Menu\Control\TextEditControlSerializer.cs");
			// Names the nested FontType enum, whose value is stored as an Int32.
			l.Add("Paris.FontData+FontType");
			return l;
		}
	}
}
