/*
 * Plays the shipped intro on the game host and checks that it hands over to the title screen. It
 * also checks that the game condition is back to Title and that the title screen's private state
 * machine sits in its Intro state.
 */
using System;
using System.Reflection;
using Paris.Engine.Context;
using Paris.Game;
using Paris.Game.Menu;
using Paris.System.FSM;
using Xunit;

namespace Paris.Tests
{
	[Collection("Game")]
	public class IntroCutsceneTests
	{
		private readonly GameHost host;

		public IntroCutsceneTests(GameHost host)
		{
			this.host = host;
		}

		[Fact]
		public void ShippedIntroEndsOnTheTitleScreenWithTheConditionBackToTitle()
		{
			host.Run(() =>
			{
				ContextManager manager = ContextManager.Singleton;
				manager.SwitchToContextImmediately(GameConstants.PROJECT_INTRO_MENU);
				// Waits in two steps, up to 10 s each: first for the intro context to become
				// current, then for the title screen to replace it.
				GameHost.TickUntil(() => manager.CurrentContext.Name == GameConstants.PROJECT_INTRO_MENU, 10f);
				GameHost.TickUntil(() => manager.CurrentContext is TitleScreen, 10f);

				TitleScreen title = Assert.IsType<TitleScreen>(manager.CurrentContext);
				Assert.Equal(GameInfo.GameCondition.Title, GameInfo.Singleton.Condition);
				// Preloaded while the intro played, the title starts on its own intro once the
				// condition is back to Title.
				FSM fsm = (FSM)typeof(MenuBase).GetField("fsm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(title);
				// The state enum is a private nested type, so its name is looked up by reflection
				// and the FSM's current value is turned back into a name.
				Assert.Equal("Intro", Enum.GetName(typeof(TitleScreen).GetNestedType("TitleScreenStates", BindingFlags.NonPublic), fsm.CurrentState));
			});
		}
	}
}
