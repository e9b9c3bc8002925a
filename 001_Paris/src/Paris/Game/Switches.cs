/*
 * Two game objects that follow a red/blue state read from the active scene's PlayerSpawner.
 * RedBlueSwitch is a trigger touched by player 1. On activation it spawns a pop effect, broadcasts
 * SwitchActivate and plays a sound. It then drops its collision for ReactivationDelay seconds
 * while a two-layer bubble overlay is hidden and later refilled. TimerActivatedSwitch counts time
 * spent in the current color and broadcasts SwitchActivate once that color's duration is exceeded,
 * with a SwitchWarning shortly before. Both poll PlayerSpawner.SwitchColor every tick against a
 * cached prevColor to notice color changes and settle on the matching idle animation.
 */
using System;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using System.ComponentModel;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Audio;
using Paris.Engine.Messaging;
using Paris.AnimationData;
using Paris.Game.Actor.Objects;
using Microsoft.Xna.Framework;

namespace Paris.Game
{
    /// <summary>
    /// Player-activated switch whose sprite follows the shared color and whose bubble overlay shows
    /// its cooldown state.
    /// </summary>
    public class RedBlueSwitch : AnimatedTrigger
    {
        public enum SwitchColor
        {
            Red,
            Blue
        }

        public RedBlueSwitch()
        {
            // With these defaults the bubble starts refilling 0.8 s after activation and the
            // switch becomes usable again at 0.9 s. BubbleFillDelay must stay below
            // ReactivationDelay, because Tick checks reactivation first and otherwise the refill
            // branch never runs.
            BubbleFillDelay = 0.8f;
            ReactivationDelay = 0.9f;
        }

        /// <summary>
        /// Seconds after activation at which the bubble refill animations start.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Reactivation delay."), Category("Class")]
        public float BubbleFillDelay { get; set; }

        /// <summary>
        /// Seconds after activation at which collision is restored and the switch can be activated
        /// again.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Reactivation delay."), Category("Class")]
        public float ReactivationDelay { get; set; }

        /// <summary>
        /// True from ProcessActivation until ReactivationDelay has elapsed; it gates CanActivate
        /// and drives the cooldown in Tick.
        /// </summary>
        private bool deactivated = false;
        /// <summary>
        /// Set once the refill animations have started, so they are not restarted on every later
        /// tick of the same cooldown.
        /// </summary>
        private bool reactivating = false;
        /// <summary>
        /// Seconds since the last activation; it is zeroed in ProcessActivation and only advances
        /// while deactivated.
        /// </summary>
        private float reactivationTimer = 0;

        /// <summary>
        /// Last color seen on the PlayerSpawner, compared each tick to detect a change.
        /// </summary>
        SwitchColor prevColor;

        /// <summary>
        /// Both layers load the same animation set. Background 2 with foreground 0 is the resting
        /// pair, foreground 1 plays on activation, and background 22 with foreground 21 play the
        /// refill.
        /// </summary>
        AnimatedObject2d bubbleBackground = new AnimatedObject2d();
        AnimatedObject2d bubbleForeground = new AnimatedObject2d();

        public override bool CanActivate
        {
            get
            {
                // Blocks a second activation during the cooldown even if the base trigger would
                // allow it.
                return !deactivated && base.CanActivate;
            }
        }

        #region Animation Enum Tests
        /// <summary>
        /// Toggles the color, so Red gives Blue and Blue gives Red; any other value maps to Red.
        /// </summary>
        public static SwitchColor GetNextColor(SwitchColor switchColor)
        {
            switch (switchColor)
            {
                case SwitchColor.Red:
                    return SwitchColor.Blue;
                case SwitchColor.Blue:
                    return SwitchColor.Red;
                default:
                    return SwitchColor.Red;
            };
        }

        static RedblueswitchAnimList GetIdleAnimation(SwitchColor switchColor)
        {
            switch (switchColor)
            {
                case SwitchColor.Red:
                    return RedblueswitchAnimList.RedswitchIdle;
                case SwitchColor.Blue:
                    return RedblueswitchAnimList.BlueswitchIdle;
                default:
                    return RedblueswitchAnimList.RedswitchIdle;
            };
        }

        /// <summary>
        /// A real change picks the matching transition, for example Red to Blue gives
        /// RedswitchToblue. An unchanged or unmatched pair falls back to the new color's idle
        /// animation.
        /// </summary>
        static RedblueswitchAnimList GetTransitionAnimation(SwitchColor oldColor, SwitchColor newColor)
        {
            switch (oldColor)
            {
                case SwitchColor.Red:
                    switch (newColor)
                    {
                        case SwitchColor.Red:
                            return GetIdleAnimation(newColor);
                        case SwitchColor.Blue:
                            return RedblueswitchAnimList.RedswitchToblue;
                    }
                    break;
                case SwitchColor.Blue:
                    switch (newColor)
                    {
                        case SwitchColor.Red:
                            return RedblueswitchAnimList.BlueswitchTored;
                        case SwitchColor.Blue:
                            return GetIdleAnimation(newColor);
                    }
                    break;
            }

            return GetIdleAnimation(newColor);
        }
        #endregion Animation Enum Tests

        public override void Init()
        {
            base.Init();
            // Only player 1 can touch this switch.
            BodyComponent.CollideWith = CollisionMask.Player1;
            bubbleBackground.AnimationSetPath = "2d\\Animations\\GameObjects\\Objects\\Barrier\\Barrier";
            // Each bubble layer is initialised here, before Reset, Tick or Render use it.
            bubbleBackground.Init();
            bubbleForeground.AnimationSetPath = "2d\\Animations\\GameObjects\\Objects\\Barrier\\Barrier";
            bubbleForeground.Init();
        }

        public override void Reset()
        {
            base.Reset();

            // Restores the player mask cleared by ProcessActivation if the object is reset
            // mid-cooldown.
            BodyComponent.CollideWith = CollisionMask.Player1;

            var playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            // Starts directly in the current color's idle pose. Syncing prevColor keeps the first
            // Tick from playing a transition.
            Animator.CurrentAnimation = (int)GetIdleAnimation(playerSpawner.SwitchColor);
            prevColor = playerSpawner.SwitchColor;

            bubbleBackground.Reset();
            // Returns the bubble to its resting pair.
            bubbleBackground.CurrentAnimation = 2;
            bubbleForeground.Reset();
            bubbleForeground.CurrentAnimation = 0;

            deactivated = false;
            reactivating = false;
        }

        /// <summary>
        /// base.Render is called a second time after the background layer, so the switch sprite is
        /// submitted between the two bubble layers.
        /// </summary>
        public override void Render()
        {
            base.Render();
            
            bubbleBackground.SetPosition(this.Position);
            // Alpha 172 of 255 makes the background layer partly see-through.
            bubbleBackground.AnimColor = new Color(255, 255, 255, 172);
            bubbleBackground.Render(GetRenderPriority());
            base.Render();
            bubbleForeground.SetPosition(this.Position);
            bubbleForeground.Render(GetRenderPriority());
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            bubbleBackground.Tick(deltaTime);
            bubbleForeground.Tick(deltaTime);

            var playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            // On a color change the transition plays once and prevColor catches up. For example,
            // prevColor Red with spawner Blue plays RedswitchToblue. On later ticks the colors
            // match, so once that animation finishes, BlueswitchIdle is set.
            if (prevColor != playerSpawner.SwitchColor)
            {
                Animator.CurrentAnimation = (int)GetTransitionAnimation(prevColor, playerSpawner.SwitchColor);
                prevColor = playerSpawner.SwitchColor;
            }
            else if (Animator.Finished && Animator.CurrentAnimation != (int)GetIdleAnimation(playerSpawner.SwitchColor))
            {
                Animator.CurrentAnimation = (int)GetIdleAnimation(playerSpawner.SwitchColor);
            }

            // Finished foreground animation 1 means the pop has played, so both layers are hidden.
            // Finished refill 21 returns both layers to the resting pair.
            if (bubbleForeground.Finished)
            {
                if (bubbleForeground.CurrentAnimation == 1)
                {
                    bubbleBackground.Visible = false;
                    bubbleForeground.Visible = false;
                }

                if (bubbleForeground.CurrentAnimation == 21)
                {
                    bubbleBackground.CurrentAnimation = 2;
                    bubbleForeground.CurrentAnimation = 0;
                }
            }

            if (deactivated)
            {
                reactivationTimer += deltaTime;
                // Restores the Environment collision type and player 1 mask bits cleared on
                // activation. The collision manager is invalidated so it picks up the changed
                // masks.
                if (reactivationTimer >= ReactivationDelay)
                {
                    deactivated = false;
                    reactivating = false;
                    BodyComponent.CollisionType |= CollisionMask.Environment;
                    BodyComponent.CollideWith |= CollisionMask.Player1;
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                }
                else if (reactivationTimer >= BubbleFillDelay && !reactivating)
                {
                    // Runs only once per cooldown, when the timer first passes BubbleFillDelay.
                    // Replay restarts both refill animations from their beginning.
                    bubbleBackground.Visible = true;
                    bubbleForeground.Visible = true;
                    bubbleBackground.CurrentAnimation = 22;
                    bubbleForeground.CurrentAnimation = 21;
                    bubbleBackground.Replay();
                    bubbleForeground.Replay();
                    reactivating = true;
                }
            }
        }

        /// <summary>
        /// Activation effects come first: pop effect at the switch position, a SwitchActivate
        /// broadcast to all, and sound 5. Then the bubble is popped and collision is turned off
        /// until Tick restores it.
        /// </summary>
        protected override void ProcessActivation(GameObject2d activator)
        {
            GameObjectPoolManager.Singleton.SpawnObject(Barrier.POP_EFFECT_TEMPLATES[1], this.Position, false, false);

            SendMessageAll((int)MessageType.SwitchActivate, null, true, true);
            AudioManager.Singleton.PlaySound(5);

            bubbleBackground.Visible = false;
            bubbleForeground.CurrentAnimation = 1;
            // Clearing reactivating and the timer restarts a full cooldown from zero.
            deactivated = true;
            reactivating = false;
            reactivationTimer = 0;
            // Clears only the Environment and Player1 bits and leaves any other mask bits set.
            // Tick later ORs the same bits back.
            BodyComponent.CollisionType &= ~CollisionMask.Environment;
            BodyComponent.CollideWith &= ~CollisionMask.Player1;
            Scene2d.Active.CollisionManager.InvalidateGameObject(this);
            Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
        }
    }

    /// <summary>
    /// Timed switch that fires SwitchActivate once the current color's duration has been exceeded.
    /// Its body is disabled, and a friendly freeze pauses it.
    /// </summary>
    class TimerActivatedSwitch : Actor2d, IFreezable
    {
        /// <summary>
        /// The warning is sent once less than this many seconds remain in the current color.
        /// </summary>
        public const float FLASHING_START = 0.5f;
        public const float FLASHING_INTERVAL = 0.1f;

        [Description("Duration to stay red before switching."), Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float RedDuration { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Duration to stay blue before switching.")]
        public float BlueDuration { get; set; }

        /// <summary>
        /// When set, the switch never counts or broadcasts. It only listens for SwitchWarning and
        /// plays the spin on receiving it.
        /// </summary>
        [Description("This switch is decorative! Doesn't affect red/blue, just reflects its current status.")]
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public bool IsDecorativeSwitch { get; set; }

        /// <summary>
        /// Defaults to Red, the enum's zero value, until Tick sees the spawner's color.
        /// </summary>
        RedBlueSwitch.SwitchColor prevColor;

        /// <summary>
        /// Seconds spent in the current color; it is reset when a color change is observed and in
        /// Reset.
        /// </summary>
        float activationTimer;

        /// <summary>
        /// Limits the warning message, sound and spin to once per color period.
        /// </summary>
        bool sentWarning;

        public TimerActivatedSwitch() : base()
        {
            RedDuration = 3;
            BlueDuration = 3;
        }

        static ClepsydreAnimList GetIdleAnimation(RedBlueSwitch.SwitchColor switchColor)
        {
            switch (switchColor)
            {
                case RedBlueSwitch.SwitchColor.Red:
                    return ClepsydreAnimList.RedIdle;
                case RedBlueSwitch.SwitchColor.Blue:
                    return ClepsydreAnimList.BlueIdle;
                default:
                    return ClepsydreAnimList.RedIdle;
            };
        }

        /// <summary>
        /// Any real color change plays Spin, and an unchanged color returns that color's idle
        /// animation.
        /// </summary>
        static ClepsydreAnimList GetTransitionAnimation(RedBlueSwitch.SwitchColor oldColor, RedBlueSwitch.SwitchColor newColor)
        {
            switch (oldColor)
            {
                case RedBlueSwitch.SwitchColor.Red:
                    switch (newColor)
                    {
                        case RedBlueSwitch.SwitchColor.Red:
                            return GetIdleAnimation(newColor);
                        case RedBlueSwitch.SwitchColor.Blue:
                            return ClepsydreAnimList.Spin;
                    }
                    break;
                case RedBlueSwitch.SwitchColor.Blue:
                    switch (newColor)
                    {
                        case RedBlueSwitch.SwitchColor.Red:
                            return ClepsydreAnimList.Spin;
                        case RedBlueSwitch.SwitchColor.Blue:
                            return GetIdleAnimation(newColor);
                    }
                    break;
            }

            return ClepsydreAnimList.Spin;
        }

        protected override void AddMessageLinks()
        {
            base.AddMessageLinks();

            // Only decorative switches subscribe to the warning, so counting switches ignore it in
            // ProcessMessage.
            if (IsDecorativeSwitch == true)
            {
                LinkMessage((int)MessageType.SwitchWarning);
            }
        }

        public override void Reset()
        {
            base.Reset();

            activationTimer = 0f;

            // Ghost ship missions use animation texture 2 instead of the default.
            if(GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == Data.MissionTypes.GhostShip)
            {
                Animator.CurrentAnimationTexture = 2;
            }
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        public override void CreateBody()
        {
            base.CreateBody();
            if (BodyComponent != null)
            {
                // A disabled body keeps this switch out of collisions.
                BodyComponent.Enabled = false;
            }
        }

        /// <summary>
        /// Picks RedDuration or BlueDuration from the spawner's current color; any other value
        /// gives 0.
        /// </summary>
        float GetCurrentColorDuration()
        {
            var playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            switch (playerSpawner.SwitchColor)
            {
                case RedBlueSwitch.SwitchColor.Red:
                    return RedDuration;
                case RedBlueSwitch.SwitchColor.Blue:
                    return BlueDuration;
                default: return 0;
            }
        }

        float freezeTimer = 0;

        /// <summary>
        /// Only a friendly freeze with a positive duration counts. It replaces rather than extends
        /// any remaining freeze time.
        /// </summary>
        public void Freeze(float duration, bool friendly)
        {
            if (duration <= 0)
                return;

            if (friendly)
                freezeTimer = duration;
        }


        public override void Tick(float deltaTime)
        {
            // While frozen the whole tick is skipped, base logic included, so activationTimer
            // stops advancing. For example, freezeTimer 0.3 with a 0.5 s tick ends at -0.2, and
            // the next tick runs normally.
            if(freezeTimer > 0)
            {
                freezeTimer -= deltaTime;
                return;
            }

            base.Tick(deltaTime);


            var playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            // A new color restarts the count and re-arms the warning. The spin has already started
            // at warning time, so the idle animation is applied later, once it finishes.
            if (prevColor != playerSpawner.SwitchColor)
            {
                prevColor = playerSpawner.SwitchColor;
                activationTimer = 0;
                sentWarning = false;
            }
            else if (Animator.Finished && Animator.CurrentAnimation != (int)GetIdleAnimation(playerSpawner.SwitchColor))
            {
                Animator.CurrentAnimation = (int)GetIdleAnimation(playerSpawner.SwitchColor);
            }

            if (!IsDecorativeSwitch)
            {
                activationTimer += deltaTime;

                // Fires on every tick in which the timer exceeds the duration. The count only
                // restarts once the spawner's color is seen to differ from prevColor.
                if (activationTimer > GetCurrentColorDuration())
                {
                    AudioManager.Singleton.PlaySound(4);
                    SendMessageAll((int)MessageType.SwitchActivate);
                }
            

                // Time left in the current color. For example, a RedDuration of 3 with
                // activationTimer at 2.6 leaves 0.4, which is under FLASHING_START, so the warning
                // is sent.
                float flashSwitchTimer = GetCurrentColorDuration() - activationTimer;
                

                if (flashSwitchTimer < FLASHING_START)
                {
                    if(!sentWarning)
                    {
                        sentWarning = true;
                        SendMessageAll((int)MessageType.SwitchWarning);
                        AudioManager.Singleton.PlaySound(166);

                        // Plays the Spin transition toward the next color ahead of the actual
                        // change.
                        Animator.CurrentAnimation = (int)GetTransitionAnimation(prevColor, RedBlueSwitch.GetNextColor(prevColor));
                    }
                }
                else
                {
                    // Outside the warning window the texture is set back every tick to the
                    // mission's default.
                    if(GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == Data.MissionTypes.GhostShip)
                    {
                        Animator.CurrentAnimationTexture = 2;
                    }
                    else
                    {
                        Animator.CurrentAnimationTexture = 0;
                    }
                }
            }
        }

        public override void Render()
        {
            base.Render();

            // Only in the editor, decorative switches get a translucent tint so they can be told
            // apart from counting ones.
            if (ContextManager.Singleton.EditorMode)
            {
                if(IsDecorativeSwitch)
                {
                    Animator.AnimColor = new Color(127, 255, 255, 128);
                }
                else
                {
                    Animator.AnimColor = Color.White;
                }
                
            }
                
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            // Reports itself as non-interactable to the grouping logic.
            return GameObjectGroup.GroupType.NonInteractable;
        }

        public override void ProcessMessage(ParisObject sender, int messageType, Paris.Engine.Messaging.MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            switch ((MessageType)messageType)
            {
                case MessageType.SwitchWarning:
                    if (IsDecorativeSwitch)
                    {
                        // A decorative switch mirrors the counting switch's warning by starting
                        // the same spin from its own cached color.
                        Animator.CurrentAnimation = (int)GetTransitionAnimation(prevColor, RedBlueSwitch.GetNextColor(prevColor));
                    }
                    break;
            }
        }
    }
}
