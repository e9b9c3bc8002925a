using Microsoft.Xna.Framework;

namespace Paris.Game
{
	/// <summary>
	/// The game's fixed settings.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The size of the game's screen in pixels; the window shows it scaled.
		/// </summary>
		public static readonly Vector2 GAME_SCREENSIZE = new Vector2(480, 270);

		/// <summary>
		/// The window mode of new settings.
		/// </summary>
		public const bool FULLSCREEN = true;

		/// <summary>
		/// Positions travel as Vector2 in a 2D game.
		/// </summary>
		public const bool IS_3D_GAME = false;
	}
}
