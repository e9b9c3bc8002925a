/*
 * Browses leaderboard pages with a ten-row window, a highlighted selection and a board switcher. A
 * small state machine drives it. Init waits for the first refresh, then selects the user's own
 * row. Idle takes keyboard, pad and mouse input. TurnPage waits for a board change, filter change
 * or page fetch to finish, then returns to Idle. All data is read from
 * LeaderboardManagerBase.Singleton, indexed by the showing board. selection is a row index within
 * the fetched page, and showingStart is the first of the ten visible rows. Input handlers act only
 * while the idle flag is set, so moves are ignored during refreshes.
 */
using System;
using System.Collections.Generic;

using Paris;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;

using Paris.Game.Data;
using Paris.Game.Menu.Control;

using Paris.System.Input;
using Paris.System.FSM;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Game.Menu
{
    internal class LeaderboardMenu : MenuBase
    {
        #region Constants
        private static readonly Vector2 LEADERBOARD_LEADERBOARD_FILTER_POS = new Vector2(150.0f, 56.0f);
        private static readonly Color LEADERBOARD_SELECTED_COLOR = new Color(0, 3, 81);
        private static readonly Color LEADERBOARD_HEADER_COLOR = new Color(255, 189, 64);

        private static readonly Vector2 LEADERBOARD_LEADERBOARD_TITLE = new Vector2(Paris.Game.Constants.GAME_SCREENSIZE.X / 2.0f, 46.0f);
        private static readonly Vector2 LEADERBOARD_LEADERBOARD_HEADER_RANK_POS = new Vector2(40.0f, 69.0f);
        private static readonly Vector2 LEADERBOARD_LEADERBOARD_HEADER_GAMERTAG_POS = new Vector2(60.0f, 69.0f);
        private static readonly Vector2 LEADERBOARD_LEADERBOARD_HEADER_SCORE_POS = new Vector2(356.0f, 69.0f);
        /// <summary>
        /// Hit zone for the score rows: 90 pixels tall, split into 10 rows of 9 pixels, matching
        /// LEADERBOARD_HIGHSCORE_OFFSET.
        /// </summary>
        private static readonly Rectangle LEADERBOARD_SCORE_ZONE = new Rectangle(24, 80, 338, 90);
        private static readonly Vector2 LEADERBOARD_HIGHSCORE_START_POS = new Vector2(40.0f, 79.0f);
        private static readonly Vector2 LEADERBOARD_HIGHSCORE_OFFSET = new Vector2(0.0f, 9.0f);
        private static readonly Vector2 LEADERBOARD_HIGHSCORE_GAMERTAG_OFFSET = new Vector2(20, 0);
        private static readonly Vector2 LEADERBOARD_HIGHSCORE_SCORE_OFFSET = new Vector2(316, 0);
        private static readonly Vector2 LEADERBOARD_SELECTION_BAR_POS = new Vector2(24, 81);

        private const string LEADERBOARD_SELECTION_BAR = "Menu\\Rankings\\selector";

        private static readonly Vector2 LEADERBOARD_FILTER_BUTTON_POS = new Vector2(167, 185);
        private const string LEADERBOARD_FILTER_BUTTON = "Menu\\ButtonX";
        private const string LEADERBOARD_FILTER_KEY = "Menu\\KeyN";
        private static readonly Vector2 LEADERBOARD_FILTER_TEXTOFFSET = new Vector2(1, 12);

        /// <summary>
        /// Values index both LEADERBOARD_ARROWS and LEADERBOARD_ARROWS_POS, so all three must stay
        /// in the same order.
        /// </summary>
        private enum ArrowType
        {
            UpRanks = 0,
            DownRanks,
            LeftFilter,
            RightFilter,
            Count
        }
        private static readonly string[] LEADERBOARD_ARROWS = { "Menu\\Rankings\\arrow_up", "Menu\\Rankings\\arrow_down", "Menu\\Rankings\\arrow_left", "Menu\\Rankings\\arrow_right" };
        private static readonly Vector2[] LEADERBOARD_ARROWS_POS = {   new Vector2(189, 73), // pull up
                                                                       new Vector2(189, 172), // pull down
                                                                       new Vector2(164, 48), // leftFilter
                                                                       new Vector2(216, 48)}; // rightFilter
        #endregion

        /// <summary>
        /// Hides the base States. Its values are cast to bytes for SetState and ChangeState, and
        /// AddStates registers the handlers in this same order.
        /// </summary>
        protected new enum States
        {
            Idle = 0,
            Init,
            TurnPage,

            Count,
            Custom = Count
        }

        private LeaderboardData.LeaderboardType showingLeaderBoard;
        /// <summary>
        /// The board being switched to. It becomes showingLeaderBoard only when TurnPage sees that
        /// board finish refreshing.
        /// </summary>
        private LeaderboardData.LeaderboardType nextLeaderboard;

        /// <summary>
        /// True only between entering and leaving the Idle state. Key and arrow handlers check it,
        /// so input is ignored while data loads.
        /// </summary>
        private bool idle;
        private Texture2D filterButton;
        private Vector2 filterTextPos = Vector2.Zero;

        private List<Texture2D> arrow = new List<Texture2D>();
        
        private Texture2D selectionBar;
        private int showingStart;
        private int selection;

        /// <summary>
        /// Set by ChangeFilter so that TurnPage refreshes even though the board did not change.
        /// </summary>
        private bool changedFilter;

        /// <summary>
        /// First rank of the page asked for by a move past either end of the fetched rows, ten
        /// ranks above or below FetchedBaseRank.
        /// </summary>
        private int requestedBaseRank;

        public LeaderboardMenu()
            : base(MenuButtons.Cancel, "")
        {
        }

        public override void Init()
        {
            base.Init();

            this.idle = false;
            this.changedFilter = false;

            this.showingLeaderBoard = LeaderboardData.LeaderboardType.HighScore;
            this.nextLeaderboard = this.showingLeaderBoard;

            // Pad types get the button icon for the filter prompt; any other input type gets the
            // key icon.
            ParisInputType inputType = controller.GetControllerType();

            if (inputType == ParisInputType.XBox360Pad || inputType == ParisInputType.SCEPad || inputType == ParisInputType.SCEAPad || inputType == ParisInputType.GenericPad)
            {
                this.filterButton = ContextManager.Singleton.LoadContent<Texture2D>(LEADERBOARD_FILTER_BUTTON);
            }
            else
            {
                this.filterButton = ContextManager.Singleton.LoadContent<Texture2D>(LEADERBOARD_FILTER_KEY);
            } // end if

            // The prompt text starts right of the icon. For example, (167,185)+(1,12) gives
            // (168,197), and the icon's width is then added to X.
            this.filterTextPos = LEADERBOARD_FILTER_BUTTON_POS + LEADERBOARD_FILTER_TEXTOFFSET;
            this.filterTextPos.X += this.filterButton.Width;

            this.selectionBar = ContextManager.Singleton.LoadContent<Texture2D>(LEADERBOARD_SELECTION_BAR);

            for (int i = 0; i < LEADERBOARD_ARROWS.Length; i++)
            {
                this.arrow.Add(ContextManager.Singleton.LoadContent<Texture2D>(LEADERBOARD_ARROWS[i]));
            } // end for

            Renderer.Singleton.IsMouseVisible = true;
            // Starts in Init, whose ENTER step requests the first refresh.
            this.fsm.SetState((byte)States.Init);
        }

        protected override void AddStates()
        {
            base.AddStates();

            this.fsm.AddState(new FSM.State(this.StateIdle));
            this.fsm.AddState(new FSM.State(this.StateInit));
            this.fsm.AddState(new FSM.State(this.StateTurnPage));            
        }

        public override void Uninit()
        {
            base.Uninit();

            Renderer.Singleton.IsMouseVisible = false;
        }

        public override bool Cancel()
        {
            base.Cancel();
            return true;
        }
        public override void PressedLeft()
        {
            base.PressedLeft();
            if (this.idle)
            {
                this.nextLeaderboard--;
                this.UpdateFilter();
            } // end if
        }
        public override void PressedRight()
        {
            base.PressedRight();
            if (this.idle)
            {
                this.nextLeaderboard++;
                this.UpdateFilter();
            } // end if
        }

        /// <summary>
        /// Keeps nextLeaderboard between BestTime and HighScore, relying on the enum order.
        /// Pressing left on BestTime decrements below it and is clamped back. TurnPage is entered
        /// either way, and its ENTER step refreshes only if the board or filter changed.
        /// </summary>
        private void UpdateFilter()
        {
            if (this.nextLeaderboard < LeaderboardData.LeaderboardType.BestTime)
            {
                this.nextLeaderboard = LeaderboardData.LeaderboardType.BestTime;
            }
            else if (this.nextLeaderboard > LeaderboardData.LeaderboardType.HighScore)
            {
                this.nextLeaderboard = LeaderboardData.LeaderboardType.HighScore;
            } // end if

            this.fsm.ChangeState((byte)States.TurnPage);
        }

        public override void PressedDown()
        {
            base.PressedDown();

            if (idle)
            {
                this.MoveDownInRanks();
            } // end if
        }
        /// <summary>
        /// Moves the highlight down one row. At the last fetched row, a following page is requested
        /// when one exists; otherwise nothing happens. The window follows the selection: with
        /// showingStart 0 and selection moving from 9 to 10, 10-0 &gt; 9, so showingStart becomes
        /// 1.
        /// </summary>
        private void MoveDownInRanks()
        {
            LeaderboardManagerBase manager = LeaderboardManagerBase.Singleton;

            if (this.selection + 1 >= manager.Leaderboards[(int)this.showingLeaderBoard].HighScores.Count)
            {
                if (manager.Leaderboards[(int)this.showingLeaderBoard].HasNextPage)
                {
                    // Asks for the page starting ten ranks later. TurnPage calls GetNextPage
                    // because this rank is at or above FetchedBaseRank.
                    this.requestedBaseRank = manager.Leaderboards[(int)this.showingLeaderBoard].FetchedBaseRank + 10;
                    this.fsm.ChangeState((byte)States.TurnPage);
                    return;
                } // end if
            }
            else
            {
                this.selection++;

                if (this.selection - this.showingStart > 9)
                {
                    this.showingStart = this.selection - 9;
                } // end if
            } // end if
        }

        public override void PressedUp()
        {
            base.PressedUp();

            if (idle)
            {
                this.MoveUpInRanks();
            }
        }
        /// <summary>
        /// Moves the highlight up one row, scrolling the window so it starts no lower than the
        /// selection. At row 0, a previous page is requested when one exists.
        /// </summary>
        private void MoveUpInRanks() 
        {
            LeaderboardManagerBase manager = LeaderboardManagerBase.Singleton;

            if (this.selection - 1 < 0)
            {
                if (manager.Leaderboards[(int)this.showingLeaderBoard].HasPreviousPage)
                {
                    // This rank is below FetchedBaseRank, so TurnPage's ENTER step does not call
                    // GetNextPage; it only resets the selection to the top.
                    this.requestedBaseRank = manager.Leaderboards[(int)this.showingLeaderBoard].FetchedBaseRank - 10;
                    this.fsm.ChangeState((byte)States.TurnPage);
                    return;
                }
            }
            else
            {
                this.selection--;

                if (this.showingStart > this.selection)
                {
                    this.showingStart = this.selection;
                } // end if
            } // end if
        }

        public override void Render()
        {
            base.Render();
        }

        /// <summary>
        /// Cycles the manager's filter rather than the board. nextLeaderboard is reset to the shown
        /// board so that TurnPage waits on that board's refresh.
        /// </summary>
        private void ChangeFilter()
        {
            this.nextLeaderboard = this.showingLeaderBoard;

            LeaderboardManagerBase manager = LeaderboardManagerBase.Singleton;
            manager.CurrentFilter++;

            this.changedFilter = true;
            this.fsm.ChangeState((byte)States.TurnPage);
        }

        /// <summary>
        /// For the LocalAroundUser fetch only, puts the highlight on the user's row if it lies in
        /// the fetched range [FetchedBaseRank, FetchedBaseRank + count). For example, base 100,
        /// count 10 and user position 104 give selection 4 and showingStart max(0, 4-5) = 0. If the
        /// user is outside the range, the top row stays selected.
        /// </summary>
        private void SelectUserSelection()
        {
            LeaderboardBase leaderBoard = LeaderboardManagerBase.Singleton.Leaderboards[(int)this.showingLeaderBoard];

            if (leaderBoard.FetchType == LeaderboardManagerBase.FilterType.LocalAroundUser)
            {
                this.selection = 0;
                this.showingStart = 0;

                int filterType = (int)(leaderBoard.FetchType);
                // UserPositions is indexed by the fetch type cast to int.
                if (leaderBoard.UserPositions[filterType] >= leaderBoard.FetchedBaseRank && leaderBoard.UserPositions[filterType] < leaderBoard.FetchedBaseRank + leaderBoard.HighScores.Count)
                {
                    this.selection = leaderBoard.UserPositions[filterType] - leaderBoard.FetchedBaseRank;
                    this.showingStart = Math.Max(0, this.selection - 5);
                } // end if
            } // end if
        }


        public void StateInit(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    {
                        LeaderboardManagerBase.Singleton.Refresh();
                        break;
                    } // end case

                case FSM.StateStep.TICK:
                    {
                        // Waits for the board shown at start to finish refreshing before selecting
                        // a row and accepting input.
                        if (!LeaderboardManagerBase.Singleton.Leaderboards[(int)this.showingLeaderBoard].Refreshing)
                        {
                            this.SelectUserSelection();

                            this.fsm.ChangeState((byte)States.Idle);
                        } // end if

                        break;
                    } // end case
            } // end switch
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    this.idle = true;

                    break;
                case FSM.StateStep.TICK:
                    {                        
                        if (Renderer.Singleton.IsMouseVisible)
                        {
                            Vector2 mousePos = InputManager.Singleton.GetMousePosition();

                            float mouseDeltaPos = 0.0f;

                            if (this.controller != null)
                            {
                                mouseDeltaPos = InputManager.Singleton.GetMouseDeltaPosition((int)this.controller.GetControllerType()).Length();
                            } // end if

                            if (InputManager.Singleton.IsMouseLeftJustReleased())
                            {
                                // Tests each arrow's rectangle, built from its position and
                                // texture size. The first arrow hit performs its action, and the
                                // loop stops.
                                for (int i = 0; i < (int)ArrowType.Count; i++)
                                {
                                    Rectangle arrowRect = new Rectangle((int)LEADERBOARD_ARROWS_POS[i].X, (int)LEADERBOARD_ARROWS_POS[i].Y, this.arrow[i].Width, this.arrow[i].Height);

                                    if (arrowRect.Contains((int)mousePos.X, (int)mousePos.Y))
                                    {
                                        switch ((ArrowType)i)
                                        {
                                            case ArrowType.LeftFilter:
                                                {
                                                    this.nextLeaderboard--;
                                                    this.UpdateFilter();
                                                    break;
                                                } // end filter

                                            case ArrowType.RightFilter:
                                                {
                                                    this.nextLeaderboard++;                                     
                                                    this.UpdateFilter();
                                                    break;
                                                } // end filter

                                            case ArrowType.UpRanks:
                                                {
                                                    this.MoveUpInRanks();
                                                    break;
                                                } // end up arrow

                                            case ArrowType.DownRanks:
                                                {
                                                    this.MoveDownInRanks();
                                                    break;
                                                } // end down arrow
                                        } // end switch                                        

                                        break;
                                    } // end if
                                }
                            }
                            else if (mouseDeltaPos > 1.0f)
                            {
                                if (LEADERBOARD_SCORE_ZONE.Contains((int)mousePos.X, (int)mousePos.Y))
                                {
                                    // Row under the cursor: (Y - 80) / (90/10), where the integer
                                    // division gives 9. For example, Y = 100 gives 20/9 = 2.22,
                                    // cast to 2, and the row is showingStart + 2.
                                    this.selection = this.showingStart + (int)((mousePos.Y - LEADERBOARD_SCORE_ZONE.Y) / (LEADERBOARD_SCORE_ZONE.Height / 10));
                                    if (this.selection >= LeaderboardManagerBase.Singleton.Leaderboards[(int)this.showingLeaderBoard].HighScores.Count)
                                    {
                                        // Clamps hovering past the last fetched score to the last
                                        // row, or to 0 when the page is empty.
                                        this.selection = Math.Max(0, LeaderboardManagerBase.Singleton.Leaderboards[(int)this.showingLeaderBoard].HighScores.Count - 1) ;
                                    } // end if
                                } // end if
                            } // end if
                        } // end if

                        if (this.controller.PressedFilter())
                        {
                            this.ChangeFilter();
                        } // end if

                        break;
                    } // end case

                case FSM.StateStep.LEAVE:
                    this.idle = false;

                    break;
            } // end switch
        }

        public void StateTurnPage(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.ENTER:
                    {
                        // A changed board or filter triggers a full refresh. Otherwise the move
                        // was a page turn, and only a request at or above the fetched base rank
                        // fetches the next page.
                        if (this.changedFilter || this.showingLeaderBoard != this.nextLeaderboard)
                        {
                            LeaderboardManagerBase.Singleton.Refresh();
                            this.changedFilter = false;
                        }
                        else if (requestedBaseRank >= LeaderboardManagerBase.Singleton.Leaderboards[(int)this.nextLeaderboard].FetchedBaseRank)
                        {
                            LeaderboardManagerBase.Singleton.Leaderboards[(int)this.nextLeaderboard].GetNextPage();
                        } // end if

                        // Every page turn or board switch restarts at the top row of the window.
                        this.selection = 0;
                        this.showingStart = 0;

                        break;
                    } // end case

                case FSM.StateStep.TICK:
                    {
                        // Waits on the target board, then commits it as the shown board before
                        // returning to Idle.
                        if (!LeaderboardManagerBase.Singleton.Leaderboards[(int)this.nextLeaderboard].Refreshing)
                        {
                            this.showingLeaderBoard = this.nextLeaderboard;
                            this.fsm.ChangeState((byte)States.Idle);
                        } // end if

                        break;
                    } // end case
            } // end switch
        }
    }
}
