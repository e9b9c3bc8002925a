// Engine stand-in: Playfield, the layers of a scene: tiles, its collision tiles and its game objects.
using System.Collections.Generic;
using Paris.Engine.Physic;

namespace Paris.Engine.Graphics.Playfield
{
	/// <summary>
	/// The layers of a scene in drawing order, among them the collision layer and the layer of
	/// game objects.
	/// </summary>
	public class Playfield
	{
		/// <summary>
		/// The layers a playfield flash colours.
		/// </summary>
		[global::System.Flags]
		public enum FlashLayers
		{
			/// <summary>
			/// The layers behind the game objects.
			/// </summary>
			Background = 1 << 0,

			/// <summary>
			/// The layer of the game objects.
			/// </summary>
			Player = 1 << 1,

			/// <summary>
			/// The layers in front of the game objects.
			/// </summary>
			Foreground = 1 << 2,

			All = Background | Player | Foreground,
			Default = Background,
			Bottom = Background,
			LOWER = Background,
			BGTiles = Background,
			PLMask = Player,
		}

		public List<Layer> LayerList { get; private set; }

		public CollisionLayer CollisionLayer { get; private set; }

		public GameObjectLayer GOLayer { get; private set; }

		/// <summary>
		/// The layers drawn over everything are left out while set.
		/// </summary>
		public bool HideOverlayLayer { get; set; }

		/// <summary>
		/// A playfield of width by height collision tiles of tileScale pixels, with no other
		/// layer than the collision layer and the game objects.
		/// </summary>
		public Playfield(int width = 0, int height = 0, int tileScale = TileLayer.DefaultTileScale)
		{
			CollisionLayer = new CollisionLayer(width, height, tileScale);
			GOLayer = new GameObjectLayer();
			LayerList = new List<Layer> { CollisionLayer, GOLayer };
		}
	}
}
