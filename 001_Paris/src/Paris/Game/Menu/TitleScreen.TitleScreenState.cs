/*
 * Runs several title-screen states as FSM callbacks, each called with a step (Setup, Update,
 * Render or End) and the frame's delta time. The armada intro picks an enemy bounty and the one
 * before it from the target mission, or from a cheat override. Its Setup parks every ship
 * off-screen; its Update moves them along eased, time-driven paths, then wipes the screen and
 * loads the mission. The result states are chained through resultFSM: Start waits for a delay and
 * for saving to finish, Treasure opens a chest and reveals reward items one by one while adding
 * experience, and Finish shows the stat panels. State such as timers, item indexes and animated
 * objects lives in fields of the partial class, so each state's Setup must run before its Update.
 */
#pragma warning disable 162
#pragma warning disable 219

using System;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Game.Data;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;

using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Save;
using Paris.Game.Effects;
using Paris.Game.Menu.Control;
using Paris.System.FSM;

namespace Paris.Game.Menu
{
    public partial class TitleScreen
    {
        /// <summary>
        /// Every position in Update is derived from departureIntroTimer alone, so the timeline is:
        /// 0.4s sound and hub ship bump until 0.7s, hub ship slides down until 1.0s, then departure
        /// and arrival curves measured from 1.0s onwards.
        /// </summary>
        private void StateArmadaIntro(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Setup:
                    {
                        // Fallback when targetMission is null: the first bounty is the enemy and
                        // there is no preceding bounty, so neither ally ships nor an ally boss are
                        // shown.
                        BountyTypes targetBountyType = BountyTypes.BountyA,
                            previousBountyType = BountyTypes.None;

                        if (targetMission != null)
                        {
                            // The enemy shown is the mission's bounty; the ally side is the bounty
                            // that precedes it.
                            targetBountyType = GameInfo.Singleton.GetBountyForMission(targetMission.Info.Type);
                            previousBountyType = GameInfo.Singleton.GetPrecedingBounty(targetBountyType);
                        }

                        // Display it... the target boss, or the one before it (or, no boss if bounty is depart).
                        switch (CheatManager.Singleton.GetValue(GameCheats.ForceTitleCutscene))
                        {
                            // Cheat values 2 to 5 force a fixed enemy/ally pair; any other value
                            // keeps the pair derived from the mission.
                            case 2:
                                targetBountyType = BountyTypes.BountyA;
                                previousBountyType = BountyTypes.None;
                                break;
                            case 3:
                                targetBountyType = BountyTypes.BountyB;
                                previousBountyType = BountyTypes.BountyA;
                                break;
                            case 4:
                                targetBountyType = BountyTypes.BountyC;
                                previousBountyType = BountyTypes.BountyB;
                                break;
                            case 5:
                                targetBountyType = BountyTypes.BountyD;
                                previousBountyType = BountyTypes.BountyC;
                                break;
                        }

                        // The red and black ships
                        armadaFinalBoss = false;
                        // Only BountyD sets this flag, which makes Update use
                        // ARMADA_PLAYER_SHIP_POSITION_FINAL_BOSS for the player's ship.
                        if (targetBountyType == BountyTypes.BountyD)
                            armadaFinalBoss = true;

                        // Offscreen position
                        var outOfBoundsPosition = -Constants.GAME_SCREENSIZE * 3;

                        // Cleared so that re-entering the state rebuilds rather than appends; list
                        // index i must keep matching ARMADA_ALLY_SHIPS[i], which Update and Render
                        // both rely on.
                        armadaAllyShips.Clear();
                        for (var i = 0; i < ARMADA_ALLY_SHIPS.Length; i++)
                        {
                            var info = ARMADA_ALLY_SHIPS[i];
                            var ship = new AnimatedObject2d();
                            ship.AnimationSetPath = ENEMY_SHIP_ANIMATION_PATH;
                            ship.Init();
                            ship.Reset();
                            ship.CurrentAnimation = (int)info.Anim;
                            // Staggers the starting frame by index so ships don't animate in
                            // lockstep, e.g. 4 ships with 8 frames give frames 0, 2, 4 and 6; the
                            // clamp keeps the result inside the frame range.
                            ship.CurrentFrameID = ParisMath.Clamp(i * ship.CurrentAnimationFrameCount / ARMADA_ALLY_SHIPS.Length, 0, ship.CurrentAnimationFrameCount - 1);
                            ship.SetPosition(outOfBoundsPosition);
                            // Shown only for teams whose enum value is at or below the preceding
                            // bounty, so with no preceding bounty every ally ship is hidden.
                            ship.Visible = info.Team <= previousBountyType && previousBountyType != BountyTypes.None;
                            armadaAllyShips.Add(ship);
                        }

                        // The ally boss stands for the preceding bounty and is reinitialised on
                        // every Setup before its animation is chosen.
                        armadaAllyBossShip.AnimationSetPath = ENEMY_SHIP_ANIMATION_PATH;
                        armadaAllyBossShip.Init();
                        armadaAllyBossShip.Reset();
                        armadaAllyBossShip.SetPosition(outOfBoundsPosition);
                        armadaAllyBossShip.HorizontalFlipped = false;
                        if (previousBountyType != BountyTypes.None)
                        {
                            var bossShipIconInfo = EnvironmentData.BOSS_SHIP_ICONS[previousBountyType];
                            // Prefer the friendly idle variant when the icon data provides one.
                            if (bossShipIconInfo.AnimatedIdleFriendly.HasValue)
                                armadaAllyBossShip.CurrentAnimation = (int)bossShipIconInfo.AnimatedIdleFriendly.Value;
                            // Let's use the enemy's animated idle version
                            else
                            {
                                armadaAllyBossShip.CurrentAnimation = (int)bossShipIconInfo.AnimatedIdle;
                            }
                            // Randomize animation
                            armadaAllyBossShip.CurrentFrameID = ParisMath.GetRandom(0, armadaAllyBossShip.CurrentAnimationFrameCount - 1);
                        }
                        else
                        {
                            // With no preceding bounty there is no ally boss to show.
                            armadaAllyBossShip.Visible = false;
                        }

                        armadaEnemyBossShip.AnimationSetPath = ENEMY_SHIP_ANIMATION_PATH;
                        armadaEnemyBossShip.Init();
                        armadaEnemyBossShip.Reset();
                        armadaEnemyBossShip.SetPosition(outOfBoundsPosition);

                        // The extra layer starts hidden and is enabled below only when the enemy's
                        // icon data has an ExtraForegroundIdle animation.
                        armadaEnemyBossShipExtraLayer.AnimationSetPath = ENEMY_SHIP_ANIMATION_PATH;
                        armadaEnemyBossShipExtraLayer.Init();
                        armadaEnemyBossShipExtraLayer.Reset();
                        armadaEnemyBossShipExtraLayer.SetPosition(outOfBoundsPosition);
                        armadaEnemyBossShipExtraLayer.Visible = false;

                        if (targetBountyType != BountyTypes.None)
                        {
                            armadaEnemyBossShip.CurrentAnimation = (int)EnvironmentData.BOSS_SHIP_ICONS[targetBountyType].AnimatedIdle;
                            // Starts mid-animation, e.g. 10 frames gives frame 5.
                            armadaEnemyBossShip.CurrentFrameID = armadaEnemyBossShip.CurrentAnimationFrameCount / 2;
                            if (EnvironmentData.BOSS_SHIP_ICONS[targetBountyType].ExtraForegroundIdle.HasValue)
                            {
                                armadaEnemyBossShipExtraLayer.Visible = true;
                                armadaEnemyBossShipExtraLayer.CurrentAnimation = (int)EnvironmentData.BOSS_SHIP_ICONS[targetBountyType].ExtraForegroundIdle.Value;
                            }
                            else armadaEnemyBossShipExtraLayer.Visible = false;
                            // Daskov is not flipped
                            if (targetBountyType == BountyTypes.BountyD)
                                armadaEnemyBossShip.HorizontalFlipped = false;
                            else
                                armadaEnemyBossShip.HorizontalFlipped = true;
                            // Copies the flip so both layers line up; Update also copies the main
                            // ship's position to this layer every frame.
                            armadaEnemyBossShipExtraLayer.HorizontalFlipped = armadaEnemyBossShip.HorizontalFlipped;
                        }
                        else
                        {
                            armadaEnemyBossShip.Visible = false;
                        }

                        // The player's ship
                        nanoShip.CurrentAnimation = 0;
                        // The player's ship also starts off-screen; Update places it on the first
                        // tick.
                        nanoShip.HorizontalFlipped = false;
                        nanoShip.SetPosition(outOfBoundsPosition);
                        // Randomize animation
                        nanoShip.CurrentFrameID = ParisMath.GetRandom(0, nanoShip.CurrentAnimationFrameCount - 1);

                        // The HUD stays hidden for the whole cutscene.
                        hud.Visible = false;

                        // Allow nothing fo now
                        ActiveButtons = MenuButtons.None;

                        // Intro will begin after delay...
                        departureIntroTimer = 0f;
                        // Guards the mission load in Update so it happens once even though Update
                        // keeps running after the wipe completes.
                        targetMissionContextSwitch = false;

                        // Clearing focus keeps the menu from responding while the cutscene plays.
                        menu.Focus = null;

                        // The press-start prompt is hidden so it doesn't draw over the cutscene.
                        pressStartText.Visible = false;

                        // Skip all animations in
                        ApplyTransitionProgress((TitleScreenStates)fsm.CurrentState, (TitleScreenStates)fsm.CurrentState, 1f);
                    } break;
                case FSM.StateStep.Update:
                    {
                        // The previous value lets one-shot sounds fire exactly when a threshold is
                        // crossed, whatever the frame length, e.g. old 0.38 and new 0.41 crosses
                        // 0.4 once.
                        var oldTimer = departureIntroTimer;
                        departureIntroTimer += deltaTime;

                        // t ramps 0 to 1 between 0.4s and 0.7s; tUnwind ramps 0 to 1 between 0.7s
                        // and 1.0s.
                        var t = (float)ParisMath.Clamp((departureIntroTimer - 0.4f) / 0.3f, 0f, 1f);
                        var tUnwind = (float)ParisMath.Clamp((departureIntroTimer - 0.4f - 0.3f) / 0.3f, 0f, 1f);
                        if (departureIntroTimer >= 0.4f && oldTimer < 0.4f)
                        {
                            AudioManager.Singleton.PlaySound((int)SndID.ShipMenuTransitionsDownUp, -1);
                        }

                        // Displaying boss ship animation
                        t = (float)Math.Sin(t * Math.PI);
                        // Quarter-sine ease-out, so the slide starts fast and settles.
                        tUnwind = (float)Math.Sin(tUnwind * Math.PI / 2);
                        // Because t was mapped through sin(t*pi) it rises and falls, lifting the
                        // hub ship up to 8 pixels and back (at 0.55s t is 1, a full 8 up); tUnwind
                        // then pushes it down by a third of the screen height. The Vector3.Zero
                        // term adds nothing.
                        hubBigShip.Position = hubBigShip.InitialPosition + (1f - tUnwind) * Vector3.Zero + (t) * new Vector3(0f, -8f, 0f) + (tUnwind) * new Vector3(0f, Constants.GAME_SCREENSIZE.Y / 3f, 0f);

                        // Departing!
                        var previousIntroTimer = oldTimer - 0.4f - 0.3f - 0.3f;
                        // Time since the hub ship finished sliding at 1.0s; negative before that.
                        var newIntroTimer = departureIntroTimer - 0.4f - 0.3f - 0.3f;

                        // Armada sound fires once, at 1.5s of total time.
                        if (newIntroTimer >= 0.5f && previousIntroTimer < 0.5f)
                        {
                            AudioManager.Singleton.PlaySound((int)SndID.ShipMenuTransitionsArmada, -1);
                        }

                        // departureTValue eases from 0 to 1 over 5s of newIntroTimer and stays 0
                        // while that is negative, keeping the ship half a screen off the left
                        // edge. departureDistanceValue is a linear drift of 3 per second that is
                        // zero at newIntroTimer 4, e.g. -12 at 0 and +6 at 6, so the ship keeps
                        // moving right.
                        var departureTValue = (float)Math.Sin(ParisMath.Clamp(newIntroTimer / 5f, 0f, 1f) * Math.PI / 2);
                        var departureDistanceValue = (newIntroTimer - 5f + 1f) * 3;
                        // Blends the off-screen start with the target position, then adds the
                        // drift along X.
                        nanoShip.SetPosition((1f - departureTValue) * new Vector3(-Constants.GAME_SCREENSIZE.X / 2f, ARMADA_ENEMY_BOSS_SHIP_POSITION.Y, 0f) +
                            (departureTValue) * (armadaFinalBoss ? ARMADA_PLAYER_SHIP_POSITION_FINAL_BOSS : ARMADA_PLAYER_SHIP_POSITION)
                            + departureDistanceValue * Vector3.UnitX);
                        // Ticking after positioning advances the ship's own animation frames.
                        nanoShip.Tick(deltaTime);

                        // Allies lag the player by 0.5s; their drift is 4 per second and is zero
                        // at newIntroTimer 5.
                        var allyDepartureTValue = (float)Math.Sin(ParisMath.Clamp((newIntroTimer - 0.5f) / 5f, 0f, 1f) * Math.PI / 2);
                        var allyDepartureDistanceValue = (newIntroTimer - 0.5f - 5f + 0.5f) * 4;

                        // Departing allies' ships
                        for (var i = 0; i < armadaAllyShips.Count; i++)
                        {
                            // ship and shipInfo pair up by index because the list was built from
                            // ARMADA_ALLY_SHIPS in the same order.
                            var ship = armadaAllyShips[i];
                            var shipInfo = ARMADA_ALLY_SHIPS[i];
                            // Drift is halved and scaled by (1 - DistanceTintOpacity), so a higher
                            // tint opacity gives less drift. The 2-pixel vertical bob is
                            // phase-shifted by i/(count+1) of a turn, e.g. with 3 ships the phases
                            // are 0, 1/4 and 1/2 of a turn.
                            ship.SetPosition(
                                (1f - allyDepartureTValue) * new Vector3(-Constants.GAME_SCREENSIZE.X / 2f, shipInfo.Position.Y, 0f) +
                                (allyDepartureTValue) * shipInfo.Position
                                + allyDepartureDistanceValue / 2f * (1f - shipInfo.DistanceTintOpacity) * Vector3.UnitX
                                + (float)Math.Sin(departureIntroTimer * 3 + ((float)i / (armadaAllyShips.Count + 1)) * MathHelper.TwoPi) * 2f * Vector3.UnitY);
                            ship.Tick(deltaTime);
                        }

                        // Same timing as the ally ships but with the full halved drift; adding
                        // TwoPi to the sine phase leaves it equal to a zero offset.
                        armadaAllyBossShip.SetPosition((1f - allyDepartureTValue) * new Vector3(-Constants.GAME_SCREENSIZE.X / 2f, ARMADA_ALLY_BOSS_SHIP_POSITION.Y, 0f) +
                                    (allyDepartureTValue) * ARMADA_ALLY_BOSS_SHIP_POSITION
                                    + allyDepartureDistanceValue / 2f * Vector3.UnitX
                                    + (float)Math.Sin(departureIntroTimer * 3 + (float)MathHelper.TwoPi) * 2f * Vector3.UnitY);
                        armadaAllyBossShip.Tick(deltaTime);

                        // Arrival of enemy armada
                        var enemyArrivalTValue = (float)Math.Sin(ParisMath.Clamp(departureIntroTimer / 8f, 0f, 1f) * Math.PI / 2);
                        // The enemy eases in over the first 8s of total time from 1.5 screen
                        // widths to the right. Its drift is subtracted, so before 8s it pushes
                        // right (at 0s, -24 becomes +24) and after 8s it carries the ship left.
                        var enemyArrivalDistanceValue = (departureIntroTimer - 8) * 3;

                        armadaEnemyBossShip.SetPosition((1f - enemyArrivalTValue) * new Vector3(Constants.GAME_SCREENSIZE.X * 1.5f, ARMADA_ENEMY_BOSS_SHIP_POSITION.Y, 0f) +
                                    (enemyArrivalTValue) * ARMADA_ENEMY_BOSS_SHIP_POSITION
                                    - enemyArrivalDistanceValue * Vector3.UnitX
                                    + (float)Math.Sin(departureIntroTimer * 3) * 2f * Vector3.UnitY);
                        armadaEnemyBossShip.Tick(deltaTime);
                        // Positioned after the main ship moves so the foreground layer doesn't lag
                        // a frame behind.
                        armadaEnemyBossShipExtraLayer.SetPosition(armadaEnemyBossShip.Position2D);
                        armadaEnemyBossShipExtraLayer.Tick(deltaTime);

                        // allyDepartureTValue reaches 1 at newIntroTimer 5.5, i.e. 6.5s total;
                        // checking wipeDirection starts the upward wipe and the music fade only
                        // once.
                        if (allyDepartureTValue >= 1f)
                        {
                            if (wipeDirection == PathDirections.None)
                            {
                                ScreenWipeOut(PathDirections.Up, 0.4f, 3f);
                                GameInfo.Singleton.StopMusic(1.5f);
                            }

                            // switch context to mission we want directly
                            // but go to story mode if we're playing it
                            if (GetWipeProgress(true) >= 1f && !targetMissionContextSwitch)
                            {
                                // The flag is set first so later Updates skip this block; while
                                // ForceTitleCutscene is active no mission is loaded and the scene
                                // stays up.
                                targetMissionContextSwitch = true;

                                if (!CheatManager.Singleton.IsActive(GameCheats.ForceTitleCutscene))
                                    GameInfo.Singleton.LoadMission(targetMission);
                            }
                        }

                    } break;
                case FSM.StateStep.Render:
                    {
                        // Ships draw in list order, then the ally boss, enemy boss, its extra
                        // layer and finally the player's ship, which is drawn last.
                        for (var i = 0; i < armadaAllyShips.Count; i++)
                        {
                            var ship = armadaAllyShips[i];
                            ship.Render();


                            // Second pass over each ally ship draws it again with
                            // ARMADA_TINT_COLOR at DistanceTintOpacity alpha, e.g. 0.5 gives 127,
                            // to fade distant ships toward the tint.
                            ship.Render(0, ship.CurrentAnimation, ship.CurrentFrameID, 1,
                                Color.FromNonPremultiplied((int)ARMADA_TINT_COLOR.R, (int)ARMADA_TINT_COLOR.G, (int)ARMADA_TINT_COLOR.B, (int)(ARMADA_ALLY_SHIPS[i].DistanceTintOpacity * 255f)));
                        }

                        armadaAllyBossShip.Render();
                        armadaEnemyBossShip.Render();
                        armadaEnemyBossShipExtraLayer.Render();

                        nanoShip.Render();
                    } break;
            }
        }


        /// <summary>
        /// First result state: it only waits, then hands over to the Treasure state through
        /// resultFSM.
        /// </summary>
        private void ResultStateStart(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Setup:
                    resultShowNextTimer = 0f;
                    break;
                case FSM.StateStep.Update:
                    // The move is blocked while the save system reports saving, so the wait can
                    // run longer than MENU_RESULT_SHOW_NEXT_DELAY.
                    resultShowNextTimer += deltaTime;
                    // Properly saved?
                    if (resultShowNextTimer >= MENU_RESULT_SHOW_NEXT_DELAY && !SaveSystemBase.Singleton.Saving)
                    {
                        // The change is requested on every Update that meets the condition, until
                        // resultFSM leaves this state.
                        resultFSM.ChangeState((byte)ResultStates.Treasure);
                    }
                    break;
            }

        }


        /// <summary>
        /// Reveals reward items from a chest: closed idle, opening, open (items shown one by one
        /// with experience given), closing, closed idle again, then Finish.
        /// </summary>
        private void ResultStateTreasure(FSM.StateStep stateStep, float deltaTime)
        {
            // Caps the height across which stacked rows of items are spread.
            var maxColumnHeight = 32f;
            switch (stateStep)
            {
                case FSM.StateStep.Setup:
                    {
                        // Entry impact: screen shake plus a flash on the chest.
                        resultShakeTimer = MENU_RESULT_SHAKE_DURATION;
                        resultChestAnim.Visible = true;

                        resultPrimaryIconFlashTimer = MENU_RESULT_FLASH_DURATION;
                        var oldTextures = resultChestAnim.Animator.AnimationData.Texture;
                        // The flash swaps in the animation's second texture when one exists;
                        // Update clears the override once resultPrimaryIconFlashTimer runs out.
                        resultChestAnim.Animator.OverrideTexture = (oldTextures.Count >= 2) ? oldTextures[1] : null;

                        resultShowNextTimer = 0f;

                        resultTreasureItemIndex = 0;
                        resultTreasureItemFlashTimer = 0f;
                        resultTreasureItemRevealNextTimer = 0f;
                        resultTreasureItemExpGiveDelayTimer = 0f;
                        resultTreasureCurrentRow = 0;
                        resultTreasureSpawnOffset = MENU_RESULT_TREASURE_ITEM_START_POSITION;
                        // Starting as true with index 0 lets the first open frame go straight to
                        // revealing the first item.
                        resultTreasureGaveExperience = true;

                        if (!resultSkipping)
                            AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_Menu_ResultScreen_Impact, -1);
                    } break;
                case FSM.StateStep.Update:
                    {
                        // Primary icon flash
                        if (resultPrimaryIconFlashTimer <= 0f)
                            resultChestAnim.Animator.OverrideTexture = null;
                        // Decremented after the check, so the override clears on the first frame
                        // after the timer has reached zero.
                        resultPrimaryIconFlashTimer -= deltaTime;

                        // Chest motion
                        resultChestTimer += deltaTime;
                        // In closed idle, a positive reveal timer means the chest has already been
                        // opened and closed, because that timer only grows while the chest is
                        // open. So it counts toward Finish; otherwise the chest opens after
                        // MENU_RESULT_TREASURE_CHEST_OPEN_DELAY.
                        if (resultChestAnim.Animator.CurrentAnimation == (int)TreasurechestAnimList.LargeIdle || resultChestAnim.Animator.CurrentAnimation == (int)TreasurechestAnimList.BossIdle)
                        {
                            // Wait to show next when item to be revealed was just awarded
                            if (resultTreasureItemRevealNextTimer > 0f)
                            {
                                resultShowNextTimer += deltaTime;
                                if (resultShowNextTimer >= MENU_RESULT_SHOW_NEXT_DELAY)
                                {
                                    resultFSM.ChangeState((byte)ResultStates.Finish);
                                }
                            }
                            else if (resultChestTimer >= MENU_RESULT_TREASURE_CHEST_OPEN_DELAY)
                            {
                                AudioManager.Singleton.PlaySound((int)SndID.Chest_Opening, -1);

                                // resultChestBig selects the boss chest animations; sparkles spawn
                                // 40 or 24 pixels above the chest to match its size.
                                if (resultChestBig)
                                {
                                    resultChestAnim.Animator.CurrentAnimation = (byte)TreasurechestAnimList.BossOpening;
                                    particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.SparkleBurst, resultChestAnim.Position - Vector3.UnitY * 40);
                                }
                                else
                                {
                                    resultChestAnim.Animator.CurrentAnimation = (byte)TreasurechestAnimList.LargeOpening;
                                    particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.SparkleBurst, resultChestAnim.Position - Vector3.UnitY * 24);
                                }

                            }
                        }
                        else if (resultChestAnim.Animator.Finished)
                        {
                            // Idle animation for open
                            if (resultChestAnim.Animator.CurrentAnimation == (byte)TreasurechestAnimList.BossOpening || resultChestAnim.Animator.CurrentAnimation == (byte)TreasurechestAnimList.LargeOpening)
                            {
                                // The break ends this frame's Update, so item reveal starts on the
                                // next frame with the open animation set.
                                if (resultChestBig)
                                    resultChestAnim.Animator.CurrentAnimation = (byte)TreasurechestAnimList.BossOpen;
                                else
                                    resultChestAnim.Animator.CurrentAnimation = (byte)TreasurechestAnimList.LargeOpen;
                                break;
                            }

                            // Close animation normal idle
                            if (resultChestAnim.Animator.CurrentAnimation == (byte)TreasurechestAnimList.BossClosing || resultChestAnim.Animator.CurrentAnimation == (byte)TreasurechestAnimList.LargeClosing)
                            {
                                // After closing, the chest returns to idle, which routes the next
                                // frames into the Finish countdown above.
                                if (resultChestBig)
                                    resultChestAnim.Animator.CurrentAnimation = (byte)TreasurechestAnimList.BossIdle;
                                else
                                    resultChestAnim.Animator.CurrentAnimation = (byte)TreasurechestAnimList.LargeIdle;
                            }
                        }

                        // Reveal items
                        if (resultChestAnim.Animator.CurrentAnimation == (byte)TreasurechestAnimList.BossOpen || resultChestAnim.Animator.CurrentAnimation == (byte)TreasurechestAnimList.LargeOpen)
                        {
                            // Treasure item flash
                            resultTreasureItemFlashTimer -= deltaTime;
                            // Runs for the first item at once and afterwards only once the last
                            // item's flash has expired.
                            if (resultTreasureItemIndex == 0 || resultTreasureItemFlashTimer < 0f)
                            {
                                // Clears the previous item's flash before anything else.
                                if (resultTreasureItemIndex > 0)
                                    resultTreasureItems[resultTreasureItemIndex - 1].Anim.OverrideTexture = null;

                                // Awards a pending experience bonus after its 0.1s delay: flashes
                                // the item three times longer, spawns ShellBreak for bonuses of
                                // 1000 or more and SparkleBurst otherwise, and raises both the
                                // target and the gained totals.
                                if (!resultTreasureGaveExperience)
                                {
                                    resultTreasureItemExpGiveDelayTimer -= deltaTime;
                                    if (resultTreasureItemExpGiveDelayTimer <= 0f)
                                    {
                                        resultTreasureItemFlashTimer = MENU_RESULT_FLASH_DURATION * 3;
                                        var newTextures = resultTreasureItems[resultTreasureItemIndex - 1].Anim.AnimationData.Texture;
                                        resultTreasureItems[resultTreasureItemIndex - 1].Anim.OverrideTexture = (newTextures.Count >= 2) ? newTextures[1] : null;

                                        if (resultTreasureItems[resultTreasureItemIndex - 1].ExperienceBonus >= 1000)
                                            particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, resultTreasureItems[resultTreasureItemIndex - 1].Anim.Position2D.ToVector3());
                                        else
                                            particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.SparkleBurst, resultTreasureItems[resultTreasureItemIndex - 1].Anim.Position2D.ToVector3());

                                        if (resultTreasureItems[resultTreasureItemIndex - 1].ExperienceBonus > 0)
                                        {
                                            resultExperienceTarget += resultTreasureItems[resultTreasureItemIndex - 1].ExperienceBonus;
                                            resultExperienceGained += resultTreasureItems[resultTreasureItemIndex - 1].ExperienceBonus;
                                            experienceTargetTweenFinished = false;
                                        }

                                        resultTreasureGaveExperience = true;
                                    }
                                }
                                else if (resultTreasureGaveExperience && !experienceTargetTween.Active && !experienceCurrentTween.Active)
                                {
                                    resultTreasureItemRevealNextTimer += deltaTime;

                                    // Should show item now?
                                    var nextItemShowNowDelayToShowNext = MENU_RESULT_TREASURE_ITEM_REVEAL_DELAY_START * Math.Pow(
                                        MENU_RESULT_TREASURE_ITEM_REVEAL_DELAY_REDUCE_FACTOR,
                                        (double)(resultTreasureItemIndex / MENU_RESULT_TREASURE_ITEM_REVEAL_DELAY_REDUCE_EVERY));
                                    if (resultTreasureItemIndex < resultTreasureItems.Count
                                        && resultTreasureItemRevealNextTimer >= nextItemShowNowDelayToShowNext)
                                    {
                                        var treasureItem = resultTreasureItems[resultTreasureItemIndex];

                                        var anim = treasureItem.Anim;
                                        var containerAnim = treasureItem.ContainerAnim;
                                        // The container animation comes from
                                        // ItemContainerData.INFO for the item's container type and
                                        // is shown only when that type is not None and has an
                                        // Anim.
                                        if (treasureItem.ContainerType != ItemContainerType.None)
                                        {
                                            if (ItemContainerData.INFO[(int)treasureItem.ContainerType].Anim != null)
                                            {
                                                containerAnim.CurrentAnimation = (int)ItemContainerData.INFO[(int)treasureItem.ContainerType].Anim.Value;
                                                containerAnim.Visible = true;
                                            }
                                            else
                                                containerAnim.Visible = false;
                                        }
                                        else
                                            containerAnim.Visible = false;


                                        resultTreasureItemRevealNextTimer = 0f;
                                        resultTreasureItemFlashTimer = MENU_RESULT_FLASH_DURATION;

                                        anim.Visible = true;

                                        var rect = anim.GetCurrentFrameRect();
                                        // spaceRect combines the item's frame rect with the
                                        // container rect's corners and is the footprint used for
                                        // spacing; with no visible container, containerRect is
                                        // Rectangle.Empty.
                                        var containerRect = containerAnim.Visible ? containerAnim.GetCurrentFrameRect() : Rectangle.Empty;

                                        var spaceRect = ParisMath.Union(ParisMath.Union(rect, new Vector2(containerRect.Left, containerRect.Top)),
                                            new Vector2(containerRect.Right, containerRect.Bottom));
                                        treasureItem.Row = resultTreasureCurrentRow;

                                        // Overlap container item, for supplies even rows need negative offset
                                        if (treasureItem.ContainerType != ItemContainerType.None)
                                        {
                                            // Item in container.. make small
                                            if (resultTreasureItemIndex > 0 && resultTreasureItems[resultTreasureItemIndex - 1].ContainerType != ItemContainerType.None)
                                                spaceRect.X -= 3;
                                            else
                                                spaceRect.X -= 7;
                                            spaceRect.Inflate(3, 0);
                                        }

                                        // Subtracting spaceRect.X puts the footprint's left edge
                                        // at the spawn offset, e.g. offset 100 with X of -7 gives
                                        // 107. Odd-index items sit 4 pixels higher and container
                                        // items 3 more.
                                        var position = resultTreasureSpawnOffset
                                            - spaceRect.X * Vector2.UnitX
                                            + (resultTreasureItemIndex % 2 == 0 ? 0 : -4) * Vector2.UnitY
                                            + (treasureItem.ContainerType == ItemContainerType.None ? 0 : -3) * Vector2.UnitY;
                                        containerAnim.SetPosition(position);
                                        // The item sits inside its container using the INFO
                                        // entry's ItemOffset for its container type.
                                        anim.SetPosition(position + ItemContainerData.INFO[(int)treasureItem.ContainerType].ItemOffset.ToVector2());


                                        // The first item advances by its width plus 2; later ones
                                        // advance by width minus
                                        // MENU_RESULT_TREASURE_ITEM_OVERLAP_X, so they overlap.
                                        resultTreasureSpawnOffset += (resultTreasureItemIndex == 0)
                                            ? (spaceRect.Width + 2) * Vector2.UnitX
                                            : (spaceRect.Width - MENU_RESULT_TREASURE_ITEM_OVERLAP_X) * Vector2.UnitX;

                                        // Next row
                                        if (resultTreasureSpawnOffset.X + spaceRect.Width > 112 * 4)
                                        {
                                            resultTreasureSpawnOffset.X = MENU_RESULT_TREASURE_ITEM_START_POSITION.X + (resultTreasureCurrentRow % 2 == 0 ? 8 : 0);
                                            var rowHeight = Math.Min(MENU_RESULT_TREASURE_ITEM_STACK_HEIGHT_START + MENU_RESULT_TREASURE_ITEM_STACK_HEIGHT_INCREMENT * resultTreasureCurrentRow, maxColumnHeight);

                                            // Update each of them
                                            for (var i = 0; i <= resultTreasureItemIndex; i++)
                                            {
                                                var item = resultTreasureItems[i];

                                                var posY = MENU_RESULT_TREASURE_ITEM_START_POSITION.Y - rowHeight / 2 + item.Row * rowHeight / (resultTreasureCurrentRow + 1)
                                                    + (i % 2) * -3;

                                                item.ContainerAnim.SetPosition(new Vector2(item.ContainerAnim.Position2D.X, posY));
                                                item.Anim.SetPosition(new Vector2(item.Anim.Position2D.X, posY + ItemContainerData.INFO[(int)item.ContainerType].ItemOffset.Y));
                                            }

                                            resultTreasureSpawnOffset.Y = MENU_RESULT_TREASURE_ITEM_START_POSITION.Y + -rowHeight / 2 + rowHeight;
                                            resultTreasureCurrentRow += 1;
                                        }


                                        // Render flash
                                        var newTextures = anim.AnimationData.Texture;
                                        // Flashes the newly revealed item using its second texture
                                        // when present.
                                        anim.OverrideTexture = (newTextures.Count >= 2) ? newTextures[1] : null;

                                        particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.SparkleBurst, anim.Position2D.ToVector3());

                                        // Do we immediately give experience bonus? If not, wait a bit..
                                        resultTreasureGaveExperience = resultTreasureItems[resultTreasureItemIndex].ExperienceBonus <= 0;
                                        resultTreasureItemExpGiveDelayTimer = 0.1f;

                                        // Incremented last, so from here on index - 1 refers to
                                        // the item just revealed.
                                        resultTreasureItemIndex += 1;

                                        if (!resultSkipping)
                                            AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_PickupOtherItems, -1);

                                    }
                                    else if (resultTreasureItemIndex >= resultTreasureItems.Count && resultTreasureItemRevealNextTimer >= MENU_RESULT_TREASURE_CHEST_CLOSE_DELAY)
                                    {
                                        if (resultChestBig)
                                            resultChestAnim.Animator.CurrentAnimation = (byte)TreasurechestAnimList.BossClosing;
                                        else
                                            resultChestAnim.Animator.CurrentAnimation = (byte)TreasurechestAnimList.LargeClosing;

                                        if (!resultSkipping)
                                            AudioManager.Singleton.PlaySound((int)SndID.Chest_Closing, -1);
                                    }
                                }
                            }
                        }

                    }
                    break;
                case FSM.StateStep.End:
                    {
                        // Whatever point the reveal reached, leaving the state clears flashes,
                        // sets the chest to idle and makes every item visible.
                        resultChestAnim.Animator.OverrideTexture = null;
                        resultChestAnim.Animator.CurrentAnimation = (resultChestBig) ? (byte)TreasurechestAnimList.BossIdle : (byte)TreasurechestAnimList.LargeIdle;

                        for (var i = 0; i < resultTreasureItems.Count; i++)
                        {
                            resultTreasureItems[i].Anim.OverrideTexture = null;
                            resultTreasureItems[i].Anim.Visible = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Last result state; it shows the stat panels and enables the buttons.
        /// </summary>
        private void ResultStateFinish(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Setup:
                    {
                        // The shake restarts on every entry, including a return from the
                        // leaderboards.
                        resultShakeTimer = MENU_RESULT_SHAKE_DURATION;

                        resultTitle.Visible = true;
                        resultSubScore.Visible = true;
                        resultSubTime.Visible = true;

                        resultStatDialog.Visible = true;
                        resultStatTabs.Visible = true;

                        // The Y button shows the leaderboard label in this state.
                        buttonDisplay.SetLocID(MenuButtons.MenuActionY, LocID.mnuLeaderboardIcon);
                        // The impact sound and the unlock check are skipped when returning from
                        // the Leaderboards state, so they happen only on the first entry.
                        if (transitionPrevState != TitleScreenStates.Leaderboards)
                        {
                            AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_Menu_ResultScreen_Impact, -1);
                        }

                        // Unlock mission!
                        if (GameInfo.Singleton.Results.Outcome == GameInfo.GameCondition.BountyDefeated
                            && GameInfo.Singleton.Results.BountyDefeatedForFirstTime && GameInfo.Singleton.Results.BountyType != BountyTypes.None
                            && transitionPrevState != TitleScreenStates.Leaderboards)
                        {

                            // Looks for a reward that becomes available at exactly the current
                            // count of defeated bounties and is not always unlocked; the first
                            // match is enough.
                            var foundMarkerMission = false;
                            var rewards = GameInfo.Singleton.Rewards;
                            for (var i = 0; i < rewards.Count; i++)
                            {
                                var mission = rewards[i];
                                if (GameInfo.Singleton.Results.BountiesDefeated == mission.BountiesRequired && !mission.AlwaysUnlocked && mission.BountiesRequired > 0)
                                {
                                    foundMarkerMission = true;
                                    break;
                                }
                            }

                            if (foundMarkerMission)
                            {
                                // Starts the restock notice for the defeated bounty; while it
                                // shows, hud.InMenu gates button changes in Update.
                                hud.StartBlackMarketRestockedBountyDefeated(GameInfo.Singleton.Results.BountyType);
                            }
                        }
                    } break;
                case FSM.StateStep.Update:
                    // Buttons are only reassigned while the HUD has no menu open; otherwise
                    // ActiveButtons keeps its last value.
                    if (!hud.InMenu)
                    {
                        ActiveButtons = MenuButtons.Confirm;
                        if (CanUseLeaderboards)
                        {
                            // Y is added when leaderboards are usable and either the current
                            // bounty has a leaderboard or the run is a daily or weekly one.
                            if (BountyData.BOUNTIES[(int)GameInfo.Singleton.BountyType].HasLeaderboard
                                || GameInfo.Singleton.IsDailyWeekly)
                                ActiveButtons |= MenuButtons.MenuActionY;
                        }
                    }
                    break;
            }
        }
    }
}
