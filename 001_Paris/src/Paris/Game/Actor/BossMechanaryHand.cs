/*
 * An invulnerable hazard hand waits below the playfield until a summon message raises it. After
 * that it bobs near its spawn point, lunges at the target player, brakes and glides back, and
 * repeats until a death state plays explosions. The state machine drives all of it: Reset parks
 * the hand in WaitForBossSummon, and MechanarySummonHands sends it to Summon, which holds beside
 * the spawn and then hands off to Recover and Idle. From Idle the loop is Warning, Attack, Pause,
 * Recover and back to Idle. States share attackTimer, attackDirection,
 * recoverStartPosition/recoverEndPosition and hoverOffset, so each state's Entering step resets
 * what its Looping step reads.
 */
using System;
using System.ComponentModel;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Graphics.Animations;
using Paris.System.FSM;
using ContextManager = Paris.Engine.Context.ContextManager;
using Paris.Engine.Audio;
using GameObjectPoolManager = Paris.Engine.Scene.GameObjectPoolManager;
using Paris.Damage;
using Paris.Game.Data;
using Paris.Engine.Scene;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Hazard-only enemy: it hurts the player on contact but refuses all damage, and its death is
    /// started from outside through StartPreDeath or the base StateDead.
    /// </summary>
    public class BossMechanaryHand : Enemy
    {
        // enum for the states
        private enum BossMechanaryHandStates
        {
            /// <summary>
            /// The values are cast to byte for fsm.SetState/ChangeState, and AddStates registers
            /// the handlers in this same order, Warning through PreDeath, so reordering either one
            /// breaks the mapping; Count is 12 and Custom shares that value.
            /// </summary>
            Warning = 5,
            Attack,
            Pause,
            Recover,
            WaitForBossSummon,
            Summon,
            PreDeath,
            Count,
            Custom = Count
        }

        /// <summary>
        /// State ID passed to fsm.ChangeState when Recover finishes, which runs the StateIdle
        /// override below.
        /// </summary>
        private const byte IdleState = 0;
        /// <summary>
        /// Added to the map's bottom Y to form the surface line: Summon splashes when the rising
        /// hand crosses above it, and StateDead splashes when the falling hand reaches or passes
        /// it.
        /// </summary>
        private const float HandTopOffset = -28f;
        /// <summary>
        /// Seconds that Summon keeps the hand at its side point before sending it back to
        /// InitialPosition.
        /// </summary>
        private const float SummonHoldDuration = 5.0f;

        /// <summary>
        /// Class-wide defaults; DetectZone is a 360 by 360 square centred on the origin, and
        /// ViewZone shifts it onto InitialPosition.
        /// </summary>
        public BossMechanaryHand()
        {
            WarningDuration = 0.3f;
            DetectZone = new Rectangle(-180, -180, 360, 360);
            AttackSpeed = 300;
            AttackAccel = 1000;
            OpeningDuration = 0.1f;
            PauseDuration = 0.3f;
            PauseDecel = 5000.0f;
            ReturnSpeed = 300;
            ReturnAccel = 500f;
            AttackCooldown = 5.0f;
            InitialCooldown = 3.0f;
            AttackDistance = 180;
            DisapearOnDeath = false;
            HasRespawn = false;
        }

        /// <summary>
        /// Purely visual bob, exposed through AnimationOffset; hover math writes only this and
        /// never Position, so collision stays at the body position.
        /// </summary>
        private Vector3 hoverOffset = Vector3.Zero;
        /// <summary>
        /// Set to OpeningDuration when an attack starts and counted down in Idle; while it is above
        /// zero, Idle keeps the opening animation and holds back new attacks.
        /// </summary>
        private float openDelayTimer;
        private float hoverOffsetTimer;
        private float hoverIntensityTimer;
        /// <summary>
        /// Snapshot of hoverOffset taken on entering a state, so that state can ease the offset
        /// linearly to zero.
        /// </summary>
        private Vector3 hoverOffsetStart = Vector3.Zero;
        /// <summary>
        /// Reused by several states: it is a cooldown counting down in Idle and elapsed time
        /// counting up in Warning, Pause and Summon.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Unit lunge direction; Pause and the summon code negate it to build return motion.
        /// </summary>
        private Vector3 attackDirection;
        /// <summary>
        /// Start and end of the glide checked with ParisMath.RatioOnPath in Recover and Summon.
        /// </summary>
        private Vector3 recoverStartPosition;
        private Vector3 recoverEndPosition;
        private bool cutsceneActive;
        /// <summary>
        /// Set by the summon message so the next Idle frame restarts the cooldown at
        /// InitialCooldown.
        /// </summary>
        private bool wasSummoned;
        /// <summary>
        /// Ensures the three splash effects spawn only once per entry into Summon or StateDead.
        /// </summary>
        private bool splashed;
        private float nextExplosion;
        /// <summary>
        /// Tint for the extra render pass; an alpha of 0 turns the pass off.
        /// </summary>
        private Color flashColor;

        #region Custom Properties
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Duration for the hand to be warn before its attack.")]
        public float WarningDuration { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Zone to detect for the player.")]
        public Rectangle DetectZone { get; set; }

        [Description("Speed used to perform the attack.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        public float AttackSpeed { get; set; }

        [Description("Acceleration used to reach the attack speed.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        public float AttackAccel { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Cooldown for each attack.")]
        [Category("Class")]
        public float AttackCooldown { get; set; }

        /// <summary>
        /// Measured from InitialPosition, not from where the lunge started, so a hand that has
        /// drifted begins closer to the limit.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Distance to travel for the attack.")]
        public float AttackDistance { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Duration of the pause after the attack")]
        [Category("Class")]
        public float PauseDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Deceleration used to reach stopping speed during the pause.")]
        [Category("Class")]
        public float PauseDecel { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Acceleration used to reach the return speed.")]
        public float ReturnAccel { get; set; }

        /// <summary>
        /// Used as the top speed on the way back; Summon and the summon message also start the
        /// glide at a quarter of it.
        /// </summary>
        [Description("Speed to return to the center. movement snaps to the center when this position reached")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        public float ReturnSpeed { get; set; }

        [Description("Time it takes to play the opening frame.")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float OpeningDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Cooldown before the first attack.")]
        public float InitialCooldown { get; set; }

        [Description("Is this hand a hook? If so, it will use alternate animations.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance")]
        public bool IsHook { get; set; }
        #endregion

        public override bool HasDynamicBoxes
        {
            get { return true; }
        }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get { return GameRenderPriority.GamePriority.Enemy; }
        }

        /// <summary>
        /// Hands the hover bob to the base rendering, so it moves the sprite without moving the
        /// body.
        /// </summary>
        public override Vector3 AnimationOffset
        {
            get
            {
                return hoverOffset;
            }
        }

        /// <summary>
        /// Example: a spawn at (500, 300) gives a zone of (320, 120, 360, 360).
        /// </summary>
        public override Rectangle ViewZone
        {
            get
            {
                return DetectZone.OffsetExt(InitialPosition);
            }
        }

        /// <summary>
        /// Together with DoDamage returning false, this keeps the hand from ever taking damage.
        /// </summary>
        public override bool IsVulnerable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Three pooled splash objects match the three splashes spawned per surface crossing; ten
        /// explosions cover the repeated bursts in PreDeath and StateDead.
        /// </summary>
        public override void Init()
        {
            base.Init();

            GameObjectPoolManager.Singleton.AddPool("FX\\SplashFX", 3);
            GameFX.AllocateFX(GameFX.Types.Explosion, 10);
        }

        /// <summary>
        /// Restores timers, physics, damage info and hover, then waits for the summon message
        /// instead of starting the attack loop.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            attackTimer = 0;
            openDelayTimer = 0;


            // Outside the editor, places the hand 600 px below its spawn (Y grows downward here)
            // and 64 px toward the map's horizontal centre. Example: with a map 1600 px wide and a
            // spawn X of 200, the hand starts at X 264.
            if (!ContextManager.Singleton.EditorMode)
            {
                TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;
                if (InitialPosition.X < (collisionLayer.Width * collisionLayer.TileScale) / 2)
                    Position = InitialPosition + new Vector3(64, 600, 0);
                else
                    Position = InitialPosition + new Vector3(-64, 600, 0);
            }

            // Touches only players, ignores tiles, and is typed as a hazard.
            BodyComponent.CollideWith = CollisionMask.Player;
            BodyComponent.CollideWithTiles = 0;
            BodyComponent.CollisionType = CollisionMask.Hazard;

            BodyComponent.Displacement.Acceleration = Vector3.Zero;
            BodyComponent.Displacement.Speed = Vector3.Zero;
            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

            // Rebuilt on every reset because PreDeath and StateDead set attackBoxDmgInfo to null.
            attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.None)
            {
                DamageID = int.MinValue
            };
            this.StopZoneDamage();

            hoverOffsetTimer = 0;
            hoverIntensityTimer = 0;
            hoverOffset = Vector3.Zero;

            flashColor = Color.Transparent;
            // SetState rather than ChangeState, entering the waiting state directly after a reset.
            fsm.SetState((byte)BossMechanaryHandStates.WaitForBossSummon);
        }


        /// <summary>
        /// Subscribes to the three messages that ProcessMessage handles below.
        /// </summary>
        protected override void AddMessageLinks()
        {
            base.AddMessageLinks();
            base.LinkMessage((int)MessageType.MechanarySummonHands);
            base.LinkMessage((int)MessageType.CutsceneStart);
            base.LinkMessage((int)MessageType.CutsceneStop);
        }

        /// <summary>
        /// Empty override, so a zone-damage start from base code does nothing for this hand.
        /// </summary>
        protected override void StartZoneDamage()
        {

        }


        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateWarning));
            fsm.AddState(new FSM.State(StateAttack));
            fsm.AddState(new FSM.State(StatePause));
            fsm.AddState(new FSM.State(StateRecover));
            fsm.AddState(new FSM.State(StateWaitForBossSummon));
            fsm.AddState(new FSM.State(StateSummon));
            fsm.AddState(new FSM.State(StatePreDeath));
        }

        /// <summary>
        /// Rejects every hit without touching health.
        /// </summary>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            return false;
        }

        /// <summary>
        /// Debug outline of the detection square around a given point; RenderDebug uses the spawn
        /// point and the editor uses the current position.
        /// </summary>
        public void RenderBoxes(Vector2 pos)
        {
            Renderer.Singleton.DrawRectangle(DetectZone.OffsetExt(pos), Color.Magenta);
        }

        /// <summary>
        /// When SetFlash has given a visible colour, the current frame is drawn a second time
        /// tinted with it on top of the normal render.
        /// </summary>
        public override void Render()
        {
            base.Render();
            if(flashColor.A != 0)
                Animator.Render(0, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, flashColor);
        }
        public override void RenderDebug()
        {
            base.RenderDebug();
            RenderBoxes(InitialPosition.ToVector2());
            Renderer.Singleton.DrawRectangle(GetAttackBox(), Color.Red);
        }
        /// <summary>
        /// Draws the detection square only for the selected hand and forces the idle animation for
        /// the hook or non-hook variant.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();
            if (Selected)
                RenderBoxes(Position2D);
            Animator.CurrentAnimation = IsHook ? 50 : 26;
        }


        public override Rectangle GetAttackBox()
        {
            return base.GetAttackBox();
        }

        public override void ProcessMessage(ParisObject sender, int messageType, Engine.Messaging.MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            switch ((MessageType)messageType)
            {
                // Target point is 56 px out on the facing side and 16 px up; for example, a spawn
                // at (400, 300) facing right gives (456, 284). attackDirection is the negated
                // direction toward it, so -attackDirection points at the target, and the glide
                // starts at a quarter of ReturnSpeed and ReturnAccel.
                case MessageType.MechanarySummonHands:
                    recoverEndPosition = InitialPosition + new Vector3(56 * (IsFacingRight ? 1 : -1), -16, 0);

                    attackDirection = -Vector3.Normalize(recoverEndPosition - Position);

                    BodyComponent.Displacement.Speed = -attackDirection * ReturnSpeed / 4;
                    BodyComponent.Displacement.MaxSpeed = -attackDirection * ReturnSpeed;
                    BodyComponent.Displacement.Acceleration = -attackDirection * ReturnAccel / 4;

                    wasSummoned = true;

                    fsm.ChangeState((byte)BossMechanaryHandStates.Summon);
                    break;
                // The cutscene flag pauses the Idle cooldown and blocks new attacks until
                // CutsceneStop arrives.
                case MessageType.CutsceneStart:
                    cutsceneActive = true;
                    break;
                case MessageType.CutsceneStop:
                    cutsceneActive = false;
                    break;

            }
        }

        /// <summary>
        /// Stops all motion before switching so the explosion sequence plays in place.
        /// </summary>
        public void StartPreDeath()
        {
            BodyComponent.Displacement.Speed = Vector3.Zero;
            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            BodyComponent.Displacement.Acceleration = Vector3.Zero;

            fsm.ChangeState((byte)BossMechanaryHandStates.PreDeath);
        }

        /// <summary>
        /// A colour with alpha 0 turns the overlay off again.
        /// </summary>
        public void SetFlash(Color color)
        {
            flashColor = color;
        }

        #region States
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // The cooldown starts from AttackCooldown. The opening animation is chosen only
                // when returning from an attack, while openDelayTimer is still running. The bob
                // fades back in from zero because hoverIntensityTimer restarts, while
                // hoverOffsetTimer keeps its phase.
                case FSM.StateStep.Entering:
                    StopZoneDamage();
                    attackTimer = AttackCooldown;
                    if(openDelayTimer > 0)
                        Animator.CurrentAnimation = IsHook ? 50 : 27; // opening
                    else
                        Animator.CurrentAnimation = IsHook ? 50 : 26; // idle
                    hoverIntensityTimer = 0;
                    break;
                case FSM.StateStep.Entered:
                case FSM.StateStep.Exited:
                    break;
                case FSM.StateStep.Looping:

                    //timer
                    if (cutsceneActive || wasSummoned)
                    {
                        attackTimer = InitialCooldown;
                        wasSummoned = false;
                    }
                    else
                        attackTimer -= deltaTime;

                    openDelayTimer -= deltaTime;
                    hoverIntensityTimer += deltaTime;
                    hoverOffsetTimer += deltaTime;
                    // X is sin(t) and Y is sin(3.2t), with time mirrored when facing left; the 2π
                    // phase does not change the X value. Both are scaled by 14 px times a ramp
                    // that grows over one second. Example: 0.5 s after entering Idle, the
                    // amplitude is 7 px.
                    hoverOffset = new Vector3((float)Math.Sin(hoverOffsetTimer * 1 * (IsFacingRight ? 1 : -1) + MathHelper.Pi * 2)
                        , (float)Math.Sin(hoverOffsetTimer * .8f * (IsFacingRight ? 1 : -1) * 4), 0) * 
                        ParisMath.Clamp(hoverIntensityTimer / 1, 0, 1)  * 14;

                    // change animation after delay
                    if (openDelayTimer <= 0)
                    {
                        if(!IsHook && Animator.CurrentAnimation != 26)
                            Animator.CurrentAnimation = 26;

                        UpdateTarget();
                        if (attackTimer <= 0 && !cutsceneActive)
                        {
                            Player player = GetTargetPlayer();
                            if (player != null)
                            {
                                Vector3 difference = player.Position - Position;

                                // A player exactly on the hand would give a zero vector, which
                                // cannot be normalised, so a random angle is used instead.
                                attackDirection = difference != Vector3.Zero ?
                                    Vector3.Normalize(difference) :
                                    ParisMath.Vector3FromAngle((float)ParisMath.GetRandom() * MathHelper.Pi * 2);

                                fsm.ChangeState((byte)BossMechanaryHandStates.Warning);
                            }
                        }
                    }
                    break;
            }
        }

        public virtual void StateWarning(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // attackTimer is reused as elapsed warning time, and the current bob is stored so
                // it can shrink to zero before the lunge.
                case FSM.StateStep.Entering:

                    StopZoneDamage();
                    Animator.CurrentAnimation = IsHook ? 50 : 28; // warning animation
                    attackTimer = 0; // arbitrary
                    hoverOffsetStart = hoverOffset;
                    break;
                case FSM.StateStep.Entered:
                case FSM.StateStep.Exited:
                    break;
                case FSM.StateStep.Looping:

                    // The non-hook hand moves to a second warning animation once the first
                    // finishes.
                    if(!IsHook && Animator.Finished && Animator.CurrentAnimation != 29)
                        Animator.CurrentAnimation = 29; // warning animation type 2

                    // draw attack line
                    Player player = GetTargetPlayer();
                    if (player != null)
                    {
                        Vector3 difference = player.Position - Position;

                        attackDirection = difference != Vector3.Zero ?
                            Vector3.Normalize(difference) :
                            ParisMath.Vector3FromAngle((float)ParisMath.GetRandom() * MathHelper.Pi * 2);
                    }

                    // go to center
                    hoverOffset = WarningDuration != 0 ? hoverOffsetStart * (1 - ParisMath.Clamp(attackTimer / WarningDuration, 0, 1)) : Vector3.Zero;                    
                    attackTimer += deltaTime;

                    // finish
                    if (attackTimer >= WarningDuration)
                    {
                        fsm.ChangeState((byte)BossMechanaryHandStates.Attack);
                    }

                    break;
            }
        }

        public virtual void StateAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // Starting openDelayTimer here makes the next Idle show the opening animation and
                // hold attacks for OpeningDuration. Clearing hoverOffset lines the sprite up with
                // the body during the lunge.
                case FSM.StateStep.Entering:
                    openDelayTimer = OpeningDuration;

                    // go to center
                    hoverOffset = Vector3.Zero;

                    // Direction is carried by MaxSpeed, while acceleration is a per-axis
                    // magnitude; speed starts at zero, so the hand ramps up from rest.
                    BodyComponent.Displacement.Acceleration = Vector3.One * AttackAccel;
                    BodyComponent.Displacement.MaxSpeed = attackDirection * AttackSpeed;
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    // ImpactOnlyHazard is set only for the lunge and removed on exit, so Pause,
                    // Recover and later states deal contact damage without it.
                    attackBoxDmgInfo.DamageProperties |= DamageFlag.ImpactOnlyHazard;
                    break;
                case FSM.StateStep.Entered:
                    break;
                case FSM.StateStep.Exited:
                    attackBoxDmgInfo.DamageProperties &= ~DamageFlag.ImpactOnlyHazard;
                    BodyComponent.CollideWithTiles = 0;
                    break;
                case FSM.StateStep.Looping:

                    // The lunge ends at AttackDistance from the spawn point, 180 px by default, or
                    // when the body reports a playfield collision.
                    Vector3 dst = Position - InitialPosition;
                    if (dst.Length() >= AttackDistance || BodyComponent.CollidingWithPlayfield)
                    {
                        fsm.ChangeState((byte)BossMechanaryHandStates.Pause);
                    }

                    break;
            }
        }

        public void StatePause(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // A zero MaxSpeed with the large PauseDecel brakes the hand quickly, and
                // attackTimer restarts as elapsed pause time.
                case FSM.StateStep.Entering:
                    BodyComponent.Displacement.Acceleration = Vector3.One * PauseDecel;
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    attackTimer = 0;
                    Animator.CurrentAnimation = Animator.CurrentAnimation = IsHook ? 50 : 25; // closed
                    if(!IsHook)
                        AudioManager.Singleton.PlaySound(89);
                    break;
                case FSM.StateStep.Entered:
                case FSM.StateStep.Exited:
                    break;
                case FSM.StateStep.Looping:

                    attackTimer += deltaTime;

                    // The non-hook hand moves from the closing animation to the closed one once
                    // closing finishes.
                    if (!IsHook && Animator.CurrentAnimation == 25 && Animator.Finished)
                        Animator.CurrentAnimation = 24;

                    // After the pause, the return heads back along -attackDirection toward
                    // InitialPosition. Speed is not reset here, so the hand accelerates from
                    // whatever braking left.
                    if (attackTimer >= PauseDuration)
                    {                      
                        BodyComponent.Displacement.Acceleration = Vector3.One * ReturnAccel;
                        BodyComponent.Displacement.MaxSpeed = -attackDirection * ReturnSpeed;

                        recoverEndPosition = InitialPosition;

                        fsm.ChangeState((byte)BossMechanaryHandStates.Recover);
                    }
                    break;
            }
        }

        public void StateRecover(FSM.StateStep stateStep, float deltaTime)
        {
            TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;
            Vector3 highestPointOnMap = new Vector3(InitialPosition.X, collisionLayer.Height * collisionLayer.TileScale, 0);

            switch (stateStep)
            {
                // The start of the glide is stored for the path-ratio test.
                case FSM.StateStep.Entering:
                    recoverStartPosition = Position;
                    break;
                case FSM.StateStep.Entered:
                case FSM.StateStep.Exited:
                    break;
                case FSM.StateStep.Looping:

                    if (!IsHook && Animator.CurrentAnimation == 25 && Animator.Finished)
                        Animator.CurrentAnimation = 24;

                    // finish
                    if (ParisMath.RatioOnPath(recoverStartPosition, recoverEndPosition, Position + BodyComponent.Displacement.Speed * deltaTime) >= 1)
                    {
                        Position = recoverEndPosition;
                        BodyComponent.Displacement.Acceleration = Vector3.Zero;
                        BodyComponent.Displacement.Speed = Vector3.Zero;
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        fsm.ChangeState(IdleState);
                    }
                    break;
            }
        }

        public void StateWaitForBossSummon(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // localTimer is the base timer and is restarted here to ease out any bob left from
                // before the reset.
                case FSM.StateStep.Entering:
                    Animator.CurrentAnimation = IsHook ? 50 : 26;
                    localTimer = 0;
                    hoverOffsetStart = hoverOffset;
                    break;
                case FSM.StateStep.Entered:
                case FSM.StateStep.Exited:
                    break;
                case FSM.StateStep.Looping:

                    localTimer += deltaTime;

                    // The bob shrinks linearly to zero over 0.5 s; at 0.25 s it is half its stored
                    // size.
                    hoverOffset = hoverOffsetStart * (1 - ParisMath.Clamp(localTimer / .5f, 0, 1));

                    break;
            }
        }

        public void StateSummon(FSM.StateStep stateStep, float deltaTime)
        {
            // Y of the map's bottom edge in pixels (height times tile scale); X is the spawn X.
            TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;
            Vector3 highestPointOnMap = new Vector3(InitialPosition.X, collisionLayer.Height * collisionLayer.TileScale, 0);

            switch (stateStep)
            {
                case FSM.StateStep.Entering:
                    recoverStartPosition = Position;
                    splashed = false;
                    break;
                case FSM.StateStep.Entered:
                case FSM.StateStep.Exited:
                    break;
                case FSM.StateStep.Looping:

                    if (!IsHook && Animator.CurrentAnimation == 25 && Animator.Finished)
                        Animator.CurrentAnimation = 24;

                    // finish
                    if (ParisMath.RatioOnPath(recoverStartPosition, recoverEndPosition, Position + BodyComponent.Displacement.Speed * deltaTime) >= 1)
                    {
                        Position = recoverEndPosition;
                        BodyComponent.Displacement.Acceleration = Vector3.Zero;
                        BodyComponent.Displacement.Speed = Vector3.Zero;
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    }

                    // The hold timer only advances once the snap has made Position equal the end
                    // point exactly.
                    if (Position == recoverEndPosition)
                    {
                        attackTimer += deltaTime;
                        // After the hold, the hand glides back to the spawn at a quarter speed and
                        // acceleration and then idles through Recover.
                        if (attackTimer >= SummonHoldDuration)
                        {
                            recoverEndPosition = InitialPosition;

                            attackDirection = -Vector3.Normalize(recoverEndPosition - Position);

                            BodyComponent.Displacement.Speed = -attackDirection * ReturnSpeed / 4;
                            BodyComponent.Displacement.MaxSpeed = -attackDirection * ReturnSpeed;
                            BodyComponent.Displacement.Acceleration = -attackDirection * ReturnAccel / 4;


                            fsm.ChangeState((byte)BossMechanaryHandStates.Recover);
                        }
                    }

                    // Only once per entry, when the rising hand first passes above the surface
                    // line.
                    if(!splashed && Position.Y < highestPointOnMap.Y + HandTopOffset)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            // Three splashes 16 px apart, led by 0.12 s of horizontal speed; the
                            // middle one gets its own animation, and a splash is skipped if the
                            // pool returns none.
                            FX splash = (FX)GameObjectPoolManager.Singleton.SpawnObject("FX\\SplashFX", new Vector3(Position.X + (i - 1) * 16 + BodyComponent.Displacement.Speed.X * .12f, highestPointOnMap.Y + HandTopOffset + 12, 0), false, false);
                            if (splash != null)
                            {
                                splash.Animator.CurrentAnimation = i == 1 ? 12 : 13;
                                splash.SetPriorityOverride(0);
                            }

                        }

                        splashed = true;
                    }

                    break;
            }
        }

        public void StatePreDeath(FSM.StateStep stateStep, float deltaTime)
        {
            TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;
            Vector3 highestPointOnMap = new Vector3(InitialPosition.X, collisionLayer.Height * collisionLayer.TileScale, 0);

            switch (stateStep)
            {
                // Nulling the damage info stops contact damage for the rest of the sequence.
                case FSM.StateStep.Entering:
                    attackBoxDmgInfo = null;
                    Animator.CurrentAnimation = IsHook ? 50 : 26;
                    hoverOffsetStart = hoverOffset;
                    localTimer = 0;
                    // First explosion after 0.3 s, then one every 0.15 s at a random offset of up
                    // to 20 px on each axis.
                    nextExplosion = .3f;
                    break;
                case FSM.StateStep.Entered:
                case FSM.StateStep.Exited:
                    break;
                case FSM.StateStep.Looping:

                    localTimer += deltaTime;

                    hoverOffset = hoverOffsetStart * (1 - ParisMath.Clamp(localTimer / .5f, 0, 1));

                    nextExplosion -= deltaTime;
                    if (nextExplosion <= 0)
                    {
                        GameFX explosion = GameFX.Spawn(GameFX.Types.Explosion, Position + new Vector3(ParisMath.GetRandom(-20, 20), ParisMath.GetRandom(-20, 20), 0));
                        explosion.Animator.CurrentAnimation = 1;

                        nextExplosion = .15f;
                    }
                    break;
            }
        }

        /// <summary>
        /// Base death handling runs first, then the hand falls under reduced gravity with a
        /// sideways drift.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;
            Vector3 highestPointOnMap = new Vector3(InitialPosition.X, collisionLayer.Height * collisionLayer.TileScale, 0);

            switch (stateStep)
            {
                // Acceleration is 8% of gravity plus 30 px on X. MaxSpeed adds 60 px on X when
                // facing right and -30 px when facing left.
                case FSM.StateStep.Entering:
                    attackBoxDmgInfo = null;

                    float t = 0.08f;
                    BodyComponent.Enabled = true;
                    BodyComponent.Displacement.Enabled = true;
                    BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL * t + new Vector3(30, 0, 0);
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX + new Vector3(IsFacingRight ? 60 : -30, 0, 0);

                    Animator.CurrentAnimation = IsHook ? 50 : 26;

                    hoverOffsetStart = hoverOffset;
                    localTimer = 0;
                    nextExplosion = .3f;
                    splashed = false;
                    break;
                case FSM.StateStep.Entered:
                case FSM.StateStep.Exited:
                    break;
                case FSM.StateStep.Looping:

                    localTimer += deltaTime;

                    hoverOffset = hoverOffsetStart * (1 - ParisMath.Clamp(localTimer / .5f, 0, 1));

                    // Explosions every 0.3 s continue only until the splash, so the hand goes
                    // quiet below the surface.
                    nextExplosion -= deltaTime;
                    if (nextExplosion <= 0 && !splashed)
                    {
                        GameFX explosion = GameFX.Spawn(GameFX.Types.Explosion, Position + new Vector3(ParisMath.GetRandom(-20, 20), ParisMath.GetRandom(-20, 20), 0));
                        explosion.Animator.CurrentAnimation = 1;

                        nextExplosion = .3f;
                    }


                    // Mirror of the Summon splash: it fires once when the falling hand reaches the
                    // surface line.
                    if (!splashed && Position.Y >= highestPointOnMap.Y + HandTopOffset)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            FX splash = (FX)GameObjectPoolManager.Singleton.SpawnObject("FX\\SplashFX", new Vector3(Position.X + (i - 1) * 16 + BodyComponent.Displacement.Speed.X * .12f, highestPointOnMap.Y + HandTopOffset + 12, 0), false, false);
                            if (splash != null)
                            {
                                splash.Animator.CurrentAnimation = i == 1 ? 12 : 13;
                                splash.SetPriorityOverride(0);
                            }

                        }

                        splashed = true;
                    }
                    break;
            }
        }

        #endregion
    }
}
