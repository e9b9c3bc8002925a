/*
 * Runs a pooled thrown item that is launched at an angle, falls under gravity, plays a landing
 * animation, then blinks and deactivates. Allocate fills a pool for a type, and Spawn takes an
 * instance from that pool and gives it a launch velocity. Reset puts the FSM into Fall. Fall
 * switches to Land when the body touches the playfield while moving down. Land waits for its
 * animation to end, then counts DISAPEAR_DURATION seconds before setting Active to false.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor.Objects
{
    public class EnemyItem : Engine.Actor2d
    {
        private static readonly float DISAPEAR_DURATION = 2f;
        /// <summary>
        /// Multiplied component-wise with the unit launch direction in Spawn, so X and Y scale the
        /// horizontal and vertical launch speed separately.
        /// </summary>
        private static readonly Vector3 IMPULSE = new Vector3(65, -150, 0);
        /// <summary>
        /// Indexed by (int)Types, so ShamanStaff uses the first entry and Electrode the second. A
        /// new Types value needs an entry at the same position.
        /// </summary>
        private static readonly String[] ITEM_PROJECTS = {
            "Objects\\ShamanStaff",
            "Objects\\CattleProd"
        };

        /// <summary>
        /// Seconds spent in Land since the landing animation finished. It is reset on entering
        /// Land.
        /// </summary>
        private float mTimer = 0;
        
        #region Tweakables

        [Category("Class"), Description("Base Animation."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public EnemyitemsAnimList BaseAnimation { get; set; }

        #endregion

        #region Types

        public enum Types
        {
            ShamanStaff,
            Electrode
        }

        #endregion

        #region States

        private enum States
        {
            Fall,
            Land
        }

        #endregion

        #region Static Methods

        public static void Allocate(Types type, int count)
        {
            // Must be called before Spawn for the same type; otherwise the pool has no instances
            // to hand out.
            GameObjectPoolManager.Singleton.AddPool(ITEM_PROJECTS[(int)type], count);
        }

        public static EnemyItem Spawn(Types type, Vector3 position, bool goRight)
        {
            // The result is null when the pool gives no object or the object is not an EnemyItem.
            // In that case nothing is set up and null is returned to the caller.
            EnemyItem ret = GameObjectPoolManager.Singleton.SpawnObject(ITEM_PROJECTS[(int)type], position, false, false) as EnemyItem;
            if (ret != null)
            {
                ret.Position = position;
                // The base launch angle is PiOver4 * 1.5, which is 67.5 degrees.
                var impulse = ParisMath.Vector3FromAngle(MathHelper.PiOver4 * 1.5f);
                // The direction is jittered with a spread of 11.25 degrees converted to radians
                // (about 0.196).
                impulse = ParisMath.GetRandom(impulse, 11.25f * (MathHelper.Pi / 180.0f));
                impulse = ParisMath.InvertFacing(impulse, goRight);
                // Component-wise scale by IMPULSE after the facing is applied.
                impulse *= IMPULSE;
                ret.Animator.HorizontalFlipped = !goRight;

                ret.BodyComponent.Displacement.Speed = impulse;
                // Multiplying by UnitX keeps only the launch X speed as the horizontal cap; the
                // vertical cap comes from GRAVITY_MAX.
                ret.BodyComponent.Displacement.MaxSpeed = impulse * Vector3.UnitX + PlayerSettings.GRAVITY_MAX;
                ret.BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
            }
            return ret;
        }

        #endregion


        protected override void AddStates()
        {
            fsm.AddState(new FSM.State(StateFall));
            fsm.AddState(new FSM.State(StateLand));
        }

        public override void Reset()
        {
            base.Reset();
            fsm.ChangeState((byte)States.Fall);
        }

        public void StateFall(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = (int)BaseAnimation;
                    // Multiplying by UnitX keeps only the current X of MaxSpeed and Acceleration.
                    // Gravity values replace the Y and Z components.
                    BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.MaxSpeed * Vector3.UnitX + PlayerSettings.GRAVITY_MAX;
                    BodyComponent.Displacement.Acceleration = BodyComponent.Displacement.Acceleration * Vector3.UnitX + PlayerSettings.GRAVITY_ACCEL;
                    break;
                case FSM.StateStep.Tick:
                    // Requires a positive Y displacement on the last step, so touching the
                    // playfield while still rising does not trigger the landing.
                    if (BodyComponent.HasCollidedWithPlayfieldOnY && BodyComponent.PreviousDisplacement.Y > 0.0f)
                    {
                        fsm.ChangeState((byte)States.Land);
                    }
                    break;
                default:
                    break;
            }
        }

        public void StateLand(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // The landing animation must directly follow BaseAnimation in
                    // EnemyitemsAnimList.
                    Animator.CurrentAnimation += 1;
                    mTimer = 0;
                    // A zero speed cap stops the item where it landed.
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    break;
                case FSM.StateStep.Tick:
                    if (Animator.Finished)
                    {
                        mTimer += deltaTime;
                        // The blink type is only assigned when it differs, so it is set once
                        // rather than on every tick.
                        if (Animator.BlinkType != AnimatedObject2d.BlinkTypes.Visible)
                        {
                            Animator.BlinkType = AnimatedObject2d.BlinkTypes.Visible;
                        }
                        // With DISAPEAR_DURATION = 2 this gives (1 / 3) * 0.1, about 0.033 seconds
                        // per blink.
                        Animator.BlinkTime = ((1.0f / (DISAPEAR_DURATION + 1.0f)) * 0.1f);
                        if (mTimer > DISAPEAR_DURATION)
                        {
                            Active = false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
