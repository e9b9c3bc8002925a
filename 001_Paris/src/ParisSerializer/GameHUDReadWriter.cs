using System.Collections.Generic;
using System.IO;
using Paris.Game.HUD;

namespace ParisSerializer
{
	/// <summary>
	/// GameHUD adds no fields of its own, so only the GameObject2d data goes through the stream;
	/// the HUD read-writers derive from this one.
	/// </summary>
	public class GameHUDReadWriter : GameObject2dReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Game.HUD.GameHUD";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
				obj = new GameHUD();
			base.Read(reader, ref obj);
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
		}

		public override List<string> GetDendencies(object obj)
		{
			List<string> l = base.GetDendencies(obj);
			l.Add("ParisSerializer.GameHUDReadWriter");
			l.Add(@"Paris\Game\ParisSerializer\Paris\Game\HUD\GameHUDSerializer.cs");
			return l;
		}
	}
}
