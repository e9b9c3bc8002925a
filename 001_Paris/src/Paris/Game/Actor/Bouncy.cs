#region using statements

using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Data;
using Paris.System.FSM;

#endregion

namespace Paris.Game.Actor
{
    /// <summary>
    /// Bouncy enemies.
    /// </summary>
    public class Bouncy : Enemy
    {
        private const float TURN_DURATION = 0.12f;                          // How long to show the turning frame

        private const byte STATE_IDLE = 0;                                  // Idle state of the base state machine

        private bool faceDownOnStart;

        private float turnTimer;

        private float dropBulletTimer;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Bouncy()
        {
        }

        #region Properties

        /// <summary>
        /// Gets or sets the acceleration.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("The rate at which this enemy accelerates.")]
        public float Acceleration
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("The speed this enemy moves.")]
        public float Speed
        {
            get;
            set;
        }

        /// <summary>
        /// Decides the vertical facing position on start
        /// </summary>
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)] 
        [Description("Decides the vertical facing position on start")]
        public bool FaceDownOnStart
        {
            get { return faceDownOnStart; }
            set { faceDownOnStart = value; }
        }

        /// <summary>
        /// Ghost variant
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Is Ghost Variant ?")]
        public bool IsGhost
        {
            get;
            set;
        }

        /// <summary>
        /// Delay before a bullet is dropped from this enemy (Ghost variant only)
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Delay between bullet drop in Ghost variant")]
        public float DropBulletDelay
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // If this is a ghost we need a bullet pool to dispatch them
            if (IsGhost)
                GameObjectPoolManager.Singleton.AddPool("Bullets\\GhostBouncy", 1);
        }

        /// <summary>
        /// Resets the instance to its initial state. This is called when the instance is
        /// created or a previous object is recycled.
        /// The instance should be ready to <see cref="Activate"/> after being reset.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // Signs from the two start flags pick the diagonal, so Speed must be non-negative. For
            // example, Speed 50 with FaceRightOnStart false and FaceDownOnStart true gives (-50,
            // 50, 0).
            BodyComponent.Displacement.MaxSpeed = new Vector3((FaceRightOnStart ? 1 : -1), (FaceDownOnStart ? 1 : -1), 0) * Speed;
            // Starting at full speed means the enemy moves at once instead of ramping up from
            // zero.
            BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
            // Acceleration is kept positive on both axes. Direction comes only from the sign of
            // MaxSpeed, which the bounce code flips.
            BodyComponent.Displacement.Acceleration = new Vector3(1, 1, 0) * Acceleration;

            // Reset forces Idle so a recycled instance restarts its bounce and drop timers through
            // the Enter step.
            fsm.SetState(STATE_IDLE);
        }

        /// <summary>
        /// Called each frame in State <b>Idle</b>. 
        /// </summary>
        /// <param name="stateStep"></param>
        /// <param name="deltaTime"></param>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = 0;
                    turnTimer = 0f;

                    if (IsGhost)
                        dropBulletTimer = DropBulletDelay;

                    break;

                case FSM.StateStep.Execute:
                    // Facing follows the target horizontal direction rather than the current
                    // speed, so the sprite flips the moment a bounce reverses MaxSpeed.
                    Animator.HorizontalFlipped = BodyComponent.Displacement.MaxSpeed.X < 0.0f;

                    // Do turning animation timer
                    if (turnTimer > 0)
                    {
                        turnTimer -= deltaTime;

                        // Animation 1 is the turn frame set on a side bounce, and animation 0
                        // comes back once TURN_DURATION has passed.
                        if (turnTimer <= 0)
                            Animator.CurrentAnimation = 0;
                    }

                    // If this is a ghost variant, then need to drop bullets
                    if (IsGhost)
                    {
                        dropBulletTimer -= deltaTime;

                        // Only one bullet is dropped per frame even if deltaTime overshoots
                        // several delays. With a DropBulletDelay of zero or less, a bullet is
                        // dropped every frame.
                        if (dropBulletTimer <= 0)
                        {
                            // Zero offset and zero velocity leave the bullet where the enemy is.
                            // The GhostBouncy pool created in Init must exist for this to work.
                            Shoot(Vector3.Zero, Vector3.Zero, ProjectileSettingType.GhostBouncyBullet);
                            // The timer is reset to the full delay instead of adding it to the
                            // leftover, so any time overshot is dropped.
                            dropBulletTimer = DropBulletDelay;
                        }
                    }

                    // If we touched the sides of the screen
                    if (BodyComponent.PlayfieldCollision.X != 0
                        && Math.Sign(BodyComponent.PlayfieldCollision.X) != Math.Sign(BodyComponent.Displacement.MaxSpeed.X))
                    {
                        // Change motion
                        BodyComponent.Displacement.Speed *= new Vector3(-0.1f, 1.0f, 1.0f);
                        // The comparison of signs stops the enemy from flipping again while it is
                        // still touching the same edge. Once MaxSpeed points away from the wall,
                        // the check fails until it reaches the other side.
                        BodyComponent.Displacement.MaxSpeed *= new Vector3(-1.0f, 1.0f, 1.0f);

                        // Do turn animation
                        Animator.CurrentAnimation = 1;
                        // A second side bounce during the turn restarts the 0.12 second turn
                        // frame.
                        turnTimer = TURN_DURATION;
                    }

                    // If we touched the top or bottom of the screen
                    if (BodyComponent.PlayfieldCollision.Y != 0
                        && Math.Sign(BodyComponent.PlayfieldCollision.Y) != Math.Sign(BodyComponent.Displacement.MaxSpeed.Y))
                    {
                        // Change motion
                        BodyComponent.Displacement.Speed *= new Vector3(1.0f, -0.7f, 1.0f);
                        // The current vertical speed is reversed and cut to 70%, then acceleration
                        // builds it back toward the flipped MaxSpeed. This gives a softer bounce
                        // than the 10% kept on a side hit.
                        BodyComponent.Displacement.MaxSpeed *= new Vector3(1.0f, -1.0f, 1.0f);
                    }
                    break;
            }
        }

        /// <summary>
        /// Logic executed on dead moment.
        /// </summary>
        /// <param name="stateStep"></param>
        /// <param name="deltaTime"></param>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Enter)
            {
                // Zeroing both values keeps the hidden body from drifting while the base dead
                // logic runs.
                BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                // The sprite is hidden and an explosion stands in for it, so no death animation
                // plays.
                Animator.Visible = false;

                GameFX.Spawn(GameFX.Types.Explosion, Position);
            }
        }

        #endregion
    }
}
