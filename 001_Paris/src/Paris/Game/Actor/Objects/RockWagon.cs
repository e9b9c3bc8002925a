/*
 * A moving platform that drops a large rock when its attached pull ring is pulled. Reset spawns
 * the ring from the pool registered in Init and links it back to the wagon; the ring can then call
 * PullOpen, which only raises a flag. A second state machine, ticked and rendered after the base
 * platform, plays the opening animation, spawns the rock and briefly halts movement. After
 * ReloadDelay it revives the ring and returns to Idle. In the editor no ring is spawned, and a
 * preview animation is drawn at the attachment point instead.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine.Graphics.Animations;
using Paris.System.FSM;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Paris.Engine.Scene;

namespace Paris.Game.Actor.Objects
{
    public class RockWagon : Platform
    {
        /// <summary>
        /// Values match the order in which AddStates registers the secondary handlers, so Idle is 0
        /// and Opened is 1.
        /// </summary>
        public enum SecondaryStates { Idle, Opened };

        /// <summary>
        /// Spawned from the pool on every non-editor Reset; in editor mode it is not spawned and
        /// only the preview is used.
        /// </summary>
        RockWagonPullRing pullRing;
        /// <summary>
        /// Runs beside the inherited platform state machine and drives the open and reload cycle
        /// separately from movement.
        /// </summary>
        private FSM secondaryFSM = new FSM();
        private AnimatedObject2d pullRingPreview = new AnimatedObject2d();

        /// <summary>
        /// Set by PullOpen and read by the Idle state; entering Idle clears it, so a pull made
        /// while the wagon is opened is discarded.
        /// </summary>
        private bool shouldOpen;
        /// <summary>
        /// Seconds since the wagon opened, checked against both OpenPauseDuration and ReloadDelay.
        /// </summary>
        private float reloadTimer;

        public RockWagon()
        {
            OpenPauseDuration = 0.5f;
            RockDamage = 10.0f;
        }

        /// <summary>
        /// Shared anchor for spawning the real ring and drawing the editor preview, so both sit at
        /// RingOffset from the wagon.
        /// </summary>
        public override Vector3 ChildAttachmentPosition
        {
            get { return Position + RingOffset; }
        }

        [Category("Class")]
        [Description("Offset of the ring object that is attached to this wagon")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Vector3 RingOffset
        {
            get;
            set;
        }

        [Category("Class")]
        [Description("Time before the next rock can be pulled.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float ReloadDelay
        {
            get;
            set;
        }


        [Category("Class")]
        [Description("Damage that this rock deals.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Vector3 RockOffset
        {
            get;
            set;
        }

        [Category("Class")]
        [Description("Duration to pause movement when first opened.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float OpenPauseDuration
        {
            get;
            set;
        }

        [Category("Class")]
        [Description("Damage that this rock deals.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float RockDamage
        {
            get;
            set;
        }

        public RockWagonPullRing PullRing
        {
            get
            {
                return pullRing;
            }
        }

        public override void Init()
        {
            base.Init();

            // The ring pool must exist before Reset spawns from it, so Init has to run before the
            // first Reset.
            GameObjectPoolManager.Singleton.AddPool("Objects\\Platforms\\RockWagon\\RockWagonPullRing", 1);

            if (ContextManager.Singleton.EditorMode)
            {
                pullRingPreview.AnimationSetPath = Animator.AnimationSetPath;
                pullRingPreview.Init();
            }
        }

        public override void Reset()
        {
            base.Reset();

            secondaryFSM.SetState((byte)SecondaryStates.Idle);
            Animator.CurrentAnimation = 0;
            shouldOpen = false;
            reloadTimer = 0.0f;

            if (!ContextManager.Singleton.EditorMode)
            {
                // The position is assigned again after spawning, and Link gives the ring a
                // reference back to this wagon.
                pullRing = GameObjectPoolManager.Singleton.SpawnObject(
                    "Objects\\Platforms\\RockWagon\\RockWagonPullRing", 
                    ChildAttachmentPosition, 
                    false, false) as RockWagonPullRing;

                pullRing.Position = ChildAttachmentPosition;
                pullRing.Link = this;
            }
            else
            {
                pullRingPreview.Reset();
            }
        }

        protected override void AddStates()
        {
            base.AddStates();

            secondaryFSM.AddState(new FSM.State(SecondaryStateIdle));
            secondaryFSM.AddState(new FSM.State(SecondaryStateOpened));
        }

        /// <summary>
        /// Opening waits for the next secondary tick in Idle.
        /// </summary>
        public void PullOpen()
        {
            shouldOpen = true;
        }

        public override void Render()
        {
            base.Render();

            secondaryFSM.Render();

            // Preview pull ring in editor
            if (ContextManager.Singleton.EditorMode)
            {
                // The preview is forced to animation 5 and placed again every frame, so it follows
                // the wagon while it is moved in the editor.
                pullRingPreview.CurrentAnimation = 5;
                pullRingPreview.SetPosition(ChildAttachmentPosition);
                pullRingPreview.Render();
            }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            secondaryFSM.Tick(deltaTime);
        }

        public void SecondaryStateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = 0;
                    shouldOpen = false;
                    break;
                case FSM.StateStep.Tick:
                    if (shouldOpen)
                    {
                        // The first tick after a pull starts animation 3, and the state changes
                        // only once that animation reports Finished.
                        if (Animator.CurrentAnimation != 3)
                        {
                            Animator.CurrentAnimation = 3;
                        }
                        else if (Animator.Finished)
                        {
                            secondaryFSM.ChangeState((byte)SecondaryStates.Opened);
                        }
                    }
                    break;
            }
        }

        public void SecondaryStateOpened(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = 2;
                    reloadTimer = 0;
                    // Movement is paused while the wagon opens and is turned back on in Tick once
                    // OpenPauseDuration has passed.
                    BodyComponent.Displacement.Enabled = false;

                    Vector3 speed = BodyComponent.Displacement.Enabled ? BodyComponent.Displacement.Speed : Vector3.Zero;
                    // The rock spawns at RockOffset from the wagon, mirrored by
                    // ParisMath.InvertFacing according to whether speed.X is positive, falls with
                    // PlayerSettings.GRAVITY_MAX and deals RockDamage credited to the wagon.
                    Rock rock = Rock.Spawn(null, RockTypes.Large, Position + ParisMath.InvertFacing(new Vector3(RockOffset.X, RockOffset.Y, RockOffset.Z), speed.X > 0), speed, PlayerSettings.GRAVITY_MAX, new DamageInfo(this, RockDamage, DamageFlag.None), true);
                    // Gives the rock a constant acceleration of 60 on X on top of the normal
                    // gravity acceleration on Y.
                    rock.BodyComponent.Displacement.Acceleration = new Vector3(60, PlayerSettings.GRAVITY_ACCEL.Y, 0);
                    break;
                case FSM.StateStep.Tick:
                    reloadTimer += deltaTime;

                    // Example: with OpenPauseDuration 0.5 and ReloadDelay 2, movement resumes once
                    // more than 0.5 s has passed, and the reload starts once more than 2 s has
                    // passed.
                    if (reloadTimer > OpenPauseDuration)
                    {
                        BodyComponent.Displacement.Enabled = true;
                    }

                    // With ReloadDelay zero or below, the wagon stays opened and the ring is never
                    // revived. Otherwise the first qualifying tick switches to animation 1, and
                    // the next tick revives the ring and returns to Idle without waiting for that
                    // animation to finish.
                    if (ReloadDelay > 0 && reloadTimer > ReloadDelay)
                    {
                        if (Animator.CurrentAnimation != 1)
                        {
                            Animator.CurrentAnimation = 1;
                        }
                        else
                        {
                            pullRing.Revive();
                            secondaryFSM.ChangeState((byte)SecondaryStates.Idle);
                        }
                    }
                    break;
            }
        }
    }
}
