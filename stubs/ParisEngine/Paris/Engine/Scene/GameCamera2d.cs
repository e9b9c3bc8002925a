// Engine stand-in: GameCamera2d, a camera of a scene: what part of the world the screen shows.
using Microsoft.Xna.Framework;

namespace Paris.Engine.Scene
{
	/// <summary>
	/// A camera placed in a scene. Position is the top left of the view, Size its size in the
	/// world (the screen size divided by Zoom).
	/// </summary>
	public class GameCamera2d : GameObject2d
	{
		public GameCamera2d()
		{
			Size = Graphics.Renderer.DEFAULT_SCREEN_SIZE;
			Zoom = 1f;
		}

		public Vector2 Size { get; set; }

		public float Zoom { get; set; }

		/// <summary>
		/// The part of the world the camera shows.
		/// </summary>
		public Rectangle ViewZone
		{
			get { return new Rectangle((int)Position.X, (int)Position.Y, (int)Size.X, (int)Size.Y); }
		}
	}
}
