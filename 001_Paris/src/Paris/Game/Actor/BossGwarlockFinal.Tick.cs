/*
 * Runs the per-frame logic of a multi-body boss. Its hit points are the sum of its eyes' hit
 * points, and it fights through crusher, sweeper and gem-shot sub-attacks. Tick syncs HP from the
 * eyes and keeps the eyes and head bodies aligned with a random head shake. It also drives the
 * secondary animators, keeper flicker and hover movement, and starts an AngryShot when an eye is
 * lost. While Idle, a countdown calls NextAttack, which picks a random pattern under repetition
 * rules; StartAttack then queues sub-attacks with staggered delays, switches all four eyes to a
 * warning script and changes the FSM state. Body components are indexed by role: 0–2 are head
 * parts, 3–8 are the six crushers, and 9 up to BODY_COUNT are the sweepers. Freeze and Tick work
 * as a pair to save and restore the displacement state of bodies 1 and up across a freeze.
 */
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Paris.System.FSM;
using System;

namespace Paris.Game.Actor
{
    public partial class BossGwarlockFinal : Enemy, IObjectWithMultipleBodyComponents
    {
        /// <summary>
        /// Draws editor-only debug shapes and writes the configured collision boxes into the
        /// crusher and sweeper bodies so that edits show at once.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();
            // Recomputed on every editor render so the intro gem start point follows the boss
            // while it is moved in the editor.
            introGemPosition = Position + IntroGemStartOffset;
            Renderer singleton = Renderer.Singleton;
            if (Selected)
            {
                // Crusher i's box is shifted right by CrusherOffsetX plus i box widths. For
                // example, a width of 32 and an offset of 10 give x shifts of 10, 42, 74 … 170.
                // Only this x shift is added, not Position. Each box is outlined twice, the second
                // outline inset by 2 pixels.
                for (int i = 0; i < 6; i++)
                {
                    Rectangle rect = ParisMath.OffsetExt(CrusherCollisionBox, (CrusherOffsetX + CrusherCollisionBox.Width * i) * Vector2.UnitX);
                    singleton.DrawRectangle(rect, Color.Red);
                    rect.Inflate(-2, -2);
                    singleton.DrawRectangle(rect, Color.Red);
                }
                // Bodies 3–8 get CrusherCollisionBox and bodies 9 up to BODY_COUNT get
                // SweeperCollisionBox before every body is drawn in cyan; bodies 0–2 keep whatever
                // rectangle they already have.
                for (int j = 0; j < bodyComponents.Count; j++)
                {
                    if (j >= 3 && j < 9)
                    {
                        bodyComponents[j].CollisionRect = CrusherCollisionBox;
                    }
                    if (j >= 9 && j < BODY_COUNT)
                    {
                        bodyComponents[j].CollisionRect = SweeperCollisionBox;
                    }
                    singleton.DrawRectangle(ParisMath.OffsetExt(bodyComponents[j].CollisionRect, bodyComponents[j].Position), Color.Cyan);
                }
                // Draws 6x6 magenta squares centred on the two death landing points, both measured
                // from Position.
                singleton.DrawRectangle(ParisMath.OffsetExt(new Rectangle(-3, -3, 6, 6), Position + DeathGoodGemLandOffset), Color.Magenta);
                singleton.DrawRectangle(ParisMath.OffsetExt(new Rectangle(-3, -3, 6, 6), Position + DeathGoodGwarlockLandOffset), Color.Magenta);
            }
            // Drawn even when the boss is not selected: a 2x2 marker per crusher at that crusher's
            // x shift and its CRUSHER_FLOOR_OFFSETS height, again without adding Position.
            for (int k = 0; k < 6; k++)
            {
                singleton.DrawRectangle(ParisMath.OffsetExt(new Rectangle(-1, -1, 2, 2), new Vector2(CrusherOffsetX + CrusherCollisionBox.Width * k, (float)CRUSHER_FLOOR_OFFSETS[k])), Color.Red);
            }
        }
        /// <summary>
        /// Rejects repeated damage IDs and hits taken while dying. Any hit with the Penetrating
        /// flag or a positive RawDamage is deflected and reports no damage, so only hits with zero
        /// or negative raw damage and no Penetrating flag reach the base handler. The boss's HP is
        /// in any case overwritten from the eyes on every Tick.
        /// </summary>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            if (HitAlreadyProcessed(dmg.DamageID) || IsDying)
            {
                return false;
            }
            if ((dmg.DamageProperties & DamageProperties.Penetrating) != DamageProperties.None || dmg.RawDamage > 0f)
            {
                // GetVulnerabilityBox in this class always returns Rectangle.Empty, so the
                // deflection is given an empty box.
                DeflectDamage(hurtFrom, dmg, GetVulnerabilityBox());
                return false;
            }
            return base.DoDamage(hurtFrom, dmg);
        }
        /// <summary>
        /// Compares the frozen state before and after base.Freeze so that states are saved only on
        /// the transition into freeze. A second Freeze while already frozen therefore does not
        /// overwrite the saved flags with the already-disabled ones.
        /// </summary>
        public override void Freeze(float duration, bool friendly)
        {
            bool isFrozen = IsFrozen;
            base.Freeze(duration, friendly);
            if (IsFrozen && !isFrozen)
            {
                // Slot 0 is filled from freezePreviousRigidBodyState rather than from body 0, and
                // the loop starts at 1, so body 0's displacement is neither read nor disabled
                // here.
                freezePreviousRigidBodyStates[0] = freezePreviousRigidBodyState;
                for (int i = 1; i < BODY_COUNT; i++)
                {
                    freezePreviousRigidBodyStates[i] = bodyComponents[i].Displacement.Enabled;
                    bodyComponents[i].Displacement.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Per-frame update; the order inside matters, because HP, positions and the AngryShot
        /// trigger all read values set earlier in the same call.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            // Captured before base.Tick so that a freeze ending inside base.Tick can be detected
            // below.
            bool isFrozen = IsFrozen;
            base.Tick(deltaTime);
            if (IsFrozen)
            {
                // While frozen, nothing below runs: no HP sync, no animator ticks, no hover and no
                // flicker timers.
                return;
            }
            if (isFrozen && !IsFrozen)
            {
                // Restores bodies 1 and up from the flags saved in Freeze; this happens only on
                // the first unfrozen tick after a freeze.
                for (int i = 1; i < BODY_COUNT; i++)
                {
                    bodyComponents[i].Displacement.Enabled = freezePreviousRigidBodyStates[i];
                }
            }
            // Sends messages 30 and 37 exactly once, on the first unfrozen tick on which the
            // active scene's spawner, which must be a PlayerSpawner, has at least one player.
            if ((Scene2d.Active.PlayerSpawner as PlayerSpawner).Players.Count > 0 && !starfieldSetupMessageSent)
            {
                SendMessageAll(30);
                SendMessageAll(37);
                starfieldSetupMessageSent = true;
            }
            int total = 0;
            // A new random horizontal jitter between -3 and 3 is drawn on every tick while
            // headShaking is set, and zero is used otherwise. The eyes and bodies 1 and 2 all use
            // this same value, so they shake together.
            headShakeOffset = (headShaking ? new Vector3(ParisMath.GetRandom(-3.0f, 3.0f), 0.0f, 0.0f) : Vector3.Zero);
            // Eyes are repositioned on every tick from Position and EYE_OFFSETS, so EYE_OFFSETS
            // needs at least as many entries as there are eyes.
            for (int j = 0; j < eyes.Count; j++)
            {
                BossGwarlockFinalEye e = eyes[j];
                e.Position = Position + EYE_OFFSETS[j] + headShakeOffset;
                total += e.HP;
            }
            // The boss's HP is just the sum of its eyes' HP; for example, eyes at 3, 0, 5 and 2
            // give 10. Kill is called once, when the sum hits 0, because the IsDead and IsDying
            // checks block repeats.
            HP = total;
            if (HP == 0 && !IsDead && !IsDying)
            {
                Kill();
            }
            // Starts at index 1, so animator 0 is not ticked here.
            for (int k = 1; k < animators.Count; k++)
            {
                AnimatedObject2d a = animators[k];
                a.Tick(deltaTime);
            }
            // During the intro, the tint, hover, body alignment and eye-loss logic is skipped, but
            // the intro, keeper, normal and punch animators below still tick.
            if (!IsPlayingIntro)
            {
                UpdateBodyTints(deltaTime);
                // While AngryShot runs, the head and idle sweepers stop their hover updates.
                if (!fsm.IsInState((byte)BossGwarlockFinalStates.AngryShot))
                {
                    UpdateHeadMovement(deltaTime);
                    UpdateInactiveSweeperMovement(deltaTime);
                }
                // Bodies 1 and 2 are snapped to Position plus the shake on every tick; body 0 is
                // not set here.
                bodyComponents[2].Position = Position + headShakeOffset;
                bodyComponents[1].Position = Position + headShakeOffset;
                // SpawnGemAttack switches animator 1 to animation 56; once that finishes, the
                // animator returns to 38.
                if (animators[1].CurrentAnimation == 56 && animators[1].Finished)
                {
                    animators[1].CurrentAnimation = 38;
                }
                // Counts eyes that are neither dying nor dead.
                int aliveEyeCount = 0;
                for (int m = 0; m < eyes.Count; m++)
                {
                    if (!eyes[m].IsDying && !eyes[m].IsDead)
                    {
                        aliveEyeCount++;
                    }
                }
                // lastAliveEyeCount drops by one per trigger, and never while AngryShot is
                // running, so each lost eye gets its own AngryShot in turn. With a count of 4 and
                // two eyes killed at once, the first tick drops to 3 and enters AngryShot; the
                // drop to 2 and the second AngryShot wait until AngryShot has ended. Losing the
                // last eye lowers the count without starting an AngryShot.
                if (lastAliveEyeCount > aliveEyeCount && !fsm.IsInState((byte)BossGwarlockFinalStates.AngryShot))
                {
                    lastAliveEyeCount--;
                    if (aliveEyeCount > 0)
                    {
                        fsm.ChangeState((byte)BossGwarlockFinalStates.AngryShot);
                    }
                }
            }
            // These two animators tick even during the intro.
            introGemAnimator.Tick(deltaTime);
            introEyeAnimator.Tick(deltaTime);
            // Keepers showing animation 57 flicker. Each is hidden when the timer modulo 0.5 is at
            // least 0.46, that is, 0.04 s of every half second. Its alpha is cos(2t)*0.08+0.2,
            // which ranges from 0.12 to 0.28, scaled by uncollectedKeeperMasterOpacity. The
            // flicker timer is shared and advances by deltaTime once for each such keeper in the
            // same tick.
            for (int n = 0; n < keeperAnimators.Length; n++)
            {
                keeperAnimators[n].Tick(deltaTime);
                if (keeperAnimators[n].CurrentAnimation == 57)
                {
                    if (uncollectedKeeperVisible)
                    {
                        uncollectedKeeperFlickerTimer += deltaTime;
                        keeperAnimators[n].Visible = (uncollectedKeeperFlickerTimer % 0.5f < 0.460000014f);
                        keeperAnimators[n].AnimColor = new Color(Color.White, ((float)Math.Cos(uncollectedKeeperFlickerTimer * 2.0f) * 0.08f + 0.2f) * uncollectedKeeperMasterOpacity);
                    }
                    else
                    {
                        keeperAnimators[n].Visible = false;
                    }
                }
            }
            normalGwarlockAnimator.Tick(deltaTime);
            punchImpactAnimator.Tick(deltaTime);
            // The punch impact animator keeps ticking but is hidden once its animation has
            // finished.
            if (punchImpactAnimator.Finished)
            {
                punchImpactAnimator.Visible = false;
            }
            // introGemHoverTimer advances only while introGemHoverActive is set.
            if (introGemHoverActive)
            {
                introGemHoverTimer += deltaTime;
            }
        }
        /// <summary>
        /// Moves bodies 0–2 together to pos. The eyes, however, are placed from Position, not from
        /// pos, and without the head shake offset.
        /// </summary>
        private void SetHeadPosition(Vector3 pos)
        {
            bodyComponents[0].Position = pos;
            bodyComponents[1].Position = pos;
            bodyComponents[2].Position = pos;
            for (int i = 0; i < eyes.Count; i++)
            {
                eyes[i].Position = Position + EYE_OFFSETS[i];
            }
        }
        /// <summary>
        /// The primary attack and vulnerability boxes are empty; per-body secondary boxes are the
        /// ones used instead.
        /// </summary>
        public override Rectangle GetAttackBox()
        {
            return Rectangle.Empty;
        }
        public override CollisionMask GetAttackBoxType()
        {
            return base.GetAttackBoxType();
        }
        /// <summary>
        /// Secondary boxes come from the animator with the same index as the body, so animators and
        /// bodyComponents must stay index-aligned.
        /// </summary>
        public override Rectangle GetSecondaryAttackBox(int bodyIndex)
        {
            return animators[bodyIndex].GetAttackBox();
        }
        public override Rectangle GetVulnerabilityBox()
        {
            return Rectangle.Empty;
        }
        public override Rectangle GetSecondaryVulnerabilityBox(int bodyIndex)
        {
            return animators[bodyIndex].GetVulnerabilityBox();
        }
        /// <summary>
        /// Picks a random entry of ATTACKS, allowing up to 40 tries to find one that passes every
        /// rule below. If all 40 tries are rejected, the last candidate is used anyway, so a
        /// pattern is always started.
        /// </summary>
        private void NextAttack()
        {
            bool validAttack = false;
            int failsafe = 0;
            AttackPatternType attack = AttackPatternType.Count;
            while (!validAttack && failsafe < 40)
            {
                failsafe++;
                validAttack = true;
                attack = ATTACKS[ParisMath.GetRandom(0, ATTACKS.Length - 1)];
                // Rejects any pattern still in the buffer, which holds up to the three previous
                // patterns.
                for (int i = 0; i < attackPatternBuffer.Count; i++)
                {
                    if (attackPatternBuffer[i] == attack)
                    {
                        validAttack = false;
                    }
                }
                // Limits crushers to two in a row: a crusher candidate is rejected once
                // consecutiveCrusherPatterns has reached 2.
                if (validAttack && ATTACK_CATEGORY[attack] == AttackPatternCategory.Crusher && consecutiveCrusherPatterns >= 2)
                {
                    validAttack = false;
                }
                // A non-crusher may not share a category with the immediately previous pattern.
                // Crushers are exempt from this rule, so a crusher can follow a crusher until the
                // limit above applies.
                if (validAttack && ATTACK_CATEGORY[attack] != AttackPatternCategory.Crusher && attackPatternBuffer.Count > 0 && ATTACK_CATEGORY[attack] == ATTACK_CATEGORY[attackPatternBuffer[attackPatternBuffer.Count - 1]])
                {
                    validAttack = false;
                }
            }
            // The consecutive-crusher counter resets on any non-crusher, and the buffer is trimmed
            // to three after StartAttack. For example, [A,B,C] plus D becomes [B,C,D].
            attackPatternBuffer.Add(attack);
            if (ATTACK_CATEGORY[attack] == AttackPatternCategory.Crusher)
            {
                consecutiveCrusherPatterns++;
            }
            else
            {
                consecutiveCrusherPatterns = 0;
            }
            StartAttack(attack);
            if (attackPatternBuffer.Count > 3)
            {
                attackPatternBuffer.RemoveAt(0);
            }
        }
        /// <summary>
        /// Each case resets its sub-attacks, queues them with start delays, switches eyes 0–3 to
        /// the matching warning script and changes the FSM state. This requires at least four eyes.
        /// A pattern not listed does nothing and leaves the state unchanged.
        /// </summary>
        private void StartAttack(AttackPatternType pattern)
        {
            AttackPatternType attackPatternType = pattern;
            switch (attackPatternType)
            {
                case AttackPatternType.CrusherLeft:
                    // All six crushers are reset first, then only the left three (0–2, the
                    // leftmost in the editor layout) are queued; QueueTimer is not set in this
                    // case.
                    for (int i = 0; i < 6; i++)
                    {
                        crushers[i].Reset();
                    }
                    for (int j = 0; j < 3; j++)
                    {
                        crushers[j].State = SubAttackState.Queued;
                    }
                    eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningLeft, true);
                    eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningLeft, true);
                    eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningLeft, true);
                    eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningLeft, true);
                    fsm.ChangeState((byte)BossGwarlockFinalStates.Crusher);
                    return;
                case AttackPatternType.CrusherRight:
                    for (int k = 0; k < 6; k++)
                    {
                        crushers[k].Reset();
                    }
                    // Same as the left case, but queues crushers 3–5.
                    for (int l = 3; l < 6; l++)
                    {
                        crushers[l].State = SubAttackState.Queued;
                    }
                    eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningRight, true);
                    eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningRight, true);
                    eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningRight, true);
                    eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningRight, true);
                    fsm.ChangeState((byte)BossGwarlockFinalStates.Crusher);
                    return;
                case AttackPatternType.CrusherLeftThenRight:
                    {
                        for (int m2 = 0; m2 < 6; m2++)
                        {
                            crushers[m2].Reset();
                        }
                        // With S as the short pause and M as the medium pause, the left crushers
                        // go outer to inner: 0 at 0, 1 at S, 2 at 2S. The M pause then separates
                        // the halves, and the right side also runs outer to inner: 5 at 2S+M, 4 at
                        // 3S+M, 3 at 4S+M.
                        float queueTimer = 0.0f;
                        for (int n = 0; n < 3; n++)
                        {
                            crushers[n].State = SubAttackState.Queued;
                            crushers[n].QueueTimer = queueTimer;
                            queueTimer += ((n < 2) ? CrusherShortPauseDuration : CrusherMediumPauseDuration);
                        }
                        for (int m = 5; m >= 3; m--)
                        {
                            crushers[m].State = SubAttackState.Queued;
                            crushers[m].QueueTimer = queueTimer;
                            queueTimer += CrusherShortPauseDuration;
                        }
                        eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningLeftThenRight, true);
                        eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningLeftThenRight, true);
                        eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningLeftThenRight, true);
                        eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningLeftThenRight, true);
                        fsm.ChangeState((byte)BossGwarlockFinalStates.Crusher);
                        return;
                    }
                case AttackPatternType.CrusherRightThenLeft:
                    {
                        for (int m2 = 0; m2 < 6; m2++)
                        {
                            crushers[m2].Reset();
                        }
                        // Mirror of the previous case: 5 at 0, 4 at S, 3 at 2S, then 0 at 2S+M, 1
                        // at 3S+M, 2 at 4S+M.
                        float queueTimer = 0.0f;
                        for (int n = 5; n >= 3; n--)
                        {
                            crushers[n].State = SubAttackState.Queued;
                            crushers[n].QueueTimer = queueTimer;
                            queueTimer += ((n > 3) ? CrusherShortPauseDuration : CrusherMediumPauseDuration);
                        }
                        for (int n = 0; n < 3; n++)
                        {
                            crushers[n].State = SubAttackState.Queued;
                            crushers[n].QueueTimer = queueTimer;
                            queueTimer += CrusherShortPauseDuration;
                        }
                        eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningRightThenLeft, true);
                        eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningRightThenLeft, true);
                        eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningRightThenLeft, true);
                        eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningRightThenLeft, true);
                        fsm.ChangeState((byte)BossGwarlockFinalStates.Crusher);
                        return;
                    }
                case AttackPatternType.CrusherOutward:
                    {
                        for (int m2 = 0; m2 < 6; m2++)
                        {
                            crushers[m2].Reset();
                        }
                        // With six crushers, pairStartIndex is 2, pairStartIndex2 is 3 and
                        // pairCount is 3. This gives the pairs (2,3) at 0, (1,4) at L and (0,5) at
                        // 2L, where L is the long pause, so the crushers fire from the centre
                        // outward.
                        float queueTimer = 0f;
                        int crusherCount = 6;
                        int pairStartIndex = crusherCount / 2 - 1;
                        int pairStartIndex2 = crusherCount / 2;
                        int pairCount = (crusherCount - 2) / 2 + 1;
                        if (crusherCount % 2 != 0)
                        {
                            pairStartIndex = pairStartIndex2;
                            pairCount = 3;
                        }
                        for (int n = 0; n < pairCount; n++)
                        {
                            crushers[pairStartIndex - n].State = SubAttackState.Queued;
                            crushers[pairStartIndex - n].QueueTimer = queueTimer;
                            crushers[pairStartIndex2 + n].State = SubAttackState.Queued;
                            crushers[pairStartIndex2 + n].QueueTimer = queueTimer;
                            queueTimer += CrusherLongPauseDuration;
                        }
                        eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningTentacleCenter, true);
                        eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningTentacleCenter, true);
                        eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningTentacleCenter, true);
                        eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningTentacleCenter, true);
                        animators[2].CurrentAnimation = 46;
                        fsm.ChangeState((byte)BossGwarlockFinalStates.Crusher);
                        return;
                    }
                case AttackPatternType.SweeperFloor:
                    {
                        for (int m2 = 0; m2 < 2; m2++)
                        {
                            sweepers[m2].Reset();
                        }
                        for (int n = 0; n < 2; n++)
                        {
                            sweepers[n].State = SubAttackState.Queued;
                            // Sweeper 0 starts at the zone's left edge and sweeper 1 at its right,
                            // both at Bottom. Each ends 36 units from the zone's centre on its own
                            // side, at Bottom+12. For example, with Left 40 and Right 280 the
                            // integer centre is 160, so the sweepers end at x 124 and x 196.
                            sweepers[n].AttackStartPosition = new Vector3((n % 2 == 0) ? SweeperMovementZone.Left : SweeperMovementZone.Right, (float)SweeperMovementZone.Bottom, 0f);
                            sweepers[n].AttackEndPosition = new Vector3((SweeperMovementZone.Left + SweeperMovementZone.Right) / 2 - ((n % 2 == 0) ? 1 : -1) * 36, (float)(SweeperMovementZone.Bottom + 12), 0f);
                            sweepers[n].QueueTimer = 0f;
                        }
                        eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningDown, true);
                        eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningDown, true);
                        eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningDown, true);
                        eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningDown, true);
                        animators[2].CurrentAnimation = 45;
                        fsm.ChangeState((byte)BossGwarlockFinalStates.Sweeper);
                        return;
                    }
                case AttackPatternType.SweeperCeiling:
                    {
                        for (int m2 = 0; m2 < 2; m2++)
                        {
                            sweepers[m2].Reset();
                        }
                        for (int n = 0; n < 2; n++)
                        {
                            sweepers[n].State = SubAttackState.Queued;
                            // Same layout as the floor sweep, but both sweepers start at Top and
                            // end at Top+16.
                            sweepers[n].AttackStartPosition = new Vector3((n % 2 == 0) ? SweeperMovementZone.Left : SweeperMovementZone.Right, (float)SweeperMovementZone.Top, 0f);
                            sweepers[n].AttackEndPosition = new Vector3((SweeperMovementZone.Left + SweeperMovementZone.Right) / 2 - ((n % 2 == 0) ? 1 : -1) * 36, (float)(SweeperMovementZone.Top + 16), 0f);
                            sweepers[n].QueueTimer = 0f;
                        }
                        eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningUp, true);
                        eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningUp, true);
                        eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningUp, true);
                        eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.WarningUp, true);
                        animators[2].CurrentAnimation = 45;
                        fsm.ChangeState((byte)BossGwarlockFinalStates.Sweeper);
                        return;
                    }
                // GemShotA and GemShotB set up identically here; only the bullet angles in
                // SpawnGemAttack differ.
                case AttackPatternType.GemShotA:
                    eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    fsm.ChangeState((byte)BossGwarlockFinalStates.GemShot);
                    return;
                case AttackPatternType.GemShotB:
                    eyes[0].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    eyes[1].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    eyes[2].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    eyes[3].SwitchEyeScript(BossGwarlockFinalEye.EyeScriptTypes.Closed, true);
                    fsm.ChangeState((byte)BossGwarlockFinalStates.GemShot);
                    return;
                default:
                    return;
            }
        }
        /// <summary>
        /// Fires GemShotBulletCount bullets spaced evenly around a full circle from body 1's
        /// position plus GEM_SHOOT_OFFSET. Each bullet spawns 10 units out along its direction and
        /// moves along that direction at the Shaman bullet speed. A count of 0 fires nothing,
        /// because the loop never runs.
        /// </summary>
        private void SpawnGemAttack(AttackPatternType pattern)
        {
            animators[1].CurrentAnimation = 56;
            AttackPatternType attackPatternType = pattern;
            switch (attackPatternType)
            {
                case AttackPatternType.GemShotA:
                    {
                        ProjectileSettingType type = ProjectileSettingType.Shaman;
                        for (int j = 0; j < GemShotBulletCount; j++)
                        {
                            // Bullet j flies at angle j·2π/count; with 4 bullets, that is 0, π/2,
                            // π and 3π/2.
                            Vector3 dir = ParisMath.Vector3FromAngle(6.28318548f / GemShotBulletCount * j);
                            Projectile.Spawn(this, bodyComponents[1].Position + GEM_SHOOT_OFFSET + dir * 10.0f, dir * BulletData.GetInfo(type).Speed, GetShootDmg(), type, BulletFlags.None, false);
                        }
                        return;
                    }
                case AttackPatternType.GemShotB:
                    {
                        ProjectileSettingType type = ProjectileSettingType.Shaman;
                        for (int j = 0; j < GemShotBulletCount; j++)
                        {
                            // Adds π/4 to every angle. With 4 bullets, this gives the diagonals
                            // between GemShotA's directions; with 8 bullets, the directions
                            // coincide with GemShotA's.
                            Vector3 dir = ParisMath.Vector3FromAngle(0.785398185f + 6.28318548f / GemShotBulletCount * j);
                            Projectile.Spawn(this, bodyComponents[1].Position + GEM_SHOOT_OFFSET + dir * 10.0f, dir * BulletData.GetInfo(type).Speed, GetShootDmg(), type, BulletFlags.None, false);
                        }
                        return;
                    }
                default:
                    return;
            }
        }
        /// <summary>
        /// Bodies 0–2 are never vulnerable; every other index returns true, including indices
        /// beyond BODY_COUNT.
        /// </summary>
        public bool IsBodyVulnerable(int bodyIndex)
        {
            if (bodyIndex == 0 || bodyIndex == 1 || bodyIndex == 2)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Each tint moves by 1.5 per second toward its target and is clamped to 0..1, so a full
        /// swing takes about 0.67 s. Crusher bodies 3–8 are only clamped.
        /// </summary>
        private void UpdateBodyTints(float deltaTime)
        {
            for (int i = 0; i < bodyBackgroundTints.Count; i++)
            {
                if (i == 0 || i == 2 || i == 1)
                {
                    // Head bodies 0–2 tint upward while in the Crusher state and downward
                    // otherwise.
                    if (!fsm.IsInState((byte)BossGwarlockFinalStates.Crusher))
                    {
                        bodyBackgroundTints[i] -= deltaTime * 1.5f;
                    }
                    else
                    {
                        bodyBackgroundTints[i] += deltaTime * 1.5f;
                    }
                }
                if (i >= 9 && i < BODY_COUNT)
                {
                    // Body i maps to sweepers[i-9], so sweepers needs at least BODY_COUNT-9
                    // entries. The tint falls while that sweeper is dealing damage or during
                    // AngryShot, and rises otherwise.
                    if (sweepers[i - 9].DamageActive || fsm.IsInState((byte)BossGwarlockFinalStates.AngryShot))
                    {
                        bodyBackgroundTints[i] -= deltaTime * 1.5f;
                    }
                    else
                    {
                        bodyBackgroundTints[i] += deltaTime * 1.5f;
                    }
                }
                bodyBackgroundTints[i] = ParisMath.Clamp(bodyBackgroundTints[i], 0f, 1f);
            }
        }
        /// <summary>
        /// Alternates movement and pauses. The head moves until headHoverTimer reaches 0.35 s, then
        /// pauses for 0.5 s, then flips direction. Each cycle therefore lasts about 0.85 s plus
        /// frame rounding.
        /// </summary>
        private void UpdateHeadMovement(float deltaTime)
        {
            if (headHoverPauseTimer > 0f)
            {
                headHoverPauseTimer -= deltaTime;
                if (headHoverPauseTimer <= 0f)
                {
                    headHoverTimer = 0f;
                    headHoverPauseTimer = 0f;
                    headHoverDirection = !headHoverDirection;
                    // A true direction gives a negative-Y maximum speed and false a positive one;
                    // speed is zeroed so each leg starts from rest.
                    base.BodyComponent.Displacement.MaxSpeed = (headHoverDirection ? -1 : 1) * HOVER_SPEED * Vector3.UnitY;
                    base.BodyComponent.Displacement.Speed = Vector3.Zero;
                    base.BodyComponent.Displacement.Acceleration = HOVER_ACCEL * Vector3.UnitY;
                    return;
                }
                // During the pause, the maximum speed is zero while the acceleration is kept at
                // HOVER_ACCEL along Y.
                base.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                base.BodyComponent.Displacement.Acceleration = HOVER_ACCEL * Vector3.UnitY;
                return;
            }
            else
            {
                headHoverTimer += deltaTime;
                if (headHoverTimer >= 0.35f)
                {
                    headHoverPauseTimer = 0.5f;
                    return;
                }
                return;
            }
        }
        /// <summary>
        /// Uses the same movement and pause cycle as the head, but only for sweepers 0 and 1
        /// (bodies 9 and 10) while they are Inactive. The timer and direction are shared, so idle
        /// sweepers move in step. A sweeper that becomes Inactive mid-cycle only picks up new
        /// settings at the next pause or flip.
        /// </summary>
        private void UpdateInactiveSweeperMovement(float deltaTime)
        {
            if (sweeperHoverPauseTimer > 0f)
            {
                sweeperHoverPauseTimer -= deltaTime;
                if (sweeperHoverPauseTimer <= 0f)
                {
                    sweeperHoverTimer = 0f;
                    sweeperHoverPauseTimer = 0f;
                    sweeperHoverDirection = !sweeperHoverDirection;
                    for (int i = 0; i < 2; i++)
                    {
                        if (sweepers[i].State == SubAttackState.Inactive)
                        {
                            RigidBody bodyComponent = bodyComponents[9 + i];
                            bodyComponent.Displacement.MaxSpeed = (sweeperHoverDirection ? -1 : 1) * HOVER_SPEED * Vector3.UnitY;
                            bodyComponent.Displacement.Speed = Vector3.Zero;
                            bodyComponent.Displacement.Acceleration = HOVER_ACCEL * Vector3.UnitY;
                        }
                    }
                    return;
                }
                for (int j = 0; j < 2; j++)
                {
                    if (sweepers[j].State == SubAttackState.Inactive)
                    {
                        RigidBody bodyComponent2 = bodyComponents[9 + j];
                        bodyComponent2.Displacement.MaxSpeed = Vector3.Zero;
                        bodyComponent2.Displacement.Acceleration = HOVER_ACCEL * Vector3.UnitY;
                    }
                }
                return;
            }
            else
            {
                sweeperHoverTimer += deltaTime;
                if (sweeperHoverTimer >= 0.35f)
                {
                    sweeperHoverPauseTimer = 0.5f;
                    return;
                }
                return;
            }
        }
        /// <summary>
        /// Counts loops of animation 42 on animator 2 by catching the change back to frame 0. Sound
        /// 190 plays when the count is 0, 5, 10 …, that is, on the first detected loop and then on
        /// every fifth one.
        /// </summary>
        private void HandleIntroLaugh(float deltaTime)
        {
            if (animators[2].HasJustChangedFrame && animators[2].CurrentFrameID == 0 && animators[2].CurrentAnimation == 42)
            {
                if (introLaughLoopCount % 5 == 0)
                {
                    AudioManager.Singleton.PlaySound(190);
                }
                introLaughLoopCount++;
            }
        }
        /// <summary>
        /// Sets a horizontal animation offset for each sweeper body (index 9+i) from a fast
        /// oscillation with a phase speed of 40 rad/s. Odd sweepers are shifted by 3.34159279 rad,
        /// so neighbouring sweepers do not move in step. (sin p − cos(p/2))/2 stays within ±1, so
        /// the offset stays within ±3 units; for example, at p = 0 the offset is (0−1)/2·3 = −1.5.
        /// </summary>
        private void HandleDeathHandShake(float deltaTime)
        {
            float phaseSpeed = 40.0f;
            float amplitude = 3.0f;
            deathHandShakeTimer += deltaTime;
            for (int i = 0; i < sweepers.Count; i++)
            {
                float handShakePhase = deathHandShakeTimer * phaseSpeed + ((i % 2 == 0) ? 0.0f : 3.34159279f);
                animationOffsets[9 + i] = new Vector3(amplitude * (((float)Math.Sin(handShakePhase) - (float)Math.Cos(handShakePhase / 2.0f)) / 2.0f), 0f, 0f);
            }
        }
        /// <summary>
        /// Runs the base state first. On TICK, attackNextTimer counts down only while the fade
        /// state is Idle, so no attack starts during a screen fade.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);
            FSM.StateStep stateStep2 = stateStep;
            switch (stateStep2)
            {
                case FSM.StateStep.TICK:
                    {
                        if (ContextManager.Singleton.Fadestate == FadeState.Idle)
                        {
                            attackNextTimer -= deltaTime;
                            if (attackNextTimer <= 0f)
                            {
                                // The timer is not reset here. For every listed pattern,
                                // StartAttack changes the FSM state, which moves it out of Idle.
                                NextAttack();
                            }
                        }
                        break;
                    }
            }
        }
    }
}
