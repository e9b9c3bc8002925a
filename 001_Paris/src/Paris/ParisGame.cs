using System;
using System.IO;
using Microsoft.Xna.Framework;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.System.Localisation;
using Paris.Game;
using Paris.Game.Controller;
using Paris.Game.Data;
using Paris.System.Input;

namespace Paris
{
	/// <summary>
	/// The program's start: reads the flags the launcher passes (-windowed, -nosound, ...), sets up the
	/// saves, strings and game data, and runs the game from the logo screen.
	/// </summary>
	public class ParisGame : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// The strings file, keyed by LocID, in the content folder.
		/// </summary>
		private const string STRINGS_FILE = "Strings.txt";

		/// <summary>
		/// The flags given on the command line.
		/// </summary>
		public static ParamFlag Params;

		/// <summary>
		/// Set when the settings ask for the other window mode; the next update toggles full screen.
		/// </summary>
		public static bool ShouldToggle;

		private readonly string[] args;
		private readonly GraphicsDeviceManager graphics;
		private GameContextManager contextManager;

		public ParisGame(string[] args)
		{
			this.args = args;
			Params = ParseParams(args);
			graphics = new GraphicsDeviceManager(this);
			graphics.SynchronizeWithVerticalRetrace = (Params & ParamFlag.DisableVSync) == 0;
			// Without a fixed step every update is followed by one draw.
			IsFixedTimeStep = (Params & (ParamFlag.ForceDraw | ParamFlag.DisableVSync)) == 0;
			SettingsSaveGame.StartWindowed = (Params & ParamFlag.Windowed) != 0;
		}

		/// <summary>
		/// Each argument of the form -name, where name is a ParamFlag member in any case, sets that flag;
		/// anything else (the launcher's extra parameters) is left to whoever reads it.
		/// </summary>
		public static ParamFlag ParseParams(string[] args)
		{
			ParamFlag flags = ParamFlag.None;
			foreach (string arg in args)
			{
				ParamFlag flag;
				if (arg.Length > 1 && arg[0] == '-' && char.IsLetter(arg[1]) && Enum.TryParse(arg.Substring(1), true, out flag) && Enum.IsDefined(typeof(ParamFlag), flag))
				{
					flags |= flag;
				}
			}
			return flags;
		}

		protected override void Initialize()
		{
			base.Initialize();

			contextManager = new GameContextManager(this);
			AudioManager.Singleton.NoSound = (Params & ParamFlag.NoSound) != 0;
			LocManager.Singleton.NameOf = id => ((LocID)id).ToString();
			LocManager.Singleton.Load(Path.Combine(contextManager.ContentRoot, STRINGS_FILE));
			CheatManager.Singleton.SetFromCommandLine(args, typeof(GameCheats));

			PlayerManager.Singleton.ControllerType = typeof(PlayerController);
			InputManager.KeyboardCfg = new PlayerController.MKKeyboardConfig();
			AchievementManager.Singleton.Count = (int)AchievementID.Count;

			// The game saves are laid out by the data lists.
			GameInfo.Singleton.Init();

			// Slot 0 holds the settings, slot 1 the trophies, slots 2 to 4 the game saves.
			SaveSystemBase saves = SaveSystemBase.Singleton;
			LeaderboardManagerBase.Singleton.ScoresFile = Path.Combine(saves.Folder, "Scores.txt");
			saves.Add(new SettingsSaveGame());
			saves.Add(new SaveBase());
			for (int slot = 0; slot < 3; slot++)
			{
				saves.Add(new SaveGame(0) { SaveSlot = slot });
			}
			saves.Update();
			if ((Params & ParamFlag.Windowed) != 0)
			{
				// A forced windowed start wins over a full screen setting.
				ShouldToggle = false;
			}

			contextManager.Init();
			contextManager.SwitchToContext(typeof(LogoScreen).AssemblyQualifiedName, 0f, Color.Black);
		}

		protected override void Update(GameTime gameTime)
		{
			if (ShouldToggle)
			{
				ShouldToggle = false;
				Renderer.Singleton.Fullscreen = !Renderer.Singleton.Fullscreen;
			}
			contextManager.Update(gameTime);
			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime)
		{
			contextManager.Draw(gameTime);
			base.Draw(gameTime);
		}

		public static void Main(string[] args)
		{
			using (ParisGame game = new ParisGame(args))
			{
				game.Run();
			}
		}
	}
}
