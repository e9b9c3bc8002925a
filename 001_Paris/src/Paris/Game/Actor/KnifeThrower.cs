/*
 * Controls a stationary enemy that throws fans of knives and axes at its target. Idle adds up
 * shootTimer, picks the shortest delay that applies and may pass through Turn to face the target.
 * Preattack plays a two-part wind-up and faces the target, Attack spawns projectiles from pooled
 * templates and returns to Idle, and Turn keeps counting toward the next shot while it flips the
 * sprite. The fields carry state across these steps: shootTimer runs through Idle and Turn and
 * restarts at each wind-up, attackedAlready switches the first wait from InitialDelay to
 * ShootDelayNormal, angry unlocks ShootDelayAngry, and firePattern alternates the projectile mix
 * between attacks.
 */
namespace Paris.Game.Actor
{
    using Paris.Engine;
    using Paris.Engine.Audio;
    using Paris.Engine.Graphics.Animations;
    using Paris.Engine.Physic;
    using Paris.Engine.Scene;
    using Paris.Game.Actor.Projectiles;
    using Paris.Game.Data;
    using Paris.System.FSM;
    using global::System;
    using global::System.ComponentModel;
    using Microsoft.Xna.Framework;
    using Paris.Damage;

    class KnifeThrower : Enemy
    {
        /// <summary>
        /// Custom ids begin where the base enemy states end, and Custom equals Count so subclasses
        /// can append states after Turn.
        /// </summary>
        private enum KnifeThrowerStates
        {
            Preattack = (int)EnemyStates.Custom,
            Attack = (int)EnemyStates.Custom + 1,
            Turn = (int)EnemyStates.Custom + 2,

            Count = (int)EnemyStates.Custom + 3,
            Custom = Count,
        }

        /// <summary>
        /// Set once the first throw animation finishes. Until then, Idle and Turn wait for
        /// InitialDelay instead of ShootDelayNormal.
        /// </summary>
        private bool attackedAlready;
        /// <summary>
        /// Seconds since the last wind-up began. It grows in Idle and Turn and is zeroed in
        /// Preattack INIT.
        /// </summary>
        private float shootTimer;
        /// <summary>
        /// Seconds the target has been on the wrong side during Idle. It is zeroed on entering
        /// Idle, when the target is lost, or when facing already matches.
        /// </summary>
        private float turnTimer;
        /// <summary>
        /// Set when an attack finds a target and cleared when UpdateTarget fails. While set, the
        /// ShootDelayAngry threshold applies.
        /// </summary>
        private bool angry;
        /// <summary>
        /// Either 0 or 1. It advances after every attack to swap which projectile type index 1
        /// receives.
        /// </summary>
        private int firePattern;

        public KnifeThrower()
        {
            // Gives a 1000 by 900 view zone centred on the actor, with X = -500 and Y = -450.
            viewDistance.Width = 1000;
            viewDistance.Height = 900;
            viewDistance.X = -viewDistance.Width / 2;
            viewDistance.Y = -viewDistance.Height / 2;
        }

        public override bool FacePlayerOnStart { get { return true; } }

        #region Members
        [Description("Delay before the first attack.")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        public float InitialDelay { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        [Description("The delay between shots when idle, in seconds")]
        public float ShootDelayNormal { get; set; }


        [Category("Class")]
        [Description("The delay between the first shot shot when player discovered, in seconds")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        public float ShootDelayCloseRange { get; set; }

        [Category("Class")]
        [Description("The delay between second/third/etc shots after player discovered, in seconds")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        public float ShootDelayAngry { get; set; }

        [Category("Class")]
        [Description("Amount of spread between each projectile above the knife thrower's aim line.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        public float ShootSpreadAngle { get; set; }

        [Category("Class")]
        [Description("Amount of projectiles to shoot.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        public int ShootSpreadProjectileCount { get; set; }

        [Category("Class")]
        [Description("Time before turning to face the player.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        public float TurnDelay { get; set; }

        [Category("Class")]
        [Description("Speed of the knife projectiles this enemy throws.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Editor)]
        public float KnifeSpeed { get; set; }

        #endregion

        public override void Init()
        {
            base.Init();
            UpdateViewZone(ViewDistance);

            // Fills two pools of ten from the first two ThrowingKnife templates so Attack can
            // spawn projectiles from them.
            for (int i = 0; i < 2; i++)
            {
                GameObjectPoolManager.Singleton.AddPool(ThrowingKnife.PROJECT_TEMPLATES[i], 10);
            }
        }

        public override void Reset()
        {
            base.Reset();
            fsm.SetState((int)States.Idle);

            // Clearing the timers and flags makes a reset thrower wait InitialDelay again, start
            // calm and begin with pattern 0.
            attackedAlready = false;
            shootTimer = 0;
            turnTimer = 0;
            angry = false;
            firePattern = 0;
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StatePreattack));
            fsm.AddState(new FSM.State(StateAttack));
            fsm.AddState(new FSM.State(StateTurn));
        }

        public override void Render()
        {
            base.Render();
        }

        #region States

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.INIT:
                    turnTimer = 0;
                    Animator.CurrentAnimation = (int)AnimationData.Sp_knifethrower01AnimList.KnifethrowerIdle01;
                    break;
                case FSM.StateStep.PLAY:
                    shootTimer += deltaTime;
                    // The thresholds are combined with OR, so the smallest applicable delay wins.
                    // With ShootDelayNormal 3, ShootDelayCloseRange 2 and ShootDelayAngry 1, an
                    // angry thrower with a target is ready once shootTimer reaches 1. Before the
                    // first attack, InitialDelay replaces ShootDelayNormal.
                    bool attackTimerReady = shootTimer >= ShootDelayNormal;
                    if (!attackedAlready)
                        attackTimerReady = shootTimer >= InitialDelay;

                    // Losing the target calms the thrower and cancels any pending turn.
                    if (!UpdateTarget(true))
                    {
                        angry = false;
                        turnTimer = 0;
                    }

                    // The close-range and angry delays count only while TargetPlayerID is not 255.
                    if (TargetPlayerID != 255)
                    {
                        attackTimerReady = attackTimerReady || shootTimer >= ShootDelayCloseRange;
                        if (angry)
                            attackTimerReady = attackTimerReady || shootTimer >= ShootDelayAngry;

                        Player targetTemp = GetTargetPlayer();
                        // A turn is considered only when facing does not match the target's side
                        // and the target is more than 8 units away horizontally, so a target
                        // almost directly above or below does not start one.
                        if (Animator.HorizontalFlipped != !IsTargetOnRight() && targetTemp != null && Math.Abs(targetTemp.Position.X - Position.X) > 8)
                        {
                            turnTimer += deltaTime;
                            // A shot that is due forces the turn at once instead of waiting out
                            // TurnDelay.
                            if (turnTimer >= TurnDelay || attackTimerReady)
                            {
                                fsm.ChangeState((int)KnifeThrowerStates.Turn);
                                turnTimer = 0;
                            }
                        }
                        else
                        {
                            turnTimer = 0;
                        }
                    }
                    if (attackTimerReady)
                    {
                        fsm.ChangeState((int)KnifeThrowerStates.Preattack);
                    }
                    break;
                default:
                    break;
            }
        }

        public void StatePreattack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.INIT:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_knifethrower01AnimList.KnifethrowerPreattack01;
                    // Restarting the timer here makes the next interval count from the start of
                    // this wind-up.
                    shootTimer = 0;
                    AudioManager.Singleton.PlaySound(ParisMath.GetRandom(263, 265), -1);
                    break;
                case FSM.StateStep.PLAY:
                    if (Animator.Finished)
                    {
                        // The wind-up has two animations. Finishing Preattack01 starts Preattack02
                        // and re-aims at the target, and finishing Preattack02 moves on to Attack.
                        if (Animator.CurrentAnimation != (int)AnimationData.Sp_knifethrower01AnimList.KnifethrowerPreattack02)
                        {
                            Animator.CurrentAnimation = (int)AnimationData.Sp_knifethrower01AnimList.KnifethrowerPreattack02;
                            if (UpdateTarget(true))
                            {
                                Animator.HorizontalFlipped = !IsTargetOnRight();
                            }
                        }
                        else
                        {
                            fsm.ChangeState((int)KnifeThrowerStates.Attack);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public void StateAttack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.INIT:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_knifethrower01AnimList.KnifethrowerAttack01;

                    // where to fire shot towards
                    Player target = EnemyManager.Singleton.GetPlayer(TargetPlayerID);
                    float angleTowardsPlayer = 0;
                    // Without a target, the fan is centred on angle 0 and the thrower does not
                    // become angry.
                    if (target != null)
                    {
                        angry = true;
                        angleTowardsPlayer = ParisMath.Angle(target.Position - Position);
                    }

                    Vector3 offset = ParisMath.ToVector3(BodyComponent.GetCollisionAtWorldPos().Center) - Position;
                    ParisMath.InvertFacing(offset, IsFacingRight);

                    // spawn all shots
                    for (int i = 0; i < ShootSpreadProjectileCount; i++)
                    {
                        ThrowingKnifeType type = ThrowingKnifeType.Knife;
                        switch (firePattern)
                        {
                            // knife
                            case 0:
                                // Pattern 0 gives index 1 an axe and the others knives, and
                                // pattern 1 swaps this. Any other value keeps the default knife.
                                type = i == 1 ? ThrowingKnifeType.Axe : ThrowingKnifeType.Knife;
                                break;
                            // kunai
                            case 1:
                                type = i == 1 ? ThrowingKnifeType.Knife : ThrowingKnifeType.Axe;
                                break;
                        }

                        // The spread alternates around the aim line: the factor for i = 0, 1, 2, 3
                        // is 0, +1, -1, +2. With ShootSpreadAngle 10, the projectiles leave at 0,
                        // +10, -10 and +20 degrees, converted to radians before the velocity is
                        // built.
                        Vector3 vel = KnifeSpeed * ParisMath.Vector3FromAngle(angleTowardsPlayer + ((i % 2 == 0) ? -1 : 1) * (((i + 1) / 2)) * ShootSpreadAngle * (float)(Math.PI / 180));

                        ThrowingKnife.Spawn(this, Position + offset,
                            vel, GetShootDmg(), type
                        );
                    }


                    // The pattern advances even when ShootSpreadProjectileCount is 0 and nothing
                    // was spawned.
                    firePattern = (firePattern + 1) % 2;
                    break;
                case FSM.StateStep.PLAY:
                    if (Animator.Finished)
                    {
                        // attackedAlready is set only after the throw animation ends, so
                        // InitialDelay still governs until then.
                        attackedAlready = true;
                        fsm.ChangeState((int)States.Idle);
                    }
                    break;
                default:
                    break;
            }
        }

        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.INIT:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_knifethrower01AnimList.KnifethrowerTurn01;
                    break;
                case FSM.StateStep.PLAY:
                    // shootTimer keeps running during the turn, so turning does not push back the
                    // next shot.
                    shootTimer += deltaTime;
                    // If a shot comes due mid-turn, facing flips immediately and the wind-up
                    // starts without finishing the turn animation. Otherwise facing flips when the
                    // animation ends and control returns to Idle.
                    if (shootTimer >= ShootDelayNormal || !attackedAlready && shootTimer >= InitialDelay)
                    {
                        Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                        fsm.ChangeState((int)KnifeThrowerStates.Preattack);
                    }
                    else
                    {
                        if (Animator.Finished)
                        {
                            Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                            fsm.ChangeState((int)States.Idle);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.INIT)
            {
                // On death the body is stopped and hidden, and an explosion effect with no attack
                // box is spawned at the collision-box centre.
                BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                Animator.Visible = false;
                GameFX.Spawn(GameFX.Types.Explosion, ParisMath.ToVector3(BodyComponent.GetCollisionAtWorldPos().Center));
            }
        }
    }
}
