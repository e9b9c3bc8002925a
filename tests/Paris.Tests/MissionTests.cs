using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.Game.Menu;
using Paris.System.FSM;
using Paris.System.Input;
using ParisSerializer;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// A mission on the game's host, played from the keys: a player spawned in its first room (the
	/// room holds a player spawner, as a room's scene does), its HUD, the pause menu and the
	/// mission clock.
	/// </summary>
	[Collection("Game")]
	public class MissionTests
	{
		private readonly GameHost host;

		public MissionTests(GameHost host)
		{
			this.host = host;
		}

		/// <summary>
		/// Starts a mission for a host player on the keyboard, on the shipped content.
		/// </summary>
		internal static SPGameContext Start()
		{
			PlayerManager.Singleton.Players.Clear();
			PlayerManager.Singleton.AddPlayer(ParisInputType.MKKeyboard).Save = new SaveGame(0) { Loaded = true };
			GameInfo.Singleton.RestartRun();
			GameInfo.Singleton.ResetBounty(BountyTypes.BountyA);
			Context before = ContextManager.Singleton.CurrentContext;
			GameInfo.Singleton.LoadMission(GameInfo.Singleton.CreateMission());
			GameHost.TickUntil(() => ContextManager.Singleton.CurrentContext != before, 5f);
			return Assert.IsType<SPGameContext>(ContextManager.Singleton.CurrentContext);
		}

		/// <summary>
		/// Puts a player spawner in the mission's room, its pools made from the templates written
		/// in content (the rest is read from the shipped content), and ticks the game until the
		/// player it spawns plays.
		/// </summary>
		internal static void Spawn(ContentFolder content, string shipped)
		{
			ContextManager.Singleton.ContentRoot = shipped;
			WritePlayerTemplates(content);
			PlayerSpawner spawner = new PlayerSpawner();
			Scene2d.Active.AddGameObject(spawner, false);
			spawner.Init();
			GameObjectPoolManager.Singleton.ContentRoot = shipped;
			spawner.Reset();
			GameHost.TickUntil(() => Hud().Visible, 5f);
			Assert.Single(spawner.Players);
			Assert.True(Hud().Visible);
			Assert.Same(GameInfo.Singleton.PlayerStatuses[0], Hud().Status);
		}

		/// <summary>
		/// The templates a player spawner pools from: the player, its camera and its hook.
		/// </summary>
		internal static void WritePlayerTemplates(ContentFolder content)
		{
			content.WriteTemplate("Jupiter", new PlayerReadWriter(), new Player { CollisionBox = new Rectangle(-6, -24, 12, 24) });
			content.WriteTemplate("GameCamera\\GameCamera", new GameObject2dReadWriter(), new GameCamera2d());
			content.WriteTemplate(PlayerSettings.HOOK_TEMPLATE, new HookShotReadWriter(), new HookShot());
		}

		/// <summary>
		/// Ends the mission for the title screen, where the other tests on the host start.
		/// </summary>
		internal static void Leave()
		{
			ContextManager.Singleton.SwitchToContextImmediately(GameConstants.PROJECT_MAIN_MENU);
			ContextManager.Singleton.Tick(GameHost.FRAME);
		}

		internal static SPHud Hud()
		{
			return ((MainHUD)Scene2d.Active.HUD).PlayerHUD[0];
		}

		/// <summary>
		/// The name of the state the HUD or the title screen is in.
		/// </summary>
		private static string State(object menu)
		{
			bool hud = menu is GameHUD;
			FSM fsm = (FSM)(hud ? typeof(GameHUD) : typeof(MenuBase)).GetField("fsm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
			return Enum.GetName(menu.GetType().GetNestedType(hud ? "States" : "TitleScreenStates", BindingFlags.NonPublic), fsm.CurrentState);
		}

		/// <summary>
		/// Presses key for a frame, then lets it go for a frame.
		/// </summary>
		private static void Key(Keys key)
		{
			GameHost.Press(key);
			ContextManager.Singleton.Tick(GameHost.FRAME);
			GameHost.Press();
			ContextManager.Singleton.Tick(GameHost.FRAME);
		}

		[Fact]
		public void ThePauseKeyOpensThePauseMenuWhoseBackToHubEntryLeadsToTheHub()
		{
			host.Run(() =>
			{
				Start();
				string shipped = ContextManager.Singleton.ContentRoot;
				using (ContentFolder content = new ContentFolder())
				{
					Spawn(content, shipped);
					Key(Keys.Escape);
					Assert.Equal("Paused", State(Hud()));

					// Once the menu has slid in: down to "back to hub", then "yes" in the confirmation.
					GameHost.TickUntil(() => false, 0.5f);
					Key(Keys.Down);
					Key(Keys.Down);
					Key(Keys.Down);
					Key(Keys.Enter);
					Key(Keys.Up);
					Key(Keys.Enter);
					GameHost.TickUntil(() => ContextManager.Singleton.CurrentContext is TitleScreen, 5f);
					TitleScreen title = Assert.IsType<TitleScreen>(ContextManager.Singleton.CurrentContext);
					Assert.Equal("Results", State(title));
					// The results take their confirm on L.
					GameHost.TickUntil(() => false, 3f);
					Key(Keys.L);
					GameHost.TickUntil(() => State(title) == "Hub", 2f);
					Assert.Equal("Hub", State(title));
				}
			});
		}

		[Fact]
		public void MissionTimeCountsWhileThePlayerPlaysAndStopsWhilePaused()
		{
			host.Run(() =>
			{
				SPGameContext mission = Start();
				string shipped = ContextManager.Singleton.ContentRoot;
				using (ContentFolder content = new ContentFolder())
				{
					Spawn(content, shipped);
					float start = mission.TotalMissionTime;
					GameHost.TickUntil(() => false, 1f);
					Assert.InRange(mission.TotalMissionTime - start, 0.9f, 1.1f);

					Key(Keys.Escape);
					Assert.Equal("Paused", State(Hud()));
					float paused = mission.TotalMissionTime;
					Player player = Hud().Player;
					Vector2 position = player.Position2D;
					GameHost.TickUntil(() => false, 1f);
					Assert.Equal(paused, mission.TotalMissionTime);
					// The room stands still under the pause menu.
					Assert.Equal(position, player.Position2D);
					Leave();
				}
			});
		}

		[Fact]
		public void ACoreShellMashedOpenWithCoresLeftOnTheBountyCountsTheMissionsCoresOnce()
		{
			host.Run(() =>
			{
				Start();
				string shipped = ContextManager.Singleton.ContentRoot;
				using (ContentFolder content = new ContentFolder())
				{
					Spawn(content, shipped);
					int cores = GameInfo.Singleton.CoresCollected;
					Hud().StartCoreCollectMinigame(CoreShellData.Type.CoreShell01);

					// Once the meter has slid in, Enter mashes it full; the compass then takes the
					// core and shows the card, which Enter confirms.
					GameHost.TickUntil(() => false, 1f);
					for (int i = 0; i < 8; i++)
					{
						Key(Keys.Enter);
					}
					GameHost.TickUntil(() => false, 8f);
					Key(Keys.Enter);
					GameHost.TickUntil(() => State(Hud()) == "Idle", 3f);
					Assert.Equal("Idle", State(Hud()));
					Assert.Equal(cores + GameInfo.Singleton.CurrentMission.Cores, GameInfo.Singleton.CoresCollected);
					Leave();
				}
			});
		}

		[Fact]
		public void TheGhostGemFedToTheCompassAtTheEndOfTheGameOpensThePassage()
		{
			host.Run(() =>
			{
				Start();
				string shipped = ContextManager.Singleton.ContentRoot;
				using (ContentFolder content = new ContentFolder())
				{
					Spawn(content, shipped);
					object minigame = typeof(SPHud).GetField("buttonMashMinigame", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Hud());
					FSM fsm = (FSM)minigame.GetType().GetField("fsm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(minigame);
					Func<string> state = () => Enum.GetName(minigame.GetType().GetNestedType("States", BindingFlags.NonPublic), fsm.CurrentState);
					Hud().StartEndGameFeedGhostGem();

					// The gem rises and the compass comes up and takes it; it then closes and opens the
					// passage, where hiding at once would end the sequence.
					GameHost.TickUntil(() => state() == "EndGamePearlCompassPassageOpened" || state() == "CompassHide", 10f);
					Assert.Equal("EndGamePearlCompassPassageOpened", state());
					Leave();
				}
			});
		}
	}
}
