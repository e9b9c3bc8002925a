using Microsoft.Xna.Framework;
using Paris.Engine.Scene;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The states an enemy placed in a room goes through, run by the scene's ticks.
	/// </summary>
	[Collection("Game")]
	public class EnemyStateTests
	{
		private const float FRAME = 1f / 60f;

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
	}
}
