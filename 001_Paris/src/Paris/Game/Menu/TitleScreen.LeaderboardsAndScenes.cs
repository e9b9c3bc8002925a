/*
 * Runs the title screen's leaderboard state and three scripted scenes as FSM state handlers, each
 * switching on Enter, Idle, Leave and sometimes Render. The leaderboard state polls
 * LeaderboardManagerBase each Idle until the needed boards finish refreshing, then fills the
 * best-stats text and the leaderboard display, or shows a network error and later returns to
 * leaderboardPreviousState. The departure, Gwarlock-chase and lighthouse scenes share
 * departureIntroTimer, which Enter zeroes and Idle advances, and derive every position from it
 * with clamped, sine-eased progress values. Each scene ends with a screen wipe, and the
 * targetMissionContextSwitch flag makes the mission load or context switch happen once per entry.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Menu;
using Paris.Menu;
using Paris.Engine.Save;
using Paris.Engine.Controller;
using Paris.Game;
using Paris.AnimationData;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.Game.Menu.Control;
using Paris.System.FSM;

namespace Paris.Game.Menu
{
    public partial class TitleScreen : MenuBase
    {
        #region States

        #region Leaderboards
        /// <summary>
        /// Leaderboard browsing state: Enter builds one category tab per leaderboard, Idle polls
        /// refresh status each frame, and Leave detaches the owner references that Enter set.
        /// </summary>
        private void StateLeaderboards(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    this.leaderboardDisplay.OwnerMenu = this;
                    this.leaderboardDisplay.Filter = LeaderboardManagerBase.FilterType.Both;
                    // Starting with INVALID_LEADERBOARD makes the WaitForLeaderboard step below do
                    // nothing until some other code selects a real board.
                    this.leaderboardCurrent = LeaderboardManagerBase.INVALID_LEADERBOARD;
                    this.ActiveButtons = MenuButtons.Cancel;
                    ((Paris.Engine.MenuObject)this.leaderboardMenu).Visible = true;
                    this.bountyBestInfoDirty = false;
                    this.leaderboardCategory.OwnerMenuContext = this;
                    // Clearing first stops tabs from piling up when the state is entered more than
                    // once.
                    this.leaderboardCategory.Categories.Clear();
                    for (int i = 0; i < LeaderboardData.LEADERBOADS_COUNT; i++)
                    {
                        this.leaderboardCategory.AddCategory(new CategoryTabControl.Category
                        {
                            Name = LeaderboardData.LEADERBOADS[i].Name
                        });
                    }
                    this.leaderboardCategory.Selection = 0;
                    // The category tab strip is hidden only for the Epic bounty; every other
                    // bounty shows it.
                    this.leaderboardCategory.Visible = this.leaderboardCurrentBounty != BountyTypes.Epic;
                    this.UpdateBountyLeaderboard();
                    break;
                case FSM.StateStep.Idle:

                    // The best-stats text is rebuilt only while this flag is set, and the flag is
                    // cleared only once both boards have finished refreshing, so a board still
                    // refreshing just retries on the next frame.
                    if (this.bountyBestInfoDirty)
                    {
                        bool isHard = GameInfo.Singleton.IsHardcore;
                        // This is the HighScore board, not a time board. Its value is
                        // shown below as the best score, not as a time.
                        int bestScore = BountyData.BOUNTIES[(int)this.leaderboardCurrentBounty].GetLeaderboard(isHard, LeaderboardData.LeaderboardType.HighScore);
                        // GetLeaderboard returns an index into
                        // LeaderboardManagerBase.Singleton.Leaderboards, or INVALID_LEADERBOARD
                        // when the bounty has no such board.
                        int bestTime = BountyData.BOUNTIES[(int)this.leaderboardCurrentBounty].GetLeaderboard(isHard, LeaderboardData.LeaderboardType.BestTime);
                        if (bestScore != LeaderboardManagerBase.INVALID_LEADERBOARD &&
                            bestTime != LeaderboardManagerBase.INVALID_LEADERBOARD &&
                            LeaderboardManagerBase.Singleton.Leaderboards[bestScore].Refreshing == false &&
                            LeaderboardManagerBase.Singleton.Leaderboards[bestScore].NeedsRefresh == false &&
                            LeaderboardManagerBase.Singleton.Leaderboards[bestTime].Refreshing == false &&
                            LeaderboardManagerBase.Singleton.Leaderboards[bestTime].NeedsRefresh == false)
                        {
                            // An error shows the HUD network message and removes buttons and
                            // focus; the None button set is what the exit check further down looks
                            // for.
                            if (LeaderboardManagerBase.Singleton.HasError)
                            {
                                this.hud.StartNetworkError(LeaderboardManagerBase.Singleton.ErrorMessage);
                                this.buttonDisplay.ActiveButtons = MenuButtons.None;
                                this.menu.Focus = null;
                            }
                            else
                            {
                                LeaderboardBase bestTimeLB = LeaderboardManagerBase.Singleton.Leaderboards[bestTime];
                                LeaderboardBase bestScoreLB = LeaderboardManagerBase.Singleton.Leaderboards[bestScore];


                                // If the user's rank is missing from the first page of entries,
                                // these defaults stay, so the text reads 00:00:00 and a score of
                                // 0.
                                TimeSpan bestRunTime = new TimeSpan();
                                int bestRunMax = 0;
                                // The user's own entry is found by matching each entry's rank
                                // against UserPositions[0]; only index 0 of HighScores and
                                // UserPositions is read.
                                foreach (LeaderboardBase.HighScoreInfo hs in bestTimeLB.HighScores[0])
                                {
                                    if (hs.rank == bestTimeLB.UserPositions[0])
                                    {
                                        // The time board stores seconds; for example a value of
                                        // 3725 becomes 1 hour, 2 minutes and 5 seconds.
                                        bestRunTime = TimeSpan.FromSeconds(hs.value);
                                        break;
                                    }
                                }

                                foreach (LeaderboardBase.HighScoreInfo hs in bestScoreLB.HighScores[0])
                                {
                                    if (hs.rank == bestScoreLB.UserPositions[0])
                                    {
                                        bestRunMax = hs.value;
                                        break;
                                    }
                                }

                                StringBuilder text = new StringBuilder();

                                text.AppendFormat("{0} ", LocManager.Singleton.GetString((int)LocID.mnuYourBestTime));
                                // Colour codes are inserted inline so the label keeps its colour
                                // and only the value is drawn in white.
                                text.Append(FlinthookColors.ToTributeTextCode(Color.White));
                                // Hours is the hours component of the TimeSpan, so whole days are
                                // not shown; 3725 seconds prints as 01:02:05.
                                text.AppendFormat("{0:D2}:{1:D2}:{2:D2}", bestRunTime.Hours, bestRunTime.Minutes, bestRunTime.Seconds);
                                text.AppendLine();

                                text.Append(FlinthookColors.ToTributeTextCode(FlinthookColors.DarkTealGrey));
                                text.AppendFormat("{0} ", LocManager.Singleton.GetString((int)LocID.mnuYourHighScore));
                                text.Append(FlinthookColors.ToTributeTextCode(Color.White));
                                text.Append(bestRunMax);
                                text.AppendLine();



                                text.AppendLine();


                                // Playing the text and then calling GoToEndOfBlock puts the dialog
                                // straight at the end of the block rather than leaving it where
                                // Play started.
                                this.leaderboardBestStats.Dlg.Play(text.ToString(), null);
                                this.leaderboardBestStats.Dlg.GoToEndOfBlock();
                            }
                            this.bountyBestInfoDirty = false;
                        }
                    }

                    // Second poller: fills the main leaderboard display for leaderboardCurrent
                    // once that board has stopped refreshing.
                    switch (this.leaderboardState)
                    {
                        case LeaderboardStates.WaitForLeaderboard:
                            if (this.leaderboardCurrent != LeaderboardManagerBase.INVALID_LEADERBOARD)
                            {
                                LeaderboardBase lb = LeaderboardManagerBase.Singleton.Leaderboards[this.leaderboardCurrent];
                                if (lb.Refreshing == false &&
                                    lb.NeedsRefresh == false)
                                {
                                    // The display's refresh indicator is cleared as soon as the
                                    // board settles, whether the result is an error or data.
                                    this.leaderboardDisplay.IsRefresing = false;
                                    if (LeaderboardManagerBase.Singleton.HasError)
                                    {
                                        this.hud.StartNetworkError(LeaderboardManagerBase.Singleton.ErrorMessage);
                                        this.buttonDisplay.ActiveButtons = MenuButtons.None;
                                        this.menu.Focus = null;
                                    }
                                    else
                                    {
                                        FillLeaderboardDisplay(lb);
                                    }
                                    // Moving to Idle stops further polling until leaderboardState
                                    // is set back to WaitForLeaderboard.
                                    this.leaderboardState = LeaderboardStates.Idle;
                                }
                            }
                            break;
                        case LeaderboardStates.Idle:
                            break;
                        default:
                            break;
                    }

                    // Error exit: once the HUD is no longer in a menu, an error is still flagged
                    // and the error branches above have set the buttons to None, the error flag is
                    // cleared and the screen goes back to the state it came from.
                    if (this.hud.InMenu == false &&
                        LeaderboardManagerBase.Singleton.HasError &&
                        this.buttonDisplay.ActiveButtons == MenuButtons.None)
                    {
                        // Clearing HasError before leaving keeps this block and the error branches
                        // from firing again on later frames.
                        LeaderboardManagerBase.Singleton.HasError = false;
                        AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_MenuBACK);
                        this.TransitionTo(this.leaderboardPreviousState, 0.5f);
                    }
                    break;
                // Owner references are set to null so the leaderboard controls no longer point
                // back at this menu after the state ends.
                case FSM.StateStep.Leave:
                    this.leaderboardCategory.OwnerMenuContext = null;
                    this.leaderboardDisplay.OwnerMenu = null;
                    ((Paris.Engine.MenuObject)this.leaderboardMenu).Visible = false;
                    break;
                default:
                    break;
            }
        }
        #endregion 

        #region DepartureIntro

        /// <summary>
        /// Departure cutscene: the hub ship bobs up and drops away, the medium ship slides up from
        /// below and hooks on, then a left wipe loads targetMission.
        /// </summary>
        public void StateDepartureIntro(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    this.hud.Visible = false;
                    this.ActiveButtons = MenuButtons.None;
                    // Zeroing the shared timer restarts every timing value computed in Idle.
                    this.departureIntroTimer = 0;
                    this.targetMissionContextSwitch = false;
                    this.menu.Focus = null;
                    
                    this.pressStartText.Visible = false;
                    // Passing the current state as both ends with progress 1 snaps the transition
                    // visuals to their finished state.
                    this.ApplyTransitionProgress((TitleScreenStates)this.fsm.CurrentState, (TitleScreenStates)this.fsm.CurrentState, 1);
                    this.mediumShip.CurrentAnimation = (int)FlinthookmediumshipAnimList.FlinthookMediumshipBoosteridle;
                    // The medium ship starts one full screen height below its resting position,
                    // hidden until the slide-in moves it up.
                    this.mediumShip.SetPosition(Constants.GAME_SCREENSIZE * Vector2.UnitY + DEPARTURE_INTRO_MEDIUM_SHIP_POSITION);
                    break;
                case FSM.StateStep.Idle:
                    // The previous timer value is kept so one-shot sounds fire only on the frame
                    // the timer crosses their threshold.
                    float prevDepartureIntroTimer = this.departureIntroTimer;

                    this.departureIntroTimer += deltaTime;
                    this.mediumShip.Tick(deltaTime);

                    // Timeline: 0.4 s pause, 0.3 s hub ship rise, 0.3 s hub ship drop, after which
                    // the medium ship sequence starts at 1.0 s.
                    const float PRE_DELAY = 0.4f;
                    const float UP_DURATION = 0.3f;
                    const float DOWN_DURATION = UP_DURATION;
                    float delayedDepartureIntroTimer = this.departureIntroTimer - PRE_DELAY;
                    // At 0.55 s the delayed timer is 0.15, so up is 0.5 and down is clamped to 0;
                    // at 1.0 s up is 1 and down is 1.
                    float hubBigShipMotionUp = (float)ParisMath.Clamp((delayedDepartureIntroTimer - 0) / UP_DURATION, 0, 1);
                    float hubBigShipMotionDown = (float)ParisMath.Clamp((delayedDepartureIntroTimer - UP_DURATION) / DOWN_DURATION, 0, 1);

                    // Fires once, on the frame the timer passes 0.4 s.
                    if (this.departureIntroTimer >= PRE_DELAY &&
                        prevDepartureIntroTimer < PRE_DELAY)
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.ShipMenuTransitionsDownUp);
                    }

                    // sin(pi*x) goes 0 to 1 and back to 0, giving a bump that peaks at the
                    // midpoint, 0.55 s; sin(pi*x/2) is an ease-out that ends at 1.
                    hubBigShipMotionUp = (float)Math.Sin(hubBigShipMotionUp * Math.PI);
                    hubBigShipMotionDown = (float)Math.Sin(hubBigShipMotionDown * Math.PI / 2);

                    ((Paris.Engine.GameObject2d)this.hubBigShip).Position = ((Paris.Engine.GameObject2d)this.hubBigShip).InitialPosition +
                        (1 - hubBigShipMotionDown) * Vector3.Zero +
                        hubBigShipMotionUp * new Vector3(0, -8, 0) +
                        hubBigShipMotionDown * new Vector3(0, Constants.GAME_SCREENSIZE.Y / 3, 0);

                    // The medium ship's clock is negative until 1.0 s, which the clamp below turns
                    // into 0, keeping it off screen.
                    float mediumShipDepartureIntroTimer =
                        this.departureIntroTimer - PRE_DELAY - UP_DURATION - DOWN_DURATION;

                    float mediumShipMotionUp = (float)ParisMath.Clamp(mediumShipDepartureIntroTimer / DEPARTURE_INTRO_MEDIUM_SHIP_SLIDE_IN_DURATION, 0, 1);
                    mediumShipMotionUp = (float)Math.Sin(mediumShipMotionUp * Math.PI / 2);

                    // Eased progress 0 leaves the ship a screen height below its resting position;
                    // progress 1 places it exactly at DEPARTURE_INTRO_MEDIUM_SHIP_POSITION.
                    this.mediumShip.SetPosition(
                        (1 - mediumShipMotionUp) * Constants.GAME_SCREENSIZE * Vector2.UnitY +
                        DEPARTURE_INTRO_MEDIUM_SHIP_POSITION);

                    // One second after the slide-in completes, the hook animation starts; the
                    // animation check makes the sound and switch happen once.
                    if (mediumShipDepartureIntroTimer - DEPARTURE_INTRO_MEDIUM_SHIP_SLIDE_IN_DURATION >= 1 &&
                        this.mediumShip.CurrentAnimation != (int)FlinthookmediumshipAnimList.FlinthookMediumshipHook)
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.HookConnect01);
                        this.mediumShip.CurrentAnimation = (int)FlinthookmediumshipAnimList.FlinthookMediumshipHook;
                    }

                    // The wipe begins DEPARTURE_INTRO_MEDIUM_SHIP_HOOK_DURATION after the hook
                    // starts.
                    if (mediumShipDepartureIntroTimer - DEPARTURE_INTRO_MEDIUM_SHIP_SLIDE_IN_DURATION - 1 >= DEPARTURE_INTRO_MEDIUM_SHIP_HOOK_DURATION)
                    {
                        // The wipe is started only while no wipe direction is set, so it is not
                        // restarted on later frames.
                        if (this.wipeDirection == PathDirections.None)
                        {
                            this.ScreenWipeOut(PathDirections.Left, 0.4f);
                            // The next screen is told to wipe in from the opposite side, matching
                            // this left wipe-out.
                            GameInfo.Singleton.NextWipeDirection = PathDirections.Right;
                            GameInfo.Singleton.StopMusic(1.5f);
                        }

                        float wipeProgress = this.GetWipeProgress(true);
                        // The mission is loaded only after the wipe has fully covered the screen,
                        // and the flag limits it to one load.
                        if (wipeProgress >= 1 && this.targetMissionContextSwitch == false)
                        {
                            this.targetMissionContextSwitch = true;
                            // With the ForceTitleCutscene cheat active the scene plays through but
                            // no mission is loaded.
                            if (CheatManager.Singleton.IsActive((int)GameCheats.ForceTitleCutscene) == false)
                            {
                                GameInfo.Singleton.LoadMission(this.targetMission);
                            }
                        }
                    }

                    break;
                case FSM.StateStep.Leave:
                    break;
                case FSM.StateStep.Render:
                    // Only the medium ship is drawn here.
                    this.mediumShip.Render();
                    break;
                default:
                    break;
            }
        }
        #endregion 

        #region State MidGameGwarlockChase
        /// <summary>
        /// Mid-game chase scene: Gwarlock's ship flies across, the hub ship bobs and drops, the
        /// medium ship rises, recoils and charges right, then a wipe switches to the
        /// MidCutsceneLauncher context.
        /// </summary>
        private void StateMidGameGwarlockChaseScene(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    this.hud.Visible = false;
                    this.ActiveButtons = MenuButtons.None;
                    this.departureIntroTimer = 0;
                    this.targetMissionContextSwitch = false;
                    this.menu.Focus = null;

                    this.pressStartText.Visible = false;
                    this.ApplyTransitionProgress((TitleScreenStates)this.fsm.CurrentState, (TitleScreenStates)this.fsm.CurrentState, 1);
                    this.mediumShip.CurrentAnimation = (int)FlinthookmediumshipAnimList.FlinthookMediumshipBoosteridle;
                    // Both ships start off screen: the medium ship a screen height below its spot,
                    // the Gwarlock ship a screen width to its left.
                    this.mediumShip.SetPosition(Constants.GAME_SCREENSIZE * Vector2.UnitY + MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_POSITION);
                    // Reset so the Gwarlock fly-by sound can play once in this run of the scene.
                    this.playedGwarlockShipSound = false;

                    this.gwarlockShip.CurrentAnimation = (int)GwarlockhoodAnimList.GwarlockhoodedShip;
                    this.gwarlockShip.SetPosition(-Constants.GAME_SCREENSIZE * Vector2.UnitX + MIDGAME_GWARLOCK_CHASE_GWARLOCK_SHIP_POSITION);
                    
                    this.ApplyMenuMusic();

                    break;
                case FSM.StateStep.Idle:
                    float prevDepartureIntroTimer = this.departureIntroTimer;

                    this.departureIntroTimer += deltaTime;
                    this.gwarlockShip.Tick(deltaTime);
                    this.mediumShip.Tick(deltaTime);

                    // The Gwarlock ship crosses between 1 s and 6 s; at 3.5 s motion is 0.5 and
                    // the two screen-width terms cancel, putting it at its base position.
                    float gwarlockShipViewMotion = (float)ParisMath.Clamp((this.departureIntroTimer - 1) / 5, 0, 1);

                    this.gwarlockShip.SetPosition(
                        (1 - gwarlockShipViewMotion) * -Constants.GAME_SCREENSIZE * Vector2.UnitX + 
                        gwarlockShipViewMotion * Constants.GAME_SCREENSIZE * Vector2.UnitX + 
                        MIDGAME_GWARLOCK_CHASE_GWARLOCK_SHIP_POSITION);

                    var gwarlockShipRect = this.gwarlockShip.GetCurrentFrameRect(true);

                    // The fly-by sound plays the first frame the right edge of the ship's current
                    // frame rectangle reaches x = 0.
                    if (gwarlockShipRect.Right >=  0 && this.playedGwarlockShipSound == false)
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.ShipMenuTransitionsChasingGwarlock);
                        this.playedGwarlockShipSound = true;
                    }

                    // Timeline: hub ship bump at 5.0 to 5.3 s, drop at 5.3 to 5.6 s, then the
                    // medium ship's headBang clock starts from 0 at 5.6 s.
                    const float hearbeatDelay = 5;
                    const float heartbeatUpDuration = 0.3f;
                    const float heartbeatDownDuration = 0.3f;
                    const float headBangDelay = 0.5f;
                    const float kickbackDuration = 0.4f;
                    const float attackDuration = 1.5f;
                    // attackStart is measured on the headBang clock: slide-in plus the 0.5 s pause
                    // plus the 0.4 s kickback, which is where attackUp starts rising.
                    const float attackStart = DEPARTURE_INTRO_MEDIUM_SHIP_SLIDE_IN_DURATION + headBangDelay + kickbackDuration;

                    float heartbeatUp = (float)ParisMath.Clamp((this.departureIntroTimer - hearbeatDelay) / heartbeatUpDuration, 0, 1);
                    float heartbeatDown = (float)ParisMath.Clamp((this.departureIntroTimer - hearbeatDelay - heartbeatUpDuration) / heartbeatDownDuration, 0, 1);

                    if (this.departureIntroTimer >= hearbeatDelay &&
                        prevDepartureIntroTimer < hearbeatDelay)
                    {
                        Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)Paris.Game.Data.SndID.ShipMenuTransitionsDownUp);
                    }

                    heartbeatUp = (float)Math.Sin(heartbeatUp * Math.PI);
                    heartbeatDown = (float)Math.Sin(heartbeatDown * Math.PI / 2f);

                    ((Paris.Engine.GameObject2d)this.hubBigShip).Position = ((Paris.Engine.GameObject2d)this.hubBigShip).InitialPosition +
                        (1 - heartbeatDown) * Vector3.Zero +
                        heartbeatUp * new Vector3(0, -8, 0) +
                        heartbeatDown * new Vector3(0, Constants.GAME_SCREENSIZE.Y / 3, 0);

                    // Both the previous and current headBang values are kept so the attack sound
                    // is edge-detected like the other one-shot sounds.
                    float prevHeadBang = prevDepartureIntroTimer - hearbeatDelay - heartbeatUpDuration - heartbeatDownDuration;
                    float headBang = this.departureIntroTimer - hearbeatDelay - heartbeatUpDuration - heartbeatDownDuration;
                    float headBangUp = (float)ParisMath.Clamp(headBang / DEPARTURE_INTRO_MEDIUM_SHIP_SLIDE_IN_DURATION, 0, 1);
                    // Kickback runs 0.4 s after a 0.5 s pause following the slide-in, and attack
                    // then runs for 1.5 s; the clamps keep both at 0 before and 1 after their
                    // windows.
                    float kickback = (float)ParisMath.Clamp((headBang - DEPARTURE_INTRO_MEDIUM_SHIP_SLIDE_IN_DURATION - headBangDelay) / kickbackDuration, 0, 1);
                    float attackUp = (float)ParisMath.Clamp((headBang - DEPARTURE_INTRO_MEDIUM_SHIP_SLIDE_IN_DURATION - headBangDelay - kickbackDuration) / attackDuration, 0, 1);

                    if (headBang >= attackStart &&
                        prevHeadBang < attackStart)
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.Woosh3);
                    }

                    headBangUp = (float)Math.Sin(headBangUp * Math.PI / 2);
                    attackUp = (float)Math.Sin(attackUp * Math.PI / 2);

                    // Kickback stays at 1 once finished, so its leftward displacement remains; the
                    // attack adds the same displacement back plus three quarters of the screen
                    // width, ending three quarters of a screen to the right of the base position.
                    this.mediumShip.SetPosition(
                        (1 - headBangUp) * Constants.GAME_SCREENSIZE * Vector2.UnitY + 
                        kickback * new Vector2(-MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_KICKBACK_DISPLACEMENT, 0) + 
                        attackUp * new Vector2(Constants.GAME_SCREENSIZE.X * 3 / 4 + MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_KICKBACK_DISPLACEMENT, 0) + 
                        MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_POSITION);

                    // The wipe starts only after the attack charge has fully completed.
                    if (attackUp >= 1)
                    {
                        if (this.wipeDirection == PathDirections.None)
                        {
                            this.ScreenWipeOut(PathDirections.Left, 0.4f);
                            GameInfo.Singleton.NextWipeDirection = PathDirections.Right;
                        }

                        float wipeProgress = this.GetWipeProgress(true);
                        if (wipeProgress >= 1 && this.targetMissionContextSwitch == false)
                        {
                            this.targetMissionContextSwitch = true;
                            // The context switch is skipped when ForceTitleCutscene is active,
                            // unless its value is 10.
                            if (CheatManager.Singleton.IsActive((int)GameCheats.ForceTitleCutscene) == false ||
                                CheatManager.Singleton.GetValue((int)GameCheats.ForceTitleCutscene) == 10)
                            {
                                GameContextManager gcm = (GameContextManager)Engine.Context.ContextManager.Singleton;
                                gcm.SetLoadingCutscene(GameLoadingCutscene.Standard);
                                // The target context is named by the MidCutsceneLauncher type's
                                // assembly-qualified name.
                                gcm.SwitchToContext(typeof(MidCutsceneLauncher).AssemblyQualifiedName, 0, Color.Transparent);
                            }
                        }
                    }

                    break;
                case FSM.StateStep.Leave:
                    break;
                case FSM.StateStep.Render:
                    // The Gwarlock ship is drawn after the medium ship, so it appears on top.
                    this.mediumShip.Render();
                    this.gwarlockShip.Render();
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region StateLighthouseIntro

        /// <summary>
        /// Lighthouse intro: records the bounty order index in the host save, slides the lighthouse
        /// up over a starfield pan, then wipes upward and loads a newly created mission.
        /// </summary>
        private void StateLighthouseIntro(FSM.StateStep stateStep, float deltaTime)
        {
            // The save is read on every step; it can be null, which Enter checks before writing.
            SaveGame saveGame = (SaveGame)Paris.Engine.System.PlayerManager.Singleton.HostPlayer.Save;

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    this.lighthouseIntroAnim.CurrentAnimation = (int)EnemyshipAnimList.DestinationLighthouse;
                    this.departureIntroTimer = 0;
                    ((Paris.Engine.MenuObject)this.hubBigShip).Visible = false;
                    this.ActiveButtons = MenuButtons.None;
                    this.menu.Focus = null;
                    this.pressStartText.Visible = false;
                    this.targetMissionContextSwitch = false;
                    this.ApplyTransitionProgress((TitleScreenStates)this.fsm.CurrentState, (TitleScreenStates)this.fsm.CurrentState, 1);

                    // With the LevelUpToLastMission cheat active the current bounty is kept rather
                    // than reset to Tutorial.
                    if (CheatManager.Singleton.IsActive((int)CheatManager.Cheats.LevelUpToLastMission) == false)
                    {
                        GameInfo.Singleton.ResetBounty(BountyTypes.Tutorial);
                    }

                    if (saveGame != null)
                    {
                        // Array.IndexOf gives -1 when the bounty is not in BOUNTY_ORDER, which the
                        // clamp turns into 0; any found index already lies inside the range.
                        saveGame.LastBountyOrderIndex =
                            ParisMath.Clamp(
                            Array.IndexOf(BountyData.BOUNTY_ORDER, GameInfo.Singleton.BountyType),
                            0,
                            BountyData.BOUNTY_ORDER.Length - 1);
                        saveGame.RequestSave = true;
                    }
                    break;
                case FSM.StateStep.Idle:

                    // While a save is in progress the whole Idle step is skipped, so the timer and
                    // animation pause until the save requested in Enter has finished.
                    if (Paris.Engine.Save.SaveSystemBase.Singleton.Saving)
                    {
                        return;
                    }


                    float prevDepartureIntroTimer = this.departureIntroTimer;

                    this.departureIntroTimer += deltaTime;

                    // The wipe starts 4.5 s in, after the 3 s slide-in computed in Render.
                    const float WIPE_TRANSITION_START_TIME = 4.5f;

                    if (this.departureIntroTimer >= WIPE_TRANSITION_START_TIME)
                    {
                        // Music stop is edge-detected here so it is requested once when the
                        // threshold is crossed.
                        if (prevDepartureIntroTimer < WIPE_TRANSITION_START_TIME)
                        {
                            GameInfo.Singleton.StopMusic(1.5f);
                        }

                        // The wipe mask texture is applied on every frame of the wipe.
                        this.AlphaMaskTexture = this.wipeMaskTexture;

                        if (this.wipeDirection == PathDirections.None)
                        {
                            // This scene wipes upward, and the next screen is set to wipe in
                            // downward.
                            this.ScreenWipeOut(PathDirections.Up, 0.4f);
                            GameInfo.Singleton.StopMusic(1.5f);
                            GameInfo.Singleton.NextWipeDirection = PathDirections.Down;
                        }

                        float wipeProgress = this.GetWipeProgress(true);
                        if (wipeProgress >= 1 && this.targetMissionContextSwitch == false)
                        {
                            this.targetMissionContextSwitch = true;
                            if (CheatManager.Singleton.IsActive((int)GameCheats.ForceTitleCutscene) == false)
                            {
                                // Without the cheat, the run is restarted and the bounty reset
                                // again before the mission is created, so the new mission starts
                                // from Tutorial.
                                if (CheatManager.Singleton.IsActive((int)CheatManager.Cheats.LevelUpToLastMission) == false)
                                {
                                    GameInfo.Singleton.RestartRun();
                                    GameInfo.Singleton.ResetBounty(BountyTypes.Tutorial);
                                }
                                // A fresh mission is created here rather than reusing
                                // targetMission.
                                this.targetMission = GameInfo.Singleton.CreateMission();
                                GameInfo.Singleton.LoadMission(this.targetMission);
                            }
                        }
                    }

                    this.lighthouseIntroAnim.Tick(deltaTime);
                    
                    break;
                case FSM.StateStep.Leave:
                    break;
                case FSM.StateStep.Render:
                    {
                        // Motion is computed in Render from the timer; at 1.5 s progress is 0.5,
                        // sin(pi/4) is about 0.707, leaving the lighthouse about 0.29 screen
                        // heights below its resting position.
                        float motionProgress = (float)ParisMath.Clamp(this.departureIntroTimer / 3, 0, 1);
                        float motionProgressSin = (float)Math.Sin(motionProgress * Math.PI / 2);

                        this.lighthouseIntroAnim.SetPosition(
                            LIGHTHOUSE_INTRO_POSITION +
                            Constants.GAME_SCREENSIZE * Vector2.UnitY * (1 - motionProgressSin));
                        this.lighthouseIntroAnim.Render();

                        // The starfield camera moves up by the same eased amount as the
                        // lighthouse, a full screen height at 3 s, so the pan and the slide end
                        // together.
                        this.starfieldCamera = -Constants.GAME_SCREENSIZE.Y * Vector3.UnitY * motionProgressSin;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion 
        #endregion
    }
}
