/*
 * Runs a talking NPC that plays an action animation after interaction, then leaves a chest and a
 * curse behind and fades out. Interaction stores the player, starts a cutscene and enters the base
 * Talk state. Inactive plays the action animation and its sound; when that finishes, it stops the
 * cutscene and moves to Fadeout. Fadeout spawns the chest and applies Curse_Executioner, then
 * lowers the sprite alpha over FadeoutTime before reaching the empty Done state.
 */
using System.ComponentModel;
using Paris;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using FSM = Paris.System.FSM;
using Paris.Engine.Messaging;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;

namespace Paris.Game.Actor.NPC
{
    internal class ExecutionerNPC : TalkNPC
    {
        #region FSM	
        #region States
        /// <summary>
        /// Numbering starts at 3, and AddStates registers Fadeout and then Done after the base
        /// states.
        /// </summary>
        private enum ExecutionerStates
        {
            Fadeout = 3,
            Done,
        }
        #endregion
        #endregion FSM	

        /// <summary>
        /// Seconds spent in Fadeout so far.
        /// </summary>
        private float fadeoutTimer;

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class"), Description("Fadeout time when the executioner is done")]
        public float FadeoutTime { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class"), Description("Contain of the chest")]
        public DropCategoryType DropCategory { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class"), Description("Offset where to spawn the chest")]
        public Vector3 ChestSpawnOffset { get; set; }

        public ExecutionerNPC()
        {
            // Defaults to a 0.1 s fade and a small chest.
            FadeoutTime = 0.1f;
            DropCategory = DropCategoryType.ChestSmall;
        }

        public override void Init()
        {
            base.Init();

            // Adding a new Pickup (the chest).
            TreasureChest.AllocateChest(1);
        }

        public override void Reset()
        {
            base.Reset();
            Animator.CurrentAnimation = 0;
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.FSM.State(StateFadeout));
            fsm.AddState(new FSM.FSM.State(StateDone));
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            // When the NPC is selected in the editor, a magenta dot marks where the chest will
            // spawn.
            if (Selected)
            {
                Renderer.Singleton.DrawFullCircle(ParisMath.ToVector2(Position + ChestSpawnOffset), 1.0f, Color.Magenta, 0.0f);
            }
        }

        public override void LeaveFocus()
        {
            // Only unfocuses the action indicator; the base LeaveFocus is not called.
            actionIndicator.Focused = false;
        }

        /// <summary>
        /// Empty override, so suspending the scene runs no code for this NPC.
        /// </summary>
        public override void OnSuspendScene()
        {
        }

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            switch (messageType)
            {
                case (int)MessageType.PlayerInteract:

                    // Activate only if we're in the idle state
                    if (CanInteract())
                    {
                        // The sender is kept in player, which later receives CutsceneStop, the
                        // curse and the chest spawn check.
                        player = (Player)sender;
                        SendMessage(player, (int)MessageType.CutsceneStart, new CutsceneStartMessageInfo(CUTSCENE_PAUSE_DELAY));
                        fsm.ChangeState((byte)TalkNPCStates.Talk);
                    }
                    break;
            }
        }

        // FSM
        public override void StateInactive(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            // The base StateInactive is not called, so only these two steps run.
            switch (stateStep)
            {
                case FSM.FSM.StateStep.Begin:
                    Animator.CurrentAnimation = (int)AnimationData.NpcexecutionerAnimList.Npcexecutioneraction;
                    AudioManager.Singleton.PlaySound((int)SndID.Executioner);
                    break;

                case FSM.FSM.StateStep.Leave:
                    if (Animator.Finished)
                    {
                        SendMessage(player, (int)MessageType.CutsceneStop);
                        fsm.ChangeState((byte)ExecutionerStates.Fadeout);
                    }
                    break;
            }
        }

        void StateFadeout(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.FSM.StateStep.Begin:
                    fadeoutTimer = 0.0f;
                    // Without a stored player, neither the chest nor the curse is given, but the
                    // fade still runs.
                    if (player != null)
                    {
                        TreasureChest.SpawnChest(Position + ChestSpawnOffset, DropCategory);

                        PerkCardItemBehaviour cursePerk = new PerkCardItemBehaviour();
                        cursePerk.Perk = PerkType.Curse_Executioner;
                        cursePerk.ApplyInGame(player);
                    }
                    break;

                case FSM.FSM.StateStep.Leave:
                    fadeoutTimer += deltaTime;
                    // Alpha falls linearly: with FadeoutTime 0.1, it is 0.5 after 0.05 s. The
                    // clamp holds it at 0 once the timer passes FadeoutTime.
                    Animator.AnimColor = new Color(Color.White, 1.0f - ParisMath.Clamp(fadeoutTimer / FadeoutTime, 0.0f, 1.0f));
                    if (fadeoutTimer >= FadeoutTime)
                        fsm.ChangeState((byte)ExecutionerStates.Done);
                    break;
            }
        }

        /// <summary>
        /// The final state, which does nothing on any step.
        /// </summary>
        void StateDone(FSM.FSM.StateStep stateStep, float deltaTime)
        {
        }
    }
}
