// Engine stand-in: GameHUDReadWriter, the read-writer the displays' read-writers call first.
using System.Collections.Generic;
using System.IO;
using Paris.Engine;

namespace ParisSerializer
{
	/// <summary>
	/// A GameHUD stores nothing beyond the ParisObject fields; it makes the display when none is given.
	/// </summary>
	public class GameHUDReadWriter : ParisObjectReadWriter
	{
		public override string LinkedClass()
		{
			return "Paris.Engine.GameHUD";
		}

		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new GameHUD();
			}
			base.Read(reader, ref obj);
		}

		public override List<string> GetDendencies(object obj)
		{
			List<string> result = base.GetDendencies(obj);
			result.Add("ParisSerializer.GameHUDReadWriter");
			return result;
		}
	}
}
