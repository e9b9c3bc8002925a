/*
 * Runs three projectile actors frame by frame in a Scene2d and checks their motion or lifetime.
 * Each test writes the templates it needs into a ContentFolder for the using block, initialises a
 * scene, adds or spawns the actor, then ticks at FRAME until a time or state limit is reached. The
 * seeker test compares the final speed with BulletData's Seeker speed. The bouncing test uses a
 * playfield whose wall strip serves as a floor. The orb test checks that the orb is alive after 9
 * s and gone 1.5 s later.
 */
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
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
	/// Shots in flight: a seeker missile placed in a scene, with no player to home on, a bouncing
	/// shot and a thrown orb.
	/// </summary>
	[Collection("Game")]
	public class ProjectileTests
	{
		/// <summary>
		/// A fixed 60 Hz step; the float loops that add it up may run one frame more or fewer than
		/// the time divided by FRAME.
		/// </summary>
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
				// Ten smoke-trail effects are allocated up front, after their template has been
				// written.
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
				// With no target, the speed must be exactly (Seeker speed, 0, 0), the +X direction
				// it starts in.
				Assert.Equal(new Vector3(speed, 0, 0), missile.BodyComponent.Displacement.Speed);
				// After about one second it must be past half the distance a full second at that
				// speed covers; for example, a speed of 200 needs X above 200.
				Assert.True(missile.Position.X > 100f + speed * 0.5f, "The missile did not fly on.");
			}
		}

		[Fact]
		public void BouncingShotGoingLeftKeepsGoingLeftAfterAFarFloorBounce()
		{
			using (ContentFolder content = new ContentFolder())
			{
				content.WriteTemplate(BulletData.ENEMY_BULLET_PROJECT, new ProjectileReadWriter(), new Projectile { CollisionBox = new Rectangle(-4, -4, 8, 8) });
				// A room of 40 x 10 tiles with a floor at 128.
				Scene2d scene = new Scene2d(new Playfield(40, 10));
				// Wall tiles over the band from Y 128 to 160, across the full 640 width, act as
				// the floor.
				scene.Playfield.CollisionLayer.SetTilesId(new Rectangle(0, 128, 640, 32), (int)CollisionLayer.CollisionTileTypes.Wall);
				scene.Init();
				// Down and to the left: it meets the floor about 260 units away.
				Projectile shot = Projectile.Spawn(null, new Vector3(560, 40, 0), new Vector3(-300, 100, 0), null, ProjectileSettingType.Patrol, BulletFlags.Bounce);

				// Stops on the first frame the vertical speed turns upward, or after two seconds.
				for (float time = 0f; time < 2f && shot.BodyComponent.Displacement.Speed.Y >= 0; time += FRAME)
				{
					scene.Tick(FRAME);
				}

				Assert.True(shot.BodyComponent.Displacement.Speed.Y < 0, "The shot did not bounce off the floor.");
				// The horizontal speed must keep its negative sign through the bounce.
				Assert.True(shot.BodyComponent.Displacement.Speed.X < 0, "The shot turned back to the right.");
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

				// Checking that the orb is alive at 9 s and gone after 1.5 s more places its end
				// between 9 and 10.5 s.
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
