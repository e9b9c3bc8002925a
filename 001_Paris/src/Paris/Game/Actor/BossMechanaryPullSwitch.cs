/*
 * Runs a pull switch actor linked to a boss. The Enabled and Warning flags it exposes drive
 * everything it does. While Enabled, a hook hitting it starts a hook pull on the hooking object.
 * When the pull ends, a HookPullEnd message opens the boss's cage, spawns a pop effect and clears
 * both flags. While it is not Enabled, deflectable objects that hit it are deflected. Its single
 * Idle state turns the flags into alarm and barrier animations, and Tick and Render follow the
 * linked boss's activity, freeze, visibility, shake and aura.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;
using Paris.Game.Actor.Projectiles;
using Paris.System;
using System.ComponentModel;
using Paris.System.FSM;
using Paris.AnimationData;
using Paris.Game.Data;

namespace Paris.Game.Actor
{
    public class BossMechanaryPullSwitch : Actor2d
    {
        public const string PROJECT_TEMPLATE = "Enemy\\Boss\\BossMechanaryPullSwitch";

        #region parameters to set

        [Category("Class")]
        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        [Description("Animation Set")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public string BarrierAnimationSet
        {
            // The setter writes the same set into both barrier animators, so they always share one
            // animation set. The getter falls back to an empty string when the background animator
            // is missing.
            get { return (backgroundAnim == null) ? "" : backgroundAnim.AnimationSetPath; }
            set
            {
                backgroundAnim.AnimationSetPath = value;
                overlayAnim.AnimationSetPath = value;
            }
        }

        /// <summary>
        /// Added on top of Position and the boss's shake offset when placing both barrier layers.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Barrier offset")]
        [Category("Class")]
        public Vector3 BarrierOffset { get; set; }

        #endregion

        #region vars

        /// <summary>
        /// Drawn before the switch sprite, so it sits behind it. The overlay below is drawn after
        /// the switch sprite, so it sits on top.
        /// </summary>
        AnimatedObject2d backgroundAnim = new AnimatedObject2d();
        AnimatedObject2d overlayAnim = new AnimatedObject2d();
        /// <summary>
        /// Counts seconds spent in AlarmActivating. At 0.8 it moves the alarm on to AlarmWarning.
        /// </summary>
        private float switchAppearTimer;
        #endregion

        #region property
        public bool Warning { get; set; }
        public bool Enabled { get; set; }
        #endregion

        #region method
        public override void Init()
        {
            base.Init();

            // Both animators are set from the property getter, so both take the background
            // animator's current path before they are initialised.
            backgroundAnim.AnimationSetPath = BarrierAnimationSet;
            backgroundAnim.Init();

            overlayAnim.AnimationSetPath = BarrierAnimationSet;
            overlayAnim.Init();

            // Reserves one pooled pop effect so the spawn on HookPullEnd can draw from the pool.
            GameObjectPoolManager.Singleton.AddPool(Barrier.POP_EFFECT_TEMPLATES[0], 1);
        }

        public override void Reset()
        {
            base.Reset();

            // Reset animation
            Animator.CurrentAnimation = (int)Sp_boss01AnimList.AlarmOff;

            backgroundAnim.Reset();
            backgroundAnim.CurrentAnimation = (int)BarrierAnimList.BubbleShieldMBackground50percentIdle;
            backgroundAnim.Visible = false;

            overlayAnim.Reset();
            // Overlay index 3 is the same looping index the transition at the end of StateIdle
            // switches to.
            overlayAnim.CurrentAnimation = 3;
            overlayAnim.Visible = false;

            // Clearing both flags returns the state logic to the alarm-off, shield-hidden path.
            switchAppearTimer = 0f;
            Enabled = false;
            Warning = false;

            fsm.SetState((byte)States.Idle);
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateIdle));
        }
        #endregion

        #region overrides

        public override void CreateBody()
        {
            base.CreateBody();

            if (BodyComponent != null)
            {
                // Marks this body as something a hook can grab, and limits its collisions to hook
                // bodies.
                BodyComponent.CollisionType = CollisionMask.HookTarget;
                BodyComponent.CollideWith = CollisionMask.Hook;
            }
        }

        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            // A hook is recognised by its body colliding with HookTarget. The message carries this
            // child body so the hook knows what it pulled.
            if (Enabled && otherBody.Owner != null && (otherBody.CollideWith & CollisionMask.HookTarget) != 0)
            {
                SendMessage((ParisObject)otherBody.Owner, (int)MessageType.HookPullBegin, new HookMessageInfo(childBody));
            }
            else if (!Enabled && otherBody.Owner is IDeflectable)
            {
                ((IDeflectable)otherBody.Owner).Deflect();
            }

            // The base handler runs whichever branch was taken, including when neither was.
            return base.OnCollision(childBody, otherBody);
        }

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            switch ((MessageType)messageType)
            {
                case MessageType.HookPullEnd:
                    // Without a boss link no cage opens, but the effect, the sound and the flag
                    // reset still happen.
                    BossMechanary boss = Link as BossMechanary;
                    if (boss != null)
                    {
                        boss.OpenCage();
                    }

                    GameObjectPoolManager.Singleton.SpawnObject(Barrier.POP_EFFECT_TEMPLATES[0], Position);
                    AudioManager.Singleton.PlaySound((int)SndID.UnshieldDoor);

                    Enabled = false;
                    Warning = false;
                    break;
            }
        }

        public override void Render()
        {
            // Without a boss there is no shake offset or aura data, so only the plain sprite is
            // drawn.
            BossMechanary boss = Link as BossMechanary;
            if (boss == null)
            {
                base.Render();
                return;
            }

            Animator.SetPosition(Position + boss.ShakeOffset);
            // The background is shown only when both layers are visible. It is drawn at alpha 172
            // of 255, so it is partly transparent, and it uses the overlay's frame ID so both
            // layers stay in step.
            if (overlayAnim.Visible && backgroundAnim.Visible)
            {
                backgroundAnim.SetPosition(Position + boss.ShakeOffset + BarrierOffset);
                backgroundAnim.AnimColor = new Color(255, 255, 255, 172);
                backgroundAnim.Render(backgroundAnim.Position2D, PrioritySettings.GetRenderPriority(PrioritySettings.Priority.AboveStage),
                                      backgroundAnim.CurrentAnimation, overlayAnim.CurrentFrameID, 0,
                                      false, false,
                                      backgroundAnim.AnimColor);
            }

            base.Render();

            if (overlayAnim.Visible)
            {
                overlayAnim.SetPosition(Position + boss.ShakeOffset + BarrierOffset);
                overlayAnim.AnimColor = new Color(255, 255, 255, 255);
                overlayAnim.Render(GetRenderPriority());
            }

            Vector2 shadow1Pos;
            Color shadow1SubColor, shadow1AddColor, shadow2AddColor;
            // When the boss has aura data, the switch sprite is drawn two more times, shifted by
            // minus and plus shadow1Pos, and a third time with the second add colour. For example,
            // a shadow1Pos of (2,0) gives copies 2 pixels left and 2 pixels right.
            if (boss.GetAuraFXFrameData(out shadow1Pos, out shadow1SubColor, out shadow1AddColor, out shadow2AddColor))
            {
                Animator.Render(Animator.Position2D - shadow1Pos, GetRenderPriority(),
                                Animator.CurrentAnimation, Animator.CurrentFrameID,
                                (int)RenderCommands.LayerFlag.SUB_OVERLAY,
                                Animator.HorizontalFlipped, Animator.VerticalFlipped,
                                shadow1SubColor);

                Animator.Render(Animator.Position2D + shadow1Pos, GetRenderPriority(),
                                Animator.CurrentAnimation, Animator.CurrentFrameID,
                                (int)RenderCommands.LayerFlag.SUB_OVERLAY,
                                Animator.HorizontalFlipped, Animator.VerticalFlipped,
                                shadow1AddColor);

                Animator.Render(0f, Animator.CurrentAnimation, Animator.CurrentFrameID,
                                (int)RenderCommands.LayerFlag.SUB_OVERLAY, shadow2AddColor);
            }

            // A colour effect with zero alpha is treated as none, so no extra pass is drawn.
            if (boss.ActiveColorEffect.A != 0)
            {
                Animator.Render(0f, Animator.CurrentAnimation,
                                Animator.CurrentFrameID,
                                (int)RenderCommands.LayerFlag.SUB_OVERLAY, boss.ActiveColorEffect);
            }
        }

        public override void Tick(float deltaTime)
        {
            BossMechanary boss = Link as BossMechanary;
            // The switch unlinks itself and goes inactive when the boss is gone, inactive, or
            // holds a different switch. The rest of this tick still uses the boss fetched here.
            if (boss == null || !boss.Active || boss.PullSwitch != this)
            {
                Link = null;
                Active = false;
            }

            if (boss != null)
            {
                // A frozen boss freezes the switch only while it is enabled or warning, so a
                // switch in its idle alarm-off state keeps animating.
                if (boss.IsFrozen)
                {
                    if (Enabled || Warning)
                        return;
                }
            }

            base.Tick(deltaTime);

            // The switch is only hidden here. Nothing in this method makes it visible again when
            // the boss reappears.
            if (boss != null && !boss.Animator.Visible)
                Animator.Visible = false;

            // The barrier animators are advanced here after the base tick, and also on ticks where
            // the sprite is hidden.
            backgroundAnim.Tick(deltaTime);
            overlayAnim.Tick(deltaTime);
        }
        #endregion

        /// <summary>
        /// Custom equals Count, so any further states can be numbered after Idle.
        /// </summary>
        public enum States
        {
            Idle = 0,
            Count,
            Custom = Count
        }

        #region state
        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.TICK:

                    // This block runs on every tick where Enabled holds and the alarm index is not
                    // 9. Each time, it restarts the shield-up animations 20 and 19, the ShieldDoor
                    // sound and AlarmOn.
                    if (Enabled && Animator.CurrentAnimation != 9)
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.ShieldDoor);
                        backgroundAnim.Visible = true;
                        backgroundAnim.CurrentAnimation = 20;
                        overlayAnim.Visible = true;
                        overlayAnim.CurrentAnimation = 19;
                        Animator.CurrentAnimation = (int)Sp_boss01AnimList.AlarmOn;
                    }
                    else if (!Enabled)
                    {
                        // Shutting off takes two steps. The first tick switches to
                        // AlarmDeactivating, and a later tick, once that animation has finished,
                        // moves to AlarmOff. The background is hidden and the overlay pops in the
                        // meantime.
                        if(!Warning && Animator.CurrentAnimation != (int)Sp_boss01AnimList.AlarmOff)
                        {
                            // Play off
                            if(Animator.CurrentAnimation != (int)Sp_boss01AnimList.AlarmDeactivating)
                            {
                                Animator.CurrentAnimation = (int)Sp_boss01AnimList.AlarmDeactivating;
                            }
                            else if(Animator.Finished)
                            {
                                Animator.CurrentAnimation = (int)Sp_boss01AnimList.AlarmOff;
                            }

                            backgroundAnim.Visible = false;

                            if(overlayAnim.CurrentAnimation != (int)BarrierAnimList.BubbleShieldMPop)
                            {
                                overlayAnim.CurrentAnimation = (int)BarrierAnimList.BubbleShieldMPop;
                            }
                        }

                        // The first tick plays Warning02, starts AlarmActivating and zeroes the
                        // timer. Later ticks add deltaTime until it reaches 0.8 seconds, which is
                        // about 48 ticks at 60 per second. The bell then plays and AlarmWarning
                        // stops this block from matching again.
                        if (Warning && Animator.CurrentAnimation != (int)Sp_boss01AnimList.AlarmWarning)
                        {
                            // Start a new cycle
                            if (Animator.CurrentAnimation != (int)Sp_boss01AnimList.AlarmActivating)
                            {
                                AudioManager.Singleton.PlaySound((int)SndID.Warning02);


                                Animator.CurrentAnimation = (int)Sp_boss01AnimList.AlarmActivating;
                                switchAppearTimer = 0;
                            }
                            else
                            {
                                switchAppearTimer += deltaTime;
                                if (switchAppearTimer >= 0.8f)
                                {
                                    AudioManager.Singleton.PlaySound((int)SndID.Bell_NOswitch);

                                    Animator.CurrentAnimation = (int)Sp_boss01AnimList.AlarmWarning;
                                }
                            }
                        }
                    }

                    // When shield-up overlay 19 finishes, both layers switch to their looping
                    // indices 5 and 3.
                    if (overlayAnim.CurrentAnimation == 19 &&
                    overlayAnim.Finished)
                    {
                        backgroundAnim.Visible = true;
                        backgroundAnim.CurrentAnimation = 5;
                        overlayAnim.Visible = true;
                        overlayAnim.CurrentAnimation = 3;
                    }

                    // The overlay stays visible until its pop animation has played through, and is
                    // hidden only after that.
                    if (overlayAnim.CurrentAnimation == (int)BarrierAnimList.BubbleShieldMPop &&
                        overlayAnim.Finished)
                    {
                        overlayAnim.Visible = false;
                    }

                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
