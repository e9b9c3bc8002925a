using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Menu;
using Paris.Engine.Menu.Control;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.Game.Effects;
using Paris.Game.HUD;
using Paris.Game.Menu.Control;
using Paris.System.FSM;

namespace Paris.Game.Menu {
  public partial class TitleScreen : MenuBase {  
    /*****************************************************************************/
    /*
    /*   BOUNTY
    /*
    /*****************************************************************************/
    public void StateBounty(FSM.StateStep stateStep, float deltaTime) {
      switch(stateStep) {
        case FSM.StateStep.Begin:
          PlayerManager.Singleton.RefreshLocalIDS();

          bountyFocusQueue.Clear();
          bountyFocus.Reset();

          buttonDisplay.SetLocID(MenuButtons.MenuActionX, LocID.mnuHardcoreIcon);
          buttonDisplay.SetLocID(MenuButtons.MenuActionY, LocID.mnuLeaderboardIcon);
          ActiveButtons = MenuButtons.Cancel;

          hud.Visible = true;
          menu.Focus = bountyPick;
          pressStartText.Visible = false;
          destinationMenu.Visible = false;
          bountyMenu.Visible = true;
          
          // The selection is read before ClearItems so that re-entering the state can restore it
          // when no reveal or reload applies.
          int previousMainSelection = bountyPick.MainSelection;
          bountyPick.ClearItems();
          SaveGame    save = ( SaveGame )PlayerManager.Singleton.HostPlayer.Save;

          // Loop position i indexes save.BountyState and becomes the item Tag, while index is the
          // bounty type used for BountyData.BOUNTIES. Keep the two apart: the same position i is
          // later mapped back through BOUNTY_ORDER.
          for(int i = 0; i < BountyData.BOUNTY_ORDER.Length; i++) {
            int index = ( int )BountyData.BOUNTY_ORDER[ i ];
            if(CheatManager.Singleton.IsActive(CheatManager.CheatFlags.UnlockAll) || (save != null && (save.BountyState[ i ] == BountyLockState.Unlocked || save.BountyState[ i ] == BountyLockState.HardcoreUnlocked))) {
              // A hardcore reveal is queued only for a hardcore bounty that is still plain
              // Unlocked and now meets its hardcore condition. Under the UnlockAll cheat nothing
              // is queued, so no animation plays.
              if(!CheatManager.Singleton.IsActive(CheatManager.CheatFlags.UnlockAll) && BountyData.IsHardcoreBounty(BountyData.BOUNTY_ORDER[ i ]) && save != null && save.BountyState[ i ] == BountyLockState.Unlocked && BountyData.BOUNTIES[ index ].IsHardcoreUnlocked(save)) {
                bountyFocusQueue.Enqueue(new BountyFocus(true, i));
              }
              PickControl.PickItem    pickItem = CreateBountyPickItem(save, i, index);
              bountyPick.AddItem(pickItem);
            }
            else {
              // A JustUnlocked bounty is still built as an unknown card here. The Explosion step
              // replaces it with the real card.
              if(!CheatManager.Singleton.IsActive(CheatManager.CheatFlags.UnlockAll) && save != null && save.BountyState[ i ] == BountyLockState.JustUnlocked)
                bountyFocusQueue.Enqueue(new BountyFocus(false, i));
              PickControl.PickItem    unkownPickItem = null;
              if(index == (int)BountyTypes.Epic) {
                unkownPickItem = bountyPick.AddItem(new PickControl.PickItem {
                  Name = LocID.bountyUnknown,
                  Title = LocID.Count,
                  Description = LocID.bountyUnknown,
                  Small = new PickControl.AnimatedPickVisual(HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Small),
                  Medium = new PickControl.AnimatedPickVisual(HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Medium),
                  Large = new PickControl.AnimatedPickVisual(HUB_LOCKED_ITEM.Path, HUB_LOCKED_ITEM.Large),
                  Tag = i,
                });
              }
              else {
                unkownPickItem = bountyPick.AddItem(new PickControl.PickItem {
                  Name = LocID.bountyUnknown,
                  Title = LocID.Count,
                  Description = LocID.bountyUnknown,
                  Small = new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\BountyScreen\\Bountyscreen", ( int )BountyData.BOUNTIES[ index ].UnknownBountyCardUnselected.Value),
                  Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\BountyScreen\\Bountyscreen", ( int )BountyData.BOUNTIES[ index ].UnknownBountyCardUnselected.Value),
                  Large = new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\BountyScreen\\Bountyscreen", ( int )BountyData.BOUNTIES[ index ].UnknownBountyCard.Value),
                  Tag = i,
                });
              }
              
              // -1 is the same marker CreateBountyPickItem uses when a bounty has no difficulty or
              // core count.
              if(unkownPickItem != null) {
                unkownPickItem.Difficulty.Value = -1;
                unkownPickItem.Cores.Value = -1;
                unkownPickItem.Value.Value = -1;
              }
            }
          }

          bountyPick.ActionText = LocID.mnuBountyAttack;

          disableInputTimer = GETAWAY_COMPLETE_DELAY;
          if(bountyFocusQueue.Count > 0) {
            bool launchCredit = false;
            int epicBountyIndex = Array.IndexOf(BountyData.BOUNTY_ORDER, BountyTypes.Epic);
            foreach(BountyFocus bf in bountyFocusQueue) {
              if(bf.BountyIndex == epicBountyIndex) {
                launchCredit = true;
                break;
              }
            }
            if(launchCredit) {
              Queue<BountyFocus>  newFocusQueue = new Queue<BountyFocus>();
              // LINQ Reverse enumerates the queue back to front. The queue was filled in
              // BOUNTY_ORDER order, so the reveals now run from the highest order position down.
              foreach(BountyFocus bf in bountyFocusQueue.Reverse()) {
                newFocusQueue.Enqueue(bf);
              }
              bountyFocusQueue = newFocusQueue;
            }
            if(save != null) {
              // The cursor starts one before the last played position, clamped to the valid range.
              // For example, LastBountyOrderIndex 3 gives 2, and 0 gives 0. SelectItem then walks
              // it forward to each target.
              bountyPick.MainSelection = ParisMath.Clamp(save.LastBountyOrderIndex - 1, 0, BountyData.BOUNTY_ORDER.Length - 1);
            }

            menu.Focus = null;
            DisableInput = true;
            // The timer is held far above any reveal length. The Done step sets it back to 0 and
            // restores focus.
            disableInputTimer = 99f;

            // Zero makes the first SelectItem check run on the first frame.
            idleTimer = 0;
            bountyFocus = bountyFocusQueue.Dequeue();
            focusState = FocusState.SelectItem;
          }
          else if(bountyReloadLastSelection && save != null) {
            bountyPick.MainSelection = save.LastBountyOrderIndex;
            bountyReloadLastSelection = false;
          }
          else {
            bountyPick.MainSelection = previousMainSelection;
          }
          // This flag alone decides whether Process_End asks for a save. It becomes true only
          // after a reveal sequence finishes.
          bountyOrHubChanged = false;

          UpdateBountyInfo();

          bountyPick.TwistIn();

          ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1f);

          // These overrides stay in place only while this state runs. Process_End clears them, and
          // the mapping has to be updated after each change.
          Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[ 3 ] = Keys.Space;
          Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[ 4 ] = Keys.L;
          Renderer.Singleton.ButtonRender.UpdateKeyboardMapping();
          buttonDisplay.RefreshStartPos();
        break;
        case FSM.StateStep.Process:
          ApplyMenuMusic();

          if(bountyFocus.IsValid) {
            switch(focusState) {
              case FocusState.SelectItem:
                idleTimer -= deltaTime;
                if(idleTimer <= 0) {
                  if(bountyPick.MainSelection == bountyFocus.BountyIndex) {
                    focusState = FocusState.Explosion;
                    idleTimer = 0;
                  }
                  else {
                    idleTimer = FOCUS_UNLOCK_WAIT_TIME;
                    // The cursor moves one card per FOCUS_UNLOCK_WAIT_TIME and wraps. With 6
                    // bounties, starting at 4 with a target of 1, it goes 4, 5, 0, 1, which is
                    // three steps.
                    bountyPick.MainSelection = ( bountyPick.MainSelection + 1 ) % BountyData.BOUNTY_ORDER.Length;
                  }
                }
                break;
              case FocusState.Explosion:
                idleTimer += deltaTime;
                if(idleTimer >= FOCUS_EXPLOSION_WAIT_TIME) {
                  // save is declared in the Begin section but switch sections share one scope
                  // without sharing assignment, so every section has to load it again before use.
                  save = ( SaveGame )PlayerManager.Singleton.HostPlayer.Save;

                  // A hardcore reveal keeps the existing card and only switches its hardcore
                  // state. Both paths share the particles and the shake.
                  if(bountyFocus.IsHardcoreUnlock) {
                    if(save != null)
                      save.BountyState[ bountyFocus.BountyIndex ] = BountyLockState.HardcoreUnlocked;
                    SetHardcoreOnBounty(BountyData.BOUNTY_ORDER[ bountyFocus.BountyIndex ], true);
                  }
                  else {
                    // The state is set to Unlocked before CreateBountyPickItem runs, so the new
                    // card comes out with IsNew false. Swapping these steps would leave the new
                    // marker on.
                    if(save != null)
                      save.BountyState[ bountyFocus.BountyIndex ] = BountyLockState.Unlocked;

                    PickControl.PickItem pickItem = CreateBountyPickItem(save, bountyFocus.BountyIndex, ( int )BountyData.BOUNTY_ORDER[ bountyFocus.BountyIndex ]);

                    bountyPick.ReplaceItem(bountyFocus.BountyIndex, pickItem);

                    UpdateBountyInfo();

                    AudioManager.Singleton.PlaySound(225);
                  }

                  particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, bountyPick.Position);
                  menuShakeTimer = SHAKE_TIME;

                  idleTimer = 0;
                  focusState = FocusState.Done;
                }
                break;
              case FocusState.Done:
                idleTimer += deltaTime;
                // Between queued reveals the wait is FOCUS_MORE_PENDING_WAIT_TIME. After the last
                // one there is a fixed 0.5 s before input comes back.
                if(bountyFocusQueue.Count > 0 && idleTimer >= FOCUS_MORE_PENDING_WAIT_TIME) {
                  bountyFocus = bountyFocusQueue.Dequeue();
                  idleTimer = 0f;
                  focusState = FocusState.SelectItem;
                }
                else if(bountyFocusQueue.Count == 0 && idleTimer >= 0.5f) {
                  bountyOrHubChanged = true;
                  bountyFocus.Reset();
                  DisableInput = false;
                  disableInputTimer = 0;
                  menu.Focus = bountyPick;
                }
                break;
            }
          }
          else {
            if(bountyPick.HasChanged) {
              UpdateBountyInfo(); 
            }
            // Every 5 s the panel cycles through description, score and best time, because the
            // modulo 3 wraps the three display modes.
            switch(leaderboardState) {
              case LeaderboardStates.Idle:
                if(LeaderboardManagerBase.Singleton.LeaderboardImplemented) {
                  idleTimer += deltaTime;
                  if(idleTimer >= 5f) {
                    save = ( SaveGame )PlayerManager.Singleton.HostPlayer.Save;
                    if(save != null) {
                      // DisplaySelectionItemTag holds the order position (Tag = i), so
                      // BOUNTY_ORDER maps it to the bounty type. A locked bounty skips the
                      // rotation, but the timer still resets.
                      if(CheatManager.Singleton.IsActive(CheatManager.CheatFlags.UnlockAll) || BountyData.IsBountyUnlocked(BountyData.BOUNTY_ORDER[ ( int )bountyPick.DisplaySelectionItemTag ], save)) {
                        int bountyTypeIndex = ( int )BountyData.BOUNTY_ORDER[ ( int )bountyPick.DisplaySelectionItemTag ];
                        bountyDisplay = (BountyDisplay)(((int)bountyDisplay + 1) % 3);
                        switch(bountyDisplay) {
                          case BountyDisplay.BountyDescription:
                            // The description is replayed only when bountyDisplayedLeaderboard is
                            // set.
                            if(bountyDisplayedLeaderboard) {
                              bountyDesc.Dlg.Play(LocManager.Singleton.GetString(( int )BountyData.BOUNTIES[ bountyTypeIndex ].Description), null);
                            }
                            break;
                          case BountyDisplay.Score:
                          case BountyDisplay.BestTime:
                            bool isHardcore = GameInfo.Singleton.IsHardcore;
                            int lbID = -1;
                            if(bountyDisplay == BountyDisplay.Score) {
                              lbID = BountyData.BOUNTIES[ bountyTypeIndex ].GetLeaderboard(isHardcore, LeaderboardData.LeaderboardType.HighScore);
                            }
                            else if(bountyDisplay == BountyDisplay.BestTime) {
                              lbID = BountyData.BOUNTIES[ bountyTypeIndex ].GetLeaderboard(isHardcore, LeaderboardData.LeaderboardType.BestTime);
                            }
                            if(lbID != -1) {
                              TimeSpan  elapsed = DateTime.Now - LeaderboardManagerBase.Singleton.Leaderboards[ lbID ].LastRefreshs[ 0 ];
                              // A new global query is sent at most once a minute per board.
                              // Otherwise, or when CanUseLeaderboards is false, the cached entries
                              // are shown even if they are older.
                              if(elapsed.TotalMinutes >= 1.0 && CanUseLeaderboards) {
                                LeaderboardManagerBase.Singleton.Leaderboards[ lbID ].MinRange = -1;
                                LeaderboardManagerBase.Singleton.Leaderboards[ lbID ].MaxRange = 1;
                                LeaderboardManagerBase.Singleton.Leaderboards[ lbID ].QueueQuery(new LeaderboardBase.QueryInfo(LeaderboardManagerBase.FilterType.Global));
                                leaderboardState = LeaderboardStates.WaitForLeaderboard;
                              }
                              else {
                                FillBountyShortLeaderboard(LeaderboardManagerBase.Singleton.Leaderboards[ lbID ]);
                              }
                            }
                            break;
                        }
                      }
                    }
                    idleTimer = 0;
                  }
                }
                break;
              // This state is left only after the awaited board stops refreshing. The board is
              // worked out again each frame from the current cursor and display mode, so moving
              // the cursor changes which board is awaited.
              case LeaderboardStates.WaitForLeaderboard:
                save = ( SaveGame )PlayerManager.Singleton.HostPlayer.Save;
                if(save != null) {
                  if(CheatManager.Singleton.IsActive(CheatManager.CheatFlags.UnlockAll) || BountyData.IsBountyUnlocked(BountyData.BOUNTY_ORDER[ ( int )bountyPick.DisplaySelectionItemTag ], save)) {
                    int bountyTypeIndex = ( int )BountyData.BOUNTY_ORDER[ ( int )bountyPick.DisplaySelectionItemTag ];
                    bool isHardcore = GameInfo.Singleton.IsHardcore;
                    int lbID = -1;
                    if(bountyDisplay == BountyDisplay.Score) {
                      lbID = BountyData.BOUNTIES[ bountyTypeIndex ].GetLeaderboard(isHardcore, LeaderboardData.LeaderboardType.HighScore);
                    }
                    else if(bountyDisplay == BountyDisplay.BestTime) {
                      lbID = BountyData.BOUNTIES[ bountyTypeIndex ].GetLeaderboard(isHardcore, LeaderboardData.LeaderboardType.BestTime);
                    }
                    if(lbID != -1) {
                      LeaderboardBase lb = LeaderboardManagerBase.Singleton.Leaderboards[ lbID ];
                      if(!lb.Refreshing && !lb.NeedsRefresh) {
                        FillBountyShortLeaderboard(lb);
                        idleTimer = 0;
                        leaderboardState = LeaderboardStates.Idle;
                      }
                    }
                  }
                }
                break;
            }
          }
        break;
        case FSM.StateStep.Process_End:
          Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
          Renderer.Singleton.ButtonRender.UpdateKeyboardMapping();
          if(bountyOrHubChanged) {
            save = ( SaveGame )PlayerManager.Singleton.HostPlayer.Save;
            if(save != null)
              save.RequestSave = true;
          }
          bountyMenu.Visible = false;
          bountyPick.TwistOut();
          menu.Focus = null;
        break;
      }
    }

    /// <summary>
    /// bountyUnlockIndex is the BOUNTY_ORDER position used for BountyState and Tag. bountyType
    /// indexes BountyData.BOUNTIES.
    /// </summary>
    private PickControl.PickItem CreateBountyPickItem(SaveGame save, int bountyUnlockIndex, int bountyType) {
      PickControl.PickItem    pickItem = new PickControl.PickItem{
        Name = BountyData.BOUNTIES[ bountyType ].Name,
        Description = BountyData.BOUNTIES[ bountyType ].Description,
        Small = new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\BountyScreen\\Bountyscreen", ( int )BountyData.BOUNTIES[ bountyType ].CardUnselected),
        Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\BountyScreen\\Bountyscreen", ( int )BountyData.BOUNTIES[ bountyType ].CardUnselected),
        Large = new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\BountyScreen\\Bountyscreen", ( int )BountyData.BOUNTIES[ bountyType ].CardSelected),
        LargeOverlay = BountyData.BOUNTIES[ bountyType ].OverlayHardcore.HasValue ? new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\BountyScreen\\Bountyscreen", ( int )BountyData.BOUNTIES[ bountyType ].OverlayHardcore.Value) : null,
        LargeOverlayOffset = Vector2.Zero,
        Tag = bountyUnlockIndex,
      };
      // Without a save, IsNew keeps its default.
      if(save != null)
        pickItem.IsNew = ( save.BountyState[ bountyUnlockIndex ] == BountyLockState.JustUnlocked );
      // Zero or negative counts are shown as -1 rather than as a number.
      if(BountyData.BOUNTIES[ bountyType ].MenuDifficulty > 0) {
        pickItem.Difficulty.Value = BountyData.BOUNTIES[ bountyType ].MenuDifficulty;
        pickItem.Difficulty.Format = "{0}";
      }
      else {
        pickItem.Difficulty.Value = -1;
      }
      if(BountyData.BOUNTIES[ bountyType ].CoresTotal > 0) {
        pickItem.Cores.Value = BountyData.BOUNTIES[ bountyType ].CoresTotal;
        pickItem.Cores.Format = "{0}";
      }
      else {
        pickItem.Cores.Value = -1;
      }
      pickItem.Value.Value = BountyData.BOUNTIES[ bountyType ].BountyReward;
      // "{0:n0}" groups thousands and drops decimals, following the current culture. For example,
      // 12500 becomes "12,500" under en-US.
      pickItem.Value.Format = "{0:n0}";
      return pickItem;
    }

    /*****************************************************************************/
    /*
    /*   HUB
    /*
    /*****************************************************************************/
    public void StateHub(FSM.StateStep stateStep, float deltaTime) {
      // The save is read again on every step, so it can be null in any section. Each use checks
      // for that.
      SaveGame    save = ( SaveGame )PlayerManager.Singleton.HostPlayer.Save;
      switch(stateStep) {
        case FSM.StateStep.Begin:
          GameInfo.Singleton.UpdateChallengeInfo();
          PlayerManager.Singleton.RefreshLocalIDS();
          
          bountyOrHubChanged = false;

          hud.Visible = true;
          hud.CoreGroupVisible = false;

          buttonDisplay.SetLocID(MenuButtons.MenuActionY, LocID.mnuStartOver);
          ActiveButtons = MenuButtons.Cancel;

          menu.Focus = hubPick;
          pressStartText.Visible = false;

          if(shouldRefreshHubMenu)
            RefreshHubItems(save);

          hubFocusQueue.Clear();
          // HubItems.Count means that no hub item is being revealed. Process compares against it.
          hubItemInFocus = HubItems.Count;
          UpdateHubPick();

          // The five hub slots are indexed by the HubItems value in HubLockState and
          // HubCanBeUnlocked. Locked slots whose condition now holds are queued in index order.
          if( save != null )
            for( int i = 0; i < 5; i++ )
              if( save.HubLockState[ i ] == LockState.Locked && HubCanBeUnlocked[ i ]( save ) )
                hubFocusQueue.Enqueue( ( HubItems )i );

          hubPick.TwistIn();
          ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1f);

          disableInputTimer = GETAWAY_COMPLETE_DELAY;
          if(hubFocusQueue.Count > 0) {
            menu.Focus = null;
            DisableInput = true;
            disableInputTimer = 99;

            hubItemInFocus = hubFocusQueue.Dequeue();
            focusState = FocusState.SelectItem;
            // Hub reveals always start from the first slot and step forward modulo 5.
            hubPick.MainSelection = 0;
            idleTimer = 0;
          }
          hubLostFocus = false;

          Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[ 4 ] = Keys.Delete;
          Renderer.Singleton.ButtonRender.UpdateKeyboardMapping();
          buttonDisplay.RefreshStartPos();
          break;
        case FSM.StateStep.Process:
          ApplyMenuMusic();
          
          if(hubItemInFocus != HubItems.Count) {
            switch(focusState) {
              case FocusState.SelectItem:
                idleTimer -= deltaTime;
                if(idleTimer <= 0) {
                  if(hubPick.MainSelection == (int)hubItemInFocus) {
                    focusState = FocusState.Explosion;
                    idleTimer = 0;
                  }
                  else {
                    idleTimer = FOCUS_UNLOCK_WAIT_TIME;
                    hubPick.MainSelection = ( hubPick.MainSelection + 1 ) % 5;
                  }
                }
                break;
              case FocusState.Explosion:
                idleTimer += deltaTime;
                if(idleTimer >= FOCUS_EXPLOSION_WAIT_TIME) {
                  // Unlike bounties, a revealed hub item is stored as JustUnlocked, not Unlocked.
                  if(save != null)
                    save.HubLockState[(int)hubItemInFocus] = LockState.JustUnlocked;

                  hubPick.ReplaceItem((int)hubItemInFocus, new PickControl.PickItem{
                    Name = HUB_ITEM_NAMES[ ( int )hubItemInFocus ],
                    Title = LocID.Count,
                    Description = LocID.Count,
                    Small = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[ ( int )hubItemInFocus ].Path, HUB_ITEM_WINDOW_INFO[ ( int )hubItemInFocus ].Small),
                    Medium = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[ ( int )hubItemInFocus ].Path, HUB_ITEM_WINDOW_INFO[ ( int )hubItemInFocus ].Medium),
                    Large = new PickControl.AnimatedPickVisual(HUB_ITEM_WINDOW_INFO[ ( int )hubItemInFocus ].Path, HUB_ITEM_WINDOW_INFO[ ( int )hubItemInFocus ].Large),
                    Tag = ( int )hubItemInFocus,
                  });

                  particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, hubPick.Position);
                  AudioManager.Singleton.PlaySound(225);
                  UpdateHubPick();

                  menuShakeTimer = SHAKE_TIME;

                  idleTimer = 0;
                  focusState = FocusState.Done;
                }

                break;
              case FocusState.Done:
                idleTimer += deltaTime;
                if(hubFocusQueue.Count > 0 && idleTimer >= FOCUS_MORE_PENDING_WAIT_TIME) {
                  hubItemInFocus = hubFocusQueue.Dequeue();
                  idleTimer = 0f;
                  focusState = FocusState.SelectItem;
                }
                else if(hubFocusQueue.Count == 0 && idleTimer >= 0.5f) {
                  bountyOrHubChanged = true;
                  hubItemInFocus = HubItems.Count;
                  DisableInput = false;
                  disableInputTimer = 0;
                  menu.Focus = hubPick;
                }
                break;
            }

          }
          // While the HUD menu is open, the lost focus is only recorded. Once it closes, input
          // comes back at once, but focus and the item refresh wait until the save system has
          // stopped saving.
          if( hud.InMenu ) {
            hubLostFocus = true;
          }
          else if( hubLostFocus ) {
            DisableInput = false;

            if( !SaveSystemBase.Singleton.Saving ) {
              hubLostFocus = false;

              // Focus is restored only if nothing else has taken it.
              if( menu.Focus == null ) {
                menu.Focus = hubPick;
                ActiveButtons = MenuButtons.Cancel;
              }

              // hubDeletedSavedRun is cleared here, and the hub items are rebuilt from the save
              // and twisted in again.
              if( hubDeletedSavedRun ) {
                hubDeletedSavedRun = false;

                DisableInput = false;
                disableInputTimer = 0;
                RefreshHubItems( save );
                hubPick.TwistIn();
              }

              UpdateHubPick();
            }
          }

          if( hubPick.HasChanged ) {
            UpdateHubPick();
          }
          break;
        case FSM.StateStep.Process_End:
          Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
          Renderer.Singleton.ButtonRender.UpdateKeyboardMapping();
          // Unlike the bounty state, the hub clears the flag after asking for the save.
          if(bountyOrHubChanged) {
            if(save != null)
              save.RequestSave = true;
            bountyOrHubChanged = false;
          }
          menu.Focus = null;
          break;
      }
    }
  }
}
