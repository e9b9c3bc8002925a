using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// Hits dealt by the scene: an attack box on the vulnerability boxes of the objects whose
	/// kind it hits.
	/// </summary>
	[Collection("Game")]
	public class DamageTests
	{
		private const float FRAME = 1f / 60f;

		[Fact]
		public void KamikazeExplosionHurtsTheEnemiesItReachesOnce()
		{
			using (ContentFolder content = new ContentFolder())
			{
				content.WriteExplosion();

				Scene2d scene = new Scene2d();
				scene.Init();
				Kamikaze bomber = Place(scene, new Vector3(100, 100, 0));
				Kamikaze near = Place(scene, new Vector3(104, 80, 0));
				Kamikaze far = Place(scene, new Vector3(200, 80, 0));
				bomber.ExplosionDamage = 40f;

				bomber.Kill();
				for (int i = 0; i < 10; i++)
				{
					scene.Tick(FRAME);
				}

				Assert.Equal(60, near.HP);
				Assert.Equal(100, far.HP);
			}
		}

		[Fact]
		public void ArmoredForgerDiesToAShotOnItsOpenWeakSpot()
		{
			using (new ContentFolder())
			{
				Scene2d scene = new Scene2d();
				scene.Init();
				Enemy forger = (Enemy)Activator.CreateInstance(ContextManager.FindType("Paris.Game.Actor.ArmoredForger"), true);
				forger.CollisionBox = new Rectangle(-8, -16, 16, 16);
				forger.MaxHP = 100;
				forger.InitialPosition = new Vector3(100, 100, 0);
				scene.AddGameObject(forger, false);
				forger.Init();
				forger.Reset();
				GameObject2d shooter = new GameObject2d();

				// Closed, it takes no hit; open (the Shield bit), a player's shot kills it.
				Assert.False(forger.DoDamage(shooter, new DamageInfo(shooter, 10f)));
				forger.BodyComponent.CollisionType |= CollisionMask.Shield;
				Assert.True(forger.DoDamage(shooter, new DamageInfo(shooter, 10f)));
				Assert.Equal(0, forger.HP);
			}
		}

		[Fact]
		public void SpoutTurnedLeftHitsWhereItsTurnedSpriteShows()
		{
			using (ContentFolder content = new ContentFolder())
			{
				// Facing up, it hits above the nozzle and to its right; turned left, left of it and above.
				Hazard spout = PlaceSpout(content, 3);

				Assert.Equal(new Rectangle(90, 94, 10, 4), spout.GetAttackBox());
			}
		}

		[Fact]
		public void SpoutTurnedDownHitsWhereItsTurnedSpriteShows()
		{
			using (ContentFolder content = new ContentFolder())
			{
				// Facing up, it hits above the nozzle and to its right; turned down, below it and to its left.
				Hazard spout = PlaceSpout(content, 2);

				Assert.Equal(new Rectangle(94, 100, 4, 10), spout.GetAttackBox());
			}
		}

		/// <summary>
		/// A spout at (100, 100) turned the given quarter turns clockwise, whose every frame hits
		/// 2 to 6 right of its nozzle and up to 10 above it.
		/// </summary>
		private static Hazard PlaceSpout(ContentFolder content, int direction)
		{
			AnimatedObject2dData jet = new AnimatedObject2dData();
			for (int i = 0; i < 6; i++)
			{
				AnimatedObject2dData.Animation animation = new AnimatedObject2dData.Animation();
				animation.frame.Add(new AnimatedObject2dData.Frame { rect = new Rectangle(0, 0, 16, 16), pos = new Vector2(8, 16), frameDuration = 1f, AttackBox = new Rectangle(2, -10, 4, 10) });
				jet.AnimationList.Add(animation);
			}
			content.Write("2d\\Hazards\\Spout", new AnimatedObject2dDataReadWriter(), jet);

			Scene2d scene = new Scene2d();
			scene.Init();
			Type type = ContextManager.FindType("Paris.Game.Actor.Objects.HazardSpout");
			Hazard spout = (Hazard)Activator.CreateInstance(type, true);
			spout.AnimationSet = "2d\\Hazards\\Spout";
			PropertyInfo turn = type.GetProperty("Direction");
			turn.SetValue(spout, Enum.ToObject(turn.PropertyType, direction));
			spout.InitialPosition = new Vector3(100, 100, 0);
			scene.AddGameObject(spout, false);
			spout.Init();
			spout.Reset();
			scene.Tick(FRAME);
			return spout;
		}

		private static Kamikaze Place(Scene2d scene, Vector3 position)
		{
			Kamikaze kamikaze = new Kamikaze();
			kamikaze.CollisionBox = new Rectangle(-8, -16, 16, 16);
			kamikaze.MaxHP = 100;
			kamikaze.InitialPosition = position;
			scene.AddGameObject(kamikaze, false);
			kamikaze.Init();
			kamikaze.Reset();
			return kamikaze;
		}
	}
}
