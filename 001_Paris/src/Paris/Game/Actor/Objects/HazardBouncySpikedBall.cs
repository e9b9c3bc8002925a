/*
 * A spiked ball that moves diagonally at constant speed and reverses its horizontal or vertical
 * travel when it strikes collidable tiles. Reset sets up its rigid body, speed, damage and single
 * Idle state. StateIdle's ACTION step does the bouncing each tick. DoDamage deflects incoming
 * deflectable attacks without hurting the ball. Freeze stops its displacement for a while, and
 * Tick counts the freeze down before resuming normal ticking.
 */
namespace Paris.Game.Actor.Objects
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Linq;
    using Microsoft.Xna.Framework;
    using Paris.Damage;
    using Paris.Engine;
    using Paris.Engine.Audio;
    using Paris.Engine.Context;
    using Paris.Engine.Physic;
    using Paris.Engine.Scene;
    using Paris.Game.Actor.Projectiles;
    using Paris.System;
    using Paris.System.FSM;

    public class HazardBouncySpikedBall : Actor2d, IFreezable
    {
        public enum States
        {
            Idle = 0
        }

        [Category("Class"), Description("The rate at which this enemy accelerates.")]
        [GameObjectAttributes((GameObjectAttributes.PropertyScope)GOEditorRoot.CLASS_TEMPLATE)]
        public float Acceleration { get; set;}

        [Category("Class"), Description("The speed this enemy moves.")]
        [GameObjectAttributes((GameObjectAttributes.PropertyScope)GOEditorRoot.CLASS_TEMPLATE)]
        public float Speed { get; set; }

        [Category("Class"), Description("Raw Damage")]
        [GameObjectAttributes((GameObjectAttributes.PropertyScope)GOEditorRoot.CLASS_TEMPLATE)]
        public float RawDamage { get; set; }

        /// <summary>
        /// Remaining freeze time in seconds. While it is above zero, Tick skips base.Tick.
        /// </summary>
        private float freezeTimer = 0.0f;

        /// <summary>
        /// Displacement.Enabled as it was when the current freeze began, restored when freezeTimer
        /// runs out.
        /// </summary>
        private bool freezePreviousRigidBodyState;

        public HazardBouncySpikedBall()
        {
            this.RawDamage = 10.0f;
        }

        #region GameObject

        public override void Init()
        {
            base.Init();
        }

        public override void Reset()
        {
            base.Reset();
            
            this.BodyComponent.LinkIgnore = true;
            this.BodyComponent.CollisionType = CollisionMask.Obstacle | CollisionMask.Enemy;
            this.BodyComponent.CollideWithTiles = PlayfieldMask.Collidable;
            this.BodyComponent.CollideWith = CollisionMask.Player | CollisionMask.Playfield;
            // X follows the start facing and Y is always positive. For example, Speed 30 facing
            // left gives MaxSpeed (-30, 30, 0), a diagonal heading left.
            this.BodyComponent.Displacement.MaxSpeed = new Vector3(this.FaceRightOnStart ? 1.0f : -1.0f, 1.0f, 0.0f) * this.Speed;
            // Speed starts equal to MaxSpeed, so the ball is at full velocity from its first tick.
            this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed;
            // Acceleration is positive on both axes whatever the direction. Only MaxSpeed carries
            // the sign of travel.
            this.BodyComponent.Displacement.Acceleration = new Vector3(1.0f, 1.0f, 0.0f) * this.Acceleration;

            this.attackBoxDmgInfo = new DamageInfo(this, this.RawDamage, DamageFlag.DISABLE_DAMAGE_FLINCH);
            // Starts from int.MinValue rather than whatever ID the new DamageInfo got.
            this.attackBoxDmgInfo.DamageID = int.MinValue;
            this.fsm.ChangeState((byte)States.Idle);
        }

        protected override void AddStates()
        {
            base.AddStates();
            this.fsm.AddState(new FSM.State(this.StateIdle));
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            // A suspended scene puts the ball back into the setup Reset gives it, including its
            // Idle state.
            this.Reset();
        }

        #endregion

        #region GameObject2d

        public override Rectangle GetSelectionZone()
        {
            Rectangle r = this.Animator.GetCurrentFrameRect(false);
            // Frames at most 2 wide become a 10 by 10 box. A 10-wide box skips the inflation check
            // below.
            if (r.Width <= 2)
            {
                r.Width = 10;
                r.Height = 10;
            }

            if (r.Width < 8)
            {
                // Inflate(2, 0) adds 2 on each side, so a 5-wide frame becomes 9 wide with X moved
                // 2 left.
                r.Inflate(2, 0);
            }
            
            return ParisMath.OffsetExt(r, this.Position);
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.Hazard | CollisionMask.Player;
        }

        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.Enemy;
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.CheckAttackBoxCollisions;
        }

        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            if (otherBody.Owner != null)
            {
                // A hook shot hitting the ball is deflected. Returning false skips base collision
                // handling for that contact.
                if ((otherBody.CollideWith & CollisionMask.Obstacle) != 0)
                {
                    if (otherBody.Owner is HookShot)
                    {
                        HookShot hookShot = (HookShot)otherBody.Owner;
                        hookShot.Deflect();
                        return false;
                    }
                }
            }

            return base.OnCollision(childBody, otherBody);
        }

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // Each DamageID is handled once. A repeated ID returns false before deflection or
            // effects run again.
            if (this.HitAlreadyProcessed(dmg.DamageID))
            {
                return false;
            }

            this.AddHitToProcessed(dmg.DamageID);

            // A deflectable attacker is bounced back with a solid-hit effect and a block sound.
            if (hurtFrom is IDeflectable)
            {
                IDeflectable deflect = (IDeflectable)hurtFrom;
                deflect.Deflect();
                GameFX.Spawn(GameFX.Types.HitSolid, hurtFrom.Position);
                AudioManager.Singleton.PlaySound((int)AudioCues.SOUND_BLOCK_IMPACT, -1);
                return false;
            }

            // Every path returns false and no health is changed, so the ball takes no damage.
            return false;
        }

        #endregion

        #region IFreezeable

        public void Freeze(float duration, bool friendly)
        {
            // Only a positive duration with friendly set has any effect. Other calls return
            // without changing anything.
            if(duration > 0.0f)
            {
                if (friendly)
                {
                    // The previous Enabled state is saved only when not already frozen. Otherwise
                    // a second freeze would save the false set by the first one.
                    if(this.freezeTimer <= 0.0f)
                    {
                        this.freezePreviousRigidBodyState = this.BodyComponent.Displacement.Enabled;
                        this.BodyComponent.Displacement.Enabled = false;
                    }

                    // The new duration replaces the remaining time rather than adding to it.
                    this.freezeTimer = duration;
                }
            }
        }

        #endregion

        public override void Tick(float deltaTime)
        {
            // While frozen, base.Tick does not run. That includes the tick on which the timer
            // reaches zero and displacement is restored.
            if(this.freezeTimer > 0.0f)
            {
                this.freezeTimer -= deltaTime;
                if (this.freezeTimer <= 0.0f)
                {
                    this.BodyComponent.Displacement.Enabled = this.freezePreviousRigidBodyState;
                }
            }
            else
            {
                base.Tick(deltaTime);
            }
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.TRANSITION:
                    break;
                case FSM.StateStep.ENTRY:
                    break;
                case FSM.StateStep.ACTION:
                    // Bounces when a tile collision on X has a sign opposite to the travel
                    // direction. For example, MaxSpeed.X 30 with PlayfieldCollision.X -2 flips to
                    // -30. On the next tick both signs are negative, so it does not flip back
                    // while still touching.
                    if (this.BodyComponent.PlayfieldCollision.X != 0.0f && Math.Sign(this.BodyComponent.PlayfieldCollision.X) != Math.Sign(this.BodyComponent.Displacement.MaxSpeed.X))
                    {
                        this.BodyComponent.Displacement.MaxSpeed *= new Vector3(-1.0f, 1.0f, 1.0f);
                        // Speed is set to the flipped MaxSpeed so the reversal is immediate rather
                        // than waiting on acceleration.
                        this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed;
                    }

                    // Same rule on Y. Each axis is checked on its own, so a corner hit can reverse
                    // both in one tick.
                    if(this.BodyComponent.PlayfieldCollision.Y != 0.0f && Math.Sign(this.BodyComponent.PlayfieldCollision.Y) != Math.Sign(this.BodyComponent.Displacement.MaxSpeed.Y))
                    {
                        this.BodyComponent.Displacement.MaxSpeed *= new Vector3(1.0f, -1.0f, 1.0f);
                        this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed;
                    }
                    break;
                case FSM.StateStep.EXIT:
                    break;
            }
        }
    }
}
