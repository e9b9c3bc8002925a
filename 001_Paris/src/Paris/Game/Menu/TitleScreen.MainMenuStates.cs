/*
 * Runs the title screen's main-menu states: each State method is a callback that the fsm calls
 * with a Begin, Update or End step and the frame's deltaTime. The normal path goes Intro, then
 * PressStart, then Transition and MainMenu. From there the flow continues through SelectSlot and
 * Destination. StateTransition animates between transitionPrevState and transitionNextState and
 * then hands control to the next state through fsm.ChangeState. The methods share the class's
 * widgets (hud, menu.Focus, ActiveButtons, headings and lists) and its timers. Each Begin sets the
 * visibility and focus it needs, and each End takes back what its Begin showed. GetCreditsBottom
 * is a separate helper that measures how far the credits list reaches.
 */
using System;
using System.Globalization;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Controller;
using Paris.Engine.Graphics;
using Paris.Engine.Menu.Control;
using Paris.Engine.Save;
using Paris.Engine.Steam;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Engine.System.Networking;
using Paris.Game;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.Game.Menu.Control;
using Paris.Menu;
using Paris.System.FSM;
using Paris.System.Input;

namespace Paris.Game.Menu
{
    public partial class TitleScreen : MenuBase
    {
        /// <summary>
        /// Works out the Y of the credits' bottom edge. It starts at CREDITS_START_POSITION plus
        /// the current scroll offset and moves down one step for each name in every
        /// CreditsData.TEAM entry. For example, a line height of 10 gives a step of 16, and 20
        /// names in total put the bottom at start.Y + scroll.Y + 320.
        /// </summary>
        float GetCreditsBottom()
        {
            // Measures a row of capital letters in the default font and uses only the height, as
            // the line height for every credit row.
            float itemHeight = Renderer.Singleton.MeasureString((int)FontID.FONTS_DEFAULT, "ABCDEFGHIKLMNOPQRSTUVWXYZ").Y;
            Vector2 iterator = new Vector2(0, itemHeight + 6); // +6 for effect padding

            // Adding creditsScrollingPosition makes the result follow the scroll, so the returned
            // bottom moves every time the credits scroll.
            Vector2 finalPosition = CREDITS_START_POSITION + creditsScrollingPosition.ToVector2();

            foreach (CreditsData.CreditInfo info in CreditsData.TEAM)
            {
                string categoryName = LocManager.Singleton.GetString((int)info.CategoryName);

                // Only names move the position down. Each category adds no spacing of its own.
                foreach (string name in info.Names)
                {
                    finalPosition += iterator;
                }
            }

            return finalPosition.Y;
        }

        /// <summary>
        /// Plays the opening logo. Begin hides the logo and background, and the first Update that
        /// is not blocked by saving turns them back on with the intro sound and animations. After
        /// that the state waits for the logo to finish or for any input before it moves on to
        /// PressStart.
        /// </summary>
        public void StateIntro(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Begin:

                    // Hiding the background here is what Update checks to start the intro exactly
                    // once.
                    hud.Visible = false;
                    ActiveButtons = MenuButtons.None;
                    titleLogo.Animator.Visible = false;
                    titleBackground.Animator.Visible = false;

                    // Set the mouse to the center of the screen
                    InputManager.Singleton.SetMousePosition(Constants.GAME_SCREENSIZE / 2 + new Vector2(-32, 72));

                    // Passes the current state as both ends with progress 1.0. Every Begin in this
                    // file makes this same call, so the state starts at its full layout with no
                    // partial animation.
                    ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1.0f);
                    break;

                case FSM.StateStep.Update:

                    // While a save is being written, nothing in the intro runs: the logo does not
                    // start and the state does not change.
                    if (!SaveSystemBase.Singleton.Saving)
                    {
                        // The background is hidden only before the first unblocked Update, so the
                        // sound and the animations 2 and 4 start just once per entry.
                        if (titleBackground.Animator.Visible == false)
                        {
                            AudioManager.Singleton.PlaySound((int)SndID.LogoIntro, -1);
                            titleLogo.Animator.Visible = true;
                            titleLogo.Animator.CurrentAnimation = 2;
                            titleBackground.Animator.Visible = true;
                            titleBackground.Animator.CurrentAnimation = 4;
                            pressStartText.Visible = false;
                        }

                        ApplyMenuMusic();

                        // Check if there's at least one controller, or the demo mode cheat is off
                        detectedController = InputManager.Singleton.HasPluggedInController() != -1 || !CheatManager.Singleton.IsActive(GameCheats.DemoMode);

                        // SomeonePressedSomething returns ParisInputType.Count when nothing was
                        // pressed. So either the finished logo animation or any input is enough to
                        // leave the intro.
                        if (titleLogo.Animator.Finished || InputManager.Singleton.SomeonePressedSomething(true, false) != ParisInputType.Count)
                        {
                            fsm.ChangeState((byte)TitleScreenStates.PressStart);
                        }
                    }
                    break;

                case FSM.StateStep.End:

                    break;
            }
        }

        /// <summary>
        /// Blinks the press-start prompt and waits for someone to press A. That input becomes the
        /// only player. The state then either goes to the main menu, or, under the DemoMode cheat,
        /// jumps straight into demo content. If the player stays idle for over 41 seconds with
        /// neither DemoMode nor SkipIntro active, the intro cutscene context starts instead.
        /// </summary>
        public void StatePressStart(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Begin:

                    hud.Visible = false;
                    ActiveButtons = MenuButtons.None;
                    // The prompt flips its visibility every 0.6 seconds, so one full on-and-off
                    // blink takes 1.2 seconds.
                    blinkTimer = 0.6f;
                    titleLogo.Animator.CurrentAnimation = 1;
                    titleBackground.Animator.CurrentAnimation = 3;
                    pressStartText.Visible = true;
                    gameVersion.Visible = true;
                    gameCopyright.Visible = true;

                    ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1.0f);

                    // The idle timer restarts on each entry, so the 41-second count starts when
                    // the player arrives on this screen.
                    idleTimer = 0.0f;
                    break;

                case FSM.StateStep.Update:

                    ApplyMenuMusic();

                    blinkTimer -= deltaTime;

                    if (blinkTimer <= 0.0f)
                    {
                        pressStartText.Visible = !pressStartText.Visible;
                        blinkTimer = 0.6f;
                    }

                    pressStartText.Text = LocID.mnuPressStart;

                    {
                        // A result of ParisInputType.Count means nobody pressed A this frame.
                        ParisInputType type = InputManager.Singleton.SomeonePressedA(true, false);

                        if (type != ParisInputType.Count)
                        {
                            pressStartText.Visible = true;
                            // Setting the timer to 99 seconds keeps the prompt shown steadily
                            // instead of blinking while the screen moves on.
                            blinkTimer = 99.0f;

                            controller = null;

                            // Clearing the list first makes the device that pressed A the only
                            // player. The next lines read HostPlayer's controller, which relies on
                            // a player having just been added.
                            PlayerManager.Singleton.Players.Clear();
                            PlayerManager.Singleton.AddPlayer(type);

                            // Grab the controller type of the host player
                            Renderer.Singleton.ButtonRender.CurrentPadType = PlayerManager.Singleton.HostPlayer.Controller.GetButtonType();

                            // Sets the button-glyph style from the host's controller before any
                            // menu draws button prompts.
                            AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_MenuVALID, -1);

                            // Bypass everything
                            if (CheatManager.Singleton.IsActive(GameCheats.DemoMode))
                            {
                                GameInfo.Singleton.RestartRun();

                                switch (CheatManager.Singleton.GetValue(GameCheats.DemoMode))
                                {
                                    // 3: Enter demo lighthouse island
                                    case 3:
                                        {
                                            // Resets the bounty only when its type differs, so a
                                            // run already on the demo bounty keeps its current
                                            // bounty.
                                            if (GameInfo.Singleton.BountyType != BountyTypes.DemoBounty)
                                            {
                                                GameInfo.Singleton.ResetBounty(BountyTypes.DemoBounty);
                                            }

                                            TransitionTo(TitleScreenStates.LighthouseIntro, 0.5f);
                                            break;
                                        }

                                    case 1:
                                        {
                                            if (GameInfo.Singleton.BountyType != BountyTypes.DemoSingleMission)
                                            {
                                                GameInfo.Singleton.ResetBounty(BountyTypes.DemoSingleMission);
                                            }

                                            // Creates a mission and loads it straight away,
                                            // skipping the main menu and the destination screen.
                                            GameInfo.Singleton.LoadMission(GameInfo.Singleton.CreateMission());
                                            break;
                                        }

                                    case 2:
                                        {
                                            if (GameInfo.Singleton.BountyType != BountyTypes.DemoTutorialAndSingleMission)
                                            {
                                                GameInfo.Singleton.ResetBounty(BountyTypes.DemoTutorialAndSingleMission);
                                            }

                                            GameInfo.Singleton.LoadMission(GameInfo.Singleton.CreateMission());
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                // Without the demo cheat, the normal path animates over to the
                                // main menu.
                                TransitionTo(TitleScreenStates.MainMenu, 0.5f);
                            }
                        }
                    }

                    // Title idle timer
                    idleTimer += deltaTime;

                    // After 41 seconds idle, the music fades over 1.5 and the context switches to
                    // IntroCutscene with a 1.0 fade to black. The cheat checks keep demo builds
                    // and skip-intro runs on this screen.
                    if (!CheatManager.Singleton.IsActive(GameCheats.DemoMode) &&
                        !CheatManager.Singleton.IsActive(GameCheats.SkipIntro))
                    {
                        if (idleTimer > 41.0f)
                        {
                            AudioManager.Singleton.StopMusic(1.5f);

                            ContextManager.Singleton.SwitchToContext(typeof(IntroCutscene).AssemblyQualifiedName, 1.0f, Color.Black);
                        }
                    }

                    break;

                case FSM.StateStep.End:

                    pressStartText.Visible = false;
                    gameVersion.Visible = false;
                    gameCopyright.Visible = false;

                    break;
            }
        }

        /// <summary>
        /// Animates from transitionPrevState to transitionNextState with sine easing. It stops
        /// halfway if the host's save is still loading or saving. shouldProceed is true when there
        /// is no host or the host has no save; otherwise it is true only once no load or save is
        /// running. With a transitionDuration of 1.0 and a blocked save, the timer stops at about
        /// 0.5, so progress holds near sin(π/4) ≈ 0.71 until the save system is idle.
        /// </summary>
        public void StateTransition(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Begin:

                    ActiveButtons = MenuButtons.None;
                    break;

                case FSM.StateStep.Update:

                    {
                        bool shouldProceed = true;
                        PlayerInfo host = PlayerManager.Singleton.HostPlayer;
                       
                        if (host != null)
                        {
                            // Binds the HUD to the host's entry in PlayerStatuses, which is
                            // indexed by the host's PlayerID.
                            hud.Status = GameInfo.Singleton.PlayerStatuses[(int)host.PlayerID];

                            SaveGame save = (SaveGame)host.Save;
                            shouldProceed = false;
                            if (save != null)
                            {
                                if (!SaveSystemBase.Singleton.Loading &&
                                    !SaveSystemBase.Singleton.Saving)
                                {
                                    shouldProceed = true;

                                    // saveJustSelected makes the run restart exactly once, on the
                                    // first frame after the chosen save finishes loading. The flag
                                    // is then cleared so later frames do not restart again.
                                    if (saveJustSelected)
                                    {
                                        // Start a new run
                                        GameInfo.Singleton.RestartRun();
                                        saveJustSelected = false;
                                    }
                                }
                            }
                            else
                            {
                                shouldProceed = true;
                            }
                        }                 

                        // The timer always moves through the first half. Past the half it moves
                        // only while shouldProceed is true, which produces the midway hold.
                        if (transitionTimer < (transitionDuration / 2.0f) || shouldProceed)
                        {
                            transitionTimer += deltaTime;
                        }

                        // The elapsed ratio is clamped to 0..1 and mapped through sin(x·π/2),
                        // which eases out. For example, a ratio of 0.5 gives 0.71. The value
                        // reaches 1.0 only once the ratio clamps to 1.
                        float amount = (float)Math.Sin(MathHelper.Clamp(transitionTimer / transitionDuration, 0, 1) * Math.PI / 2);

                        ApplyTransitionProgress(transitionPrevState, transitionNextState, amount);

                        if (amount >= 1.0f)
                        {
                            // Reaching full progress is not enough on its own; the state changes
                            // only when the save check also allows it.
                            if (shouldProceed)
                            {
                                // Turns the HUD on before the state switch, and only for target
                                // states that IsHUDVisible accepts.
                                if (IsHUDVisible(transitionNextState))
                                {
                                    hud.Visible = true;
                                }

                                fsm.ChangeState((byte)transitionNextState);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the main menu and drives it from the host's controller. On the first entry where
        /// Steam is not running, or where Steam Cloud is turned off, it also adds a one-time
        /// cross-save warning.
        /// </summary>
        public void StateMainMenu(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Begin:

                    // Only the Cancel prompt is shown while the main menu is up.
                    ActiveButtons = MenuButtons.Cancel;

                    hud.Visible = false;

                    // HostPlayer is read with no null check, so a host player must exist when this
                    // state starts.
                    Controller = PlayerManager.Singleton.HostPlayer.Controller;

                    menu.Focus = mainMenu;
                    pressStartText.Visible = false;
                    mainMenuHeading.Text = LocID.mnuMenu;
                    mainMenuHeading.Visible = true;

                    mainMenu.MoveSound = (int)SndID.PlaceholderSound_MenuSELECT;
                    mainMenu.Visible = true;

                    // Japanese text needs the menu 2 px lower. The 11 and 13 thresholds make the
                    // shift apply once per language switch. For example, an offset of 11 becomes
                    // 13 in Japanese and stays 13 on later entries, then goes back to 11 in another
                    // language.
                    if (LocManager.Singleton.CurrentLanguage == (int)Language.Japanese && mainMenu.Offset.Y < 13)
                    {
                        mainMenu.Offset = new Vector2(mainMenu.Offset.X, mainMenu.Offset.Y + 2.0f);
                        mainMenu.RefreshPositioning();
                    }
                    else if (LocManager.Singleton.CurrentLanguage != (int)Language.Japanese && mainMenu.Offset.Y > 11)
                    {
                        mainMenu.Offset = new Vector2(mainMenu.Offset.X, mainMenu.Offset.Y - 2.0f);
                        mainMenu.RefreshPositioning();
                    }

                    ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1.0f);

                    // The flag is set only when a warning is actually added. If Steam is running
                    // and the cloud is enabled, the check runs again on every entry. The
                    // Steam-running check comes first, so the cloud query is made only while Steam
                    // is running.
                    if (showedCloudWarning == false)
                    {
                        if (SteamWorks.Singleton.IsRunning == false)
                        {
                            AddCrossSaveError(ParisNetworkErrorMessage.SteamMustBeRunning);
                            showedCloudWarning = true;
                        }
                        else if (SteamWorks.ParisSteamCS_CloudEnabled() == false)
                        {
                            AddCrossSaveError(ParisNetworkErrorMessage.SaveNotInCloud);
                            showedCloudWarning = true;
                        }
                    }

                    break;

                case FSM.StateStep.Update:

                    ApplyMenuMusic();

                    break;

                case FSM.StateStep.End:

                    // Clears focus and hides the menu and heading, so the next state starts with
                    // nothing focused.
                    menu.Focus = null;
                    mainMenuHeading.Visible = false;
                    mainMenu.Visible = false;

                    break;
            }
        }

        /// <summary>
        /// Shows the save slots. It first waits until every slot's SaveGame reports Ready,
        /// animating dots in the first item meanwhile. Then it focuses the list and labels each
        /// slot with its rank, or with New Game for a slot with no loaded save. While this state is
        /// active, the tertiary action is shown as Delete and mapped to the Delete key; End undoes
        /// that mapping.
        /// </summary>
        public void StateSelectSlot(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Begin:

                    ActiveButtons = MenuButtons.Cancel;
                    // Resetting this flag makes Update poll the slots' readiness again before the
                    // list can take focus.
                    allSavedLoaded = false;

                    hud.Visible = false;

                    // Labels the Y action as Delete for this screen.
                    buttonDisplay.SetLocID(MenuButtons.MenuActionY, LocID.mnuDelete);

                    mainMenuHeading.Text = LocID.mnuProfile;
                    mainMenuHeading.Visible = true;

                    menu.Focus = null;
                    pressStartText.Visible = false;

                    saveSelectMenu.MoveSound = (int)SndID.PlaceholderSound_MenuSELECT;
                    saveSelectMenu.Visible = true;

                    idleTimer = 0.0f;

                    if (saveSelectMenu.Items.Count > 0)
                    {
                        TextSelectionItem item = saveSelectMenu.Items[0] as TextSelectionItem;

                        if (item != null)
                        {
                            // The first item starts as a single dot, the first frame of the
                            // loading animation that Update continues.
                            item.Text = ".";
                        }
                    }
                    
                    // Same 2 px Japanese offset rule as the main menu.
                    if (LocManager.Singleton.CurrentLanguage == (int)Language.Japanese && saveSelectMenu.Offset.Y < 13)
                    {
                        saveSelectMenu.Offset = new Vector2(saveSelectMenu.Offset.X, saveSelectMenu.Offset.Y + 2.0f);
                        saveSelectMenu.RefreshPositioning();
                    }
                    else if (LocManager.Singleton.CurrentLanguage != (int)Language.Japanese && saveSelectMenu.Offset.Y > 11)
                    {
                        saveSelectMenu.Offset = new Vector2(saveSelectMenu.Offset.X, saveSelectMenu.Offset.Y - 2.0f);
                        saveSelectMenu.RefreshPositioning();
                    }
                    
                    // Maps the tertiary action to the keyboard's Delete key. The mapping is
                    // refreshed right away so the shown prompt matches, and End clears it.
                    Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[(int)ButtonRender.BRButtons.TERTIARY_ACTION] = Keys.Delete;
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);

                    buttonDisplay.RefreshStartPos();

                    ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1.0f);
                    break;

                case FSM.StateStep.Update:

                    ApplyMenuMusic();

                    if (allSavedLoaded)
                    {
                        // Once loading is done, the slot pick is refreshed only when the selection
                        // changes.
                        if (saveSelectMenu.HasChanged)
                        {
                            UpdateSelectSlotPick();
                        }
                    }
                    else
                    {
                        // Assumes every slot is ready, then checks each one. An empty list leaves
                        // this true on the first Update.
                        allSavedLoaded = true;

                        for (int i = 0; i < saveSelectMenu.Items.Count; ++i)
                        {
                            // Every item's Tag is cast to SaveGame, so each slot item must carry
                            // one.
                            if (((SaveGame)saveSelectMenu.Items[i].Tag).Ready == false)
                            {
                                allSavedLoaded = false;
                                break;
                            }
                        }

                        if (allSavedLoaded)
                        {
                            menu.Focus = saveSelectMenu;
                            // Refreshes the slot pick once when loading completes. After that, the
                            // HasChanged branch keeps it current.
                            UpdateSelectSlotPick();

                            for (int i = 0; i < saveSelectMenu.Items.Count; ++i)
                            {
                                SaveGame save = (SaveGame)saveSelectMenu.Items[i].Tag;

                                TextSelectionItem item = saveSelectMenu.Items[i] as TextSelectionItem;

                                if (item != null)
                                {
                                    if (save.Loaded)
                                    {
                                        // Loaded saves show the localised rank string with their
                                        // ExperienceLevel; all others show New Game.
                                        item.Text = string.Format(LocManager.Singleton.GetString((int)LocID.mnuSaveRank), save.ExperienceLevel);
                                    }
                                    else
                                    {
                                        item.Text = LocManager.Singleton.GetString((int)LocID.mnuSaveNewGame);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // idleTimer is reused here as the dot timer. Every 0.5 seconds the
                            // first item goes from "." to ".." to "..." to empty and back to ".",
                            // so one loop takes 2 seconds.
                            idleTimer += deltaTime;

                            if (idleTimer >= (0.5f))
                            {
                                if (saveSelectMenu.Items.Count > 0)
                                {
                                    TextSelectionItem item = saveSelectMenu.Items[0] as TextSelectionItem;

                                    if (item != null)
                                    {
                                        if (item.Text == "...")
                                        {
                                            item.Text = string.Empty;
                                        }
                                        else
                                        {
                                            item.Text += ".";
                                        }
                                    }
                                }                                
                        
                                idleTimer = 0.0f;
                            }
                        }
                    }
                    break;

                case FSM.StateStep.End:

                    // Removes the Delete key override and refreshes the mapping, so other screens
                    // show their default keys.
                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);

                    menu.Focus = null;
                    mainMenuHeading.Visible = false;
                    saveSelectMenu.Visible = false;

                    break;
            }
        }

        /// <summary>
        /// Shows the destination picker for the host's run. Begin fills in the heading by bounty
        /// type and decides whether back is allowed. It builds pick items from the run's current
        /// missions, creating those missions if the list is empty, and twists the picker in. Update
        /// refreshes the info panel when the selection moves, and End twists the picker out and
        /// hides the gold again.
        /// </summary>
        public void StateDestination(FSM.StateStep stateStep, float deltaTime)
        {
            // The save is read on every step from HostPlayer, which must exist; the save itself
            // may be null and is checked before use.
            SaveGame save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;

            switch (stateStep)
            {
                case FSM.StateStep.Begin:
                    {
                        // Check the bounty type
                        if (GameInfo.Singleton.BountyType == BountyTypes.Daily)
                        {
                            destinationHeading.Text = LocID.mnuDaily;

                            string dateFormat = "";
                            // Japanese uses a fixed year/month/day pattern. Other languages use the
                            // current culture's short date pattern.
                            if (LocManager.Singleton.CurrentLanguage == (int)Language.Japanese)
                            {
                                // Japanese always uses this fixed year/month/day pattern. Other
                                // languages follow the current culture's short date.
                                dateFormat = "yyyy/M/d";
                            }
                            else
                            {
                                dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                            }

                            // The date comes from DateHelper.GetNistTime, not from the local
                            // clock.
                            destinationSubHeading.OverrideString = DateHelper.GetNistTime().ToString(dateFormat);
                        }
                        else if (GameInfo.Singleton.BountyType == BountyTypes.Weekly)
                        {
                            destinationHeading.Text = LocID.mnuWeekly;
                            // The weekly subheading is a number from GetWeekOfYear,
                            // formatted into the localised weekly string.
                            destinationSubHeading.OverrideString = string.Format(LocManager.Singleton.GetString((int)LocID.mnuWeek), DateHelper.GetNistTime().GetWeekOfYear());
                        }
                        else
                        {
                            // Ordinary bounties use the localised subheading. The override is
                            // cleared so a Daily or Weekly date from an earlier entry does not
                            // stay on screen.
                            destinationHeading.Text = LocID.mnuDestinationHeading;
                            destinationSubHeading.Text = LocID.mnuDestinationSubeading;
                            destinationSubHeading.OverrideString = string.Empty;
                        }

                        destinationBossDescription.Visible = false;
                        // HideGold is turned off here and turned back on in End, so gold appears
                        // only on this screen.
                        hud.HideGold = false;

                        // Back is allowed when a saved run exists outside Daily/Weekly, or when
                        // the game condition is Title. In every other case the player cannot leave
                        // this screen with Cancel.
                        if ((save != null && save.HasSavedRunProgression && !GameInfo.Singleton.IsDailyWeekly) ||
                            GameInfo.Singleton.Condition == GameInfo.GameCondition.Title)
                        {
                            ActiveButtons = MenuButtons.Cancel;
                        }
                        else
                        {
                            ActiveButtons = MenuButtons.None;
                        }

                        hud.Visible = true;
                        destinationMenu.Visible = true;
                        menu.Focus = destinationPick;
                        pressStartText.Visible = false;

                        // Missions are created only when the list is empty, so later entries reuse
                        // the same destinations.
                        if (GameInfo.Singleton.RunProgression.CurrentMissions.Count == 0)
                        {
                            GameInfo.Singleton.CreateCurrentMissions();
                        }

                        // The picker shows one window per current mission.
                        destinationPick.WindowCount = GameInfo.Singleton.RunProgression.CurrentMissions.Count;

                        // Items are added only when the picker holds fewer items than windows. A
                        // first entry with 3 missions adds 3 items, and a later entry that already
                        // has 3 items adds none.
                        if (destinationPick.ItemCount < destinationPick.WindowCount)
                        {
                            for (int i = 0; i < destinationPick.WindowCount; ++i)
                            {
                                Mission mission = GameInfo.Singleton.RunProgression.CurrentMissions[i];

                                PickControl.PickItem pickItem = null;

                                // Missions that have an environment icon get layered animated
                                // visuals for each size. Small and Large use the selected
                                // background, Medium uses the unselected one, and only Large uses
                                // the selected icon. Ghost-ship missions also get the cursed frame
                                // and inner colours; all other missions use Transparent.
                                if (mission.EnvironmentIcon != null)
                                {
                                    pickItem = destinationPick.AddItem(new PickControl.PickItem()
                                    {
                                        Name = mission.Name,
                                        Title = mission.Title,
                                        Description = mission.Description,

                                        Small = new PickControl.ForegroundBackgroundPickVisual(new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", (int)mission.BackgroundSelected),
                                                                                               new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", (int)mission.EnvironmentIcon.Unselected)),

                                        Medium = new PickControl.ForegroundBackgroundPickVisual(new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", (int)mission.BackgroundUnselected),
                                                                                                new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", (int)mission.EnvironmentIcon.Unselected)),

                                        Large = new PickControl.ForegroundBackgroundPickVisual(new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", (int)mission.BackgroundSelected),
                                                                                               new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", (int)mission.EnvironmentIcon.Selected)),

                                        Tag = mission,

                                        OverrideFrameColor = mission.Info.Type == MissionTypes.GhostShip ? FlinthookColors.CursedBackground : Color.Transparent,
                                        OverrideInnerColor = mission.Info.Type == MissionTypes.GhostShip ? FlinthookColors.CursedInner : Color.Transparent,
                                    });
                                }
                                else
                                {
                                    // Missions without an environment icon get the Unknown window
                                    // textures, and LocID.Count is used for both their title and
                                    // description.
                                    pickItem = destinationPick.AddItem(new PickControl.PickItem()
                                    {
                                        Name = mission.Name,
                                        Title = LocID.Count,
                                        Description = LocID.Count,

                                        Small = new PickControl.TexturedPickVisual("Menu\\Menus_Window_Small_Unknown"),
                                        Medium = new PickControl.TexturedPickVisual("Menu\\Menus_Window_Medium_Unknown"),
                                        Large = new PickControl.TexturedPickVisual("Menu\\Menus_Window_Big_Unknown"),

                                        Tag = mission
                                    });
                                }

                                // Difficulty is set for both kinds of item.
                                pickItem.Difficulty.Value = mission.Difficulty;
                            }
                        }

                        destinationPick.ActionText = LocID.mnuAttack;

                        UpdateDestinationInfo();
                        destinationPick.TwistIn();

                        ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1.0f);

                        // Arms disableInputTimer with GETAWAY_COMPLETE_DELAY on every entry to
                        // this state.
                        disableInputTimer = GETAWAY_COMPLETE_DELAY;
                    }
                    break;

                case FSM.StateStep.Update:

                    ApplyMenuMusic();

                    if (destinationPick.HasChanged)
                    {
                        // The info panel is rebuilt only when the picker's selection changes, not
                        // every frame.
                        UpdateDestinationInfo();
                    }

                    break;

                case FSM.StateStep.End:

                    destinationMenu.Visible = false;
                    // Twists the picker out on exit, the counterpart of TwistIn in Begin.
                    destinationPick.TwistOut();

                    menu.Focus = null;
                    hud.HideGold = true;

                    break;
            }
        }
    }
}
