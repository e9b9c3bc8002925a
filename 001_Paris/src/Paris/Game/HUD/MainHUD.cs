/*
 * Top-level HUD that owns a single single-player HUD slot held in a static array, shared across
 * instances. Init creates that SPHud once, while the global content manager flag is set, and later
 * inits reuse it. Reset and language changes are forwarded to the slot. Paused and
 * ShouldUpdateGameTime defer to the HUD of the only game camera, in single-player, single-camera
 * play. The state machine has only an Idle state with empty steps.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Controller;
using Paris.Engine.Menu.Control;
using Paris.Engine.Messaging;
using Paris.Engine.Save;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.Menu;
using Paris.System.FSM;

namespace Paris.Game.HUD
{
    public class MainHUD : GameHUD
    {
        /// <summary>
        /// Count and Custom both equal 1, the number of states declared before them.
        /// </summary>
        enum States
        {
            Idle,
            Count = 1,
            Custom = 1
        }

        /// <summary>
        /// Static, so the created SPHud outlives Uninit and is shared by every MainHUD. Init only
        /// fills a null slot.
        /// </summary>
        private static SPHud[] playerHUDs = new SPHud[1];

        /// <summary>
        /// True only with exactly one player and one game camera whose HUD is set and reports
        /// paused. Any other player or camera count returns false.
        /// </summary>
        public override bool Paused {
            get {
                if (PlayerManager.Singleton.Players.Count == 1 && Scene2d.Active.GameCameras.Count == 1 && Scene2d.Active.GameCameras [0].HUD != null && ((GameHUD)Scene2d.Active.GameCameras [0].HUD).Paused)
                    return true;

                return false;
            }
        }

        public SPHud[] PlayerHUD {
            get { return playerHUDs; }
        }

        /// <summary>
        /// Uses the same single-player, single-camera rule as Paused, but reads the camera HUD's
        /// ShouldUpdateGameTime.
        /// </summary>
        public override bool ShouldUpdateGameTime {
            get {
                if (PlayerManager.Singleton.Players.Count == 1 && Scene2d.Active.GameCameras.Count == 1 && Scene2d.Active.GameCameras [0].HUD != null && ((GameHUD)Scene2d.Active.GameCameras [0].HUD).ShouldUpdateGameTime)
                    return true;

                return false;
            }
        }

        public override void Init ()
        {
            // Blocks until the pool manager reaches the given preloading state, before the base
            // HUD initialises.
            ContextManager.Singleton.WaitUntilPoolManagerIsInitialized ((ContextManager.PreloadingState)63);
            base.Init ();
			
            // The flag is set only around SPHud creation, so that content loads through the global
            // manager; it is cleared again afterwards.
            ContextManager.Singleton.UseGlobalContentManager = true;
            for (int i = 0; i < 1; i++) {
                if (playerHUDs [i] == null) {
                    playerHUDs [i] = new SPHud ();
                    playerHUDs [i].Init ();
                }
            }
            ContextManager.Singleton.UseGlobalContentManager = false;
        }

        protected override void AddMessageLinks()
        {
            base.AddMessageLinks();
            LinkMessage(GameObject2d.MESSAGE_LOCALISED);
            LinkMessage(GameObject2d.MESSAGE_UNLOCALISED);
            LinkMessage(GameObject2d.MESSAGE_SCENE_LOAD_REQUESTED);
        }

        public override void Uninit ()
        {
            base.Uninit ();
            GameInfo.Singleton.StopMusic (0.1f);
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateIdle));
        }

        public void PlayMusic() {
        }

        /// <summary>
        /// Init must run first, because Reset dereferences every slot and an empty slot would
        /// throw.
        /// </summary>
        public override void Reset ()
        {
            base.Reset ();
            foreach (SPHud hud in playerHUDs) {
                hud.Reset ();
            }

            fsm.SetState ((byte)States.Idle);
        }

        public override void OnLanguageChanged ()
        {
            base.OnLanguageChanged ();
            foreach (SPHud hud in playerHUDs) {
                hud.OnLanguageChanged ();
            }
        }

        public override void Tick (float deltaTime)
        {
            base.Tick (deltaTime);
        }

        public override void ProcessMessage (ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage (sender, messageType, param);
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    break;
                case FSM.StateStep.Tick:
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }
    }
}
