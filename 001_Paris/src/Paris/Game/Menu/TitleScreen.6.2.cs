/*
 * Handles the title screen's per-state input, leaderboard browsing, layered rendering, per-frame
 * ticking and a full-screen alpha-mask wipe. Button handlers switch on the current fsm state and
 * change shared fields: leaderboardCurrentBounty, leaderboardType, leaderboardCategory.Selection
 * and leaderboardDisplay.Filter. The leaderboard path then runs UpdateBountyLeaderboard, then
 * UpdateLeaderboardData, then FillLeaderboardDisplay, and queues a fresh query whenever the cached
 * results for a slot are a minute old or more. Tick runs once per frame and drives timers other
 * code sets: menuShakeTimer, delayNextState with its timer, disableInputTimer and the wipe fields.
 * ScreenWipeOut and ScreenWipeIn only set up a wipe, and UpdateScreenWipe advances it from Tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Controller;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.Save;
using Paris.Engine.System.Localisation;
using Paris.System.Input;
using Paris.Game.Data;
using Paris.Game.Menu.Control;
using LocID = Paris.Game.Data.LocID;

namespace Paris.Game.Menu
{
    /// <summary>
    /// Title screen menu whose behaviour depends on the byte state held by fsm, cast to
    /// TitleScreenStates in every handler.
    /// </summary>
    public class TitleScreen : MenuBase
    {
        /// <summary>
        /// The Y button does a different job in each fsm state. While the hud is in a menu, only
        /// the base behaviour runs and the state switch is skipped.
        /// </summary>
        public override void MenuActionY()
        {
            if (hud.InMenu)
            {
                base.MenuActionY();
                return;
            }

            base.MenuActionY();

            switch ((TitleScreenStates)fsm.CurrentState)
            {
                case TitleScreenStates.Hub:
                    {
                        // A null tag maps to -1, which matches no case, so an empty hub selection
                        // does nothing.
                        int index = hubPick.GetEventSelectionItemTag(false) != null ? (int)hubPick.GetEventSelectionItemTag(false) : -1;
                        if (index != -1)
                        {
                            switch (index)
                            {
                                // Hub item 0 opens a popup asking to delete the saved run. It
                                // opens only when the host player has a SaveGame with saved run
                                // progression; otherwise Y does nothing here.
                                case 0:
                                    {
                                        PlayerInfo playerInfo = PlayerManager.Singleton.HostPlayer;
                                        SaveGame save = (SaveGame)playerInfo.Save;
                                        if (save == null || !save.HasSavedRunProgression)
                                        {
                                            break;
                                        }
                                        confirmPopup.Visible = true;
                                        menu.Focus = confirmPopupSelection;
                                        // This popup opens with Cancel preselected, while the
                                        // save-slot erase popup below opens with Confirm
                                        // preselected.
                                        confirmPopupSelection.Selection = (int)ConfirmPopupSelections.Cancel;
                                        confirmPopupHeader.Text = LocID.confirmDeleteSavedRunHeader;
                                        confirmPopupDialog.Dlg.Play(LocManager.Singleton.GetString(LocID.confirmDeleteSavedRunBody));
                                        confirmPopupDialog.Dlg.GoToEndOfBlock();
                                        
                                        // While the popup is open, the button bar shows only
                                        // Confirm and Cancel.
                                        ActiveButtons = MenuButtons.Confirm | MenuButtons.Cancel;
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                        break;
                    }
                case TitleScreenStates.Bounty:
                    {
                        // Leaderboard
                        if (!CanUseLeaderboards)
                        {
                            return;
                        }

                        // The selected tag is a position in BountyData.BOUNTY_ORDER, not a
                        // BountyTypes value itself; it is mapped through that order on the next
                        // step.
                        int selection = bountyPick.GetEventSelectionItemTag(false) != null ? (int)bountyPick.GetEventSelectionItemTag(false) : -1;

                        if (selection >= 0)
                        {
                            leaderboardCurrentBounty = BountyData.BOUNTY_ORDER[selection];

                            // A bounty without a leaderboard is ignored silently, with no sound
                            // and no state change.
                            if (!BountyData.BOUNTIES[(int)leaderboardCurrentBounty].HasLeaderboard)
                            {
                                return;
                            }

                            leaderboardType = LeaderboardTypes.Bounties;
                            AudioManager.Singleton.PlaySound((int)GameAudioEvents.UI_Select_OK, -1);

                            // The source state and the leaderboard type are both set before
                            // TransitionTo, so the Leaderboards state starts with them already in
                            // place.
                            leaderboardPreviousState = TitleScreenStates.Bounty;

                            TransitionTo(TitleScreenStates.Leaderboards);
                        }
                        break;
                    }
                case TitleScreenStates.Challenges:
                    {
                        if (!CanUseLeaderboards)
                        {
                            return;
                        }

                        // 0 = daily
                        // 1 = weekly
                        AudioManager.Singleton.PlaySound((int)GameAudioEvents.UI_Select_OK, -1);

                        // Selection 0 gives Daily and 1 gives Weekly. Any other value leaves
                        // leaderboardCurrentBounty as it was, yet the sound and the transition
                        // still happen.
                        switch (challengePick.GetEventSelection(false))
                        {
                            case 0:
                                leaderboardCurrentBounty = BountyTypes.Daily;
                                break;
                            case 1:
                                leaderboardCurrentBounty = BountyTypes.Weekly;
                                break;
                        }

                        leaderboardPreviousState = TitleScreenStates.Challenges;
                        leaderboardType = LeaderboardTypes.Challenges;
                        TransitionTo(TitleScreenStates.Leaderboards);

                        break;
                    }
                case TitleScreenStates.Leaderboards:
                    {
                        if (hud.InMenu)
                        {
                            return;
                        }

                        // Next type of leaderboard
                        leaderboardDisplay.Filter = (LeaderboardManagerBase.FilterType)(((int)leaderboardDisplay.Filter + 1) % 3);
                        // The filter line above steps the FilterType by its integer value and
                        // wraps modulo 3, for example 2 becomes (2+1)%3 = 0. UpdateLeaderboardData
                        // then re-reads the cache slot for the new filter or queues a query.
                        UpdateLeaderboardData();
                        AudioManager.Singleton.PlaySound((int)GameAudioEvents.UI_Select_OK, -1);

                        break;
                    }
                case TitleScreenStates.Perks:
                    {
                        // Perk help cannot restart while it is already running, while the booster
                        // minigame runs, or while the hud menu is open.
                        if (perkHelpActive || perkBoosterMinigameActive || hud.InMenu)
                        {
                            return;
                        }

                        AudioManager.Singleton.PlaySound((int)GameAudioEvents.UI_Select_OK, -1);

                        // Perform perk help
                        menu.Focus = null;
                        // Focus is cleared, the buttons are hidden and the perk categories ignore
                        // input, so only the hud's perk help reacts. perkHelpActive then blocks
                        // re-entry through the guard above.
                        buttonDisplay.ActiveButtons = MenuButtons.None;
                        perkCategories.IgnoreInput = true;
                        perkHelpActive = true;
                        hud.StartPerkHelp();

                        break;
                    }
                case TitleScreenStates.Results:
                    {
                        // On the results screen, Y opens leaderboards only during the
                        // ShowingLeaderboards sub-state.
                        if (!CanUseLeaderboards || resultFSM.CurrentState != (byte)ResultStates.ShowingLeaderboards)
                        {
                            return;
                        }

                        leaderboardCurrentBounty = GameInfo.Singleton.BountyType;

                        // Daily and weekly runs open their leaderboard even when the bounty entry
                        // itself has no leaderboard flag.
                        if (!BountyData.BOUNTIES[(int)leaderboardCurrentBounty].HasLeaderboard && !GameInfo.Singleton.IsDailyWeekly)
                        {
                            return;
                        }

                        leaderboardPreviousState = TitleScreenStates.Results;
                        // The run's daily/weekly flag decides whether the leaderboard browser
                        // treats arrows as a daily/weekly toggle or as a walk over bounties.
                        leaderboardType = GameInfo.Singleton.IsDailyWeekly ? LeaderboardTypes.Challenges : LeaderboardTypes.Bounties;
                        AudioManager.Singleton.PlaySound((int)GameAudioEvents.UI_Select_OK, -1);
                        TransitionTo(TitleScreenStates.Leaderboards);

                        break;
                    }
                case TitleScreenStates.SelectSlot:
                    {
                        // Erasing a slot waits until all saves have loaded and the save system is
                        // Ready. It is also ignored while a confirm popup is already showing.
                        if (!allSavedLoaded || !SaveSystemBase.Singleton.Ready || confirmPopup.Visible)
                        {
                            return;
                        }

                        // Erase current save info
                        SaveGame save = saveSelectMenu.SelectedItem.Tag as SaveGame;

                        // An empty or unloaded slot has nothing to erase, which matches
                        // UpdateSelectSlotPick hiding the Y button for such slots.
                        if (save == null || !save.Loaded)
                        {
                            break;
                        }

                        confirmPopup.Visible = true;
                        menu.Focus = confirmPopupSelection;
                        confirmPopupSelection.Selection = (int)ConfirmPopupSelections.Confirm;
                        confirmPopupHeader.Text = LocID.confirmDeleteSaveHeader;
                        // The body text gets the one-based slot number, so selection 0 is shown as
                        // slot 1.
                        confirmPopupDialog.Dlg.Play(String.Format(LocManager.Singleton.GetString(LocID.confirmDeleteSaveBody), saveSelectMenu.Selection + 1));
                        confirmPopupDialog.Dlg.GoToEndOfBlock();

                        ActiveButtons = MenuButtons.Confirm | MenuButtons.Cancel;

                        break;
                    }
                case TitleScreenStates.Options:
                    {
                        // In the options screen, Y is forwarded entirely to the options behaviour
                        // object.
                        optionsMenuBehavior.MenuActionY();
                        break;
                    }
                default:
                    break;
            }
        }

        public override void MenuActionLB()
        {
            base.MenuActionLB();
        }

        /// <summary>
        /// In the Perks state, RB switches off every active perk at once. It then refreshes the
        /// perk UI and shakes the menu as feedback.
        /// </summary>
        public override void MenuActionRB()
        {
            base.MenuActionRB();

            TitleScreenStates fsmState = (TitleScreenStates)fsm.CurrentState;

            switch (fsmState)
            {
                case TitleScreenStates.Perks:
                    {
                        PlayerInfo pd = PlayerManager.Singleton.HostPlayer;
                        SaveGame save = (SaveGame)pd.Save;
                        // PlayerStatuses is indexed by the host's PlayerID. Its starting effects
                        // are kept in step with the perk states changed below.
                        PlayerStatus playerStatus = GameInfo.Singleton.PlayerStatuses[(int)pd.PlayerID];

                        bool changedPerk = false;
                        foreach (var item in this.perkPick.Items)
                        {
                            // Items with a null tag map to -1 and are skipped. Any other tag is an
                            // index into both save.PerkState and GameInfo.Perks.
                            int index = item.Tag != null ? (int)item.Tag : -1;

                            if (index >= 0)
                            {
                                // Only UnlockedActive perks change, to UnlockedInactive. Locked or
                                // already inactive perks are left alone, and each change also
                                // removes that perk's starting effect from the player status.
                                if (save.PerkState[index] == PerkLockState.UnlockedActive)
                                {
                                    // Disable the perk!
                                    save.PerkState[index] = PerkLockState.UnlockedInactive;
                                    item.ToggledOn = false;

                                    PerkInfo perk = GameInfo.Singleton.Perks[index];
                                    playerStatus.RemoveStartingEffect(perk);
                                    changedPerk = true;
                                }
                            }
                        }

                        // The refresh, the shake and the error sound happen only if at least one
                        // perk was switched off. Pressing RB with nothing active has no visible
                        // effect.
                        if (changedPerk)
                        {
                            save.RefreshEquippedPerks();
                            perkActiveControl.UpdateFromSave(save, playerStatus);
                            this.UpdatePerkPick();
                            this.UpdatePerkSelection(false);
                            this.perkPickChanged = true;

                            // Visual effect!
                            this.menuShakeTimer = TitleScreen.SHAKE_TIME;
                            // Tick reads menuShakeTimer and counts it down to drive MenuShake.
                            AudioManager.Singleton.PlaySound((int)GameAudioEvents.UI_Error2, -1);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Left on the leaderboard screen steps to the previous bounty the player may view, or
        /// flips between daily and weekly challenges.
        /// </summary>
        public override void PressedLeft()
        {
            TitleScreenStates fsmState = (TitleScreenStates)fsm.CurrentState;

            switch (fsmState)
            {
                case TitleScreenStates.Leaderboards:
                    {
                        if (hud.InMenu)
                        {
                            return;
                        }

                        if (leaderboardType == LeaderboardTypes.Bounties)
                        {
                            SaveGame save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                            bool canSeeBounty = false;

                            do
                            {
                                // The unsigned cast makes the step back wrap. Value 3 becomes 2,
                                // but value 0 minus 1 becomes uint.MaxValue, which Math.Min clamps
                                // to Epic, so stepping back from the first bounty lands on Epic.
                                leaderboardCurrentBounty = (BountyTypes)Math.Min((uint)leaderboardCurrentBounty - 1, (uint)BountyTypes.Epic);

                                // A bounty can be viewed if the UnlockEverything cheat is on, or
                                // if it is hardcore-unlocked in hardcore mode, or unlocked in
                                // normal mode. With no save, only the cheat makes it viewable.
                                if (CheatManager.Singleton.IsActive(CheatTypes.UnlockEverything))
                                {
                                    canSeeBounty = true;
                                }
                                else if (GameInfo.Singleton.IsHardcore)
                                {
                                    canSeeBounty = save != null && BountyData.BOUNTIES[(int)leaderboardCurrentBounty].IsHardcoreUnlocked(save);
                                }
                                else
                                {
                                    canSeeBounty = save != null && BountyData.IsBountyUnlocked(leaderboardCurrentBounty, save);
                                }
                            } while (!BountyData.BOUNTIES[(int)leaderboardCurrentBounty].HasLeaderboard || !canSeeBounty);

                            // Epic has no category choice. The selector is hidden and forced to
                            // HighScores, and FlipPageLeft and FlipPageRight return early while it
                            // is hidden.
                            if (leaderboardCurrentBounty == BountyTypes.Epic)
                            {
                                leaderboardCategory.Visible = false;
                                leaderboardCategory.Selection = (int)LeaderboardCategories.HighScores;
                            }
                            else
                            {
                                leaderboardCategory.Visible = true;
                            }

                        }
                        else if (leaderboardType == LeaderboardTypes.Challenges)
                        {
                            // For challenges, left and right both just toggle Daily and Weekly.
                            // Any other bounty value is left unchanged.
                            if (leaderboardCurrentBounty == BountyTypes.Daily)
                            {
                                leaderboardCurrentBounty = BountyTypes.Weekly;
                            }
                            else if (leaderboardCurrentBounty == BountyTypes.Weekly)
                            {
                                leaderboardCurrentBounty = BountyTypes.Daily;
                            }
                        }

                        // The bounty header and leaderboards are rebuilt even when the toggle
                        // above changed nothing.
                        UpdateBountyLeaderboard();
                        break;
                    }
            }
        }

        /// <summary>
        /// Mirror of PressedLeft that steps forward. Here the wrap is by modulo 12, so value 11
        /// goes to 0, instead of clamping to Epic.
        /// </summary>
        public override void PressedRight()
        {
            TitleScreenStates fsmState = (TitleScreenStates)fsm.CurrentState;

            switch (fsmState)
            {
                case TitleScreenStates.Leaderboards:
                    {
                        if (hud.InMenu)
                        {
                            return;
                        }

                        if (leaderboardType == LeaderboardTypes.Bounties)
                        {
                            SaveGame save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                            bool canSeeBounty = false;

                            do
                            {
                                leaderboardCurrentBounty = (BountyTypes)(((int)leaderboardCurrentBounty + 1) % 12);
                                if (CheatManager.Singleton.IsActive(CheatTypes.UnlockEverything))
                                {
                                    canSeeBounty = true;
                                }
                                else if (GameInfo.Singleton.IsHardcore)
                                {
                                    canSeeBounty = save != null && BountyData.BOUNTIES[(int)leaderboardCurrentBounty].IsHardcoreUnlocked(save);
                                }
                                else
                                {
                                    canSeeBounty = save != null && BountyData.IsBountyUnlocked(leaderboardCurrentBounty, save);
                                }
                            } while (!BountyData.BOUNTIES[(int)leaderboardCurrentBounty].HasLeaderboard || !canSeeBounty);

                            if (leaderboardCurrentBounty == BountyTypes.Epic)
                            {
                                leaderboardCategory.Visible = false;
                                leaderboardCategory.Selection = (int)LeaderboardCategories.HighScores;
                            }
                            else
                            {
                                leaderboardCategory.Visible = true;
                            }
                        }
                        else if (leaderboardType == LeaderboardTypes.Challenges)
                        {
                            if (leaderboardCurrentBounty == BountyTypes.Daily)
                            {
                                leaderboardCurrentBounty = BountyTypes.Weekly;
                            }
                            else if (leaderboardCurrentBounty == BountyTypes.Weekly)
                            {
                                leaderboardCurrentBounty = BountyTypes.Daily;
                            }
                        }

                        UpdateBountyLeaderboard();
                        break;
                    }
            }
        }

        public override void FlipPageLeft()
        {
            TitleScreenStates fsmState = (TitleScreenStates)fsm.CurrentState;

            switch (fsmState)
            {
                case TitleScreenStates.Leaderboards:
                    {
                        if (hud.InMenu || !leaderboardCategory.Visible)
                        {
                            return;
                        }

                        // Unsigned wrap on two categories. Selection 1 becomes 0, and 0 becomes
                        // uint.MaxValue clamped to 1, so the left flip toggles between the two
                        // categories.
                        leaderboardCategory.Selection = (int)Math.Min((uint)(leaderboardCategory.Selection - 1), 1u);
                        AudioManager.Singleton.PlaySound((int)GameAudioEvents.UI_Earn_LastLives_Indicator, -1);

                        UpdateLeaderboardData();
                        break;
                    }
            }
        }

        public override void FlipPageRight()
        {
            TitleScreenStates fsmState = (TitleScreenStates)fsm.CurrentState;

            switch (fsmState)
            {
                case TitleScreenStates.Leaderboards:
                    {
                        if (hud.InMenu || !leaderboardCategory.Visible)
                        {
                            return;
                        }

                        // (Selection + 1) % 2 toggles 0 and 1 the same way. UpdateLeaderboardData
                        // casts this selection to LeaderboardData.LeaderboardType.
                        leaderboardCategory.Selection = (leaderboardCategory.Selection + 1) % 2;
                        AudioManager.Singleton.PlaySound((int)GameAudioEvents.UI_Earn_LastLives_Indicator, -1);

                        UpdateLeaderboardData();
                        break;
                    }
            }
        }

        public override void MenuActionBack()
        {
            base.MenuActionBack();
        }

        /// <summary>
        /// Rebuilds the "&lt; name &gt;" header for the current bounty and refreshes its high-score
        /// and best-time boards if they are stale. It then reloads the visible list through
        /// UpdateLeaderboardData.
        /// </summary>
        private void UpdateBountyLeaderboard()
        {
            bool hardcore = GameInfo.Singleton.IsHardcore;

            // Difficulty string
            string diffStr = String.Empty;

            if (leaderboardType == LeaderboardTypes.Challenges)
            {
                // Challenge headers take their date or week from DateHelper.GetNistTime rather
                // than the local clock.
                DateTime now = DateHelper.GetNistTime();

                if (leaderboardCurrentBounty == BountyTypes.Daily)
                {
                    // English uses a fixed year/month/day pattern. Other languages use the current
                    // culture's short date pattern.
                    string format = LocManager.Singleton.CurrentLanguage == (int)Languages.English ? "yyyy/M/d" : global::System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

                    diffStr = String.Format(" ({0})", now.ToString(format));
                }
                else
                {
                    diffStr += " (";
                    // A localised format string receives the week of year from GetWeekOfYear as
                    // its {0} argument.
                    diffStr += String.Format(LocManager.Singleton.GetString(817), now.GetWeekOfYear());
                    diffStr += ")";
                }
            }

            // Argument order is {1}{0}{2}: the hardcore text code, when present, comes before the
            // bounty name, and the date or week suffix comes after it, all inside "< " and " >".
            leaderboardBountyName.OverrideString = String.Format("< {1}{0}{2} >", LocManager.Singleton.GetString((int)BountyData.BOUNTIES[(int)leaderboardCurrentBounty].Name), hardcore ? "|<3>" : String.Empty, diffStr);

            // Refresh all leaderboards from the current bounty
            int hsLB = BountyData.BOUNTIES[(int)leaderboardCurrentBounty].GetLeaderboard(hardcore, LeaderboardData.LeaderboardType.HighScore);
            // GetLeaderboard returns -1 when the bounty has no board of that kind. The refresh
            // runs only when both the high-score and best-time boards exist.
            int btLB = BountyData.BOUNTIES[(int)leaderboardCurrentBounty].GetLeaderboard(hardcore, LeaderboardData.LeaderboardType.BestTime);

            if (hsLB != -1 && btLB != -1)
            {
                // LastRefreshs slot 0 is checked for each board, and a Top query is queued once
                // that slot is at least one minute old.
                TimeSpan diff1 = DateTime.Now - LeaderboardManagerBase.Singleton.Leaderboards[hsLB].LastRefreshs[0];
                TimeSpan diff2 = DateTime.Now - LeaderboardManagerBase.Singleton.Leaderboards[btLB].LastRefreshs[0];

                // Automatically refresh leaderboard display
                if (diff1.TotalMinutes >= 1.0)
                {
                    LeaderboardManagerBase.Singleton.Leaderboards[hsLB].QueueQuery(new LeaderboardBase.QueryInfo(LeaderboardManagerBase.FilterType.Top));
                }

                if (diff2.TotalMinutes >= 1.0)
                {
                    LeaderboardManagerBase.Singleton.Leaderboards[btLB].QueueQuery(new LeaderboardBase.QueryInfo(LeaderboardManagerBase.FilterType.Top));
                }

                // The best-stats dialog is stopped and only flagged dirty here. Its text is not
                // rebuilt in this method.
                leaderboardBestStats.Dlg.Stop();
                bountyBestInfoDirty = true;
            }

            UpdateLeaderboardData();
        }

        /// <summary>
        /// Chooses the board for the current bounty, hardcore mode and category. It then either
        /// queues a query or fills the display from cached results; when the board id is -1, the
        /// display is left untouched.
        /// </summary>
        private void UpdateLeaderboardData()
        {
            leaderboardCurrent = BountyData.BOUNTIES[(int)leaderboardCurrentBounty].GetLeaderboard(GameInfo.Singleton.IsHardcore, (LeaderboardData.LeaderboardType)leaderboardCategory.Selection);

            if (leaderboardCurrent != -1)
            {
                leaderboardDisplay.Display = LeaderboardManagerBase.Singleton.Leaderboards[leaderboardCurrent].Display;

                // Staleness is checked per filter slot. A refresh 90 seconds ago gives 1.5
                // minutes, which queues a new query, while one 30 seconds ago gives 0.5, so the
                // cache is shown.
                TimeSpan diff = DateTime.Now - LeaderboardManagerBase.Singleton.Leaderboards[leaderboardCurrent].LastRefreshs[(int)leaderboardDisplay.Filter];

                if (diff.TotalMinutes >= 1.0)
                {
                    // The -3..3 range matches the three-either-side window that
                    // FillLeaderboardDisplay cuts for the Around filter.
                    LeaderboardManagerBase.Singleton.Leaderboards[leaderboardCurrent].MinRange = -3;
                    LeaderboardManagerBase.Singleton.Leaderboards[leaderboardCurrent].MaxRange = 3;
                    LeaderboardManagerBase.Singleton.Leaderboards[leaderboardCurrent].QueueQuery(new LeaderboardBase.QueryInfo(leaderboardDisplay.Filter));
                    leaderboardDisplay.Clear();
                    // The display is cleared and marked as waiting and refreshing until the queued
                    // query completes.
                    leaderboardState = LeaderboardStates.WaitForLeaderboard;
                    leaderboardDisplay.IsRefresing = true;
                }
                else
                {
                    FillLeaderboardDisplay(LeaderboardManagerBase.Singleton.Leaderboards[leaderboardCurrent]);
                }
            }
        }

        /// <summary>
        /// Copies cached rows for the current filter into the display and sets the user's position.
        /// Filters other than Around copy every row; Around copies only a window around the user.
        /// </summary>
        private void FillLeaderboardDisplay(LeaderboardBase leaderboard)
        {
            leaderboardDisplay.Clear();
            LeaderboardManagerBase.FilterType type = leaderboardDisplay.Filter;
            leaderboardDisplay.UserPosition = leaderboard.UserPositions[(int)type];

            if (type != LeaderboardManagerBase.FilterType.Around)
            {
                leaderboardDisplay.Items.AddRange(leaderboard.HighScores[(int)type]);
            }
            else
            {
                // If no row has the user's rank, minID and maxID stay 0, so only the first row is
                // shown. If the list is empty, count 0 fails count > minID and nothing is shown.
                int minID = 0;
                int maxID = 0;

                for (int i = 0; i < leaderboard.HighScores[(int)type].Count; ++i)
                {
                    if (leaderboard.HighScores[(int)type][i].rank == leaderboard.UserPositions[(int)type])
                    {
                        // With 10 rows and the user at index 1, minID = max(0, -2) = 0 and maxID =
                        // min(4, 9) = 4, so 5 rows are shown.
                        minID = Math.Max(0, i - 3);
                        maxID = Math.Min(i + 3, leaderboard.HighScores[(int)type].Count - 1);
                        break;
                    }
                }

                int count = leaderboard.HighScores[(int)type].Count;

                if (count > minID && count >= maxID)
                {
                    for (int i = minID; i <= maxID; ++i)
                    {
                        leaderboardDisplay.Items.Add(leaderboard.HighScores[(int)type][i]);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the text for the bounty panel's short leaderboard. It uses the Top rows, or the
        /// Friends rows when Top is empty, and plays the result into bountyDesc.
        /// </summary>
        private void FillBountyShortLeaderboard(LeaderboardBase leaderboard)
        {
            // Sort through the bounty leaderboard for the local player's stats.
            LeaderboardManagerBase.FilterType type = LeaderboardManagerBase.FilterType.Top;

            if (leaderboard.HighScores[(int)type].Count == 0)
            {
                type = LeaderboardManagerBase.FilterType.Friends;
            }

            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < leaderboard.HighScores[(int)type].Count; ++i)
            {
                int value = leaderboard.HighScores[(int)type][i].value;
                // A row counts as the player's own when its rank equals the stored user position
                // for the same filter.
                bool isMe = (leaderboard.HighScores[(int)type][i].rank == leaderboard.UserPositions[(int)type]);

                if (isMe)
                {
                    // The player's row is wrapped in a white text code and then switched back to
                    // DarkTealGrey, so only that line is highlighted.
                    builder.Append(FlinthookColors.ToTributeTextCode(Color.White));
                }

                if (leaderboard.Display == LeaderboardBase.DisplayType.Number)
                {
                    builder.AppendFormat("{0}. {1} - {2}", leaderboard.HighScores[(int)type][i].rank, leaderboard.HighScores[(int)type][i].name, value);
                }
                else if (leaderboard.Display == LeaderboardBase.DisplayType.Time)
                {
                    TimeSpan span = TimeSpan.FromSeconds(value);
                    // Time boards store seconds. A value of 3725 gives a span of 1 hour, 2 minutes
                    // and 5 seconds, printed as 01:02:05.
                    builder.AppendFormat("{0}. {1} - {2:D2}:{3:D2}:{4:D2}", leaderboard.HighScores[(int)type][i].rank, leaderboard.HighScores[(int)type][i].name, span.Hours, span.Minutes, span.Seconds);
                }

                if (isMe)
                {
                    builder.Append(FlinthookColors.ToTributeTextCode(FlinthookColors.DarkTealGrey));
                }

                // Every row ends with a newline, even for a display type that appended no text.
                builder.AppendLine();
            }

            string text = builder.ToString();
         
            // With no rows, the text is empty: nothing is played and bountyDisplayedLeaderboard
            // keeps its previous value.
            if (!String.IsNullOrEmpty(text))
            {
                bountyDesc.Dlg.Play(text);
                bountyDisplayedLeaderboard = true;
            }
        }

        /// <summary>
        /// Shows the Y (erase) button only for a loaded save slot and hides it for an unloaded one.
        /// If the slot tag is not a SaveGame, ActiveButtons is left as it was.
        /// </summary>
        private void UpdateSelectSlotPick()
        {
            SaveGame save = saveSelectMenu.SelectedItem.Tag as SaveGame;
            if (save != null)
            {
                if (save.Loaded)
                {
                    ActiveButtons |= MenuButtons.MenuActionY;
                }
                else
                {
                    ActiveButtons &= ~MenuButtons.MenuActionY;
                }
            }
        }

        public override void RenderBelowMenu()
        {
            base.RenderBelowMenu();

            // The starfield is drawn with the same camera-times-parallax value that Tick advances
            // it with.
            starfield.Render(Vector3.Zero, starfieldCamera * starfieldParallax);
            // Button prompts stop flashing while the hud menu is open.
            Renderer.Singleton.ButtonRender.DisableButtonFlashing = hud.InMenu;
        }

        /// <summary>
        /// Draws the version texts, the particles and the hud over the menu. Button flashing is
        /// turned on for the hud's own prompts and then restored to the hud-menu rule.
        /// </summary>
        public override void RenderAboveMenu()
        {
            gameCopyright.OverrideString = COPYRIGHT_TEXT;
            gameVersion.OverrideString = VERSION_TEXT;

            if (CheatManager.Singleton.IsActive(CheatTypes.DemoMode) && gameCopyright.Visible)
            {
                gameVersionDemoInfo.OverrideString = "DEMO VERSION (" + ((DemoModeSettings)CheatManager.Singleton.GetValue(CheatTypes.DemoMode)).ToString() + ")";
                gameVersionDemoInfo.Visible = true;
            }
            else
            {
                gameVersionDemoInfo.Visible = false;
            }

            particleSystem.Render();

            // A visible hud draws over the drapes; otherwise only its popup is drawn.
            if (hud.Visible)
            {
                // Can show button presses of hud
                Renderer.Singleton.ButtonRender.DisableButtonFlashing = false;
                hud.RenderOverDrapes();
            }
            else
            {
                hud.RenderPopup();
            }

            // Restored after the hud pass so later prompts follow the same rule as
            // RenderBelowMenu.
            Renderer.Singleton.ButtonRender.DisableButtonFlashing = hud.InMenu;
        }

        /// <summary>
        /// The cursor is drawn only when the state allows a mouse, the renderer has one, and player
        /// 0's input is Mouse or Keyboard.
        /// </summary>
        public override void RenderAboveButtonDisplay()
        {
            if (IsMouseVisible((TitleScreenStates)fsm.CurrentState) && !Renderer.Singleton.HasNoMouse)
            {
                if (PlayerManager.Singleton.Players.Count > 0 && (PlayerManager.Singleton.Players[0].Input == ParisInputType.Mouse || PlayerManager.Singleton.Players[0].Input == ParisInputType.Keyboard))
                {
                    mouseCursorAnim.SetPosition(InputManager.Singleton.GetMousePosition());
                    // First pass: the cursor frame one pixel lower, tinted black at alpha 208. The
                    // plain render on top leaves it as a drop shadow.
                    mouseCursorAnim.Render(
                        mouseCursorAnim.Position2D + Vector2.UnitY,
                        0,
                        mouseCursorAnim.CurrentAnimation,
                        mouseCursorAnim.CurrentFrameID,
                        1,
                        false,
                        false,
                        new Color(0, 0, 0, 208)
                    );

                    mouseCursorAnim.Render();
                }
            }
        }

        public override void RenderSecondaryView()
        {
            base.RenderSecondaryView();

            // The wipe anchor icon is centred on the game screen.
            wipeAnchorIcon.SetPosition(Constants.GAME_SCREENSIZE / 2);
            wipeAnchorIcon.Render();
        }

        /// <summary>
        /// Runs once per frame. It first follows the last-used input device, then ticks the visuals
        /// and the hud, then runs the shake, delayed-state and input-disable timers, and advances
        /// the wipe last.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            ParisInputType lastUsedType = InputManager.Singleton.SomeonePressedSomething(true, true);

            // Any is treated as no new input this frame, so the player, the controller and the
            // button glyphs keep their device.
            if (lastUsedType != ParisInputType.Any)
            {
                if (PlayerManager.Singleton.Players.Count > 0 && PlayerManager.Singleton.Players[0] != null)
                {
                    PlayerManager.Singleton.Players[0].Reassign(lastUsedType);
                }

                if (controller != null)
                {
                    controller.SetController(lastUsedType);
                }

                // Button glyphs switch to the pad type of whatever device was used last.
                Renderer.Singleton.ButtonRender.CurrentPadType = InputManager.Singleton.GetButtonType(lastUsedType);
            }
            base.Tick(deltaTime);

            mouseCursorAnim.Tick(deltaTime);

            starfield.Tick(starfieldCamera * starfieldParallax, deltaTime);

            // Tick particles
            particleSystem.Tick(deltaTime);

            hud.Tick(deltaTime);

            // MenuShake is reset every frame, so it returns to zero on the first tick after
            // menuShakeTimer runs out.
            MenuShake = Vector2.Zero;

            if (menuShakeTimer > 0.0f)
            {
                menuShakeTimer -= deltaTime;

                const int shakeMag = 1;
                // Each axis gets a random sign times ParisMath.GetRandom(0, shakeMag), which gives
                // a small jitter on every frame while the timer is positive.
                MenuShake = new Vector2((ParisMath.GetRandom() < 0.5 ? -1 : 1) * ParisMath.GetRandom(0, shakeMag),
                    (ParisMath.GetRandom() < 0.5 ? -1 : 1) * ParisMath.GetRandom(0, shakeMag));
            }

            // byte.MaxValue in delayNextState means no state is pending. When the timer reaches
            // zero or below, the state changes once and the value is reset to that marker.
            if (delayNextState != byte.MaxValue && delayNextStateTimer > 0)
            {
                delayNextStateTimer -= deltaTime;

                if (delayNextStateTimer <= 0)
                {
                    fsm.ChangeState(delayNextState);
                    delayNextState = byte.MaxValue;
                }
            }

            // Input is re-enabled on the tick when disableInputTimer crosses zero.
            if (disableInputTimer > 0)
            {
                disableInputTimer -= deltaTime;
                if (disableInputTimer <= 0)
                {
                    DisableInput = false;
                }
            }

            UpdateScreenWipe(deltaTime);
        }

        private void SkipResults()
        {
        }

        /// <summary>
        /// Adds a hidden treasure row for an achievement that unlocked late, and flags that its
        /// relics still need saving.
        /// </summary>
        public void AddLateAchievementUnlockToResults(AchievementID achievementID)
        {
            var treasureResult = new ResultTreasureItem();
            this.resultTreasureItems.Add(treasureResult);

            var anim3d = treasureResult.Anim;
            anim3d.AnimationSetPath = TreasureDisplayItem.TREASURE_DISPLAY_ANIMS[0];
            anim3d.Init();
            anim3d.Reset();
            // The animation comes from the achievement's RelicToUnlock, looked up in
            // GameInfo.Relics, using that relic's AnimSelected.
            anim3d.CurrentAnimation = (int)GameInfo.Singleton.Relics[(int)AchievementData.ACHIEVEMENTINFO[(int)achievementID].RelicToUnlock].AnimSelected;
            anim3d.Visible = false;

            // The row and its container start hidden.
            treasureResult.ContainerAnim.Visible = false;

            this.resultNeedToSaveLateAchievementRelics = true;
        }

        /// <summary>
        /// Starts a wipe whose progress runs from 0 to 1. The timer starts at -delay, so progress
        /// stays 0 until the delay has passed. Negative durations and holds are clamped to 0.
        /// </summary>
        public void ScreenWipeOut(PathDirections direction, float duration, float delay, float hold)
        {
            this.wipeDirection = direction;
            this.wipeDuration = Math.Max(duration, 0f);
            this.wipeTimer = -delay;
            this.wipeHold = Math.Max(hold, 0f);
            this.wipeReverse = false;

            // Ticking with a delta of 0 applies the first mask region right away instead of
            // waiting for the next Tick.
            this.UpdateScreenWipe(0f);
        }

        /// <summary>
        /// Same as ScreenWipeOut, except wipeReverse makes the reported progress run from 1 down to
        /// 0.
        /// </summary>
        public void ScreenWipeIn(PathDirections direction, float duration, float delay, float hold)
        {
            this.wipeDirection = direction;
            this.wipeDuration = Math.Max(duration, 0f);
            this.wipeTimer = -delay;
            this.wipeHold = Math.Max(hold, 0f);
            this.wipeReverse = true;

            this.UpdateScreenWipe(0f);
        }

        /// <summary>
        /// Setting the direction to None makes UpdateScreenWipe clear the alpha mask.
        /// </summary>
        public void StopScreenWipe()
        {
            this.wipeDirection = PathDirections.None;
            this.UpdateScreenWipe(0f);
        }

        /// <summary>
        /// Progress is the wipe timer over the duration, optionally plus the hold, clamped to 0..1.
        /// With duration 1, hold 0.5 and timer 0.75, it is 0.75 without the hold and 0.5 with it.
        /// </summary>
        public float GetWipeProgress(bool includeHoldTime)
        {
            // No wipe, or a zero duration, counts as finished: 1, or 0 once reversed.
            float progress = (this.wipeDirection == PathDirections.None || this.wipeDuration == 0f) ? 1.0f : (ParisMath.Clamp(this.wipeTimer / (this.wipeDuration + (includeHoldTime ? this.wipeHold : 0f)), 0f, 1f));

            if (this.wipeReverse)
            {
                progress = 1.0f - progress;
            }

            return progress;
        }

        /// <summary>
        /// Advances the wipe timer and slides the sample region over wipeMaskTexture so that the
        /// mask sweeps across the screen.
        /// </summary>
        private void UpdateScreenWipe(float deltaTime)
        {
            this.wipeTimer += deltaTime;

            float progress = this.GetWipeProgress(false);

            // Set alpha mask region
            switch (this.wipeDirection)
            {
                case PathDirections.Right:
                case PathDirections.Left:
                    // For a Left wipe, W is the screen width plus 8, the base is 0 and the
                    // direction is 1. The sample x moves from -W at progress 0 to 142 at progress
                    // 1.
                    int wipeW = (int)Constants.GAME_SCREENSIZE.X + 8;
                    // A Right wipe starts from the texture's right edge minus the screen width and
                    // moves the other way: from base + W at progress 0 to base - 142 at progress
                    // 1.
                    int wipeBaseX = (this.wipeDirection == PathDirections.Right) ? this.wipeMaskTexture.Width - (int)Constants.GAME_SCREENSIZE.X : 0;
                    int wipeDir = (this.wipeDirection == PathDirections.Right) ? -1 : 1;

                    this.AlphaMaskTexture = this.wipeMaskTexture;
                    this.AlphaMaskSampleRegion = new Rectangle(wipeBaseX + ((int)((progress * (142 + wipeW)) - wipeW) * wipeDir), 193, (int)Constants.GAME_SCREENSIZE.X, (int)Constants.GAME_SCREENSIZE.Y);

                    break;

                case PathDirections.Up:
                case PathDirections.Down:
                    // Vertical wipes follow the same pattern, using the screen height plus 8, the
                    // offset 192 and a fixed x of 141.
                    int wipeH = (int)Constants.GAME_SCREENSIZE.Y + 8;
                    int wipeBaseY = (this.wipeDirection == PathDirections.Down) ? this.wipeMaskTexture.Height - (int)Constants.GAME_SCREENSIZE.Y : 0;
                    int wipeDir2 = (this.wipeDirection == PathDirections.Down) ? -1 : 1;

                    this.AlphaMaskTexture = this.wipeMaskTexture;
                    this.AlphaMaskSampleRegion = new Rectangle(141, wipeBaseY + (int)((progress * (192 + wipeH)) - wipeH) * wipeDir2, (int)Constants.GAME_SCREENSIZE.X, (int)Constants.GAME_SCREENSIZE.Y);

                    break;

                case PathDirections.None:
                default:
                    // With no direction, the alpha mask texture is removed.
                    this.AlphaMaskTexture = null;
                    break;
            }

            if (this.wipeDirection != PathDirections.None)
            {
                // The anchor icon animates only after the wipe passes 45% progress.
                if (progress >= 0.45f)
                {
                    this.wipeAnchorIcon.Tick(deltaTime);
                }
            }
        }

        /// <summary>
        /// Returns the y position just below the last credits name at the current scroll offset.
        /// </summary>
        private float GetCreditsBottom()
        {
            var size = Renderer.Singleton.MeasureString(1, "ABCDEFGHIKLMNOPQRSTUVWXYZ");
            // Each line's height is the measured height of a glyph string in font 1, plus 6
            // pixels.
            Vector2 height = new Vector2(0f, size.Y + 6f);

            Vector2 position = CREDITS_START_POSITION + this.creditsScrollingPosition.ToVector2();

            for (int c = 0; c < CreditsData.TEAM.Length; ++c)
            {
                CreditsData.CreditInfo credit = CreditsData.TEAM[c];
                // The category name is looked up but its result is discarded. Only names add
                // height: with 16-pixel lines and 6 names in all, the bottom is 96 below the
                // start.
                LocManager.Singleton.GetString(credit.CategoryName);

                for (int n = 0; n < credit.Names.Length; ++n)
                {
                    position += height;
                }
            }

            return position.Y;
        }
    }
}
