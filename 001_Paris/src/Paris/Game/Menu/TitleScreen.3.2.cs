/*
 * Refreshes the title screen's detail panels when the selection changes in its bounty,
 * destination, lore, relic and challenge pickers, and registers the screen's state-machine states.
 * The bounty, lore and relic refreshers share one pattern. They clear the "new" mark on the item
 * the cursor just left, record that in the host player's save, and play the localised description
 * of the displayed item. The bounty refresher also chooses the active menu buttons and resets the
 * idle, leaderboard and display-mode fields. The experience helpers fill progress controls from
 * GameInfo level thresholds, and TransitionTo records both ends of a transition before requesting
 * the transition state.
 */
using System;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Paris.Menu;
using Paris.Game.Menu.Control;
using Paris.Game.Data;

using Paris.System.FSM;
using Paris.Game.HUD;
using Paris.Engine;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.Controller;
using Paris.Engine.System.Localisation;

namespace Paris.Game.Menu
{
    public partial class TitleScreen : MenuBase
    {
        /// <summary>
        /// Does nothing without a host save, not even resetting the idle timer. The displayed
        /// item's tag indexes BountyData.BOUNTY_ORDER, while the previous item's tag indexes the
        /// save's BountyState directly.
        /// </summary>
        void UpdateBountyInfo()
        {
            int selectionTag = (int)bountyPick.DisplaySelectionItemTag;

            SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;

            if (saveGame != null)
            {
                int previousIdx = bountyPick.PreviousSelectedItemTag != null ? (int)bountyPick.PreviousSelectedItemTag : -1;

                // Only the item just left loses its new mark, so the badge stays visible while the
                // player is still on it. The change sets bountyOrHubChanged so the altered save
                // state can be noticed elsewhere.
                if (previousIdx >= 0 && bountyPick.Items[bountyPick.PreviousSelection].IsNew)
                {
                    saveGame.BountyState[previousIdx] = BountyLockState.Unlocked;
                    bountyPick.Items[bountyPick.PreviousSelection].IsNew = false;
                    bountyOrHubChanged = true;
                }

                BountyTypes _selectedBounty = BountyData.BOUNTY_ORDER[selectionTag];

                // With the unlock-bounties cheat active, every bounty is shown as if unlocked.
                if (CheatManager.Singleton.IsActive(CheatType.UnlockBounties) || BountyData.IsBountyUnlocked(_selectedBounty, saveGame))
                {
                    hud.BountyOverride = _selectedBounty;
                    hud.CoreGroupVisible = true;
                    bountyPick.HideButton = false;
                    bountyPick.ActionColor = Color.White;

                    bountyDesc.Dlg.Play(LocManager.Singleton.GetString((int)BountyData.BOUNTIES[(int)_selectedBounty].Description), null);

                    // Runs only when the main selection really moved rather than being hovered. It
                    // then applies the menu difficulty, hides the previous item's large overlay
                    // and clears hardcore mode.
                    if (bountyPick.PreviousSelection != bountyPick.MainSelection && !bountyPick.HoverActive)
                    {
                        // A MenuDifficulty of zero or less leaves the item's difficulty value
                        // unchanged.
                        if (BountyData.BOUNTIES[(int)_selectedBounty].MenuDifficulty > 0)
                        {
                            bountyPick.Items[bountyPick.DisplaySelection].Difficulty.Value = BountyData.BOUNTIES[(int)_selectedBounty].MenuDifficulty;
                        }

                        // PreviousSelection can be negative, for example before any earlier
                        // selection, so it is checked before indexing Items.
                        if (bountyPick.PreviousSelection >= 0)
                        {
                            bountyPick.Items[bountyPick.PreviousSelection].ShowLargeOverlay = false;
                        }
                        GameInfo.Singleton.IsHardcore = false;
                    }

                    GameInfo.Singleton.PlayerStatuses[0].Reset();

                    var bountyData = BountyData.BOUNTIES[(int)_selectedBounty];
                    var reward = bountyData.HardcoreReward;

                    // The X action is offered only when hardcore is unlocked in the save and the
                    // displayed item is the main selection, not just a hovered one.
                    if (BountyData.BOUNTIES[(int)_selectedBounty].IsHardcoreUnlocked(saveGame) && bountyPick.MainSelection == bountyPick.DisplaySelection)
                    {
                        ActiveButtons = MenuButtons.MenuActionX | MenuButtons.Cancel;
                    }
                    else
                    {
                        ActiveButtons = MenuButtons.Cancel;
                    }

                    // Y is added on top of the buttons chosen above. Hardcore unlocked plus a
                    // leaderboard gives X, Y and Cancel. Neither gives Cancel alone.
                    if (CanUseLeaderboards && BountyData.BOUNTIES[(int)_selectedBounty].HasLeaderboard && bountyPick.MainSelection == bountyPick.DisplaySelection)
                    {
                        ActiveButtons |= MenuButtons.MenuActionY;
                    }
                }
                else
                {
                    // For a locked bounty only Cancel works. The core HUD group and the action
                    // button are hidden, and any playing description is stopped.
                    ActiveButtons = MenuButtons.Cancel;
                    hud.CoreGroupVisible = false;
                    bountyPick.HideButton = true;
                    bountyPick.ActionColor = Color.Transparent;

                    bountyDesc.Dlg.Stop();
                }

                // Every refresh restarts idling and puts the panel back on the bounty description,
                // with no leaderboard shown.
                idleTimer = 0;
                leaderboardState = LeaderboardStates.Idle;
                bountyDisplay = BountyDisplay.BountyDescription;
                bountyDisplayedLeaderboard = false;
            }
        }

        /// <summary>
        /// The displayed tag is a Mission, and its variants feed the buff display. A mission that
        /// maps to BountyTypes.None shows the no-variants state and hides the boss description.
        /// </summary>
        void UpdateDestinationInfo()
        {
            Mission _selectedMission = (Mission)destinationPick.DisplaySelectionItemTag;
            destinationBuffs.SetVariantAmounts(_selectedMission.Variants);

            BountyTypes returnBounty = GameInfo.Singleton.GetBountyForMission(_selectedMission.Info.Type);
            destinationBuffs.ShowNoVariants = returnBounty == BountyTypes.None;
            
            destinationBossDescription.Visible = returnBounty != BountyTypes.None;
            if (returnBounty != BountyTypes.None)
            {
                destinationBossDescription.Dlg.Play(LocManager.Singleton.GetString((int)BountyData.BOUNTIES[(int)returnBounty].BossShipDescription), null);
            }
        }

        /// <summary>
        /// The description is stopped first, so nothing stays playing when there is no save or the
        /// displayed tag is null. A null tag is turned into -1.
        /// </summary>
        void UpdateLoreInfo()
        {
            SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;

            loreDesc.Dlg.Stop();

            int selectionTag = lorePick.DisplaySelectionItemTag != null ? (int)lorePick.DisplaySelectionItemTag : -1;
            int prevSelectionTag = lorePick.PreviousSelectedItemTag != null ? (int)lorePick.PreviousSelectedItemTag : -1;

            if (saveGame != null && selectionTag != -1)
            {
                loreDesc.Dlg.Play(LocManager.Singleton.GetString((int)lorePick.Items[lorePick.DisplaySelection].Description), null);
                // Only an entry marked UnlockedAndNew is demoted to Unlocked. newLoreRead records
                // that a save change happened.
                if (prevSelectionTag != -1 && saveGame.LoreLockState[prevSelectionTag] == LockState.UnlockedAndNew)
                {
                    saveGame.LoreLockState[prevSelectionTag] = LockState.Unlocked;
                    lorePick.Items[lorePick.PreviousSelection].IsNew = false;
                    newLoreRead = true;
                }
            }
        }

        /// <summary>
        /// Shares lorePick and loreDesc with the lore view but reads RelicLockState and may fill a
        /// number into the description.
        /// </summary>
        void UpdateRelicInfo()
        {
            SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;

            loreDesc.Dlg.Stop();

            int selectionTag = lorePick.DisplaySelectionItemTag != null ? (int)lorePick.DisplaySelectionItemTag : -1;
            int prevSelectionTag = lorePick.PreviousSelectedItemTag != null ? (int)lorePick.PreviousSelectedItemTag : -1;

            if (saveGame != null && selectionTag != -1)
            {
                // Special string for relics  

                bool found = false;
                LeaderboardBase.DisplayType displayType = LeaderboardBase.DisplayType.Score;
                string t = string.Empty;
                // The first achievement whose RelicToUnlock equals the displayed tag supplies the
                // number for the description's placeholder.
                for (int i = 0; i < AchievementData.ACHIEVEMENTINFO.Length; i++)
                {
                    AchievementData.AchievementInfo achievement = AchievementData.ACHIEVEMENTINFO[i];

                    if ((int)achievement.RelicToUnlock == selectionTag)
                    {
                        found = true;
                        displayType = achievement.DisplayType;
                        // Time requirements are divided by 60 with integer division, so a
                        // requirement of 150 is shown as "2". Score requirements are shown as they
                        // are.
                        t = displayType == LeaderboardBase.DisplayType.Time ? (achievement.Requirement / 60).ToString() : achievement.Requirement.ToString();
                        LocID id = lorePick.Items[lorePick.DisplaySelection].Description;
                        t = string.Format(LocManager.Singleton.GetString((int)id), t);
                        break;
                    }
                }
                // A relic with no linked achievement uses its plain localised description.
                if (!found)
                {
                    t = LocManager.Singleton.GetString((int)lorePick.Items[lorePick.DisplaySelection].Description);
                }

                loreDesc.Dlg.Play(t, null);


                if (prevSelectionTag != -1 && saveGame.RelicLockState[prevSelectionTag] == LockState.UnlockedAndNew)
                {
                    saveGame.RelicLockState[prevSelectionTag] = LockState.Unlocked;
                    lorePick.Items[lorePick.PreviousSelection].IsNew = false;
                    newRelicRead = true;
                }

                // Keeps the category strip in step with the main selection's category, even when
                // the description shown belongs to a hovered item.
                loreCategories.Selection = lorePick.Items[lorePick.MainSelection].CategoryIndex;
            }
        }

        /// <summary>
        /// Shows progress within the current level. Both values are shifted down by the threshold
        /// of level, and the bar's span runs to the next level. For example, thresholds of 100 and
        /// 300 with experience 150 and target 250 give XP 50, XPMax 200, OldValue 0.25 and NewValue
        /// 0.75. Clamping keeps both fractions in 0 to 1 when the target crosses the next
        /// threshold.
        /// </summary>
        void UpdateExperienceProgress(Control.StatusProgressControl control, int experience, int targetExperience, int level)
        {
            int currentExperienceForLevel = GameInfo.Singleton.ExperienceForLevel(level);
            int nextExperienceForLevel = GameInfo.Singleton.ExperienceForLevel(level + 1);

            experience -= currentExperienceForLevel;
            targetExperience -= currentExperienceForLevel;
            nextExperienceForLevel -= currentExperienceForLevel;

            control.XP = experience;
            control.XPMax = nextExperienceForLevel;

            control.OldValue = ParisMath.Clamp((float)experience / (float)nextExperienceForLevel, 0, 1);
            control.NewValue = ParisMath.Clamp((float)targetExperience / (float)nextExperienceForLevel, 0, 1);

            control.Level = level;
        }

        /// <summary>
        /// Unlike the overload above, nothing is shifted by a threshold. The bar's maximum is
        /// ExperienceForLevel(level), and OldValue holds the target experience.
        /// </summary>
        void UpdateExperienceProgress(FloatTextControl levelControl, BossHealthBarControl expControl, int experience, int targetExperience, int level)
        {
            int nextExperienceForLevel = GameInfo.Singleton.ExperienceForLevel(level);

            levelControl.Value = (int)level;

            expControl.Value = (int)experience;
            expControl.OldValue = (int)targetExperience;
            expControl.MaxValue = nextExperienceForLevel;
        }

        /// <summary>
        /// The date comes from DateHelper.GetNistTime. Index 0 shows the daily description with the
        /// date, formatted yyyy/M/d for Japanese and in the current culture's short date pattern
        /// otherwise. Index 1 shows the weekly description with the week number and year. Any other
        /// index leaves the description as it is.
        /// </summary>
        void UpdateChallengesPick()
        {
            DateTime utcTime = DateHelper.GetNistTime();
            switch (challengePick.DisplaySelection)
            {
                case 0:
                    string dateTimeFormat = LocManager.Singleton.CurrentLanguage == Language.JP ? "yyyy/M/d" : global::System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    challengeDesc.Dlg.Play(string.Format(LocManager.Singleton.GetString((int)LocID.CONTROL_LABEL_CHALLENGE_DESC_DAILY), utcTime.ToString(dateTimeFormat)), null);
                    break;
                case 1:
                    challengeDesc.Dlg.Play(string.Format(LocManager.Singleton.GetString((int)LocID.CONTROL_LABEL_CHALLENGE_DESC_WEEKLY), Paris.GetWeekOfYear(utcTime), utcTime.Year), null);
                    break;
                default:
                    break;
            }

            // The challenge action is disabled whenever leaderboards cannot be used, whatever the
            // selection.
            challengePick.ActionDisabled = !CanUseLeaderboards;             
        }

        /// <summary>
        /// The base states are added first. The result sequence has its own machine, resultFSM,
        /// with three states.
        /// </summary>
        protected override void AddStates()
        {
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

            resultFSM.AddState(new FSM.State(ResultStateStart));
            resultFSM.AddState(new FSM.State(ResultStateTreasure));
            resultFSM.AddState(new FSM.State(ResultStateFinish));
        }

        /// <summary>
        /// The timer restarts and the state being left is taken from fsm.CurrentState, so the
        /// transition state knows where it came from and where to go.
        /// </summary>
        void TransitionTo(TitleScreenStates nextState, float duration)
        {
            transitionTimer = 0;

            transitionDuration = duration;
            transitionPrevState = (TitleScreenStates)fsm.CurrentState;
            transitionNextState = nextState;

            // The HUD is hidden at once when the target state does not show it. Otherwise its
            // visibility is left untouched here.
            if (!IsHUDVisible(transitionNextState))
            {
                hud.Visible = false;
            }

            DelayChangeState((int)TitleScreenStates.StateTransition);
        }
    }
}
