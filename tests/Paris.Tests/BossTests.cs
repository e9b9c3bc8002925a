using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.Game.Actor;
using ParisSerializer;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The ghost ship's captain, spawned from its template as its room spawns it: its intro, its
	/// first summoning, then its damage and death.
	/// </summary>
	[Collection("Game")]
	public class BossTests
	{
		private const float FRAME = 1f / 60f;

		[Fact]
		public void GhostCaptainPlaysItsIntroSummonsFloatersAndDiesThroughItsSiren()
		{
			// The captain's death unlocks an achievement, and with it a relic in the host's save:
			// not in this test.
			CheatManager.Singleton.Set((int)CheatManager.Cheats.NoAchievements, 1);
			try
			{
				using (ContentFolder content = new ContentFolder())
				{
					Enemy template = (Enemy)Activator.CreateInstance(ContextManager.FindType("Paris.Game.Actor.BossGhostCaptain"), true);
					template.CollisionBox = new Rectangle(-16, -16, 32, 32);
					template.MaxHP = 100;
					content.WriteTemplate("Enemy\\Boss\\GhostCaptain", new BossGhostCaptainReadWriter(), template);
					content.WriteTemplate("Enemy\\Boss\\GhostCaptainFloater", new FloaterReadWriter(), new Floater { IsCaptainFloater = true, CollisionBox = new Rectangle(-8, -8, 16, 16) });
					content.WriteExplosion();
					content.WriteTemplate("InGameCutscene\\GhostSiren", new GhostSirenReadWriter(), (GameObject2d)Activator.CreateInstance(ContextManager.FindType("Paris.Game.Actor.InGameCutscene.GhostSiren"), true));
					Scene2d scene = new Scene2d();
					scene.Init();
					GameFX.AllocateFX(GameFX.Types.Explosion, 4);
					Enemy captain = (Enemy)GameObjectPoolManager.Singleton.SpawnObject("Enemy\\Boss\\GhostCaptain", new Vector3(200, 100, 0));
					EnemyManager.Singleton.Reset();

					// The intro: hidden, then ready for battle one second after the level fades
					// back in (2 + 0.3 + 0.8 + 0.3 + 1 seconds).
					float time = Tick(scene, () => captain.IsReadyForBattle, 10f);
					Assert.InRange(time, 4.4f, 4.5f);
					Assert.Same(captain, EnemyManager.Singleton.Boss);

					// The first attack, once the intro is over (4 seconds more) and the time
					// between spawns has passed (4 seconds): three floaters stacked 30 apart.
					time += Tick(scene, () => Floaters(scene, captain).Count > 0, 10f);
					Assert.InRange(time, 4.4f + 3f + 4f, 13f);
					List<Floater> floaters = Floaters(scene, captain);
					Assert.Equal(3, floaters.Count);
					Assert.Equal(new[] { 0f, 30f, 60f }, floaters.Select(f => f.Position.Y - floaters[0].Position.Y).OrderBy(y => y));

					// Damage, then death: its floaters blow up with it, the siren comes after the
					// death shake and the captain is dead once the siren is done.
					GameObject2d source = new GameObject2d();
					Assert.True(captain.DoDamage(source, new DamageInfo(source, 60f)));
					Assert.Equal(40, captain.HP);
					Assert.False(captain.IsDying);
					Assert.True(captain.DoDamage(source, new DamageInfo(source, 60f)));
					Tick(scene, () => false, 2 * FRAME);
					Assert.True(captain.IsDying);
					Assert.All(floaters, f => Assert.False(f.Active));
					time = Tick(scene, () => captain.IsDead, 10f);
					Assert.True(captain.IsDead);
					Assert.True(time > 3f, "The captain was dead before its death shake ended.");
					Tick(scene, () => false, FRAME);
					Assert.Null(EnemyManager.Singleton.Boss);
				}
			}
			finally
			{
				CheatManager.Singleton.Clear((int)CheatManager.Cheats.NoAchievements);
			}
		}

		private static List<Floater> Floaters(Scene2d scene, Enemy creator)
		{
			return scene.GetGameObjectsOfType<Floater>().Where(f => f.Active && f.Creator == creator).ToList();
		}

		/// <summary>
		/// Runs the scene and its enemies frame by frame until done or the time limit; returns the
		/// time it took.
		/// </summary>
		private static float Tick(Scene2d scene, Func<bool> done, float limit)
		{
			float time = 0f;
			while (!done() && time < limit)
			{
				EnemyManager.Singleton.Tick(FRAME);
				scene.Tick(FRAME);
				time += FRAME;
			}
			return time;
		}
	}
}
