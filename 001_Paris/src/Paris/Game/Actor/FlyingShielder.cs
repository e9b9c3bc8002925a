/*
 * Runs an enemy that, while idle, places a spell barrier on other eligible enemies each update,
 * bobs vertically on a timed pause-and-move cycle, and turns to face its target. Reset zeroes the
 * body's motion and arms the first pause, and AddStates registers Turn beside the inherited
 * states. StateIdle handles the barrier, the turn check and HandleMovement on each update.
 * StateTurn flips the sprite and returns to Idle, while StateDead hides the actor, spawns an
 * explosion and strips barriers from every listed enemy.
 */
using System;
using System.ComponentModel;

using Microsoft.Xna.Framework;

using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.System;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    public class FlyingShielder : Enemy
    {
        /// <summary>
        /// Turn is cast to the byte id passed to ChangeState, so its value has to match the slot
        /// StateTurn takes when AddStates registers it after the inherited states.
        /// </summary>
        private enum FlyingShielderStates
        {
            Turn = 5,       
            Count = 6,
            Custom = 6
        }

        private float hoverTimer;
        /// <summary>
        /// Time left in the current pause; while it is above zero the actor is held still, and
        /// reaching zero flips the direction and starts a new leg.
        /// </summary>
        private float hoverPauseTimer;
        /// <summary>
        /// Flipped at the end of each pause; true gives a negative Y max speed and false a positive
        /// one.
        /// </summary>
        private bool hoverDirection;


        public FlyingShielder()
        {
            this.HoverSpeed = 100f;
            this.HoverAccel = 80f;
            this.HoverPauseDuration = .5f;
            this.HoverReverseDuration = .35f;

            // X and Y are minus half the width and height, so the view area is 1000 by 800 and
            // centred on the actor.
            this.viewDistance.Width = 1000;
            this.viewDistance.Height = 800;
            this.viewDistance.X = -500;
            this.viewDistance.Y = -400;
        }

        public override bool FacePlayerOnStart
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returning false keeps FlyingShielder instances out of the barrier loop in StateIdle, so
        /// shielders never shield themselves or each other.
        /// </summary>
        public override bool IsBarrierSpellTarget
        {
            get
            {
                return false;
            }
        }


        /*  Movement ATTRIBUTES  */
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("The max speed to hover up and down")]
        [Category("Class")]
        public float HoverSpeed { get; set; }

        [Description("The rate of change of the hover speed")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        public float HoverAccel { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Time to pause movement before reversing starts.")]
        [Category("Class")]
        public float HoverPauseDuration { get; set; }

        [Description("Time to move up before pausing and the hover direction reverses.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        public float HoverReverseDuration { get; set; }


        /*  Attributes  */
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Disable the sfx for the shielder's shielding magic.")]
        [Category("Instance")]
        public bool DisableShieldSound { get; set; }



        public override void Init()
        {
            base.Init();
            UpdateViewZone(this.ViewDistance);
        }

        public override void Reset()
        {
            base.Reset();

            this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            this.BodyComponent.Displacement.Acceleration = Vector3.Zero;
            this.BodyComponent.Displacement.Speed = Vector3.Zero;
            this.BodyComponent.CollisionType = CollisionMask.Enemy | CollisionMask.Spell;
            this.BodyComponent.CollideWith = CollisionMask.None;

            this.BodyComponent.LinkIgnore = true;

            this.hoverTimer = 0;
            // Starting inside a pause delays the first leg by HoverPauseDuration, and because
            // hoverDirection starts false the first flip makes it true, so the first leg uses
            // -HoverSpeed on Y.
            this.hoverPauseTimer = this.HoverPauseDuration;
            this.hoverDirection = false;
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        protected override void AddStates()
        {
            base.AddStates();

            this.fsm.AddState(new FSM.State(this.StateTurn));
        }


        /// <summary>
        /// During a pause, max speed is held at zero. When the pause ends, the direction flips,
        /// speed is cleared and max speed becomes plus or minus HoverSpeed on Y. During a leg,
        /// hoverTimer grows until it reaches HoverReverseDuration, which starts the next pause.
        /// With the defaults each half-cycle is 0.5 seconds still plus 0.35 seconds moving. If
        /// HoverPauseDuration is zero or less, the pause branch is never entered and the body keeps
        /// the zeroed motion from Reset.
        /// </summary>
        private void HandleMovement(float deltaTime)
        {
            if (this.hoverPauseTimer > 0)
            {
                this.hoverPauseTimer -= deltaTime;

                if (this.hoverPauseTimer <= 0)
                {
                    this.hoverTimer = 0;
                    this.hoverPauseTimer = 0;
                    this.hoverDirection = !this.hoverDirection;

                    this.BodyComponent.Displacement.MaxSpeed = (this.hoverDirection ? -1 : 1) * this.HoverSpeed * Vector3.UnitY;
                    this.BodyComponent.Displacement.Speed = Vector3.Zero;
                    this.BodyComponent.Displacement.Acceleration = this.HoverAccel * Vector3.UnitY;
                }
                else
                {
                    this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    this.BodyComponent.Displacement.Acceleration = this.HoverAccel * Vector3.UnitY;
                }
            }
            else
            {
                this.hoverTimer += (float)deltaTime;

                if (this.hoverTimer >= this.HoverReverseDuration)
                {
                    this.hoverPauseTimer = this.HoverPauseDuration;
                }
            }
        }

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Begin:
                    this.Animator.CurrentAnimation = (byte)AnimationData.Sp_flyingshielder01AnimList.FlyingshielderIdle;
                    break;
                case FSM.StateStep.Update:
                    if (!this.DisableShieldSound)
                    {                        
                        AudioManager.Singleton.PlaySound(251, -1);
                    }

                    // The barrier is re-applied every update to each enemy that is active, alive,
                    // vulnerable, a barrier target and processed by the active scene; enemies that
                    // stop matching are skipped, not stripped.
                    foreach (Enemy enemy in EnemyManager.Singleton.Enemies)
                    {
                        if (enemy != null && enemy.Active && !enemy.IsDead && !enemy.IsDying && enemy.IsVulnerable && enemy.IsBarrierSpellTarget && Scene2d.Active.ShouldProcessGameObject(enemy))
                        {
                            enemy.AddSpellBarrier();
                        }
                    }

                    if (this.UpdateTarget(true))
                    {
                        Player player = this.GetTargetPlayer();

                        // A turn needs the facing to disagree with the target's side and a
                        // horizontal gap of more than 8 units, so a player nearly straight above
                        // or below does not cause repeated turning; a gap of 5 never turns, 9
                        // does.
                        if (this.Animator.HorizontalFlipped != !this.IsTargetOnRight() && player != null && (Math.Abs(player.Position.X - this.Position.X) > 8))
                        {
                            this.fsm.ChangeState((byte)FlyingShielderStates.Turn);
                        }
                    }

                    // Runs even on an update that requested Turn, since it follows the ChangeState
                    // call in the same step.
                    this.HandleMovement(deltaTime);
                    break;
            }
        }

        /// <summary>
        /// Lasts one update: Update sends the actor back to Idle and End flips the sprite, so the
        /// flip happens on leaving and Idle's Begin then restores the idle animation.
        /// </summary>
        public void StateTurn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Update:
                    this.fsm.ChangeState((byte)States.Idle);
                    break;
                case FSM.StateStep.End:
                    this.Animator.HorizontalFlipped = !this.Animator.HorizontalFlipped;
                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Begin)
            {
                this.BodyComponent.Displacement.Speed = this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                this.Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                this.Animator.Visible = false;

                GameFX.Spawn(GameFX.Types.Explosion, this.BodyComponent.GetCollisionAtWorldPos().Center.ToVector3());

                // Barriers come off every non-null enemy no matter which shielder added them; any
                // shielder still in its idle update adds them back on its next update.
                foreach (Enemy enemy in EnemyManager.Singleton.Enemies)
                {
                    if (enemy != null)
                    {
                        enemy.RemoveSpellBarrier();
                    }
                }
            }
        }
    }
}
