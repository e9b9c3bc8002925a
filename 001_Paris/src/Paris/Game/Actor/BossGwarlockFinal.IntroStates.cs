/*
 * Plays the boss's scripted intro as a chain of FSM states, then runs its death sequence. Each
 * intro state resets introTimer in Init. Each Tick turns elapsed time into clamped 0–1 ratios and
 * uses them to blend the head and body components 9 and 10 between offsets from InitialPosition.
 * The state changes once its durations have passed. introHoverTimer is not reset in each state, so
 * the cosine bob of the bodies carries on from state to state. The dead state shuts the fight down
 * in Init, then starts the nested deathFSM, which its Tick and Render steps drive.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.System.FSM;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Game.Effects;
using Paris.Game.Actor.Objects;
using Paris.Game.Actor.Projectiles;
using Paris.AnimationData;


namespace Paris.Game.Actor
{
	/// <summary>
	/// Gwarlock 'The Stream Snorkeler' Boss final encounter
	/// </summary>
	public partial class BossGwarlockFinal : Enemy, IObjectWithMultipleBodyComponents
	{
#region State: StateIntroLeanDown

		/// <summary>
		/// State: Intro Lean Down state init
		/// </summary>
		private void StateIntroLeanDown(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					UpdatePriority();
					// The delays below are measured from entering this state. introHoverTimer is
					// left running so the bob does not jump.
					this.introTimer = 0;
				break;


				case FSM.StateStep.Tick:
					// The previous time lets the sound fire once, on the tick that crosses the
					// delay. With a 0.5 s delay and ticks at 0.48 then 0.51, it plays once; on the
					// next tick the old value is already 0.51.
					float oldIntroTimer = this.introTimer;

					this.introTimer += deltaTime;
					this.introHoverTimer += deltaTime;

					// The sparkle emitter is moved to the gem before each tick so its particles
					// follow the gem.
					this.introGemSparkleEmitter.Position = this.introGemPosition;
					this.introGemSparkleEmitter.Tick(deltaTime);

					if (oldIntroTimer < IntroGwarlockLeanDownDelay && this.introTimer >= IntroGwarlockLeanDownDelay)
					{
						AudioManager.Singleton.PlaySound((int)SndID.MegwarlockMvtGrabbedCloserLook, -1);
					}

					// The ratio is 0 until the delay ends and reaches 1 after the lean duration.
					// Sine easing then makes the motion fast at first and slow at the end; for
					// example, a linear 0.5 becomes sin(π/4) ≈ 0.71.
					float leanDownRatio = ParisMath.Clamp((this.introTimer - IntroGwarlockLeanDownDelay)/IntroGwarlockLeanDownDuration, 0, 1.0f);
					leanDownRatio = (float)Math.Sin(leanDownRatio * Math.PI/2);
					// endRatio only starts once the lean is complete. It ramps over the speak
					// duration and removes the extra crusher overshoot, giving an
					// overshoot-then-settle motion.
					float endRatio = ParisMath.Clamp((this.introTimer - IntroGwarlockLeanDownDelay - IntroGwarlockLeanDownDuration)/IntroGwarlockSpeakDurationRadio, 0, 1);

					Vector3 headOffset = this.InitialPosition + IntroGwarlockAppearOffset;
					// The head peaks at half the lean offset plus the extra offset, then settles
					// at half the lean offset. With example values 4 and 1, it reaches 3 and then
					// settles at 2; the body offset reaches 5 and settles at 4.
					float crusherOffset = leanDownRatio * (IntroGwarlockLeanDownOffset*1.0f/2 + IntroGwarlockAdditionalCrusherOffset ) - endRatio * IntroGwarlockAdditionalCrusherOffset;
					float smasherOffset = leanDownRatio * (IntroGwarlockLeanDownOffset + IntroGwarlockAdditionalCrusherOffset) - endRatio * IntroGwarlockAdditionalCrusherOffset;

					SetHeadPosition(headOffset + crusherOffset * -Vector3.UnitY);

					// The two bodies move on mirrored diagonals, (1,1,0) and (1,-1,0). (1 − cos
					// 3t)/2 runs from 0 to 1 with a period of about 2.09 s and bobs each body down
					// by up to IntroBoatHoverOffset. Multiplying by (1 − leanDownRatio) fades the
					// bob out as the lean completes.
					bodyComponents[9].Position = (headOffset + SWEEPER_OFFSETS[0] + smasherOffset * new Vector3(1,1,0) + (1 - leanDownRatio) * Vector3.UnitY * -IntroBoatHoverOffset * (float)(-Math.Cos(this.introHoverTimer * 3) + 1) * 0.5f);
					bodyComponents[10].Position = (headOffset + SWEEPER_OFFSETS[1] + smasherOffset * new Vector3(1,-1,0) + (1 - leanDownRatio) * Vector3.UnitY * -IntroBoatHoverOffset * (float)(-Math.Cos(this.introHoverTimer * 3) + 1) * 0.5f);


					HandleIntroLaugh(deltaTime);

					// The mouth only returns to idle after half the post-wait, and only on the
					// tick where animator 2 has just wrapped to frame 0, so the switch lands on a
					// frame boundary. The last test stops it restarting the animation every tick.
					if (this.introTimer >= IntroGwarlockLeanDownDelay + IntroGwarlockLeanDownDuration + IntroGwarlockLeanDownPostWaitDuration/2 && animators[2].HasJustChangedFrame && animators[2].CurrentFrameID == 0 && animators[2].CurrentAnimation != (int)Sp_boss_gwarlockfinalAnimList.GwarlockmouthnormalIdle)
					{
						animators[2].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GwarlockmouthnormalIdle;
					}
					
					// The exit sets the idle mouth again in case no frame boundary came in time.
					// It zeroes the hover timer so the next bob starts at cos(0) = 1, which gives
					// zero offset.
					if (leanDownRatio >= 1 && endRatio >= 1 && this.introTimer >= IntroGwarlockLeanDownDelay + IntroGwarlockLeanDownDuration + IntroGwarlockLeanDownPostWaitDuration)
					{
						animators[2].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GwarlockmouthnormalIdle;
						this.introHoverTimer = 0;
						this.fsm.ChangeState((byte)BODY_COUNT);
					}
				break;
			}
		}
#endregion

#region State: StateIntroGrabGem

		/// <summary>
		/// State: Intro Grab Gem state init
		/// </summary>
		private void StateIntroGrabGem(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					// The gem grab is timed from entering this state, separately from the lean.
					this.introTimer = 0;
					AudioManager.Singleton.PlaySound((int)SndID.MegwarlockGrowl, -1);
				break;


				case FSM.StateStep.Tick:
					this.introTimer += deltaTime;

					// Sparkles only run while the gem is shown; the gem is hidden once the grab
					// completes.
					if (this.introGemAnimator.Visible)
					{
						this.introGemSparkleEmitter.Position = this.introGemPosition;
						this.introGemSparkleEmitter.Tick(deltaTime);
					}

					float grabRatio = ParisMath.Clamp(this.introTimer/IntroGwarlockGrabGemDuration, 0, 1);
					grabRatio = (float)Math.Sin(grabRatio * Math.PI/2);
					float endRatio = ParisMath.Clamp((this.introTimer - IntroGwarlockGrabGemDuration)/IntroGwarlockSpeakDurationRadio, 0, 1);

					Vector3 headPosition = this.InitialPosition + IntroGwarlockAppearOffset;
					// At grabRatio 0 the head offset equals the settled lean value, half the lean
					// offset, so it carries on without a jump. It then blends to the extra offset,
					// and endRatio removes that, leaving the head back at the appear position.
					float headCrusherOffset = (1-grabRatio) * IntroGwarlockLeanDownOffset * 1.0f/2 + grabRatio * IntroGwarlockAdditionalCrusherOffset - endRatio * IntroGwarlockAdditionalCrusherOffset;
					float headBodyOffset = (1-grabRatio) * IntroGwarlockLeanDownOffset + grabRatio * IntroGwarlockAdditionalCrusherOffset - endRatio * IntroGwarlockAdditionalCrusherOffset;

					// This start point equals the settled position of body 10 in the lean, where
					// the bob has faded to zero. The hand therefore starts where it was left.
					Vector3 secondHandStartPosition = headPosition + SWEEPER_OFFSETS[1] + IntroGwarlockLeanDownOffset * new Vector3(1,-1,0);
					Vector3 secondHandEndPosition = InitialPosition + IntroGemEndOffset + IntroGwarlockGrabRightHandOffset;
					Vector3 secondHandDirection = (Vector3.Normalize((secondHandEndPosition - secondHandStartPosition)));
					
					SetHeadPosition(headPosition + headCrusherOffset * -Vector3.UnitY);
					// This state never advances introHoverTimer, so the bob term keeps the value
					// the timer had on entry.
					bodyComponents[9].Position = (headPosition + SWEEPER_OFFSETS[0] + headBodyOffset * new Vector3(1,1,0) + Vector3.UnitY * -IntroBoatHoverOffset * (float)(-Math.Cos(this.introHoverTimer * 3) + 1) * 0.5f);
					// The hand travels 2 units past the grab point along its direction of travel,
					// then endRatio pulls it back those 2 units so it settles on the grab point.
					bodyComponents[10].Position = (1 - grabRatio) * secondHandStartPosition + grabRatio * (secondHandEndPosition + 2 * secondHandDirection) - endRatio * 2 * secondHandDirection;


					// Checking the current animation makes the fist switch and both sounds happen
					// once, on the first tick the grab completes.
					if (grabRatio >= 1)
					{
						introGemAnimator.Visible = false;
						if (animators[10].CurrentAnimation != (int)Sp_boss_gwarlockfinalAnimList.GwarlockhandFist)
						{
							animators[10].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GwarlockhandFist;
							AudioManager.Singleton.PlaySound((int)SndID.MegwarlockGrabGem, -1);
							AudioManager.Singleton.StopSound((int)SndID.MegwarlockGemFalling);
						}
					}

					// Leaving needs both the post-wait and a fully settled overshoot.
					if (this.introTimer >= IntroGwarlockGrabGemDuration + IntroGwarlockGrabGemPostWaitDuration && endRatio >= 1)
					{
						this.fsm.ChangeState((byte)BossGwarlockFinalStates.IntroRaiseHandUp);
					}
				break;
			}
		}
#endregion

#region State: StateIntroRaiseHandUp

		/// <summary>
		/// State: Intro Raise Hand Up state init
		/// </summary>
		private void StateIntroRaiseHandUp(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					AudioManager.Singleton.PlaySound((int)SndID.Megwarlock1stHandMvt, -1);
					this.introTimer = 0;
				break;


				case FSM.StateStep.Tick:
					this.introTimer += deltaTime;

					// Unlike the earlier states, this ratio is linear, with no sine easing.
					float raiseRatio = ParisMath.Clamp(this.introTimer/IntroGwarlockRaiseHandUpDuration, 0, 1);
					float endRatio = ParisMath.Clamp((this.introTimer - IntroGwarlockRaiseHandUpDuration)/IntroGwarlockSpeakDurationRadio, 0, 1);

					Vector3 headPosition = this.InitialPosition + IntroGwarlockAppearOffset;
					// The head overshoots by 2 units and settles at
					// IntroGwarlockRaiseHandUpOffset. With an example offset of 3, it reaches 5
					// when the raise ends and settles at 3.
					float offsetY = raiseRatio * (IntroGwarlockRaiseHandUpOffset + 2) - endRatio * 2;
					
					SetHeadPosition(headPosition + Vector3.UnitY * offsetY);
					// Body 9 blends from below the appear position to its rest offset from
					// InitialPosition while still bobbing.
					bodyComponents[9].Position = (1 - raiseRatio) * (headPosition + SWEEPER_OFFSETS[0]) + raiseRatio * (this.InitialPosition + SWEEPER_OFFSETS[0]) + Vector3.UnitY * -IntroBoatHoverOffset * (float)(-Math.Cos(this.introHoverTimer * 3) + 1) * 0.5f;
					// Body 10 moves by the same offsetY as the head but in the opposite direction,
					// holding the gem point mirrored against the head.
					bodyComponents[10].Position = InitialPosition + IntroGemEndOffset + IntroGwarlockGrabRightHandOffset + -Vector3.UnitY * offsetY;
					// The timer advances after the positions are set, so this tick's bob uses the
					// previous value.
					this.introHoverTimer+= deltaTime;

					if (this.introTimer >= IntroGwarlockRaiseHandUpDuration + IntroGwarlockRaiseHandUpPostWaitDuration && endRatio >= 1)
					{
						this.fsm.ChangeState((byte)BossGwarlockFinalStates.IntroDropHandDown);
					}
				break;
			}
		}
#endregion

#region State: StateIntroDropHandDown

		/// <summary>
		/// State: Intro Drop Hand Down state init
		/// </summary>
		private void StateIntroDropHandDown(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					AudioManager.Singleton.PlaySound((int)SndID.Megwarlock2stHandMvt, -1);
					this.introTimer = 0;
				break;


				case FSM.StateStep.Tick:
					this.introTimer += deltaTime;
					this.introHoverTimer += deltaTime;

					float dropHandDownRatio = ParisMath.Clamp(this.introTimer/IntroGwarlockDropHandDownDuration, 0, 1);

					Vector3 headRestPosition = this.InitialPosition + IntroGwarlockAppearOffset;
					// The head starts at RaiseHandUpOffset, the settled value of the raise, and
					// descends by IntroGwarlockDropHandDownOffset. Body 10 mirrors this by rising
					// by the same amount.
					SetHeadPosition(headRestPosition + Vector3.UnitY * IntroGwarlockRaiseHandUpOffset + dropHandDownRatio * -Vector3.UnitY * IntroGwarlockDropHandDownOffset);
					bodyComponents[9].Position = (InitialPosition + SWEEPER_OFFSETS[0] + Vector3.UnitY * -IntroBoatHoverOffset * (float)(-Math.Cos(this.introHoverTimer * 3) + 1) * 0.5f);
					bodyComponents[10].Position = (InitialPosition + IntroGemEndOffset + IntroGwarlockGrabRightHandOffset - Vector3.UnitY * IntroGwarlockRaiseHandUpOffset + Vector3.UnitY * dropHandDownRatio * IntroGwarlockDropHandDownOffset);

					// There is no post-wait here; the next state begins as soon as the drop ends.
					if (this.introTimer >= IntroGwarlockDropHandDownDuration)
					{
						this.fsm.ChangeState((byte)BossGwarlockFinalStates.IntroLiftGem);
					}
				break;
			}
		}
#endregion

#region State: StateIntroLiftGem

		/// <summary>
		/// State: Intro Lift Gem state init
		/// </summary>
		private void StateIntroLiftGem(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					this.introTimer = 0;
				break;


				case FSM.StateStep.Tick:
					this.introTimer += deltaTime;
					this.introHoverTimer += deltaTime;

					float liftGemRatio = ParisMath.Clamp(this.introTimer/IntroGwarlockLiftGemDuration, 0, 1);

					Vector3 headClosedPosition = this.InitialPosition + IntroGwarlockAppearOffset;
					// The head continues from where the drop ended and rises by
					// IntroGwarlockLiftGemHeadOffset plus one unit.
					SetHeadPosition(headClosedPosition + Vector3.UnitY * IntroGwarlockRaiseHandUpOffset - Vector3.UnitY * IntroGwarlockDropHandDownOffset + liftGemRatio * Vector3.UnitY * (IntroGwarlockLiftGemHeadOffset + 1));
					bodyComponents[9].Position = (InitialPosition + SWEEPER_OFFSETS[0] + Vector3.UnitY * -IntroBoatHoverOffset * (float)(-Math.Cos(this.introHoverTimer * 3) + 1) * 0.5f);
					// Body 10 moves down by the right-hand lift offset plus
					// IntroGwarlockAdditionalSmasherOffset. The smash state then takes the extra
					// offset back.
					bodyComponents[10].Position = (InitialPosition + IntroGemEndOffset + IntroGwarlockGrabRightHandOffset - Vector3.UnitY * IntroGwarlockRaiseHandUpOffset + Vector3.UnitY * IntroGwarlockDropHandDownOffset + liftGemRatio * -Vector3.UnitY * (IntroGwarlockLiftGemRightHandOffset + IntroGwarlockAdditionalSmasherOffset));
					if (this.introTimer >= IntroGwarlockLiftGemDuration)
					{
						this.fsm.ChangeState((byte)BossGwarlockFinalStates.IntroSmashGem);
					}
				break;
			}
		}
#endregion

#region State: StateIntroSmashGem

		/// <summary>
		/// State: Intro Smash Gem state init
		/// </summary>
		private void StateIntroSmashGem(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					this.introTimer = 0;
					// introBounceTimer drives the hand bounce from the start of the state.
					// introTimer stays at 0 until the facepalm has happened.
					introBounceTimer = 0;
					introFacePalmed = false;
					this.animators[10].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GwarlockhandFacepalm;
				break;


				case FSM.StateStep.Tick:
					introBounceTimer += deltaTime;
					this.introHoverTimer += deltaTime;

					// The bounce always lasts 0.1 s. Over that time body 10 rises by
					// IntroGwarlockAdditionalSmasherOffset, ending at the lift pose minus only the
					// right-hand lift offset.
					float smashGemRatio = ParisMath.Clamp(introBounceTimer/0.1f, 0, 1);

					Vector3 headRestPosition = this.InitialPosition + IntroGwarlockAppearOffset;
					SetHeadPosition(headRestPosition + Vector3.UnitY * IntroGwarlockRaiseHandUpOffset - Vector3.UnitY * IntroGwarlockDropHandDownOffset + Vector3.UnitY * (IntroGwarlockLiftGemHeadOffset + 1));
					
					bodyComponents[9].Position = (InitialPosition + SWEEPER_OFFSETS[0] + Vector3.UnitY * -IntroBoatHoverOffset * (float)(-Math.Cos(this.introHoverTimer * 3) + 1) * 0.5f);
					bodyComponents[10].Position = (InitialPosition + IntroGemEndOffset + IntroGwarlockGrabRightHandOffset - Vector3.UnitY * IntroGwarlockRaiseHandUpOffset + Vector3.UnitY * IntroGwarlockDropHandDownOffset + -Vector3.UnitY * (IntroGwarlockLiftGemRightHandOffset + IntroGwarlockAdditionalSmasherOffset) + Vector3.UnitY * smashGemRatio * IntroGwarlockAdditionalSmasherOffset);

					// The facepalm flag makes the reveal, sounds, flash, effect and platform
					// summon happen once, on the first tick after the facepalm animation finishes.
					if (animators[10].Finished && !introFacePalmed)
					{
						introFacePalmed = true;
						introEyeAnimator.Visible = false;
						for (int i = 0; i < this.eyes.Count; i++)
						{
							eyes[i].Animator.Visible = true;
						}
						animators[1].Visible = true;
						AudioManager.Singleton.PlaySound((int)SndID.MegwarlockSlapFace, -1);
						AudioManager.Singleton.StopSound(172);
						AudioManager.Singleton.PlaySound((int)SndID.MegwarlockLaugh, -1);
						Scene2d.Active.ApplyPlayfieldFlash(Playfield.FlashLayers.Background, Color.White, Color.White, 0, IntroGemShardFlashDuration, 2);
						// The hand position at that moment is the origin for both the smash effect
						// and the platform summon.
						Vector3 pos =  this.bodyComponents[10].Position;
						ParticlePattern smashEffect = GameObjectPoolManager.Singleton.SpawnObject(GEM_SMASH_EFFECT, pos, true, true) as ParticlePattern;
						smashEffect.SetPriorityOverride(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.BackgroundDetail7));
						// The platform summon lasts as long as the background flash.
						this.SendMessageAll(MessageType.PlatformsSummon, new PlatformsSummonMessageInfo{Origin = pos, Duration = IntroGemShardFlashDuration});
					}
					
					// The post-wait is timed from the facepalm rather than from entering the
					// state, and leaving also needs the bounce to be complete.
					if (this.introFacePalmed)
					{
						this.introTimer += deltaTime;
						if (this.introTimer >= IntroGwarlockSmashGemPostWaitDuration && smashGemRatio >= 1)
						{
							animators[10].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GwarlockhandIdle;
							this.fsm.ChangeState((byte)BossGwarlockFinalStates.IntroRelease);
						}
					}
				break;
			}
		}
#endregion

#region State: StateIntroRelease

		/// <summary>
		/// State: Intro Release state init
		/// </summary>
		private void StateIntroRelease(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					// introTimer is reset so the release is timed from entering this state.
					this.UpdatePriority();
					this.introTimer = 0;
				break;


				case FSM.StateStep.Tick:
					
					float oldIntroTime = this.introTimer;

					this.introTimer += deltaTime;
					this.introHoverTimer += deltaTime;

					float releaseBodyRatio = ParisMath.Clamp(this.introTimer/IntroGwarlockReleaseDuration, 0, 1);

					if (releaseBodyRatio < 1)
					{
						Vector3 headAppearPosition = this.InitialPosition + IntroGwarlockAppearOffset;
						// The head blends linearly from the raised, dropped and lifted pose back
						// to InitialPosition.
						SetHeadPosition((1 - releaseBodyRatio) * (headAppearPosition + Vector3.UnitY * IntroGwarlockRaiseHandUpOffset - Vector3.UnitY * IntroGwarlockDropHandDownOffset + Vector3.UnitY * IntroGwarlockLiftGemHeadOffset) + releaseBodyRatio * (this.InitialPosition));
						
						bodyComponents[9].Position = (InitialPosition + SWEEPER_OFFSETS[0] + Vector3.UnitY * -IntroBoatHoverOffset * (float)(-Math.Cos(this.introHoverTimer * 3) + 1) * 0.5f);
						// Body 10 starts at the settled smash pose and blends to its normal rest
						// offset from InitialPosition.
						bodyComponents[10].Position = (1 - releaseBodyRatio) * (InitialPosition + IntroGemEndOffset + IntroGwarlockGrabRightHandOffset - Vector3.UnitY * IntroGwarlockRaiseHandUpOffset + Vector3.UnitY * IntroGwarlockDropHandDownOffset - Vector3.UnitY * IntroGwarlockLiftGemRightHandOffset) + releaseBodyRatio * (InitialPosition + SWEEPER_OFFSETS[1]);
					}
					else
					{
						// Once the release completes, each tick hands body movement to
						// UpdateInactiveSweeperMovement and marks the boss ready for battle.
						UpdateInactiveSweeperMovement(deltaTime);
						isReadyForBattle = true;
						for (int i = 0; i < sweepers.Count; i++)
						{
							// Each sweeper's tint rises by BACKGROUND_TINT_FADE_IN_SPEED per
							// second, clamped to 1, and the sweeper turns Inactive once the tint
							// passes 0.5. For example, from 0 at speed 2, that takes 0.25 s.
							this.bodyBackgroundTints[9 + i] = ParisMath.Clamp(this.bodyBackgroundTints[9 + i] + deltaTime * BACKGROUND_TINT_FADE_IN_SPEED, 0, 1);
							if (bodyBackgroundTints[9 + i] > 0.5f)
							{
								this.sweepers[i].State = SubAttackState.Inactive;
							}
						}
					}

					// Comparing the old and new time sends the hide message exactly once, halfway
					// through the post-wait.
					if (this.introTimer >= IntroGwarlockReleaseDuration + IntroGwarlockReleasePostWaitDuration/2 && oldIntroTime < IntroGwarlockReleaseDuration + IntroGwarlockReleasePostWaitDuration/2)
					{
						this.SendMessageAll(MessageType.BossPlatformHide, null);
					}

					// At the end, the cutscene stops, the camera follows cameraHint for
					// IntroCameraTrackDuration and the platforms start moving. SuperMagnetMode is
					// cleared on every non-null player.
					if (this.introTimer >= IntroGwarlockReleaseDuration + IntroGwarlockReleasePostWaitDuration)
					{
						this.SendMessageAll(MessageType.CutsceneStop, null);
						this.SendMessageAll(MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo{Target = this.cameraHint, CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET, OverrideDuration = IntroCameraTrackDuration});
						this.SendMessageAll(MessageType.CutsceneCameraSetMovementSettings, new CutsceneCameraSetMovementSettingsMessageInfo{MinSpeed = GameCamera2d.CUTSCENE_MIN_SPEED_X, MaxSpeed = GameCamera2d.CUTSCENE_MAX_SPEED_X, Accel = GameCamera2d.CUTSCENE_ACCEL_X});
						this.SendMessageAll(MessageType.PlatformsStartMoving, null);
						List<Player> players = ((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players;
						foreach (Player player in players)
						{
							if (player != null)
							{
								player.SuperMagnetMode = false;
							}
						}
						for (int i = 0; i < this.eyes.Count; i++)
						{
							eyes[i].DisableEye = false;
							// The eyes are enabled, then invalidated in the collision manager so
							// their collision state is refreshed.
							Scene2d.Active.CollisionManager.InvalidateGameObject(eyes[i]);
						}

						this.fsm.ChangeState((byte)0);
					}
				break;
			}
		}
#endregion

#region State: StateDead

		/// <summary>
		/// State: Dead state init
		/// </summary>
		public override void StateDead(FSM.StateStep stateStep, float deltaTime)
		{
			// The base dead handling runs before this boss's own steps.
			base.StateDead(stateStep, deltaTime);
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					this.deathFinished = false;
					this.UpdatePriority();
					this.SendMessageAll(MessageType.CutsceneStart, new CutsceneStartMessageInfo(120));
					// The camera hint is stored in cameraHint so the camera override that follows
					// can target it.
					this.cameraHint = GameObjectPoolManager.Singleton.SpawnObject(InGameCutscene.InGameCutsceneSettings.CAMERA_HINT_TEMPLATE, this.InitialPosition + IntroCameraHintOffset, true, true);
					this.SendMessageAll(MessageType.CutsceneCameraOverrideTarget, new CutsceneCameraOverrideTargetMessageInfo{Target = this.cameraHint, CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET, OverrideDuration = 60});
					this.SendMessageAll(MessageType.CutsceneCameraSetMovementSettings, new CutsceneCameraSetMovementSettingsMessageInfo{MinSpeed = GameCamera2d.CUTSCENE_MIN_SPEED_X, MaxSpeed = GameCamera2d.CUTSCENE_MAX_SPEED_X, Accel = GameCamera2d.CUTSCENE_ACCEL_X});
					
					// The platforms are destroyed over 0.8 s.
					this.SendMessageAll(MessageType.PlatformsDestroy, new PlatformsDestroyMessageInfo{Duration = 0.8f});


					Scene2d scene = Scene2d.Active;
					// Every scene object is scanned; hostile deflectables are killed and friendly
					// ones are kept.
					for (int i = 0; i < scene.GameObject2dList.Count; i++)
					{
						GameObject2d obj =scene.GameObject2dList[i].gameObject;
						if (obj is IDeflectable && !((IDeflectable)obj).IsFriendly)
						{
							((IDeflectable)obj).Kill();
						}
					}

					// The loop indexes animators and bodyBackgroundTints by body index, so those
					// lists must be at least as long as bodyComponents. Each body is frozen,
					// shown, stops blinking and has its tint reset to 0.
					for (int i = 0; i < bodyComponents.Count; i++)
					{
						animators[i].BlinkType = AnimatedObject2d.BlinkTypes.None;
						animators[i].Visible = true;
						bodyComponents[i].Displacement.MaxSpeed = Vector3.Zero;
						bodyComponents[i].Displacement.Speed = Vector3.Zero;
						bodyComponents[i].Displacement.Acceleration = Vector3.Zero;
						bodyBackgroundTints[i] = 0;
					}

					for (int i = 0; i < eyes.Count; i++)
					{
						eyes[i].Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
						eyes[i].Animator.Visible = true;
					}

					// Sweepers stop dealing damage and their animators, at 9+i, return to idle.
					for (int i = 0; i < sweepers.Count; i++)
					{
						sweepers[i].DamageActive = false;
						this.animators[9 + i].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GwarlockhandIdle;
					}

					// Crushers at bodies 3+i get acceleration, speed and max speed along Y,
					// opposite to GetCrusherDirection. The Tick step stops them at their hide
					// height.
					for (int i = 0; i < crushers.Count; i++)
					{
						RigidBody crusher = this.bodyComponents[3 + i];
						crusher.Displacement.Acceleration = -CrusherAccel * GetCrusherDirection(i) * Vector3.UnitY;
						crusher.Displacement.Speed = -CrusherStartSpeed * GetCrusherDirection(i) * Vector3.UnitY;
						crusher.Displacement.MaxSpeed = -CrusherMaxSpeed * GetCrusherDirection(i) * Vector3.UnitY;
					}

					this.StopZoneDamage();
					
					animators[1].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GemBeamLoop;
					animators[2].CurrentAnimation = (int)Sp_boss_gwarlockfinalAnimList.GwarlockmouthDying;
					this.headShaking = false;
					PlayerSpawner playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
					Player player = null;
					// Only the first player is checked. When it is farther than
					// FACE_PLAYER_OFFSET_RANGE in X, its flip is cleared if the boss is to its
					// right and set otherwise.
					if (playerSpawner != null && Scene2d.Active != null && playerSpawner.Players.Count > 0)
					{
						player = playerSpawner.Players[0];
						if (player != null && Math.Abs(InitialPosition.X - player.Position.X) > FACE_PLAYER_OFFSET_RANGE)
						{
							player.Animator.HorizontalFlipped = InitialPosition.X > player.Position.X ? false : true;
						}
					}
					// A flag is set when the cheat is off and the save has that requirement's
					// reward UnlockedActive, or when the cheat value minus 1 exceeds the index.
					// For example, a cheat value of 3 unlocks indices 0 and 1, while 0 or 1
					// unlocks none through the cheat.
					for (int i = 0; i < GHOST_KEEPER_REQUIREMENT.Length; i++)
					{
						this.deathGhostKeeperUnlocked[i] = false;
						if ((!CheatManager.Singleton.IsActive((int)GameCheats.GhostKeeperCollectedCheat) && player != null && player.CurrentSave != null && player.CurrentSave.RewardState[(int)GHOST_KEEPER_REQUIREMENT[i]] == RewardLockState.UnlockedActive) || CheatManager.Singleton.GetValue((int)GameCheats.GhostKeeperCollectedCheat) - 1 > i)
						{
							this.deathGhostKeeperUnlocked[i] = true;
						}
					}

					// This reads player.CurrentSave with the same guards as the checks above.
					this.deathGoodEnding = player != null && player.CurrentSave != null && player.CurrentSave.HasGoodEndingRequirements;
					
					// The good-ending flag decides which sound plays.
					if (this.deathGoodEnding)
					{
						AudioManager.Singleton.PlaySound((int)SndID.MegwarlockAmbianceMystic02, -1);
					}
					else
					{
						AudioManager.Singleton.PlaySound((int)SndID.MegwarlockEndDeathRoar, -1);
					}

					// The nested deathFSM runs the rest of the death sequence; this state's Tick
					// and Render steps pass to it.
					this.deathFSM.ChangeState((byte)DeathStates.DeathStart);
				break;


				case FSM.StateStep.Tick:
					for (int i = 0; i < crushers.Count; i++)
					{
						RigidBody crusher = this.bodyComponents[3 + i];
						// The check looks ahead one tick. If the next step would reach or pass the
						// hide height in the direction of travel, the crusher is placed exactly on
						// it and all motion is zeroed, so it never overshoots.
						if (GetCrusherDirection(i) < 0 && (crusher.Position.Y + crusher.Displacement.Speed.Y * deltaTime >= GetCrusherHideOffsetY(i)) || GetCrusherDirection(i) > 0 && (crusher.Position.Y + crusher.Displacement.Speed.Y * deltaTime <= GetCrusherHideOffsetY(i)))
						{
							crusher.Position = new Vector3(crusher.Position.X, GetCrusherHideOffsetY(i), 0);
							crusher.Displacement.Acceleration = Vector3.Zero;
							crusher.Displacement.Speed = Vector3.Zero;
							crusher.Displacement.MaxSpeed = Vector3.Zero;
						}
					}

					// The death FSM ticks after the crushers have been parked for this frame.
					this.deathFSM.Tick(deltaTime);
				break;


				case FSM.StateStep.Render:
					this.deathFSM.Render();
				break;
			}
		}
#endregion

#region State: DeathStateNotDeadYet

		/// <summary>
		/// Death State: Not Dead Yet state init
		/// </summary>
		private void DeathStateNotDeadYet(FSM.StateStep stateStep, float deltaTime)
		{
			// Every step here is empty, so while deathFSM is in this state it changes nothing.
			switch (stateStep)
			{
				case FSM.StateStep.Init:
				break;

				case FSM.StateStep.Tick:
				break;

				case FSM.StateStep.Pause:
				break;

				case FSM.StateStep.Render:
				break;
			}
		}
#endregion

#region State: DeathStateStart

		/// <summary>
		/// Death State: Start state init
		/// </summary>
		private void DeathStateDeathStart(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Init:
					// Each sweeper is activated and records its current position as the start of
					// the blend, so the move begins from where it stands.
					for (int i = 0; i < sweepers.Count; i++)
					{
						this.sweepers[i].State = SubAttackState.Active;
						this.sweepers[i].PathStartPosition = bodyComponents[9 + i].Position;
					}
					this.deathTimer = 0;
					this.deathHandShakeTimer = 0;
					
					// The music fades out over DEATH_START_STATE_FADE_TIME.
					GameInfo.Singleton.StopMusic(DEATH_STINGER_FADE_TIME);
					AudioManager.Singleton.PlaySound(172, -1);
				break;


				case FSM.StateStep.Tick:
					deathTimer += deltaTime;
					// The hand shake is updated every tick of this state.
					HandleDeathHandShake(deltaTime);
					
					// The blend to the death pose always takes 1 s, separately from
					// DEATH_START_STATE_PAUSE_DURATION.
					float transitionRatio = ParisMath.Clamp(deathTimer/1.0f, 0, 1);
					for (int i = 0; i < sweepers.Count; i++)
					{
						// Each sweeper blends from its recorded start to its rest offset plus
						// DEATH_START_STATE_SWEEPER_EXTRA_OFFSET.
						this.bodyComponents[9 + i].Position = (1 - transitionRatio) * this.sweepers[i].PathStartPosition + transitionRatio * (this.InitialPosition + SWEEPER_OFFSETS[i] + DEATH_START_STATE_SWEEPER_EXTRA_OFFSET);
					}

					// If DEATH_START_STATE_PAUSE_DURATION is shorter than 1 s, the state changes
					// before the blend finishes.
					if (deathTimer >= DEATH_START_STATE_PAUSE_DURATION)
					{
						this.deathFSM.ChangeState((byte)DeathStates.DeathKeeperSummon);
					}
				break;
			}
		}
#endregion
	}
}
