using System;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game.Actor.FXs;
using Paris.Game.Actor.Objects;
using Paris.Game.Controller;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.System.Input;

namespace Paris.Game.Actor
{
    /// <summary>
    /// The player's frame: setup from its PlayerInfo, the per-frame timers and input buffer,
    /// movement and aim, and the layered animations (body, arm, helmet, reticule).
    /// </summary>
    public partial class Player : Character
    {
        /// <summary>
        /// Hook aim reticule distance from the player, in pixels.
        /// </summary>
        private const float HOOK_AIM_DISTANCE = 32f;

        #region Setup

        /// <summary>
        /// Binds the player to its PlayerInfo: its status, its hook, its HUD and its camera.
        /// </summary>
        public void SetPlayerInfo(PlayerInfo playerInfo)
        {
            PlayerInfo = playerInfo;
            Status = GameInfo.Singleton.PlayerStatuses[playerInfo.PlayerID];
            Status.Save = CurrentSave;

            // A hook whose scene has ended went back to its pool with it.
            if (Hook == null || Hook.Disposed)
            {
                Hook = (HookShot)GameObjectPoolManager.Singleton.SpawnObject(PlayerSettings.HOOK_TEMPLATE, Position, false, false);
            }
            Hook.Owner = this;

            MainHUD mainHUD = Scene2d.Active.HUD as MainHUD;
            if (mainHUD != null)
            {
                PersonalHUD = mainHUD.PlayerHUD[playerInfo.PlayerID];
                PersonalHUD.Player = this;
                PersonalHUD.Controller = Controller;
                PersonalHUD.Status = Status;
            }

            if (Camera != null)
            {
                Camera.SwitchTarget(this);
                Camera.FollowOffset = cameraOffset;
                if (PersonalHUD != null)
                {
                    Camera.HUD = PersonalHUD;
                }
            }

            CreatePetIfActive();
            ApplySettings();
            damageOverTimeList.Clear();
            QueueDamageOverTime();
        }

        /// <summary>
        /// Clears what the player carries between rooms: the slowmo and subweapon requests, the
        /// pending interaction and the pets, which are spawned again from the stats.
        /// </summary>
        private void ResetPlayerInventory()
        {
            subweaponSwitchPending = false;
            nextInteractionTarget = null;
            extraJumpCount = 0;
            extraDashCount = 0;
            if (Status != null)
            {
                CreatePetIfActive();
            }
        }

        #endregion

        #region Tick

        public override void Tick(float deltaTime)
        {
            if (PlayerInfo == null)
            {
                base.Tick(deltaTime);
                return;
            }

            UpdateTimers(deltaTime);
            UpdateControlBackBuffer(deltaTime);
            UpdateSlowdown(deltaTime);
            UpdateDamageOverTime(deltaTime);
            UpdateInteraction(deltaTime);

            previousPos = Position;
            base.Tick(deltaTime);

            // Play has begun once the player is out of the load wait, the cutscenes and any
            // intro: its HUD is shown, which lets the mission clock run.
            if (PersonalHUD != null && !IsInCutscene && LevelIntroAnchorObject == null)
            {
                PersonalHUD.Visible = true;
            }
            // The pause key opens the pause menu of the player's HUD.
            if (PersonalHUD != null && !InMenu && ((PlayerController)Controller).PressedPause())
            {
                PersonalHUD.Paused = true;
            }

            UpdatePendingPickupItems(deltaTime);
            if (Controller != null && Controller.GetControllerType() == ParisInputType.Keyboard)
            {
                UpdateMouseMotionTrail(deltaTime);
            }
            UpdateBodyAnimation(deltaTime);
            UpdateArmAnimation(deltaTime);
            UpdateHelmetInvulnerability(deltaTime);
            UpdateHookAimAnim(deltaTime);

            if (shouldCheckForEndGameHardcoreCard)
            {
                shouldCheckForEndGameHardcoreCard = false;
                CheckEndGameHardcoreBountyCard();
            }

            // A save asked for during a transfer or a script is written once the player can act
            // again.
            if (requestedNetworkSave && CurrentSave != null && CanControl())
            {
                requestedNetworkSave = false;
                CurrentSave.RequestSave = true;
            }

            // Once the death screen is over, the run ends and the game goes back to the menu.
            if (IsDead && !missionExitRequested && PersonalHUD != null && PersonalHUD.DeathFinished)
            {
                missionExitRequested = true;
                GameInfo.Singleton.PrepareResults(this, GameInfo.GameCondition.GameOver);
                GameInfo.Singleton.LoadMenu(true);
            }
        }

        private void UpdateTimers(float deltaTime)
        {
            hurtHeavyRetriggerTimer -= deltaTime;
            rollInvulnerabilityTimer -= deltaTime;
            tempInvulnerabilityTimer -= deltaTime;
            weaponCooldownTimer -= deltaTime;
            weaponInstabilityTimer -= deltaTime;
            armGunAnimationTimer -= deltaTime;
            armHookAnimationTimer -= deltaTime;
            armHookShakeTimer -= deltaTime;
            armClosedAnimationTimer -= deltaTime;
            bodyFlashAnimationTimer -= deltaTime;
            aimFreezeCooldownTimer -= deltaTime;
            hookPreventTimer -= deltaTime;
            delayControlInAir -= deltaTime;
            dustIntervalTimer -= deltaTime;
            afterHitTimer -= deltaTime;
            cameraRestrictTimer -= deltaTime;
            cutsceneSlowmoRestrictTimer -= deltaTime;
            hpDrainSoundTimer -= deltaTime;
            missionHpDrainSoundTimer -= deltaTime;
            interactionFocusTimer -= deltaTime;
            lastBoostTimer += deltaTime;
            boostJumpTimeWindow -= deltaTime;
            if (ShockTimer > 0f)
            {
                ShockTimer -= deltaTime;
                shockFX.Visible = ShockTimer > 0f;
            }
            if (cutsceneWaitTimer > 0f)
            {
                cutsceneWaitTimer -= deltaTime;
            }
            if (cameraRestricted && cameraRestrictTimer <= 0f && Camera != null)
            {
                cameraRestricted = false;
                Camera.SwitchTarget(this);
                Camera.CustomDeadZone = Rectangle.Empty;
                cameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET;
            }
            if (Camera != null && !cameraRestricted)
            {
                Camera.FollowOffset = cameraOffset;
                Camera.LockedZone = cameraZone;
            }
            if (delayEndCoreCollectActive)
            {
                delayEndCoreCollectTimer -= deltaTime;
                if (delayEndCoreCollectTimer <= 0f)
                {
                    delayEndCoreCollectActive = false;
                    EndCoreCollect();
                }
            }
        }

        /// <summary>
        /// Each action pressed is remembered for a short time, so a press made a little early (in
        /// the air before landing, during a shot cooldown) still counts.
        /// </summary>
        private void UpdateControlBackBuffer(float deltaTime)
        {
            for (int i = 0; i < (int)BackBufferActions.Count; i++)
            {
                controlBackBuffer[i] -= deltaTime;
            }

            if (Controller == null || InMenu)
            {
                return;
            }

            if (Controller.UseItem(false)) controlBackBuffer[(int)BackBufferActions.UseItem] = PlayerSettings.BACKBUFFER_USE_ITEM_DURATION;
            if (Controller.Hookshot(false)) controlBackBuffer[(int)BackBufferActions.Hookshot] = PlayerSettings.BACKBUFFER_DURATION;
            if (Controller.Jump())
            {
                controlBackBuffer[(int)BackBufferActions.Jump] = PlayerSettings.BACKBUFFER_DURATION;
                controlBackBuffer[(int)BackBufferActions.BoostJump] = PlayerSettings.BACKBUFFER_BOOST_JUMP_DURATION;
            }
            if (Controller.Shoot(false)) controlBackBuffer[(int)BackBufferActions.Shoot] = PlayerSettings.BACKBUFFER_SHOOT_DURATION;
            if (Controller.Aim(false)) controlBackBuffer[(int)BackBufferActions.Aim] = PlayerSettings.BACKBUFFER_DURATION;
            if (Controller.Drop(false)) controlBackBuffer[(int)BackBufferActions.Drop] = PlayerSettings.BACKBUFFER_DURATION;
        }

        /// <summary>
        /// True when the action was pressed within its buffer time; the press is used up.
        /// </summary>
        private bool CheckActionPressed(BackBufferActions action)
        {
            if (controlBackBuffer[(int)action] > 0f)
            {
                controlBackBuffer[(int)action] = 0f;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Slow motion drains the energy while held and regenerates it after a delay otherwise.
        /// </summary>
        private void UpdateSlowdown(float deltaTime)
        {
            if (Status == null || Scene2d.Active == null)
            {
                return;
            }

            // The energy moves in real time, whatever the scene's speed.
            float realDeltaTime = deltaTime / Scene2d.Active.SpeedRatio;
            bool wantsSlowdown = CanControl() && !InMenu && Controller != null && Slowdown() && SlowdownEnergy > 0f;

            if (wantsSlowdown)
            {
                if (!slowdownActive)
                {
                    slowdownActive = true;
                    slowdownMeterToggleTimer = 0f;
                    AudioManager.Singleton.PlaySound((int)SndID.SlowMoin);
                }
                float drain = PlayerSettings.SLOWDOWN_DRAIN_SPEED * (1f - (int)Status.Stats.SlowmoSlowdown / 100f);
                SlowdownEnergy -= drain * realDeltaTime;
                SlowdownRegenDelay = SlowdownEnergy > 0f ? PlayerSettings.SLOWDOWN_REGEN_DELAY : PlayerSettings.SLOWDOWN_OVERUSE_REGEN_DELAY;
            }
            else
            {
                if (slowdownActive)
                {
                    slowdownActive = false;
                    slowdownMeterToggleTimer = 0f;
                    AudioManager.Singleton.PlaySound((int)SndID.SlowMoout);
                }
                if (SlowdownRegenDelay > 0f)
                {
                    SlowdownRegenDelay -= realDeltaTime;
                }
                else if (SlowdownEnergy < SlowdownMaxEnergy)
                {
                    SlowdownEnergy += PlayerSettings.SLOWDOWN_REGEN_SPEED * realDeltaTime;
                    if (SlowdownEnergy >= SlowdownMaxEnergy)
                    {
                        slowdownMeterRechargeTimer = 0f;
                    }
                }
            }

            Scene2d.Active.SpeedRatio = slowdownActive ? PlayerSettings.SLOWDOWN_TIME_RATIO : 1f;
            slowdownMeterToggleTimer += realDeltaTime;
            slowdownMeterRechargeTimer += realDeltaTime;
        }

        /// <summary>
        /// Runs the queued damage over time (HP drains, poison): each entry counts down while it
        /// may, then does its work, which usually queues it again.
        /// </summary>
        private void UpdateDamageOverTime(float deltaTime)
        {
            for (int i = damageOverTimeList.Count - 1; i >= 0; i--)
            {
                DamageOverTimeData data = damageOverTimeList[i];
                if (data.CanUpdateTimer != null && !data.CanUpdateTimer())
                {
                    continue;
                }
                data.Timer -= deltaTime;
                if (data.Timer <= 0f)
                {
                    damageOverTimeList.RemoveAt(i);
                    if (data.Do != null)
                    {
                        data.Do();
                    }
                }
            }

        }

        /// <summary>
        /// Queues each damage over time once; an entry waits while its stat or variant is off and
        /// queues itself again each time it does its work.
        /// </summary>
        private void QueueDamageOverTime()
        {
            if (Status == null)
            {
                return;
            }
            QueueHPDrain();
            QueueHPDrainBattle();
            QueuePoisonVariant();
            QueueVariantHPDrain();
        }

        /// <summary>
        /// Takes away HP through a drain: no hurt state, a drain-coloured number and a HUD shake.
        /// </summary>
        private void DoHPDrainDamage(int amount)
        {
            int prevHP = HP;
            HP -= amount;
            if (prevHP > HP)
            {
                GameInfo.Singleton.ScoringStat[(int)ScoringStats.DamageTaken] += prevHP - HP;
                Scene2d.Active.DmgDisplay.Add(8, (int)PlayerInfo.PlayerID, false, 1f, Position2D + DamageDisplayOffset, prevHP - HP, PlayerSettings.DRAIN_DAMAGE_COLOR, PlayerSettings.DRAIN_DAMAGE_OUTLINE);
            }
            if (PersonalHUD != null)
            {
                PersonalHUD.ApplyHurt(new Vector2(3f, 3f), 0.15f);
            }
            if (hpDrainSoundTimer <= 0f)
            {
                hpDrainSoundTimer = 0.7f;
                AudioManager.Singleton.PlaySound((int)SndID.HurtPoison);
            }
            if (HP <= 0)
            {
                GoToDeadState();
            }
        }

        /// <summary>
        /// Keeps the closest interaction target offered this frame in focus.
        /// </summary>
        private void UpdateInteraction(float deltaTime)
        {
            if (nextInteractionTarget != interactionTarget)
            {
                if (interactionTarget != null)
                {
                    interactionTarget.LeaveFocus();
                }
                interactionTarget = nextInteractionTarget;
                if (interactionTarget != null)
                {
                    interactionTarget.EnterFocus(this);
                }
            }
            nextInteractionTarget = null;
        }

        #endregion

        #region Combat

        /// <summary>
        /// One more enemy killed in the chain; pets give their bonus every time the chain passes
        /// their threshold.
        /// </summary>
        private void AddChain()
        {
            Status.ChainCounter += 1 + (int)Status.Stats.ExtraChainCount;
            int highest = GameInfo.Singleton.ScoringStat[(int)ScoringStats.HighestCombo];
            GameInfo.Singleton.ScoringStat[(int)ScoringStats.HighestCombo] = Math.Max(highest, Status.ChainCounter);

            int threshold = (int)Status.Stats.PetGoldBonusCombo;
            if (threshold > 0 && Status.ChainCounter - Status.LastPetChainBonus >= threshold)
            {
                Status.LastPetChainBonus = Status.ChainCounter;
                for (int i = 0; i < pets.Length; i++)
                {
                    if (pets[i] != null)
                    {
                        pets[i].ChainBonus();
                    }
                }
            }
        }

        /// <summary>
        /// Bounces off an enemy hit from above by the fast-fall attack.
        /// </summary>
        public void HandleEnemyBounce(RigidBody enemyBody)
        {
            if (enemyBody == null || enemyBounce)
            {
                return;
            }
            enemyBounce = true;
            BodyComponent.Displacement.Speed = new Vector3(BodyComponent.Displacement.Speed.X, PlayerSettings.ENEMY_BOUNCE_IMPULSE * 1.5f, 0f);
            delayControlInAir = PlayerSettings.ENEMY_BOUNCE_CONTROL_DELAY;
            extraJumpCount = 0;
            fsm.ChangeState((byte)PlayerStates.Jump);
        }

        /// <summary>
        /// Asks for the subweapon slot to be replaced by the next subweapon picked up.
        /// </summary>
        public void RequestSubweaponSwitch()
        {
            subweaponSwitchPending = true;
        }

        private void AddPendingPickupItem(ItemInfo item)
        {
            if (item.ItemBehaviour != null)
            {
                item.ItemBehaviour.Enqueue(this);
            }
            pendingPickupItems.Add(item);
        }

        #endregion

        #region Movement

        /// <summary>
        /// Movement speed factor from the MoveSpeed stat (a percentage).
        /// </summary>
        private float GetSpeedMod()
        {
            return Status == null ? 1f : 1f + (int)Status.Stats.MoveSpeed / 100f;
        }

        /// <summary>
        /// Fall speed limit; the FallSpeed stat (a percentage) slows or speeds the fall.
        /// </summary>
        private Vector3 GetGravityMax()
        {
            float ratio = Status == null ? 1f : 1f + (int)Status.Stats.FallSpeed / 100f;
            return PlayerSettings.GRAVITY_MAX * Math.Max(ratio, 0.1f);
        }

        /// <summary>
        /// Reads the move and aim input: sets the horizontal speed the body runs toward, the aim
        /// direction and the facing.
        /// </summary>
        private void UpdateMovement(float deltaTime, bool inAir)
        {
            Vector2 dir = Vector2.Zero;
            if (Controller != null && !InMenu && CanControl() && delayControlInAir <= 0f)
            {
                dir = Controller.GetDirection(false);
            }

            UpdateAim(dir);

            if (!forceMomentum)
            {
                float speed = (inAir ? PlayerSettings.INAIRSPEED : PlayerSettings.RUNSPEED) * GetSpeedMod();
                float accel = inAir ? PlayerSettings.INAIRACCEL : PlayerSettings.RUNACCEL;
                if (slowdownActive)
                {
                    speed *= inAir ? PlayerSettings.SLOWDOWN_AIR_SPEED_RATIO : PlayerSettings.SLOWDOWN_RUN_SPEED_RATIO;
                    accel *= inAir ? PlayerSettings.SLOWDOWN_AIR_ACCEL_RATIO : PlayerSettings.SLOWDOWN_RUN_ACCEL_RATIO;
                }
                BodyComponent.Displacement.MaxSpeed = new Vector3(dir.X * speed, BodyComponent.Displacement.MaxSpeed.Y, 0f);
                BodyComponent.Displacement.Acceleration = new Vector3(accel, BodyComponent.Displacement.Acceleration.Y, 0f);
            }
            else if (dir.X != 0f && Math.Sign(dir.X) != Math.Sign(BodyComponent.Displacement.Speed.X))
            {
                forceMomentum = false;
            }

            if (inAir)
            {
                // Holding down falls faster.
                bool pressingDown = dir.Y < 0f;
                Vector3 gravityMax = pressingDown ? PlayerSettings.GRAVITY_MAX_PRESSING_DOWN : GetGravityMax();
                Vector3 gravityAccel = pressingDown ? PlayerSettings.GRAVITY_ACCEL_PRESSING_DOWN : PlayerSettings.GRAVITY_ACCEL;
                if (slowdownActive)
                {
                    gravityMax *= PlayerSettings.SLOWDOWN_FALL_SPEED_RATIO;
                    gravityAccel *= PlayerSettings.SLOWDOWN_FALL_ACCEL_RATIO;
                }
                BodyComponent.Displacement.MaxSpeed = new Vector3(BodyComponent.Displacement.MaxSpeed.X, gravityMax.Y, 0f);
                BodyComponent.Displacement.Acceleration = new Vector3(BodyComponent.Displacement.Acceleration.X, gravityAccel.Y, 0f);
            }

            if (dir.X != 0f && CanFlipFromMoving() && !hookAimActive)
            {
                Animator.HorizontalFlipped = dir.X < 0f;
            }
        }

        /// <summary>
        /// The aim follows the right stick, or the virtual mouse cursor around the player; with
        /// neither it points where the player moves or faces.
        /// </summary>
        private void UpdateAim(Vector2 moveDir)
        {
            Vector2 aim = Vector2.Zero;
            hookAimActive = false;
            if (Controller != null && !InMenu)
            {
                if (Controller.GetControllerType() == ParisInputType.Keyboard)
                {
                    hookMouseAimPosition += Controller.GetMouseDelta();
                    if (hookMouseAimPosition.Length() > Hook.MaxLength)
                    {
                        hookMouseAimPosition = Vector2.Normalize(hookMouseAimPosition) * Hook.MaxLength;
                    }
                    aim = hookMouseAimPosition;
                    hookAimActive = aim != Vector2.Zero;
                }
                else
                {
                    Vector2 stick = Controller.GetRightDirection();
                    aim = new Vector2(stick.X, -stick.Y);
                    hookAimActive = aim.LengthSquared() > 0.25f;
                }
            }

            if (aim == Vector2.Zero)
            {
                aim = moveDir != Vector2.Zero ? new Vector2(moveDir.X, -moveDir.Y) : new Vector2(IsFacingRight ? 1f : -1f, 0f);
            }
            desiredLookDirection = Vector2.Normalize(aim);
            shotDirection = desiredLookDirection;
            lastLookDirection = desiredLookDirection;

            if (hookAimActive && desiredLookDirection.X != 0f && CanFlip())
            {
                Animator.HorizontalFlipped = desiredLookDirection.X < 0f;
            }
        }

        private bool HandleJump()
        {
            if (!CanJump() || !CanControl())
            {
                return false;
            }
            if (CheckActionPressed(BackBufferActions.Jump))
            {
                controlBackBuffer[(int)BackBufferActions.BoostJump] = 0f;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A jump pressed in the air uses one of the extra jumps the ExtraJump stat gives.
        /// </summary>
        private bool HandleAirJump()
        {
            if (Status != null && extraJumpCount < (int)Status.Stats.ExtraJump && HandleJump())
            {
                extraJumpCount++;
                return true;
            }
            return false;
        }

        private bool HandleDrop()
        {
            return CanControl() && CheckActionPressed(BackBufferActions.Drop);
        }

        /// <summary>
        /// Throws the hook in the aim direction.
        /// </summary>
        private void HandleHookStart()
        {
            if (!CanControl() || InMenu || !CanHook() || !CheckActionPressed(BackBufferActions.Hookshot))
            {
                return;
            }
            hookStartPos = Position2D;
            Hook.Start(shotDirection);
            armHookAnimationTimer = PlayerSettings.ARM_HOOK_ANIMATION_TIME;
            armAngle = ParisMath.Angle(shotDirection);
            AudioManager.Singleton.PlaySound((int)SndID.HookThrow);
        }

        /// <summary>
        /// Whether the sector is at most reach sectors away from the player's, on each axis.
        /// </summary>
        public bool IsInReachOfSector(Vector2 sector, int reach)
        {
            return Math.Abs(sector.X - sectorPos.X) <= reach && Math.Abs(sector.Y - sectorPos.Y) <= reach;
        }

        #endregion

        #region Animation

        /// <summary>
        /// Plays one of the player's animations on the body. With keepFrame the new animation
        /// goes on from the current frame, so a body variant switch does not restart it.
        /// </summary>
        private void PlayAnimation(Anims anim, bool keepFrame = false)
        {
            int frame = Animator.CurrentFrameID;
            currentAnim = anim;
            bodyAnimation = (int)GetBodyAnimation(anim);
            Animator.CurrentAnimation = bodyAnimation;
            if (keepFrame)
            {
                Animator.CurrentFrameID = Math.Min(frame, Math.Max(Animator.CurrentAnimationFrameCount - 1, 0));
            }
            else
            {
                Animator.Replay();
            }
        }

        /// <summary>
        /// The body shows the hook on the back while it is ready, and flashes after a shot.
        /// </summary>
        private JupiterAnimList GetBodyAnimation(Anims anim)
        {
            AnimInfo info = PLAYER_ANIM_INFO[(int)anim];
            bool withHook = Hook != null && Hook.Ready;
            bool flash = bodyFlashAnimationTimer > 0f;
            if (withHook)
            {
                return flash ? info.BodyHookFlashAnimation : info.BodyHookAnimation;
            }
            return flash ? info.BodyFlashAnimation : info.BodyAnimation;
        }

        private void UpdateBodyAnimation(float deltaTime)
        {
            int animation = (int)GetBodyAnimation(currentAnim);
            if (animation != bodyAnimation)
            {
                int frame = Animator.CurrentFrameID;
                bodyAnimation = animation;
                Animator.CurrentAnimation = animation;
                Animator.CurrentFrameID = Math.Min(frame, Math.Max(Animator.CurrentAnimationFrameCount - 1, 0));
            }

            // The cape follows the body.
            AnimInfo info = PLAYER_ANIM_INFO[(int)currentAnim];
            capeAnimator.Visible = Visible && info.CapeAnimation.HasValue;
            if (capeAnimator.Visible)
            {
                capeAnimator.CurrentAnimation = (int)info.CapeAnimation.Value;
                capeAnimator.CurrentFrameID = Math.Min(Animator.CurrentFrameID, Math.Max(capeAnimator.CurrentAnimationFrameCount - 1, 0));
                capeAnimator.HorizontalFlipped = Animator.HorizontalFlipped;
                capeAnimator.SetPosition(Position);
            }
        }

        /// <summary>
        /// Index of the aim among the steps from straight up (0) to straight down (steps - 1), on
        /// the side the player faces.
        /// </summary>
        private int GetAimStep(int steps)
        {
            float angleFromUp = (float)Math.Atan2(Math.Abs(shotDirection.X), -shotDirection.Y);
            int step = (int)Math.Round(angleFromUp / MathHelper.Pi * (steps - 1));
            return ParisMath.Clamp(step, 0, steps - 1);
        }

        /// <summary>
        /// Where the hook leaves the hand, from the player's position.
        /// </summary>
        private Vector3 GetHookOffset()
        {
            Vector3 offset = HOOK_OFFSETS[GetAimStep(HOOK_OFFSETS.Length)];
            return IsFacingRight ? offset : new Vector3(-offset.X, offset.Y, offset.Z);
        }

        /// <summary>
        /// Where the gun's muzzle is, from the player's position.
        /// </summary>
        private Vector3 GetGunOffset()
        {
            Vector3 offset = GUN_OFFSETS[GetAimStep(GUN_OFFSETS.Length)];
            return IsFacingRight ? offset : new Vector3(-offset.X, offset.Y, offset.Z);
        }

        private bool IsArmInHookPose()
        {
            return armHookAnimationTimer > 0f || (Hook != null && !Hook.Ready);
        }

        /// <summary>
        /// The arm holds the gun for a while after a shot, the hook hand while the hook is out,
        /// and hangs otherwise; gun and hook follow the aim.
        /// </summary>
        private void UpdateArmAnimation(float deltaTime)
        {
            ArmAnimInfo arm = PLAYER_ANIM_INFO[(int)currentAnim].ArmAnimations;
            armAnimator.Visible = Visible && arm != null && !IsDead;
            if (!armAnimator.Visible)
            {
                return;
            }

            int animation;
            if (IsArmInHookPose())
            {
                animation = (int)arm.HookAnimation + GetAimStep(HOOK_OFFSETS.Length);
            }
            else if (armGunAnimationTimer > 0f && !armGunHide)
            {
                animation = (int)arm.GunAnimation + GetAimStep(GUN_OFFSETS.Length);
            }
            else
            {
                armGunHide = true;
                animation = (int)arm.NormalAnimation;
            }

            if (armAnimator.CurrentAnimation != animation)
            {
                armAnimator.CurrentAnimation = animation;
            }
            armAnimator.CurrentFrameID = Math.Min(Animator.CurrentFrameID, Math.Max(armAnimator.CurrentAnimationFrameCount - 1, 0));
            armAnimator.HorizontalFlipped = Animator.HorizontalFlipped;
            armAnimator.SetPosition(Position + ParisMath.ToVector3(armAnimationOffset));
        }

        /// <summary>
        /// The helmet (force field) shows over the body while its timer runs and blinks before it
        /// ends.
        /// </summary>
        private void UpdateHelmetInvulnerability(float deltaTime)
        {
            if (helmetInvulnerabilityTimer > 0f)
            {
                helmetInvulnerabilityTimer -= deltaTime;
                JupiterAnimList? helmet = PLAYER_ANIM_INFO[(int)currentAnim].HelmetAnimation;
                helmetAnimator.Visible = Visible && helmet.HasValue && (helmetInvulnerabilityTimer > 1f || (int)(helmetInvulnerabilityTimer * 10f) % 2 == 0);
                if (helmet.HasValue)
                {
                    helmetAnimator.CurrentAnimation = (int)helmet.Value;
                }
                helmetAnimator.HorizontalFlipped = Animator.HorizontalFlipped;
                helmetAnimator.SetPosition(Position);
                if (helmetInvulnerabilityTimer <= 0f && helmetWasEquipped)
                {
                    helmetWasEquipped = false;
                    AudioManager.Singleton.PlaySound((int)SndID.SubweaponInvicibility);
                }
            }
            else
            {
                helmetInvulnerabilityTimer = 0f;
                helmetAnimator.Visible = false;
            }
        }

        /// <summary>
        /// The reticule shows where the hook would go while aiming.
        /// </summary>
        private void UpdateHookAimAnim(float deltaTime)
        {
            hookAimAnim.Visible = Visible && hookAimActive && Hook != null && Hook.Ready && !InMenu;
            if (!hookAimAnim.Visible)
            {
                hookAimTimer = 0f;
                return;
            }
            hookAimTimer += deltaTime;
            Vector2 target = Controller != null && Controller.GetControllerType() == ParisInputType.Keyboard
                ? hookMouseAimPosition
                : shotDirection * HOOK_AIM_DISTANCE;
            hookAimAnim.SetPosition(Position2D + new Vector2(0f, -16f) + target);
        }

        public override void Render()
        {
            if (!Visible)
            {
                return;
            }
            base.Render();

            float priority = GetRenderPriority();
            if (capeAnimator.Visible) capeAnimator.Render(priority);
            if (armAnimator.Visible) armAnimator.Render(priority);
            if (helmetAnimator.Visible) helmetAnimator.Render(priority);
            if (collectionContainerAnimator.Visible) collectionContainerAnimator.Render(priority);
            if (collectionAnimator.Visible) collectionAnimator.Render(priority);
            if (shockFX.Visible) shockFX.Render(priority);
            if (hookAimAnim.Visible) hookAimAnim.Render(priority);
        }

        #endregion
    }
}
