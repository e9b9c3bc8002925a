/*
 * Runs a periodic hazard that alternates between an idle state and a spout state on its own FSM,
 * ticked from Tick and rendered from Render. The hazard is rotated to one of four directions. Idle
 * hides and pauses the animator and counts up to SpoutDelay. Spout then plays three animations
 * starting at index ANIMATION_COUNT: a start animation, a hold kept for SpoutDuration, and an end
 * animation, before returning to Idle. Reset sets Idle and then subtracts StartDelay from mTimer.
 * The attack, visibility and selection boxes are moved relative to Position, turned by TurnRect,
 * then moved back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System.FSM;
using Paris.Game.Data;
using Paris.Game.Actor.Projectiles;
using System.ComponentModel;
using Paris.AnimationData;

namespace Paris.Game.Actor.Objects
{
    class HazardSpout : Hazard
    {
        #region Constants

        /// <summary>
        /// First animation index of the spout sequence: 3 is the start, 4 is the hold and 5 is the
        /// end.
        /// </summary>
        private const int ANIMATION_COUNT = 3;

        #endregion
        #region Types

        protected enum HazardSpoutStates
        {
            Idle,
            Spout,
            Count,
            /// <summary>
            /// Custom equals Count (2), so subclasses can number extra states after Idle and Spout.
            /// </summary>
            Custom = Count
        };

        /// <summary>
        /// The value times PiOver2 gives the sprite rotation: Up 0, Right π/2, Down π, Left 3π/2.
        /// </summary>
        public enum Directions
        {
            Up = 0,
            Right = 1,
            Down = 2,
            Left = 3
        };

        #endregion

        /// <summary>
        /// Shared by both states: Idle counts toward SpoutDelay and Spout counts the hold time.
        /// </summary>
        protected float mTimer;

        protected Directions mDirection;

        /// <summary>
        /// This FSM is separate from any base-class FSM. Init adds its states in the same order as
        /// the HazardSpoutStates values passed to SetState and ChangeState.
        /// </summary>
        protected FSM mFsm = new FSM();

        public override bool HasDynamicBoxes
        {
            get
            {
                // Boxes change with the current animation and with Direction, so they are reported
                // as dynamic.
                return true;
            }
        }

        #region Tweakables

        [Category("Instance"), Description("Direction where "),GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Directions Direction
        {
            get { return mDirection; }
            set { 
                mDirection = value;
                // The rotation is refreshed at once, so a changed direction is drawn without
                // waiting for a state change.
                UpdateAnimationRotation();
            }
        }

        [Category("Class"), Description("Delay between 2 spouts."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float SpoutDelay { get; set; }

        [Category("Class"), Description("Spout duration."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float SpoutDuration { get; set; }

        [Category("Instance"), Description("Delay added to the first idle timer."), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float StartDelay { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public HazardSpout()
        {
            SpoutDelay = 2.0f;
            SpoutDuration = 2.0f;
        }

        #endregion

        #region Virtual Public Methods

        /// <summary>
        /// Init
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Init must run before Reset and Tick, because the states are only added here.
            mFsm.Init();

            mFsm.AddState(new FSM.State(StateIdle));
            mFsm.AddState(new FSM.State(StateSpout));
        }

        /// <summary>
        /// Uninit
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();

            mFsm.Uninit();
        }


        #region Render Methods

        /// <summary>
        /// Render
        /// </summary>
        public override void Render()
        {
            base.Render();
            mFsm.Render();
        }

        #endregion

        /// <summary>
        /// Reset
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            mFsm.Render();
            mFsm.SetState((byte)HazardSpoutStates.Idle);
            // StartDelay is subtracted after Idle is set, so a positive value lengthens the first
            // wait.
            mTimer -= StartDelay;
        }

        /// <summary>
        /// Tick
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // The FSM ticks after the base tick, so state logic sees this frame's base update.
            mFsm.Tick(deltaTime);
        }

        #region Editor Methods

        /// <summary>
        /// RenderEditor
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();
        }

        #endregion

        #region Getters / Setters

        public override Rectangle GetVisibilityZone()
        {
            var ret = base.GetVisibilityZone();
            ret = ParisMath.OffsetExt(ret, -Position);
            // Turned the same way as the attack box so the zone covers the rotated sprite.
            return ParisMath.OffsetExt(TurnRect(ret, mDirection), Position);
        }

        #endregion

        #endregion

        protected void UpdateAnimationRotation()
        {
            Animator.Rotation = (int)mDirection * MathHelper.PiOver2;
        }

        #region Public Overiden Methods

        public override Rectangle GetAttackBox()
        {
            var ret = Animator.GetAttackBox();
            ret = ParisMath.OffsetExt(ret, -Position);
            return ParisMath.OffsetExt(TurnRect(ret, Direction), Position);
        }

        public override Rectangle GetSelectionZone()
        {
            // The selection zone is built from the base visibility zone and turned by Direction.
            var ret = base.GetVisibilityZone();
            ret = ParisMath.OffsetExt(ret, -Position);
            return ParisMath.OffsetExt(TurnRect(ret, Direction), Position);
        }

        #endregion


        /// <summary>
        /// Turns a box given relative to the origin by quarter turns, following mDirection. For
        /// example, Right maps X=2, Y=-10, W=4, H=10 to X=0, Y=2, W=10, H=4. Left maps the same box
        /// to X=-10, Y=-6, W=10, H=4.
        /// </summary>
        protected Rectangle TurnRect(Rectangle rect, Directions dir)
        {
            var ret = rect;
            Rectangle realAttBox = ret;
            switch (mDirection)
            {
                case Directions.Up:
                    break;
                case Directions.Right:
                    ret.Width = realAttBox.Height;
                    ret.Height = realAttBox.Width;
                    ret.X = -realAttBox.Y - realAttBox.Height;
                    ret.Y = realAttBox.X;
                    break;
                case Directions.Down:
                    // A half turn mirrors the box on both axes; width and height stay unchanged.
                    ret.X = -ret.X - ret.Width;
                    ret.Y = -ret.Y - ret.Height;
                    break;
                case Directions.Left:
                    ret.Width = realAttBox.Height;
                    ret.Height = realAttBox.Width;
                    ret.X = realAttBox.Y;
                    ret.Y = -realAttBox.X - realAttBox.Width;
                    break;
            }
            return ret;
        }

        #region States Methods

        public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    mTimer = 0;
                    // The animator is hidden and paused between spouts, so nothing is drawn or
                    // advanced while idle.
                    Animator.CurrentAnimation = (int)PistonAnimList.Idle;
                    Animator.Visible = false;
                    Animator.Paused = true;
                    UpdateAnimationRotation();
                    break;
                case FSM.StateStep.Tick:
                    mTimer += deltaTime;
                    // For example, with SpoutDelay 2 the state changes on the first tick where the
                    // summed deltaTime passes 2 seconds.
                    if (mTimer > SpoutDelay)
                    {
                        mFsm.ChangeState((byte)HazardSpoutStates.Spout);
                    }
                    break;
                default:
                    break;
            }
        }

        public virtual void StateSpout(FSM.StateStep stateStep, float deltaTime)
        {
            int animationOffset = ANIMATION_COUNT;
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = animationOffset;
                    Animator.Visible = true;
                    Animator.Paused = false;
                    UpdateAnimationRotation();
                    mTimer = 0;
                    break;
                case FSM.StateStep.Tick:
                    {
                        int stateIdleUp = animationOffset + 1;
                        // The hold animation is ended by the timer rather than by Finished.
                        if (Animator.CurrentAnimation == stateIdleUp)
                        {
                            if (mTimer > SpoutDuration)
                            {
                                ++Animator.CurrentAnimation;
                                UpdateAnimationRotation();
                            }
                            else
                            {
                                mTimer += deltaTime;
                            }
                        }
                        else if (Animator.Finished)
                        {
                            if (Animator.CurrentAnimation == animationOffset)
                            {
                                ++Animator.CurrentAnimation;
                                UpdateAnimationRotation();
                            }
                            else if (Animator.CurrentAnimation - animationOffset == 2)
                            {
                                mFsm.ChangeState((byte)HazardSpoutStates.Idle);
                            }
                        }
                    } break;
                default:
                    break;
            }
        }

        #endregion
    }
}
