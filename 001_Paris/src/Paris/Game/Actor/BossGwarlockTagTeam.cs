/*
 * Plays a short guest appearance during a boss fight. Spawn takes an instance from the object
 * pool, sets its type and keeper machine, and calls Summon, which moves a byte-indexed state
 * machine through appear, wait, attack, wait, hide and finish. Tick advances the appear effect,
 * the beam and a countdown flash timer. Render draws them on top of the sprite. During Attack the
 * actor asks KeeperMachine to rescue the keeper, and in WaitToHide it tells it to hide the rescued
 * keeper. Only the VonGuu type fires a horizontal beam, whose far end is found by a raycast
 * against tile collision.
 */
using System;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Effects;
using Paris.System.FSM;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Game.Data;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Most behaviour comes from per-type lookups on TagTeamType, so adding a type means extending
    /// every switch below.
    /// </summary>
    class BossGwarlockTagTeam : Paris.Engine.Actor2d
    {
        #region State enum
        /// <summary>
        /// The code switches states by casting these values to byte, and AddStates registers the
        /// handlers in this same order.
        /// </summary>
        enum BossGwarlockTagTeamStates
        {
            Idle,
            WaitToAppear,
            Appear,
            WaitToAttack,
            Attack,
            WaitToHide,
            Hide,
            Finished
        }
        #endregion


        #region Constants

        /// <summary>
        /// The beam's far end starts at the negated value (-44, 0) relative to the actor, so it
        /// begins as a short stub and then grows leftward.
        /// </summary>
        private static readonly Vector2 BEAM_START = new Vector2(44, 0);
        /// <summary>
        /// The beam start uses both components, 32 units left and 5 down from the actor. The beam
        /// end uses only the Y component, so the end's X is measured from the actor, not from the
        /// muzzle.
        /// </summary>
        private static readonly Vector2 BEAM_SHOOT_OFFSET = new Vector2(-32, 5);
        private static readonly Vector2 BEAM_END_OFFSET = new Vector2(0, 0);

        public const string GHOST_APPEAR_FX_PATH = @"2d\Animations\GameObjects\FX\GhostAppear\Ghostappear";
        /// <summary>
        /// Pool template name passed to SpawnObject by Spawn.
        /// </summary>
        public const string TEMPLATE = @"Enemy\Boss\BossGwarlockTagTeam";

        /// <summary>
        /// Spacing values are copied into the beam on Reset. EndSpacing is set again when a beam
        /// fires and is zeroed once the beam reaches full length.
        /// </summary>
        private const float BEAM_START_SPACING = 44.0f;
        private const float BEAM_MIDDLE_SPACING = 64.0f;
        private const float BEAM_END_SPACING = 16.0f;
        /// <summary>
        /// The beam grows for 0.6 s and then holds for 1.5 s, so the attack state ends 2.1 s after
        /// the beam starts.
        /// </summary>
        private const float BEAM_EXPAND_DURATION = 0.6f;
        private const float BEAM_HOLD_DURATION = 1.5f;
        private const float WAIT_TO_APPEAR_DURATION = 1.0f;
        private const float WAIT_TO_ATTACK_DURATION = 1.2f;
        /// <summary>
        /// In WaitToHide the keeper is hidden from 2 s on, and the actor itself leaves the state at
        /// 4 s.
        /// </summary>
        private const float WAIT_TO_HIDE_KEEPER_DURATION = 2.0f;
        private const float WAIT_TO_HIDE_SELF_DURATION = 4.0f;

        #endregion

        #region Static Methods
        /// <summary>
        /// Spawns this instance.
        /// </summary>
        /// <returns></returns>
        public static BossGwarlockTagTeam Spawn(Vector3 position, TagTeamTypes tagTeamType, BossGwarlockKeeperMachine keeperMachine)
        {
            // The template must produce a BossGwarlockTagTeam, or the as cast yields null and the
            // next line throws.
            var tagTeam = GameObjectPoolManager.Singleton.SpawnObject(TEMPLATE, position, true, true) as BossGwarlockTagTeam;
            // Type and keeper are assigned after SpawnObject returns and before Summon, so every
            // state handler can read them.
            tagTeam.TagTeamType = tagTeamType;
            tagTeam.KeeperMachine = keeperMachine;
            tagTeam.Summon();
            // Snaps the animator to the position plus AnimationOffset, including VonGuu's 8-unit
            // drop, so the first drawn frame is in place.
            tagTeam.Animator.SetPosition(tagTeam.Position + tagTeam.AnimationOffset);
            return tagTeam;
        }
        #endregion

        #region Fields

        /// <summary>
        /// Reused as a per-state stopwatch. It is zeroed in the Pre step of WaitToAppear,
        /// WaitToAttack and WaitToHide, and again when the beam fires.
        /// </summary>
        private Single introTimer;
        /// <summary>
        /// Counts down every Tick and may go below zero. Render draws a white overlay only while it
        /// is positive, and it is set to 0.08 when the actor appears and when it starts to hide.
        /// </summary>
        private Single flashTimer;

        /// <summary>
        /// Plays animation 0 when the actor appears and animation 1 when it disappears.
        /// </summary>
        private AnimatedObject2d appearFX = new AnimatedObject2d();
        private BeamAnimator beam = new BeamAnimator();

        /// <summary>
        /// Offset of the beam's far end from the actor, interpolated toward beamCollision while the
        /// beam grows.
        /// </summary>
        private Vector2 beamEnd = Vector2.Zero;
        /// <summary>
        /// Target end offset. X is the hit point's X minus the actor's X, and Y is always
        /// -BEAM_START.Y.
        /// </summary>
        private Vector2 beamCollision = Vector2.Zero;

        /// <summary>
        /// Built once, on the first Reset, and reused by every FindCollisionEnd call.
        /// </summary>
        private RayCastInfo ray;
        #endregion

        #region Properties

        /// <summary>
        /// Shifts the drawn sprite by GetSlightOffset, which is nonzero only for VonGuu.
        /// </summary>
        public override Vector3 AnimationOffset { get { return base.AnimationOffset + this.GetSlightOffset(); } }
        public TagTeamTypes TagTeamType { get; set; }
        /// <summary>
        /// Must be non-null whenever Attack or WaitToHide runs, because both call it directly.
        /// Reset clears it and Spawn assigns it.
        /// </summary>
        BossGwarlockKeeperMachine KeeperMachine { get; set; }

        #endregion

        #region Constructor/Init/Reset
        /// <summary>
        /// Initializes a new instance of the <see cref="BossGwarlockTagTeam"/> class.
        /// </summary>
        public BossGwarlockTagTeam()
        {
        }

        public override void Init()
        {
            base.Init();

            // The effect's animation set path must be set before its Init.
            this.appearFX.AnimationSetPath = GHOST_APPEAR_FX_PATH;
            this.appearFX.Init();

            // The beam reads its animations from this actor's own set, so beam indices 31 to 35
            // refer to that set.
            this.beam.SetAnimationPaths(this.AnimationSet);
            this.beam.Init();
        }

        /// <summary>
        /// Returns the actor to a hidden-effects Idle state with a fresh beam layout, ready for the
        /// pool to hand out again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            this.appearFX.Reset();
            this.appearFX.Visible = false;
            this.flashTimer = 0.0f;

            this.beam.Reset();
            this.beam.Visible = false;
            this.beam.StartSpacing = BEAM_START_SPACING;
            this.beam.MidSpacing = BEAM_MIDDLE_SPACING;
            this.beam.EndSpacing = BEAM_END_SPACING;
            // All three beam pieces are mirrored because the beam is fired along -X.
            this.beam.StartAnimator.HorizontalFlipped = true;
            this.beam.MidAnimator.HorizontalFlipped = true;
            this.beam.EndAnimator.HorizontalFlipped = true;
            // Repeats the middle piece along X between start and end, and NoRotation keeps the
            // beam drawn level.
            this.beam.RepeatedAxis = BeamAnimator.Axis.X;
            this.beam.NoRotation = true;
            this.beam.Visible = false;

            this.KeeperMachine = null;

            // Later resets skip construction and only rebind IgnoreBody.
            if (this.ray == null)
            {
                // The initial direction mask has every bit set. FindCollisionEnd overwrites
                // ray.TestMask before each cast.
                this.ray = new RayCastInfo(
                    Vector2.Zero,
                    Vector2.Zero,
                    (DirectionTests)int.MaxValue,
                    PlayfieldMask.Default,
                    CollisionMask.TileLayerCollisionMask);
                this.ray.IgnoreFallThru = true;
                this.ray.IgnorePlayfieldBodies = false;
            }
            // Rebound on each reset so the raycast ignores this actor's own body.
            this.ray.IgnoreBody = this.BodyComponent;

            this.fsm.SetState((Byte)BossGwarlockTagTeamStates.Idle);
        }

        /// <summary>
        /// Adds the states.
        /// </summary>
        protected override void AddStates()
        {
            // Base states are registered first, then one handler per enum value in enum order.
            base.AddStates();
            this.fsm.AddState(new FSM.State(this.StateIdle));
            this.fsm.AddState(new FSM.State(this.StateWaitToAppear));
            this.fsm.AddState(new FSM.State(this.StateAppear));
            this.fsm.AddState(new FSM.State(this.StateWaitToAttack));
            this.fsm.AddState(new FSM.State(this.StateAttack));
            this.fsm.AddState(new FSM.State(this.StateWaitToHide));
            this.fsm.AddState(new FSM.State(this.StateHide));
            this.fsm.AddState(new FSM.State(this.StateFinished));
        }
        #endregion

        #region Tick/Render

        /// <summary>
        /// Starts the appearance sequence from whatever state the actor is in.
        /// </summary>
        public void Summon()
        {
            this.fsm.ChangeState((byte)BossGwarlockTagTeamStates.WaitToAppear);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            this.appearFX.Tick(deltaTime);
            this.beam.Tick(deltaTime);
            // Decremented without a floor, so any non-positive value means no flash.
            this.flashTimer -= deltaTime;
        }

        public override void Render()
        {
            base.Render();

            // The effect follows the actor each frame, including VonGuu's vertical shift.
            this.appearFX.SetPosition(this.Position + this.GetSlightOffset());
            this.appearFX.Render(this.GetRenderPriority());

            if (this.beam.Visible)
            {
                // Example: actor at (500, 300) with VonGuu's (0, 8) offset gives a start of 500-32
                // = 468 and 300+8+5 = 313, that is (468, 313).
                this.beam.StartPosition = this.Position2D + this.GetSlightOffset().ToVector2() + BEAM_SHOOT_OFFSET;
                // Same example with beamEnd (-44, 0) gives an end of (456, 313). Start and end
                // share the same Y, so the beam is horizontal.
                this.beam.EndPosition = this.Position2D + this.GetSlightOffset().Y * Vector2.UnitY + BEAM_SHOOT_OFFSET.Y * Vector2.UnitY + this.beamEnd + BEAM_END_OFFSET;
                this.beam.Priority = this.GetRenderPriority();
                this.beam.Render();
            }

            // Redraws the current frame tinted Color.White for the brief flash after appearing and
            // before vanishing.
            if (this.flashTimer > 0.0f)
            {
                this.Animator.Render(
                    this.Animator.Position2D,
                    this.GetRenderPriority(),
                    this.Animator.CurrentAnimation,
                    this.Animator.CurrentFrameID,
                    1,
                    this.Animator.HorizontalFlipped,
                    this.Animator.VerticalFlipped,
                    Color.White
                    );
            }
        }

        #endregion

        #region Artificial Intelligence

        /// <summary>
        /// Casts from 16 units above the actor up to 1000 units along direction and returns the hit
        /// point. With no hit, it returns that far point clamped to the collision layer's extent
        /// plus a 64-unit margin.
        /// </summary>
        private Vector2 FindCollisionEnd(Vector2 direction)
        {
            Vector2 gwarlockPosition = this.Position2D + new Vector2(0.0f, -16.0f);
            Vector2 potentialBeamEnd = gwarlockPosition + direction * 1000.0f;

            DirectionTests ignoreTests = 0;

            // A horizontal direction tests only Left and Right faces, and a vertical one only Up
            // and Down.
            if (direction.X != 0.0f)
            {
                ignoreTests |= DirectionTests.Right | DirectionTests.Left;
            }
            if (direction.Y != 0.0f)
            {
                ignoreTests |= DirectionTests.Up | DirectionTests.Down;
            }

            this.ray.Start = gwarlockPosition;
            this.ray.End = potentialBeamEnd;
            this.ray.TestMask = ignoreTests;

            Vector2 beamEndPosition = Vector2.Zero;
            RigidBody collisionBody = null;
            // RayCast reports a hit through its return value. On a miss, beamEndPosition is
            // replaced below.
            if (!Scene2d.Active.CollisionManager.RayCast(this.ray, out beamEndPosition, out collisionBody))
            {
                var tileLayer = Scene2d.Active.Playfield.CollisionLayer;
                // Example: a layer 40 tiles wide with TileScale 16 clamps X to [-64, 704]. Firing
                // left from x 200 gives -800, which is clamped to -64.
                potentialBeamEnd.X = (float)potentialBeamEnd.X.Clamp(-64, (tileLayer.Width * tileLayer.TileScale + 64));
                potentialBeamEnd.Y = (float)potentialBeamEnd.Y.Clamp(-64, (tileLayer.Height * tileLayer.TileScale + 64));
                beamEndPosition = potentialBeamEnd;
            }

            return beamEndPosition;
        }

        /// <summary>
        /// Per-type animation indices into the actor's set. Any type not listed gets index 0.
        /// </summary>
        private int GetIdleInAnimation()
        {
            switch (this.TagTeamType)
            {
                case TagTeamTypes.Bullseye:
                    return 23;
                case TagTeamTypes.Goldfeathers:
                    return 27;
                case TagTeamTypes.VonGuu:
                    return 36;
            }
            return 0;
        }

        private int GetPreAttackAnimation()
        {
            switch (this.TagTeamType)
            {
                case TagTeamTypes.Bullseye:
                    return 21;
                case TagTeamTypes.Goldfeathers:
                    return 25;
                case TagTeamTypes.VonGuu:
                    return 29;
            }
            return 0;
        }

        private int GetAttackAnimation()
        {
            switch (this.TagTeamType)
            {
                case TagTeamTypes.Bullseye:
                    return 22;
                case TagTeamTypes.Goldfeathers:
                    return 26;
                case TagTeamTypes.VonGuu:
                    return 30;
            }
            return 0;
        }

        private int GetIdleOutAnimation()
        {
            switch (this.TagTeamType)
            {
                case TagTeamTypes.Bullseye:
                    return 24;
                case TagTeamTypes.Goldfeathers:
                    return 28;
                case TagTeamTypes.VonGuu:
                    return 37;
            }
            return 0;
        }

        /// <summary>
        /// Goldfeathers and VonGuu are mirrored, while Bullseye uses the unflipped art.
        /// </summary>
        private bool ShouldHorizontalFlip()
        {
            switch (this.TagTeamType)
            {
                case TagTeamTypes.Goldfeathers:
                case TagTeamTypes.VonGuu:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only VonGuu is shifted, 8 units down. AnimationOffset, the appear effect and the beam
        /// all use this offset.
        /// </summary>
        private Vector3 GetSlightOffset()
        {
            switch (this.TagTeamType)
            {
                case TagTeamTypes.VonGuu:
                    return new Vector3(0.0f, 8.0f, 0.0f);
            }
            return Vector3.Zero;
        }

        /// <summary>
        /// Passed to RescueKeeper as its duration: 0.1 for Goldfeathers and 0.3 for every other
        /// type.
        /// </summary>
        private float GetRescueKeeperDuration()
        {
            switch (this.TagTeamType)
            {
                case TagTeamTypes.Goldfeathers:
                    return 0.1f;
            }
            return 0.3f;
        }

        /// <summary>
        /// Resting state after Reset. It only picks the idle-in animation and waits for Summon.
        /// </summary>
        private void StateIdle(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Pre:
                    this.Animator.CurrentAnimation = this.GetIdleInAnimation();
                    break;
                case FSM.StateStep.Run:
                    break;
                case FSM.StateStep.Post:
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        /// <summary>
        /// Keeps the sprite and effect hidden for 1 s before the appear effect starts.
        /// </summary>
        private void StateWaitToAppear(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Pre:
                    this.Animator.Visible = false;
                    this.appearFX.Visible = false;
                    this.introTimer = 0.0f;
                    break;
                case FSM.StateStep.Run:
                    this.introTimer += deltaTime;
                    if (this.introTimer >= WAIT_TO_APPEAR_DURATION)
                    {
                        this.fsm.ChangeState((byte)BossGwarlockTagTeamStates.Appear);
                    }
                    break;
                case FSM.StateStep.Post:
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        /// <summary>
        /// The sprite stays hidden while the effect plays. When the effect finishes, a 0.08 s white
        /// flash marks the sprite's arrival.
        /// </summary>
        private void StateAppear(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Pre:
                    this.Animator.Visible = false;
                    this.Animator.HorizontalFlipped = this.ShouldHorizontalFlip();
                    this.appearFX.Visible = true;
                    this.appearFX.CurrentAnimation = 0;
                    this.appearFX.Replay();
                    AudioManager.Singleton.PlaySound((int)SndID.Gwarlockappears);
                    break;
                case FSM.StateStep.Run:
                    if (this.appearFX.Finished)
                    {
                        this.flashTimer = 0.08f;
                        this.appearFX.Visible = false;
                        this.fsm.ChangeState((byte)BossGwarlockTagTeamStates.WaitToAttack);
                    }
                    break;
                case FSM.StateStep.Post:
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        /// <summary>
        /// Shows the sprite and plays a per-type sound. Goldfeathers plays none here.
        /// </summary>
        private void StateWaitToAttack(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Pre:
                    this.Animator.Visible = true;
                    this.Animator.CurrentAnimation = this.GetIdleInAnimation();
                    this.Animator.HorizontalFlipped = this.ShouldHorizontalFlip();
                    this.introTimer = 0.0f;
                    switch (this.TagTeamType)
                    {
                        case TagTeamTypes.Bullseye:
                            AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01InterventionGoblin01);
                            break;
                        case TagTeamTypes.Goldfeathers:
                            break;
                        case TagTeamTypes.VonGuu:
                            AudioManager.Singleton.PlaySound((int)SndID.VonGuu_jumpin);
                            break;
                    }
                    break;
                case FSM.StateStep.Run:
                    this.introTimer += deltaTime;
                    if (this.introTimer >= WAIT_TO_ATTACK_DURATION)
                    {
                        // This reduces to: VonGuu moves on at 1.2 s, and the others also wait for
                        // their idle-in animation to finish.
                        if (this.TagTeamType == TagTeamTypes.VonGuu ||
                            (this.TagTeamType != TagTeamTypes.VonGuu && this.Animator.Finished))
                        {
                            this.fsm.ChangeState((byte)BossGwarlockTagTeamStates.Attack);
                        }
                    }
                    break;
                case FSM.StateStep.Post:
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        /// <summary>
        /// Run has three branches. The first runs once, when the pre-attack animation finishes,
        /// because it swaps in the attack animation. The second drives the VonGuu beam every frame.
        /// The third ends the other types' attack when their attack animation finishes.
        /// </summary>
        private void StateAttack(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Pre:
                    this.Animator.CurrentAnimation = this.GetPreAttackAnimation();
                    this.Animator.HorizontalFlipped = this.ShouldHorizontalFlip();
                    switch (this.TagTeamType)
                    {
                        case TagTeamTypes.Goldfeathers:
                            AudioManager.Singleton.PlaySound((int)SndID.GWARLOCKphase01InterventionGoldfeatherAttack);
                            break;
                    }
                    break;
                case FSM.StateStep.Run:
                    if (this.Animator.CurrentAnimation == this.GetPreAttackAnimation() && this.Animator.Finished)
                    {
                        this.Animator.CurrentAnimation = this.GetAttackAnimation();
                        this.Animator.HorizontalFlipped = this.ShouldHorizontalFlip();
                        switch (this.TagTeamType)
                        {
                            case TagTeamTypes.Bullseye:
                                AudioManager.Singleton.PlaySound((int)SndID.EnemyGunFire);
                                break;
                        }
                        if (this.TagTeamType == TagTeamTypes.VonGuu)
                        {
                            this.beam.Visible = true;
                            this.beam.StartAnimator.Visible = true;
                            this.beam.MidAnimator.Visible = true;
                            this.beam.EndAnimator.Visible = true;

                            this.beam.StartAnimator.CurrentAnimation = 34;
                            this.beam.StartAnimator.Replay();
                            this.beam.StartAnimator.HorizontalFlipped = true;
                            this.beam.MidAnimator.CurrentAnimation = 33;
                            this.beam.MidAnimator.Replay();
                            this.beam.MidAnimator.HorizontalFlipped = true;
                            this.beam.EndAnimator.CurrentAnimation = 32;
                            this.beam.EndAnimator.Replay();
                            this.beam.EndAnimator.HorizontalFlipped = true;
                            this.beam.EndSpacing = BEAM_END_SPACING;

                            // The beam starts at (-44, 0) and its target comes from a raycast to
                            // the left. Example: actor at x 500 and a hit at x 120 gives
                            // beamCollision (-380, 0).
                            this.beamEnd = -BEAM_START;
                            var collisionPoint = this.FindCollisionEnd(-Vector2.UnitX);
                            this.beamCollision = new Vector2(collisionPoint.X - this.Position2D.X, -BEAM_START.Y);
                            this.introTimer = 0.0f;
                        }
                        else
                        {
                            // Non-beam types request the rescue as soon as the attack animation
                            // starts, unless a rescue is already running.
                            if (!KeeperMachine.IsRescuingKeeper)
                            {
                                KeeperMachine.RescueKeeper((int)this.TagTeamType, this.GetRescueKeeperDuration());
                            }
                        }
                    }
                    else if (this.Animator.CurrentAnimation == this.GetAttackAnimation() && this.TagTeamType == TagTeamTypes.VonGuu)
                    {
                        this.introTimer += deltaTime;
                        // Linear growth over 0.6 s. Example: at 0.3 s, t is 0.5 and beamEnd =
                        // 0.5·(-44,0) + 0.5·(-380,0) = (-212, 0).
                        Single t = (Single)(this.introTimer / BEAM_EXPAND_DURATION).Clamp(0.0f, 1.0f);
                        this.beamEnd = (1 - t) * -BEAM_START + t * this.beamCollision;
                        // t reaches 0.1 after 0.06 s, so the rescue starts almost as soon as the
                        // beam does. The IsRescuingKeeper check stops repeat calls on later
                        // frames.
                        if (t >= 0.1f)
                        {
                            if (!KeeperMachine.IsRescuingKeeper)
                            {
                                KeeperMachine.RescueKeeper((int)this.TagTeamType, this.GetRescueKeeperDuration());
                            }
                        }
                        // At full length the end piece sits flush, with spacing 0, and switches to
                        // animation 35.
                        if (t >= 1.0f)
                        {
                            this.beam.EndSpacing = 0.0f;
                            this.beam.EndAnimator.CurrentAnimation = 35;
                        }
                        // After 2.1 s the start and end pieces vanish and the middle plays
                        // animation 31. WaitToHide waits for that animation before hiding the
                        // beam.
                        if (this.introTimer >= BEAM_EXPAND_DURATION + BEAM_HOLD_DURATION)
                        {
                            this.beam.StartAnimator.Visible = false;
                            this.beam.MidAnimator.CurrentAnimation = 31;
                            this.beam.EndAnimator.Visible = false;
                            this.fsm.ChangeState((byte)BossGwarlockTagTeamStates.WaitToHide);
                        }
                    }
                    else if (this.Animator.CurrentAnimation == this.GetAttackAnimation() && this.TagTeamType != TagTeamTypes.VonGuu && this.Animator.Finished)
                    {
                        this.fsm.ChangeState((byte)BossGwarlockTagTeamStates.WaitToHide);
                    }
                    break;
                case FSM.StateStep.Post:
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        private void StateWaitToHide(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Pre:
                    // Switches to the per-type idle-out animation and restarts the stopwatch.
                    this.Animator.CurrentAnimation = this.GetIdleOutAnimation();
                    this.Animator.HorizontalFlipped = this.ShouldHorizontalFlip();
                    this.introTimer = 0.0f;
                    switch (this.TagTeamType)
                    {
                        case TagTeamTypes.VonGuu:
                            AudioManager.Singleton.PlaySound((int)SndID.VonGuu_HeadBouncingGround);
                            break;
                    }
                    break;
                case FSM.StateStep.Run:
                    this.introTimer += deltaTime;

                    // Only the beam path sets the middle piece to 31, so this hides the beam just
                    // for VonGuu, once that closing animation finishes.
                    if (this.beam.MidAnimator.Visible && this.beam.MidAnimator.CurrentAnimation == 31 && this.beam.MidAnimator.Finished)
                    {
                        this.beam.MidAnimator.Visible = false;
                        this.beam.Visible = false;
                    }

                    // Called on every frame from 2 s until the state ends at 4 s, not once.
                    if (this.introTimer >= WAIT_TO_HIDE_KEEPER_DURATION)
                    {
                        KeeperMachine.HideRescuedKeeper();
                    }
                    if (this.introTimer >= WAIT_TO_HIDE_SELF_DURATION)
                    {
                        this.fsm.ChangeState((byte)BossGwarlockTagTeamStates.Hide);
                    }
                    break;
                case FSM.StateStep.Post:
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        /// <summary>
        /// Flashes for 0.08 s, then hides the sprite and plays the disappear effect. The
        /// Animator.Visible check makes that swap happen only once.
        /// </summary>
        private void StateHide(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Pre:
                    this.flashTimer = 0.08f;
                    break;
                case FSM.StateStep.Run:
                    if (this.flashTimer <= 0.0f && this.Animator.Visible)
                    {
                        this.Animator.Visible = false;
                        this.appearFX.CurrentAnimation = 1;
                        this.appearFX.Visible = true;
                        this.appearFX.Replay();
                        AudioManager.Singleton.PlaySound((int)SndID.Gwarlockdisappears);
                    }
                    // Checking Visible first keeps a finished appear animation from ending the
                    // state before the disappear effect starts.
                    if(this.appearFX.Visible && this.appearFX.Finished)
                    {
                        this.fsm.ChangeState((byte)BossGwarlockTagTeamStates.Finished);
                    }
                    break;
                case FSM.StateStep.Post:
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        private void StateFinished(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Pre:
                    // Deactivates the actor. It stays inactive until the next Reset and Summon.
                    this.Active = false;
                    break;
                case FSM.StateStep.Run:
                    break;
                case FSM.StateStep.Post:
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Cast to int when passed to RescueKeeper, so the order matters: Bullseye 0, Goldfeathers
        /// 1, VonGuu 2.
        /// </summary>
        public enum TagTeamTypes
        {
            Bullseye,
            Goldfeathers,
            VonGuu
        }
    }
}
