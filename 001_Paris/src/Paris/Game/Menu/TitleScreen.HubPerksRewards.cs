/*
 * Builds the title menu's perk, hub and rewards pick lists from the host player's SaveGame, and
 * writes equip and purchase toggles back into that save and the player's status. Each Repopulate
 * or Refresh method clears its pick control and rebuilds it, then calls the matching Update
 * method. The Update methods set frame colours, action text, buttons and descriptions from
 * remaining points (MaxPP - UsedPP) or black market coins and the cheat levels. The Validate
 * methods handle a toggle and return the item's new toggle state; they change PerkState or
 * RewardState, add or remove starting effects, re-run the Update methods and raise perkPickChanged
 * or rewardsChanged. Item Tags hold indexes into GameInfo's Perks or Rewards lists and into the
 * save's state arrays, which is how every method maps a selection back to data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Menu.Control;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.Game.Effects;
using Paris.Game.Menu.Control;
using Paris.Game.HUD;

namespace Paris.Game.Menu
{
    /// <summary>
    /// The title menu
    /// </summary>
    public partial class TitleScreen : MenuBase
    {
        /// <summary>
        /// Update the item pick menu
        /// </summary>
        private void RepopulatePerksList()
        {
            // The perk menu is shown before the rebuild; if the save is null the list stays empty
            // and selection falls back to 0.
            perkMenu.Visible = true;

            //Populate the pick control with items
            perkPick.ClearItems();
            
            var player = PlayerManager.Singleton.HostPlayer;
            // The save is read fresh on each call through the host player; a Save that is not a
            // SaveGame yields null, and every block below checks for that.
            var save = player.Save as SaveGame;

            // The status holds MaxPP and the effect lists that equip and remove operations change.
            var status = GameInfo.Singleton.PlayerStatuses[(int)player.PlayerID];

            if (save != null)
            {
                // Called before perkActiveControl reads the save, so the active-perk display is
                // built from the refreshed equipped set.
                save.RefreshEquippedPerks();
                perkActiveControl.UpdateFromSave(save, status);

                // The toggle labels are set on each rebuild, before any item is added.
                perkPick.TextToggleOn = LocID.mnuEquip;
                perkPick.TextToggleOff = LocID.mnuRemove;

                perkCategories.ClearCategories();
                // Walks the categories from Curse up to the Count sentinel, so it relies on the
                // enum's declared order; ShopItem perks never get a tab here.
                for (PerkCategory category = PerkCategory.Curse; category != PerkCategory.Count; category++)
                {
                    if (category != PerkCategory.ShopItem)
                    {
                        // Becomes false once the first visible perk of the category is added; a
                        // category with nothing visible gets no separator and no tab.
                        bool empty = true;
                        int categoryTotal = 0;
                        int categoryUnlocked = 0;
                        for (int i = 0; i < GameInfo.Singleton.Perks.Count; i++)
                        {
                            PerkInfo info = GameInfo.Singleton.Perks[i];

                            if (info.Category == category)
                            {
                                // The total counts hidden perks as well, so the tab percent is the
                                // share revealed: 3 listed out of 8 gives 3 * 100 / 8 = 37 through
                                // integer division.
                                categoryTotal++;
                                // Hidden perks are listed only while PerkCheat is active.
                                if (save.PerkState[i] != PerkLockState.Hidden || CheatManager.Singleton.IsActive(GameCheats.PerkCheat))
                                {
                                    if (empty)
                                    {
                                        empty = false;
                                    }

                                    // Tag is the perk's index in GameInfo.Perks and
                                    // save.PerkState; the Update and Validate methods cast it back
                                    // to look the perk up, and separators carry no Tag.
                                    PickControl.PickItem item = perkPick.AddItem(new PickControl.PickItem()
                                        {
                                            Name = info.Name,
                                            Title = info.Subtitle,
                                            Description = info.Description,
                                            Small = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)info.Icon),
                                            Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)info.IconSelected),
                                            Large = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)info.IconSelected),
                                            Tag = i,
                                            ToggledOn = (save.PerkState[i] == PerkLockState.UnlockedActive)
                                        });

                                    // The item's value shows the perk's point price.
                                    item.Value.Value = info.PerksPrice;
                                    item.IsNew = (save.PerkState[i] == PerkLockState.JustUnlockedInactive);

                                    // With no remembered selection (negative), the first
                                    // just-unlocked perk becomes the selection; ItemCount - 1 is
                                    // the index of the item just added, and separators count
                                    // toward it.
                                    if (save.LastSelectedPerk < 0 && save.PerkState[i] == PerkLockState.JustUnlockedInactive)
                                    {
                                        save.LastSelectedPerk = perkPick.ItemCount - 1;
                                    }
                                    categoryUnlocked++;
                                }
                            }
                        }

                        if (!empty)
                        {
                            // A separator closes each non-empty category, so item indexes and
                            // category tabs stay aligned through CategoryIndex.
                            perkPick.AddCategorySeparator();
                            perkCategories.AddCategory(
                                new CategoryTabControl.Category
                                {
                                    Name = PerkCategoryData.NAMES[(int)category],
                                    Percent = categoryUnlocked * 100 / categoryTotal
                                }
                            );
                        }
                    }
                }
            }

            // UpdatePerkPick recolours every item and UpdatePerkSelection refreshes the
            // description; both run even when the save is null.
            UpdatePerkPick();
            UpdatePerkSelection(true);

            // Restores the last selected list index from the save, so the list reopens on the perk
            // the player last touched.
            perkPick.MainSelection = save != null ? save.LastSelectedPerk : 0;

            // If the restored index lands on a separator it moves one step forward; a separator at
            // index 4 moves selection to 5.
            if (perkPick.MainSelection >= 0 && perkPick.MainSelection < perkPick.Items.Count && perkPick.Items[perkPick.MainSelection].IsSeparator)
            {
                perkPick.MainSelection += 1;
            }
        }

        
        /// <summary>
        /// Booster Pack redeeming minigame.
        /// </summary>
        private bool CheckForUndeemedPerks()
        {
            // The save is checked for null before any pack counting.
            var player = PlayerManager.Singleton.HostPlayer;
            var save = player.Save as SaveGame;

            if (save != null)
            {
                // Work is done only when levels are unredeemed or packs are still pending.
                if (save.LastRedeemedPerkLevel < save.ExperienceLevel || save.UnredeemedSilverPerkPacks > 0 || save.UnredeemedGoldPerkPacks > 0)
                {
                    // Counts hidden perks, which caps how many packs can still be handed out.
                    int lockedPerks = 0;
                    for (int i = 0; i < save.PerkState.Length; i++)
                    {
                        if (save.PerkState[i] == PerkLockState.Hidden)
                        {
                            lockedPerks++;
                        }
                    }

                    // Each level gained since the last redemption grants one pack, gold when the
                    // level number is a multiple of 5: from 3 to level 6 gives silver for 4, gold
                    // for 5 and silver for 6, leaving LastRedeemedPerkLevel at 6.
                    while (save.LastRedeemedPerkLevel < save.ExperienceLevel)
                    {
                        if ((save.LastRedeemedPerkLevel + 1) % 5 == 0)
                        {
                            save.UnredeemedGoldPerkPacks++;
                        }
                        else
                        {
                            save.UnredeemedSilverPerkPacks++;
                        }

                        save.LastRedeemedPerkLevel++;
                    }

                    // Each gold pack reserves two hidden perks and silver packs get the rest: with
                    // 5 hidden, 3 gold and 4 silver pending, gold becomes min(3, 5 / 2) = 2 and
                    // silver becomes min(4, 5 - 4) = 1.
                    save.UnredeemedGoldPerkPacks = Math.Min(save.UnredeemedGoldPerkPacks, lockedPerks / 2);
                    save.UnredeemedSilverPerkPacks = Math.Min(save.UnredeemedSilverPerkPacks, lockedPerks - save.UnredeemedGoldPerkPacks * 2);

                    // With no hidden perks both counters clamp to 0 and the method returns false
                    // without starting the minigame.
                    if(lockedPerks > 0)
                    {
                        // Menu focus, category tab input and the button bar are switched off
                        // before the HUD minigame starts, so menu input does not run alongside it.
                        menu.Focus = null;
                        perkCategories.IgnoreInput = true;
                        buttonDisplay.ActiveButtons = MenuButtons.None;
                        perkBoosterMinigameActive = true;
                        hud.StartBoosterPackMinigame();
                        // True tells the caller that the minigame has started.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Update the hub item pick menu
        /// </summary>
        private void UpdateHubPick()
        {
            var player = PlayerManager.Singleton.HostPlayer;
            var save = player.Save as SaveGame;

            // The tag is the hub slot index stored on the displayed item, or -1 when the item has
            // no Tag.
            int tag = hubPick.DisplaySelectionItemTag != null ? (int)hubPick.DisplaySelectionItemTag : -1;

            // The action button is hidden when the slot's HubIsUnlocked delegate reports it locked
            // for this save.
            hubPick.HideButton = HubIsUnlocked[tag](save) == false;

            // Reset on every call, so only the branches below can disable the action.
            hubPick.ActionDisabled = false;
            // Slot 4 is disabled while a saved run exists, matching the alternate item
            // RefreshHubItems builds for it in that case.
            if(tag == 4 && save != null && save.HasSavedRunProgression == true)
            {
                hubPick.ActionDisabled = true;
            }
            else if(tag==1)
            {
                // Slot 1 switches between the disabled and the normal item as seed validity or
                // leaderboard access changes; Value.Value == 1 marks the disabled item, so
                // ReplaceItem runs only when the state has actually flipped.
                if(HubCanBeUnlocked[1](save))
                {
                    if (!GameInfo.Singleton.ChallengesSeedValid || !CanUseLeaderboards)
                    {
                        hubPick.ActionDisabled = true;

                        if (hubPick.Items[1].Value.Value != 1)
                        {
                            int index = 1;
                            hubPick.ReplaceItem(index, CreateChallengesDisabledPickItem(index));
                        }
                    }
                    else if (hubPick.Items[1].Value.Value == 1)
                    {
                        int index = 1;
                        hubPick.ReplaceItem(index, CreateUnlockedHubItem(index));
                    }
                }
            }
            else if(tag==0)
            {
                // The Y action is added on slot 0 only while a saved run exists, when
                // RefreshHubItems shows the continue item there; slot 0 without a saved run leaves
                // ActiveButtons unchanged.
                if (save != null && save.HasSavedRunProgression == true)
                {
                    ActiveButtons |= MenuButtons.MenuActionY;
                }
            }
            else
            {
                // Every tag not handled by the branches above clears the Y action.
                ActiveButtons &= ~MenuButtons.MenuActionY;
            }

            // The "new" markers are recomputed after each selection change.
            UpdateHubIsNew(save);
        }


        /// <summary>
        /// Indexes 0, 2, 3 and 4 equal hub slots because RefreshHubItems adds exactly one item per
        /// slot in order; this needs at least five items.
        /// </summary>
        private void UpdateHubIsNew(SaveGame save)
        {
            if (save != null)
            {
                // Lore and relic slots show as new only when their lock state is nonzero and the
                // save flags new content.
                hubPick.Items[2].IsNew = save.HasNewLore && (save.HubLockState[2] != 0);

                hubPick.Items[3].IsNew = save.HasNewRelic && ((save.HubLockState[3] != 0));

                // The rewards slot is not marked new while a saved run exists, the same case in
                // which UpdateHubPick disables it.
                hubPick.Items[4].IsNew = save.HasNewRewards && (int)save.HubLockState[4] != 0 && !save.HasSavedRunProgression;

                // Slot 0 follows HasNewBounty alone, with no lock check.
                hubPick.Items[0].IsNew = save.HasNewBounty;
            }
        }

        /// <summary>
        /// Repopulate hub item menu
        /// </summary>
        private void RefreshHubItems(SaveGame save)
        {
            // Clears the items so the rebuilt list matches the current save exactly.
            hubPick.ClearItems();

            // One item is added for each entry in HubIsUnlocked, so an item's index, its Tag and
            // its hub slot are the same number.
            for(int i=0;i<HubIsUnlocked.Length;++i)
            {
                if(HubIsUnlocked[i](save))
                {
                    // With a saved run, slot 0 is replaced by the continue item, which is why
                    // UpdateHubPick offers the Y action there.
                    if(i==0 && save != null && save.HasSavedRunProgression == true)
                    {
                        hubPick.AddItem(new PickControl.PickItem()
                        {
                            Name = LocID.mnuContinue,
                            Title = LocID.Count,
                            Description = LocID.Count,
                            Small = new PickControl.AnimatedPickVisual(HUB_CONTINUE_ITEM.Path, HUB_CONTINUE_ITEM.Small),
                            Medium = new PickControl.AnimatedPickVisual(HUB_CONTINUE_ITEM.Path, HUB_CONTINUE_ITEM.Medium),
                            Large = new PickControl.AnimatedPickVisual(HUB_CONTINUE_ITEM.Path, HUB_CONTINUE_ITEM.Large),
                            Tag = i
                        });
                    }
                    else if(i==4 && save != null && save.HasSavedRunProgression == true)
                    {
                        // With a saved run, slot 4 uses large frame 28 and mint and black colours;
                        // UpdateHubPick disables its action in this state.
                        hubPick.AddItem(new PickControl.PickItem()
                        {
                            Name = HUB_ITEM_NAMES[i],
                            Title = LocID.Count,
                            Description = LocID.Count,
                            Small = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[i].Path, HUB_ITEM_WINDOW_INFO[i].Small),
                            Medium = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[i].Path, HUB_ITEM_WINDOW_INFO[i].Medium),
                            Large = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[i].Path, 28),
                            Tag = i,
                            OverrideFrameColor=FlinthookColors.Mint,
                            OverrideInnerColor = Microsoft.Xna.Framework.Color.Black
                        });
                    }
                    else
                    {
                        if(i==1)
                        {
                            // Slot 1 starts as the disabled item when the challenge seed is
                            // invalid or leaderboards are unusable; UpdateHubPick swaps it later
                            // if that changes.
                            if (!GameInfo.Singleton.ChallengesSeedValid || !CanUseLeaderboards)
                            {
                                hubPick.AddItem(CreateChallengesDisabledPickItem(i));
                            }
                            else
                            {
                                hubPick.AddItem(CreateUnlockedHubItem(i));
                            }
                        }
                        else
                        {
                            hubPick.AddItem(CreateUnlockedHubItem(i));
                        }
                    }
                }
                else
                {
                    // A locked slot still gets a placeholder with the same Tag, so indexes stay
                    // aligned with slots.
                    hubPick.AddItem(new PickControl.PickItem()
                    {
                        Name = LocID.bountyUnknown,
                        Title = LocID.bountyUnknown,
                        Description = LocID.bountyUnknown,
                        Small = new PickControl.AnimatedPickVisual(HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Small),
                        Medium = new PickControl.AnimatedPickVisual(HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Medium),
                        Large = new PickControl.AnimatedPickVisual(HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Large),
                        Tag = i
                    });
                }
            }

            // Selection returns to the first slot after every rebuild.
            hubPick.MainSelection = 0;

            UpdateHubIsNew(save);

            // Clears the flag that asks for this rebuild.
            shouldRefreshHubMenu = false;
        }

        private static PickControl.PickItem CreateChallengesDisabledPickItem(int i)
        {
            // Uses large frame 29 and mint and black override colours to show the challenges slot
            // as unavailable.
            var pick = new PickControl.PickItem()
            {
                Name = HUB_ITEM_NAMES[i],
                Title = LocID.Count,
                Description = LocID.Count,
                Small = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[i].Path, HUB_ITEM_WINDOW_INFO[i].Small),
                Medium = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[i].Path, HUB_ITEM_WINDOW_INFO[i].Medium),
                Large = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[i].Path, 29),
                Tag = i,
                OverrideFrameColor = FlinthookColors.Mint,
                OverrideInnerColor = Microsoft.Xna.Framework.Color.Black
            };

            // Marks the item as the disabled variant; UpdateHubPick compares Value.Value against 1
            // to decide whether a swap is needed.
            pick.Value.Value = 1;

            return pick;
        }

        private static PickControl.PickItem CreateUnlockedHubItem(int i)
        {
            // The normal hub item carries no override colours and does not set the disabled
            // marker.
            return new PickControl.PickItem()
            {
                Name = HUB_ITEM_NAMES[i],
                Title = LocID.Count,
                Description = LocID.Count,
                Small = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[i].Path, HUB_ITEM_WINDOW_INFO[i].Small),
                Medium = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[i].Path, HUB_ITEM_WINDOW_INFO[i].Medium),
                Large = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[i].Path, HUB_ITEM_WINDOW_INFO[i].Large),
                Tag = i
            };
        }


        /// <summary>
        /// Updates perks based on what the curse limit or bounty is.
        /// </summary>
        private void UpdatePerkPick()
        {
            var player = PlayerManager.Singleton.HostPlayer;
            var save = player.Save as SaveGame;

            var status = GameInfo.Singleton.PlayerStatuses[(int)player.PlayerID];

            //Validate perks
            bool someEquippedPerks = false;
            // Recolours every listed perk against the points left after the current equips.
            foreach (PickControl.PickItem item in perkPick.Items)
            {
                // Separators carry no Tag and are skipped through the -1 fallback.
                int itemTag = item.Tag != null ? (int)item.Tag : -1;
                if (itemTag >= 0)
                {
                    PerkInfo info = GameInfo.Singleton.Perks[itemTag];
                    String description = LocManager.Singleton.GetString((int)info.Description);

                    //Gray out if insufficient tins
                    bool alreadyActive = false;
                    bool canEquip = false;
                    if (save != null)
                    {
                        // An active perk counts as equippable and makes the RB action available
                        // below.
                        if (save.PerkState[itemTag] == PerkLockState.UnlockedActive)
                        {
                            alreadyActive = true;
                            canEquip = true;
                            someEquippedPerks = true;
                        }
                        else if (status.MaxPP - save.UsedPP >= info.PerksPrice)
                        {
                            canEquip = true;
                        }
                    }

                    // PerkCheat level 2 or more makes every perk equippable; with the cheat off, a
                    // hidden perk never is.
                    if (CheatManager.Singleton.GetValue(GameCheats.PerkCheat) >= 2)
                    {
                        canEquip = true;
                    }
                    else if (!CheatManager.Singleton.IsActive(GameCheats.PerkCheat) && save != null && save.PerkState[itemTag] == PerkLockState.Hidden)
                    {
                        canEquip = false;
                    }

                    // Equippable items get a transparent frame and the others a mint frame, the
                    // grayed-out look.
                    if (canEquip)
                    {
                        item.OverrideFrameColor = Color.Transparent;
                    }
                    else if (!alreadyActive)
                    {
                        item.OverrideFrameColor = FlinthookColors.Mint;
                    }
                }
            }

            // Buttons and keyboard hints are changed only while the HUD is not in a menu, so the
            // minigame's button state is not overwritten.
            if (hud.InMenu == false)
            {
                perkCategories.IgnoreInput = false;
                if (someEquippedPerks == true)
                {
                    // RB is offered only when at least one perk is equipped.
                    ActiveButtons = MenuButtons.MenuActionX
                                | MenuButtons.MenuActionY
                                | MenuButtons.Cancel
                                | MenuButtons.MenuActionRB;
                }
                else
                {
                    ActiveButtons = MenuButtons.MenuActionX
                                | MenuButtons.MenuActionY
                                | MenuButtons.Cancel;
                }

                // Keyboard overrides are cleared and then mapped to Space, Enter, Delete and H
                // before UpdateKeyboardMapping applies them.
                Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[(int)ButtonRender.BRButtons.PRIMARY_ACTION] = Microsoft.Xna.Framework.Input.Keys.Space;
                Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[(int)ButtonRender.BRButtons.SECONDARY_MINOR_ACTION] = Microsoft.Xna.Framework.Input.Keys.Enter;
                Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[(int)ButtonRender.BRButtons.SECONDARY_ACTION] = Microsoft.Xna.Framework.Input.Keys.Delete;
                Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[(int)ButtonRender.BRButtons.TERTIARY_ACTION] = Microsoft.Xna.Framework.Input.Keys.H;
                Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
            }
        }

        /// <summary>
        /// Updates perks based on what item is selected.
        /// </summary>
        /// <param name="updateDescription">True to change the description</param>
        private void UpdatePerkSelection(bool updateDescription = true)
        {
            var player = PlayerManager.Singleton.HostPlayer;
            var save = player.Save as SaveGame;

            var status = GameInfo.Singleton.PlayerStatuses[(int)player.PlayerID];

            // The previous tag is used to acknowledge the item just left; the displayed tag drives
            // the description and cost preview.
            int prevTag = perkPick.PreviousSelectedItemTag != null ? (int)perkPick.PreviousSelectedItemTag : -1;
            int tag = perkPick.DisplaySelectionItemTag != null ? (int)perkPick.DisplaySelectionItemTag : -1;

            if (tag >= 0)
            {
                //Update description
                PerkInfo info = GameInfo.Singleton.Perks[tag];

                //Gray out if insufficient tins
                bool alreadyActive = false;
                // The same equip test as UpdatePerkPick, here used for the selected perk's action
                // text.
                bool canEquip = false;
                if (save != null)
                {
                    if (save.PerkState[tag] == PerkLockState.UnlockedActive)
                    {
                        alreadyActive = true;
                        canEquip = true;
                    }
                    else if (status.MaxPP - save.UsedPP >= info.PerksPrice)
                    {
                        canEquip = true;
                    }

                    //Acknowledge
                    if (prevTag >= 0)
                    {
                        // Moving off a just-unlocked perk acknowledges it as UnlockedInactive and
                        // raises perkPickChanged; this runs only with a save and a tagged previous
                        // item.
                        if (save.PerkState[prevTag] == PerkLockState.JustUnlockedInactive)
                        {
                            save.PerkState[prevTag] = PerkLockState.UnlockedInactive;
                            perkPickChanged = true;
                        }
                        // The "new" badge is cleared through the previous list index, separators
                        // included in the count.
                        perkPick.Items[perkPick.PreviousSelection].IsNew = false;
                    }
                }

                // The cheat rules match UpdatePerkPick: level 2 or more forces equippable, and
                // hidden perks are refused when the cheat is off.
                if (CheatManager.Singleton.GetValue(GameCheats.PerkCheat) >= 2)
                {
                    canEquip = true;
                }
                else if (!CheatManager.Singleton.IsActive(GameCheats.PerkCheat) && save != null && save.PerkState[tag] == PerkLockState.Hidden)
                {
                    canEquip = false;
                }

                //Show equip/remove message
                if (canEquip)
                {
                    perkPick.ActionText = LocID.Count;
                    perkPick.ActionDisabled = false;
                }
                else
                {
                    // Unequippable perks show the insufficient-points text and a disabled action.
                    perkPick.ActionText = LocID.mnuInsufficientPoints;
                    perkPick.ActionDisabled = true;
                }

                // The preview is negative for an active perk and positive otherwise: a price of 3
                // previews -3 when active and 3 when not.
                perkActiveControl.PerksCostPreview = (alreadyActive ? -1 : 1) * info.PerksPrice;
                // The category tab follows the selected item's CategoryIndex.
                perkCategories.Selection = perkPick.Items[perkPick.MainSelection].CategoryIndex;

                if (updateDescription)
                {
                    String description = LocManager.Singleton.GetString((int)info.Description);
                    // An empty localized description stops the dialog and returns, so no blank
                    // text plays.
                    if (description.Length == 0)
                    {
                        perkDesc.Dlg.Stop();
                        return;
                    }
                    perkDesc.Dlg.Play(description);
                }
            }
        }

        /// <summary>
        /// Handles a toggle on the perk under the cursor or selection and returns the item's new
        /// toggle state: true after an equip, false after a removal, or currentState after a
        /// rejection with a buzzer and a shake.
        /// </summary>
        public bool ValidatePerkEquip(bool currentState, bool mouseClick)
        {
            var player = PlayerManager.Singleton.HostPlayer;
            var save = player.Save as SaveGame;

            var status = GameInfo.Singleton.PlayerStatuses[(int)player.PlayerID];

            //Toggle perk when item is equipped/de-equipped
            if (save != null)
            {
                // The item Tag is cast to PerkType and back to int to index Perks and PerkState.
                PerkType type = (PerkType)perkPick.GetEventSelectionItemTag(mouseClick);
                PerkInfo perkInfo = GameInfo.Singleton.Perks[(int)type];

                if (currentState == false)
                {
                    // An equip needs enough points (or PerkCheat level 2 or more) and an
                    // unlocked-inactive state of either kind (or PerkCheat level 1 or more).
                    if ((status.MaxPP - save.UsedPP >= perkInfo.PerksPrice || CheatManager.Singleton.GetValue(GameCheats.PerkCheat) >= 2)
                        && (save.PerkState[(int)type] == PerkLockState.UnlockedInactive
                            || save.PerkState[(int)type] == PerkLockState.JustUnlockedInactive
                            || CheatManager.Singleton.GetValue(GameCheats.PerkCheat) >= 1))
                    {
                        save.PerkState[(int)type] = PerkLockState.UnlockedActive;
                        // After the effect is added, an active perk stays active only if the
                        // status still holds it in PassiveEffects or SlottedEffects.
                        status.AddStartingEffect(perkInfo);

                        // deactivate perks we cannnot afford anymore
                        List<PerkInfo> listPerks = GameInfo.Singleton.Perks;
                        for(int i=0;i<listPerks.Count;++i)
                        {
                            if(save.PerkState[i]==PerkLockState.UnlockedActive 
                                && !status.PassiveEffects.Contains(listPerks[i]) 
                                && !status.SlottedEffects.Contains(listPerks[i]))
                            {
                                save.PerkState[i] = PerkLockState.UnlockedInactive;
                            }
                        }

                        // The save remembers the list index so RepopulatePerksList reopens on this
                        // perk.
                        save.LastSelectedPerk = perkPick.GetEventSelection(mouseClick);
                        save.RefreshEquippedPerks();
                        perkActiveControl.UpdateFromSave(save, status);
                        // A negative delta equal to the price drives the points-change animation,
                        // and the preview then shows the refund for removing it again.
                        perkActiveControl.StartChangeAnimation(particleSystem, -perkInfo.PerksPrice);
                        perkActiveControl.PerksCostPreview = -perkInfo.PerksPrice;

                        // Every item is recoloured because the remaining points have changed.
                        UpdatePerkPick();
                        
                        perkPick.Items[perkPick.GetEventSelection(mouseClick)].IsNew = false;

                        perkPickChanged = true;

                        return true;
                    }
                }
                else
                {
                    // Only an active perk can be removed; any other state falls through to the
                    // buzzer.
                    if (save.PerkState[(int)type] == PerkLockState.UnlockedActive)
                    {
                        save.PerkState[(int)type] = PerkLockState.UnlockedInactive;
                        status.RemoveStartingEffect(perkInfo);

                        save.LastSelectedPerk = perkPick.GetEventSelection(mouseClick);
                        save.RefreshEquippedPerks();
                        perkActiveControl.UpdateFromSave(save, status);
                        // A removal animates and previews the price coming back as a positive
                        // delta.
                        perkActiveControl.StartChangeAnimation(particleSystem, perkInfo.PerksPrice);
                        perkActiveControl.PerksCostPreview = perkInfo.PerksPrice;

                        UpdatePerkPick();

                        perkPick.Items[perkPick.GetEventSelection(mouseClick)].IsNew = false;

                        perkPickChanged = true;

                        return false;
                    }
                }
            }

            //Play sound if not already playing
            if (!AudioManager.Singleton.IsSoundPlaying((int)SndID.Buzzer))
            {
                AudioManager.Singleton.PlaySound((int)SndID.Buzzer, -1);
            }
            perkPick.ApplyActionShake(SHAKE_TIME);
            // Returning currentState leaves the toggle unchanged after a rejection.
            return currentState;
        }


        private void RepopulateRewardsList()
        {
            rewardsMenu.Visible = true;

            //Populate the pick control with items
            rewardsPick.ClearItems();

            // Tabs are cleared along with the items so both are rebuilt together.
            rewardsCategories.ClearCategories();
            
            var player = PlayerManager.Singleton.HostPlayer;
            var save = player.Save as SaveGame;

            var status = GameInfo.Singleton.PlayerStatuses[(int)player.PlayerID];

            if (save != null)
            {
                // Walks the categories from Technique up to the Count sentinel, relying on the
                // enum's declared order.
                for (RewardCategory category = RewardCategory.Technique; category != RewardCategory.Count; category++)
                {
                    int categoryTotal = 0;
                    int categoryUnlocked = 0;
                    for (int i = 0; i < GameInfo.Singleton.Rewards.Count; i++)
                    {
                        RewardInfo rewardInfo = GameInfo.Singleton.Rewards[i];

                        if (rewardInfo.Category == category)
                        {
                            categoryTotal++;
                            // Both Stocked and JustStocked count as buyable stock.
                            bool stocked = save.RewardState[i] == RewardLockState.Stocked || save.RewardState[i] == RewardLockState.JustStocked;

                            // Hidden rewards are listed only while the BlackMarket cheat is
                            // active.
                            if (CheatManager.Singleton.IsActive(GameCheats.BlackMarket) || (save != null && save.RewardState[i] != RewardLockState.Hidden))
                            {
                                PickControl.PickItem item = rewardsPick.AddItem(new PickControl.PickItem()
                                    {
                                        Name = rewardInfo.Name,
                                        Title = rewardInfo.Subtitle,
                                        Description = rewardInfo.Description,
                                        Small = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)rewardInfo.Icon),
                                        Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)rewardInfo.IconSelected),
                                        Large = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)rewardInfo.IconSelected),
                                        Tag = i,
                                        ToggledOn = (save.RewardState[i] == RewardLockState.UnlockedActive),
                                        CardStyle = rewardInfo.CardStyle
                                    });

                                // Only stocked rewards show a price; bought or unlocked ones show
                                // 0, as ValidateRewardEquip sets after a purchase.
                                item.Value.Value = stocked ? rewardInfo.MarketPrice : 0;
                                item.IsNew = (save.RewardState[i] == RewardLockState.JustStocked);

                                // With no remembered selection, the first just-stocked reward
                                // becomes the selection, indexed like the perk list with
                                // separators counted.
                                if (save.LastSelectedReward < 0 && save.RewardState[i] == RewardLockState.JustStocked)
                                {
                                    save.LastSelectedReward = rewardsPick.ItemCount - 1;
                                }
                                categoryUnlocked++;
                            }
                        }
                    }

                    // Only categories with at least one listed reward get a separator and a tab;
                    // the percent is listed over total, so 2 of 5 gives 40.
                    if (categoryUnlocked > 0)
                    {
                        rewardsPick.AddCategorySeparator();
                        rewardsCategories.AddCategory(
                            new CategoryTabControl.Category
                            {
                                Name = RewardCategoryData.NAMES[(int)category],
                                Percent = categoryUnlocked * 100 / categoryTotal
                            }
                        );
                    }
                }
            }

            // Restores the last selected reward's list index from the save.
            rewardsPick.MainSelection = save != null ? save.LastSelectedReward : 0;

            // Refreshes the action text and description for the restored selection.
            UpdateRewardInfo();
        }

        private void UpdateRewardInfo()
        {
            //Update description
            var player = PlayerManager.Singleton.HostPlayer;
            var save = player.Save as SaveGame;

            var status = GameInfo.Singleton.PlayerStatuses[(int)player.PlayerID];

            // Moving off a just-stocked reward acknowledges it as Stocked and raises
            // rewardsChanged.
            int prevTag = rewardsPick.PreviousSelectedItemTag != null ? (int)rewardsPick.PreviousSelectedItemTag : -1;

            if (prevTag >= 0)
            {
                if (save != null)
                {
                    if (save.RewardState[prevTag] == RewardLockState.JustStocked)
                    {
                        save.RewardState[prevTag] = RewardLockState.Stocked;
                        rewardsChanged = true;
                    }
                }

                // The badge is cleared through the previous list index even when there is no save.
                rewardsPick.Items[rewardsPick.PreviousSelection].IsNew = false;
            }
            
            int tag = rewardsPick.DisplaySelectionItemTag != null ? (int)rewardsPick.DisplaySelectionItemTag : -1;

            if (tag >= 0)
            {
                //Update description
                RewardInfo info = GameInfo.Singleton.Rewards[tag];
                // The description comes from the displayed item's Description field rather than
                // from the reward info.
                String description = LocManager.Singleton.GetString((int)rewardsPick.Items[rewardsPick.DisplaySelection].Description);

                //Gray out if insufficient tins
                RewardLockState state = (RewardLockState)(save != null ? save.RewardState[tag] : 0);

                int coins = save != null ? save.BlackMarketCoins : 0;
                bool stocked = state == RewardLockState.Stocked || state == RewardLockState.JustStocked;
                // Buyable means stocked with enough coins, or already unlocked but inactive: 40
                // coins against a price of 50 leaves a stocked reward unbuyable.
                bool canEquip = (stocked && coins >= info.MarketPrice)
                    || state == RewardLockState.UnlockedInactive;

                // BlackMarket cheat level 2 or more drops the coin check.
                if (CheatManager.Singleton.GetValue(GameCheats.BlackMarket) >= 2)
                {
                    canEquip = stocked || state == RewardLockState.UnlockedInactive;
                }

                //Aqcknowledge
                rewardsCategories.Selection = rewardsPick.Items[rewardsPick.MainSelection].CategoryIndex;

                //Replace "BUY" text
                rewardsPick.ActionText = LocID.Count;
                rewardsPick.ActionColor = Color.White;
                // Stocked rewards show either the buy label or the insufficient-coins text with a
                // disabled action.
                if (stocked)
                {
                    rewardsPick.HideButton = false;
                    if (canEquip)
                    {
                        rewardsPick.ActionText = LocID.mnuBuyLabel;
                        rewardsPick.ActionDisabled = false;
                    }
                    else
                    {
                        rewardsPick.ActionText = LocID.mnuInsufficientCoins;
                        rewardsPick.ActionDisabled = true;
                    }
                }
                else if (canEquip) // those are locked rewards that you can activate
                {
                    // Unlocked-inactive rewards keep an enabled, visible button with the default
                    // text.
                    rewardsPick.ActionColor = Color.White;
                    rewardsPick.ActionDisabled = false;
                    rewardsPick.HideButton = false;
                }
                else
                {
                    // Any other state (active or hidden) gets a transparent, hidden button.
                    rewardsPick.ActionColor = Color.Transparent;
                    rewardsPick.ActionDisabled = false;
                    rewardsPick.HideButton = true;
                }

                //Update description
                if (description.Length == 0)
                {
                    rewardsDesc.Dlg.Stop();
                    return;
                }
                rewardsDesc.Dlg.Play(description);
            }
        }


        /// <summary>
        /// Handles a buy or activate toggle on the selected reward and returns the item's new
        /// toggle state; a call with currentState true, or with no save, returns it unchanged with
        /// no buzzer.
        /// </summary>
        public bool ValidateRewardEquip(bool currentState, bool mouseClick)
        {
            //Toggle reward when item is bought
            var player = PlayerManager.Singleton.HostPlayer;
            var save = player.Save as SaveGame;

            var status = GameInfo.Singleton.PlayerStatuses[(int)player.PlayerID];
            
            if (save != null)
            {
                RewardType type = (RewardType)rewardsPick.GetEventSelectionItemTag(mouseClick);
                RewardInfo rewardInfo = GameInfo.Singleton.Rewards[(int)type];

                if (currentState == false)
                {
                    // A purchase needs enough coins and a stocked or just-stocked reward.
                    bool validToBuy = save.BlackMarketCoins >= rewardInfo.MarketPrice
                        && (save.RewardState[(int)type] == RewardLockState.Stocked
                         || save.RewardState[(int)type] == RewardLockState.JustStocked);

                    // BlackMarket cheat level 2 or more keeps the stock check but drops the coin
                    // check.
                    if (CheatManager.Singleton.GetValue(GameCheats.BlackMarket) >= 2)
                    {
                        validToBuy = save.RewardState[(int)type] == RewardLockState.Stocked
                            || save.RewardState[(int)type] == RewardLockState.JustStocked;
                    }

                    if (validToBuy)
                    {
                        // The reward becomes active and its effect is added to the status before
                        // the selection is saved.
                        save.RewardState[(int)type] = RewardLockState.UnlockedActive;
                        status.AddStartingEffect(rewardInfo);

                        save.LastSelectedReward = rewardsPick.GetEventSelection(mouseClick);

                        //Cost BlackMarket coins
                        if (CheatManager.Singleton.GetValue(GameCheats.BlackMarket) < 2)
                        {
                            // The cost is taken from the coins and clamped at zero, so 120 coins
                            // and a price of 50 leave 70; cheat level 2 or more charges nothing.
                            save.BlackMarketCoins = Math.Max(save.BlackMarketCoins - rewardInfo.MarketPrice, 0);
                        }
                        // The item's price display drops to 0, matching how rebuilt lists show
                        // rewards that are no longer stocked.
                        rewardsPick.Items[rewardsPick.GetEventSelection(mouseClick)].Value.Value = 0;
                        rewardsPick.ActionText = LocID.Count;

                        AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_MenuEQUIP, -1);

                        // Re-running UpdateRewardInfo sees the now-active state and hides the
                        // button.
                        UpdateRewardInfo();

                        rewardsPick.Items[rewardsPick.GetEventSelection(mouseClick)].IsNew = false;

                        rewardsChanged = true;

                        return true;
                    }
                    else if (save.RewardState[(int)type] == RewardLockState.UnlockedInactive)
                    {
                        save.RewardState[(int)type] = RewardLockState.UnlockedActive;
                        status.AddStartingEffect(rewardInfo);

                        save.LastSelectedReward = rewardsPick.GetEventSelection(mouseClick);

                        UpdateRewardInfo();

                        rewardsPick.Items[rewardsPick.GetEventSelection(mouseClick)].IsNew = false;

                        rewardsChanged = true;

                        return true;
                    }
                    else
                    {
                        
                        //Play sound if not already playing
                        if (!AudioManager.Singleton.IsSoundPlaying((int)SndID.Buzzer))
                        {
                            AudioManager.Singleton.PlaySound((int)SndID.Buzzer, -1);
                        }
                        rewardsPick.ApplyActionShake(SHAKE_TIME);
                        return currentState;
                    }
                }
            }

            // Reached when no save is present or currentState is already true; the toggle state is
            // returned unchanged.
            return currentState;
        }
    }
}
