using Microsoft.Xna.Framework.Input;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Game;
using Xunit;

namespace Paris.Tests
{
	[Collection("Game")]
	public class LogoScreenTests
	{
		private readonly GameHost host;

		public LogoScreenTests(GameHost host)
		{
			this.host = host;
		}

		[Fact]
		public void LogoStaysUntilItsTimeIsUpWhenNobodyPressesAnything()
		{
			GameContextManager manager = new GameContextManager(null);
			manager.Init();
			AudioManager.Singleton.NoSound = true;
			LogoScreen logo = new LogoScreen();
			logo.Init();

			for (int i = 0; i < 49; i++)
			{
				logo.Tick(0.1f);
			}

			// No input, so nothing asks for the next screen before the 5 s are over.
			Assert.False(manager.Loading);
		}

		[Theory]
		[InlineData(false, false, GameConstants.PROJECT_INTRO_MENU)]
		[InlineData(true, false, GameConstants.PROJECT_MAIN_MENU)]
		[InlineData(false, true, GameConstants.PROJECT_INTRO_MENU)]
		public void LogoEndsAfterItsTimeOrAKeyAndLeadsToTheIntroOrForAFinishedGameToTheTitle(bool finished, bool skip, string next)
		{
			host.Run(() =>
			{
				ContextManager manager = ContextManager.Singleton;
				if (finished)
				{
					CheatManager.Singleton.Set((int)CheatManager.Cheats.FINISHED_GAME, 1);
				}
				try
				{
					manager.SwitchToContextImmediately(typeof(LogoScreen).AssemblyQualifiedName);
					GameHost.TickUntil(() => manager.CurrentContext is LogoScreen, 10f);
					if (skip)
					{
						GameHost.Press(Keys.Space);
					}
					float time = GameHost.TickUntil(() => !(manager.CurrentContext is LogoScreen), 30f);

					Assert.Equal(next, manager.CurrentContext.Name);
					// Up to a second of fade-in, the logo's 5 s unless a key cuts them short, then a
					// second of fade-out before the switch, behind the save warning.
					Assert.InRange(time, skip ? 1f : 6f, skip ? 2.1f : 7.1f);
					Assert.True(manager.Loading);
				}
				finally
				{
					GameHost.Press();
					CheatManager.Singleton.Clear((int)CheatManager.Cheats.FINISHED_GAME);
				}
			});
		}
	}
}
