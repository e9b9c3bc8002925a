#region using statements

using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.System.FSM;

#endregion

namespace Paris.Game.Actor
{
    /// <summary>
    /// FlyingTeleporter enemy.
    /// </summary>
    public class FlyingTeleporter : Enemy
    {
        /// <summary>
        /// The flying teleporter's states
        /// </summary>
        private enum FlyingTeleporterStates
        {
            /// <summary>
            /// The value 5 places Warp after the states the base class registers. AddStates must
            /// add StateWarp so it gets exactly this index.
            /// </summary>
            Warp = 5,
            Count,
            Custom,
        }

        /// <summary>
        /// Enum to track where in the warp it is
        /// </summary>
        private enum WarpProgress
        {
            Started,
            Disappeared,
            Appeared,
        }

        #region Fields

        /// <summary>
        /// Offsets A, B and C make three extra destinations, which index the switch in Teleport as
        /// 1 to 3.
        /// </summary>
        private const int MAX_WARP_COUNT = 3;           // Highest number of warp offsets that can be used
        private const int MAX_MISSILE_COUNT = 3;        // Size of the missile pool
        private const byte STATE_IDLE = 0;              // Idle state of the base state machine

        private float hoverTimer;               // Keeps track of how long it's been going in the current velocity
        private float hoverPauseTimer;          // Timer for how long to pause movement for before changing direction
        private bool hoverDirection;            // The direction that we are hovering to. true = up, false = down.

        private float warpCooldownTimer;        // Keeps track of how long to keep the flying teleporter in place before allowing warp again

        /// <summary>
        /// This is a separate animator so the disappear effect can stay at the old position while
        /// the enemy itself moves.
        /// </summary>
        private AnimatedObject2d warpSourceAnimator = new AnimatedObject2d();       // Animator used for the animation at the original spawn point
        
        private float attackTimer;              // Counts down before attacking

        private float teleportIdleTimer;        // Keeps track of how long the enemy has been in Idle state before teleporting

        /// <summary>
        /// DoHurt sets this flag, and the next cooldown-free check in DetectIncomingProjectiles
        /// warps away without waiting for the idle timer.
        /// </summary>
        private bool shouldTeleport;            // Sometimes we want to skip pre-teleport Idle state (e.g. When hit by player)

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public FlyingTeleporter()
        {
            // Default settings
            HoverSpeed = 100.0f;
            HoverAccel = 80.0f;
            HoverPauseDuration = 0.5f;
            HoverReverseDuration = 0.35f;

            WarpDisappearDelay = 0.05f;
            WarpAppearDelay = 0.3f;
            InitialShootDelay = 1.0f;
            ShootDelay = 3.0f;
            WarpCooldown = 0.5f;

            DodgeMaxDistance = 70.0f;
            WarpOffsetA = new Vector3(300.0f, 0.0f, 0.0f);
            WarpOffsetB = new Vector3(0.0f, 300.0f, 0.0f);
            WarpOffsetC = new Vector3(300.0f, 300.0f, 0.0f);
            WarpCount = 3;

            TeleportIdleDelay = 6.0f;

            // The view zone is a 400 by 400 square centred on the enemy. Init applies it through
            // UpdateViewZone.
            viewDistance.Width = 400;
            viewDistance.Height = 400;
            viewDistance.X = -200;
            viewDistance.Y = -200;
        }

        #endregion
        #region Properties

        #region CLASS Properties

        /// <summary>
        /// Gets or sets how long before the flying teleporter is allowed to use warp again.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Cooldown before warping is allowed again after using it once.")]
        public float WarpCooldown
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dodge distance.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Max distance to react to incoming bullets.")]
        public float DodgeMaxDistance
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delay before the flying teleporter disappears when warping.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Time to take for the flying teleporter to disappear.")]
        public float WarpDisappearDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delay between warp disappear and warp appear.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Time to take for the flying teleporter to appear again after disappearing.")]
        public float WarpAppearDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delay before the first attack.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Delay before the enemy's first attack.")]
        public float InitialShootDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delay for each cycle.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Delay before the enemy shoots.")]
        public float ShootDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the amount of time until this enemy warps away after just idling
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Delay before the enemy teleports away automatically.")]
        public float TeleportIdleDelay
        {
            get;
            set;
        }

        #endregion

        #region INSTANCE Properties

        /// <summary>
        /// Gets or sets the warp offset A. It's relative to the start position.
        /// </summary>
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("A location to warp to, relative to the teleporter's start position")]
        public Vector3 WarpOffsetA
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the warp offset B. It's relative to the start position.
        /// </summary>
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("A location to warp to, relative to the teleporter's start position")]
        public Vector3 WarpOffsetB
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the warp offset C. It's relative to the start position.
        /// </summary>
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("A location to warp to, relative to the teleporter's start position")]
        public Vector3 WarpOffsetC
        {
            get;
            set;
        }

        /// <summary>
        /// How many local teleport locations a flying teleporter is allowed to use randomly.
        /// </summary>
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Number of other warp locations for this flying teleporter to use. 0 = start, 1 = start + A, 2 = start + A + B, 3 = A + B + C")]
        public int WarpCount
        {
            get
            {
                return warpCount;
            }
            set
            {
                // The value is clamped to 0..3 so the destination index stays within the switch
                // cases in Teleport.
                warpCount = ParisMath.Clamp(value, 0, MAX_WARP_COUNT);
            }
        }

        #endregion

        #endregion
        #region Properties

        #region CLASS Properties

        /// <summary>
        /// Gets or sets the max speed to hover up and down
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("The max speed to hover up and down")]
        public float HoverSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the rate of accleration for hovering
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("The rate of change of the hover speed")]
        public float HoverAccel
        {
            get;
            set;
        }

        /// <summary>
        /// How long it should pause movement before reversing direction
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Time to pause movement before reversing starts.")]
        public float HoverPauseDuration
        {
            get;
            set;
        }

        /// <summary>
        /// How long it should move in one direction until reversing the direction
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Time to move up before pausing and the hover direction reverses.")]
        [Category("Class")]
        public float HoverReverseDuration
        {
            get;
            set;
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // The warp effect uses the enemy's own animation set, so animation 4 must exist in it.
            warpSourceAnimator.AnimationSetPath = AnimationSet;
            warpSourceAnimator.Init();
            UpdateViewZone(ViewDistance);

            // The pool holds at most MAX_MISSILE_COUNT seeker missiles shared by the Seeker shots.
            GameObjectPoolManager.Singleton.AddPool("Bullets\\SeekerMissile", MAX_MISSILE_COUNT);
        }

        /// <summary>
        /// Resets the instance to its initial state. This is called when the instance is
        /// created or a previous object is recycled.
        /// The instance should be ready to <see cref="Activate"/> after being reset.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // Movement stays still until the first hover reversal in HandleMovement sets MaxSpeed
            // and Acceleration.
            BodyComponent.Displacement.Acceleration = BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

            warpCooldownTimer = 0.0f;
            // Starting at 0 means the first warp never goes back to the start position unless 0 is
            // the only choice.
            lastWarpIndex = 0;
            attackTimer = InitialShootDelay;
            teleportIdleTimer = TeleportIdleDelay;

            shouldTeleport = false;

            warpSourceAnimator.Reset();
            warpSourceAnimator.Visible = false;

            fsm.SetState(STATE_IDLE);
        }

        /// <summary>
        /// Frees memory allocated in init.
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();
        }

        protected override void AddStates()
        {
            base.AddStates();

            // Added after the base states so it takes the Warp index 5 used in the state enum.
            fsm.AddState(StateWarp);
        }

        /// <summary>
        /// Creates the game object's collision body.
        /// May be overriden if a more complex body is needed, such as multi boxes and custom behavior.
        /// </summary>
        /// <returns></returns>
        public override void CreateBody()
        {
            base.CreateBody();

            if (BodyComponent != null)
            {
                // The body takes part in no collision or tile checks, so the hover and warp moves
                // pass through walls. It can still be hit through DoDamage.
                BodyComponent.CollideWith = CollisionMask.None;
                BodyComponent.CollideWithTiles = PlayfieldMask.None;
                BodyComponent.LinkIgnore = true;
            }
        }

        /// <summary>
        /// Check for incoming projectiles and teleport to another position if they come too close.
        /// </summary>
        /// <param name="deltaTime"></param>
        /// <returns></returns>
        private bool DetectIncomingProjectiles(float deltaTime)
        {
            // We only warp once after enough time has passed
            warpCooldownTimer -= deltaTime;
            // The cooldown counts down only while Idle calls this method. A hit flag set during
            // cooldown waits until the cooldown ends.
            if (warpCooldownTimer > 0)
                return false;

            if (shouldTeleport)
            {
                // A force warp on hit state
                Teleport();
                return true;
            }

            // Comparing squared lengths works because both values are non-negative. The default 70
            // gives a threshold of 4900.
            float distance = DodgeMaxDistance * DodgeMaxDistance;   // LengthSquared is faster than Length

            List<GameObjectLayer.GameObjectData> rObjects = Scene2d.Active.GameObject2dList;

            for (int i = 0; i < rObjects.Count; i++)
            {
                GameObject2d rGameObject = rObjects[i].gameObject;

                // Check if gameobject is capable of hurting
                if (!rGameObject.Active || (rGameObject.GetAttackBoxType() & CollisionMask.Projectile) == 0 || !rGameObject.IsVisibleOnScreen || rGameObject is Player || rGameObject is Objects.HookShot)
                    continue;

                IObjectWithBodyComponent rBodyComponent = rGameObject as IObjectWithBodyComponent;

                // If the gameObject is not loaded, continue
                if (rBodyComponent == null || rBodyComponent.BodyComponent == null || !rBodyComponent.BodyComponent.Enabled || rBodyComponent.BodyComponent.PreviousDisplacement == Vector3.Zero)
                    continue;

                // Check distance
                float dist = (rGameObject.Position - Position).LengthSquared();

                // If the incoming projectile is too close
                if (dist < distance)
                {
                    // The first projectile within range triggers the warp, and the rest of the
                    // list is not checked.
                    Teleport();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the flying teleporter's possible teleport destinations, selects a new destination (excluding the same as the previous one used this cycle round),
        /// and change to the warp state.
        /// </summary>
        private void Teleport()
        {
            // This guard keeps a second trigger during the warp from restarting it and overwriting
            // the destination.
            if (fsm.IsInState((byte)FlyingTeleporterStates.Warp))
                return;     // Already teleporting, don't do anything

            shouldTeleport = false;

            // The current position is stored so the disappear effect plays where the enemy was,
            // not at the start point.
            warpSource = Position;

            // Randomly select a new destination
            int index = ParisMath.GetRandomExclude(0, WarpCount, lastWarpIndex);

            switch (index)
            {
                case 0:
                    warpDestination = InitialPosition;
                    break;

                case 1:
                    warpDestination = InitialPosition + WarpOffsetA;
                    break;

                case 2:
                    warpDestination = InitialPosition + WarpOffsetB;
                    break;

                case 3:
                    warpDestination = InitialPosition + WarpOffsetC;
                    break;
            }

            // So we don't pick the same location again
            lastWarpIndex = index;

            // Reset the warp cooldown
            warpCooldownTimer = WarpCooldown;

            fsm.ChangeState((byte)FlyingTeleporterStates.Warp);
        }

        #region Rendering Helpers

        /// <summary>
        /// Draws a small box (1 pixel with 1 pixel padding on all sides) at the given coordinates.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="color"></param>
        private void DrawDot(Vector3 pos, Color color)
        {
            Rectangle rect = new Rectangle((int)pos.X, (int)pos.Y, 1, 1);
            // Inflating a 1x1 rectangle by 1 on every side gives a 3x3 box centred on the point.
            rect.Inflate(1, 1);

            Renderer.Singleton.DrawBox(rect, color);
        }

        /// <summary>
        /// Draws lines and shows where the flying teleporter can warp to relative to its current position.
        /// </summary>
        /// <param name="origin"></param>
        private void RenderWarpLocations(Vector3 origin)
        {
            Color locationColor = Color.FromNonPremultiplied(127, 255, 255, 127);
            Color lineColor = Color.FromNonPremultiplied(127, 255, 255, 63);

            // Start
            DrawDot(origin, locationColor);

            if (WarpCount >= 1)
            {
                Renderer.Singleton.DrawBresenhamLine(origin.ToVector2(), (origin + WarpOffsetA).ToVector2(), 1, lineColor);
                DrawDot(origin + WarpOffsetA, locationColor);
            }

            if (WarpCount >= 2)
            {
                Renderer.Singleton.DrawBresenhamLine(origin.ToVector2(), (origin + WarpOffsetB).ToVector2(), 1, lineColor);
                Renderer.Singleton.DrawBresenhamLine((origin + WarpOffsetA).ToVector2(), (origin + WarpOffsetB).ToVector2(), 1, lineColor);
                DrawDot(origin + WarpOffsetB, locationColor);
            }

            if (WarpCount >= 3)
            {
                Renderer.Singleton.DrawBresenhamLine(origin.ToVector2(), (origin + WarpOffsetC).ToVector2(), 1, lineColor);
                Renderer.Singleton.DrawBresenhamLine((origin + WarpOffsetA).ToVector2(), (origin + WarpOffsetC).ToVector2(), 1, lineColor);
                Renderer.Singleton.DrawBresenhamLine((origin + WarpOffsetB).ToVector2(), (origin + WarpOffsetC).ToVector2(), 1, lineColor);
                DrawDot(origin + WarpOffsetC, locationColor);
            }
        }

        #endregion

        #region Rendering Code

        /// <summary>
        /// Renders the instance in debug mode.
        /// Called after the <see cref="Render"/> method.
        /// </summary>
        public override void RenderDebug()
        {
            base.RenderDebug();
            // In debug mode the points are drawn from the spawn point, which is where Teleport
            // measures them from.
            RenderWarpLocations(InitialPosition);
        }

        /// <summary>
        /// Renders the instance in editor mode.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();
            // In the editor the points are drawn from the current position, which is the placement
            // point being edited.
            RenderWarpLocations(Position);
        }

        /// <summary>
        /// Renders the instance.
        /// </summary>
        /// <remarks>The frame is updated in the Tick method.</remarks>
        public override void Render()
        {
            base.Render();

            // Warp effect at initial location
            warpSourceAnimator.Render();
        }

        #endregion

        /// <summary>
        /// Allows the game component and all children to update themselves.
        /// Called once per frame, after the scene has been drawn.
        /// </summary>
        /// <param name="deltaTime"></param>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // When frozen, the warp effect pauses too, so it stays in step with the enemy.
            if (IsFrozen)
                return;

            // Tick the warp effect and hide it once it has finished
            warpSourceAnimator.Tick(deltaTime);
            if (warpSourceAnimator.Visible && warpSourceAnimator.Finished)
                warpSourceAnimator.Visible = false;
        }

        /// <summary>
        /// Enemy damage to player and player's projectiles.
        /// </summary>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            if (HitAlreadyProcessed(dmg.DamageID))
                return false;

            byte eState = fsm.CurrentState;

            // While the enemy is gone between disappearing and reappearing, it cannot be hit.
            if (eState == (byte)FlyingTeleporterStates.Warp && warpProgress == WarpProgress.Disappeared)
                return false;       // Can't hurt until warp animation is completed

            return base.DoDamage(hurtFrom, dmg);
        }

        /// <summary>
        /// Applies a hit to the enemy.
        /// </summary>
        /// <param name="dmg"></param>
        protected override void DoHurt(DamageInfo dmg, int effectiveDamage)
        {
            base.DoHurt(dmg, effectiveDamage);

            // The flag takes effect only through DetectIncomingProjectiles in Idle, so a hit
            // during a warp is held until the next Idle check.
            shouldTeleport = true;
        }

        /// <summary>
        /// Handle hover movement
        /// </summary>
        /// <param name="deltaTime"></param>
        private void HandleMovement(float deltaTime)
        {
            // Check for pause time
            if (hoverPauseTimer > 0.0f)
            {
                // While paused, MaxSpeed is zero, so acceleration brings the body to rest during
                // the pause.
                hoverPauseTimer -= deltaTime;

                if (hoverPauseTimer <= 0.0f)
                {
                    // Reverse direction if move time has been reached
                    hoverTimer = 0.0f;
                    hoverPauseTimer = 0.0f;
                    hoverDirection = !hoverDirection;

                    // The sign alternates each cycle: true means negative Y, which is up on
                    // screen. Speed restarts from zero and ramps up at HoverAccel.
                    BodyComponent.Displacement.MaxSpeed = (hoverDirection ? -1 : 1) * HoverSpeed * Vector3.UnitY;
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    BodyComponent.Displacement.Acceleration = HoverAccel * Vector3.UnitY;
                }
                else
                {
                    // Stop movement if paused
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    // Acceleration is kept so the body settles toward zero instead of stopping at
                    // once.
                    BodyComponent.Displacement.Acceleration = HoverAccel * Vector3.UnitY;
                }
            }
            else
            {
                // Keep track of current direction time
                hoverTimer += deltaTime;

                // The pause starts once HoverReverseDuration has passed. hoverTimer is reset only
                // when the pause ends.
                if (hoverTimer >= HoverReverseDuration)
                    hoverPauseTimer = HoverPauseDuration;
            }
        }

        /// <summary>
        /// Called each frame in State <b>Idle</b>. 
        /// </summary>
        /// <param name="stateStep"></param>
        /// <param name="deltaTime"></param>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = 0;
                    // The idle teleport countdown restarts every time Idle is entered, including
                    // after each warp.
                    teleportIdleTimer = TeleportIdleDelay;
                    break;

                case FSM.StateStep.Execute:
                    HandleMovement(deltaTime);

                    #region Shoot At Player

                    // Updating the target every frame keeps facing and aim current, even when not
                    // shooting.
                    UpdateTarget(true);

                    // Warp away from incoming projectiles before attacking
                    if (DetectIncomingProjectiles(deltaTime))
                        return;

                    attackTimer -= deltaTime;

                    // After a warp, attackTimer is set to 0, so the shot comes on the next frame
                    // it goes negative, which is almost at once.
                    if (attackTimer < 0)
                    {
                        // If found player, shoot at it
                        if (UpdateTarget(true))
                        {
                            Vector3 pos = Position;

                            // Get player location
                            Vector3 targetPos = GetTargetPlayer() != null ? GetTargetPlayer().GetVulnerabilityBox().Center.ToVector3() : pos + Vector3.UnitX.InvertFacing(IsFacingRight);

                            // Calculate direction
                            Vector3 dir = Vector3.Normalize(targetPos - pos) * 75f;

                            AudioManager.Singleton.PlaySound((int)SndID.EnemyMissileFire, -1);

                            // Shoot it
                            Shoot(Vector3.Zero, dir.InvertFacing(IsFacingRight), ProjectileSettingType.Seeker);
                        }

                        // The timer resets even if no target was found, so a missed shot still
                        // waits the full ShootDelay.
                        attackTimer = ShootDelay;
                    }

                    #endregion

                    #region Automatic Teleport From Idle

                    // Automatically teleport after a certain time has passed in Idle state
                    teleportIdleTimer -= deltaTime;

                    // Teleport returns early while already warping, so an expired timer does not
                    // warp twice.
                    if (teleportIdleTimer < 0)
                        Teleport();

                    #endregion

                    break;
            }
        }

        private int lastWarpIndex;                  // Keeps track of last warp destination, so we can avoid repeating a position

        private float warpProgressTimer;            // Used to track how long the current animation has been active

        private WarpProgress warpProgress;

        private Vector3 warpSource;

        private Vector3 warpDestination;

        private int warpCount;

        /// <summary>
        /// Enemy warp, disappear then reappear in another location.
        /// </summary>
        /// <param name="stateStep">FSM State step.</param>
        public void StateWarp(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    warpProgressTimer = 0.0f;
                    warpProgress = WarpProgress.Started;
                    // The enemy is held still for the whole warp. Clearing the pause timer means
                    // hovering restarts with a fresh reverse cycle in Idle.
                    BodyComponent.Displacement.Acceleration = BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    hoverPauseTimer = 0.0f;
                    break;

                case FSM.StateStep.Execute:
                    // The attack timer keeps counting during the warp, but the appear step sets it
                    // to zero anyway.
                    attackTimer -= deltaTime;
                    warpProgressTimer += deltaTime;

                    switch (warpProgress)
                    {
                        case WarpProgress.Started:

                            // Start disappear animation
                            if (warpProgressTimer >= WarpDisappearDelay)
                            {
                                // Animation 2 is the disappear animation. The first frame past the
                                // delay starts it and plays the sound. Later frames wait for it to
                                // finish.
                                if (Animator.CurrentAnimation == 2)
                                {
                                    if (Animator.Finished)
                                    {
                                        warpSourceAnimator.Visible = true;
                                        warpSourceAnimator.CurrentAnimation = 4;
                                        warpSourceAnimator.SetPosition(warpSource);
                                        warpSourceAnimator.Replay();

                                        // The body is turned off once and the collision manager is
                                        // told, so the hidden enemy is dropped from collision
                                        // checks.
                                        if (BodyComponent.Enabled)
                                        {
                                            BodyComponent.Enabled = false;
                                            Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                                            Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                                        }

                                        Animator.Visible = false;

                                        warpProgress = WarpProgress.Disappeared;
                                        warpProgressTimer = 0.0f;
                                    }
                                }
                                else
                                {
                                    Animator.CurrentAnimation = 2;
                                    AudioManager.Singleton.PlaySound((int)SndID.SP_FlyingTeleporter_OUT, -1);
                                }
                            }
                            break;

                        case WarpProgress.Disappeared:

                            // Start reappear animation
                            if (warpProgressTimer >= WarpAppearDelay)
                            {
                                Animator.Visible = true;
                                Animator.CurrentAnimation = 3;
                                // The position changes only while the enemy is invisible, so the
                                // move is never seen.
                                Position = warpDestination;
                                warpProgress = WarpProgress.Appeared;
                                warpProgressTimer = 0.0f;
                            }

                            break;

                        case WarpProgress.Appeared:
                            // Animation 3 plays first, then animation 1, and Idle resumes only
                            // after animation 1 finishes.
                            if (Animator.CurrentAnimation == 1)
                            {
                                // Leave once normal reappear animation completes
                                if (Animator.Finished)
                                {
                                    // Setting the timer to zero makes the enemy fire almost at
                                    // once after reappearing.
                                    attackTimer = 0f;
                                    // The body is turned on again before the state change, so it
                                    // can be hit in Idle.
                                    BodyComponent.Enabled = true;
                                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                                    fsm.ChangeState(STATE_IDLE);
                                }
                            }
                            else if (Animator.CurrentAnimation == 3)
                            {
                                if (Animator.Finished)
                                {
                                    Animator.CurrentAnimation = 1;
                                    AudioManager.Singleton.PlaySound((int)SndID.SP_FlyingTeleporter_IN, -1);
                                }
                            }
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Logic executed on dead moment.
        /// </summary>
        /// <param name="stateStep"></param>
        /// <param name="deltaTime"></param>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Enter)
            {
                BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                Animator.Visible = false;

                // The explosion is placed at the centre of the collision box rather than at
                // Position.
                GameFX.Spawn(GameFX.Types.Explosion, BodyComponent.GetCollisionAtWorldPos().Center.ToVector3());
            }
        }

        #endregion
    }
}
