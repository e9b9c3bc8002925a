/*
 * Drives an enemy that faces its target and lobs series of grenades, with the horizontal throw
 * speed scaled by the distance to the target. Reset arms shootTimer with InitialDelay. Idle and
 * Turn both count it down; Idle turns toward the target only while enough time remains for the
 * turn animation, and enters Shoot when it reaches zero. Shoot alternates the attack and preattack
 * animations, throwing one grenade each time the attack animation ends, until GrenadeCount are
 * out, then rearms the timer with ShootDelay. IsGhost switches the grenade type.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.System.FSM;
using Paris.Damage;
using Paris.Engine.Physic;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Paris.Engine.Scene;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Audio;

namespace Paris.Game.Actor
{
    public class GrenadeGordon : Enemy
    {
        protected enum GrenadeGordonStates
        {
            Shoot = (int)EnemyStates.Count,
            Turn,

            Count,
            Custom = Count + 1,
        };

        public GrenadeGordon()
        {
            viewDistance.Width = 1000;
            viewDistance.Height = 800;
            viewDistance.X = -500;
            viewDistance.Y = -400;

            // Default grenade damage and maximum horizontal speed when the design data does not
            // set them.
            GrenadeDamage = 20;
            GrenadeHSpeedMax = 230;
        }

        public override bool FacePlayerOnStart { get { return true; } }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Offset from which the enemy should spawn its projectiles.")]
        public Vector3 ShootOffset
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Time to warn the player after the pre-attack animation finishes.")]
        public float ShootWarningDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Delay before the first attack.")]
        public float InitialDelay
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Delay between each attack.")]
        public float ShootDelay
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Number of grenades for this enemy to throw.")]
        public int GrenadeCount
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Minimum amount of horizontal speed to apply when throwing the grenades.")]
        public float GrenadeHSpeedMin
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Maximum amount of horizontal speed to apply when throwing the grenades.")]
        public float GrenadeHSpeedMax
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Vertical speed to apply to the grenades.")]
        public float GrenadeVSpeed
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Amount to shift the aim back from the player (so it lands in front of, instead of on the player).")]
        public float GrenadeAimShift
        {
            get;
            set;
        }


        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Damage dealt by grenades")]
        public float GrenadeDamage
        {
            get;
            set;
        }


        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Design), Category("Class"), Description("Is Ghost Variant ?")]
        public bool IsGhost
        {
            get;
            set;
        }


        /// <summary>
        /// The grenade pool is sized by GrenadeCount, the number thrown per series.
        /// </summary>
        public override void Init()
        {
            base.Init();

            UpdateViewZone(ViewDistance);
            GameObjectPoolManager.Singleton.AddPool("Objects\\Grenade", GrenadeCount);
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

            shootTimer = InitialDelay;
            grenadeCount = 0;
        }

        /// <summary>
        /// grenadeCount counts throws in the current series; shootTimer is the seconds until the
        /// next series and keeps running through Turn.
        /// </summary>
        private int grenadeCount;
        private float shootTimer;

        /// <summary>
        /// Does not call base.StateIdle. Each update counts shootTimer down, but turning and
        /// shooting are considered only when UpdateTarget(true) reports a target.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_bombthrower01AnimList.BombthrowerIdle;
                    break;
                case FSM.StateStep.Update:
                    shootTimer -= deltaTime;

                    if (UpdateTarget(true))
                    {
                        //  Turn to face the player.
                        Player target = GetTargetPlayer();
                        // Turn only if the sprite faces away from the target, the target is more
                        // than 8 units away horizontally, and the time left exceeds the turn
                        // animation's length, so the turn ends before the timer reaches zero. With
                        // 0.4 seconds left against a 0.5 second turn, no turn happens and Shoot
                        // snaps the facing instead. Since turning needs time left and shooting
                        // needs none, both never trigger on the same update.
                        if (Animator.HorizontalFlipped != !IsTargetOnRight() && 
                            target != null && Math.Abs(target.Position.X - Position.X) > 8 &&
                            shootTimer > Animator.GetAnimationDuration((int)AnimationData.Sp_bombthrower01AnimList.BombthrowerTurn))
                        {
                            fsm.ChangeState((int)GrenadeGordonStates.Turn);
                        }

                        if (shootTimer <= 0)
                        {
                            fsm.ChangeState((int)GrenadeGordonStates.Shoot);
                        }
                    }
                    break;
            }
        }

        public void StateShoot(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // Entry resets the series count and snaps the facing toward the target with no
                // turn animation.
                case FSM.StateStep.Enter:

                    grenadeCount = 0;
                    AudioManager.Singleton.PlaySound((int)SndID.BombThrower01_preThrow, -1);
                    Animator.CurrentAnimation = (int)AnimationData.Sp_bombthrower01AnimList.BombthrowerAttack;
                    Animator.HorizontalFlipped = !IsTargetOnRight();
                    break;

                case FSM.StateStep.Update:

                    if (Animator.Finished)
                    {
                        if (Animator.CurrentAnimation == (int)AnimationData.Sp_bombthrower01AnimList.BombthrowerAttack)
                        {
                            GrenadeTypes type = GrenadeTypes.Normal;
                            if (IsGhost) type = GrenadeTypes.Ghost;

                            // Damage is GrenadeDamage with the damage type Grenade reports for the
                            // chosen grenade type.
                            DamageInfo grenadeDamage = new DamageInfo(this, GrenadeDamage, Grenade.GetGrenadeTypeOfDamage(type));
                            Vector3 grenadeThrowSpeed;
                            grenadeThrowSpeed = new Vector3(0, GrenadeVSpeed, 0);
                            // Horizontal gap to the target minus GrenadeAimShift, clamped: a gap
                            // of 300 with shift 50 gives 250, capped to the default max of 230; a
                            // gap of 60 gives 10, raised to GrenadeHSpeedMin. InvertFacing then
                            // mirrors X to the facing side, as for the spawn offset.
                            grenadeThrowSpeed.X = ParisMath.Clamp(
                                Math.Abs(Position.X - GetTargetPlayer().Position.X) - GrenadeAimShift, 
                                GrenadeHSpeedMin, GrenadeHSpeedMax);

                            Grenade.Throw(this, Position + ParisMath.InvertFacing(ShootOffset, IsFacingRight), ParisMath.InvertFacing(grenadeThrowSpeed, IsFacingRight),
                                type, grenadeDamage);
                            grenadeCount++;
                            // The preattack animation serves as the pause between throws.
                            Animator.CurrentAnimation = (int)AnimationData.Sp_bombthrower01AnimList.BombthrowerPreattack;

                            AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.BombThrower01_Throw01, (int)SndID.BombThrower01_Throw02), -1);
                        }
                        else if (Animator.CurrentAnimation == (int)AnimationData.Sp_bombthrower01AnimList.BombthrowerPreattack)
                        {
                            // Checked only after a throw, so a series always throws at least one
                            // grenade, even when GrenadeCount is zero.
                            if (grenadeCount >= GrenadeCount)
                            {
                                shootTimer = ShootDelay;
                                fsm.ChangeState((int)States.Idle);
                            }
                            else
                            {
                                Animator.CurrentAnimation = (int)AnimationData.Sp_bombthrower01AnimList.BombthrowerAttack;
                            }
                        }
                    }
                    break;

                default: break;
            }

        }

        /// <summary>
        /// The timer keeps counting down during the turn; the flip happens on exit, after the
        /// animation has ended.
        /// </summary>
        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (int)AnimationData.Sp_bombthrower01AnimList.BombthrowerTurn;
                    break;
                case FSM.StateStep.Update:
                    shootTimer -= deltaTime;

                    if (Animator.Finished)
                    {
                        fsm.ChangeState((int)States.Idle);
                    }
                    break;
                case FSM.StateStep.Exit:
                    Animator.HorizontalFlipped = !Animator.HorizontalFlipped;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// On death movement stops, the sprite is hidden without blinking and an explosion spawns
        /// at the centre of the world collision box.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Enter)
            {
                BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

                Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                Animator.Visible = false;
                GameFX.Spawn(GameFX.Types.Explosion, ParisMath.ToVector3(BodyComponent.GetCollisionAtWorldPos().Center));
            }
        }
    }
}
