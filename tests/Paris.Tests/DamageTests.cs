using Microsoft.Xna.Framework;
using Paris.Engine.Scene;
using Paris.Game.Actor;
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
