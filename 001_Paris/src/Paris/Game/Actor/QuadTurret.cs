/*
 * Runs a fixed turret that cannot be damaged, hooked, bounced on or comboed, looping between an
 * Idle countdown and a Shoot state that fires four projectiles 90° apart. The parity of
 * attackPattern decides whether a round goes straight or diagonal and flips after every round; the
 * idle cannon animation, the warning animation and the shot angles all read it. shootTimer is
 * shared by both states: Idle counts it down to the next round, Shoot counts it up through warning
 * and firing, then reloads it with ShootDelay. Two extra animators, for the cannon and the warning
 * effect, are ticked and rendered at the turret's position alongside the body.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    public class QuadTurret : Enemy
    {
        /// <summary>
        /// Timer for shooting.
        /// </summary>
        private float shootTimer;
        /// <summary>
        /// Which shot pattern to use. Parity (odd or even) determines where the shots will go (changes every time quad turret shoots).
        /// </summary>
        private int attackPattern;
        /// <summary>
        /// Whether the shots of the current attack were fired.
        /// </summary>
        private bool attackComplete;

        /// <summary>
        /// Animator for the cannon.
        /// </summary>
        private AnimatedObject2d cannonAnimator = new AnimatedObject2d();
        /// <summary>
        /// Animator for the warning FX.
        /// </summary>
        private AnimatedObject2d warningAnimator = new AnimatedObject2d();
        /// <summary>
        /// Time until the cannon starts spinning.
        /// </summary>
        private float spinCannonTimer;

        /// <summary>
        /// Defaults: the shot comes 0.5 s into a 0.7 s warning, and the cannon starts its spin 0.3
        /// s after returning to Idle.
        /// </summary>
        public QuadTurret()
        {
            PreShootWarningDuration = 0.5f;
            WarningDuration = 0.7f;
            SpinCannonDelay = 0.3f;
        }

        public override bool IsVulnerable
        {
            get { return false; }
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

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The delay to apply before the first shot, in seconds, for all quad turrets of this class"), Category("Class")]
        public float ClassInitialDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Contextual), Category("Instance"), Description("And extra delay to apply before the first shot, in seconds, for this specific quad turret.")]
        public float InitialDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The delay between rounds of shots, in seconds."), Category("Class")]
        public float ShootDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The delay before spinning the cannon when idle (for animation purposes)."), Category("Class")]
        public float SpinCannonDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The duration for the warning period to last."), Category("Class")]
        public float WarningDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The delay between the shot from the start of the warning period."), Category("Class")]
        public float PreShootWarningDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Weapon type for this quad turret to fire."), Category("Class")]
        public ProjectileSettingType ProjectileType { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Which attack pattern to use when the quad turet starts shooting. 0 = straight, 1 = diagonal"), Category("Class")]
        public int InitialAttackPattern { get; set; }

        private enum QuadTurretStates
        {
            Shoot = (int)EnemyStates.Custom,
            Count,
            Custom = Count
        }

        public override void Init()
        {
            base.Init();
            cannonAnimator.AnimationSetPath = AnimationSet;
            cannonAnimator.Init();
            warningAnimator.AnimationSetPath = AnimationSet;
            warningAnimator.Init();

            // Pre-fills a pool of five of the chosen projectile's template; each round fires four.
            GameObjectPoolManager.Singleton.AddPool(BulletData.GetInfo(ProjectileType).Template, 5);
        }

        public override void Reset()
        {
            base.Reset();
            // The turret never moves: all displacement values are zeroed.
            BodyComponent.Displacement.Acceleration = BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            // The first round waits the class delay plus this instance's own delay, letting
            // turrets of one class fire out of step.
            shootTimer = ClassInitialDelay + InitialDelay;
            spinCannonTimer = 0;
            attackPattern = InitialAttackPattern;
            attackComplete = false;
            Animator.CurrentAnimation = 0;
            cannonAnimator.Reset();
            // The cannon starts in the resting pose for the starting pattern: 3 for even
            // (straight), 1 for odd (diagonal).
            cannonAnimator.CurrentAnimation = (attackPattern % 2 == 0) ? 3 : 1;
            warningAnimator.Reset();
            warningAnimator.Visible = false;
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateShoot));
        }

        public override void CreateBody()
        {
            base.CreateBody();
            if (BodyComponent != null)
            {
                // The body collides with no objects and no tiles.
                BodyComponent.CollideWith = CollisionMask.Nothing;
                BodyComponent.CollideWithTiles = 0;
                BodyComponent.LinkIgnore = true;
            }
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Object;
        }

        public override bool ShouldPersistGroupSwitch()
        {
            return true;
        }

        public override void Render()
        {
            base.Render();
            // Cannon and warning effect are drawn at the turret's position with the same render
            // priority, after the base body.
            cannonAnimator.SetPosition(Position);
            cannonAnimator.Render(this.GetRenderPriority());
            warningAnimator.SetPosition(Position);
            warningAnimator.Render(this.GetRenderPriority());
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            // Frozen turrets leave their cannon and warning animations paused.
            if (IsFrozen)
            {
                return;
            }

            cannonAnimator.Tick(deltaTime);
            warningAnimator.Tick(deltaTime);
        }

        public override Paris.Damage.DamageInfo GetShootDmg()
        {
            return new DamageInfo(this, RawDamage, DamageFlag.EnemyDMG);
        }

        /// <summary>
        /// After spinCannonTimer expires, brings the cannon to the resting pose for the current
        /// parity in two steps: start the spin animation (2 for even, 4 for odd), wait for it to
        /// finish, then switch to the resting pose (3 or 1). Example: pattern 0 fires straight and
        /// becomes 1, so 0.3 s later the cannon at 3 plays 4 and then rests at 1, ready for the
        /// diagonal round.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);
            switch (stateStep)
            {
                case FSM.StateStep.Update:
                    {
                        spinCannonTimer -= deltaTime;
                        if (spinCannonTimer <= 0)
                        {
                            if (cannonAnimator.CurrentAnimation != ((attackPattern % 2 == 0) ? 3 : 1))
                            {
                                if (cannonAnimator.CurrentAnimation == 2 || cannonAnimator.CurrentAnimation == 4)
                                {
                                    if (cannonAnimator.Finished)
                                    {
                                        cannonAnimator.CurrentAnimation = (attackPattern % 2 == 0) ? 3 : 1;
                                    }
                                }
                                else
                                {
                                    cannonAnimator.CurrentAnimation = (attackPattern % 2 == 0) ? 2 : 4;
                                }
                            }
                        }

                        // Shooting starts once the countdown set by Reset or by the previous round
                        // runs out, whether or not the cannon spin has finished.
                        shootTimer -= deltaTime;
                        if (shootTimer <= 0)
                        {
                            fsm.ChangeState((byte)QuadTurretStates.Shoot);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public void StateShoot(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // Entry restarts the timer from zero for the count-up and shows the
                        // warning for the current parity, 6 for even and 5 for odd.
                        shootTimer = 0;
                        attackComplete = false;
                        warningAnimator.Visible = true;
                        warningAnimator.CurrentAnimation = (attackPattern % 2 == 0) ? 6 : 5;
                        warningAnimator.Replay();
                    }
                    break;
                case FSM.StateStep.Update:
                    {
                        shootTimer += deltaTime;
                        // attackComplete limits this to one round per visit. Base angle is 0 for
                        // even and π/4 for odd, plus i·π/2, e.g. odd gives 45°, 135°, 225° and
                        // 315°. attackPattern is incremented right after, so the next round uses
                        // the other layout.
                        if (shootTimer >= PreShootWarningDuration && !attackComplete)
                        {
                            for (int i = 0; i < 4; ++i)
                            {
                                Projectile.Spawn(this, Position, ParisMath.Vector3FromAngle(((attackPattern % 2 != 0) ? (MathHelper.Pi / 4) : 0) + (MathHelper.PiOver2 * i)) * BulletData.GetInfo(ProjectileType).Speed, GetShootDmg(), ProjectileType, BulletFlags.None, false);
                            }
                            attackComplete = true;
                            ++attackPattern;
                            AudioManager.Singleton.PlaySound(0x11f, -1);
                        }

                        // Both checks run in the same update, so a frame crossing both thresholds
                        // fires before leaving; with PreShootWarningDuration above WarningDuration
                        // the state would leave before firing. On leaving, shootTimer is reloaded
                        // with ShootDelay for Idle's countdown.
                        if (shootTimer >= WarningDuration)
                        {
                            shootTimer = ShootDelay;
                            spinCannonTimer = SpinCannonDelay;
                            warningAnimator.Visible = false;
                            fsm.ChangeState((byte)States.Idle);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
