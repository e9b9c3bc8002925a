// Engine stand-in: GameConstants, the names of the game's main contexts, as type names the context manager finds by reflection.
namespace Paris.Engine.Context
{
	/// <summary>
	/// Context names that SwitchToContext and Preload accept. The engine cannot see the game's
	/// types, so each is the full name of a game class.
	/// </summary>
	public static class GameConstants
	{
		public const string PROJECT_INTRO_MENU = "Paris.Game.Menu.IntroCutscene";
		public const string PROJECT_MAIN_MENU = "Paris.Game.Menu.TitleScreen";
		public const string PROJECT_GAME_CONTEXT = "Paris.SPGameContext";
	}
}
