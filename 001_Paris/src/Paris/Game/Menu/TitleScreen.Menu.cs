/*
 * Handles confirm, cancel and X-button input on the title screen by switching on the current fsm
 * state. Most branches play a sound and then call TransitionTo or DelayChangeState to move to
 * another state. Picking a save slot stores that save on the host player and flags it for loading.
 * The hub, bounty, challenge and destination branches then read the save back through
 * PlayerManager to decide what is unlocked. Accept and Cancel pass straight to the base handler
 * while the HUD is in a menu, and every path through them ends by returning the base result.
 * Helper switches give per-state HUD and mouse visibility, and pick the music track from the state
 * and the run outcome.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


using Paris.Engine.Audio;
using Paris.Engine.System.Networking;
using System.Text;
using Paris.Engine.System;
using Paris.Engine.Context;

using Paris.Game.Data;
using Paris.Game.Menu.Control;
using Paris.Engine.Save;

using Paris.Engine;


namespace Paris.Game.Menu
{
    public partial class TitleScreen: MenuBase
    {
        private void DelayChangeState(byte nextState)
        {
            // A delayNextState of anything other than 255 means a change is already queued, so any
            // further request is ignored until that value returns to 255.
            if (this.delayNextState != 255)
                return;
            // The full getaway delay is the default wait. When the focused control is a
            // PickControl, it plays its twist-out and the shorter shake duration is used as the
            // wait instead.
            this.delayNextStateTimer = GETAWAY_COMPLETE_DELAY;
            this.delayNextState = nextState;
            if (this.menu.Focus is PickControl)
            {
                ((PickControl)this.menu.Focus).TwistOut();
                this.delayNextStateTimer = GETAWAY_SHAKE_DURATION;
            }
            // Input stays off for exactly as long as the pending delay, so no other confirm or
            // cancel can start a second change before the queued state takes over.
            this.DisableInput = true;
            this.disableInputTimer = this.delayNextStateTimer;
        }
        private bool IsHUDVisible(TitleScreen.TitleScreenStates state)
        {
            // Only the hub family of screens (destination, lore, relic, bounty, perks, rewards,
            // hub, results, challenges, leaderboards) shows the HUD. Any state not listed falls
            // through to false.
            switch (state)
            {
                case TitleScreenStates.Intro:
                    return false;
                case TitleScreenStates.PressStart:
                    return false;
                case TitleScreenStates.Transition:
                    return false;
                case TitleScreenStates.MainMenu:
                    return false;
                case TitleScreenStates.SelectSlot:
                    return false;
                case TitleScreenStates.Destination:
                    return true;
                case TitleScreenStates.Lore:
                    return true;
                case TitleScreenStates.Relic:
                    return true;
                case TitleScreenStates.Bounty:
                    return true;
                case TitleScreenStates.Perks:
                    return true;
                case TitleScreenStates.Rewards:
                    return true;
                case TitleScreenStates.Hub:
                    return true;
                case TitleScreenStates.Results:
                    return true;
                case TitleScreenStates.Getaway:
                    return false;
                case TitleScreenStates.Challenges:
                    return true;
                case TitleScreenStates.Options:
                    return false;
                case TitleScreenStates.Credits:
                    return false;
                case TitleScreenStates.Leaderboards:
                    return true;
                case TitleScreenStates.DepartureIntro:
                    return false;
                case TitleScreenStates.LighthouseIntro:
                    return false;
                case TitleScreenStates.ArmadaIntro:
                    return false;
                case TitleScreenStates.MidGameGwarlockChaseScene:
                    return false;
            }
            return false;
        }
        private bool IsMouseVisible(TitleScreen.TitleScreenStates state)
        {
            switch (state)
            {
                case TitleScreenStates.Intro:
                    return true;
                case TitleScreenStates.PressStart:
                    return true;
                case TitleScreenStates.Transition:
                    // While a transition runs, the cursor follows the state being moved to. For
                    // example, a transition heading to Credits hides the mouse, and one heading to
                    // MainMenu shows it.
                    return this.IsMouseVisible((TitleScreenStates)this.transitionNextState);
                case TitleScreenStates.MainMenu:
                    return true;
                case TitleScreenStates.SelectSlot:
                    return true;
                case TitleScreenStates.Destination:
                    return true;
                case TitleScreenStates.Lore:
                    return true;
                case TitleScreenStates.Relic:
                    return true;
                case TitleScreenStates.Bounty:
                    return true;
                case TitleScreenStates.Perks:
                    return true;
                case TitleScreenStates.Rewards:
                    return true;
                case TitleScreenStates.Hub:
                    return true;
                case TitleScreenStates.Results:
                    return true;
                case TitleScreenStates.Getaway:
                    return false;
                case TitleScreenStates.Challenges:
                    return true;
                case TitleScreenStates.Options:
                    return true;
                case TitleScreenStates.Credits:
                    return false;
                case TitleScreenStates.Leaderboards:
                    return true;
                case TitleScreenStates.DepartureIntro:
                    return false;
                case TitleScreenStates.LighthouseIntro:
                    return false;
                case TitleScreenStates.ArmadaIntro:
                    return false;
                case TitleScreenStates.MidGameGwarlockChaseScene:
                    return false;
            }
            return false;
        }

#region Action Logic
		private void ApplyMenuMusic() {
			// No track is switched while the game condition is the intro cutscene.
			if (GameInfo.Singleton.Condition == GameInfo.GameCondition.IntroCutscene) {
				return;
			}

			switch ((TitleScreenStates) this.fsm.CurrentState) {
				// Transition leaves whatever track is already playing.
				case TitleScreenStates.Transition:
					break;
				case TitleScreenStates.Intro:
				case TitleScreenStates.PressStart:
				case TitleScreenStates.MainMenu:
				case TitleScreenStates.SelectSlot:
				case TitleScreenStates.Options:
				case TitleScreenStates.LighthouseIntro:
					GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, true, "0_1_Flinthook_Titlescreen");
					break;
				case TitleScreenStates.Results:
					// On Results, a GameOver outcome picks the death track and every other outcome
					// picks the win track.
					switch (GameInfo.Singleton.Results.Outcome) {
						case GameInfo.GameCondition.GameOver:
							GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, true, "00_Flinthook_Death");
							break;

						default:
							GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, true, "00_Flinthook_BossWin");
							break;
					}
					break;
				case TitleScreenStates.MidGameGwarlockChaseScene:
					GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, true, "00_Flinthook_Death");
					break;
				// Every state not named above, such as Hub, Bounty or Perks, gets the extended
				// menu track.
				default:
					GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, true, "00_Flinthook_Menu_Extended");
					break;
			}
		}

		public override bool Accept(bool mouseClick)
        {
            // mouseClick is true for a mouse confirm. Throughout this method, a click that is not
            // over the current selection falls to base.Accept without acting, so clicking empty
            // space never selects the focused item.
            if (this.hud.InMenu)
            {
                return base.Accept(mouseClick);
            }
            switch (((TitleScreenStates)this.fsm.CurrentState))
			{
				case TitleScreenStates.MainMenu:
					if (mouseClick && !this.mainMenu.IsMouseOverSelection())
                    {
                        return base.Accept(mouseClick);
                    }
                    // Selection is cast straight to MainMenuItems, so the order of the main menu
                    // entries must match that enum.
                    switch ((MainMenuItems)this.mainMenu.Selection)
                    {
                        case MainMenuItems.Play:
							AudioManager.Singleton.PlaySound(206);

							//delay the state change until the pick things finish
							DelayChangeState((byte)TitleScreenStates.SelectSlot);
							break;
                        case MainMenuItems.Options:
                            AudioManager.Singleton.PlaySound(0xCE);
                            // Options uses the big-ship post delay as its transition delay, not
                            // the 0.5 used by most other transitions.
                            this.TransitionTo(TitleScreenStates.Options, GETAWAY_BIG_SHIP_APPEAR_POST_DELAY);
                            break;
                        case MainMenuItems.Intro:
                            ((GameContextManager)ContextManager.Singleton).SetLoadingCutscene(GameLoadingCutscene.NoTip);
                            AudioManager.Singleton.StopMusic();
							ContextManager.Singleton.SwitchToContext(typeof(IntroCutscene).AssemblyQualifiedName, 1, Color.Black);
							break;
                        case MainMenuItems.Credits:
                            AudioManager.Singleton.PlaySound(206);
                            this.TransitionTo(TitleScreenStates.Credits);
                            break;
                        case MainMenuItems.QuitGame:
                            ContextManager.Singleton.Exit();
                            break;
                    }
                    break;
				case TitleScreenStates.SelectSlot:
					SaveGame savegame;
					// While the delete-confirm popup is up, confirm answers the popup instead of
					// choosing a slot, and focus goes back to the save list whichever answer is
					// given.
					if (this.confirmPopup.Visible) {
						if (mouseClick && !this.confirmPopupSelection.IsMouseOverSelection()) {
							return base.Accept(mouseClick);
						}
						// Each slot's Tag holds its SaveGame.
						savegame = (SaveGame)this.saveSelectMenu.SelectedItem.Tag;
						this.confirmPopup.Visible = false;
						this.menu.Focus = this.saveSelectMenu;
						// Selection 0 confirms the delete. The delete is only requested here, the
						// slot label changes to the new-game text, and the button set drops to
						// Cancel.
						if (savegame != null && this.confirmPopupSelection.Selection == 0) {
							AudioManager.Singleton.PlaySound(0xCE);
							this.ActiveButtons = MenuButtons.Cancel;
							savegame.RequestDelete = true;
							TextSelectionItem textSelectionItem = this.saveSelectMenu.SelectedItem as TextSelectionItem;
							if (textSelectionItem != null) {
								textSelectionItem.Text = global::Paris.Engine.System.Localisation.LocManager.Singleton.GetString((ushort) LocID.mnuSaveNewGame);
							}
						}
						else if (savegame == null || this.confirmPopupSelection.Selection == 1) {
							AudioManager.Singleton.PlaySound(0xCA);
							this.ActiveButtons = (MenuButtons.MenuActionY | MenuButtons.Cancel);
						}
					}
					else if (this.allSavedLoaded && SaveSystemBase.Singleton.Ready) {
						if (mouseClick && !this.saveSelectMenu.IsMouseOverSelection()) {
							return base.Accept(mouseClick);
						}
						savegame = (SaveGame)this.saveSelectMenu.SelectedItem.Tag;
						PlayerInfo hostPlayer = PlayerManager.Singleton.HostPlayer;
						// The host's save is assigned even when the tag is null, but only a
						// non-null save goes on to load and transition.
						hostPlayer.Save = savegame;
						if (savegame != null) {
							savegame.SaveDisabled = false;
							savegame.Used = true;
							// RequestLoad only flags the load, and saveJustSelected records that a
							// slot was just picked.
							savegame.RequestLoad = true;
							this.saveJustSelected = true;
							// Setting this here is how we properly refresh hub bounty cards after automatically loading after
							// getting a game over earlier in the run. This is actually needs to always remain true when the
							// hub is entered via a run, though, since that may be a run when a swap occurred.
							this.bountyReloadLastSelection = true;
							this.shouldRefreshHubMenu = true;

							// Resetting RunProgression here stops progression from an earlier run
							// carrying into the hub.
							GameInfo.Singleton.RunProgression.Reset();

							AudioManager.Singleton.PlaySound(0xCE);
							// A save whose first bounty is still Locked has never played, so it
							// gets the lighthouse intro with the hub ship hidden instead of the
							// hub.
							bool isFirstTimePlaying = savegame != null && savegame.BountyState[(int)BountyTypes.BountyA] == BountyLockState.Locked;
							if(isFirstTimePlaying) {
								this.hubBigShip.Visible = false;
								this.TransitionTo(TitleScreenStates.LighthouseIntro);
							}
							else {
								this.TransitionTo(TitleScreenStates.Hub);
							}
						}
					}
					break;

                case TitleScreenStates.Hub: {
					SaveGame savegame2 = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
					// In the hub, the popup is treated as the abandon-saved-run prompt only while
					// the main selection is the Bounty item.
					if (this.confirmPopup.Visible && (HubItems)this.hubPick.MainSelectionItemTag == HubItems.Bounty) {
						if (mouseClick && !this.confirmPopupSelection.IsMouseOverSelection()) {
							return base.Accept(mouseClick);
						}
						this.confirmPopup.Visible = false;
						this.menu.Focus = this.hubPick;
						// Confirming clears the saved run and requests a save. The hub then twists
						// out with input held off. The ~ mask removes only the Y and Cancel bits
						// and keeps any other active buttons.
						if (this.confirmPopupSelection.Selection == 0) {
							AudioManager.Singleton.PlaySound(206);
							savegame2.HasSavedRunProgression = false;
							savegame2.RequestSave = true;
							this.hubLostFocus = true;
							this.hubDeletedSavedRun = true;
							this.ActiveButtons &= ~(MenuButtons.MenuActionY | MenuButtons.Cancel);
							this.hubPick.TwistOut();
							this.DisableInput = true;
							this.disableInputTimer = 99f;
						}
						else if (this.confirmPopupSelection.Selection == 1) {
							AudioManager.Singleton.PlaySound(202);
							this.ActiveButtons = (MenuButtons.MenuActionY | MenuButtons.Cancel);
						}
					}
					else {
						if (mouseClick && !this.hubPick.HoverActive) {
							return base.Accept(mouseClick);
						}
						// An item with no tag yields -1. The state Count acts as the marker for no
						// transition chosen.
						int hubItem = (this.hubPick.GetEventSelectionItemTag(mouseClick) != null) ? ((int)this.hubPick.GetEventSelectionItemTag(mouseClick)) : -1;
						TitleScreenStates state = TitleScreenStates.Count;
						// hubItem is -1 when the clicked item has no tag, and it is then used directly
						// as the index into HubIsUnlocked.
						if (HubIsUnlocked[hubItem](savegame2)) {
							AudioManager.Singleton.PlaySound(206);
							// The case numbers are the integer tags of the hub items, as labelled
							// on each case.
							switch (hubItem) {
								case 0: // Departure
									// With a saved run, Departure skips the bounty and perk
									// screens and goes straight to Destination, restoring GameInfo
									// from a Copy() of the saved progression.
									if (savegame2 != null && savegame2.HasSavedRunProgression) {
										// should already be current bounty type
										state = TitleScreenStates.Destination;
										// set run factors to saved
										GameInfo.Singleton.RestoreProgression(savegame2.SavedRunProgression.Copy());
									}
									else {
										state = TitleScreenStates.Bounty;
									}
									break;
								case 4: // Black Market
									// The black market is locked out while a saved run exists.
									// Focus and buttons are cleared, and the method returns before
									// any transition.
									if (savegame2 != null && savegame2.HasSavedRunProgression) {
										// we show the name of where we saved but you can't buy in the black market, so don't play the jingle
										this.hud.StartBlackMarketLockedOut();
										this.menu.Focus = null;
										this.buttonDisplay.ActiveButtons = MenuButtons.None;
										return base.Accept(mouseClick);
									}
									else {
										state = TitleScreenStates.Rewards;
									}
									break;
								case 2: // Ledger
									state = TitleScreenStates.Lore;
									break;
								case 3: // Treasures
									state = TitleScreenStates.Relic;
									break;
								case 1: // Challenges
									// Challenges need both a valid challenge seed and leaderboard
									// access. Otherwise the locked-out message is shown and
									// nothing transitions.
									if(!GameInfo.Singleton.ChallengesSeedValid || !this.CanUseLeaderboards) {
										this.ShowChallengesUnavailable();
										return base.Accept(mouseClick);
									}
									state = TitleScreenStates.Challenges;
									break;
							}
							// State stays Count for a tag that matches no case, and then no
							// transition happens.
							if (state != TitleScreenStates.Count) {
								this.TransitionTo(state);
							}
						}
					}
					break;
				}

                case TitleScreenStates.Bounty:
				if (mouseClick && !this.bountyPick.HoverActive) {
					return base.Accept(mouseClick);
				}
				SaveGame savegame3 = (SaveGame)(PlayerManager.Singleton.HostPlayer.Save);
				// The pick tag is an index into BOUNTY_ORDER, and a None entry in that order
				// stands for the lighthouse.
				int bountyIndex = (int)this.bountyPick.GetEventSelectionItemTag(mouseClick);
				BountyTypes bounty = BountyData.BOUNTY_ORDER[bountyIndex];

				// The clicked or hovered item becomes the main selection, and any HUD bounty
				// override is cleared before acting on it.
				this.bountyPick.MainSelection = this.bountyPick.GetEventSelection(mouseClick);
				this.hud.BountyOverride = BountyTypes.None;

				// the light house
				if (bounty == BountyTypes.None) {
					AudioManager.Singleton.PlaySound(0xCE);
					this.hubBigShip.Visible = false;
					this.TransitionTo(TitleScreenStates.LighthouseIntro);
				}
				else if (CheatManager.Singleton.IsActive(GameCheats.BountyCheat) ||
						(savegame3 != null 
						&& BountyData.IsBountyUnlocked(bounty, savegame3))) { // has played before and has enough levels clear
					AudioManager.Singleton.PlaySound(0xCE);
					this.destinationPick.ClearItems();
					GameInfo.Singleton.RestartRun();
					GameInfo.Singleton.ResetBounty(bounty); // RestartRun would've reset this if its not a normal bounty
					this.TransitionTo(TitleScreenStates.Perks, 0.5f);
					
				}
				else {
					// For a locked bounty, the rejection sound plays only if it is not already
					// playing, so repeated presses do not stack it. The shake still applies on
					// every press.
					if (!AudioManager.Singleton.IsSoundPlaying(18)) {
							AudioManager.Singleton.PlaySound(18);
					}
					this.bountyPick.ApplyActionShake(SHAKE_TIME);
				}

				break;

				case TitleScreenStates.Destination:
				if (mouseClick && !this.destinationPick.HoverActive) {
					return base.Accept(mouseClick);
				}
				SaveGame savegame4 = (SaveGame)(PlayerManager.Singleton.HostPlayer.Save);
				// Leaving for a mission consumes any saved run, except in daily or weekly
				// challenges, which leave the save untouched.
				if (savegame4 != null && !GameInfo.Singleton.IsDailyWeekly) {
					if (BountyData.IsNormalBounty(GameInfo.Singleton.BountyType)) {
						// This records the bounty's position in BOUNTY_ORDER. IndexOf returns -1
						// for a bounty that is not listed, and the clamp turns that into 0, so the
						// stored byte always stays a valid index.
						savegame4.LastBountyOrderIndex = (byte) ParisMath.Clamp(Array.IndexOf(BountyData.BOUNTY_ORDER, GameInfo.Singleton.BountyType), 0, BountyData.BOUNTY_ORDER.Length - 1);
					}
					savegame4.HasSavedRunProgression = false;
					savegame4.RequestSave = true;
				}
				
				AudioManager.Singleton.PlaySound(0xCE);
				this.targetMission = (Mission)this.destinationPick.GetEventSelectionItemTag(mouseClick);
                // ArmadaIntro plays only when the chosen mission belongs to a bounty and the
                // current bounty is BountyD. Every other departure uses DepartureIntro.
                if (this.targetMission != null && GameInfo.Singleton.GetBountyForMission(this.targetMission.Info.Type) != BountyTypes.None
                    && GameInfo.Singleton.BountyType == BountyTypes.BountyD)
                {
                    this.TransitionTo(TitleScreenStates.ArmadaIntro);
                }
                else
                {
                    this.TransitionTo(TitleScreenStates.DepartureIntro);
                }
				break;

                case TitleScreenStates.Challenges:
				if (mouseClick && !this.challengePick.HoverActive) {
					return base.Accept(mouseClick);
				}
				SaveGame savegame5 = (SaveGame)(PlayerManager.Singleton.HostPlayer.Save);
				// Seed and leaderboard access are checked again at confirm time.
				// ChallengeIsAvailable is indexed by pick position and given the save to decide
				// whether that challenge can start.
				if (GameInfo.Singleton.ChallengesSeedValid && this.CanUseLeaderboards && savegame5 != null && ChallengeIsAvailable[this.challengePick.GetEventSelection(mouseClick)](savegame5)) {
					AudioManager.Singleton.PlaySound(0xCE);
					this.destinationPick.ClearItems();
					GameInfo.Singleton.IsHardcore = false; // Should already be false when first entering, need to reset after pass through options
					GameInfo.Singleton.RestartRun();
					// The challenge bounty is Daily plus the pick index, so the challenge
					// pick order must match the enum order that follows Daily.
					GameInfo.Singleton.ResetBounty((BountyTypes)(BountyTypes.Daily + this.challengePick.GetEventSelection(mouseClick)));
					this.TransitionTo(TitleScreenStates.Perks, 0.5f);
				} else if (this.challengePick.ActionDisabled) {
					if (!AudioManager.Singleton.IsSoundPlaying(18)) {
						AudioManager.Singleton.PlaySound(18);
						this.challengePick.ApplyActionShake(SHAKE_TIME);
					}
				} else {
					this.ShowChallengesUnavailable();
				}

				break;

                case TitleScreenStates.Results:
                    // Confirming before the result sequence reaches Finish skips ahead. After
                    // Finish, a mouse click is ignored and only a non-mouse confirm moves on.
                    if (resultFSM.IsInState((byte)ResultStates.Finish))
                    {
                        if(mouseClick)
                        {
                            return base.Accept(mouseClick);
                        }
                        AudioManager.Singleton.PlaySound(0xCE);
                        if (!CheatManager.Singleton.IsActive(GameCheats.DemoMode))
                        {
                            // Outside demo mode, a None or demo bounty is replaced by BountyA
                            // before routing, so the later steps work with a regular bounty.
                            if (GameInfo.Singleton.BountyType == BountyTypes.None
                                || GameInfo.Singleton.BountyType == BountyTypes.DemoBounty
                                || GameInfo.Singleton.BountyType == BountyTypes.DemoSingleMission
                                || GameInfo.Singleton.BountyType == BountyTypes.DemoTutorialAndSingleMission)
                            {
                                GameInfo.Singleton.ResetBounty(BountyTypes.BountyA);
                            }
                        }
                        // Routing follows the run's condition. GameOver restarts and returns to
                        // the hub, or to bounty select if no bounty is set. LevelCompleted goes to
                        // the hub without restarting. Any other condition restarts and goes to
                        // challenges for daily or weekly runs, to the chase scene for BountyC, and
                        // otherwise to the hub.
                        switch (GameInfo.Singleton.Condition)
                        {
                            case GameInfo.GameCondition.GameOver:
                                GameInfo.Singleton.Condition = GameInfo.GameCondition.Title;
                                // In demo mode, a game over resets the run and bounty and then
                                // leaves for the project's main menu context instead of staying on
                                // this screen.
                                if (CheatManager.Singleton.IsActive(GameCheats.DemoMode))
                                {
                                    GameInfo.Singleton.Condition = GameInfo.GameCondition.Title;
                                    GameInfo.Singleton.RestartRun();
                                    GameInfo.Singleton.ResetBounty(GameInfo.Singleton.BountyType);
                                    ContextManager.Singleton.SwitchToContext(GameConstants.PROJECT_MAIN_MENU);
                                }
                                else
                                {
                                    GameInfo.Singleton.RestartRun();
                                    if (GameInfo.Singleton.BountyType != BountyTypes.None)
                                    {
                                        this.destinationPick.ClearItems();
                                        GameInfo.Singleton.ResetBounty(GameInfo.Singleton.BountyType);
                                        this.TransitionTo(TitleScreenStates.Hub, 0.5f);
                                    }
                                    else
                                    {
                                        this.TransitionTo(TitleScreenStates.Bounty, 0.5f);
                                    }
                                }
                                break;

                            case GameInfo.GameCondition.LevelCompleted:
								this.TransitionTo(TitleScreenStates.Hub, 0.5f);
                                break;

                            default:
                                GameInfo.Singleton.Condition = GameInfo.GameCondition.Title;
                                if (CheatManager.Singleton.IsActive(GameCheats.DemoMode))
                                {
                                    ContextManager.Singleton.SwitchToContext(GameConstants.PROJECT_MAIN_MENU);
                                }
                                else
                                {
                                    GameInfo.Singleton.RestartRun();

                                    if (GameInfo.Singleton.IsDailyWeekly) {
                                        this.TransitionTo(TitleScreenStates.Challenges, 0.5f);
                                    } else {
										if (GameInfo.Singleton.BountyType == BountyTypes.BountyC) {
											TransitionTo(TitleScreenStates.MidGameGwarlockChaseScene, 0.5f);
										} else {
											this.TransitionTo(TitleScreenStates.Hub, 0.5f);
										}
                                    }
								}
								break;
                        }
                    }
                    else
                    {
                        this.SkipResults();
                    }
                    break;

                case TitleScreenStates.Options:
                    // Options handles its own confirm through optionsMenuBehavior.
                    this.optionsMenuBehavior.Accept();
                    break;

                case TitleScreenStates.Credits:
					AudioManager.Singleton.PlaySound(0xCA);
					this.TransitionTo(TitleScreenStates.MainMenu, 0.5f);
                    break;
            }
            return base.Accept(mouseClick);
        }

        private void ShowChallengesUnavailable() {
            ParisNetworkErrorMessage offlineOrNoAccountMessage = ParisNetworkErrorMessage.BrowseSessionsOffline;
            // The message is always the offline one. Challenge info and the local IDs are
            // refreshed before the HUD shows it, and focus and buttons are cleared so nothing else
            // reacts while it is up.
            GameInfo.Singleton.UpdateChallengeInfo();
            PlayerManager.Singleton.RefreshLocalIDS();

            this.hud.StartChallengesLockedOut(offlineOrNoAccountMessage);
            this.menu.Focus = null;
            this.buttonDisplay.ActiveButtons = MenuButtons.None;
        }

        /// <summary>
        /// Each state's cancel mostly steps back one screen from where Accept led, playing the back
        /// sound first.
        /// </summary>
        public override bool Cancel()
        {
            if (this.hud.InMenu)
            {
                return base.Cancel();
            }
            switch (((TitleScreenStates)this.fsm.CurrentState))
            {
                case TitleScreenStates.SelectSlot:
                    AudioManager.Singleton.PlaySound(0xCA);
                    if (this.confirmPopup.Visible)
                    {
                        this.confirmPopup.Visible = false;
                        this.menu.Focus = this.saveSelectMenu;
                        this.ActiveButtons = MenuButtons.MenuActionY | MenuButtons.Cancel;
                    }
                    else
                    {
                        // Backing out of slot select turns saving off on the host's current save,
                        // then returns to the main menu through the same delayed change as Play.
                        PlayerSave s = global::Paris.Engine.System.PlayerManager.Singleton.HostPlayer.Save;
                        if (s != null)
                        {
                            s.SaveDisabled = true;
                        }
                        this.DelayChangeState((byte)TitleScreenStates.MainMenu);
                    }
                    break;

                case TitleScreenStates.Hub:
                    AudioManager.Singleton.PlaySound(0xCA);
                    if (this.confirmPopup.Visible)
                    {
                        this.confirmPopup.Visible = false;
                        this.menu.Focus = this.hubPick;
                        this.ActiveButtons = MenuButtons.MenuActionY | MenuButtons.Cancel;
                    }
                    else
                    {
                        this.TransitionTo(TitleScreenStates.SelectSlot, 0.5f);
                    }
                    break;

                case TitleScreenStates.MainMenu:
                    AudioManager.Singleton.PlaySound(0xCA);
                    this.TransitionTo(TitleScreenStates.PressStart, 0.5f);
                    break;

                case TitleScreenStates.Lore:
                case TitleScreenStates.Relic:
                case TitleScreenStates.Bounty:
                case TitleScreenStates.Challenges:
                    if (!this.hud.InMenu) {
                        AudioManager.Singleton.PlaySound(0xCA);
                        this.TransitionTo(TitleScreenStates.Hub, 0.5f);
                    }
                    break;

                case TitleScreenStates.Perks:
                    AudioManager.Singleton.PlaySound(0xCA);
                    if(GameInfo.Singleton.IsDailyWeekly) {
					    this.TransitionTo(TitleScreenStates.Challenges, 0.5f);
                    } else {
                        this.TransitionTo(TitleScreenStates.Bounty, 0.5f);
                    }
                    break;

                case TitleScreenStates.Rewards:
                    AudioManager.Singleton.PlaySound(0xCA);
                    this.TransitionTo(TitleScreenStates.Hub, 0.5f);
                    break;

                case TitleScreenStates.Destination:
                {
                    SaveGame s = (SaveGame)(PlayerManager.Singleton.HostPlayer.Save);
                    // From Destination, a non-challenge run with a saved run goes back to the hub,
                    // because that path skipped perks. Otherwise the game returns to Perks only
                    // while the condition is Title, and in every other case cancel does nothing
                    // here.
                    if (s != null && s.HasSavedRunProgression && !GameInfo.Singleton.IsDailyWeekly)
                    {
                        AudioManager.Singleton.PlaySound(0xCA);
                        this.TransitionTo(TitleScreenStates.Hub, 0.5f);
                    }
                    else if (GameInfo.Singleton.Condition == GameInfo.GameCondition.Title)
                    {
						AudioManager.Singleton.PlaySound(0xCA);
						this.TransitionTo(TitleScreenStates.Perks, 0.5f);
                    }

                    break;
                }

                case TitleScreenStates.Options:
                    // The game leaves options only when optionsMenuBehavior.Cancel returns true.
                    if (this.optionsMenuBehavior.Cancel())
                    {
                        AudioManager.Singleton.PlaySound(0xCA);
                        this.TransitionTo(TitleScreenStates.MainMenu, 0.5f);
                    }
                    break;

                case TitleScreenStates.Credits:
                    AudioManager.Singleton.PlaySound(0xCA);
                    this.TransitionTo(TitleScreenStates.MainMenu, 0.5f);
                    break;

                case TitleScreenStates.Leaderboards:
                    if (!this.hud.InMenu) {
                        AudioManager.Singleton.PlaySound(0xCA);
                        // Leaderboards returns to whichever state transitionPrevState holds, since
                        // it can be opened from more than one screen.
                        this.TransitionTo(this.transitionPrevState, 0.5f);
                    }
                    break;
            }
            return base.Cancel();
        }

        public override void MenuActionX()
        {
            if (this.hud.InMenu)
            {
                base.MenuActionX();
                return;
            }
            // Unlike Accept and Cancel, the base handler runs here before the state logic.
            base.MenuActionX();
            switch (((TitleScreenStates)this.fsm.CurrentState))
            {
                case TitleScreenStates.Bounty:
                    // X toggles hardcore on the selected bounty, but only when the save exists and
                    // hardcore is unlocked for that bounty. The hover state is cleared and
                    // PreviousSelection is synced, so the pick stays on the main selection after
                    // the refresh.
                    int evID = (int)this.bountyPick.GetEventSelectionItemTag(false);
                    SaveGame s = (SaveGame)(PlayerManager.Singleton.HostPlayer.Save);
                    if (s != null)
                    {
                        BountyTypes type = BountyData.BOUNTY_ORDER[evID];
                        if (BountyData.BOUNTIES[(int)type].IsHardcoreUnlocked(s))
                        {
                            this.bountyPick.HoverActive = false;
                            this.bountyPick.HoverItemID = -1;
                            this.bountyPick.HasChanged = true;
                            this.bountyPick.PreviousSelection = this.bountyPick.MainSelection;
                            SetHardcoreOnBounty(type, !GameInfo.Singleton.IsHardcore);
                        }
                    }
                    break;

                case TitleScreenStates.Perks:
                    // In Perks, X confirms the loadout and moves to Destination, unless the help
                    // view or the booster minigame is open.
                    if (!this.perkHelpActive && !this.perkBoosterMinigameActive && !this.hud.InMenu)
                    {
                        AudioManager.Singleton.PlaySound(0xCE);
                        this.shouldRefreshHubMenu = true;
                        this.TransitionTo(TitleScreenStates.Destination, 0.5f);
                    }
                    break;
            }
        }

        void SetHardcoreOnBounty(BountyTypes bountyType, bool isHardcore) {
            // The buttons are rebuilt as X and Cancel, and Y is added only when leaderboards are
            // usable and this bounty has one.
            this.ActiveButtons = MenuButtons.MenuActionX | MenuButtons.Cancel;
            if (this.CanUseLeaderboards && BountyData.BOUNTIES[(int)bountyType].HasLeaderboard) {
                this.ActiveButtons |= MenuButtons.MenuActionY;
            }
            GameInfo.Singleton.IsHardcore = isHardcore;
            // The X label names the mode that the next press switches to. For example, turning
            // hardcore on sets the label to mnuNormalIcon, shows the large overlay, sets the card
            // difficulty to MenuDifficultyHardcore and plays the equip sound.
            this.buttonDisplay.SetLocID(MenuButtons.MenuActionX, GameInfo.Singleton.IsHardcore ? LocID.mnuNormalIcon : LocID.mnuHardcoreIcon);
            this.bountyPick.Items[this.bountyPick.MainSelection].ShowLargeOverlay = GameInfo.Singleton.IsHardcore;
            this.bountyPick.Items[this.bountyPick.MainSelection].Difficulty.Value = GameInfo.Singleton.IsHardcore ? BountyData.BOUNTIES[(int)bountyType].MenuDifficultyHardcore : BountyData.BOUNTIES[(int)bountyType].MenuDifficulty;
            // The first player's status is reset each time the mode flips.
            GameInfo.Singleton.PlayerStatuses[0].Reset();
            this.menuShakeTimer = SHAKE_TIME;
            AudioManager.Singleton.PlaySound(GameInfo.Singleton.IsHardcore ? (int) SndID.PlaceholderSound_MenuEQUIP : (int) SndID.PlaceholderSound_MenuUNEQUIP);
        }
#endregion
    }
}
