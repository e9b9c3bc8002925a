/*
 * Handles the title screen's button input, leaderboard browsing, drawing, per-frame ticking and
 * the alpha-mask screen wipe. Each input handler reads the current state of the `fsm` and acts
 * only in the states it cares about, mostly by showing a confirm popup or moving to the
 * Leaderboards state. Leaderboard browsing shares `leaderboardCurrentBounty`, `leaderboardType`
 * and `leaderboardCategory`. Changing any of them runs `UpdateBountyLeaderboard` or
 * `UpdateLeaderboardData`, which use the cached rows or queue a new query if the rows are a minute
 * old or more. `Tick` drives the menu shake, delayed state changes, the input lock timer and the
 * wipe.
 */
using System;
using System.Globalization;
using System.Text;
using Microsoft.Xna.Framework;
using Paris.Game.Data;
using Paris.Game.Menu.Control;

namespace Paris.Game.Menu
{
    public partial class TitleScreen : MenuBase
    {
        /// <summary>
        /// Y press. The base action always runs first. The state-specific part runs only when the
        /// HUD menu is closed. States not listed leave through the default return.
        /// </summary>
        public override void MenuActionY()
        {
            if (this.hud.InMenu)
            {
                base.MenuActionY();
            }
            else
            {
                base.MenuActionY();
                switch ((TitleScreen.TitleScreenStates) this.fsm.CurrentState)
                {
                    case TitleScreen.TitleScreenStates.Hub:
                    {
                        // The selected hub item's tag is read as an int. A null tag gives -1, so
                        // only the item tagged 0 can reach the saved-run check below.
                        int eventSelection = -1;
                        if (this.hubPick.GetEventSelectionItemTag(false) != null)
                        {
                            eventSelection = (int) this.hubPick.GetEventSelectionItemTag(false);
                        }
                        if (eventSelection != 0)
                        {
                            break;
                        }
                        global::Paris.Engine.System.PlayerInfo hostPlayer = global::Paris.Engine.System.PlayerManager.Singleton.HostPlayer;
                        SaveGame savedGame = (SaveGame) hostPlayer.Save;
                        // The confirm popup opens only when the host's save exists and holds run
                        // progress. Focus moves to the popup so that later input goes to it, and
                        // the buttons shown are cut to Confirm and Cancel.
                        if ((savedGame != null) && savedGame.HasSavedRunProgression)
                        {
                            this.confirmPopup.Visible = true;
                            this.menu.Focus = this.confirmPopupSelection;
                            // This popup starts with selection 0, while the slot-delete popup
                            // further down starts with selection 1.
                            this.confirmPopupSelection.Selection = 0;
                            this.confirmPopupHeader.Text = global::Paris.Game.Data.LocID.confirmDeleteSavedRunHeader;
                            this.confirmPopupDialog.Dlg.Play(global::Paris.Engine.System.Localisation.LocManager.Singleton.GetString(0x2d5), null);
                            // The message is played and then skipped to the end of its block, so
                            // the full text is present when the popup opens.
                            this.confirmPopupDialog.Dlg.GoToEndOfBlock();
                            base.ActiveButtons = MenuButtons.Confirm | MenuButtons.Cancel;
                        }
                        break;
                    }
                    case TitleScreen.TitleScreenStates.Destination:
                    case TitleScreen.TitleScreenStates.Lore:
                    case TitleScreen.TitleScreenStates.Relic:
                    case TitleScreen.TitleScreenStates.Rewards:
                    case TitleScreen.TitleScreenStates.Getaway:
                    case TitleScreen.TitleScreenStates.Credits:
                        break;

                    case TitleScreen.TitleScreenStates.Options:
                        this.optionsMenuBehavior.MenuActionY();
                        break;

                    case TitleScreen.TitleScreenStates.Bounty:
                    {
                        // Opening a bounty leaderboard needs leaderboards to be usable, a tagged
                        // bounty item, a bounty that is unlocked (or the bounty cheat) and a
                        // bounty whose data has a leaderboard. If any of these fails, the press is
                        // ignored.
                        if (!this.CanUseLeaderboards)
                        {
                            break;
                        }
                        int bountyIndex = -1;
                        if (this.bountyPick.GetEventSelectionItemTag(false) != null)
                        {
                            bountyIndex = (int) this.bountyPick.GetEventSelectionItemTag(false);
                        }
                        if (bountyIndex >= 0)
                        {
                            // The pick tag is a position in `BOUNTY_ORDER`, not a bounty type. It
                            // is turned into the bounty type here before `BOUNTIES` is indexed.
                            this.leaderboardCurrentBounty = global::Paris.Game.Data.BountyData.BOUNTY_ORDER[bountyIndex];
                            SaveGame save = (SaveGame) global::Paris.Engine.System.PlayerManager.Singleton.HostPlayer.Save;
                            bool isUnlocked = CheatManager.Singleton.IsActive(GameCheats.BountyCheat) || global::Paris.Game.Data.BountyData.IsBountyUnlocked(this.leaderboardCurrentBounty, save);
                            if (isUnlocked && global::Paris.Game.Data.BountyData.BOUNTIES[(int) this.leaderboardCurrentBounty].HasLeaderboard)
                            {
                                this.leaderboardType = TitleScreen.LeaderboardTypes.Bounties;
                                global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)global::Paris.Game.Data.SndID.Woosh, -1);
                                // Stores the state the leaderboard was opened from, next to the
                                // leaderboard type, so the Leaderboards state knows both its
                                // origin and its content.
                                this.leaderboardPreviousState = TitleScreen.TitleScreenStates.Bounty;
                                this.TransitionTo(TitleScreen.TitleScreenStates.Leaderboards, 0.5f);
                            }
                        }
                        break;
                    }
                    case TitleScreen.TitleScreenStates.Challenges:
                        if (this.CanUseLeaderboards)
                        {
                            global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)global::Paris.Game.Data.SndID.Woosh, -1);
                            // Selection 0 picks the daily challenge and 1 picks the weekly one.
                            // Any other selection leaves `leaderboardCurrentBounty` as it was from
                            // the last visit.
                            switch (this.challengePick.GetEventSelection(false))
                            {
                                case 0:
                                    this.leaderboardCurrentBounty = global::Paris.Game.Data.BountyTypes.Daily;
                                    break;

                                case 1:
                                    this.leaderboardCurrentBounty = global::Paris.Game.Data.BountyTypes.Weekly;
                                    break;
                            }
                            this.leaderboardPreviousState = TitleScreen.TitleScreenStates.Challenges;
                            this.leaderboardType = TitleScreen.LeaderboardTypes.Challenges;
                            this.TransitionTo(TitleScreen.TitleScreenStates.Leaderboards, 0.5f);
                        }
                        break;

                    case TitleScreen.TitleScreenStates.Leaderboards:
                        if (!this.hud.InMenu)
                        {
                            // Cycles the display filter through its three values, 0 → 1 → 2 → 0.
                            // Then `UpdateLeaderboardData` either refills from the cache or queues
                            // a query for the new filter.
                            this.leaderboardDisplay.Filter = (global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.FilterType) (((int) (this.leaderboardDisplay.Filter + 1)) % 3);
                            this.UpdateLeaderboardData();
                            global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)global::Paris.Game.Data.SndID.Woosh, -1);
                        }
                        break;

                    case TitleScreen.TitleScreenStates.Perks:
                        // The perk help starts only if neither the help nor the booster minigame
                        // is already running. Clearing focus, hiding the buttons and making the
                        // categories ignore input keeps the perk menu from reacting while the help
                        // is shown.
                        if (!this.perkHelpActive && !this.perkBoosterMinigameActive && !this.hud.InMenu)
                        {
                            global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)global::Paris.Game.Data.SndID.Woosh, -1);
                            this.menu.Focus = null;
                            this.buttonDisplay.ActiveButtons = MenuButtons.None;
                            this.perkCategories.IgnoreInput = true;
                            this.perkHelpActive = true;
                            this.hud.StartPerkHelp();
                        }
                        break;

                    case TitleScreen.TitleScreenStates.Results:
                        // Results can open a leaderboard only when the result FSM is in state 2.
                        // Daily and weekly runs always qualify and go to the Challenges view;
                        // other bounties need their own leaderboard and go to the Bounties view.
                        if (this.CanUseLeaderboards && (this.resultFSM.CurrentState == 2))
                        {
                            this.leaderboardCurrentBounty = GameInfo.Singleton.BountyType;
                            if (global::Paris.Game.Data.BountyData.BOUNTIES[(int) this.leaderboardCurrentBounty].HasLeaderboard || GameInfo.Singleton.IsDailyWeekly)
                            {
                                this.leaderboardPreviousState = TitleScreen.TitleScreenStates.Results;
                                this.leaderboardType = GameInfo.Singleton.IsDailyWeekly ? TitleScreen.LeaderboardTypes.Challenges : TitleScreen.LeaderboardTypes.Bounties;
                                global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)global::Paris.Game.Data.SndID.Woosh, -1);
                                this.TransitionTo(TitleScreen.TitleScreenStates.Leaderboards, 0.5f);
                            }
                        }
                        break;

                    case TitleScreen.TitleScreenStates.SelectSlot:
                    {
                        // Deleting a save needs every slot loaded, the save system ready and no
                        // popup already open. Otherwise a second Y press would reopen the popup
                        // over itself.
                        if ((!this.allSavedLoaded || !global::Paris.Engine.Save.SaveSystemBase.Singleton.Ready) || this.confirmPopup.Visible)
                        {
                            break;
                        }
                        SaveGame selectedSave = this.saveSelectMenu.SelectedItem.Tag as SaveGame;
                        if ((selectedSave == null) || !selectedSave.Loaded)
                        {
                            break;
                        }
                        this.confirmPopup.Visible = true;
                        this.menu.Focus = this.confirmPopupSelection;
                        this.confirmPopupSelection.Selection = 1;
                        this.confirmPopupHeader.Text = global::Paris.Game.Data.LocID.confirmDeleteSaveHeader;
                        // The slot number in the message is the 0-based menu selection plus one,
                        // so the first slot reads as 1.
                        this.confirmPopupDialog.Dlg.Play(string.Format(global::Paris.Engine.System.Localisation.LocManager.Singleton.GetString(0x2d9), this.saveSelectMenu.Selection + 1), null);
                        this.confirmPopupDialog.Dlg.GoToEndOfBlock();
                        base.ActiveButtons = MenuButtons.Confirm | MenuButtons.Cancel;
                        break;
                    }
                    default:
                        return;
                }
            }
        }

        public override void MenuActionLB()
        {
            base.MenuActionLB();
        }

        /// <summary>
        /// RB in the Perks state turns off every active perk listed in the pick. Each one is moved
        /// from active to inactive in the save, its toggle is cleared and its starting effect is
        /// removed from the host's status.
        /// </summary>
        public override void MenuActionRB()
        {
            global::Paris.Engine.System.PlayerInfo hostPlayer;
            SaveGame save;
            PlayerStatus status;
            bool perksChanged;
            base.MenuActionRB();
            TitleScreen.TitleScreenStates currentState = (TitleScreen.TitleScreenStates) this.fsm.CurrentState;
            if (currentState == TitleScreen.TitleScreenStates.Perks)
            {
                hostPlayer = global::Paris.Engine.System.PlayerManager.Singleton.HostPlayer;
                save = (SaveGame) hostPlayer.Save;
                status = GameInfo.Singleton.PlayerStatuses[(int) hostPlayer.PlayerID];
                perksChanged = false;
                foreach (PickControl.PickItem item in this.perkPick.Items)
                {
                    // Items with no tag count as -1 and are skipped, so only tagged items index
                    // `PerkState` and `Perks`.
                    int index = (item.Tag != null) ? ((int) item.Tag) : -1;
                    if (index >= 0)
                    {
                        if (save.PerkState[index] == PerkLockState.UnlockedActive)
                        {
                            save.PerkState[index] = PerkLockState.UnlockedInactive;
                            item.ToggledOn = false;
                            PerkInfo info = GameInfo.Singleton.Perks[index];
                            status.RemoveStartingEffect(info);
                            perksChanged = true;
                        }
                    }
                }
                // The save, active-perk display and pick are refreshed, and the shake and sound
                // are triggered, only if at least one perk actually changed. Pressing RB with
                // nothing active does nothing visible.
                if (perksChanged)
                {
                    save.RefreshEquippedPerks();
                    this.perkActiveControl.UpdateFromSave(save, status);
                    this.UpdatePerkPick();
                    this.UpdatePerkSelection(false);
                    this.perkPickChanged = true;
                    this.menuShakeTimer = SHAKE_TIME;
                    global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)global::Paris.Game.Data.SndID.PlaceholderSound_MenuSELECT, -1);
                }
            }
        }

        /// <summary>
        /// Left on the leaderboard screen moves to the previous bounty, or toggles daily and weekly
        /// for challenges, and then reloads the leaderboard.
        /// </summary>
        public override void PressedLeft()
        {
            TitleScreen.TitleScreenStates currentState = (TitleScreen.TitleScreenStates) this.fsm.CurrentState;
            if (currentState == TitleScreen.TitleScreenStates.Leaderboards)
            {
                if (!this.hud.InMenu)
                {
                    if (this.leaderboardType == TitleScreen.LeaderboardTypes.Bounties)
                    {
                        SaveGame save = (SaveGame) global::Paris.Engine.System.PlayerManager.Singleton.HostPlayer.Save;
                        bool isUnlocked = false;
                        // Steps back through the 12 bounty values and skips any without a
                        // leaderboard or that fail the unlock check. The loop only ends on a
                        // bounty that passes both tests.
                        do
                        {
                            // Wraps below zero by using unsigned math: from 0, 0 - 1 becomes
                            // `uint.MaxValue`, and `Math.Min` turns it into 11. From 5 it gives 4.
                            this.leaderboardCurrentBounty = (global::Paris.Game.Data.BountyTypes) Math.Min(((uint) this.leaderboardCurrentBounty) - 1, 11);
                            if (CheatManager.Singleton.IsActive(GameCheats.BountyCheat))
                            {
                                isUnlocked = true;
                            }
                            else if (GameInfo.Singleton.IsHardcore)
                            {
                                // In hardcore mode the unlock check uses the bounty's own hardcore
                                // unlock rule instead of `BountyData.IsBountyUnlocked`. A null
                                // save never counts as unlocked unless the cheat is on.
                                isUnlocked = (save != null) && global::Paris.Game.Data.BountyData.BOUNTIES[(int) this.leaderboardCurrentBounty].IsHardcoreUnlocked(save);
                            }
                            else
                            {
                                isUnlocked = (save != null) && global::Paris.Game.Data.BountyData.IsBountyUnlocked(this.leaderboardCurrentBounty, save);
                            }
                        }
                        while (!global::Paris.Game.Data.BountyData.BOUNTIES[(int) this.leaderboardCurrentBounty].HasLeaderboard || !isUnlocked);
                        // Epic hides the category switch and forces selection 0, so
                        // `UpdateLeaderboardData` always uses the first leaderboard type for it.
                        if (this.leaderboardCurrentBounty == global::Paris.Game.Data.BountyTypes.Epic)
                        {
                            this.leaderboardCategory.Visible = false;
                            this.leaderboardCategory.Selection = 0;
                        }
                        else
                        {
                            this.leaderboardCategory.Visible = true;
                        }
                    }
                    else if (this.leaderboardType == TitleScreen.LeaderboardTypes.Challenges)
                    {
                        // There are only two challenge boards, so left and right both just swap
                        // daily and weekly.
                        if (this.leaderboardCurrentBounty == global::Paris.Game.Data.BountyTypes.Daily)
                        {
                            this.leaderboardCurrentBounty = global::Paris.Game.Data.BountyTypes.Weekly;
                        }
                        else if (this.leaderboardCurrentBounty == global::Paris.Game.Data.BountyTypes.Weekly)
                        {
                            this.leaderboardCurrentBounty = global::Paris.Game.Data.BountyTypes.Daily;
                        }
                    }
                    this.UpdateBountyLeaderboard();
                }
            }
        }

        /// <summary>
        /// Right works like `PressedLeft` but moves forward through the bounties.
        /// </summary>
        public override void PressedRight()
        {
            TitleScreen.TitleScreenStates currentState = (TitleScreen.TitleScreenStates) this.fsm.CurrentState;
            if (currentState == TitleScreen.TitleScreenStates.Leaderboards)
            {
                if (!this.hud.InMenu)
                {
                    if (this.leaderboardType == TitleScreen.LeaderboardTypes.Bounties)
                    {
                        SaveGame save = (SaveGame) global::Paris.Engine.System.PlayerManager.Singleton.HostPlayer.Save;
                        bool isUnlocked = false;
                        do
                        {
                            // Moves forward with wrap-around: (11 + 1) % 12 = 0.
                            this.leaderboardCurrentBounty = (global::Paris.Game.Data.BountyTypes) (((int) (this.leaderboardCurrentBounty + 1)) % 12);
                            if (CheatManager.Singleton.IsActive(GameCheats.BountyCheat))
                            {
                                isUnlocked = true;
                            }
                            else if (GameInfo.Singleton.IsHardcore)
                            {
                                isUnlocked = (save != null) && global::Paris.Game.Data.BountyData.BOUNTIES[(int) this.leaderboardCurrentBounty].IsHardcoreUnlocked(save);
                            }
                            else
                            {
                                isUnlocked = (save != null) && global::Paris.Game.Data.BountyData.IsBountyUnlocked(this.leaderboardCurrentBounty, save);
                            }
                        }
                        while (!global::Paris.Game.Data.BountyData.BOUNTIES[(int) this.leaderboardCurrentBounty].HasLeaderboard || !isUnlocked);
                        if (this.leaderboardCurrentBounty == global::Paris.Game.Data.BountyTypes.Epic)
                        {
                            this.leaderboardCategory.Visible = false;
                            this.leaderboardCategory.Selection = 0;
                        }
                        else
                        {
                            this.leaderboardCategory.Visible = true;
                        }
                    }
                    else if (this.leaderboardType == TitleScreen.LeaderboardTypes.Challenges)
                    {
                        if (this.leaderboardCurrentBounty == global::Paris.Game.Data.BountyTypes.Daily)
                        {
                            this.leaderboardCurrentBounty = global::Paris.Game.Data.BountyTypes.Weekly;
                        }
                        else if (this.leaderboardCurrentBounty == global::Paris.Game.Data.BountyTypes.Weekly)
                        {
                            this.leaderboardCurrentBounty = global::Paris.Game.Data.BountyTypes.Daily;
                        }
                    }
                    this.UpdateBountyLeaderboard();
                }
            }
        }

        public override void FlipPageLeft()
        {
            TitleScreen.TitleScreenStates currentState = (TitleScreen.TitleScreenStates) this.fsm.CurrentState;
            if (currentState == TitleScreen.TitleScreenStates.Leaderboards)
            {
                if (!this.hud.InMenu && this.leaderboardCategory.Visible)
                {
                    // Toggles between categories 0 and 1 by unsigned wrap: from 0, `uint.MaxValue`
                    // is clamped to 1, and from 1 the result is 0. Runs only when the category
                    // switch is visible, so never for Epic.
                    this.leaderboardCategory.Selection = (int) Math.Min((uint) (this.leaderboardCategory.Selection - 1), 1);
                    global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)global::Paris.Game.Data.SndID.Woosh2, -1);
                    this.UpdateLeaderboardData();
                }
            }
        }

        public override void FlipPageRight()
        {
            TitleScreen.TitleScreenStates currentState = (TitleScreen.TitleScreenStates) this.fsm.CurrentState;
            if (currentState == TitleScreen.TitleScreenStates.Leaderboards)
            {
                if (!this.hud.InMenu && this.leaderboardCategory.Visible)
                {
                    // (0 + 1) % 2 = 1 and (1 + 1) % 2 = 0, so right toggles the same two
                    // categories as `FlipPageLeft`.
                    this.leaderboardCategory.Selection = (this.leaderboardCategory.Selection + 1) % 2;
                    global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)global::Paris.Game.Data.SndID.Woosh2, -1);
                    this.UpdateLeaderboardData();
                }
            }
        }

        public override void MenuActionBack()
        {
            base.MenuActionBack();
        }

        /// <summary>
        /// Builds the title of the current bounty, refreshes its high-score and best-time boards
        /// when they are stale, and then loads the data for the selected category through
        /// `UpdateLeaderboardData`.
        /// </summary>
        private void UpdateBountyLeaderboard()
        {
            bool isHardcore = GameInfo.Singleton.IsHardcore;
            string challengeDateStr = string.Empty;
            if (this.leaderboardType == TitleScreen.LeaderboardTypes.Challenges)
            {
                // Challenge titles get a date suffix based on the time returned by
                // `DateHelper.GetNistTime`. Daily shows the day, weekly shows the week number
                // through a localized format string. Bounty titles get no suffix.
                DateTime nistTime = global::Paris.Engine.DateHelper.GetNistTime();
                if (this.leaderboardCurrentBounty == global::Paris.Game.Data.BountyTypes.Daily)
                {
                    // Japanese gets a fixed year/month/day pattern. Every other
                    // language uses the current culture's short date.
                    string format = (global::Paris.Engine.System.Localisation.LocManager.Singleton.CurrentLanguage == global::Paris.Engine.System.Localisation.Language.Japanese) ? "yyyy/M/d" : CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    // Produces " (date)", for example " (2/3)" style output under the culture's
                    // short pattern, which is later placed after the bounty name.
                    string[] dateParts = new string[] { " (", nistTime.ToString(format), ")" };
                    challengeDateStr = string.Concat(dateParts);
                }
                else
                {
                    int week = nistTime.GetWeekOfYear();
                    challengeDateStr = challengeDateStr + " (";
                    challengeDateStr = challengeDateStr + string.Format(global::Paris.Engine.System.Localisation.LocManager.Singleton.GetString(0x331), week);
                    challengeDateStr = challengeDateStr + ")";
                }
            }
            // The title is framed with "< " and " >", matching left/right navigation. In hardcore
            // mode a prefix code is placed before the localized bounty name.
            this.leaderboardBountyName.OverrideString = $"< {(isHardcore ? "|<3>" : string.Empty)}{(global::Paris.Engine.System.Localisation.LocManager.Singleton.GetString((int) global::Paris.Game.Data.BountyData.BOUNTIES[(int) this.leaderboardCurrentBounty].Name))}{challengeDateStr} >";
            int highScoreLeaderboard = global::Paris.Game.Data.BountyData.BOUNTIES[(int) this.leaderboardCurrentBounty].GetLeaderboard(isHardcore, global::Paris.Game.Data.LeaderboardData.LeaderboardType.HighScore);
            int bestTimeLeaderboard = global::Paris.Game.Data.BountyData.BOUNTIES[(int) this.leaderboardCurrentBounty].GetLeaderboard(isHardcore, global::Paris.Game.Data.LeaderboardData.LeaderboardType.BestTime);
            // Both boards are refreshed only when the bounty has both leaderboard ids. Each is
            // re-queried with the AroundTop filter only if its first refresh slot is at least a
            // minute old.
            if ((highScoreLeaderboard != -1) && (bestTimeLeaderboard != -1))
            {
                TimeSpan span = (TimeSpan) (DateTime.Now - global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.Singleton.Leaderboards[highScoreLeaderboard].LastRefreshs[0]);
                TimeSpan span2 = (TimeSpan) (DateTime.Now - global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.Singleton.Leaderboards[bestTimeLeaderboard].LastRefreshs[0]);
                if (span.TotalMinutes >= 1.0)
                {
                    global::Paris.Engine.System.Leaderboards.LeaderboardBase.QueryInfo info = new global::Paris.Engine.System.Leaderboards.LeaderboardBase.QueryInfo(global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.FilterType.AroundTop);
                    global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.Singleton.Leaderboards[highScoreLeaderboard].QueueQuery(info);
                }
                if (span2.TotalMinutes >= 1.0)
                {
                    global::Paris.Engine.System.Leaderboards.LeaderboardBase.QueryInfo info2 = new global::Paris.Engine.System.Leaderboards.LeaderboardBase.QueryInfo(global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.FilterType.AroundTop);
                    global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.Singleton.Leaderboards[bestTimeLeaderboard].QueueQuery(info2);
                }
                // Stops the best-stats dialog and marks the best info dirty, so it is rebuilt from
                // the refreshed boards.
                this.leaderboardBestStats.Dlg.Stop();
                this.bountyBestInfoDirty = true;
            }
            this.UpdateLeaderboardData();
        }

        /// <summary>
        /// Picks the leaderboard for the bounty, hardcore flag and category (selection 0 or 1 cast
        /// to the leaderboard type). If no leaderboard exists (-1), the display is left unchanged.
        /// </summary>
        private void UpdateLeaderboardData()
        {
            this.leaderboardCurrent = global::Paris.Game.Data.BountyData.BOUNTIES[(int) this.leaderboardCurrentBounty].GetLeaderboard(GameInfo.Singleton.IsHardcore, (global::Paris.Game.Data.LeaderboardData.LeaderboardType) this.leaderboardCategory.Selection);
            if (this.leaderboardCurrent != -1)
            {
                this.leaderboardDisplay.Display = global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.Singleton.Leaderboards[this.leaderboardCurrent].Display;
                // Staleness is tracked per filter. Only the refresh time of the filter now shown
                // decides whether a new query is needed.
                TimeSpan span = (TimeSpan) (DateTime.Now - global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.Singleton.Leaderboards[this.leaderboardCurrent].LastRefreshs[(int) this.leaderboardDisplay.Filter]);
                if (span.TotalMinutes >= 1.0)
                {
                    // The ±3 range matches the window of three rows on each side of the user that
                    // `FillLeaderboardDisplay` keeps for the AroundUser filter.
                    global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.Singleton.Leaderboards[this.leaderboardCurrent].MinRange = -3;
                    global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.Singleton.Leaderboards[this.leaderboardCurrent].MaxRange = 3;
                    global::Paris.Engine.System.Leaderboards.LeaderboardBase.QueryInfo info = new global::Paris.Engine.System.Leaderboards.LeaderboardBase.QueryInfo(this.leaderboardDisplay.Filter);
                    global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.Singleton.Leaderboards[this.leaderboardCurrent].QueueQuery(info);
                    // While the query is pending, the display is emptied and marked as refreshing.
                    // The state switches to `WaitForLeaderboard` to wait for the result.
                    this.leaderboardDisplay.Clear();
                    this.leaderboardState = TitleScreen.LeaderboardStates.WaitForLeaderboard;
                    this.leaderboardDisplay.IsRefresing = true;
                }
                else
                {
                    // The data is less than a minute old, so the cached rows are shown at once
                    // without a new query.
                    this.FillLeaderboardDisplay(global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.Singleton.Leaderboards[this.leaderboardCurrent]);
                }
            }
        }

        /// <summary>
        /// Copies the rows for the current filter into the display. For AroundUser it keeps only
        /// the rows near the user; every other filter shows all rows.
        /// </summary>
        private void FillLeaderboardDisplay(global::Paris.Engine.System.Leaderboards.LeaderboardBase leaderboard)
        {
            this.leaderboardDisplay.Clear();
            global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.FilterType filter = this.leaderboardDisplay.Filter;
            this.leaderboardDisplay.UserPosition = leaderboard.UserPositions[(int) filter];
            if (filter != global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.FilterType.AroundUser)
            {
                this.leaderboardDisplay.Items.AddRange(leaderboard.HighScores[(int) filter]);
            }
            else
            {
                // Finds the row whose rank equals the user's position and keeps up to three rows
                // on each side, clamped to the list. Example: a user at index 1 of 10 rows gives
                // rows 0 to 4.
                int startIndex = 0;
                int endIndex = 0;
                for (int i = 0; i < leaderboard.HighScores[(int) filter].Count; i++)
                {
                    if (leaderboard.HighScores[(int) filter][i].rank == leaderboard.UserPositions[(int) filter])
                    {
                        startIndex = Math.Max(0, i - 3);
                        endIndex = Math.Min(i + 3, leaderboard.HighScores[(int) filter].Count - 1);
                        break;
                    }
                }
                // If no row matches the user's rank, both indices stay 0, so a non-empty list
                // shows only its first row and an empty list shows nothing.
                int count = leaderboard.HighScores[(int) filter].Count;
                if ((count > startIndex) && (count >= endIndex))
                {
                    for (int j = startIndex; j <= endIndex; j++)
                    {
                        this.leaderboardDisplay.Items.Add(leaderboard.HighScores[(int) filter][j]);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a short text leaderboard into the bounty description. It uses the AroundTop rows,
        /// or the Friends rows when AroundTop is empty.
        /// </summary>
        private void FillBountyShortLeaderboard(global::Paris.Engine.System.Leaderboards.LeaderboardBase leaderboard)
        {
            global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.FilterType filter = global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.FilterType.AroundTop;
            if (leaderboard.HighScores[(int) filter].Count == 0)
            {
                filter = global::Paris.Engine.System.Leaderboards.LeaderboardManagerBase.FilterType.Friends;
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < leaderboard.HighScores[(int) filter].Count; i++)
            {
                int value = leaderboard.HighScores[(int) filter][i].value;
                bool isUser = leaderboard.HighScores[(int) filter][i].rank == leaderboard.UserPositions[(int) filter];
                // The user's own row is wrapped in colour codes: white before it, and the normal
                // text colour after it, so only that line stands out.
                if (isUser)
                {
                    builder.Append(FlinthookColors.ToTributeTextCode(Color.White));
                }
                if (leaderboard.Display == global::Paris.Engine.System.Leaderboards.LeaderboardBase.DisplayType.Score)
                {
                    builder.AppendFormat("{0}. {1} - {2}", leaderboard.HighScores[(int) filter][i].rank, leaderboard.HighScores[(int) filter][i].escapedName, value);
                }
                else if (leaderboard.Display == global::Paris.Engine.System.Leaderboards.LeaderboardBase.DisplayType.Time)
                {
                    // Time boards store seconds. For example, 3725 becomes 1 h 2 m 5 s and prints
                    // as "01:02:05".
                    TimeSpan span = TimeSpan.FromSeconds((double) value);
                    object[] args = new object[] { leaderboard.HighScores[(int) filter][i].rank, leaderboard.HighScores[(int) filter][i].escapedName, span.Hours, span.Minutes, span.Seconds };
                    builder.AppendFormat("{0}. {1} - {2:D2}:{3:D2}:{4:D2}", args);
                }
                if (isUser)
                {
                    builder.Append(FlinthookColors.ToTributeTextCode(FlinthookColors.DarkTealGrey));
                }
                builder.AppendLine();
            }
            string text = builder.ToString();
            // If both lists are empty, the text is empty, nothing is played and the displayed flag
            // is left unset.
            if (!string.IsNullOrEmpty(text))
            {
                this.bountyDesc.Dlg.Play(text, null);
                this.bountyDisplayedLeaderboard = true;
            }
        }

        /// <summary>
        /// Offers the Y (delete) button only when the selected slot's save is loaded, which is the
        /// same condition `MenuActionY` checks in SelectSlot. A slot without a save tag leaves the
        /// buttons unchanged.
        /// </summary>
        private void UpdateSelectSlotPick()
        {
            SaveGame selectedSave = this.saveSelectMenu.SelectedItem.Tag as SaveGame;
            if (selectedSave != null)
            {
                if (selectedSave.Loaded)
                {
                    base.ActiveButtons |= MenuButtons.MenuActionY;
                }
                else
                {
                    base.ActiveButtons &= ~MenuButtons.MenuActionY;
                }
            }
        }

        public override void RenderBelowMenu()
        {
            base.RenderBelowMenu();
            // The starfield uses the same camera-times-parallax offset that `Tick` gives it.
            this.starfield.Render(Vector3.Zero, this.starfieldCamera * this.starfieldParallax, 0f);
            // Button prompts stop flashing while the HUD menu is open.
            global::Paris.Engine.Graphics.Renderer.Singleton.ButtonRender.DisableButtonFlashing = this.hud.InMenu;
        }

        public override void RenderAboveMenu()
        {
            this.gameCopyright.OverrideString = COPYRIGHT_TEXT;
            this.gameVersion.OverrideString = VERSION_TEXT;
            if (CheatManager.Singleton.IsActive(GameCheats.DemoMode) && this.gameCopyright.Visible)
            {
                this.gameVersionDemoInfo.OverrideString = "DEMO VERSION (" + ((DemoModeSettings) ((int) CheatManager.Singleton.GetValue(GameCheats.DemoMode))) + ")";
                this.gameVersionDemoInfo.Visible = true;
            }
            else
            {
                this.gameVersionDemoInfo.Visible = false;
            }
            this.particleSystem.Render();
            if (this.hud.Visible)
            {
                // Flashing is turned back on while the HUD draws over the drapes, then set again
                // from `InMenu` at the end, so later drawing sees the same setting as
                // `RenderBelowMenu`.
                global::Paris.Engine.Graphics.Renderer.Singleton.ButtonRender.DisableButtonFlashing = false;
                this.hud.RenderOverDrapes();
            }
            else
            {
                this.hud.RenderPopup();
            }
            global::Paris.Engine.Graphics.Renderer.Singleton.ButtonRender.DisableButtonFlashing = this.hud.InMenu;
        }

        public override void RenderAboveButtonDisplay()
        {
            // The cursor is drawn only in states that allow the mouse, on a renderer that has a
            // mouse, and when the first player's input is mouse or mouse-with-controller.
            if (this.IsMouseVisible((TitleScreen.TitleScreenStates) this.fsm.CurrentState) && !global::Paris.Engine.Graphics.Renderer.Singleton.HasNoMouse)
            {
                if ((global::Paris.Engine.System.PlayerManager.Singleton.Players.Count > 0) && ((global::Paris.Engine.System.PlayerManager.Singleton.Players[0].Input == global::Paris.System.Input.ParisInputType.Mouse) || (global::Paris.Engine.System.PlayerManager.Singleton.Players[0].Input == global::Paris.System.Input.ParisInputType.MouseController)))
                {
                    this.mouseCursorAnim.SetPosition(global::Paris.System.Input.InputManager.Singleton.GetMousePosition());
                    // First draws the current cursor frame one pixel lower in translucent black as
                    // a shadow, then draws the cursor normally on top of it.
                    this.mouseCursorAnim.Render(this.mouseCursorAnim.Position2D + Vector2.UnitY, 0f, this.mouseCursorAnim.CurrentAnimation, this.mouseCursorAnim.CurrentFrameID, 1, false, false, new Microsoft.Xna.Framework.Color(0, 0, 0, 0xd0));
                    this.mouseCursorAnim.Render();
                }
            }
        }

        public override void RenderSecondaryView()
        {
            base.RenderSecondaryView();
            // The wipe anchor icon is always drawn at the centre of the game screen.
            this.wipeAnchorIcon.SetPosition(Constants.GAME_SCREENSIZE / 2f);
            this.wipeAnchorIcon.Render();
        }

        public override void Tick(float deltaTime)
        {
            // The most recent input type from any device is applied to player 0, the controller
            // and the button icons, so the prompts follow whichever device was used last.
            global::Paris.System.Input.ParisInputType someonePressedSomething = global::Paris.System.Input.InputManager.Singleton.SomeonePressedSomething(true, true);
            if (someonePressedSomething != global::Paris.System.Input.ParisInputType.MAX)
            {
                if ((global::Paris.Engine.System.PlayerManager.Singleton.Players.Count > 0) && (global::Paris.Engine.System.PlayerManager.Singleton.Players[0] != null))
                {
                    global::Paris.Engine.System.PlayerManager.Singleton.Players[0].Reassign(someonePressedSomething);
                }
                if (this.controller != null)
                {
                    this.controller.SetController(someonePressedSomething);
                }
                global::Paris.Engine.Graphics.Renderer.Singleton.ButtonRender.CurrentPadType = global::Paris.System.Input.InputManager.Singleton.GetButtonType(someonePressedSomething);
            }
            base.Tick(deltaTime);
            this.mouseCursorAnim.Tick(deltaTime);
            this.starfield.Tick(this.starfieldCamera * this.starfieldParallax, deltaTime);
            this.particleSystem.Tick(deltaTime);
            this.hud.Tick(deltaTime);
            // Shake is reset every frame, so it stops as soon as `menuShakeTimer` runs out. While
            // the timer runs, each axis gets a random sign times `GetRandom(0, 1)`.
            base.MenuShake = Vector2.Zero;
            if (this.menuShakeTimer > 0f)
            {
                this.menuShakeTimer -= deltaTime;
                int shakeAmount = 1;
                base.MenuShake = new Vector2((float) (((ParisMath.GetRandom() < 0.5) ? -1 : 1) * ParisMath.GetRandom(0, shakeAmount)), (float) (((ParisMath.GetRandom() < 0.5) ? -1 : 1) * ParisMath.GetRandom(0, shakeAmount)));
            }
            // 0xff means no delayed state. Once the timer reaches zero, the FSM changes state once
            // and the sentinel is put back, so the change cannot fire again.
            if ((this.delayNextState != 0xff) && (this.delayNextStateTimer > 0f))
            {
                this.delayNextStateTimer -= deltaTime;
                if (this.delayNextStateTimer <= 0f)
                {
                    this.fsm.ChangeState(this.delayNextState);
                    this.delayNextState = 0xff;
                }
            }
            // Input stays off until the timer passes zero. Only then is `DisableInput` cleared.
            if (this.disableInputTimer > 0f)
            {
                this.disableInputTimer -= deltaTime;
                if (this.disableInputTimer <= 0f)
                {
                    base.DisableInput = false;
                }
            }
            // The wipe is advanced last, after all other per-frame updates.
            this.UpdateScreenWipe(deltaTime);
        }

        private void SkipResults()
        {
        }

        /// <summary>
        /// Adds a hidden treasure item showing the selected animation of the relic unlocked by the
        /// achievement. It also sets a flag so those relics are saved later.
        /// </summary>
        public void AddLateAchievementUnlockToResults(global::Paris.Game.Data.AchievementID achievementID)
        {
            ResultTreasureItem item = new ResultTreasureItem();
            this.resultTreasureItems.Add(item);
            global::Paris.Engine.Graphics.Animations.AnimatedObject2d anim = item.Anim;
            anim.AnimationSetPath = TreasureDisplayItem.TREASURE_DISPLAY_ANIMS[0];
            anim.Init();
            anim.Reset();
            anim.CurrentAnimation = (int) GameInfo.Singleton.Relics[(int) global::Paris.Game.Data.AchievementData.ACHIEVEMENTINFO[(int) (achievementID)].RelicToUnlock].AnimSelected;
            anim.Visible = false;
            item.ContainerAnim.Visible = false;
            this.resultNeedToSaveLateAchievementRelics = true;
        }

        /// <summary>
        /// Starts a forward wipe. The timer starts at minus the delay, so progress stays 0 until
        /// the delay has passed. Negative duration or hold is clamped to 0, and the mask is applied
        /// at once by a zero-time update.
        /// </summary>
        public void ScreenWipeOut(PathDirections direction, float duration, float delay = 0f, float hold = 0f)
        {
            this.wipeDirection = direction;
            this.wipeDuration = Math.Max(duration, 0f);
            this.wipeTimer = -delay;
            this.wipeHold = Math.Max(hold, 0f);
            this.wipeReverse = false;
            this.UpdateScreenWipe(0f);
        }

        /// <summary>
        /// Same as `ScreenWipeOut` but reversed, so progress runs from 1 down to 0.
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
        /// With no direction, the next update removes the alpha mask.
        /// </summary>
        public void StopScreenWipe()
        {
            this.wipeDirection = PathDirections.None;
            this.UpdateScreenWipe(0f);
        }

        /// <summary>
        /// Gives the wipe progress from 0 to 1 (or 1 to 0 when reversed). Example: duration 0.5,
        /// hold 0.25, timer 0.5 gives 1.0 without hold time and 0.67 with it. No direction or zero
        /// duration counts as finished.
        /// </summary>
        public float GetWipeProgress(bool includeHoldTime)
        {
            float progress = ((this.wipeDirection == PathDirections.None) || (this.wipeDuration == 0f)) ? 1f : ParisMath.Clamp(this.wipeTimer / (this.wipeDuration + (includeHoldTime ? this.wipeHold : 0f)), 0f, 1f);
            if (this.wipeReverse)
            {
                progress = 1f - progress;
            }
            return progress;
        }

        /// <summary>
        /// Advances the timer and positions the screen-sized sample window on the wipe mask
        /// texture, sliding it along the wipe axis as progress grows. The hold time is not counted
        /// here, so the window reaches its final position before the hold ends.
        /// </summary>
        private void UpdateScreenWipe(float deltaTime)
        {
            this.wipeTimer += deltaTime;
            float wipeProgress = this.GetWipeProgress(false);
            switch (this.wipeDirection)
            {
                case PathDirections.Up:
                case PathDirections.Down:
                {
                    // For Up, with screen height H, the window's y runs from -(H + 8) at progress
                    // 0 to 192 at progress 1. Down starts from the texture's far end and moves the
                    // other way.
                    int travel = ((int) Constants.GAME_SCREENSIZE.Y) + 8;
                    int startY = (this.wipeDirection == PathDirections.Down) ? (this.wipeMaskTexture.Height - ((int) Constants.GAME_SCREENSIZE.Y)) : 0;
                    int sign = (this.wipeDirection == PathDirections.Down) ? -1 : 1;
                    base.AlphaMaskTexture = this.wipeMaskTexture;
                    base.AlphaMaskSampleRegion = new Rectangle(141, startY + (((int) ((wipeProgress * (192 + travel)) - travel)) * sign), (int) Constants.GAME_SCREENSIZE.X, (int) Constants.GAME_SCREENSIZE.Y);
                    break;
                }
                case PathDirections.Right:
                case PathDirections.Left:
                {
                    // Horizontal wipes use the same formula on x, with screen width W: x runs from
                    // -(W + 8) to 142 for Left, and mirrored from the far edge of the texture for
                    // Right.
                    int travel = ((int) Constants.GAME_SCREENSIZE.X) + 8;
                    int startX = (this.wipeDirection == PathDirections.Right) ? (this.wipeMaskTexture.Width - ((int) Constants.GAME_SCREENSIZE.X)) : 0;
                    int sign = (this.wipeDirection == PathDirections.Right) ? -1 : 1;
                    base.AlphaMaskTexture = this.wipeMaskTexture;
                    base.AlphaMaskSampleRegion = new Rectangle(startX + (((int) ((wipeProgress * (142 + travel)) - travel)) * sign), 0xc1, (int) Constants.GAME_SCREENSIZE.X, (int) Constants.GAME_SCREENSIZE.Y);
                    break;
                }
                default:
                    // Any other direction, including None, removes the mask.
                    base.AlphaMaskTexture = null;
                    break;
            }
            // The anchor icon animates only once the wipe is at least 45% done. Calls with zero
            // time from the start and stop methods do not advance it.
            if ((this.wipeDirection != PathDirections.None) && (wipeProgress >= 0.45f))
            {
                this.wipeAnchorIcon.Tick(deltaTime);
            }
        }
    }
}
