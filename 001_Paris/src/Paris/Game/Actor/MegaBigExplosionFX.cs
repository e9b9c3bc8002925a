/*
 * Runs a pooled effect that fires small explosion effects at random points inside a rectangle,
 * then spawns one big explosion and deactivates. SpawnWithTimer takes an instance from the pool,
 * centres it on the rectangle, keeps the rectangle relative to that centre and enters the single
 * EXPLODE state, which Init must already have registered. Without an overlay a countdown ends it;
 * with one, the object follows the overlay and ends at a frame. Small bursts come faster as the
 * countdown runs down.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
	public class MegaBigExplosionFX : GameObject2d
	{
		public const string PROJECT_TEMPLATE = "FX\\MegaBigExplosionFX";
		AnimatedObject2d overlay;
		int frametoEnd;
		Rectangle zone;
		/// <summary>
		/// The rectangle is stored relative to the object, so adding Position keeps it moving with
		/// the object.
		/// </summary>
		public Rectangle Zone { get { return zone.OffsetExt(Position); } }
		public float TimeToExplode { get; private set; }
		public BigExplosionFX.Patterns FinalExplosionPattern { get; private set; }
		public bool BloodExplosion { get; set; }

		public float RenderPriority { get; set; }
		public Vector3 Offset { get; set; }

		public MegaBigExplosionFX()
		{
			BloodExplosion = false;
			TimeToExplode = 0.0f;
			FinalExplosionPattern = BigExplosionFX.Patterns.Pattern1;
		}

		public static void AllocateInstances(int count)
		{
			GameObjectPoolManager.Singleton.AddPool(PROJECT_TEMPLATE, count);
			// Allocates one big explosion per instance for the final blast.
			BigExplosionFX.AllocateInstances(count);
		}

		public static MegaBigExplosionFX SpawnWithTimer(Rectangle explosionZone, float time, BigExplosionFX.Patterns pattern)
		{
			MegaBigExplosionFX fx = GameObjectPoolManager.Singleton.SpawnObject(PROJECT_TEMPLATE, explosionZone.Center.ToVector3(), false, false) as MegaBigExplosionFX;
			fx.Offset = Vector3.Zero;
			fx.Position = explosionZone.Center.ToVector3();
			// For example, a zone at (100,50) sized 40x20 has centre (120,60), so it is stored at
			// (-20,-10) with the same size.
			fx.zone = explosionZone.OffsetExt(-fx.Position2D);

			fx.TimeToExplode = time;
			fx.FinalExplosionPattern = pattern;

			fx.overlay = null;
			fx.frametoEnd = 0;
			fx.BloodExplosion = false;
			fx.fsm.SetState((byte)States.EXPLODE);

			return fx;
		}

		// States flow =======================================================

		//! ENUM
		enum States : byte
		{
			EXPLODE,
		}

		//! FSM
		FSM fsm = new FSM();

		//! Functions
		public override void Init()
		{
			fsm.Init();

			if (!Initialized)
			{
				// Pooled objects are initialised more than once, so the state is added only the
				// first time.
				fsm.AddState(new FSM.State(StateExplode));
			}

			GameFX.AllocateFX(GameFX.Types.Explosion, 10);

			base.Init();
		}
		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			fsm.Tick(deltaTime);
		}
		public override void Uninit()
		{
			base.Uninit();
			fsm.Uninit();
		}

		//! _________________________________ Explode
		//! Parameters
		float timer;
		float smallExplosionTimer;
		bool lastFxWasOver;

		public void StateExplode(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.INIT:
					{
						timer = TimeToExplode;
						// Starting at zero makes the first small burst fire on the first update.
						smallExplosionTimer = 0.0f;
						lastFxWasOver = false;
					}
					break;

				case FSM.StateStep.UPDATE:
					{
						bool overlayActive = overlay != null;
						if (!overlayActive)
						{
							timer -= deltaTime;
						}
						else
						{
							Position2D = overlay.Position2D;
						}

						smallExplosionTimer -= deltaTime;

						if (timer < 0.0f || overlayActive && overlay.CurrentFrameID >= frametoEnd)
						{
							BigExplosionFX.Spawn(Zone.Center.ToVector3() + Offset, FinalExplosionPattern);

							Scene2d.Active.ApplyGeneralCameraShakeInRange(Position2D, 800.0f, new Vector2(0, 15.0f), 0.7f);
							Active = false;

							overlay = null;
						} // is dead!
						else if (smallExplosionTimer < 0.0f)
						{
							GameFX.Types fxType = GameFX.Types.Explosion;
							if (GameFX.Available(fxType))
							{
								Vector3 pos = ParisMath.GetRandom(Zone).ToVector3() + Offset;
								GameFX fx = GameFX.Spawn(fxType, pos);

								if (BloodExplosion)
								{
									fx.Animator.CurrentAnimation = 4;
								}
								else
								{
									fx.Animator.CurrentAnimation = ParisMath.GetRandom(0, 5) == 0 ? 1 : 0;
								}

								if (overlay != null)
								{
									// Alternates bursts just behind and just in front of the
									// overlay.
									fx.SetPriorityOverride(RenderPriority + (lastFxWasOver ? -0.05f : 0.05f));
									lastFxWasOver = !lastFxWasOver;
								}

								//! Apply shake and reset timer
								Scene2d.Active.ApplyGeneralCameraShakeInRange(fx.Position2D, 800.0f, new Vector2(0.0f, 2.0f), 0.15f);
								float framePostPoned = fx.Animator.CurrentTimeInAnimation / 4.0f;
								// The delay shrinks with the remaining fraction of the countdown,
								// with a floor of 0.1. For example, timer 1 of 2 and animation
								// time 0.8 gives 0.5 × 0.2 = 0.1. If no effect was available, the
								// timer stays negative and the burst is retried on the next
								// update.
								smallExplosionTimer = global::System.Math.Max(0.1f, (timer / TimeToExplode) * framePostPoned);
							}
						}
					}
					break;
			}
		}
	}
}
