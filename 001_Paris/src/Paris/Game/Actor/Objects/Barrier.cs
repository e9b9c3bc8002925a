/*
 * Defines a hookable bubble barrier that is drawn as two layered animations and driven by a
 * two-state machine. Resetting the barrier or changing whether it is hookable restarts both layers
 * on an inflate clip; StateIdle then moves them to idle loops once that clip ends. When the
 * barrier is hookable, a hook that touches it gets a message, and the HookPullEnd reply kills the
 * barrier. Death plays a pop clip and spawns a pooled effect, then deactivates the barrier and
 * asks a linked Character to kill all its barriers. Freeze, flash and fade-in timers share Tick,
 * and Render turns them into alpha values.
 */
namespace Paris.Game.Actor.Objects
{
    using Paris;
    using Paris.Damage;
    using Paris.Engine;
    using Paris.Engine.Audio;
    using Paris.Engine.Graphics;
    using Paris.Engine.Graphics.Animations;
    using Paris.Engine.Messaging;
    using Paris.Engine.Physic;
    using Paris.Engine.Scene;
    using Paris.System.FSM;
    using global::System;
    using global::System.ComponentModel;
    using global::System.Runtime.CompilerServices;
    using Microsoft.Xna.Framework;

    public class Barrier : Actor2d, IFreezable
    {
        public const string ANIMATION_SET_PATH = @"2d\Animations\GameObjects\Objects\Barrier\Barrier";
        /// <summary>
        /// Second animation layer drawn just above the main animator. Init gives it the same
        /// animation set, and Render draws it with the foreground's current frame ID so the two
        /// layers stay in step.
        /// </summary>
        private AnimatedObject2d backgroundAnim = new AnimatedObject2d();
        /// <summary>
        /// Invoked on HookPullEnd before Kill, so subscribers run while the barrier is still in its
        /// previous state.
        /// </summary>
        public Action OnBubblePop;
        public static readonly string[] PROJECT_TEMPLATES = new string[] { @"Objects\Barrier\BarrierSmall", @"Objects\Barrier\BarrierMedium" };
        /// <summary>
        /// Indexed by (int)BarrierSize, so entries follow the BarrierSizes order: Small is 0 and
        /// Medium is 1.
        /// </summary>
        public static readonly string[] POP_EFFECT_TEMPLATES = new string[] { @"FX\ParticlePatternBubble", @"FX\ParticlePatternBubble" };
        private float flashDuration;
        private float flashTimer;
        private float freezeTimer;
        private float fadeInDuration;
        private float fadeInTimer;
        private bool vulnerableToHook;

        public Barrier()
        {
            // Goes through the property setter, so ApplyBarrierSettings runs here as well.
            this.VulnerableToHook = false;
        }

        public virtual void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    // A barrier that is not hookable skips the pop: no pop clip, no effect, and
                    // EXECUTE does not wait for an animation.
                    if (this.vulnerableToHook)
                    {
                        base.Animator.CurrentAnimation = GetAnimByBarrierSize(this.BarrierSize, 4, 1);
                        this.backgroundAnim.Visible = false;
                        GameObjectPoolManager.Singleton.SpawnObject(POP_EFFECT_TEMPLATES[(int) this.BarrierSize], base.Position, false, false);
                    }
                    if (base.BodyComponent != null)
                    {
                        base.BodyComponent.Enabled = false;
                        // The collision manager is told about every change to Enabled so the new
                        // body state takes effect.
                        Scene2d.Active.CollisionManager.InvalidateRigidBody(base.BodyComponent);
                    }
                    break;

                case FSM.StateStep.EXECUTE:
                    // Waits on the pop clip chosen in ENTER; a hookable barrier stays alive until
                    // that clip has finished.
                    if (this.vulnerableToHook && !base.Animator.Finished)
                    {
                        break;
                    }
                    // Only a linked Character gets the KillAllBarriers call; other link types are
                    // just cleared.
                    if ((base.Link != null) && (base.Link is Character))
                    {
                        ((Character) base.Link).KillAllBarriers();
                    }
                    base.Link = null;
                    this.Active = false;
                    break;
            }
        }

        public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    break;

                case FSM.StateStep.EXECUTE:
                    // The inflate clip plays once and then both layers swap to their idle clips.
                    // Comparing against the idle ID stops the swap from happening again after the
                    // idle clip itself reports Finished.
                    if (base.Animator.Finished && (base.Animator.CurrentAnimation != GetForegroundIdleAnim(this.vulnerableToHook, this.BarrierSize)))
                    {
                        base.Animator.CurrentAnimation = GetForegroundIdleAnim(this.vulnerableToHook, this.BarrierSize);
                        this.backgroundAnim.CurrentAnimation = GetBackgroundIdleAnim(this.vulnerableToHook, this.BarrierSize);
                    }
                    break;

                default:
                    return;
            }
        }

        public override void ProcessMessage(global::Paris.Engine.ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);
            MessageType type = (MessageType) messageType;
            // Other message types only reach the base handler.
            if (type == MessageType.HookPullEnd)
            {
                if (this.OnBubblePop != null)
                {
                    this.OnBubblePop();
                }
                this.Kill();
                AudioManager.Singleton.PlaySound(199, -1);
            }
        }

        public override void CreateBody()
        {
            base.CreateBody();
            if (base.BodyComponent != null)
            {
                // The body registers as hookable and collides only with the hook mask, so
                // OnCollision is the hook's entry point.
                base.BodyComponent.CollisionType = CollisionMask.ATTACK_BOX_HOOKABLE;
                base.BodyComponent.CollideWith = CollisionMask.HOOK;
            }
        }

        public void Show()
        {
            base.Animator.Visible = true;
            this.backgroundAnim.Visible = true;
            if (base.BodyComponent != null)
            {
                base.BodyComponent.Enabled = true;
                Scene2d.Active.CollisionManager.InvalidateRigidBody(base.BodyComponent);
            }
        }

        public void Hide()
        {
            base.Animator.Visible = false;
            this.backgroundAnim.Visible = false;
            if (base.BodyComponent != null)
            {
                base.BodyComponent.Enabled = false;
                Scene2d.Active.CollisionManager.InvalidateRigidBody(base.BodyComponent);
            }
        }

        public override void Tick(float deltaTime)
        {
            // A linked object that the scene has stopped processing deactivates the barrier, but
            // the rest of this tick still runs.
            if ((base.Link != null) && !Scene2d.Active.ShouldProcessGameObject(base.Link))
            {
                this.Active = false;
            }
            // While frozen, the flash and fade timers and the base tick are held. The barrier in
            // state 1 (Dead in States) keeps ticking, so a pop that has started always plays out.
            if (this.freezeTimer > 0f)
            {
                this.freezeTimer -= deltaTime;
                if (!base.fsm.IsInState(1))
                {
                    return;
                }
            }
            // These timers keep falling below zero; Render clamps their ratios, so negative values
            // read as "done".
            this.flashTimer -= deltaTime;
            this.fadeInTimer -= deltaTime;
            base.Tick(deltaTime);
        }

        public override void Init()
        {
            base.Init();
            // Keeps one instance of this size's pop effect in the pool for StateDead to spawn.
            GameObjectPoolManager.Singleton.AddPool(POP_EFFECT_TEMPLATES[(int) this.BarrierSize], 1);
            this.backgroundAnim.AnimationSetPath = base.Animator.AnimationSetPath;
            this.backgroundAnim.Init();
        }

        public static int GetAnimByBarrierSize(BarrierSizes size, int small, int medium)
        {
            // Any value other than Small falls through to the medium ID.
            switch (size)
            {
                case BarrierSizes.Small:
                    return small;

                case BarrierSizes.Medium:
                    return medium;
            }
            return medium;
        }

        public static int GetBackgroundInflateAnim(bool vulnerableToHook, BarrierSizes size)
        {
            if (!vulnerableToHook)
            {
                return GetBackgroundIdleAnim(vulnerableToHook, size);
            }
            // Example: a hookable Small barrier inflates its background with 20, and a hookable
            // Medium one with 0x16.
            return GetAnimByBarrierSize(size, 20, 0x16);
        }

        public static int GetForegroundInflateAnim(bool vulnerableToHook, BarrierSizes size)
        {
            // A barrier that is not hookable has no inflate clip. Its idle clip is used instead,
            // so StateIdle has nothing to swap.
            if (!vulnerableToHook)
            {
                return GetForegroundIdleAnim(vulnerableToHook, size);
            }
            return GetAnimByBarrierSize(size, 0x13, 0x15);
        }

        public static int GetBackgroundIdleAnim(bool vulnerableToHook, BarrierSizes size)
        {
            if (vulnerableToHook)
            {
                return GetAnimByBarrierSize(size, 5, 2);
            }
            return GetAnimByBarrierSize(size, 0x12, 0x10);
        }

        public static int GetForegroundIdleAnim(bool vulnerableToHook, BarrierSizes size)
        {
            if (vulnerableToHook)
            {
                return GetAnimByBarrierSize(size, 3, 0);
            }
            return GetAnimByBarrierSize(size, 0x11, 15);
        }

        public void Freeze(float duration, bool friendly)
        {
            // Only friendly freezes with a positive duration apply. A new one replaces the time
            // left rather than adding to it.
            if ((duration > 0f) && friendly)
            {
                this.freezeTimer = duration;
            }
        }

        public override void Reset()
        {
            base.Reset();
            // Resets to a barrier that is not hookable, which also restarts both layers on their
            // inflate clips through the setter.
            this.VulnerableToHook = false;
            // The property setters set each timer along with its duration, so both timers become
            // zero.
            this.FadeInDuration = 0f;
            this.FlashDuration = 0f;
            this.freezeTimer = 0f;
            this.backgroundAnim.Reset();
            this.backgroundAnim.Visible = true;
            if (base.BodyComponent != null)
            {
                // The body is left disabled after a reset; Show or setting VulnerableToHook turns
                // it back on.
                base.BodyComponent.Enabled = false;
                Scene2d.Active.CollisionManager.InvalidateRigidBody(base.BodyComponent);
            }
            // State 0 is Idle in States.
            base.fsm.ChangeState(0);
        }

        public void ApplyBarrierSettings()
        {
            // Both layers restart on the inflate clip for the current hook flag and size, and any
            // freeze is cleared.
            this.backgroundAnim.Reset();
            this.backgroundAnim.CurrentAnimation = GetBackgroundInflateAnim(this.vulnerableToHook, this.BarrierSize);
            base.Animator.Reset();
            base.Animator.CurrentAnimation = GetForegroundInflateAnim(this.vulnerableToHook, this.BarrierSize);
            this.freezeTimer = 0f;
            if (base.BodyComponent != null)
            {
                // Only a hookable barrier has a live body, so barriers that are not hookable
                // cannot be hooked or collided with.
                base.BodyComponent.Enabled = this.vulnerableToHook;
                Scene2d.Active.CollisionManager.InvalidateRigidBody(base.BodyComponent);
            }
        }

        public void Kill()
        {
            // Moves to state 1, StateDead, which handles the pop, the cleanup and deactivation.
            base.fsm.ChangeState(1);
        }

        protected override void AddStates()
        {
            base.AddStates();
            // Added in the order of States, so the indices 0 and 1 used elsewhere reach StateIdle
            // and StateDead.
            base.fsm.AddState(new FSM.State(this.StateIdle));
            base.fsm.AddState(new FSM.State(this.StateDead));
        }

        /// <summary>
        /// Shuts the barrier down at once: no pop, no effect, and no KillAllBarriers call on the
        /// link.
        /// </summary>
        public void Deactivate()
        {
            if (base.BodyComponent != null)
            {
                base.BodyComponent.Enabled = false;
                Scene2d.Active.CollisionManager.InvalidateRigidBody(base.BodyComponent);
            }
            this.Active = false;
            base.Link = null;
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            // The hook is notified only while the barrier is not dead, is hookable, and the other
            // body has an owner whose CollideWith includes the hookable mask. The message carries
            // the touched child body.
            if (!base.fsm.IsInState(1) && ((otherBody.Owner != null) && ((otherBody.CollideWith & CollisionMask.ATTACK_BOX_HOOKABLE) != CollisionMask.NONE) && this.vulnerableToHook))
            {
                base.SendMessage(otherBody.Owner, 0x10, new HookMessageInfo(childBody));
            }
            return base.OnCollision(childBody, otherBody);
        }

        public override void Render()
        {
            float amount;
            // Nothing is drawn without a link, or while the scene has stopped processing the
            // linked object.
            if ((base.Link == null) || !Scene2d.Active.ShouldProcessGameObject(base.Link))
            {
                return;
            }
            // The fade-in timer counts down, so amount rises from 0 to 1. Example: duration 0.5
            // with 0.125 left gives 1 - 0.25 = 0.75.
            if (this.fadeInDuration > 0f)
            {
                amount = 1f - ParisMath.Clamp(this.fadeInTimer / this.fadeInDuration, 0f, 1f);
            }
            else
            {
                amount = 1f;
            }
            // The flash fades from full to nothing as its timer runs out, and it is scaled by the
            // fade-in. Example: half the flash left at amount 1 gives flash 0.5.
            float flash = ((this.flashDuration > 0f) ? ParisMath.Clamp(this.flashTimer / this.flashDuration, 0f, 1f) : 0f) * amount;
            this.backgroundAnim.SetPosition(base.Position);
            // Flash makes the background more see-through. At flash 0.5 its alpha is 172 × 0.5 =
            // 86, and with no flash it is 172.
            this.backgroundAnim.AnimColor = new Microsoft.Xna.Framework.Color(0xff, 0xff, 0xff, (int) (172f * (1f - flash)));
            // The background sits 0.1 priority above the foreground and reuses the foreground's
            // frame ID to stay in sync.
            this.backgroundAnim.Render(this.backgroundAnim.Position2D, PrioritySettings.GetRenderPriority(base.Link.ObjectPriority) + GameRenderPriority.GetRenderPriority(this.GamePriority) + this.ExtraRenderPriority + 0.1f, this.backgroundAnim.CurrentAnimation, base.Animator.CurrentFrameID, 0, false, false, this.backgroundAnim.AnimColor);
            base.Animator.AnimColor = new Microsoft.Xna.Framework.Color(0xff, 0xff, 0xff, (int) (255f * amount));
            base.Animator.Render(PrioritySettings.GetRenderPriority(base.Link.ObjectPriority) + GameRenderPriority.GetRenderPriority(this.GamePriority) + this.ExtraRenderPriority);
            // A second pass of the same frame is drawn with alpha 255 × flash, laid over the
            // normal foreground.
            if (flash > 0f)
            {
                Microsoft.Xna.Framework.Color color = new Microsoft.Xna.Framework.Color(0xff, 0xff, 0xff, (int) (255f * flash));
                base.Animator.Render(PrioritySettings.GetRenderPriority(base.Link.ObjectPriority) + GameRenderPriority.GetRenderPriority(this.GamePriority) + this.ExtraRenderPriority, base.Animator.CurrentAnimation, base.Animator.CurrentFrameID, 1, color);
            }
        }

        [Category("Class"), Description("Size of the barrier to use"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public BarrierSizes BarrierSize { get; set; }

        public float ExtraRenderPriority { get; set; }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                return GameRenderPriority.GamePriority.E;
            }
        }

        public float FadeInDuration
        {
            get
            {
                return this.fadeInDuration;
            }
            set
            {
                this.fadeInDuration = value;
                // Setting the duration also restarts the fade-in from its start.
                this.fadeInTimer = value;
            }
        }

        public float FlashDuration
        {
            get
            {
                return this.flashDuration;
            }
            set
            {
                this.flashDuration = value;
                // Setting the duration also restarts the flash at full strength.
                this.flashTimer = value;
            }
        }

        public bool VulnerableToHook
        {
            get
            {
                return this.vulnerableToHook;
            }
            set
            {
                this.vulnerableToHook = value;
                // Each assignment restarts both animation layers and clears any freeze, even when
                // the value does not change.
                this.ApplyBarrierSettings();
            }
        }

        public enum BarrierSizes
        {
            Small,
            Medium
        }

        public enum States
        {
            Idle,
            Dead
        }
    }
}
