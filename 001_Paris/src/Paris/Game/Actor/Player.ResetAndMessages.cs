/*
 * Restores the player character to a known starting state and reacts to integer-coded messages
 * sent by other game objects. Reset clears nearly every gameplay, weapon, camera, cutscene and
 * effect field, rebuilds the inventory, refreshes the animators and then picks the first FSM
 * state. OnSuspendScene clears a narrower set of timers and flushes queued pickups. ProcessMessage
 * casts each payload to the type its case expects and mostly writes fields or changes FSM state,
 * which the state handlers registered in AddStates then act on. The remaining methods start HUD
 * sequences, launch cutscene and outro flows, heal, spawn dust and test whether the player can
 * drop through the floor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Paris.System.FSM;
using Paris.Engine;
using Paris.Engine.Physic;
using Paris.Engine.Graphics;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.Damage;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Playfield;
using Paris.System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.AnimationData;
using Paris.Engine.System;
using Paris.Engine.Scene;
using Paris.Engine.Messaging;
using Paris.Game.Cutscenes;
using Paris.System.Input;
using System.Xml.Serialization;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Main player class, implements all the player functionality to move the main character on screen and react to the events in the game.
    /// </summary>
    public partial class Player : Character
    {
        /// <summary>
        /// Runs base.Reset first and then overwrites the player-specific fields. The FSM state is
        /// chosen near the end, after the zero-time animation updates, so the first state starts
        /// from refreshed visuals.
        /// </summary>
        public override void Reset()
        {
            int tmp = HP; //Preserve HP
            base.Reset();
            // When the active scene does not ask for a reset, HP survives the whole call: a player
            // at 3 HP stays at 3 whatever base.Reset assigned.
            if (!Scene2d.Active.ShouldReset)
            {
                HP = tmp; //Restore HP
            }
            else
            {
                // Only a reset requested by the scene lifts the sound and music-restart
                // suppression flags. A partial reset leaves them as they were.
                AudioManager.Singleton.PreventFutureSounds = false;
                GameInfo.Singleton.PreventMusicRestarting = false;
            }

            //Reset gameplay specific variables
            BodyComponent.Displacement.Enabled = true;
            // The gravity values are reapplied here because the boost and cutscene-land cases in
            // ProcessMessage overwrite MaxSpeed and Acceleration.
            BodyComponent.Displacement.MaxSpeed = GetGravityMax();
            BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
            PlayIntroAnimation = false; //Will be reset by portals for level callings
            itemSelectionHub = null;
            sentReady = false;
            rollInvulnerabilityTimer = 0;
            tempInvulnerabilityTimer = 0;
            enterRoomDelayTimer = 0;
            powerJump = 0;
            door = null;
            interactionTarget = null;
            interactionFocusTimer = 0;
            dropItemLocation = Vector3.Zero;
            cameraZone = Rectangle.Empty;
            missionExitRequested = false;
            missionExitSwitchedContext = false;
            hurtTimer = 0;
            hurtHeavyRetriggerTimer = 0;
            blinkTimer = 0;
            hurtHeavyKnockback = false;
            blinkedOut = false;
            BodyComponent.CollisionRect = CollisionBox;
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
            helmetBubbleTimer = 0;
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
            // Queued pickups are discarded here without being collected. OnSuspendScene collects
            // them before clearing.
            pendingPickupItems.Clear();

            delayFall = 0;
            delayControlInAir = 0;

            //Weapon-related variables
            weaponShotPattern = 0;
            weaponInstabilityTimer = 0;
            weaponCooldownTimer = 0;
            weaponChargeTimer = 0;
            subweaponSwitchPending = false;
            armGunRecoil = false;
            armGunHide = true;
            armGunAnimationTimer = -999f;
            armHookAnimationTimer = -999f;
            armClosedAnimationTimer = -999f;
            canAimFreeze = false;

            hookPropelDirection = Vector3.Zero;
            hookAimTimer = 0;
            hookAimActive = false;
            hookTarget = null;
            hookTargetBody = null;
            hookPreventTimer = 0;
            lastLookDirection = Vector2.Zero;
            desiredLookDirection = Vector2.Zero;
            lastLandSoundID = SndID.Custom;
            lastHurtSoundID = SndID.Custom;
            lastLandSoundRepetitions = 0;

            wallSlideSoundID = SndID.Custom;
            wallSlideSoundTimer = 0;
            wallSlideDustTimer = 0;
            cameraOffset = Vector2.Zero;

            //Visual effect related variables
            poisonEffectTimer = 0;
            poisonSoundTimer = 0;
            ShockTimer = 0;

            slowdownActive = false;
            slowdownMeterToggleTimer = 99;
            slowdownMeterRechargeTimer = 99;

            fallShouldSpin = false;
            fallFallthroughTimer = 0;
            DoorExitPrevented = false;
            SuperMagnetMode = false;
            GotCompass = false;
            GotBossCard = false;
            forceMomentum = false;

            justBoosted = false;
            lastBoostTimer = 0;
            boostJumped = false;
            boostJumpTimeWindow = 0;
            ResetMousePosition();

            cutsceneWaitTimer = 0;
            cameraRestrictTimer = 0;
            cameraRestricted = false;
            // This later assignment is the one that remains, replacing the zero written to
            // cameraOffset alongside the wall-slide fields.
            cameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET;

            cutsceneSlowmoRestrictTimer = 0;

            cutsceneScriptPlayer = null;
            cutsceneScriptShouldEndCoreCollect = false;
            cutsceneScriptDoneAnimation = CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.None;
            cutsceneScriptDoneAnimationDuration = 0f;

            delayEndCoreCollectTimer = 0f;
            delayEndCoreCollectActive = false;

            // Every pet slot is emptied but the array keeps its length, so code that walks pets
            // must null-check each entry, as ProcessMessage and LaunchOutro do.
            for (int i = 0; i < pets.Length; i++)
            {
                pets[i] = null;
            }
            // The count of seven is fixed in code, so controlBackBuffer must hold at least seven
            // elements. OnSuspendScene clears the same range.
            for (int i = 0; i < 7; i++)
            {
                controlBackBuffer[i] = 0f;
            }
            ResetPlayerInventory();

            // Each of these updates receives 0 as its time argument and runs only after every
            // field it may read has been cleared above.
            UpdateBodyAnimation(0);
            UpdateArmAnimation(0);
            UpdateHelmetInvulnerability(0);
            UpdateHookAimAnim(0);

            LevelIntroAnchorObject = null;
            Visible = true;
            victoryDisableWipe = false;
            // A respawning player, or one in a scene that has not started yet while the player
            // manager reports Synched, goes straight to Idle. Any other player waits in
            // WaitForGameLoad. Respawning is cleared only after this choice, so one respawn flag
            // affects exactly one reset.
            if (Respawning || (!Scene2d.Active.Started && PlayerManager.Singleton.Synched))
            {
                fsm.SetState((byte)Character.States.Idle);
            }
            else
            {
                fsm.SetState((byte)PlayerStates.WaitForGameLoad);
            }
            Respawning = false;

            ResetMotionTrail();
            // The list is emptied before QueueDamageOverTime runs, so the queue starts from
            // nothing rather than adding to entries left over from before the reset.
            damageOverTimeList.Clear();
            QueueDamageOverTime();
        }

        /// <summary>
        /// Runs the base suspend and then clears only slowdown, the input back buffer, hurt,
        /// temporary invulnerability, weapon charge, shock and the collection animation. All other
        /// player state is kept, unlike Reset.
        /// </summary>
        public override void OnSuspendScene()
        {
            base.OnSuspendScene();

            //"Soft-Reset" so that if you enter a swirl, these variables are not active
            slowdownActive = false;
            // Uses the same slowdown meter values as Reset.
            slowdownMeterToggleTimer = 99;
            slowdownMeterRechargeTimer = 99;
            for (int i = 0; i < 7; i++)
            {
                controlBackBuffer[i] = 0f;
            }
            hurtTimer = 0;
            tempInvulnerabilityTimer = 0;
            weaponChargeTimer = 0;
            ShockTimer = 0;

            collectionAnimator.Reset();
            collectionAnimator.Visible = false;
            collectionContainerAnimator.Reset();
            collectionContainerAnimator.Visible = false;
            collectionAnimationTimer = 0f;
            collectionAnimationPhase = CollectionAnimationPhase.Ready;

            //Not guaranteed that the pickups will show, but better than nothing
            foreach (ItemInfo i in pendingPickupItems)
            {
                // Null entries are skipped. Every other queued item is collected at once through
                // PickupItem, and the list is then emptied so the same items are not collected
                // again.
                if (i != null)
                {
                    PickupItem(i);
                }
            }
            pendingPickupItems.Clear();
        }

        /// <summary>
        /// Copies the save's vibration setting into the input manager's rumble table for this
        /// player's controller. With no save loaded, or a controller type outside the player range,
        /// nothing changes.
        /// </summary>
        public void ApplySettings()
        {
            // Vibration is applied only for controller types in the PlayerOne..PlayerFour range of
            // the enum, which is also used as an index into AllowRumble; the range test depends on
            // the enum ordering.
            if (CurrentSave != null && Controller.GetControllerType() >= ParisInputType.PlayerOne && Controller.GetControllerType() <= ParisInputType.PlayerFour)
            {
                InputManager.Singleton.AllowRumble[(int)Controller.GetControllerType()] = CurrentSave.Vibration;
            }
        }

        /// <summary>
        /// Adds the inherited states first, then one handler per player state. Each PlayerStates
        /// value this class switches to, such as Fall, HookPullBack, CutsceneJump, CutsceneIdle,
        /// Victory, InvoluntaryWhistle or WaitForGameLoad, has a matching handler in this list.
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
        /// Does nothing for a dead or dying player. Only animated heals get the HealItemEffect
        /// bonus, and the stat is truncated to int before becoming a percentage. For example,
        /// regenValue 4 with HealItemEffect 25 gives multiplier 1.25 and amt 5.
        /// </summary>
        public void HealPlayer(float regenValue, bool animated)
        {
            if (IsDead || IsDying)
            {
                return;
            }

            float multiplier = 1.0f;
            if (animated && Status.Stats.HealItemEffect != 0)
            {
                multiplier += (int)Status.Stats.HealItemEffect / 100.0f;
            }

            // The scaled value is truncated to int, then bounded between 0 and int.MaxValue, so a
            // negative regenValue heals nothing instead of dealing damage.
            int amt = ParisMath.Clamp((int)(regenValue * multiplier), 0, int.MaxValue);
            HP += amt;
            if (PersonalHUD != null)
            {
                PersonalHUD.ApplyHealEffect();
            }

            // Animated heals add a screen flash, an aura, the heal digits and a sound.
            // Non-animated heals, such as the kill reward in ProcessMessage, show only the heal
            // digits.
            if (animated)
            {
                Scene2d.Active.ApplyPlayfieldFlash(Playfield.FlashLayers.Default, PlayerSettings.HEAL_SCREEN_FLASH_START_COLOR, PlayerSettings.HEAL_SCREEN_FLASH_END_COLOR, 0.4f, 0.08f, 0.4f);
                ApplyAuraFX(HEAL_AURA_FX_FRAMES, HEAL_AURA_FX_COLOR, HEAL_AURA_FX_COLOR);
                Scene2d.Active.DmgDisplay.Add((int)DamageDisplay.DigitTypes.Heal, (int)PlayerInfo.PlayerID, false, 1.7f, Position2D + DamageDisplayOffset, amt, PlayerSettings.HEAL_DAMAGE_COLOR, PlayerSettings.HEAL_DAMAGE_OUTLINE);
                AudioManager.Singleton.PlaySound(214);
            }
            else
            {
                Scene2d.Active.DmgDisplay.Add((int)DamageDisplay.DigitTypes.Heal, (int)PlayerInfo.PlayerID, false, 1.7f, Position2D + DamageDisplayOffset, amt, PlayerSettings.HEAL_DAMAGE_COLOR, PlayerSettings.HEAL_DAMAGE_OUTLINE);
            }
        }

        /// <summary>
        /// Sets ShockTimer to 2.0 only when the player has no ShockStunImmune stat above zero and
        /// no shock is currently counting. A second shock therefore cannot extend a running one.
        /// </summary>
        public override void Shock()
        {
            if (Status.Stats.ShockStunImmune <= 0 && ShockTimer <= 0)
            {
                ShockTimer = 2.0f;
            }
        }
        /// <summary>
        /// Refreshes the priority before the base class reads it, so each render-priority query
        /// reflects the player's current state.
        /// </summary>
        public override float GetRenderPriority()
        {
            UpdatePriority();
            return base.GetRenderPriority();
        }
        #region Messages
        /// <summary>
        /// The base class handles the message first, then this switch acts on the numeric type.
        /// Most cases cast param directly to the payload type they expect, so a message sent with
        /// another payload type throws InvalidCastException. Case 8 returns early when the sender
        /// is not a Trigger. Every other case ends with break.
        /// </summary>
        public override void ProcessMessage(Engine.ParisObject sender, int messageType, Engine.Messaging.MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);
            switch (messageType)
            {
                // Counts only positive raw damage dealt to a Character flagged as a vampirism
                // target. Reaching HP 0 grants the kill rewards, and any qualifying hit on a combo
                // target adds a chain, whether or not it kills.
                case 9:
                    DamageExtraInfo dmg = (DamageExtraInfo)param;
                    Character ch = dmg.Receiver as Character;
                    if (dmg.DmgInfo.RawDamage > 0 && ch != null && ch.IsVampirismTarget)
                    {
                        if (ch.HP == 0)
                        {
                            if (Status.Stats.Vampirism > 0)
                            {
                                HealPlayer(1, false);
                            }
                            if (Status.Stats.KillRechargeSlomo != 0)
                            {
                                // Scales current energy by the stat as a percentage and caps it at
                                // the maximum. For example, energy 40, stat 50 and max 100 give
                                // min(40 * 1.5, 100) = 60. With energy at 0, the scaling adds
                                // nothing.
                                Status.SlowdownEnergy = Math.Min(Status.SlowdownEnergy * (1 + (int)Status.Stats.KillRechargeSlomo / 100.0f), Status.SlowdownMaxEnergy);
                            }

                            if (Status != null)
                            {
                                Status.PetEnemiesKilled++;
                            }

                            // Each non-null pet gets ActionOnKill once per kill.
                            for (int it2 = 0; it2 < pets.Length; it2++)
                            {
                                if (pets[it2] != null)
                                {
                                    pets[it2].ActionOnKill();
                                }
                            }
                        }

                        if (ch.IsComboTarget)
                        {
                            AddChain();
                        }
                    }
                    break;
                // dropItemLocation is taken from the sender before the payload is checked. Only
                // pickups addressed to this player are handled: quick-collect items and immediate
                // pickups are collected at once. Other items are queued, and that queue is
                // collected by OnSuspendScene and discarded by Reset.
                case 13:
                    dropItemLocation = ((GameObject2d)sender).Position;
                    Pickup.PickupMessageInfo pickup = (Pickup.PickupMessageInfo)param;
                    if (pickup != null && sender != null && pickup.ItemInfo != null && pickup.Player == this)
                    {
                        ItemInfo item = pickup.ItemInfo;
                        if (item.QuickCollect || pickup.Immediate)
                        {
                            PickupItem(item);
                        }
                        else
                        {
                            AddPendingPickupItem(item);
                        }
                    }
                    break;
                case 1:
                    // Remote players ignore this message.
                    if (PlayerInfo != null && PlayerInfo.IsLocalPlayer)
                    {
                        //Since we can't save during transfers or within script, we flag for later saving when possible (i.e. when you next control the player)
                        requestedNetworkSave = true;
                    }
                    break;
                // Only Trigger senders are handled. Camera zone and camera offset triggers always
                // update the stored field. While the scene has not started and a camera exists,
                // they also push the value to the camera and force it to reset. Whatever its
                // subtype, every trigger is then activated with this player.
                case 8:
                    Trigger trig = sender as Trigger;
                    if (trig == null)
                    {
                        return;
                    }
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
                    trig.Activate(this);
                    break;
                case 20:
                    // While the player cannot be controlled or is being pulled back by the hook,
                    // the message is dropped without a reply. Past this check, the sender always
                    // gets type 21 back with the same payload, even when the 0.04 window on
                    // lastBoostTimer blocks the boost itself.
                    if (!CanControl() || fsm.IsInState((byte)PlayerStates.HookPullBack)) { break; }
                    if (lastBoostTimer >= 0.04f)
                    {
                        BoostMessageInfo boost = (BoostMessageInfo)param;
                        BodyComponent.Enabled = true;
                        BodyComponent.Displacement.Enabled = true;
                        BodyComponent.FallThru = true;
                        wallJumpAnimationTimer = 0;
                        wallSlideLastDirection = Vector2.Zero;
                        lastBoostTimer = 0;
                        justBoosted = true;
                        groundAirTimer = 0;
                        BodyComponent.Displacement.Acceleration = new Vector3(600f, boost.BoostDirection.Y != 0 ? 800f : 800f, 0);
                        boostJumped = false;
                        // Upward or purely horizontal boosts (Y <= 0) open a 0.15 window for a
                        // boost jump. Downward boosts open none.
                        boostJumpTimeWindow = boost.BoostDirection.Y <= 0 ? 0.15f : 0f;
                        float spd = boost.BoostSpeed;
                        // A horizontal boost sets X speed from direction times BoostSpeed and adds
                        // a -160 vertical kick. For example, direction (1,0) at speed 300 gives
                        // (300,-160,0). When falling, the current Y speed is kept and added, so Y
                        // 50 becomes (300,-110,0).
                        if (boost.BoostDirection.Y == 0)
                        {
                            Vector3 immediateVec = boost.BoostDirection.X * spd * Vector3.UnitX + (boost.BoostDirection.Y == 0 ? Vector3.UnitY * -160f : Vector3.Zero);
                            if (ShouldFall()) //Keep the vertical momentum you entered with...
                            {
                                BodyComponent.Displacement.Speed = BodyComponent.Displacement.Speed * Vector3.UnitY + immediateVec;
                            }
                            else
                            {
                                BodyComponent.Displacement.Speed = immediateVec;
                            }
                        }
                        else
                        {
                            // A vertical boost keeps the current X speed and replaces Y. For
                            // example, direction (0,-1) at speed 300 with current speed (120,40)
                            // gives (120,-300).
                            BodyComponent.Displacement.Speed = BodyComponent.Displacement.Speed * Vector3.UnitX + boost.BoostDirection.Y * spd * Vector3.UnitY;
                        }
                        // Raises the speed cap to 1.3 times GRAVITY_MAX for the boost. Reset puts
                        // it back through GetGravityMax.
                        BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX * (boost.BoostDirection.Y != 0 ? 1.3f : 1.3f);

                        BodyComponent.PlayfieldCollision = Vector2.Zero;
                        forceMomentum = true;
                        Visible = true;
                        fallShouldSpin = true;
                        // The hook is sent back before switching to Fall, so the boost cannot
                        // leave it attached elsewhere.
                        Hook.ReturnToPlayer();

                        fsm.ChangeState((byte)PlayerStates.Fall);
                    }
                    base.SendMessage(sender, 21, param);
                    break;
                #region Cutscene Messages
                case 22:
                    // Starts the cutscene wait with the payload's MaxTimeout. Case 23 sets it back
                    // to zero.
                    cutsceneWaitTimer = ((CutsceneStartMessageInfo)param).MaxTimeout;
                    break;
                case 23:
                    cutsceneWaitTimer = 0f;
                    // A player still in CutsceneLand gets physics and collision with players and
                    // objects back. The body is invalidated in the collision manager so the new
                    // mask takes effect, and the player returns to Idle.
                    if (fsm.IsInState((byte)PlayerStates.CutsceneLand))
                    {
                        BodyComponent.Enabled = true;
                        BodyComponent.Displacement.Enabled = true;
                        BodyComponent.Displacement.MaxSpeed = GetGravityMax();
                        BodyComponent.Displacement.Acceleration = new Vector3(1250f, PlayerSettings.GRAVITY_ACCEL.Y, 0);
                        BodyComponent.CollideWith = CollisionMask.Player | CollisionMask.Objects;
                        Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                        fsm.ChangeState((byte)Character.States.Idle);
                    }
                    break;
                case 24:
                    // Hands the camera to the payload's target and dead zone and starts a
                    // restriction timer from its duration. Case 26 ends that restriction early by
                    // zeroing the timer.
                    CutsceneCameraOverrideTargetMessageInfo camSettings = (CutsceneCameraOverrideTargetMessageInfo)param;
                    Camera.SwitchTarget(camSettings.Target);
                    Camera.CustomDeadZone = camSettings.DeadZone;
                    cameraOffset = camSettings.CameraOffset;
                    cameraRestrictTimer = camSettings.OverrideDuration;
                    cameraRestricted = true;
                    break;
                case 25:
                    CutsceneCameraSetMovementSettingsMessageInfo camMoveSettings = (CutsceneCameraSetMovementSettingsMessageInfo)param;
                    Camera.MinSpeed = camMoveSettings.MinSpeed;
                    Camera.MaxSpeed = camMoveSettings.MaxSpeed;
                    Camera.Accel = camMoveSettings.Accel;
                    break;
                case 26:
                    cameraRestrictTimer = 0f;
                    break;
                case 43:
                    // Case 43 blocks slow motion for the payload's Duration. Case 44 lifts the
                    // block by zeroing the same timer.
                    SlowmoDisableMessageInfo slowmoDisabled = (SlowmoDisableMessageInfo)param;
                    cutsceneSlowmoRestrictTimer = slowmoDisabled.Duration;
                    break;
                case 44:
                    cutsceneSlowmoRestrictTimer = 0f;
                    break;
                case 31:
                    //Sets all the data we need to actually act on the jump curve.
                    CutscenePlayerJumpRequestedMessageInfo jumpData = (CutscenePlayerJumpRequestedMessageInfo)param;
                    // The start point is captured when the message arrives, so the curve always
                    // begins at the player's current position.
                    outroJumpCurveStart = Position2D;
                    outroJumpCurveControl = jumpData.ControlPoint.ToVector2();
                    outroJumpCurveEnd = jumpData.Target.ToVector2();
                    outroJumpDuration = jumpData.JumpDuration;
                    outroJumpLandingCustomSound = jumpData.LandingSound;
                    outroJumpLandingSoundMuted = jumpData.MuteLandingSound;
                    //Sets the player into the cutscene jump state.
                    fsm.ChangeState((byte)PlayerStates.CutsceneJump);
                    break;
                case 33:
                    // A null payload is accepted: the wipe flag keeps its current value, which
                    // Reset sets to false, and the player still enters Victory.
                    CutscenePlayerVictoryRequestedMessageInfo victory = (CutscenePlayerVictoryRequestedMessageInfo)param;
                    if (victory != null)
                    {
                        victoryDisableWipe = victory.DisableWipe;
                    }

                    fsm.ChangeState((byte)PlayerStates.Victory);
                    break;
                case 34:
                    //If we are given a "None" animation, go back to Idle state and we are done.
                    CutscenePlayerAnimationRequestedMessageInfo animMsgInfo = (CutscenePlayerAnimationRequestedMessageInfo)param;
                    Anims? anim = null;
                    // Surprised and Disappointed also play a sound. Any type this switch does not
                    // list leaves anim null, just like None, and so also leads to Idle.
                    switch (animMsgInfo.AnimationType)
                    {
                        case CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.None:
                            anim = null;
                            break;
                        case CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.Surprised:
                            anim = Anims.SurprisedIdle;
                            AudioManager.Singleton.PlaySound(142);
                            break;
                        case CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.SurprisedNotPointing:
                            anim = Anims.SurprisedIdleNotPointing;
                            break;
                        case CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.Disappointed:
                            anim = Anims.DisappointedIdle;
                            AudioManager.Singleton.PlaySound(121);
                            break;
                        case CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.Throw:
                            anim = Anims.ThrowGrenade;
                            break;
                    }
                    // The loop settings are stored whether the player goes to CutsceneIdle or
                    // Idle.
                    this.cutsceneAnimLooping = animMsgInfo.ShouldLoop;
                    this.cutsceneAnimLoopDuration = animMsgInfo.LoopDuration;
                    if (anim != null)
                    {
                        PlayAnimation(anim.Value, false);
                        fsm.ChangeState((byte)PlayerStates.CutsceneIdle);
                    }
                    else
                    {
                        fsm.ChangeState((byte)Character.States.Idle);
                    }
                    break;
                case 35:
                    // A dead player ignores the request and stays in its current state.
                    if (IsDead)
                    {
                        break;
                    }
                    fsm.ChangeState((byte)PlayerStates.InvoluntaryWhistle);
                    break;
                case 36:
                    CutscenePlayerSetFacingRightMessageInfo facingRightMsgInfo = (CutscenePlayerSetFacingRightMessageInfo)param;
                    // Facing right means the animator is not flipped.
                    base.Animator.HorizontalFlipped = !facingRightMsgInfo.FacingRight;
                    break;
                #endregion
                case 27:
                    PersonalHUD.ShowDemoEndScreen();
                    break;
            }
        }
        #endregion
        #region Animations
        /// <summary>
        /// Each Start method hides the hook immediately and then starts the matching PersonalHUD
        /// minigame or tutorial.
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
        /// Broadcasts type 12 to all listeners, with a payload naming this player as the collector.
        /// </summary>
        public void EndCoreCollect()
        {
            SendMessageAll(12, new CoreCollectedMessageInfo() { Player = this });
        }

        /// <summary>
        /// Always hides the playfield overlay layer, then looks for the first CutscenePlayer in the
        /// scene's object list. If none exists, nothing else happens. For the first one found, it
        /// starts a cutscene with a 100 timeout, stores the script player, arms the
        /// end-core-collect flags, disables automatic room music, requests a looping
        /// SurprisedNotPointing animation and enters CutsceneScriptPlaying, then stops searching.
        /// </summary>
        public void LaunchGwarlockPaintingReveal()
        {
            List<GameObjectLayer.GameObjectData> gameObjectList = Scene2d.Active.GameObject2dList;

            Scene2d.Active.Playfield.HideOverlayLayer = true;

            for (int i = 0; i < gameObjectList.Count; i++)
            {
                GameObjectLayer.GameObjectData data = gameObjectList[i];

                GameObject2d obj2d = data.gameObject;
                CutscenePlayer cPlayer = obj2d as CutscenePlayer;
                if (cPlayer != null)
                {
                    this.SendMessageAll(22, new CutsceneStartMessageInfo(100f));
                    this.cutsceneScriptPlayer = cPlayer;
                    this.delayEndCoreCollectActive = false;
                    this.cutsceneScriptShouldEndCoreCollect = true;
                    this.cutsceneScriptDoneAnimation = CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.SurprisedNotPointing;
                    this.cutsceneScriptDoneAnimationDuration = this.Animator.GetAnimationDuration((int)JupiterAnimList.IdleSurprise2);
                    // The end delay is the surprise animation length plus half the idle length.
                    // For example, lengths 1.2 and 0.8 give 1.2 + 0.4 = 1.6.
                    this.delayEndCoreCollectTimer = this.cutsceneScriptDoneAnimationDuration + (this.Animator.GetAnimationDuration((int)JupiterAnimList.Idle01) / 2f);
                    Room levelRoom = Scene2d.Active.UserdataContext as Room;
                    if (levelRoom != null)
                    {
                        levelRoom.DisableAutomaticMusic = true;
                    }
                    this.SendMessageAll(34,
                        new CutscenePlayerAnimationRequestedMessageInfo()
                        {
                            AnimationType = CutscenePlayerAnimationRequestedMessageInfo.AnimationTypes.SurprisedNotPointing,
                            ShouldLoop = true
                        });
                    this.fsm.ChangeState((byte)PlayerStates.CutsceneScriptPlaying);
                    break;
                }
            }
        }

        /// <summary>
        /// Marks the compass as obtained and lifts the door-exit block and super magnet mode. Reset
        /// clears GotCompass again.
        /// </summary>
        public void EndCompassCollect()
        {
            GotCompass = true;
            DoorExitPrevented = false;
            SuperMagnetMode = false;
        }

        /// <summary>
        /// Same as EndCompassCollect but for the boss card flag, which Reset also clears.
        /// </summary>
        public void EndBossCardTutorialCollect()
        {
            GotBossCard = true;
            DoorExitPrevented = false;
            SuperMagnetMode = false;
        }

        public void LaunchOutro(Vector3 anchorOffset)
        {
            // Ignored while any outro state or Victory is active, so a repeated call cannot
            // restart the sequence or hand out pet bonuses twice.
            if (fsm.IsInState((byte)PlayerStates.OutroStart) || fsm.IsInState((byte)PlayerStates.OutroCallAnchor)
             || fsm.IsInState((byte)PlayerStates.OutroWaitForAnchor) || fsm.IsInState((byte)PlayerStates.OutroLand)
             || fsm.IsInState((byte)PlayerStates.OutroRideOff) || fsm.IsInState((byte)PlayerStates.OutroSpinJump)
             || fsm.IsInState((byte)PlayerStates.Victory))
            {
                return;
            }

            // Each non-null pet gets its end-level bonus before the outro starts. The stored
            // anchor offset is used by the outro states.
            for (int i = 0; i < this.pets.Length; i++)
            {
                if (this.pets[i] != null)
                {
                    this.pets[i].DoEndLevelBonusIfActive();
                }
            }

            outroAnchorOffset = anchorOffset;
            fsm.SetState((byte)PlayerStates.OutroStart);
        }
        #endregion

        /// <summary>
        /// Rate-limited by dustIntervalTimer unless interrupt is true. Slide dust is also blocked
        /// while wallSlideDustTimer is above zero, even when interrupt is true.
        /// </summary>
        public void SpawnDust(DustAnimList frame, bool interrupt = false)
        {
            if (dustIntervalTimer > 0 && !interrupt) { return; }

            if (frame == DustAnimList.Slide)
            {
                if (wallSlideDustTimer > 0) { return; }
            }

            GameFX dust = GameFX.Spawn(GameFX.Types.Dust, Position);
            dust.Animator.CurrentAnimation = (int)frame;
            // The dust is linked to the body the player is attached to, or else to the body it
            // pushes against, so it can follow that body's owner.
            if (BodyComponent.LinkParent != null)
            {
                dust.Link = BodyComponent.LinkParent.Owner;
            }
            else if (BodyComponent.PushedAgainst != null)
            {
                dust.Link = BodyComponent.PushedAgainst.Owner;
            }
            if (frame == DustAnimList.Run)
            {
                // Running backwards shows the run dust opposite to the player's flip.
                if (currentAnim == Anims.RunBackwards)
                {
                    dust.Animator.HorizontalFlipped = !this.Animator.HorizontalFlipped;
                }
                else
                {
                    dust.Animator.HorizontalFlipped = this.Animator.HorizontalFlipped;
                }
            }
            else if (frame == DustAnimList.Slide || frame == DustAnimList.Walljump)
            {
                // Slide and walljump dust take their side first from the last wall-slide
                // direction, then from the playfield collision side, then from the player's own
                // flip. A positive X flips the dust; a negative one leaves it unflipped.
                if (wallSlideLastDirection.X != 0)
                {
                    dust.Animator.HorizontalFlipped = wallSlideLastDirection.X > 0;
                }
                else if (BodyComponent.PlayfieldCollision.X != 0)
                {
                    dust.Animator.HorizontalFlipped = BodyComponent.PlayfieldCollision.X > 0;
                }
                else
                {
                    dust.Animator.HorizontalFlipped = this.Animator.HorizontalFlipped;
                }
            }
            // Each spawn restarts the interval, so the check at the top blocks the next
            // non-interrupting spawn until the timer falls to zero.
            dustIntervalTimer = SLOWDOWN_METER_RECHARGE_FADE_DURATION;
        }

        /// <summary>
        /// Resets every motion buffer entry in place. The array itself is not replaced.
        /// </summary>
        private void ResetMotionTrail()
        {
            for (int i = 0; i < motionBufferItems.Length; i++)
            {
                motionBufferItems[i].Reset();
            }
        }

        /// <summary>
        /// Casts a ray straight down 1.5 tiles from pos, so with a tile scale of 16 the ray is 24
        /// units long. Returns true only when nothing is hit. Every property of the shared ray
        /// field is set on each call, so no setting from another cast carries over.
        /// </summary>
        private bool FindFallthruFloor(Vector2 pos)
        {
            ray.Start = pos;
            ray.End = pos + new Vector2(0, Scene2d.Active.Playfield.CollisionLayer.TileScale * 1.5f);
            ray.TestMask = DirectionTests.Down; //Only check bottom collision
            ray.TileMask = PlayfieldMask.Solid; //Filter tiles depending on flags
            ray.IgnoreFallThru = true; //Test ravine-type blocks as well
            ray.CollisionMask = CollisionMask.Player; //Filter rigid bodies as well
            ray.BodyFilter = null; //No function to filter by rigid body
            ray.Userdata = null; //No userdata object required for this filter
            Vector2 collisionPoint = new Vector2();

            if (!Scene2d.Active.CollisionManager.RayCast(ray, out collisionPoint))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests both bottom corners of the collision box, starting 2 units above the player's
        /// position. For example, a box with X -6 and width 12 casts at x-6 and x+5. The drop
        /// happens only when both casts hit nothing. Otherwise no state changes and the method
        /// returns false.
        /// </summary>
        public bool DoDrop()
        {
            //Check fallthru feasibility
            if (FindFallthruFloor(Position2D + new Vector2(CollisionBox.X, -2)) && FindFallthruFloor(Position2D + new Vector2(CollisionBox.X + CollisionBox.Width - 1, -2)))
            {
                AudioManager.Singleton.PlaySound(122);

                fallShouldSpin = true;
                fallFallthroughTimer = 0.06f; //An intentional way to fall for the short duration
                BodyComponent.FallThru = true;

                // Fall-through and the spin flag are set before entering Fall, so the fall state
                // already sees them.
                fsm.ChangeState((byte)PlayerStates.Fall);

                return true;
            }
            return false;
        }
    }
}
