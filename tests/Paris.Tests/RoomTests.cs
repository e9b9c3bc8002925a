using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Data;
using ParisSerializer;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// A battle room of a mission: its waves chosen by difficulty among the scene's enemy groups,
	/// brought in one after the other, each enemy appearing through its spawn effect.
	/// </summary>
	[Collection("Game")]
	public class RoomTests
	{
		private const float FRAME = 1f / 60f;

		[Fact]
		public void GenerationRoomPicksItsWavesByDifficultyAndBringsThemInAfterTheIntro()
		{
			using (ContentFolder content = new ContentFolder())
			{
				// A kamikaze explodes as it dies.
				content.WriteExplosion();
				Random levelRandom = GameInfo.Singleton.LevelRandom;
				GameInfo.Singleton.LevelRandom = new MersenneTwister(7);
				try
				{
					Scene2d scene = new Scene2d();
					scene.TypeOfLevel = Scene2d.LevelType.Map2_GenerationRoom;
					int[] difficulties = new int[] { 9, 1, 5, 3 };
					List<Kamikaze> enemies = new List<Kamikaze>();
					foreach (int difficulty in difficulties)
					{
						Kamikaze enemy = new Kamikaze();
						enemy.CollisionBox = new Rectangle(-8, -16, 16, 16);
						enemy.StartActive = false;
						enemy.InitialPosition = new Vector3(100 + 40 * enemies.Count, 100, 0);
						scene.AddGameObject(enemy, false);
						GameObjectGroup group = new GameObjectGroup();
						group.Type = GameObjectGroup.GroupType.Entity;
						group.Difficulty = difficulty;
						group.Members.Add(enemy.Id, enemy);
						scene.EntityGroupList.Add(group);
						enemies.Add(enemy);
					}
					Room room = new Room(DirectionFlags.Left | DirectionFlags.Right, LevelType.Battle, 0, 0);
					room.DifficultyModifier = 5;
					scene.UserdataContext = room;
					scene.Init();
					scene.Reset();
					EnemyManager.Singleton.Reset();

					// Three waves of distinct groups; the room's difficulty (5) never reaches
					// the hardest group while easier ones are left.
					Assert.Equal(Room.BATTLE_WAVE_COUNT, room.WaveOrder.Count);
					Assert.Equal(3, room.WaveOrder.Distinct().Count());
					Assert.DoesNotContain(0, room.WaveOrder);
					Assert.True(room.IsLockdown);

					float time = 0f;
					while (scene.EntityGroupIndex != room.WaveOrder[0] && time < 10f)
					{
						Tick(scene);
						time += FRAME;
					}
					Assert.Equal(room.WaveOrder[0], scene.EntityGroupIndex);
					Assert.True(time > 2.8f, "The first wave came before the battle intro ended.");

					// The wave's enemy appears through its spawn effect: hidden and out of reach
					// of EMPs until it stands in its idle state.
					Kamikaze first = enemies[room.WaveOrder[0]];
					Assert.True(first.Active);
					Assert.False(first.Animator.Visible);
					Assert.False(first.IsEmpTarget);
					for (int i = 0; i < 300 && !first.IsEmpTarget; i++)
					{
						Tick(scene);
					}
					Assert.True(first.IsEmpTarget);
					Assert.True(first.Animator.Visible);
					Assert.True(first.BodyComponent.Enabled);

					// Once the wave is killed, the next one comes half a second later.
					first.Kill();
					time = 0f;
					while (scene.EntityGroupIndex != room.WaveOrder[1] && time < 5f)
					{
						Tick(scene);
						time += FRAME;
					}
					Assert.Equal(room.WaveOrder[1], scene.EntityGroupIndex);
					Assert.Equal(2, room.CurrentWaveIndex);
				}
				finally
				{
					GameInfo.Singleton.LevelRandom = levelRandom;
				}
			}
		}

		[Fact]
		public void GenerationRoomWhoseGroupsAllowNoneOfTheEnvironmentHasNoWave()
		{
			Scene2d scene = new Scene2d();
			scene.TypeOfLevel = Scene2d.LevelType.Map2_GenerationRoom;
			// With no mission the room's environment is the default one, which these groups leave out.
			scene.ObstacleGroupList.Add(new GameObjectGroup { Type = GameObjectGroup.GroupType.Obstacle, ValidEnvironments = EnvironmentTypeFlags.Desert });
			scene.EntityGroupList.Add(new GameObjectGroup { Type = GameObjectGroup.GroupType.Entity, ValidEnvironments = EnvironmentTypeFlags.Desert });
			Room room = new Room(DirectionFlags.Left | DirectionFlags.Right, LevelType.Battle, 0, 0);
			scene.UserdataContext = room;
			scene.Init();
			scene.Reset();

			Assert.Empty(room.WaveOrder);
		}

		/// <summary>
		/// A room ends as the mission leaves it, uninitialising its objects, those spawned from
		/// pools too; the next room spawns them again from the same pools.
		/// </summary>
		[Fact]
		public void EnemySpawnedFromItsTemplateSpawnsAgainInTheNextRoom()
		{
			using (ContentFolder content = new ContentFolder())
			{
				Kamikaze template = new Kamikaze();
				template.CollisionBox = new Rectangle(-8, -16, 16, 16);
				content.WriteTemplate("Enemies\\Kamikaze", new KamikazeReadWriter(), template);
				Vector3 start = new Vector3(100, 100, 0);
				Kamikaze first = null;
				for (int room = 0; room < 2; room++)
				{
					Scene2d scene = new Scene2d();
					scene.Init();
					Kamikaze kamikaze = (Kamikaze)GameObjectPoolManager.Singleton.SpawnObject("Enemies\\Kamikaze", start);
					first = first ?? kamikaze;
					for (int i = 0; i < 30; i++)
					{
						Tick(scene);
					}
					Assert.Same(first, kamikaze);
					Assert.True(kamikaze.Position.Y > start.Y, "The kamikaze did not fall.");
					scene.Uninit();
				}
			}
		}

		private static void Tick(Scene2d scene)
		{
			EnemyManager.Singleton.Tick(FRAME);
			scene.Tick(FRAME);
		}
	}
}
