using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Actor.Projectiles;
using ParisSerializer;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// Enemies placed in a room with a player, run by the scene's ticks.
	/// </summary>
	[Collection("Game")]
	public class EnemyTests
	{
		private const float FRAME = 1f / 60f;

		[Fact]
		public void LooperWhoseCrawlTargetIsWhereItStandsGoesOn()
		{
			using (new ContentFolder())
			{
				// A room of 6 x 4 tiles walled all round, the looper on its floor facing right.
				// Its crawl finds no corner ahead and aims at the map's corner (0, 0); from there
				// its next target is where it already stands.
				Scene2d scene = new Scene2d(new Playfield(8, 6));
				scene.Playfield.CollisionLayer.SetTilesId(new Rectangle(0, 0, 128, 96), (int)CollisionLayer.CollisionTileTypes.Wall);
				scene.Playfield.CollisionLayer.SetTilesId(new Rectangle(16, 16, 96, 64), (int)CollisionLayer.CollisionTileTypes.Empty);
				PlayerSpawner spawner = new PlayerSpawner();
				scene.AddGameObject(spawner, false);
				scene.Init();
				// The player stands in the room, its frame drawn where it stands.
				Player player = new Player { Active = true, Position = new Vector3(88, 64, 0) };
				player.Init();
				player.Animator.Position = player.Position;
				spawner.Players.Add(player);
				Looper looper = new Looper { CollisionBox = new Rectangle(-8, -8, 16, 16), FaceRightOnStart = true };
				looper.InitialPosition = new Vector3(40, 72, 0);
				scene.AddGameObject(looper, false);
				looper.Init();
				looper.Reset();

				Task run = Task.Run(() =>
				{
					for (float time = 0f; time < 5f; time += FRAME)
					{
						scene.Tick(FRAME);
					}
				});

				Assert.True(run.Wait(TimeSpan.FromSeconds(5)), "The looper's crawl did not end.");
			}
		}

		[Fact]
		public void KilledEnemyComesBackAfterItsRespawnTimeOutOfThePlayersView()
		{
			using (ContentFolder content = new ContentFolder())
			{
				content.WriteExplosion();
				Scene2d scene = new Scene2d();
				PlayerSpawner spawner = new PlayerSpawner();
				scene.AddGameObject(spawner, false);
				scene.Init();
				spawner.Players.Add(new Player { Position = new Vector3(1000, 100, 0) });
				FlyingBerserker berserker = new FlyingBerserker();
				berserker.CollisionBox = new Rectangle(-8, -16, 16, 16);
				berserker.MaxHP = 100;
				berserker.InitialPosition = new Vector3(100, 100, 0);
				scene.AddGameObject(berserker, false);
				berserker.Init();
				berserker.Reset();
				Assert.True(berserker.HasRespawn);

				berserker.Kill();
				for (float time = 0f; time < berserker.RespawnTime + 1f; time += FRAME)
				{
					scene.Tick(FRAME);
				}

				Assert.False(berserker.IsDead);
				Assert.Equal(100, berserker.HP);
			}
		}

		[Fact]
		public void GrenadeThrowerThrowsEveryGrenadeOfAVolleyUpToItsMaximumSpeed()
		{
			using (ContentFolder content = new ContentFolder())
			{
				content.WriteExplosion();
				content.WriteTemplate("Objects\\Grenade", new GrenadeReadWriter(), new Grenade { CollisionBox = new Rectangle(-4, -4, 8, 8) });
				Scene2d scene = new Scene2d();
				PlayerSpawner spawner = new PlayerSpawner();
				scene.AddGameObject(spawner, false);
				scene.Init();
				// The player stands 400 away, past the thrower's maximum of 300, its frame drawn
				// where it stands.
				Player player = new Player { Active = true, Position = new Vector3(500, 100, 0) };
				player.Init();
				player.Animator.Position = player.Position;
				spawner.Players.Add(player);
				GrenadeGordon thrower = new GrenadeGordon { CollisionBox = new Rectangle(-8, -16, 16, 16), FaceRightOnStart = true };
				thrower.GrenadeCount = 2;
				thrower.GrenadeHSpeedMin = 50;
				thrower.GrenadeHSpeedMax = 300;
				thrower.ShootDelay = 10;
				thrower.InitialPosition = new Vector3(100, 100, 0);
				scene.AddGameObject(thrower, false);
				thrower.Init();
				thrower.Reset();

				// Only the thrower runs, so each grenade is seen at the speed it was thrown with.
				Dictionary<Grenade, float> thrown = new Dictionary<Grenade, float>();
				for (float time = 0f; time < 5f && thrown.Count < 2; time += FRAME)
				{
					thrower.Tick(FRAME);
					foreach (Grenade grenade in scene.GetGameObjectsOfType<Grenade>())
					{
						if (grenade.Active && !thrown.ContainsKey(grenade))
						{
							thrown[grenade] = grenade.BodyComponent.Displacement.Speed.X;
						}
					}
				}

				Assert.Equal(new[] { 300f, 300f }, thrown.Values);
			}
		}
	}
}
