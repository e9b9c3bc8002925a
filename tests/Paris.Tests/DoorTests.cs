using System;
using System.Collections.Generic;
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
using Paris.System.Input;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The doors between the rooms of a mission.
	/// </summary>
	[Collection("Game")]
	public class DoorTests
	{
		private readonly GameHost host;

		public DoorTests(GameHost host)
		{
			this.host = host;
		}

		/// <summary>
		/// The tutorial's first two rooms, built here as their scenes would hold them: a player
		/// spawner and an open door on the right in the start room, a door on the left in the next
		/// one. The hook thrown at the first door takes the player to the second.
		/// </summary>
		[Fact]
		public void HookingAnOpenDoorLoadsTheNeighbouringRoomWithThePlayerAtItsDoor()
		{
			host.Run(() =>
			{
				// The scenes are handed to the content loader as if read from the rooms' paths.
				Dictionary<string, object> cache = (Dictionary<string, object>)typeof(ContextManager).GetField("globalContent", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ContextManager.Singleton);
				Func<int, string> key = i => typeof(Scene2d).FullName + "|" + (SPGameContext.SCENE_ROOT + LevelLayoutData.TUTORIAL[i].Level.Path).Replace('\\', '/').ToLowerInvariant();
				Door[] doors = new Door[2];
				string shipped = ContextManager.Singleton.ContentRoot;
				using (ContentFolder content = new ContentFolder())
				{
					try
					{
						// The player, its camera and its hook are pooled from their templates.
						MissionTests.WritePlayerTemplates(content);
						GameObjectPoolManager.Singleton.AddPool("Jupiter", 1);
						GameObjectPoolManager.Singleton.AddPool("GameCamera\\GameCamera", 1);
						GameObjectPoolManager.Singleton.AddPool(PlayerSettings.HOOK_TEMPLATE, 1);
						ContextManager.Singleton.ContentRoot = shipped;
						GameObjectPoolManager.Singleton.ContentRoot = shipped;
						for (int i = 0; i < 2; i++)
						{
							Scene2d.Active = new Scene2d();
							Scene2d.Active.AddGameObject(new PlayerSpawner { InitialPosition = new Vector3(100, 100, 0), FaceRightOnStart = true }, false);
							doors[i] = new Door { InitialPosition = new Vector3(180 - 160 * i, 100, 0), InteractionArea = new Rectangle(-32, -64, 64, 128), Direction = i == 0 ? PathDirections.Right : PathDirections.Left };
							Scene2d.Active.AddGameObject(doors[i], false);
							cache[key(i)] = Scene2d.Active;
						}

						// A new save starts the tutorial; the tutorial's hook pickup lifts its hook restriction.
						Click(false);
						PlayerManager.Singleton.Players.Clear();
						PlayerManager.Singleton.AddPlayer(ParisInputType.MKKeyboard).Save = new SaveGame(0) { Loaded = true };
						GameInfo.Singleton.RestartRun();
						GameInfo.Singleton.ResetBounty(BountyTypes.Tutorial);
						GameInfo.Singleton.LoadMission(GameInfo.Singleton.CreateMission());
						GameHost.TickUntil(() => ContextManager.Singleton.CurrentContext is SPGameContext && Scene2d.Active.Started, 20f);
						SPGameContext mission = Assert.IsType<SPGameContext>(ContextManager.Singleton.CurrentContext);
						Player player = ((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players[0];
						new TutorialUnlockItemBehaviour { RemoveRestriction = TutorialRestrictionType.HookDisable }.ApplyInGame(player);

						// The hook goes the way the player faces.
						Click(true);
						GameHost.TickUntil(() => mission.ActiveRoomPosition != Vector2.Zero, 3f);
						Assert.Equal(Vector2.UnitX, mission.ActiveRoomPosition);
						Assert.Same(player, ((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players[0]);
						Assert.Equal(doors[1].EntryPosition, player.Position2D);
						Assert.True(doors[1].IsEntering);
						MissionTests.Leave();
					}
					finally
					{
						Click(false);
						cache.Remove(key(0));
						cache.Remove(key(1));
					}
				}
			});
		}

		/// <summary>
		/// Has the input manager read the mouse as still, its right button pressed this frame or
		/// up, as its Update does; the tests tick the game without Update.
		/// </summary>
		internal static void Click(bool right)
		{
			typeof(InputManager).GetField("mouseWindowDelta", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(InputManager.Singleton, Vector2.Zero);
			typeof(InputManager).GetField("mouse", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(InputManager.Singleton, new MouseState(0, 0, 0, ButtonState.Released, ButtonState.Released, right ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, ButtonState.Released));
			typeof(InputManager).GetField("previousMouse", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(InputManager.Singleton, new MouseState());
		}
	}
}
