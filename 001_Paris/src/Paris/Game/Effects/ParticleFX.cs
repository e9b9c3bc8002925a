/*
 * A particle effect built on FX. Each tick it moves the particle away from InitialPosition along
 * the direction given by Angle, pushing each axis's speed toward a maximum and turning Angle by an
 * angular speed. It dies when its time limit passes or when its animation has looped enough times.
 * It draws two layers, a background animator placed at an offset and the main Animator, optionally
 * wrapped around the screen for parallax or placed relative to a camera. Over the last
 * FadeOutDuration seconds it fades out the main layer. Reset rolls a new time limit between
 * TimeLimitMin and TimeLimitMax and restores the start speeds, so the editor-set properties must
 * be assigned before Reset. Once dead, it hides the background, switches to DeathAnimation when
 * one is set, and deactivates once IsFinished holds.
 */
using System;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics;
using Paris.Engine.Audio;

namespace Paris.Game.Effects
{
    public class ParticleFX : FX
    {
        public ParticleFX()
            : base()
        {
            // The background layer is a separate animator; Init later gives it the same animation
            // set as the main one.
            BackgroundAnimator = new AnimatedObject2d();
            this.Tint = Color.White;
            this.BackgroundTint = Color.White;
        }

        public AnimatedObject2d BackgroundAnimator
        {
            get;
            private set;
        }

        /// <summary>
        /// This offset is added to Position only for the background layer, never for the main
        /// Animator.
        /// </summary>
        public Vector3 BackgroundAnimatorOffset
        {
            get;
            set;
        }

        public Color Tint
        {
            get;
            set;
        }

        public Color BackgroundTint
        {
            get;
            set;
        }

        /// <summary>
        /// Reset sets this to -1, meaning there is no death animation, which makes IsFinished true
        /// as soon as IsDead is set.
        /// </summary>
        public int DeathAnimation
        {
            get;
            set;
        }

        /// <summary>
        /// Sets or gets the GameObject2d to check as the current camera.
        /// </summary>
        public GameObject2d Camera
        {
            get;
            set;
        }

        /// <summary>
        /// This is the accumulated offset from InitialPosition; Tick recomputes Position from it
        /// every frame.
        /// </summary>
        public Vector3 Displacement
        {
            get;
            set;
        }

        /// <summary>
        /// Angle is the direction of travel passed to ParisMath.Vector3FromAngle. The menu spawner
        /// sets it as a fraction of TwoPi, and AngularSpeed advances it each tick.
        /// </summary>
        public float Angle
        {
            get;
            set;
        }

        /// <summary>
        /// X drives movement axis 0 and Y drives axis 1; each axis accelerates independently toward
        /// MovementMaxSpeed.
        /// </summary>
        public Vector2 Speed
        {
            get;
            set;
        }

        private float AngularSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// Seconds accumulated from deltaTime since the last Reset.
        /// </summary>
        private float timer;

        private float timeLimit;
        /// <summary>
        /// Cached as TimeLimit minus FadeOutDuration. For example, a limit of 2 with a fade of 0.5
        /// starts the fade at 1.5.
        /// </summary>
        private float fadeOutStartTime;

        /// <summary>
        /// Counts the ticks on which the Animator reported finished; it is compared with
        /// AnimationLoopCount.
        /// </summary>
        private int animationLoops;

        public float TimeLimit
        {
            get { return timeLimit; }
            set
            {
                timeLimit = value;
                // FadeOutDuration is read only here, so changing it later does not move the fade
                // start until TimeLimit is assigned again.
                fadeOutStartTime = TimeLimit - FadeOutDuration;
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Description("The minimum time duration for the whole particle effect to stay.")]
        [global::System.ComponentModel.Category("Class")]
        public float TimeLimitMin
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("The maximum time duration for the whole particle effect to stay.")]
        public float TimeLimitMax
        {
            get;
            set;
        }

        /// <summary>
        /// The duration for fading the particle out. Finishes the fade at the time limit
        /// </summary>
        [global::System.ComponentModel.Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Description("The duration for fading the particle out. Finishes the fade at the time limit")]
        public float FadeOutDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Description("The number of times the animation is allowed to loop, 0 = infinite.")]
        [global::System.ComponentModel.Category("Class")]
        public int AnimationLoopCount
        {
            get;
            set;
        }

        [global::System.ComponentModel.Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Description("The starting speed for this particle.")]
        public Vector2 MovementStartSpeed
        {
            get;
            set;
        }

        [global::System.ComponentModel.Description("The maximum speed for this particle.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Category("Class")]
        public Vector2 MovementMaxSpeed
        {
            get;
            set;
        }

        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("The accceleration to apply to this particle.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        public Vector2 MovementAcceleration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Description("Rotation to apply to the particle's displacement. (Allows rotated/oblique ellipse-shaped movement paths.)")]
        [global::System.ComponentModel.Category("Class")]
        public float MovementRotation
        {
            get;
            set;
        }

        [global::System.ComponentModel.Description("The starting angular speed to apply to this particle.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Category("Class")]
        public float AngularStartSpeed
        {
            get;
            set;
        }

        [global::System.ComponentModel.Description("The maximum angular speed to apply to this particle.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Category("Class")]
        public float AngularMaxSpeed
        {
            get;
            set;
        }

        [global::System.ComponentModel.Description("The angular acceleration to apply to this particle.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Category("Class")]
        public float AngularAcceleration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Description("Allow wrapping to the camera position.")]
        [global::System.ComponentModel.Category("Class")]
        public bool IsParallaxWrapped
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Description("Force to be camera relative when spawned in HUD.")]
        [global::System.ComponentModel.Category("Class")]
        public bool ForceCameraRelative
        {
            get;
            set;
        }

        [global::System.ComponentModel.Description("Speed that these particles should shift relative to the camera.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Sprite)]
        [global::System.ComponentModel.Category("Class")]
        public float ParallaxFactor
        {
            get;
            set;
        }

        public bool IsDead
        {
            get;
            set;
        }

        public virtual bool IsFinished
        {
            get
            {
                // A dead particle counts as finished either immediately when there is no death
                // animation, or once the death animation is playing and has finished.
                return IsDead && (DeathAnimation < 0 || (Animator.CurrentAnimation == DeathAnimation && DeathAnimation >= 0 && Animator.Finished));
            }
        }

        public override void Init()
        {
            base.Init();
            // Both layers load from the same animation set path, so background animation indices
            // refer to that same set.
            BackgroundAnimator.AnimationSetPath = AnimationSet;
            BackgroundAnimator.Init();
        }

        public override void Reset()
        {
            base.Reset();

            BackgroundAnimator.Reset();
            BackgroundAnimator.Visible = false;
            BackgroundAnimatorOffset = Vector3.Zero;

            Tint = Color.White;
            BackgroundTint = Color.White;
            DeathAnimation = -1;

            Camera = null;
            Displacement = Vector3.Zero;
            Angle = 0;

            timer = 0;
            // Assigning through the property also recomputes fadeOutStartTime from the current
            // FadeOutDuration.
            TimeLimit = ParisMath.GetRandom(TimeLimitMin, TimeLimitMax);

            // The start speed is restored here because callers may have scaled Speed after
            // spawning.
            Speed = MovementStartSpeed;
            AngularSpeed = AngularStartSpeed;

            animationLoops = 0;

            IsDead = false;
        }

        public override void Uninit()
        {
            base.Uninit();

            if (BackgroundAnimator != null)
            {
                BackgroundAnimator.Uninit();
            }
        }

        /// <summary>
        /// This is a floor-based modulo, so for a positive b the result lies in [0, b) even when a
        /// is negative. For example, Mod(-10, 320) gives 310, whereas -10 % 320 would give -10.
        /// </summary>
        static float Mod(float a, float b)
        {
            return a - (float)Math.Floor(a / b) * b;
        }

        public override void Render()
        {
            if (IsParallaxWrapped)
            {
                Vector3 oldCameraPosition = Vector3.Zero;

                if (Camera != null)
                {
                    oldCameraPosition = Camera.Position;
                }

                // Both layers are wrapped into the screen rectangle after subtracting the camera
                // position scaled by ParallaxFactor. For example, X = 100 with camera X = 400 and
                // a factor of 0.5 gives -100, which wraps to the screen width minus 100.
                Vector3 animatorPos1 = new Vector3(Mod(Position.X + BackgroundAnimatorOffset.X - oldCameraPosition.X * ParallaxFactor, Constants.GAME_SCREENSIZE.X),
                                                   Mod(Position.Y + BackgroundAnimatorOffset.Y - oldCameraPosition.Y * ParallaxFactor, Constants.GAME_SCREENSIZE.Y),
                                                   0);
                BackgroundAnimator.SetPosition(animatorPos1);
                Vector3 animatorPos2 = new Vector3(Mod(Position.X - oldCameraPosition.X * ParallaxFactor, Constants.GAME_SCREENSIZE.X),
                                                   Mod(Position.Y - oldCameraPosition.Y * ParallaxFactor, Constants.GAME_SCREENSIZE.Y),
                                                   0);
                Animator.SetPosition(animatorPos2);
            }
            else if (ForceCameraRelative)
            {
                Vector3 oldCameraPosition = Vector3.Zero;
                if (Camera != null)
                {
                    oldCameraPosition = Camera.Position;
                }

                // In camera-relative mode, the camera position is subtracted from both layers
                // without any wrapping.
                BackgroundAnimator.SetPosition(Position + BackgroundAnimatorOffset - oldCameraPosition);
                Animator.SetPosition(Position - oldCameraPosition);
            }
            else
            {
                // In the default case only the background layer is positioned here; the main
                // Animator's placement is left to base.Render.
                BackgroundAnimator.SetPosition(Position + BackgroundAnimatorOffset);
            }

            BackgroundAnimator.AnimColor = BackgroundTint;
            Animator.AnimColor = Tint;
            // The background layer is drawn here at the PickupFX priority, before the fade block
            // below and before base.Render draws the main layer.
            BackgroundAnimator.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.PickupFX));

            if (timer >= fadeOutStartTime && FadeOutDuration > 0.0f)
            {
                // The ratio falls linearly from 1 at the fade start to 0 at TimeLimit. For
                // example, a fade start of 1.5, a duration of 0.5 and a timer of 1.75 give 0.5.
                float fadeLengthRatio = 1.0f - (timer - fadeOutStartTime) / FadeOutDuration;

                BackgroundAnimator.AnimColor = new Color(BackgroundTint, fadeLengthRatio);
                Animator.AnimColor = new Color(Tint, fadeLengthRatio);
            }

            base.Render();
        }

        private void UpdateMovementAxis(int index, Vector3 direction, float deltaTime)
        {
            // The sign of the remaining gap times the absolute acceleration pushes the speed
            // toward the maximum from either side. For example, max 100, speed 80 and acceleration
            // 50 give +50, so with a deltaTime of 0.1 the speed becomes 85.
            float speedFactor = Math.Sign(MovementMaxSpeed.Get(index) - Speed.Get(index)) * Math.Abs(MovementAcceleration.Get(index));

            Vector2 newSpeed = Speed;
            Vector3 newDisplacement = Displacement;

            ParisTypeExtensions.Set(ref newSpeed, index, newSpeed.Get(index) + speedFactor * deltaTime);

            // Overshooting the maximum in the direction of travel is clamped. When the speed
            // already equals the maximum, the factor is 0 and the speed stays put.
            if ((speedFactor > 0 && newSpeed.Get(index) > MovementMaxSpeed.Get(index)) || (speedFactor < 0 && newSpeed.Get(index) < MovementMaxSpeed.Get(index)))
            {
                ParisTypeExtensions.Set(ref newSpeed, index, MovementMaxSpeed.Get(index));
            }

            // Displacement on this axis grows by speed times the matching component of the
            // direction vector.
            ParisTypeExtensions.Set(ref newDisplacement, index, newDisplacement.Get(index) + newSpeed.Get(index) * direction.Get(index) * deltaTime);

            // Vector2 and Vector3 are value types, so the local copies are modified and then
            // written back through the properties.
            Speed = newSpeed;
            Displacement = newDisplacement;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            BackgroundAnimator.Tick(deltaTime);

            if (!IsDead)
            {
                Vector3 direction = ParisMath.Vector3FromAngle(Angle);

                // Only X and Y are integrated; the Z component of Displacement is never changed
                // here.
                for (int axis = 0; axis < 2; ++axis)
                {
                    UpdateMovementAxis(axis, direction, deltaTime);
                }

                if (MovementRotation != 0)
                {
                    // MovementRotation is in degrees and is converted to radians. The whole
                    // displacement is rotated about InitialPosition, which turns the path into an
                    // oblique one.
                    Position = InitialPosition + Vector2.Transform(Displacement.ToVector2(), Matrix.CreateRotationZ(MovementRotation * MathHelper.Pi / 180.0f)).ToVector3();
                }
                else
                {
                    Position = InitialPosition + Displacement;
                }

                // The angular speed follows the same rule as the linear axes: it approaches
                // AngularMaxSpeed from either side and is clamped on overshoot.
                float angularSpeedFactor = Math.Sign(AngularMaxSpeed - AngularSpeed) * Math.Abs(AngularAcceleration);

                AngularSpeed += angularSpeedFactor * deltaTime;

                if ((angularSpeedFactor > 0 && AngularSpeed > AngularMaxSpeed) || (angularSpeedFactor < 0 && AngularSpeed < AngularMaxSpeed))
                {
                    AngularSpeed = AngularMaxSpeed;
                }

                Angle += AngularSpeed * deltaTime;
            }

            // Each tick on which the animator reports finished counts as one loop. An
            // AnimationLoopCount of 0 never kills the particle through looping.
            if (Animator.Finished)
            {
                animationLoops++;

                if (AnimationLoopCount > 0 && animationLoops >= AnimationLoopCount)
                {
                    IsDead = true;
                }
            }

            timer += deltaTime;


            // The time limit kills the particle regardless of loop count, so it stays alive at
            // most TimeLimit seconds.
            if (timer >= TimeLimit)
            {
                IsDead = true;
            }

            if (IsDead)
            {
                BackgroundAnimator.Visible = false;

                // The death animation is switched in only once, so it is not restarted on every
                // tick while the particle is dead.
                if (DeathAnimation >= 0 && Animator.CurrentAnimation != DeathAnimation)
                {
                    Animator.CurrentAnimation = DeathAnimation;
                }
            }

            if (IsFinished)
            {
                // The particle deactivates only after death and, when there is one, after the
                // death animation has finished.
                Active = false;
            }
        }
    }
}
