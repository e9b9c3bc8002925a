/*
 * Runs a talking NPC whose interaction leads into a scripted darken-and-relight sequence that ends
 * in the state Ready reports. A player interaction starts a cutscene and enters the base Talk
 * state. From Inactive the state machine moves through PrepareBattle, WaitForDark, LightUp and
 * LightUpWait to Battle, and each state does its timed work in its Leave step. The shared
 * tintRatio is driven down and back up by these states and written onto playfield layers'
 * ForcedTint. disapearRatio fades the NPC sprite and its companion light together, and Reset
 * paints the dark starting tints onto the layers outside the editor.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.System;
using Paris.Engine.Scene;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.System;
using FSM = Paris.System.FSM;
using Paris.Engine.Messaging;
using Paris.Engine.Audio;
using Paris.Game.Actor.Objects;
using Paris.Game.Controller;

namespace Paris.Game.Actor.NPC
{
    public class ChallengeNPC : TalkNPC
    {
        #region FSM	
        #region States
        /// <summary>
        /// Numbering starts at 3, and AddStates registers these handlers after the base ones in the
        /// same order, Battle (3) through WaitForDark (7).
        /// </summary>
        protected enum ChallengeStates
        {
            Battle = 3,
            PrepareBattle,
            LightUp,
            LightUpWait,
            WaitForDark,
        }
        #endregion
        #endregion FSM	

        /// <summary>
        /// Set in Init as the summed frame durations of animation 0 from START_LIGHT_FRAME to its
        /// end.
        /// </summary>
        private float actionDuration;
        /// <summary>
        /// Brightness factor for layer tints, where 1 is the full tint and 0 is black. It drops
        /// from frame 9 of the action animation and through PrepareBattle, and LightUp raises it
        /// again.
        /// </summary>
        private float tintRatio;
        /// <summary>
        /// Countdown shared by the two half-second pauses in WaitForDark and LightUpWait.
        /// </summary>
        private float localTimer;
        /// <summary>
        /// Opacity multiplier for both the NPC sprite and its light, where 1 is opaque; Tick lowers
        /// it toward 0.
        /// </summary>
        private float disapearRatio = 1.0f;

        private static readonly Color BACKGROUND_TINT = new Color(0, 0, 0, 255);
        /// <summary>
        /// Reset applies these colours whole, while UpdateFadeOut scales only their R component and
        /// writes it into all three colour channels.
        /// </summary>
        private static readonly Color FOREGROUND_TINT = new Color(128, 128, 128, 255);
        public static readonly Color LIGHT_COLOR = new Color(255, 255, 255, 255);
        /// <summary>
        /// Rate per second for every ratio change here, so a full fade from 1 to 0 takes 1/3 s; for
        /// example, 0.1 s removes 0.3.
        /// </summary>
        private const float FADE_SPEED = 3.0f;

        //Rendering
        private const int START_LIGHT_FRAME = 9;
        //Light
        private AnimatedObject2d light = new AnimatedObject2d();

        /// <summary>
        /// Tint for layers that come before the first GameObjectLayer.
        /// </summary>
        Color backgroundTint = BACKGROUND_TINT;
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class"), Description("Background color tinting.")]
        public Color BackgroundTint
        {
            get { return backgroundTint; }
            set { backgroundTint = value; }
        }

        /// <summary>
        /// Tint for the first GameObjectLayer and every layer after it.
        /// </summary>
        Color foregroundTint = FOREGROUND_TINT;
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class"), Description("Foreground color tinting.")]
        public Color ForegroundTint
        {
            get { return foregroundTint; }
            set { foregroundTint = value; }
        }

        /// <summary>
        /// True only in Battle, which does nothing on any step, so it stays true until some other
        /// code changes the state.
        /// </summary>
        public bool Ready { get { return fsm.IsInState((byte)ChallengeStates.Battle); } }
        /// <summary>
        /// True in Inactive and in every state of the darken/relight sequence, but not in Idle,
        /// Talk or Battle.
        /// </summary>
        public bool Leaving { get { return fsm.IsInState((byte)ChallengeStates.LightUp) || fsm.IsInState((byte)ChallengeStates.LightUpWait)
            || fsm.IsInState((byte)ChallengeStates.PrepareBattle) || fsm.IsInState((byte)ChallengeStates.WaitForDark) || fsm.IsInState((byte)States.Inactive); } }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.FSM.State(StateBattle));
            fsm.AddState(new FSM.FSM.State(StatePrepareBattle));
            fsm.AddState(new FSM.FSM.State(StateLightUp));
            fsm.AddState(new FSM.FSM.State(StateLightUpWait));
            fsm.AddState(new FSM.FSM.State(StateWaitInDark));
        }

        public override void Init()
        {
            base.Init();

            // Animation 0 is read straight from the list. With three frames of 0.1 s from frame 9
            // on, actionDuration becomes 0.3, and an animation of nine frames or fewer leaves it
            // at 0.
            AnimatedObject2dData.Animation talkingAnim = Animator.AnimationData.AnimationList[0];
            actionDuration = 0;
            for (int i = START_LIGHT_FRAME; i < talkingAnim.frame.Count; ++i)
                actionDuration += talkingAnim.frame[i].frameDuration;

            // The light shares the NPC's animation set and plays animation 2 of it.
            light.AnimationSetPath = Animator.AnimationSetPath;
            light.Init();
            light.CurrentAnimation = 2;
        }

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            switch (messageType)
            {
                case (int)MessageType.PlayerInteract:
                    // Activate only if we're in the idle state
                    if (CanInteract())
                    {
                        // The sender is kept in player so that LightUpWait can later send it
                        // CutsceneStop.
                        player = (Player)sender;
                        SendMessage(player, (int)MessageType.CutsceneStart, new CutsceneStartMessageInfo(CUTSCENE_PAUSE_DELAY));
                        fsm.ChangeState((byte)TalkNPCStates.Talk);
                    }
                    break;
            }
        }

        /// <summary>
        /// Empty override, so suspending the scene runs no code for this NPC.
        /// </summary>
        public override void OnSuspendScene() { }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            light.Tick(deltaTime);
            // The literal 9 equals START_LIGHT_FRAME, so the sprite fades from the same frame
            // where Inactive stops the music and starts dimming the layers. For example, after 0.2
            // s disapearRatio falls from 1 to 0.4, and it reaches 0 after 1/3 s.
            if (Animator.CurrentAnimation == (byte)AnimationData.NpcchallengeAnimList.Npchallengeaction && Animator.CurrentFrameID >= 9)
            {
                disapearRatio -= deltaTime * FADE_SPEED;
                if (disapearRatio < 0.0f)
                { disapearRatio = 0.0f; }
                Animator.AnimColor = Color.White * disapearRatio;
            }
            else
            {
                // Any other animation or earlier frame draws at full opacity, but disapearRatio
                // itself is only reset by Reset and Inactive's Begin.
                Animator.AnimColor = Color.White;
            }
        }

        /// <summary>
        /// Only visible layers that already have a ForcedTint are changed. isBackground never turns
        /// false again, so the first GameObjectLayer and all layers after it use ForegroundTint.
        /// Alpha is kept: ForegroundTint R 128 at tintRatio 0.5 gives grey (64, 64, 64).
        /// </summary>
        private void UpdateFadeOut()
        {
            Playfield playfield = Scene2d.Active.Playfield;
            bool isBackground = false;
            foreach (Layer layer in playfield.LayerList)
            {
                if (!layer.Hidden && layer.ForcedTint != null)
                {
                    if (layer is GameObjectLayer)
                    { isBackground = true; }

                    Color tintColor = isBackground ? ForegroundTint : BackgroundTint;
                    byte channel = (byte)(tintColor.R * tintRatio);
                    layer.ForcedTint = new Color((byte)channel, (byte)channel, (byte)channel, (byte)layer.ForcedTint.Value.A);
                }
            }
        }

        public override void Reset()
        {
            base.Reset();
            // Restores full opacity and moves the light onto the NPC's position before resetting
            // it.
            disapearRatio = 1.0f;
            light.SetPosition(Animator.Position2D);
            light.Reset();

            if (ContextManager.Singleton.EditorMode == false)
            {
                // Setting layers color tint when wake up in dark
                Playfield playfield = Scene2d.Active.Playfield;
                bool isBackground = false;
                foreach (Layer layer in playfield.LayerList)
                {
                    // TileLayers before the first GameObjectLayer get BackgroundTint, and later
                    // ones get ForegroundTint; layers of any other type keep their tint.
                    if (layer is TileLayer)
                    {
                        var tile = (TileLayer)layer;
                        tile.ForcedTint = (isBackground ? ForegroundTint : BackgroundTint);
                    }
                    else if (layer is GameObjectLayer)
                    {
                        layer.ForcedTint = ForegroundTint;
                        isBackground = true;
                    }
                }
            }
        }

        public override void EnterFocus(Player player)
        {
            base.EnterFocus(player);
        }

        public override void LeaveFocus()
        {
            // Only unfocuses the action indicator; the base LeaveFocus is not called.
            actionIndicator.Focused = false;
        }

        public override void Render()
        {
            // The global ForcedTint is cleared while the light and the NPC draw, so the darkened
            // scene tint does not apply to them, and it is then put back. The light draws first
            // and fades with disapearRatio.
            Color? renderer = Renderer.Singleton.ForcedTint;
            Renderer.Singleton.ForcedTint = null;
            if (Animator.Visible)
            {
                light.Render(GetRenderPriority(), 2, light.CurrentFrameID, 0, LIGHT_COLOR * disapearRatio);
            }
            base.Render();

            Renderer.Singleton.ForcedTint = renderer;
        }

        // FSM
        public override void StateIdle(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            // Base idle handling runs first, then Begin swaps in the challenge idle animation.
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.FSM.StateStep.Begin:
                    Animator.CurrentAnimation = (byte)AnimationData.NpcchallengeAnimList.Npchallengeidle;
                    break;
                case FSM.FSM.StateStep.Leave:
                case FSM.FSM.StateStep.Update:
                case FSM.FSM.StateStep.End:
                    break;
            }
        }

        public override void StateInactive(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            // The base StateInactive is not called. Begin sets the action animation to hold its
            // last frame and starts tintRatio at full.
            switch (stateStep)
            {
                case FSM.FSM.StateStep.Begin:
                    disapearRatio = 1.0f;
                    Animator.CurrentAnimation = (byte)AnimationData.NpcchallengeAnimList.Npchallengeaction;
                    Animator.CycleOnLastFrame = true;
                    tintRatio = 1.0f;
                    AudioManager.Singleton.PlaySound((int)SndID.ChallengeNPC);
                    break;
                case FSM.FSM.StateStep.Leave:
                    // HasJustChangedFrame limits StopMusic to the single tick on which the
                    // animation arrives at frame 9.
                    if (Animator.HasJustChangedFrame && Animator.CurrentFrameID == START_LIGHT_FRAME)
                    {
                        // Stop the music
                        AudioManager.Singleton.StopMusic();
                    }

                    if (Animator.CurrentFrameID >= START_LIGHT_FRAME)
                    {
                        // Dimming has no clamp here. When the animation finishes, PrepareBattle
                        // continues from the value reached and clamps at 0.
                        tintRatio -= deltaTime * FADE_SPEED;
                    }

                    UpdateFadeOut();

                    if (Animator.Finished)
                    {
                        fsm.ChangeState((byte)ChallengeStates.PrepareBattle);
                    }
                    break;
            }
        }

        public void StatePrepareBattle(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.FSM.StateStep.Begin:
                    break;
                case FSM.FSM.StateStep.Leave:
                    // Keeps dimming until tintRatio hits 0, then requests WaitForDark.
                    // UpdateFadeOut still runs on that tick, so the layers reach black.
                    tintRatio -= deltaTime * FADE_SPEED;
                    if (tintRatio < 0.0f)
                    {
                        tintRatio = 0.0f;
                        fsm.ChangeState((byte)ChallengeStates.WaitForDark);
                    }
                    UpdateFadeOut();
                    break;
                case FSM.FSM.StateStep.Update:
                    break;
                case FSM.FSM.StateStep.End:
                    Animator.AnimColor = Color.White;
                    break;
            }
        }

        public void StateWaitInDark(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.FSM.StateStep.Begin:
                    // A half-second pause in full darkness before relighting.
                    localTimer = 0.5f;
                    break;
                case FSM.FSM.StateStep.Leave:
                    localTimer -= deltaTime;
                    if (localTimer <= 0.0f)
                    {
                        fsm.ChangeState((byte)ChallengeStates.LightUp);
                    }
                    break;
            }
        }

        public void StateLightUp(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.FSM.StateStep.Begin:
                    // Relighting always starts from black, whatever the configured tints are.
                    tintRatio = 0.0f;
                    break;
                case FSM.FSM.StateStep.Leave:
                    tintRatio += deltaTime * FADE_SPEED;

                    if (tintRatio >= 1.0f)
                    { tintRatio = 1.0f; }

                    Playfield playfield = Scene2d.Active.Playfield;
                    foreach (Layer layer in playfield.LayerList)
                    {
                        if (!layer.Hidden && layer.ForcedTint != null)
                        {
                            Color tintColor = Color.Black;
                            // The base is fixed to black, so channel is 255 × tintRatio; at 0.4 it
                            // is 102. BackgroundTint and ForegroundTint play no part when
                            // relighting.
                            byte channel = (byte)ParisMath.Clamp(tintColor.R + (byte)((255.0f - tintColor.R) * tintRatio), 0, 255);
                            layer.ForcedTint = new Color((byte)channel, (byte)channel, (byte)channel, (byte)layer.ForcedTint.Value.A);
                        }
                    }

                    if (tintRatio >= 1.0f)
                    {
                        fsm.ChangeState((byte)ChallengeStates.LightUpWait);
                    }
                    break;
                case FSM.FSM.StateStep.End:
                    // Reset tint
                    Playfield playfield2 = Scene2d.Active.Playfield;
                    // Unlike the loop above, this sets white on every visible layer, including
                    // layers that had no ForcedTint.
                    foreach (Layer layer in playfield2.LayerList)
                    {
                        if (!layer.Hidden)
                            layer.ForcedTint = Color.White;
                    }

                    break;
            }
        }

        public void StateLightUpWait(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.FSM.StateStep.Begin:
                    // Ends the cutscene begun on interaction, then pauses half a second before
                    // entering Battle.
                    SendMessage(player, (int)MessageType.CutsceneStop);
                    localTimer = 0.5f;
                    break;
                case FSM.FSM.StateStep.Leave:
                    localTimer -= deltaTime;
                    if (localTimer <= 0.0f)
                    {
                        fsm.ChangeState((byte)ChallengeStates.Battle);
                    }
                    break;
            }
        }

        public void StateBattle(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.FSM.StateStep.Begin:
                    break;
                case FSM.FSM.StateStep.Leave:
                    break;
                case FSM.FSM.StateStep.Update:
                    break;
                case FSM.FSM.StateStep.End:
                    break;
            }
        }
    }
}
