/*
 * Serializes a CutscenePlayer on top of GameObject2dReadWriter. In instance mode its CutscenePath
 * is stored as a length-prefixed string after the base fields, and GetDendencies adds a data path
 * for it.
 */
namespace ParisSerializer
{
	using System.IO;
	using Paris;
	using Paris.Game;
	using Paris.Game.Cutscenes;
	using Microsoft.Xna.Framework.Graphics;

	public class CutscenePlayerReadWriter : GameObject2dReadWriter
	{

		public override string LinkedClass()
		{
			return "Paris.Game.Cutscenes.CutscenePlayer";
		}
		
		public override void Read(BinaryReader reader, ref object obj)
		{
			if (obj == null)
			{
				obj = new Paris.Game.Cutscenes.CutscenePlayer();
			}
			base.Read(reader, ref obj);
			var senum = (Paris.Game.Cutscenes.CutscenePlayer)obj;

			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				senum.CutscenePath = reader.ReadString();
			}
		}

		public override void Write(BinaryWriter writer, object obj)
		{
			base.Write(writer, obj);
			var senum = (Paris.Game.Cutscenes.CutscenePlayer)obj;
			
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// Null is written as an empty string, so after a round trip the path is "" rather
				// than null.
				writer.Write((senum.CutscenePath == null ? "" : senum.CutscenePath));
			}
		}

		public override System.Collections.Generic.List<string> GetDendencies(object obj)
		{ 
			var senum = (Paris.Game.Cutscenes.CutscenePlayer)obj;
			var result = base.GetDendencies(obj);
			result.Add("ParisSerializer.CutscenePlayerReadWriter");
			result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Cutscenes\\CutscenePlayerSerializer.cs");
			// Only a non-empty path adds an entry; a path "a.b" becomes "Data\\a.b".
			if (senum.CutscenePath != null && senum.CutscenePath.Length > 0)
			{
				result.Add("Data\\" + senum.CutscenePath);
			}
			return result;
		}
		
	}
}
