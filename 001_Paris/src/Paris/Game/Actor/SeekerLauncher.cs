/*
 * Runs a stationary cannon enemy that turns toward its target player and fires seeker projectiles
 * on a timer. Init preloads a pool of three seeker projectile templates. Reset puts the enemy in
 * Idle with shootTimer loaded from InitialDelay. Idle counts the timer down, changing to Turn when
 * the target is on the other side and to Shoot when the timer runs out. Shoot reloads the timer
 * from ShootDelay, plays a pre-attack and then an attack animation that fires one projectile, and
 * returns to Idle. Turn keeps counting the same timer while its animation plays, so turning never
 * delays the next shot.
 */
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.Game;
using Paris.Game.Data;
using Paris.System.FSM;
using System;
using System.ComponentModel;
using System.Linq;

namespace Paris.Game.Actor
{
    public class SeekerLauncher : Enemy
    {
        /// <summary>
        /// Values start at 5 so they follow the base enemy states; AddStates registers StateShoot
        /// then StateTurn in this same order, and Custom equals Count (7) as the first free value.
        /// </summary>
        protected enum SeekerLauncherStates
        {
            Shoot = 5,
            Turn,
            Count,
            Custom = Count,
        }

        public SeekerLauncher()
        {
            InitialDelay = 0.3f;

            // A 1000 by 800 view box shifted by half its width and height, so it is centred on the
            // point it is measured from.
            viewDistance.Width = 1000;
            viewDistance.Height = 800;
            viewDistance.X = -500;
            viewDistance.Y = -400;
        }

        public override bool FacePlayerOnStart { get { return true; } }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Delay before the first attack.")]
        public float InitialDelay {get;set;}

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Delay between each attack.")]
        public float ShootDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Offset from the enemy of where it should spawn its projectiles from.")]
        public Vector3 ShootOffset { get; set; }
        
        private float shootTimer;

        public override void Init()
        {
            base.Init();

            // Three seeker projectiles are pooled up front so Shoot can take them from the pool.
            GameObjectPoolManager.Singleton.AddPool(BulletData.GetInfo(ProjectileSettingType.Seeker).Template, 3);
            UpdateViewZone(ViewDistance);
        }

        protected override void AddStates()
        {
            base.AddStates();

            this.fsm.AddState(new FSM.State(this.StateShoot));
            this.fsm.AddState(new FSM.State(this.StateTurn));
        }

        public override void Reset()
        {
            base.Reset();
            // Forces Idle on every reset so a reused instance does not resume a previous Shoot or
            // Turn.
            fsm.SetState((int)States.Idle);

            shootTimer = InitialDelay;
        }

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_seekercannon01AnimList.Seekercannon01Idle;
                    break;

                case FSM.StateStep.EXECUTE:

                    // The timer keeps running even when UpdateTarget fails, so a shot can be due
                    // as soon as a target is found again.
                    shootTimer -= deltaTime;

                    if (UpdateTarget(true))
                    {
                        Player target = GetTargetPlayer();
                        // Turns only when the facing does not match the target side, the target is
                        // more than 8 units away horizontally, and the remaining timer is longer
                        // than the Turn animation. For example, with 0.2 s left and a 0.5 s turn
                        // animation the cannon fires without turning, and the end of Shoot
                        // re-faces it instead.
                        if (Animator.HorizontalFlipped != !this.IsTargetOnRight() && target != null && Math.Abs(target.Position.X - this.Position.X) > 8 && shootTimer > Animator.GetAnimationDuration((int)AnimationData.Sp_seekercannon01AnimList.Seekercannon01Turn))
                        {
                            fsm.ChangeState((int)SeekerLauncherStates.Turn);
                        }

                        if (shootTimer <= 0)
                        {
                            fsm.ChangeState((int)SeekerLauncherStates.Shoot);
                        }
                    }

                    break;
            }
        }

        public void StateShoot(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_seekercannon01AnimList.Seekercannon01Preattack;
                    // ShootDelay is counted from the start of the pre-attack, not from the end of
                    // the attack.
                    shootTimer = ShootDelay;

                    AudioManager.Singleton.PlaySound(269);

                    break;

                case FSM.StateStep.EXECUTE:

                    if (Animator.Finished)
                    {
                        if (Animator.CurrentAnimation == (int)AnimationData.Sp_seekercannon01AnimList.Seekercannon01Preattack)
                        {
                            Animator.CurrentAnimation = (int)AnimationData.Sp_seekercannon01AnimList.Seekercannon01Attack;

                            // Refreshes the target just before firing so facing-dependent values
                            // are current.
                            this.UpdateTarget(true);
                            // The launch vector points along negative Y, scaled by the seeker
                            // speed from BulletData, and is then passed through InvertFacing with
                            // the current facing before spawning.
                            Vector3 velocity = new Vector3(0, -1, 0) * BulletData.GetInfo(ProjectileSettingType.Seeker).Speed;
                            AudioManager.Singleton.PlaySound(41);
                            this.Shoot(ShootOffset, ParisMath.InvertFacing(velocity, this.IsFacingRight), ProjectileSettingType.Seeker);
                        }
                        else
                        {
                            // After the attack ends, the cannon snaps to face the target directly
                            // instead of playing the Turn animation.
                            Animator.HorizontalFlipped = !this.IsTargetOnRight();
                             this.fsm.ChangeState((int)States.Idle);
                        }
                    }

                    break;
            }
        }

        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_seekercannon01AnimList.Seekercannon01Turn;
                    break;

                case FSM.StateStep.EXECUTE:

                    // Counting down here as well keeps the shot schedule unchanged by a turn.
                    shootTimer -= deltaTime;

                    if (Animator.Finished)
                    {
                        // The flip is applied only after the turn animation finishes, so the
                        // sprite keeps its old facing while turning.
                        Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                        this.fsm.ChangeState((int)States.Idle);
                    }

                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.ENTER)
            {
                // Zeroes both Speed and MaxSpeed, then hides the sprite and spawns the explosion
                // at the centre of the collision box in world space.
                this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

                this.Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                this.Animator.Visible = false;
                GameFX.Spawn(GameFX.Types.Explosion, ParisMath.ToVector3(this.BodyComponent.GetCollisionAtWorldPos().Center));
            }
        }
    }
}
