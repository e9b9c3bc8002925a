// Engine stand-in: Scene2d, a level or screen: its playfield, its game objects and its cameras.
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;

namespace Paris.Engine.Scene
{
	/// <summary>
	/// A scene: the playfield with its layers and the game objects of its object layer, the
	/// cameras that show it. One scene is the active one.
	/// </summary>
	public class Scene2d
	{
		public Scene2d(Playfield playfield)
		{
			Playfield = playfield;
		}

		/// <summary>
		/// The scene being played.
		/// </summary>
		public static Scene2d Active { get; set; }

		public Playfield Playfield { get; private set; }

		public GameCamera2d CurrentCamera { get; set; }

		/// <summary>
		/// The area of the world the playfield covers.
		/// </summary>
		public Rectangle PlayfieldBounds
		{
			get
			{
				CollisionLayer layer = Playfield.CollisionLayer;
				return new Rectangle(0, 0, layer.Width * layer.TileScale, layer.Height * layer.TileScale);
			}
		}
	}
}
