/*
 * Runs the title screen's lore, relic, perk, reward and challenge sub-menus as state handlers,
 * each called with a Start, Update or End step. Start fills a pick control, gives it menu focus
 * and snaps the layout into place. Update refreshes the detail panel when the selection moves and
 * marks newly unlocked entries as read. End hides the menu, clears focus and sets RequestSave on
 * the host player's SaveGame when something was read during the visit. Lore and relic share the
 * lorePick, loreMenu and loreCategories controls. Flags such as newLoreRead, perkPickChanged and
 * rewardsChanged carry between steps until End consumes them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Menu;
using Paris.Engine.Menu.Control;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.Game.Menu.Control;
using Paris.Menu;
using Paris.System.FSM;

namespace Paris.Game.Menu
{
  public partial class TitleScreen : MenuBase
  {
    /// <summary>
    /// Lists the first 27 lore entries, restores the last selection and turns NewUnlock entries
    /// into JustSeenInMenu once read, so End can request a single save for the visit.
    /// </summary>
    public void StateLore(FSM.StateStep stateStep, float deltaTime)
    {
      // The cast yields null when the host save is not a SaveGame; Start and End guard for that.
      // Update reads save only for an entry marked new, and only a save marks one.
      SaveGame save = PlayerManager.Singleton.HostPlayer.Save as SaveGame;

      switch (stateStep)
      {
        case FSM.StateStep.Start:
          // lorePick is also filled by StateRelic, so it is reset and emptied on every entry
          // before this state's items go in.
          lorePick.Reset();

          ActiveButtons = MenuButtons.Cancel;
          hud.Visible = true;
          loreHeading.Text = LocID.mnuLore;

          loreMenu.Visible = true;
          pressStartText.Visible = false;
          menu.Focus = lorePick;

          lorePick.ClearItems();
          loreCategories.ClearCategories();
          int discoveredCount = 0;
          List<LoreInfo> lores = GameInfo.Singleton.Lores;
          // Tag stores the lore index i, which later steps use to map the selected item back to
          // save.LoreLockState.
          for (int i = 0; i < 27; i++)
          {
            LoreInfo lore = lores[i];

            PickControl.PickItem pickItem = lorePick.AddItem(
                new PickControl.PickItem()
                {
                  Name = lore.Title,
                  Title = lore.Subtitle,
                  Description = lore.Description,

                  Small = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)lore.Anim),
                  Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)lore.AnimSelected),
                  Large = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)lore.AnimSelected),
                  Tag = i
                }
              );

            // Any state other than Locked counts toward the discovered percentage; only NewUnlock
            // entries get the new marker.
            if (save != null && save.LoreLockState[i] != LockState.Locked)
            {
              // A negative LastSelectedLore means no selection is stored, so the first NewUnlock
              // entry becomes the selection. ItemCount - 1 is the position of the item just added:
              // if entries 0 to 4 are locked and 5 is NewUnlock, the selection becomes 5.
              if (save.LastSelectedLore < 0 && save.LoreLockState[i] == LockState.NewUnlock)
                save.LastSelectedLore = lorePick.ItemCount - 1;

              discoveredCount++;
              pickItem.IsNew = save.LoreLockState[i] == LockState.NewUnlock;
            }

            // Locked entries are masked with a black icon and the unknown text unless LoreCheat is
            // active. With no SaveGame, nothing is masked.
            if (!CheatManager.Singleton.IsActive(GameCheats.LoreCheat)
                && save != null && save.LoreLockState[i] == LockState.Locked)
            {
              pickItem.IconTint = Color.Black;
              pickItem.Name = LocID.bountyUnknown;
              pickItem.Title = LocID.Count;
              pickItem.Description = LocID.bountyUnknown;
            }
          }

          // Integer division rounds down, so 13 of 27 discovered gives 1300 / 27 = 48 percent.
          loreCategories.AddCategory(new CategoryTabControl.Category()
              {
                Name = LocID.mnuLore,
                Percent = (discoveredCount * 100) / 27
              });

          lorePick.AddCategorySeparator();

          // With no SaveGame the selection starts on the first item.
          lorePick.MainSelection = save != null ? save.LastSelectedLore : 0;
          lorePick.ActionColor = Color.Transparent;
          UpdateLoreInfo();

          lorePick.TwistIn();

          // Passing the current state as both source and target at progress 1 snaps the layout
          // straight to its final position.
          ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1);
          disableInputTimer = GETAWAY_COMPLETE_DELAY;
          break;

        case FSM.StateStep.Update:
          ApplyMenuMusic();

          // HasChanged is raised by the pick control when the highlighted item moves, so the info
          // panel only redraws then.
          if (lorePick.HasChanged)
          {
            UpdateLoreInfo();
          }
          // The read is handled once per item. Clearing HasReadNewSelection at the end stops the
          // same item from being processed again on the next frame.
          if (lorePick.HasReadNewSelection)
          {
            newLoreRead = true;

            //update save memory
            int readIndex = lorePick.DisplaySelectionItemTag != null ? (int)lorePick.DisplaySelectionItemTag : -1;
            if (readIndex >= 0 && save.LoreLockState[readIndex] == LockState.NewUnlock)
            {
              save.LoreLockState[readIndex] = LockState.JustSeenInMenu;
              lorePick.Items[lorePick.DisplaySelection].IsNew = false;
              newLoreRead = true;
            }

            lorePick.HasReadNewSelection = false;
          }
          break;

        case FSM.StateStep.End:
          loreMenu.Visible = false;
          lorePick.TwistOut();

          menu.Focus = null;

          // The selection is stored here so the next Start reopens on the same item.
          if (save != null)
            save.LastSelectedLore = lorePick.DisplaySelection;

          // Covers an entry still on screen when the menu is left, which may not have raised
          // HasReadNewSelection yet.
          int displaySelectItem = lorePick.DisplaySelectionItemTag != null ? (int)lorePick.DisplaySelectionItemTag : -1;
          if (displaySelectItem >= 0 && save != null && save.LoreLockState[displaySelectItem] == LockState.NewUnlock)
          {
            save.LoreLockState[displaySelectItem] = LockState.JustSeenInMenu;
            lorePick.Items[lorePick.DisplaySelection].IsNew = false;
            newLoreRead = true;
          }

          // Every read during the visit is folded into one save request, and the flag is cleared
          // for the next visit.
          if (newLoreRead)
          {
            save.RequestSave = true;
            newLoreRead = false;
          }

          break;
      }
    }

    /// <summary>
    /// Works like StateLore but splits the relics into a relic group and an achievement group, each
    /// with its own category tab.
    /// </summary>
    public void StateRelic(FSM.StateStep stateStep, float deltaTime)
    {
      SaveGame save = PlayerManager.Singleton.HostPlayer.Save as SaveGame;

      switch (stateStep)
      {
        case FSM.StateStep.Start:

          lorePick.Reset();

          ActiveButtons = MenuButtons.Cancel;
          hud.Visible = true;
          loreHeading.Text = LocID.mnuRelic;

          loreMenu.Visible = true;
          pressStartText.Visible = false;
          menu.Focus = lorePick;

          lorePick.ClearItems();
          loreCategories.ClearCategories();

          // The order matters: plain relics come first and achievements second. Each call adds its
          // own tab and separator, so item positions in lorePick differ from relic indices.
          FillRelicPickItems(save, false);
          FillRelicPickItems(save, true);

          // LastSelectedRelic is a position in the combined list, not a relic index.
          lorePick.MainSelection = save != null ? save.LastSelectedRelic : 0;
          lorePick.ActionColor = Color.Transparent;
          UpdateRelicInfo();

          lorePick.TwistIn();

          ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1);
          disableInputTimer = GETAWAY_COMPLETE_DELAY;
          break;

        case FSM.StateStep.Update:
          ApplyMenuMusic();

          if (lorePick.HasChanged)
          {
            UpdateRelicInfo();
          }
          if (lorePick.HasReadNewSelection)
          {
            newRelicRead = true;

            //update save memory
            int readIndex = lorePick.DisplaySelectionItemTag != null ? (int)lorePick.DisplaySelectionItemTag : -1;
            if (readIndex >= 0 && save.RelicLockState[readIndex] == LockState.NewUnlock)
            {
              save.RelicLockState[readIndex] = LockState.JustSeenInMenu;
              lorePick.Items[lorePick.DisplaySelection].IsNew = false;
              newRelicRead = true;
            }

            lorePick.HasReadNewSelection = false;
          }
          break;

        case FSM.StateStep.End:
          loreMenu.Visible = false;
          lorePick.TwistOut();

          menu.Focus = null;


          // The display position is stored and fed back into MainSelection on the next Start.
          save.LastSelectedRelic = lorePick.DisplaySelection;

          // Tag holds the relic index, which indexes RelicLockState directly even though items
          // from the other group sit in between.
          int displaySelectItem = lorePick.DisplaySelectionItemTag != null ? (int)lorePick.DisplaySelectionItemTag : -1;
          if (displaySelectItem >= 0 && save.RelicLockState[displaySelectItem] == LockState.NewUnlock)
          {
            save.RelicLockState[displaySelectItem] = LockState.JustSeenInMenu;
            lorePick.Items[lorePick.DisplaySelection].IsNew = false;
            newRelicRead = true;
          }

          if (newRelicRead)
          {
            save.RequestSave = true;
            newRelicRead = false;
          }
          break;
      }
    }

    /// <summary>
    /// Walks the first 67 relics and adds only those whose IsAchievement matches the flag. It then
    /// adds a category tab with the discovered percentage for that group.
    /// </summary>
    private void FillRelicPickItems(SaveGame save, bool isAchievement)
    {
      int discoveredCount = 0;
      int relicsToShow = 0;

      List<RelicInfo> relics = GameInfo.Singleton.Relics;
      for (int i = 0; i < 67; i++)
      {
        RelicInfo relic = relics[i];

        // Equivalent to relic.IsAchievement == isAchievement.
        if ((isAchievement && relic.IsAchievement) || (!isAchievement && !relic.IsAchievement))
        {
          PickControl.PickItem pickItem = lorePick.AddItem(
              new PickControl.PickItem()
              {
                Name = relic.Name,
                Title = relic.Subtitle,
                Description = relic.Description,

                Small = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)relic.Anim),
                Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)relic.Anim),
                Large = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)relic.AnimSelected),
                Tag = i
              }
            );

          if (save != null && save.RelicLockState[i] != LockState.Locked)
          {
            // ItemCount - 1 counts everything already in lorePick, including the whole first
            // group. The first NewUnlock achievement therefore lands after all the plain relics.
            if (save.LastSelectedRelic < 0 && save.RelicLockState[i] == LockState.NewUnlock)
              save.LastSelectedRelic = lorePick.ItemCount - 1;

            discoveredCount++;
            pickItem.IsNew = save.RelicLockState[i] == LockState.NewUnlock;
          }

          if (!CheatManager.Singleton.IsActive(GameCheats.RelicCheat)
              && save != null && save.RelicLockState[i] == LockState.Locked)
          {
            pickItem.Name = LocID.bountyUnknown;
            pickItem.Title = global::Paris.Game.Data.LocID.Count;
            // Locked achievements keep their real description, so the player can see how to earn
            // them. Locked plain relics hide it.
            if (!isAchievement)
              pickItem.Description = LocID.bountyUnknown;
            pickItem.IconTint = Color.Black;
          }

          relicsToShow++;
        }
      }

      // An empty group adds no tab and no separator, and the division by zero is never reached.
      // Otherwise 5 of 12 discovered gives 500 / 12 = 41 percent.
      if (relicsToShow > 0)
      {
        LocID locId = LocID.mnuAchievements;
        loreCategories.AddCategory(new CategoryTabControl.Category()
            {
              Name = isAchievement ? locId : LocID.mnuRelic,
              Percent = (discoveredCount * 100) / relicsToShow
            });

        lorePick.AddCategorySeparator();
      }
    }

    /// <summary>
    /// Runs the perk list. On the first visit it plays a help overlay with input blocked; otherwise
    /// it checks for undeemed perks before handing focus to perkPick.
    /// </summary>
    public void StatePerks(FSM.StateStep stateStep, float deltaTime)
    {
      SaveGame save = PlayerManager.Singleton.HostPlayer.Save as SaveGame;

      switch (stateStep)
      {
        case FSM.StateStep.Start:
          hud.Visible = true;
          // The custom button order and X, Y and RB labels apply only while this state is active;
          // End resets the order override to null.
          buttonDisplay.OverrideMenuButtonOrder = PERKS_BUTTONS_ORDER;
          buttonDisplay.SetLocID(MenuButtons.MenuActionX, LocID.mnuPerksConfirm);
          buttonDisplay.SetLocID(MenuButtons.MenuActionY, LocID.mnuQuestionMarkIcon);
          buttonDisplay.SetLocID(MenuButtons.MenuActionRB, LocID.mnuClear);

          menu.Focus = perkPick;
          pressStartText.Visible = false;
          perkHelpActive = false;
          perkBoosterMinigameActive = false;
          RepopulatePerksList();

          // Focus, buttons and category input are all disabled while the HUD plays the help.
          // Update restores them once the HUD leaves its menu.
          if (save != null && !save.PerkHelpViewed)
          {
            menu.Focus = null;
            buttonDisplay.ActiveButtons = MenuButtons.None;
            perkCategories.IgnoreInput = true;
            perkHelpActive = true;
            hud.StartPerkHelp();
          }
          else
          {
            CheckForUndeemedPerks();
          }

          perkPick.TwistIn();
          UpdatePerkPick();
          UpdatePerkSelection(true);

          ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1);
          disableInputTimer = GETAWAY_COMPLETE_DELAY;
          perkPickChanged = false;

          buttonDisplay.RefreshStartPos();
          break;

        case FSM.StateStep.Update:
          ApplyMenuMusic();

          // The HUD overlay has closed. A finished booster minigame is handled before finished
          // help.
          if (!hud.InMenu)
          {
            if (perkBoosterMinigameActive)
            {
              perkBoosterMinigameActive = false;
              RepopulatePerksList();
              menu.Focus = perkPick;
            }
            else if (perkHelpActive)
            {
              perkHelpActive = false;
              // The list is rebuilt and focus returned only when CheckForUndeemedPerks returns
              // false. When it returns true, focus stays off here.
              if (!CheckForUndeemedPerks())
              {
                RepopulatePerksList();
                menu.Focus = perkPick;
              }
            }
          }

          if (perkPick.HasChanged)
          {
            UpdatePerkPick();
            UpdatePerkSelection(true);

            // Unlike lore and relics, the perk selection is saved on every change rather than at
            // End.
            save.LastSelectedPerk = perkPick.DisplaySelection;
          }
          if (perkPick.HasReadNewSelection)
          {
            int readIndex = perkPick.DisplaySelectionItemTag != null ? (int)perkPick.DisplaySelectionItemTag : -1;
            // JustUnlockedInactive becomes UnlockedInactive once viewed, and perkPickChanged makes
            // End request a save.
            if (readIndex >= 0 && save.PerkState[readIndex] == PerkLockState.JustUnlockedInactive)
            {
              save.PerkState[readIndex] = PerkLockState.UnlockedInactive;
              perkPick.Items[perkPick.DisplaySelection].IsNew = false;
              perkPickChanged = true;
            }

            perkPick.HasReadNewSelection = false;
          }
          break;

        case FSM.StateStep.End:
          // Keyboard overrides are cleared and the mapping refreshed when leaving, so later menus
          // get default keys.
          Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
          Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
          if (perkPickChanged)
          {
            if (save != null)
              save.RequestSave = true;
            perkPickChanged = false;
          }
          buttonDisplay.OverrideMenuButtonOrder = null;

          perkMenu.Visible = false;
          perkPick.TwistOut();

          menu.Focus = null;
          ActiveButtons = MenuButtons.Cancel;
          break;
      }
    }

    /// <summary>
    /// Runs the rewards list. On the first visit it plays the black market introduction, and it
    /// marks JustStocked rewards as Stocked once viewed.
    /// </summary>
    public void StateRewards(FSM.StateStep stateStep, float deltaTime)
    {
      SaveGame save = PlayerManager.Singleton.HostPlayer.Save as SaveGame;

      switch (stateStep)
      {
        case FSM.StateStep.Start:
          hud.Visible = true;
          ActiveButtons = MenuButtons.Cancel;
          menu.Focus = rewardsPick;
          pressStartText.Visible = false;

          RepopulateRewardsList();

          rewardsPick.TwistIn();

          ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1);
          rewardsChanged = false;
          disableInputTimer = GETAWAY_COMPLETE_DELAY;

          // rewardsChanged is set here so a save is requested on leaving even if nothing else is
          // read during the visit.
          if (save != null && !save.BlackMarketHelpViewed)
          {
            hud.StartBlackMarketFirstTime();

            menu.Focus = null;
            buttonDisplay.ActiveButtons = MenuButtons.None;
            rewardsCategories.IgnoreInput = true;

            rewardsChanged = true;
          }
          break;

        case FSM.StateStep.Update:
          ApplyMenuMusic();

          if (!hud.InMenu)
          {
            // A null focus is how Update knows the introduction overlay was showing. Focus,
            // buttons and tab input come back the first frame after the HUD leaves its menu.
            if (menu.Focus == null)
            {
              menu.Focus = rewardsPick;

              ActiveButtons = MenuButtons.Cancel;
              rewardsCategories.IgnoreInput = false;
            }

            // All selection handling waits until the HUD overlay is closed.
            if (rewardsPick.HasChanged)
            {
              UpdateRewardInfo();
              save.LastSelectedReward = rewardsPick.DisplaySelection;
            }
            if (rewardsPick.HasReadNewSelection)
            {
              rewardsChanged = true;

              int readIndex = rewardsPick.DisplaySelectionItemTag != null ? (int)rewardsPick.DisplaySelectionItemTag : -1;
              // JustStocked becomes Stocked once viewed, which clears the new marker for later
              // visits.
              if (readIndex >= 0 && save.RewardState[readIndex] == RewardLockState.JustStocked)
              {
                save.RewardState[readIndex] = RewardLockState.Stocked;
                rewardsPick.Items[rewardsPick.DisplaySelection].IsNew = false;
                rewardsChanged = true;
              }

              rewardsPick.HasReadNewSelection = false;
            }
          }
          break;

        case FSM.StateStep.End:
          if (rewardsChanged)
          {
            if (save != null)
              save.RequestSave = true;
            rewardsChanged = false;
          }

          rewardsMenu.Visible = false;
          rewardsPick.TwistOut();

          menu.Focus = null;
          ActiveButtons = MenuButtons.Cancel;
          break;
      }
    }

    /// <summary>
    /// Shows two challenge entries. It adds the Y button and remaps keyboard L to the tertiary
    /// action while leaderboards are usable, and End removes that mapping.
    /// </summary>
    public void StateChallenges(FSM.StateStep stateStep, float deltaTime)
    {
      switch (stateStep)
      {
        case FSM.StateStep.Start:
          ActiveButtons = MenuButtons.Cancel;

          // Local player IDs are refreshed before CanUseLeaderboards is checked below.
          global::Paris.Engine.System.PlayerManager.Singleton.RefreshLocalIDS();

          if (CanUseLeaderboards)
          {
            ActiveButtons |= MenuButtons.MenuActionY;
            buttonDisplay.SetLocID(MenuButtons.MenuActionY, LocID.mnuLeaderboardIcon);
          }

          Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
          // L is placed on the tertiary action only for this state; End clears the override and
          // refreshes the mapping.
          Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[(int)ButtonRender.BRButtons.TERTIARY_ACTION] = Microsoft.Xna.Framework.Input.Keys.L;
          Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);

          menu.Focus = challengePick;

          challengePick.ClearItems();
          challengePick.ActionText = LocID.mnuPlay;

          // Both items take their name and art from parallel arrays indexed by i. Title and
          // Description are set to LocID.Count.
          for (int i = 0; i < 2; ++i)
          {
            challengePick.AddItem(
                    new PickControl.PickItem()
                    {
                      Name = CHALLENGE_ITEM_NAMES[i],
                      Title = global::Paris.Game.Data.LocID.Count,
                      Description = global::Paris.Game.Data.LocID.Count,

                      Small = new PickControl.AnimatedPickVisual(CHALLENGE_ITEMS_WINDOWS[i].Path, CHALLENGE_ITEMS_WINDOWS[i].Small),
                      Medium = new PickControl.AnimatedPickVisual(CHALLENGE_ITEMS_WINDOWS[i].Path, CHALLENGE_ITEMS_WINDOWS[i].Medium),
                      Large = new PickControl.AnimatedPickVisual(CHALLENGE_ITEMS_WINDOWS[i].Path, CHALLENGE_ITEMS_WINDOWS[i].Large),
                      Tag = i
                    }
                  );
          }

          UpdateChallengesPick();

          challengePick.TwistIn();

          ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1);
          challengeMenu.Visible = true;
          disableInputTimer = GETAWAY_COMPLETE_DELAY;
          break;

        case FSM.StateStep.Update:
          ApplyMenuMusic();

          // Buttons left at None, for example by an overlay, are restored once the HUD is out of
          // its menu, including Y when leaderboards are usable.
          if (!hud.InMenu && ActiveButtons == MenuButtons.None)
          {
            ActiveButtons = MenuButtons.Cancel;
            if (CanUseLeaderboards)
              ActiveButtons |= MenuButtons.MenuActionY;
          }

          if (challengePick.HasChanged)
          {
            UpdateChallengesPick();
          }
          break;

        case FSM.StateStep.End:
          // Undoes the L key override set in Start.
          Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
          Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);

          menu.Focus = null;

          challengeMenu.Visible = false;
          break;
      }
    }

  }
}
