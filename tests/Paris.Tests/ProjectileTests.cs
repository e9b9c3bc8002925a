using Microsoft.Xna.Framework;
using Paris.Engine.Scene;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using ParisSerializer;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// Shots in flight: a seeker missile placed in a scene, with no player to home on, and a
	/// thrown orb.
	/// </summary>
	[Collection("Game")]
	public class ProjectileTests
	{
		private const float FRAME = 1f / 60f;

		[Fact]
		public void SeekerMissileWithNoTargetFliesOnInItsLaunchDirection()
		{
			using (ContentFolder content = new ContentFolder())
			{
				content.WriteExplosion();
				content.WriteTemplate("FX\\SmokeTrailFX", new GameFXReadWriter(), new GameFX { AnimationSet = "2d\\FX\\Explosion", TimeLimit = 1f, CollisionBox = new Rectangle(-2, -2, 4, 4) });
				Scene2d scene = new Scene2d();
				scene.Init();
				GameFX.AllocateFX(GameFX.Types.SmokeTrail, 10);
				SeekerMissile missile = new SeekerMissile { IsIndependant = true, CollisionBox = new Rectangle(-4, -4, 8, 8) };
				missile.InitialPosition = new Vector3(100, 100, 0);
				scene.AddGameObject(missile, false);
				missile.Init();
				missile.Reset();

				for (float time = 0f; time < 1f; time += FRAME)
				{
					scene.Tick(FRAME);
				}

				float speed = BulletData.GetInfo(ProjectileSettingType.Seeker).Speed;
				Assert.Equal(new Vector3(speed, 0, 0), missile.BodyComponent.Displacement.Speed);
				Assert.True(missile.Position.X > 100f + speed * 0.5f, "The missile did not fly on.");
			}
		}

		[Fact]
		public void ThrownOrbLivesItsTenSeconds()
		{
			using (new ContentFolder())
			{
				Scene2d scene = new Scene2d();
				scene.Init();
				Player player = new Player { Position = new Vector3(100, 100, 0) };
				player.Init();
				SpinningBuddy orb = new SpinningBuddy { CollisionBox = new Rectangle(-4, -4, 8, 8) };
				orb.InitialPosition = new Vector3(100, 100, 0);
				scene.AddGameObject(orb, false);
				orb.Init();
				orb.Reset();
				orb.Throw(0f, player);

				for (float time = 0f; time < 9f; time += FRAME)
				{
					scene.Tick(FRAME);
				}
				Assert.True(orb.Active, "The orb died before its time.");
				for (float time = 0f; time < 1.5f; time += FRAME)
				{
					scene.Tick(FRAME);
				}
				Assert.False(orb.Active);
			}
		}
	}
}
