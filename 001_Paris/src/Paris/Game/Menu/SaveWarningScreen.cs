/*
 * Shows the save warning menu until six seconds pass or anyone presses input, then switches to the
 * intro, or to the main menu when the SkipIntro cheat is active.
 */
using Microsoft.Xna.Framework;

using Paris.Engine.Context;
using Paris.System.Input;

using NLog;

namespace Paris.Game.Menu
{
	/// <summary>
	/// This doesn't really do anything, it's just a warning screen about the save message
	/// </summary>
	public class SaveWarningScreen : MenuBase
	{
		private const string GAME_MENU = "Menu\\Project\\SaveWarning";

        /// <summary>
        /// Seconds left before the screen moves on; counted down in Tick.
        /// </summary>
        private float localTimer = 6.0f;

        public SaveWarningScreen() :
			base(Control.MenuButtons.None, "")
		{
		}

		public override void Init()
		{
            ContextManager contextMgr = ContextManager.Singleton;
            menu = contextMgr.LoadContent<Engine.GameMenu>(GAME_MENU);

            base.Init();
		}

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            
            localTimer -= deltaTime;
            // Either the timeout or any player's press ends the screen early.
            if (localTimer <= 0.0f || InputManager.Singleton.SomeonePressedSomething(true, false) != ParisInputType.None)
			{
                ((GameContextManager)ContextManager.Singleton).SetLoadingCutscene(GameLoadingCutscene.NoTip);

                // With the cheat on, it goes straight to the main menu with a one-second fade
                // instead of the intro's three seconds.
                if (CheatManager.Singleton.IsActive((int)GameCheats.SkipIntro))
				{
                    ContextManager.Singleton.SwitchToContext(GameConstants.PROJECT_MAIN_MENU, 1.0f, Color.Black);
				}
				else
				{
                    // start-intro is the default value here
                    ContextManager.Singleton.SwitchToContext(GameConstants.PROJECT_INTRO_MENU, 3.0f, Color.Black);
				}
			}
        }
	}
}
