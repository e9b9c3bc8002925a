/*
 * Drives four title-screen states: the end-of-run results screen, the getaway cutscene, the
 * options menu and the scrolling credits. Each handler is called by the title screen's state
 * machine with a step (Enter, Update, Render or Exit) and the frame time. Enter resets the fields
 * the state uses, Update advances its timers, tweens and transitions, Render draws anything not
 * drawn by controls, and Exit undoes Enter's setup. The results state reads the run summary from
 * GameInfo and the host player's save, and runs a nested resultFSM for its reveal sequence. On top
 * of that it animates experience gain and levels up as the bar fills. The getaway state plays the
 * escape and explosion, then moves on to the Destination state, while credits returns to MainMenu
 * once its text has scrolled off.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Paris.System.FSM;

using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Controller;
using Paris.Engine.Graphics;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.AnimationData;
using Paris.Game.Data;
using Paris.Game.Menu.Control;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Paris.Engine.System.Localisation;

namespace Paris.Game.Menu {
    public partial class TitleScreen : MenuBase {
        #region Results
        /// <summary>
        /// Handles every step of the results state. Results and save are fetched on each call;
        /// saveData comes from an "as" cast and can be null, so each use of it checks for null
        /// first.
        /// </summary>
        public void StateResults(FSM.StateStep stateStep, float deltaTime) {
            ResultsInfo results = GameInfo.Singleton.Results;
            SaveGame saveData = PlayerManager.Singleton.HostPlayer.Save as SaveGame;

            switch (stateStep) {
                case FSM.StateStep.Enter:

                    hud.Visible = true;

                    ActiveButtons = MenuButtons.None;

                    // Overrides the keyboard glyph for PRIMARY_ACTION with Keys.L, and
                    // UpdateKeyboardMapping applies it; Exit clears the overrides again, so the
                    // mapping lasts only while this state is active.
                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.OverrideKeyboardMapping[(int)ButtonRender.BRButtons.PRIMARY_ACTION] = Keys.L;
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping();

                    menu.Focus = null;
                    pressStartText.Visible = false;
                    resultUnlockedReward = false;

                    resultMenu.Position = resultMenu.InitialPosition;
                    resultMenu.Visible = true;

                    // Passing the current state as both source and destination with progress 1
                    // snaps the layout straight to this state's fully-entered pose.
                    ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1f);

                    // title, collected gold
                    resultCollectedCredits = results.CreditsCollected;
                    // The credit count-ups start at zero and stopped, so nothing counts until the
                    // reveal sequence starts them.
                    resultCollectedCreditTween.Value = 0f;
                    resultCollectedCreditTween.Stop();
                    resultCreditExperience = results.CreditExperienceBonus;
                    resultCreditExperienceTween.Value = 0f;
                    resultCreditExperienceTween.Stop();

                    // xp gauge
                    resultExperienceTarget = results.StartExperience;
                    // Two tweens drive the XP bar, and both start at the run's starting
                    // experience. experienceTargetTween is the fast leading edge (acceleration 2,
                    // max speed 8). experienceCurrentTween is the trailing fill, capped at
                    // MENU_RESULT_EXP_CATCHUP_MAX_SPEED.
                    experienceCurrentTween.Value = resultExperienceTarget;
                    experienceCurrentTween.Acceleration = 0.5f;
                    experienceCurrentTween.StartSpeed = 1f;
                    experienceCurrentTween.MaxSpeed = MENU_RESULT_EXP_CATCHUP_MAX_SPEED;
                    experienceCurrentTween.Stop();

                    experienceTargetTween.Value = resultExperienceTarget;
                    experienceTargetTween.Acceleration = 2f;
                    experienceTargetTween.StartSpeed = 0.5f;
                    experienceTargetTween.MaxSpeed = 8f;
                    experienceTargetTween.Stop();

                    resultLevel = results.StartLevel;
                    // Current and target are both the start experience, so the gauge first shows
                    // no pending gain.
                    UpdateExperienceProgress(resultExperienceLevelText, resultExperienceGauge, results.StartExperience, results.StartExperience, resultLevel);
                    resultTitle.OverrideString = string.Format("{0} {1}", LocManager.Singleton.GetString(65), results.TotalScore);
                    // Set to a single space rather than an empty string, leaving a blank line
                    // unless a best score replaces it below.
                    resultSubScore.OverrideString = " ";
                    // Uses TimeSpan's Hours, Minutes and Seconds components with two-digit
                    // padding; a run of 3725 seconds shows as 01:02:05. Any whole days are not
                    // shown.
                    resultSubTime.OverrideString = string.Format(
                        "{0} {1:D2}:{2:D2}:{3:D2}",
                        LocManager.Singleton.GetString(64),
                        results.TotalTime.Hours, results.TotalTime.Minutes, results.TotalTime.Seconds);
                    // The best score comes from the save's table indexed by bounty type. It is
                    // shown only outside daily/weekly runs, and only when above zero.
                    if (saveData != null && !GameInfo.Singleton.IsDailyWeekly) {
                        int bestScore = saveData.BestScores[(int)GameInfo.Singleton.BountyType];
                        if (bestScore > 0) {
                            resultSubScore.OverrideString = string.Format(
                                "{0}{1} {2}",
                                FlinthookColors.ToTributeTextCode(FlinthookColors.Gold),
                                LocManager.Singleton.GetString(572),
                                bestScore);
                        }
                    }
                    buttonDisplay.OverrideMenuButtonOrder = RESULTS_GAME_OVER_BUTTONS_ORDER;

                    // Heading and portrait depend on how the run ended; a condition matching none
                    // of the three branches leaves both as they were.
                    if (GameInfo.Singleton.Condition == GameInfo.GameCondition.GameOver) {
                        resultHeading.Text = Data.LocID.resultHeadingGameOver;
                        leftPortrait.Animator.CurrentAnimation = (int)ResultscreenAnimList.MenusPortraitGameover;
                    } else if (GameInfo.Singleton.Condition == GameInfo.GameCondition.LevelCompleted) {
                        resultHeading.Text = Data.LocID.resultHeadingLevelComplete;
                        leftPortrait.Animator.CurrentAnimation = (int)ResultscreenAnimList.MenusPortraitResultscreen;
                    } else if (GameInfo.Singleton.Condition == GameInfo.GameCondition.BountyDefeated) {
                        resultHeading.Text = Data.LocID.resultHeadingCongratulations;
                        if (!GameInfo.Singleton.IsDailyWeekly) {
                            // Single.MaxValue is the "no best time" sentinel. The best time is
                            // appended only when a save exists and holds a smaller value, read
                            // from the hardcore table on hardcore runs.
                            float bestTime = Single.MaxValue;
                            if (saveData != null) {
                                bestTime = GameInfo.Singleton.IsHardcore ?
                                    saveData.HardcoreBestTimes[(int)GameInfo.Singleton.BountyType] :
                                    saveData.BestTimes[(int)GameInfo.Singleton.BountyType];
                            }
                            if (bestTime < Single.MaxValue) {
                                // Converts the stored seconds for display; for example 95.5
                                // seconds becomes 00:01:35.
                                var ts = TimeSpan.FromSeconds(bestTime);
                                resultSubTime.OverrideString = string.Format(
                                    "{0} {1:D2}:{2:D2}:{3:D2} {4}{5} {6:D2}:{7:D2}:{8:D2}",
                                    LocManager.Singleton.GetString(64),
                                    results.TotalTime.Hours, results.TotalTime.Minutes,
                                    results.TotalTime.Seconds,
                                    FlinthookColors.ToTributeTextCode(FlinthookColors.Gold),
                                    LocManager.Singleton.GetString(573),
                                    ts.Hours, ts.Minutes, ts.Seconds);
                            }
                        }
                        leftPortrait.Animator.CurrentAnimation = (int)ResultscreenAnimList.MenusPortraitResultscreen;
                    }
                    // Initial text for the experience label; Update rewrites it every frame from
                    // the current tween value.
                    resultNextExperience.OverrideString = string.Format("{0}/{1}", results.StartExperience, GameInfo.Singleton.ExperienceForLevel(results.StartExperience));

                    resultExperienceAdded.Visible = false;
                    resultExperienceGained = 0;

                    var status = GameInfo.Singleton.PlayerStatuses[0];
                    resultExperienceGauge.Text = string.Empty;
                    // ExtraExperience is a percentage bonus, shown as a total multiplier: a value
                    // of 25 displays "X 125%".
                    if (results.ExtraExperience > 0) {
                        resultExperienceGauge.Text = string.Format("X {0}%", results.ExtraExperience + 100);
                    }
                    // Builds the stat pages: 9 stats, resultTabs (3) per page, each page backed by
                    // one category tab. Nine stats fill exactly three pages; the check after the
                    // loop flushes a partial page if the counts stop dividing evenly.
                    StringBuilder msgBuilder = new StringBuilder();
                    int resultTabs = 3;
                    int tabCount = 0;
                    resultStatTabs.ClearCategories();
                    resultStatMessages.Clear();
                    for (int i = 0; i < 9; i++) {
                        msgBuilder.AppendFormat(
                            "{0}{1} {2}{3}",
                            FlinthookColors.ToTributeTextCode(FlinthookColors.DarkTealGrey),
                            LocManager.Singleton.GetString(ScoringSettings.ScoreStatLocs[i]).ToUpper(),
                            FlinthookColors.ToTributeTextCode(Color.White),
                            GameInfo.Singleton.ScoringStat[i]);
                        // A non-zero score modifier is appended in pink with an explicit sign for
                        // positive values: 150 becomes "(+150)" and -20 becomes "(-20)". Zero adds
                        // nothing.
                        int scoreModifier = results.ScoringStatScoreModifiers[i];
                        if (scoreModifier != 0) {
                            msgBuilder.AppendFormat(" {0}({1}{2})", FlinthookColors.ToTributeTextCode(FlinthookColors.Pink), (scoreModifier >= 0 ? "+" : ""), scoreModifier);
                        }
                        msgBuilder.AppendLine();
                        tabCount++;
                        if (tabCount >= resultTabs) {
                            resultStatMessages.Add(msgBuilder.ToString());
                            msgBuilder.Clear();
                            resultStatTabs.AddCategory(new CategoryTabControl.Category());
                            tabCount = 0;
                        }
                    }
                    if (tabCount > 0) {
                        resultStatMessages.Add(msgBuilder.ToString());
                        resultStatTabs.AddCategory(new CategoryTabControl.Category());
                    }
                    resultStatMessageIndex = 0;
                    resultStatMessageTimer = 0f;
                    // Shows the first page and jumps to the end of its text so it appears complete
                    // rather than typed out.
                    resultStatDialog.Dlg.Play(resultStatMessages[resultStatMessageIndex], null);
                    resultStatDialog.Dlg.GoToEndOfBlock();

                    resultChestAnim.Animator.CurrentAnimation = resultChestAnim.StartAnimation;
                    // Records the start animation's frame rect so the chest can be re-centred
                    // after switching to the idle animation below.
                    Rectangle baseFrame = resultChestAnim.Animator.GetCurrentFrameRect();

                    resultChestBig = false;
                    if (GameInfo.Singleton.Condition == GameInfo.GameCondition.BountyDefeated) {
                        resultChestAnim.Animator.CurrentAnimation = (int)TreasurechestAnimList.BossIdle;
                        resultChestBig = true;
                    } else {
                        resultChestAnim.Animator.CurrentAnimation = (int)TreasurechestAnimList.LargeIdle;
                    }

                    Rectangle newFrame = resultChestAnim.Animator.GetCurrentFrameRect();
                    // Shifts the chest by half the difference between the two frames' Y values,
                    // using integer halves before the float cast. For example, base Y 0 and new Y
                    // 16 give an offset of 0 - 8 = -8 along Y.
                    resultChestAnim.Position = resultChestAnim.InitialPosition + (float)((baseFrame.Y / 2) - (newFrame.Y / 2)) * Vector3.UnitY;

                    resultChestTimer = 0f;
                    resultShowNextTimer = 0f;
                    resultChestAnim.Visible = false;

                    // Title, scores, stats and tabs start hidden; the reveal sequence run by
                    // resultFSM is what shows them.
                    resultTitle.Visible = false;
                    resultSubScore.Visible = false;
                    resultSubTime.Visible = false;
                    resultStatDialog.Visible = false;
                    resultStatTabs.Visible = false;

                    resultPrimaryIconFlashTimer = 0f;
                    resultShakeTimer = 0f;

                    resultSkipping = false;

                    resultAddedAllAchievementsRelic = false;
                    resultNeedToSaveLateAchievementRelics = false;

                    experienceTargetTweenFinished = false;

                    // Returning from the leaderboards skips the reveal: the chest is shown at once
                    // and resultFSM jumps straight to Finish.
                    if (transitionPrevState != TitleScreenStates.Leaderboards) {
                        resultFSM.ChangeState((byte)ResultStates.Start);
                    } else {
                        resultChestAnim.Visible = true;
                        resultFSM.ChangeState((byte)ResultStates.Finish);
                    }

                    experienceSoundTimer = 0f;
                    hud.HideGold = false;
                    break;
                case FSM.StateStep.Update:

                    ApplyMenuMusic();

                    // While the HUD's own menu is open the rest of Update is skipped, including
                    // resultFSM and the tweens, so the whole results sequence pauses.
                    if (hud.InMenu) {
                        buttonDisplay.ActiveButtons = MenuButtons.None;
                        break;
                    }

                    // The flag is raised by the level-up loop further down, so the black-market
                    // restock notice appears on the frame after a level-up, then the flag is
                    // cleared.
                    if (resultUnlockedReward) {
                        hud.StartBlackMarketLevelUpRestocked(resultLevel);
                        resultUnlockedReward = false;
                    }

                    // Experience required for the level currently shown; it is refreshed inside
                    // the level-up loop when the level changes.
                    float levelExp = GameInfo.Singleton.ExperienceForLevel(resultLevel);

                    resultFSM.Tick(deltaTime);

                    // While the shake timer is positive, the results menu is offset by a random
                    // amount between -1 and 1 on each axis every frame. Otherwise it sits at its
                    // initial position and the timer keeps counting down below zero.
                    if (resultShakeTimer > 0f) {
                        Vector2 shakeAmt = new Vector2(1f, 1f);
                        resultMenu.Position = resultMenu.InitialPosition + new Vector3(
                            ((float)ParisMath.GetRandom() < 0.5f ? -1 : 1) * (float)ParisMath.GetRandom() * shakeAmt.X,
                            ((float)ParisMath.GetRandom() < 0.5f ? -1 : 1) * (float)ParisMath.GetRandom() * shakeAmt.Y,
                            0f);
                        resultShakeTimer -= deltaTime;
                    } else {
                        resultMenu.Position = resultMenu.InitialPosition;
                        resultShakeTimer -= deltaTime;
                    }

                    // The leading tween is capped at the current level's requirement, so the bar
                    // never overshoots the level end. Both tweens' speeds scale with that
                    // requirement, and the leading tween's scale is five times the trailing one's.
                    experienceTargetTween.Target = Math.Min(resultExperienceTarget, levelExp);
                    experienceTargetTween.SpeedScale = levelExp * 5;
                    experienceCurrentTween.Target = resultExperienceTarget;
                    experienceCurrentTween.SpeedScale = levelExp;

                    experienceTargetTween.Tick(deltaTime);
                    // The trailing fill only starts ticking once the leading tween has first come
                    // to rest, so the gain is previewed before the bar fills.
                    if (!experienceTargetTween.Active && !experienceTargetTweenFinished) {
                        experienceTargetTween.Target = resultExperienceTarget;
                        experienceTargetTweenFinished = true;
                    }
                    if (experienceTargetTweenFinished) {
                        experienceCurrentTween.Tick(deltaTime);
                    }

                    // While the fill moves, the XP loop sound restarts every
                    // MENU_RESULT_EXP_SOUND_INTERVAL seconds. The timer is zeroed when the fill
                    // stops so the sound plays immediately on the next movement.
                    if (experienceCurrentTween.Active) {
                        experienceSoundTimer -= deltaTime;
                        if (experienceSoundTimer < 0f) {
                            AudioManager.Singleton.PlaySound((int)SndID.XPbarloop);
                            experienceSoundTimer = MENU_RESULT_EXP_SOUND_INTERVAL;
                        }
                    } else {
                        experienceSoundTimer = 0f;
                    }

                    // Shows "current/required", then places the gained-XP number 8 pixels to the
                    // right of the measured label width.
                    resultNextExperience.OverrideString = string.Format("{0}/{1}", (int)experienceCurrentTween.Value, levelExp);
                    Vector2 addOffset = Renderer.Singleton.MeasureString((int)resultNextExperience.TextFont, resultNextExperience.OverrideString);
                    resultExperienceAdded.Position = resultNextExperience.Position + (addOffset.X + 8f) * Vector3.UnitX;
                    resultExperienceAdded.Value = resultExperienceGained;
                    resultExperienceAdded.Visible = resultExperienceGained > 0;

                    // Handles level-ups; it loops so several levels can be crossed in one frame.
                    // Each pass subtracts the requirement from the target, raises the level and
                    // restarts the fill at zero. For example, with 100 needed and a target of 250,
                    // reaching 100 leaves a target of 150 at the next level. The > 0 test stops
                    // the loop once the fill is back at zero.
                    while (experienceCurrentTween.Value >= GameInfo.Singleton.ExperienceForLevel(resultLevel) && experienceCurrentTween.Value > 0f) {
                        resultExperienceTarget -= GameInfo.Singleton.ExperienceForLevel(resultLevel);

                        resultLevel++;
                        levelExp = GameInfo.Singleton.ExperienceForLevel(resultLevel);
                        experienceCurrentTween.Value = 0f;
                        resultNextExperience.OverrideString = string.Format("{0}/{1}", (int)experienceCurrentTween.Value, levelExp);
                        addOffset = Renderer.Singleton.MeasureString((int)resultNextExperience.TextFont, resultNextExperience.OverrideString);
                        resultExperienceAdded.Position = resultNextExperience.Position + (addOffset.X + 8f) * Vector3.UnitX;
                        resultExperienceAdded.Value = resultExperienceGained;
                        resultExperienceAdded.Visible = resultExperienceGained > 0;

                        hud.StartLevelUp(resultLevel);

                        // Marks a reward unlock when any reward that is not always unlocked
                        // requires exactly the new level, provided that level is above 1.
                        resultUnlockedReward = false;
                        var rewards = GameInfo.Singleton.Rewards;
                        for (int i = 0; i < rewards.Count; i++) {
                            RewardInfo reward = rewards[i];
                            if (resultLevel == reward.LevelRequired && !reward.AlwaysUnlocked) {
                                if (reward.LevelRequired > 1) {
                                    resultUnlockedReward = true;
                                }
                            }
                        }

                        // Check for level achievements
                        if (AchievementData.UnlockOnRequirement(AchievementID.ReachLevel10, resultLevel)) {
                            AddLateAchievementUnlockToResults(AchievementID.ReachLevel10);
                        }
                        if (AchievementData.UnlockOnRequirement(AchievementID.ReachLevel25, resultLevel)) {
                            AddLateAchievementUnlockToResults(AchievementID.ReachLevel25);
                        }
                        if (AchievementData.UnlockOnRequirement(AchievementID.ReachLevel50, resultLevel)) {
                            AddLateAchievementUnlockToResults(AchievementID.ReachLevel50);
                        }
                    }

                    // Checked every Update until it succeeds once. When the save still shows the
                    // all-achievements relic locked, its unlock is added and
                    // resultAddedAllAchievementsRelic stops it being added again during this
                    // visit.
                    if (saveData != null && saveData.RelicLockState[(int)RelicType.AchievementAllAchievements] == LockState.Locked && !resultAddedAllAchievementsRelic) {
                        AddLateAchievementUnlockToResults(AchievementID.AllAchievements);
                        resultAddedAllAchievementsRelic = true;
                    }


                    // The gauge target follows the leading tween until it has finished, then uses
                    // the full remaining target.
                    UpdateExperienceProgress(resultExperienceLevelText, resultExperienceGauge, (int)experienceCurrentTween.Value, experienceTargetTweenFinished ? (int)resultExperienceTarget : (int)experienceTargetTween.Value, resultLevel);

                    // Cycles the stat pages: once the current page's text reaches the end of its
                    // line and 3 seconds pass, it moves to the next page and wraps around (0, 1,
                    // 2, 0 with three pages). The tab selection follows the page.
                    if (resultStatDialog.Visible && resultStatDialog.Dlg.OnEndOfLine) {
                        resultStatMessageTimer += deltaTime;
                        if (resultStatMessageTimer >= 3f) {
                            resultStatMessageIndex = (resultStatMessageIndex + 1) % resultStatMessages.Count;
                            resultStatMessageTimer = 0f;
                            resultStatTabs.Selection = resultStatMessageIndex;
                            resultStatDialog.Dlg.Play(resultStatMessages[resultStatMessageIndex], null);
                        }
                    }

                    break;
                case FSM.StateStep.Render:
                    // Treasure containers and their contents are drawn before resultFSM renders
                    // its own elements.
                    int numOfChests = resultTreasureItems.Count;
                    for (int i = 0; i < numOfChests; i++) {
                        resultTreasureItems[i].ContainerAnim.Render();
                        resultTreasureItems[i].Anim.Render();
                    }
                    resultFSM.Render();
                    break;
                case FSM.StateStep.Exit:
                    // Removes the keyboard override set on Enter and resets the results visuals.
                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping();
                    particleSystem.Reset();
                    resultShakeTimer = 0f;
                    resultMenu.Visible = false;
                    menu.Focus = null;
                    buttonDisplay.IsVertical = false;
                    buttonDisplay.OverrideMenuButtonOrder = null;
                    hud.HideGold = true;
                    // If late achievement relics were added during this visit and a save exists, a
                    // save is requested once and the flag is cleared.
                    if (resultNeedToSaveLateAchievementRelics && saveData != null) {
                        resultNeedToSaveLateAchievementRelics = false;

                        saveData.RequestSave = true;
                    }
                    break;
            }
        }
        #endregion
        #region Getaway
        /// <summary>
        /// Handles every step of the getaway cutscene. The player's nano ship flies off while the
        /// enemy ship either explodes in stages or, for a ghost ship, vanishes. After a delay it
        /// hands over to the Destination state, or in demo mode to the next demo bounty.
        /// </summary>
        public void StateGetaway(FSM.StateStep stateStep, float deltaTime) {
            switch (stateStep) {
                case FSM.StateStep.Enter:
                    hud.Visible = false;
                    hubBigShip.Visible = false;

                    ActiveButtons = MenuButtons.None;
                    menu.Focus = null;
                    pressStartText.Visible = false;

                    ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1f);

                    PlayerInfo activePlayer = PlayerManager.Singleton.HostPlayer;
                    Controller = activePlayer.Controller;
                    // The host player's controller and status drive the screen during the
                    // cutscene.
                    hud.Status = GameInfo.Singleton.PlayerStatuses[(int)activePlayer.PlayerID];

                    nanoShip.CurrentAnimation = (int)FlinthooknanoshipAnimList.Nanoship;
                    nanoShip.HorizontalFlipped = true;

                    Mission mission = GameInfo.Singleton.CurrentMission;
                    // The enemy ship uses the mission's environment icon animation when there is
                    // one, and a default medium destination ship otherwise.
                    enemyShip.CurrentAnimation = mission != null && mission.EnvironmentIcon != null ? (int)mission.EnvironmentIcon.AnimatedIdle : (int)EnemyshipAnimList.DestinationBasicMedium;
                    enemyShip.HorizontalFlipped = true;

                    getawayExplosion.CurrentAnimation = 0;

                    getawayGhostExplosion.Visible = false;


                    // The nano ship starts at screen centre with zero speed. Its X limit is -450,
                    // and its vertical limit is a random value of up to 30 either way. X
                    // acceleration starts at 110, and Y acceleration is twice the vertical limit.
                    getawayPlayerDisplacement.Position = ParisMath.ToVector3(Constants.GAME_SCREENSIZE) / 2f;
                    getawayPlayerDisplacement.Speed = Vector3.Zero;
                    getawayPlayerDisplacement.MaxSpeed = new Vector3(-450f, (float)ParisMath.GetRandom() * 30f * ((float)ParisMath.GetRandom() < 0.5f ? -1f : 1f), 0f);
                    getawayPlayerDisplacement.Acceleration = new Vector3(110f, getawayPlayerDisplacement.MaxSpeed.Y * 2f, 0f);

                    // Seconds before the explosion begins. The timer keeps running negative
                    // afterwards and serves as a clock for the ghost-ship finish and for the ghost
                    // ship's bobbing.
                    getawayExplodeDelayTimer = 1.5f;

                    getawayComplete = false;
                    getawayCompleteTimer = 0f;

                    getawayShakeTimer = 0f;

                    getawayTakingOff = false;

                    // With the ghost-ship cheat active, its value decides whether this is a ghost
                    // ship, and the enemy ship switches to the ghost-ship icon. Without the cheat,
                    // the mission type decides.
                    if (CheatManager.Singleton.IsActive((int)GameCheats.GhostShip)) {
                        getawayIsGhost = CheatManager.Singleton.GetValue((int)GameCheats.GhostShip) == (int)MissionTypes.GhostShip;
                        if (getawayIsGhost) {
                            enemyShip.CurrentAnimation = (int)global::Paris.Game.Data.EnvironmentData.GHOST_SHIP_ICON.AnimatedIdle;
                        }
                    } else {
                        getawayIsGhost = mission != null && mission.Info.Type == MissionTypes.GhostShip;
                    }
                    // Ghost ships never show the regular explosion.
                    if (getawayIsGhost) {
                        getawayExplosion.Visible = false;
                    }

                    getawayGhostExploded = false;
                    getawayGhostShipFlashTimer = 0f;

                    // Stops the current music quickly and preloads the extended menu track for
                    // after the cutscene.
                    GameInfo.Singleton.StopMusic(0.1f);
                    AudioManager.Singleton.PreloadMusic("00_Flinthook_Menu_Extended", "", true, 1.8f);

                    break;
                case FSM.StateStep.Update:
                    // Everything in this block waits while the save system is saving; the
                    // animations below still tick.
                    if (!SaveSystemBase.Singleton.Saving) {
                        // On the first frame with no save in progress, the music switches and the
                        // ship sound plays once.
                        if (!getawayTakingOff) {
                            GameInfo.Singleton.SwitchMusic(GameInfo.SongType.Normal, false, "00_Flinthook_Explosion");
                            AudioManager.Singleton.PlaySound((int)SndID.FlinthookShip);
                            getawayTakingOff = true;
                        }
                        getawayPlayerDisplacement.Tick(deltaTime);
                        // Once the nano ship is left of three-eighths of the screen width, its
                        // acceleration rises to 400 in X and to three times the vertical limit in
                        // Y.
                        if (getawayPlayerDisplacement.Position.X < Constants.GAME_SCREENSIZE.X * 3f / 8f) {
                            getawayPlayerDisplacement.Acceleration = new Vector3(400f, getawayPlayerDisplacement.MaxSpeed.Y * 3f, 0f);
                        }

                        getawayExplodeDelayTimer -= deltaTime;
                        if (getawayExplodeDelayTimer < 0f) {
                            if (getawayIsGhost) {
                                // On the first frame past the delay, the ghost ship starts its
                                // disappear animation, plays its sound and flashes for 0.1
                                // seconds. After that the enemy ship hides once the flash ends.
                                // The cutscene completes when the animation has finished and the
                                // timer is below -1, at least 2.5 seconds of non-saving time after
                                // entering.
                                if (!getawayGhostExploded) {
                                    getawayGhostExplosion.Visible = true;
                                    getawayGhostExplosion.CurrentAnimation = (int)GhostshipdisappearsAnimList.GhostshipDisappears;
                                    getawayGhostExplosion.Replay();
                                    getawayGhostExploded = true;
                                    getawayGhostShipFlashTimer = 0.1f;
                                    AudioManager.Singleton.PlaySound((int)SndID.ghostshipexplode);
                                } else {
                                    if (getawayGhostShipFlashTimer <= 0f) {
                                        enemyShip.Visible = false;
                                    }

                                    if (getawayGhostExplosion.Finished) {
                                        getawayGhostExplosion.Visible = false;
                                        if (getawayExplodeDelayTimer < -1f) {
                                            getawayComplete = true;
                                        }
                                    }
                                }
                            } else {
                                enemyShip.Visible = false;
                                // The regular explosion uses the animation index as its stage. At
                                // 0 it starts part 2 with a small explosion sound. When that
                                // finishes it starts part 3 with a screen shake and the ship
                                // explosion sound. When part 3 finishes the explosion is hidden.
                                switch (getawayExplosion.CurrentAnimation) {
                                    case 0:
                                        getawayExplosion.CurrentAnimation = (int)ShipexplosionAnimList.IncendiePart02;
                                        AudioManager.Singleton.PlaySound((int)SndID.ExplosionSmall);
                                        break;
                                    case 1:
                                        if (getawayExplosion.Finished) {
                                            getawayExplosion.CurrentAnimation = (int)ShipexplosionAnimList.IncendiePart03;
                                            getawayShakeTimer = GETAWAY_SHAKE_DURATION;
                                            AudioManager.Singleton.PlaySound((int)SndID.EnemyShipExplosion);
                                        }
                                        break;
                                    case 2:
                                        if (getawayExplosion.Finished) {
                                            getawayExplosion.Visible = false;
                                        }
                                        break;
                                }

                                // Hiding the explosion is what marks the regular getaway as
                                // complete.
                                if (!getawayExplosion.Visible) {
                                    getawayComplete = true;
                                }
                            }
                        }

                        // After completion, nothing happens until GETAWAY_COMPLETE_DELAY passes,
                        // and nothing at all while the ghost-ship cheat is active. Demo mode
                        // advances to the next demo bounty.
                        if (getawayComplete) {
                            getawayCompleteTimer += deltaTime;
                            if (getawayCompleteTimer > GETAWAY_COMPLETE_DELAY && getawayComplete) {
                                if (getawayCompleteTimer > GETAWAY_COMPLETE_DELAY) {
                                    if (!CheatManager.Singleton.IsActive((int)GameCheats.GhostShip)) {
                                        if (CheatManager.Singleton.IsActive((int)GameCheats.DemoMode)) {
                                            GameInfo.Singleton.AdvanceDemoBounty();
                                        } else {
                                            // The big ship eases in over 0.5 seconds with t =
                                            // sin(progress·π/2), starting offset by (-48, screen
                                            // height/3). At 0.25 seconds in, progress is 0.5, t ≈
                                            // 0.707, and about 29% of that offset remains.
                                            float t = ParisMath.Clamp((getawayCompleteTimer - GETAWAY_COMPLETE_DELAY) / 0.5f, 0f, 1f);
                                            t = (float)Math.Sin(t * Math.PI / 2d);
                                            hubBigShip.Visible = true;
                                            hubBigShip.Position = hubBigShip.InitialPosition + t * Vector3.Zero + (1f - t) * new Vector3(-48f, Constants.GAME_SCREENSIZE.Y / 3f, 0f);

                                            // Once the big ship has been in place for
                                            // GETAWAY_BIG_SHIP_APPEAR_POST_DELAY seconds, the
                                            // screen transitions to Destination over 0.5 seconds.
                                            if (getawayCompleteTimer - GETAWAY_COMPLETE_DELAY - 0.5f >= GETAWAY_BIG_SHIP_APPEAR_POST_DELAY) {
                                                TransitionTo(TitleScreenStates.Destination, 0.5f);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Both timers keep decreasing past zero; only their sign is read
                        // elsewhere.
                        getawayShakeTimer -= deltaTime;

                        getawayGhostShipFlashTimer -= deltaTime;
                    }

                    nanoShip.Tick(deltaTime);
                    enemyShip.Tick(deltaTime);

                    getawayExplosion.Tick(deltaTime);
                    getawayGhostExplosion.Tick(deltaTime);

                    break;
                case FSM.StateStep.Render:
                    Vector3 basePos = ParisMath.ToVector3(Constants.GAME_SCREENSIZE / 2f);
                    // While shaking, a random offset between -16 and 16 on each axis is scaled by
                    // the remaining shake time over 0.24. At 0.12 seconds left the offset is at
                    // most 8 each way. The result is also copied into the starfieldCamera field.
                    Vector3 starfieldCamera = ((getawayShakeTimer > 0f) ? new Vector3((float)ParisMath.GetRandom(-16, 16), (float)ParisMath.GetRandom(-16, 16), 0f) * getawayShakeTimer / 0.24000001f : new Vector3(0f, 0f, 0f));

                    this.starfieldCamera = starfieldCamera;

                    getawayExplosion.SetPosition(basePos + starfieldCamera);
                    getawayExplosion.Render();

                    nanoShip.SetPosition(getawayPlayerDisplacement.Position + starfieldCamera);
                    nanoShip.Render();

                    // A ghost ship first gets a translucent blue-tinted copy, drawn under the
                    // normal ship and bobbing by up to (5, 2) pixels at the sine of four times the
                    // explode timer.
                    if (getawayIsGhost) {
                        enemyShip.SetPosition(basePos + starfieldCamera + new Vector3(5f, 2f, 0f) * (float)Math.Sin(getawayExplodeDelayTimer * 4f));
                        enemyShip.Render(0f, enemyShip.CurrentAnimation, enemyShip.CurrentFrameID, 0, new Color(71, 159, 182, 64));
                    }

                    enemyShip.SetPosition(basePos + starfieldCamera);
                    enemyShip.Render();

                    // During the 0.1-second flash, the ship is drawn one more time in white on
                    // top.
                    if (getawayGhostShipFlashTimer > 0f) {
                        enemyShip.Render(0f, enemyShip.CurrentAnimation, enemyShip.CurrentFrameID, 1, Color.White);
                    }

                    // The ghost explosion is drawn 8 pixels left and 8 down from the ship's
                    // centre, with the same shake offset.
                    getawayGhostExplosion.SetPosition(basePos + starfieldCamera + new Vector3(-8f, 8f, 0f));
                    getawayGhostExplosion.Render();
                    break;
            }
        }
        #endregion
        #region Options
        /// <summary>
        /// Handles the options state. Enter shows the options group offset by the banner position,
        /// starts the options behaviour and focuses its selection control. Update ticks the
        /// behaviour and re-lays out the button prompts. Exit reverses Enter.
        /// </summary>
        private void StateOptions(FSM.StateStep stateStep, float deltaTime) {
            switch (stateStep) {
                case FSM.StateStep.Enter:
                    ActiveButtons = MenuButtons.Confirm | MenuButtons.Cancel;
                    optionsMenuGroup.Visible = true;
                    optionsMenuGroup.Position = optionsMenuGroup.InitialPosition + OPTIONS_MENU_BANNER_POS;
                    optionsMenuBehavior.Enter();
                    menu.Focus = optionsMenuSelectionControl;
                    break;
                case FSM.StateStep.Update:
                    ApplyMenuMusic();
                    optionsMenuBehavior.Tick(deltaTime);
                    buttonDisplay.RefreshStartPos();
                    break;
                case FSM.StateStep.Exit:
                    menu.Focus = null;
                    optionsMenuBehavior.Exit();
                    optionsMenuGroup.Visible = false;
                    break;
            }
        }
        #endregion
        #region Credits
        /// <summary>
        /// Handles the credits state. The credit text, middle banner and title group scroll
        /// together by CREDITS_SCROLLING_SPEED per second along Y. The state returns to the main
        /// menu once GetCreditsBottom falls below 15.
        /// </summary>
        private void StateCredits(FSM.StateStep stateStep, float deltaTime) {
            switch (stateStep) {
                case FSM.StateStep.Enter:
                    creditsScrollingPosition = Vector3.Zero;
                    idleTimer = 0f;
                    break;
                case FSM.StateStep.Update:
                    creditsScrollingPosition += deltaTime * CREDITS_SCROLLING_SPEED * Vector3.UnitY;
                    menuMiddleBanner.Position = menuMiddleBanner.InitialPosition + creditsScrollingPosition;
                    titleMenuGroup.Position = titleMenuGroup.InitialPosition + creditsScrollingPosition;

                    // idleTimer counts time in the state; Render uses it for the fade-in.
                    idleTimer += deltaTime;

                    if (GetCreditsBottom() < 15f) {
                        TransitionTo(TitleScreenStates.MainMenu, 1f);
                    }
                    break;
                case FSM.StateStep.Exit:
                    ActiveButtons = MenuButtons.None;
                    break;
                case FSM.StateStep.Render:
                    Renderer r = Renderer.Singleton;
                    int fontCategory = 1;
                    // Line height is measured from an uppercase sample string in the category
                    // font, plus 6 pixels of spacing.
                    float fontHeight = r.MeasureString(fontCategory, "ABCDEFGHIKLMNOPQRSTUVWXYZ").Y;
                    Vector2 lineOffset = new Vector2(0f, fontHeight + 6f);
                    Vector2 renderPosition = CREDITS_START_POSITION + ParisMath.ToVector2(creditsScrollingPosition);
                    // Text fades in over the first 0.3 seconds: at 0.15 seconds the alpha is 0.5.
                    float fade = ParisMath.Lerp(0.0, 1.0, ParisMath.Clamp(idleTimer / 0.3f, 0f, 1f));
                    // Each category label is drawn in gold at the current row, and its names are
                    // right-aligned at CREDITS_RIGHT_OFFSET. Only names advance the row, so a
                    // label shares its row with its first name.
                    foreach (CreditsData.CreditInfo creditInfo in CreditsData.TEAM) {
                        string categoryStr = LocManager.Singleton.GetString((int)creditInfo.CategoryName);
                        r.DrawTextAlignedDropShadow(
                            fontCategory,
                            renderPosition,
                            DROP_SHADOW_OFFSET,
                            categoryStr,
                            new Color(FlinthookColors.Gold, fade),
                            Color.Transparent,
                            new Color(Color.Black, fade));

                        foreach (string name in creditInfo.Names) {
                            r.DrawTextAlignedDropShadow(
                                fontCategory,
                                renderPosition + CREDITS_RIGHT_OFFSET,
                                DROP_SHADOW_OFFSET,
                                name,
                                new Color(Color.White, fade),
                                Color.Transparent,
                                new Color(Color.Black, fade),
                                Renderer.Alignment.Right);
                            renderPosition += lineOffset;
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
