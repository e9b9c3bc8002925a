/*
 * Handles the player's moment-to-moment actions: jumping, firing the main weapon, using the slot-1
 * subweapon, reacting to the hook, equipping and dropping effects, choosing an interaction target
 * and placing the mouse cursor. Shoot works out range, spread, damage, crits and cooldown from
 * Status.Stats and hands each bullet to CreateProjectile. CreateProjectile spawns the projectile
 * and raycasts with ProjectileRaycastFilter, which compares GetVulnerabilityType against
 * GetAttackBoxType. Timers and flags are shared between methods: weaponCooldownTimer gates
 * CanShoot, helmetInvulnerabilityTimer gates CanAirSpin, and subweaponSwitchPending is cleared by
 * AddEffect and checked by CanUseItem. The direction stored by EnterRoom is read later by
 * ResetMousePosition.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Paris.AnimationData;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Save;
using Paris.Engine.Scene;
using Paris.Engine.Types;
using Paris.Game.Actor.Objects;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Paris.System.Input;
using Microsoft.Xna.Framework;

namespace Paris.Game.Actor
{
    public partial class Player : Character
    {
        /// <summary>
        /// Starts a jump unless the stick's Y is negative and DoDrop succeeds; in that case the
        /// drop replaces the jump. With no Controller the direction stays zero, so the method
        /// always jumps.
        /// </summary>
        public virtual void DoJump()
        {
            bool checkForWallJump = false;
            Vector2 dir = Vector2.Zero;
            if (Controller != null)
            {
                dir = Controller.GetDirection(false);
            }
            // Only a negative Y tries a drop first; a zero or positive Y goes straight to the
            // jump.
            if (dir.Y < 0)
            {
                if (!DoDrop())
                {
                    checkForWallJump = true;
                }
            }
            else
            {
                checkForWallJump = true;
            }

            if (checkForWallJump)
            {
                // Plays one sound picked at random from the 132–135 range, moves the state machine
                // to state 3, then picks a dust effect. A running wallJumpAnimationTimer picks the
                // wall-jump dust, which wins over the extra-jump check.
                AudioManager.Singleton.PlaySound(ParisMath.GetRandom(132, 135), -1);
                fsm.ChangeState((byte)3);
                if (wallJumpAnimationTimer > 0)
                {
                    SpawnDust(DustAnimList.Walljump, true);
                }
                else
                {
                    SpawnDust(extraJumpCount > 0 ? DustAnimList.Walljump02 : DustAnimList.FullJump, true);
                }
            }
        }

        /// <summary>
        /// canAimFreeze is cleared here and nothing in this method sets it again, so a second call
        /// only re-enters state 13.
        /// </summary>
        public virtual void DoAimFreeze()
        {
            canAimFreeze = false;
            fsm.ChangeState((byte)13);
        }

        /// <summary>
        /// Only sets RequestLoad; the method neither loads nor blocks. It does nothing when there
        /// is no save, when the save is already loaded or when the save system is disabled.
        /// </summary>
        public void WaitForGameLoad()
        {
            // request load game if havent load
            if (CurrentSave != null && !CurrentSave.Loaded && !SaveSystemBase.Singleton.Disabled)
            {
                CurrentSave.RequestLoad = true;
            }
        }

        /// <summary>
        /// ProjectileRaycastFilter ANDs this mask with an attacker's GetAttackBoxType, so the
        /// player can be hit only by attack types that include Avatar.
        /// </summary>
        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.Avatar;
        }

        /// <summary>
        /// Returns the attack-type mask that the raycast filter ANDs with a target's vulnerability
        /// type.
        /// </summary>
        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.PlayerAttack | CollisionMask.EnemyAttack | CollisionMask.Projectile;
        }

        /// <summary>
        /// CollisionBox is relative to the actor, so it is moved by the truncated position into
        /// world space before testing Layer1 of the playfield. The push vector is thrown away; any
        /// overlap at all means the player cannot get up.
        /// </summary>
        public bool CanGetUp()
        {
            Rectangle box = CollisionBox;
            box.X += (int)Position.X;
            box.Y += (int)Position.Y;
            Vector2 push = Vector2.Zero;
            return !Scene2d.Active.CollisionManager.IsRectCollidingWithPlayfield(box, PlayfieldMask.Layer1, true, false, out push);
        }

        /// <summary>
        /// Unlocks BountyD only when all three hold: a mission is active, its type is BadEnding or
        /// GoodEnding, and the active scene's userdata is a Room of LevelType.End.
        /// </summary>
        public void CheckEndGameHardcoreBountyCard()
        {
            if (GameInfo.Singleton.CurrentMission != null)
            {
                if (GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.BadEnding || GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GoodEnding)
                {
                    if (Scene2d.Active.UserdataContext is Room && (Scene2d.Active.UserdataContext as Room).Type == LevelType.End)
                    {
                        Status.UnlockHardcoreCard(BountyTypes.BountyD, PersonalHUD);
                    }
                }
            }
        }

        /// <summary>
        /// Updating the arm, body and helmet with a zero time step makes the attached parts match
        /// the new position at once without moving any timer forward. Setting previousPos to the
        /// new Position means any later comparison against previousPos sees no movement across the
        /// jump. The flag asks for the end-game bounty check to run at the destination.
        /// </summary>
        public void TeleportTo(Vector2 newPos)
        {
            Position2D = newPos;
            UpdateArmAnimation(0);
            UpdateBodyAnimation(0);
            UpdateHelmetInvulnerability(0);
            if (Camera != null)
            {
                Camera.ForceReset = true;
            }
            previousPos = Position;
            shouldCheckForEndGameHardcoreCard = true;
        }

        /// <summary>
        /// The 0.35 s delay and the direction are stored before the change to state 10, so both are
        /// already set when that state begins. ResetMousePosition also reads the direction.
        /// </summary>
        public void EnterRoom(PathDirections direction)
        {
            enterRoomDelayTimer = 0.35f;
            enterRoomDirection = direction;
            fsm.ChangeState((byte)10);
        }

        public void SwitchToGoodEnding()
        {
            fsm.ChangeState((byte)11);
        }

        /// <summary>
        /// States 2, 3, 7 and 8 count as airborne. 7 and 8 are the states HandleHookResponse
        /// enters, so a hooked player is treated as in the air.
        /// </summary>
        private bool InAir()
        {
            return (fsm.CurrentState == 3 || fsm.CurrentState == 2 || fsm.CurrentState == 7 || fsm.CurrentState == 8);
        }

        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            return base.OnCollision(childBody, otherBody);
        }

        /// <summary>
        /// A null effect, or a player without PlayerInfo, is ignored. For a regular slot, whatever
        /// occupies effect.Slot is removed first, and that removal drops it as a pickup. If the
        /// slot is empty, RemoveEffect returns at its null check.
        /// </summary>
        public void AddEffect(IEffectInfo effect)
        {
            if (effect == null || PlayerInfo == null)
            {
                return;
            }

            // Picking up a subweapon ends any pending switch, which lets CanUseItem succeed again,
            // and tells the HUD about the new pickup.
            if (effect.Slot == EffectSlot.Subweapon)
            {
                subweaponSwitchPending = false;
                PersonalHUD.PickedUpNewSubweapon = true;
            }

            // The infinite, unique and right-shoulder slots can hold several effects, so nothing
            // is evicted for them.
            if (effect.Slot != EffectSlot.InfiniteSlot && effect.Slot != EffectSlot.UniqueSlot && effect.Slot != EffectSlot.RightShoulder)
            {
                RemoveEffect(Status.SlottedEffects[(int)effect.Slot]);
            }

            Status.AddEffect(effect);
        }

        /// <summary>
        /// The dropped pickup is whatever ItemInfo sits in the effect's slot, not necessarily the
        /// effect passed in. Status.RemoveEffect then runs for every non-null effect, slotted or
        /// not.
        /// </summary>
        public void RemoveEffect(IEffectInfo effect)
        {
            if (effect == null || PlayerInfo == null)
            {
                return;
            }

            if (effect.Slot != EffectSlot.InfiniteSlot && effect.Slot != EffectSlot.UniqueSlot && effect.Slot != EffectSlot.RightShoulder)
            {
                ItemInfo item = Status.SlottedEffects[(int) effect.Slot] as ItemInfo;
                if (item != null)
                {
                    // A non-zero dropItemLocation overrides the default spot, which is the centre
                    // of the body's world collision box.
                    Vector3 targetPos = (dropItemLocation != Vector3.Zero) ? dropItemLocation : BodyComponent.GetCollisionAtWorldPos().Center.ToVector3();
                    Pickup p = GameObjectPoolManager.Singleton.SpawnObject("Pickup\\Pickup", targetPos) as Pickup;
                    p.Info = item;
                }
            }

            Status.RemoveEffect(effect);
        }

        /// <summary>
        /// Three things block firing: a running weapon cooldown, a positive ShotDisable stat, or
        /// state 12, which UseItem enters after a subweapon is used.
        /// </summary>
        private bool CanShoot()
        {
            return (weaponCooldownTimer <= 0) && (int)Status.Stats.ShotDisable <= 0 && !fsm.IsInState((byte)12);
        }

        /// <summary>
        /// A pending subweapon switch, state 7 or state 12 blocks item use.
        /// </summary>
        private bool CanUseItem()
        {
            return (!subweaponSwitchPending && fsm.CurrentState != 7 && !fsm.IsInState((byte)12));
        }

        /// <summary>
        /// UseItem restarts helmetInvulnerabilityTimer, so air spins are blocked while that force
        /// field lasts.
        /// </summary>
        private bool CanAirSpin()
        {
            return helmetInvulnerabilityTimer <= 0;
        }

        /// <summary>
        /// ray.Userdata holds the projectile, so bodyOwner here is the projectile itself. A hit
        /// counts only for a different object whose vulnerability mask shares a bit with the
        /// projectile's attack mask.
        /// </summary>
        private static bool ProjectileRaycastFilter(RayCastInfo ray, RigidBody body)
        {
            GameObject2d bodyOwner = ray.Userdata as GameObject2d;
            GameObject2d bodyOtherOwner = body.Owner;
            if (bodyOtherOwner != null && bodyOtherOwner != bodyOwner && (bodyOtherOwner.GetVulnerabilityType() & bodyOwner.GetAttackBoxType()) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Spawns one projectile and then raycasts from inside the player's body to just past the
        /// muzzle. Anything the ray meets is damaged right away, so a shot fired from within a wall
        /// or at point-blank range still connects.
        /// </summary>
        private Projectile CreateProjectile(Vector3 offset, Vector3 aimDirection, float speed, float range, int damage, ProjectileSettingType projectileSettingType, BulletFlags extraFlags, bool isCriticalHit)
        {
            // Kinda ugly, but fixes hard 'close-range' wallslide shooting into the wall
            if (currentAnim == Anims.WallSlide || currentAnim == Anims.WallSlideNoHook)
            {
                // Applies during a wall slide when the aim is nearly vertical (|X| under 0.15) or
                // its X sign differs from the opposite of the maximum-speed X sign. The shot is
                // then turned straight up or down and shifted 4 px away from the facing side.
                // ySign is taken before a zero Y becomes -1, so a level aim gives offset.Y -8 but
                // flies upward; up gives -24 and down gives 8.
                if ((Math.Abs(aimDirection.X) < 0.15f || Math.Sign(aimDirection.X) != -Math.Sign(this.BodyComponent.Displacement.MaxSpeed.X)))
                {
                    int ySign = Math.Sign(aimDirection.Y);
                    if(aimDirection.Y == 0.0) { aimDirection.Y = -1; }
                    offset.X = (this.IsFacingRight ? -1 : 1) * 4;
                    offset.Y = ySign * 16 - 8;
                    aimDirection.X = 0.0f;
                    aimDirection.Y = Math.Sign(aimDirection.Y);
                }
                // The aim is forced to point away from the facing side with an X of at least 0.05.
                // A snapped vertical shot therefore leaves at X ±0.05.
                aimDirection.X = Math.Max(Math.Abs(aimDirection.X) + 0.05f, 0.05f) * (this.IsFacingRight ? -1 : 1);
            }
            // Calculate projectile position and direction
            Projectile b = Projectile.Spawn(this, Position + offset, aimDirection * ((extraFlags & BulletFlags.Heavy) != 0 ? new Vector3(1f, 0.9f, 1f) : Vector3.One) * speed, new DamageInfo(this, Math.Max(damage, 0), isCriticalHit ? DamageFlag.Crit : DamageFlag.None), projectileSettingType, extraFlags, false);
            // Heavy shots get 0.9 of their vertical speed, and negative damage is raised to zero
            // before the DamageInfo is built.
            b.TravelRange = range;

            // The ray starts at the body centre, 4 px lower and pulled 8 px back along the aim's X
            // (2 px along Y), and ends at 1.5 times the muzzle offset. For an aim of (1,0) it
            // starts 8 px behind the centre.
            Vector2 shotOrigin = BodyComponent.GetCollisionAtWorldPos().Center.ToVector2() + new Vector2(-8, -2) * aimDirection.ToVector2() + new Vector2(0, 4);
            Vector2 shotDest = Position2D + offset.ToVector2() * 1.5f;

            // Calculate raycast until first collision with geometry, escape if owner is contacted. Similar logic to projectile Update logic, but needed if shooting inside walls
            ray.Start = shotOrigin;
            // ray is a shared field that every call overwrites, so all of its settings are set
            // again each time.
            ray.End = shotDest;
            ray.TestMask = DirectionTests.All;
            ray.TileMask = PlayfieldMask.Layer1;
            ray.CollisionMask = CollisionMask.P | CollisionMask.E | CollisionMask.EA | CollisionMask.I;
            ray.Userdata = b;
            ray.BodyFilter = ProjectileRaycastFilter;
            ray.IgnoreFallThru = true;

            Vector2 outPosition = Vector2.Zero;
            RigidBody outBody = null;
            // Damage is applied only when the ray ends on a body that has an owner.
            // AttackBoxCollided runs only if DoDamage reports the hit landed.
            if (Scene2d.Active.CollisionManager.RayCast(ray, out outPosition, out outBody) && outBody != null && outBody.Owner != null)
            {
                GameObject2d targetObject = outBody.Owner;
                if (targetObject.DoDamage(b, b.GetAttackBoxDamageInfo()))
                {
                    b.AttackBoxCollided(targetObject);
                }
            }
            return b;
        }

        /// <summary>
        /// Returns true only on a frame that fires. A press fires straight away; holding with a
        /// ShotCharge stat builds weaponChargeTimer, and letting go after more than 0.3 s fires.
        /// More than 1.0 s makes the shot a charged one.
        /// </summary>
        private bool Shoot(float deltaTime)
        {
            IEffectInfo subweapon = Status.SlottedEffects[0];
            Vector3 dir = shotDirection.ToVector3();

            if (CanShoot())
            {
                if (subweapon != null)
                {
                    bool forceFire = false;
                    // forceFire is fixed at false, so only a buffered Shoot press sets fire here.
                    bool fire = CheckActionPressed(BackBufferActions.Shoot) || (forceFire && Controller != null && Controller.Shoot(true));
                    bool charged = false;
                    if (!fire && Controller != null && Controller.Shoot(true))
                    {
                        // charge fire
                        if ((int)Status.Stats.ShotCharge > 0)
                        {
                            // Dividing by SpeedRatio undoes the scene's speed ratio: at 0.5, a
                            // 0.016 step adds 0.032, so slowdown does not lengthen the charge.
                            float dt = deltaTime / Scene2d.Active.SpeedRatio;
                            weaponChargeTimer += dt;
                            armGunAnimationTimer = 2.5f;
                            if (colorFXStep >= 1.0f)
                            {
                                if (weaponChargeTimer > 1.0f)
                                {
                                    ApplyColorFX(PlayerSettings.HOOK_RETURN_FLASH_COLOR, 192, 0.1f, true);
                                }
                                else if (weaponChargeTimer > 0.3f)
                                {
                                    ApplyColorFX(PlayerSettings.HOOK_RETURN_FLASH_COLOR, 64, SLOWDOWN_METER_RECHARGE_FADE_DURATION, true);
                                    // This window is one sixtieth of a second wide around 0.3 s,
                                    // so the cue normally plays on a single frame. It is only
                                    // checked when colorFXStep has reached 1.
                                    if (Math.Abs(weaponChargeTimer - 0.3f) <= 1.0f / 60)
                                    {
                                        AudioManager.Singleton.PlaySound(22, -1);
                                    }
                                }
                            }
                            charged = (weaponChargeTimer > 1.0f);
                            // previousCharged ensures sound 21 plays once, on the frame the charge
                            // first passes 1.0 s.
                            if (!previousCharged)
                            {
                                if (charged)
                                {
                                    AudioManager.Singleton.PlaySound(21, -1);
                                }
                            }
                            previousCharged = charged;
                        }
                    }
                    else
                    {
                        // This branch runs on a fresh press and on release, and both end the
                        // charge sound and reset the timer. A release after 0.3 s sets fire even
                        // without a new press.
                        AudioManager.Singleton.StopSound(22);
                        if (weaponChargeTimer > 0.3f)
                        {
                            charged = (weaponChargeTimer > 1.0f);
                            fire = true;
                            ApplyColorFX(Color.White, 128, 0.1f, true);
                        }
                        weaponChargeTimer = 0;
                    }

                    if (fire)
                    {
                        Vector3 muzzleLocation = GetHookOffset();

                        // Can fire and cancel Disapper
                        if (fsm.IsInState((byte)4))
                        {
                            fsm.ChangeState((byte)0);
                        }

                        armAngle = ParisMath.Angle(shotDirection);
                        if (!armGunHide)
                        {
                            armGunRecoil = true;
                        }
                        else
                        {
                            armGunHide = false;
                            armGunRecoil = false;
                        }
                        // While ShockTimer runs, the shot is replaced by a WeaponDisabledFX thrown
                        // at 60 units with a random tilt of up to ±0.0785 rad. Cooldown and
                        // animation timers are still set below, so the attempt still uses up a
                        // shot.
                        if (ShockTimer > 0)
                        {
                            GameFX gameFX = GameObjectPoolManager.Singleton.SpawnObject("FX\\WeaponDisabledFX", Position + muzzleLocation, false) as GameFX;
                            if (gameFX != null)
                            {
                                const float shockConfusion = 0.07853982f;
                                float angle = ParisMath.Angle(dir);
                                angle += (float)(ParisMath.GetRandom() * shockConfusion * 2 - shockConfusion);
                                dir = ParisMath.Vector3FromAngle(angle);
                                gameFX.Throw(Vector3.Zero, dir * 60);
                                gameFX.BodyComponent.Displacement.Acceleration = 500 * Vector3.One;
                            }
                        }
                        else if (subweapon == GameInfo.Singleton.Items[27])
                        {
                            BulletFlags bulletFlags = BulletFlags.None;
                            if ((int)Status.Stats.ShotHeavy > 0)
                            {
                                bulletFlags |= BulletFlags.Heavy;
                            }

                            if ((int)Status.Stats.ShotBouncy > 0)
                            {
                                bulletFlags |= BulletFlags.Bounce;
                            }

                            float baseRange = (CheatManager.Singleton.IsActive(18) ? 100f : 88f);
                            // Integer stat percentages scale the range: with ShotRange 25 and a
                            // base of 88, range = 88 + 88·25/100 = 110.
                            float shotRange = baseRange + (baseRange * (int)Status.Stats.ShotRange / 100);
                            float angle = ParisMath.Angle(dir);
                            // Spread applies only within 0.3 s of the previous shot, because every
                            // shot sets weaponInstabilityTimer to 0.3. Inaccuracy is 0.1 minus
                            // ShotAccuracy/100, clamped to 0–1, times π/4. With accuracy 5 that
                            // gives ±0.05·π/4, about ±2.25°.
                            float inaccuracy = ((weaponInstabilityTimer <= 0f) ? 0f : 0.1f);
                            if (weaponInstabilityTimer > 0f)
                            {
                                inaccuracy -= (int)Status.Stats.ShotAccuracy / 100f;
                            }

                            float spreadAngle = 0.7853982f * ParisMath.Clamp(inaccuracy, 0f, 1f);
                            angle += (float)(ParisMath.GetRandom() * spreadAngle * 2.0 - spreadAngle);
                            dir = ParisMath.Vector3FromAngle(angle);
                            dir.Normalize();
                            float shotSpeed = 400f;
                            if (Scene2d.Active.SpeedRatio < 1f)
                            {
                                // In slowdown the speed becomes 440, plus SlowmoBulletSpeed
                                // percent: 20 gives 440 + 88 = 528.
                                shotSpeed *= 1.1f;
                                shotSpeed += shotSpeed * (int)Status.Stats.SlowmoBulletSpeed / 100;
                            }

                            AudioManager.Singleton.PlaySound(ParisMath.GetRandom(123, 127));
                            int spreadCount = (int)Status.Stats.ShotSpread;
                            // Base damage is 10 plus whole-number percentage bonuses of 10.
                            // ShotDamage 50 gives 10 + 500/100 = 15, and ShotDamage 5 gives 10 +
                            // 50/100 = 10 because of integer division.
                            int shotDamage = 10 + 10 * (int)Status.Stats.ShotDamage / 100;
                            if (Status.ChainCounter >= (int)Status.Stats.ShotDamageComboThreshold)
                            {
                                shotDamage += 10 * (int)Status.Stats.ShotDamageCombo / 100;
                            }

                            if (Status.HP <= (int)Status.Stats.ShotDamageHPThreshold)
                            {
                                shotDamage += 10 * (int)Status.Stats.ShotDamageHP / 100;
                            }

                            if ((int)Status.Stats.ShotDamageAfterHit != 0 && afterHitTimer > 0)
                            {
                                shotDamage += 10 * (int)Status.Stats.ShotDamageAfterHit / 100;
                            }

                            if ((int)Status.Stats.ExtraShotDamageGold != 0)
                            {
                                // Each whole ExtraShotDamageGoldTier of credits adds
                                // ExtraShotDamageGold, up to 10. Gold 2 with 350 credits and a
                                // tier of 100 adds 2·3 = 6.
                                shotDamage += Math.Min((int)Status.Stats.ExtraShotDamageGold * (Status.CreditsTotal / (int)Status.Stats.ExtraShotDamageGoldTier), 10);
                            }

                            bool crit = false;
                            if ((int)Status.Stats.CriticalHitChance > 0 || (int)Status.Stats.CriticalHitChanceCombo > 0)
                            {
                                float critRoll = (float)ParisMath.GetRandom();
                                float critChance = (int)Status.Stats.CriticalHitChance / 100f;
                                if ((int)Status.Stats.CriticalHitChanceCombo > 0)
                                {
                                    // Every two chain hits add one percentage point, capped at
                                    // CriticalHitChanceCombo. Chain 12 with a cap of 5 adds min(6,
                                    // 5) = 5, which is 0.05.
                                    critChance += Math.Min(Status.ChainCounter / 2, (int)Status.Stats.CriticalHitChanceCombo) / 100f;
                                }

                                if (critRoll < critChance)
                                {
                                    // A crit multiplies damage by 1.5 and then by 1 +
                                    // CriticalDamage/100, then truncates. 15 with CriticalDamage
                                    // 20 gives 15·1.5·1.2 = 27.
                                    shotDamage = (int)((float)shotDamage * (1.5f * (1f + (int)Status.Stats.CriticalDamage / 100f)));
                                    crit = true;
                                }
                            }

                            // The muzzle moves 10 units along the final spread direction, so every
                            // bullet of a volley starts from that point.
                            muzzleLocation += dir * 10;
                            if (charged)
                            {
                                ProjectileSettingType projectileSettingType = ProjectileSettingType.PlayerCharge;
                                if ((int)Status.Stats.ShotDoubleSize > 0)
                                {
                                    projectileSettingType = ProjectileSettingType.PlayerChargeDoubleSize;
                                }

                                // A charged shot travels at 0.4 times the speed, reaches 1.25
                                // times as far and deals double damage, and it replaces the spread
                                // volley.
                                CreateProjectile(muzzleLocation, dir, shotSpeed * 0.4f, shotRange * 1.25f, (int)((float)shotDamage * 2f), projectileSettingType, bulletFlags, crit);
                            }
                            else if (spreadCount <= 0)
                            {
                                ProjectileSettingType projectileSettingType2 = ProjectileSettingType.Player;
                                if ((int)Status.Stats.ShotDoubleSize > 0)
                                {
                                    projectileSettingType2 = ProjectileSettingType.PlayerDoubleSize;
                                }

                                CreateProjectile(muzzleLocation, dir, shotSpeed, shotRange, shotDamage, projectileSettingType2, bulletFlags, crit);
                            }
                            else
                            {
                                ProjectileSettingType projectileSettingType3 = ProjectileSettingType.PlayerSecondary;
                                if ((int)Status.Stats.ShotDoubleSize > 0)
                                {
                                    projectileSettingType3 = ProjectileSettingType.PlayerSecondaryDoubleSize;
                                }

                                CreateProjectile(muzzleLocation, dir, shotSpeed, shotRange, shotDamage, projectileSettingType3, bulletFlags, crit);
                                // After the centre bullet, extra bullets alternate sides in steps
                                // of π/8, flipping with weaponShotPattern. Spread 3 with an even
                                // pattern gives angles 0, -π/8 and +π/8; a fourth bullet would sit
                                // at -2π/8.
                                for (int j = 0; j < spreadCount - 1; j++)
                                {
                                    CreateProjectile(muzzleLocation, ParisMath.Vector3FromAngle(ParisMath.Angle(dir) + (float)(j / 2 + 1) * 0.3926991f * (float)(((weaponShotPattern + j) % 2 == 0) ? (-1) : 1)), shotSpeed, shotRange, shotDamage, projectileSettingType3, bulletFlags, crit);
                                }
                            }
                        }

                        float fireRateBonus;
                        if (Scene2d.Active.SpeedRatio < 1f)
                        {
                            // SLOWDOWN_METER_RECHARGE_SHOW_DURATION is the base cooldown, and each
                            // bonus is a percentage of it. In slowdown only SlowmoShotFireRate
                            // applies; otherwise ShotFireRate plus the chain capped at
                            // ShotFireRateMaxCombo. ShotFireRate 10 with chain 5 under a cap of 10
                            // takes 15 % off.
                            fireRateBonus = (int)Status.Stats.SlowmoShotFireRate / 100f * SLOWDOWN_METER_RECHARGE_SHOW_DURATION;
                        }
                        else
                        {
                            fireRateBonus = (((float)(int)Status.Stats.ShotFireRate + (float)Math.Min(Status.ChainCounter, (int)Status.Stats.ShotFireRateMaxCombo)) / 100f) * SLOWDOWN_METER_RECHARGE_SHOW_DURATION;
                        }

                        float hpRatio = (float)HP / (float)MaxHP;
                        // Only the lowest matching HP band adds its bonus. At 20 % HP only the
                        // one-quarter stat counts; above 75 % none does.
                        if (hpRatio <= 0.25f)
                        {
                            fireRateBonus += (int)Status.Stats.ShotFireRateHPOneQuarter / 100f * SLOWDOWN_METER_RECHARGE_SHOW_DURATION;
                        }
                        else if (hpRatio <= 0.5f)
                        {
                            fireRateBonus += (int)Status.Stats.ShotFireRateHPTwoQuarter / 100f * SLOWDOWN_METER_RECHARGE_SHOW_DURATION;
                        }
                        else if (hpRatio <= 0.75f)
                        {
                            fireRateBonus += (int)Status.Stats.ShotFireRateHPThreeQuarter / 100f * SLOWDOWN_METER_RECHARGE_SHOW_DURATION;
                        }

                        // With a pet and a time threshold, the pet fire-rate bonus is added while
                        // TotalMissionTime is within the threshold and subtracted after it.
                        // Outside an SPGameContext nothing changes.
                        if (HasPet && (int)Status.Stats.PetStatusBonusTimeThreshold > 0 && ContextManager.Singleton.CurrentContext is SPGameContext)
                        {
                            float totalMissionTime = ((SPGameContext)ContextManager.Singleton.CurrentContext).TotalMissionTime;
                            if (totalMissionTime <= (int)Status.Stats.PetStatusBonusTimeThreshold)
                            {
                                fireRateBonus += (int)Status.Stats.PetStatsFireRate / 100f * SLOWDOWN_METER_RECHARGE_SHOW_DURATION;
                            }
                            else
                            {
                                fireRateBonus -= (int)Status.Stats.PetStatsFireRate / 100f * SLOWDOWN_METER_RECHARGE_SHOW_DURATION;
                            }
                        }

                        weaponCooldownTimer = SLOWDOWN_METER_RECHARGE_SHOW_DURATION - fireRateBonus;
                        weaponInstabilityTimer = 0.3f;
                        armGunAnimationTimer = 2.5f;
                        bodyFlashAnimationTimer = 0.1f;
                        // weaponShotPattern advances on every shot, so the side chosen for the
                        // next volley's odd spread bullets alternates.
                        weaponShotPattern++;
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Uses the slot-1 subweapon on a buffered press, then enters state 12, which blocks
        /// shooting and item use. With cheat 9 off the item is used up; with it on the cheat
        /// subweapon is used and never removed.
        /// </summary>
        private bool UseItem()
        {
            Vector3 gunOffset = GetGunOffset();

            IEffectInfo infoForAbilitySlot;
            if (CheatManager.Singleton.GetValue(9) == 0)
            {
                    infoForAbilitySlot = Status.SlottedEffects[1];
            }
            else
            {
                infoForAbilitySlot = (ContextManager.Singleton as GameContextManager).GetCheatSubweapon();
            }

            if (CanUseItem() && infoForAbilitySlot != null)
            {
                if (CheckActionPressed(BackBufferActions.UseItem))
                {
                    if (infoForAbilitySlot == GameInfo.Singleton.Items[28])
                    {
                        Mine mine = GameObjectPoolManager.Singleton.SpawnObject("Objects\\Mine", Position) as Mine;
                        mine.Throw(Vector3.Normalize(shotDirection.ToVector3()), this);
                        
                    }
                    else if (infoForAbilitySlot == GameInfo.Singleton.Items[29])
                    {
                        float angle = ParisMath.Angle(shotDirection);
                        // The three buddies are scaled by ExtraBuddies percent and truncated, then
                        // spaced evenly around the shot angle. ExtraBuddies 50 gives 4, placed 90°
                        // apart.
                        int num = (int)(3f * (1f + (int)Status.Stats.ExtraBuddies / 100f));
                        for (int i = 0; i < num; i++)
                        {
                            SpinningBuddy spinningBuddy = (SpinningBuddy)GameObjectPoolManager.Singleton.SpawnObject("Objects\\SpinningBuddy", Position);
                            spinningBuddy.Throw(i * (float)Math.PI * 2f / num + angle, this);
                        }

                        AudioManager.Singleton.PlaySound(281);
                    }
                    else
                    {
                        if (infoForAbilitySlot == GameInfo.Singleton.Items[30])
                        {
                            EMP emp = GameObjectPoolManager.Singleton.SpawnObject("Objects\\EMP", Position) as EMP;
                            emp.Throw(Vector3.Normalize(shotDirection.ToVector3()), this);
                        }
                        else if (infoForAbilitySlot == GameInfo.Singleton.Items[31])
                        {
                            AudioManager.Singleton.PlaySound(283);
                            // Zeroing the timer and updating with a zero step ends any force field
                            // already running before the new one starts. The duration is 6 s
                            // scaled by ExtraForceFieldDuration, so 50 gives 9 s.
                            helmetInvulnerabilityTimer = 0;
                            UpdateHelmetInvulnerability(0);
                            helmetInvulnerabilityTimer = 6 * (1f + (int)Status.Stats.ExtraForceFieldDuration / 100f);
                            helmetWasEquipped = true;
                            ApplyColorFX(Color.White, 255, 0.1f, true);
                        }
                    }

                    // Every matching subweapon reaches this point, including one that matches none
                    // of the four item checks above. Such an item still enters state 12 and is
                    // used up.
                    fsm.ChangeState((byte)12);
                    if (CheatManager.Singleton.GetValue(9) == 0)
                    {
                        Status.SlottedEffects[1] = null;
                        GameInfo.Singleton.RunProgression.CurrentSubweapon = String.Empty;
                    }

                    // Stats are recomputed after the slot is cleared, so effects from the used
                    // subweapon stop applying before the heal amount is read.
                    Status.ApplyStats();
                    if ((int)Status.Stats.ExtraHPSubweaponUse > 0)
                    {
                        HealPlayer((int)Status.Stats.ExtraHPSubweaponUse, false);
                    }
                    return true;
                } 
            }
            else
            {
                // A press with an empty slot and no pending switch triggers the HUD's no-weapon
                // feedback. A blocked press while an item is held does nothing.
                if (!subweaponSwitchPending && infoForAbilitySlot == null && CheckActionPressed(BackBufferActions.UseItem))
                {
                    PersonalHUD.DoSubweaponNoWeapon();
                }
            }
            return false;
        }

        private bool Slowdown()
        {
            // Slowdown needs all of these: the controller requests it, SlowmoDisable is not
            // positive, no cutscene restriction is running, and no active mission variant has
            // NoSlowmo set.
            return (Controller.Slowdown() && (int)Status.Stats.SlowmoDisable <= 0 && cutsceneSlowmoRestrictTimer <= 0f && (GameInfo.Singleton.CurrentMission == null || (int)GameInfo.Singleton.CurrentMission.VariantStats.NoSlowmo == 0));
        }

        private bool HandleHookResponse()
        {
            // The hook's latch causes one transition, to state 8 when the target is to be pulled
            // and to state 7 otherwise. The check on states 7 and 8 stops the state from being
            // re-entered every frame while latched.
            if (Hook.LatchedOn && fsm.CurrentState != 7 && fsm.CurrentState != 8)
            {
                if (Hook.ShouldPullTarget)
                {
                    fsm.ChangeState((byte)8);
                }
                else
                {
                    fsm.ChangeState((byte)7);
                }
                return true;
            }
            return false;
        }

        public void RequestInteractionFocus(IInteractionTarget target)
        {
            if (target == null)
            {
                return;
            }

            // Auto-interact targets get message 14 at once and never become the focus. The others
            // compete, and the one nearest by squared distance wins; on a tie the earlier one
            // stays.
            if (target.AutoInteract)
            {
                SendMessage(target as ParisObject, 14);
            }
            else
            {
                if (nextInteractionTarget == null)
                {
                    nextInteractionTarget = target;
                }
                else
                {
                    Vector3 vector = target.Position - Position;
                    if (vector.LengthSquared() < (nextInteractionTarget.Position - Position).LengthSquared())
                    {
                        nextInteractionTarget = target;
                    }
                }
            }
        }

        public void ResetMousePosition()
        {
            // Returns early only when a controller exists and is not the ControllerXInput type;
            // with no controller it carries on. The buffers are cleared and the cheat-8 value is
            // recorded before the mode switch, so this happens for every mode.
            if (Controller != null && Controller.GetControllerType() != ParisInputType.ControllerXInput)
            {
                return;
            }
            for (int i = 0; i < mouseMotionBufferItems.Length; i++)
            {
                mouseMotionBufferItems[i].Reset();
            }
            lastMouseCheatValue = CheatManager.Singleton.GetValue(8);
            switch (CheatManager.Singleton.GetValue(8))
            {
                // Modes 1, 2 and 3 centre the cursor and zero the hook aim. Mode 0 falls through
                // below, and any other value leaves the cursor where it is.
                case 1:
                    hookMouseAimPosition = Vector2.Zero;
                    InputManager.Singleton.SetMousePosition(Constants.GAME_SCREENSIZE / 2f);
                    return;

                case 2:
                case 3:
                    hookMouseAimPosition = Vector2.Zero;
                    InputManager.Singleton.SetMousePosition(Constants.GAME_SCREENSIZE / 2f);
                    return;

                case 0:
                    break;

                default:
                    return;
            }
            hookMouseAimPosition = Vector2.Zero;
            // Mode 0 places the cursor 16 px from the screen centre, toward the room-entry
            // direction if there is one and otherwise toward the facing side.
            if (enterRoomDirection != PathDirections.None)
            {
                Vector2 direction = PathDirectionsHelper.ToVector2(enterRoomDirection);
                InputManager.Singleton.SetMousePosition(Constants.GAME_SCREENSIZE / 2 + (16 * direction));
                return;
            }
            InputManager.Singleton.SetMousePosition(Constants.GAME_SCREENSIZE / 2 + (IsFacingRight ? 16 : -16) * Vector2.UnitX);
        }

        public void AdjustMouseForMenu()
        {
            // In modes 0, 2 and 3 the aim offset is saved and the cursor is placed over the aim
            // point. That point is 16 px above the player, in screen space and clamped to the
            // screen. Player (200,150), aim (30,0) and camera (100,50) give (130,84).
            if (CheatManager.Singleton.GetValue(8) == 0 || CheatManager.Singleton.GetValue(8) == 3 || CheatManager.Singleton.GetValue(8) == 2)
            {
                hookMouseBeforeMenuPosition = hookMouseAimPosition;
                Vector2 position = Position2D + new Vector2(0, -16) + hookMouseAimPosition;
                if (Camera != null)
                {
                    position -= Camera.Position2D;
                }
                position.X = ParisMath.Clamp(position.X, 0, Constants.GAME_SCREENSIZE.X);
                position.Y = ParisMath.Clamp(position.Y, 0, Constants.GAME_SCREENSIZE.Y);
                // The position is always computed and saved, but the cursor is moved only for the
                // ControllerXInput type.
                if (Controller != null && Controller.GetControllerType() == ParisInputType.ControllerXInput)
                {
                    InputManager.Singleton.SetMousePosition(position);
                }
            }
        }
    }
}
