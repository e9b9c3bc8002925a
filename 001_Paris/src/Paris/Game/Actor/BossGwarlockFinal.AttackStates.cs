/*
 * These are the attack and intro state handlers of the boss's finite-state machine. Each handler
 * receives a `StateStep` (ENTER, STEP_FIXED or EXIT) and the step's `deltaTime`, and they share
 * the boss's body components, animators, eye objects and timers. Crusher pieces use body and
 * animator indices 3 to 8, and sweeper pieces use 9 and 10. Crushers and sweepers each move
 * through `SubAttackState` values by setting acceleration, speed and max speed on their rigid
 * bodies, then snapping into place on arrival. Each attack ends the same way: all four eyes go
 * back to the Idle script, `animators[2]` is set to 43, `attackNextTimer` gets that attack's
 * cooldown, and the FSM changes to state 0. The intro handler runs a timed sequence and changes to
 * state 10 when it completes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.GameObject;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.System.FSM;
using System;
using System.Collections.Generic;

namespace Paris.Game.Actor
{
    public partial class BossGwarlockFinal : Enemy, IObjectWithMultipleBodyComponents
    {
        /// <summary>
        /// Runs the crusher attack. ENTER restarts the warning timer. Each fixed step first waits
        /// out the warning time, then moves every crusher one step further through Queued, Active,
        /// Finishing and back to Inactive. A crusher slides along Y to its show offset, holds there
        /// until `CrusherActiveDuration` has passed, then slides back to its hide offset. The
        /// attack ends on the first step after the warning on which all six crushers are Inactive.
        /// </summary>
        private void StateCrusher(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                default:
                    return;
                case FSM.StateStep.ENTER:
                    // Resetting the timer here lets every entry into the state wait the full
                    // warning time again.
                    attackWarningTimer = 0f;
                    return;
                case FSM.StateStep.STEP_FIXED:
                    // This flag starts true and is cleared by any crusher that is not Inactive. If
                    // all six are already Inactive when the warning ends, the attack finishes on
                    // that same step.
                    bool isSubAttackStateInactive = true;
                    attackWarningTimer += deltaTime;
                    // The most recent entry in `attackPatternBuffer` picks the warning length:
                    // CrusherOutward uses `CrusherOutwardAttackWarningDuration`, and every other
                    // pattern uses `CrusherWarningDuration`. The buffer must hold at least one
                    // entry for the index `Count - 1` to exist.
                    if ((attackPatternBuffer[attackPatternBuffer.Count - 1] != AttackPatternType.CrusherOutward && attackWarningTimer < CrusherWarningDuration) || (attackPatternBuffer[attackPatternBuffer.Count - 1] == AttackPatternType.CrusherOutward && attackWarningTimer < CrusherOutwardAttackWarningDuration))
                    {
                        return;
                    }
                    // Crusher `crushIndex` pairs with `bodyComponents` and `animators` at `3 +
                    // crushIndex`, so index 0 maps to 3 and index 5 maps to 8.
                    for (int crushIndex = 0; crushIndex < 6; crushIndex++)
                    {
                        CrusherAttack crusher = crushers[crushIndex];
                        RigidBody body = bodyComponents[3 + crushIndex];
                        AnimatedObject2d animator = animators[3 + crushIndex];
                        // Animation 47 is set on impact. Once it has finished it is replaced by
                        // 48, and this check runs for every crusher whatever its state.
                        if (animator.CurrentAnimation == 47 && animator.Finished)
                        {
                            animator.CurrentAnimation = 48;
                        }
                        switch (crusher.State)
                        {
                            case SubAttackState.Inactive:
                                {
                                    break;
                                }
                            // A queued crusher counts its own timer down, so crushers with
                            // different queue times start one after another. It becomes Active on
                            // the first step on which the timer drops strictly below zero.
                            case SubAttackState.Queued:
                                {
                                    isSubAttackStateInactive = false;
                                    // The animation is forced to 48 on every queued step, even if
                                    // an earlier impact left it on 47.
                                    animator.CurrentAnimation = 48;
                                    crusher.QueueTimer -= deltaTime;
                                    if (crusher.QueueTimer < 0f)
                                    {
                                        crusher.State = SubAttackState.Active;
                                        AudioManager.Singleton.PlaySound(194);
                                        // All three motion vectors are scaled by
                                        // `GetCrusherDirection`, so its sign decides both the
                                        // direction of travel along Y and which side of the show
                                        // offset counts as arrival below.
                                        body.Displacement.Acceleration = CrusherAccel * GetCrusherDirection(crushIndex) * Vector3.UnitY;
                                        body.Displacement.Speed = CrusherStartSpeed * GetCrusherDirection(crushIndex) * Vector3.UnitY;
                                        body.Displacement.MaxSpeed = CrusherMaxSpeed * GetCrusherDirection(crushIndex) * Vector3.UnitY;
                                    }
                                    break;
                                }
                            case SubAttackState.Active:
                                {
                                    isSubAttackStateInactive = false;
                                    // `TimeActive` starts counting at activation, so travel time
                                    // is included. The time spent resting at the show offset is
                                    // therefore `CrusherActiveDuration` minus the travel time.
                                    crusher.TimeActive += deltaTime;
                                    if (crusher.TimeActive < CrusherActiveDuration)
                                    {
                                        // Arrival uses the position predicted one step ahead.
                                        // Example: with direction -1, Y = 100, speed Y = -300, dt
                                        // = 0.02 and a show offset of 95, the prediction is 94,
                                        // which is at or below 95, so the crusher snaps to 95.
                                        // After the snap the speed is zero and Y equals the
                                        // offset, so this branch stays true on every later step
                                        // until the active time runs out.
                                        if ((((GetCrusherDirection(crushIndex) < 0) && ((body.Position.Y + body.Displacement.Speed.Y * deltaTime) <= GetCrusherShowOffsetY(crushIndex))) || ((GetCrusherDirection(crushIndex) > 0) && ((body.Position.Y + body.Displacement.Speed.Y * deltaTime) >= GetCrusherShowOffsetY(crushIndex)))))
                                        {
                                            // Z is forced to 0 whenever the crusher is snapped.
                                            body.Position = new Vector3(body.Position.X, (float)GetCrusherShowOffsetY(crushIndex), 0f);
                                            // `MaxSpeed` is zeroed just below, so it is non-zero
                                            // only on the first arrival step. The camera shake,
                                            // impact animation and debris therefore happen once
                                            // per slam.
                                            if (body.Displacement.MaxSpeed != Vector3.Zero)
                                            {
                                                Scene2d.Active.ApplyGeneralCameraShake(new Vector2(5f, 5f), 0.2f);
                                                animator.CurrentAnimation = 47;
                                                // Debris needs a non-empty `CrushDebrisAnimationSet`
                                                // and an odd crusher index (1, 3 or 5). That means
                                                // at most three crushers spawn debris, 8 pieces
                                                // each.
                                                if (!string.IsNullOrEmpty(CrushDebrisAnimationSet) && crushIndex % 2 != 0)
                                                {
                                                    for (int i = 0; i < 8; i++)
                                                    {
                                                        int crushDebrisBreakType;
                                                        // The random result selects the breakable animation:
                                                        // 2 gives 4, 3 gives 13, 4 gives 14, 5 gives 15, and
                                                        // any other value, including 1, gives 2.
                                                        switch (ParisMath.GetRandom(1, 5))
                                                        {
                                                            case 2:
                                                                crushDebrisBreakType = 4;
                                                                break;
                                                            case 3:
                                                                crushDebrisBreakType = 13;
                                                                break;
                                                            case 4:
                                                                crushDebrisBreakType = 14;
                                                                break;
                                                            case 5:
                                                                crushDebrisBreakType = 15;
                                                                break;
                                                            default:
                                                                crushDebrisBreakType = 2;
                                                                break;
                                                        }
                                                        // `crushDebrisDirection` points along the crusher's
                                                        // travel. Each piece spawns at the crusher's X and
                                                        // its `CRUSHER_FLOOR_OFFSETS` Y, moved back 8 units
                                                        // against that direction. It is given the angle of
                                                        // the opposite direction and a spread value of π.
                                                        Vector3 crushDebrisDirection = (float)GetCrusherDirection(crushIndex) * Vector3.UnitY;
                                                        BodyPartFX bodyPartFX = BodyPartFX.Spawn(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_LONG, "2d\\Animations\\GameObjects\\Objects\\Breakables\\Breakables", crushDebrisBreakType, true, HOVER_SPEED, 200f, new Vector3(body.Position.X, (float)CRUSHER_FLOOR_OFFSETS[crushIndex], 0f) - 8f * crushDebrisDirection, ParisMath.Angle(new Vector3(0f, (float)(-GetCrusherDirection(crushIndex)), 0f)), 3.14159274f, 0f);
                                                        // Each debris piece gets its render priority
                                                        // overridden with priority 7.
                                                        bodyPartFX.SetPriorityOverride(PrioritySettings.GetRenderPriority((PrioritySettings.Priority)7));
                                                    }
                                                }
                                            }
                                            // Zeroing all three vectors keeps the crusher parked
                                            // at the show offset until its active time is used up.
                                            body.Displacement.Acceleration = Vector3.Zero;
                                            body.Displacement.Speed = Vector3.Zero;
                                            body.Displacement.MaxSpeed = Vector3.Zero;
                                        }
                                    }
                                    else
                                    {
                                        // The motion vectors are negated, so the crusher returns
                                        // along the same axis it came in on.
                                        crusher.State = SubAttackState.Finishing;
                                        body.Displacement.Acceleration = -CrusherAccel * GetCrusherDirection(crushIndex) * Vector3.UnitY;
                                        body.Displacement.Speed = -CrusherStartSpeed * GetCrusherDirection(crushIndex) * Vector3.UnitY;
                                        body.Displacement.MaxSpeed = -CrusherMaxSpeed * GetCrusherDirection(crushIndex) * Vector3.UnitY;
                                    }
                                    break;
                                }
                            case SubAttackState.Finishing:
                                {
                                    isSubAttackStateInactive = false;
                                    // This mirrors the arrival test but checks the hide offset
                                    // with the comparisons reversed, because travel is reversed.
                                    // Since `&&` binds tighter than `||`, the two direction cases
                                    // stay separate.
                                    if ((GetCrusherDirection(crushIndex) < 0) && ((body.Position.Y + body.Displacement.Speed.Y * deltaTime) >= GetCrusherHideOffsetY(crushIndex)) || (GetCrusherDirection(crushIndex) > 0) && ((body.Position.Y + body.Displacement.Speed.Y * deltaTime) <= GetCrusherHideOffsetY(crushIndex)))
                                    {
                                        body.Position = new Vector3(body.Position.X, (float)GetCrusherHideOffsetY(crushIndex), 0f);
                                        body.Displacement.Acceleration = Vector3.Zero;
                                        body.Displacement.Speed = Vector3.Zero;
                                        body.Displacement.MaxSpeed = Vector3.Zero;
                                        // Once Inactive, this crusher no longer clears the
                                        // completion flag on later steps.
                                        crusher.State = SubAttackState.Inactive;
                                    }
                                    break;
                                }
                        }
                    }
                    // This point is reached only when every crusher was Inactive during this
                    // step's pass.
                    if (isSubAttackStateInactive)
                    {
                        eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        animators[2].CurrentAnimation = 43;
                        attackNextTimer = CrusherCooldown;
                        fsm.ChangeState((byte)0);
                        return;
                    }
                    break;
            }
        }
        /// <summary>
        /// Runs the sweeper attack with two sweepers. ENTER plays a sound and restarts the warning
        /// timer. After `SweeperWarningDuration`, each sweeper first moves from where it is to
        /// `AttackStartPosition` (Preparing). It then strikes toward `AttackEndPosition` with
        /// damage on (Active), holds there for `SweeperActiveDuration`, and returns to the boss
        /// position plus its `SWEEPER_OFFSETS` entry (Finishing). The attack ends once both
        /// sweepers are Inactive.
        /// </summary>
        private void StateSweeper(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                default:
                    return;
                case FSM.StateStep.ENTER:
                    AudioManager.Singleton.PlaySound(188);
                    attackWarningTimer = 0f;
                    return;
                case FSM.StateStep.STEP_FIXED:
                    bool isSubAttackStateInactive = true;
                    attackWarningTimer += deltaTime;
                    if (attackWarningTimer < SweeperWarningDuration)
                    {
                        return;
                    }
                    // Sweeper `sweepIndex` uses body and animator index `9 + sweepIndex`, so the
                    // two sweepers use 9 and 10.
                    for (int sweepIndex = 0; sweepIndex < 2; sweepIndex++)
                    {
                        SweeperAttack sweep = sweepers[sweepIndex];
                        RigidBody body = bodyComponents[9 + sweepIndex];
                        AnimatedObject2d animator = animators[9 + sweepIndex];
                        switch (sweep.State)
                        {
                            case SubAttackState.Inactive:
                                {
                                    break;
                                }
                            case SubAttackState.Queued:
                                {
                                    isSubAttackStateInactive = false;
                                    sweep.QueueTimer -= deltaTime;
                                    if (sweep.QueueTimer < 0f)
                                    {
                                        // Recording the current position as the path start means
                                        // progress toward `AttackStartPosition` is measured from
                                        // wherever the sweeper is when its queue timer runs out.
                                        sweep.PathStartPosition = body.Position;
                                        Vector3 sweeperStartDirection = Vector3.Normalize(sweep.AttackStartPosition - body.Position);
                                        body.Displacement.Acceleration = SweeperAccel * sweeperStartDirection;
                                        body.Displacement.Speed = SweeperStartSpeed * sweeperStartDirection;
                                        body.Displacement.MaxSpeed = SweeperMaxSpeed * sweeperStartDirection;
                                        sweep.State = SubAttackState.Preparing;
                                        animator.CurrentAnimation = 41;
                                    }
                                    break;
                                }
                            case SubAttackState.Preparing:
                                {
                                    isSubAttackStateInactive = false;
                                    // The phase ends when the progress reported by
                                    // `ParisMath.RatioOnPath` for the predicted next position
                                    // reaches 1. The sweeper is then snapped exactly onto
                                    // `AttackStartPosition` so the strike begins from a fixed
                                    // point.
                                    if (ParisMath.RatioOnPath(sweep.PathStartPosition, sweep.AttackStartPosition, body.Position + body.Displacement.Speed * deltaTime) >= 1f)
                                    {
                                        body.Position = sweep.AttackStartPosition;
                                        // The path start is reset here so the Active phase
                                        // measures its progress from the strike's own start point.
                                        sweep.PathStartPosition = body.Position;
                                        Vector3 direction = Vector3.Normalize(sweep.AttackEndPosition - body.Position);
                                        body.Displacement.Acceleration = SweeperAccel * direction;
                                        body.Displacement.Speed = SweeperStartSpeed * direction;
                                        body.Displacement.MaxSpeed = SweeperMaxSpeed * direction;
                                        animator.CurrentAnimation = 40;
                                        // Damage is switched on only for the strike, and the boss
                                        // is invalidated in the collision manager on that same
                                        // step.
                                        sweep.DamageActive = true;
                                        sweep.State = SubAttackState.Active;
                                        Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                                        AudioManager.Singleton.PlaySound(185);
                                    }
                                    break;
                                }
                            case SubAttackState.Active:
                                {
                                    isSubAttackStateInactive = false;
                                    // Progress toward `AttackEndPosition` is measured from the
                                    // strike's start point.
                                    float ratioOnPath = ParisMath.RatioOnPath(sweep.PathStartPosition, sweep.AttackEndPosition, body.Position + body.Displacement.Speed * deltaTime);
                                    // The first clause catches the step on which the sweeper would
                                    // reach the end. The second clause keeps a sweeper that has
                                    // already stopped (`MaxSpeed` zeroed) in this branch as long
                                    // as its ratio is above 0.9.
                                    if (ratioOnPath >= 1f || (ratioOnPath > 0.9f && body.Displacement.MaxSpeed == Vector3.Zero))
                                    {
                                        // Unlike a crusher, a sweeper only starts adding
                                        // `TimeActive` once it has reached the end point, so the
                                        // full `SweeperActiveDuration` is spent resting there.
                                        sweep.TimeActive += deltaTime;
                                        if (sweep.TimeActive < SweeperActiveDuration)
                                        {
                                            body.Position = sweep.AttackEndPosition;
                                            // `MaxSpeed` is non-zero only on the arrival step, so
                                            // each sweeper triggers the shake, sound and impact
                                            // animation once, on its own arrival step.
                                            if (body.Displacement.MaxSpeed != Vector3.Zero)
                                            {
                                                Scene2d.Active.ApplyGeneralCameraShake(new Vector2(8f, 8f), 0.3f);
                                                AudioManager.Singleton.PlaySound(184);
                                                // The impact animation is placed at the average of
                                                // all sweepers' end positions. For example, ends at
                                                // (100, 50, 0) and (200, 50, 0) place it at (150,
                                                // 50, 0).
                                                Vector3 impactGroupPosition = Vector3.Zero;
                                                for (int i = 0; i < sweepers.Count; i++)
                                                {
                                                    impactGroupPosition += sweepers[i].AttackEndPosition;
                                                }
                                                punchImpactAnimator.CurrentAnimation = 58;
                                                punchImpactAnimator.SetPosition(impactGroupPosition / (float)sweepers.Count);
                                                punchImpactAnimator.Replay();
                                                punchImpactAnimator.Visible = true;
                                            }
                                            body.Displacement.Acceleration = Vector3.Zero;
                                            body.Displacement.Speed = Vector3.Zero;
                                            body.Displacement.MaxSpeed = Vector3.Zero;
                                        }
                                        else
                                        {
                                            // The return target is the boss's current position
                                            // plus this sweeper's offset. Finishing recomputes it
                                            // on every step, so the sweeper follows the boss if
                                            // the boss moves.
                                            Vector3 sweeperFinishDirection = Vector3.Normalize(((GameObject2d)this).Position + SWEEPER_OFFSETS[sweepIndex] - body.Position);
                                            body.Displacement.Acceleration = SweeperAccel * sweeperFinishDirection;
                                            body.Displacement.Speed = SweeperStartSpeed * sweeperFinishDirection;
                                            body.Displacement.MaxSpeed = SweeperMaxSpeed * sweeperFinishDirection;
                                            sweep.PathStartPosition = body.Position;
                                            sweep.State = SubAttackState.Finishing;
                                        }
                                    }
                                    break;
                                }
                            case SubAttackState.Finishing:
                                {
                                    isSubAttackStateInactive = false;
                                    float ratioOnPath = ParisMath.RatioOnPath(sweep.PathStartPosition, ((GameObject2d)this).Position + SWEEPER_OFFSETS[sweepIndex], body.Position + body.Displacement.Speed * deltaTime);
                                    // Once the sweeper is 20% of the way back, damage turns off
                                    // and animation 41 is set. Both are reapplied on every later
                                    // step of the return.
                                    if (ratioOnPath >= 0.2f)
                                    {
                                        sweep.DamageActive = false;
                                        animator.CurrentAnimation = 41;
                                    }
                                    // When it arrives, the sweeper is snapped to its offset and
                                    // stopped, and its path start is updated to that resting
                                    // point.
                                    if (ratioOnPath >= 1f)
                                    {
                                        body.Position = ((GameObject2d)this).Position + SWEEPER_OFFSETS[sweepIndex];
                                        sweep.PathStartPosition = body.Position;
                                        body.Displacement.Acceleration = Vector3.Zero;
                                        body.Displacement.Speed = Vector3.Zero;
                                        body.Displacement.MaxSpeed = Vector3.Zero;
                                        sweep.State = SubAttackState.Inactive;
                                    }
                                    break;
                                }
                        }
                    }
                    // The same ending as the crusher attack, but using `SweeperCooldown`.
                    if (isSubAttackStateInactive)
                    {
                        eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        animators[2].CurrentAnimation = 43;
                        attackNextTimer = SweeperCooldown;
                        fsm.ChangeState((byte)0);
                        return;
                    }
                    break;
            }
        }
        /// <summary>
        /// Runs a single gem shot. ENTER starts the warning, sets `headShaking` and disables the
        /// boss body's displacement. After `GemShotWarningDuration`, the attack spawned is the one
        /// named by the most recent `attackPatternBuffer` entry, then the cooldown is set and the
        /// FSM changes to state 0. EXIT turns displacement back on, undoing what ENTER did.
        /// </summary>
        private void StateGemShot(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                default:
                    return;
                case FSM.StateStep.ENTER:
                    AudioManager.Singleton.PlaySound(182);
                    attackWarningTimer = 0f;
                    headShaking = true;
                    BodyComponent.Displacement.Enabled = false;
                    return;
                case FSM.StateStep.STEP_FIXED:
                    attackWarningTimer += deltaTime;
                    if (attackWarningTimer >= GemShotWarningDuration)
                    {
                        AudioManager.Singleton.PlaySound(183);
                        eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        animators[2].CurrentAnimation = 43;
                        headShaking = false;
                        SpawnGemAttack(attackPatternBuffer[attackPatternBuffer.Count - 1]);
                        attackNextTimer = GemShotCooldown;
                        fsm.ChangeState((byte)0);
                        return;
                    }
                    break;
                case FSM.StateStep.EXIT:
                    BodyComponent.Displacement.Enabled = true;
                    return;
            }
        }
        /// <summary>
        /// Runs the angry gem barrage. ENTER closes the eyes, cancels any sweeper or crusher motion
        /// and picks a row of `ANGRY_GEM_ATTACKS` based on how many eyes are alive. Each fixed step
        /// pulls crushers back to their hide offsets and moves moving sweepers home over 0.7
        /// seconds. Meanwhile it fires the row's entries one at a time on a countdown. The state
        /// ends only when every entry has been fired, the sweepers are home and all crushers have
        /// stopped.
        /// </summary>
        private void StateAngryShot(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                default:
                    return;
                case FSM.StateStep.ENTER:
                    eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    animators[2].CurrentAnimation = 45;
                    AudioManager.Singleton.PlaySound(188);
                    headShaking = true;
                    BodyComponent.Displacement.Enabled = false;
                    angryHurtResetTimer = 0f;
                    // Here `attackWarningTimer` counts down rather than up as in the other
                    // attacks. Its first value is the delay before the first shot.
                    attackWarningTimer = AngryGemShotWarningDuration;
                    for (int sweepIndex = 0; sweepIndex < sweepers.Count; sweepIndex++)
                    {
                        // All sweepers lose their damage at once, whatever state they are in.
                        sweepers[sweepIndex].DamageActive = false;
                        switch (sweepers[sweepIndex].State)
                        {
                            default:
                                break;
                            case SubAttackState.Inactive:
                            case SubAttackState.Queued:
                                {
                                    // Sweepers that had not started moving are simply cancelled.
                                    sweepers[sweepIndex].State = SubAttackState.Inactive;
                                    break;
                                }
                            case SubAttackState.Preparing:
                            case SubAttackState.Active:
                            case SubAttackState.Finishing:
                                {
                                    // Sweepers that were moving are marked Active, stopped where
                                    // they are, and have their current position recorded as the
                                    // start of the return. In this state, STEP_FIXED treats Active
                                    // as "returning home".
                                    sweepers[sweepIndex].State = SubAttackState.Active;
                                    sweepers[sweepIndex].PathStartPosition = bodyComponents[9 + sweepIndex].Position;
                                    RigidBody body = bodyComponents[9 + sweepIndex];
                                    body.Displacement.Acceleration = Vector3.Zero;
                                    body.Displacement.Speed = Vector3.Zero;
                                    body.Displacement.MaxSpeed = Vector3.Zero;
                                    break;
                                }
                        }
                        // Every sweeper gets animation 41, including cancelled ones.
                        animators[9 + sweepIndex].CurrentAnimation = 41;
                    }
                    // Every crusher is given retract motion, even one already hidden. A hidden
                    // crusher passes the hide test on the first step and is stopped there. The
                    // crushers' `State` fields are left unchanged.
                    for (int crushIndex = 0; crushIndex < crushers.Count; crushIndex++)
                    {
                        RigidBody body = bodyComponents[3 + crushIndex];
                        body.Displacement.Acceleration = -CrusherAccel * GetCrusherDirection(crushIndex) * Vector3.UnitY;
                        body.Displacement.Speed = -CrusherStartSpeed * GetCrusherDirection(crushIndex) * Vector3.UnitY;
                        body.Displacement.MaxSpeed = -CrusherMaxSpeed * GetCrusherDirection(crushIndex) * Vector3.UnitY;
                    }
                    // Fewer living eyes pick a later row. For example, 4 alive gives row 0 and 1
                    // alive gives row 3, clamped to the last row if the table has fewer rows.
                    angryAttackTableIndex = ParisMath.Clamp(4 - lastAliveEyeCount, 0, ANGRY_GEM_ATTACKS.Length - 1);
                    angryAttackItemIndex = 0;
                    return;
                case FSM.StateStep.STEP_FIXED:
                    angryHurtResetTimer += deltaTime;
                    int crusherFinishCount = 0;
                    // This uses the same hide-offset test as crusher Finishing. A crusher counts
                    // as finished once its `MaxSpeed` is zero, which holds from the step it is
                    // snapped to the hide offset.
                    for (int crushIndex = 0; crushIndex < crushers.Count; crushIndex++)
                    {
                        RigidBody body = bodyComponents[3 + crushIndex];
                        if (((GetCrusherDirection(crushIndex) < 0) && ((body.Position.Y + body.Displacement.Speed.Y * deltaTime) >= GetCrusherHideOffsetY(crushIndex))) || ((GetCrusherDirection(crushIndex) > 0) && ((body.Position.Y + body.Displacement.Speed.Y * deltaTime) <= GetCrusherHideOffsetY(crushIndex))))
                        {
                            body.Position = new Vector3(body.Position.X, (float)GetCrusherHideOffsetY(crushIndex), 0f);
                            body.Displacement.Acceleration = Vector3.Zero;
                            body.Displacement.Speed = Vector3.Zero;
                            body.Displacement.MaxSpeed = Vector3.Zero;
                        }
                        if (body.Displacement.MaxSpeed == Vector3.Zero)
                        {
                            crusherFinishCount++;
                        }
                    }
                    // Return progress grows linearly over a fixed 0.7 seconds. For example,
                    // `angryHurtResetTimer` = 0.35 gives 0.5.
                    float sweeperReturnProgress = ParisMath.Clamp(angryHurtResetTimer / 0.7f, 0f, 1f);
                    for (int sweepIndex = 0; sweepIndex < sweepers.Count; sweepIndex++)
                    {
                        if (sweepers[sweepIndex].State != SubAttackState.Active)
                        {
                            continue;
                        }
                        // This is a linear blend from the stop position to `InitialPosition` plus
                        // the offset, not to the current boss position. At progress 0.5 the
                        // sweeper sits halfway between the two.
                        bodyComponents[9 + sweepIndex].Position = (1f - sweeperReturnProgress) * sweepers[sweepIndex].PathStartPosition + sweeperReturnProgress * (InitialPosition + SWEEPER_OFFSETS[sweepIndex]);
                        if (sweeperReturnProgress >= 1f)
                        {
                            // Once progress reaches 1, the sweeper is Inactive and stays at its
                            // home position.
                            sweepers[sweepIndex].State = SubAttackState.Inactive;
                        }
                    }
                    attackWarningTimer -= deltaTime;
                    AngryGemShotEntry[] angryAttackSet = ANGRY_GEM_ATTACKS[angryAttackTableIndex];
                    // The three conditions are: the whole row has been fired, 0.7 seconds have
                    // passed, and all crushers are stopped. Only when all hold does the state
                    // finish, using `AngryGemShotFinalCooldown`.
                    if (angryAttackItemIndex >= angryAttackSet.Length && sweeperReturnProgress >= 1f && crusherFinishCount >= crushers.Count)
                    {
                        eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Idle, true);
                        animators[2].CurrentAnimation = 43;
                        attackNextTimer = AngryGemShotFinalCooldown;
                        fsm.ChangeState((byte)0);
                        return;
                    }
                    // A shot fires whenever the countdown has reached zero and entries remain.
                    // Each entry's `Delay` reloads the timer with the normal or rapid cooldown.
                    // Any other `Delay` value leaves the timer at or below zero, so the next entry
                    // fires on the following step.
                    if (attackWarningTimer <= 0f && angryAttackItemIndex < angryAttackSet.Length)
                    {
                        // The head stops shaking when the first shot fires.
                        headShaking = false;
                        AudioManager.Singleton.PlaySound(183);
                        SpawnGemAttack(angryAttackSet[angryAttackItemIndex].Attack);
                        switch (angryAttackSet[angryAttackItemIndex].Delay)
                        {
                            case AngryGemShotDelayType.Normal:
                                attackWarningTimer = AngryGemShotNormalShotCooldown;
                                break;
                            case AngryGemShotDelayType.Rapid:
                                attackWarningTimer = AngryGemShotRapidShotCooldown;
                                break;
                        }
                        angryAttackItemIndex++;
                        // Returning here limits the barrage to one shot per fixed step.
                        return;
                    }
                    break;
                case FSM.StateStep.EXIT:
                    BodyComponent.Displacement.Enabled = true;
                    return;
            }
        }
        /// <summary>
        /// Plays the boss's entrance. ENTER hides the eyes, tints every animator fully black and
        /// places the head and sweepers at `INTRO_GWARLOCK_START_OFFSET`. Once a player exists,
        /// STEP_FIXED sends the cutscene messages once, then runs a timeline on `introTimer`: the
        /// gem falls, the head and arms rise with a small bounce, the tint fades, and the eye opens
        /// and laughs. When all of these have finished, the FSM changes to state 10.
        /// </summary>
        private void StateIntroStart(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                default:
                    return;
                case FSM.StateStep.ENTER:
                    {
                        UpdatePriority();
                        animators[1].Visible = false;
                        introEyeAnimator.Visible = true;
                        for (int i = 0; i < eyes.Count; i++)
                        {
                            // The eye objects are disabled and their animators hidden while the
                            // intro eye animator is shown instead.
                            eyes[i].DisableEye = true;
                            ((AnimatedGameObject)eyes[i]).Animator.Visible = false;
                        }
                        for (int i = 0; i < animators.Count; i++)
                        {
                            // `bodyBlackTints` is indexed by animator, so it must hold at least
                            // `animators.Count` entries. A value of 1 is the starting tint that
                            // the fade-in reduces to 0.
                            bodyBlackTints[i] = 1f;
                        }
                        for (int i = 0; i < sweepers.Count; i++)
                        {
                            sweepers[i].State = SubAttackState.Active;
                        }
                        // The head and both sweeper bodies all start from the same intro start
                        // point, with each sweeper at its own offset.
                        Vector3 headPos = InitialPosition + INTRO_GWARLOCK_START_OFFSET;
                        SetHeadPosition(headPos);
                        bodyComponents[9].Position = headPos + SWEEPER_OFFSETS[0];
                        bodyComponents[10].Position = headPos + SWEEPER_OFFSETS[1];
                        introGemPosition = InitialPosition + IntroGemStartOffset;
                        introGemHoverActive = false;
                        introGemHoverTimer = 0f;
                        introHoverTimer = 0f;
                        introGemAnimator.Visible = true;
                        introSentMessage = false;
                        introTimer = 0f;
                        break;
                    }
                case FSM.StateStep.STEP_FIXED:
                    {
                        // The cutscene setup waits until at least one player exists.
                        // `introSentMessage` makes sure it runs only once.
                        if (((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players.Count > 0 && !introSentMessage)
                        {
                            // Both cutscene start and camera override use a duration of 60.
                            SendMessageAll(22, new CutsceneStartMessageInfo(60f));
                            SendMessageAll(36, new CutscenePlayerSetFacingRightMessageInfo(true));
                            // A camera hint object is spawned at `InitialPosition +
                            // IntroCameraHintOffset` and given to the camera override as its
                            // target.
                            cameraHint = GameObjectPoolManager.Singleton.SpawnObject("InGameCutscene\\CameraHint", InitialPosition + IntroCameraHintOffset, true, true);
                            SendMessageAll(24, new CutsceneCameraOverrideTargetMessageInfo
                            {
                                Target = cameraHint,
                                CameraOffset = PlayerSettings.CAMERA_LOOK_OFFSET,
                                OverrideDuration = 60f
                            });
                            List<Player> players = ((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players;
                            foreach (Player player in players)
                            {
                                // Null entries in the player list are skipped.
                                if (player != null)
                                {
                                    player.SuperMagnetMode = true;
                                    player.PersonalHUD.SwitchRoom();
                                    player.PersonalHUD.Tick(0f);
                                }
                            }
                            AudioManager.Singleton.PlaySound(172);
                            AudioManager.Singleton.PlaySound(186);
                            introSentMessage = true;
                        }
                        if (introSentMessage)
                        {
                            // Keeping the previous timer value lets the code below detect the
                            // exact step on which `IntroGwarlockAppearDelay` is crossed, so sound
                            // 189 plays once.
                            float previousTimer = introTimer;
                            introTimer += deltaTime;
                            introHoverTimer += deltaTime;
                            // Gem fall progress is time past the delay divided by the duration,
                            // clamped to 0 to 1. For example, with a delay of 1, a duration of 2
                            // and `introTimer` = 2, the ratio is 0.5 and the gem sits halfway
                            // between its start and end offsets.
                            float gemFallRatio = ParisMath.Clamp((introTimer - IntroGemFallStartDelay) / IntroGemFallDuration, 0f, 1f);
                            introGemPosition = InitialPosition + (1f - gemFallRatio) * IntroGemStartOffset + gemFallRatio * IntroGemEndOffset;
                            introGemSparkleEmitter.Position = introGemPosition;
                            introGemSparkleEmitter.Tick(deltaTime);
                            if (gemFallRatio >= 1f)
                            {
                                // Once set, the hover flag is never cleared in this handler.
                                introGemHoverActive = true;
                            }
                            if (previousTimer < IntroGwarlockAppearDelay && introTimer >= IntroGwarlockAppearDelay)
                            {
                                AudioManager.Singleton.PlaySound(189);
                            }
                            float gwarlockAppearRatio = ParisMath.Clamp((introTimer - IntroGwarlockAppearDelay) / IntroGwarlockAppearDuration, 0f, 1f);
                            float gwarlockAppearBounceRatio = ParisMath.Clamp((introTimer - IntroGwarlockAppearDelay - IntroGwarlockAppearDuration) / 0.1f, 0f, 1f);
                            // The head overshoots 2 units toward negative Y past
                            // `IntroGwarlockAppearOffset`. The bounce term then adds those 2 units
                            // back over 0.1 seconds, so the head comes to rest exactly at the
                            // appear offset.
                            Vector3 headPos = (1f - gwarlockAppearRatio) * (InitialPosition + INTRO_GWARLOCK_START_OFFSET) + gwarlockAppearRatio * (InitialPosition + IntroGwarlockAppearOffset + 2f * -Vector3.UnitY) - gwarlockAppearBounceRatio * 2f * -Vector3.UnitY;
                            SetHeadPosition(headPos);
                            // The arms follow the same timing as the head, plus
                            // `IntroGwarlockAppearHandExtraDelay`.
                            float armsAppearRatio = ParisMath.Clamp((introTimer - IntroGwarlockAppearDelay - IntroGwarlockAppearHandExtraDelay) / IntroGwarlockAppearDuration, 0f, 1f);
                            // Easing with `1 - cos(r·π/2)` starts the arms slowly. For example, r
                            // = 0.5 becomes about 0.293, and r = 1 stays 1.
                            armsAppearRatio = 1f - (float)Math.Cos((double)armsAppearRatio * 3.1415926535897931 / 2.0);
                            float armsAppearBounceRatio = ParisMath.Clamp((introTimer - IntroGwarlockAppearDelay - IntroGwarlockAppearHandExtraDelay - IntroGwarlockAppearDuration) / 0.1f, 0f, 1f);
                            // The arm target includes a hover bob of `-8·(1 - cos(3t))/2` along Y.
                            // It swings between 0 and -8 with a period of about 2.09 seconds, and
                            // it is blended in by `armsAppearRatio`.
                            Vector3 armsPos = (1f - armsAppearRatio) * (InitialPosition + INTRO_GWARLOCK_START_OFFSET) + armsAppearRatio * (InitialPosition + IntroGwarlockAppearOffset + 2f * -Vector3.UnitY + Vector3.UnitY * -8f * ((float)( -Math.Cos((double)(introHoverTimer * 3f))) + 1f) / 2f) - armsAppearBounceRatio * 2f * -Vector3.UnitY;
                            bodyComponents[9].Position = armsPos + SWEEPER_OFFSETS[0];
                            bodyComponents[10].Position = armsPos + SWEEPER_OFFSETS[1];
                            // As the fade progresses, every animator's black tint drops from 1 to
                            // 0.
                            float fadeInRatio = ParisMath.Clamp((introTimer - IntroGwarlockFadeInDelay) / IntroGwarlockFadeInDuration, 0f, 1f);
                            for (int j = 0; j < animators.Count; j++)
                            {
                                bodyBlackTints[j] = 1f - fadeInRatio;
                            }
                            // The eye opens only while the intro eye animator is still on
                            // animation 54. Switching it to 53 makes this block run once.
                            if (introTimer >= IntroGwarlockEyeOpenDelay && introEyeAnimator.CurrentAnimation == 54)
                            {
                                introEyeAnimator.Visible = true;
                                introEyeAnimator.CurrentAnimation = 53;
                                AudioManager.Singleton.PlaySound(181);
                            }
                            // When animation 53 finishes, the eye switches to animation 1, the
                            // laugh counter is reset and `animators[2]` is set to 42, before
                            // `HandleIntroLaugh` runs.
                            if (introEyeAnimator.Visible && introEyeAnimator.CurrentAnimation == 53 && introEyeAnimator.Finished)
                            {
                                introEyeAnimator.CurrentAnimation = 1;
                                introLaughLoopCount = 0;
                                animators[2].CurrentAnimation = 42;
                            }
                            HandleIntroLaugh(deltaTime);
                            // The handoff to state 10 requires all of these together: the eye
                            // delay has passed, the eye is on animation 1, the gem has landed, and
                            // the arms, their bounce and the fade-in are all complete.
                            if (introTimer >= IntroGwarlockEyeOpenDelay && introEyeAnimator.CurrentAnimation == 1 && gemFallRatio >= 1f && armsAppearRatio >= 1f && armsAppearBounceRatio >= 1f && fadeInRatio >= 1f)
                            {
                                fsm.ChangeState((byte)10);
                                return;
                            }
                        }
                        break;
                    }
            }
        }
    }
}
