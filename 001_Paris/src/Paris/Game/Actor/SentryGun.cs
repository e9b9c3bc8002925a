/*
 * Drives a turret-style enemy that cannot be hurt, hooked, bounced on or used for combos, can
 * patrol along one axis inside a zone anchored at its start position, and fires bursts of
 * projectiles. Idle runs the patrol through HandleMovement and counts shootTimer down. When the
 * timer expires, or a patrol reversal happens while ShootWhenReversingMovement is set, the FSM
 * enters StateShoot. That state stops movement, plays the pre-attack and then the attack
 * animation, and fires BulletBurstCount shots. It then returns to Idle and rearms shootTimer with
 * ShootDelay. Rotate90 is applied the same way to the sprite, collision box, damage zone,
 * projectile offsets and velocities, and editor markers, by swapping X and Y.
 */
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Paris.System;
using Paris.System.FSM;
using System.ComponentModel;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Handles SentryGun GameObject
    /// </summary>
    public class SentryGun : Enemy
    {
        #region Variables
        /// <summary>
        /// shootTimer counts down in Idle to the next burst, attackCooldownTimer spaces the shots
        /// within a burst, and reversePauseTimer holds the sentry still after a patrol reversal
        /// until it drops below zero.
        /// </summary>
        private float shootTimer, attackCooldownTimer, reversePauseTimer;
        /// <summary>
        /// Shots fired so far in the current burst; StateShoot resets it to zero when it starts.
        /// </summary>
        private int bulletCount;

        #region Reimplemented
        /// <summary>
        /// Backing field for Rotate90, read directly wherever the collision box, offsets or
        /// selection zone are rotated.
        /// </summary>
        private bool rotate90;
        #endregion
        #endregion

        #region Constructor
        public SentryGun()
        {
            // Empty view rectangle; nothing in this class checks for a target, and firing is
            // driven only by timers.
            viewDistance = Rectangle.Empty;
            // Default patrol zone, relative to InitialPosition: HandleMovement translates it, so a
            // sentry placed at (100, 50) patrols X 100..164 or Y 50..114.
            MovementZone = new Rectangle(0, 0, 64, 64);
            MovementSpeed = 40f;
            ReverseDelay = 0.5f;
        }
        #endregion

        #region Properties
        #region Reimplemented
        /// <summary>
        /// The sentry can never be damaged, and the overrides below also exclude it from hooks,
        /// bounces and combos.
        /// </summary>
        public override bool IsVulnerable
        {
            get
            {
                return false;
            }
        }

        public override bool IsHookTarget
        {
            get { return false; }
        }

        public override bool IsBounceTarget
        {
            get { return false; }
        }

        public override bool IsComboTarget
        {
            get { return false; }
        }
        #endregion

        #region Class settings
        /// <summary>
        /// Offset from the enemy of where it should spawn its projectiles from
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Offset from the enemy of where it should spawn its projectiles from.")]
        public Vector3 BulletOffset { get; set; }

        /// <summary>
        /// Animation ID of the idle animation
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Animation ID of the idle animation.")]
        public int IdleAnimationID { get; set; }

        /// <summary>
        /// Animation ID of the preattack animation
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Animation ID of the preattack animation.")]
        public int PreAttackAnimationID { get; set; }

        /// <summary>
        /// Animation ID of the attack animation
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Animation ID of the attack animation.")]
        public int AttackAnimationID { get; set; }

        /// <summary>
        /// The delay between rounds of shots, in seconds
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("The delay between rounds of shots, in seconds")]
        public float ShootDelay { get; set; }

        /// <summary>
        /// The delay to apply before the first shot, in seconds
        /// </summary>
        [Category("Class")]
        [Description("The delay to apply before the first shot, in seconds")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float ClassInitialDelay { get; set; }

        /// <summary>
        /// The delay between individual shots
        /// </summary>
        [Category("Class")]
        [Description("The delay between individual shots, in seconds")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float ShootCooldown { get; set; }

        /// <summary>
        /// Number of bullets to shoot
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Number of bullets to shoot")]
        public int BulletBurstCount { get; set; }

        /// <summary>
        /// Weapon type for this sentry to fire.
        /// </summary>
        [Category("Class")]
        [Description("Weapon type for this sentry to fire.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public ProjectileSettingType ProjectileType { get; set; }

        /// <summary>
        /// Speed of movement to apply to this sentry class.
        /// </summary>
        [Category("Class")]
        [Description("Speed of movement to apply to this sentry class.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float MovementSpeed { get; set; }

        /// <summary>
        /// Whether to shoot projectiles when flipping the movement direction of this sentry class.
        /// </summary>
        [Category("Class")]
        [Description("Shoot projectiles when flipping the movement direction of this sentry class.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public bool ShootWhenReversingMovement { get; set; }

        /// <summary>
        /// Time to stay still before reversing movement.
        /// </summary>
        [Category("Class")]
        [Description("Time to stay still before reversing movement.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float ReverseDelay { get; set; }
        #endregion

        #region Instance settings
        /// <summary>
        /// Type of movement to apply.
        /// </summary>
        [Category("Instance")]
        [Description("Type of movement to apply.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public MovementPatternType MovementType { get; set; }

        /// <summary>
        /// Zone for this sentry to move within.
        /// </summary>
        [Category("Instance")]
        [Description("Zone for this sentry to move within.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Rectangle MovementZone { get; set; }

        /// <summary>
        /// The delay to apply before the first shot, in seconds
        /// </summary>
        [Category("Instance")]
        [Description("The delay to apply before the first shot, in seconds")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float InitialDelay { get; set; }

        #region Reimplemented
        /// <summary>
        /// Rotate this object 90 degrees (vertical)
        /// </summary>
        [Category("Instance")]
        [Description("Rotate this object 90 degrees (vertical)")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public virtual bool Rotate90
        {
            get { return rotate90; }
            set
            {
                rotate90 = value;

                // A quarter-turn rotation makes a horizontally authored sprite vertical; false
                // restores zero rotation.
                Animator.Rotation = rotate90 ? MathHelper.PiOver2 : 0f;

                // Skipped while BodyComponent is null; Reset applies the same rectangle later, so
                // the rotation still reaches the body.
                if (BodyComponent != null)
                {
                    BodyComponent.CollisionRect = rotate90 ? ParisMath.Rotate90D(CollisionBox) : CollisionBox;
                }
            }
        }
        #endregion
        #endregion

        #region Reimplemented
        /// <summary>
        /// Get the GamePriority for this object.
        /// </summary>
        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                return GameRenderPriority.GamePriority.Enemy;
            }
        }
        #endregion
        #endregion

        #region Methods
        #region Reimplemented
        public override void Init()
        {
            base.Init();

            // Sizes the view zone from ViewDistance, which the constructor leaves as an empty
            // rectangle.
            UpdateViewZone(ViewDistance);

            // Pre-creates five instances of the projectile template chosen by ProjectileType, so
            // bursts can draw from the pool.
            GameObjectPoolManager.Singleton.AddPool(BulletData.GetInfo(ProjectileType).Template, 5);
        }

        protected override void AddStates()
        {
            base.AddStates();

            // Appended after the base states; StateIdle enters it with the byte value of
            // SentryGunStates.Shoot (5).
            fsm.AddState(new FSM.State(StateShoot));
        }

        public override void Reset()
        {
            base.Reset();

            // The instance delay adds to the class delay: with ClassInitialDelay 1.0 and
            // InitialDelay 0.5, the first burst comes 1.5 s after a reset.
            shootTimer = ClassInitialDelay + InitialDelay;

            Animator.Rotation = Rotate90 ? MathHelper.PiOver2 : 0f;

            // Same rotation rule as the Rotate90 setter, covering the case where the setter ran
            // before BodyComponent existed.
            BodyComponent.CollisionRect = rotate90 ? ParisMath.Rotate90D(CollisionBox) : CollisionBox;

            // Movement is reset completely here: no speed, no acceleration, no collisions and
            // LinkIgnore set. Only the switch below grants a speed.
            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            BodyComponent.Displacement.Acceleration = Vector3.Zero;
            BodyComponent.CollideWith = CollisionMask.None;
            BodyComponent.LinkIgnore = true;

            reversePauseTimer = 0f;

            // MovementPatternType.None matches neither case and keeps MaxSpeed at zero, so the
            // sentry stays put.
            switch (MovementType)
            {
                case MovementPatternType.Horizontal:
                    {
                        BodyComponent.Displacement.MaxSpeed = new Vector3(MovementSpeed, 0f, 0f);
                    }
                    break;
                case MovementPatternType.Vertical:
                    {
                        BodyComponent.Displacement.MaxSpeed = new Vector3(0f, MovementSpeed, 0f);
                    }
                    break;
            }

            // Together with the empty StartZoneDamage override, zone damage stays off from every
            // reset onward.
            StopZoneDamage();
        }

        /// <summary>
        /// Left empty, so base code that starts zone damage has no effect on this enemy.
        /// </summary>
        protected override void StartZoneDamage()
        {
            
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Danger;
        }

        public override bool ShouldPersistGroupSwitch()
        {
            return true;
        }

        public override DamageInfo GetShootDmg()
        {
            // Bullet damage names this sentry as the source and uses RawDamage unchanged.
            DamageInfo damage = new DamageInfo(this, RawDamage, DamageFlag.Bullet);

            return damage;
        }

        protected override Rectangle GetDamageZone(bool facingRight, Vector3 position)
        {
            Rectangle rect = base.GetDamageZone(facingRight, position);
            if (Rotate90)
            {
                // The zone is moved to local space by subtracting position, rotated a quarter turn
                // about the origin, and moved back. This makes it turn around the sentry rather
                // than around the world origin.
                return ParisMath.OffsetExt(ParisMath.Rotate90D(ParisMath.OffsetExt(rect, -position)), position);
            }
            else
            {
                return rect;
            }
        }

        public override Projectile Shoot(Vector3 offset, Vector3 speed, ProjectileSettingType projectileSetting, DamageInfo dmg = null)
        {
            // Offsets and velocities are authored facing right; InvertFacing mirrors them when the
            // sentry faces the other way.
            offset = ParisMath.InvertFacing(offset, IsFacingRight);
            speed = ParisMath.InvertFacing(speed, IsFacingRight);

            // Swapping X and Y maps the horizontal axis onto the vertical one. For example, a
            // speed of (200, 0, 0) becomes (0, 200, 0), so the bullet travels along Y instead of
            // X.
            if (Rotate90)
            {
                offset = new Vector3(offset.Y, offset.X, offset.Z);
                speed = new Vector3(speed.Y, speed.X, speed.Z);
            }

            if (dmg == null)
            {
                dmg = GetShootDmg();
            }

            Projectile proj = Projectile.Spawn(this, Position + offset, speed, dmg, projectileSetting);

            // Spawn can return null, so rotation is applied only to a projectile that was actually
            // created.
            if (proj != null)
            {
                // Points the projectile along its velocity, snapped to quarter turns.
                proj.ForceRotate(speed, Projectile.DirectionSnap.HalfPi);
            }

            return proj;
        }
        #endregion

        /// <summary>
        /// Called on each Idle update. It flips the sign of MaxSpeed at the zone edges or on
        /// playfield collisions, pauses the body for ReverseDelay, and returns true only on the
        /// frame a reversal happens.
        /// </summary>
        public bool HandleMovement(float deltaTime)
        {
            bool changedDirection = false;

            // A copy of MaxSpeed, written back only when the direction flips.
            Vector3 speed = BodyComponent.Displacement.MaxSpeed;
            Rectangle zone = ParisMath.OffsetExt(MovementZone, InitialPosition);

            // Once the pause has run out, displacement is re-enabled on every call.
            reversePauseTimer -= deltaTime;
            if (reversePauseTimer < 0f)
            {
                BodyComponent.Displacement.Enabled = true;
            }

            if (MovementType == MovementPatternType.Horizontal)
            {
                // Each edge test also checks the sign of speed, so a sentry still outside the zone
                // after reversing is not flipped again. Example: with zone X 100..164, moving
                // right at 40, Position.X 165 flips speed to -40. On the next frame 165 > 164
                // still holds, but speed.X is negative, so nothing flips.
                if (BodyComponent.HasCollidedWithPlayfieldOnX || (speed.X < 0f && Position.X < zone.Left) || (speed.X > 0f && Position.X > zone.Right))
                {
                    speed.X = -speed.X;
                    BodyComponent.Displacement.MaxSpeed = speed;
                    // Movement halts for ReverseDelay seconds; the timer check above restarts it.
                    BodyComponent.Displacement.Enabled = false;
                    reversePauseTimer = ReverseDelay;
                    changedDirection = true;
                }
            }
            else if (MovementType == MovementPatternType.Vertical)
            {
                // Vertical counterpart, using the zone's Top and Bottom and playfield collisions
                // on Y.
                if (BodyComponent.HasCollidedWithPlayfieldOnY || (speed.Y < 0f && Position.Y < zone.Top) || (speed.Y > 0f && Position.Y > zone.Bottom))
                {
                    speed.Y = -speed.Y;
                    BodyComponent.Displacement.MaxSpeed = speed;
                    BodyComponent.Displacement.Enabled = false;
                    reversePauseTimer = ReverseDelay;
                    changedDirection = true;
                }
            }

            return changedDirection;
        }

        #region Reimplemented
        public override void Render()
        {
            base.Render();
        }

        public override void RenderEditor()
        {
            base.RenderEditor();

            // Keeps the collision box in sync with Rotate90 while editing.
            BodyComponent.CollisionRect = rotate90 ? ParisMath.Rotate90D(CollisionBox) : CollisionBox;

            // The editor preview always shows the idle animation.
            Animator.CurrentAnimation = IdleAnimationID;

            if (Selected)
            {
                // The marker uses the same transform as Shoot: mirror by facing, then swap X and Y
                // when rotated. It mirrors by FaceRightOnStart, the facing the object starts with.
                Vector3 shootOffset = BulletOffset;
                shootOffset = ParisMath.InvertFacing(shootOffset, FaceRightOnStart);
                if (rotate90)
                {
                    float x = shootOffset.X;
                    shootOffset.X = shootOffset.Y;
                    shootOffset.Y = x;
                }
                // A 1×1 rectangle at the offset is moved to world space and inflated by 2 on each
                // side, giving a 5×5 red box.
                Rectangle offsetRect = ParisMath.OffsetExt(new Rectangle((int)shootOffset.X, (int)shootOffset.Y, 1, 1), Position);
                offsetRect.Inflate(2, 2);
                Renderer.Singleton.DrawRectangle(offsetRect, Color.Red);
            }
        }

        public override Rectangle GetSelectionZone()
        {
            Rectangle rect = Animator.GetCurrentFrameRect(false);
            // Frames 2 units wide or less get a 10×10 box so there is still an area to select. A
            // width of 6 is widened to 10 by the next check, and widths of 8 and up are kept.
            if (rect.Width <= 2)
            {
                rect.Width = 10;
                rect.Height = 10;
            }
            if (rect.Width < 8)
            {
                rect.Inflate(2, 0);
            }
            // Rotated in local space before being translated by Position, as in GetDamageZone.
            if (rotate90)
            {
                rect = ParisMath.Rotate90D(rect);
            }
            return ParisMath.OffsetExt(rect, Position);
        }

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        Animator.CurrentAnimation = IdleAnimationID;
                    }
                    break;
                case FSM.StateStep.Update:
                    {
                        // The patrol runs only in Idle, because StateShoot disables displacement
                        // for the whole burst.
                        bool changedDirection = HandleMovement(deltaTime);
                        // When ShootWhenReversingMovement is set, a reversal starts a burst
                        // regardless of the timer.
                        if (changedDirection && ShootWhenReversingMovement)
                        {
                            fsm.ChangeState((byte)SentryGunStates.Shoot);
                        }

                        // Check timer
                        if (shootTimer <= 0f)
                        {
                            fsm.ChangeState((byte)SentryGunStates.Shoot);
                        }
                        else
                        {
                            // The timer is decremented only while positive; StateShoot's Out step
                            // restarts it from ShootDelay.
                            shootTimer -= deltaTime;
                        }
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Burst state: waits for the pre-attack animation, then fires BulletBurstCount shots at
        /// least ShootCooldown apart, replaying the attack animation for each shot, and then
        /// returns to Idle.
        /// </summary>
        public virtual void StateShoot(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        Animator.CurrentAnimation = PreAttackAnimationID;
                        bulletCount = 0;
                        attackCooldownTimer = 0f;

                        // Movement freezes for the whole burst and is re-enabled just before
                        // returning to Idle.
                        BodyComponent.Displacement.Enabled = false;
                    }
                    break;
                case FSM.StateStep.Update:
                    {
                        // Nothing advances until the current animation finishes, so each shot
                        // waits for the previous replay to end as well as for the cooldown.
                        if (Animator.Finished)
                        {
                            if (Animator.CurrentAnimation == PreAttackAnimationID)
                            {
                                Animator.CurrentAnimation = AttackAnimationID;
                            }

                            // The timer starts at zero, so the first shot fires on the frame the
                            // pre-attack animation ends.
                            attackCooldownTimer -= deltaTime;
                            if (attackCooldownTimer <= 0f)
                            {
                                // Replay restarts the attack animation, which also gates the next
                                // step through Animator.Finished.
                                Animator.Replay();

                                if (bulletCount < BulletBurstCount)
                                {
                                    // Velocity is authored along +X at the projectile's speed;
                                    // Shoot mirrors it by facing and swaps axes when rotated.
                                    Shoot(BulletOffset, Vector3.UnitX * BulletData.GetInfo(ProjectileType).Speed, ProjectileType);
                                    bulletCount++;

                                    // No cooldown is set after the last shot, so the else branch
                                    // returns to Idle once the replayed animation finishes. With
                                    // BulletBurstCount 3 the sentry fires three shots and then
                                    // idles; with 0 it returns to Idle without firing.
                                    if (bulletCount < BulletBurstCount)
                                    {
                                        attackCooldownTimer = ShootCooldown;
                                    }

                                    // One sound plays per shot.
                                    AudioManager.Singleton.PlaySound(288, -1);
                                }
                                else
                                {
                                    // Restores patrol movement before leaving, because Init
                                    // disabled it.
                                    BodyComponent.Displacement.Enabled = true;
                                    fsm.ChangeState((byte)States.Idle);
                                }
                            }
                        }
                    }
                    break;
                case FSM.StateStep.Out:
                    {
                        // Every exit from the burst, including one triggered by a reversal, rearms
                        // the Idle timer with ShootDelay.
                        shootTimer = ShootDelay;
                    }
                    break;
            }
        }

        #region Reimplemented
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);
        }

        #endregion
        #endregion

        #region Enums
        /// <summary>
        /// Chooses the axis HandleMovement patrols on; None means no patrol.
        /// </summary>
        public enum MovementPatternType
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2
        }

        protected enum SentryGunStates
        {
            /// <summary>
            /// Byte value passed to fsm.ChangeState to enter StateShoot.
            /// </summary>
            Shoot = 5,
            Count = 6,
            Custom = 6
        }
        #endregion
    }
}
