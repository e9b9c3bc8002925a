// Engine stand-in: Layer, one layer of a playfield.
using Microsoft.Xna.Framework;

namespace Paris.Engine.Graphics.Playfield
{
	/// <summary>
	/// One layer of a playfield, drawn in the order of Playfield.LayerList.
	/// </summary>
	public class Layer
	{
		/// <summary>
		/// Hidden as the level sets it.
		/// </summary>
		public bool Hidden { get; set; }

		/// <summary>
		/// Hidden for now by the game, whatever the level says.
		/// </summary>
		public bool ForceHidden { get; set; }

		/// <summary>
		/// A colour the whole layer is tinted with, or null for none.
		/// </summary>
		public Color? ForcedTint { get; set; }
	}
}
