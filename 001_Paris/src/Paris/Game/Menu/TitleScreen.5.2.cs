/*
 * Handles the title screen's input and presentation rules: which states of the state machine show
 * the HUD or the mouse, which music plays, and what Accept, Cancel and the X action do in each
 * state. Accept and Cancel read the current state from fsm and branch on it. Most branches move on
 * by calling TransitionTo with a delay; DelayChangeState is used where the focused control must
 * twist out first. While hud.InMenu is set, both hand input straight to the base handler, so HUD
 * menus take input ahead of the screen. Save-slot and hub choices set request flags on the host
 * player's SaveGame (RequestLoad, RequestSave, RequestDelete) and do not act on storage here.
 */
using System;
using Microsoft.Xna.Framework;
using Paris.Engine.Context;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Engine.System.Networking;
using Paris.Engine.Save;
using Paris.Engine.Audio;
using Paris.Game.Menu.Control;
using Paris.Game.Data;

namespace Paris.Game.Menu
{
    public partial class TitleScreen : MenuBase
    {
        /// <summary>
        /// Queues one deferred state change and locks input until it is applied. A delayNextState
        /// of byte.MaxValue means nothing is queued, so a second call made while a change is
        /// pending is dropped and the first target wins. The timer starts at
        /// GETAWAY_COMPLETE_DELAY. If the focused control is a PickControl, it is twisted out and
        /// the timer is set to GETAWAY_SHAKE_DURATION instead.
        /// </summary>
        private void DelayChangeState(byte nextState)
        {
            // don't queue up any more calls
            if (delayNextState != byte.MaxValue)
                return;
            // initial timer
            delayNextStateTimer = GETAWAY_COMPLETE_DELAY;
            // hold on to next state value
            delayNextState = nextState;
            // The pick control's twist-out animation replaces the plain delay, so the state change
            // waits for the shake rather than the getaway delay.
            if (menu.Focus is PickControl)
            {
                (menu.Focus as PickControl).TwistOut();
                delayNextStateTimer = GETAWAY_SHAKE_DURATION;
            }
            // The input lock is copied from the final timer value, whichever branch set it. Input
            // therefore stays off for exactly as long as the queued change waits, and no further
            // press can land on the outgoing screen.
            DisableInput = true;
            disableInputTimer = delayNextStateTimer;
        }
        /// <summary>
        /// Reports whether the HUD should be drawn for a state. Only the hub-side screens
        /// (Destination through Leaderboards) return true. The default label sits with the false
        /// group, so any state without its own case, including Count, hides the HUD.
        /// </summary>
        private bool IsHUDVisible(TitleScreenStates state)
        {
            switch (state)
            {
                default:
                case TitleScreenStates.Intro:
                case TitleScreenStates.PressStart:
                case TitleScreenStates.Transition:
                case TitleScreenStates.MainMenu:
                case TitleScreenStates.SelectSlot:
                case TitleScreenStates.Getaway:
                case TitleScreenStates.Options:
                case TitleScreenStates.Credits:
                case TitleScreenStates.DepartureIntro:
                case TitleScreenStates.LighthouseIntro:
                case TitleScreenStates.ArmadaIntro:
                case TitleScreenStates.MidGameGwarlockChaseScene:
                    return false;
                case TitleScreenStates.Destination:
                case TitleScreenStates.Lore:
                case TitleScreenStates.Relic:
                case TitleScreenStates.Bounty:
                case TitleScreenStates.Perks:
                case TitleScreenStates.Rewards:
                case TitleScreenStates.Hub:
                case TitleScreenStates.Results:
                case TitleScreenStates.Challenges:
                case TitleScreenStates.Leaderboards:
                    return true;
            }
        }
        /// <summary>
        /// Reports whether the mouse cursor should be shown for a state. Menu screens return true,
        /// while cutscene-like states and Getaway return false, as does any state without a case.
        /// </summary>
        private bool IsMouseVisible(TitleScreenStates state)
        {
            switch (state)
            {
                case TitleScreenStates.Intro:
                case TitleScreenStates.PressStart:
                case TitleScreenStates.MainMenu:
                case TitleScreenStates.SelectSlot:
                case TitleScreenStates.Destination:
                case TitleScreenStates.Lore:
                case TitleScreenStates.Relic:
                case TitleScreenStates.Bounty:
                case TitleScreenStates.Perks:
                case TitleScreenStates.Rewards:
                case TitleScreenStates.Hub:
                case TitleScreenStates.Results:
                case TitleScreenStates.Challenges:
                case TitleScreenStates.Options:
                case TitleScreenStates.Leaderboards:
                    return true;
                case TitleScreenStates.Transition:
                    // A Transition takes the answer of the state it is heading to, so the cursor
                    // already matches the destination screen during the fade. The recursion ends
                    // because it passes transitionNextState, which is assumed not to be Transition
                    // itself.
                    return IsMouseVisible(transitionNextState);
                default:
                case TitleScreenStates.Getaway:
                case TitleScreenStates.Credits:
                case TitleScreenStates.DepartureIntro:
                case TitleScreenStates.LighthouseIntro:
                case TitleScreenStates.ArmadaIntro:
                case TitleScreenStates.MidGameGwarlockChaseScene:
                    return false;
            }
        }
        /// <summary>
        /// Picks the music for the current state and does nothing while the game condition is
        /// IntroCutscene. SwitchMusic is called with the same song type and flag in every branch;
        /// only the track name changes.
        /// </summary>
        private void ApplyMenuMusic()
        {
            if (GameInfo.Singleton.Condition == GameInfo.GameCondition.IntroCutscene)
                return;
            switch ((TitleScreenStates)fsm.CurrentState)
            {
                case TitleScreenStates.Intro:
                case TitleScreenStates.PressStart:
                case TitleScreenStates.MainMenu:
                case TitleScreenStates.SelectSlot:
                case TitleScreenStates.Options:
                case TitleScreenStates.LighthouseIntro:
                    {
                        GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, true, "0_1_Flinthook_Titlescreen");
                    }
                    break;
                // Transition leaves the current track playing; the track for the new screen is
                // picked once that state becomes current.
                case TitleScreenStates.Transition:
                    break;
                case TitleScreenStates.Results:
                    {
                        // On the results screen the track follows the run outcome. GameOver
                        // selects the death track, and every other outcome, including ones not
                        // listed, selects the boss-win track.
                        switch (GameInfo.Singleton.Results.Outcome)
                        {
                            default:
                                GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, true, "00_Flinthook_BossWin");
                                break;
                            case GameInfo.GameCondition.GameOver:
                                GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, true, "00_Flinthook_Death");
                                break;
                        }
                        break;
                    }
                case TitleScreenStates.MidGameGwarlockChaseScene:
                    {
                        // The chase scene reuses the same track as a game over.
                        GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, true, "00_Flinthook_Death");
                    }
                    break;
                // The default label shares ArmadaIntro's branch. Hub, Bounty, Perks, Getaway,
                // Credits and every other state not listed above all get the extended menu track.
                default:
                case TitleScreenStates.ArmadaIntro:
                    {
                        GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, true, "00_Flinthook_Menu_Extended");
                    }
                    break;
            }
        }
        #region ACCEPT / CANCEL
        /// <summary>
        /// Accept Button Action
        /// </summary>
        public override bool Accept(bool mouseClick)
        {
            // While a HUD menu is open, it owns Accept and the title screen's own state handling
            // is skipped entirely.
            if (hud.InMenu)
            {
                return base.Accept(mouseClick);
            }

            switch ((TitleScreenStates)fsm.CurrentState)
            {

                case TitleScreenStates.MainMenu:
                    // A mouse click only counts if it is over the current main-menu item. A click
                    // elsewhere falls through to the base handler, so a stray click cannot trigger
                    // the highlighted entry.
                    if (mouseClick && !mainMenu.IsMouseOverSelection())
                        return base.Accept(mouseClick);
                    switch ((MainMenuItems)mainMenu.Selection)
                    {
                        case MainMenuItems.Play:
                            {
                                AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                                // Play uses DelayChangeState rather than TransitionTo, so the
                                // focused pick control can twist out before the slot screen
                                // appears.
                                DelayChangeState((byte)TitleScreenStates.SelectSlot);
                            }
                            break;
                        case MainMenuItems.Options:
                            {
                                AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                                // The Options entry reuses GETAWAY_BIG_SHIP_APPEAR_POST_DELAY as
                                // its transition delay, where the other entries use a fixed
                                // number.
                                TransitionTo(TitleScreenStates.Options, GETAWAY_BIG_SHIP_APPEAR_POST_DELAY);
                            }
                            break;
                        // Intro leaves this screen's state machine entirely. It sets the loading
                        // cutscene without a tip, fades the music over 1.5 seconds and switches
                        // context with a one-second fade to black, and plays no select sound.
                        case MainMenuItems.Intro:
                            {
                                (ContextManager.Singleton as GameContextManager).SetLoadingCutscene(GameLoadingCutscene.NoTip);
                                AudioManager.Singleton.StopMusic(1.5f);
                                ContextManager.Singleton.SwitchToContext(typeof(IntroCutscene).AssemblyQualifiedName, 1f, Color.Black);
                            }
                            break;
                        case MainMenuItems.Credits:
                            {
                                AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                                TransitionTo(TitleScreenStates.Credits, 0.5f);
                            }
                            break;
                        case MainMenuItems.QuitGame:
                            {
                                // Quitting fades to black over one second through the context
                                // manager; the state machine is not changed.
                                ContextManager.Singleton.Exit(1f, Color.Black);
                            }
                            break;
                    }
                    break;
                case TitleScreenStates.SelectSlot:
                    {
                        // While the delete-confirmation popup is shown, Accept resolves the popup
                        // instead of loading a slot. Either way the popup closes and focus goes
                        // back to the slot list.
                        if (confirmPopup.Visible)
                        {
                            if (mouseClick && !confirmPopupSelection.IsMouseOverSelection())
                                return base.Accept(mouseClick);
                            // The slot's SaveGame travels as the selected item's Tag. A null Tag
                            // is an empty slot.
                            SaveGame saveGame = (SaveGame)saveSelectMenu.SelectedItem.Tag;
                            confirmPopup.Visible = false;
                            menu.Focus = saveSelectMenu;

                            // delete saveGame
                            if (saveGame != null && confirmPopupSelection.Selection == 0)
                            {
                                // Selection 0 with an existing save confirms the delete. Deletion
                                // is only requested through RequestDelete, and the slot is
                                // relabelled New Game at once. The button bar drops to Cancel
                                // only, because there is no longer anything to act on with Y.
                                AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                                ActiveButtons = MenuButtons.Cancel;
                                saveGame.RequestDelete = true;
                                TextSelectionItem selectedItem = saveSelectMenu.SelectedItem as TextSelectionItem;
                                if (selectedItem != null)
                                {
                                    selectedItem.Text = LocManager.Singleton.GetString((int)LocID.New_Game);
                                }
                            }
                            // do not delete
                            else if (saveGame == null || confirmPopupSelection.Selection == 1)
                            {
                                // An empty slot or selection 1 cancels the delete and restores the
                                // Y and Cancel buttons. If a save exists and the selection is some
                                // other index, neither branch runs and only the popup closes.
                                AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                                ActiveButtons = MenuButtons.MenuActionY | MenuButtons.Cancel;
                            }

                        }
                        else if (allSavedLoaded && SaveSystemBase.Singleton.Ready)
                        {
                            if (mouseClick && !saveSelectMenu.IsMouseOverSelection())
                                return base.Accept(mouseClick);
                            SaveGame saveGame = (SaveGame)saveSelectMenu.SelectedItem.Tag;
                            PlayerInfo hostPlayerInfo = PlayerManager.Singleton.HostPlayer;
                            // The host player's Save is assigned even when the slot is empty, so
                            // an empty slot clears any save chosen earlier. Nothing else happens
                            // for it.
                            hostPlayerInfo.Save = saveGame;

                            if (saveGame != null)
                            {
                                // Re-enables saving, which Cancel turned off when the player left
                                // this screen. The save is marked used and asked to load. The
                                // three flags that follow make the bounty list, the last selection
                                // and the hub menu rebuild from this save.
                                saveGame.SaveDisabled = false;
                                saveGame.Used = true;
                                saveGame.RequestLoad = true;
                                saveJustSelected = true;
                                bountyReloadLastSelection = true;
                                shouldRefreshHubMenu = true;
                                // Clears any run progression left over from a previously selected
                                // slot before the new save takes over.
                                GameInfo.Singleton.RunProgression.Reset();
                                AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                                // this file hasn't played through intro yet
                                bool firstTime = (saveGame != null && saveGame.BountyState[1] == BountyLockState.Locked);
                                if (firstTime)
                                {
                                    hubBigShip.Visible = false;
                                    TransitionTo(TitleScreenStates.LighthouseIntro, 0.5f);
                                }
                                else
                                {
                                    TransitionTo(TitleScreenStates.Hub, 0.5f);
                                }
                            }
                        }
                    }
                    break;
                case TitleScreenStates.Hub:
                    {
                        // Hub decisions read the host player's current save, which may be null
                        // when an empty slot was chosen.
                        SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;

                        // The popup is only handled here when the hub pick's main selection has
                        // tag 0, the bounty entry that raised it. Otherwise Accept is handled as a
                        // normal hub pick.
                        if (confirmPopup.Visible && (int)hubPick.MainSelectionItemTag == 0)
                        {
                            if (mouseClick && !confirmPopupSelection.IsMouseOverSelection())
                                return base.Accept(mouseClick);
                            confirmPopup.Visible = false;
                            menu.Focus = hubPick;

                            // delete saved progression
                            if (confirmPopupSelection.Selection == 0)
                            {
                                // Selection 0 discards the saved run. It clears the flag, requests
                                // a save, and marks the hub as having lost focus and deleted a
                                // run. Y and Cancel are removed from the active buttons, the hub
                                // pick twists out, and input is locked with a timer of 99.
                                AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                                saveGame.HasSavedRunProgression = false;
                                saveGame.RequestSave = true;
                                hubLostFocus = true;
                                hubDeletedSavedRun = true;
                                ActiveButtons = (MenuButtons)((int)ActiveButtons & ~((int)MenuButtons.MenuActionY + (int)MenuButtons.Cancel));
                                hubPick.TwistOut();
                                DisableInput = true;
                                disableInputTimer = 99;
                            }
                            // keep saved progression
                            else if (confirmPopupSelection.Selection == 1)
                            {
                                // Selection 1 keeps the saved run and restores the Y and Cancel
                                // buttons; the hub stays as it was.
                                AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                                ActiveButtons = MenuButtons.MenuActionY | MenuButtons.Cancel;
                            }
                        }
                        else
                        {
                            // A mouse click only acts when the hub pick reports hover, so clicking
                            // empty space does nothing here.
                            if (mouseClick && !hubPick.HoverActive)
                                return base.Accept(mouseClick);
                            // GetEventSelectionItemTag is called twice: once to null-check and
                            // once to unbox. A null tag maps to -1.
                            int tag = hubPick.GetEventSelectionItemTag(mouseClick) != null ? (int)hubPick.GetEventSelectionItemTag(mouseClick) : -1;
                            // Count serves as a "no transition" marker. Branches that return early
                            // or leave it unchanged skip the TransitionTo at the end.
                            TitleScreenStates nextState = TitleScreenStates.Count;
                            // HubIsUnlocked holds one check per hub tag, applied to the save. A
                            // locked entry gets no sound and no transition.
                            if (HubIsUnlocked[tag](saveGame))
                            {
                                AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                                switch (tag)
                                {
                                    // open new bounty selection screen
                                    case 0:
                                        // A save with a suspended run resumes it. The progression
                                        // is restored from a Copy() of the stored one, and the
                                        // screen goes straight to Destination, skipping Bounty and
                                        // Perks. Without a saved run, a new bounty is chosen.
                                        if (saveGame != null && saveGame.HasSavedRunProgression)
                                        {
                                            nextState = TitleScreenStates.Destination;
                                            GameInfo.Singleton.RestoreProgression(saveGame.SavedRunProgression.Copy());
                                        }
                                        else
                                        {
                                            nextState = TitleScreenStates.Bounty;
                                        }
                                        break;

                                    // rewards
                                    case 4:
                                        // locked: saved run exists
                                        if(saveGame != null && saveGame.HasSavedRunProgression)
                                        {
                                            // The rewards entry is blocked while a saved run
                                            // exists. The HUD shows the lockout, and focus and
                                            // buttons are cleared so the message owns input; the
                                            // method returns before any transition.
                                            hud.StartBlackMarketLockedOut();
                                            menu.Focus = null;
                                            buttonDisplay.ActiveButtons = MenuButtons.None;
                                            return base.Accept(mouseClick);
                                        }
                                        // not locked, spin the prize wheel
                                        else
                                        {
                                            nextState = TitleScreenStates.Rewards;
                                        }
                                        break;

                                    // museum
                                    case 2:
                                        {
                                            nextState = TitleScreenStates.Lore;
                                        }
                                        break;

                                    // Lodge of Honor
                                    case 3:
                                        {
                                            nextState = TitleScreenStates.Relic;
                                        }
                                        break;

                                    // quick play
                                    case 1:
                                        {
                                            // Quick play needs both a valid challenge seed and
                                            // leaderboard access; otherwise the unavailable
                                            // message is shown and no state change happens.
                                            if (!GameInfo.Singleton.ChallengesSeedValid || !CanUseLeaderboards)
                                            {
                                                ShowChallengesUnavailable();
                                                return base.Accept(mouseClick);

                                            }
                                            else
                                            {
                                                nextState = TitleScreenStates.Challenges;
                                            }
                                        }
                                        break;
                                }

                                if (nextState != TitleScreenStates.Count)
                                    TransitionTo(nextState, 0.5f);
                            }
                        }
                    }
                    break;
                case TitleScreenStates.Bounty:
                    {
                        // A mouse click only acts while the bounty pick is hovered.
                        if (mouseClick && !bountyPick.HoverActive)
                            return base.Accept(mouseClick);
                        SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                        // The item tag is an index into BountyData.BOUNTY_ORDER, so tag 0 picks
                        // the first bounty in that order.
                        int tag = (int)bountyPick.GetEventSelectionItemTag(mouseClick);
                        BountyTypes bounty = BountyData.BOUNTY_ORDER[tag];
                        // new selection
                        bountyPick.MainSelection = bountyPick.GetEventSelection(mouseClick);
                        // reset hud bounty override
                        hud.BountyOverride = BountyTypes.None;
                        // no bounty: lighthouse intro
                        if (bounty == BountyTypes.None)
                        {
                            // The None bounty entry plays the lighthouse intro with the hub ship
                            // hidden.
                            AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                            hubBigShip.Visible = false;
                            TransitionTo(TitleScreenStates.LighthouseIntro, 0.5f);
                        }
                        // use bounty
                        else if (CheatManager.Singleton.IsActive(CheatBools.OpenAllBounties) ||
                                (saveGame != null && BountyData.IsBountyUnlocked(bounty, saveGame)))
                        {
                            // A bounty can be started when the OpenAllBounties cheat is active or
                            // the save has it unlocked. Old destination items are cleared first.
                            // RestartRun runs before ResetBounty, so the new bounty is applied to
                            // a fresh run rather than being wiped by the restart.
                            AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                            // clear prev destination selections
                            destinationPick.ClearItems();
                            // destination sets specific run progression
                            GameInfo.Singleton.RestartRun();
                            GameInfo.Singleton.ResetBounty(bounty);
                            // next screen
                            TransitionTo(TitleScreenStates.Perks, 0.5f);
                        }
                        // nope
                        else
                        {
                            // The error sound is only started if it isn't already playing, so
                            // repeated presses on a locked bounty shake the pick without stacking
                            // sounds.
                            if (!AudioManager.Singleton.IsSoundPlaying((int)GameSounds.Lock_and_error))
                                AudioManager.Singleton.PlaySound((int)GameSounds.Lock_and_error, -1);
                            bountyPick.ApplyActionShake(SHAKE_TIME);
                        }
                    }
                    break;
                case TitleScreenStates.Destination:
                    {
                        // A mouse click only acts while the destination pick is hovered.
                        if (mouseClick && !destinationPick.HoverActive)
                            return base.Accept(mouseClick);
                        SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;

                        // Daily and weekly runs leave the save alone. For other runs with a save,
                        // the save records where this bounty sits in BOUNTY_ORDER, but only for
                        // normal bounties. It also drops any suspended run, because a fresh
                        // departure replaces it.
                        if ((saveGame != null)
                            && !GameInfo.Singleton.IsDailyWeekly)
                        {
                            if (BountyData.IsNormalBounty(GameInfo.Singleton.BountyType))
                            {
                                // IndexOf returns -1 for a bounty that is not in the array, and
                                // the clamp turns that into 0. For example, -1 becomes index 0,
                                // and an index of 3 in a 5-long array stays 3.
                                saveGame.LastBountyOrderIndex = ParisMath.Clamp(Array.IndexOf(BountyData.BOUNTY_ORDER, GameInfo.Singleton.BountyType), 0, BountyData.BOUNTY_ORDER.Length - 1);
                            }
                            saveGame.HasSavedRunProgression = false;
                            saveGame.RequestSave = true;
                        }

                        // start destination
                        AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                        // The chosen mission is kept in targetMission for the departure states.
                        targetMission = (Mission)destinationPick.GetEventSelectionItemTag(mouseClick);
                        // ArmadaIntro plays only when a mission is chosen, that mission maps to a
                        // bounty, and the current bounty is BountyD. A null mission or any other
                        // bounty departs through DepartureIntro.
                        if (targetMission != null && GameInfo.Singleton.GetBountyForMission(targetMission.Info.Type) != BountyTypes.None &&
                            GameInfo.Singleton.BountyType == BountyTypes.BountyD)
                        {
                            TransitionTo(TitleScreenStates.ArmadaIntro, 0.5f);
                        }
                        else
                        {
                            TransitionTo(TitleScreenStates.DepartureIntro, 0.5f);
                        }
                    }
                    break;
                case TitleScreenStates.Challenges:
                    {
                        // A mouse click only acts while the challenge pick is hovered.
                        if (mouseClick && !challengePick.HoverActive)
                            return base.Accept(mouseClick);
                        // Availability is checked again at Accept time, because the seed or
                        // leaderboard access may have changed since the screen opened.
                        if (GameInfo.Singleton.ChallengesSeedValid && CanUseLeaderboards)
                        {
                            AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                            destinationPick.ClearItems();
                            // Challenge runs always start with hardcore off, before the run is
                            // restarted and the bounty set.
                            GameInfo.Singleton.IsHardcore = false; // * hardcore bounty setting
                            GameInfo.Singleton.RestartRun();
                            // Challenge bounties follow BountyH in enum order. Selection 0 gives
                            // BountyH and selection 1 gives the next member, so the challenge list
                            // order must match the enum.
                            GameInfo.Singleton.ResetBounty(BountyTypes.BountyH + challengePick.GetEventSelection(mouseClick));
                            TransitionTo(TitleScreenStates.Perks, 0.5f);
                        }
                        else
                        {
                            ShowChallengesUnavailable();
                        }
                    }
                    break;
                case TitleScreenStates.Results:
                    {
                        // skip
                        if (!resultFSM.IsInState((byte)ResultStates.Complete))
                        {
                            // The first press skips the results animation. Only a press after the
                            // result state machine reaches Complete moves on.
                            SkipResults();
                        }
                        // already complete, next state
                        else
                        {
                            // Once results are complete, mouse clicks do not advance; only a
                            // button press leaves the results screen.
                            if (mouseClick)
                                return base.Accept(mouseClick);
                            AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);

                            // Unless InfiniteRelaunches is active, a run with no bounty or any of
                            // the three demo bounties is switched to BountyA before the next
                            // screen.
                            if (!CheatManager.Singleton.IsActive(CheatBools.InfiniteRelaunches) &&
                                (GameInfo.Singleton.BountyType == BountyTypes.None ||
                                GameInfo.Singleton.BountyType == BountyTypes.DemoBounty ||
                                GameInfo.Singleton.BountyType == BountyTypes.DemoSingleMission ||
                                GameInfo.Singleton.BountyType == BountyTypes.DemoTutorialAndSingleMission
                                ))
                            {
                                GameInfo.Singleton.ResetBounty(BountyTypes.BountyA);
                            }
                            switch (GameInfo.Singleton.Condition)
                            {
                                // returned to hub from victory
                                case GameInfo.GameCondition.LevelCompleted:
                                    {
                                        // A completed level returns to the hub with the run's
                                        // state as it stands; the condition is not reset here.
                                        TransitionTo(TitleScreenStates.Hub, 0.5f);
                                    }
                                    break;
                                // died last mission
                                case GameInfo.GameCondition.GameOver:
                                    {
                                        // The condition goes back to Title first, so later screens
                                        // treat the game as being at the title. With
                                        // InfiniteRelaunches, the run restarts on the same bounty
                                        // and the main menu context reloads.
                                        GameInfo.Singleton.Condition = GameInfo.GameCondition.Title;
                                        if (CheatManager.Singleton.IsActive(CheatBools.InfiniteRelaunches))
                                        {
                                            GameInfo.Singleton.Condition = GameInfo.GameCondition.Title;
                                            GameInfo.Singleton.RestartRun();
                                            GameInfo.Singleton.ResetBounty(GameInfo.Singleton.BountyType);
                                            ContextManager.Singleton.SwitchToContext(GameConstants.PROJECT_MAIN_MENU, 1, Color.Black);
                                        }
                                        else
                                        {
                                            GameInfo.Singleton.RestartRun();
                                            // retry the last bounty
                                            if (GameInfo.Singleton.BountyType != BountyTypes.None)
                                            {
                                                // Without the cheat, the run restarts. If a bounty
                                                // is set, it is reset for a retry and the player
                                                // returns to the hub with stale destinations
                                                // cleared; with no bounty, the player picks one on
                                                // the Bounty screen.
                                                destinationPick.ClearItems();
                                                GameInfo.Singleton.ResetBounty(GameInfo.Singleton.BountyType);
                                                TransitionTo(TitleScreenStates.Hub, 0.5f);
                                            }
                                            else
                                                TransitionTo(TitleScreenStates.Bounty, 0.5f);
                                        }
                                    }
                                    break;
                                // beat Gwarlock
                                default:
                                case GameInfo.GameCondition.BountyDefeated:
                                    {
                                        // Bounty victories and any other condition reset to Title.
                                        // With InfiniteRelaunches, only the main menu context
                                        // reloads.
                                        GameInfo.Singleton.Condition = GameInfo.GameCondition.Title;
                                        if (CheatManager.Singleton.IsActive(CheatBools.InfiniteRelaunches))
                                        {
                                            ContextManager.Singleton.SwitchToContext(GameConstants.PROJECT_MAIN_MENU, 1, Color.Black);
                                        }
                                        else
                                        {
                                            // Otherwise the run restarts. Daily and weekly runs
                                            // return to Challenges, and the others go to the hub.
                                            GameInfo.Singleton.RestartRun();
                                            if (GameInfo.Singleton.IsDailyWeekly)
                                            {
                                                TransitionTo(TitleScreenStates.Challenges, 0.5f);
                                            }
                                            else
                                            {
                                                // chase scene after this bounty
                                                if (GameInfo.Singleton.BountyType == BountyTypes.BountyC)
                                                {
                                                    // Beating BountyC plays the mid-game chase scene
                                                    // instead of returning straight to the hub.
                                                    TransitionTo(TitleScreenStates.MidGameGwarlockChaseScene, 0.5f);
                                                }
                                                else
                                                {
                                                    TransitionTo(TitleScreenStates.Hub, 0.5f);
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    break;

                case TitleScreenStates.Options:
                    {
                        // The options screen handles its own Accept; the state does not change
                        // here.
                        optionsMenuBehavior.Accept();
                    }
                    break;

                case TitleScreenStates.Credits:
                    {
                        // On the credits screen Accept works like back: it plays the cancel sound
                        // and returns to the main menu.
                        AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                        TransitionTo(TitleScreenStates.MainMenu, 0.5f);
                    }
                    break;
            }
            return base.Accept(mouseClick);
        }
        /// <summary>
        /// Shows the challenges lockout with the OFFLINE message whatever the actual cause. It
        /// first refreshes challenge info and local player IDs. Clearing focus and buttons leaves
        /// input to the HUD message.
        /// </summary>
        private void ShowChallengesUnavailable()
        {
            ParisNetworkErrorMessage msg = ParisNetworkErrorMessage.OFFLINE;
            GameInfo.Singleton.UpdateChallengeInfo();
            PlayerManager.Singleton.RefreshLocalIDS();
            hud.StartChallengesLockedOut(msg);
            menu.Focus = null;
            buttonDisplay.ActiveButtons = MenuButtons.None;
        }
        /// <summary>
        /// Cancel Button Action
        /// </summary>
        public override bool Cancel()
        {
            // A HUD menu takes Cancel ahead of the title screen states, as it does in Accept.
            if (hud.InMenu)
            {
                return base.Cancel();
            }
            switch ((TitleScreenStates)fsm.CurrentState)
            {
                case TitleScreenStates.SelectSlot:
                    {
                        AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                        // Closing the delete popup restores focus to the slot list and brings back
                        // the Y and Cancel buttons.
                        if (confirmPopup.Visible)
                        {
                            confirmPopup.Visible = false;
                            menu.Focus = saveSelectMenu;
                            ActiveButtons = MenuButtons.MenuActionY | MenuButtons.Cancel;
                        }
                        else
                        {
                            // Leaving the slot screen turns saving off on the host's current save,
                            // if it has one. Accept turns it back on when a slot is chosen. The
                            // return to the main menu uses DelayChangeState, so the slot pick can
                            // twist out first.
                            PlayerSave hostPlayer = PlayerManager.Singleton.HostPlayer.Save;
                            if (hostPlayer != null)
                                hostPlayer.SaveDisabled = true;
                            DelayChangeState((byte)TitleScreenStates.MainMenu);
                        }
                    }
                    break;
                case TitleScreenStates.Hub:
                    {
                        AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                        // In the hub, Cancel closes the confirmation popup if it is shown;
                        // otherwise it leaves for the slot screen.
                        if (confirmPopup.Visible)
                        {
                            confirmPopup.Visible = false;
                            menu.Focus = hubPick;
                            ActiveButtons = MenuButtons.MenuActionY | MenuButtons.Cancel;
                        }
                        else
                        {
                            // back to title screen
                            TransitionTo(TitleScreenStates.SelectSlot, 0.5f);
                        }
                    }
                    break;
                case TitleScreenStates.MainMenu:
                    {
                        AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                        // Backing out of the main menu returns to the press-start prompt.
                        TransitionTo(TitleScreenStates.PressStart, 0.5f);
                    }
                    break;
                case TitleScreenStates.Lore:
                case TitleScreenStates.Relic:
                case TitleScreenStates.Bounty:
                case TitleScreenStates.Challenges:
                    {
                        // The inner hub.InMenu test repeats the check at the top of the method.
                        if (!hud.InMenu)
                        {
                            AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                            TransitionTo(TitleScreenStates.Hub, 0.5f);
                        }
                    }
                    break;
                case TitleScreenStates.Perks:
                    {
                        AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                        // Perks goes back to the screen that led to it: Challenges for a daily or
                        // weekly run, Bounty otherwise.
                        if (GameInfo.Singleton.IsDailyWeekly)
                        {
                            TransitionTo(TitleScreenStates.Challenges, 0.5f);
                        }
                        else
                        {
                            TransitionTo(TitleScreenStates.Bounty, 0.5f);
                        }
                    }
                    break;
                case TitleScreenStates.Rewards:
                    {
                        AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                        TransitionTo(TitleScreenStates.Hub, 0.5f);
                    }
                    break;
                case TitleScreenStates.Destination:
                    {
                        // Destination has two ways back. A resumed saved run, outside daily or
                        // weekly play, returns to the hub it came from. A run started from the
                        // title returns to Perks.
                        SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;

                        if (saveGame != null && saveGame.HasSavedRunProgression
                            && !GameInfo.Singleton.IsDailyWeekly)
                        {
                            AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                            TransitionTo(TitleScreenStates.Hub, 0.5f);
                        }
                        else if (GameInfo.Singleton.Condition == GameInfo.GameCondition.Title)
                        {
                            AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                            TransitionTo(TitleScreenStates.Perks, 0.5f);
                        }
                    }
                    break;
                case TitleScreenStates.Options:
                    {
                        // The options screen leaves only when its own Cancel returns true, letting
                        // nested option pages take the back press first.
                        if (optionsMenuBehavior.Cancel())
                        {
                            AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                            TransitionTo(TitleScreenStates.MainMenu, 0.5f);
                        }
                    }
                    break;
                case TitleScreenStates.Credits:
                    {
                        AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                        TransitionTo(TitleScreenStates.MainMenu, 0.5f);
                    }
                    break;
                case TitleScreenStates.Leaderboards:
                    {
                        if (!hud.InMenu)
                        {
                            AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Cancel, -1);
                            // Leaderboards return to whichever state was recorded in
                            // transitionPrevState.
                            TransitionTo(transitionPrevState, 0.5f);
                        }
                    }
                    break;
            }
            return base.Cancel();
        }
        #endregion
        /// <summary>
        /// X Button Action
        /// </summary>
        public override void MenuActionX()
        {
            // Unlike Accept and Cancel, the base X action runs on both paths. With a HUD menu
            // open, it is the only thing that runs.
            if (hud.InMenu)
            {
                base.MenuActionX();
                return;
            }
            base.MenuActionX();
            switch ((TitleScreenStates)fsm.CurrentState)
            {
                default:
                    break;
                case TitleScreenStates.Bounty:
                    {
                        // The X action uses the highlighted bounty, read without mouse-click
                        // context, as an index into BOUNTY_ORDER.
                        int tag = (int)bountyPick.GetEventSelectionItemTag(false);
                        SaveGame save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                        if (save != null)
                        {
                            BountyTypes bounty = BountyData.BOUNTY_ORDER[tag];
                            // Hardcore can only be toggled for a bounty whose hardcore mode the
                            // save has unlocked. Hover is cleared and the pick marked changed, so
                            // the pick redraws around its main selection.
                            if (BountyData.BOUNTIES[(int)bounty].IsHardcoreUnlocked(save)) // * hardcore bounty setting
                            {
                                bountyPick.HoverActive = false;
                                bountyPick.HoverItemID = -1;
                                bountyPick.HasChanged = true;
                                bountyPick.PreviousSelection = bountyPick.MainSelection;
                                SetHardcoreOnBounty(bounty, !GameInfo.Singleton.IsHardcore);
                            }
                        }
                    }
                    break;
                case TitleScreenStates.Perks:
                    {
                        // On Perks, X confirms the loadout and goes to Destination. It is ignored
                        // while perk help, the booster minigame or a HUD menu is active.
                        if (!perkHelpActive && !perkBoosterMinigameActive && !hud.InMenu)
                        {
                            AudioManager.Singleton.PlaySound((int)GameSounds.Menu_Select, -1);
                            // Sets the flag so the hub menu is rebuilt on the next visit.
                            shouldRefreshHubMenu = true;
                            TransitionTo(TitleScreenStates.Destination, 0.5f);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Applies a hardcore on or off choice to the selected bounty and updates everything that
        /// shows it. X and Cancel are always active, and Y is added only when leaderboards are
        /// usable and the bounty has one. The X label flips to the cancel or turn-on text.
        /// </summary>
        private void SetHardcoreOnBounty(BountyTypes bountyType, bool isHardcore)
        {
            ActiveButtons = MenuButtons.MenuActionX | MenuButtons.Cancel;
            if (CanUseLeaderboards && BountyData.BOUNTIES[(int)bountyType].HasLeaderboard)
            {
                ActiveButtons |= MenuButtons.MenuActionY;
            }
            GameInfo.Singleton.IsHardcore = isHardcore; // * hardcore bounty setting
            buttonDisplay.SetLocID(MenuButtons.MenuActionX, GameInfo.Singleton.IsHardcore ? LocID.Hardcore_Cancel : LocID.Hardcore_Turn_On);
            // The selected item shows the large overlay and the matching difficulty value:
            // MenuDifficultyHardcore when hardcore is on, MenuDifficulty when it is off.
            bountyPick.Items[bountyPick.MainSelection].ShowLargeOverlay = GameInfo.Singleton.IsHardcore;
            bountyPick.Items[bountyPick.MainSelection].Difficulty.Value = GameInfo.Singleton.IsHardcore ? BountyData.BOUNTIES[(int)bountyType].MenuDifficultyHardcore : BountyData.BOUNTIES[(int)bountyType].MenuDifficulty;
            // Resets the first player's status after the mode change.
            GameInfo.Singleton.PlayerStatuses[0].Reset();
            // The menu shake and the on or off sound confirm the toggle.
            menuShakeTimer = SHAKE_TIME;
            AudioManager.Singleton.PlaySound(GameInfo.Singleton.IsHardcore ? (int)GameSounds.Hardcore_mode_on : (int)GameSounds.Hardcore_mode_off, -1);
        }
    }
}
