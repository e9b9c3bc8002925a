/*
 * Refreshes the title screen's description panels and button prompts whenever a picker's
 * highlighted item changes, and registers the menu's state machine states. Each Update*Info method
 * reads the highlighted item's tag and plays localised text into a dialog. Most of them also clear
 * the "new" mark on the item the player just left by writing to the host player's save, and set a
 * flag such as bountyOrHubChanged, newLoreRead or newRelicRead. The lore and relic updates share
 * lorePick and loreDesc. TransitionTo sends each state change it handles through the Transition
 * state, recording the states it comes from and goes to.
 */
using System;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.Engine;
using Paris.Engine.Controller;
using Paris.Engine.Graphics;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.Game.Menu.Control;
using Paris.Menu;
using Paris.System.FSM;
using Microsoft.Xna.Framework.Media;

namespace Paris.Game.Menu
{
	public partial class TitleScreen : MenuBase
	{
		#region Menu Option Variables

		/// <summary>
		/// These values are challengePick.DisplaySelection indices; UpdateChallengesPick switches
		/// on them and uses the same index into ChallengeIsAvailable.
		/// </summary>
		const int CHALLENGE_PICK_DAILY = 0;
		const int CHALLENGE_PICK_WEEKLY = 1;

		#endregion

		private void UpdateBountyInfo()
		{
			// The tag is a position in BountyData.BOUNTY_ORDER, which maps it to the bounty type
			// below.
			int pickValue = (int)bountyPick.DisplaySelectionItemTag;

			SaveGame save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
			if (save != null)
			{
				// -1 means no item was highlighted before, so the unlock step below is skipped.
				int oldTagValue = bountyPick.PreviousSelectedItemTag != null ? (int)bountyPick.PreviousSelectedItemTag : -1;
				// A new bounty is marked Unlocked only once the highlight moves off it, so its new
				// badge stays visible while it is highlighted.
				if (oldTagValue >= 0 && bountyPick.Items[bountyPick.PreviousSelection].IsNew)
				{
					save.BountyState[oldTagValue] = BountyLockState.Unlocked;
					bountyPick.Items[bountyPick.PreviousSelection].IsNew = false;
					bountyOrHubChanged = true;
				}
				BountyTypes bType = BountyData.BOUNTY_ORDER[pickValue];
				// The bounty cheat shows every bounty as selectable whatever the save says.
				if (CheatManager.Singleton.IsActive(GameCheats.BountyCheat) || BountyData.IsBountyUnlocked(bType, save))
				{
					hud.BountyOverride = bType;
					hud.CoreGroupVisible = true;
					bountyPick.HideButton = false;
					bountyPick.ActionColor = Color.White;
					bountyDesc.Dlg.Play(LocManager.Singleton.GetString((int)BountyData.BOUNTIES[(int)bType].Description),null);
					// This runs only when the previous selection differs from the main selection
					// and no hover is active. It also clears hardcore, so a hardcore choice does
					// not carry over to another bounty.
					if (bountyPick.PreviousSelection != bountyPick.MainSelection && bountyPick.HoverActive == false)
					{
						// A MenuDifficulty of zero or less leaves the item's current difficulty
						// value unchanged.
						if (BountyData.BOUNTIES[(int)bType].MenuDifficulty > 0)
						{
							bountyPick.Items[bountyPick.DisplaySelection].Difficulty.Value = BountyData.BOUNTIES[(int)bType].MenuDifficulty;
						}
						if (bountyPick.PreviousSelection >= 0)
						{
							bountyPick.Items[bountyPick.PreviousSelection].ShowLargeOverlay = false;
						}
						GameInfo.Singleton.IsHardcore = false;
					}

					GameInfo.Singleton.PlayerStatuses[0].Reset();
					// Hardcore (action X) is offered only when the save has hardcore unlocked and
					// the displayed item is the committed main selection.
					if (BountyData.BOUNTIES[(int)bType].IsHardcoreUnlocked(save) && bountyPick.MainSelection == bountyPick.DisplaySelection)
					{
						ActiveButtons = MenuButtons.MenuActionX | MenuButtons.Cancel;
					}
					else
					{
						ActiveButtons = MenuButtons.Cancel;
					}
					// Y is added on top of the buttons set above. It needs usable leaderboards, a
					// bounty that has a leaderboard, and the displayed item being the main
					// selection.
					if (CanUseLeaderboards && BountyData.BOUNTIES[(int)bType].HasLeaderboard && bountyPick.MainSelection == bountyPick.DisplaySelection)
					{
						ActiveButtons |= MenuButtons.MenuActionY;
					}
				}
				else
				{
					// A locked bounty offers only Cancel, hides the core HUD group and the action
					// button, and stops its description.
					ActiveButtons = MenuButtons.Cancel;
					hud.CoreGroupVisible = false;
					bountyPick.HideButton = true;
					bountyPick.ActionColor = Color.Transparent;
					bountyDesc.Dlg.Stop();
				}

				// Every refresh with a save resets the idle timer and the leaderboard view, so the
				// panel starts again from the bounty description.
				idleTimer = 0.0f;
				leaderboardState = LeaderboardStates.Idle;
				bountyDisplay = BountyDisplay.BountyDescription;
				bountyDisplayedLeaderboard = false;

			}
		}

		private void UpdateDestinationInfo()
		{
			// Destination tags hold the Mission object itself rather than an index.
			Mission mission = (Mission)destinationPick.DisplaySelectionItemTag;
			destinationBuffs.SetVariantAmounts(mission.Variants);

			BountyTypes bounty = GameInfo.Singleton.GetBountyForMission(mission.Info.Type);
			// A mission with no bounty shows "no variants" and hides the boss panel; otherwise the
			// bounty's boss ship description is played.
			destinationBuffs.ShowNoVariants = bounty == BountyTypes.None;
			destinationBossDescription.Visible = !(bounty == BountyTypes.None);
			if (bounty != BountyTypes.None)
			{
				destinationBossDescription.Dlg.Play(LocManager.Singleton.GetString((int)BountyData.BOUNTIES[(int)bounty].BossShipDescription), null);
			}
		}

		private void UpdateLoreInfo()
		{
			SaveGame save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;

			// The dialog is stopped first so the old text does not remain when there is no save or
			// no tagged selection.
			loreDesc.Dlg.Stop();
			int selection = lorePick.DisplaySelectionItemTag != null ? (int)lorePick.DisplaySelectionItemTag : -1;
			int prevSelection = lorePick.PreviousSelectedItemTag != null ? (int)lorePick.PreviousSelectedItemTag : -1;
			if (save != null && selection != -1)
			{
                loreDesc.Dlg.Play(LocManager.Singleton.GetString((int)lorePick.Items[lorePick.DisplaySelection].Description), null);

				// The previous tag indexes LoreLockState. A New entry becomes Seen only once the
				// player leaves it.
				if (prevSelection != -1 && save.LoreLockState[prevSelection] == LockState.New)
				{
					save.LoreLockState[prevSelection] = LockState.Seen;
					lorePick.Items[lorePick.PreviousSelection].IsNew = false;
					newLoreRead = true;
				}
			}
		}

		private void UpdateRelicInfo()
		{
			SaveGame save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
			loreDesc.Dlg.Stop();
			int selection = lorePick.DisplaySelectionItemTag != null ? (int)lorePick.DisplaySelectionItemTag : -1;
			int prevSelection = lorePick.PreviousSelectedItemTag != null ? (int)lorePick.PreviousSelectedItemTag : -1;
			if (save != null && selection != -1)
			{
				bool cheevoNameInsertion = false;
				LeaderboardBase.DisplayType displayType = LeaderboardBase.DisplayType.Integer;
				string tooltip = string.Empty;
				// The loop finds the first achievement whose RelicToUnlock equals this relic's
				// tag. That achievement's requirement fills the description's format placeholder.
				for (int i = 0; i < AchievementData.ACHIEVEMENTINFO.Length; i++)
				{
					AchievementData.AchievementInfo info = AchievementData.ACHIEVEMENTINFO[i];
					if ((int)info.RelicToUnlock == selection)
					{
						cheevoNameInsertion = true;
						displayType = info.DisplayType;

						string requirementString;
						switch (displayType)
						{
							case LeaderboardBase.DisplayType.Time:
								// Time requirements are divided by 60 using integer division: 300
								// shows as "5", and 330 also shows as "5".
								requirementString = (info.Requirement / 60).ToString();
								break;
							default:
								requirementString = info.Requirement.ToString();
								break;
						}
						tooltip = string.Format(LocManager.Singleton.GetString((int)lorePick.Items[lorePick.DisplaySelection].Description), requirementString);
						break;
					}
				}
				// A relic with no matching achievement shows its description as it is, with no
				// formatting.
				if (cheevoNameInsertion == false)
				{
					tooltip = LocManager.Singleton.GetString((int)lorePick.Items[lorePick.DisplaySelection].Description);
				}
                loreDesc.Dlg.Play(tooltip, null);

				if (prevSelection != -1 && save.RelicLockState[prevSelection] == LockState.New)
				{
					save.RelicLockState[prevSelection] = LockState.Seen;
					lorePick.Items[lorePick.PreviousSelection].IsNew = false;
					newRelicRead = true;
				}
                // The category selector follows the main selection's category, not the displayed
                // one.
                loreCategories.Selection = lorePick.Items[lorePick.MainSelection].CategoryIndex;
			}
		}

		/// <summary>
		/// Converts absolute experience into progress within the current level. For example, with
		/// ExperienceForLevel(3)=1000 and ExperienceForLevel(4)=1500, experience 1200 and target
		/// 1400 give XP 200, XPMax 500, OldValue 0.4 and NewValue 0.8. Clamping keeps both
		/// fractions within 0..1 when a value falls outside the level.
		/// </summary>
		private void UpdateExperienceProgress(StatusProgressControl control, int experience, int targetExperience, int level)
		{
			int expWarpFactor = GameInfo.Singleton.ExperienceForLevel(level);
			int expMax = GameInfo.Singleton.ExperienceForLevel(level + 1);

			experience -= expWarpFactor;
			targetExperience -= expWarpFactor;
			expMax -= expWarpFactor;

			control.XP = experience;
			control.XPMax = expMax;
			control.OldValue = Microsoft.Xna.Framework.MathHelper.Clamp((float)experience / (float)expMax, 0.0f, 1.0f);
			control.NewValue = Microsoft.Xna.Framework.MathHelper.Clamp((float)targetExperience / (float)expMax, 0.0f, 1.0f);
			control.Level = level;
		}

		/// <summary>
		/// Unlike the other overload, the experience values are passed unshifted, and the bar's
		/// maximum is set to ExperienceForLevel(level).
		/// </summary>
		private void UpdateExperienceProgress(FloatTextControl levelControl, BossHealthBarControl expControl, int experience, int targetExperience, int level)
		{
			int expWarpFactor = GameInfo.Singleton.ExperienceForLevel(level);

			levelControl.Value = level;
			expControl.Value = experience;
			expControl.OldValue = targetExperience;
			expControl.MaxValue = expWarpFactor;
		}

		#region Text Update

		private void UpdateChallengesPick()
		{
			SaveGame save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;

			DateTime now = DateHelper.GetNistTime();
			switch (challengePick.DisplaySelection)
			{
				case CHALLENGE_PICK_DAILY:
					// Japanese uses a fixed year/month/day pattern; all other languages use the
					// current culture's short date pattern.
					string dateTimeFormat = LocManager.Singleton.CurrentLanguage == Language.Japanese ? "yyyy/M/d" : CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
					challengeDesc.Dlg.Play(string.Format(LocManager.Singleton.GetString((int)LocID.mnuDailyDescription), now.ToString(dateTimeFormat)), null);
					break;
				case CHALLENGE_PICK_WEEKLY:
					// The weekly text takes the week number as argument {0} and the year as
					// argument {1}.
					challengeDesc.Dlg.Play(string.Format(LocManager.Singleton.GetString((int)LocID.mnuWeeklyDescription), now.GetWeekOfYear(), now.Year), null);
					break;
			}
			// The action is disabled when leaderboards are unusable or the selected challenge's
			// availability check against the save fails.
			challengePick.ActionDisabled = !CanUseLeaderboards || !ChallengeIsAvailable[challengePick.DisplaySelection](save);
		}

		#endregion

		#region States

		protected override void AddStates()
		{
			// Base states are registered before the title screen's own states.
			base.AddStates();

			fsm.AddState(new FSM.State(StateIntro));
			fsm.AddState(new FSM.State(StatePressStart));
			fsm.AddState(new FSM.State(StateTransition));
			fsm.AddState(new FSM.State(StateMainMenu));
			fsm.AddState(new FSM.State(StateSelectSlot));
			fsm.AddState(new FSM.State(StateDestination));
			fsm.AddState(new FSM.State(StateLore));
			fsm.AddState(new FSM.State(StateRelic));
			fsm.AddState(new FSM.State(StateBounty));
			fsm.AddState(new FSM.State(StatePerks));
			fsm.AddState(new FSM.State(StateRewards));
			fsm.AddState(new FSM.State(StateHub));
			fsm.AddState(new FSM.State(StateResults));
			fsm.AddState(new FSM.State(StateGetaway));
			fsm.AddState(new FSM.State(StateChallenges));
			fsm.AddState(new FSM.State(StateOptions));
			fsm.AddState(new FSM.State(StateCredits));
			fsm.AddState(new FSM.State(StateLeaderboards));

			fsm.AddState(new FSM.State(StateDepartureIntro));
			fsm.AddState(new FSM.State(StateLighthouseIntro));
			fsm.AddState(new FSM.State(StateArmadaIntro));
			fsm.AddState(new FSM.State(StateMidGameGwarlockChaseScene));

			// Results are stepped by a separate state machine with its own start, treasure and
			// finish states.
			resultFSM.AddState(new FSM.State(ResultStateStart));
			resultFSM.AddState(new FSM.State(ResultStateTreasure));
			resultFSM.AddState(new FSM.State(ResultStateFinish));
		}

		/// <summary>
		/// The previous state is read from fsm.CurrentState, and the HUD is hidden at once if the
		/// target state does not show it. The real change goes to the Transition state through
		/// DelayChangeState, with the timer restarted at zero.
		/// </summary>
		void TransitionTo(TitleScreenStates nextState, float duration = 0.5f)
		{
			transitionTimer = 0.0f;
			transitionDuration = duration;
			transitionPrevState = (TitleScreenStates)fsm.CurrentState;
			transitionNextState = nextState;
			if (!IsHUDVisible(transitionNextState))
			{
				hud.Visible = false;
			}
			DelayChangeState((int)TitleScreenStates.Transition);
		}

		#endregion
	}
}
