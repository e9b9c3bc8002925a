/*
 * Offers hosting or joining a network game through two selection lists that share one screen
 * position. The FSM state decides which list is ticked, rendered and receives up, down, accept and
 * cancel. Choosing join enters FindingGames, which starts a search and polls until the lobby list
 * is ready. It then fills the lobby list with one entry per session and moves to ChoseLobby.
 * Hosting is only started by CreateGame; Tick polls every frame for it to be ready. ChoseLobby
 * polls for a join, and either one switches to the lobby context.
 */
using System;
using System.Text;
using System.Collections.Generic;

using Paris;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Menu.Control;
using Paris.Engine.System.Networking;
using Paris.Engine.System.Localisation;

using Paris.Game.Menu.Control;
using Paris.Game.Menu;

using Paris.System.FSM;
using Paris.System.Input;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Paris.Game.Menu
{
    public class MultiplayerMenu : MenuBase
    {
        private enum NetworkMenuItems
        {
            CreateGame = 0,
            JoinGame,

            Count
        };

        /// <summary>
        /// Hides the base States. Its values are cast to bytes for the FSM, and AddStates registers
        /// the handlers in this same order.
        /// </summary>
        protected new enum States
        {
            MainMenu = 0,
            ChoseLobby,
            FindingGames,

            Count,
            Custom = Count
        }

        private SelectionMenuControl menuControl = new SelectionMenuControl();
        private SelectionMenuControl lobbyListControl = new SelectionMenuControl();

        private static readonly Vector2 MULTIMENU_ITEM_OFFSET = new Vector2(0, 16);
        private static readonly Vector2 MULTIMENU_POS = new Vector2(240, 120);
        
        
        /// <summary>
        /// String IDs for LocManager.GetString, one per NetworkMenuItems entry, in the same order.
        /// </summary>
        private static readonly int[] MULTIMENU_ITEMS_LOC = new int[] { 32, 33 };

        private const string LOBBY_CONTEXT = "2d\\Level\\Scene2d\\Gym\\JF\\GYM001";

        public MultiplayerMenu()
            : base(MenuButtons.Confirm | MenuButtons.Cancel, String.Empty)
        {
        }
        protected override void AddStates()
        {
            base.AddStates();

            this.fsm.AddState(new FSM.State(this.StateMainMenu));
            this.fsm.AddState(new FSM.State(this.StateChoseLobby));
            this.fsm.AddState(new FSM.State(this.StateFindingGames));
        }

        public override void Init()
        {
            base.Init();

            this.menuControl.Offset = MULTIMENU_ITEM_OFFSET;
            this.menuControl.Position2D = MULTIMENU_POS;

            for (int i = 0; i < (int)NetworkMenuItems.Count; i++)
            {                
                // Items are added in enum order, so Items[0] is CreateGame and Items[1] is
                // JoinGame, which the callbacks below rely on.
                this.menuControl.Add(new TextSelectionItem(LocManager.Singleton.GetString(MULTIMENU_ITEMS_LOC[i]), (int)FontID.FONTS_DEFAULT, Color.Red, Color.White, Color.Gray));
            } // end for

            this.menuControl.Items[0].SelectCallback = CreateGame;
            this.menuControl.Items[1].SelectCallback = GoToFindGame;

            this.lobbyListControl.Offset = MULTIMENU_ITEM_OFFSET;
            this.lobbyListControl.Position2D = MULTIMENU_POS;

            this.fsm.SetState((byte)States.MainMenu);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // Checked every frame in any state, because hosting is started from the main menu
            // without a state of its own to poll it.
            if (NetworkManagerBase.Singleton.IsCreateGameReady())
            {
                ContextManager.Singleton.SwitchToContext(LOBBY_CONTEXT, 1.0f, Color.Black);
            } // end if
        }

        public override void Render()
        {
            base.Render();

            // Nothing is drawn by this class while in FindingGames.
            if (this.fsm.IsInState((byte)States.MainMenu))
            {
                this.menuControl.Render();
            }
            else if (this.fsm.IsInState((byte)States.ChoseLobby))
            {
                if (this.lobbyListControl.Items.Count > 0)
                {
                    this.lobbyListControl.Render();
                }
                else
                {
                    // An empty result shows a message in place of the list.
                    Renderer.Singleton.DrawTextAligned(0, MULTIMENU_POS, "No Games Available", Color.Red, Color.Black, Renderer.Alignment.Center);
                } // end if
            }  // end if
        }

        public override void PressedDown()
        {
            base.PressedDown();

            if (this.fsm.IsInState((byte)States.MainMenu))
            {
                this.menuControl.MoveDown();
            }
            else if (this.fsm.IsInState((byte)States.ChoseLobby))
            {
                this.lobbyListControl.MoveDown();
            } // end if
        }
        public override void PressedUp()
        {
            base.PressedUp();
            if (this.fsm.IsInState((byte)States.MainMenu))
            {
                this.menuControl.MoveUp();
            }
            else if (this.fsm.IsInState((byte)States.ChoseLobby))
            {
                this.lobbyListControl.MoveUp();
            } // end if
        }

        public override bool Accept(bool i_bMouseClick)
        {
            bool bResult = base.Accept(i_bMouseClick);

            // In MainMenu and ChoseLobby, the selected item's callback runs and true is returned
            // whatever the base returned. In other states the base result is passed through.
            if (this.fsm.IsInState((byte)States.MainMenu))
            {
                this.menuControl.Select();
                return true;
            }
            // start the game
            else if (this.fsm.IsInState((byte)States.ChoseLobby))
            {
                this.lobbyListControl.Select();                
                return true;
            } // end if

            return bResult;
        }

        public override bool Cancel()
        {
            bool bResult = base.Cancel();

            // Cancel in the lobby list goes back to the host or join choice. Elsewhere the base
            // handling decides.
            if (this.fsm.IsInState((byte)States.ChoseLobby))
            {
                this.fsm.ChangeState((byte)States.MainMenu);
                return true;
            }

            return bResult;
        }

        private void CreateGame(SelectionItem i_selection)
        {
            // Only starts hosting; the context switch happens in Tick once IsCreateGameReady
            // reports true.
            NetworkManagerBase.Singleton.HostGame(NetworkGameType.Local, 1);
        }
        private void GoToFindGame(SelectionItem i_selection)
        {
            this.fsm.ChangeState((byte)States.FindingGames);
        }

        /// <summary>
        /// Clears entries from an earlier search before a new search starts, so results do not pile
        /// up.
        /// </summary>
        private void FillLobbyList()
        {
            this.lobbyListControl.Clear();            

            NetworkManagerBase.Singleton.FindGames();
        }
        /// <summary>
        /// Each session in the manager's LobbyList becomes one entry labelled with its key. The
        /// value is kept in Tag and handed back to JoinGame when the entry is chosen.
        /// </summary>
        private void AddItemsToLobbyList()
        {
            Dictionary<string, object> list = NetworkManagerBase.Singleton.LobbyList;

            foreach (KeyValuePair<string, object> pair in list)
            {
                string label = "Available session from " + pair.Key;
                TextSelectionItem item = new TextSelectionItem(label, (int)FontID.FONTS_DEFAULT, Color.Red, Color.White, Color.Gray);
                item.Tag = pair.Value;
                item.SelectCallback = JoinSelectedGame;
                
                this.lobbyListControl.Add(item);
            } // end for
        }

        private void JoinSelectedGame(SelectionItem i_item)
        {
            NetworkManagerBase.Singleton.JoinGame(i_item.Tag);            
        }

        public void StateMainMenu(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {                
                case FSM.StateStep.TICK:
                    {
                        this.menuControl.Tick(deltaTime);
                        break;
                    } // end case
            } // end switch
        }

        public void StateFindingGames(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    {
                        this.FillLobbyList();
                        break;
                    } // end case

                case FSM.StateStep.TICK:
                    {                        
                        // Polls until the search result is available, then fills the list and
                        // shows it. The list can be empty, and Render covers that case.
                        if (NetworkManagerBase.Singleton.IsLobbyListReady())
                        {
                            this.AddItemsToLobbyList();

                            this.fsm.ChangeState((byte)States.ChoseLobby);
                        } // end if

                        break;
                    } // end case
            } // end switch
        }
        public void StateChoseLobby(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.TICK:
                    {
                        this.lobbyListControl.Tick(deltaTime);

                        // Waits here for a join started by JoinSelectedGame to complete before
                        // switching to the lobby context.
                        if (NetworkManagerBase.Singleton.IsJoinGameReady())
                        {
                            ContextManager.Singleton.SwitchToContext(LOBBY_CONTEXT, 1.0f, Color.Black);
                        } // end if

                        break;
                    } // end case
            } // end switch
        }
    }
}
