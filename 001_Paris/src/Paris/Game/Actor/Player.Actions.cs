/*
 * Runs the player's input actions: jumping, firing the main weapon, using the single-use slotted
 * item, slow-motion checks, hook handoff, interaction targeting and mouse placement. Most actions
 * end by switching the shared state machine base.fsm to a numbered state. Guards such as CanShoot,
 * CanUseItem and InAir read that same machine, along with timers like weaponCooldownTimer and
 * helmetInvulnerabilityTimer. Shoot turns Status.Stats modifiers into range, damage, critical hits
 * and the next cooldown, then calls CreateProjectile once per bullet. AddEffect and RemoveEffect
 * keep one effect per numbered slot and drop a replaced item as a Pickup.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NLog;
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
using Paris.Game.Controller;
using Paris.Game.Data;
using Paris.System.Input;
using System;

namespace Paris.Game.Actor
{
	public partial class Player : Character
	{
		/// <summary>
		/// When the controller direction has a negative Y, a drop is tried first, and the player
		/// jumps only if DoDrop returns false. With no controller the direction stays zero, so the
		/// player always jumps. A jump plays a sound picked by ParisMath.GetRandom(132, 135) and
		/// enters state 3. It spawns Walljump dust while wallJumpAnimationTimer is positive,
		/// otherwise Airpuff when extraJumpCount is above zero and Jump when it is not.
		/// </summary>
		public virtual void DoJump()
		{
			bool shouldJump = false;
			Vector2 direction = Vector2.Zero;
			if (this.Controller != null)
			{
				direction = this.Controller.GetDirection(false);
			}
			if (direction.Y < 0f)
			{
				if (!this.DoDrop())
				{
					shouldJump = true;
				}
			}
			else
			{
				shouldJump = true;
			}
			if (shouldJump)
			{
				AudioManager.Singleton.PlaySound(ParisMath.GetRandom(132, 135), -1);
				base.fsm.ChangeState(3);
				if (this.wallJumpAnimationTimer <= 0f)
				{
					this.SpawnDust((this.extraJumpCount <= 0 ? DustAnimList.Jump : DustAnimList.Airpuff), true);
					return;
				}
				this.SpawnDust(DustAnimList.Walljump, true);
			}
		}

		/// <summary>
		/// canAimFreeze stays false after this call until something sets it again.
		/// </summary>
		public virtual void DoAimFreeze()
		{
			this.canAimFreeze = false;
			base.fsm.ChangeState(13);
		}

		/// <summary>
		/// Only flags a load request. Nothing happens if there is no save, the save is already
		/// loaded, or the save system is disabled.
		/// </summary>
		public void WaitForGameLoad()
		{
			if (this.CurrentSave != null && !this.CurrentSave.Loaded && !SaveSystemBase.Singleton.Disabled)
			{
				this.CurrentSave.RequestLoad = true;
			}
		}

		/// <summary>
		/// The player is struck by attack boxes that target CollisionMask.Player.
		/// </summary>
		public override CollisionMask GetVulnerabilityType()
		{
			return CollisionMask.Player;
		}

		/// <summary>
		/// The player's own attack boxes reach pickups, decorations and enemies.
		/// </summary>
		public override CollisionMask GetAttackBoxType()
		{
			return CollisionMask.Pickups | CollisionMask.Decorations | CollisionMask.Enemy;
		}

		/// <summary>
		/// CollisionBox is relative to the body, so it is shifted by the position, truncated to
		/// int, before the playfield test. Returns true only when that world rectangle overlaps no
		/// player playfield tile. Example: a box at (-4,-16) with position (100.7, 50.2) is tested
		/// at (96, 34).
		/// </summary>
		public bool CanGetUp()
		{
			Rectangle collisionRect = base.CollisionBox;
			collisionRect.X = collisionRect.X + (int)base.Position.X;
			collisionRect.Y = collisionRect.Y + (int)base.Position.Y;
			Vector2 overlap = Vector2.Zero;
			return !Scene2d.Active.CollisionManager.IsRectCollidingWithPlayfield(collisionRect, PlayfieldMask.Player, true, false, out overlap);
		}

		/// <summary>
		/// Every condition must hold: a current mission of type BadEnding or GoodEnding, and an
		/// active scene whose user data is a Room of LevelType.End.
		/// </summary>
		public void CheckEndGameHardcoreBountyCard()
		{
			if (GameInfo.Singleton.CurrentMission != null && (GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.BadEnding || GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GoodEnding) && Scene2d.Active.UserdataContext is Room && (Scene2d.Active.UserdataContext as Room).Type == LevelType.End)
			{
				Status.UnlockHardcoreCard(BountyTypes.BountyD, this.PersonalHUD);
			}
		}

		/// <summary>
		/// The animation and helmet updates run with zero delta, so they refresh for the new
		/// position without advancing any timers. previousPos is set to the new position, so the
		/// frame-to-frame difference starts from zero after the teleport.
		/// </summary>
		public void TeleportTo(Vector2 newPos)
		{
			base.Position2D = newPos;
			this.UpdateArmAnimation(0f);
			this.UpdateBodyAnimation(0f);
			this.UpdateHelmetInvulnerability(0f);
			if (this.Camera != null)
			{
				this.Camera.ForceReset = true;
			}
			this.previousPos = base.Position;
			this.shouldCheckForEndGameHardcoreCard = true;
		}

		/// <summary>
		/// Starts a 0.35 s delay and stores the entry direction before entering state 10.
		/// ResetMousePosition later uses enterRoomDirection to put the mouse 16 pixels from screen
		/// centre in that direction.
		/// </summary>
		public void EnterRoom(PathDirections direction)
		{
			this.enterRoomDelayTimer = 0.35f;
			this.enterRoomDirection = direction;
			base.fsm.ChangeState(10);
		}

		public void SwitchToGoodEnding()
		{
			base.fsm.ChangeState(11);
		}

		/// <summary>
		/// True for states 2, 3, 7 and 8. State 3 is the one DoJump enters, and 7 and 8 are the
		/// hook states set by HandleHookResponse.
		/// </summary>
		private bool InAir()
		{
			return (base.fsm.CurrentState == 3 || base.fsm.CurrentState == 2 || base.fsm.CurrentState == 7 ? true : base.fsm.CurrentState == 8);
		}

		public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
		{
			return base.OnCollision(childBody, otherBody);
		}

		/// <summary>
		/// Does nothing if effect or PlayerInfo is null. Picking up a subweapon clears
		/// subweaponSwitchPending, which otherwise blocks CanUseItem. For every slot except
		/// InfiniteSlot, UniqueSlot and RightShoulder, the current occupant is removed first, and
		/// RemoveEffect drops it as a Pickup if it is an ItemInfo.
		/// </summary>
		public void AddEffect(IEffectInfo effect)
		{
			if (effect == null || this.PlayerInfo == null)
			{
				return;
			}
			if (effect.Slot == EffectSlot.Subweapon)
			{
				this.subweaponSwitchPending = false;
				this.PersonalHUD.PickedUpNewSubweapon = true;
			}
			if (effect.Slot != EffectSlot.InfiniteSlot && effect.Slot != EffectSlot.UniqueSlot && effect.Slot != EffectSlot.RightShoulder)
			{
				// An empty slot holds null, so RemoveEffect returns at once.
				this.RemoveEffect(Status.SlottedEffects[(int)effect.Slot]);
			}
			Status.AddEffect(effect);
		}

		/// <summary>
		/// For slotted effects, the dropped pickup is the ItemInfo currently in the effect's slot,
		/// which need not be the effect passed in. It lands at dropItemLocation, or at the centre
		/// of the body's collision box when that location is Vector3.Zero.
		/// </summary>
		public void RemoveEffect(IEffectInfo effect)
		{
			if (effect == null || this.PlayerInfo == null)
			{
				return;
			}
			if (effect.Slot != EffectSlot.InfiniteSlot && effect.Slot != EffectSlot.UniqueSlot && effect.Slot != EffectSlot.RightShoulder)
			{
				ItemInfo itemInfo = Status.SlottedEffects[(int)effect.Slot] as ItemInfo;
				if (itemInfo != null)
				{
					Vector3 dropPosition = (this.dropItemLocation == Vector3.Zero ? ParisMath.ToVector3(base.BodyComponent.GetCollisionAtWorldPos().Center) : this.dropItemLocation);
					Pickup pickup = (Pickup)GameObjectPoolManager.Singleton.SpawnObject("Pickup\\Pickup", dropPosition, true, true);
					pickup.Info = itemInfo;
				}
			}
			Status.RemoveEffect(effect);
		}

		/// <summary>
		/// Shooting needs the cooldown set by Shoot to have expired, a ShotDisable stat of zero or
		/// less, and the machine not in state 12, the state UseItem enters.
		/// </summary>
		private bool CanShoot()
		{
			if (this.weaponCooldownTimer > 0f)
			{
				return false;
			}
			if ((int)Status.Stats.ShotDisable > 0)
			{
				return false;
			}
			return !base.fsm.IsInState(12);
		}

		/// <summary>
		/// Blocked while a subweapon switch is pending, in state 7, and in state 12.
		/// </summary>
		private bool CanUseItem()
		{
			if (this.subweaponSwitchPending || base.fsm.CurrentState == 7)
			{
				return false;
			}
			return !base.fsm.IsInState(12);
		}

		/// <summary>
		/// Air spin waits until the force-field timer set in UseItem has run out.
		/// </summary>
		private bool CanAirSpin()
		{
			return this.helmetInvulnerabilityTimer <= 0f;
		}

		/// <summary>
		/// ray.Userdata is the projectile being created. A body passes the filter only when it has
		/// an owner other than that projectile, and the owner's vulnerability mask shares a bit
		/// with the projectile's attack mask.
		/// </summary>
		private static bool ProjectileRaycastFilter(RayCastInfo ray, RigidBody body)
		{
			GameObject2d userdata = ray.Userdata as GameObject2d;
			GameObject2d owner = body.Owner;
			return (owner == null || owner == userdata ? false : (owner.GetVulnerabilityType() & userdata.GetAttackBoxType()) != CollisionMask.None);
		}

		/// <summary>
		/// Spawns one projectile, then casts a ray from near the body centre toward the spawn
		/// point. A target found on that span is damaged at once through DoDamage, and
		/// AttackBoxCollided runs when the damage lands.
		/// </summary>
		private Projectile CreateProjectile(Vector3 offset, Vector3 aimDirection, float speed, float range, int damage, ProjectileSettingType projectileSettingType, BulletFlags extraFlags, bool isCriticalHit)
		{
			int verticalSign;
			// On a wall, X always ends up pointing away from IsFacingRight, with a magnitude of at
			// least 0.05. An aim with |X| under 0.15, or whose X sign is not opposite MaxSpeed.X,
			// is first made vertical, and a zero Y becomes -1. Example: aim (0,0) facing right
			// gives offset (-4,-8) and direction (-0.05,-1).
			if (this.currentAnim == Player.Anims.WallSlide || this.currentAnim == Player.Anims.WallSlideNoHook)
			{
				if (Math.Abs(aimDirection.X) < 0.15f || Math.Sign(aimDirection.X) != -Math.Sign(base.BodyComponent.Displacement.MaxSpeed.X))
				{
					verticalSign = Math.Sign(aimDirection.Y);
					if (aimDirection.Y == 0f)
					{
						aimDirection.Y = -1f;
					}
					offset.X = (float)((this.IsFacingRight ? -1 : 1) * 4);
					offset.Y = (float)(verticalSign * 16 - 8);
					aimDirection.X = 0f;
					aimDirection.Y = (float)Math.Sign(aimDirection.Y);
				}
				aimDirection.X = Math.Max((float)Math.Abs(aimDirection.X) + 0.05f, 0.05f) * (float)(this.IsFacingRight ? -1 : 1);
			}
			// Heavy shots keep only 90% of their Y speed. Negative damage is clamped to zero.
			Projectile projectile = Projectile.Spawn(this, base.Position + offset, aimDirection * (((extraFlags & BulletFlags.Heavy) == BulletFlags.None ? Vector3.One : new Vector3(1f, 0.9f, 1f)) * speed), new DamageInfo(this, Math.Max(damage, 0), (isCriticalHit ? DamageFlag.CriticalHit : DamageFlag.None)), projectileSettingType, extraFlags, false);
			projectile.TravelRange = range;
			// The ray starts at the collision centre plus (-8·aimX, 4-2·aimY) and ends at the
			// position plus 1.5 times the spawn offset. For aim (1,0), it starts 8 units behind
			// the centre and 4 units below it.
			Vector2 rayStart = ParisMath.ToVector2(base.BodyComponent.GetCollisionAtWorldPos().Center) + (new Vector2(-8f, -2f) * ParisMath.ToVector2(aimDirection) + new Vector2(0f, 4f));
			Vector2 rayEnd = base.Position2D + ParisMath.ToVector2(offset) * 1.5f;
			this.ray.Start = rayStart;
			this.ray.End = rayEnd;
			// int.MaxValue sets every flag bit below the sign bit.
			this.ray.TestMask = (DirectionTests)2147483647;
			this.ray.TileMask = PlayfieldMask.Player;
			this.ray.CollisionMask = CollisionMask.Item | CollisionMask.Pickups | CollisionMask.Decorations | CollisionMask.Enemy;
			this.ray.Userdata = projectile;
			this.ray.BodyFilter = new RayCastInfo.FilterPredicate(Player.ProjectileRaycastFilter);
			this.ray.IgnoreFallThru = true;
			Vector2 hitPosition = Vector2.Zero;
			RigidBody hitBody = null;
			if (Scene2d.Active.CollisionManager.RayCast(this.ray, out hitPosition, out hitBody) && hitBody != null && hitBody.Owner != null)
			{
				GameObject2d owner = hitBody.Owner;
				if (owner.DoDamage(projectile, projectile.GetAttackBoxDamageInfo()))
				{
					projectile.AttackBoxCollided(owner);
				}
			}
			return projectile;
		}

		/// <summary>
		/// Returns true only when a shot is fired. Slot 0 holds the main weapon. A buffered Shoot
		/// press fires at once. Otherwise, holding the button with a ShotCharge stat builds up
		/// weaponChargeTimer, and releasing after more than 0.3 s fires a shot, which counts as
		/// charged beyond 1 s.
		/// </summary>
		private bool Shoot(float deltaTime)
		{
			IEffectInfo weapon = Status.SlottedEffects[0];
			Vector3 aimDirection = ParisMath.ToVector3(this.shotDirection);
			if (this.CanShoot() && weapon != null)
			{
				bool shouldFire = CheckActionPressed(Player.BackBufferActions.Shoot);
				bool isCharged = false;
				if (!shouldFire && this.Controller != null && this.Controller.Shoot(true))
				{
					if ((int)Status.Stats.ShotCharge > 0)
					{
						// Dividing by SpeedRatio cancels slow motion, so charging takes the same
						// real time. At SpeedRatio 0.5, a scaled step of 0.008 s adds 0.016 s.
						float elapsed = deltaTime / Scene2d.Active.SpeedRatio;
						this.weaponChargeTimer += elapsed;
						this.armGunAnimationTimer = 2.5f;
						// Flashes only once colorFXStep has reached 1. Sound 22 plays only on a
						// frame where the timer lands within 1/60 s of 0.3 s.
						if (this.colorFXStep >= 1f)
						{
							if (this.weaponChargeTimer > 1f)
							{
								this.ApplyColorFX(PlayerSettings.HOOK_RETURN_FLASH_COLOR, 192, 0.1f, true);
							}
							else if (this.weaponChargeTimer > 0.3f)
							{
								this.ApplyColorFX(PlayerSettings.HOOK_RETURN_FLASH_COLOR, 64, 0.2f, true);
								if (Math.Abs(this.weaponChargeTimer - 0.3f) <= 0.016666668f)
								{
									AudioManager.Singleton.PlaySound(22, -1);
								}
							}
						}
						isCharged = this.weaponChargeTimer > 1f;
						// previousCharged makes sound 21 play once, on the first frame the charge
						// passes 1 s.
						if (!this.previousCharged && isCharged)
						{
							AudioManager.Singleton.PlaySound(21, -1);
						}
						this.previousCharged = isCharged;
					}
				}
				else
				{
					// Reached when a buffered press fired, when there is no controller, or when
					// the held check fails. A charge over 0.3 s is released as a shot, and the
					// timer always resets.
					AudioManager.Singleton.StopSound(22);
					if (this.weaponChargeTimer > 0.3f)
					{
						isCharged = this.weaponChargeTimer > 1f;
						shouldFire = true;
						this.ApplyColorFX(Color.White, 128, 0.1f, true);
					}
					this.weaponChargeTimer = 0f;
				}
				if (shouldFire)
				{
					Vector3 hookOffset = this.GetHookOffset();
					if (base.fsm.IsInState(4))
					{
						base.fsm.ChangeState(0);
					}
					this.armAngle = ParisMath.Angle(this.shotDirection);
					if (!this.armGunHide)
					{
						this.armGunRecoil = true;
					}
					else
					{
						this.armGunHide = false;
						this.armGunRecoil = false;
					}
					// While shocked, no bullet is made. Instead a WeaponDisabledFX is thrown along
					// the aim with up to π/40 of random spread each way, and the cooldown below is
					// still applied.
					if (this.ShockTimer > 0f)
					{
						GameFX disabledFX = GameObjectPoolManager.Singleton.SpawnObject("FX\\WeaponDisabledFX", base.Position + hookOffset, false, false) as GameFX;
						if (disabledFX != null)
						{
							float spreadAngle = 0.07853982f;
							float fxAngle = ParisMath.Angle(aimDirection);
							fxAngle = fxAngle + (float)((ParisMath.GetRandom() * (double)spreadAngle * 2) - (double)spreadAngle);
							aimDirection = ParisMath.Vector3FromAngle(fxAngle);
							disabledFX.Throw(Vector3.Zero, aimDirection * 60f);
							disabledFX.BodyComponent.Displacement.Acceleration = 500f * Vector3.One;
						}
					}
					else if (weapon == GameInfo.Singleton.Items[27])
					{
						BulletFlags bulletFlags = BulletFlags.None;
						if ((int)Status.Stats.ShotHeavy > 0)
						{
							bulletFlags = bulletFlags | BulletFlags.Heavy;
						}
						if ((int)Status.Stats.ShotBouncy > 0)
						{
							bulletFlags = bulletFlags | BulletFlags.Bounce;
						}
						// Range grows by ShotRange percent: a base of 88 with ShotRange 25 gives
						// 88 + 22 = 110.
						float baseRange = (float)(CheatManager.Singleton.IsActive((int)GameCheats.DemoMode) ? 100 : 88);
						float range = baseRange + (float)((baseRange * (int)Status.Stats.ShotRange) / 100);
						float shotAngle = ParisMath.Angle(aimDirection);
						// Spread applies only within 0.3 s of the previous shot. It is 0.1 minus
						// ShotAccuracy/100, clamped to 0..1, times π/4 either side. With
						// ShotAccuracy 4 this is 0.06 × 0.785 ≈ 0.047 rad.
						float instability = (this.weaponInstabilityTimer <= 0f ? 0f : 0.1f);
						if (this.weaponInstabilityTimer > 0f)
						{
							instability -= (int)Status.Stats.ShotAccuracy / 100f;
						}
						float maxDeviation = 0.7853982f * ParisMath.Clamp(instability, 0f, 1f);
						shotAngle = shotAngle + (float)((ParisMath.GetRandom() * (double)maxDeviation * 2) - (double)maxDeviation);
						aimDirection = ParisMath.Vector3FromAngle(shotAngle);
						aimDirection.Normalize();
						// In slow motion, bullets are 10% faster plus SlowmoBulletSpeed percent. A
						// value of 50 gives 440 × 1.5 = 660.
						float bulletSpeed = 400f;
						if (Scene2d.Active.SpeedRatio < 1f)
						{
							bulletSpeed = bulletSpeed * 1.1f;
							bulletSpeed = bulletSpeed + (bulletSpeed * ((int)Status.Stats.SlowmoBulletSpeed / 100f));
						}
						AudioManager.Singleton.PlaySound(ParisMath.GetRandom(123, 127), -1);
						int spreadCount = (int)Status.Stats.ShotSpread;
						// Damage starts at 10, and each bonus adds 10 × stat / 100 in integer
						// division, so stats below 10 add nothing. ShotDamage 25 gives 10 +
						// 250/100 = 12.
						int damage = 10 + ((10 * (int)Status.Stats.ShotDamage) / 100);
						if (Status.ChainCounter >= (int)Status.Stats.ShotDamageComboThreshold)
						{
							damage = damage + ((10 * (int)Status.Stats.ShotDamageCombo) / 100);
						}
						if (Status.HP <= (int)Status.Stats.ShotDamageHPThreshold)
						{
							damage = damage + ((10 * (int)Status.Stats.ShotDamageHP) / 100);
						}
						if ((int)Status.Stats.ShotDamageAfterHit != 0 && this.afterHitTimer > 0f)
						{
							damage = damage + ((10 * (int)Status.Stats.ShotDamageAfterHit) / 100);
						}
						if ((int)Status.Stats.ExtraShotDamageGold != 0)
						{
							// Adds ExtraShotDamageGold for each full ExtraShotDamageGoldTier of
							// credits, capped at 10. With 1 per tier of 100 and 450 credits, it
							// adds 4.
							damage = damage + Math.Min((int)Status.Stats.ExtraShotDamageGold * (Status.CreditsTotal / (int)Status.Stats.ExtraShotDamageGoldTier), 10);
						}
						bool isCriticalHit = false;
						// The chance is CriticalHitChance percent plus one percent per two chain
						// hits, up to CriticalHitChanceCombo. A crit multiplies damage by 1.5 × (1
						// + CriticalDamage/100) and truncates, so 12 with CriticalDamage 20
						// becomes (int)21.6 = 21.
						if ((int)Status.Stats.CriticalHitChance > 0 || (int)Status.Stats.CriticalHitChanceCombo > 0)
						{
							float roll = (float)ParisMath.GetRandom();
							float criticalChance = (int)Status.Stats.CriticalHitChance / 100f;
							if ((int)Status.Stats.CriticalHitChanceCombo > 0)
							{
								criticalChance = criticalChance + (Math.Min(Status.ChainCounter / 2, (int)Status.Stats.CriticalHitChanceCombo) / 100f);
							}
							if (roll < criticalChance)
							{
								damage = (int)((float)damage * (1.5f * (1f + ((int)Status.Stats.CriticalDamage / 100f))));
								isCriticalHit = true;
							}
						}
						// Bullets start 10 units further along the aim than the hook offset.
						hookOffset = hookOffset + aimDirection * 10f;
						// A charged shot is one projectile at 40% speed, 125% range and double
						// damage, and it ignores spread.
						if (isCharged)
						{
							ProjectileSettingType chargeSetting = ProjectileSettingType.PlayerCharge;
							if ((int)Status.Stats.ShotDoubleSize > 0)
							{
								chargeSetting = ProjectileSettingType.PlayerChargeDoubleSize;
							}
							this.CreateProjectile(hookOffset, aimDirection, bulletSpeed * 0.4f, range * 1.25f, damage * 2, chargeSetting, bulletFlags, isCriticalHit);
						}
						else if (spreadCount <= 0)
						{
							ProjectileSettingType normalSetting = ProjectileSettingType.Player;
							if ((int)Status.Stats.ShotDoubleSize > 0)
							{
								normalSetting = ProjectileSettingType.PlayerDoubleSize;
							}
							this.CreateProjectile(hookOffset, aimDirection, bulletSpeed, range, damage, normalSetting, bulletFlags, isCriticalHit);
						}
						else
						{
							ProjectileSettingType secondarySetting = ProjectileSettingType.PlayerSecondary;
							if ((int)Status.Stats.ShotDoubleSize > 0)
							{
								secondarySetting = ProjectileSettingType.PlayerSecondaryDoubleSize;
							}
							this.CreateProjectile(hookOffset, aimDirection, bulletSpeed, range, damage, secondarySetting, bulletFlags, isCriticalHit);
							// ShotSpread N fires N bullets in total: the centre one plus N-1 that
							// alternate sides, with each pair stepping out by another π/8.
							// weaponShotPattern picks which side comes first. With N = 3 and an
							// even pattern, the extra offsets are -π/8 then +π/8.
							for (int i = 0; i < spreadCount - 1; i++)
							{
								this.CreateProjectile(hookOffset, ParisMath.Vector3FromAngle(ParisMath.Angle(aimDirection) + (float)(i / 2 + 1) * 0.3926991f * (float)((this.weaponShotPattern + i) % 2 == 0 ? -1 : 1)), bulletSpeed, range, damage, secondarySetting, bulletFlags, isCriticalHit);
							}
						}
					}
					// The cooldown is 0.22 s minus bonuses, each a stat percent of 0.22. In normal
					// time the bonus is ShotFireRate plus the chain count, capped at
					// ShotFireRateMaxCombo; in slow motion it is SlowmoShotFireRate alone.
					// Example: ShotFireRate 20 with chain 5 gives 0.055, so the cooldown is 0.165
					// s.
					float fireRateBonus;
					if (Scene2d.Active.SpeedRatio < 1f)
					{
						fireRateBonus = (int)Status.Stats.SlowmoShotFireRate / 100f * 0.22f;
					}
					else
					{
						fireRateBonus = ((float)(int)Status.Stats.ShotFireRate + (float)Math.Min(Status.ChainCounter, (int)Status.Stats.ShotFireRateMaxCombo)) / 100f * 0.22f;
					}
					// Only the first matching HP band applies, so at 20% HP only the one-quarter
					// stat counts.
					float hpRatio = (float)HP / (float)MaxHP;
					if (hpRatio <= 0.25f)
					{
						fireRateBonus += (int)Status.Stats.ShotFireRateHPOneQuarter / 100f * 0.22f;
					}
					else if (hpRatio <= 0.5f)
					{
						fireRateBonus += (int)Status.Stats.ShotFireRateHPTwoQuarter / 100f * 0.22f;
					}
					else if (hpRatio <= 0.75f)
					{
						fireRateBonus += (int)Status.Stats.ShotFireRateHPThreeQuarter / 100f * 0.22f;
					}
					// With a pet, the pet fire-rate stat speeds the gun while total mission time
					// is within PetStatusBonusTimeThreshold, and slows it by the same amount once
					// past it.
					if (this.HasPet && (int)Status.Stats.PetStatusBonusTimeThreshold > 0 && ContextManager.Singleton.CurrentContext is SPGameContext)
					{
						float missionTime = ((SPGameContext)ContextManager.Singleton.CurrentContext).TotalMissionTime;
						if (missionTime <= (int)Status.Stats.PetStatusBonusTimeThreshold)
						{
							fireRateBonus += (int)Status.Stats.PetStatsFireRate / 100f * 0.22f;
						}
						else
						{
							fireRateBonus -= (int)Status.Stats.PetStatsFireRate / 100f * 0.22f;
						}
					}
					this.weaponCooldownTimer = 0.22f - fireRateBonus;
					// weaponInstabilityTimer drives the spread on the next shot.
					this.weaponInstabilityTimer = 0.3f;
					this.armGunAnimationTimer = 2.5f;
					this.bodyFlashAnimationTimer = 0.1f;
					// Flips which side the spread starts on for the next volley.
					this.weaponShotPattern++;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Slot 1 holds the single-use subweapon, which the cheat replaces when its value is
		/// non-zero. A buffered press uses the matching item, enters state 12, recomputes stats and
		/// may heal. With no subweapon, a press shows the HUD's no-weapon feedback unless a switch
		/// is pending. Returns true only when an item is used.
		/// </summary>
		private bool UseItem()
		{
			IEffectInfo subweapon = Status.SlottedEffects[1];
			this.GetGunOffset();
			if (CheatManager.Singleton.GetValue((int)GameCheats.SubweaponCheat) != 0)
			{
				subweapon = ((GameContextManager)ContextManager.Singleton).GetCheatSubweapon();
			}
			if (this.CanUseItem())
			{
				if (subweapon == null)
				{
					if (!this.subweaponSwitchPending && CheckActionPressed(Player.BackBufferActions.UseItem))
					{
						this.PersonalHUD.DoSubweaponNoWeapon();
					}
					return false;
				}
				if (CheckActionPressed(Player.BackBufferActions.UseItem))
				{
					if (subweapon == GameInfo.Singleton.Items[28])
					{
						Mine mine = (Mine)GameObjectPoolManager.Singleton.SpawnObject("Objects\\Mine", base.Position, Guid.Empty);
						mine.Throw(Vector3.Normalize(ParisMath.ToVector3(this.shotDirection)), this);
					}
					else if (subweapon == GameInfo.Singleton.Items[29])
					{
						float baseAngle = ParisMath.Angle(this.shotDirection);
						// The count is 3 scaled by ExtraBuddies percent and truncated, so 50 gives
						// (int)4.5 = 4. The buddies are thrown at equal angles around the circle,
						// starting from the aim angle.
						int buddyCount = (int)(3f * (1f + ((int)Status.Stats.ExtraBuddies / 100f)));
						for (int i = 0; i < buddyCount; i++)
						{
							SpinningBuddy buddy = (SpinningBuddy)GameObjectPoolManager.Singleton.SpawnObject("Objects\\SpinningBuddy", base.Position, Guid.Empty);
							buddy.Throw((float)i * 3.1415927f * 2f / (float)buddyCount + baseAngle, this);
						}
						AudioManager.Singleton.PlaySound(281, -1);
					}
					else if (subweapon == GameInfo.Singleton.Items[30])
					{
						EMP emp = (EMP)GameObjectPoolManager.Singleton.SpawnObject("Objects\\EMP", base.Position, Guid.Empty);
						emp.Throw(Vector3.Normalize(ParisMath.ToVector3(this.shotDirection)), this);
					}
					else if (subweapon == GameInfo.Singleton.Items[31])
					{
						AudioManager.Singleton.PlaySound(283, -1);
						// The timer is zeroed and UpdateHelmetInvulnerability runs once before the
						// new duration is set. The duration is 6 s scaled by
						// ExtraForceFieldDuration, so 50 gives 9 s.
						this.helmetInvulnerabilityTimer = 0f;
						this.UpdateHelmetInvulnerability(0f);
						this.helmetInvulnerabilityTimer = 6f * (1f + ((int)Status.Stats.ExtraForceFieldDuration / 100f));
						this.helmetWasEquipped = true;
						this.ApplyColorFX(Color.White, 255, 0.1f, true);
					}
					base.fsm.ChangeState(12);
					if (CheatManager.Singleton.GetValue((int)GameCheats.SubweaponCheat) == 0)
					{
						// Clearing both the status slot and RunProgression.CurrentSubweapon uses
						// up the item. ApplyStats then runs on the emptied slot.
						Status.SlottedEffects[1] = null;
						GameInfo.Singleton.RunProgression.CurrentSubweapon = string.Empty;
					}
					Status.ApplyStats();
					if ((int)Status.Stats.ExtraHPSubweaponUse > 0)
					{
						this.HealPlayer((int)Status.Stats.ExtraHPSubweaponUse, false);
					}
					return true;
				}
			}
			else if (!this.subweaponSwitchPending && subweapon == null && CheckActionPressed(Player.BackBufferActions.UseItem))
			{
				// Even when CanUseItem fails, a press on an empty slot still shows the feedback
				// unless a switch is pending.
				this.PersonalHUD.DoSubweaponNoWeapon();
			}
			return false;
		}

		/// <summary>
		/// True only when slow motion is requested, SlowmoDisable is zero or less, no cutscene
		/// restriction time is left, and the current mission variant does not set NoSlowmo.
		/// </summary>
		private bool Slowdown()
		{
			if (this.Controller.Slowdown() && (int)Status.Stats.SlowmoDisable <= 0 && this.cutsceneSlowmoRestrictTimer <= 0f)
			{
				if (GameInfo.Singleton.CurrentMission != null && (int)GameInfo.Singleton.CurrentMission.VariantStats.NoSlowmo != 0)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Once the hook latches, this moves to state 8 if the hook should pull its target,
		/// otherwise to state 7. While already in either state it returns false, so the state is
		/// not re-entered.
		/// </summary>
		private bool HandleHookResponse()
		{
			if (this.Hook.LatchedOn && base.fsm.CurrentState != 7 && base.fsm.CurrentState != 8)
			{
				if (!this.Hook.ShouldPullTarget)
				{
					base.fsm.ChangeState(7);
				}
				else
				{
					base.fsm.ChangeState(8);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Auto-interact targets get message 14 at once and never become the focus. Otherwise the
		/// target replaces nextInteractionTarget only if it is strictly closer; on a tie the
		/// current one is kept.
		/// </summary>
		public void RequestInteractionFocus(IInteractionTarget target)
		{
			if (target == null)
			{
				return;
			}
			if (target.AutoInteract)
			{
				base.SendMessage((ParisObject)target, 14, null, true, true);
				return;
			}
			if (this.nextInteractionTarget != null && (target.Position - base.Position).LengthSquared() >= (this.nextInteractionTarget.Position - base.Position).LengthSquared())
			{
				return;
			}
			this.nextInteractionTarget = target;
		}

		/// <summary>
		/// Does nothing for a non-keyboard controller. It clears the mouse motion buffer and
		/// records cheat 8's value in lastMouseCheatValue.
		/// </summary>
		public void ResetMousePosition()
		{
			if (this.Controller != null && this.Controller.GetControllerType() != ParisInputType.Keyboard)
			{
				return;
			}
			for (int i = 0; i < (int)this.mouseMotionBufferItems.Length; i++)
			{
				this.mouseMotionBufferItems[i].Reset();
			}
			this.lastMouseCheatValue = CheatManager.Singleton.GetValue(8);
			// Value 0 puts the mouse 16 pixels from screen centre toward the facing side, or
			// toward the entry direction if there is one. Values 1 to 3 centre it. Any other value
			// leaves the mouse where it is.
			switch (CheatManager.Singleton.GetValue(8))
			{
				case 0:
				{
					this.hookMouseAimPosition = Vector2.Zero;
					if (this.enterRoomDirection == PathDirections.None)
					{
						InputManager.Singleton.SetMousePosition(Constants.GAME_SCREENSIZE / 2f + (float)(16 * (this.IsFacingRight ? 1 : -1)) * Vector2.UnitX);
						break;
					}
					else
					{
						Vector2 mousePosition = Constants.GAME_SCREENSIZE / 2f + 16f * PathDirectionsHelper.ToVector2(this.enterRoomDirection);
						InputManager.Singleton.SetMousePosition(mousePosition);
						break;
					}
				}
				case 1:
				{
					this.hookMouseAimPosition = Vector2.Zero;
					InputManager.Singleton.SetMousePosition(Constants.GAME_SCREENSIZE / 2f);
					break;
				}
				case 2:
				case 3:
				{
					this.hookMouseAimPosition = Vector2.Zero;
					InputManager.Singleton.SetMousePosition(Constants.GAME_SCREENSIZE / 2f);
					break;
				}
			}
		}

		/// <summary>
		/// For cheat 8 values 0, 2 and 3, this saves the aim offset and converts it to screen
		/// space: 16 units above the player plus hookMouseAimPosition, minus the camera position,
		/// then clamped to the screen. Example: player (300,200), aim (40,0) and camera (160,90)
		/// give (180,94). The mouse moves only with a keyboard controller.
		/// </summary>
		public void AdjustMouseForMenu()
		{
			if (CheatManager.Singleton.GetValue(8) == 0 || CheatManager.Singleton.GetValue(8) == 3 || CheatManager.Singleton.GetValue(8) == 2)
			{
				this.hookMouseBeforeMenuPosition = this.hookMouseAimPosition;
				Vector2 mousePosition = base.Position2D + new Vector2(0f, -16f) + this.hookMouseAimPosition;
				if (this.Camera != null)
				{
					mousePosition -= this.Camera.Position2D;
				}
				mousePosition.X = ParisMath.Clamp(mousePosition.X, 0f, Constants.GAME_SCREENSIZE.X);
				mousePosition.Y = ParisMath.Clamp(mousePosition.Y, 0f, Constants.GAME_SCREENSIZE.Y);
				if (this.Controller != null && this.Controller.GetControllerType() == ParisInputType.Keyboard)
				{
					InputManager.Singleton.SetMousePosition(mousePosition);
				}
			}
		}
	}
}
