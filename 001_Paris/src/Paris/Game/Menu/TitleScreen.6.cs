/*
 * Title-screen state handlers for the lore, relic, perk, black-market rewards and challenge menus,
 * each called by the FSM with an Initialise, Core or Finalise step. Initialise builds a pick
 * control from game data and the host player's save, shows it and sets focus and buttons. Core
 * runs every frame to refresh the info panel and turn "just unlocked" entries into seen ones.
 * Finalise hides the menu, clears focus, and for lore, relics, perks and rewards sets RequestSave
 * when a field flag such as newLoreRead or rewardsChanged was raised during the visit. The lore
 * and relic screens share lorePick, loreMenu and loreCategories, so each Initialise resets and
 * clears them before filling.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Paris;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Menu.Control;
using Paris.Menu;
using Paris.System;
using Paris.System.FSM;



using Paris.Engine.System;
using Paris.Engine.Menu;
using Paris.Engine.Save;

using Paris.Game.Data;

using Paris.Game.HUD;
using Paris.Game.Menu.Control;

namespace Paris.Game.Menu
{
	public partial class TitleScreen
		: MenuBase
	{
        // Lore menu.
        public void StateLore( FSM.StateStep stateStep, float deltaTime )
        {
            // The host player's save is fetched again on every step, so each step sees the current
            // save object; it is cast to SaveGame and may be null, which several later branches
            // test for.
            SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
            switch ( stateStep )
			{
                case FSM.StateStep.StateInitialise:
                    // lorePick is shared with the relic screen, so it is reset and emptied before
                    // this list is built.
                    lorePick.Reset();

                    ActiveButtons = MenuButtons.Cancel;
                    hud.Visible = true;
                    loreHeading.Text = LocID.mnuLore;
                    loreMenu.Visible = true;
                    pressStartText.Visible = false;
                    menu.Focus = lorePick;

                    lorePick.ClearItems();
                    loreCategories.ClearCategories();

                    // Only the first 27 entries of Lores are read; the same count is the
                    // denominator of the completion percent.
                    int NUM_LORES = 27;
                    // Counts entries whose lock state is not Locked; for example 9 such entries
                    // give a tab percent of 9 * 100 / 27 = 33, truncated by integer division.
                    int lumens = 0;
                    var lores = GameInfo.Singleton.Lores;
                    for ( int a = 0; a < NUM_LORES; ++a )
                    {
                        LoreInfo lore = lores[a];
                        // AddItem returns the new item so it can be changed below; Tag keeps the
                        // lore index, which Core and Finalise cast back to index LoreLockState.
                        var newItem = lorePick.AddItem( new PickControl.PickItem {
                            Name = lore.Title,
                            Title = lore.Subtitle,
                            Description = lore.Description,
                            Small = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)lore.Anim),
                            Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)lore.AnimSelected),
                            Large = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)lore.AnimSelected),
                            Tag = a
                        } );
                        
                        // With no save, no entry counts toward the percent and none is marked new
                        // or hidden.
                        if ( saveGame != null && saveGame.LoreLockState[a] != LockState.Locked )
                        {
                            // Only when no lore has been selected yet does the first JustUnlocked
                            // entry become the starting selection; ItemCount - 1 is the position
                            // of the item just added, so if lore 4 is the first such entry the
                            // selection becomes 4.
                            if ( saveGame.LastSelectedLore < 0 && saveGame.LoreLockState[a] == LockState.JustUnlocked )
                                saveGame.LastSelectedLore = lorePick.ItemCount - 1;
                            
                            ++lumens;
                            // Both Unlocked and JustUnlocked entries count, but only JustUnlocked
                            // ones get the new marker.
                            newItem.IsNew = (saveGame.LoreLockState[a] == LockState.JustUnlocked);
                        }
                        
                        // Hide the name, title and description, unless lore is unlocked.
                        if ( !CheatManager.Singleton.IsActive( CheatKind.UnlockAllLore ) && saveGame != null && saveGame.LoreLockState[a] == LockState.Locked )
                        {
                            newItem.IconTint = Color.Black;
                            newItem.Name = LocID.bountyUnknown;           
                            newItem.Title = LocID.Count;
                            newItem.Description = LocID.bountyUnknown;
                        }
                    }

                    // Add and set up tabs.
                    loreCategories.AddCategory( new CategoryTabControl.Category {
                        Name = LocID.mnuLore, Percent = (lumens * 100) / NUM_LORES } );

                    lorePick.AddCategorySeparator();
                    
                    // Set initial selected item.
                    lorePick.MainSelection = (saveGame != null) ? saveGame.LastSelectedLore : 0;

                    // Prevent confirm button to appear in pick controller
                    lorePick.ActionColor = Color.Transparent;

                    // Update explanation text
                    UpdateLoreInfo();

                    // The twist-in animation is started, then ApplyTransitionProgress from the
                    // current state to itself at 1.0 sets the layout to its finished state at
                    // once.
                    lorePick.TwistIn();
                    ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1.0f);

                    // Avoid getting back into the menu immediately after exiting a level.
                    disableInputTimer = GETAWAY_COMPLETE_DELAY;
                    break;
                    
                case FSM.StateStep.StateCore:
                    // Called on every Core frame.
                    ApplyMenuMusic();

                    // The info panel is refreshed only on frames where the pick selection changed.
                    if ( lorePick.HasChanged )
                        UpdateLoreInfo();

                    // No new lore selected before, check now
                    if ( lorePick.HasReadNewSelection )
                    {
                        newLoreRead = true;
                        var tag = lorePick.DisplaySelectionItemTag;
                        // Tag holds the boxed lore index; a null tag becomes -1 and is skipped.
                        int lockStateIndex = (tag != null) ? (int)tag : -1;
                        if ( lockStateIndex >= 0 && saveGame.LoreLockState[lockStateIndex] == LockState.JustUnlocked )
                        {
                            saveGame.LoreLockState[lockStateIndex] = LockState.Unlocked;
                            // The lock state is indexed by the lore index from the tag, while the
                            // item is indexed by its display position in the pick list.
                            lorePick.Items[ lorePick.DisplaySelection ].IsNew = false;
                            newLoreRead = true;
                        }

                        // Clear the flag, there's no sense in checking this again and again
                        lorePick.HasReadNewSelection = false;
                    }
                    
                    break;
                    
                case FSM.StateStep.StateFinalise:
                    // LastSelectedLore receives the display position so the next Initialise can
                    // restore it.
                    loreMenu.Visible = false;
                    lorePick.TwistOut();
                    menu.Focus = null;
                    if ( saveGame != null )
                        saveGame.LastSelectedLore = lorePick.DisplaySelection;

                    // The entry still on screen at exit is cleared from JustUnlocked here too,
                    // since Core only does this once the pick control reports the selection as
                    // read.
                    var ftag = lorePick.DisplaySelectionItemTag;
                    int flockStateIndex = (ftag != null) ? (int)ftag : -1;
                    if (flockStateIndex >= 0 && saveGame != null && saveGame.LoreLockState[flockStateIndex] == LockState.JustUnlocked)
                    {
                        saveGame.LoreLockState[flockStateIndex] = LockState.Unlocked;
                        lorePick.Items[lorePick.DisplaySelection].IsNew = false;
                        newLoreRead = true;
                    }

                    // Save the unlock status
                    if ( newLoreRead )
                    {
                        if ( saveGame != null )
                            saveGame.RequestSave = true;
                        newLoreRead = false;
                    }
                    break;
            }
		}

        // Relics menu.
        public void StateRelic( FSM.StateStep stateStep, float deltaTime )
        {
            SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
            switch ( stateStep )
			{
                case FSM.StateStep.StateInitialise:
                    // The same shared lore controls are reset and reused for relics, with a
                    // different heading.
                    lorePick.Reset();

                    ActiveButtons = MenuButtons.Cancel;
                    hud.Visible = true;
                    loreHeading.Text = LocID.mnuRelic;
                    loreMenu.Visible = true;
                    pressStartText.Visible = false;
                    menu.Focus = lorePick;

                    lorePick.ClearItems();
                    loreCategories.ClearCategories();

                    // Fill in both achievements and actual relics and add the result to the menu
                    FillRelicPickItems(saveGame, false);
                    // Non-achievement relics are added first and achievements second; each call
                    // adds its own tab and separator, so list positions run across both groups
                    // while each Tag keeps the relic index.
                    FillRelicPickItems(saveGame, true);

                    // Set initial selected item.
                    lorePick.MainSelection = (saveGame != null) ? saveGame.LastSelectedRelic : 0;

                    // Prevent confirm button to appear in pick controller
                    lorePick.ActionColor = Color.Transparent;

                    // Update explanation text
                    UpdateRelicInfo();

                    lorePick.TwistIn();
                    ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1.0f);

                    // Avoid getting back into the menu immediately after exiting a level.
                    disableInputTimer = GETAWAY_COMPLETE_DELAY;
                    break;

                case FSM.StateStep.StateCore:
                    ApplyMenuMusic();

                    if (lorePick.HasChanged)
                        UpdateRelicInfo();

                    // No new relic selected before, check now
                    if ( lorePick.HasReadNewSelection )
                    {
                        // As with lore, any read selection raises newRelicRead, so Finalise will
                        // request a save.
                        newRelicRead = true;
                        var tag = lorePick.DisplaySelectionItemTag;
                        int lockStateIndex = (tag != null) ? (int)tag : -1;
                        // The tag is the relic index into RelicLockState, not the list position.
                        if ( lockStateIndex >= 0 && saveGame.RelicLockState[lockStateIndex] == LockState.JustUnlocked )
                        {
                            saveGame.RelicLockState[lockStateIndex] = LockState.Unlocked;
                            lorePick.Items[ lorePick.DisplaySelection ].IsNew = false;
                            newRelicRead = true;
                        }

                        // Clear the flag, there's no sense in checking this again and again
                        lorePick.HasReadNewSelection = false;
                    }

                    break;

                case FSM.StateStep.StateFinalise:
                    loreMenu.Visible = false;
                    lorePick.TwistOut();
                    menu.Focus = null;
                    // The exit position is stored for the next Initialise, and the on-screen entry
                    // is cleared from JustUnlocked as in the lore Finalise.
                    saveGame.LastSelectedRelic = lorePick.DisplaySelection;

                    var ftag = lorePick.DisplaySelectionItemTag;
                    int flockStateIndex = (ftag != null) ? (int)ftag : -1;
                    if (flockStateIndex >= 0 && saveGame.RelicLockState[flockStateIndex] == LockState.JustUnlocked)
                    {
                        saveGame.RelicLockState[flockStateIndex] = LockState.Unlocked;
                        lorePick.Items[lorePick.DisplaySelection].IsNew = false;
                        newRelicRead = true;
                    }

                    if (newRelicRead)
                    {
                        saveGame.RequestSave = true;
                        newRelicRead = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds one group of relics to lorePick, keeping only relics whose IsAchievement matches
        /// isAchievement, then adds a tab with that group's percent and a separator when the group
        /// has any entries.
        /// </summary>
        private void FillRelicPickItems(SaveGame save, bool isAchievement)
        {
            // Despite its name, hidden counts entries that are not Locked; total counts every
            // entry added in this group.
            int hidden = 0, total = 0;

            // Only the first 67 entries of Relics are read; each pass scans all 67 and skips those
            // of the other kind.
            int NUM_RELICS = 67;
            var relics = GameInfo.Singleton.Relics;
            for ( int a = 0; a < NUM_RELICS; ++a )
            {
                var relic = relics[a];
                // Because && binds tighter than ||, this skips a relic exactly when its
                // IsAchievement differs from isAchievement.
                if (isAchievement && !relic.IsAchievement || !isAchievement && relic.IsAchievement)
                {
                    continue;
                }

                // Small and Medium use Anim and Large uses AnimSelected, unlike lore items where
                // Medium also uses AnimSelected.
                var newItem = lorePick.AddItem(new PickControl.PickItem
                {
                    Name = relic.Name,
                    Title = relic.Subtitle,
                    Description = relic.Description,
                    Small = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)relic.Anim),
                    Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)relic.Anim),
                    Large = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)relic.AnimSelected),
                    Tag = a
                });
                
                if ( save != null && save.RelicLockState[a] != LockState.Locked )
                {
                    // Since the non-achievement pass runs first, a JustUnlocked non-achievement
                    // relic becomes the starting selection ahead of any JustUnlocked achievement.
                    if ( save.LastSelectedRelic < 0 && save.RelicLockState[a] == LockState.JustUnlocked )
                        save.LastSelectedRelic = lorePick.ItemCount - 1;

                    ++hidden;
                    newItem.IsNew = (save.RelicLockState[a] == LockState.JustUnlocked);
                }

                // Hide the name, title and description, unless relic is unlocked.
                if (!CheatManager.Singleton.IsActive(
                    CheatKind.UnlockAllRelics) && save != null && save.RelicLockState[a] == LockState.Locked )
                {
                    newItem.Name = LocID.bountyUnknown;
                    newItem.Title = LocID.Count;

                    // Never show achievement descriptions.
                    if (!isAchievement)
                        newItem.Description = LocID.bountyUnknown;

                    newItem.IconTint = Color.Black;
                }

                ++total;
            }

            // A group with no entries adds no tab or separator, and the percent division by total
            // is never reached with total at zero; for example 10 unlocked of 40 gives 10 * 100 /
            // 40 = 25.
            if (total > 0)
            {
                // Add and set up tabs.
                var catTitle = LocID.mnuAchievements;
                loreCategories.AddCategory(new CategoryTabControl.Category
                {
                    Name = isAchievement ? catTitle : LocID.mnuArtifacts,
                    Percent = (hidden * 100) / total
                });

                lorePick.AddCategorySeparator();
            }
        }

        // Perk purchase menu.
        public void StatePerks( FSM.StateStep stateStep, float deltaTime )
        {
            SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
            switch ( stateStep )
			{
                case FSM.StateStep.StateInitialise:
                    hud.Visible = true;

                    // A custom button order is applied while the perk screen is open; Finalise
                    // sets it back to null.
                    buttonDisplay.OverrideMenuButtonOrder = PERKS_BUTTONS_ORDER;

                    buttonDisplay.SetLocID(MenuButtons.MenuActionX, LocID.mnuPerksConfirm);
                    buttonDisplay.SetLocID(MenuButtons.MenuActionY, LocID.mnuQuestionMarkIcon);
                    buttonDisplay.SetLocID(MenuButtons.MenuActionRB, LocID.mnuClear);

                    menu.Focus = perkPick;
                    pressStartText.Visible = false;

                    // Both overlay flags start cleared, so Core only reacts to overlays opened
                    // during this visit.
                    perkHelpActive = false;
                    perkBoosterMinigameActive = false;
                    RepopulatePerksList();

                    // Give them a free help run through so they know what they're doing
                    if (saveGame != null && !saveGame.PerkHelpViewed)
                    {
                        menu.Focus = null;
                        buttonDisplay.ActiveButtons = MenuButtons.None;
                        perkCategories.IgnoreInput = true;
                        perkHelpActive = true;
                        hud.StartPerkHelp();
                    }
                    // No help means check for undeemed perks
                    else
                        CheckForUndeemedPerks();

                    perkPick.TwistIn();
                    // The pick and the selection details are refreshed after the list is rebuilt
                    // and the twist-in starts.
                    UpdatePerkPick();
                    UpdatePerkSelection(true);
                    ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1.0f);

                    // Avoid getting back into the menu immediately after exiting a level.
                    disableInputTimer = GETAWAY_COMPLETE_DELAY;

                    // Cleared at the end of Initialise, so only changes made in Core lead to a
                    // save on exit.
                    perkPickChanged = false;

                    // Called after the button labels and order are set at the start of Initialise.
                    buttonDisplay.RefreshStartPos();
                    break;
                    
                case FSM.StateStep.StateCore:
                {	
                    ApplyMenuMusic();

                    // If the HUD has been exited check for updates
                    if (!hud.InMenu)
                    {
                        // Start up the minigame right away
                        if (perkBoosterMinigameActive)
                        {
                            // When the booster flag is set it is handled first, and the help
                            // branch is not checked that frame.
                            perkBoosterMinigameActive = false;
                            RepopulatePerksList();
                            menu.Focus = perkPick;
                        }
                        else if (perkHelpActive)
                        {
                            perkHelpActive = false;

                            // If we have undeemed perks then the above function with restore the menu, otherwise put it back manually
                            if (!CheckForUndeemedPerks())
                            {
                                RepopulatePerksList();
                                menu.Focus = perkPick;
                            }
                        }
                    }

                    if (perkPick.HasChanged)
                    {
                        // Unlike lore and relics, the perk selection is written to the save on
                        // every change during Core, not at Finalise.
                        UpdatePerkPick();
                        UpdatePerkSelection(true);
                        saveGame.LastSelectedPerk = perkPick.DisplaySelection;
                    }
             
                    // Clear the LockState.JustUnlocked on a selected perk
                    if (perkPick.HasReadNewSelection)
                    {
                        var tag = perkPick.DisplaySelectionItemTag;
                        int pickIndex = tag != null ? (int)tag : -1;
                        // perkPickChanged is raised only when a perk actually moves from
                        // JustUnlockedInactive to UnlockedInactive, so merely viewing perks does
                        // not request a save.
                        if (pickIndex >= 0 && saveGame.PerkState[pickIndex] == PerkLockState.JustUnlockedInactive)
                        {
                            saveGame.PerkState[pickIndex] = PerkLockState.UnlockedInactive;
                            // The tag gives the perk index into PerkState, while Items is indexed
                            // by display position.
                            perkPick.Items[perkPick.DisplaySelection].IsNew = false;
                            perkPickChanged = true;
                        }
                        perkPick.HasReadNewSelection = false;
                    }
                }
				break;
                    
                case FSM.StateStep.StateFinalise:
                {
                    // Restore some sense of keyboard input
                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);

                    if (perkPickChanged)
                    {
                        if (saveGame != null)
                            saveGame.RequestSave = true;

                        perkPickChanged = false;
                    }

                    // The default button order is restored so other screens are not affected by
                    // the perk layout.
                    buttonDisplay.OverrideMenuButtonOrder = null;
                    perkMenu.Visible = false;
                    perkPick.TwistOut();
                    menu.Focus = null;
                    ActiveButtons = MenuButtons.Cancel;
                }
				break;	
            }
        }

        // Black market rewards screen
        public void StateRewards( FSM.StateStep stateStep, float deltaTime )
        {
            SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
			switch ( stateStep )
			{
                case FSM.StateStep.StateInitialise:
                    hud.Visible = true;
                    ActiveButtons = MenuButtons.Cancel;
                    menu.Focus = rewardsPick;
                    pressStartText.Visible = false;

                    // The rewards list is rebuilt on every entry to the screen.
                    RepopulateRewardsList();

                    rewardsPick.TwistIn();
                    ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1.0f);

                    // Reset at entry; the first-visit branch below raises it again, so a visit
                    // that shows the first-time help always requests a save on exit.
                    rewardsChanged = false;

                    // Avoid getting back into the menu immediately after exiting a level.
                    disableInputTimer = GETAWAY_COMPLETE_DELAY;

                    // If they haven't been in the market before, make them do the help first
                    if (saveGame != null && !saveGame.BlackMarketHelpViewed)
                    {
                        // The help overlay takes focus, hides buttons and blocks tab input; Core
                        // restores all three once the HUD closes.
                        hud.StartBlackMarketFirstTime();
                        menu.Focus = null;
                        buttonDisplay.ActiveButtons = MenuButtons.None;
                        rewardsCategories.IgnoreInput = true;
                        rewardsChanged = true;
                    }
					break;
                    
                case FSM.StateStep.StateCore:
                	ApplyMenuMusic();

                    // If the HUD has been exited check for updates
                    if (!hud.InMenu)
                    {
                        // A null focus after the HUD has closed is taken as the sign that the help
                        // overlay ran, so focus, buttons and tab input are restored once.
                        if (menu.Focus == null)
                        {
                            menu.Focus = rewardsPick;
                            ActiveButtons = MenuButtons.Cancel;
                            rewardsCategories.IgnoreInput = false;
                        }

                        // Selection changes and read flags are handled only while the HUD is
                        // closed, so input is not processed while the overlay is up.
                        if (rewardsPick.HasChanged)
                        {
                            UpdateRewardInfo();
                            saveGame.LastSelectedReward = rewardsPick.DisplaySelection;
                        }

                        // Re-lock it if we're moving off a Just Stocked item
                        if (rewardsPick.HasReadNewSelection)
                        {
                            // Any read selection raises rewardsChanged, so the visit ends with a
                            // save request even if no item was JustStocked.
                            rewardsChanged = true;
                            var tag = rewardsPick.DisplaySelectionItemTag;
                            int pickIndex = tag != null ? (int)tag : -1;
                            // The tag holds the reward index into RewardState, while Items is
                            // indexed by display position.
                            if (pickIndex >= 0 && saveGame.RewardState[pickIndex] == RewardLockState.JustStocked)
                            {
                                saveGame.RewardState[pickIndex] = RewardLockState.Stocked;
                                rewardsPick.Items[rewardsPick.DisplaySelection].IsNew = false;
                                rewardsChanged = true;
                            }

                            rewardsPick.HasReadNewSelection = false;
                        }
					}
                    break;

                case FSM.StateStep.StateFinalise:
                    // Finalise requests a save only when a change was flagged, then clears the
                    // flag.
                    if (rewardsChanged)
                    {
                        if (saveGame != null)
                            saveGame.RequestSave = true;

                        rewardsChanged = false;
                    }

                    rewardsMenu.Visible = false;
                    rewardsPick.TwistOut();
                    menu.Focus = null;
                    ActiveButtons = MenuButtons.Cancel;
                    break;		
			}
		}

        // Challenge mode screen.
        public void StateChallenges( FSM.StateStep stateStep, float deltaTime )
        {
			switch ( stateStep )
			{
                case FSM.StateStep.StateInitialise:
                    // The save is read only in Initialise, where the availability checks use it.
                    SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                    ActiveButtons = MenuButtons.Cancel;

                    PlayerManager.Singleton.RefreshLocalIDS();

                    // Include leaderboards if possible.
                    if (CanUseLeaderboards)
                    {
                        // The Y button is added to Cancel only when leaderboards can be used, and
                        // labelled for them.
                        ActiveButtons |= MenuButtons.MenuActionY;
                        buttonDisplay.SetLocID(MenuButtons.MenuActionY, LocID.mnuLeaderboardIcon);
                    }

                    var replay = Renderer.Singleton.ButtonRender;
                    replay.ClearKeyboardOverrides();
                    // The keyboard override at index 4 is set to L for this screen and undone in
                    // Finalise.
                    replay.OverrideKeyboardMapping[4] = Keys.L;
                    replay.UpdateKeyboardMapping(true);

                    menu.Focus = challengePick;
                    challengePick.ClearItems();
                    challengePick.ActionText = LocID.mnuPlay;

                    // Add a button for each challenge, showing a "locked" one where unavailable.
                    for (int i = 0; i < 2; ++i)
                    {
                        // ChallengeIsAvailable holds one check per challenge, each called with the
                        // save, which may be null.
                        if (ChallengeIsAvailable[i](saveGame))
                        {
                            challengePick.AddItem(new PickControl.PickItem
                            {
                                Name = CHALLENGE_ITEM_NAMES[i],
                                Title = LocID.Count,
                                Description = LocID.Count,
                                Small = new PickControl.AnimatedPickVisual(
                                    CHALLENGE_ITEMS_WINDOWS[i].Path, CHALLENGE_ITEMS_WINDOWS[i].Small),
                                Medium = new PickControl.AnimatedPickVisual(
                                    CHALLENGE_ITEMS_WINDOWS[i].Path, CHALLENGE_ITEMS_WINDOWS[i].Medium),
                                Large = new PickControl.AnimatedPickVisual(
                                    CHALLENGE_ITEMS_WINDOWS[i].Path, CHALLENGE_ITEMS_WINDOWS[i].Large),
                                Tag = i
                            });
                        }
                        else
                        {
                            challengePick.AddItem(new PickControl.PickItem
                            {
                                Name = CHALLENGE_ITEM_NAMES[i],
                                Title = LocID.Count,
                                Description = LocID.Count,
                                Small = new PickControl.AnimatedPickVisual(
                                    HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Small),
                                Medium = new PickControl.AnimatedPickVisual(
                                    HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Medium),
                                Large = new PickControl.AnimatedPickVisual(
                                    HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Large),
                                Tag = i
                            });
                        }
                    }

                    // Refreshed once after the list is built, then again in Core on each selection
                    // change.
                    UpdateChallengesPick();
              
                    challengePick.TwistIn();
                    ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1.0f);

                    challengeMenu.Visible = true;

                    // Avoid getting back into the menu immediately after exiting a level.
                    disableInputTimer = GETAWAY_COMPLETE_DELAY;
                    break;
                    
                case FSM.StateStep.StateCore:
                    ApplyMenuMusic();

                    // If the HUD has been exited check for updates
                    if (!hud.InMenu && ActiveButtons == MenuButtons.None)
                    {
                        ActiveButtons = MenuButtons.Cancel;
                        if (CanUseLeaderboards)
                            ActiveButtons |= MenuButtons.MenuActionY;
                    }

                    if ( challengePick.HasChanged )
                    {
                        UpdateChallengesPick();
					}
                    break;
                    
                case FSM.StateStep.StateFinalise:
                    // Removes the keyboard override set in Initialise and refreshes the mapping
                    // before focus is cleared and the menu hidden.
                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
                    menu.Focus = null;
                    challengeMenu.Visible = false;
                    break;
			}
		}
	}
}
