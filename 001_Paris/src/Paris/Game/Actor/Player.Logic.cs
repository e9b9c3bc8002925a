/*
 * Runs the player's per-frame gameplay rules. It covers the item pickup presentation, checks on
 * whether the player may run, hook, flip or use a door, push and wall-slide animation with its
 * sounds and dust, footstep sounds, two ring-buffer motion trails, dash, pets, repeating
 * damage-over-time effects and the idle state handler. StateIdle drives most of it: each Update
 * step runs ground detection and movement and fades the trail, then checks for a fall, then tries
 * hook response, run, shoot, item use, dash, hook start, aim lock, jump and drop in that order.
 * Damage-over-time effects form self-renewing chains: each Queue method adds an entry whose action
 * applies the loss and queues the next one.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Menu;
using Paris.Engine.Physic;
using Paris.Engine.Graphics.Playfield;
using Paris.AnimationData;
using Paris.Engine.Scene;
using Paris.Game;
using Paris.Game.Data;
using Paris.Game.Actor.Objects;
using Paris.System.FSM;
using Paris.System.Input;
using NLog;


namespace Paris.Game.Actor
{
    public partial class Player : Character
    {
        /// <summary>
        /// Plays the pickup animation for the item at the front of pendingPickupItems and applies
        /// it, one item at a time, through the phases Ready, Move, Pause, Flash and Hide. The
        /// shared collectionAnimationTimer is reset at every phase change, so each threshold below
        /// counts from the start of its own phase. With a six-entry offset table, one item takes
        /// 0.24 + 0.1 + 0.06 + 0.36 = 0.76 seconds before the next one starts.
        /// </summary>
        private void UpdatePendingPickupItems(float deltaTime)
        {
            // An empty queue hides both animators and rewinds the machine to Ready, so a later
            // pickup always starts from the first phase.
            if (this.pendingPickupItems.Count == 0)
            {
                this.collectionContainerAnimator.Visible = false;
                this.collectionAnimator.Visible = false;
                this.collectionAnimationTimer = 0.0f;
                this.collectionAnimationPhase = CollectionAnimationPhase.Ready;
                return;
            }
            this.collectionAnimationTimer += deltaTime;

            switch (this.collectionAnimationPhase)
            {
                // Sets up the front item: the container sprite is shown only when its container
                // info defines an animation, and the item sprite is always shown.
                case CollectionAnimationPhase.Ready:
                    this.collectionAnimator.Visible = false;
                    if (this.pendingPickupItems.Count > 0)
                    {
                        ItemContainerInfo itemContainerInfo = ItemContainerData.INFO[(int)this.pendingPickupItems[0].Container];
                        if (itemContainerInfo.Anim.HasValue)
                        {
                            this.collectionContainerAnimator.Visible = true;
                            this.collectionContainerAnimator.CurrentAnimation = (int)itemContainerInfo.Anim;
                        }
                        else this.collectionContainerAnimator.Visible = false;

                        // The container is placed at the player position plus the first move
                        // offset plus the container's own collect offset; the item sprite is
                        // placed relative to it by ItemOffset, so both move together.
                        Vector3 totalOffset = this.Position + PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS[0] + itemContainerInfo.CollectAnimOffset;
                        this.collectionContainerAnimator.SetPosition(totalOffset);

                        this.collectionAnimator.Visible = true;
                        this.collectionAnimator.CurrentAnimation = (int)this.pendingPickupItems[0].Anim;
                        this.collectionAnimator.SetPosition(totalOffset + itemContainerInfo.ItemOffset);

                        this.collectionAnimationTimer = 0.0f;
                        this.collectionAnimationPhase = CollectionAnimationPhase.Move;
                    }
                    break;
                case CollectionAnimationPhase.Move:
                    {
                        // Picks one move offset per 0.04 seconds, for example a timer of 0.13
                        // gives 3.25, truncated to 3. The clamp holds the last offset once the
                        // timer runs past the end of the table.
                        int offsetID = (int)(this.collectionAnimationTimer / 0.04f);
                        offsetID = ParisMath.Clamp(offsetID, 0, PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS.Length - 1);

                        ItemContainerInfo itemContainerInfo = ItemContainerData.INFO[(int)this.pendingPickupItems[0].Container];
                        Vector3 totalOffset = this.Position + PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS[offsetID] + itemContainerInfo.CollectAnimOffset;
                        this.collectionContainerAnimator.SetPosition(totalOffset);
                        this.collectionAnimator.SetPosition(totalOffset + itemContainerInfo.ItemOffset);

                        // The move phase lasts one 0.04 second step per offset, so a six-entry
                        // table moves for 0.24 seconds.
                        if (this.collectionAnimationTimer >= PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS.Length * 0.04f)
                        {
                            this.collectionAnimationTimer = 0.0f;
                            this.collectionAnimationPhase = CollectionAnimationPhase.Pause;
                        }
                    }
                    break;
                case CollectionAnimationPhase.Pause:
                    {
                        ItemContainerInfo itemContainerInfo = ItemContainerData.INFO[(int)this.pendingPickupItems[0].Container];
                        // Holds both sprites at the last move offset while following the player's
                        // current position.
                        Vector3 totalOffset = this.Position + PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS[PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS.Length - 1] + itemContainerInfo.CollectAnimOffset;
                        this.collectionContainerAnimator.SetPosition(totalOffset);
                        this.collectionAnimator.SetPosition(totalOffset + itemContainerInfo.ItemOffset);

                        if (this.collectionAnimationTimer >= 0.1f)
                        {
                            // After 0.1 seconds both sprites are drawn with the second texture of
                            // their animation data, giving the flash frame.
                            this.collectionContainerAnimator.OverrideTexture = this.collectionContainerAnimator.AnimationData.Texture[1];
                            this.collectionAnimator.OverrideTexture = this.collectionAnimator.AnimationData.Texture[1];

                            this.collectionAnimationTimer = 0.0f;
                            this.collectionAnimationPhase = CollectionAnimationPhase.Flash;
                        }
                    }
                    break;
                case CollectionAnimationPhase.Flash:
                    // The flash lasts 0.06 seconds, then the sparkle effect spawns at the
                    // container's final position.
                    if (this.collectionAnimationTimer >= 0.06f)
                    {
                        ItemContainerInfo itemContainerInfo = ItemContainerData.INFO[(int)this.pendingPickupItems[0].Container];
                        GameFX.Spawn(GameFX.Types.PickupSparkling,
                            this.Position + PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS[PlayerSettings.COLLECTION_ANIMATION_MOVE_OFFSETS.Length - 1] + itemContainerInfo.CollectAnimOffset);
                        // The item is applied before it is removed from the queue, and the
                        // override textures are cleared so the animators draw normally for the
                        // next item.
                        this.PickupItem(this.pendingPickupItems[0]);

                        this.pendingPickupItems.RemoveAt(0);

                        this.collectionContainerAnimator.OverrideTexture = null;
                        this.collectionContainerAnimator.Visible = false;
                        this.collectionAnimator.OverrideTexture = null;
                        this.collectionAnimator.Visible = false;
                        this.collectionAnimationTimer = 0.0f;
                        this.collectionAnimationPhase = CollectionAnimationPhase.Hide;
                    }
                    break;
                case CollectionAnimationPhase.Hide:
                    // Waits 0.36 seconds with nothing shown before Ready may start the next queued
                    // item.
                    if (this.collectionAnimationTimer >= 0.36f)
                    {
                        this.collectionContainerAnimator.Reset();
                        this.collectionContainerAnimator.Visible = false;
                        this.collectionAnimator.Reset();
                        this.collectionAnimator.Visible = false;
                        this.collectionAnimationTimer = 0.0f;
                        this.collectionAnimationPhase = CollectionAnimationPhase.Ready;
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies a collected item: plays a random sound from the item's sound category, runs its
        /// in-game behaviour if it has one, and may add it as an effect.
        /// </summary>
        private void PickupItem(ItemInfo item)
        {
            // play sound
            var sfxSet = ItemSoundCategoryData.SOUNDS[(int)item.Sound];
            // Picks a random index between 0 and the set's Length - 1 and plays the sound ID
            // stored there.
            AudioManager.Singleton.PlaySound((int)sfxSet[ParisMath.GetRandom(0, sfxSet.Length - 1)]);

            // apply the behaviour
            if (item.ItemBehaviour != null) item.ItemBehaviour.ApplyInGame(this);

            // && binds tighter than ||, so the effect is added when the item has stats, or, with
            // no stats, when its slot is none of InfiniteSlot, UniqueSlot and RightShoulder.
            if (item.Stats != null || item.Slot != EffectSlot.InfiniteSlot && item.Slot != EffectSlot.UniqueSlot
                && item.Slot != EffectSlot.RightShoulder) AddEffect(item);
        }

        /// <summary>
        /// Grants a one-time save from death. If HPOnDeath is positive and not yet used, the player
        /// is healed by that amount instead of dying, and DidHPOnDeath blocks a second save.
        /// Otherwise, or once it is used, the base death handling runs.
        /// </summary>
        protected override void GoToDeadState(bool noMatterWhat = false)
        {
            if (!this.Status.DidHPOnDeath && this.Status.Stats.HPOnDeath > 0)
            {
                HealPlayer((int)this.Status.Stats.HPOnDeath, false);
                this.Status.DidHPOnDeath = true;

                // The hurt is sent with only the AntiPlayerHeal flag set, so the revive is still
                // shown as a hit.
                DamageInfo di = new DamageInfo();
                di.DamageProperties = DamageFlag.AntiPlayerHeal;
                this.DoHurt(di);
            }
            else
            {
                base.GoToDeadState(noMatterWhat);
            }
        }

        #region Control Method

        /// <summary>
        /// Returns true once groundAirTimer is past a grace period: 0.08 seconds for local players,
        /// and the slowdown fade duration for remote ones. A remote player linked to a parent body
        /// never falls.
        /// </summary>
        private bool ShouldFall()
        {
            float fadeDuration = 0.08f;
            if (this.PlayerInfo != null && !this.PlayerInfo.IsLocalPlayer)
            {
                if (this.BodyComponent.LinkParent != null) return false;
                fadeDuration = Player.SLOWDOWN_METER_RECHARGE_FADE_DURATION;
            }
            return this.groundAirTimer > fadeDuration;
        }

        /// <summary>
        /// Blocks control while dead, in victory, in a cutscene, or inside a menu. In a menu,
        /// control stays allowed only when the controller is an on-screen one.
        /// </summary>
        private bool CanControl()
        {
            return !(this.fsm.IsInState((byte)StateDeath) || this.fsm.IsInState((byte)StateVictory) ||
                this.IsInCutscene || (this.InMenu && (this.Controller == null || this.Controller.GetControllerType() != ParisInputType.Onscreen)));
        }

        /// <summary>
        /// Returns false in menus or without a controller. While aim lock holds the player, either
        /// on the ground or with AirLock set, running is allowed only when HookDisable is positive.
        /// In every other case the player may run.
        /// </summary>
        private bool CanRun()
        {
            if (!this.InMenu && this.Controller != null)
            {
                if ((this.Status.Stats.AirLock != 0 || (!this.fsm.IsInState((byte)StateFall) && !this.fsm.IsInState((byte)StateJump)))
                    && this.CanAimFreeze())
                {
                    return this.Status.Stats.HookDisable > 0;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hooking needs a ready hook, the aim prelaunch state not active, hook use not disabled by
        /// stats, and hookPreventTimer at or below zero.
        /// </summary>
        private bool CanHook()
        {
            return this.Hook.Ready && !this.fsm.IsInState((byte)StateAimPrelaunch)
                && this.Status.Stats.HookDisable <= 0 && this.hookPreventTimer <= 0;
        }

        private bool CanInteract()
        {
            return this.interactionTarget != null && !DoorExitPrevented;
        }

        /// <summary>
        /// A door can be used when one is set, it needs no key or at least one key is held, the
        /// door accepts interaction, and door exit is not prevented.
        /// </summary>
        private bool CanUseDoor()
        {
            if (this.door != null)
            {
                return (!this.door.NeedsKey || this.KeysCollected > 0) && this.door.CanInteract && !this.DoorExitPrevented;
            }
            return false;
        }

        /// <summary>
        /// Wall slide, push and spin animations and the death state all fix the facing direction.
        /// </summary>
        private bool CanFlip()
        {
            if (this.currentAnim == Anims.WallSlide || this.currentAnim == Anims.WallSlideNoHook 
                || this.currentAnim == Anims.Push || this.currentAnim == Anims.PushNoHook 
                || this.currentAnim == Anims.Spin || this.fsm.IsInState((byte)StateDeath)) return false;

            return true;
        }

        /// <summary>
        /// Non-on-screen controllers may always flip when CanFlip allows it. On-screen controllers
        /// follow the MirrorControls cheat value: Enabled needs a horizontal playfield collision
        /// and no weapon cooldown, Reverse needs a negative vertical collision, and any other value
        /// allows the flip.
        /// </summary>
        private bool CanFlipFromMoving()
        {
            if (this.CanFlip())
            {
                if (this.Controller != null && this.Controller.GetControllerType() != ParisInputType.Onscreen) return true;
                
                switch (CheatManager.Singleton.GetValue((int)RawCheatID.MirrorControls))
                {
                    case (int)RawCheatExecution.Enabled:
                        return this.BodyComponent.PlayfieldCollision.X != 0.0f && this.weaponCooldownTimer <= 0;
                    case (int)RawCheatExecution.Reverse:
                        return this.BodyComponent.PlayfieldCollision.Y < 0.0f;
                    default:
                        return true;
                }
            }
            return false;
        }

        private bool CanJump()
        {
            return !this.InMenu;
        }

        private bool CanPowerJump()
        {
            return true;
        }

        /// <summary>
        /// Aim lock is active only when the AimLock stat is positive and the controller reports the
        /// aim input.
        /// </summary>
        private bool CanAimFreeze()
        {
            return this.Status.Stats.AimLock > 0 && this.Controller.Aim(true);
        }

        #endregion

        #region Animation

        /// <summary>
        /// Plays Idle when forced, or otherwise only when Idle is not already playing and the intro
        /// is not running. This keeps Idle from restarting every frame and keeps a running intro
        /// from being cut off.
        /// </summary>
        private void PlayStateIdleStance(bool pressingUp, bool force)
        {
            Player.Anims anim = Anims.Idle;
            if (force || (this.currentAnim != anim && this.currentAnim != Anims.Intro))
            {
                this.PlayAnimation(anim);
            }
        }

        private void PlayUpDownHolsteredAnimation(bool pressingUp, bool pressingDown, Anims upAnim, Anims downAnim, Anims defaultAnim, bool keepFrame)
        {
            this.PlayAnimation(defaultAnim, keepFrame);
        }

        #endregion

        #region Hook

        /// <summary>
        /// Returns true only when the hook target has a body component whose world collision box
        /// overlaps the player's.
        /// </summary>
        private bool CheckHookTargetCollidesWithPlayer()
        {
            if (this.Hook.GameObjectTarget is IObjectWithBodyComponent)
            {
                RigidBody rigidBody = (this.Hook.GameObjectTarget as IObjectWithBodyComponent).BodyComponent;
                if (rigidBody != null)
                {
                    if (rigidBody.GetCollisionAtWorldPos().Intersects(this.BodyComponent.GetCollisionAtWorldPos()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region Animation 

        /// <summary>
        /// Chooses between pushAnim and defaultAnim, and for wall slides drives the slide sound and
        /// dust timers. pushAnim is chosen only when the player is against a non-slope horizontal
        /// collision, pushing toward it, and has not just boosted.
        /// </summary>
        private void HandlePushAnim(float deltaTime, Anims pushAnim, Anims defaultAnim)
        {
            Anims anim = defaultAnim;
            // Pushing toward the wall means the sign of MaxSpeed.X is the opposite of the
            // collision's X sign. For example, MaxSpeed.X of 80 with a collision X of -1 gives 1
            // == 1.
            if (this.BodyComponent.PlayfieldCollision.X != 0.0f && (this.BodyComponent.PlayfieldCollisionType & CollisionDirectionFlag.Slope) == 0 
                && Math.Sign(this.BodyComponent.Displacement.MaxSpeed.X) == -Math.Sign((float)this.BodyComponent.PlayfieldCollision.X) && !this.justBoosted)
            {
                anim = pushAnim;
            }
            else
            {
                this.wallSlideSoundTimer = 0.0f;
            }

            var singletonSpeedRatio = Scene2d.Active.SpeedRatio;
            // Undoes the scene's speed ratio for the sound timer. For example, a deltaTime of
            // 0.008 at a ratio of 0.5 counts 0.016 seconds.
            float seconds = deltaTime / singletonSpeedRatio;
            if (anim == pushAnim && (pushAnim == Anims.WallSlide || pushAnim == Anims.WallSlideNoHook))
            {
                if (this.wallSlideSoundTimer <= 0.0f)
                {
                    if (this.IsVisibleOnScreen)
                    {
                        // Picks a wall slide sound in the WallSlide1 to WallSlide4 range, passing
                        // the previous ID as the excluded value. The slide sound only plays while
                        // the player is visible on screen, then waits 0.26 seconds before the next
                        // one.
                        SndID sndID = (SndID)ParisMath.GetRandomExclude((int)SndID.WallSlide1, (int)SndID.WallSlide4, (int)this.wallSlideSoundID);
                        AudioManager.Singleton.PlaySound((int)sndID);
                        this.wallSlideSoundID = sndID;
                        this.wallSlideSoundTimer = 0.26f;
                    }
                }
                else
                {
                    this.wallSlideSoundTimer -= seconds;
                }

                // While moving upward (negative Y speed) the dust timer is held at the full fade
                // duration. It only counts down, using unscaled deltaTime, while sliding down or
                // resting.
                if (this.BodyComponent.Displacement.Speed.Y < 0.0f)
                {
                    this.wallSlideDustTimer = Player.SLOWDOWN_METER_RECHARGE_FADE_DURATION;
                }
                else
                {
                    this.wallSlideDustTimer -= deltaTime;
                }
            }
            else
            {
                this.wallSlideSoundTimer = 0.0f;
                this.wallSlideDustTimer = Player.SLOWDOWN_METER_RECHARGE_FADE_DURATION;
            }

            // A push animation gives way to the default one while the weapon is cooling down.
            if (anim == pushAnim && (pushAnim == Anims.Push || pushAnim == Anims.PushNoHook))
            {
                if (this.weaponCooldownTimer > 0.0f)
                {
                    anim = defaultAnim;
                }
            }
            // Only switching when the animation differs keeps the current one from restarting each
            // frame.
            if (this.currentAnim != anim)
            {
                this.PlayAnimation(anim);
            }
        }
        /// <summary>
        /// A step sound may start only when no general step sound is playing. Initial steps also
        /// wait for any initial footstep sound to finish.
        /// </summary>
        private bool CanPlayStepSound(bool initial)
        {
            return !AudioManager.Singleton.IsAnySoundInRangePlaying((int)SndID.GeneralStep1, (int)SndID.GeneralStep4) &&
                    (!initial || !AudioManager.Singleton.IsAnySoundInRangePlaying((int)SndID.FootstepsInitial1, (int)SndID.FootstepsInitial2));
        }
        /// <summary>
        /// Plays a random general step sound unless the collision tile under the player's feet has
        /// tile ID 10.
        /// </summary>
        private void PlayStepSound()
        {
            var scene = Scene2d.Active;
            var grid = scene.Playfield.CollisionLayer;

            Vector2 vector = this.BodyComponent.CollisionRect.Center.ToVector2();
            // The foot point is the horizontal centre of the collision box at the larger of its
            // Top and Bottom values.
            vector.Y = Math.Max(this.BodyComponent.CollisionRect.Top, this.BodyComponent.CollisionRect.Bottom);

            // tile under the player's feet
            int tileX = (int)Math.Floor(((vector.X + this.Position.X) / grid.TileScale) - 1f);
            // Converts the foot point to tile coordinates. For example, with X 100 and a tile
            // scale of 16, tileX = floor(6.25 - 1) = 5; with Y 70, tileY = ceil(4.375) = 5.
            int tileY = (int)Math.Ceiling((vector.Y + this.Position.Y) / grid.TileScale);

            // The clamps keep the lookup inside the tile map, and a zero-sized grid clamps to
            // index 0.
            tileX = ParisMath.Clamp(tileX, 0, grid.Width > 0 ? grid.Width - 1 : 0);
            tileY = ParisMath.Clamp(tileY, 0, grid.Height > 0 ? grid.Height - 1 : 0);

            if (grid.TileMap[tileY][tileX].tileID == 10) return;

            AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.GeneralStep1, (int)SndID.GeneralStep4));
        }

        #endregion

        #region Motion Buffer

        /// <summary>
        /// Every 0.016 seconds, adds three entries to the mouse aim ring buffer. They are eased
        /// from the last stored position to the current aim position, so fast aim movement leaves a
        /// smooth trail.
        /// </summary>
        private void UpdateMouseMotionTrail(float deltaTime)
        {
            this.mouseMotionBufferTimer -= deltaTime;
            if (this.mouseMotionBufferTimer <= 0)
            {
                // Steps back one slot with wrap-around, for example offset 0 in an 8-slot buffer
                // gives 7. A slot with a negative FrameID has not been written yet, so the current
                // aim position is used as the start instead.
                int previousOffset = (this.mouseMotionBufferOffset + this.mouseMotionBufferItems.Length - 1) % this.mouseMotionBufferItems.Length;
                Vector2 previousPos = this.hookMouseAimPosition;
                if (this.mouseMotionBufferItems[previousOffset].FrameID >= 0)
                {
                    previousPos = this.mouseMotionBufferItems[previousOffset].Position2D;
                }

                int substeps = 3;
                for (int i = 0; i < substeps; i++)
                {
                    // With three substeps, interp is 0, 0.5 and 1, eased by sine to 0, about 0.707
                    // and 1. The last entry always sits exactly on the current aim position.
                    float interp = (float)i / (substeps - 1);
                    interp = (float)Math.Sin(interp * Math.PI / 2);

                    MotionBufferItem mbi = this.mouseMotionBufferItems[this.mouseMotionBufferOffset];
                    mbi.AnimationID = this.hookAimAnim.CurrentAnimation;
                    mbi.FrameID = this.hookAimAnim.CurrentFrameID;
                    mbi.Position2D = (1 - interp) * previousPos + interp * this.hookMouseAimPosition;
                    mbi.HorizontalFlipped = this.hookAimAnim.HorizontalFlipped;

                    this.mouseMotionBufferOffset = (this.mouseMotionBufferOffset + 1) % this.mouseMotionBufferItems.Length;
                    this.mouseMotionBufferTimer = 0.016f;
                }
            }
        }

        /// <summary>
        /// Only runs while the PlayerMotionTrail stat is nonzero. Every 0.06 seconds, it copies the
        /// main animator's animation, frame, position and flip into the entry at the write head.
        /// </summary>
        private void UpdateMotionTrail(float deltaTime)
        {
            if (this.Status != null && this.Status.Stats.PlayerMotionTrail != 0)
            {
                this.motionBufferTimer -= deltaTime;
                if (this.motionBufferTimer <= 0)
                {
                    MotionBufferItem mbi = this.motionBufferItems[this.motionBufferOffset];
                    mbi.AnimationID = this.Animator.CurrentAnimation;
                    mbi.FrameID = this.Animator.CurrentFrameID;
                    mbi.Position2D = this.Animator.Position2D;
                    mbi.HorizontalFlipped = this.Animator.HorizontalFlipped;

                    // The modulo wraps the write head, so the oldest entry is overwritten once the
                    // buffer is full.
                    this.motionBufferOffset = (this.motionBufferOffset + 1) % this.motionBufferItems.Length;
                    this.motionBufferTimer = 0.06f;
                }
            }
        }

        /// <summary>
        /// Shrinks the player trail while idle by resetting one stored entry every 0.02 seconds,
        /// three times faster than UpdateMotionTrail records them.
        /// </summary>
        private void FadeMotionTrail(float deltaTime)
        {
            if (this.Status != null && this.Status.Stats.PlayerMotionTrail != 0)
            {
                this.motionBufferTimer -= deltaTime;
                if (this.motionBufferTimer <= 0)
                {
                    // Walks forward from the write head, which is the oldest position, to the
                    // first entry with an animation ID of 0 or more. If every slot is empty, the
                    // loop stops back at the write head and resets that slot.
                    int offset = this.motionBufferOffset;
                    do
                    {
                        offset = (offset + 1) % this.motionBufferItems.Length;
                    } 
                    while (this.motionBufferItems[offset].AnimationID < 0 && offset != this.motionBufferOffset);

                    this.motionBufferItems[offset].Reset();
                    this.motionBufferTimer = 0.02f;
                }
            }
        }

        #endregion

        #region Abilities

        /// <summary>
        /// Starts a horizontal dash and returns true when one began, so the caller skips the rest
        /// of its input handling for that frame. It also clears forceMomentum once the speed is
        /// back within the normal cap.
        /// </summary>
        private bool HandleDash(Vector2 dir)
        {
            // With no horizontal input, the dash goes the way the player faces.
            if (dir.X == 0.0f)
                dir.X = IsFacingRight ? 1f : -1f;

            // The normal cap scales with the speed modifier, for example 110 * 1.2 = 132.
            // forceMomentum is cleared once speed in the dash direction is within this cap.
            float maxXSpeed = 110f * GetSpeedMod();
            if (this.forceMomentum)
            {
                if ((dir.X > 0f && this.BodyComponent.Displacement.Speed.X <= maxXSpeed) || (dir.X < 0f && this.BodyComponent.Displacement.Speed.X >= -maxXSpeed))
                {
                    this.forceMomentum = false;
                }
            }
            // A dash needs a left-shoulder effect with the Dash stat, the dash input, and no dash
            // used since extraDashCount was last reset. StateIdle's Enter step resets it to 0.
            if (this.Status.SlottedEffects[(int)EffectSlot.LeftShoulder] != null && this.Status.SlottedEffects[(int)EffectSlot.LeftShoulder].Stats.Dash != 0 &&
                this.Controller.Dash() && this.extraDashCount == 0)
            {
                // Sets both speed and max speed to 350 along the dash direction with no vertical
                // component, and divides horizontal acceleration by 1.5.
                this.BodyComponent.Displacement.Speed = new Vector3(dir.X * 350f, 0f, this.BodyComponent.Displacement.Speed.Z);
                this.BodyComponent.Displacement.MaxSpeed = new Vector3(dir.X * 350f, 0f, this.BodyComponent.Displacement.MaxSpeed.Z);
                this.BodyComponent.Displacement.Acceleration = new Vector3(this.BodyComponent.Displacement.Acceleration.X / 1.5f,
                    this.BodyComponent.Displacement.Acceleration.Y, this.BodyComponent.Displacement.MaxSpeed.Z);
                this.forceMomentum = true;
                ++this.extraDashCount;

                this.PlayAnimation(Anims.Spin);
                AudioManager.Singleton.PlaySound(ParisMath.GetRandom((int)SndID.DashUp1, (int)SndID.DashUp4));
                this.SpawnDust(DustAnimList.Airpuff, true);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Spawns the angel pet into slot 0 and the devil pet into slot 1 when their stats are
        /// positive. Each slot is filled only when empty, so repeated calls never add a second pet
        /// of the same kind.
        /// </summary>
        private void CreatePetIfActive()
        {
            if (this.Status.Stats.PetAngel > 0 && this.pets[0] == null)
            {
                this.pets[0] = (Pet)GameObjectPoolManager.Singleton.SpawnObject("Objects\\Pet", this.Position, Guid.Empty);
                this.pets[0].PetType = Pet.PetTypes.Angel;
                this.pets[0].Owner = this;
            }
            if (this.Status.Stats.PetDevil > 0 && this.pets[1] == null)
            {
                this.pets[1] = (Pet)GameObjectPoolManager.Singleton.SpawnObject("Objects\\Pet", this.Position, Guid.Empty);
                this.pets[1].PetType = Pet.PetTypes.Devil;
                this.pets[1].Owner = this;
            }
        }

        /// <summary>
        /// The HP drain chain keeps counting only while the stat is positive, the player is alive
        /// and control is allowed.
        /// </summary>
        private bool CanHPDrain()
        {
            return this.Status.Stats.HPDrain > 0 && this.HP > 0 && this.CanControl();
        }
        /// <summary>
        /// Applies the drain, then always queues the next one, so the drain repeats for as long as
        /// the entries keep firing.
        /// </summary>
        private void DoHPDrain()
        {
            this.DoHPDrainDamage((int)this.Status.Stats.HPDrain);
            this.QueueHPDrain();
        }
        /// <summary>
        /// Each entry carries a whole-number timer taken from HPDrainTime, the predicate that lets
        /// its timer advance, and the action to run when it ends.
        /// </summary>
        private void QueueHPDrain()
        {
            DamageOverTimeData data = new DamageOverTimeData();
            data.Timer = (int)this.Status.Stats.HPDrainTime;
            data.CanUpdateTimer = new CanUpdateDamageOverTimeTimer(this.CanHPDrain);
            data.Do = new Action(this.DoHPDrain);
            this.damageOverTimeList.Add(data);
        }

        /// <summary>
        /// Battle drain only counts down inside a room that has a battle which is not yet cleared,
        /// and only while the stat is positive, the player is alive and can be controlled.
        /// </summary>
        private bool CanHPDrainBattle()
        {
            var room = Scene2d.Active.UserdataContext as Room;
            return this.Status.Stats.HPDrainBattle > 0 && this.HP > 0 && this.CanControl() && room != null && room.IsRoomWithBattle && !room.IsCleared;
        }
        private void DoHPDrainBattle()
        {
            this.DoHPDrainDamage((int)this.Status.Stats.HPDrainBattle);
            // Unlike HP drain, the battle chain ends once HP reaches zero.
            if (this.HP > 0)
            {
                this.QueueHPDrainBattle();
            }
        }
        private void QueueHPDrainBattle()
        {
            DamageOverTimeData data = new DamageOverTimeData();
            data.Timer = (int)this.Status.Stats.HPDrainBattleTime;
            data.CanUpdateTimer = new CanUpdateDamageOverTimeTimer(this.CanHPDrainBattle);
            data.Do = new Action(this.DoHPDrainBattle);
            this.damageOverTimeList.Add(data);
        }

        /// <summary>
        /// Poison from the mission variant advances only while a mission is set, its PoisonHPLoss
        /// is nonzero and the player can be controlled.
        /// </summary>
        private bool CanPoisonVariant()
        {
            return GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.VariantStats.PoisonHPLoss != 0 && this.CanControl();
        }
        private void DoPoisonVariant()
        {
            int prevHP = this.HP;
            int hpLoss = (int)GameInfo.Singleton.CurrentMission.VariantStats.PoisonHPLoss;
            // Subtracts the variant's poison loss from HP, triggers a short rumble and the hurt
            // shake, and starts the poison aura at a random angle between 0 and 2π when no aura is
            // running.
            this.HP -= hpLoss;
            InputManager.Singleton.SetRumble(this.Controller.GetControllerType(), 0.1f, 0.04f);
            if (this.auraFXTimer < 0) this.ApplyAuraFX(Character.POISON_AURA_FX_FRAMES, 
                Character.POISON_AURA_FX_COLOR, Character.POISON_AURA_FX_COLOR, ParisMath.GetRandom() * (float)(Math.PI * 2));
            // Only a real drop in HP is scored in ScoringStat[1] and shown as a damage number. For
            // example, prevHP 5 and HP 2 add 3.
            if (prevHP > this.HP)
            {
                GameInfo.Singleton.ScoringStat[1] += prevHP - this.HP;
                Scene2d.Active.DmgDisplay.Add(8, (int)this.PlayerInfo.PlayerID, false, 1f, base.Position2D + DamageDisplayOffset, 
                    prevHP - this.HP, PlayerSettings.POISON_DAMAGE_COLOR, PlayerSettings.POISON_DAMAGE_OUTLINE);
            }
            this.PersonalHUD.ApplyHurt(new Vector2(3f, 3f), 0.15f);
            // Setting the timer to 0.7 keeps the drain sound from replaying until the timer is at
            // or below zero again.
            if (this.missionHpDrainSoundTimer <= 0)
            {
                this.missionHpDrainSoundTimer = 0.7f;
                AudioManager.Singleton.PlaySound((int)SndID.HPOrange1);
            }
            this.QueuePoisonVariant();
        }
        /// <summary>
        /// Queues the next poison tick with its delay from the mission variant. Without a current
        /// mission nothing is queued and the chain stops.
        /// </summary>
        private void QueuePoisonVariant()
        {
            if (GameInfo.Singleton.CurrentMission != null)
            {
                DamageOverTimeData data = new DamageOverTimeData();
                data.Timer = (int)GameInfo.Singleton.CurrentMission.VariantStats.PoisonTimeDelay;
                data.CanUpdateTimer = new CanUpdateDamageOverTimeTimer(this.CanPoisonVariant);
                data.Do = new Action(this.DoPoisonVariant);
                this.damageOverTimeList.Add(data);
            }
        }

        /// <summary>
        /// The after-timer drain only advances once the mission timer reads exactly 0, the player
        /// is alive and can be controlled.
        /// </summary>
        private bool CanVariantHPDrain()
        {
            return GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Timer == 0 && this.HP > 0 && this.CanControl();
        }
        /// <summary>
        /// Works like the poison tick but takes HPLossAfterTimer, uses the drain colours and plays
        /// no aura effect.
        /// </summary>
        private void DoVariantHPDrain()
        {
            int prevHP = this.HP;
            int hpLoss = (int)GameInfo.Singleton.CurrentMission.VariantStats.HPLossAfterTimer;
            this.HP -= hpLoss;
            InputManager.Singleton.SetRumble(this.Controller.GetControllerType(), 0.1f, 0.04f);
            if (prevHP > this.HP)
            {
                GameInfo.Singleton.ScoringStat[1] += prevHP - this.HP;
                Scene2d.Active.DmgDisplay.Add(8, (int)this.PlayerInfo.PlayerID, false, 1f, base.Position2D + DamageDisplayOffset, prevHP - this.HP,
                    PlayerSettings.DRAIN_DAMAGE_COLOR, PlayerSettings.DRAIN_DAMAGE_OUTLINE);
            }
            this.PersonalHUD.ApplyHurt(new Vector2(3f, 3f), 0.15f);
            if (this.missionHpDrainSoundTimer <= 0)
            {
                this.missionHpDrainSoundTimer = 0.7f;
                AudioManager.Singleton.PlaySound((int)SndID.HPOrange1);
            }
            this.QueueVariantHPDrain();
        }
        private void QueueVariantHPDrain()
        {
            if (GameInfo.Singleton.CurrentMission != null)
            {
                DamageOverTimeData data = new DamageOverTimeData();
                data.Timer = (int)GameInfo.Singleton.CurrentMission.VariantStats.HPLossAfterTimerDelay;
                data.CanUpdateTimer = new CanUpdateDamageOverTimeTimer(this.CanVariantHPDrain);
                data.Do = new Action(this.DoVariantHPDrain);
                this.damageOverTimeList.Add(data);
            }
        }

        #endregion

        #region Animation

        /// <summary>
        /// Handles the idle state. Enter resets jump, dash, aim and wall-jump counters and forces
        /// the idle stance. Update runs ground and movement updates, then either switches to
        /// falling or checks player input in a fixed priority order, where an action that succeeds
        /// ends the step.
        /// </summary>
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            Vector2 direction = Vector2.Zero;

            // In a menu or without a controller, the direction stays zero, so pressingUp is false.
            if (!this.InMenu && this.Controller != null)
            {
                direction = this.Controller.GetDirection(false);
                this.Controller.JustPressedUp();
                this.Controller.JustPressedDown();
            }

            bool pressingUp = direction.Y > 0.0f;

            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    this.extraJumpCount = 0;
                    this.extraDashCount = 0;
                    this.canAimFreeze = true;
                    this.wallJumpAnimationTimer = 0;
                    this.PlayStateIdleStance(pressingUp, true);

                    // Reset Motion buffer
                    this.motionBufferTimer = 0;
                    break;
                case FSM.StateStep.Update:
                    if (this.PlayerInfo != null && this.Camera != null && this.Camera.Fader.Fadestate == FadeState.fade_out)
                    {
                        Console.WriteLine("Forcing fade state off.");
                    }

                    // Return to the idle stance once the intro or teleport animation is done
                    if (this.currentAnim == Anims.Intro || this.currentAnim == Anims.Teleport)
                    {
                        if (this.Animator.Finished)
                        {
                            this.PlayStateIdleStance(pressingUp, true);
                        }
                    }

                    this.UpdateGroundDetection(deltaTime);
                    this.UpdateMovement(deltaTime);
                    this.FadeMotionTrail(deltaTime);

                    // Fall to ground
                    if (this.ShouldFall() && ((this.currentAnim != Anims.Spin) || (this.currentAnim == Anims.Spin && this.Animator.Finished)))
                    {
                        // The fall waits for a running spin animation to finish, so a dash spin on
                        // a ledge is not cut short.
                        this.fsm.ChangeState((byte)StateFall);
                    }
                    else if (!this.InMenu)
                    {
                        // if the player has a response selected, return immediatly
                        if (this.HandleHookResponse()) return;

                        // Run left and right
                        if (this.BodyComponent.Displacement.MaxSpeed.X != 0)
                        {
                            if (this.CanRun())
                            {
                                this.fsm.ChangeState((byte)StateRun);
                                break;
                            }
                            else this.BodyComponent.Displacement.MaxSpeed = new Vector3(0, this.BodyComponent.Displacement.MaxSpeed.Y, this.BodyComponent.Displacement.MaxSpeed.Z);
                        }

                        // Shooting, item use and dash are tried in turn, and the first that
                        // succeeds ends this update.
                        if (this.Shoot(deltaTime)) break;
                        if (this.UseItem()) break;
                        if (this.HandleDash(direction)) break;

                        // Hook Start
                        this.HandleHookStart();

                        // Aim lock plays the seek sound once per lock, using
                        // hasPlayedAimLockSound, and switches to the AimLock pose unless the arm
                        // is already in a hook pose. When HookDisable is positive, aim lock falls
                        // back to the idle stance.
                        if (this.CanAimFreeze())
                        {
                            if (this.Status == null || this.Status.Stats.HookDisable <= 0)
                            {
                                if (!this.hasPlayedAimLockSound)
                                {
                                    AudioManager.Singleton.PlaySound((int)SndID.ElectricSeek1);
                                    this.hasPlayedAimLockSound = true;
                                }

                                if (!this.IsArmInHookPose())
                                    this.PlayAnimation(Anims.AimLock, true);
                                if (this.armGunHide)
                                {
                                    this.armGunHide = false;
                                    this.armGunRecoil = false;
                                }
                            }
                            else
                            {
                                this.hasPlayedAimLockSound = false;

                                // Teleport and spin animations are left to finish unless up is
                                // pressed.
                                if ((this.currentAnim != Anims.Teleport && this.currentAnim != Anims.Spin) || pressingUp)
                                    this.PlayStateIdleStance(pressingUp, false);
                            }
                        }
                        else
                        {
                            this.hasPlayedAimLockSound = false;

                            if ((this.currentAnim != Anims.Teleport && this.currentAnim != Anims.Spin) || pressingUp)
                                this.PlayStateIdleStance(pressingUp, false);
                        }

                        // Jump
                        if (this.HandleJump()) this.DoJump();

                        // Drop
                        if (this.HandleDrop()) this.DoDrop();
                    }
                    break;
            }
        }

        #endregion
    }
}
