/*
 * Runs a falling rock projectile taken from an object pool. Spawn sets up a pooled instance with
 * its owner, type, damage and motion, while Reset restores a rock placed in the scenario to its
 * editor start values. A state machine moves each rock from Idle, where it ignores objects until
 * it is clear of playfield tiles, to Fall, where it collides with player attacks and bodies, to
 * Dead, where it hides, may burst into smaller rocks and deactivates. RockType sets the animation
 * and the hit count. DoDamage counts hits down and chips off fragments until the rock breaks.
 * Freeze pauses ticking for a given time.
 */
#region Using Statements
using System.ComponentModel;

using Paris.Game.Data;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.System.Networking;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;

using Microsoft.Xna.Framework;

using Paris.System.FSM;
using Paris.Game.Actor.Objects;
using Paris.Engine.Audio;
#endregion

namespace Paris.Game.Actor.Projectiles
{
	public class Rock : Actor2d, IDeflectable, IFreezable
	{
        public const string PROJECT_TEMPLATE = "Bullets\\Rock";

        /// <summary>
        /// Hard lifetime in seconds for Idle and Fall, and the base for the random on-screen limit.
        /// </summary>
        private const float FAILSAFE_TIME_LIMIT = 5.0f;
        private const int MEDIUM_ROCK_HITS = 3;
        private const int LARGE_ROCK_HITS = 3;

        /// <summary>
        /// Null for rocks placed in the scenario, because Reset clears it, so those rocks count as
        /// unfriendly.
        /// </summary>
        private Character owner;
        
        private float timeAlive;
        /// <summary>
        /// Seconds a rock may stay in Idle while visible on screen. Spawn sets it to about two to
        /// three seconds and Reset sets it to 50 seconds, so for placed rocks only the 5-second
        /// failsafe applies.
        /// </summary>
        private float timeLimitOnscreen;
        
        private RockTypes rockType;

        /// <summary>
        /// Hits left before the rock breaks. UpdateRockProperties refills it from maxHits whenever
        /// RockType is set.
        /// </summary>
        private int hits;
        private int maxHits;
        /// <summary>
        /// Render draws the flash overlay while this is at or above zero; Tick counts it down.
        /// </summary>
        private float flashTimer;
        
        /// <summary>
        /// While positive, Tick only counts it down and returns.
        /// </summary>
        private float freezeTimer;

        public bool IsFriendly
        {
            get
            {
                return owner is Player;
            }
        }

        public override bool HasDynamicBoxes
        {
            get
            {
                return true;
            }
        }
        
        /// <summary>
        /// Setting the type also resets the animation, a random start frame and the hit count.
        /// </summary>
        public RockTypes RockType
        {
            get
            {
                return rockType;
            }
            set
            {
                rockType = value;
                UpdateRockProperties();
            }
        }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                return GameRenderPriority.GamePriority.e9;
            }
        }
        
        #region Scenario Entity Support
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Instance"), Description("Is decoration rock?")]
        public bool IsDecoration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Instance"), Description("Rock type of preset rock")]
        public RockTypes StartRockType { get; set; }

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Instance"), Description("Falling speed of preset rock")]
		public Vector3 StartFallingSpeed { get; set; }
        #endregion

        public enum States
		{
			Idle,
			Fall,
			Dead,
			Count,
			/// <summary>
			/// Custom starts after the built-in states so that derived types can add their own
			/// state IDs.
			/// </summary>
			Custom = Count
		}

		public Rock()
			: base()
		{
            this.StartRockType = RockTypes.Large;
		}

		public static Rock Spawn(Character owner, RockTypes rockType, 
            Vector3 position, Vector3 speed, Vector3 maxSpeed, DamageInfo dmg = null, 
            bool sendOverNetwork = false)
		{
			// The pool can return null, in which case nothing is configured and null is returned
			// to the caller.
			var ship = GameObjectPoolManager.Singleton.SpawnObject(Rock.PROJECT_TEMPLATE, position, false, false) as Rock;
			if (ship != null)
			{
                ship.owner = owner;

                ship.attackBoxDmgInfo = dmg;

                // Set after owner and damage; the setter refills hits for the new type.
                ship.RockType = rockType;

                ship.BodyComponent.Displacement.Speed = speed;
				ship.BodyComponent.Displacement.MaxSpeed = maxSpeed;
				ship.BodyComponent.Displacement.Acceleration = new Vector3(10.0f, PlayerSettings.GRAVITY_ACCEL.Y, 0.0f);

                // With GetRandom() at 0.5 this gives 0.5 * 5 * 0.2 + 5 * 0.4 = 2.5 seconds, and
                // the result moves by up to one second as the random value changes.
                ship.timeLimitOnscreen = (float)ParisMath.GetRandom() * Rock.FAILSAFE_TIME_LIMIT * 0.2f + Rock.FAILSAFE_TIME_LIMIT * 0.4f;
			}
			
			return ship;
		}

		#region Init / Reset / Activation
		public override void Init()
		{
			base.Init();
			// Registers the pool of 16 instances that Spawn draws from.
			GameObjectPoolManager.Singleton.AddPool(Rock.PROJECT_TEMPLATE, 16);
		}

		public override void Reset()
		{
			base.Reset();
            this.owner = null;

			this.BodyComponent.Enabled = true;
			
			// Assigning the property rather than the field also refreshes the animation and the
			// hit count.
			this.RockType = this.StartRockType;

			this.BodyComponent.Displacement.Speed = this.StartFallingSpeed;
			this.BodyComponent.Displacement.MaxSpeed = this.StartFallingSpeed;
			this.BodyComponent.Displacement.Acceleration = new Vector3(10.0f, PlayerSettings.GRAVITY_ACCEL.Y, 0.0f);

			this.timeAlive = 0.0f;
			// 5 * 10 = 50 seconds, well past the 5-second failsafe, so by default a placed rock is
			// not cut short early just for being visible.
			this.timeLimitOnscreen = FAILSAFE_TIME_LIMIT * 10.0f;

			// A rock starts out not colliding with objects; only StateFall enables collisions.
			this.BodyComponent.CollideWith = CollisionMask.E_GROUP_NULL;
						
			Scene2d.Active.CollisionManager.InvalidateRigidBody(this.BodyComponent);
			Scene2d.Active.CollisionManager.InvalidateGameObject(this);
			
			this.flashTimer = 0.0f;
			this.freezeTimer = 0.0f;
			
			// SetState rather than ChangeState, so a rock reused from the pool goes back to Idle
			// from whatever state it was in.
			this.fsm.SetState((byte)States.Idle);
		}

		protected override void AddStates()
		{
			base.AddStates();

			// Added in the same order as the States enum values that SetState and ChangeState
			// receive.
			this.fsm.AddState(new FSM.State(StateIdle));
			this.fsm.AddState(new FSM.State(StateFall));
			this.fsm.AddState(new FSM.State(StateDead));
		}

		public override void OnSuspendScene()
		{
			base.OnSuspendScene();
			this.Active = false;
		}
		#endregion

		#region Collision / Damage
		public override CollisionMask GetVulnerabilityType()
		{
			return CollisionMask.E_GROUP_FOE_COLLISION;
		}
		
		public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
		{
            // Each DamageID counts only once, and a rock already in Dead takes no damage and
            // returns false.
            if (!this.HitAlreadyProcessed(dmg.DamageID) && !this.fsm.IsInState((byte)States.Dead))
            {
                this.AddHitToProcessed(dmg.DamageID);
            }
            else
            {
                return false;
            }

            // Tells the attacker that it landed a hit, even when this hit is not the one that
            // breaks the rock.
            this.SendMessage((ParisObject)hurtFrom, (int)MessageType.DidDamage,
                new DamageExtraInfo(dmg, this));

			// A Large or Medium rock starts with 3 hits. Hits 3→2 and 2→1 each chip off 7
			// fragments below, and 1→0 kills it, so StateDead bursts it into 10 (Large) or 7
			// (Medium) more.
			this.hits--;

            if (dmg.Owner is Player)
            {
                Player p = (Player)dmg.Owner;
                // The damage number is shown only for player-owned damage, 16 pixels above the
                // rock.
                Scene2d.Active.DmgDisplay.Add(8, (int)p.PlayerInfo.PlayerID, false, 1.0f,
                    this.Position2D + new Vector2(0, -16), 10, Color.White, PlayerSettings.HURT_ENEMY_DAMAGE_OUTLINE);
            }

			if (this.hits <= 0)
			{
				Kill();
				return true;
			}
			else
			{
                // Restarts the brief flash that Render draws while the timer is not negative.
                this.flashTimer = 0.06f;
                
                AudioManager.Singleton.PlaySound(ParisMath.GetRandom(220, 222), -1);

                for (int i = 0; i < 7; i++)
                {
                    // Each fragment goes out with horizontal speed (a - b) * 100 and vertical
                    // speed -(c * 150 + 100). For example, a = 0.7, b = 0.2 and c = 0.4 give (50,
                    // -160).
                    var newRock = Rock.Spawn(this.owner, (RockTypes)ParisMath.GetRandom(1, 2), this.Position,
                            new Vector3((float)(ParisMath.GetRandom() - ParisMath.GetRandom())*100.0f, 
                            -(((float)ParisMath.GetRandom() * 150.0f) + 100.0f),0.0f), 
                            PlayerSettings.GRAVITY_MAX, null, true);

                    // Fragments get half of the random on-screen Idle limit that Spawn set, for
                    // example 2.5 becomes 1.25 seconds.
                    if (newRock != null)
                        newRock.timeLimitOnscreen /= 2.0f;
                }
			}

			return true;
		}

		public override void CreateBody()
		{
			base.CreateBody();
			
			if (this.BodyComponent != null)
			{
                // The body collides with tiles from the start but with no objects until the Fall
                // state.
                this.BodyComponent.CollideWith = CollisionMask.E_GROUP_NULL;
				this.BodyComponent.CollideWithTiles = PlayfieldMask.E_MASK_ALL_WITH_TILEBASED;
			}
		}
		#endregion

		#region Rendering
		public override void Render()
		{
			base.Render();
			if (this.flashTimer >= 0.0f)
			{
				// Simple flash implementation
				this.Animator.Render(0.0f, this.Animator.CurrentAnimation, this.Animator.CurrentFrameID, 
					1, new Color(255, 255, 255, 127));
			}
		}
		#endregion

		#region World Editor
		public override void RenderEditor()
		{
			base.RenderEditor();

			// Keeps the rock shown in the editor in step with StartRockType as it is edited.
			if (this.RockType != this.StartRockType)
			{
				this.RockType = this.StartRockType;
			}
		}
		#endregion

		#region AI / Attack Box
		public override CollisionMask GetAttackBoxType()
		{
			// A rock without a player owner hits players; a player-owned rock hits foe attacks and
			// foe bodies instead.
			if (!this.IsFriendly)
			{
				return CollisionMask.E_GROUP_PLAYER_COLLISION;
			}
			else
			{
                return CollisionMask.E_GROUP_FOE_ATTACK | CollisionMask.E_GROUP_FOE_COLLISION;
			}
		}

		public override void AttackBoxCollided(GameObject2d attackee)
		{
            base.AttackBoxCollided(attackee);
            // The rock dies on any attack-box contact, so it hurts at most once.
            this.Kill();
		}

		public override Rectangle GetVulnerabilityBox()
		{
            // Only Large and Medium rocks can be hit; the other types return an empty box, so
            // DoDamage can't reach them through it.
            if (this.RockType == RockTypes.Large || this.RockType == RockTypes.Medium)
                return base.GetVulnerabilityBox();

            return Rectangle.Empty;
		}
		#endregion

        #region IDeflectable
        public bool Deflect()
        {
            this.Kill();
            return false;
        }
        #endregion

		#region Logic / State Machine
		public virtual void Kill()
		{
            // The Dead check makes repeat calls do nothing, which matters because Idle, Fall,
            // DoDamage and contacts can all call Kill.
            if (!this.fsm.IsInState((byte)States.Dead))
            {
                // Normal death
                if (this.RockType == RockTypes.Large || this.RockType == RockTypes.Medium)
                {
                    // Explosion
                    if (hits <= 0)
                    {
                        // The rock has no hits left, so the sound depends on its size.
                        if (RockType == RockTypes.Large)
                        {
                            AudioManager.Singleton.PlaySound(51, -1);
                        }
                        else if (RockType == RockTypes.Medium)
                        {
                            AudioManager.Singleton.PlaySound(52, -1);
                        }
                    }
                    else // Split / Chip off
                    {
                        // The rock is killed with hits left, for example by a deflect, an
                        // attack-box contact or the failsafe.
                        AudioManager.Singleton.PlaySound(ParisMath.GetRandom(220, 222), -1);
                    }
                }

                // Entering Dead runs the burst and deactivation in StateDead.
                this.fsm.ChangeState((byte)States.Dead);
            }
		}

        public void UpdateRockProperties()
        {
            // Every type other than Medium and Large breaks on its first hit.
            this.maxHits = 1;

		    switch (this.rockType)
		    {
                case RockTypes.Dust: 
                    {
                        this.Animator.CurrentAnimation = (int)AnimationData.RockAnimList.RockscreeIdle; 
                        break;
                    }
                case RockTypes.Tiny: 
                    {
                        this.Animator.CurrentAnimation = (int)AnimationData.RockAnimList.Rock04Idle; 
                        break;
                    }
                case RockTypes.Small: 
                    {
                        this.Animator.CurrentAnimation = (int)AnimationData.RockAnimList.Rock03Idle; 
                        break;
                    }
                case RockTypes.Medium: 
                    {
                        this.Animator.CurrentAnimation = (int)AnimationData.RockAnimList.Rock02Idle;
                        this.maxHits = MEDIUM_ROCK_HITS;
                        break;
                    }
                case RockTypes.Large: 
                    {
                        this.Animator.CurrentAnimation = (int)AnimationData.RockAnimList.Rock01Idle;
                        this.maxHits = LARGE_ROCK_HITS;
                        break;
                    }
            }
		    
            // Starting frames differ, so rocks of the same type spawned together don't animate in
            // lockstep.
            this.Animator.CurrentFrameID = ParisMath.GetRandom(0, this.Animator.CurrentAnimationFrameCount - 1);
		    // Refilling here means any change of type also restores full hits.
		    this.hits = this.maxHits;
        }

		public override void Tick(float deltaTime)
		{
			// While frozen, base.Tick, the flash countdown and the out-of-playfield check are all
			// skipped. Speed is turned back on only once the timer runs out.
			if (this.freezeTimer > 0.0f)
			{
				this.freezeTimer -= deltaTime;
				if (this.freezeTimer <= 0.0f)
				{
					if (this.BodyComponent != null)
						this.BodyComponent.Displacement.Enabled = true;
				}
				return;
			}

			base.Tick(deltaTime);
			this.flashTimer -= deltaTime;

			// Rocks that drift far outside the playfield are deactivated without going through
			// Kill.
			if (this.IsWayOutsidePlayfield())
					this.Active = false;
		}
		
		public void Freeze(float duration, bool friendly)
		{
			// Only a friendly freeze has any effect; otherwise the call is ignored.
			if (friendly)
			{
				this.freezeTimer = duration;
				if (this.BodyComponent != null)
					this.BodyComponent.Displacement.Enabled = false;
			}
		}
		#endregion

		#region Logic / State Machine
		public void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.enter:
					{
						this.Animator.HorizontalFlipped = false;
						this.timeAlive = 0.0f;
						// Kept clear on every update as well, so the rock can't collide with
						// objects while it is still inside scenery.
						this.BodyComponent.CollideWith = CollisionMask.E_GROUP_NULL;
						Scene2d.Active.CollisionManager.InvalidateRigidBody(this.BodyComponent);
						Scene2d.Active.CollisionManager.InvalidateGameObject(this);
						break;
					}
				case FSM.StateStep.update:
					{
						this.BodyComponent.CollideWith = CollisionMask.E_GROUP_NULL;
						this.timeAlive += deltaTime;
						
						// Can we leave the idle state?
						var collisionRect = this.BodyComponent.GetCollisionAtWorldPos();
						// Inflate(4, 4) grows the box by 4 pixels on each side. The rock leaves
						// Idle once it has lived more than 0.1 seconds, its box top is below y = 8
						// and the grown box touches no playfield tiles apart from the enemy mask.
						collisionRect.Inflate(2 * 2, 2 * 2);

						Vector2 tileBasedCollision;
                        // Already starting out of playfield? Then skip this check and leave the state immediately
                        if (this.timeAlive > 0.1f && collisionRect.Top > 8 && 
                            !Scene2d.Active.CollisionManager.IsRectCollidingWithPlayfield(collisionRect, 
                            PlayfieldMask.E_MASK_ALL_WITH_TILEBASED & ~PlayfieldMask.E_MASK_ENEMY, false, true, out tileBasedCollision))
						{
							this.fsm.ChangeState((byte)States.Fall);
						}
						
						// Failsafe
						if (this.timeAlive > FAILSAFE_TIME_LIMIT || 
							(this.IsVisibleOnScreen && this.timeAlive > timeLimitOnscreen))
						{
							// This can run in the same update as the change to Fall; the Dead
							// check in Kill still applies.
							Kill();
						}
						break;
					}
			}
		}

		public void StateFall(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.enter:
					{
                        // Dust never turns on object collisions, so it only falls until it hits
                        // tiles or times out.
                        if (this.RockType != RockTypes.Dust)
                        {
                            this.BodyComponent.CollideWith = CollisionMask.E_GROUP_PLAYER_ATTACK | CollisionMask.E_GROUP_PLAYER_COLLISION;
                            this.BodyComponent.CollideWithTiles = PlayfieldMask.E_MASK_ALL_WITH_TILEBASED;
                            Scene2d.Active.CollisionManager.InvalidateRigidBody(this.BodyComponent);
                            Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                        }
						break;
					}
				case FSM.StateStep.update:
					{
						this.timeAlive += deltaTime;
						
						// Die when hitting tiles or after the time limit
						if (this.BodyComponent.PlayfieldCollision != Vector2.Zero ||
							this.timeAlive > FAILSAFE_TIME_LIMIT)
						{
							// A non-zero PlayfieldCollision means the body touched tiles during
							// this update.
							Kill();
						}
						break;
					}
			}
		}

		public void StateDead(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.enter:
					{
                        // Stops the body so the hidden rock does not keep moving before it
                        // deactivates.
                        this.BodyComponent.Displacement.Speed =
                            this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

						this.Animator.BlinkType = AnimatedObject2d.BlinkTypes.LINEAR;
						this.Animator.Visible = false;

						Rectangle collisionRect = this.BodyComponent.GetCollisionAtWorldPos();
                        // Only types ordered after Small in the enum burst, and only when they
                        // died before the failsafe limit or while still visible.
                        if (this.rockType > RockTypes.Small)
                        {
                            // Only bother, if were still visible
                            if (this.timeAlive < FAILSAFE_TIME_LIMIT || this.IsVisibleOnScreen)
							{
								var fx = GameFX.Spawn(GameFX.Types.Explosion, ParisMath.ToVector3(collisionRect.Center));
								fx.Animator.CurrentAnimation = (int)AnimationData.ExplosionsAnimList.RockBigExplode01;

								// Together with the two sets of 7 chips from DoDamage, a Large
								// rock broken by damage asks for 24 fragments in all. The pool may
								// return null for some of them, and those are skipped.
								int spawnCount = this.rockType == RockTypes.Large ? 10 : 7;

                                for (int i = 0; i < spawnCount; i++)
                                {
                                    var newRock = Rock.Spawn(this.owner, (RockTypes)ParisMath.GetRandom(1, 2), this.Position,
                                            new Vector3((float)(ParisMath.GetRandom() - ParisMath.GetRandom()) * 100.0f,
                                            -(((float)ParisMath.GetRandom() * 150.0f) + 100.0f), 0.0f),
                                            PlayerSettings.GRAVITY_MAX, null, true);

                                    if (newRock != null)
                                        newRock.timeLimitOnscreen /= 2.0f;
                                }
							}
						}
						// Deactivates the rock right after the burst. Fragments keep this rock's
						// owner, so they stay friendly or unfriendly like their source.
						this.Active = false;
						break;
					}
			}
		}
		#endregion
	}
}
