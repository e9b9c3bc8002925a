/*
 * Keeps a living actor's health and carries each hit from DoDamage through barrier deflection,
 * resistance and temporary health, then hurt feedback, and at zero HP the Dead state. Tick
 * advances the colour and aura timers and keeps any barrier on the attachment point. Render then
 * draws the aura copies and the colour tint over the base sprite. Contact damage is armed with
 * StartZoneDamage and applied only when a subclass calls ProcessZoneDamage. The Dead state stops
 * contact damage and barriers, plays a sound and drops loot, and on a later update it sets the
 * flag that IsDead reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Scene;
using Paris.Game.Actor.Objects;
using Paris.Game.Actor.Pickups;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Base of the game's living actors (enemies, the player, breakables and chests): health and
    /// hurt handling, contact damage, colour and aura effects, barriers, death and its loot.
    /// States 0 (Idle) and 1 (Dead) are registered here; subclasses number theirs after them.
    /// </summary>
    public class Character : SPActor
    {
        /// <summary>
        /// Values are the FSM state indices; AddStates registers StateIdle and then StateDead in
        /// this order so the numbers line up.
        /// </summary>
        protected enum States
        {
            Idle = 0,
            Dead = 1
        }

        /// <summary>
        /// Aura lengths in frames of 1/60 s: 24 frames last 0.4 s and 16 frames about 0.27 s.
        /// </summary>
        public const int HEAL_AURA_FX_FRAMES = 24;
        public const int POISON_AURA_FX_FRAMES = 16;
        public static readonly Color HEAL_AURA_FX_COLOR = new Color(34, 179, 115);
        public static readonly Color POISON_AURA_FX_COLOR = new Color(182, 97, 243);

        private const float FRAME_DURATION = 1f / 60f;
        private const float AURA_FX_DISTANCE = 3f;
        private const float HURT_FLASH_DURATION = 0.1f;

        protected float localTimer;
        protected bool dead;
        protected bool shouldBeDead;
        protected bool displayHPWithAnalyser = true;
        protected bool hasHookableBarrier;
        protected bool damageDoneLocally;
        /// <summary>
        /// Holds 255 until a hit from a player stores that player's ID; the damage numbers of a
        /// non-friendly character are credited to it.
        /// </summary>
        protected byte lastPlayerDamageFrom = 255;
        protected GameObject2d lastHitOwner;
        protected float groundAirTimer;

        /// <summary>
        /// colorFXStep runs from 0 to 1 over the effect; at 1 or more no tint is drawn.
        /// </summary>
        protected Color colorFX = Color.Transparent;
        protected float colorFXStep = 1f;
        private float colorFXDuration;
        private bool colorFXFade;

        /// <summary>
        /// Counts down the aura's seconds; below zero no aura is drawn.
        /// </summary>
        protected float auraFXTimer = -1f;
        private float auraFXDuration;
        private float auraFXAngle;
        private Color auraFXColor1;
        private Color auraFXColor2;

        private Rectangle damageZone = Rectangle.Empty;
        private DamageInfo zoneDamageInfo;

        public Character()
        {
            DisapearOnDeath = true;
            DeathSnd = new List<SoundItem>();
            DropCategory = DropCategoryType.None;
            MaxHP = 1;
        }

        #region Properties

        [Category("Class")]
        [Description("Hit points when spawned.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public virtual int MaxHP { get; set; }

        public virtual int HP { get; set; }

        /// <summary>
        /// Extra health taken before HP.
        /// </summary>
        public virtual int TempHP { get; set; }

        [Category("Class")]
        [Description("Share of the raw damage that is ignored (0 takes it all, 1 ignores it).")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float RawResistance { get; set; }

        [Category("Class")]
        [Description("Hide the character once dead.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public virtual bool DisapearOnDeath { get; set; }

        [Category("Class")]
        [Description("Sounds played on death.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public List<SoundItem> DeathSnd { get; set; }

        [Category("Class")]
        [Description("Palette used by default.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public int DefaultPalette { get; set; }

        [Category("Class")]
        [Description("Drop category of the loot left on death.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public DropCategoryType DropCategory { get; set; }

        [Category("Class")]
        [Description("Where the loot is dropped, from the position.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public Vector3 DropOffset { get; set; }

        [Category("Class")]
        [Description("Where the barrier stands, from the position.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public Vector3 BarrierOffset { get; set; }

        [Category("Class")]
        [Description("Size of the barrier.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public Barrier.BarrierSizes BarrierSize { get; set; }

        [Category("Instance")]
        [Description("Starts with a barrier the hook must pop.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public bool BarrierEnabledAtStart { get; set; }

        /// <summary>
        /// The barrier protecting the character, if any.
        /// </summary>
        public Barrier ActiveBarrier { get; private set; }

        /// <summary>
        /// True once the death is over; bosses extend it with their death sequence.
        /// </summary>
        public virtual bool IsDead
        {
            get { return dead; }
        }

        /// <summary>
        /// In the dead state with the death not over yet.
        /// </summary>
        public bool IsDying
        {
            // True from entering the Dead state until IsDead, from StateDead or a subclass
            // override, reports the death over.
            get { return fsm.IsInState((byte)States.Dead) && !IsDead; }
        }

        public virtual bool IsVulnerable { get { return true; } }
        public virtual bool IsComboTarget { get { return true; } }
        public virtual bool IsHookTarget { get { return true; } }
        public virtual bool IsBounceTarget { get { return true; } }
        public virtual bool IsEmpTarget { get { return true; } }
        public virtual bool IsVampirismTarget { get { return false; } }
        public virtual bool IsBarrierSpellTarget { get { return true; } }
        public virtual bool IsValidHomingTarget { get { return Active && !IsDead && !IsDying && IsVulnerable; } }
        public virtual bool IsFriendly { get { return false; } }

        public virtual bool ShakeScreenOnDeath { get { return true; } }
        protected virtual bool AnimateOnDeath { get { return false; } }
        protected virtual bool FallOnDeath { get { return true; } }
        protected virtual bool FlashOnHurt { get { return true; } }
        protected virtual bool FlipToDamageOnHurt { get { return true; } }
        protected virtual bool GoDirectlyToDeath { get { return true; } }

        /// <summary>
        /// Items always dropped on death besides the drop category.
        /// </summary>
        public virtual List<ItemInfo> ForceDrops { get { return null; } }

        public override Vector3 ChildAttachmentPosition
        {
            get { return Position + BarrierOffset; }
        }

        protected Vector2 DamageDisplayOffset
        {
            // Friendly characters place damage numbers at the player hurt offset; others place
            // them 16 units above the position.
            get { return IsFriendly ? PlayerSettings.HURT_PLAYER_DAMAGE_OFFSET : new Vector2(0f, -16f); }
        }

        public virtual Vector2 DamageDisplayPosition2D
        {
            get { return Position2D + DamageDisplayOffset; }
        }

        /// <summary>
        /// Colour of the running colour effect; transparent when none runs.
        /// </summary>
        public Color ActiveColorEffect
        {
            get
            {
                // Example of a fading tint: alpha 255 at step 0.25 gives alpha 191, while a held
                // tint keeps 255 until the step reaches 1.
                if (colorFXStep >= 1f)
                    return Color.Transparent;
                float alpha = colorFXFade ? 1f - colorFXStep : 1f;
                return new Color(colorFX.R, colorFX.G, colorFX.B, (int)(colorFX.A * alpha));
            }
        }

        #endregion

        #region Life cycle

        public override void Init()
        {
            base.Init();
            // Sets up a pool with one instance of the barrier template for this character's size,
            // which AddBarrier spawns from.
            GameObjectPoolManager.Singleton.AddPool(Barrier.PROJECT_TEMPLATES[(int)BarrierSize], 1);
        }

        public override void Reset()
        {
            base.Reset();
            HP = MaxHP;
            dead = false;
            shouldBeDead = false;
            damageDoneLocally = false;
            lastPlayerDamageFrom = 255;
            lastHitOwner = null;
            localTimer = 0f;
            groundAirTimer = 0f;
            displayHPWithAnalyser = true;
            StopColorFX();
            auraFXTimer = -1f;
            // KillAllBarriers clears hasHookableBarrier, so it must run before the flag is taken
            // from BarrierEnabledAtStart.
            KillAllBarriers();
            hasHookableBarrier = BarrierEnabledAtStart;
            if (hasHookableBarrier)
                AddHookableBarrier();
        }

        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateDead));
        }

        public override void Tick(float deltaTime)
        {
            TickColorFX(deltaTime);
            if (auraFXTimer >= 0f)
                auraFXTimer -= deltaTime;

            if (ActiveBarrier != null)
            {
                // A barrier that was deactivated or linked to another object is forgotten without
                // being touched; otherwise it follows the attachment point, the position plus
                // BarrierOffset.
                if (!ActiveBarrier.Active || ActiveBarrier.Link != this)
                    ActiveBarrier = null;
                else
                    ActiveBarrier.Position = ChildAttachmentPosition;
            }

            base.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();
            if (!Animator.Visible)
                return;

            Vector2 auraOffset;
            Color auraColor1, auraColor2, auraOverlay;
            // The aura draws two tinted copies shifted in opposite directions along the angle,
            // then a half-strength overlay of the first colour on the sprite itself.
            if (GetAuraFXFrameData(out auraOffset, out auraColor1, out auraColor2, out auraOverlay))
            {
                Animator.Render(Animator.Position2D - auraOffset, GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, Animator.HorizontalFlipped, Animator.VerticalFlipped, auraColor1);
                Animator.Render(Animator.Position2D + auraOffset, GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, Animator.HorizontalFlipped, Animator.VerticalFlipped, auraColor2);
                Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, auraOverlay);
            }

            if (ActiveColorEffect.A != 0)
                Animator.Render(GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, ActiveColorEffect);
        }

        #endregion

        #region Damage

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // Rejects hits the base refuses, hits whose DamageID was already handled, and hits on
            // a character that is dying, dead or not vulnerable; a rejected hit is not marked as
            // processed.
            if (!base.DoDamage(hurtFrom, dmg) || HitAlreadyProcessed(dmg.DamageID) || IsDying || IsDead || !IsVulnerable)
                return false;
            // Marked before the barrier check, so a deflected hit is never applied again either.
            AddHitToProcessed(dmg.DamageID);

            // Only hits with raw damage go to the barrier; a hit with zero raw damage passes on to
            // the steps below.
            if (ActiveBarrier != null && dmg.RawDamage > 0)
            {
                DeflectDamage(hurtFrom, dmg, GetVulnerabilityBox());
                return false;
            }

            // Example: RawDamage 10 with RawResistance 0.25 gives 7.5, truncated to 7; with TempHP
            // 3, the temporary health drops to 0 and HP loses 4. A resistance above 1 would give a
            // negative value, which is clamped to 0, and HP never drops under 0.
            int effectiveDamage = (int)Math.Max(0f, dmg.RawDamage * (1f - RawResistance));
            int absorbed = Math.Min(TempHP, effectiveDamage);
            TempHP -= absorbed;
            HP = Math.Max(0, HP - (effectiveDamage - absorbed));

            // The last hitter is kept for the loot; only a player owner updates the stored player
            // ID and whether the damage was done locally.
            lastHitOwner = dmg.Owner;
            Player player = dmg.Owner as Player;
            if (player != null && player.PlayerInfo != null)
            {
                lastPlayerDamageFrom = player.PlayerInfo.PlayerID;
                damageDoneLocally = player.PlayerInfo.IsLocalPlayer;
            }

            if ((dmg.DamageProperties & DamageFlag.Shock) != 0)
                Shock();

            // The sound, the hurt feedback and the DidDamage message to the source follow every
            // accepted hit, even one whose effective damage is 0.
            PlayHurtSound(dmg);
            DoHurt(dmg, effectiveDamage);
            SendMessage(hurtFrom, (int)MessageType.DidDamage, new DamageExtraInfo(dmg, this));

            // Characters that do not go straight to death only get shouldBeDead set here, for a
            // subclass to act on; GoToDeadState clears the flag.
            if (HP <= 0)
            {
                if (GoDirectlyToDeath)
                    GoToDeadState();
                else
                    shouldBeDead = true;
            }
            return true;
        }

        /// <summary>
        /// Shows a hit that went through: the flash, the turn towards the attacker and the number.
        /// </summary>
        protected virtual void DoHurt(DamageInfo dmg, int effectiveDamage)
        {
            // A white flash at full alpha that fades over 0.1 s; a hit with 0 effective damage
            // shows neither the flash nor a number.
            if (FlashOnHurt && effectiveDamage > 0)
                ApplyColorFX(Color.White, 255, HURT_FLASH_DURATION, true);

            if (FlipToDamageOnHurt && dmg.Owner != null && Animator != null)
                Animator.HorizontalFlipped = dmg.Owner.Position.X < Position.X;

            if (effectiveDamage > 0 && Scene2d.Active != null && Scene2d.Active.DmgDisplay != null)
            {
                bool critical = (dmg.DamageProperties & DamageFlag.CriticalHit) != 0;
                // A friendly character's number uses its own player ID and the player hurt
                // colours; others use the ID of the player who hit last.
                if (IsFriendly)
                    Scene2d.Active.DmgDisplay.Add(8, ObjectPlayerID, critical, 1f, DamageDisplayPosition2D, effectiveDamage, PlayerSettings.HURT_PLAYER_DAMAGE_COLOR, PlayerSettings.HURT_PLAYER_DAMAGE_OUTLINE);
                else
                    Scene2d.Active.DmgDisplay.Add(8, lastPlayerDamageFrom, critical, 1f, DamageDisplayPosition2D, effectiveDamage, PlayerSettings.HURT_ENEMY_DAMAGE_COLOR, PlayerSettings.HURT_ENEMY_DAMAGE_OUTLINE);
            }
        }

        protected virtual void PlayHurtSound(DamageInfo dmg)
        {
            // Only projectile hits on a character that is on screen make this sound.
            if (IsVisibleOnScreen && (dmg.DamageProperties & DamageFlag.Projectile) != 0)
                AudioManager.Singleton.PlaySound((int)SndID.HeroBulletHitEnemy, -1);
        }

        /// <summary>
        /// Called when a shock hit lands.
        /// </summary>
        public virtual void Shock()
        {
        }

        public virtual DamageInfo GetShootDmg()
        {
            return new DamageInfo(this, 0f);
        }

        /// <summary>
        /// Shoots a projectile from the offset, mirrored with the facing, at the speed as given.
        /// </summary>
        public virtual Projectile Shoot(Vector3 offset, Vector3 speed, ProjectileSettingType projectileSetting, DamageInfo dmg = null)
        {
            if (dmg == null)
                dmg = GetShootDmg();
            // The offset goes through ParisMath.InvertFacing with the facing, while the speed is
            // passed on unchanged, so the caller gives its direction.
            return Projectile.Spawn(this, Position + ParisMath.InvertFacing(offset, IsFacingRight), speed, dmg, projectileSetting);
        }

        #endregion

        #region Contact damage

        /// <summary>
        /// Hurts whoever touches the zone (relative to the position, flipped with the facing).
        /// </summary>
        protected void StartZoneDamage(Rectangle zone, DamageInfo dmg)
        {
            // The zone stays armed until StopZoneDamage; damage is only dealt when
            // ProcessZoneDamage or ProcessSingleZoneDamage is called.
            damageZone = zone;
            zoneDamageInfo = dmg;
        }

        protected void StopZoneDamage()
        {
            zoneDamageInfo = null;
        }

        protected int GetZoneDamageID()
        {
            // int.MinValue when no zone damage is armed.
            return zoneDamageInfo != null ? zoneDamageInfo.DamageID : int.MinValue;
        }

        protected virtual Rectangle GetDamageZone(bool facingRight, Vector3 position)
        {
            // The local zone is flipped when facing left, then moved to the position.
            return ParisMath.OffsetExt(ParisMath.Flip(damageZone, !facingRight), position);
        }

        protected virtual void ProcessZoneDamage()
        {
            ProcessSingleZoneDamage(GetDamageZone(IsFacingRight, Position));
        }

        /// <summary>
        /// Hurts each player whose body is in the zone, given in world space.
        /// </summary>
        protected void ProcessSingleZoneDamage(Rectangle zone)
        {
            PlayerSpawner spawner = Scene2d.Active != null ? Scene2d.Active.PlayerSpawner as PlayerSpawner : null;
            // Nothing happens while disarmed, for an empty zone, or when the scene has no player
            // spawner or player list.
            if (zoneDamageInfo == null || zone.IsEmpty || spawner == null || spawner.Players == null)
                return;

            foreach (Player player in spawner.Players)
            {
                // The same DamageInfo, and so the same DamageID, is used for every player and
                // frame; whether a repeated hit lands is up to player.DoDamage. Each hit that
                // lands sends MESSAGE_DOING_DAMAGE to this character itself.
                if (player != null && player.Active && zone.Intersects(player.GetVulnerabilityBox()) && player.DoDamage(this, zoneDamageInfo))
                    SendMessage(this, GameObject2d.MESSAGE_DOING_DAMAGE, new DamageExtraInfo(zoneDamageInfo, player));
            }
        }

        #endregion

        #region Colour and aura effects

        /// <summary>
        /// Tints the character with the colour for the duration, fading out or held.
        /// </summary>
        public void ApplyColorFX(Color color, int alpha, float duration, bool fade)
        {
            colorFX = new Color(color.R, color.G, color.B, alpha);
            colorFXDuration = duration;
            colorFXFade = fade;
            // A zero or negative duration sets the step straight to 1, so nothing is drawn.
            colorFXStep = duration > 0f ? 0f : 1f;
        }

        protected void TickColorFX(float deltaTime)
        {
            if (colorFXStep < 1f)
                colorFXStep = colorFXDuration > 0f ? Math.Min(1f, colorFXStep + deltaTime / colorFXDuration) : 1f;
        }

        protected void StopColorFX()
        {
            colorFXStep = 1f;
        }

        /// <summary>
        /// Starts an aura: two tinted copies drifting apart along the angle, for the frames.
        /// </summary>
        protected void ApplyAuraFX(int frames, Color color1, Color color2, float angle = 0f)
        {
            // Frames are turned into seconds at 60 per second, and the countdown starts from the
            // full length.
            auraFXDuration = frames * FRAME_DURATION;
            auraFXTimer = auraFXDuration;
            auraFXColor1 = color1;
            auraFXColor2 = color2;
            auraFXAngle = angle;
        }

        /// <summary>
        /// The aura of this frame: the offset of the copies, their colours and the overlay.
        /// False when no aura runs.
        /// </summary>
        public bool GetAuraFXFrameData(out Vector2 offset, out Color color1, out Color color2, out Color overlay)
        {
            if (auraFXTimer < 0f || auraFXDuration <= 0f)
            {
                offset = Vector2.Zero;
                color1 = color2 = overlay = Color.Transparent;
                return false;
            }

            // left falls from 1 to 0 over the aura. Example halfway: left 0.5 gives a distance of
            // 3 * 0.5 + 1 = 2.5, a copy alpha of 127 and an overlay alpha of 64.
            float left = auraFXTimer / auraFXDuration;
            float distance = AURA_FX_DISTANCE * (1f - left) + 1f;
            // The angle is in radians; Render adds this offset for one copy and subtracts it for
            // the other.
            offset = new Vector2((float)Math.Cos(auraFXAngle), (float)Math.Sin(auraFXAngle)) * distance;
            color1 = new Color(auraFXColor1.R, auraFXColor1.G, auraFXColor1.B, (int)(255 * left));
            color2 = new Color(auraFXColor2.R, auraFXColor2.G, auraFXColor2.B, (int)(255 * left));
            overlay = new Color(auraFXColor1.R, auraFXColor1.G, auraFXColor1.B, (int)(128 * left));
            return true;
        }

        #endregion

        #region Barriers

        protected void AddHookableBarrier()
        {
            // Any barrier, hookable or not, is removed first.
            KillAllBarriers();
            AddBarrier(true);
        }

        /// <summary>
        /// Shields the character with a barrier the hook cannot pop, unless it has one already.
        /// </summary>
        public void AddSpellBarrier()
        {
            if (ActiveBarrier == null)
                AddBarrier(false);
        }

        public void RemoveSpellBarrier()
        {
            // Only a barrier the hook cannot pop is removed, so a hookable barrier survives.
            if (ActiveBarrier != null && !ActiveBarrier.VulnerableToHook)
                KillAllBarriers();
        }

        public void KillAllBarriers()
        {
            if (ActiveBarrier != null)
            {
                Barrier barrier = ActiveBarrier;
                // The reference is cleared before Deactivate, and the barrier is only deactivated
                // while it is still linked to this character.
                ActiveBarrier = null;
                if (barrier.Link == this)
                    barrier.Deactivate();
            }
            hasHookableBarrier = false;
        }

        private void AddBarrier(bool hookable)
        {
            Barrier barrier = GameObjectPoolManager.Singleton.SpawnObject(Barrier.PROJECT_TEMPLATES[(int)BarrierSize], ChildAttachmentPosition, false, false) as Barrier;
            // With no barrier left in the pool, the character stays unshielded.
            if (barrier == null)
                return;
            barrier.Link = this;
            barrier.VulnerableToHook = hookable;
            barrier.Show();
            // A spell barrier has its body disabled; a hookable one keeps its body.
            if (!hookable && barrier.BodyComponent != null)
                barrier.BodyComponent.Enabled = false;
            ActiveBarrier = barrier;
        }

        #endregion

        #region Ground

        /// <summary>
        /// Counts the time spent off the ground. While falling, only a landing (moving down onto
        /// a floor) counts as ground.
        /// </summary>
        protected void UpdateGroundDetection(float deltaTime, bool falling)
        {
            if (BodyComponent == null)
                return;
            // A negative Y playfield collision is taken as the floor. While falling, upward speed
            // (negative Y) does not count, so touching a floor while rising keeps the timer
            // running.
            bool onGround = BodyComponent.PlayfieldCollision.Y < 0 && (!falling || BodyComponent.Displacement.Speed.Y >= 0);
            // The timer is 0 on the ground and otherwise grows by deltaTime on each call.
            groundAirTimer = onGround ? 0f : groundAirTimer + deltaTime;
        }

        #endregion

        #region Walk

        /// <summary>
        /// Sets the horizontal walk: the acceleration as given and the top speed towards the
        /// facing, and the current speed too when one is given. Vertical motion is left alone.
        /// </summary>
        protected void SetWalkSpeed(float acceleration, float maxSpeed, float? speed = null)
        {
            if (BodyComponent == null)
                return;
            // Example: facing left with maxSpeed 100 sets the top speed to -100; the acceleration
            // is stored as given, with no sign applied.
            float direction = IsFacingRight ? 1f : -1f;
            Vector3 displacement = BodyComponent.Displacement.Acceleration;
            BodyComponent.Displacement.Acceleration = new Vector3(acceleration, displacement.Y, displacement.Z);
            displacement = BodyComponent.Displacement.MaxSpeed;
            BodyComponent.Displacement.MaxSpeed = new Vector3(maxSpeed * direction, displacement.Y, displacement.Z);
            if (speed.HasValue)
            {
                displacement = BodyComponent.Displacement.Speed;
                BodyComponent.Displacement.Speed = new Vector3(speed.Value * direction, displacement.Y, displacement.Z);
            }
        }

        #endregion

        #region Death

        /// <summary>
        /// Kills the character at once.
        /// </summary>
        public void Kill()
        {
            // Sets HP to 0 and enters the Dead state; a character already dying or dead only has
            // its HP zeroed.
            HP = 0;
            GoToDeadState();
        }

        protected virtual void GoToDeadState(bool noMatterWhat = false)
        {
            // A call while dying or dead is ignored unless noMatterWhat is set.
            if (!noMatterWhat && (IsDying || IsDead))
                return;
            shouldBeDead = false;
            fsm.ChangeState((byte)States.Dead);
        }

        protected virtual void PlayDeathSound()
        {
            if (DeathSnd == null || DeathSnd.Count == 0)
                return;
            // One DeathSnd entry is picked with ParisMath.GetRandom over the indices 0 to Count -
            // 1.
            AudioManager.Singleton.PlaySound((int)DeathSnd[ParisMath.GetRandom(0, DeathSnd.Count - 1)].Snd, -1);
        }

        public virtual Vector3 GetDropPosition()
        {
            return Position + DropOffset;
        }

        public virtual float GetDropSpeedRatio()
        {
            return 1f;
        }

        /// <summary>
        /// Drops the loot of the drop category for the player who hit last.
        /// </summary>
        public virtual void DropLoot()
        {
            Player player = lastHitOwner as Player;
            // Nothing drops with no drop category and no forced drops; otherwise the last hitter's
            // status is passed if it was a player, else null.
            if (DropCategory == DropCategoryType.None && ForceDrops == null)
                return;
            DropManager.Singleton.DropAllItems(DropManager.Singleton.PickupItemSpawner, this, GetDropPosition(), player != null ? player.Status : null, DropCategory, ForceDrops, GetDropSpeedRatio());
        }

        public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
        }

        public virtual void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // Order of the death: timer reset and HP display off, contact damage and
                    // barriers stopped, then the sound, the loot and a screen shake when visible.
                    localTimer = 0f;
                    displayHPWithAnalyser = false;
                    StopZoneDamage();
                    KillAllBarriers();
                    PlayDeathSound();
                    DropLoot();
                    if (ShakeScreenOnDeath && IsVisibleOnScreen)
                        Scene2d.Active.ApplyGeneralCameraShake(new Vector2(2f, 2f), 0.2f);
                    // Characters that play a death animation stay visible here even when
                    // DisapearOnDeath is set.
                    if (!AnimateOnDeath && DisapearOnDeath)
                        Animator.Visible = false;
                    if (BodyComponent != null)
                    {
                        // A body that falls and does not disappear takes the player gravity; any
                        // other body is stopped where it is.
                        if (FallOnDeath && !DisapearOnDeath)
                        {
                            BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
                            BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
                        }
                        else
                        {
                            BodyComponent.Displacement.Speed = Vector3.Zero;
                        }
                    }
                    break;
                case FSM.StateStep.Update:
                    localTimer += deltaTime;
                    // Without a death animation the death is over on the first update; with one,
                    // it is over once the animator finishes. IsDead is true from then on.
                    if (!dead && (!AnimateOnDeath || Animator.Finished))
                        dead = true;
                    break;
            }
        }

        #endregion
    }
}
