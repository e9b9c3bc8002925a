/*
 * Player state handlers for the FSM. Each takes a StateStep: Init sets the state up, Update runs
 * every frame and calls fsm.ChangeState when the state should end, and a few states use Exit to
 * restore body settings. The states cover hurt and death, running, jumping and falling, the hook,
 * doors, waiting for the level to load, the intro and outro rides on a LevelIntroAnchor, victory
 * and mission end, and cutscene control. Shared fields tie the states together. localTimer is
 * reused by many states, and each resets it in Init. fallPeakHeight carries from Jump through Fall
 * into Land, and the outroJump* fields describe one curve that both the outro and cutscene jumps
 * follow through UpdateJumpCurve.
 */
using System;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;
using Paris.Game.Cutscenes;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    /// <summary>
    /// The player's states, registered in AddStates in PlayerStates order.
    /// </summary>
    public partial class Player : Character
    {
        /// <summary>
        /// Time the intro and outro jumps take between the anchor and the floor.
        /// </summary>
        private const float INTRO_OUTRO_JUMP_DURATION = 0.5f;

        /// <summary>
        /// Time the victory pose is held before the mission ends.
        /// </summary>
        private const float VICTORY_DURATION = 1.5f;

        #region Hurt and death

        /// <summary>
        /// Every one of these must hold for the player to take damage. Each of the three timers
        /// must be at or below zero, the FSM must not be in Hurt, and no cutscene may be running. A
        /// single tempInvulnerabilityTimer of 0.2 still left is enough to make the player
        /// invulnerable.
        /// </summary>
        public override bool IsVulnerable
        {
            get
            {
                return base.IsVulnerable && tempInvulnerabilityTimer <= 0f && rollInvulnerabilityTimer <= 0f
                    && helmetInvulnerabilityTimer <= 0f && !fsm.IsInState((byte)PlayerStates.Hurt) && !IsInCutscene;
            }
        }

        /// <summary>
        /// The base call runs first, so HP already reflects the hit when it is checked at the end.
        /// The scoring stat, chain reset, knockback direction and HUD shake are applied on every
        /// hit, fatal or not.
        /// </summary>
        protected override void DoHurt(DamageInfo dmg, int effectiveDamage)
        {
            base.DoHurt(dmg, effectiveDamage);

            GameInfo.Singleton.ScoringStat[(int)ScoringStats.DamageTaken] += effectiveDamage;
            Status.ChainCounter = 0;
            Status.LastPetChainBonus = 0;
            // The stat is truncated to an int before it becomes the timer value.
            afterHitTimer = (int)Status.Stats.ShotDamageAfterHitTime;
            // The player is knocked away from the damage owner. An owner to the right gives -1,
            // pushing the player left. An owner at the same X, to the left, or null gives 1.
            hurtKnockbackLevel = dmg.Owner != null && dmg.Owner.Position.X > Position.X ? -1 : 1;
            if (PersonalHUD != null)
            {
                PersonalHUD.ApplyHurt(new Vector2(4f, 4f), 0.25f);
            }
            // When HP has dropped to zero, no change to Hurt is made here.
            if (HP > 0)
            {
                fsm.ChangeState((byte)PlayerStates.Hurt);
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            // The base dead handling runs before the player-specific setup, on every step.
            base.StateDead(stateStep, deltaTime);
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    PlayAnimation(Anims.Death, false);
                    // Ends any slow-motion on death, so a later state cannot inherit it.
                    slowdownActive = false;
                    if (Hook != null)
                    {
                        Hook.HideImmediately();
                    }
                    if (PersonalHUD != null)
                    {
                        PersonalHUD.StartDeath(Animator.HorizontalFlipped);
                    }
                    break;
            }
        }

        public void StateHurt(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // The base hurt time grows by the ExtraInvulnerability stat as a percentage.
                    // For example, a stat of 50 gives HURT_DURATION × 1.5, and a stat of 0 gives
                    // HURT_DURATION.
                    hurtTimer = PlayerSettings.HURT_DURATION * (1f + (int)Status.Stats.ExtraInvulnerability / 100f);
                    hurtHeavyRetriggerTimer = PlayerSettings.HURT_HEAVY_RETRIGGER_DURATION;
                    blinkTimer = 0f;
                    forceMomentum = false;
                    // The knockback impulse is mirrored by the sign chosen in DoHurt, while its
                    // vertical part is always the same.
                    BodyComponent.Displacement.Speed = new Vector3(PlayerSettings.HURT_IMPULSE.X * hurtKnockbackLevel, PlayerSettings.HURT_IMPULSE.Y, 0f);
                    delayControlInAir = PlayerSettings.HURT_INAIR_RECOVER_DELAY;
                    PlayAnimation(Anims.Hurt, false);
                    // The previous hurt sound is passed as the one to exclude, so the pick among
                    // HeroHurt01 to HeroHurt03 avoids repeating it.
                    lastHurtSoundID = (SndID)ParisMath.GetRandomExclude((int)SndID.HeroHurt01, (int)SndID.HeroHurt03, (int)lastHurtSoundID);
                    AudioManager.Singleton.PlaySound((int)lastHurtSoundID, -1);
                    break;
                case FSM.StateStep.Update:
                    UpdateGroundDetection(deltaTime, true);
                    UpdateMovement(deltaTime, true);
                    hurtTimer -= deltaTime;
                    blinkTimer += deltaTime;
                    // The visibility flips every HURT_BLINK_SPEED seconds. For example,
                    // blinkTimer/HURT_BLINK_SPEED = 2.7 floors to 2, which is even, so the player
                    // is shown. A value of 3.1 floors to 3, which is odd, so the player is hidden.
                    blinkedOut = (int)(blinkTimer / PlayerSettings.HURT_BLINK_SPEED) % 2 == 1;
                    Animator.Visible = !blinkedOut;

                    // Control comes back after the knockback; the blinking (and the
                    // invulnerability) goes on for the rest of the hurt time.
                    if (hurtTimer <= PlayerSettings.HURT_DURATION - PlayerSettings.HURT_INAIR_RECOVER_DELAY * 3f || hurtTimer <= 0f)
                    {
                        // The exit comes after 3 × HURT_INAIR_RECOVER_DELAY has elapsed measured
                        // from HURT_DURATION. Because hurtTimer started above HURT_DURATION when
                        // the stat is non-zero, that extra time is also waited out here. The
                        // player is forced visible so a blink does not leave it hidden.
                        Animator.Visible = true;
                        // The remaining hurt time carries over as temporary invulnerability, which
                        // IsVulnerable checks, so leaving Hurt early does not end the protection.
                        tempInvulnerabilityTimer = Math.Max(hurtTimer, 0f);
                        fsm.ChangeState(ShouldFall() ? (byte)PlayerStates.Fall : (byte)Character.States.Idle);
                    }
                    break;
            }
        }

        #endregion

        #region Ground and air

        /// <summary>
        /// Run resets the air-action budgets and re-enables aim freeze, as landing does. Update
        /// checks in priority order: falling, then menu or hook response, then stopping, then
        /// shooting or an item, then dash, then hook start. Only when none of these takes the frame
        /// do the animation, sounds, dust and jump or drop run.
        /// </summary>
        public void StateRun(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // Touching ground on foot refills the extra jumps and dashes that air actions
                    // use up.
                    extraJumpCount = 0;
                    extraDashCount = 0;
                    canAimFreeze = true;
                    PlayAnimation(Anims.Run, false);
                    if (CanPlayStepSound(true))
                    {
                        PlayStepSound();
                    }
                    break;
                case FSM.StateStep.Update:
                    UpdateGroundDetection(deltaTime, false);
                    UpdateMovement(deltaTime, false);
                    UpdateMotionTrail(deltaTime);

                    // Ground detection and movement have already run this frame, so walking off a
                    // ledge is caught before any input is read.
                    if (ShouldFall())
                    {
                        fsm.ChangeState((byte)PlayerStates.Fall);
                        break;
                    }
                    if (InMenu || HandleHookResponse())
                    {
                        break;
                    }
                    // No horizontal target speed means no input, so the state drops to Idle. Below
                    // this point MaxSpeed.X is known to be non-zero.
                    if (BodyComponent.Displacement.MaxSpeed.X == 0f)
                    {
                        fsm.ChangeState((byte)Character.States.Idle);
                        break;
                    }
                    if (Shoot(deltaTime) || UseItem())
                    {
                        break;
                    }
                    Vector2 dir = Controller != null ? Controller.GetDirection() : Vector2.Zero;
                    if (HandleDash(dir))
                    {
                        break;
                    }
                    HandleHookStart();

                    // Backwards means moving against the facing. Facing right expects a sign of 1,
                    // so a MaxSpeed.X of -100 (sign -1) matches the -1 tested for and gives
                    // RunBackwards.
                    bool backwards = Math.Sign(BodyComponent.Displacement.MaxSpeed.X) == (IsFacingRight ? -1 : 1);
                    HandlePushAnim(deltaTime, Hook.Ready ? Anims.Push : Anims.PushNoHook, backwards ? Anims.RunBackwards : Anims.Run);
                    if (Animator.HasJustChangedFrame && CanPlayStepSound(false))
                    {
                        PlayStepSound();
                    }
                    // Dust is spawned whenever the interval timer has run out; this method does
                    // not reset the timer.
                    if (dustIntervalTimer <= 0f)
                    {
                        SpawnDust(DustAnimList.Run);
                    }

                    // A jump takes priority over a drop through the floor within the same frame.
                    if (HandleJump())
                    {
                        DoJump();
                    }
                    else if (HandleDrop())
                    {
                        DoDrop();
                    }
                    break;
            }
        }

        public void StateJump(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // The jump impulse is a vertical speed where up is negative Y, as shown by
                    // Update treating Speed.Y >= 0 as falling and by fallPeakHeight keeping the
                    // minimum Y.
                    float impulse = PlayerSettings.JUMP_IMPULSE;
                    // The boosted impulse applies once per boost. boostJumped blocks a second
                    // boosted jump, and the window must still be open.
                    if (justBoosted && !boostJumped && boostJumpTimeWindow > 0f)
                    {
                        impulse *= PlayerSettings.BOOST_JUMP_SPEED_RATIO;
                        boostJumped = true;
                    }
                    // A bounce off an enemy keeps the vertical speed it already set instead of
                    // using the jump impulse.
                    if (!enemyBounce)
                    {
                        BodyComponent.Displacement.Speed = new Vector3(BodyComponent.Displacement.Speed.X, impulse, 0f);
                    }
                    // Fall treats groundAirTimer reaching zero as touching ground, so starting it
                    // at the tolerance keeps a fresh jump from landing at once.
                    groundAirTimer = PlayerSettings.FALL_TOLERANCE_TIME;
                    jumpBeginDuration = PlayerSettings.JUMP_BEGIN_DURATION;
                    airPhase = InAirPhase.B;
                    // The peak tracking starts at takeoff; smaller Y is higher.
                    fallPeakHeight = Position.Y;
                    PlayAnimation(Anims.Jump_B, false);
                    break;
                case FSM.StateStep.Update:
                    UpdateMovement(deltaTime, true);
                    UpdateMotionTrail(deltaTime);
                    jumpBeginDuration -= deltaTime;
                    fallPeakHeight = Math.Min(fallPeakHeight, Position.Y);

                    // Letting go of jump early cuts the rise short.
                    if (Controller != null && !Controller.PowerJump() && BodyComponent.Displacement.Speed.Y < PlayerSettings.JUMP_IMPULSE * 0.5f)
                    {
                        BodyComponent.Displacement.Speed = new Vector3(BodyComponent.Displacement.Speed.X, PlayerSettings.JUMP_IMPULSE * 0.5f, 0f);
                    }
                    // Phase C starts once the rise has slowed past half the impulse. With an
                    // impulse of -400, a speed of -150 is greater than -200, so the player
                    // switches to the Jump_C loop.
                    if (airPhase == InAirPhase.B && BodyComponent.Displacement.Speed.Y > PlayerSettings.JUMP_IMPULSE * 0.5f)
                    {
                        airPhase = InAirPhase.C;
                        PlayAnimation(Anims.Jump_C, true);
                    }
                    // The rise ends when the speed turns downward or when a vertical playfield
                    // collision is reported, such as hitting a ceiling.
                    if (BodyComponent.Displacement.Speed.Y >= 0f || BodyComponent.PlayfieldCollision.Y > 0)
                    {
                        fsm.ChangeState((byte)PlayerStates.Fall);
                        break;
                    }
                    UpdateAirActions(deltaTime);
                    break;
            }
        }

        public void StateFall(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    airPhase = InAirPhase.B;
                    // Keeping the lower Y means a jump's peak survives into the fall. A fall that
                    // starts by walking off a ledge restarts the peak from where it begins.
                    fallPeakHeight = Math.Min(fallPeakHeight, Position.Y);
                    // A spin plays only if a hook release requested one (fallShouldSpin) and
                    // CanAirSpin allows it. The flag is cleared in both cases so the spin happens
                    // at most once per request.
                    PlayAnimation(fallShouldSpin && CanAirSpin() ? Anims.Spin : Anims.Fall_B, false);
                    fallShouldSpin = false;
                    break;
                case FSM.StateStep.Update:
                    UpdateGroundDetection(deltaTime, true);
                    UpdateMovement(deltaTime, true);
                    UpdateMotionTrail(deltaTime);

                    // While the fall-through timer runs the player passes through pass-through
                    // floors. When the timer expires, FallThru is turned off so they become solid
                    // again.
                    if (fallFallthroughTimer > 0f)
                    {
                        fallFallthroughTimer -= deltaTime;
                        if (fallFallthroughTimer <= 0f)
                        {
                            BodyComponent.FallThru = false;
                        }
                    }
                    // After the one-shot spin, the fall animation takes over.
                    if (currentAnim == Anims.Spin && Animator.Finished)
                    {
                        PlayAnimation(Anims.Fall_B, false);
                    }
                    // The spin is never interrupted by phase C. Phase C starts once the downward
                    // speed exceeds half the gravity cap.
                    if (airPhase == InAirPhase.B && currentAnim != Anims.Spin && BodyComponent.Displacement.Speed.Y > GetGravityMax().Y * 0.5f)
                    {
                        airPhase = InAirPhase.C;
                        PlayAnimation(Anims.Fall_C, true);
                    }

                    // Landing waits for both ground contact and the end of the fall-through, so a
                    // drop through a platform does not land on that same platform.
                    if (groundAirTimer <= 0f && fallFallthroughTimer <= 0f)
                    {
                        // The height is measured from the peak. For example, a peak at Y 100 and
                        // ground at Y 100 + HARD_LAND_HEIGHT + 1 gives a hard landing.
                        hardLanding = Position.Y - fallPeakHeight > PlayerSettings.HARD_LAND_HEIGHT;
                        fsm.ChangeState((byte)PlayerStates.Land);
                        break;
                    }
                    // A mid-air jump, as HandleAirJump allows, restarts the Jump state.
                    if (HandleAirJump())
                    {
                        DoJump();
                        break;
                    }
                    UpdateAirActions(deltaTime);
                    break;
            }
        }

        /// <summary>
        /// What the player can do in the air: hook, shoot, use an item, dash, aim freeze.
        /// </summary>
        private void UpdateAirActions(float deltaTime)
        {
            // The checks run in priority order, and the first one that acts ends the frame. Aim
            // freeze is only tried when nothing else has acted.
            if (InMenu || HandleHookResponse())
            {
                return;
            }
            if (Shoot(deltaTime) || UseItem())
            {
                return;
            }
            Vector2 dir = Controller != null ? Controller.GetDirection() : Vector2.Zero;
            if (HandleDash(dir))
            {
                return;
            }
            HandleHookStart();
            // Aim freeze needs several things at once: the per-landing flag that Run and Land
            // reset, an expired cooldown, CanAimFreeze, and a buffered Aim press.
            if (canAimFreeze && aimFreezeCooldownTimer <= 0f && CanAimFreeze() && CheckActionPressed(BackBufferActions.Aim))
            {
                DoAimFreeze();
            }
        }

        public void StateLand(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // A hard landing holds the player in Land for the longer HARD_LAND_DURATION.
                    localTimer = hardLanding ? PlayerSettings.HARD_LAND_DURATION : PlayerSettings.LAND_DURATION;
                    enemyBounce = false;
                    justBoosted = false;
                    forceMomentum = false;
                    fallPeakHeight = Position.Y;
                    extraJumpCount = 0;
                    extraDashCount = 0;
                    canAimFreeze = true;
                    // The vertical cap and acceleration are put back to gravity values, which
                    // earlier states such as hook or fly may have changed. The horizontal parts
                    // are left as they are.
                    BodyComponent.Displacement.MaxSpeed = new Vector3(BodyComponent.Displacement.MaxSpeed.X, GetGravityMax().Y, 0f);
                    BodyComponent.Displacement.Acceleration = new Vector3(BodyComponent.Displacement.Acceleration.X, PlayerSettings.GRAVITY_ACCEL.Y, 0f);
                    PlayAnimation(Anims.Land, false);
                    SpawnDust(DustAnimList.Land, true);
                    lastLandSoundID = (SndID)ParisMath.GetRandomExclude((int)SndID.HeroLanding01, (int)SndID.HeroLanding02, (int)lastLandSoundID);
                    // The random pick still advances lastLandSoundID on a hard landing, even
                    // though the fixed hard-landing sound is the one played.
                    AudioManager.Singleton.PlaySound((int)(hardLanding ? SndID.HeroHardLanding01 : lastLandSoundID), -1);
                    // The flag is consumed here, so the next landing is soft unless Fall sets it
                    // again.
                    hardLanding = false;
                    break;
                case FSM.StateStep.Update:
                    localTimer -= deltaTime;
                    UpdateGroundDetection(deltaTime, false);
                    UpdateMovement(deltaTime, false);
                    if (ShouldFall())
                    {
                        fsm.ChangeState((byte)PlayerStates.Fall);
                        break;
                    }
                    if (HandleJump())
                    {
                        DoJump();
                        break;
                    }
                    // Any horizontal input cuts the landing short. The player goes to Run if
                    // CanRun allows it, otherwise to Idle; the timer expiring with no input also
                    // gives Idle.
                    if (localTimer <= 0f || BodyComponent.Displacement.MaxSpeed.X != 0f)
                    {
                        fsm.ChangeState(BodyComponent.Displacement.MaxSpeed.X != 0f && CanRun() ? (byte)PlayerStates.Run : (byte)Character.States.Idle);
                    }
                    break;
            }
        }

        public void StateAimFreeze(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    localTimer = PlayerSettings.AIM_FREEZE_DURATION;
                    // With displacement off the player hangs in mid-air for the freeze.
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    BodyComponent.Displacement.Enabled = false;
                    PlayAnimation(Anims.AimLock, true);
                    AudioManager.Singleton.PlaySound((int)SndID.AimLock);
                    break;
                case FSM.StateStep.Update:
                    localTimer -= deltaTime;
                    UpdateAim(Controller != null ? Controller.GetDirection() : Vector2.Zero);
                    Shoot(deltaTime);
                    // The freeze ends on the timeout or when Aim is released. With no controller
                    // only the timeout applies.
                    if (localTimer <= 0f || (Controller != null && !Controller.Aim(true)))
                    {
                        BodyComponent.Displacement.Enabled = true;
                        // The cooldown starts at exit, and UpdateAirActions will not allow another
                        // freeze until it runs out. The state always hands over to Fall and turns
                        // displacement back on.
                        aimFreezeCooldownTimer = PlayerSettings.AIM_FREEZE_COOLDOWN;
                        fsm.ChangeState((byte)PlayerStates.Fall);
                    }
                    break;
            }
        }

        public void StateUseItem(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // The animation is chosen once from whether the player is airborne at the
                    // start of the throw.
                    PlayAnimation(ShouldFall() ? Anims.ThrowGrenadeAir : Anims.ThrowGrenade, false);
                    break;
                case FSM.StateStep.Update:
                    // Airborne is rechecked every frame, so the throw can start in the air and end
                    // on the ground, or the reverse.
                    bool inAir = ShouldFall();
                    UpdateGroundDetection(deltaTime, inAir);
                    UpdateMovement(deltaTime, inAir);
                    if (Animator.Finished)
                    {
                        fsm.ChangeState(inAir ? (byte)PlayerStates.Fall : (byte)Character.States.Idle);
                    }
                    break;
            }
        }

        public void StateFlyMode(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // The same acceleration is used on both axes, and FallThru lets the player
                    // pass through floors while flying.
                    BodyComponent.Displacement.Acceleration = new Vector3(PlayerSettings.INAIRACCEL, PlayerSettings.INAIRACCEL, 0f);
                    BodyComponent.FallThru = true;
                    PlayAnimation(Anims.Fall_B, false);
                    break;
                case FSM.StateStep.Update:
                    Vector2 dir = Controller != null && !InMenu ? Controller.GetDirection() : Vector2.Zero;
                    UpdateAim(dir);
                    float speed = PlayerSettings.RUNSPEED * 2f;
                    // The stick direction scales a cap of twice the run speed, and Y is negated to
                    // match the body's axis. For example, dir (0.7, 0.7) gives 1.4 × RUNSPEED on
                    // each axis.
                    BodyComponent.Displacement.MaxSpeed = new Vector3(dir.X * speed, -dir.Y * speed, 0f);
                    Shoot(deltaTime);
                    break;
                case FSM.StateStep.Exit:
                    BodyComponent.FallThru = false;
                    // Leaving fly mode restores gravity and pass-through floors, since Init
                    // overwrote them.
                    BodyComponent.Displacement.MaxSpeed = GetGravityMax();
                    BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
                    break;
            }
        }

        #endregion

        #region Hook

        public void StateHookAttach(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // forceMomentum and FallThru stay on for the whole pull so the player can pass
                    // floors on the way to the hook.
                    forceMomentum = true;
                    BodyComponent.FallThru = true;
                    PlayAnimation(Anims.HookPull, false);
                    AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.HookConnect01, (int)SndID.HookConnect03), -1);
                    break;
                case FSM.StateStep.Update:
                    UpdateAim(Vector2.Zero);
                    Vector3 toHook = Hook.Position - Position;
                    // HookSpeed is a percentage bonus; a stat of 20 gives 1.2 × HOOK_ATTACH_SPEED.
                    // During slowdown the result is also scaled by the slowdown ratio and the
                    // HookSpeedSlowmo bonus.
                    float speed = PlayerSettings.HOOK_ATTACH_SPEED * (1f + (int)Status.Stats.HookSpeed / 100f);
                    if (slowdownActive)
                    {
                        speed *= PlayerSettings.SLOWDOWN_HOOK_ATTACH_SPEED_RATIO * (1f + (int)Status.Stats.HookSpeedSlowmo / 100f);
                    }

                    // Arriving, losing the hook or jumping off ends the pull, with a small hop.
                    if (!Hook.LatchedOn || toHook.Length() <= PlayerSettings.HOOK_ATTACH_CONNECTION_OFFSET || CheckHookTargetCollidesWithPlayer())
                    {
                        Hook.ReturnToPlayer();
                        BodyComponent.FallThru = false;
                        // The exit hop keeps half the horizontal speed and uses half the propel
                        // impulse upward. delayControlInAir then holds off air control briefly.
                        BodyComponent.Displacement.Speed = new Vector3(BodyComponent.Displacement.Speed.X * 0.5f, PlayerSettings.HOOK_PROPEL_JUMP_IMPULSE * 0.5f, 0f);
                        delayControlInAir = PlayerSettings.HOOK_PROPEL_CONTROL_DELAY;
                        fallShouldSpin = true;
                        forceMomentum = false;
                        fsm.ChangeState((byte)PlayerStates.Fall);
                        break;
                    }
                    // Jumping drops the hook and passes into a normal jump from the current
                    // motion.
                    if (HandleJump())
                    {
                        Hook.ReturnToPlayer();
                        BodyComponent.FallThru = false;
                        forceMomentum = false;
                        DoJump();
                        break;
                    }

                    // The distance check above runs first, so toHook is not zero here as long as
                    // the connection offset is not negative. MaxSpeed is set to the same vector so
                    // the body's target matches the pull.
                    Vector3 velocity = Vector3.Normalize(toHook) * speed;
                    BodyComponent.Displacement.Speed = velocity;
                    BodyComponent.Displacement.MaxSpeed = velocity;
                    // The player faces the hook while being pulled.
                    Animator.HorizontalFlipped = toHook.X < 0f;
                    Shoot(deltaTime);
                    break;
                case FSM.StateStep.Exit:
                    // FallThru is cleared on any exit, including changes made from outside this
                    // state.
                    BodyComponent.FallThru = false;
                    break;
            }
        }

        public void StateHookPullBack(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // The release flag and tug timer are reset on each pull, since they latch
                    // during Update.
                    hookPullRelease = false;
                    hookPullPostReleaseTimer = PlayerSettings.HOOK_PULL_TUG_DURATION;
                    PlayAnimation(Anims.HookPull, false);
                    // Pulling an open door takes the player through it.
                    door = Hook.GameObjectTarget as Door;
                    if (CanUseDoor())
                    {
                        fsm.ChangeState((byte)PlayerStates.ExitRoom);
                    }
                    break;
                case FSM.StateStep.Update:
                    bool inAir = ShouldFall();
                    UpdateGroundDetection(deltaTime, inAir);
                    // Horizontal movement stops during the pull, but the vertical cap is kept so
                    // an airborne player still falls.
                    BodyComponent.Displacement.MaxSpeed = new Vector3(0f, BodyComponent.Displacement.MaxSpeed.Y, 0f);
                    // The pull ends at once: its target takes the pull (a barrier pops) and the
                    // hook lets go; the tug plays out before the player is free again.
                    if (Hook.LatchedOn)
                    {
                        SendMessage(Hook.GameObjectTarget, (int)MessageType.HookPullEnd, null);
                        Hook.ReturnToPlayer();
                    }
                    // Once the hook is no longer latched the release latches and the tug timer
                    // starts. This happens whether the pull just ended or the hook was already
                    // gone.
                    if (!Hook.LatchedOn)
                    {
                        hookPullRelease = true;
                    }
                    if (hookPullRelease)
                    {
                        hookPullPostReleaseTimer -= deltaTime;
                        if (hookPullPostReleaseTimer <= 0f)
                        {
                            // Airborne is read at the start of this frame, so the next state
                            // matches where the player is when the tug finishes.
                            fsm.ChangeState(inAir ? (byte)PlayerStates.Fall : (byte)Character.States.Idle);
                        }
                    }
                    break;
            }
        }

        public void StateRingAttach(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // The ring hang lasts RING_ATTACH_DURATION with the body frozen in place;
                    // aiming and shooting still work.
                    localTimer = PlayerSettings.RING_ATTACH_DURATION;
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    BodyComponent.Displacement.Enabled = false;
                    PlayAnimation(Anims.HookPull, false);
                    break;
                case FSM.StateStep.Update:
                    localTimer -= deltaTime;
                    UpdateAim(Controller != null ? Controller.GetDirection() : Vector2.Zero);
                    Shoot(deltaTime);
                    // The hang ends on the timeout, a jump, or the hook coming loose. When Hook is
                    // null only the first two apply.
                    if (localTimer <= 0f || HandleJump() || (Hook != null && !Hook.LatchedOn))
                    {
                        // The body is turned back on before the fall, since Init disabled it.
                        BodyComponent.Displacement.Enabled = true;
                        if (Hook != null)
                        {
                            Hook.ReturnToPlayer();
                        }
                        fsm.ChangeState((byte)PlayerStates.Fall);
                    }
                    break;
            }
        }

        #endregion

        #region Rooms

        public void StateExitRoom(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    BodyComponent.Displacement.Enabled = false;
                    if (Hook != null)
                    {
                        Hook.HideImmediately();
                    }
                    localTimer = 0f;
                    // This relies on door having been set by HookPullBack before this state was
                    // entered.
                    door.ExitRoom();
                    if (PersonalHUD != null)
                    {
                        PersonalHUD.ScreenWipeOut(door.Direction, PlayerSettings.WIPE_OUT_DURATION, 0f, PlayerSettings.WIPE_OUT_HOLD);
                    }
                    break;
                case FSM.StateStep.Update:
                    // Once the screen is wiped out, the mission moves on to the room behind the door.
                    localTimer += deltaTime;
                    // The check is not latched, so the room-switch request is made on every update
                    // after the delay while this state lasts, and only when the current context is
                    // an SPGameContext.
                    if (localTimer >= PlayerSettings.WIPE_OUT_DELAY && ContextManager.Singleton.CurrentContext is SPGameContext)
                    {
                        ((SPGameContext)ContextManager.Singleton.CurrentContext).RequestRoomSwitch(door.Direction);
                    }
                    break;
                case FSM.StateStep.Exit:
                    // Displacement is re-enabled on leaving, undoing Init.
                    BodyComponent.Displacement.Enabled = true;
                    break;
            }
        }

        public void StateEnterRoom(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    BodyComponent.Displacement.Enabled = true;
                    // Hooking is blocked for a short time after coming through a door.
                    hookPreventTimer = PlayerSettings.HOOK_PREVENT_AFTER_DOOR_DURATION;
                    PlayAnimation(Anims.Idle, false);
                    break;
                case FSM.StateStep.Update:
                    // enterRoomDelayTimer is not set here; it must be primed before this state is
                    // entered.
                    enterRoomDelayTimer -= deltaTime;
                    UpdateGroundDetection(deltaTime, false);
                    if (enterRoomDelayTimer <= 0f)
                    {
                        // Coming in from below gives a hop up into the room.
                        if (enterRoomDirection == PathDirections.Up)
                        {
                            BodyComponent.Displacement.Speed = new Vector3(0f, PlayerSettings.HOOK_PROPEL_JUMP_IMPULSE, 0f);
                        }
                        enterRoomDirection = PathDirections.None;
                        // The player goes to Fall if airborne or moving up, which includes the hop
                        // just given; otherwise to Idle.
                        fsm.ChangeState(ShouldFall() || BodyComponent.Displacement.Speed.Y < 0f ? (byte)PlayerStates.Fall : (byte)Character.States.Idle);
                    }
                    break;
            }
        }

        public void StateWaitForGameLoad(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // The player stays hidden while the intro will play, since the anchor ride
                    // shows it later.
                    Visible = !PlayIntroAnimation;
                    break;
                case FSM.StateStep.Update:
                    // A null CurrentSave counts as loaded, so only the scene start is needed in
                    // that case.
                    if (Scene2d.Active.Started && (CurrentSave == null || CurrentSave.Loaded))
                    {
                        // sentReady makes the pet creation happen once, even if this state is
                        // entered again.
                        if (!sentReady)
                        {
                            sentReady = true;
                            CreatePetIfActive();
                        }
                        fsm.ChangeState(PlayIntroAnimation ? (byte)PlayerStates.IntroWaitForAnchor : (byte)Character.States.Idle);
                    }
                    break;
            }
        }

        public void StateEndGameSwitchToGoodEnding(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // The player is stopped horizontally but still falls under gravity; this state
                    // never exits by itself.
                    BodyComponent.Displacement.MaxSpeed = new Vector3(0f, GetGravityMax().Y, 0f);
                    PlayAnimation(Anims.SurprisedIdle, false);
                    if (Hook != null)
                    {
                        Hook.HideImmediately();
                    }
                    break;
                case FSM.StateStep.Update:
                    UpdateGroundDetection(deltaTime, true);
                    break;
            }
        }

        #endregion

        #region Level intro and outro

        /// <summary>
        /// The player rides the anchor down into the level, then jumps off it.
        /// </summary>
        public void StateIntroWaitForAnchor(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    Visible = false;
                    BodyComponent.Displacement.Enabled = false;
                    // An anchor already assigned is reused; a new one is spawned only when none
                    // exists.
                    if (LevelIntroAnchorObject == null)
                    {
                        LevelIntroAnchorObject = (LevelIntroAnchor)GameObjectPoolManager.Singleton.SpawnObject(LevelIntroAnchor.PROJECT_TEMPLATE, Position, false, false);
                    }
                    break;
                case FSM.StateStep.Update:
                    // A null anchor ends the wait at once, so the intro cannot stall.
                    if (LevelIntroAnchorObject == null || LevelIntroAnchorObject.Finished)
                    {
                        fsm.ChangeState((byte)PlayerStates.IntroSlideDown);
                    }
                    break;
            }
        }

        public void StateIntroSlideDown(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    Visible = true;
                    localTimer = 0f;
                    PlayAnimation(Anims.Intro, false);
                    if (LevelIntroAnchorObject != null)
                    {
                        // The player is placed above the anchor by PlayerSlideOffset (up is
                        // negative Y) for the slide animation.
                        Position = LevelIntroAnchorObject.Position + new Vector3(0f, -LevelIntroAnchorObject.PlayerSlideOffset, 0f);
                    }
                    break;
                case FSM.StateStep.Update:
                    if (Animator.Finished)
                    {
                        fsm.ChangeState((byte)PlayerStates.IntroSpinJump);
                    }
                    break;
            }
        }

        public void StateIntroSpinJump(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    BodyComponent.Displacement.Enabled = true;
                    if (LevelIntroAnchorObject != null)
                    {
                        Position = LevelIntroAnchorObject.Position + LevelIntroAnchorObject.IntroDismountAnchorOffset;
                    }
                    // The dismount goes forward in the facing direction at half the air speed with
                    // a full jump impulse upward.
                    BodyComponent.Displacement.Speed = new Vector3((IsFacingRight ? 1f : -1f) * PlayerSettings.INAIRSPEED * 0.5f, PlayerSettings.JUMP_IMPULSE, 0f);
                    PlayAnimation(Anims.Spin, false);
                    AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.HeroJump01, (int)SndID.HeroJump04), -1);
                    break;
                case FSM.StateStep.Update:
                    UpdateGroundDetection(deltaTime, true);
                    // The landing test waits until the player is descending and grounded.
                    if (BodyComponent.Displacement.Speed.Y >= 0f && groundAirTimer <= 0f)
                    {
                        if (LevelIntroAnchorObject != null)
                        {
                            LevelIntroAnchorObject.SendAway();
                            LevelIntroAnchorObject = null;
                        }
                        // Clearing the flag means later entries to WaitForGameLoad go straight to
                        // Idle instead of replaying the intro.
                        PlayIntroAnimation = false;
                        fsm.ChangeState((byte)PlayerStates.Land);
                    }
                    break;
            }
        }

        /// <summary>
        /// At the end of a level, the anchor comes back down, the player jumps onto it and rides
        /// it away; then the mission ends.
        /// </summary>
        public void StateOutroStart(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // This stops horizontal motion but lets the player finish falling before the
                    // anchor is called.
                    BodyComponent.Displacement.MaxSpeed = new Vector3(0f, GetGravityMax().Y, 0f);
                    if (Hook != null)
                    {
                        Hook.HideImmediately();
                    }
                    slowdownActive = false;
                    PlayAnimation(Anims.Idle, false);
                    break;
                case FSM.StateStep.Update:
                    UpdateGroundDetection(deltaTime, true);
                    if (groundAirTimer <= 0f)
                    {
                        fsm.ChangeState((byte)PlayerStates.OutroCallAnchor);
                    }
                    break;
            }
        }

        public void StateOutroCallAnchor(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    PlayAnimation(Anims.Whistle, false);
                    AudioManager.Singleton.PlaySound((int)SndID.HeroWhistle, -1);
                    // This always spawns a new anchor at the player's position plus
                    // outroAnchorOffset, replacing any reference held before.
                    LevelIntroAnchorObject = (LevelIntroAnchor)GameObjectPoolManager.Singleton.SpawnObject(LevelIntroAnchor.PROJECT_TEMPLATE, Position + outroAnchorOffset, false, false);
                    break;
                case FSM.StateStep.Update:
                    if (Animator.Finished)
                    {
                        fsm.ChangeState((byte)PlayerStates.OutroWaitForAnchor);
                    }
                    break;
            }
        }

        public void StateOutroWaitForAnchor(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    PlayAnimation(Anims.Idle, false);
                    break;
                case FSM.StateStep.Update:
                    // A null anchor skips the wait, and the jump then targets the player's own
                    // position.
                    if (LevelIntroAnchorObject == null || LevelIntroAnchorObject.Finished)
                    {
                        fsm.ChangeState((byte)PlayerStates.OutroSpinJump);
                    }
                    break;
            }
        }

        public void StateOutroSpinJump(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    outroJumpTimer = 0f;
                    outroJumpDuration = INTRO_OUTRO_JUMP_DURATION;
                    outroJumpCurveStart = Position2D;
                    // Without an anchor the curve ends where it starts, so the player stays in
                    // place for the jump time.
                    outroJumpCurveEnd = LevelIntroAnchorObject != null ? ParisMath.ToVector2(LevelIntroAnchorObject.Position + LevelIntroAnchorObject.OutroRideAnchorOffset) : Position2D;
                    // The control point sits 48 units above the midpoint. For example, start (0,
                    // 0) and end (100, -40) give control (50, -68).
                    outroJumpCurveControl = (outroJumpCurveStart + outroJumpCurveEnd) / 2f + new Vector2(0f, -48f);
                    // Displacement is off so that only UpdateJumpCurve moves the player.
                    BodyComponent.Displacement.Enabled = false;
                    PlayAnimation(Anims.Spin, false);
                    AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.HeroJump01, (int)SndID.HeroJump04), -1);
                    break;
                case FSM.StateStep.Update:
                    if (UpdateJumpCurve(deltaTime))
                    {
                        fsm.ChangeState((byte)PlayerStates.OutroLand);
                    }
                    break;
            }
        }

        public void StateOutroLand(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    PlayAnimation(Anims.Land, false);
                    AudioManager.Singleton.PlaySound((int)SndID.HeroLanding01, -1);
                    break;
                case FSM.StateStep.Update:
                    if (Animator.Finished)
                    {
                        fsm.ChangeState((byte)PlayerStates.OutroRideOff);
                    }
                    break;
            }
        }

        public void StateOutroRideOff(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    localTimer = 0f;
                    PlayAnimation(Anims.Idle, false);
                    if (LevelIntroAnchorObject != null)
                    {
                        LevelIntroAnchorObject.SendAway();
                    }
                    break;
                case FSM.StateStep.Update:
                    localTimer += deltaTime;
                    if (LevelIntroAnchorObject != null)
                    {
                        // The player is snapped to the anchor every frame so it rides the anchor
                        // as the anchor is sent away.
                        Position = LevelIntroAnchorObject.Position + LevelIntroAnchorObject.OutroRideAnchorOffset;
                    }
                    // The ride lasts VICTORY_DURATION before the pose.
                    if (localTimer >= VICTORY_DURATION)
                    {
                        fsm.ChangeState((byte)PlayerStates.Victory);
                    }
                    break;
            }
        }

        /// <summary>
        /// The victory pose; then the mission is complete and the game moves on.
        /// </summary>
        public void StateVictory(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    localTimer = 0f;
                    BodyComponent.Displacement.MaxSpeed = new Vector3(0f, GetGravityMax().Y, 0f);
                    PlayAnimation(Anims.Victory, false);
                    break;
                case FSM.StateStep.Update:
                    localTimer += deltaTime;
                    // The two latches split the end into steps. The wipe starts at
                    // VICTORY_DURATION, which is 1.5 s. The mission is completed and the context
                    // switched WIPE_OUT_DELAY later, each exactly once.
                    if (localTimer >= VICTORY_DURATION && !missionExitRequested)
                    {
                        missionExitRequested = true;
                        // With victoryDisableWipe set, no wipe plays, but the context switch still
                        // waits out the same delay.
                        if (!victoryDisableWipe && PersonalHUD != null)
                        {
                            PersonalHUD.ScreenWipeOut(PathDirections.Up, PlayerSettings.WIPE_OUT_DURATION, 0f, PlayerSettings.WIPE_OUT_HOLD);
                        }
                    }
                    if (missionExitRequested && !missionExitSwitchedContext && localTimer >= VICTORY_DURATION + PlayerSettings.WIPE_OUT_DELAY)
                    {
                        missionExitSwitchedContext = true;
                        GameInfo.Singleton.CompleteMission();
                        GameInfo.Singleton.PrepareResults(this, GameInfo.GameCondition.LevelCompleted);
                        // In demo mode the game moves to the next demo bounty instead of the menu.
                        if (CheatManager.Singleton.IsActive((int)GameCheats.DemoMode))
                        {
                            GameInfo.Singleton.AdvanceDemoBounty();
                        }
                        else
                        {
                            GameInfo.Singleton.LoadMenu(true);
                        }
                    }
                    break;
            }
        }

        #endregion

        #region Cutscenes

        /// <summary>
        /// Follows the curve a cutscene asked for (CutscenePlayerJumpRequested).
        /// </summary>
        public void StateCutsceneJump(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // Only the timer is reset; the curve points, outroJumpDuration and
                    // landing-sound fields must be filled before this state is entered.
                    outroJumpTimer = 0f;
                    // The whole body is turned off, not just displacement, so nothing but the
                    // curve moves the player.
                    BodyComponent.Enabled = false;
                    BodyComponent.Displacement.Enabled = false;
                    PlayAnimation(Anims.Spin, false);
                    break;
                case FSM.StateStep.Update:
                    if (UpdateJumpCurve(deltaTime))
                    {
                        fsm.ChangeState((byte)PlayerStates.CutsceneLand);
                    }
                    break;
            }
        }

        public void StateCutsceneLand(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    PlayAnimation(Anims.Land, false);
                    if (!outroJumpLandingSoundMuted)
                    {
                        // SndID.Custom means no override, and the default landing sound is played
                        // instead.
                        AudioManager.Singleton.PlaySound((int)(outroJumpLandingCustomSound != SndID.Custom ? outroJumpLandingCustomSound : SndID.HeroLanding01), -1);
                    }
                    // The finished message is broadcast with this player, so a waiting cutscene
                    // can tell which player landed.
                    SendMessageAll(32, new CutscenePlayerJumpFinishedMessageInfo() { Player = this });
                    break;
                case FSM.StateStep.Update:
                    // After the landing animation, the Idle animation plays, but the state stays
                    // CutsceneLand until something else changes it.
                    if (Animator.Finished && currentAnim == Anims.Land)
                    {
                        PlayAnimation(Anims.Idle, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Holds the animation a cutscene asked for (CutscenePlayerAnimationRequested), looping it
        /// for its loop time or until it finishes.
        /// </summary>
        public void StateCutsceneIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    localTimer = 0f;
                    BodyComponent.Displacement.MaxSpeed = new Vector3(0f, GetGravityMax().Y, 0f);
                    break;
                case FSM.StateStep.Update:
                    localTimer += deltaTime;
                    UpdateGroundDetection(deltaTime, true);
                    if (Animator.Finished)
                    {
                        // A looping animation with no positive loop time replays forever. With a
                        // loop time, it replays until the timer passes it and is then left
                        // finished while the state holds. For example, a loop of 2 s with a 0.8 s
                        // animation replays at 0.8 and 1.6, then stays on its last frame after
                        // 2.4.
                        if (cutsceneAnimLooping && (cutsceneAnimLoopDuration <= 0f || localTimer < cutsceneAnimLoopDuration))
                        {
                            Animator.Replay();
                        }
                        else if (!cutsceneAnimLooping)
                        {
                            // A non-looping animation returns to Idle as soon as it finishes.
                            fsm.ChangeState((byte)Character.States.Idle);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Waits while a cutscene script plays, then plays the animation asked for its end.
        /// </summary>
        public void StateCutsceneScriptPlaying(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    cutsceneScriptPlayerStarted = false;
                    BodyComponent.Displacement.MaxSpeed = new Vector3(0f, GetGravityMax().Y, 0f);
                    if (Hook != null)
                    {
                        Hook.HideImmediately();
                    }
                    break;
                case FSM.StateStep.Update:
                    UpdateGroundDetection(deltaTime, true);
                    // The script is started on the first Update rather than in Init, and only
                    // once.
                    if (!cutsceneScriptPlayerStarted && cutsceneScriptPlayer != null)
                    {
                        cutsceneScriptPlayerStarted = true;
                        cutsceneScriptPlayer.Start();
                    }
                    // A missing script ends the state at once.
                    if (cutsceneScriptPlayer == null || cutsceneScriptPlayer.IsDone)
                    {
                        cutsceneScriptPlayer = null;
                        // A pending core-collect end is handed to delayEndCoreCollectActive when
                        // the script finishes.
                        if (cutsceneScriptShouldEndCoreCollect)
                        {
                            cutsceneScriptShouldEndCoreCollect = false;
                            delayEndCoreCollectActive = true;
                        }
                        fsm.ChangeState((byte)Character.States.Idle);
                    }
                    break;
            }
        }

        public void StateInvoluntaryWhistle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // Horizontal motion stops while the whistle plays, and Idle follows when it
                    // ends.
                    BodyComponent.Displacement.MaxSpeed = new Vector3(0f, GetGravityMax().Y, 0f);
                    PlayAnimation(Anims.Whistle, false);
                    AudioManager.Singleton.PlaySound((int)SndID.HeroWhistle, -1);
                    break;
                case FSM.StateStep.Update:
                    UpdateGroundDetection(deltaTime, true);
                    if (Animator.Finished)
                    {
                        fsm.ChangeState((byte)Character.States.Idle);
                    }
                    break;
            }
        }

        /// <summary>
        /// Moves the player along the jump curve (start, control, end) over outroJumpDuration; true
        /// once it is at the end.
        /// </summary>
        private bool UpdateJumpCurve(float deltaTime)
        {
            outroJumpTimer += deltaTime;
            // A duration of zero or less sets t to 1, so the player goes straight to the end.
            // Otherwise t is elapsed time over duration, clamped to 0 through 1.
            float t = outroJumpDuration > 0f ? ParisMath.Clamp(outroJumpTimer / outroJumpDuration, 0f, 1f) : 1f;
            Vector2 a = Vector2.Lerp(outroJumpCurveStart, outroJumpCurveControl, t);
            Vector2 b = Vector2.Lerp(outroJumpCurveControl, outroJumpCurveEnd, t);
            // This is a quadratic Bezier built from nested lerps. With start (0, 0), control (50,
            // -68), end (100, -40) and t 0.5, a = (25, -34) and b = (75, -54), which puts the
            // player at (50, -44).
            Position2D = Vector2.Lerp(a, b, t);
            return t >= 1f;
        }

        #endregion
    }
}
