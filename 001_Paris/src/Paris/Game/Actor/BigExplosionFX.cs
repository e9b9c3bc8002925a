/*
 * Plays a timed series of explosions from one pooled object. Spawn sets its position and pattern
 * and enters the explode state. Each update of that state fires every blast whose delay has passed
 * and shakes the camera once per blast, then deactivates the object after the last blast.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
	/// <summary>
	/// A burst of explosions laid out by a pattern: each blast of the pattern goes off at its own
	/// delay and offset, then the effect turns itself off.
	/// </summary>
	public class BigExplosionFX : GameObject2d
	{
		public const string PROJECT_TEMPLATE = "FX\\BigExplosionFX";

		public enum Patterns
		{
			Pattern1,
			BigWardroidBullet,
			Count
		}

		/// <summary>
		/// Per pattern, the blasts as (delay in seconds, x offset, y offset).
		/// </summary>
		private static readonly Vector3[][] PATTERNS = new Vector3[][]
		{
			new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(0.08f, -10f, -8f), new Vector3(0.16f, 10f, -4f), new Vector3(0.24f, 0f, -14f) },
			new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(0.05f, -16f, -10f), new Vector3(0.1f, 16f, -10f), new Vector3(0.15f, -12f, 10f), new Vector3(0.2f, 12f, 10f), new Vector3(0.3f, 0f, -20f) },
		};

		enum States : byte
		{
			EXPLODE,
		}

		FSM fsm = new FSM();
		float timer;
		int nextBlast;

		public Patterns Pattern { get; private set; }

		public static void AllocateInstances(int count)
		{
			GameObjectPoolManager.Singleton.AddPool(PROJECT_TEMPLATE, count);
			// Six explosion effects per instance, the number of blasts in BigWardroidBullet, the
			// longer of the two patterns.
			GameFX.AllocateFX(GameFX.Types.Explosion, 6 * count);
		}

		public static BigExplosionFX Spawn(Vector3 position, Patterns pattern)
		{
			BigExplosionFX fx = GameObjectPoolManager.Singleton.SpawnObject(PROJECT_TEMPLATE, position, false, false) as BigExplosionFX;
			// With the pool exhausted, a single plain explosion still marks the spot and the
			// caller gets null.
			if (fx == null)
			{
				GameFX.Spawn(GameFX.Types.Explosion, position);
				return null;
			}
			fx.Position = position;
			fx.Pattern = pattern;
			// Pattern is set before the state so the updates read the right blast list; the INIT
			// step of the state restarts the timer and blast index.
			fx.fsm.SetState((byte)States.EXPLODE);
			return fx;
		}

		public override void Init()
		{
			fsm.Init();
			if (!Initialized)
			{
				fsm.AddState(new FSM.State(StateExplode));
			}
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

		public void StateExplode(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.INIT:
					timer = 0f;
					nextBlast = 0;
					break;

				case FSM.StateStep.UPDATE:
					{
						Vector3[] blasts = PATTERNS[(int)Pattern];
						timer += deltaTime;
						// A loop rather than one blast per tick, so after a long frame every
						// overdue blast fires at once. With Pattern1 and the timer at 0.17, blasts
						// 0, 1 and 2 (delays 0, 0.08 and 0.16) all go off here.
						while (nextBlast < blasts.Length && blasts[nextBlast].X <= timer)
						{
							GameFX fx = GameFX.Spawn(GameFX.Types.Explosion, Position + new Vector3(blasts[nextBlast].Y, blasts[nextBlast].Z, 0f));
							if (fx != null)
								fx.Animator.CurrentAnimation = nextBlast == 0 ? 1 : 0;
							Scene2d.Active.ApplyGeneralCameraShakeInRange(Position2D, 800.0f, new Vector2(0.0f, 3.0f), 0.2f);
							nextBlast++;
						}
						if (nextBlast >= blasts.Length)
						{
							Active = false;
						}
					}
					break;
			}
		}
	}
}
