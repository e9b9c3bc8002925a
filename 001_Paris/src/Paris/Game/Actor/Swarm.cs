using System;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.System.Networking;
using FSM = Paris.System.FSM;
using Paris.Engine.Audio;

namespace Paris.Game.Actor
{
    /// <summary>
    /// A fast enemy that charges at the player after a delay.
    /// </summary>
    class Swarm : Enemy
    {
        #region Unique

        /// <summary>
        /// Charge is numbered from the base machine's first custom slot so it does not collide with
        /// the inherited state ids; Custom marks where a subclass may continue numbering.
        /// </summary>
        public enum SwarmStates
        {
            Charge = FSM.FSM.State.Custom,
            Count,
            Custom = Count,
        }

        #endregion

        #region Fields

        /// <summary>
        /// Pool key shared with SwarmSpawner.Init, which registers the pool, and Spawn, which draws
        /// from it; the three must match.
        /// </summary>
        public const string TEMPLATE = "Enemy\\Swarm";
        public const float DEATH_DURATION = 2f;

        /// <summary>
        /// Counts up from zero while idle; charging starts once it reaches ChargeDelay.
        /// </summary>
        float chargeTimer;                   //Time left that we wait before charging at the player.
        float deathTimer;                   //Duration while dying.
        Vector3 chargeDirection;        //The vector direction we fly toward when charging.
        /// <summary>
        /// Counts down while charging; when it reaches zero or below, UpdateMovement re-aims and
        /// reloads it.
        /// </summary>
        float updateDirectionTimer;     //Time to wait before tracking in a new direction while charging.
        /// <summary>
        /// Advanced in both Idle and Charge, so the minimum lifespan spans drifting and charging
        /// together.
        /// </summary>
        float timeAlive;                    //How long this swarm has been spawned for.

        #endregion

        #region Properties (public, inherited)

        /// <summary>
        /// Is fully destroyed.
        /// </summary>
        public override bool IsDead { get { return deathTimer >= DEATH_DURATION; } }

        #endregion

        #region Properties (public, exported)

        /// <summary>
        /// The delay before charging the player.
        /// </summary>
        [Category("Class")]
        [Description("The delay before charging the player.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float ChargeDelay { get; set; }

        /// <summary>
        /// Deceleration after spawning.
        /// </summary>
        [Category("Class")]
        [Description("Deceleration after spawning.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float SpawnDecel { get; set; }

        /// <summary>
        /// Acceleration while charging.
        /// </summary>
        [Category("Class")]
        [Description("Acceleration while charging.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float ChargeAccel { get; set; }

        /// <summary>
        /// Speed while charging.
        /// </summary>
        [Category("Class")]
        [Description("Speed while charging.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float ChargeSpeed { get; set; }


        /// <summary>
        /// Minimum time in seconds before an offscreen swarm dies.
        /// </summary>
        [Category("Class")]
        [Description("Minimum time in seconds to stay alive, this time must be exceeded before destroying offscreen spawners.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float MinimumLifeSpan { get; set; }

        /// <summary>
        /// The delay before adjusting the movement direction while charging.
        /// </summary>
        [Category("Class")]
        [Description("The delay to wait before adjusting the movement direction.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float DirectionChangeDelayMin { get; set; }

        /// <summary>
        /// The delay before adjusting the movement direction while charging.
        /// </summary>
        [Category("Class")]
        [Description("The delay to wait before adjusting the movement direction.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float DirectionChangeDelayMax { get; set; }

        /// <summary>
        /// The randomness applied to the charge direction angle.
        /// </summary>
        [Category("Class")]
        [Description("Angle spread randomness to apply to the charge direction.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float DirectionRandomSpread { get; set; }

        #endregion

        #region Properties (public, inherited)

        /// <summary>
        /// Can this be tagged by the hook? Disabled for spawnables.
        /// </summary>
        public override bool IsHookTarget { get { return false; } }

        /// <summary>
        /// Can this be tagged by the boomerang? Disabled for spawnables.
        /// </summary>
        public override bool IsBounceTarget { get { return false; } }

        /// <summary>
        /// Can this be tagged by the animus split? Disabled for spawnables.
        /// </summary>
        public override bool IsComboTarget { get { return false; } }
        
        /// <summary>
        /// Can this be tagged by the vampire? Disabled for spawnables.
        /// </summary>
        public override bool IsVampirismTarget { get { return false; } }

        /// <summary>
        /// Can this be tagged by the barrier spell? Disabled for spawnables.
        /// </summary>
        public override bool IsBarrierSpellTarget { get { return false; } }

        #endregion

        #region Methods

        /// <summary>
        /// Create a new swarm enemy at the given position.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public static Swarm Spawn(Vector3 position, Vector3 speed)
        {
            //Spawn from a pool
            if (!NetworkManagerBase.Singleton.IsHost)
                return null;
            // Only the host spawns; clients get null, and callers must treat null as "nothing
            // spawned".
            Swarm enemy = (Swarm)GameObjectPoolManager.Singleton.SpawnObject(TEMPLATE, position, true, true);
            
            //Was our enemy spawned successfully?
            if (enemy != null)
            {
                //Launch our enemy
                enemy.Launch(speed);
            }

            //Done
            return enemy;
        }

        #endregion

        #region Methods (public, inherited)

        /// <summary>
        /// Initialize
        /// </summary>
        public Swarm()
        {
            // These are defaults only; the setters are exported, so level data can override them
            // per template.
            this.SpawnDecel = 60f;
            this.ChargeAccel = 150f;
            this.ChargeSpeed = 150f;
            this.MinimumLifeSpan = 3.0f;
            this.DirectionRandomSpread = 20f;
            this.DirectionChangeDelayMin = 0.1f;
            // Must stay at or above DirectionChangeDelayMin, or UpdateMovement produces a shorter
            // reload than the minimum.
            this.DirectionChangeDelayMax = 0.3f;
            //Set the view distance for the enemy. Used to disable far away bullets.
            this.viewDistance.Width = 2000;
            // A 2000x2000 zone centred on the actor (offset by half its size) keeps swarms
            // updating far from where they spawned.
            this.viewDistance.Height = 2000;
            this.viewDistance.X = -1000;
            this.viewDistance.Y = -1000;
        }
        public override void Init()
        {
            // The view zone is applied after base initialisation so the wide zone set in the
            // constructor is the one in force.
            base.Init();

            //This spawnable has unlimited range
            UpdateViewZone(this.ViewDistance);

        }
        public override void Reset()
        {
            base.Reset();

            // SetState rather than ChangeState, so a pooled swarm re-enters Idle without running
            // the previous state's end step.
            this.fsm.SetState((byte)States.Idle);    //Initial State
            this.chargeTimer = 0f;
            this.deathTimer = 0f;
            this.chargeDirection = Vector3.Zero;
            this.updateDirectionTimer = 0f;
            // Every per-life counter is cleared here because pooled instances are reused, not
            // rebuilt.
            this.timeAlive = 0f;

            //No collision with terrain
            this.BodyComponent.CollideWithTiles = PlayfieldMask.None;

            //No targeting during spawn
            this.BodyComponent.LinkIgnore = true;

            //Use a gliding deceleration for the initial movement
            this.BodyComponent.Displacement.Acceleration = new Vector3(SpawnDecel, SpawnDecel, 0f);
            // With a zero max speed, the acceleration acts as a brake toward standstill, giving
            // the gliding slowdown after launch.
            this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
        }
        protected override void AddStates()
        {
            base.AddStates();

            // Added after the base states so its index lines up with SwarmStates.Charge.
            fsm.AddState(new FSM.FSM.State(StateCharge));
        }
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            //Ignore if this hit has already been processed or we're dying
            if (HitAlreadyProcessed(dmg.DamageID) || IsDying)
                return false;

            //Reflect damaging hits back while drifting after the spawn
            if ((dmg.DamageProperties & DamageFlag.Damaging) != 0 || dmg.RawDamage > 0f)
                if (this.fsm.IsInState((byte)States.Idle))
                {
                    //Redirect the damage back to owner
                    DeflectDamage(hurtFrom, dmg, GetVulnerabilityBox());
                    // A reflected hit counts as not taken, so the swarm is immune while it is
                    // still in Idle.
                    return false;
                }

            //Use base method
            return base.DoDamage(hurtFrom, dmg);
        }

        #endregion

        #region Methods (public)

        /// <summary>
        /// Launch the spawn at the given vector speed.
        /// </summary>
        /// <param name="speed"></param>
        public void Launch(Vector3 speed)
        {
            // Facing follows the launch direction; a purely vertical launch faces right.
            this.Animator.HorizontalFlipped = speed.X < 0;
            this.BodyComponent.Displacement.Speed = speed;
            this.BodyComponent.Enabled = true;
            // ChangeState, so Idle's start step reruns and resets the charge timer for this
            // launch.
            this.fsm.ChangeState((byte)States.Idle);
        }

        #endregion

        #region Methods (private)

        /// <summary>
        /// Update the charge direction and make it valid.
        /// </summary>
        private void UpdateMovement()
        {
            // Re-aims around the current charge heading, rotated by a random share of
            // DirectionRandomSpread (given in degrees and converted to radians).
            Vector3 newSpeed = ParisMath.Vector3FromAngle(ParisMath.Angle(chargeDirection) + (float)(ParisMath.GetRandom() * 2 - 1) /2 * ParisMath.DegreeToRadian(DirectionRandomSpread));
            BodyComponent.Displacement.Acceleration = new Vector3(ChargeAccel, ChargeAccel, 0f);
            // Current speed magnitude is kept and only its direction turns, so a re-aim never
            // resets the swarm's pace.
            BodyComponent.Displacement.Speed = newSpeed * BodyComponent.Displacement.Speed.Length();
            // The speed cap is set along the new heading, so acceleration pulls the velocity
            // toward ChargeSpeed in that direction.
            BodyComponent.Displacement.MaxSpeed = newSpeed * ChargeSpeed;
            // Random reload between the min and max delay; with defaults 0.1 and 0.3 and a random
            // value of 0.5, the next re-aim comes after 0.2 s.
            updateDirectionTimer = (float)ParisMath.GetRandom() * (DirectionChangeDelayMax - DirectionChangeDelayMin) + DirectionChangeDelayMin;
        }

        #endregion

        #region Methods (state)

        /// <summary>
        /// Spawned.. animate and drift in an arc to wait for chargetimer.
        /// </summary>
        /// <param name="stateStep"></param>
        /// <param name="deltaTime"></param>
        public override void StateIdle(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            // Runs after the base Idle logic, so this logic adds to the inherited behaviour rather
            // than replacing it.
            switch (stateStep)
            {
                //Initialize
                case FSM.FSM.StateStep.Start:

                    //Reset timer
                    this.chargeTimer = 0f;

                    //Use the walking animation
                    this.Animator.CurrentAnimation = (int)AnimationData.Sp_spawner01AnimList.Spawner01EggIdle;

                    //No blink
                    this.Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;

                    // chargeTimer is cleared again here because Launch re-enters Idle even on an
                    // already reset instance.
                    break;

                case FSM.FSM.StateStep.Run:

                    //Increment timer
                    this.chargeTimer += deltaTime;

                    //If the timer reaches the delay, begin charging
                    if (chargeTimer >= ChargeDelay)
                    {
                        // Once the delay has passed, the speed cap drops to zero so the launch
                        // drift brakes to a stop.
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        // The charge waits for an exact full stop, which relies on the
                        // displacement clamping to zero rather than overshooting.
                        if (BodyComponent.Displacement.Speed.LengthSquared() == 0)
                        {
                            fsm.ChangeState((byte)SwarmStates.Charge);
                        }
                    }
                    timeAlive += deltaTime;
                    // Offscreen swarms are only culled after MinimumLifeSpan, so ones launched
                    // just off the edge get time to come into view.
                    if (!IsVisibleOnScreen)
                    {
                        if (timeAlive >= MinimumLifeSpan)
                        {
                            // Deactivating returns the swarm without a death effect; the spawner's
                            // CleanupSpawns then drops it from its list.
                            Active = false;
                        }
                    }
                    break;

            }

        }

        /// <summary>
        /// Charge toward the target player, adjusting the direction periodically.
        /// </summary>
        /// <param name="stateStep"></param>
        /// <param name="deltaTime"></param>
        public virtual void StateCharge(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                //Initialize
                case FSM.FSM.StateStep.Start:
                    // Aim at the targeted player's collision centre when one exists; otherwise fly
                    // forward with a random downward tilt.
                    Player target = null;
                    if (UpdateTarget(true))
                    {
                        target = GetTargetPlayer();
                        // The direction is normalised before use because UpdateMovement takes its
                        // angle and scales it by speeds.
                        chargeDirection = (Vector3.Normalize(target.BodyComponent.GetCollisionAtWorldPos().Center.ToVector3() - Position));
                    }
                    else
                    {
                        // The random vertical part is halved, which keeps the fallback heading
                        // mostly horizontal.
                        chargeDirection = Vector3.Normalize(new Vector3(IsFacingRight ? 1 : -1, (float)(ParisMath.GetRandom()) / 2f, 0f));
                    }
                    
                    // The first re-aim happens immediately, so even the first charge heading
                    // carries the random spread.
                    UpdateMovement();

                    //Use the charge animation
                    this.Animator.CurrentAnimation = (int)AnimationData.Sp_spawner01AnimList.Spawner01EggGrowing;
                    // Speed is zeroed after UpdateMovement, so the charge begins from rest and
                    // accelerates toward the new cap.
                    this.BodyComponent.Displacement.Speed = Vector3.Zero;
                    break;

                case FSM.FSM.StateStep.Run:
                    updateDirectionTimer -= deltaTime;
                    if (updateDirectionTimer <= 0)
                    {
                        // Each re-aim turns from the previous heading rather than retargeting the
                        // player, so the path jitters around its first aim.
                        UpdateMovement();
                    }
                    // The charge animation plays once as a wind-up, then the looping run animation
                    // takes over.
                    if (Animator.CurrentAnimation == (int)AnimationData.Sp_spawner01AnimList.Spawner01EggGrowing && Animator.Finished)
                    {
                        Animator.CurrentAnimation = (int)AnimationData.Sp_spawner01AnimList.Spawner01EggRushing;
                    }
                    // Facing only updates for nonzero horizontal speed, so a purely vertical
                    // moment keeps the last facing.
                    if (BodyComponent.Displacement.Speed.X != 0)
                    {
                        this.Animator.HorizontalFlipped = this.BodyComponent.Displacement.Speed.X < 0;
                    }
                    timeAlive += deltaTime;
                    // The same offscreen cull as in Idle, so a charge that leaves the screen ends
                    // the swarm.
                    if (!IsVisibleOnScreen)
                    {
                        if (timeAlive >= MinimumLifeSpan)
                        {
                            Active = false;
                        }
                    }
                    break;

            }

        }
        public override void StateDead(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            // The base death logic runs first; this code adds the effect and deactivation on top.
            base.StateDead(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.FSM.StateStep.Start:
                    //Stop movement
                    this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

                    //No blink
                    this.Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;



                    //effect
                    this.Animator.Visible = false;
                    // The explosion sits on the collision centre, not on Position, so it lines up
                    // with the visible body.
                    GameFX explosion = GameFX.Spawn(GameFX.Types.Explosion, this.BodyComponent.GetCollisionAtWorldPos().Center.ToVector3());
                    // Animation 1 of the explosion effect is chosen for swarms, unlike the
                    // spawner's default explosion.
                    explosion.Animator.CurrentAnimation = 1;

                    // Deactivated immediately on death; the spawner's cleanup treats inactive
                    // entries as gone.
                    Active = false;
                    break;
            }
        }

        #endregion
    }
}
