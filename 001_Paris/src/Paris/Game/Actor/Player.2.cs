/*
 * Handles the player's lifecycle, messages and a few movement actions. Reset and OnSuspendScene
 * put the player's timers, animators, pickups and camera state back to a known baseline and choose
 * a starting state machine state. ProcessMessage is the hub for outside events: kills and combo
 * hits, dropped pickups, triggers, boost pads and cutscene commands. Each of these either changes
 * fields that the state handlers read or switches the state machine directly. The Start methods
 * hide the hook and hand control to a HUD minigame, and LaunchOutro, DoDrop and the painting
 * reveal move the player into scripted or falling states.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.Types;
using Paris.Game.Actor.Objects;
using Paris.Game.Cutscenes;
using Paris.Game.Data;
using Paris.System.FSM;
using Paris.System.Input;
using NLog;

namespace Paris.Game.Actor;

public partial class Player : Character
{
	public override void Reset()
	{
		// HP is captured before base.Reset so it can be restored when the active scene does not
		// ask for a full reset. Otherwise the base reset value stands and the sound and music
		// suppression flags are cleared.
		int num = HP;
		base.Reset();
		if (!Scene2d.Active.ShouldReset)
		{
			HP = num;
		}
		else
		{
			AudioManager.Singleton.PreventFutureSounds = false;
			GameInfo.Singleton.PreventMusicRestarting = false;
		}
		base.BodyComponent.Displacement.Enabled = true;
		// Gravity is set up here because later steps, such as the state chosen below, expect the
		// body to fall normally.
		base.BodyComponent.Displacement.MaxSpeed = GetGravityMax();
		base.BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
		PlayIntroAnimation = false;
		itemSelectionHub = null;
		sentReady = false;
		rollInvulnerabilityTimer = 0f;
		tempInvulnerabilityTimer = 0f;
		enterRoomDelayTimer = 0f;
		powerJump = 0f;
		door = null;
		interactionTarget = null;
		interactionFocusTimer = 0f;
		dropItemLocation = Vector3.Zero;
		cameraZone = Rectangle.Empty;
		missionExitRequested = false;
		missionExitSwitchedContext = false;
		hurtTimer = 0f;
		hurtHeavyRetriggerTimer = 0f;
		blinkTimer = 0f;
		hurtHeavyKnockback = false;
		blinkedOut = false;
		base.BodyComponent.CollisionRect = base.CollisionBox;
		underWater = false;
		previousCharged = false;
		enterRoomDirection = PathDirections.None;
		splashFX.Reset();
		shockFX.Visible = false;
		shockFX.Reset();
		splashFX.Visible = false;
		armAnimator.Reset();
		armAnimator.Visible = false;
		helmetAnimator.Reset();
		helmetAnimator.Visible = false;
		helmetInvulnerabilityTimer = 0f;
		helmetSoundTimer = 0f;
		helmetBubbleTimer = 0f;
		helmetWasEquipped = false;
		capeAnimator.Reset();
		capeAnimator.Visible = false;
		hookAimAnim.Reset();
		collectionAnimationPhase = CollectionAnimationPhase.Ready;
		collectionAnimator.Reset();
		collectionAnimator.Visible = false;
		collectionContainerAnimator.Reset();
		collectionContainerAnimator.Visible = false;
		collectionAnimationTimer = 0f;
		pendingPickupItems.Clear();
		delayFall = 0f;
		delayControlInAir = 0f;
		weaponShotPattern = 0;
		weaponInstabilityTimer = 0f;
		weaponCooldownTimer = 0f;
		weaponChargeTimer = 0f;
		subweaponSwitchPending = false;
		armGunRecoil = false;
		armGunHide = true;
		armGunAnimationTimer = -999f;
		armHookAnimationTimer = -999f;
		armClosedAnimationTimer = -999f;
		canAimFreeze = false;
		hookPropelDirection = Vector3.Zero;
		hookAimTimer = 0f;
		hookAimActive = false;
		hookTarget = null;
		hookTargetBody = null;
		hookPreventTimer = 0f;
		lastLookDirection = Vector2.Zero;
		desiredLookDirection = Vector2.Zero;
		lastLandSoundID = SndID.Custom;
		lastHurtSoundID = SndID.Custom;
		lastLandSoundRepetitions = 0;
		wallSlideSoundID = SndID.Custom;
		wallSlideSoundTimer = 0f;
		wallSlideDustTimer = 0f;
		// cameraOffset is assigned again further down, so the value it keeps after Reset is
		// PlayerSettings.CAMERA_LOOK_OFFSET, not zero.
		cameraOffset = Vector2.Zero;
		poisonEffectTimer = 0f;
		poisonSoundTimer = 0f;
		ShockTimer = 0f;
		slowdownActive = false;
		slowdownMeterToggleTimer = 99f;
		slowdownMeterRechargeTimer = 99f;
		fallShouldSpin = false;
		fallFallthroughTimer = 0f;
		base.DoorExitPrevented = false;
		SuperMagnetMode = false;
		GotCompass = false;
		GotBossCard = false;
		forceMomentum = false;
		justBoosted = false;
		lastBoostTimer = 0f;
		boostJumped = false;
		boostJumpTimeWindow = 0f;
		ResetMousePosition();
		cutsceneWaitTimer = 0f;
		cameraRestrictTimer = 0f;
		cameraRestricted = false;
		cameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET;
		cutsceneSlowmoRestrictTimer = 0f;
		cutsceneScriptPlayer = null;
		cutsceneScriptShouldEndCoreCollect = false;
		cutsceneScriptDoneAnimation = CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.None;
		cutsceneScriptDoneAnimationDuration = 0f;
		delayEndCoreCollectTimer = 0f;
		delayEndCoreCollectActive = false;
		// Only the references are dropped here; the pet objects themselves are not reset.
		for (int i = 0; i < pets.Length; i++)
		{
			pets[i] = null;
		}
		// The loop bound of 7 must match the size of controlBackBuffer; the same bound is used in
		// OnSuspendScene.
		for (int j = 0; j < 7; j++)
		{
			controlBackBuffer[j] = 0f;
		}
		// The animation and effect updates run with zero elapsed time after all fields are
		// cleared. This way they build their first frame from the reset values rather than stale
		// ones.
		ResetPlayerInventory();
		UpdateBodyAnimation(0f);
		UpdateArmAnimation(0f);
		UpdateHelmetInvulnerability(0f);
		UpdateHookAimAnim(0f);
		LevelIntroAnchorObject = null;
		Visible = true;
		victoryDisableWipe = false;
		// A fresh spawn goes to state 29 once the scene has started or players are not
		// synchronised. A respawn, or a spawn before start while synchronised, goes to state 0.
		// Respawning is then cleared, so it only affects the Reset that follows it.
		if (!Respawning && (Scene2d.Active.Started || !PlayerManager.Singleton.Synched))
		{
			fsm.SetState(29);
		}
		else
		{
			fsm.SetState(0);
		}
		Respawning = false;
		ResetMotionTrail();
		damageOverTimeList.Clear();
	}

	/// <summary>
	/// Clears timed effects that should not carry over while the scene is suspended.
	/// </summary>
	public override void OnSuspendScene()
	{
		base.OnSuspendScene();
		slowdownActive = false;
		slowdownMeterToggleTimer = 99f;
		slowdownMeterRechargeTimer = 99f;
		for (int i = 0; i < 7; i++)
		{
			controlBackBuffer[i] = 0f;
		}
		hurtTimer = 0f;
		tempInvulnerabilityTimer = 0f;
		weaponChargeTimer = 0f;
		ShockTimer = 0f;
		collectionAnimator.Reset();
		collectionAnimator.Visible = false;
		collectionContainerAnimator.Reset();
		collectionContainerAnimator.Visible = false;
		collectionAnimationTimer = 0f;
		collectionAnimationPhase = CollectionAnimationPhase.Ready;
		// Items still waiting for their collection animation are granted at once so that
		// suspending does not lose them. The list is cleared afterwards so they cannot be granted
		// twice.
		foreach (ItemInfo pendingPickupItem in pendingPickupItems)
		{
			if (pendingPickupItem != null)
			{
				PickupItem(pendingPickupItem);
			}
		}
		pendingPickupItems.Clear();
	}

	/// <summary>
	/// Copies the saved vibration setting into the rumble flag of the current controller, but only
	/// when a save is loaded.
	/// </summary>
	public void ApplySettings()
	{
		if (CurrentSave != null)
		{
			// The controller type is used as an index into AllowRumble, so only types 0 to 3 are
			// accepted and any other type leaves rumble unchanged.
			bool flag = (int)Controller.GetControllerType() >= 0 && (int)Controller.GetControllerType() <= 3;
			if (flag)
			{
				InputManager.Singleton.AllowRumble[(int)Controller.GetControllerType()] = SettingsSaveGame.StaticVibration;
			}
		}
	}

	/// <summary>
	/// The base states are registered first, so the numeric ids used with SetState and ChangeState
	/// in this class depend on that order plus the order of the calls below.
	/// </summary>
	protected override void AddStates()
	{
		base.AddStates();
		fsm.AddState(new FSM.State(StateFall));
		fsm.AddState(new FSM.State(StateJump));
		fsm.AddState(new FSM.State(StateLand));
		fsm.AddState(new FSM.State(StateHurt));
		fsm.AddState(new FSM.State(StateRun));
		fsm.AddState(new FSM.State(StateHookAttach));
		fsm.AddState(new FSM.State(StateHookPullBack));
		fsm.AddState(new FSM.State(StateExitRoom));
		fsm.AddState(new FSM.State(StateEnterRoom));
		fsm.AddState(new FSM.State(StateEndGameSwitchToGoodEnding));
		fsm.AddState(new FSM.State(StateUseItem));
		fsm.AddState(new FSM.State(StateAimFreeze));
		fsm.AddState(new FSM.State(StateIntroWaitForAnchor));
		fsm.AddState(new FSM.State(StateIntroSlideDown));
		fsm.AddState(new FSM.State(StateIntroSpinJump));
		fsm.AddState(new FSM.State(StateOutroStart));
		fsm.AddState(new FSM.State(StateOutroCallAnchor));
		fsm.AddState(new FSM.State(StateOutroWaitForAnchor));
		fsm.AddState(new FSM.State(StateOutroSpinJump));
		fsm.AddState(new FSM.State(StateOutroLand));
		fsm.AddState(new FSM.State(StateOutroRideOff));
		fsm.AddState(new FSM.State(StateCutsceneJump));
		fsm.AddState(new FSM.State(StateCutsceneLand));
		fsm.AddState(new FSM.State(StateCutsceneIdle));
		fsm.AddState(new FSM.State(StateCutsceneScriptPlaying));
		fsm.AddState(new FSM.State(StateInvoluntaryWhistle));
		fsm.AddState(new FSM.State(StateVictory));
		fsm.AddState(new FSM.State(StateWaitForGameLoad));
		fsm.AddState(new FSM.State(StateFlyMode));
		fsm.AddState(new FSM.State(StateRingAttach));
	}

	/// <summary>
	/// Heals only a living player who is not dying. The animated path adds a screen flash, an aura,
	/// a sound and the HealItemEffect bonus, while the plain path only shows the number.
	/// </summary>
	public void HealPlayer(float regenValue, bool animated)
	{
		if (!IsDead && !IsDying)
		{
			// Multiplier example: with regenValue 10 and HealItemEffect 50, the factor is 1.5 and
			// the amount is 15. Clamping to at least 0 means a negative input never lowers HP.
			float num = 1f;
			if (animated && (int)Status.Stats.HealItemEffect != 0)
			{
				num += (float)(int)Status.Stats.HealItemEffect / 100f;
			}
			int num2 = ParisMath.Clamp((int)(regenValue * num), 0, int.MaxValue);
			HP += num2;
			if (PersonalHUD != null)
			{
				PersonalHUD.ApplyHealEffect();
			}
			if (animated)
			{
				Scene2d.Active.ApplyPlayfieldFlash(Playfield.FlashLayers.None, PlayerSettings.HEAL_SCREEN_FLASH_START_COLOR, PlayerSettings.HEAL_SCREEN_FLASH_END_COLOR, 0.4f, 0.08f, 0.4f);
				ApplyAuraFX(HEAL_AURA_FX_FRAMES, HEAL_AURA_FX_COLOR, HEAL_AURA_FX_COLOR);
				Scene2d.Active.DmgDisplay.Add(8, (int)PlayerInfo.PlayerID, important: false, 1.7f, base.Position2D + DamageDisplayOffset, num2, PlayerSettings.HEAL_DAMAGE_COLOR, PlayerSettings.HEAL_DAMAGE_OUTLINE);
				AudioManager.Singleton.PlaySound(SndID.GEN_POWERUP);
			}
			else
			{
				Scene2d.Active.DmgDisplay.Add(8, (int)PlayerInfo.PlayerID, important: false, 1.7f, base.Position2D + DamageDisplayOffset, num2, PlayerSettings.HEAL_DAMAGE_COLOR, PlayerSettings.HEAL_DAMAGE_OUTLINE);
			}
		}
	}

	public override void Shock()
	{
		// The timer is only set when it has already run out, so repeated shocks do not extend an
		// active stun, and a positive ShockStunImmune blocks it entirely.
		if ((int)Status.Stats.ShockStunImmune <= 0 && ShockTimer <= 0f)
		{
			ShockTimer = 2f;
		}
	}

	/// <summary>
	/// The priority is recalculated before it is read, so the value returned reflects the player's
	/// current state for this frame.
	/// </summary>
	public override float GetRenderPriority()
	{
		UpdatePriority();
		return base.GetRenderPriority();
	}

	public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
	{
		// The base class handles the message first; this switch only adds player-specific
		// reactions.
		base.ProcessMessage(sender, messageType, param);
		switch ((MessageTypes)messageType)
		{
			case MessageTypes.TargetAttacked:
			{
				DamageExtraInfo damageExtraInfo = (DamageExtraInfo)(object)param;
				// Only hits that deal raw damage to a character flagged as a vampirism target
				// count. A kill is detected by that character's HP being exactly zero after the
				// hit.
				if (damageExtraInfo.DmgInfo.RawDamage > 0f && damageExtraInfo.Receiver is Character { IsVampirismTarget: not false } character)
				{
					if (character.HP == 0)
					{
						if ((int)Status.Stats.Vampirism > 0)
						{
							HealPlayer(1f, animated: false);
						}
						if ((int)Status.Stats.KillRechargeSlomo != 0)
						{
							// Example: with 50 energy and KillRechargeSlomo 20, energy becomes 60,
							// capped at SlowdownMaxEnergy. Because this multiplies, an empty meter
							// stays empty.
							Status.SlowdownEnergy = global::System.Math.Min(Status.SlowdownEnergy * (1f + (float)(int)Status.Stats.KillRechargeSlomo / 100f), Status.SlowdownMaxEnergy);
						}
						if (Status != null)
						{
							Status.PetEnemiesKilled++;
						}
						for (int i = 0; i < pets.Length; i++)
						{
							if (pets[i] != null)
							{
								pets[i].ActionOnKill();
							}
						}
					}
					// The combo chain grows on every damaging hit on a combo target, whether or
					// not the hit killed it.
					if (character.IsComboTarget)
					{
						AddChain();
					}
				}
				break;
			}
			case MessageTypes.Obstacle_Dropped:
			{
				// The drop position is stored before the payload is validated, so it updates even
				// for drops meant for another player.
				dropItemLocation = ((GameObject2d)sender).Position;
				Pickup.PickupMessageInfo pickupMessageInfo = (Pickup.PickupMessageInfo)(object)param;
				if (pickupMessageInfo == null || sender == null || pickupMessageInfo.ItemInfo == null || pickupMessageInfo.Player != this)
				{
					break;
				}
				ItemInfo itemInfo = pickupMessageInfo.ItemInfo;
				// Items that are not quick-collect are queued so the collection animation can show
				// them; quick-collect or immediate drops are granted at once.
				if (!itemInfo.QuickCollect && !pickupMessageInfo.Immediate)
				{
					AddPendingPickupItem(itemInfo);
				}
				else
				{
					PickupItem(itemInfo);
				}
				break;
			}
			case MessageTypes.Player_SaveRequested:
			{
				// Only the local player records the save request; the flag is read elsewhere.
				if (PlayerInfo != null && PlayerInfo.IsLocalPlayer)
				{
					requestedNetworkSave = true;
				}
				break;
			}
			case MessageTypes.Player_TriggerActivated:
			{
				if (!(sender is Trigger))
				{
					break;
				}
				// When the scene has not started yet, the camera zone or offset is applied and the
				// camera is force-reset so the first frame already uses it. After start, only the
				// stored field changes.
				if (sender is CameraZoneTrigger)
				{
					cameraZone = ((CameraZoneTrigger)sender).GetCameraZone();
					if (!Scene2d.Active.Started && Camera != null)
					{
						Camera.LockedZone = cameraZone;
						Camera.ForceReset = true;
					}
				}
				else if (sender is ItemSelectionHub)
				{
					itemSelectionHub = (ItemSelectionHub)sender;
				}
				else if (sender is CameraOffsetTrigger)
				{
					cameraOffset = ((CameraOffsetTrigger)sender).GetCameraOffset();
					if (!Scene2d.Active.Started && Camera != null)
					{
						Camera.FollowOffset = cameraOffset;
						Camera.ForceReset = true;
					}
				}
				((Trigger)sender).Activate(this);
				break;
			}
			case MessageTypes.Object_GenericBoosted:
			{
				// Boosts are ignored while the player has no control or is in state 8.
				if (!CanControl() || fsm.IsInState(8))
				{
					break;
				}
				// lastBoostTimer works as a debounce: a second boost within 0.04 seconds of the
				// previous one is not applied, but the reply message below is still sent.
				if (lastBoostTimer >= 0.04f)
				{
					BoostMessageInfo boostMessageInfo = (BoostMessageInfo)(object)param;
					base.BodyComponent.Enabled = true;
					base.BodyComponent.Displacement.Enabled = true;
					base.BodyComponent.FallThru = true;
					wallJumpAnimationTimer = 0f;
					wallSlideLastDirection = Vector2.Zero;
					lastBoostTimer = 0f;
					justBoosted = true;
					groundAirTimer = 0f;
					base.BodyComponent.Displacement.Acceleration = new Vector3(600f, (boostMessageInfo.BoostDirection.Y != 0f) ? 800 : 800, 0f);
					boostJumped = false;
					// Only boosts whose Y direction is zero or negative open the 0.15 second
					// boost-jump window.
					boostJumpTimeWindow = ((boostMessageInfo.BoostDirection.Y <= 0f) ? 0.15f : 0f);
					float boostSpeed = boostMessageInfo.BoostSpeed;
					// For a boost with no Y component, the speed is the X direction times
					// boostSpeed plus -160 on Y. For example, X 1 and speed 300 gives (300, -160,
					// 0). If the player should fall, the current Y speed is kept and this vector
					// is added on top; otherwise the vector replaces the speed.
					if (boostMessageInfo.BoostDirection.Y == 0f)
					{
						Vector3 vector = boostMessageInfo.BoostDirection.X * boostSpeed * Vector3.UnitX + ((boostMessageInfo.BoostDirection.Y == 0f) ? (Vector3.UnitY * -160f) : Vector3.Zero);
						if (ShouldFall())
						{
							base.BodyComponent.Displacement.Speed = base.BodyComponent.Displacement.Speed * Vector3.UnitY + vector;
						}
						else
						{
							base.BodyComponent.Displacement.Speed = vector;
						}
					}
					else
					{
						// A boost with a Y component keeps the current horizontal speed and
						// replaces only the vertical one.
						base.BodyComponent.Displacement.Speed = base.BodyComponent.Displacement.Speed * Vector3.UnitX + boostMessageInfo.BoostDirection.Y * boostSpeed * Vector3.UnitY;
					}
					base.BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX * ((boostMessageInfo.BoostDirection.Y != 0f) ? 1.3f : 1.3f);
					base.BodyComponent.PlayfieldCollision = Vector2.Zero;
					forceMomentum = true;
					Visible = true;
					fallShouldSpin = true;
					// The hook is pulled back and the state machine moves to state 2, so the
					// boosted motion is handled by that state.
					Hook.ReturnToPlayer();
					fsm.ChangeState(2);
				}
				// Message 21 goes back to the sender for every boost that passed the control
				// check, including debounced ones.
				base.SendMessage(sender, 21, param);
				break;
			}
			case MessageTypes.Object_GenericBumped:
				break;
			case MessageTypes.Cutscene_Start:
				cutsceneWaitTimer = ((CutsceneStartMessageInfo)(object)param).MaxTimeout;
				break;
			case MessageTypes.Cutscene_End:
				cutsceneWaitTimer = 0f;
				// Physics and collisions are only restored if the player is in state 24. In any
				// other state, ending a cutscene only clears the wait timer.
				if (fsm.IsInState(24))
				{
					base.BodyComponent.Enabled = true;
					base.BodyComponent.Displacement.Enabled = true;
					base.BodyComponent.Displacement.MaxSpeed = GetGravityMax();
					base.BodyComponent.Displacement.Acceleration = new Vector3(1250f, PlayerSettings.GRAVITY_ACCEL.Y, 0f);
					base.BodyComponent.CollideWith = CollisionMask.Players;
					// The rigid body is invalidated after its collision mask changes so the
					// collision manager picks up the new mask.
					Scene2d.Active.CollisionManager.InvalidateRigidBody(base.BodyComponent);
					fsm.ChangeState(0);
				}
				break;
			case MessageTypes.Cutscene_CameraOverrideTarget:
			{
				CutsceneCameraOverrideTargetMessageInfo cutsceneCameraOverrideTargetMessageInfo = (CutsceneCameraOverrideTargetMessageInfo)(object)param;
				Camera.SwitchTarget(cutsceneCameraOverrideTargetMessageInfo.Target);
				Camera.CustomDeadZone = cutsceneCameraOverrideTargetMessageInfo.DeadZone;
				cameraOffset = cutsceneCameraOverrideTargetMessageInfo.CameraOffset;
				// cameraRestricted marks the override as active, and the duration from the message
				// becomes the countdown before control returns.
				cameraRestrictTimer = cutsceneCameraOverrideTargetMessageInfo.OverrideDuration;
				cameraRestricted = true;
				break;
			}
			case MessageTypes.Cutscene_CameraSetMovementSettings:
			{
				CutsceneCameraSetMovementSettingsMessageInfo cutsceneCameraSetMovementSettingsMessageInfo = (CutsceneCameraSetMovementSettingsMessageInfo)(object)param;
				Camera.MinSpeed = cutsceneCameraSetMovementSettingsMessageInfo.MinSpeed;
				Camera.MaxSpeed = cutsceneCameraSetMovementSettingsMessageInfo.MaxSpeed;
				Camera.Accel = cutsceneCameraSetMovementSettingsMessageInfo.Accel;
				break;
			}
			case MessageTypes.Cutscene_CameraResetControl:
				cameraRestrictTimer = 0f;
				break;
			case MessageTypes.Cutscene_SlowmoDisable:
				cutsceneSlowmoRestrictTimer = ((SlowmoDisableMessageInfo)(object)param).Duration;
				break;
			case MessageTypes.Cutscene_SlowmoEnable:
				cutsceneSlowmoRestrictTimer = 0f;
				break;
			case MessageTypes.Cutscene_PlayerJumpRequested:
			{
				CutscenePlayerJumpRequestedMessageInfo cutscenePlayerJumpRequestedMessageInfo = (CutscenePlayerJumpRequestedMessageInfo)(object)param;
				// The jump follows a curve from the current position through the control point to
				// the target, timed by JumpDuration, and state 23 plays it.
				outroJumpCurveStart = base.Position2D;
				outroJumpCurveControl = ParisMath.ToVector2(cutscenePlayerJumpRequestedMessageInfo.ControlPoint);
				outroJumpCurveEnd = ParisMath.ToVector2(cutscenePlayerJumpRequestedMessageInfo.Target);
				outroJumpDuration = cutscenePlayerJumpRequestedMessageInfo.JumpDuration;
				outroJumpLandingCustomSound = cutscenePlayerJumpRequestedMessageInfo.LandingSound;
				outroJumpLandingSoundMuted = cutscenePlayerJumpRequestedMessageInfo.MuteLandingSound;
				fsm.ChangeState(23);
				break;
			}
			case MessageTypes.Cutscene_PlayerVictoryRequested:
			{
				CutscenePlayerVictoryRequestedMessageInfo cutscenePlayerVictoryRequestedMessageInfo = (CutscenePlayerVictoryRequestedMessageInfo)(object)param;
				if (cutscenePlayerVictoryRequestedMessageInfo != null)
				{
					victoryDisableWipe = cutscenePlayerVictoryRequestedMessageInfo.DisableWipe;
				}
				fsm.ChangeState(28);
				break;
			}
			case MessageTypes.Cutscene_PlayerAnimationRequested:
			{
				CutscenePlayerAnimationRequestedMessageInfo cutscenePlayerAnimationRequestedMessageInfo = (CutscenePlayerAnimationRequestedMessageInfo)(object)param;
				// AnimationTypes.None and any unmatched type leave this empty, which sends the
				// player back to state 0 instead of the cutscene animation state 25.
				Anims? anims2 = default(Anims?);
				switch (cutscenePlayerAnimationRequestedMessageInfo.AnimationType)
				{
					case CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.None:
						anims2 = default(Anims?);
						break;
					case CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.Surprised:
						anims2 = Anims.SurprisedIdle;
						AudioManager.Singleton.PlaySound(SndID.VOX_SURPRISED);
						break;
					case CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.SurprisedNotPointing:
						anims2 = Anims.SurprisedIdleNotPointing;
						break;
					case CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.Disappointed:
						anims2 = Anims.DisappointedIdle;
						AudioManager.Singleton.PlaySound(SndID.VOX_INTERACTION_DISAPPOINTED);
						break;
					case CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.Throw:
						anims2 = Anims.ThrowGrenade;
						break;
				}
				cutsceneAnimLooping = cutscenePlayerAnimationRequestedMessageInfo.ShouldLoop;
				cutsceneAnimLoopDuration = cutscenePlayerAnimationRequestedMessageInfo.LoopDuration;
				if (anims2.HasValue)
				{
					PlayAnimation(anims2.Value, force: false);
					fsm.ChangeState(25);
				}
				else
				{
					fsm.ChangeState(0);
				}
				break;
			}
			case MessageTypes.Cutscene_InvoluntaryWhistleRequested:
				if (!IsDead)
				{
					fsm.ChangeState(27);
				}
				break;
			case MessageTypes.Cutscene_PlayerSetFacingRight:
				// The message gives the facing as right, so the sprite flip is its inverse.
				base.Animator.HorizontalFlipped = !((CutscenePlayerSetFacingRightMessageInfo)(object)param).FacingRight;
				break;
			case MessageTypes.Minigame_Complete:
				PersonalHUD.ShowDemoEndScreen();
				break;
		}
	}

	/// <summary>
	/// Each Start method hides the hook at once before the HUD takes over, so it does not stay
	/// drawn during the minigame.
	/// </summary>
	public void StartCoreCollect(CoreShellData.Type coreShell)
	{
		Hook.HideImmediately();
		PersonalHUD.StartCoreCollectMinigame(coreShell);
	}

	public void StartTutorialFoundCompass()
	{
		Hook.HideImmediately();
		PersonalHUD.StartTutorialFoundCompass();
	}

	public void StartEndingFeedGhostGem()
	{
		Hook.HideImmediately();
		PersonalHUD.StartEndGameFeedGhostGem();
	}

	public void StartBountyCardMinigame(BountyTypes bountyType)
	{
		Hook.HideImmediately();
		PersonalHUD.StartBountyCardMinigame(bountyType);
	}

	public void StartWhistleMinigame()
	{
		Hook.HideImmediately();
		PersonalHUD.StartWhistleMinigame();
	}

	/// <summary>
	/// Broadcasts message 12 with this player attached so listeners know who finished the
	/// collection.
	/// </summary>
	public void EndCoreCollect()
	{
		SendMessageAll(12, new CoreCollectedMessageInfo
		{
			Player = this
		});
	}

	/// <summary>
	/// Hides the overlay layer, then starts the script of the first CutscenePlayer found in the
	/// scene; the loop stops after that one. If none exists, only the overlay is hidden.
	/// </summary>
	public void LaunchGwarlockPaintingReveal()
	{
		List<GameObjectData> gameObject2dList = Scene2d.Active.GameObject2dList;
		Scene2d.Active.Playfield.HideOverlayLayer = true;
		for (int num = 0; num < gameObject2dList.Count; num++)
		{
			GameObjectData gameObjectData = gameObject2dList[num];
			if (gameObjectData.gameObject is CutscenePlayer { ScriptingComponent: var scriptingComponent })
			{
				SendMessageAll(22, new CutsceneStartMessageInfo(100f));
				cutsceneScriptPlayer = scriptingComponent;
				delayEndCoreCollectActive = false;
				cutsceneScriptShouldEndCoreCollect = true;
				cutsceneScriptDoneAnimation = CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.SurprisedNotPointing;
				cutsceneScriptDoneAnimationDuration = base.Animator.GetAnimationDuration(222);
				// Example: if animation 222 lasts 1.2 seconds and animation 0 lasts 0.8, the delay
				// before the core collection ends is 1.2 + 0.4 = 1.6 seconds.
				delayEndCoreCollectTimer = cutsceneScriptDoneAnimationDuration + base.Animator.GetAnimationDuration(0) / 2f;
				Room obj = Scene2d.Active.UserdataContext as Room;
				if (obj != null)
				{
					obj.DisableAutomaticMusic = true;
				}
				// Broadcasting this message makes the player's own ProcessMessage start the
				// looping surprised animation, and then state 26 is set here.
				SendMessageAll(34, new CutscenePlayerAnimationRequestedMessageInfo
				{
					AnimationType = CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.SurprisedNotPointing,
					ShouldLoop = true
				});
				fsm.ChangeState(26);
				break;
			}
		}
	}

	/// <summary>
	/// Both End methods set their reward flag and undo the door lock and super-magnet mode.
	/// </summary>
	public void EndCompassCollect()
	{
		GotCompass = true;
		base.DoorExitPrevented = false;
		SuperMagnetMode = false;
	}

	public void EndBossCardTutorialCollect()
	{
		GotBossCard = true;
		base.DoorExitPrevented = false;
		SuperMagnetMode = false;
	}

	public void LaunchOutro(Vector3 anchorOffset)
	{
		// The outro is not started again while the player is already in one of the outro or
		// victory states (17 to 22 and 28). This keeps pet bonuses from being granted twice.
		if (!fsm.IsInState(17) && !fsm.IsInState(18) && !fsm.IsInState(19) && !fsm.IsInState(21) && !fsm.IsInState(22) && !fsm.IsInState(20) && !fsm.IsInState(28))
		{
			for (int i = 0; i < pets.Length; i++)
			{
				if (pets[i] != null)
				{
					pets[i].DoEndLevelBonusIfActive();
				}
			}
			outroAnchorOffset = anchorOffset;
			fsm.SetState(17);
		}
	}

	/// <summary>
	/// Dust is throttled by dustIntervalTimer unless interrupt is set. Slide dust is also blocked
	/// by wallSlideDustTimer, which interrupt does not bypass.
	/// </summary>
	public void SpawnDust(DustAnimList frame, bool interrupt = false)
	{
		if (!(dustIntervalTimer > 0f && !interrupt) && (frame != DustAnimList.Slide || !(wallSlideDustTimer > 0f)))
		{
			GameFX gameFX = GameFX.Spawn(GameFX.Types.Dust, ((GameObject2d)this).Position);
			gameFX.Animator.CurrentAnimation = (int)frame;
			// The effect is linked to the platform the player stands on or pushes against, so it
			// moves with that object.
			if (base.BodyComponent.LinkParent != null)
			{
				((GameObject2d)gameFX).Link = base.BodyComponent.LinkParent.Owner;
			}
			else if (base.BodyComponent.PushedAgainst != null)
			{
				((GameObject2d)gameFX).Link = base.BodyComponent.PushedAgainst.Owner;
			}
			if (frame == DustAnimList.Run)
			{
				// Running backwards faces the sprite opposite to the movement, so the run dust
				// flips the other way from the player.
				if (currentAnim == Anims.RunBackwards)
				{
					gameFX.Animator.HorizontalFlipped = !base.Animator.HorizontalFlipped;
				}
				else
				{
					gameFX.Animator.HorizontalFlipped = base.Animator.HorizontalFlipped;
				}
			}
			else if (frame == DustAnimList.Slide || frame == DustAnimList.Walljump)
			{
				// Wall dust faces the last wall-slide direction. If that is zero, it uses the
				// current horizontal collision, and failing that the player's own facing.
				if (wallSlideLastDirection.X != 0f)
				{
					gameFX.Animator.HorizontalFlipped = wallSlideLastDirection.X > 0f;
				}
				else if (base.BodyComponent.PlayfieldCollision.X != 0f)
				{
					gameFX.Animator.HorizontalFlipped = base.BodyComponent.PlayfieldCollision.X > 0f;
				}
				else
				{
					gameFX.Animator.HorizontalFlipped = base.Animator.HorizontalFlipped;
				}
			}
			// Each spawn restarts the interval, using the duration constant named here.
			dustIntervalTimer = SLOWDOWN_METER_RECHARGE_FADE_DURATION;
		}
	}
    /// <summary>
    /// Clears every stored motion-trail entry so no trail from before the reset is drawn.
    /// </summary>
    private void ResetMotionTrail()
	{
		for (int i = 0; i < motionBufferItems.Length; i++)
		{
			motionBufferItems[i].Reset();
		}
	}

	/// <summary>
	/// Casts a ray straight down from pos for 1.5 tiles, for example 24 pixels with 16-pixel tiles,
	/// while ignoring fall-through platforms. It returns true when nothing solid is hit. The shared
	/// ray object is fully reassigned because other calls reuse it.
	/// </summary>
	private bool FindFallthruFloor(Vector2 pos)
	{
		ray.Start = pos;
		ray.End = pos + new Vector2(0f, Scene2d.Active.Playfield.CollisionLayer.TileScale * 1.5f);
		ray.TestMask = DirectionTests.Down;
		ray.TileMask = PlayfieldMask.Objects;
		ray.IgnoreFallThru = true;
		ray.CollisionMask = CollisionMask.Objects;
		ray.BodyFilter = null;
		ray.Userdata = null;
		Vector2 methodOutput = Vector2.Zero;
		return !Scene2d.Active.CollisionManager.RayCast(ray, out methodOutput);
	}

	public bool DoDrop()
	{
		// Both the left and right edges of the collision box, 2 pixels above the position, must
		// have no solid floor below. Otherwise the player would drop through a platform that
		// partly overlaps solid ground.
		if (FindFallthruFloor(base.Position2D + new Vector2(base.CollisionBox.X, -2f)) && FindFallthruFloor(base.Position2D + new Vector2(base.CollisionBox.X + base.CollisionBox.Width - 1, -2f)))
		{
			AudioManager.Singleton.PlaySound(SndID.VOX_PAR_NOTIFICATION);
			fallShouldSpin = true;
			// FallThru and the short fallthrough timer let the body pass through the platform, and
			// state 2 handles the fall.
			fallFallthroughTimer = 0.06f;
			base.BodyComponent.FallThru = true;
			fsm.ChangeState(2);
			return true;
		}
		return false;
	}
}
