/*
 * Keeps its own pools of particle patterns and of the particle objects they emit, so menu effects
 * run apart from the game's global object pool. SpawnPattern takes a free pattern from its pool,
 * resets it at the given position and adds it to the live list. The pattern's spawner then calls
 * back into AddObjectPool and SpawnObject to pull particles from the object pools. Tick advances
 * every live pattern and object, and anything that has turned inactive is marked Disposed and
 * dropped from the live lists, which hands it back to its pool. Reset returns everything to the
 * pools, and Uninit tears the pools down.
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
using Paris.Engine.Graphics.Playfield;

namespace Paris.Game.Effects
{
	public class MenuParticleSystem : GameObject2d
	{
		/// <summary>
		/// One entry of the editor-set reservation list: Init creates Count patterns of Type up
		/// front, and the parameterless form reserves five SparkleBurst patterns.
		/// </summary>
		public class PatternAllocationHint
		{
			public ParticlePattern.ParticlePatternTypes Type;
			public int Count;

			public PatternAllocationHint() : this(ParticlePattern.ParticlePatternTypes.SparkleBurst, 5) {}

			public PatternAllocationHint(ParticlePattern.ParticlePatternTypes type, int count)
			{
				this.Type = type;
				this.Count = count;
			}
		}

		/// <summary>
		/// Every pattern ever allocated, grouped by type; a pattern with Disposed set is free to be
		/// handed out, and otherwise it is in use.
		/// </summary>
		private Dictionary<ParticlePattern.ParticlePatternTypes, List<ParticlePattern>> patternPools = new Dictionary<ParticlePattern.ParticlePatternTypes, List<ParticlePattern>>();
		/// <summary>
		/// Pooled particle objects keyed by the template name given to AddObjectPool, with the same
		/// rule that Disposed means free.
		/// </summary>
		private Dictionary<string, List<GameObjectLayer.GameObjectData>> gameObjectPools = new Dictionary<string, List<GameObjectLayer.GameObjectData>>();
		/// <summary>
		/// Only the patterns spawned and still running; Tick and Reset empty it without touching
		/// the pools.
		/// </summary>
		private List<ParticlePattern> patterns = new List<ParticlePattern>();
		private List<GameObject2d> gameObjects = new List<GameObject2d>();

		public MenuParticleSystem()
		{
			this.ReservedPatterns = new List<PatternAllocationHint>();
		}

		[Category("Instance")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.AnyObject)]
		[Description("Pattern types to reserve.")]
		public List<PatternAllocationHint> ReservedPatterns { get; set; }

		public GameObject2d Camera { get; set; }

		/// <summary>
		/// Empties the live lists and then reserves pools; pools that already exist are kept and
		/// grown rather than replaced.
		/// </summary>
		public override void Init()
		{
			base.Init();
			
			this.patterns.Clear();
			this.gameObjects.Clear();
			foreach (PatternAllocationHint ph in this.ReservedPatterns)
			{
				this.AddPatternPool(ph.Type, ph.Count);
			}
		}

		/// <summary>
		/// Marks every pooled pattern and object inactive and free, whether or not it was live, so
		/// the next spawn can reuse any of them.
		/// </summary>
		public override void Reset()
		{
			foreach (var pool in this.patternPools)
			{
				foreach (ParticlePattern pattern in pool.Value)
				{
					pattern.Active = false;
					pattern.Disposed = true;
				}
			}
			foreach (var pool in this.gameObjectPools)
			{
				foreach (var go in pool.Value)
				{
					go.gameObject.Active = false;
					go.gameObject.Disposed = true;
				}
			}

			this.patterns.Clear();
			this.gameObjects.Clear();
		}

		/// <summary>
		/// Uninits every pooled pattern and object and drops both pool maps, so later spawns build
		/// fresh pools from scratch.
		/// </summary>
		public override void Uninit()
		{
			this.patterns.Clear();
			this.gameObjects.Clear();
			foreach (var pool in this.patternPools)
			{
				foreach (ParticlePattern pattern in pool.Value)
				{
					pattern.Uninit();
				}
			}
			this.patternPools.Clear();
			foreach (var pool in this.gameObjectPools)
			{
				foreach (var go in pool.Value)
				{
					go.gameObject.Uninit();
				}
			}
			this.gameObjectPools.Clear();
		}

		/// <summary>
		/// Patterns tick before objects, so particles a pattern emits this frame land in
		/// gameObjects first; because the loop re-reads Count, they get their first Tick in the
		/// same frame.
		/// </summary>
		public override void Tick(float deltaTime)
		{
			for (int i = 0; i < this.patterns.Count; i++)
			{
				ParticlePattern pattern = this.patterns[i];
				if (pattern.Active)
				{
					pattern.Tick(deltaTime);
				}
			}
			for (int i = 0; i < this.gameObjects.Count; i++)
			{
				GameObject2d gameObject = this.gameObjects[i];
				if (gameObject.Active)
				{
					gameObject.Tick(deltaTime);
				}
			}

			// Walking backwards lets RemoveAt drop an item without skipping the next one, and
			// setting Disposed is what returns the item to its pool.
			for (int i = this.patterns.Count - 1; i >= 0; --i)
			{
				ParticlePattern pattern = this.patterns[i];
				if (! pattern.Active)
				{
					pattern.Disposed = true;
					this.patterns.RemoveAt(i);
				}
			}
			for (int i = this.gameObjects.Count - 1; i >= 0; --i)
			{
				GameObject2d gameObject = this.gameObjects[i];
				if (! gameObject.Active)
				{
					gameObject.Disposed = true;
					this.gameObjects.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Only particle objects draw; patterns only drive emission and are left out.
		/// </summary>
		public override void Render()
		{
			base.Render();
			foreach (GameObject2d gameObject in this.gameObjects)
			{
				if (gameObject.Active)
				{
					gameObject.Render();
				}
			}
		}

		/// <summary>
		/// Appends count new patterns to the pool for the type, creating the pool on first use;
		/// each one is initialized but left inactive and free. Each pattern gets a spawner bound to
		/// this system, so its Init reserves the particle objects it needs from this system's
		/// pools.
		/// </summary>
		public void AddPatternPool(ParticlePattern.ParticlePatternTypes patternType, int count)
		{
			List<ParticlePattern> pool;
			if (!this.patternPools.TryGetValue(patternType, out pool))
			{
				pool = new List<ParticlePattern>();
				this.patternPools[patternType] = pool;
			}
			for (int i = 0; i < count; i++)
			{
				ParticlePattern particle = new ParticlePattern(new ParticlePattern.MenuParticleSystemSpawner(this), patternType);
				particle.Init();
				particle.Disposed = true;
				particle.Active = false;
				pool.Add(particle);
			}
		}

		/// <summary>
		/// Hands out the first free pattern of the type. If there is no pool or none is free, it
		/// grows the pool by five and retries, and the retry then finds one of the new patterns.
		/// </summary>
		public ParticlePattern SpawnPattern(ParticlePattern.ParticlePatternTypes patternType, Vector3 position)
		{
			ParticlePattern pattern = null;
			List<ParticlePattern> pool;
			if (this.patternPools.TryGetValue(patternType, out pool))
			{
				foreach (ParticlePattern nextParticle in pool)
				{
					if (nextParticle.Disposed)
					{
						pattern = nextParticle;
						break;
					}
				}
			}
			if (pattern != null)
			{
				// Disposed is cleared so the pattern counts as taken, and InitialPosition and
				// Camera are set before Reset, Load and JustSpawned run.
				pattern.Disposed = false;
				pattern.InitialPosition = position;
				pattern.Camera = this.Camera;
				pattern.Reset();
				pattern.Load();
				pattern.JustSpawned();

				this.patterns.Add(pattern);
				return pattern;
			}
			else
			{
				this.AddPatternPool(patternType, 5);
				return this.SpawnPattern(patternType, position);
			}
		}

		public void AddObjectPool(string template, int count)
		{
			List<GameObjectLayer.GameObjectData> pool;
			if (!this.gameObjectPools.TryGetValue(template, out pool))
			{
				pool = new List<GameObjectLayer.GameObjectData>();
				this.gameObjectPools[template] = pool;
			}
			// The global content-manager flag is forced on while the objects are built and then
			// restored to whatever the caller had.
			bool clm = ContextManager.Singleton.UseGlobalContentManager;
			ContextManager.Singleton.UseGlobalContentManager = true;
			for (int i = 0; i < count; i++)
			{
				// Templates resolve under 2d\\Actor2d, so FX\\ParticleBubbleFX loads
				// 2d\\Actor2d\\FX\\ParticleBubbleFX; each entry is flagged as pooled and not
				// saveable.
				var data = new GameObjectLayer.GameObjectData("2d\\Actor2d\\" + template, false);
				data.gameObject.Init();
				data.gameObject.Disposed = true;
				data.gameObject.Active = false;
				data.poolObject = true;
				data.saveable = false;
				pool.Add(data);
			}
			ContextManager.Singleton.UseGlobalContentManager = clm;
		}

		/// <summary>
		/// Same reuse rule as SpawnPattern, applied to particle objects, except that Creator is
		/// cleared on each reuse.
		/// </summary>
		public GameObject2d SpawnObject(string template, Vector3 position)
		{
			List<GameObjectLayer.GameObjectData> pool;
			if (this.gameObjectPools.TryGetValue(template, out pool))
			{
				GameObjectLayer.GameObjectData pooledData = null;
				foreach (GameObjectLayer.GameObjectData nextGoData in pool)
				{
					if (nextGoData.gameObject.Disposed)
					{
						pooledData = nextGoData;
						break;
					}
				}
				if (pooledData != null)
				{
					GameObject2d gameObject = pooledData.gameObject;
					gameObject.Disposed = false;
					gameObject.InitialPosition = position;
					gameObject.Reset();
					gameObject.Load();
					gameObject.JustSpawned();
					gameObject.Creator = null;
					this.gameObjects.Add(gameObject);
					return gameObject;
				}
				else
				{
					// An exhausted pool grows by 5 percent, rounded up: a pool of 10 gets
					// ceil(0.5) = 1 new object, and a pool of 48 gets ceil(2.4) = 3.
					this.AddObjectPool(template, (int)Math.Ceiling(pool.Count * 0.05f));
					return this.SpawnObject(template, position);
				}
			}
			else
			{
				// An unknown template starts out with a pool of five.
				this.AddObjectPool(template, 5);
				return this.SpawnObject(template, position);
			}
		}
	}
}
