/*
 * Drives two title-screen menu states: the bounty picker and the hub picker, each an FSM handler
 * called with Enter, Update and Exit steps. On Enter each state rebuilds or refreshes its pick
 * control from the host player's save and queues any entries that have just become unlockable.
 * While the queue drains, input is blocked and Update runs a small SelectItem → Explosion → Done
 * animation that steps the selection to each queued entry, writes the new lock state into the save
 * and swaps the card. Once the queue is empty, the bounty state cycles between the bounty
 * description and short friends leaderboards every five seconds, and the hub state restores focus
 * after the HUD menu closes. Both states share idleTimer, focusState and bountyOrHubChanged, and
 * Exit requests a save when the animation changed anything.
 */
namespace Paris.Game.Menu
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Paris.Engine;
    using Paris.Engine.Audio;
    using Paris.Engine.Controller;
    using Paris.Engine.Graphics;
    using Paris.Engine.Menu;
    using Paris.Engine.Menu.Control;
    using Paris.Engine.Save;
    using Paris.Engine.System;
    using Paris.Engine.System.Leaderboards;
    using Paris.Engine.System.Localisation;
    using Paris.Game;
    using Paris.Game.Data;
    using Paris.Game.Controller;
    using Paris.Game.Effects;
    using Paris.Game.HUD;
    using Paris.Game.Menu.Control;
    using Paris.Menu;
    using Paris.System.FSM;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public partial class TitleScreen : MenuBase
    {
        /// <summary>
        /// FSM handler for the bounty picker. Enter builds one card per entry of
        /// BountyData.BOUNTY_ORDER and queues unlock animations. Update either plays those
        /// animations or rotates the info panel and leaderboards. Exit restores the keyboard
        /// overrides and, after unlocks, asks the save to be written.
        /// </summary>
        public void StateBounty(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                {
                    PlayerManager.Singleton.RefreshLocalIDS();
                    // The queue and the current focus are emptied first so that animations left
                    // from an earlier visit to this state are not replayed.
                    this.bountyFocusQueue.Clear();
                    this.bountyFocus.Reset();
                    this.buttonDisplay.SetLocID(MenuButtons.MenuActionX, LocID.mnuHardcoreIcon);
                    this.buttonDisplay.SetLocID(MenuButtons.MenuActionY, LocID.mnuLeaderboardIcon);
                    this.ActiveButtons = MenuButtons.Cancel;
                    this.hud.Visible = true;
                    this.menu.Focus = this.bountyPick;
                    this.pressStartText.Visible = false;
                    this.destinationMenu.Visible = false;
                    this.bountyMenu.Visible = true;
                    // The selection is read before ClearItems so it can be restored at the end of
                    // Enter when no unlock animation or reload request takes priority.
                    int mainSelection = this.bountyPick.MainSelection;
                    this.bountyPick.ClearItems();
                    // This may be null, and every save access below is guarded for that; without a
                    // save, only the bounty cheat can show unlocked cards.
                    SaveGame hostPlayerSave = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                    // i is the position in BOUNTY_ORDER, which indexes BountyState and becomes the
                    // card's Tag. index is the bounty type value, which indexes BOUNTIES. The two
                    // differ whenever the order is not the enum order.
                    for (int i = 0; i < BountyData.BOUNTY_ORDER.Length; i++)
                    {
                        int index = (int)BountyData.BOUNTY_ORDER[i];
                        // A real card is shown when the cheat is on or the save marks this
                        // position Unlocked or HardcoreUnlocked. Every other state, including
                        // JustUnlocked, falls through to a locked card.
                        if (CheatManager.Singleton.IsActive(GameCheats.BountyCheat) || ((hostPlayerSave != null) && ((hostPlayerSave.BountyState[i] == BountyLockState.Unlocked) || (hostPlayerSave.BountyState[i] == BountyLockState.HardcoreUnlocked))))
                        {
                            // A hardcore-unlock animation is queued only without the cheat, for a
                            // hardcore bounty still in plain Unlocked state whose hardcore
                            // condition is now met. Its card is already real, so the animation
                            // later only flips the state and calls SetHardcoreOnBounty.
                            if ((!CheatManager.Singleton.IsActive(GameCheats.BountyCheat) && BountyData.IsHardcoreBounty(BountyData.BOUNTY_ORDER[i])) && (((hostPlayerSave != null) && (hostPlayerSave.BountyState[i] == BountyLockState.Unlocked)) && BountyData.BOUNTIES[index].IsHardcoreUnlocked(hostPlayerSave)))
                            {
                                this.bountyFocusQueue.Enqueue(new BountyFocus(true, i));
                            }
                            PickControl.PickItem item = this.CreateBountyPickItem(hostPlayerSave, i, index);
                            this.bountyPick.AddItem(item);
                            continue;
                        }
                        // A JustUnlocked bounty is first shown as a locked card. The queued
                        // animation later replaces it in place with the real card built by
                        // CreateBountyPickItem.
                        if ((!CheatManager.Singleton.IsActive(GameCheats.BountyCheat) && (hostPlayerSave != null)) && (hostPlayerSave.BountyState[i] == BountyLockState.JustUnlocked))
                        {
                            this.bountyFocusQueue.Enqueue(new BountyFocus(false, i));
                        }
                        PickControl.PickItem lockedItem = null;
                        // Type value 0 uses the shared hub locked-item visuals. Other types use
                        // their own unknown-card frames, unselected for small and medium and the
                        // full unknown card for large.
                        if (index == 0)
                        {
                            lockedItem = this.bountyPick.AddItem(new PickControl.PickItem { Name = LocID.bountyUnknown, Title = LocID.Count, Description = LocID.bountyUnknown, Small = new PickControl.AnimatedPickVisual(HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Small), Medium = new PickControl.AnimatedPickVisual(HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Medium), Large = new PickControl.AnimatedPickVisual(HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Large), Tag = i });
                        }
                        else
                        {
                            lockedItem = this.bountyPick.AddItem(new PickControl.PickItem { Name = LocID.bountyUnknown, Title = LocID.Count, Description = LocID.bountyUnknown, Small = new PickControl.AnimatedPickVisual(@"2d\Animations\Menu\BountyScreen\Bountyscreen", (int)BountyData.BOUNTIES[index].UnknownBountyCardUnselected.Value), Medium = new PickControl.AnimatedPickVisual(@"2d\Animations\Menu\BountyScreen\Bountyscreen", (int)BountyData.BOUNTIES[index].UnknownBountyCardUnselected.Value), Large = new PickControl.AnimatedPickVisual(@"2d\Animations\Menu\BountyScreen\Bountyscreen", (int)BountyData.BOUNTIES[index].UnknownBountyCard.Value), Tag = i });
                        }
                        // -1 in Difficulty, Cores and Value is the same marker
                        // CreateBountyPickItem uses for a stat it does not show, so locked cards
                        // reveal no stats.
                        if (lockedItem != null)
                        {
                            lockedItem.Difficulty.Value = -1;
                            lockedItem.Cores.Value = -1;
                            lockedItem.Value.Value = -1;
                        }
                    }
                    this.bountyPick.ActionText = LocID.mnuBountyAttack;
                    // Briefly ignores input after entering the state. The unlock branch below
                    // overrides this with a long timer.
                    this.disableInputTimer = 0.12f;
                    // With queued unlocks, Enter hands control to the Update animation and skips
                    // the normal selection restore.
                    if (this.bountyFocusQueue.Count > 0)
                    {
                        bool hasEpicFocus = false;
                        // If any queued focus is the Epic bounty, the whole queue is reversed, so
                        // the animations run from the last order position down to the first
                        // instead of the usual ascending order. For example, queued positions 2, 5
                        // would play as 5 then 2.
                        int epicIndex = Array.IndexOf<BountyTypes>(BountyData.BOUNTY_ORDER, BountyTypes.Epic);
                        foreach (BountyFocus focus in this.bountyFocusQueue)
                        {
                            if (focus.BountyIndex == epicIndex)
                            {
                                hasEpicFocus = true;
                                break;
                            }
                        }
                        if (hasEpicFocus)
                        {
                            Queue<BountyFocus> queue = new Queue<BountyFocus>();
                            foreach (BountyFocus focus2 in this.bountyFocusQueue.Reverse<BountyFocus>())
                            {
                                queue.Enqueue(focus2);
                            }
                            this.bountyFocusQueue = queue;
                        }
                        if (hostPlayerSave != null)
                        {
                            // Starts the stepping one position before the last chosen bounty,
                            // clamped into range. For example, LastBountyOrderIndex 3 gives
                            // selection 2, and 0 gives -1, which is clamped to 0.
                            this.bountyPick.MainSelection = ParisMath.Clamp(hostPlayerSave.LastBountyOrderIndex - 1, 0, BountyData.BOUNTY_ORDER.Length - 1);
                        }
                        // Removing menu focus and setting a 99-second input timer keep the player
                        // from moving the picker during the animation. Done sets the timer back to
                        // 0 when the queue is empty.
                        this.menu.Focus = null;
                        this.DisableInput = true;
                        this.disableInputTimer = 99f;
                        // idleTimer starts at 0, so the first SelectItem tick acts at once rather
                        // than after a 0.14-second step.
                        this.idleTimer = 0f;
                        this.bountyFocus = this.bountyFocusQueue.Dequeue();
                        this.focusState = FocusState.SelectItem;
                    }
                    else if (this.bountyReloadLastSelection && (hostPlayerSave != null))
                    {
                        // The reload request uses the saved order index without the -1 offset and
                        // is consumed here, so it applies to one Enter only.
                        this.bountyPick.MainSelection = hostPlayerSave.LastBountyOrderIndex;
                        this.bountyReloadLastSelection = false;
                    }
                    else
                    {
                        this.bountyPick.MainSelection = mainSelection;
                    }
                    // Cleared on each Enter; only a completed unlock animation sets it, which
                    // makes Exit request a save.
                    this.bountyOrHubChanged = false;
                    this.UpdateBountyInfo();
                    this.bountyPick.TwistIn();
                    // Passing the current state as both source and target at progress 1 snaps the
                    // layout straight to its final position for this state.
                    this.ApplyTransitionProgress((TitleScreenStates)this.fsm.CurrentState, (TitleScreenStates)this.fsm.CurrentState, 1f);
                    // Keyboard override slots 3 and 4 are bound to Space and L while this state is
                    // active. Exit clears them with ClearKeyboardOverrides.
                    Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[3] = Keys.Space;
                    Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[4] = Keys.L;
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
                    this.buttonDisplay.RefreshStartPos();
                    return;
                }
                case FSM.StateStep.Update:
                    this.ApplyMenuMusic();
                    // A valid focus means an unlock animation is running. The normal browsing and
                    // leaderboard branch runs only when the focus reports not valid.
                    if (this.bountyFocus.IsValid)
                    {
                        switch (this.focusState)
                        {
                            // Counts idleTimer down and advances the selection by one, wrapping,
                            // every 0.14 seconds until it lands on the focused position. For
                            // example, with 6 entries, moving from 4 to 1 passes through 5, 0 and
                            // 1.
                            case FocusState.SelectItem:
                                this.idleTimer -= deltaTime;
                                if (this.idleTimer <= 0f)
                                {
                                    // The match is tested before stepping, so a selection already
                                    // on the target goes straight to Explosion.
                                    if (this.bountyPick.MainSelection == this.bountyFocus.BountyIndex)
                                    {
                                        this.focusState = FocusState.Explosion;
                                        this.idleTimer = 0f;
                                        return;
                                    }
                                    this.idleTimer = 0.14f;
                                    this.bountyPick.MainSelection = (this.bountyPick.MainSelection + 1) % BountyData.BOUNTY_ORDER.Length;
                                }
                                return;

                            // Waits 0.36 seconds on the focused card, then applies the unlock to
                            // the save and the picker.
                            case FocusState.Explosion:
                            {
                                this.idleTimer += deltaTime;
                                if (!(this.idleTimer >= 0.36f))
                                {
                                    return;
                                }
                                SaveGame hostPlayerSave = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                                if (this.bountyFocus.IsHardcoreUnlock)
                                {
                                    if (hostPlayerSave != null)
                                    {
                                        // The state is written at position BountyIndex, the same
                                        // BOUNTY_ORDER position used for BountyState in Enter.
                                        // SetHardcoreOnBounty receives the bounty type at that
                                        // position.
                                        hostPlayerSave.BountyState[this.bountyFocus.BountyIndex] = BountyLockState.HardcoreUnlocked;
                                    }
                                    this.SetHardcoreOnBounty(BountyData.BOUNTY_ORDER[this.bountyFocus.BountyIndex], true);
                                }
                                else
                                {
                                    if (hostPlayerSave != null)
                                    {
                                        // The state is set to Unlocked before the card is built,
                                        // so CreateBountyPickItem sees no JustUnlocked state and
                                        // the new card is not marked IsNew when a save exists.
                                        hostPlayerSave.BountyState[this.bountyFocus.BountyIndex] = BountyLockState.Unlocked;
                                    }
                                    PickControl.PickItem item = this.CreateBountyPickItem(hostPlayerSave, this.bountyFocus.BountyIndex, (int)BountyData.BOUNTY_ORDER[this.bountyFocus.BountyIndex]);
                                    // ReplaceItem at BountyIndex relies on cards having been added
                                    // in BOUNTY_ORDER order, so the picker position equals the
                                    // order position.
                                    this.bountyPick.ReplaceItem(this.bountyFocus.BountyIndex, item);
                                    this.UpdateBountyInfo();
                                    AudioManager.Singleton.PlaySound(SndID.Shell_explode, -1);
                                }
                                // The shell-break particles and a 0.15-second menu shake follow
                                // both kinds of unlock; the explode sound is played only in the
                                // plain unlock branch above.
                                this.particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, this.bountyPick.Position);
                                this.menuShakeTimer = 0.15f;
                                this.idleTimer = 0f;
                                this.focusState = FocusState.Done;
                                return;
                            }
                            // After an unlock, waits 0.32 seconds before starting the next queued
                            // focus, or 0.5 seconds after the last one before returning control to
                            // the player.
                            case FocusState.Done:
                                this.idleTimer += deltaTime;
                                if ((this.bountyFocusQueue.Count > 0) && (this.idleTimer >= 0.32f))
                                {
                                    this.bountyFocus = this.bountyFocusQueue.Dequeue();
                                    this.idleTimer = 0f;
                                    this.focusState = FocusState.SelectItem;
                                }
                                else if ((this.bountyFocusQueue.Count == 0) && (this.idleTimer >= 0.5f))
                                {
                                    // Marks the save as changed for Exit, resets the focus so
                                    // later Update ticks take the browsing branch, and gives input
                                    // and menu focus back to the bounty picker.
                                    this.bountyOrHubChanged = true;
                                    this.bountyFocus.Reset();
                                    this.DisableInput = false;
                                    this.disableInputTimer = 0f;
                                    this.menu.Focus = this.bountyPick;
                                }
                                return;
                        }
                    }
                    else
                    {
                        // Refreshes the info panel whenever the player moves the picker.
                        if (this.bountyPick.HasChanged)
                        {
                            this.UpdateBountyInfo();
                        }
                        // Rotates the info panel for the selected bounty, either through cached
                        // leaderboard data or through a queued friends query.
                        switch (this.leaderboardState)
                        {
                            case LeaderboardStates.Idle:
                                // Without leaderboard support, the panel never rotates and
                                // idleTimer does not advance here.
                                if (LeaderboardManagerBase.Singleton.LeaderboardImplemented)
                                {
                                    this.idleTimer += deltaTime;
                                    // idleTimer is shared with the unlock animation. After Done it
                                    // can already hold about 0.5 seconds, so the first rotation
                                    // may come slightly before 5 seconds.
                                    if (this.idleTimer >= 5f)
                                    {
                                        SaveGame gameSave = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                                        if (gameSave != null)
                                        {
                                            // The display tag is the BOUNTY_ORDER position stored
                                            // as Tag, and it is converted to the bounty type for
                                            // BOUNTIES and leaderboards.
                                            int orderIndex = (int)this.bountyPick.DisplaySelectionItemTag;
                                            if (CheatManager.Singleton.IsActive(GameCheats.BountyCheat) || BountyData.IsBountyUnlocked(BountyData.BOUNTY_ORDER[orderIndex], gameSave))
                                            {
                                                int index = (int)BountyData.BOUNTY_ORDER[orderIndex];
                                                // Cycles BountyDisplay through its first three
                                                // values with a modulo 3, one step every 5 seconds.
                                                this.bountyDisplay = (BountyDisplay)(((int)(this.bountyDisplay + 1)) % 3);
                                                switch (this.bountyDisplay)
                                                {
                                                    case BountyDisplay.BountyDescription:
                                                        // The description dialog is replayed only when
                                                        // bountyDisplayedLeaderboard is set; otherwise this
                                                        // step leaves the panel as it is.
                                                        if (this.bountyDisplayedLeaderboard)
                                                        {
                                                            this.bountyDesc.Dlg.Play(LocManager.Singleton.GetString((int)BountyData.BOUNTIES[index].Description), null);
                                                        }
                                                        break;

                                                    case BountyDisplay.Score:
                                                    case BountyDisplay.BestTime:
                                                    {
                                                        // The leaderboard is picked by the current hardcore
                                                        // setting and the display type, and -1 means this
                                                        // bounty has no such board.
                                                        bool isHc = GameInfo.Singleton.IsHardcore;
                                                        int leaderboardID = -1;
                                                        if (this.bountyDisplay == BountyDisplay.Score)
                                                        {
                                                            leaderboardID = BountyData.BOUNTIES[index].GetLeaderboard(isHc, LeaderboardData.LeaderboardType.HighScore);
                                                        }
                                                        else if (this.bountyDisplay == BountyDisplay.BestTime)
                                                        {
                                                            leaderboardID = BountyData.BOUNTIES[index].GetLeaderboard(isHc, LeaderboardData.LeaderboardType.BestTime);
                                                        }
                                                        if (leaderboardID != -1)
                                                        {
                                                            // Age of the board's first refresh timestamp. Boards
                                                            // refreshed under a minute ago are drawn from cached
                                                            // data instead of being queried again.
                                                            TimeSpan span = (TimeSpan)(DateTime.Now - LeaderboardManagerBase.Singleton.Leaderboards[leaderboardID].LastRefreshs[0]);
                                                            if ((span.TotalMinutes >= 1.0) && this.CanUseLeaderboards)
                                                            {
                                                                // The range is set to -1..1 before queuing a
                                                                // friends-filtered query, and the state then waits
                                                                // for that board to finish refreshing.
                                                                LeaderboardManagerBase.Singleton.Leaderboards[leaderboardID].MinRange = -1;
                                                                LeaderboardManagerBase.Singleton.Leaderboards[leaderboardID].MaxRange = 1;
                                                                LeaderboardManagerBase.Singleton.Leaderboards[leaderboardID].QueueQuery(new LeaderboardBase.QueryInfo(LeaderboardManagerBase.FilterType.Friends));
                                                                this.leaderboardState = LeaderboardStates.WaitForLeaderboard;
                                                            }
                                                            else
                                                            {
                                                                this.FillBountyShortLeaderboard(LeaderboardManagerBase.Singleton.Leaderboards[leaderboardID]);
                                                            }
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        // The 5-second timer restarts even when no save exists or
                                        // the bounty is locked, so the check repeats every 5
                                        // seconds.
                                        this.idleTimer = 0f;
                                    }
                                }
                                return;

                            // Polls the same board chosen in Idle, worked out again from
                            // bountyDisplay and the current selection, until it is neither
                            // refreshing nor in need of refresh, then fills the panel and returns
                            // to Idle.
                            case LeaderboardStates.WaitForLeaderboard:
                            {
                                SaveGame gameSave = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                                if (gameSave != null)
                                {
                                    int orderIndex = (int)this.bountyPick.DisplaySelectionItemTag;
                                    if (CheatManager.Singleton.IsActive(GameCheats.BountyCheat) || BountyData.IsBountyUnlocked(BountyData.BOUNTY_ORDER[orderIndex], gameSave))
                                    {
                                        int index = (int)BountyData.BOUNTY_ORDER[orderIndex];
                                        bool isHc = GameInfo.Singleton.IsHardcore;
                                        int leaderboardID = -1;
                                        if (this.bountyDisplay == BountyDisplay.Score)
                                        {
                                            leaderboardID = BountyData.BOUNTIES[index].GetLeaderboard(isHc, LeaderboardData.LeaderboardType.HighScore);
                                        }
                                        else if (this.bountyDisplay == BountyDisplay.BestTime)
                                        {
                                            leaderboardID = BountyData.BOUNTIES[index].GetLeaderboard(isHc, LeaderboardData.LeaderboardType.BestTime);
                                        }
                                        if (leaderboardID != -1)
                                        {
                                            LeaderboardBase leaderboard = LeaderboardManagerBase.Singleton.Leaderboards[leaderboardID];
                                            // Both flags must be clear, so a board that was queued
                                            // but has not started refreshing yet is not read
                                            // early.
                                            if (!leaderboard.Refreshing && !leaderboard.NeedsRefresh)
                                            {
                                                this.FillBountyShortLeaderboard(leaderboard);
                                                this.idleTimer = 0f;
                                                this.leaderboardState = LeaderboardStates.Idle;
                                            }
                                        }
                                    }
                                }
                                return;
                            }
                        }
                    }
                    return;

                case FSM.StateStep.Exit:
                {
                    // Removes the Space and L overrides set on Enter and reapplies the default
                    // keyboard mapping.
                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
                    // Only a finished unlock animation sets this flag, so plain browsing does not
                    // request a save.
                    if (this.bountyOrHubChanged)
                    {
                        SaveGame hostPlayerSave = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                        if (hostPlayerSave != null)
                        {
                            hostPlayerSave.RequestSave = true;
                        }
                    }
                    this.bountyMenu.Visible = false;
                    // The picker animates out while losing menu focus, so no input reaches it
                    // after the state is left.
                    this.bountyPick.TwistOut();
                    this.menu.Focus = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Builds the card for an unlocked bounty. bountyUnlockIndex is the BOUNTY_ORDER position,
        /// used for the save state and the Tag; bountyType indexes BOUNTIES. Small and medium use
        /// the unselected frame, large uses the selected frame, and a hardcore overlay is added
        /// only when the bounty defines one.
        /// </summary>
        private PickControl.PickItem CreateBountyPickItem(SaveGame save, int bountyUnlockIndex, int bountyType)
        {
            PickControl.PickItem pickItem = new PickControl.PickItem { Name = BountyData.BOUNTIES[bountyType].Name, Description = BountyData.BOUNTIES[bountyType].Description, Small = new PickControl.AnimatedPickVisual(@"2d\Animations\Menu\BountyScreen\Bountyscreen", (int)BountyData.BOUNTIES[bountyType].CardUnselected), Medium = new PickControl.AnimatedPickVisual(@"2d\Animations\Menu\BountyScreen\Bountyscreen", (int)BountyData.BOUNTIES[bountyType].CardUnselected), Large = new PickControl.AnimatedPickVisual(@"2d\Animations\Menu\BountyScreen\Bountyscreen", (int)BountyData.BOUNTIES[bountyType].CardSelected), LargeOverlay = BountyData.BOUNTIES[bountyType].OverlayHardcore.HasValue ? new PickControl.AnimatedPickVisual(@"2d\Animations\Menu\BountyScreen\Bountyscreen", (int)BountyData.BOUNTIES[bountyType].OverlayHardcore.Value) : null, LargeOverlayOffset = Vector2.Zero, Tag = bountyUnlockIndex };
            if (save != null)
            {
                // With no save, IsNew keeps whatever default PickItem gives it.
                pickItem.IsNew = save.BountyState[bountyUnlockIndex] == BountyLockState.JustUnlocked;
            }
            // Difficulty and cores are shown only when positive; otherwise -1 hides the stat, the
            // same marker used for locked cards.
            if (BountyData.BOUNTIES[bountyType].MenuDifficulty > 0)
            {
                pickItem.Difficulty.Value = BountyData.BOUNTIES[bountyType].MenuDifficulty;
                pickItem.Difficulty.Format = "{0}";
            }
            else
            {
                pickItem.Difficulty.Value = -1;
            }
            if (BountyData.BOUNTIES[bountyType].CoresTotal > 0)
            {
                pickItem.Cores.Value = BountyData.BOUNTIES[bountyType].CoresTotal;
                pickItem.Cores.Format = "{0}";
            }
            else
            {
                pickItem.Cores.Value = -1;
            }
            pickItem.Value.Value = BountyData.BOUNTIES[bountyType].BountyReward;
            // "{0:n0}" formats the reward with group separators and no decimals, for example 25000
            // as "25,000" in an English culture.
            pickItem.Value.Format = "{0:n0}";
            return pickItem;
        }

        /// <summary>
        /// FSM handler for the hub picker of five items. Enter refreshes the items and queues any
        /// locked item whose unlock check passes. Update plays the unlock animation and restores
        /// focus after the HUD menu closes. Exit requests a save after unlocks.
        /// </summary>
        public void StateHub(FSM.StateStep stateStep, float deltaTime)
        {
            // Read on every step, so Enter, Update and Exit all work with the host player's
            // current save, which may be null.
            SaveGame hostPlayerSave = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                {
                    GameInfo.Singleton.UpdateChallengeInfo();
                    PlayerManager.Singleton.RefreshLocalIDS();
                    this.bountyOrHubChanged = false;
                    this.hud.Visible = true;
                    // The HUD is shown without its core group while in the hub.
                    this.hud.CoreGroupVisible = false;
                    this.buttonDisplay.SetLocID(MenuButtons.MenuActionY, LocID.mnuStartOver);
                    this.ActiveButtons = MenuButtons.Cancel;
                    this.menu.Focus = this.hubPick;
                    this.pressStartText.Visible = false;
                    // The hub items are rebuilt only when shouldRefreshHubMenu is set; otherwise
                    // the items from the last build are kept.
                    if (this.shouldRefreshHubMenu)
                    {
                        this.RefreshHubItems(hostPlayerSave);
                    }
                    this.hubFocusQueue.Clear();
                    // HubItems.Count marks that no hub item is in focus; Update compares against
                    // it to decide whether an animation is running.
                    this.hubItemInFocus = HubItems.Count;
                    this.UpdateHubPick();
                    if (hostPlayerSave != null)
                    {
                        // Checks the five hub slots in ascending order, so queued unlocks animate
                        // from the lowest slot up. An item is queued only if it is still Locked
                        // and its HubCanBeUnlocked check accepts the save.
                        for (int i = 0; i < 5; i++)
                        {
                            if ((hostPlayerSave.HubLockState[i] == LockState.Locked) && HubCanBeUnlocked[i](hostPlayerSave))
                            {
                                this.hubFocusQueue.Enqueue((HubItems)i);
                            }
                        }
                    }
                    this.hubPick.TwistIn();
                    this.ApplyTransitionProgress((TitleScreenStates)this.fsm.CurrentState, (TitleScreenStates)this.fsm.CurrentState, 1f);
                    this.disableInputTimer = 0.12f;
                    // As in the bounty state, queued unlocks block input with a 99-second timer
                    // and remove menu focus until Done gives them back.
                    if (this.hubFocusQueue.Count > 0)
                    {
                        this.menu.Focus = null;
                        this.DisableInput = true;
                        this.disableInputTimer = 99f;
                        this.hubItemInFocus = this.hubFocusQueue.Dequeue();
                        this.focusState = FocusState.SelectItem;
                        // Stepping starts from slot 0 with idleTimer at 0, so the first tick
                        // either explodes slot 0 or moves on at once.
                        this.hubPick.MainSelection = 0;
                        this.idleTimer = 0f;
                    }
                    // Cleared here so a HUD menu closing from an earlier visit does not trigger
                    // the focus restore in Update.
                    this.hubLostFocus = false;
                    // Override slot 4 is bound to Delete while in the hub; Exit clears it.
                    Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[4] = Keys.Delete;
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
                    this.buttonDisplay.RefreshStartPos();
                    return;
                }
                case FSM.StateStep.Update:
                {
                    this.ApplyMenuMusic();
                    // Runs the unlock animation while a hub item is in focus; the HUD and change
                    // handling below still run on every tick.
                    if (this.hubItemInFocus != HubItems.Count)
                    {
                        switch (this.focusState)
                        {
                            case FocusState.SelectItem:
                                this.idleTimer -= deltaTime;
                                if (this.idleTimer <= 0f)
                                {
                                    if (this.hubPick.MainSelection == ((int)this.hubItemInFocus))
                                    {
                                        this.focusState = FocusState.Explosion;
                                        this.idleTimer = 0f;
                                    }
                                    else
                                    {
                                        this.idleTimer = 0.14f;
                                        // Steps one slot every 0.14 seconds with wrap-around over
                                        // the five slots. For example, going from slot 3 to slot 1
                                        // passes through 4, 0 and 1.
                                        this.hubPick.MainSelection = (this.hubPick.MainSelection + 1) % 5;
                                    }
                                }
                                break;

                            case FocusState.Explosion:
                                this.idleTimer += deltaTime;
                                if (this.idleTimer >= 0.36f)
                                {
                                    if (hostPlayerSave != null)
                                    {
                                        // Unlocks the slot in the save before its locked visual is
                                        // replaced with the item's own name and window frames.
                                        hostPlayerSave.HubLockState[(int)this.hubItemInFocus] = LockState.Unlocked;
                                    }
                                    this.hubPick.ReplaceItem((int)this.hubItemInFocus, new PickControl.PickItem { Name = HUB_ITEM_NAMES[(int)this.hubItemInFocus], Title = LocID.Count, Description = LocID.Count, Small = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[(int)this.hubItemInFocus].Path, HUB_ITEM_WINDOW_INFO[(int)this.hubItemInFocus].Small), Medium = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[(int)this.hubItemInFocus].Path, HUB_ITEM_WINDOW_INFO[(int)this.hubItemInFocus].Medium), Large = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[(int)this.hubItemInFocus].Path, HUB_ITEM_WINDOW_INFO[(int)this.hubItemInFocus].Large), Tag = (int)this.hubItemInFocus });
                                    this.particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, this.hubPick.Position);
                                    AudioManager.Singleton.PlaySound(SndID.Shell_explode, -1);
                                    // The picker display is refreshed after the swap so the newly
                                    // unlocked item is drawn correctly.
                                    this.UpdateHubPick();
                                    this.menuShakeTimer = 0.15f;
                                    this.idleTimer = 0f;
                                    this.focusState = FocusState.Done;
                                }
                                break;

                            case FocusState.Done:
                                this.idleTimer += deltaTime;
                                // Uses the same 0.32-second gap between unlocks and 0.5-second
                                // hold after the last one as the bounty state.
                                if ((this.hubFocusQueue.Count > 0) && (this.idleTimer >= 0.32f))
                                {
                                    this.hubItemInFocus = this.hubFocusQueue.Dequeue();
                                    this.idleTimer = 0f;
                                    this.focusState = FocusState.SelectItem;
                                }
                                else if ((this.hubFocusQueue.Count == 0) && (this.idleTimer >= 0.5f))
                                {
                                    // Marks the save for Exit, clears the focus marker and gives
                                    // input and menu focus back to the hub picker.
                                    this.bountyOrHubChanged = true;
                                    this.hubItemInFocus = HubItems.Count;
                                    this.DisableInput = false;
                                    this.disableInputTimer = 0f;
                                    this.menu.Focus = this.hubPick;
                                }
                                break;
                        }
                    }
                    // While the HUD menu is open, the hub records that it lost focus. On the first
                    // tick after it closes, input is re-enabled, and focus is restored only once
                    // no save is in progress.
                    if (this.hud.InMenu)
                    {
                        this.hubLostFocus = true;
                    }
                    else if (this.hubLostFocus)
                    {
                        this.DisableInput = false;
                        // Waiting for the save to finish keeps hubLostFocus set, so the restore is
                        // retried on each tick until saving ends.
                        if (!SaveSystemBase.Singleton.Saving)
                        {
                            this.hubLostFocus = false;
                            if (this.menu.Focus == null)
                            {
                                this.menu.Focus = this.hubPick;
                                this.ActiveButtons = MenuButtons.Cancel;
                            }
                            // When a saved run was deleted from the HUD menu, the hub items are
                            // rebuilt from the save and animated in again.
                            if (this.hubDeletedSavedRun)
                            {
                                this.hubDeletedSavedRun = false;
                                this.DisableInput = false;
                                this.disableInputTimer = 0f;
                                this.RefreshHubItems(hostPlayerSave);
                                this.hubPick.TwistIn();
                            }
                            this.UpdateHubPick();
                        }
                    }
                    // Refreshes the picker whenever the player moves the selection.
                    if (this.hubPick.HasChanged)
                    {
                        this.UpdateHubPick();
                    }
                    return;
                }
                case FSM.StateStep.Exit:
                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
                    // Requests a save only after an unlock animation completed, and clears the
                    // flag so a later Exit does not request it again.
                    if (this.bountyOrHubChanged)
                    {
                        if (hostPlayerSave != null)
                        {
                            hostPlayerSave.RequestSave = true;
                        }
                        this.bountyOrHubChanged = false;
                    }
                    this.menu.Focus = null;
                    return;

                // Any other step is ignored.
                default:
                    return;
            }
        }
    }
}
