/*
 * Two enemy actors built on Enemy, each driven by a state machine whose extra states are numbered
 * after EnemyStates.Custom and registered in AddStates. Hopper waits in Idle until UpdateTarget
 * finds a player, turns toward it after a short delay, then switches to its Jump state, exposing
 * that state, its animation and its jump tuning to Enemy through overrides. FlyingChaser idles
 * until it finds a target, then flies toward the last position where it saw the player. It re-aims
 * at random intervals with a random angular spread and plays a Turn state when that point lies
 * behind it. It returns to Idle after losing sight for ChaseStopDelay seconds or after a DidDamage
 * message; Reset restores body physics and puts both actors in Idle.
 */
using System;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.Damage;
using Paris.System.FSM;
using Microsoft.Xna.Framework;
using System.ComponentModel;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Audio;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Ground enemy that hops toward the player; the tile mask is set in both CreateBody and Reset
    /// so the body lands on walkable, traversable and up tiles.
    /// </summary>
    public class Hopper : Paris.Game.Actor.Enemy
    {
        private const Paris.Engine.GameObjectAttributes.PropertyScope PropertyScope1 = Paris.Engine.GameObjectAttributes.PropertyScope.Level;
        [global::System.ComponentModel.DescriptionAttribute("Impulse applied when jumping.")]
        [GameObjectAttributes(PropertyScope1)]
        [CategoryAttribute("Class")]
        public override Vector3 JumpImpulse { get; set; }

        [global::System.ComponentModel.DescriptionAttribute("Distance for this enemy to jump.")]
        [GameObjectAttributes(PropertyScope1)]
        [CategoryAttribute("Class")]
        public override float JumpDistance { get; set; }

        private const float JUMP_DISTANCE= 48;
        private readonly Microsoft.Xna.Framework.Vector3 JUMP_IMPULSE = new Vector3(0, -176, 0);

        /// <summary>
        /// Both delays count from entering Idle: the sprite may face the target from 0.2 s, and the
        /// jump starts at 0.5 s.
        /// </summary>
        private const float JUMP_DELAY= .5f;
        private const float FLIP_DELAY= .20f;

        /// <summary>
        /// Indices into this actor's Animator animation list.
        /// </summary>
        private const int DESTROY_ANIM= 0;
        private const int IDLE_ANIM= 1;
        private const int JUMP_ANIM= 2;

        /// <summary>
        /// Seconds spent in the current Idle visit; it is cleared in Idle INIT.
        /// </summary>
        private float mTimer;

        /// <summary>
        /// Values start after EnemyStates.Custom so they never collide with base states, and Custom
        /// equals Count so a subclass can keep numbering past Land.
        /// </summary>
        protected enum HopperStates : int {
            Jump= (int)EnemyStates.Custom+1,
            Fall,
            Land,
            Count,
            Custom=Count
        }

        /// <summary>
        /// The view zone is 600 by 300 and its offsets are minus half its size, so it is centred on
        /// the actor.
        /// </summary>
        public Hopper() {
            viewDistance.Width= 600;
            viewDistance.Height= 300;
            viewDistance.X= -300;
            viewDistance.Y= -150;
        }

        public override int  JumpAnimation
        {
            get { return JUMP_ANIM; }
        }
        
        public override byte  JumpState
        {
            get { return (byte)HopperStates.Jump; }
        }

        /// <summary>
        /// The body damage zone spans x from -8 to 8 and y from -10 to 0, a 16 by 10 strip just
        /// above the actor's origin.
        /// </summary>
        protected override void StartZoneDamage() {
            Damage.DamageInfo di= new Paris.Damage.DamageInfo(this, BodyRawDamage);
            Rectangle mRect= new Rectangle(-8, -10, 16, 10);
            StartZoneDamage(mRect, di);
        }

        public override void CreateBody()
        {
            base.CreateBody();
            // Skips the mask when the base created no body.
            if(BodyComponent != null) {
                BodyComponent.CollideWithTiles= (PlayfieldMask.Traversable | PlayfieldMask.Walkable | PlayfieldMask.Up);
            }
        }

        public override void Init()
        {
            base.Init();
            fsm.SetState((byte)States.Idle);
            UpdateViewZone(ViewDistance);
        }

        /// <summary>
        /// Reset puts back the gravity cap and acceleration that StateDead sets to zero, so a
        /// reused Hopper falls again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            BodyComponent.Displacement.MaxSpeed= PlayerSettings.GRAVITY_MAX;
            BodyComponent.Displacement.Acceleration= PlayerSettings.GRAVITY_ACCEL;
            BodyComponent.CollideWithTiles= (PlayfieldMask.Traversable | PlayfieldMask.Walkable | PlayfieldMask.Up);
            fsm.SetState((byte)States.Idle);
            Animator.CurrentAnimation= IDLE_ANIM;
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateJump));
            fsm.AddState(new FSM.State(StateFall));
            fsm.AddState(new FSM.State(StateLand));
        }

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch(stateStep) {
                case FSM.StateStep.INIT:
                    Animator.CurrentAnimation= IDLE_ANIM;
                    mTimer= 0;
                    TargetPlayerID = 255;
                    break;
                case FSM.StateStep.UPDATE:
                    mTimer += deltaTime;
                    // mTimer keeps running even with no target, so a target found after 0.5 s
                    // makes the Hopper flip and jump on the same frame. If the target is found at
                    // 0.1 s, the Hopper waits: it flips at 0.2 s and jumps at 0.5 s.
                    if(UpdateTarget(true)) {
                        if( mTimer >= FLIP_DELAY) {
                            Animator.HorizontalFlipped= !IsTargetOnRight();
                        }
                        if(mTimer >= JUMP_DELAY) {
                            fsm.ChangeState((byte)HopperStates.Jump);
                        }
                    }

                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);
            // Zeroing speed, cap and acceleration freezes the body in place while the destroy
            // animation plays.
            if(stateStep== FSM.StateStep.INIT) {
                BodyComponent.Displacement.Acceleration= Vector3.Zero;
                BodyComponent.Displacement.Speed= Vector3.Zero;
                BodyComponent.Displacement.MaxSpeed= Vector3.Zero;
                Animator.CurrentAnimation= DESTROY_ANIM;
            }
        }

    }

    /// <summary>
    /// Flying enemy that homes on the player, ignoring walls and other bodies unless
    /// RespectObstructions is set.
    /// </summary>
    public class FlyingChaser : Paris.Game.Actor.Enemy 
    {

        /// <summary>
        /// Numbered after EnemyStates.Custom like Hopper's states; Custom equals Count for further
        /// subclass states.
        /// </summary>
        protected enum FlyingChaserStates : int {
            Fly= (int)EnemyStates.Custom + 1,
            Turn,
            Count,
            Custom= Count
        }

        private const int IDLE_ANIM= 0;
        private const int TURN_ANIM= 1;

        private float waitTimer;
        private float updateDirectionTimer;
        private Vector3 lastSeen;
        private float chaseStopTimer;

        /// <summary>
        /// IdleAccel copies FlyAccel's value here, so later edits to FlyAccel do not change it. The
        /// 2000 by 1600 view zone is centred on the actor by its negative half-size offsets.
        /// </summary>
        public FlyingChaser() {
            FlySpeed= 40;
            FlyAccel= 200;
            IdleAccel= FlyAccel;
            HurtPlayerDelay= 1.5f;
            viewDistance.Width= 2000;
            viewDistance.Height= 1600;
            viewDistance.X= -1000;
            viewDistance.Y= -800;
            DirectionChangeDelayMin= 0.3f;
            DirectionChangeDelayMax= 1.5f;
            DirectionRandomSpread= 45;
            RespectObstructions= false;
            ChaseStopDelay= 10;
        }

        private const Paris.Engine.GameObjectAttributes.PropertyScope PropertyScope1 = Paris.Engine.GameObjectAttributes.PropertyScope.Level;

        public override bool FacePlayerOnStart { 
            get {
                return true;
            }
        }

        [GameObjectAttributes(PropertyScope1)]
        [CategoryAttribute("Class")]
        [global::System.ComponentModel.DescriptionAttribute("The speed to chase toward the player.")]
        public float FlySpeed { get; set; }

        [GameObjectAttributes(PropertyScope1)]
        [CategoryAttribute("Class")]
        [global::System.ComponentModel.DescriptionAttribute("The rate to change the speed when chasing.")]
        public float FlyAccel { get; set; }

        [GameObjectAttributes(PropertyScope1)]
        [CategoryAttribute("Class")]
        [global::System.ComponentModel.DescriptionAttribute("The rate to change the speed when idle.")]
        public float IdleAccel { get; set; }

        [GameObjectAttributes(PropertyScope1)]
        [CategoryAttribute("Class")]
        [global::System.ComponentModel.DescriptionAttribute("Delay to stop chasing after the player.")]
        public float ChaseStopDelay { get; set; }
    
        [GameObjectAttributes(PropertyScope1)]
        [CategoryAttribute("Class")]
        [global::System.ComponentModel.DescriptionAttribute("The delay to wait before moving again after hurting the player.")]
        public float HurtPlayerDelay { get; set; }

        [GameObjectAttributes(PropertyScope1)]
        [CategoryAttribute("Class")]
        [global::System.ComponentModel.DescriptionAttribute("The delay to wait before recalculating the chase direction.")]
        public float DirectionChangeDelayMin { get; set; }

        [GameObjectAttributes(PropertyScope1)]
        [CategoryAttribute("Class")]
        [global::System.ComponentModel.DescriptionAttribute("The delay to wait before recalculating the chase direction.")]
        public float DirectionChangeDelayMax { get; set; }

        [GameObjectAttributes(PropertyScope1)]
        [CategoryAttribute("Class")]
        [global::System.ComponentModel.DescriptionAttribute("Max spread in degrees to apply to chase direction.")]
        public float DirectionRandomSpread { get; set; }

        [GameObjectAttributes(PropertyScope1)]
        [CategoryAttribute("Class")]
        [global::System.ComponentModel.DescriptionAttribute("Whether this enemy should respect obstructions and avoid chasing through walls.")]
        public bool RespectObstructions { get; set; }

        protected override bool FallOnDeath { get { return false; } }
        /// <summary>
        /// A spread of a full circle lets debris fly in every direction.
        /// </summary>
        protected override float SpreadForDebrisFX {
            get {
                return MathHelper.TwoPi;
            }
        }
        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateFly));
            fsm.AddState(new FSM.State(StateTurn));
        }

        public override void Init()
        {
            base.Init();

            UpdateViewZone(ViewDistance);
        }

        /// <summary>
        /// A zero MaxSpeed keeps the body still until StateFly sets a heading. Acceleration is
        /// FlyAccel on both axes, the rate at which speed moves toward that cap.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            BodyComponent.Displacement.MaxSpeed= Vector3.Zero;
            BodyComponent.Displacement.Speed= Vector3.Zero;
            BodyComponent.Displacement.Acceleration= new Vector3(FlyAccel, FlyAccel, 0);
            BodyComponent.LinkIgnore= true;
            // With obstructions respected the body collides with enemies and blocking tiles;
            // otherwise it collides with nothing and passes through walls.
            if(RespectObstructions) {
                BodyComponent.CollideWith= CollisionMask.Enemy;
                BodyComponent.CollideWithTiles= PlayfieldMask.WalkableBlock;
            } else {
                BodyComponent.CollideWith= CollisionMask.None;
            }
            waitTimer= 0;
            updateDirectionTimer= 0;
            chaseStopTimer= 0;
            // lastSeen starts at the current position, so the offset v in StateFly is zero until
            // the player is seen.
            lastSeen= Position;
            fsm.SetState((byte)States.Idle);
        }

        /// <summary>
        /// After hurting a player while flying, the chaser rests for HurtPlayerDelay seconds in
        /// Idle before it may chase again. The base handler still runs for every message.
        /// </summary>
        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param) {
            if(messageType == (int) MessageType.DidDamage && fsm.IsInState((byte) FlyingChaserStates.Fly)) {
                waitTimer= HurtPlayerDelay;
                fsm.ChangeState((byte)States.Idle);
            }
            base.ProcessMessage(sender, messageType, param);
        }

        /// <summary>
        /// CollisionRect is relative to the body, so it is offset by Position before the tile
        /// query.
        /// </summary>
        private bool IsInPhysicalTiles() {
            Rectangle bounds= BodyComponent.CollisionRect;

            return Scene2d.Active.Playfield.CollisionLayer.HasCollidableTileOfType(PlayfieldMask.WalkableBlock,  bounds.OffsetExt(Position));
        }

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);
            switch(stateStep) {
                case FSM.StateStep.INIT:
                    Animator.CurrentAnimation= IDLE_ANIM;
                    // The speed cap is set to zero, so the chaser slows to a stop at IdleAccel
                    // rather than halting at once.
                    BodyComponent.Displacement.MaxSpeed= Vector3.Zero;
                    BodyComponent.Displacement.Acceleration= new Vector3(IdleAccel, IdleAccel, 0);
                    lastSeen= Position;
                    chaseStopTimer= 0;
                    updateDirectionTimer= 0;
                    break;
                case FSM.StateStep.UPDATE:
                    BodyComponent.FallThru= true;
                    // While the rest delay runs down, target search is skipped. With the default
                    // 1.5 s, the first 1.5 s of Idle after a hit do nothing.
                    if(waitTimer > 0) {
                        waitTimer -= deltaTime;
                        return;
                    }
                    // When obstructions are respected, this passes true only while the body
                    // overlaps blocking tiles.
                    if(UpdateTarget(!RespectObstructions || IsInPhysicalTiles())) {
                        fsm.ChangeState((byte) FlyingChaserStates.Fly);
                    }
                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);
            if(stateStep == FSM.StateStep.INIT) {
                BodyComponent.Displacement.Speed= BodyComponent.Displacement.MaxSpeed= Vector3.Zero;
                Animator.BlinkType= AnimatedObject2d.BlinkTypes.None;
                Animator.Visible= false;
                GameFX.Spawn(GameFX.Types.Explosion, Position);
            }
        }

        /// <summary>
        /// INIT zeroes updateDirectionTimer so the first UPDATE picks a heading at once.
        /// </summary>
        public void StateFly(FSM.StateStep stateStep, float deltaTime) {
            switch(stateStep) {
                case FSM.StateStep.INIT:
                    Animator.CurrentAnimation= IDLE_ANIM;
                    BodyComponent.Displacement.Acceleration= new Vector3(FlyAccel, FlyAccel, 0);
                    updateDirectionTimer= 0;
                    chaseStopTimer= 0;
                    break;
                case FSM.StateStep.UPDATE:
                    BodyComponent.FallThru= true;
                    updateDirectionTimer -= deltaTime;
                    chaseStopTimer += deltaTime;
                    UpdateTarget(!RespectObstructions);
                    // Any sighting refreshes the chase point and restarts the give-up timer.
                    if(IsTargetInViewZone()) {
                        chaseStopTimer= 0;
                        lastSeen= GetTargetPlayer().GetVulnerabilityBox().Center.ToVector3();
                    }
                    if(updateDirectionTimer <= 0) {
                        // The give-up check runs only when a re-aim is due. With ChaseStopDelay 10
                        // and re-aims up to 1.5 s apart, chasing can last about 11.5 s after the
                        // last sighting.
                        if(chaseStopTimer >= ChaseStopDelay) {
                            fsm.ChangeState((byte)States.Idle);
                            return;
                        }
                        Vector3 v= lastSeen - Position;
                        // A zero offset is skipped, so Normalize never sees a zero vector here.
                        if(v.Length() > 0) {
                            // A chase point behind the facing direction triggers Turn instead of
                            // an aim; Turn then returns to Fly.
                            if(v.X < 0 && IsFacingRight || v.X > 0 && !IsFacingRight) {
                                fsm.ChangeState((byte) FlyingChaserStates.Turn);
                                return;
                            }
                            // Random re-aim interval between the min and max. A random value of
                            // 0.5 with the defaults gives 0.5 * 1.2 + 0.3 = 0.9 s.
                            updateDirectionTimer = (float)ParisMath.GetRandom() * (DirectionChangeDelayMax - DirectionChangeDelayMin) + DirectionChangeDelayMin;
                            if(RespectObstructions) {
                                // When the body is blocked on the side facing the chase point, it
                                // slides along the other axis. X is zeroed, so after Normalize the
                                // heading is straight up or down. The next re-aim comes four times
                                // sooner so it can try the direct path again.
                                if(BodyComponent.PlayfieldCollision.X != 0 && Math.Sign(BodyComponent.PlayfieldCollision.X) == -Math.Sign(v.X)) {
                                    v.Y *= 15;
                                    v.X= 0;
                                    updateDirectionTimer /= 4;
                                } else if(BodyComponent.PlayfieldCollision.Y != 0 && Math.Sign(BodyComponent.PlayfieldCollision.Y) == -Math.Sign(v.Y)) {
                                    v.X *= 15;
                                    v.Y= 0;
                                    updateDirectionTimer /= 4;
                                }
                            }
                            v.Normalize();
                            // The random term spans -1 to +1 (2a - 1 with a in [0,1)), halved
                            // to -0.5..+0.5 and scaled by the spread in radians, so a spread of 45
                            // deflects the heading by up to 22.5 degrees either way.
                            float angle= ParisMath.Angle(v) + (float)(ParisMath.GetRandom() * 2 - 1) / 2 *
                                ParisMath.DegreeToRadian(DirectionRandomSpread);
                            v= ParisMath.Vector3FromAngle(angle);
                            // The speed cap is the unit heading times FlySpeed, 40 by default; the
                            // body reaches it at FlyAccel per axis.
                            BodyComponent.Displacement.MaxSpeed= v * FlySpeed;
                        }
                    }
                    break;
                // Leaving Fly sets TargetPlayerID to 255, the same value Hopper writes when it
                // enters Idle.
                case FSM.StateStep.DEINIT:
                    TargetPlayerID = 255;
                    break;
            }
        }

        /// <summary>
        /// Stops the body, plays the turn animation, and keeps tracking the player so lastSeen
        /// stays current. chaseStopTimer does not advance here, so time spent turning does not
        /// count toward giving up.
        /// </summary>
        public void StateTurn(FSM.StateStep stateStep, float deltaTime) {
            switch(stateStep) {
                case FSM.StateStep.INIT:
                    BodyComponent.Displacement.MaxSpeed= Vector3.Zero;
                    Animator.CurrentAnimation= TURN_ANIM;
                    break;
                case FSM.StateStep.UPDATE:
                    UpdateTarget(!RespectObstructions);
                    if(IsTargetInViewZone()) {
                        chaseStopTimer= 0;
                        lastSeen= GetTargetPlayer().GetVulnerabilityBox().Center.ToVector3();
                    }
                    // The sprite flips only once the animation ends. Re-entering Fly resets
                    // updateDirectionTimer, so the chaser re-aims straight away.
                    if(Animator.Finished) {
                        Animator.HorizontalFlipped= !Animator.HorizontalFlipped;
                        fsm.ChangeState((byte)FlyingChaserStates.Fly);
                    }
                    break;
            }
        }
    }
}
