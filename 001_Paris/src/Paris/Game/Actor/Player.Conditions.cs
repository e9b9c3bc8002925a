using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.Types;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.System.FSM;
using Paris.System.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Game.Actor
{
	public partial class Player : Character
	{
		/// <summary>
		/// Runs a timed phase machine Ready, Move, Pause, Flash, Hide on the front of
		/// pendingPickupItems, and must be called every frame. The timer is added to before the
		/// switch and reset on each phase change, so each threshold is measured from the start of
		/// the current phase.
		/// </summary>
		private void UpdatePendingPickupItems(float deltaTime)
		{
			// An empty queue hides both animators and returns to Ready. Flash removes the last
			// item before Hide, so on the next call this branch ends Hide at once; the 0.36s Hide
			// wait only delays the next item when more are queued.
			if (pendingPickupItems.Count == 0)
			{
				collectionContainerAnimator.Visible = false;
				collectionAnimator.Visible = false;
				collectionAnimationTimer = 0f;
				collectionAnimationPhase = CollectionAnimationPhase.Ready;
				return;
			}

			collectionAnimationTimer += deltaTime;

			switch (collectionAnimationPhase)
			{
				case CollectionAnimationPhase.Ready:
					collectionAnimator.Visible = false;

					if (pendingPickupItems.Count > 0)
					{
						// The item's Container value indexes ItemContainerData.INFO, so it must
						// lie inside that table.
						ItemContainerInfo containerInfo = ItemContainerData.INFO[(int) pendingPickupItems[0].Container];

						if (containerInfo.Anim != null)
						{
							collectionContainerAnimator.Visible = true;
							collectionContainerAnimator.CurrentAnimation = (int) containerInfo.Anim.Value;
						}
						else
						{
							collectionContainerAnimator.Visible = false;
						}

						// Both animators start at the first move offset; the item sprite sits
						// ItemOffset further from the container sprite.
						Vector3 pos = Position
							+ PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS[0]
							+ containerInfo.CollectAnimOffset;

						collectionContainerAnimator.SetPosition(pos);
						collectionAnimator.Visible = true;
						collectionAnimator.CurrentAnimation = (int) pendingPickupItems[0].Anim;
						collectionAnimator.SetPosition(pos + containerInfo.ItemOffset);
						collectionAnimationTimer = 0f;
						collectionAnimationPhase = CollectionAnimationPhase.Move;
					}
					break;
				case CollectionAnimationPhase.Move:
					// Steps through the move offsets every 0.04s; for example a timer of 0.09
					// gives index 2, and the clamp holds the last offset once the timer passes the
					// end of the table.
					int index = (int) (collectionAnimationTimer / 0.04f);
					index = ParisMath.Clamp(index, 0, PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS.Length - 1);
					ItemContainerInfo containerInfo2 = ItemContainerData.INFO[(int)pendingPickupItems[0].Container];
					Vector3 pos2 = Position
							+ PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS[index]
							+ containerInfo2.CollectAnimOffset;
					collectionContainerAnimator.SetPosition(pos2);
					collectionAnimator.SetPosition(pos2 + containerInfo2.ItemOffset);

					// Move lasts as long as the offset table at 0.04s per entry; with five offsets
					// that is 0.2s.
					if (collectionAnimationTimer >= PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS.Length * 0.04f)
					{
						collectionAnimationTimer = 0f;
						collectionAnimationPhase = CollectionAnimationPhase.Pause;
					}
					break;
				case CollectionAnimationPhase.Pause:
					ItemContainerInfo containerInfo3 = ItemContainerData.INFO[(int)pendingPickupItems[0].Container];
					Vector3 pos3 = Position
							+ PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS[PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS.Length - 1]
							+ containerInfo3.CollectAnimOffset;
					collectionContainerAnimator.SetPosition(pos3);
					collectionAnimator.SetPosition(pos3 + containerInfo3.ItemOffset);

					// After a 0.1s hold at the final offset, both sprites switch to their second
					// texture for the flash, so each animator's AnimationData needs at least two
					// textures.
					if (collectionAnimationTimer >= 0.1f)
					{
						collectionContainerAnimator.OverrideTexture = collectionContainerAnimator.AnimationData.Texture[1];
						collectionAnimator.OverrideTexture = collectionAnimator.AnimationData.Texture[1];
						collectionAnimationTimer = 0f;
						collectionAnimationPhase = CollectionAnimationPhase.Flash;
					}
					break;
				case CollectionAnimationPhase.Flash:
					// After 0.06s of flash the sparkle spawns where the sprites stood, the item is
					// granted and removed from the queue, and the texture overrides are cleared so
					// the animators can be reused.
					if (collectionAnimationTimer >= 0.06f)
					{
						ItemContainerInfo containerInfo4 = ItemContainerData.INFO[(int)pendingPickupItems[0].Container];
						GameFX.Spawn(GameFX.Types.PickupSparkling, Position + PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS[PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS.Length - 1] + containerInfo4.CollectAnimOffset);
						
						PickupItem(pendingPickupItems[0]);
						pendingPickupItems.RemoveAt(0);

						collectionContainerAnimator.OverrideTexture = null;
						collectionContainerAnimator.Visible = false;
						collectionAnimator.OverrideTexture = null;
						collectionAnimator.Visible = false;

						collectionAnimationTimer = 0f;
						collectionAnimationPhase = CollectionAnimationPhase.Hide;
					}
					break;
				case CollectionAnimationPhase.Hide:
					if (collectionAnimationTimer >= 0.36f)
					{
						collectionContainerAnimator.Reset();
						collectionContainerAnimator.Visible = false;
						collectionAnimator.Reset();
						collectionAnimator.Visible = false;
						collectionAnimationTimer = 0f;
						collectionAnimationPhase = CollectionAnimationPhase.Ready;
					}
					break;
			}
		}
		
		/// <summary>
		/// Plays a random sound from the item's sound category, then applies any in-game behaviour,
		/// then adds the item as an effect.
		/// </summary>
		private void PickupItem(ItemInfo item)
		{
			SndID[] sounds = ItemSoundCategoryData.SOUNDS[(int) item.Sound];
			// GetRandom is given the inclusive range 0 to Length - 1 here, so the category array
			// must not be empty.
			AudioManager.Singleton.PlaySound((int) sounds[ParisMath.GetRandom(0, sounds.Length - 1)]);

			if (item.ItemBehaviour != null)
			{
				item.ItemBehaviour.ApplyInGame(this);
			}

			// Items are skipped as effects only when they have no Stats and sit in the infinite,
			// unique or right-shoulder slot; any item with Stats is always added.
			if (item.Stats != null || (item.Slot != EffectSlot.InfiniteSlot && item.Slot != EffectSlot.UniqueSlot && item.Slot != EffectSlot.RightShoulder))
			{
				AddEffect(item);
			}
		}
			
		/// <summary>
		/// Lets HPOnDeath save the player once. The first lethal call heals by that amount, sets
		/// DidHPOnDeath and sends a zero-amount Void hurt instead of dying. A later call, or a zero
		/// HPOnDeath, runs the base death logic.
		/// </summary>
		protected override void GoToDeadState(bool noMatterWhat = false)
		{
			if (Status.DidHPOnDeath == false && Status.Stats.HPOnDeath > 0)
			{
				HealPlayer(Status.Stats.HPOnDeath, false);
				Status.DidHPOnDeath = true;

				DamageInfo damageInfo = new DamageInfo
				{
					DamageProperties = DamageFlag.Void
				};

				DoHurt(damageInfo, 0);
			}
			else
			{
				base.GoToDeadState(noMatterWhat);
			}
		}

		/// <summary>
		/// groundAirTimer must pass a threshold before the player falls. Local players use 0.08s.
		/// Remote players use SLOWDOWN_METER_RECHARGE_FADE_DURATION and never fall while their body
		/// is linked to a parent.
		/// </summary>
		private bool ShouldFall()
		{
			float limit = 0.08f;
			if (PlayerInfo != null && !PlayerInfo.IsLocalPlayer)
			{
				// For remote players.
				if (BodyComponent.LinkParent != null)
				{
					return false;
				}

				limit = SLOWDOWN_METER_RECHARGE_FADE_DURATION;
			}

			return groundAirTimer > limit;
		}

		/// <summary>
		/// Control is refused in FSM states 9 and 10, during cutscenes, and in menus unless the
		/// player's controller is a gamepad.
		/// </summary>
		private bool CanControl()
		{
			if (fsm.IsInState((byte) 9) || fsm.IsInState((byte) 10) || IsInCutscene || (InMenu && (Controller == null || Controller.GetControllerType() != ParisInputType.GamePad)))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Running needs a controller and no menu. When AirLock is set, or the FSM is in neither
		/// state 2 nor state 3, an active aim freeze allows running only if HookDisable is above
		/// zero; every other case returns true.
		/// </summary>
		private bool CanRun()
		{
			if (!InMenu && Controller != null)
			{
				if (Status.Stats.AirLock != 0 || (!fsm.IsInState((byte) 2) && !fsm.IsInState((byte) 3)))
				{
					if (CanAimFreeze())
					{
						return Status.Stats.HookDisable > 0;
					}
				}
				
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// The hook fires only when it reports Ready, the FSM is not in state 12, HookDisable is
		/// zero or less and hookPreventTimer has run out.
		/// </summary>
		private bool CanHook()
		{
			return Hook.Ready && !fsm.IsInState((byte) 12) && Status.Stats.HookDisable <= 0 && hookPreventTimer <= 0f;
		}

		private bool CanInteract()
		{
			return interactionTarget != null && !DoorExitPrevented;
		}

		/// <summary>
		/// A door is usable when one is present, it needs no key or at least one key was collected,
		/// the door allows interaction, and door exits are not prevented.
		/// </summary>
		private bool CanUseDoor()
		{
			if (door != null && (door.NeedsKey == false || KeysCollected > 0) && door.CanInteract)
			{
				return !DoorExitPrevented;
			}

			return false;
		}

		private bool CanFlip()
		{
			// Flipping is blocked while wall sliding, pushing or spinning, with or without the
			// hook, and while in FSM state 9.
			return currentAnim != Anims.WallSlide && currentAnim != Anims.WallSlideNoHook && currentAnim != Anims.Push && currentAnim != Anims.PushNoHook && currentAnim != Anims.Spin && !fsm.IsInState((byte) 9);
		}

		/// <summary>
		/// Non-gamepad controllers may flip whenever CanFlip allows. For gamepads the GravityFlip
		/// cheat value decides: 0 needs horizontal playfield contact and no weapon cooldown, 3
		/// needs a negative vertical collision, and any other value allows it.
		/// </summary>
		private bool CanFlipFromMoving()
		{
			if (CanFlip())
			{
				if (Controller != null && Controller.GetControllerType() != ParisInputType.GamePad)
				{
					return true;
				}

				switch (CheatManager.Singleton.GetValue(CheatManager.Cheats.GravityFlip))
				{
					case 0:
						return BodyComponent.PlayfieldCollision.X != 0 && weaponCooldownTimer <= 0f;
					case 3:
						return BodyComponent.PlayfieldCollision.Y < 0;
				}

				return true;
			}

			return false;
		}

		private bool CanJump()
		{
			return !InMenu;
		}

		private bool CanPowerJump()
		{
			return true;
		}

		private bool CanAimFreeze()
		{
			// Controller is dereferenced without a null check, so callers must reach this only
			// with a controller set, as CanRun and StateIdle do.
			return Status.Stats.AimLock > 0 && Controller.Aim(true);
		}

		/// <summary>
		/// Replays Idle only when the current animation is neither Idle nor Intro, which keeps the
		/// intro from being cut off; force restarts it anyway.
		/// </summary>
		private void PlayStateIdleStance(bool pressingUp, bool force)
		{
			Anims endAnim = Anims.Idle;

			if (force || (currentAnim != endAnim && currentAnim != Anims.Intro))
			{
				PlayAnimation(endAnim, false);
			}
		}

		private void PlayUpDownHolsteredAnimation(bool pressingUp, bool pressingDown, Anims upAnim, Anims downAnim, Anims defaultAnim, bool keepFrame)
		{
			PlayAnimation(defaultAnim, keepFrame);
		}

		/// <summary>
		/// True when the hook's target has a body component and its world collision rectangle
		/// overlaps the player's.
		/// </summary>
		private bool CheckHookTargetCollidesWithPlayer()
		{
			if (Hook.GameObjectTarget is IObjectWithBodyComponent)
			{
				RigidBody collider = ((IObjectWithBodyComponent) Hook.GameObjectTarget).BodyComponent;

				if (collider != null)
				{
					if (collider.GetCollisionAtWorldPos().Intersects(BodyComponent.GetCollisionAtWorldPos()))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Picks between pushAnim and defaultAnim each frame and drives the wall-slide sound and
		/// dust timers.
		/// </summary>
		private void HandlePushAnim(float deltaTime, Anims pushAnim, Anims defaultAnim)
		{
			Anims endAnim = defaultAnim;

			// The push animation needs horizontal playfield contact that is not a solid platform,
			// a target speed pointing into the wall and no boost this frame. For example, touching
			// a wall on the right (collision X -1) while MaxSpeed.X is positive counts as pushing.
			if (BodyComponent.PlayfieldCollision.X != 0 && ((BodyComponent.PlayfieldCollisionType & PlayfieldMask.PlatformSolid) == 0) && Math.Sign(BodyComponent.Displacement.MaxSpeed.X) == -Math.Sign(BodyComponent.PlayfieldCollision.X) && justBoosted == false)
			{
				endAnim = pushAnim;
			}
			else
			{
				wallSlideSoundTimer = 0f;
			}

			// The sound timer counts in unscaled time by dividing out the scene's speed ratio, so
			// slow motion does not space out the slide sounds; the dust timer keeps using the
			// scaled deltaTime.
			float scaledDeltaTime = deltaTime / Scene2d.Active.SpeedRatio;

			if (endAnim == pushAnim && (pushAnim == Anims.WallSlide || pushAnim == Anims.WallSlideNoHook))
			{
				if (wallSlideSoundTimer <= 0f)
				{
					if (IsVisibleOnScreen)
					{
						// The previously played clip is passed as the excluded value, and the next
						// clip is allowed no sooner than 0.26s later and only while the player is
						// on screen.
						SndID sound = (SndID) ParisMath.GetRandomExclude((int) SndID.HeroWallSlide, (int) SndID.HeroWallSlide04, (int) wallSlideSoundID);
						AudioManager.Singleton.PlaySound((int)sound, -1);
						wallSlideSoundID = sound;
						wallSlideSoundTimer = 0.26f;
					}
				}
				else
				{
					wallSlideSoundTimer -= scaledDeltaTime;
				}

				// The dust timer runs down only while not moving upward; moving up resets it to
				// its full duration.
				if (BodyComponent.Displacement.Speed.Y >= 0)
				{
					wallSlideDustTimer -= deltaTime;
				}
				else
				{
					wallSlideDustTimer = SLOWDOWN_METER_RECHARGE_FADE_DURATION;
				}
			}
			else
			{
				wallSlideSoundTimer = 0f;
				wallSlideDustTimer = SLOWDOWN_METER_RECHARGE_FADE_DURATION;
			}

			if (endAnim == pushAnim)
			{
				// Push animations give way to the default animation while the weapon cooldown
				// runs.
				if (pushAnim == Anims.Push || pushAnim == Anims.PushNoHook)
				{
					if (weaponCooldownTimer > 0f)
					{
						endAnim = defaultAnim;
					}
				}
			}

			if (currentAnim != endAnim)
			{
				PlayAnimation(endAnim, false);
			}
		}

		/// <summary>
		/// A step sound may start only when no step clip is playing; an initial step also waits for
		/// both landing clips to finish.
		/// </summary>
		private bool CanPlayStepSound(bool initial)
		{
			if (!AudioManager.Singleton.IsAnySoundInRangePlaying((int) SndID.HeroStep01, (int) SndID.HeroStep04))
			{
				if (!initial || !AudioManager.Singleton.IsAnySoundInRangePlaying((int) SndID.HeroLanding01, (int) SndID.HeroLanding02))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Finds the collision tile under the player's feet and plays a random step sound unless
		/// that tile's ID is 10.
		/// </summary>
		private void PlayStepSound()
		{
			TileLayer tileLayer = Scene2d.Active.Playfield.CollisionLayer;
			// The sound point is the horizontal centre of the collision rectangle at the larger of
			// its top and bottom values, relative to Position.
			Vector2 soundPos = new Vector2(BodyComponent.CollisionRect.Center.X, Math.Max(BodyComponent.CollisionRect.Top, BodyComponent.CollisionRect.Bottom));
			// Tile X floors and subtracts one, tile Y rounds up, and both are clamped to the layer
			// so positions off the map read the nearest edge tile.
			int tx = ParisMath.Clamp((int) Math.Floor((soundPos.X + Position.X) / tileLayer.TileScale - 1), 0, tileLayer.Width > 0 ? tileLayer.Width - 1 : 0);
			int ty = ParisMath.Clamp((int) Math.Ceiling((soundPos.Y + Position.Y) / tileLayer.TileScale), 0, tileLayer.Height > 0 ? tileLayer.Height - 1 : 0);

			if (tileLayer.TileMap[ty][tx].tileID == 10)
			{
				return;
			}
			
			AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int) SndID.HeroStep01, (int) SndID.HeroStep04));
		}

		/// <summary>
		/// Every 0.016s writes three entries into the mouse aim ring buffer that step from the
		/// previous aim position to the current one.
		/// </summary>
		private void UpdateMouseMotionTrail(float deltaTime)
		{
			mouseMotionBufferTimer -= deltaTime;

			if (mouseMotionBufferTimer <= 0f)
			{
				// Adding the buffer length before taking the modulo keeps the index of the newest
				// entry non-negative when the offset is 0.
				int index = ((mouseMotionBufferOffset + mouseMotionBufferItems.Length) - 1) % mouseMotionBufferItems.Length;
				Vector2 lastPos = hookMouseAimPosition;

				// A FrameID of zero or more marks a filled slot; otherwise the trail starts at the
				// current aim position, so the first three entries coincide.
				if (mouseMotionBufferItems[index].FrameID >= 0)
				{
					lastPos = mouseMotionBufferItems[index].Position2D;
				}

				int count = 3;

				for (int i = 0; i < count; ++i)
				{
					// The ratio runs 0, 0.5, 1 and is eased by sine to 0, about 0.707 and 1, so
					// the entries bunch toward the current position.
					float ratio = (float) i / (float) (count - 1);
					ratio = (float) Math.Sin(ratio * Math.PI / 2f);
					MotionBufferItem item = mouseMotionBufferItems[mouseMotionBufferOffset];
					item.AnimationID = hookAimAnim.CurrentAnimation;
					item.FrameID = hookAimAnim.CurrentFrameID;
					item.Position2D = (1f - ratio) * lastPos + ratio * hookMouseAimPosition;
					item.HorizontalFlipped = hookAimAnim.HorizontalFlipped;
					mouseMotionBufferOffset = (mouseMotionBufferOffset + 1) % mouseMotionBufferItems.Length;
					mouseMotionBufferTimer = 0.016f;
				}
			}
		}
		
		/// <summary>
		/// While the motion trail stat is on, records the animator's animation, frame, position and
		/// flip into the next ring-buffer slot every 0.06s, overwriting the oldest entry once the
		/// buffer wraps.
		/// </summary>
		private void UpdateMotionTrail(float deltaTime)
		{
			if (Status != null && Status.Stats.PlayerMotionTrail != 0)
			{
				motionBufferTimer -= deltaTime;

				if (motionBufferTimer <= 0f)
				{
					MotionBufferItem item = motionBufferItems[motionBufferOffset];
					item.AnimationID = Animator.CurrentAnimation;
					item.FrameID = Animator.CurrentFrameID;
                        item.Position2D = Animator.Position2D;
					item.HorizontalFlipped = Animator.HorizontalFlipped;

					motionBufferOffset = (motionBufferOffset + 1) % motionBufferItems.Length;
					motionBufferTimer = 0.06f;
				}
			}
		}

		/// <summary>
		/// Every 0.02s clears one trail entry, searching forward from the write offset for the
		/// first slot with an animation ID of zero or more. If every slot is empty the search stops
		/// back at the offset and resets that slot.
		/// </summary>
		private void FadeMotionTrail(float deltaTime)
		{
			if (Status != null && Status.Stats.PlayerMotionTrail != 0)
			{
				motionBufferTimer -= deltaTime;

				if (motionBufferTimer <= 0f)
				{
					int index = motionBufferOffset;

					do
					{
						index = (index + 1) % motionBufferItems.Length;
					} while (motionBufferItems[index].AnimationID < 0 && index != motionBufferOffset);

					motionBufferItems[index].Reset();
					motionBufferTimer = 0.02f;
				}
			}
		}

		/// <summary>
		/// Starts a dash at a fixed 350 speed in the input direction, or the facing direction when
		/// there is no horizontal input. A dash needs a Dash stat on the effect in slot 4 and an
		/// unused dash, and extraDashCount is cleared only when StateIdle initialises.
		/// </summary>
		private bool HandleDash(Vector2 dir)
		{
			if (dir.X == 0f)
			{
				dir.X = IsFacingRight ? 1f : -1f;
			}

			float dashAccelPlus = 110f * GetSpeedMod();

			// forceMomentum is cleared once speed in the dash direction falls to the threshold;
			// with a speed mod of 1 the threshold is 110, so a speed of 100 clears it while 350
			// keeps it.
			if (forceMomentum)
			{
				if ((dir.X > 0 && BodyComponent.Displacement.Speed.X <= dashAccelPlus) || (dir.X < 0 && BodyComponent.Displacement.Speed.X >= -dashAccelPlus))
				{
					forceMomentum = false;
				}
			}

			if (Status.SlottedEffects[4] != null && Status.SlottedEffects[4].Stats.Dash != 0 && Controller.Dash() && extraDashCount == 0)
			{
				BodyComponent.Displacement.Speed = new Vector3(dir.X * 350f, 0f, BodyComponent.Displacement.Speed.Z);
				BodyComponent.Displacement.MaxSpeed = new Vector3(dir.X * 350f, 0f, BodyComponent.Displacement.MaxSpeed.Z);
				// Horizontal acceleration is cut to two thirds for the dash.
				BodyComponent.Displacement.Acceleration = new Vector3(BodyComponent.Displacement.Acceleration.X / 1.5f, BodyComponent.Displacement.Acceleration.Y, BodyComponent.Displacement.MaxSpeed.Z);
				forceMomentum = true;
				extraDashCount += 1;

				PlayAnimation(Anims.Spin, false);
				AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int) SndID.Woosh, (int) SndID.Woosh3));
				SpawnDust(DustAnimList.Airpuff, true);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Spawns the angel pet into slot 0 and the devil pet into slot 1 when their stats are on,
		/// and only when that slot is empty, so calling this every frame never creates duplicates.
		/// </summary>
		private void CreatePetIfActive()
		{
			if (Status.Stats.PetAngel > 0 && pets[0] == null)
			{
				pets[0] = (Pet) GameObjectPoolManager.Singleton.SpawnObject("Objects\\Pet", Position, Guid.Empty);
				pets[0].PetType = Pet.PetTypes.Angel;
				pets[0].Owner = this;
			}

			if (Status.Stats.PetDevil > 0 && pets[1] == null)
			{
				pets[1] = (Pet) GameObjectPoolManager.Singleton.SpawnObject("Objects\\Pet", Position, Guid.Empty);
				pets[1].PetType = Pet.PetTypes.Devil;
				pets[1].Owner = this;
			}
		}

		#region Blu Ray mission variant **NEW**

		/// <summary>
		/// The drain timer advances only while the player has HP, can be controlled and has a
		/// positive HPDrain stat.
		/// </summary>
		private bool CanHPDrain()
		{
			return Status.Stats.HPDrain > 0 && HP > 0 && CanControl();
		}

		/// <summary>
		/// Deals the drain damage and re-queues itself, so the drain repeats every HPDrainTime
		/// seconds.
		/// </summary>
		private void DoHPDrain()
		{
			DoHPDrainDamage(Status.Stats.HPDrain);
			QueueHPDrain();
		}

		/// <summary>
		/// Each DamageOverTimeData pairs a countdown, a predicate that gates the countdown and the
		/// action to run when it expires.
		/// </summary>
		private void QueueHPDrain()
		{
			DamageOverTimeData damageOverTimeData = new DamageOverTimeData();
			damageOverTimeData.Timer = Status.Stats.HPDrainTime;
			damageOverTimeData.CanUpdateTimer = CanHPDrain;
			damageOverTimeData.Do = DoHPDrain;
			damageOverTimeList.Add(damageOverTimeData);
		}

		/// <summary>
		/// The battle drain advances only in the active scene's Room while it has a battle that is
		/// not cleared.
		/// </summary>
		private bool CanHPDrainBattle()
		{
			Room currentRoom = Scene2d.Active.UserdataContext as Room;
			return Status.Stats.HPDrainBattle > 0 && HP > 0 && CanControl() && currentRoom != null && currentRoom.IsRoomWithBattle && currentRoom.IsCleared == false;
		}

		/// <summary>
		/// Unlike DoHPDrain, this drain stops re-queuing once HP reaches zero, so the chain ends
		/// with the player's death.
		/// </summary>
		private void DoHPDrainBattle()
		{
			DoHPDrainDamage(Status.Stats.HPDrainBattle);

			// If player is dead
			if (HP <= 0)
			{
				return;
			}

			QueueHPDrainBattle();
		}

		private void QueueHPDrainBattle()
		{
			DamageOverTimeData damageOverTimeData = new DamageOverTimeData();
			damageOverTimeData.Timer = Status.Stats.HPDrainBattleTime;
			damageOverTimeData.CanUpdateTimer = CanHPDrainBattle;
			damageOverTimeData.Do = DoHPDrainBattle;
			damageOverTimeList.Add(damageOverTimeData);
		}

		private bool CanPoisonVariant()
		{
			return GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.VariantStats.PoisonHPLoss != 0 && CanControl();
		}

		/// <summary>
		/// Applies the mission's poison HP loss, rumbles the controller, shows the aura effect when
		/// its timer is below zero and re-queues itself. DamageTaken and the damage number only
		/// count HP actually lost, so a zero or negative loss adds nothing.
		/// </summary>
		private void DoPoisonVariant()
		{
			int prevHP = HP;
			int lossValue = GameInfo.Singleton.CurrentMission.VariantStats.PoisonHPLoss;
			HP -= lossValue;
			InputManager.Singleton.SetRumble(Controller.GetControllerType(), 0.1f, 0.04f);

			if (auraFXTimer < 0f)
			{
				// The aura is given a random angle, a random value scaled by 2π.
				ApplyAuraFX(POISON_AURA_FX_FRAMES, POISON_AURA_FX_COLOR, POISON_AURA_FX_COLOR, (float) (ParisMath.GetRandom() * Math.PI * 2d));
			}

			if (prevHP > HP)
			{
				GameInfo.Singleton.ScoringStat[(int) ScoringStats.DamageTaken] += prevHP - HP;
				Scene2d.Active.DmgDisplay.Add(8, (int) PlayerInfo.PlayerID, false, 1f, Position2D + DamageDisplayOffset, prevHP - HP, PlayerSettings.POISON_DAMAGE_COLOR, PlayerSettings.POISON_DAMAGE_OUTLINE);
			}

			PersonalHUD.ApplyHurt(new Vector2(3f, 3f), 0.15f);

			// The hurt sound is limited to once per 0.7s of missionHpDrainSoundTimer, which this
			// method only sets.
			if (missionHpDrainSoundTimer <= 0f)
			{
				missionHpDrainSoundTimer = 0.7f;
				AudioManager.Singleton.PlaySound((int) SndID.HurtPoison);
			}

			QueuePoisonVariant();
		}

		private void QueuePoisonVariant()
		{
			if (GameInfo.Singleton.CurrentMission != null)
			{
				DamageOverTimeData damageOverTimeData = new DamageOverTimeData();
				damageOverTimeData.Timer = GameInfo.Singleton.CurrentMission.VariantStats.PoisonTimeDelay;
				damageOverTimeData.CanUpdateTimer = CanPoisonVariant;
				damageOverTimeData.Do = DoPoisonVariant;
				damageOverTimeList.Add(damageOverTimeData);
			}
		}

		/// <summary>
		/// This drain ticks only after the mission timer reaches exactly zero, and only while the
		/// player has HP and can be controlled.
		/// </summary>
		private bool CanVariantHPDrain()
		{
			return GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Timer == 0 && HP > 0 && CanControl();
		}

		/// <summary>
		/// Works like DoPoisonVariant but uses the after-timer loss and drain colours and shows no
		/// aura.
		/// </summary>
		private void DoVariantHPDrain()
		{
			int prevHP = HP;
			int lossValue = GameInfo.Singleton.CurrentMission.VariantStats.HPLossAfterTimer;
			HP -= lossValue;
			InputManager.Singleton.SetRumble(Controller.GetControllerType(), 0.1f, 0.04f);

			if (prevHP > HP)
			{
				GameInfo.Singleton.ScoringStat[(int) ScoringStats.DamageTaken] += prevHP - HP;
				Scene2d.Active.DmgDisplay.Add(8, (int) PlayerInfo.PlayerID, false, 1f, Position2D + DamageDisplayOffset, prevHP - HP, PlayerSettings.DRAIN_DAMAGE_COLOR, PlayerSettings.DRAIN_DAMAGE_OUTLINE);
			}

			PersonalHUD.ApplyHurt(new Vector2(3f, 3f), 0.15f);

			if (missionHpDrainSoundTimer <= 0f)
			{
				missionHpDrainSoundTimer = 0.7f;
				AudioManager.Singleton.PlaySound((int) SndID.HurtPoison);
			}

			QueueVariantHPDrain();
		}

		private void QueueVariantHPDrain()
		{
			if (GameInfo.Singleton.CurrentMission != null)
			{
				DamageOverTimeData damageOverTimeData = new DamageOverTimeData();
				damageOverTimeData.Timer = GameInfo.Singleton.CurrentMission.VariantStats.HPLossAfterTimerDelay;
				damageOverTimeData.CanUpdateTimer = CanVariantHPDrain;
				damageOverTimeData.Do = DoVariantHPDrain;
				damageOverTimeList.Add(damageOverTimeData);
			}
		}

		#endregion

		/// <summary>
		/// Idle state handler. Init clears the extra jump and dash counters and forces the idle
		/// stance. Update runs ground detection and movement, then checks actions in priority
		/// order; each one that changes state breaks out so later checks do not act on the old
		/// state.
		/// </summary>
		public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			base.StateIdle(stateStep, deltaTime);

			Vector2 dir = Vector2.Zero;

			if (!InMenu && Controller != null)
			{
				dir = Controller.GetDirection();
				// The returned values are discarded; only the calls themselves happen here.
				Controller.JustPressedUp();
				Controller.JustPressedDown();
			}

			bool pressingUp = dir.Y > 0;

			switch (stateStep)
			{
				case FSM.StateStep.Init:
					extraJumpCount = 0;
					extraDashCount = 0;
					canAimFreeze = true;
					wallJumpAnimationTimer = 0;
					PlayStateIdleStance(pressingUp, true);
					motionBufferTimer = 0f;
					break;
				case FSM.StateStep.Update:
					#region Failsafe

					if (PlayerInfo != null)
					{
						if (Camera != null)
						{
							if (Camera.Fader.Fadestate == FadeState.FullyFaded)
							{
								Console.WriteLine("Forcing fade state off.");
							}
						}
					}

					#endregion
					// Intro and Teleport animations play to the end before the idle stance takes
					// over.
					if (currentAnim == Anims.Intro || currentAnim == Anims.Teleport)
					{
						if (Animator.Finished)
						{
							PlayStateIdleStance(pressingUp, true);	
						}
					}

					UpdateGroundDetection(deltaTime, false);
					UpdateMovement(deltaTime, false);
					FadeMotionTrail(deltaTime);

					// A pending fall waits for a Spin animation to finish before switching to FSM
					// state 2.
					if (ShouldFall() &&
					    ((currentAnim != Anims.Spin || currentAnim == Anims.Spin && Animator.Finished)))
					{
						fsm.ChangeState((byte) 2);
						break;
					}

					if (InMenu)
					{
						break;
					}

					if (HandleHookResponse())
					{
						break;
					}

					// A nonzero target horizontal speed switches to state 6 when running is
					// allowed; otherwise the target speed is zeroed so the player stays in place.
					if (BodyComponent.Displacement.MaxSpeed.X != 0f)
					{
						if (CanRun())
						{
							fsm.ChangeState((byte) 6);
							break;
						}

						BodyComponent.Displacement.MaxSpeed = new Vector3(0f, BodyComponent.Displacement.MaxSpeed.Y,
							BodyComponent.Displacement.MaxSpeed.Z);
					}

					if (Shoot(deltaTime))
					{
						break;
					}

					if (UseItem())
					{
						break;
					}

					if (HandleDash(dir))
					{
						break;
					}

					HandleHookStart();

					// Can't use 'else if' here since the previous function could change the state and the current state may be OnHook if the player just respawned by pressing jump.
					if (CanAimFreeze())
					{
						// The aim-lock sound plays once per lock, and the flag is cleared whenever
						// the lock ends so the next lock plays it again.
						if (Status == null || Status.Stats.HookDisable <= 0)
						{
							if (hasPlayedAimLockSound == false)
							{
								AudioManager.Singleton.PlaySound((int) SndID.AimLock);
								hasPlayedAimLockSound = true;
							}

							if (IsArmInHookPose() == false)
							{
								PlayAnimation(Anims.AimLock, true);
							}

							if (armGunHide)
							{
								armGunHide = false;
								armGunRecoil = false;
							}
						}
						else
						{
							hasPlayedAimLockSound = false;

							// Teleport and Spin keep playing unless up is held, in which case the
							// idle stance takes over.
							if ((currentAnim != Anims.Teleport && currentAnim != Anims.Spin) || pressingUp)
							{
								PlayStateIdleStance(pressingUp, false);
							}
						}
					}
					else
					{
						hasPlayedAimLockSound = false;

						if ((currentAnim != Anims.Teleport && currentAnim != Anims.Spin) || pressingUp)
						{
							PlayStateIdleStance(pressingUp, false);
						}
					}

					// Jump and drop are checked last, after every action that can leave the state
					// has had its chance.
					if (HandleJump())
					{
						DoJump();
					}

					if (HandleDrop())
					{
						DoDrop();
					}
					break;
			}
		}
	}
}
