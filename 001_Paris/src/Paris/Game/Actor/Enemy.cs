/*
 * Base behaviour for hostile actors: targeting through a view zone, freeze and stun, a respawn
 * cycle, animated appear and disappear sequences for lockdown groups, a jump arc shared by
 * subclasses, and network sync of its extra fields. Reset puts everything back to defaults and is
 * called again from StateWaitForRespawn to bring a dead enemy back. Tick runs the freeze and stun
 * timers before the inherited Tick and skips that Tick while either is active.
 * freezePreviousRigidBodyState is shared by freeze and stun, and spawnWaveTimer and
 * spawnWaveEffectAnim are shared by StateAppear and StateDisappear. StateJump, StateFall and
 * StateLand step between consecutive state ids starting at JumpState and consecutive animations
 * starting at JumpAnimation.
 */
using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Xna.Framework;
using NLog;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Save;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.System.Networking;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.System;
using Paris.System.FSM;
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Game.Actor
{
/// <summary>
/// Abstract, so a concrete subclass supplies its states and, for jumping, the JumpImpulse,
/// JumpAnimation, JumpState and JumpDistance overrides.
/// </summary>
public abstract class Enemy : Character, IFreezable
    {
        /// <summary>
        /// These values are cast to byte and used as state ids in the same fsm as the inherited
        /// States values such as Idle and Dead.
        /// </summary>
        protected enum EnemyStates
        {
            WaitForRespawn = 2,
            Appear = 3,
            Disappear = 4,
            Count = 5,
            /// <summary>
            /// Count and Custom share the value 5, one past the last state declared here.
            /// </summary>
            Custom = 5
        }

        /// <summary>
        /// Loaded into spawnWaveEffectAnim by Init; StateAppear and StateDisappear play animations
        /// from this set.
        /// </summary>
        public const string SPAWN_WAVE_EFFECT_ANIM = "2d\\Animations\\GameObjects\\FX\\Enemy_Spawning\\Enemy_spawning";

        /// <summary>
        /// StateAppear moves through these in declaration order, advancing each time the current
        /// effect animation finishes.
        /// </summary>
        public enum SpawnWaveTransitionPhase
        {
            Waiting,
            Intro,
            Appear,
            FlashThenAppear
        }

        /// <summary>
        /// Counts down by one per respawn in StateWaitForRespawn. When it reaches zero the next
        /// wait uses SpawnDepletedRespawnTime and the count is refilled to MaxRespawn.
        /// </summary>
        private int respawnsLeft;

        /// <summary>
        /// Seconds of stun left; a positive value means stunned. Tick counts it down only while the
        /// body is enabled, and it is sent in network packets.
        /// </summary>
        private float stunTimer;

        /// <summary>
        /// Seconds of freeze left; a positive value means frozen. StateDead and Reset clear it.
        /// </summary>
        protected float freezeTimer;

        /// <summary>
        /// The Displacement.Enabled value saved when a freeze or stun begins and put back when it
        /// ends. It is saved only when neither effect was already running, so overlapping effects
        /// restore the state from before the first one.
        /// </summary>
        protected bool freezePreviousRigidBodyState;

        /// <summary>
        /// Refilled to FreezeMaxHealth on every Reset.
        /// </summary>
        private float freezeHealth;

        /// <summary>
        /// The tile mask saved at the start of StateJump, while the jump uses its own mask.
        /// StateFall puts it back.
        /// </summary>
        protected PlayfieldMask preJumpPlayfieldMask;

        /// <summary>
        /// Elapsed seconds in the current phase of StateAppear, or since the start of
        /// StateDisappear.
        /// </summary>
        protected float spawnWaveTimer;

        protected SpawnWaveTransitionPhase spawnWaveTransitionPhase;

        /// <summary>
        /// Set from BarrierSize. When true, the effect uses animations 4 to 6 instead of 0 to 2 and
        /// is shifted one unit left.
        /// </summary>
        protected bool spawnWaveEffectSmall;

        /// <summary>
        /// Scales freezeMaxHealth outside the editor; Reset sets it back to 1.
        /// </summary>
        protected float freezeMaxHealthRatio = 1f;

        private float freezeMaxHealth = 200f;

        /// <summary>
        /// Local rectangle with its origin at the actor. The ViewZone property moves it to world
        /// space.
        /// </summary>
        private Rectangle viewZone = Rectangle.Empty;

        /// <summary>
        /// Editor value for the view zone; its setter also replaces viewZone.
        /// </summary>
        protected Rectangle viewDistance = Rectangle.Empty;

        /// <summary>
        /// GameStatsID.Count means no stat. StateDead increments the killer's stat only when this
        /// differs from Count.
        /// </summary>
        private GameStatsID killStat = GameStatsID.Count;

        /// <summary>
        /// Effect drawn around the enemy while it appears or disappears; Render draws it before the
        /// enemy itself.
        /// </summary>
        protected AnimatedObject2d spawnWaveEffectAnim = new AnimatedObject2d();

        #region Misc Properties

        /// <summary>
        /// When true, Reset and every frame of StateAppear turn the sprite toward the target
        /// player, if one is found.
        /// </summary>
        public virtual bool FacePlayerOnStart => false;

        /// <summary>
        /// Raw damage dealt.
        /// </summary>
        [DisplayName("DamageRaw")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Raw damage dealt.")]
        [Category("Class")]
        public float RawDamage { get; set; }


        /// <summary>
        /// False while appearing. Freeze requires this, so an enemy still materializing can't be
        /// frozen.
        /// </summary>
        public override bool IsEmpTarget
        {
            get
            {
                return !fsm.IsInState((byte)EnemyStates.Appear);
            }
        }

        public override bool IsVampirismTarget => true;

        public override GameRenderPriority.GamePriority GamePriority => GameRenderPriority.GamePriority.Enemy;

        #endregion Misc Properties

        #region Public Method

        /// <summary>
        /// 255 in TargetPlayerID means no target; UpdateTarget compares against the same value.
        /// </summary>
        public Enemy()
        {
            FaceRightOnStart = false;
            TargetPlayerID = 255;
            MaxRespawn = 10;
            SpawnDepletedRespawnTime = 60f;
            RespawnTime = 5f;
            RespawnRadius = 48f;
            BodyRawDamage = 10f;
            RawDamage = 10f;
            HasRespawn = true;
        }


        protected bool IsTargetOnRight()
        {
            // Asks EnemyManager which side the current TargetPlayerID is on; Reset and StateAppear
            // flip the sprite from this.
            return EnemyManager.Singleton.PlayerOnRight(this, TargetPlayerID);
        }

        /// <summary>
        /// False when there is no target. Otherwise it tests the target's 2D position against the
        /// world-space ViewZone.
        /// </summary>
        protected bool IsTargetInViewZone()
        {
            var targetPlayer = GetTargetPlayer();
            if (targetPlayer == null)
                return false;

            return ParisMath.Contains(ViewZone, targetPlayer.Position2D);
        }


        /// <summary>
        /// Builds the local zone so that front extends toward positive X and back toward negative
        /// X, from top above the origin to down below it. Example: front 100, back 30, top 20, down
        /// 0 gives X = -30, Y = -20, Width 130, Height 20.
        /// </summary>
        protected void UpdateViewZone(int front, int back, int top, int down)
        {
            var zone = Rectangle.Empty;

            zone.Width = front + back;
            zone.Height = down + top;
            zone.X = -back;
            zone.Y = -top;

            viewZone = zone;
        }

        protected void UpdateViewZone(Rectangle zone)
        {
            // Stores the rectangle as is, with no conversion from front and back.
            viewZone = zone;
        }

        /// <summary>
        /// Looks upward by the body's collision height, or 16 with no body, and nothing downward.
        /// </summary>
        protected void UpdateViewZone(int front, int back)
        {
            var height = BodyComponent?.CollisionRect.Height ?? 16;
            UpdateViewZone(front, back, height, 0);
        }

        /// <summary>
        /// back is front times backratio, truncated: front 100 with the default 0.3 gives back 30.
        /// The height falls back to 24 with no body.
        /// </summary>
        protected void UpdateViewZone(int front, float backratio = 0.3f)
        {
            UpdateViewZone(front, (int)(front * backratio), BodyComponent?.CollisionRect.Height ?? 24, 0);
        }

        /// <summary>
        /// A square centered on the actor. Radius 40 gives X = -40, Y = -40, Width 80, Height 80.
        /// </summary>
        protected void UpdateViewZoneRadius(int radius)
        {
            UpdateViewZone(radius, radius, radius, radius);
        }

        /// <summary>
        /// Needs an additionnal distance to respawn
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Needs an additionnal distance to respawn")]
        public float RespawnRadius { get; set; }

        /// <summary>
        /// Freeze health
        /// </summary>
        [Category("Class")]
        [Description("Freeze health")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float FreezeMaxHealth
        {
            get
            {
                // The editor shows and edits the raw value. In game it is scaled by
                // freezeMaxHealthRatio, so 200 at ratio 0.5 reads as 100.
                return Engine.Context.ContextManager.Singleton.EditorMode ? freezeMaxHealth : freezeMaxHealth*freezeMaxHealthRatio;
            }
            set
            {
                freezeMaxHealth = value;
            }
        }

        /// <summary>
        /// When dead, respawn time
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("When dead, respawn time")]
        [Category("Class")]
        public float RespawnTime { get; set; }

        /// <summary>
        /// When spawns are depleted, wait time
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("When spawns are depleted, wait time")]
        [Category("Class")]
        public float SpawnDepletedRespawnTime { get; set; }

        /// <summary>
        /// Maximum respawn before long wait.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Maximum respawn before long wait.")]
        [Category("Class")]
        public int MaxRespawn { get; set; }

        /// <summary>
        /// Is this enemy considered a small enemy ?
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Is this enemy considered a small enemy ?")]
        public bool IsSmall { get; set; }

        /// <summary>
        /// Raw damage dealt by body.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [DisplayName("DamageRawBody")]
        [Description("Raw damage dealt by body.")]
        public float BodyRawDamage { get; set; }
        
        /// <summary>
        /// If false, this actor won't respawn
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [DisplayName("HasRespawn")]
        [Category("Instance")]
        [Description("If false, this actor won't respawn")]
        public virtual bool HasRespawn { get; set; }

        /// <summary>
        /// Checked by StateLand before shaking the camera on landing.
        /// </summary>
        public virtual bool IsBig => false;
        public virtual bool IsBoss => false;
        public virtual bool IsReadyForBattle => false;
        protected virtual float SpreadForDebrisFX => 2.042035f;

        /// <summary>
        /// Checked by StateDead before shaking the camera on death.
        /// </summary>
        protected virtual bool IsCameraShakingOnDeath => false;
        #endregion

        #region ViewZone

        /// <summary>
        /// World-space view zone used by IsTargetInViewZone and the editor and debug drawing; the
        /// local viewZone is offset by ParisMath.OffsetExt.
        /// </summary>
        public virtual Rectangle ViewZone => ParisMath.OffsetExt(viewZone, this);

        #endregion

        #region Targeting

        /// <summary>
        /// The ID of the targeted player if any.
        /// </summary>
        public byte TargetPlayerID { get; protected set; }
        #endregion

        #region Jump
        /// <summary>
        /// View distance around the enemy.
        /// </summary>
        [Description("View distance around the enemy.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance")]
        public Rectangle ViewDistance
        {
            get { return viewDistance; }
            set
            {
                // Setting ViewDistance replaces any zone built by the integer UpdateViewZone
                // overloads.
                viewDistance = value;
                UpdateViewZone(ViewDistance);
            }
        }

        /// <summary>
        /// Default is no jump impulse. The setter discards values, so a subclass that jumps
        /// overrides both accessors.
        /// </summary>
        public virtual Vector3 JumpImpulse { get { return Vector3.Zero; } set { } }

        /// <summary>
        /// StateJump, StateFall and StateLand use this index plus offsets 0 to 4.
        /// </summary>
        public virtual int JumpAnimation { get { return -1; } set { } }

        /// <summary>
        /// StateJump moves to JumpState + 1 and StateFall to JumpState + 2, so the subclass must
        /// register its fall and land states at those ids.
        /// </summary>
        public virtual byte JumpState { get { return 0; } set { } }

        /// <summary>
        /// Horizontal distance StateJump aims to cover before landing back at its starting Y.
        /// </summary>
        public virtual float JumpDistance { get { return 0f; } set { } }
        #endregion

        #region Freeze management

        public bool IsFrozen => freezeTimer > 0;

        public bool IsStunned => stunTimer > 0;

        #endregion

        #region Network
        /// <summary>
        /// In online play a packet is sent only if the enemy is not about to die and its fsm
        /// changed. The host sends for living enemies within a player's reach. Any peer sends once
        /// the enemy is dead, but only if it dealt the damage locally, so the death is reported by
        /// the peer that caused it.
        /// </summary>
        public override bool ShouldUpdateNetwork
        {
            get
            {
                if (NetworkManagerBase.Singleton != null && NetworkManagerBase.Singleton.CurrentNetState == NetworkSessionState.Playing)
                {
                    var PSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                    return !shouldBeDead && fsm.HasChanged &&
                           ((PSpawner.IsInReach(sectorPos, true) && NetworkManagerBase.Singleton.IsHost && !fsm.IsInState((byte)States.Dead)) ||
                            (fsm.IsInState((byte)States.Dead) && damageDoneLocally));
                }

                // Outside online play the inherited rule applies.
                return base.ShouldUpdateNetwork;
            }
        }

        /// <summary>
        /// Also keeps ticking in horde, trial, supertrial and revenge levels. In other levels it
        /// ticks only while dead or waiting to respawn, so the respawn countdown keeps running.
        /// </summary>
        public override bool ShouldTick
        {
            get
            {
                var playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                return Scene2d.Active.TypeOfLevel==Engine.Scene.Scene2d.LevelType.Horde || 
                    Scene2d.Active.TypeOfLevel == Engine.Scene.Scene2d.LevelType.Trial ||
                    Scene2d.Active.TypeOfLevel == Engine.Scene.Scene2d.LevelType.Supertrial ||
                    Scene2d.Active.TypeOfLevel == Engine.Scene.Scene2d.LevelType.Revenge ||
                    fsm.IsInState((byte)States.Dead) || 
                    fsm.IsInState((byte)EnemyStates.WaitForRespawn);
            }
        }

        /// <summary>
        /// Helper function to pass to the attack zone the constant damage  powers of the enemy.
        /// </summary>
        protected virtual void StartZoneDamage()
        {
            // Arms contact damage over the collision box, using BodyRawDamage rather than
            // RawDamage.
            StartZoneDamage(CollisionBox, new DamageInfo(this, BodyRawDamage));
        }
        #endregion

        #region Common Method

        /// <summary>
        /// Function to override to adjust HP relative to the number of players.
        /// </summary>
        /// <param name="max">Original HP not adjusted</param>
        /// <returns>HP adjusted for multiplayer</returns>
        protected virtual int AdjustMaxHPForMultiplayer(int max)
        {
            // Boosts HP by a per-player-count factor. The index is the player count minus one,
            // capped at the table's last entry: with 3 players and a 2-entry table, index 1 is
            // used. The editor, or no players, leaves max unchanged, and the product is truncated
            // to int.
            var playerManager = PlayerManager.Singleton;

            if (!ContextManager.Singleton.EditorMode && playerManager.Players.Count > 0)
                max = (int)(max * PlayerSettings.ENEMY_MULTIPLAYER_HP_BOOST[Math.Min(playerManager.Players.Count - 1, PlayerSettings.ENEMY_MULTIPLAYER_HP_BOOST.Length - 1)]);
            return max;
        }

        /// <summary>
        /// Uniform method to send a projectile damage.
        /// </summary>
        /// <returns>A DamageInfo packet describing the projectile</returns>
        public override DamageInfo GetShootDmg()
        {
            // Projectiles use RawDamage, while contact damage uses BodyRawDamage.
            return new DamageInfo(this, RawDamage);
        }
        /// <summary>
        /// Gets the type of attack zone is dealt by default.
        /// </summary>
        /// <returns>The default type of the Enemy AttackZone.</returns>
        public override CollisionMask GetAttackBoxType()
        {
            // Enemy attacks use Enemy1, and the enemy is hit through Enemy2; CreateBody and Reset
            // give the body Enemy2 | Enemy3.
            return CollisionMask.Enemy1;
        }

        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.Enemy2;
        }

        public override Rectangle GetAttackBox()
        {
            // A stunned enemy has no attack box.
            if (IsStunned)
                return Rectangle.Empty;
            return base.GetAttackBox();
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Enemy;
        }

        protected virtual bool UpdateTarget(bool thruwall = false)
        {
            // Stores whatever EnemyManager finds and returns true only when it isn't 255; thruwall
            // is passed straight through.
            TargetPlayerID = EnemyManager.Singleton.FindTarget(this, thruwall);
            return TargetPlayerID != 255;
        }

        protected Player GetTargetPlayer()
        {
            // May give null when there is no target, which IsTargetInViewZone checks for.
            return EnemyManager.Singleton.GetPlayer(TargetPlayerID);
        }

        /// <summary>
        /// Used during initialization to override any data in the game which will vary depending on the current game's mode.
        /// </summary>
        public override void Init()
        {
            // The base Init must run first so MaxHP holds the authored value before scaling. The
            // multiplayer boost is applied before the extra-HP percentage from the first player's
            // stats: 100 HP with EnemyExtraHP 50 becomes 150, and the result is truncated.
            base.Init();
            MaxHP = AdjustMaxHPForMultiplayer(MaxHP);
            if (GameInfo.Singleton.PlayerStatuses[0].Stats.EnemyExtraHP != 0)
                MaxHP = (int)(MaxHP * (1 + GameInfo.Singleton.PlayerStatuses[0].Stats.EnemyExtraHP / 100f));
            // The path must be set before spawnWaveEffectAnim.Init so the effect loads the right
            // animation set.
            spawnWaveEffectAnim.AnimationSetPath = SPAWN_WAVE_EFFECT_ANIM;
            spawnWaveEffectAnim.Init();
        }

        /// <summary>
        /// We create a body with the Enemy1 type :
        /// Collide with Player1, and PlayfieldForEnemy.
        /// </summary>
        public override void CreateBody()
        {
            // The body collides only with Player1 and with PlayfieldForEnemy tiles, and exposes
            // Enemy2 | Enemy3 as its own type.
            base.CreateBody();

            if (BodyComponent != null)
            {
                BodyComponent.CollideWith = CollisionMask.Player1;
                BodyComponent.CollisionType = CollisionMask.Enemy2 | CollisionMask.Enemy3;
                BodyComponent.CollideWithTiles = PlayfieldMask.PlayfieldForEnemy;
            }
        }
        #endregion

        #region State Creation

        protected override void AddStates()
        {
            // The base states are added first, then the respawn, appear and disappear states.
            base.AddStates();
            fsm.AddState(StateWaitForRespawn);
            fsm.AddState(StateAppear);
            fsm.AddState(StateDisappear);
        }

        /// <summary>
        /// Put back everything in a default state.
        /// </summary>
        public override void Reset()
        {
            // Runs the base Reset, then forces Idle, which ends WaitForRespawn when called from
            // it.
            base.Reset();
            fsm.SetState((byte)States.Idle);

            if (BodyComponent != null)
            {
                // StateDead sets CollisionType to None, and the jump states change the tile mask
                // and gravity, so all of these are restored here.
                BodyComponent.CollisionType = CollisionMask.Enemy2 | CollisionMask.Enemy3;
                BodyComponent.CollideWithTiles = PlayfieldMask.PlayfieldForEnemy;
                BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;
                BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
                BodyComponent.Reset();
                // Tells the collision manager the body changed after its masks and reset.
                Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
            }

            spawnWaveEffectAnim.Visible = false;

            displayHPWithAnalyser = true;
            TargetPlayerID = 255;
            // Refilled to MaxRespawn; StateWaitForRespawn saves and restores the count around its
            // own call to Reset.
            respawnsLeft = MaxRespawn;
            freezeTimer = 0;
            stunTimer = 0;
            freezeMaxHealthRatio = 1.0f;
            displayHPWithAnalyser = true;
            // Uses FreezeMaxHealth, so the ratio set back to 1 just above applies.
            freezeHealth = FreezeMaxHealth;
            spawnWaveTimer = 0;

            if (FacePlayerOnStart)
            {
                // The sprite is flipped only when a target was found: it faces left unless the
                // target is on the right.
                bool invert = UpdateTarget(true);
                if (invert)
                    Animator.HorizontalFlipped = !IsTargetOnRight();
            }
            // Re-arms contact damage, which death, stun and freeze stop.
            StartZoneDamage();
        }
        #endregion

        #region Activation / Deactivation

        public override void OnGroupActivated()
        {
            base.OnGroupActivated();

            // Only outside the editor and during an EnemyManager lockdown; barriers are cleared
            // first.
            if (!ContextManager.Singleton.EditorMode && EnemyManager.Singleton.IsLockdown)
            {
                KillAllBarriers();

                // Start appear animation if enemy is part of the group
                if (Scene2d.Active.EntityGroup != null && Scene2d.Active.EntityGroup.Members.ContainsKey(Id) && ShouldPlayAppearAnimationOnActivation)
                {
                    fsm.SetState((byte)EnemyStates.Appear);
                }
            }
        }

        /// <summary>
        /// StateDisappear calls base.OnGroupDeactivated only once its effect finishes.
        /// </summary>
        public override bool IsDisappearingDone => !WasActivatedByGroup;

        public virtual bool ShouldPlayAppearAnimationOnActivation => true;

        /// <summary>
        /// In lockdown, an enemy listed in DisappearingGameObjects plays StateDisappear, which
        /// calls the base deactivation when it ends. Any other enemy, or any case outside lockdown,
        /// is deactivated immediately.
        /// </summary>
        public override void OnGroupDeactivated()
        {
            if (!ContextManager.Singleton.EditorMode && EnemyManager.Singleton.IsLockdown)
            {
                KillAllBarriers();

                if (Scene2d.Active.DisappearingGameObjects.Contains(Id))
                    fsm.SetState((byte)EnemyStates.Disappear);
                else
                    base.OnGroupDeactivated();
            }
            else
                base.OnGroupDeactivated();
        }
        #endregion

        #region Suspend
        public override void OnSuspendScene()
        {
            // do default behavior
            base.OnSuspendScene();

            // if is still alive, do nothave to stay visible as
            // we will still check the X position and reset.
            if (HP > 0)
                Reset();

            // if we are dead, remove the object :
            if (HP == 0 && !dead)
            {
                dead = true;    // this is not called in OnSuspendScene so I set dead for the enemy
                Animator.Visible = false;
            }
        }
        #endregion

        #region Graphics Events

        protected override void PlayHurtSound(DamageInfo dmg)
        {
            base.PlayHurtSound(dmg);
            // The extra hit sound plays only when the enemy is visible on screen.
            if (IsVisibleOnScreen)
                AudioManager.Singleton.PlaySound((int)SndID.HeroBulletHitEnemy, -1);
        }
        #endregion

        #region Freeze

        /// <summary>
        /// Needs a positive duration, a living enemy that isn't dying, and IsEmpTarget. Only a
        /// friendly freeze with a body has any effect. The timer is replaced rather than extended,
        /// and any stun is cancelled.
        /// </summary>
        public virtual void Freeze(float duration, bool friendly)
        {
            if (duration > 0 && !IsDead && !IsDying && IsEmpTarget)
            {
                if (BodyComponent != null)
                {
                    if (friendly)
                    {
                        // The body's Displacement is saved only when no freeze or stun is running.
                        // A re-freeze would otherwise save the already disabled state and never
                        // restore movement.
                        if (freezeTimer <= 0 && stunTimer <= 0)
                        {
                            freezePreviousRigidBodyState = BodyComponent.Displacement.Enabled;
                            BodyComponent.Displacement.Enabled = false;
                        }

                        freezeTimer = duration;
                        stunTimer = 0;
                        StopZoneDamage();
                    }
                }
            }
        }

        /// <summary>
        /// Works only while HP is above zero and always forces a network sync. The timer keeps the
        /// longer of the current and new stun: 1.5 s left and a 1.0 s stun stays at 1.5 s.
        /// </summary>
        public void Stun(float duration)
        {
            if (HP > 0)
            {
                ForceNetworkSync = true;
                // Displacement is saved and disabled only if no freeze or stun is running. A stun
                // applied while frozen runs on once the freeze ends, and the stun branch of Tick
                // restores movement then.
                if (duration > 0 && !IsFrozen && !IsStunned)
                {
                    if (BodyComponent != null)
                    {
                        freezePreviousRigidBodyState = BodyComponent.Displacement.Enabled;
                        BodyComponent.Displacement.Enabled = false;
                    }
                }
                stunTimer = Math.Max(stunTimer, duration);
                StopZoneDamage();
            }
        }


        /// <summary>
        /// Freeze takes priority over stun. While either is active the inherited Tick is skipped,
        /// so the enemy's states don't advance.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            if (IsFrozen)
            {
                if (HP > 0)
                {
                    freezeTimer -= deltaTime;
                    // If a stun is still running, movement stays off when the freeze ends; the
                    // stun branch restores it on later ticks.
                    if (freezeTimer <= 0 && !IsStunned)
                    {
                        StartZoneDamage();
                        if (BodyComponent != null)
                            BodyComponent.Displacement.Enabled = freezePreviousRigidBodyState;
                        // The host pushes the end of the freeze to other peers.
                        if (NetworkManagerBase.Singleton.IsHost)
                            ForceNetworkSync = true;
                    }

                    TickColorFX(deltaTime);
                }
                else
                {
                    // An enemy that died while frozen has its timer cleared, movement restored and
                    // its color effect stopped.
                    freezeTimer = 0;
                    BodyComponent.Displacement.Enabled = freezePreviousRigidBodyState;
                    StopColorFX();
                }
            }
            else if (IsStunned)
            {
                if (HP > 0)
                {
                    // The stun doesn't count down while the body is disabled, for example while
                    // waiting to respawn.
                    if (BodyComponent.Enabled)
                        stunTimer -= deltaTime;

                    if (stunTimer <= 0 && !IsFrozen)
                    {
                        StartZoneDamage();
                        if (BodyComponent != null)
                            BodyComponent.Displacement.Enabled = freezePreviousRigidBodyState;
                        if (NetworkManagerBase.Singleton.IsHost)
                            ForceNetworkSync = true;
                    }
                }
                else
                {
                    // An enemy that died while stunned gets its movement back and its stun
                    // cleared.
                    BodyComponent.Displacement.Enabled = freezePreviousRigidBodyState;
                    stunTimer = 0;
                }
            }

            // Contact damage is checked even while frozen or stunned. Stun and freeze both call
            // StopZoneDamage.
            if (!IsDead && HP > 0 && BodyComponent != null && BodyComponent.Enabled)
                ProcessZoneDamage();

            // The base Tick runs only when neither freeze nor stun is active.
            if (!IsFrozen && !IsStunned)
                base.Tick(deltaTime);
        }

        #endregion

        #region Math Utilities

        /// <summary>
        /// Simulates the current vertical motion in 1/60 s steps until the enemy is back at posY
        /// and moving down, then returns the elapsed time. A negative Y speed is the rising part.
        /// StateJump sets Speed and Acceleration before calling this, so the jump impulse is what
        /// gets simulated.
        /// </summary>
        protected float CalculateTimeToLand(float posY)
        {
            float localTimer = 1.0f / 60f;
            float additionnaltime = 0;

            //init vars
            float acceleration = BodyComponent.Displacement.Acceleration.Y;

            float maxSpeed = BodyComponent.Displacement.MaxSpeed.Y;

            float currentSpeed = BodyComponent.Displacement.Speed.Y;

            float currentPosY = Position.Y;

            for (; currentPosY < posY || currentSpeed < 0.0f; )
            {
                // accelerate
                currentSpeed += acceleration * localTimer;
                // clamp to max speed
                if (currentSpeed > maxSpeed)
                    currentSpeed = maxSpeed;

                // calculate distance
                float distance = currentSpeed * localTimer;

                // The last step counts only the fraction needed to reach posY: if a step would
                // move 4 units with 1 left, it adds a quarter of 1/60 s.
                if (currentPosY + distance >= posY && currentSpeed > 0.0f)
                    additionnaltime += ((posY - currentPosY) / distance * localTimer);
                else
                    additionnaltime += localTimer;

                // traveled that distance
                currentPosY += distance;
            }

            return additionnaltime;
        }
        #endregion

        #region Baddie Stuff

        /// <summary>
        /// Respawn is allowed only when the enemy is out of every player's view. The test uses the
        /// camera half-size (Size / Zoom / 2), or half the game screen without a camera, plus
        /// RespawnRadius on each axis.
        /// </summary>
        private bool IsOutsideOfViewToRespawn()
        {
            var playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            foreach (var player in playerSpawner.Players)
            {
                // get info
                var cameraCenter = player.Position2D;
                var position = Position2D;
                // camera size :
                var currentCameraSize = Vector2.Zero;
                if (player.Camera != null)
                {
                    cameraCenter = player.Camera.CenterPos;
                    currentCameraSize = player.Camera.Size / player.Camera.Zoom / 2;
                }
                else
                    currentCameraSize = Constants.GAME_SCREENSIZE / 2;
                
                // point to point distance :
                var pointtopoint= position - cameraCenter;

                // if we are inside the screen with our camera :
                if(Math.Abs(pointtopoint.X) < currentCameraSize.X + RespawnRadius && Math.Abs(pointtopoint.Y)<currentCameraSize.Y + RespawnRadius)
                    return false;
            }
            // No player was close enough; with no players at all this is also true.
            return true;
        }

        #endregion

        #region Network Packets

        /// <summary>
        /// Write the actor packet.
        /// </summary>
        /// <param name="packetWriter">Writer where the actor will write its packet.</param>
        public override void WritePacket(BinaryWriter packetWriter)
        {
            //Warning: Do not change the first byte (facing direction) (see AnimatedObject2d's WritePacket)
            packetWriter.Write(HorizontalFlipped);
            //Warning: Do not add variables between these two
            packetWriter.Write(TargetPlayerID);
            // The inherited fields sit between the target id and the stun data. ReadPacket must
            // read in exactly this order.
            base.WritePacket(packetWriter);
            packetWriter.Write(stunTimer);
            packetWriter.Write(freezePreviousRigidBodyState);
        }

        /// <summary>
        /// Read the packet to apply the states and informations.
        /// </summary>
        /// <param name="packetReader">Actor packet information</param>
        /// <returns>"True" if the packet was read correctly.</returns>
        public override bool ReadPacket(BinaryReader packetReader)
        {
            //Warning: Do not change the first byte (facing direction) (see AnimatedObject2d's ReadPacket)
            HorizontalFlipped = packetReader.ReadBoolean();

            //Warning: Do not add variables between these two
            TargetPlayerID = packetReader.ReadByte();
            // The packet's target id is kept and put back after base.ReadPacket, so the value from
            // this packet is the one that stands.
            byte targetPlayerID = TargetPlayerID;

            bool read = base.ReadPacket(packetReader);
            // On a failed base read, the trailing stun fields are left unread.
            if (!read)
                return false;
            
            TargetPlayerID = targetPlayerID;
            stunTimer = packetReader.ReadSingle();
            freezePreviousRigidBodyState = packetReader.ReadBoolean();

            return read;
        }

        /// <summary>
        /// Check by what the enemy can be changed by the network.
        /// </summary>
        /// <param name="newState">New state of the enemy</param>
        /// <returns>true if the network may change to the new state</returns>
        public override bool CanNetworkChangeToState(byte newState)
        {
            //if dead, only to wait for respawn
            if (fsm.IsInState((byte)States.Dead))
                return newState == (byte)EnemyStates.WaitForRespawn;
            // A dead enemy accepts only WaitForRespawn from the network; every other case uses the
            // inherited rules.
            return base.CanNetworkChangeToState(newState);
        }

        #endregion

        #region Rendering
        public override void Render()
        {
            // Drawn first, at the enemy's own render priority, with the effect's current animation
            // and frame.
            spawnWaveEffectAnim.Render(this.GetRenderPriority(), spawnWaveEffectAnim.CurrentAnimation, spawnWaveEffectAnim.CurrentFrameID);

            base.Render();
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            // In the editor the view zone is drawn only for the selected enemy.
            if (Selected)
                Renderer.Singleton.DrawRectangle(ViewZone, Color.Beige);
        }

        public override void RenderDebug()
        {
            base.RenderDebug();
            // In debug the view zone is drawn for every living on-screen enemy that has one.
            if (!ViewZone.IsEmpty && !IsDead && IsVisibleOnScreen)
                Renderer.Singleton.DrawRectangle(ViewZone, Color.Beige);
        }
        #endregion

        #region Misc Method

        /// <summary>
        /// The card always goes to the first player in the spawner's list; nothing happens without
        /// players.
        /// </summary>
        protected void UnlockHardcoreCard(BountyTypes bountyType)
        {
            PlayerSpawner playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            Player owner = null;
            if (playerSpawner != null && Scene2d.Active != null && playerSpawner.Players.Count > 0)
                owner = playerSpawner.Players[0];
            owner?.Status.UnlockHardcoreCard(bountyType, owner.PersonalHUD);
        }

        /// <summary>
        /// Works only on the first player's save, and only when the reward is still Hidden, so
        /// repeat calls do nothing.
        /// </summary>
        protected void UnlockGhostSiren(RewardType reward)
        {
            PlayerSpawner playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            Player owner = null;
            if (playerSpawner != null && Scene2d.Active != null && playerSpawner.Players.Count > 0)
                owner = playerSpawner.Players[0];
            if (owner != null && owner.CurrentSave != null && owner.CurrentSave.RewardState[(int)reward] == RewardLockState.Hidden)
            {
                // Unlocking marks the save for writing and shows a popup with the reward's name
                // and selected icon.
                owner.CurrentSave.RewardState[(int)reward] = RewardLockState.UnlockedActive;
                owner.CurrentSave.RequestSave = true;
                int iconID = (int)GameInfo.Singleton.Rewards[(int)reward].IconSelected;

                owner.PersonalHUD.AddPopup(GameInfo.Singleton.Rewards[(int)reward].Name, LocID.popupGhostSirenAddedMessage, Vector2.Zero, "2d\\Animations\\GameObjects\\Pickups\\Pickups", iconID);
            }
        }

        #endregion

        #region States

        /// <summary>
        /// The base StateDead runs first for every step; this adds the enemy's own work.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);
            switch (stateStep)
            {
                case FSM.StateStep.Start:

                    // Clears the freeze and the target so nothing carries over into the respawn.
                    freezeTimer = 0;

                    TargetPlayerID = 255;

                    if (BodyComponent != null)
                    {
                        // A collision type of None stops the corpse from blocking anything; Reset
                        // restores Enemy2 | Enemy3.
                        BodyComponent.CollisionType = CollisionMask.None;    // Unstop the object from colliding, which then locks player input after death
                        Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    }
                    if (IsCameraShakingOnDeath && IsVisibleOnScreen)
                        Scene2d.Active.ApplyGeneralCameraShakeInRange(Position2D, 480f, new Vector2(0f, 1.5f), 0.1f);

                    PlayerSpawner playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                    // Only the peer that dealt the damage credits the kill stat, to the player who
                    // last hit the enemy.
                    if (damageDoneLocally && playerSpawner != null && Scene2d.Active != null)
                    {
                        Player killer = playerSpawner.GetPlayerByID(lastPlayerDamageFrom);
                        if (killer != null && killStat != GameStatsID.Count)
                            StatsManagerBase.Singleton.IncrementStat(killer.CurrentSave, (int)killStat, 1f);
                    }
                    if (IsComboTarget)
                        GameInfo.Singleton.ScoringStat[2]++;
                    break;
                case FSM.StateStep.Do:
                    // Enemies with HasRespawn false stay in Dead.
                    if (IsDead && HasRespawn)
                        fsm.ChangeState((byte)EnemyStates.WaitForRespawn);
                    break;
                case FSM.StateStep.End:
                    break;
            }
        }

        /// <summary>
        /// Counts down on the host, then respawns through Reset once the timer ends and no camera
        /// can see the spawn point.
        /// </summary>
        public virtual void StateWaitForRespawn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    displayHPWithAnalyser = false;
                    if (BodyComponent != null)
                        BodyComponent.Enabled = false;
                    // With MaxRespawn 10, the first ten deaths each wait RespawnTime and count
                    // down from 10 to 0. The eleventh waits SpawnDepletedRespawnTime and refills
                    // the count to 10.
                    if (respawnsLeft <= 0)
                    {
                        respawnsLeft = MaxRespawn;
                        localTimer = SpawnDepletedRespawnTime;
                    }
                    else
                    {
                        localTimer = RespawnTime;
                        respawnsLeft--;
                    }
                    // Moves back to the spawn point while the body is disabled.
                    Position = InitialPosition;
                    break;
                case FSM.StateStep.Do:
                    // Only the host counts down and respawns; other peers follow through network
                    // state.
                    if (NetworkManagerBase.Singleton.IsHost)
                    {
                        localTimer -= deltaTime;
                        if (localTimer <= 0 && IsOutsideOfViewToRespawn())
                        {
                            // Reset refills respawnsLeft, so the count is saved before and put
                            // back after to keep depletion working.
                            int left = respawnsLeft;
                            Reset();
                            respawnsLeft = left;
                        }
                    }
                    break;
                case FSM.StateStep.End:
                    // Runs when Reset switches to Idle: the body comes back and contact damage is
                    // re-armed.
                    BodyComponent.Enabled = true;
                    StartZoneDamage();
                    break;
            }
        }

        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Hides the enemy at its spawn point, then plays the effect's intro, appear and flash
        /// animations. The enemy fades in during the last two, and the state changes to Idle when
        /// the flash ends.
        /// </summary>
        public virtual void StateAppear(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    displayHPWithAnalyser = false;
                    BodyComponent.Enabled = false;
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    Animator.Visible = false;
                    Position = InitialPosition;
                    spawnWaveTimer = 0;
                    spawnWaveTransitionPhase = SpawnWaveTransitionPhase.Waiting;
                    KillAllBarriers();
                    break;
                case FSM.StateStep.Do:
                    // The facing is refreshed every frame so the enemy turns toward the target as
                    // it appears.
                    if (FacePlayerOnStart)
                    {
                        bool invert = UpdateTarget(true);
                        if (invert)
                            Animator.HorizontalFlipped = !IsTargetOnRight();
                    }
                    // These are forced off every frame; the Appear and FlashThenAppear phases turn
                    // the sprite back on below.
                    BodyComponent.Enabled = false;
                    Animator.Visible = false;
                    spawnWaveTimer += deltaTime;
                    switch (spawnWaveTransitionPhase)
                    {
                        case SpawnWaveTransitionPhase.Waiting:
                            // The effect is centered on the body's world collision box, or on
                            // Position when there is none.
                            var collision = (BodyComponent != null ? BodyComponent.GetCollisionAtWorldPos() : Rectangle.Empty);
                            spawnWaveEffectSmall = BarrierSize == Barrier.BarrierSizes.Small;
                            spawnWaveEffectAnim.Replay();
                            spawnWaveEffectAnim.SetPosition((collision != Rectangle.Empty ? collision.Center.ToVector3() : Position) + (spawnWaveEffectSmall ? new Vector3(-1, 0, 0) : Vector3.Zero));
                            // Animation 0, or 4 when small, is the intro.
                            spawnWaveEffectAnim.CurrentAnimation = spawnWaveEffectSmall ? 4 : 0;
                            spawnWaveEffectAnim.Visible = true;
                            spawnWaveTransitionPhase = SpawnWaveTransitionPhase.Intro;
                            spawnWaveTimer = 0;
                            break;
                        case SpawnWaveTransitionPhase.Intro:
                            spawnWaveEffectAnim.Tick(deltaTime);
                            if (spawnWaveEffectAnim.Finished)
                            {
                                spawnWaveEffectAnim.Replay();
                                spawnWaveEffectAnim.CurrentAnimation = spawnWaveEffectSmall ? 5 : 1;
                                spawnWaveTransitionPhase = SpawnWaveTransitionPhase.Appear;
                                // The switch to animation 1, or 5, starts a 0.5 s color effect as
                                // the enemy starts to show.
                                ApplyColorFX(new Color(91, 168, 255), 232, 0.5f, true);
                                spawnWaveTimer = 0;
                            }
                            break;
                        case SpawnWaveTransitionPhase.Appear:
                            Animator.Visible = true;
                            Animator.PlaySpeed = 0;
                            // Frozen on its first frame, the enemy fades from alpha 127, reaching
                            // 254 at 0.25 s and staying at the 255 cap after that.
                            Animator.AnimColor = new Color(255, 255, 255, (int)ParisMath.Clamp((spawnWaveTimer / 0.5f) * 255 + 127, 0, 255));
                            spawnWaveEffectAnim.Tick(deltaTime);
                            if (spawnWaveEffectAnim.Finished)
                            {
                                spawnWaveEffectAnim.Replay();
                                spawnWaveEffectAnim.CurrentAnimation = spawnWaveEffectSmall ? 6 : 2;
                                spawnWaveTransitionPhase = SpawnWaveTransitionPhase.FlashThenAppear;
                                ApplyColorFX(new Color(91, 168, 255), 224, 0.1f, true);
                                spawnWaveTimer = 0;
                            }
                            break;
                        case SpawnWaveTransitionPhase.FlashThenAppear:
                            Animator.Visible = true;
                            Animator.PlaySpeed = 1;
                            // The animation now plays while alpha restarts from 0, reaching 127 at
                            // 0.06 s.
                            Animator.AnimColor = new Color(255, 255, 255, (int)((spawnWaveTimer / 0.12f) * 255));
                            spawnWaveEffectAnim.Tick(deltaTime);
                            if (spawnWaveEffectAnim.Finished)
                            {
                                Animator.Visible = true;
                                BodyComponent.Enabled = true;
                                // Leaving the state runs its End step, which restores barriers and
                                // contact damage.
                                fsm.ChangeState((byte)States.Idle);
                            }
                            break;
                    }
                    break;
                case FSM.StateStep.End:
                    // Restores the hookable barrier the enemy starts with, if any, which the Start
                    // step cleared.
                    hasHookableBarrier = BarrierEnabledAtStart;
                    if (hasHookableBarrier)
                        AddHookableBarrier();
                    spawnWaveEffectAnim.Visible = false;
                    Animator.Visible = true;
                    BodyComponent.Enabled = true;
                    StartZoneDamage();
                    break;
            }
        }

        /// <summary>
        /// Flashes white, then at 0.14 s hides the enemy and plays the effect's final animation.
        /// Only when that finishes does it call the base deactivation and go to Idle.
        /// </summary>
        public virtual void StateDisappear(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    displayHPWithAnalyser = false;
                    BodyComponent.Enabled = false;
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    spawnWaveEffectSmall = BarrierSize == Barrier.BarrierSizes.Small;
                    ApplyColorFX(Color.White, 255, 0.28f + 0.14f, false);
                    spawnWaveTimer = 0;
                    KillAllBarriers();
                    break;
                case FSM.StateStep.Do:
                    float before = spawnWaveTimer;
                    spawnWaveTimer += deltaTime;
                    // Comparing the times before and after this frame triggers the swap exactly
                    // once: a frame going from 0.13 s to 0.146 s crosses the 0.14 s mark.
                    if (before < 0.28f / 2 && spawnWaveTimer >= 0.28f / 2)
                    {
                        Animator.Visible = false;
                        StopColorFX();
                        var collision = (BodyComponent != null ? BodyComponent.GetCollisionAtWorldPos() : Rectangle.Empty);
                        spawnWaveEffectAnim.SetPosition((collision != Rectangle.Empty ? collision.Center.ToVector3() : Position) + (spawnWaveEffectSmall ? new Vector3(-1, 0, 0) : Vector3.Zero));
                        spawnWaveEffectAnim.Visible = true;
                        spawnWaveEffectAnim.Replay();
                        // Reuses animation 2, or 6 when small, the same one that ends StateAppear.
                        spawnWaveEffectAnim.CurrentAnimation = spawnWaveEffectSmall ? 6 : 2;
                        spawnWaveEffectAnim.Paused = false;
                    }
                    else if (spawnWaveTimer >= 0.28f / 2)
                    {
                        spawnWaveEffectAnim.Tick(deltaTime);
                        if (spawnWaveEffectAnim.Finished)
                        {
                            // The base deactivation is deferred to here, which is what
                            // IsDisappearingDone waits for.
                            base.OnGroupDeactivated();
                            fsm.ChangeState((byte)States.Idle);
                        }
                    }
                    break;
                case FSM.StateStep.End:
                    spawnWaveEffectAnim.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Animation JumpAnimation is the anticipation and JumpAnimation + 1 the rise. Movement
        /// stays off until the anticipation finishes, then the state hands over to JumpState + 1
        /// once the enemy starts falling.
        /// </summary>
        public virtual void StateJump(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    {
                        // Distance
                        float localX = Position.X + (IsFacingRight ? JumpDistance : -JumpDistance);
                        // Displacement
                        BodyComponent.Displacement.Speed = JumpImpulse;
                        BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL;

                        BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;

                        Animator.CurrentAnimation = JumpAnimation;
                        BodyComponent.Displacement.Enabled = false;

                        // Time to come back down to the current Y under the jump impulse and
                        // gravity.
                        float res = CalculateTimeToLand(Position.Y);

                        float distanceXtopoint = (localX - Position.X);
                        // The X part of MaxSpeed becomes distance over time. A 60-unit
                        // JumpDistance with a 0.5 s flight gives 120, or -120 when facing left.
                        float finalxpos = distanceXtopoint / res;
                        BodyComponent.Displacement.MaxSpeed = new Vector3(finalxpos, BodyComponent.Displacement.MaxSpeed.Y, 0);

                        preJumpPlayfieldMask = BodyComponent.CollideWithTiles;
                        // During the jump the body collides only with these tiles; StateFall
                        // restores the saved mask.
                        BodyComponent.CollideWithTiles = PlayfieldMask.TopPlayfield | PlayfieldMask.PlayfieldForPlayerFocused;
                    }
                    break;
                case FSM.StateStep.Do:
                    switch (Animator.CurrentAnimation - JumpAnimation)
                    {
                        //Anticipation
                        case 0:
                            if (Animator.Finished)
                            {
                                BodyComponent.Displacement.Enabled = true;
                                Animator.CurrentAnimation++;
                            }
                            break;
                        // Upwards
                        case 1:
                            // A positive Y speed means the rise is over and the fall begins.
                            if (BodyComponent.Displacement.Speed.Y > 0)
                                fsm.ChangeState((byte)(JumpState + 1));
                            break;
                    }
                    break;
                case FSM.StateStep.End:
                    // Re-enables movement even if the state is left during the anticipation.
                    BodyComponent.Displacement.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Plays JumpAnimation + 2, then + 3 once that finishes, and moves to JumpState + 2 on
        /// contact with the playfield.
        /// </summary>
        public virtual void StateFall(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    // Fall/Land
                    Animator.CurrentAnimation = JumpAnimation + 2;
                    break;
                case FSM.StateStep.Do:
                    // Again state machine to know if we are landing or falling :
                    if ((Animator.CurrentAnimation - JumpAnimation) == 2 && Animator.Finished)
                    {
                        Animator.CurrentAnimation = JumpAnimation + 3;
                        // The pre-jump tile mask comes back only when the second fall animation
                        // starts; Reset sets PlayfieldForEnemy otherwise.
                        BodyComponent.CollideWithTiles = preJumpPlayfieldMask;
                    }

                    // Wait for collision
                    if (BodyComponent.Displacement.Speed.Y >= 0 && BodyComponent.PlayfieldCollision.Y < 0)
                        fsm.ChangeState((byte)(JumpState + 2));
                    break;
                case FSM.StateStep.End:
                    break;
            }
        }

        public virtual void StateLand(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    // get back into knockback animation
                    Animator.CurrentAnimation = JumpAnimation + 4;

                    // Puts back the gravity limits changed by StateJump.
                    BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
                    BodyComponent.Displacement.Speed = PlayerSettings.GRAVITY_ACCEL;

                    // Only big enemies shake the camera on landing, and only when visible on
                    // screen.
                    if (IsBig && IsVisibleOnScreen)
                        Scene2d.Active.ApplyGeneralCameraShakeInRange(Position2D, 800f, new Vector2(0f, 5f), 0.3f); 
                    break;     
                case FSM.StateStep.Do:
                    // An enemy that ran out of HP during the jump dies on landing; otherwise it
                    // returns to Idle when the landing animation ends.
                    if (HP <= 0)
                        GoToDeadState(false);
                    else if (Animator.Finished)
                        fsm.ChangeState((byte)States.Idle);
                    break;
                case FSM.StateStep.End:
                    break;
            }
        }
        #endregion
    }
}
