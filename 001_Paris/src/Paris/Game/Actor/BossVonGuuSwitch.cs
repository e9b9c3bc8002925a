/*
 * Drives one side switch of a boss machine as a state machine that reports its on/off changes to
 * Machine through VonGuuSwitch messages. Activate runs Activating, then Warning, then Active, and
 * only Active spawns or re-shows a pooled barrier bubble. Popping that bubble marks the switch as
 * popped and starts Deactivating back to Inactive. TurnInvincible and TurnOut move through the
 * TurnIn, Invincible and TurnOut states, whose animations and exit target depend on HasBeenPopped.
 * A friendly freeze halts ticking in every state but Deactivating, and a separate shell sprite is
 * reset, ticked and rendered alongside the switch.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;
using Paris.System.FSM;
using System.ComponentModel;

namespace Paris.Game.Actor
{
    internal class BossVonGuuSwitch : Actor2d, IFreezable
    {
        /// <summary>
        /// Values are handed to the FSM as bytes through casts, both when changing state and when
        /// testing it.
        /// </summary>
        private enum States
        {
            Inactive,
            Active,
            Deactivating,
            Activating,
            Warning,
            TurnIn,
            TurnOut,
            Invincible,
        }

        /// <summary>
        /// Second animated sprite sharing the switch's animation set; it is positioned, flipped and
        /// drawn with the switch, but its animation is only set in Reset.
        /// </summary>
        private AnimatedObject2d shell = new AnimatedObject2d();
        /// <summary>
        /// Current bubble from the pool; null until the first Active entry, and again after a pop
        /// so that the next Active entry spawns a fresh one.
        /// </summary>
        private Barrier barrier;

        /// <summary>
        /// Set by a bubble pop; it selects the alternate TurnIn, TurnOut and Invincible animations
        /// and makes TurnOut end in Inactive instead of Active.
        /// </summary>
        public bool HasBeenPopped { get; set; }

        /// <summary>
        /// Receiver of every on/off message this switch sends.
        /// </summary>
        public BossVonGuuMachine Machine { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        [Description("Is the switch the left or the right")]
        public bool IsLeft { get; set; }

        [Category("Class")]
        [Description("Offset for the bubble")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public Vector3 BubbleOffset { get; set; }

        [Category("Class")]
        [Description("Offset for the bubble when invincible")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        public Vector3 InvincibleBubbleOffset { get; set; }

        /// <summary>
        /// The warning animation plays this count plus one times; see StateWarning.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
        [Category("Class")]
        [Description("Number of times to play the Warning anim")]
        public int WarningPlayCount { get; set; }

        // World time freeze timer
        private float freezeTimer = 0.0f;

        // Counts how many times the warning animation has been played
        private int warningPlay = 0;

        public BossVonGuuSwitch()
            : base()
        {
            // Default of 4, which gives five warning plays unless the template overrides it.
            WarningPlayCount = 4;
        }

        public override void Init()
        {
            base.Init();
            shell.AnimationSetPath = Animator.AnimationSetPath;
            shell.Init();

            // Reserves one pooled instance of the barrier template that StateActive spawns from.
            GameObjectPoolManager.Singleton.AddPool(Barrier.PROJECT_TEMPLATES[0], 1);
        }

        protected override void AddStates()
        {
            fsm.AddState(StateInactive);
            fsm.AddState(StateActive);
            fsm.AddState(StateDeactivating);
            fsm.AddState(StateActivating);
            fsm.AddState(StateWarning);
            fsm.AddState(StateTurnIn);
            fsm.AddState(StateTurnOut);
            fsm.AddState(StateInvincible);
        }

        public override void CreateBody()
        {
            base.CreateBody();
            if (BodyComponent != null)
            {
                // Registers the switch as an obstacle in collision checks.
                BodyComponent.CollisionType = CollisionMask.Obstacle;
                BodyComponent.PlayfieldType = PlayfieldMask.Box;
            }
        }

        public override void Reset()
        {
            base.Reset();
            shell.Reset();

            // Entering Inactive also sends Machine an off message.
            fsm.ChangeState((byte)States.Inactive);
            barrier = null;
            if (ContextManager.Singleton.EditorMode)
            {
                // In the editor, shows the animation Active uses, replacing the one Inactive's
                // entry just set.
                Animator.CurrentAnimation = 18;
            }
            freezeTimer = 0.0f;

            shell.CurrentAnimation = 55;
            // Right-hand switches mirror the shell.
            shell.HorizontalFlipped = !IsLeft;
            shell.SetPosition(Position2D);
        }

        public void Freeze(float duration, bool friendly)
        {
            // Only positive, friendly freezes are taken; any other call leaves the timer
            // unchanged, and a new freeze overwrites the remaining time rather than adding to it.
            if (duration > 0.0f && friendly)
            {
                freezeTimer = duration;
            }
        }

        public override void Tick(float deltaTime)
        {
            // The timer is tested before it is decremented, so the frame that takes it to zero or
            // below is still frozen; for example, 0.05 s with 0.033 s frames freezes two frames
            // (0.017, then -0.016) and resumes on the third.
            if (freezeTimer > 0.0f)
            {
                freezeTimer -= deltaTime;
                // Deactivating keeps running during a freeze so its animation can finish and reach
                // Inactive; every other state skips both the base tick and the shell tick.
                if (fsm.IsInState((byte)States.Deactivating))
                {
                    // Tick fsm and animation.
                }
                else
                {
                    return;
                }
            }
            base.Tick(deltaTime);
            shell.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();
            // The shell is drawn at 0.1 above the switch's priority, which keeps a fixed order
            // between the two.
            shell.Render(GetRenderPriority() + 0.1f);
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            shell.SetPosition(Position2D);
            // Editor markers: magenta where Active places the bubble, red where Invincible moves
            // it.
            Renderer.Singleton.DrawCircle(ParisMath.ToVector2(Position + BubbleOffset), 1.0f, Color.Magenta);
            Renderer.Singleton.DrawCircle(ParisMath.ToVector2(Position + InvincibleBubbleOffset), 1.0f, Color.Red);
        }

        /// <summary>
        /// Callback handed to each spawned barrier; clearing the reference first makes the next
        /// Active entry spawn a new bubble, and Deactivate only acts while the switch is Active.
        /// </summary>
        private void OnBubblePop()
        {
            barrier = null;
            HasBeenPopped = true;
            Deactivate();
        }

        /// <summary>
        /// Starts the activation sequence from Inactive, or leaves invincibility through TurnOut;
        /// other states ignore the call.
        /// </summary>
        public void Activate()
        {
            if (fsm.CurrentState == (byte)States.Inactive)
            {
                fsm.ChangeState((byte)States.Activating);
            }
            else if (fsm.CurrentState == (byte)States.Invincible)
            {
                fsm.ChangeState((byte)States.TurnOut);
            }
        }

        public void Deactivate()
        {
            if (fsm.CurrentState == (byte)States.Active)
            {
                fsm.ChangeState((byte)States.Deactivating);
            }
        }

        /// <summary>
        /// Allowed from Active or Inactive; from Active, the Active exit hides the bubble before
        /// TurnIn's entry hides it again.
        /// </summary>
        public void TurnInvincible()
        {
            if (fsm.CurrentState == (byte)States.Active || fsm.CurrentState == (byte)States.Inactive)
            {
                fsm.ChangeState((byte)States.TurnIn);
            }
        }

        public void TurnOut()
        {
            // Also accepts TurnIn, so a turn-out can cut short the turn-in animation.
            if (fsm.CurrentState == (byte)States.Invincible || fsm.CurrentState == (byte)States.TurnIn)
            {
                fsm.ChangeState((byte)States.TurnOut);
            }
        }

        private void StateInactive(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = 20;
                    // Inactive and Deactivating both report off; only Active reports on.
                    SendMessage(Machine, MessageType.VonGuuSwitch, new VonGuuSwitchMessageInfo(IsLeft, false));
                    break;
            }
        }

        private void StateActive(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = 18;
                    SendMessage(Machine, MessageType.VonGuuSwitch, new VonGuuSwitchMessageInfo(IsLeft, true));
                    // On the first Active entry or after a pop, spawn a bubble and wire it back to
                    // this switch. Otherwise reuse the hidden one, re-enabling the body that
                    // Invincible disabled and moving it back from the invincible offset.
                    if (barrier == null)
                    {
                        barrier = GameObjectPoolManager.Singleton.SpawnObject(Barrier.PROJECT_TEMPLATES[0], Position + BubbleOffset) as Barrier;
                        barrier.ExtraRenderPriority = 0.1f;
                        barrier.VulnerableToHook = true;
                        barrier.Link = this;
                        barrier.OnBubblePop = OnBubblePop;
                    }
                    else
                    {
                        if (barrier.BodyComponent != null)
                        {
                            barrier.BodyComponent.Enabled = true;
                        }
                        barrier.Position = Position + BubbleOffset;
                        barrier.Show();
                    }
                    break;
                case FSM.StateStep.Exit:
                    // Leaving Active hides a bubble that is still active, but keeps the reference
                    // for reuse.
                    if (barrier != null && barrier.Active)
                    {
                        barrier.Hide();
                    }
                    break;
            }
        }

        private void StateDeactivating(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    Animator.CurrentAnimation = 19;
                    SendMessage(Machine, MessageType.VonGuuSwitch, new VonGuuSwitchMessageInfo(IsLeft, false));
                    break;
                case FSM.StateStep.Tick:
                    // Once the deactivation animation ends, the switch rests in Inactive, which
                    // reports off again.
                    if (Animator.Finished)
                    {
                        fsm.ChangeState((byte)States.Inactive);
                    }
                    break;
            }
        }

        private void StateActivating(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    AudioManager.Singleton.PlaySound(84);
                    Animator.CurrentAnimation = 17;
                    break;
                case FSM.StateStep.Tick:
                    if (Animator.Finished)
                    {
                        fsm.ChangeState((byte)States.Warning);
                    }
                    break;
            }
        }

        private void StateWarning(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // The counter is reset on each entry, so every activation gets the full number
                    // of plays.
                    warningPlay = 0;
                    AudioManager.Singleton.PlaySound(83);
                    Animator.CurrentAnimation = 42;
                    break;
                case FSM.StateStep.Tick:
                    // Each finished play bumps the counter. With WarningPlayCount 4, plays 1 to 4
                    // finish at counts 1 to 4 and replay, and play 5 finishes at 5 and goes
                    // Active, five plays in total. A count of 0 or below gives a single play.
                    if (Animator.Finished)
                    {
                        warningPlay++;
                        if (warningPlay <= WarningPlayCount)
                        {
                            Animator.Replay();
                        }
                        else
                        {
                            fsm.ChangeState((byte)States.Active);
                        }
                    }
                    break;
            }
        }

        private void StateTurnIn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    if (barrier != null)
                    {
                        barrier.Hide();
                    }
                    AudioManager.Singleton.PlaySound(313);
                    // A popped switch uses the alternate turn-in animation.
                    Animator.CurrentAnimation = HasBeenPopped ? 62 : 57;
                    break;
                case FSM.StateStep.Tick:
                    if (Animator.Finished)
                    {
                        fsm.ChangeState((byte)States.Invincible);
                    }
                    break;
            }
        }

        private void StateTurnOut(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    if (barrier != null)
                    {
                        barrier.Hide();
                    }
                    AudioManager.Singleton.PlaySound(313);
                    Animator.CurrentAnimation = HasBeenPopped ? 63 : 58;
                    break;
                case FSM.StateStep.Tick:
                    if (Animator.Finished)
                    {
                        // A popped switch returns to Inactive with no bubble; otherwise Active
                        // re-shows the bubble.
                        if (HasBeenPopped)
                        {
                            fsm.ChangeState((byte)States.Inactive);
                        }
                        else
                        {
                            fsm.ChangeState((byte)States.Active);
                        }
                    }
                    break;
            }
        }

        private void StateInvincible(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // After a pop the reference is null, so no bubble is shown here; otherwise it
                    // is shown at the invincible offset with its body disabled.
                    if (barrier != null)
                    {
                        barrier.Position = Position + InvincibleBubbleOffset;
                        barrier.Show();
                        barrier.BodyComponent.Enabled = false;
                    }
                    Animator.CurrentAnimation = HasBeenPopped ? 61 : 56;
                    break;
            }
        }
    }
}
