using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.Engine.System.Networking;
using FSM = Paris.System.FSM;
using Paris.Engine.Audio;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Enemy that stops and shoots
    /// </summary>
    class SwarmSpawner : Enemy
    {
        #region Unique

        public enum SwarmSpawnerStates
        {
            /// <summary>
            /// Custom states start at the base machine's first custom slot; Shoot and Turn must
            /// match the order used in AddStates.
            /// </summary>
            Shoot = FSM.FSM.State.Custom,
            Turn,
            Count,
            Custom = Count,
        }

        #endregion

        #region Fields

        float hoverTimer;                           //Timer for hovering in an arc.
        float shootTimer;                           //Time left between shots.
        float turnTimer;                            //Time left before a turn when there's extra time between shots.

        /// <summary>
        /// Counts spawn attempts in the current volley, including ones skipped because the cap was
        /// reached.
        /// </summary>
        int swarmSpawnCurrent;                      //How many bats have been spawned so far.
        int swarmSpawnTotal;                        //How many bats to spawn when firing.
        int swarmSpawnMax;                          //Max number of bats that can be spawned by this enemy.
        /// <summary>
        /// Tracks this spawner's children so they can be deactivated on reset and killed on death.
        /// </summary>
        List<Enemy> swarmSpawnList = new List<Enemy>(); //All bats spawned by this enemy.

        #endregion

        #region Properties (public)

        /// <summary>
        /// Override to face the player on spawn.
        /// </summary>
        public override bool FacePlayerOnStart { get { return true; } }

        #endregion

        #region Properties (public, Exported)

        /// <summary>
        /// Time before first attack.
        /// </summary>
        [Category("Class")]
        [Description("The delay before the first attack.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float InitialDelay { get; set; }

        /// <summary>
        /// Time between attacks.
        /// </summary>
        [Category("Class")]
        [Description("The delay between each attack.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float AttackDelay { get; set; }

        /// <summary>
        /// Timer for how long to wait before turning when there's extra time at the edge of the screen.
        /// </summary>
        [Category("Class")]
        [Description("The delay before turning (when there's time before the next attack.)")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float TurnDelay { get; set; }

        /// <summary>
        /// Number of seconds between each spawn.
        /// </summary>
        [Category("Class")]
        [Description("The delay between each indivudal spawn.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float SwarmSpawnRate { get; set; }

        /// <summary>
        /// The number of enemies to spawn at a time.
        /// </summary>
        [Category("Class")]
        [Description("The maximum number of swarm enemies this spawns at a time.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public int SwarmSpawnAmount { get; set; }

        /// <summary>
        /// The number of seconds to pause after the spawn animation starts before actually spawning the actors.
        /// </summary>
        [Category("Class")]
        [Description("The duration of the spawn animation.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public float SwarmSpawnAnimationPause { get; set; }

        /// <summary>
        /// The base speed of spawns
        /// </summary>
        [Category("Class")]
        [Description("The speed in each direction at which spawns are barfed from the spawner.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public Vector2 SwarmSpawnBarfBase { get; set; }

        /// <summary>
        /// The speed of spawns when spawning max.
        /// </summary>
        [Category("Class")]
        [Description("The speed in each direction at which spawns are barfed from the spawner.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public Vector2 SwarmSpawnBarfSpread { get; set; }

        /// <summary>
        /// Maximum number of bat spawns that can exist after which attacks stop until some of them die.
        /// </summary>
        [Category("Class")]
        [Description("The maximum number of spawns that can be produced by this enemy (after which old ones must first be killed)")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyGlobal)]
        public int SwarmSpawnMaxAlive
        { 
            get { return swarmSpawnMax; }
            set
            {
                swarmSpawnMax = value;
                // The null guard matters because property setters can run before field
                // initialisers in deserialisation paths that skip constructors.
                if (swarmSpawnList != null)
                {
                    // Capacity is presized to the cap; a value below the current count throws from
                    // List<T>.
                    swarmSpawnList.Capacity = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Setup initial values.
        /// </summary>
        public SwarmSpawner()
        {

            //Initial
            this.InitialDelay = 0.3f;
            this.TurnDelay = 1.0f;
            // SwarmSpawnBarfBase has no default here, so it stays at zero unless level data sets
            // it.
            this.SwarmSpawnBarfSpread = new Vector2(200, 200);

            //Set the view distance for the enemy. Used to disable far away bullets.
            this.viewDistance.Width = 500;
            // A 500x500 zone centred on the spawner, far smaller than its swarms' zones.
            this.viewDistance.Height = 500;
            this.viewDistance.X = -250;
            this.viewDistance.Y = -250;
        }

        /// <summary>
        /// Init
        /// </summary>
        public override void Init()
        {
            base.Init();

            //Update view zone props
            this.UpdateViewZone(this.ViewDistance);

            // Registers 8 pooled swarms per spawner init so Swarm.Spawn can draw them.
            GameObjectPoolManager.Singleton.AddPool(Swarm.TEMPLATE, 8);
        }

        /// <summary>
        /// Reset.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            //Reset
            this.hoverTimer = (float)(ParisMath.GetRandom()) * 2;
            this.shootTimer = 0f;
            // Reset clears the state before anything else, and the turn countdown restarts in
            // full.
            this.turnTimer = TurnDelay;

            // Leftover children from a previous life are deactivated and unregistered before the
            // list is emptied.
            for (int i = 0; i < swarmSpawnList.Count; i++)
            {
                Enemy swarmEnemy = swarmSpawnList[i];
                swarmEnemy.Active = false;
                EnemyManager.Singleton.Enemies.Remove(swarmEnemy);
            }
            swarmSpawnList.Clear();

            //Return to idle
            this.fsm.SetState((byte)States.Idle);

            //Delay initial shot
            this.shootTimer = InitialDelay;
        }

        #region Methods (protected, inherited)

        protected override void AddStates()
        {
            base.AddStates();

            //Add new custom states
            fsm.AddState(new FSM.FSM.State(StateShoot));
            // Order matters: Shoot then Turn, matching the SwarmSpawnerStates numbering.
            fsm.AddState(new FSM.FSM.State(StateTurn));
        }

        #endregion

        #region Methods (private)

        /// <summary>
        /// Remove spawns that aren't alive anymore, or that were taken over by someone else.
        /// </summary>
        public void CleanupSpawns()
        {
            // Iterates backwards so RemoveAt does not skip the entry that shifts into the removed
            // slot.
            for (int i = swarmSpawnList.Count - 1; i >= 0; i--)
            {
                Enemy swarmEnemy = swarmSpawnList[i];
                if (swarmEnemy.IsDead)
                {
                    // Fully dead children are deactivated first, so the next check removes them in
                    // the same pass.
                    swarmEnemy.Active = false;
                }

                // Entries whose Creator is now another object are dropped, because a pooled swarm
                // may have been reused by a different spawner.
                if (!swarmEnemy.Active || swarmEnemy.Creator != this)
                {
                    swarmSpawnList.RemoveAt(i);
                    EnemyManager.Singleton.Enemies.Remove(swarmEnemy);
                }
            }
        }

        #endregion

        #region Methods (state)

        public override void StateIdle(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                //Initialize
                case FSM.FSM.StateStep.Start:

                    //Stop movement
                    turnTimer = TurnDelay;
                    Animator.CurrentAnimation = (int)AnimationData.Sp_spawner01AnimList.Spawner01Idle; 
                    // Idle holds the spawner fully still: acceleration, speed and cap are all
                    // zeroed.
                    BodyComponent.Displacement.Acceleration = BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

                    break;

                //Maintain Hover
                case FSM.FSM.StateStep.Run:

                    hoverTimer += deltaTime;
                    shootTimer -= deltaTime;
                    turnTimer -= deltaTime;

                    //Shoot?
                    if (shootTimer <= 0)
                        fsm.ChangeState((byte)SwarmSpawnerStates.Shoot);

                    //See if there's a target 
                    if (UpdateTarget(true))
                    {
                        Player player = GetTargetPlayer();

                        //Only turn when the player isn't too close horizontally.
                        if (this.Animator.HorizontalFlipped != !IsTargetOnRight() && player != null && Math.Abs(player.Position.X - this.Position.X) > 8)
                        {
                            //If it's time to turn, and we have enough time to both turn and shoot (ie: shootTimer is greater than the turn duration)
                            if (turnTimer < 0 || shootTimer < (turnTimer + this.Animator.GetAnimationDuration((int)AnimationData.Sp_spawner01AnimList.Spawner01Turn)))
                            {
                                 // A turn is only started if the whole pivot animation fits before
                                 // the next shot.
                                 if(shootTimer > this.Animator.GetAnimationDuration((int)AnimationData.Sp_spawner01AnimList.Spawner01Turn))
                                    fsm.ChangeState((byte)SwarmSpawnerStates.Turn);
                            }
                        }
                    }

                break;

            }
        }

        public virtual void StateShoot(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                //Initialize
                case FSM.FSM.StateStep.Start:
                    BodyComponent.Displacement.Acceleration = BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero; //Stop

                    // In this state shootTimer counts up, timing the gap between individual
                    // spawns.
                    shootTimer = 0;
                    swarmSpawnCurrent = 0;
                    // The volley size is copied at entry, so changing SwarmSpawnAmount mid-volley
                    // does not alter it.
                    swarmSpawnTotal = SwarmSpawnAmount;
                    Animator.CurrentAnimation = (int)AnimationData.Sp_spawner01AnimList.Spawner01PrePuke;
                    AudioManager.Singleton.PlaySound(276);
                    break;

                case FSM.FSM.StateStep.Run:

                    hoverTimer += deltaTime;
                    shootTimer += deltaTime;

                    if (Animator.CurrentAnimation == (int)AnimationData.Sp_spawner01AnimList.Spawner01PrePuke)
                    {
                        if (Animator.Finished)
                        {
                            Animator.CurrentAnimation = (int)AnimationData.Sp_spawner01AnimList.Spawner01Puke;
                            AudioManager.Singleton.PlaySound(46);
                        }
                    }
                    else if (Animator.CurrentAnimation == (int)AnimationData.Sp_spawner01AnimList.Spawner01Puke)
                    {
                          // One swarm per SwarmSpawnRate seconds while the mouth is open.
                          if (shootTimer >= SwarmSpawnRate && swarmSpawnCurrent < swarmSpawnTotal)
                            {
                                shootTimer = 0;
                                swarmSpawnCurrent++;

                                // Cleanup runs before the cap check so dead or reclaimed children
                                // free their slots.
                                CleanupSpawns();

                                if (swarmSpawnList.Count < swarmSpawnMax)
                                {
                                    //Determine speed
                                    Vector3 speed = new Vector3((this.IsFacingRight ? 1 : -1) * ((float)swarmSpawnCurrent / (float)Math.Max(1, swarmSpawnTotal - 1) * SwarmSpawnBarfSpread.X) + SwarmSpawnBarfBase.X,
                                        (1 - (float)(((float)swarmSpawnCurrent - (float)(swarmSpawnTotal / 2)) / (float)Math.Max(1, swarmSpawnTotal - 1))) * (swarmSpawnCurrent % 2 == 0 ? -1 : 1) * SwarmSpawnBarfSpread.Y + SwarmSpawnBarfBase.Y,
                                        0f);

                                    //Spawn 
                                    Enemy swarmEnemy = Swarm.Spawn(Position, speed);
                                    if (swarmEnemy != null)
                                    {
                                        // Recorded and tagged with this spawner as creator so
                                        // CleanupSpawns can tell which spawns it still owns.
                                        swarmSpawnList.Add(swarmEnemy);
                                        swarmEnemy.Creator = this;
                                        EnemyManager.Singleton.Enemies.Add(swarmEnemy);
                                    }
                                }
                                else
                                    swarmSpawnCurrent = swarmSpawnTotal;
                            }
                            else if (shootTimer >= SwarmSpawnAnimationPause && swarmSpawnCurrent >= swarmSpawnTotal)
                            {
                                Animator.CurrentAnimation = (int)AnimationData.Sp_spawner01AnimList.Spawner01PukeEnd;
                            }
                    }
                    else if (Animator.CurrentAnimation == (int)AnimationData.Sp_spawner01AnimList.Spawner01PukeEnd && Animator.Finished)
                    {
                        fsm.ChangeState((byte)States.Idle);
                    }

                    break;

                case FSM.FSM.StateStep.End:
                    // On leaving Shoot by any path, the countdown to the next volley restarts from
                    // AttackDelay.
                    shootTimer = AttackDelay;       //Reset shoot timer
                    break;
            }
        }

        public void StateTurn(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                //Initialize
                case FSM.FSM.StateStep.Start:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_spawner01AnimList.Spawner01Turn; //Start

                    break;

                //Process
                case FSM.FSM.StateStep.Run:

                    // The shot countdown keeps running during the pivot, which is why Idle checks
                    // that the pivot fits.
                    shootTimer -= deltaTime;

                    if (Animator.Finished)
                    {
                        // Facing flips only when the pivot animation completes, so the sprite
                        // turns in step with its art.
                        Animator.HorizontalFlipped = !Animator.HorizontalFlipped;

                        fsm.ChangeState((byte)States.Idle);
                    }

                    break;
            }
        }

        public override void StateDead(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.FSM.StateStep.Start:
                    //Stop movement
                    this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    
                    this.Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;

                    this.Animator.Visible = false;
                    GameFX.Spawn(GameFX.Types.Explosion, this.BodyComponent.GetCollisionAtWorldPos().Center.ToVector3());

                    // Stale entries are removed first, so only children this spawner still owns
                    // are killed.
                    CleanupSpawns();
                    // Stops the aim sound started in Shoot in case death interrupts a volley.
                    AudioManager.Singleton.StopSound(276);

                    //Kill children 
                    for (int i = swarmSpawnList.Count - 1; i >= 0; i--)
                    {
                        Enemy swarmEnemy = swarmSpawnList[i];
                        // Skips children already dead or dying, so each child gets only one kill.
                        if (swarmEnemy.Active && !swarmEnemy.IsDead && !swarmEnemy.IsDying)
                            swarmEnemy.Kill();
                    }
                    break;
            }
        }

        #endregion
    }
}
