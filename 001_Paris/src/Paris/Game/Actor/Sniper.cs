/*
 * Drives a stationary enemy that watches a target player inside a wide view zone and fires aimed
 * shots in one of three directions: 45 degrees up, straight ahead, or 45 degrees down. Idle counts
 * shootTimer down, refreshes attackDirection from the target's position, and may first switch to
 * StateTurn to face the target. When the timer runs out, StateShoot plays a direction-specific
 * pre-attack animation and waits ShootWarningDuration. It then fires one projectile, or three in a
 * fan when IsGhost is set, and returns to Idle. shootTimer is shared by Idle and Turn, and
 * attackDirection is written in Idle and Turn and read by Shoot.
 */
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.System;
using Paris.System.FSM;
using System.ComponentModel;
using Paris.Game.Actor.Projectiles;
using Paris.Engine.Graphics.Animations;
using Microsoft.Xna.Framework;
using System;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Handles Sniper GameObject
    /// </summary>
    public class Sniper : Enemy
    {
        #region Variables
        /// <summary>
        /// shootTimer runs down in both Idle and Turn toward the next shot; shootWarningTimer is
        /// the pause between the end of the pre-attack animation and the shot.
        /// </summary>
        private float shootTimer, shootWarningTimer;
        /// <summary>
        /// Aim chosen by GetSniperDirectionToTarget; StateShoot reads it to pick the animation,
        /// offset and angle.
        /// </summary>
        private SniperDirection attackDirection;
        #endregion

        #region Constructor
        public Sniper()
        {
            // View zone 1000 wide and 900 tall, centred on the sniper by the negative X and Y
            // offsets.
            viewDistance.Width = 1000;
            viewDistance.Height = 900;
            viewDistance.X = -500;
            viewDistance.Y = -450;

            // Class
            InitialDelay = 0.3f;
            // Default ghost spread: the side shots leave 45 degrees either side of the aim.
            SpreadAngleOffset = 45f;
        }
        #endregion

        #region Properties
        #region Reimplemented
        public override bool FacePlayerOnStart
        {
            get { return true; }
        }
        #endregion

        #region Class settings
        /// <summary>
        /// Offset from the enemy of where it should spawn its projectiles from (when aiming 45 degrees down)
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Offset from the enemy of where it should spawn its projectiles from (when aiming 45 degrees down).")]
        public Vector3 BulletOffsetDiagonalDown { get; set; }

        /// <summary>
        /// Offset from the enemy of where it should spawn its projectiles from (when aiming forward)
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Offset from the enemy of where it should spawn its projectiles from (when aiming forward).")]
        public Vector3 BulletOffsetForward { get; set; }

        /// <summary>
        /// Offset from the enemy of where it should spawn its projectiles from (when aiming 45 degrees up)
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Offset from the enemy of where it should spawn its projectiles from (when aiming 45 degrees up).")]
        public Vector3 BulletOffsetDiagonalUp { get; set; }

        /// <summary>
        /// Time to warn the player after the pre-attack animation finishes.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Time to warn the player after the pre-attack animation finishes.")]
        public float ShootWarningDuration { get; set; }

        /// <summary>
        /// Delay before the first attack.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Delay before the first attack.")]
        public float InitialDelay { get; set; }

        /// <summary>
        /// Delay between each attack.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Delay between each attack.")]
        public float ShootDelay { get; set; }

        /// <summary>
        /// Is Ghost Version ?
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Is Ghost Version ?")]
        public bool IsGhost { get; set; }

        /// <summary>
        /// Angle of the spread shot attack, if ghost version
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Angle of the spread shot attack, if ghost version")]
        public float SpreadAngleOffset { get; set; }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Only the angle of this vector is used, through ParisMath.Angle, so its length does not
        /// matter. Positive Y goes with DiagonalDown, which GetSniperDirectionToTarget picks when
        /// the target has the larger Y.
        /// </summary>
        protected Vector3 GetShotSpeedRatio(SniperDirection direction)
        {
            switch (direction)
            {
                case SniperDirection.DiagonalDown:
                    return new Vector3(0.5f, 0.5f, 0f);
                case SniperDirection.Straight:
                    return new Vector3(1f, 0f, 0f);
                case SniperDirection.DiagonalUp:
                    return new Vector3(0.5f, -0.5f, 0f);
                default:
                    return Vector3.Zero;
            }
        }

        /// <summary>
        /// Offsets come from the class settings; a direction not listed gets a zero offset.
        /// </summary>
        protected Vector3 GetShotOffset(SniperDirection direction)
        {
            switch (direction)
            {
                case SniperDirection.DiagonalDown:
                    return BulletOffsetDiagonalDown;
                case SniperDirection.Straight:
                    return BulletOffsetForward;
                case SniperDirection.DiagonalUp:
                    return BulletOffsetDiagonalUp;
                default:
                    return Vector3.Zero;
            }
        }

        /// <summary>
        /// Pre-attack IDs 4 to 6 and attack IDs 0 to 2 run through the SniperDirection order in
        /// reverse; Idle uses 3 and Turn uses 7.
        /// </summary>
        protected int GetPreAttackAnimation(SniperDirection direction)
        {
            switch (direction)
            {
                case SniperDirection.DiagonalDown:
                    return 6;
                case SniperDirection.Straight:
                    return 5;
                case SniperDirection.DiagonalUp:
                    return 4;
                default:
                    return 0;
            }
        }

        protected int GetAttackAnimation(SniperDirection direction)
        {
            switch (direction)
            {
                case SniperDirection.DiagonalDown:
                    return 2;
                case SniperDirection.Straight:
                    return 1;
                case SniperDirection.DiagonalUp:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// With no target the sniper aims straight; otherwise the direction to the target decides.
        /// </summary>
        protected SniperDirection GetSniperDirectionToTarget()
        {
            Player target = GetTargetPlayer();
            if (target == null)
            {
                return SniperDirection.Straight;
            }

            // Despite their names, ratioX holds the vertical share and ratioY the horizontal share
            // of the unit direction.
            Vector3 diff = Vector3.Normalize(target.Position - Position);
            float ratioX = Math.Abs(diff.Y);
            float ratioY = Math.Abs(diff.X);

            // allow a bit of a margin of error when determining the direction to fire
            if (ratioX - ratioY > -0.5f)
            {
                // diagonal!
                if (target.Position.Y > Position.Y)
                {
                    // The diagonal test passes once the target is more than about 24 degrees above
                    // or below horizontal. At 45 degrees it gives 0.707 − 0.707 = 0, and at about
                    // 26 degrees, a direction of (0.9, 0.436), it gives 0.436 − 0.9 = −0.464; both
                    // are above −0.5. The sign of the Y difference then picks down or up.
                    return SniperDirection.DiagonalDown;
                }
                else
                {
                    return SniperDirection.DiagonalUp;
                }
            }

            // Targets within about 24 degrees of horizontal get the straight shot.
            return SniperDirection.Straight;
        }

        protected enum SniperDirection
        {
            DiagonalDown,
            Straight,
            DiagonalUp
        }

        protected enum SniperStates
        {
            /// <summary>
            /// Byte values passed to fsm.ChangeState; AddStates registers StateShoot and then
            /// StateTurn, in the same order as these values.
            /// </summary>
            Shoot = 5,
            Turn = 6,
            Count = 7,
            Custom = 7
        }

        public override void Init()
        {
            base.Init();

            // Pre-creates five pooled enemy bullets from a fixed template path.
            GameObjectPoolManager.Singleton.AddPool("Bullets\\EnemyBullet", 5);

            UpdateViewZone(ViewDistance);
        }

        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateShoot));
            fsm.AddState(new FSM.State(StateTurn));
        }

        public override void Reset()
        {
            base.Reset();

            // Forces Idle on every reset, so a sniper reset mid-shot or mid-turn starts over.
            fsm.SetState((byte)States.Idle);

            // Only the class InitialDelay applies here, 0.3 s by default.
            shootTimer = InitialDelay;
        }
        #endregion

        #region  States
        #region Reimplemented

        /// <summary>
        /// Idle State.
        /// </summary>
        /// <param name="stateStep"></param>
        /// <param name="deltaTime"></param>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        Animator.CurrentAnimation = 3;
                    }
                    break;
                case FSM.StateStep.Update:
                    {
                        // The timer falls even with no target, so a sniper whose timer has already
                        // run out shoots as soon as UpdateTarget succeeds.
                        shootTimer -= deltaTime;

                        if (UpdateTarget(true))
                        {
                            attackDirection = GetSniperDirectionToTarget();

                            Player target = GetTargetPlayer();
                            // Turns only when all three hold. First, the facing disagrees with the
                            // target's side: HorizontalFlipped is set while the target is on the
                            // right, or clear while it is on the left. Second, the target is more
                            // than 8 units away horizontally. Third, the remaining timer exceeds
                            // the length of turn animation 7, so the turn can end before the shot
                            // is due.
                            if (Animator.HorizontalFlipped != !IsTargetOnRight() && target != null && Math.Abs(target.Position.X - Position.X) > 8f && shootTimer > Animator.GetAnimationDuration(7))
                            {
                                fsm.ChangeState((byte)SniperStates.Turn);
                            }

                            // Check timer
                            if (shootTimer <= 0f)
                            {
                                attackDirection = GetSniperDirectionToTarget();
                                fsm.ChangeState((byte)SniperStates.Shoot);
                            }
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Shoot.
        /// </summary>
        /// <param name="stateStep"></param>
        /// <param name="deltaTime"></param>
        public void StateShoot(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        // Preattack
                        Animator.CurrentAnimation = GetPreAttackAnimation(attackDirection);

                        // The warning countdown begins only after the pre-attack animation has
                        // finished; see the Update branch.
                        shootWarningTimer = ShootWarningDuration;

                        // Plays a sound chosen by ParisMath.GetRandom from the two IDs.
                        AudioManager.Singleton.PlaySound(ParisMath.GetRandom(274, 275), -1);
                    }
                    break;
                case FSM.StateStep.Update:
                    {
                        if (Animator.Finished)
                        {
                            int attackAnimation = GetAttackAnimation(attackDirection);

                            // Until the attack animation is set, this branch counts the warning
                            // down. Once it is set, the next finished animation takes the else
                            // branch, so each visit to this state fires one volley.
                            if (Animator.CurrentAnimation != attackAnimation)
                            {
                                shootWarningTimer -= deltaTime;
                                if (shootWarningTimer < 0f)
                                {
                                    Animator.CurrentAnimation = attackAnimation;

                                    AudioManager.Singleton.PlaySound(40, -1);

                                    // The aim is converted to an angle so the ghost spread can be
                                    // added to it; the main shot uses the vector rebuilt from that
                                    // angle, scaled by the projectile speed.
                                    float angle = ParisMath.Angle(GetShotSpeedRatio(attackDirection));

                                    // Shoot
                                    Shoot(GetShotOffset(attackDirection), BulletData.GetInfo(ProjectileSettingType.Sniper).Speed * ParisMath.Vector3FromAngle(angle), ProjectileSettingType.Sniper);
                                    if (IsGhost)
                                    {
                                        // The spread is set in degrees and converted for the angle
                                        // arithmetic. With the default 45 and a straight aim, the
                                        // two extra shots leave 45 degrees either side, from the
                                        // same offset as the main shot.
                                        float spreadAngleOffset = ParisMath.DegreeToRadian(SpreadAngleOffset);
                                        float spreadAngle1 = angle - spreadAngleOffset;
                                        float spreadAngle2 = angle + spreadAngleOffset;

                                        Shoot(GetShotOffset(attackDirection), ParisMath.Vector3FromAngle(spreadAngle1) * BulletData.GetInfo(ProjectileSettingType.Sniper).Speed, ProjectileSettingType.Sniper);
                                        Shoot(GetShotOffset(attackDirection), ParisMath.Vector3FromAngle(spreadAngle2) * BulletData.GetInfo(ProjectileSettingType.Sniper).Speed, ProjectileSettingType.Sniper);
                                    }
                                }
                            }
                            else
                            {
                                // Reached once the attack animation has played through.
                                fsm.ChangeState((byte)States.Idle);
                            }
                        }
                    }
                    break;
                case FSM.StateStep.Out:
                    {
                        // Every exit rearms the shot timer with ShootDelay.
                        shootTimer = ShootDelay;
                    }
                    break;
            }
        }

        /// <summary>
        /// Turn to shoot.
        /// </summary>
        /// <param name="stateStep"></param>
        /// <param name="deltaTime"></param>
        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        // The turn animation plays in the old facing; the flip itself happens when
                        // the state ends.
                        Animator.CurrentAnimation = 7;
                    }
                    break;
                case FSM.StateStep.Update:
                    {
                        // The shot timer keeps running during the turn and can cut it short.
                        shootTimer -= deltaTime;

                        if (UpdateTarget(true))
                        {
                            attackDirection = GetSniperDirectionToTarget();
                        }

                        // Change state.
                        if (shootTimer <= 0f)
                        {
                            // If the timer expires mid-turn, the sniper flips at once and shoots
                            // without finishing the animation.
                            Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                            fsm.ChangeState((byte)SniperStates.Shoot);
                        }
                        else if (Animator.Finished)
                        {
                            // Otherwise it flips when the animation ends and goes back to Idle,
                            // which checks the target again.
                            Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                            fsm.ChangeState((byte)States.Idle);
                        }
                    }
                    break;
            }
        }
        #endregion
        #endregion

        #region Dead state
        #region Reimplemented
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Init)
            {
                // On entering Dead the body stops and the sprite is hidden without blinking,
                // leaving only the explosion spawned at the world-space centre of the collision
                // box.
                BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                Animator.Visible = false;

                GameFX.Spawn(GameFX.Types.Explosion, ParisMath.ToVector3(BodyComponent.GetCollisionAtWorldPos().Center));
            }
        }
        #endregion
        #endregion
    }
}
