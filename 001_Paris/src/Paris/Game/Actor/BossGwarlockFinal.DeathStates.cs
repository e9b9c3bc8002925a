/*
 * Runs the boss's death sequence as a chain of finite-state handlers, each called with a StateStep
 * (Init once on entry, Logic every frame, Exit on leave) and the frame's deltaTime. Every
 * handler's Init resets the shared deathTimer, so each state measures time from its own start and
 * moves on with deathFSM.ChangeState. The path is Summon, Idle, Rush, then either
 * GoodDeathFalling, or BadDeathKeeperBounce, Disappear, GwarlockExplode and BadDeathFalling, and
 * both paths end in DeathFinished. Six keeper animators are driven throughout: indices 0 to 2
 * always take part, and indices 3 to 5 only when deathGhostKeeperUnlocked[i - 3] is set. Rush
 * records start, end and direction vectors that Bounce later reuses, so Bounce must follow Rush.
 */
using System;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.Game.Effects;
using Paris.System.FSM;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Game.Menu;
using Paris.AnimationData;

namespace Paris.Game.Actor
{
    public partial class BossGwarlockFinal : Enemy, IObjectWithMultipleBodyComponents
    {
        #region FSM override states
        #region Death Keeper Summon
        /// <summary>
        /// Places the keepers 480 units beyond their resting offsets and slides them in with a
        /// staggered, eased motion. It then fades in the uncollected-keeper layer and hands over to
        /// the idle state.
        /// </summary>
        private void DeathStateDeathKeeperSummon(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    for (int i = 0; i < 6; ++i)
                    {
                        AnimatedObject2d currKeeper = keeperAnimators[i];
                        if (i < 3)
                        {
                            // Always shown
                            currKeeper.Visible = true;
                            currKeeper.CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.SirenIdle;
                            // Each keeper starts on a different frame so their idle loops are out
                            // of step, and the modulo keeps the frame in range. For example, with
                            // a 4-frame idle, keeper 2 starts on frame 6 % 4 = 2.
                            currKeeper.CurrentFrameID = (((3 * i) % currKeeper.CurrentAnimationFrameCount)); 
                        }
                        else
                        {
                            // Only shown when unlocked
                            currKeeper.Visible = deathGhostKeeperUnlocked[i - 3];
                            // Locked ghost keepers are hidden, but they still get the asleep
                            // animation and a resting position, so they need no special case
                            // later.
                            currKeeper.CurrentAnimation = ((deathGhostKeeperUnlocked[i - 3]) ? 
                                ((int)Sp_boss_gwarlockfinalAnimList.GhostsirenIdle) : ((int)Sp_boss_gwarlockfinalAnimList.GhostsirenAsleep));
                            currKeeper.CurrentFrameID = ((3 * i) % currKeeper.CurrentAnimationFrameCount);
                        }
                        // The start point is the resting offset pushed a further 480 units along
                        // that offset's own direction. Normalizing a zero offset gives NaN in XNA,
                        // so each KEEPER_OFFSETS entry must be nonzero.
                        currKeeper.SetPosition(Position + KEEPER_OFFSETS[i]
                            + 480f * Vector3.Normalize(KEEPER_OFFSETS[i]));
                        currKeeper.HorizontalFlipped = KEEPER_HFLIPS[i];
                    }
                    // deathTimer is shared by every death state, so it has to be zeroed here for
                    // the timings below to count from this state's entry.
                    deathTimer = 0f;
                    uncollectedKeeperFlickerTimer = 0f;
                    uncollectedKeeperMasterOpacity = 0f;
                    uncollectedKeeperVisible = false;
                    // The sound is started once on entry, not per frame.
                    AudioManager.Singleton.PlaySound(178);
                    break;
                case FSM.StateStep.Logic:
                    deathTimer += deltaTime;
                    HandleDeathHandShake(deltaTime);
                    for (int i = 0; i < 6; ++i)
                    {
                        // Keeper i starts 0.1 s after keeper i-1 and travels for 1.5 s, and the
                        // sine makes it slow down as it arrives. For example, keeper 3 at
                        // deathTimer 1.05 has (1.05 - 0.3) / 1.5 = 0.5, and sin(0.5 * pi/2) ≈
                        // 0.71, so about 71% of the 480 units are covered.
                        float currKeeperOutroMovementProgress = ParisMath.Clamp((deathTimer - 0.1f * i) / 1.5f, 0f, 1f);
                        currKeeperOutroMovementProgress = (float)Math.Sin(currKeeperOutroMovementProgress * Math.PI / 2d);
                        AnimatedObject2d currKeeper = keeperAnimators[i];
                        // Move away after pause
                        if (i < 3 || deathGhostKeeperUnlocked[i - 3])
                        {
                            // The remaining distance is (1 - progress) * 480, so the keeper lands
                            // exactly on Position + KEEPER_OFFSETS[i] once progress reaches 1, at
                            // 1.5 s plus its stagger.
                            currKeeper.SetPosition(Position + KEEPER_OFFSETS[i] + (1 - currKeeperOutroMovementProgress)
                                * 480f * Vector3.Normalize(KEEPER_OFFSETS[i]));
                        }
                        else
                        {
                            // Locked ghost keepers are pinned to their resting offset every frame
                            // and do not animate in.
                            currKeeper.SetPosition(Position + KEEPER_OFFSETS[i]);
                        }
                    }
                    //Start fading uncollected ghost
                    float uncollectedKeeperAppearBeginTime = 1.3f;
                    if (deathTimer >= uncollectedKeeperAppearBeginTime)
                    {
                        uncollectedKeeperVisible = true;
                    }
                    float timeDiff = 0.3f;
                    // Opacity ramps linearly from 1.3 s over 0.3 s: 0.5 at 1.45 s and full at 1.6
                    // s. Before 1.3 s the clamp holds it at 0.
                    float uncollectedKeeperOpacityProgress = ParisMath.Clamp((deathTimer - uncollectedKeeperAppearBeginTime) / timeDiff, 0, 1);
                    uncollectedKeeperMasterOpacity = uncollectedKeeperOpacityProgress;

                    // Both conditions must hold. Because opacity is already full at 1.6 s, the 2.1
                    // s timer is what actually decides the switch.
                    if (deathTimer >= 2.1f    // More after fade (0.9s + 1.2s)
                        && uncollectedKeeperMasterOpacity >= 1f)
                    {
                        deathFSM.ChangeState((byte)DeathStates.DeathKeeperIdle);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }
        #endregion
        #region Death Keeper Idle
        /// <summary>
        /// Holds the keepers in place for 2 s while the hand shake continues, keeps the uncollected
        /// keeper shown, and then starts the rush.
        /// </summary>
        private void DeathStateDeathKeeperIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    deathTimer = 0f;
                    uncollectedKeeperVisible = true;
                    break;
                case FSM.StateStep.Logic:
                    deathTimer += deltaTime;
                    HandleDeathHandShake(deltaTime);
                    // The 2 s hold is counted from this state's own Init.
                    if (deathTimer >= 2f)
                    {
                        deathFSM.ChangeState((byte)DeathStates.DeathKeeperRush);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }
        #endregion
        #region Death Keeper Rush
        /// <summary>
        /// Pulls each active keeper back in a wind-up, then dashes it to the gem. After 1.3 s it
        /// goes to the good or bad ending branch, and the good branch first waits for a white fade
        /// to complete.
        /// </summary>
        private void DeathStateDeathKeeperRush(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    for (int i = 0; i < 6; ++i)
                    {
                        // Start, direction and end are stored for all six keepers, locked ones
                        // included. Bounce reuses these arrays to send the keepers back, so its
                        // motion depends on this Init having run.
                        keeperMovementStart[i] = keeperAnimators[i].Position2D.ToVector3();
                        // Rest 12px back - 12px extra since actual range starts there to look more natural
                        keeperMovementDir[i] = Vector3.Normalize(Position + GEM_CENTER_OFFSET - keeperMovementStart[i]);
                        keeperMovementEnd[i] = Position + GEM_CENTER_OFFSET - keeperMovementDir[i] * 12;
                    }
                    AudioManager.Singleton.PlaySound(170);
                    deathTimer = 0f;
                    break;
                case FSM.StateStep.Logic:
                    // The previous timer value lets the animation swap and sound below fire only
                    // on the single frame where deathTimer crosses 1 s.
                    float prevDeathTimer = deathTimer;
                    deathTimer += deltaTime;
                    HandleDeathHandShake(deltaTime);
                    for (int i = 0; i < 6; ++i)
                    {
                        if (i < 3 || deathGhostKeeperUnlocked[i - 3])
                        {
                            // Rush progress stays at 0 until 1.0 s, then rises linearly over 0.3 s
                            // to 1 at 1.3 s. For example, at 1.15 s it is (1.15 - 1) / 0.3 = 0.5.
                            float currKeeperRushMovement = ParisMath.Clamp((deathTimer - 0.5f - 0.5f) / 0.3f, 0f, 1f);    // Based on player dash
                            float currKeeperFlingMovement = ParisMath.Clamp(deathTimer / 0.5f, 0f, 1f);
                            // The 2t - t² curve eases out over the first 0.5 s. At 0.25 s, t = 0.5
                            // gives 0.75.
                            currKeeperFlingMovement = 2 * currKeeperFlingMovement - currKeeperFlingMovement * currKeeperFlingMovement; 
                            // Animate finale after no-wobble period
                            if (deathTimer >= 1 && prevDeathTimer < 1)
                            {
                                // Animate
                                if (i < 3)
                                {
                                    keeperAnimators[i].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.SirenRush;
                                }
                                else
                                {
                                    keeperAnimators[i].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GhostsirenRush;
                                }
                                // The crossing is detected once per active keeper in the same
                                // frame, so the playing check stops the spinning sound from being
                                // stacked several times.
                                if (!AudioManager.Singleton.IsSoundPlaying((int)SndID.MegwarlockEndKeepersSpinning))
                                {
                                    AudioManager.Singleton.PlaySound((int)SndID.MegwarlockEndKeepersSpinning);
                                }
                            }
                            // The position is a lerp from the start to end + intensity * dir,
                            // minus fling * intensity * dir. Early on rush is 0 and fling grows,
                            // so the keeper is pulled back along -keeperMovementDir. By 1.3 s both
                            // are 1, the two intensity terms cancel, and the keeper sits exactly
                            // at keeperMovementEnd.
                            keeperAnimators[i].SetPosition((1 - currKeeperRushMovement) * keeperMovementStart[i]
                                + currKeeperRushMovement * (keeperMovementEnd[i] + DEATH_KEEPER_RUSH_FLING_INTENSITY * keeperMovementDir[i])
                                + currKeeperFlingMovement * (-1) * DEATH_KEEPER_RUSH_FLING_INTENSITY * keeperMovementDir[i]);
                        }
                    }
                    // On the good ending, a white fade-out is requested every frame from 1.15 s
                    // until the fade state reports FadingIn or FadedIn. Its duration matches the
                    // flash used when the gem cracks on the bad branch.
                    if (deathGoodEnding && deathTimer >= 1.15f 
                        && ContextManager.Singleton.Fadestate != FadeState.FadingIn && ContextManager.Singleton.Fadestate != FadeState.FadedIn)
                    {
                        ContextManager.Singleton.RequestFadeOut(DEATH_BAD_WHITE_FLASH_GEM_BREAK_DURATION, Color.White);
                    }
                    // The bad ending switches at exactly 1.3 s. The good ending also waits for
                    // FadedIn, so it can stay here past 1.3 s with the keepers held at their end
                    // points.
                    if (deathTimer >= 1.30f)
                    {
                        if (!deathGoodEnding || ContextManager.Singleton.Fadestate == FadeState.FadedIn)
                        {
                            if (deathGoodEnding)
                            {
                                deathFSM.ChangeState((byte)DeathStates.GoodDeathFalling);
                            }
                            else
                            {
                                deathFSM.ChangeState((byte)DeathStates.BadDeathKeeperBounce);
                            }
                        }
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }
        #endregion
        #region Bad Death Keeper Bounce
        /// <summary>
        /// Cracks the gem, bounces each active keeper from the gem back to its rush start point,
        /// fades the eye flash out, and after 3 s moves on to the disappear state.
        /// </summary>
        private void DeathStateBadDeathKeeperBounce(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    deathTimer = 0f;
                    // Only the animation of animators[1] changes here; the gem's crack sound plays
                    // once on entry.
                    animators[1].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GwarlockgemCracked;
                    AudioManager.Singleton.PlaySound((int)SndID.MegwarlockEndCrackGem);

                    for (int i = 0; i < 6; ++i)
                    {
                        // Animate
                        if (i < 3)
                        {
                            // Locked ghost keepers keep whatever animation they already had.
                            keeperAnimators[i].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.SirenBounce;
                        }
                        else if (deathGhostKeeperUnlocked[i - 3])
                        {
                            keeperAnimators[i].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GhostsirenBounce;
                        }
                    }
                    break;
                case FSM.StateStep.Logic:
                    deathTimer += deltaTime;

                    // For accurate eye visual
                    deathFlashColor = new Color(Color.White, 1f - ParisMath.Clamp(deathTimer / DEATH_BAD_WHITE_FLASH_GEM_BREAK_DURATION, 0f, 1f));
                    for (int i = 0; i < eyes.Count; ++i)
                    {
                        eyes[i].FlashColor = deathFlashColor;
                    }
                    // Outro movement (using 0.35 base)
                    float currBounceBackProgress = ParisMath.Clamp(deathTimer / 0.7f, 0f, 1f);
                    // Ease-out over 0.7 s: at 0.35 s, t = 0.5 gives 0.75, so the keeper has
                    // covered three quarters of the way back to keeperMovementStart.
                    currBounceBackProgress = 2 * currBounceBackProgress - currBounceBackProgress * currBounceBackProgress;
                    for (int i = 0; i < 6; ++i)
                    {
                        if (i < 3 || deathGhostKeeperUnlocked[i - 3])
                        {
                            keeperAnimators[i].SetPosition((1 - currBounceBackProgress) * keeperMovementEnd[i]
                                + currBounceBackProgress * keeperMovementStart[i]);
                        }
                    }
                    // From 0.7 s onward the idle animations are assigned again on every frame, not
                    // only once.
                    if (deathTimer >= 0.7f)
                    {
                        //Return keepers to base idle animations
                        for (int i = 0; i < 6; ++i)
                        {
                            // Animate
                            if (i < 3)
                            {
                                keeperAnimators[i].CurrentAnimation =  (int)Sp_boss_gwarlockfinalAnimList.SirenIdle;
                            }
                            else if (deathGhostKeeperUnlocked[i - 3])
                            {
                                keeperAnimators[i].CurrentAnimation =  (int)Sp_boss_gwarlockfinalAnimList.GhostsirenIdle;
                            }
                        }
                    }
                    // The 3 s include the 0.7 s bounce, so the keepers rest idle for about 2.3 s
                    // before disappearing.
                    if (deathTimer >= 3f)
                    {
                        deathFSM.ChangeState((byte)DeathStates.BadDeathKeeperDisappear);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }
        #endregion
        #region Bad Death Keeper Fade Outro
        /// <summary>
        /// Fades out the uncollected keeper and removes the active keepers one at a time with an
        /// appear effect, then goes to the explode state at 2.9 s.
        /// </summary>
        private void DeathStateBadDeathKeeperDisappear(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    deathTimer = 0f;
                    break;
                case FSM.StateStep.Logic:
                    float prevDeathTimer = deathTimer;
                    deathTimer += deltaTime;
                    HandleDeathHandShake(deltaTime);
                    // Opacity runs from 1 down to 0 over 0.7 s, for example 0.5 at 0.35 s.
                    float keeperDisappearProgress = 1f - ParisMath.Clamp(deathTimer / 0.7f, 0f, 1f);
                    uncollectedKeeperMasterOpacity = keeperDisappearProgress;
                    for (int i = 0; i < 6; ++i)
                    {
                        if (i < 3 || deathGhostKeeperUnlocked[i - 3])
                        {
                            // Keeper i gets its effect and sound at 0.3 + 0.35 * i seconds and is
                            // hidden 0.5 s later. Keeper 5 therefore triggers at 2.05 s and hides
                            // at 2.55 s, before the 2.9 s exit. Locked ghost keepers leave their
                            // time slots empty.
                            if (deathTimer >= (0.3f + 0.35f * i) && prevDeathTimer < (0.3f + 0.35f * i))
                            {
                                GameFX.Spawn(GameFX.Types.KeeperAppear, keeperAnimators[i].Position2D.ToVector3());
                                AudioManager.Singleton.PlayFirstFreeSoundInRange(SndID.KeepersAppear,
                                    SndID.KeepersAppear3);
                            }
                            // Hide after short delay to bring Gwarlock
                            if (deathTimer >= (0.3f + 0.35f * i + .5f) && prevDeathTimer < (0.3f + 0.35f * i + 0.5f))
                            {
                                keeperAnimators[i].Visible = false;
                            }
                        }
                    }
                    // Opacity is forced to 0 and the layer hidden here, so the fade ends cleanly
                    // even if a large frame step skipped the last values.
                    if (deathTimer >= 2.90f)
                    {
                        uncollectedKeeperMasterOpacity = 0f;
                        uncollectedKeeperVisible = false;
                        deathFSM.ChangeState((byte)DeathStates.BadDeathGwarlockExplode);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }
        #endregion
        #region Bad Death Gwarlock Explode
        /// <summary>
        /// Jitters the boss, ramps a white eye flash, fires timed playfield flashes and camera
        /// shake, and lerps the head and sweepers toward their falling positions. After
        /// DEATH_EXPLODE_DURATION it waits for a white fade before moving to BadDeathFalling.
        /// </summary>
        private void DeathStateBadDeathGwarlockExplode(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    deathTimer = 0f;
                    // Starting the shake countdown at full delays the first jitter offset by one
                    // DEATH_SHAKE_DURATION. The current position is stored as the start of the
                    // fall lerp.
                    deathShakeTimer = DEATH_SHAKE_DURATION;
                    deathStartShakePosition = Position;
                    deathShakeCurrentOffset = Vector3.Zero;
                    // With the screen-shake timer at 0, the first decrement makes it negative, so
                    // a camera shake fires on the first frame past the threshold.
                    deathScreenShakeTimer = 0f;
                    break;
                case FSM.StateStep.Logic:
                    float prevDeathTimer = deathTimer;
                    deathTimer += deltaTime;
                    HandleDeathHandShake(deltaTime);
                    if (deathTimer >= 0.5f && prevDeathTimer < 0.5f)
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.EnergyExplosionBig);
                    }
                    // Each of the three flashes fires once, on the frame its time is crossed,
                    // together with its own short sound.
                    if ((deathTimer >= 1.2f && prevDeathTimer < 1.2f)
                        || (deathTimer >= DEATH_GOOD_FALLING_GWARLOCK_DURATION && prevDeathTimer < DEATH_GOOD_FALLING_GWARLOCK_DURATION)
                        || (deathTimer >= 2.05f && prevDeathTimer < 2.05f))
                    {
                        Scene2d.Active.ApplyPlayfieldFlash(Playfield.FlashLayers.Bottom, Color.White, Color.White, 0f, 0.8f, 0.16f);
                        AudioManager.Singleton.PlaySound((int)SndID.MegwarlockEndShortWhiteFlash);
                    }
                    // Once the timer passes DEATH_GOOD_FALLING_GEM_DURATION, a 5x5 camera shake is
                    // applied every 0.06 s.
                    if (deathTimer >= DEATH_GOOD_FALLING_GEM_DURATION)
                    {
                        deathScreenShakeTimer -= deltaTime;
                        if (deathScreenShakeTimer < 0)
                        {
                            Scene2d.Active.ApplyGeneralCameraShake(new Vector2(5, 5), 0.06f);
                            deathScreenShakeTimer = 0.06f;
                        }
                    }
                    // The fall starts at DEATH_GOOD_FALLING_GEM_DURATION and runs linearly for 3
                    // s. For example, 1.5 s after that point the progress is 0.5.
                    float bodyFallingProgress = ParisMath.Clamp((deathTimer - DEATH_GOOD_FALLING_GEM_DURATION) / 1f / 3f, 0f, 1f);
                    if (deathTimer < DEATH_EXPLODE_DURATION)
                    {
                        deathShakeTimer -= deltaTime;
                        if (deathShakeTimer <= 0f)
                        {
                            // Shake amplitude grows from DEATH_MIN_SHAKE to DEATH_MAX_SHAKE over
                            // the first 3 s. A new random offset in [0, amplitude] on X and Y,
                            // with Z at 0, is held for DEATH_SHAKE_DURATION.
                            Vector3 currShakeValue = ParisMath.Lerp(DEATH_MIN_SHAKE, DEATH_MAX_SHAKE, ParisMath.Clamp(deathTimer / 3f, 0f, 1f));
                            deathShakeCurrentOffset = new Vector3(ParisMath.GetRandom(0f, currShakeValue.X), ParisMath.GetRandom(0f, currShakeValue.Y), 0f);
                            deathShakeTimer = DEATH_SHAKE_DURATION;
                        }
                        // Flash effect
                        deathFlashColor = new Color(Color.White, ParisMath.Clamp(deathTimer / 3f, 0f, 1f));
                        for (int i = 0; i < eyes.Count; ++i)
                        {
                            eyes[i].FlashColor = deathFlashColor;
                        }
                    }
                    else
                    {
                        // An instant white fade-out is requested until the fade state reports
                        // FadingIn or FadedIn. The jitter offset is no longer refreshed, so it
                        // keeps its last value.
                        if (ContextManager.Singleton.Fadestate != FadeState.FadingIn && ContextManager.Singleton.Fadestate != FadeState.FadedIn)
                        {
                            ContextManager.Singleton.RequestFadeOut(0f, Color.White);
                        }
                        if (ContextManager.Singleton.Fadestate == FadeState.FadedIn)
                        {
                            AudioManager.Singleton.StopSound(172);
                            deathFSM.ChangeState((byte)DeathStates.BadDeathFalling
                                );
                            // This break leaves the switch, so the position update below is
                            // skipped on the frame of the state change.
                            break;
                        }
                    }
                    // Shake during fall and during flash, but not during wait for load
                    Position = (1 - bodyFallingProgress) * deathStartShakePosition
                        + bodyFallingProgress * (InitialPosition + DEATH_FALLING_HEAD_OFFSET) + deathShakeCurrentOffset;

                    // Sweeper i is driven through bodyComponents[9 + i], so bodyComponents needs
                    // at least 9 + sweepers.Count entries, and both offset tables need at least
                    // sweepers.Count. The sweepers use the same progress as the head, so the
                    // pieces fall together.
                    for (int i = 0; i < sweepers.Count; ++i)
                    {
                        bodyComponents[9 + i].Position = (1 - bodyFallingProgress) *
                            (InitialPosition + SWEEPER_OFFSETS[i] + DEATH_START_STATE_SWEEPER_EXTRA_OFFSET) +
                            bodyFallingProgress * (InitialPosition + SWEEPER_OFFSETS[i] + DEATH_FALLING_STATE_EXTRA_OFFSETS[i]) + deathShakeCurrentOffset;
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }
        #endregion
        #region Bad Death Gwarlock Fall
        /// <summary>
        /// Resets the visuals to the fallen pose, then plays out a timed sequence. It fades in,
        /// starts a slow gravity fall at 2 s, shakes the camera until 3.2 s and fades to black at 9
        /// s. It stops sounds at 12 s and switches to the bad-ending cutscene once the fade
        /// finishes.
        /// </summary>
        private void DeathStateBadDeathFalling(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // For accurate eye visual
                    deathTimer = 0f;
                    // Clearing the eye flash to transparent removes the white tint left by the
                    // explode state.
                    deathFlashColor = Color.Transparent;
                    for (int i = 0; i < eyes.Count; ++i)
                    {
                        eyes[i].FlashColor = deathFlashColor;
                    }
                    // Reset head & sucker ports positionings
                    introGemHoverActive = false;
                    introGemAnimator.CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.Ghostgem;
                    animators[1].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GwarlockgemIdle;
                    animators[9].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GwarlockhandDying;
                    // Snaps the head and sweepers to the end points of the explode-state lerp.
                    Position = InitialPosition + DEATH_FALLING_HEAD_OFFSET;
                    for (int i = 0; i < sweepers.Count; ++i)
                    {
                        bodyComponents[9 + i].Position = InitialPosition + SWEEPER_OFFSETS[i] + DEATH_FALLING_STATE_EXTRA_OFFSETS[i];
                    }
                    introGemAnimator.SetPosition(Position);
                    deathScreenShakeTimer = 0f;
                    AudioManager.Singleton.PlaySound((int)SndID.MegwarlockEndAmbianceMysticBeam);
                    break;
                case FSM.StateStep.Logic:
                    // The intro gem is made visible and placed at the body position every frame,
                    // so it follows the body once gravity moves it.
                    introGemAnimator.Visible = true;
                    introGemPosition = Position;
                    float prevDeathTimer = deathTimer;
                    deathTimer += deltaTime;
                    HandleDeathHandShake(deltaTime);


                    // At 1 s a 2 s fade-in is requested, taking the screen back from the white
                    // fade set up in the explode state.
                    if (prevDeathTimer < 1f && deathTimer >= 1f)
                    {
                        ContextManager.Singleton.RequestFadeIn(2f);
                    }
                    if (prevDeathTimer < 2f && deathTimer >= 2f)
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.ScriptedBadEnding01);
                    }
                    if (prevDeathTimer < 2f && deathTimer >= 2f)
                    {
                        // Acceleration and max speed are 5% of the player's gravity values, and
                        // speed is zeroed so each piece, the main body and every sweeper
                        // component, starts falling from rest.
                        float fallAccelerationFactor = 0.05f;
                        for (int i = 0; i < sweepers.Count; ++i)
                        {
                            bodyComponents[9 + i].Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL * fallAccelerationFactor;
                            bodyComponents[9 + i].Displacement.Speed = Vector3.Zero;
                            bodyComponents[9 + i].Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX * fallAccelerationFactor;
                        }
                        BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL * fallAccelerationFactor;
                        BodyComponent.Displacement.Speed = Vector3.Zero;
                        BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX * fallAccelerationFactor;
                    }

                    deathScreenShakeTimer -= deltaTime;
                    // A 3x3 camera shake pulses every 0.06 s, only while deathTimer is under 3.2
                    // s.
                    if (deathScreenShakeTimer < 0f && deathTimer < 3.2f)
                    {
                        Scene2d.Active.ApplyGeneralCameraShake(new Vector2(3, 3), 0.06f);
                        deathScreenShakeTimer = 0.06f;
                    }
                    if (deathTimer >= 9f && prevDeathTimer < 9f)
                    {
                        ContextManager.Singleton.RequestFadeOut(DEATH_GOOD_FALLING_GEM_DURATION, Color.Black);
                    }
                    if (deathTimer >= 12f && prevDeathTimer < 12f)
                    {
                        AudioManager.Singleton.StopAllSounds(false);
                    }
                    // From 12.5 s the switch waits until the black fade reports FadedIn. The
                    // bounty is set to BountyD only when no bounty type is set yet.
                    if (deathTimer >= 12.5f && ContextManager.Singleton.Fadestate == FadeState.FadedIn)
                    {
                        if (GameInfo.Singleton.BountyType == BountyTypes.None)
                        {
                            GameInfo.Singleton.ResetBounty(BountyTypes.BountyD);
                        }
                        //Death context
                        ContextManager.Singleton.RequestFadeIn(0f);
                        ((GameContextManager)ContextManager.Singleton).SetLoadingCutscene(GameLoadingCutscene.Standard);
                        // The cutscene context is named by its assembly-qualified type name.
                        // Moving to DeathFinished right after stops this branch from running again
                        // on later frames.
                        ContextManager.Singleton.SwitchToContext(typeof(BadEndingCutsceneLauncher).AssemblyQualifiedName, 0f, Color.Black);
                        deathFSM.ChangeState((byte)DeathStates.DeathFinished);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }
        #endregion
        #region Good death falling
        /// <summary>
        /// Smashes the gem, hides the boss and keepers, and drops an intro gem along a curve with a
        /// small bounce. At the same time a normal Gwarlock sprite falls and plays its impact
        /// animation. It ends once both have landed and settled.
        /// </summary>
        private void DeathStateGoodDeathFalling(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    for (int i = 0; i < 6; ++i)
                    {
                        keeperAnimators[i].Visible = false;
                    }
                    //Smash animation
                    GameObjectPoolManager.Singleton.SpawnObject(GEM_SMASH_EFFECT, Position + GEM_CENTER_OFFSET, true, true);

                    deathTimer = 0f;
                    deathGemBounceTimer = 0f;

                    Position = InitialPosition;
                    // Just in case - hide self also
                    Animator.Visible = false;
                    animators[2].Visible = false;
                    for (int i = 0; i < sweepers.Count; ++i)
                    {
                        // Sweeper visuals use animators[9 + i], the same index range as their body
                        // components.
                        animators[9 + i].Visible = false;
                    }
                    // Hide gem
                    animators[1].Visible = false;
                    // Show intro gem
                    introGemHoverActive = false;
                    introGemAnimator.Visible = true;
                    // The intro gem is shown in place of the hidden real gem, starting at
                    // InitialPosition.
                    introGemPosition = InitialPosition;

                    AudioManager.Singleton.PlaySound(172);
                    AudioManager.Singleton.PlaySound((int)SndID.MegwarlockGemFalling);
                    AudioManager.Singleton.PlaySound((int)SndID.MegwarlockAmbianceMystic02);
                    AudioManager.Singleton.PlaySound((int)SndID.RumbleLoop);
                    AudioManager.Singleton.PlaySound(177);

                    // Gwarlock falling
                    normalGwarlockAnimator.Visible = true;
                    normalGwarlockAnimator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockFalling;
                    normalGwarlockAnimator.SetPosition(InitialPosition + DEATH_GOOD_FALLING_GWARLOCK_OFFSET);
                    break;
                case FSM.StateStep.Logic:
                    float prevDeathTimer = deathTimer;
                    deathTimer += deltaTime;
                    //Intro gem visible, real gem hidden
                    animators[1].Visible = false;

                    // From 0.5 s a 1 s fade-in is requested, unless the fade state reports
                    // FadingOut or FadedOut.
                    if (deathTimer >= 0.5f && ContextManager.Singleton.Fadestate != FadeState.FadingOut
                        && ContextManager.Singleton.Fadestate != FadeState.FadedOut)
                    {
                        ContextManager.Singleton.RequestFadeIn(1f);
                    }

                    float gemShakeFallingState = ParisMath.Clamp((prevDeathTimer - 0.5f) / DEATH_GOOD_FALLING_GEM_DURATION, 0f, 1f);
                    // The gem moves from 0.5 s for DEATH_GOOD_FALLING_GEM_DURATION, clamped to [0,
                    // 1].
                    float gemMovePosition = ParisMath.Clamp((deathTimer - 0.5f) / DEATH_GOOD_FALLING_GEM_DURATION, 0f, 1f);
                    // The same control point, 45 units right of the landing offset and 800 units
                    // down in Y, is used at both ends of the Catmull-Rom. The spline therefore
                    // runs from InitialPosition at t = 0 to InitialPosition +
                    // DeathGoodGemLandOffset at t = 1, bending with that point.
                    Vector2 introGemBetweenPoint = (InitialPosition + new Vector3(DeathGoodGemLandOffset.X + 45, +800f, 0f)).ToVector2();
                    // Intro gem
                    float prevBounceTimer = deathGemBounceTimer;
                    if (gemMovePosition >= 1)
                    {
                        deathGemBounceTimer += deltaTime;
                    }
                    // After landing, the bounce timer runs, and sin(progress * pi) * 5 shifts the
                    // gem by up to 5 units in -Y. The shift peaks at 0.25 s and is back to 0 at
                    // 0.5 s.
                    float gemBounceProgress = ParisMath.Clamp(deathGemBounceTimer / 0.5f, 0f, 1f);
                    introGemPosition = Vector2.CatmullRom(introGemBetweenPoint, InitialPosition.ToVector2(),
                        (InitialPosition + DeathGoodGemLandOffset).ToVector2(), introGemBetweenPoint, gemMovePosition).ToVector3()
                        - Vector3.UnitY * (float)Math.Sin(gemBounceProgress * Math.PI) * 5f;

                    // Sparkle emitter movement
                    if (introGemAnimator.Visible)
                    {
                        introGemSparkleEmitter.Position = introGemPosition;
                        introGemSparkleEmitter.Tick(deltaTime);
                    }

                    // When the bounce timer crosses 0.8 s, the intro gem is hidden once and a
                    // pooled gem object is spawned at its exact position.
                    if (prevBounceTimer < 0.8f && deathGemBounceTimer >= 0.8f)
                    {
                        introGemAnimator.Visible = false;
                        GameObjectPoolManager.Singleton.SpawnObject("Enemy\\Boss\\BossGwarlockFinalGem", introGemPosition, true, true);
                    }

                    //Gwarlock falling
                    float gwarlockShakeFallingState = ParisMath.Clamp((prevDeathTimer - 0.5f) / DEATH_GOOD_FALLING_GWARLOCK_DURATION, 0f, 1f);
                    // The Gwarlock sprite lerps linearly from its falling offset to
                    // DeathGoodGwarlockLandOffset over DEATH_GOOD_FALLING_GWARLOCK_DURATION,
                    // starting at 0.5 s.
                    float gwarlockMovePosition = ParisMath.Clamp((deathTimer - 0.5f) / DEATH_GOOD_FALLING_GWARLOCK_DURATION, 0f, 1f);
                    normalGwarlockAnimator.SetPosition((1 - gwarlockMovePosition) * (InitialPosition + DEATH_GOOD_FALLING_GWARLOCK_OFFSET)
                         + gwarlockMovePosition * (InitialPosition + DeathGoodGwarlockLandOffset));
                    normalGwarlockAnimator.HorizontalFlipped = true;
                    // The previous-frame progress is still under 1 while the current one has
                    // reached 1 only on the landing frame. The animation checks also keep the
                    // impact animation from being restarted.
                    if (gwarlockShakeFallingState < 1 && gwarlockMovePosition >= 1
                        && normalGwarlockAnimator.CurrentAnimation != (int)Sp_boss_gwarlockAnimList.GwarlockIdle
                        && normalGwarlockAnimator.CurrentAnimation != (int)Sp_boss_gwarlockAnimList.GwarlockDefeatedimpact)
                    {
                        normalGwarlockAnimator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockDefeatedimpact;
                        AudioManager.Singleton.PlaySound(128); // one time sound of gwarlock getting destroyed
                    }
                    //Back to normal idle
                    if (normalGwarlockAnimator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockDefeatedimpact && normalGwarlockAnimator.Finished)
                    {
                        normalGwarlockAnimator.CurrentAnimation = (int)Sp_boss_gwarlockAnimList.GwarlockIdle;
                    }

                    // deathFinished is raised as soon as the gem is 90% of the way and the
                    // Gwarlock has landed, before the state actually changes.
                    if (gemMovePosition >= 0.9f && gwarlockMovePosition >= 1f)
                    {
                        deathFinished = true;
                    }
                    // The state ends only when the gem has landed, finished its 0.5 s bounce and
                    // been swapped at 0.8 s, and the Gwarlock has gone back to idle after the
                    // impact.
                    if (gemMovePosition >= 1 && gwarlockMovePosition >= 1f && gemBounceProgress >= 1f
                        && deathGemBounceTimer >= 0.8f && normalGwarlockAnimator.CurrentAnimation == (int)Sp_boss_gwarlockAnimList.GwarlockIdle)
                    {
                        deathFSM.ChangeState((byte)DeathStates.DeathFinished);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }
        #endregion
        #region Death Finished
        /// <summary>
        /// On entry, sets the bounty when none is set, restores the camera, sets the cutscene
        /// camera speeds, and points each player's camera back at that player for 2 s. Logic
        /// restarts sound 172 whenever it is not playing, for as long as this state is active.
        /// </summary>
        private void DeathStateDeathFinished(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    if (GameInfo.Singleton.BountyType == BountyTypes.None)
                    {
                        GameInfo.Singleton.ResetBounty(BountyTypes.BountyD);
                    }
                    SendMessageAll((int)MessageType.CameraRestore, null);

                    SendMessageAll((int)MessageType.CutsceneCameraSetMovementSettings,
                        new CutsceneCameraSetMovementSettingsMessageInfo()
                        {
                            MinSpeed = 30.0f,
                            MaxSpeed = 30.0f,
                            Accel = 60f
                        });
                    // The cast throws InvalidCastException if the scene's spawner is not a
                    // PlayerSpawner.
                    PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                    for (int i = 0; i < spawner.Players.Count; ++i)
                    {
                        Player currPlayer = spawner.Players[i];
                        SendMessage(currPlayer, (int)MessageType.CutsceneCameraOverrideTarget,
                            new CutsceneCameraOverrideTargetMessageInfo()
                            {
                                CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET,
                                Target = currPlayer,
                                OverrideDuration = 2f,
                                DeadZone = GameCamera2d.CAMERA_DEAD_ZONE
                            });
                    }
                    deathFinished = true;
                    break;
                case FSM.StateStep.Logic:
                    if (!AudioManager.Singleton.IsSoundPlaying(172))
                    {
                        AudioManager.Singleton.PlaySound(172);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }
        #endregion
        #endregion
    }
}
