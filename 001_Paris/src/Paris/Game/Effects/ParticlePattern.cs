/*
 * Drives one particle effect as a list of emitters that spawn pooled ParticleFX objects over time.
 * The pattern type picks a behaviour from a static table. Init calls the behaviour's Reserve to
 * pre-allocate particles through the spawner, and each Reset clears the emitters and calls Start
 * to lay out new ones. Tick counts each emitter down and emits particles at its interval, each
 * with a random animation and angle. Once every emitter has used up its count, the pattern
 * deactivates. The spawner decides whether particles come from a MenuParticleSystem's pools or
 * from the global game object pool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Paris;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;

namespace Paris.Game.Effects
{
	public class ParticlePattern : GameObject2d
	{
		/// <summary>
		/// Smallest allowed gap, in radians, between consecutive angles of one emitter when nearby
		/// angles are not allowed; π/8 is about 0.39.
		/// </summary>
		private const double ANGLE_THRESHOLD = Math.PI / 8;

		/// <summary>
		/// Shared entry from PATTERN_BEHAVIOURS chosen in Init, so Reset only works after Init has
		/// run.
		/// </summary>
		private IPatternBehaviour behaviour;
		private IParticleSpawner spawner;

		/// <summary>
		/// The parameterless form uses the global pool and the SparkleBurst type.
		/// </summary>
		public ParticlePattern() : this(new GameObjectPoolSpawner(), ParticlePatternTypes.SparkleBurst) {}

		/// <summary>
		/// A 32 by 32 box centred on the origin, offset to the pattern's position for editor
		/// drawing and selection.
		/// </summary>
		private Rectangle EDITOR_PLACEHOLDER_RECTANGLE = new Rectangle(-16, -16, 32, 32);
		/// <summary>
		/// A negative value means no override; a value of zero or more is passed to every particle
		/// emitted afterwards.
		/// </summary>
		private float renderPriority = -1f;
		private List<ParticleEmitter> emitters = new List<ParticleEmitter>();

		public ParticlePattern(IParticleSpawner spawner, ParticlePatternTypes patternType)
		{
			this.spawner = spawner;
			this.PatternType = patternType;
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
		[Description("Pattern type to spawn.")]
		[Category("Class")]
		public ParticlePatternTypes PatternType { get; set; }

		public GameObject2d Camera { get; set; }

		public override void Init()
		{
			base.Init();

			// Indexed by enum value, so PATTERN_BEHAVIOURS has to list behaviours in
			// ParticlePatternTypes order.
			this.behaviour = PATTERN_BEHAVIOURS[(int)this.PatternType];
			this.behaviour.Reserve(this);
		}

		public override void Reset()
		{
			base.Reset();

			// The override is cleared on every reuse. Start reads Position, so it runs after
			// base.Reset.
			this.renderPriority = -1f;
			this.emitters.Clear();
			this.behaviour.Start(this);
		}

		public override void Uninit()
		{
			this.emitters.Clear();
			base.Uninit();
		}

		public override void Render()
		{
			base.Render();
		}

		/// <summary>
		/// Applies to particles emitted from now until the next Reset.
		/// </summary>
		public void SetPriorityOverride(float priority)
		{
			this.renderPriority = priority;
		}

		public override void RenderEditor()
		{
			base.RenderEditor();
			Renderer.Singleton.DrawRectangle(ParisMath.OffsetExt(this.EDITOR_PLACEHOLDER_RECTANGLE, this.InitialPosition),
				this.Selected ? Color.Cyan : Color.DarkBlue);
		}

		/// <summary>
		/// An emitter first uses up Delay. After that it fires whenever Timer has reached zero and
		/// adds Interval back, so the first particle comes on the first tick after the delay. With
		/// Interval 0.06 and 0.016-second frames, Timer ends the ticks at 0.044, 0.028, 0.012 and
		/// -0.004, so a particle comes every fourth tick. An emitter never emits more than one
		/// particle per tick.
		/// </summary>
		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);

			foreach (ParticleEmitter emitter in this.emitters)
			{
				if (emitter.Delay > 0f)
				{
					emitter.Delay -= deltaTime;
				}
				else
				{
					if (emitter.Timer <= 0f)
					{
						emitter.Timer += emitter.Interval;
						this.EmitParticle(emitter);
					}
					emitter.Timer -= deltaTime;
				}
			}

			// Exhausted emitters are removed back to front. Once none are left the pattern sets
			// itself inactive, and MenuParticleSystem.Tick takes that as the cue to return it to
			// the pool.
			for (int i = this.emitters.Count - 1; i >= 0; --i)
			{
				if (this.emitters[i].Count <= 0)
				{
					this.emitters.RemoveAt(i);
				}
			}
			if (this.emitters.Count <= 0)
			{
				this.Active = false;
			}
		}

		private void AddEmitter(ParticleEmitter emitter)
		{
			this.emitters.Add(emitter);
		}

		/// <summary>
		/// Indexed by enum value, so PARTICLE_DEFINITIONS has to stay in ParticleTypes order.
		/// </summary>
		private static ParticleDefinition GetEffectDefinition(ParticleTypes effectType)
		{
			return PARTICLE_DEFINITIONS[(int)effectType];
		}

		/// <summary>
		/// Pre-allocates count objects of the definition's template through whichever spawner the
		/// pattern was built with.
		/// </summary>
		private void ReserveParticle(ParticleTypes effectType, int count)
		{
			ParticleDefinition definition = GetEffectDefinition(effectType);
			this.spawner.ReserveParticle(definition.Project, count);
		}

		/// <summary>
		/// Even when the spawner returns null, the emitter still moves Position by Step and uses up
		/// one of its Count, so a failed spawn shortens the effect instead of being retried.
		/// </summary>
		private void EmitParticle(ParticleEmitter emitter)
		{
			ParticleDefinition definition = GetEffectDefinition(emitter.ParticleType);
			ParticleFX par = this.spawner.SpawnParticle(definition.Project, emitter.Position);
			if (par != null)
			{
				AnimInfo[] anims = definition.Animations;
				// Picks one AnimInfo at random, so entries repeated in a definition are more
				// likely to be chosen.
				AnimInfo anim = anims[ParisMath.GetRandom(0, anims.Length - 1)];
				par.Animator.CurrentAnimation = anim.Foreground;
				par.BackgroundAnimator.Visible = false;
				// A Background of -1 means none, which leaves the background animator hidden.
				if (anim.Background >= 0)
				{
					par.BackgroundAnimator.Visible = true;
					par.BackgroundAnimator.CurrentAnimation = anim.Background;
					par.BackgroundTint = anim.BackgroundTint;
				}
				par.DeathAnimation = anim.Death;

				// avoid having sequential angles too close to each other
				// used mostly when angle interval is very small
				par.Angle = ParisMath.GetRandom(emitter.AngleMin, emitter.AngleMax);
				// AngleLast starts at -999, so an emitter's first angle is never flipped. A later
				// angle of 1.2 after 1.0 is within 0.39 and becomes about 4.34, which can fall
				// outside the AngleMin to AngleMax range.
				if (!emitter.AllowNearbyAngle && Math.Abs(par.Angle - emitter.AngleLast) < ANGLE_THRESHOLD)
				{
					par.Angle += MathHelper.Pi;
				}
				emitter.AngleLast = par.Angle;

				par.Camera = this.Camera;
				if (this.renderPriority >= 0f)
				{
					par.SetPriorityOverride(this.renderPriority);
				}
			}

			emitter.Position += emitter.Step;
			emitter.Count--;
		}

		public override Rectangle GetSelectionZone()
		{
			return ParisMath.OffsetExt(this.EDITOR_PLACEHOLDER_RECTANGLE, this.Position);
		}

		/// <summary>
		/// Sends reservations and spawns to the owning MenuParticleSystem's pools; a spawned object
		/// that is not a ParticleFX comes back as null.
		/// </summary>
		public class MenuParticleSystemSpawner : IParticleSpawner
		{
			private MenuParticleSystem System;

			public MenuParticleSystemSpawner(MenuParticleSystem system)
			{
				this.System = system;
			}

			public void ReserveParticle(string template, int count)
			{
				this.System.AddObjectPool(template, count);
			}

			public ParticleFX SpawnParticle(string template, Vector3 position)
			{
				return this.System.SpawnObject(template, position) as ParticleFX;
			}
		}

		/// <summary>
		/// Sends reservations and spawns to the shared GameObjectPoolManager, with the same null
		/// result for a spawned object that is not a ParticleFX.
		/// </summary>
		public class GameObjectPoolSpawner : IParticleSpawner 
		{
			public void ReserveParticle(string template, int count)
			{
				GameObjectPoolManager.Singleton.AddPool(template, count);
			}

			public ParticleFX SpawnParticle(string template, Vector3 position)
			{
				return GameObjectPoolManager.Singleton.SpawnObject(template, position, false, false) as ParticleFX;
			}
		}

		/// <summary>
		/// Half-transparent white tint used for the bubble backgrounds.
		/// </summary>
		private static readonly Color BUBBLE_OPACITY_COLOR = new Color(255, 255, 255, 127);
		/// <summary>
		/// Holds one definition per ParticleTypes value, in the same order, each giving a template
		/// and its animation choices. Repeating an AnimInfo makes it more likely; for example, the
		/// bubble list picks its first combination 3 times in 7.
		/// </summary>
		private static readonly ParticleDefinition[] PARTICLE_DEFINITIONS = new ParticleDefinition[]
		{
			new ParticleDefinition("FX\\ParticleSparkleBurstFX", new AnimInfo[] { new AnimInfo(0), new AnimInfo(1), new AnimInfo(2), new AnimInfo(3) }),
			new ParticleDefinition("FX\\ParticleBubbleFX", new AnimInfo[] {
				new AnimInfo(12, 14, BUBBLE_OPACITY_COLOR, 13),
				new AnimInfo(12, 14, BUBBLE_OPACITY_COLOR, 13),
				new AnimInfo(12, 14, BUBBLE_OPACITY_COLOR, 13),
				new AnimInfo(9, 11, BUBBLE_OPACITY_COLOR, 10),
				new AnimInfo(9, 11, BUBBLE_OPACITY_COLOR, 10),
				new AnimInfo(9, 11, BUBBLE_OPACITY_COLOR, 10),
				new AnimInfo(6, 8, BUBBLE_OPACITY_COLOR, 7),
			}),
			new ParticleDefinition("FX\\ParticleShellBreakFX", new AnimInfo[] { new AnimInfo(0), new AnimInfo(1), new AnimInfo(2), new AnimInfo(3) }),
			new ParticleDefinition("FX\\ParticleShellBreakSlowFX", new AnimInfo[] { new AnimInfo(0), new AnimInfo(1), new AnimInfo(2), new AnimInfo(3) }),
			new ParticleDefinition("FX\\ParticleWhiteStarFX", new AnimInfo[] {
				new AnimInfo(1), new AnimInfo(2), new AnimInfo(2), new AnimInfo(2), new AnimInfo(3), new AnimInfo(3),
			}),
			new ParticleDefinition("FX\\ParticleFreezeGlobeBreakFX", new AnimInfo[] { new AnimInfo(0), new AnimInfo(1) }),
			new ParticleDefinition("FX\\ParticleFreezeBlastFX", new AnimInfo[] {
				new AnimInfo(0), new AnimInfo(0), new AnimInfo(1),
				new AnimInfo(1), new AnimInfo(1), new AnimInfo(1),
				new AnimInfo(1), new AnimInfo(1), new AnimInfo(1),
			}),
			new ParticleDefinition("FX\\ParticleKeeperBottleBreakFX", new AnimInfo[] {
				new AnimInfo(0), new AnimInfo(1), new AnimInfo(1), new AnimInfo(2)
			}),
			new ParticleDefinition("FX\\ParticleWhiteStarFX", new AnimInfo[] {
				new AnimInfo(0), new AnimInfo(1), new AnimInfo(1), new AnimInfo(0)
			}),
		};
		/// <summary>
		/// Holds one shared behaviour per ParticlePatternTypes value, in enum order; the behaviours
		/// keep no fields, so all patterns of a type share one instance.
		/// </summary>
		private static readonly IPatternBehaviour[] PATTERN_BEHAVIOURS = new IPatternBehaviour[]
		{
			new PatternSparkleBurst(), new PatternBubble(), new PatternShellBreak(), new PatternWhiteStar(), new PatternFreezeGlobeBreak(), new PatternFullscreenFreezeBlast(), new PatternSmallWhiteStar()
		};

		/// <summary>
		/// Animation indices for one look of a particle; the one-argument form has no background, a
		/// white tint and a Death of -1.
		/// </summary>
		private class AnimInfo
		{
			public int Foreground;
			public int Background;
			public Color BackgroundTint;
			public int Death;

			public AnimInfo(int foreground) : this(foreground, -1, Color.White, -1) {}

			public AnimInfo(int foreground, int background, Color backgroundTint, int death)
			{
				this.Foreground = foreground;
				this.Background = background;
				this.BackgroundTint = backgroundTint;
				this.Death = death;
			}
		}

		private class ParticleDefinition
		{
			public string Project;
			public AnimInfo[] Animations;

			public ParticleDefinition(string project, AnimInfo[] animations)
			{
				this.Project = project;
				this.Animations = animations;
			}
		}

		public interface IParticleSpawner
		{
			void ReserveParticle(string template, int count);
			ParticleFX SpawnParticle(string template, Vector3 position);
		}

		/// <summary>
		/// Per-emitter state: Position moves by Step after each emission, Count is the number of
		/// emissions left, and Timer counts down to the next one. By default angles cover the full
		/// circle and nearby angles are rejected.
		/// </summary>
		private class ParticleEmitter
		{
			public ParticleTypes ParticleType;
			public Vector3 Position;
			public Vector3 Step;
			public float Delay;
			public float Interval;
			public int Count;
			public float Timer;

			public bool AllowNearbyAngle;
			public float AngleMin;
			public float AngleMax;
			public float AngleLast;

			public ParticleEmitter(ParticleTypes particleType, Vector3 position, Vector3 step, float delay, float interval, int count)
			{
				this.ParticleType = particleType;
				this.Position = position;
				this.Step = step;
				this.Delay = delay;
				this.Interval = interval;
				this.Count = count;
				this.Timer = 0f;
				this.AllowNearbyAngle = false;
				this.AngleMin = 0f;
				this.AngleMax = (2f * MathHelper.Pi);
				this.AngleLast = -999f;
			}
		}

		/// <summary>
		/// Seven emitters at one point each emit a single particle on the first tick, seven
		/// sparkles in all. Because each emitter fires only once, its angle check never has an
		/// earlier angle to compare against.
		/// </summary>
		private class PatternSparkleBurst : IPatternBehaviour
		{
			public void Reserve(ParticlePattern pattern)
			{
				pattern.ReserveParticle(ParticleTypes.SparkleBurst, 10);
			}

			public void Start(ParticlePattern pattern)
			{
				int count = 7;
				for (int i = 0; i < count; i++)
				{
					pattern.AddEmitter(new ParticleEmitter(ParticleTypes.SparkleBurst, pattern.Position, Vector3.Zero, 0f, 0.02f, 1));
				}
			}
		}

		/// <summary>
		/// Three emitters 120 degrees apart start 12 units out and move 2 units further outward per
		/// emission. Each emits two bubbles 0.06 seconds apart, giving six bubbles in all against a
		/// reserve of 10.
		/// </summary>
		private class PatternBubble : IPatternBehaviour
		{
			public void Reserve(ParticlePattern pattern)
			{
				pattern.ReserveParticle(ParticleTypes.Bubble, 10);
			}

			public void Start(ParticlePattern pattern)
			{
				int burstCount = 2;
				int burstPoints = 3;
				for (int i = 0; i < burstPoints; i++)
				{
					Vector3 dir = ParisMath.Vector3FromAngle(MathHelper.TwoPi / burstPoints * i);
					pattern.AddEmitter(new ParticleEmitter(ParticleTypes.Bubble, pattern.Position + dir * 12f, dir * 2f, 0f, 0.06f, burstCount));
				}
			}
		}

		/// <summary>
		/// Uses sixteen directions 22.5 degrees apart. Each has a fast emitter (3 particles, 0.06 s
		/// apart, 24 units further out each time) and a slow one (12 particles, 0.2 s apart, 32
		/// units further out). Every particle's angle stays within π/8 of its direction. The
		/// reserves of 48 and 192 equal the totals 16 × 3 and 16 × 12.
		/// </summary>
		private class PatternShellBreak : IPatternBehaviour
		{
			public void Reserve(ParticlePattern pattern)
			{
				pattern.ReserveParticle(ParticleTypes.ShellBreak, 16 * 3);
				pattern.ReserveParticle(ParticleTypes.ShellBreakSlow, 16 * 12);
			}

			public void Start(ParticlePattern pattern)
			{
				int count = 3;
				for (int i = 0; i < 16; i++)
				{
					Vector3 dir = ParisMath.Vector3FromAngle(MathHelper.TwoPi / 16 * i);
					pattern.AddEmitter(new ParticleEmitter(ParticleTypes.ShellBreak, pattern.Position, dir * 24f, 0f, 0.06f, count)
						{
							AngleMin = ParisMath.Angle(dir) - MathHelper.Pi * 0.125f,
							AngleMax = ParisMath.Angle(dir) + MathHelper.Pi * 0.125f,
							AllowNearbyAngle = true,
						});
				}

				count = 12;
				for (int i = 0; i < 16; i++)
				{
					Vector3 dir = ParisMath.Vector3FromAngle(MathHelper.TwoPi / 16 * i);
					pattern.AddEmitter(new ParticleEmitter(ParticleTypes.ShellBreakSlow, pattern.Position, dir * 32f, 0f, 0.2f, count)
						{
							AngleMin = ParisMath.Angle(dir) - MathHelper.Pi * 0.125f,
							AngleMax = ParisMath.Angle(dir) + MathHelper.Pi * 0.125f,
							AllowNearbyAngle = true,
						});
				}
			}
		}

		/// <summary>
		/// Five emitters, one star each, all firing on the first tick, with angle cones of ±π/4
		/// around directions 72 degrees apart.
		/// </summary>
		private class PatternWhiteStar : IPatternBehaviour
		{
			public void Reserve(ParticlePattern pattern)
			{
				pattern.ReserveParticle(ParticleTypes.WhiteStar, 20);
			}

			public void Start(ParticlePattern pattern)
			{
				int burstCount = 1;
				int numBursts = 5;
				for (int i = 0; i < numBursts; i++)
				{
					Vector3 dir = ParisMath.Vector3FromAngle(MathHelper.TwoPi / numBursts * i);
					pattern.AddEmitter(new ParticleEmitter(ParticleTypes.WhiteStar, pattern.Position, Vector3.Zero, 0f, 0.2f, burstCount)
						{
							AngleMin = ParisMath.Angle(dir) - MathHelper.PiOver4,
							AngleMax = ParisMath.Angle(dir) + MathHelper.PiOver4,
							AllowNearbyAngle = true,
						});
				}
			}
		}

		/// <summary>
		/// Same five-cone layout as PatternWhiteStar, using the SmallWhiteStar definition.
		/// </summary>
		private class PatternSmallWhiteStar : IPatternBehaviour
		{
			public void Reserve(ParticlePattern pattern)
			{
				pattern.ReserveParticle(ParticleTypes.SmallWhiteStar, 20);
			}

			public void Start(ParticlePattern pattern)
			{
				int burstCount = 1;
				int numBursts = 5;
				for (int i = 0; i < numBursts; i++)
				{
					Vector3 dir = ParisMath.Vector3FromAngle(MathHelper.TwoPi / numBursts * i);
					pattern.AddEmitter(new ParticleEmitter(ParticleTypes.SmallWhiteStar, pattern.Position, Vector3.Zero, 0f, 0.2f, burstCount)
						{
							AngleMin = ParisMath.Angle(dir) - MathHelper.PiOver4,
							AngleMax = ParisMath.Angle(dir) + MathHelper.PiOver4,
							AllowNearbyAngle = true,
						});
				}
			}
		}

		/// <summary>
		/// Same five-cone layout, using the FreezeGlobeBreak particle with a shorter interval.
		/// </summary>
		private class PatternFreezeGlobeBreak : IPatternBehaviour
		{
			public void Reserve(ParticlePattern pattern)
			{
				pattern.ReserveParticle(ParticleTypes.FreezeGlobeBreak, 10);
			}

			public void Start(ParticlePattern pattern)
			{
				int burstCount = 1;
				int numBursts = 5;
				for (int i = 0; i < numBursts; i++)
				{
					Vector3 dir = ParisMath.Vector3FromAngle(MathHelper.TwoPi / numBursts * i);
					pattern.AddEmitter(new ParticleEmitter(ParticleTypes.FreezeGlobeBreak, pattern.Position, Vector3.Zero, 0f, 0.06f, burstCount)
						{
							AngleMin = ParisMath.Angle(dir) - MathHelper.PiOver4,
							AngleMax = ParisMath.Angle(dir) + MathHelper.PiOver4,
							AllowNearbyAngle = true,
						});
				}
			}
		}

		/// <summary>
		/// Ignores Position and covers the screen with a 64-unit grid, placing one particle per
		/// cell at a random 4 to 60 offset inside it. The +1 adds a row and a column past the
		/// screen size; for example, a width of 320 gives 6 columns. The reserve is 240 objects.
		/// </summary>
		private class PatternFullscreenFreezeBlast : IPatternBehaviour
		{
			public void Reserve(ParticlePattern pattern)
			{
				pattern.ReserveParticle(ParticleTypes.FreezeBlast, 16 * 15);
			}

			public void Start(ParticlePattern pattern)
			{
				int numRows = (int)(Constants.GAME_SCREENSIZE.Y / 64) + 1;
				int numCols = (int)(Constants.GAME_SCREENSIZE.X / 64) + 1;
				for (int i = 0; i < numRows; i++)
				{
					for (int j = 0; j < numCols; j++)
					{
						pattern.AddEmitter(new ParticleEmitter(ParticleTypes.FreezeBlast,
							new Vector3(j * 64 + ParisMath.GetRandom(4, 60), i * 64 + ParisMath.GetRandom(4, 60), 0), Vector3.Zero, 0f, 0.1f, 1));
					}
				}
			}
		}

		/// <summary>
		/// Eight single-particle emitters, with angle cones of ±π/4 around directions 45 degrees
		/// apart.
		/// </summary>
		private class PatternKeeperBottleBreak : IPatternBehaviour
		{
			public void Reserve(ParticlePattern pattern)
			{
				pattern.ReserveParticle(ParticleTypes.KeeperBottleBreak, 10);
			}

			public void Start(ParticlePattern pattern)
			{
				int burstCount = 1;
				int numBursts = 8;
				for (int i = 0; i < numBursts; i++)
				{
					Vector3 dir = ParisMath.Vector3FromAngle(MathHelper.TwoPi / numBursts * i);
					pattern.AddEmitter(new ParticleEmitter(ParticleTypes.FreezeGlobeBreak, pattern.Position, Vector3.Zero, 0f, 0.06f, burstCount)
						{
							AngleMin = ParisMath.Angle(dir) - MathHelper.PiOver4,
							AngleMax = ParisMath.Angle(dir) + MathHelper.PiOver4,
							AllowNearbyAngle = true,
						});
				}
			}
		}

		/// <summary>
		/// Reserve runs once per pattern from Init, and Start runs on every Reset to fill the
		/// emitter list.
		/// </summary>
		private interface IPatternBehaviour
		{
			void Reserve(ParticlePattern pattern);
			void Start(ParticlePattern pattern);
		}

		/// <summary>
		/// Order has to match PATTERN_BEHAVIOURS; Count equals the number of real values and is
		/// hidden from the property browser.
		/// </summary>
		public enum ParticlePatternTypes
		{
			SparkleBurst,
			Bubble,
			ShellBreak,
			WhiteStar,
			FreezeGlobeBreak,
			FullscreenFreezeBlast,
			SmallWhiteStar,
			[Browsable(false)]
			Count
		}

		/// <summary>
		/// Order has to match PARTICLE_DEFINITIONS; Count is hidden from the property browser.
		/// </summary>
		private enum ParticleTypes
		{
			SparkleBurst,
			Bubble,
			ShellBreak,
			ShellBreakSlow,
			WhiteStar,
			FreezeGlobeBreak,
			FreezeBlast,
			KeeperBottleBreak,
			SmallWhiteStar,
			[Browsable(false)]
			Count
		}
	}
}
