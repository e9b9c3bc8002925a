/*
 * Runs a fixed, invulnerable cannon that lobs bursts of cannonballs at one of three set angles.
 * Idle counts shootTimer down: first from ClassInitialDelay plus InitialDelay, and after each
 * burst from ShootDelay, which is set on leaving Shoot. Shoot plays the pre-attack animation, then
 * fires up to BulletBurstCount shots spaced by ShootCooldown. After the last shot it returns to
 * Idle once the attack animation finishes again. ShootAngle chooses the animations, the launch
 * direction from ANGLES and the spawn offset. Init prepares a pool of BulletBurstCount
 * cannonballs.
 */
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.System;
using Paris.System.FSM;
using Paris.Game.Data;

namespace Paris.Game.Actor
{
    class LobCannon : Enemy
    {
        public enum CannonStates : int
        {
            Shoot = (int)EnemyStates.Custom,

            Count,
            Custom = Count,
        }

        public enum CannonAngle : int
        {
            Low,

            Medium,

            High,
        }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The delay between rounds of shots, in seconds")]
        public float ShootDelay { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The delay to apply before the first shot, in seconds")]
        public float ClassInitialDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Category("Class"), Description("Offset from the enemy of where it should spawn its projectiles from.")]
        public Vector3 BulletOffsetLow { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Category("Class"), Description("Offset from the enemy of where it should spawn its projectiles from.")]
        public Vector3 BulletOffsetMid { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Category("Class"), Description("Offset from the enemy of where it should spawn its projectiles from.")]
        public Vector3 BulletOffsetHigh { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The delay between individual shots, in seconds")]
        public float ShootCooldown { get; set; }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Number of bullets to shoot")]
        public int BulletBurstCount { get; set; }

        [Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("The delay between rounds of shots, in seconds")]
        public float InitialDelay { get; set; }

        [Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("The set angle this enemy should use when shooting projectiles.")]
        public CannonAngle ShootAngle
        {
            get => this.shootAngle; 
            set
            {
                this.shootAngle = value;
                // In the editor, changing the angle shows the matching idle pose right away.
                if (ContextManager.Singleton.EditorMode)
                {
                    this.Animator.CurrentAnimation = GetIdleAnimation();
                }
            }
        }

        float shootTimer;
        CannonAngle shootAngle;
        float attackCooldownTimer;
        int bulletCount;

        public override bool IsVulnerable => false;

        public override bool IsHookTarget => false;

        public override bool IsBounceTarget => false;

        public override bool IsComboTarget => false;

        public override void Init()
        {
            base.Init();

            this.UpdateViewZone(this.ViewDistance);

            // Pre-creates a pool of BulletBurstCount cannonball objects.
            GameObjectPoolManager.Singleton.AddPool(BulletData.GetInfo(ProjectileSettingType.LobbedCannonBall).Template, BulletBurstCount);
        }



        public override void Reset()
        {
            base.Reset();

            // For example, a ClassInitialDelay of 1 and an InitialDelay of 0.5 make the first
            // burst start 1.5 s after reset.
            this.shootTimer = this.ClassInitialDelay + this.InitialDelay;
            this.bulletCount = 0;
            // The cannon never moves: displacement is off, with zero acceleration and zero max
            // speed.
            this.BodyComponent.Displacement.Enabled = false;
            this.BodyComponent.Displacement.Acceleration = Vector3.Zero;
            this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            this.StopZoneDamage();
        }

        /// <summary>
        /// Left empty so that contact damage never starts; Reset also stops any zone damage the
        /// base may have begun.
        /// </summary>
        protected override void StartZoneDamage()
        {
            // Do nothing, don't really need to do damage.
        }


        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.BackgroundItem;
        }


        public override bool ShouldPersistGroupSwitch()
        {
            return true;
        }

        protected override void AddStates()
        {
            base.AddStates();

            this.fsm.AddState(new FSM.State(this.StateShoot));
        }

        public override DamageInfo GetShootDmg()
        {
            // Shots use the cannon's raw damage and are flagged as projectile damage.
            return new DamageInfo(this, this.RawDamage, DamageFlag.FromProjectile);
        }

        int GetIdleAnimation()
        {
            switch (this.ShootAngle)
            {
                case CannonAngle.Low:
                    return (int)Sp_lobcannonAnimList.Idle;
                case CannonAngle.Medium:
                    return (int)Sp_lobcannonAnimList.AngleIdleMid;
                case CannonAngle.High:
                    return (int)Sp_lobcannonAnimList.AngleIdle;
                // Angles outside the three named values fall back to AngleIdle, as they do in the
                // two helpers below.
                default:
                    return (int)Sp_lobcannonAnimList.AngleIdle;
            }
        }

        int GetPreAttackAnimation()
        {
            switch (this.ShootAngle)
            {
                case CannonAngle.Low:
                    return (int)Sp_lobcannonAnimList.AnglePreAttack;
                case CannonAngle.Medium:
                    return (int)Sp_lobcannonAnimList.AnglePreAttackMid;
                case CannonAngle.High:
                    return (int)Sp_lobcannonAnimList.AnglePreAttackHigh;
                default:
                    return (int)Sp_lobcannonAnimList.AngleIdle;
            }
        }

        int GetAttackAnimation()
        {
            switch (this.ShootAngle)
            {
                case CannonAngle.Low:
                    return (int)Sp_lobcannonAnimList.AngleAttack;
                case CannonAngle.Medium:
                    return (int)Sp_lobcannonAnimList.AngleAttackMid;
                case CannonAngle.High:
                    return (int)Sp_lobcannonAnimList.AngleAttackHigh;
                default:
                    return (int)Sp_lobcannonAnimList.AngleIdle;
            }
        }
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    this.Animator.CurrentAnimation = GetIdleAnimation();
                    break;
                case FSM.StateStep.Exit:
                    break;
                case FSM.StateStep.Update:
                    if (this.shootTimer <= 0)
                    {
                        this.fsm.ChangeState((byte)CannonStates.Shoot);
                    }
                    else
                    {
                        this.shootTimer -= deltaTime;
                    }
                    break;
            }
        }

        /// <summary>
        /// Indexed by (int)ShootAngle: Low fires straight ahead, while Medium and High aim upward
        /// by steps. The vectors aren't normalized, so their magnitudes are 1, about 0.943 and
        /// about 1.005.
        /// </summary>
        public readonly Vector3[] ANGLES =
        {
            new Vector3(1, -0.00f, 0),
            new Vector3(0.5f, -0.8f, 0),
            new Vector3(0.1f, -1, 0),
        };

        public virtual void StateShoot(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    this.Animator.CurrentAnimation = GetPreAttackAnimation();
                    this.bulletCount = 0;
                    // Zero cooldown lets the first shot fire as soon as the pre-attack animation
                    // finishes.
                    this.attackCooldownTimer = 0f;
                    this.BodyComponent.Displacement.Enabled = false;
                    break;
                case FSM.StateStep.Exit:
                    this.shootTimer = this.ShootDelay;
                    break;
                case FSM.StateStep.Update:
                    // The cooldown is decremented here and again below once the animation has
                    // finished, so it then drops by twice deltaTime per frame.
                    this.attackCooldownTimer -= deltaTime;
                    if (this.Animator.Finished)
                    {
                        if (this.Animator.CurrentAnimation == GetPreAttackAnimation())
                        {
                            this.Animator.CurrentAnimation = GetAttackAnimation();
                        }
                        this.attackCooldownTimer -= deltaTime;
                        if (this.attackCooldownTimer <= 0)
                        {
                            // Each shot, and the final exit, waits for the replayed attack
                            // animation to finish. With a burst of 3, the shots come at the end of
                            // the pre-attack animation and then at each finished replay whose
                            // cooldown has run out. After the third shot, one more replay must
                            // finish before the cannon returns to Idle.
                            this.Animator.Replay();
                            if (bulletCount < this.BulletBurstCount)
                            {
                                // The direction for the current angle is multiplied below by the
                                // cannonball speed.
                                Vector3 shootPower = this.ANGLES[(int)this.ShootAngle];

                                Vector3 offset = Vector3.Zero;

                                switch(this.ShootAngle)
                                {
                                    case CannonAngle.Low:
                                        {
                                            offset = BulletOffsetLow;
                                            break;
                                        }
                                    case CannonAngle.Medium:
                                        {
                                            offset = BulletOffsetMid;
                                            break;
                                        }
                                    case CannonAngle.High:
                                        {
                                            offset = BulletOffsetHigh;
                                            break;
                                        }
                                }

                                ParisMath.InvertFacing(shootPower, IsFacingRight);

                                this.Shoot(offset, shootPower * BulletData.LOBBED_CANNONBALL_SPEED,
                                    ProjectileSettingType.LobbedCannonBall);

                                bulletCount++;
                                // The cooldown is set only while shots remain, so after the last
                                // one the cannon leaves as soon as the animation finishes again.
                                if (bulletCount < this.BulletBurstCount)
                                {
                                    this.attackCooldownTimer = this.ShootCooldown;
                                }

                                AudioManager.Singleton.PlaySound(288);
                            }
                            else
                            {
                                // With a BulletBurstCount of 0, the cannon comes straight here
                                // after the pre-attack animation and fires nothing.
                                this.BodyComponent.Displacement.Enabled = true;
                                this.fsm.ChangeState(States.Idle);
                            }

                        }
                    }
                    break;
            }

            
        }
    }
}
