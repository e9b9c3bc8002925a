/*
 * Runs the title screen's state machine handlers. Each handler is called with an Initialize,
 * Active or Deinitialize step and the frame's delta time. Control goes from the intro animation to
 * the press-start prompt, then through TransitionTo and StateTransition to the main menu,
 * save-slot and destination screens; while cheat 18 is active, its value can start a demo bounty
 * or mission directly. Each Initialize sets visibility, focus and active buttons and snaps visuals
 * with ApplyTransitionProgress at progress 1, and each Deinitialize hides what its state showed.
 * Fields such as blinkTimer, idleTimer, allSavedLoaded and showedCloudWarning carry state between
 * frames and states.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using CSteamworks = Paris.Engine.Steam.SteamWorks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Menu;
using Paris.Engine.Menu.Control;
using Paris.Engine.Save;
using Paris.Engine.Controller;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Game.HUD;
using Paris.Game.Menu.Control;
using Paris.Menu;
using Paris.System.FSM;
using Paris.System.Input;
using Attribute = Paris.System.Text.Property.Attribute;
using Paris.Game.Data;
using Paris.Engine.System.Networking;

namespace Paris.Game.Menu
{
	public partial class TitleScreen : MenuBase
	{
		/// <summary>
		/// Plays the logo and background intro and leaves it when the logo animation finishes or
		/// when any input arrives.
		/// </summary>
		public void StateIntro(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Initialize:
				{
					hud.Visible = false;
					ActiveButtons = MenuButtons.None;
					// Hiding the background here lets the Active step treat its visibility as a
					// first-frame flag, so the intro sound and animations start only once.
					titleLogo.Animator.Visible = false;
					titleBackground.Animator.Visible = false;
					// Parks the mouse 32 pixels left of and 72 pixels below the screen centre.
					InputManager.Singleton.SetMousePosition(Constants.GAME_SCREENSIZE / 2f + new Vector2(-32f, 72f));
					// Passing the current state as both the previous and the next state with
					// progress 1 puts the visuals straight into this state's final layout, with no
					// blend.
					ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1f);
					break;
				}
			case FSM.StateStep.Active:
				{
					// The intro does not start or advance while a save is being written.
					if (SaveSystemBase.Singleton.Saving)
					{
						break;
					}
					if (!titleBackground.Animator.Visible)
					{
						AudioManager.Singleton.PlaySound(169, -1);
						titleLogo.Animator.Visible = true;
						titleLogo.Animator.CurrentAnimation = 2;
						titleBackground.Animator.Visible = true;
						titleBackground.Animator.CurrentAnimation = 4;
						pressStartText.Visible = false;
					}
					ApplyMenuMusic();
					// HasPluggedInController returns -1 when no controller is found, so this is
					// true if a controller is plugged in or cheat 18 is inactive.
					detectedController = (InputManager.Singleton.HasPluggedInController() != -1 || !CheatManager.Singleton.IsActive(18));
					if (titleLogo.Animator.Finished || InputManager.Singleton.SomeonePressedSomething(checkNoGo: true, addNewPlayers: false) != ParisInputType.Invalid)
					{
						// Switches to FSM state index 1 on the first frame the exit condition
						// holds.
						fsm.ChangeState(1);
					}
					break;
				}
			case FSM.StateStep.Deinitialize:
				break;
			}
		}

		/// <summary>
		/// Blinks the press-start prompt and waits for the first A press, which fixes the host
		/// player and picks the next screen.
		/// </summary>
		public void StatePressStart(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Initialize:
				hud.Visible = false;
				ActiveButtons = MenuButtons.None;
				// A blink period of 0.6 seconds, so one full show-and-hide cycle takes 1.2
				// seconds.
				blinkTimer = 0.6f;
				titleLogo.Animator.CurrentAnimation = 1;
				titleBackground.Animator.CurrentAnimation = 3;
				pressStartText.Visible = true;
				gameVersion.Visible = true;
				gameCopyright.Visible = true;
				ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1f);
				idleTimer = 0f;
				break;
			case FSM.StateStep.Active:
				{
					ApplyMenuMusic();
					// Counts down each frame; at zero the prompt toggles and the timer rearms.
					blinkTimer -= deltaTime;
					if (blinkTimer <= 0f)
					{
						pressStartText.Visible = !pressStartText.Visible;
						blinkTimer = 0.6f;
					}
					pressStartText.Text = LocID.mnuPressStart;
					// Whoever presses A first becomes the only player: the list is cleared before
					// AddPlayer, so HostPlayer ends up tied to this input.
					ParisInputType pit = InputManager.Singleton.SomeonePressedA(checkNoGo: true, addNewPlayers: false);
					if (pit != ParisInputType.Invalid)
					{
						pressStartText.Visible = true;
						// Setting 99 seconds keeps the prompt steadily visible while the screen
						// moves on, instead of blinking.
						blinkTimer = 99f;
						base.controller = null;
						PlayerManager.Singleton.Players.Clear();
						PlayerManager.Singleton.AddPlayer(pit);
						// Button prompts from here on match the host controller's pad type.
						Renderer.Singleton.ButtonRender.CurrentPadType = PlayerManager.Singleton.HostPlayer.Controller.GetButtonType();
						AudioManager.Singleton.PlaySound(206, -1);
						// With cheat 18 active, its value picks the path: 3 goes to the lighthouse
						// intro, and 1 and 2 load a newly created mission at once. For any other
						// value only RestartRun happens. ResetBounty runs only when the bounty
						// type differs, so a matching bounty is kept.
						if (CheatManager.Singleton.IsActive(18))
						{
							GameInfo.Singleton.RestartRun();
							switch (CheatManager.Singleton.GetValue(18))
							{
							case 3:
								if (GameInfo.Singleton.BountyType != BountyTypes.DemoBounty)
								{
									GameInfo.Singleton.ResetBounty(BountyTypes.DemoBounty);
								}
								TransitionTo(TitleScreenStates.LighthouseIntro, 0.5f);
								break;
							case 1:
								if (GameInfo.Singleton.BountyType != BountyTypes.DemoSingleMission)
								{
									GameInfo.Singleton.ResetBounty(BountyTypes.DemoSingleMission);
								}
								GameInfo.Singleton.LoadMission(GameInfo.Singleton.CreateMission());
								break;
							case 2:
								if (GameInfo.Singleton.BountyType != BountyTypes.DemoTutorialAndSingleMission)
								{
									GameInfo.Singleton.ResetBounty(BountyTypes.DemoTutorialAndSingleMission);
								}
								GameInfo.Singleton.LoadMission(GameInfo.Singleton.CreateMission());
								break;
							}
						}
						else
						{
							TransitionTo(TitleScreenStates.MainMenu, 0.5f);
						}
					}
					// idleTimer keeps counting whether or not A was pressed. Once it passes 41
					// seconds with cheats 18 and 25 both inactive, the music fades over 1.5
					// seconds and the intro cutscene context loads with a 1 second black fade.
					idleTimer += deltaTime;
					if (!CheatManager.Singleton.IsActive(18) && !CheatManager.Singleton.IsActive(25) && !(idleTimer <= 41f))
					{
						AudioManager.Singleton.StopMusic(1.5f);
						ContextManager.Singleton.SwitchToContext(typeof(Paris.Game.Menu.IntroCutscene).AssemblyQualifiedName, 1f, Color.Black);
					}
					break;
				}
			case FSM.StateStep.Deinitialize:
				pressStartText.Visible = false;
				gameVersion.Visible = false;
				gameCopyright.Visible = false;
				break;
			}
		}

		/// <summary>
		/// Eases the visuals from transitionPrevState to transitionNextState over
		/// transitionDuration, and can hold halfway until the host's save is ready.
		/// </summary>
		public void StateTransition(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Initialize:
				ActiveButtons = MenuButtons.None;
				break;
			case FSM.StateStep.Active:
			{
				// Stays true when there is no host player, so the transition runs straight
				// through.
				bool changingContext = true;
				PlayerInfo playerInfo = PlayerManager.Singleton.HostPlayer;
				if (playerInfo != null)
				{
					hud.Status = GameInfo.Singleton.PlayerStatuses[playerInfo.PlayerID];
					SaveGame save = playerInfo.Save as SaveGame;
					// With a host, the transition may finish only when Save is not a SaveGame (the
					// cast gives null), or when it is one and no load or save is running.
					changingContext = false;
					if (save != null && !SaveSystemBase.Singleton.Loading && !SaveSystemBase.Singleton.Saving)
					{
						changingContext = true;
						// saveJustSelected makes RestartRun happen only once, on the first frame
						// the selected save is usable.
						if (saveJustSelected)
						{
							GameInfo.Singleton.RestartRun();
							saveJustSelected = false;
						}
					}
					else if (save == null)
					{
						changingContext = true;
					}
				}
				// The timer always runs up to half the duration and then stops until
				// changingContext is true. For example, with a duration of 0.5 the animation
				// freezes at 0.25 seconds while a load or save is in progress.
				if (transitionTimer < transitionDuration / 2f || changingContext)
				{
					transitionTimer += deltaTime;
				}
				// Sine ease-out over the clamped ratio: a ratio of 0.5 gives sin(π/4) ≈ 0.707, and
				// a ratio of 1 gives 1.
				float progress = (float)Math.Sin((double)MathHelper.Clamp(transitionTimer / transitionDuration, 0f, 1f) * Math.PI / 2.0);
				ApplyTransitionProgress(transitionPrevState, transitionNextState, progress);
				// The state changes only once the ease has fully reached 1 and the save check
				// allows it. The HUD is shown first if the target state uses it.
				if (progress >= 1f && changingContext)
				{
					if (IsHUDVisible(transitionNextState))
					{
						hud.Visible = true;
					}
					fsm.ChangeState((byte)transitionNextState);
				}
				break;
			}
			}
		}

		/// <summary>
		/// Shows the main menu for the host's controller and, on its first showing only, reports
		/// Steam offline or Steam Cloud disabled.
		/// </summary>
		public void StateMainMenu(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Initialize:
				ActiveButtons = MenuButtons.Cancel;
				hud.Visible = false;
				// Needs a HostPlayer; it is set in StatePressStart before the transition here.
				this.Controller = PlayerManager.Singleton.HostPlayer.Controller;
				menu.Focus = mainMenu;
				pressStartText.Visible = false;
				mainMenuHeading.Text = LocID.mnuMenu;
				mainMenuHeading.Visible = true;
				mainMenu.MoveSound = 204;
				mainMenu.Visible = true;
				// Language 2 moves the menu down 2 pixels and other languages move it back up. The
				// 13 and 11 thresholds stop repeated entries from drifting it, so an offset of 11
				// becomes 13 once and stays there.
				if (LocManager.Singleton.CurrentLanguage == 2 && mainMenu.Offset.Y < 13f)
				{
					mainMenu.Offset = new Vector2(mainMenu.Offset.X, mainMenu.Offset.Y + 2f);
					mainMenu.RefreshPositioning();
				}
				else if (LocManager.Singleton.CurrentLanguage != 2 && mainMenu.Offset.Y > 11f)
				{
					mainMenu.Offset = new Vector2(mainMenu.Offset.X, mainMenu.Offset.Y - 2f);
					mainMenu.RefreshPositioning();
				}
				ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1f);
				// showedCloudWarning is only ever set to true in this handler, so the cloud checks
				// run until one of them reports an error.
				if (showedCloudWarning)
				{
					break;
				}
				// Only one error is added: Steam offline takes precedence over cloud disabled.
				if (!SteamWorks.Singleton.IsRunning)
				{
					AddCrossSaveError(ParisNetworkErrorMessage.LocAddError_STEAM_OFFLINE);
					showedCloudWarning = true;
				}
				else if (!SteamWorks.ParisSteamCS_CloudEnabled())
				{
					AddCrossSaveError(ParisNetworkErrorMessage.LocAddError_STEAM_CLOUD_DISABLED);
					showedCloudWarning = true;
				}
				break;
			case FSM.StateStep.Active:
				ApplyMenuMusic();
				break;
			case FSM.StateStep.Deinitialize:
				menu.Focus = null;
				mainMenuHeading.Visible = false;
				mainMenu.Visible = false;
				break;
			}
		}

		/// <summary>
		/// Shows the save-slot list, animates loading dots until every slot's save reports Ready,
		/// then fills in the slot labels.
		/// </summary>
		public void StateSelectSlot(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Initialize:
				ActiveButtons = MenuButtons.Cancel;
				// Resetting this makes the Active step poll the save slots again each time the
				// state is entered.
				allSavedLoaded = false;
				hud.Visible = false;
				buttonDisplay.SetLocID(MenuButtons.MenuActionY, LocID.mnuDelete);
				mainMenuHeading.Text = LocID.mnuProfile;
				mainMenuHeading.Visible = true;
				menu.Focus = null;
				pressStartText.Visible = false;
				saveSelectMenu.MoveSound = 204;
				saveSelectMenu.Visible = true;
				idleTimer = 0f;
                if (saveSelectMenu.Items.Count > 0)
                {
                    TextSelectionItem textSelectionItem = saveSelectMenu.Items[0] as TextSelectionItem;
                    if (textSelectionItem != null)
                    {
                        // Starts the loading dots on the first item; the Active step grows this
                        // string while saves are still loading.
                        textSelectionItem.Text = ".";
                    }
                }
                // Same language-dependent 2 pixel offset adjustment as the main menu, bounded by
                // 13 and 11.
                if (LocManager.Singleton.CurrentLanguage == 2 && saveSelectMenu.Offset.Y < 13f)
                {
                    saveSelectMenu.Offset = new Vector2(saveSelectMenu.Offset.X, saveSelectMenu.Offset.Y + 2f);
                    saveSelectMenu.RefreshPositioning();
                }
                else if (LocManager.Singleton.CurrentLanguage != 2 && saveSelectMenu.Offset.Y > 11f)
                {
                    saveSelectMenu.Offset = new Vector2(saveSelectMenu.Offset.X, saveSelectMenu.Offset.Y - 2f);
                    saveSelectMenu.RefreshPositioning();
                }
				// Maps keyboard override slot 4 to the Delete key while the slots are shown;
				// Deinitialize clears the overrides and rebuilds the mapping.
				Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[4] = Keys.Delete;
				Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(updateController: true);
				buttonDisplay.RefreshStartPos();
				ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1f);
				break;
			case FSM.StateStep.Active:
				{
					ApplyMenuMusic();
					// After loading is done, the selection details refresh only when the selection
					// changes.
					if (allSavedLoaded)
					{
						bool hasChanged = saveSelectMenu.HasChanged;
						if (hasChanged)
						{
							UpdateSelectSlotPick();
						}
						break;
					}
					allSavedLoaded = true;
					int j = 0;
					// Assumes every item's Tag is a SaveBase. One slot that is not Ready keeps
					// allSavedLoaded false and polling goes on next frame.
					for (int itemCount = saveSelectMenu.Items.Count; j < itemCount; j++)
					{
						if (!(saveSelectMenu.Items[j].Tag as SaveBase).Ready)
						{
							allSavedLoaded = false;
							break;
						}
					}
					// On the first frame all slots are ready, the list gets focus. Loaded slots
					// show localized string 184 formatted with the experience level, and unloaded
					// slots show string 185.
					if (allSavedLoaded)
					{
						menu.Focus = saveSelectMenu;
						UpdateSelectSlotPick();
						int k = 0;
						for (int itemCount = saveSelectMenu.Items.Count; k < itemCount; k++)
						{
							SaveGame tag = saveSelectMenu.Items[k].Tag as SaveGame;
							TextSelectionItem textSelectionItem2 = saveSelectMenu.Items[k] as TextSelectionItem;
							if (textSelectionItem2 != null)
							{
								if (tag.Loaded)
								{
									textSelectionItem2.Text = string.Format(LocManager.Singleton.GetString(184), tag.ExperienceLevel);
								}
								else
								{
									textSelectionItem2.Text = LocManager.Singleton.GetString(185);
								}
							}
						}
						break;
					}
					// Steps the dots every half second: "." becomes "..", then "...", then empty,
					// then "." again.
					idleTimer += deltaTime;
					if (!(idleTimer < 0.5f))
					{
						if (saveSelectMenu.Items.Count > 0)
						{
							TextSelectionItem textSelectionItem3 = saveSelectMenu.Items[0] as TextSelectionItem;
							if (textSelectionItem3 != null)
							{
								if (textSelectionItem3.Text == "...")
								{
									textSelectionItem3.Text = string.Empty;
								}
								else
								{
									textSelectionItem3.Text += ".";
								}
							}
						}
						idleTimer = 0f;
					}
					break;
				}
			case FSM.StateStep.Deinitialize:
				Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
				Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(updateController: true);
				menu.Focus = null;
				mainMenuHeading.Visible = false;
				saveSelectMenu.Visible = false;
				break;
			}
		}

		/// <summary>
		/// Fills and shows the mission pick for the current bounty, labelled as Daily, Weekly or
		/// the standard destination heading.
		/// </summary>
		public void StateDestination(FSM.StateStep stateStep, float deltaTime)
		{
			// Runs on every step, so a HostPlayer must exist whenever this state is active.
			SaveGame saveGame = PlayerManager.Singleton.HostPlayer.Save as  SaveGame;
			switch (stateStep)
			{
			case FSM.StateStep.Initialize:
			{
				if (GameInfo.Singleton.BountyType == BountyTypes.Daily)
				{
					destinationHeading.Text = LocID.mnuDaily;
					// Language 2 uses the fixed pattern yyyy/M/d and other languages use the
					// current culture's short date pattern.
					string cultureInfo = (LocManager.Singleton.CurrentLanguage == 2) ? "yyyy/M/d" : CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
					destinationSubHeading.OverrideString = DateHelper.GetNistTime().ToString(cultureInfo);
				}
				else if (GameInfo.Singleton.BountyType == BountyTypes.Weekly)
				{
					destinationHeading.Text = LocID.mnuWeekly;
					// Weekly bounties show the week number of the date returned by
					// DateHelper.GetNistTime, formatted through localized string 817.
					destinationSubHeading.OverrideString = string.Format(LocManager.Singleton.GetString(817), Paris.GetWeekOfYear(DateHelper.GetNistTime()));
				}
				else
				{
					destinationHeading.Text = LocID.mnuDestinationHeading;
					destinationSubHeading.Text = LocID.mnuDestinationSubeading;
					destinationSubHeading.OverrideString = string.Empty;
				}
				destinationBossDescription.Visible = false;
				hud.HideGold = false;
				// Cancel is allowed when the save has saved run progression and the bounty is not
				// daily or weekly, or when the game condition is Title.
				if ((saveGame != null && saveGame.HasSavedRunProgression && !GameInfo.Singleton.IsDailyWeekly) || GameInfo.Singleton.Condition == GameInfo.GameCondition.Title)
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
				// Missions are created lazily the first time this screen finds none.
				if (GameInfo.Singleton.RunProgression.CurrentMissions.Count == 0)
				{
					GameInfo.Singleton.CreateCurrentMissions();
				}
				destinationPick.WindowCount = GameInfo.Singleton.RunProgression.CurrentMissions.Count;
				// Items are added only while there are fewer pick items than missions, so
				// re-entering the state with the items already filled does not add them again.
				if (destinationPick.ItemCount < destinationPick.WindowCount)
				{
					int i = 0;
					for (int windowCount = destinationPick.WindowCount; i < windowCount; i++)
					{
						Mission mission = GameInfo.Singleton.RunProgression.CurrentMissions[i];
						PickControl.PickItem pickItem2;
						// Missions with an environment icon get animated visuals. Small and Large
						// use the selected background, Medium the unselected one, and only Large
						// uses the selected icon. Ghost ships get the cursed frame and inner
						// colours; other missions get transparent ones.
						if (mission.EnvironmentIcon != null)
						{
							pickItem2 = destinationPick.AddItem(new PickControl.PickItem
							{
								Name = mission.Name,
								Title = mission.Title,
								Description = mission.Description,
								Small = new PickControl.ForegroundBackgroundPickVisual(
									new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", mission.BackgroundSelected),
									new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", mission.EnvironmentIcon.Unselected)
								),
								Medium = new PickControl.ForegroundBackgroundPickVisual(
									new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", mission.BackgroundUnselected),
									new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", mission.EnvironmentIcon.Unselected)
								),
								Large = new PickControl.ForegroundBackgroundPickVisual(
									new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", mission.BackgroundSelected),
									new PickControl.AnimatedPickVisual("2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen", mission.EnvironmentIcon.Selected)
								),
								Tag = mission,
								OverrideFrameColor = ((mission.Info.Type == MissionTypes.GhostShip) ? FlinthookColors.CursedBackground : Color.Transparent),
								OverrideInnerColor = ((mission.Info.Type == MissionTypes.GhostShip) ? FlinthookColors.CursedInner : Color.Transparent)
							});
						}
						else
						{
							// Missions without an environment icon show the unknown textures, with
							// LocID.Count as their title and description.
							pickItem2 = destinationPick.AddItem(new PickControl.PickItem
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
						pickItem2.Difficulty.Value = mission.Difficulty;
					}
				}
				destinationPick.ActionText = LocID.mnuAttack;
				// Runs before TwistIn so the info panel matches the first selected mission.
				UpdateDestinationInfo();
				destinationPick.TwistIn();
				ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1f);
				disableInputTimer = 0.12f;
				break;
			}
			case FSM.StateStep.Active:
			{
				ApplyMenuMusic();
				// Refreshes the mission details only on frames where the pick selection changed.
				bool hasChanged = destinationPick.HasChanged;
				if (hasChanged)
				{
					UpdateDestinationInfo();
				}
				break;
			}
			case FSM.StateStep.Deinitialize:
				destinationMenu.Visible = false;
				// Reverses the TwistIn from Initialize and hides the gold display again.
				destinationPick.TwistOut();
				menu.Focus = null;
				hud.HideGold = true;
				break;
			}
		}
	}
}
