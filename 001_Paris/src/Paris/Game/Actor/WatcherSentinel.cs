/*
 * Runs a stationary sentinel enemy that watches for players and fires aimed projectiles at them.
 * It is drawn from three animators: the body, plus separate mouth and eye layers that load the
 * same animation set and are positioned and ticked together. Idle searches within DetectRadius
 * and, on a find, enters Alert. Alert bobs the sentinel, turns the eye toward the player and
 * counts down shootTimer while a player is within AlertRadius; otherwise it counts toward
 * AlertCooldown and returns to Idle. Shoot plays a pre-shot mouth animation, fires one projectile
 * when it ends, then goes back to Alert with shootTimer reloaded to ShootCooldown.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Xna = Microsoft.Xna.Framework;
using Paris.Engine.Physic;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Game.Data;
using Paris.AnimationData;
using Paris.Engine.Scene;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    public class WatcherSentinel : Enemy
    {
        /// <summary>
        /// Numbering starts at EnemyStates.Custom so these states follow the base enemy states;
        /// Custom equals Count, leaving room for a subclass to add more.
        /// </summary>
        public enum WatcherStates
        {
            Alert = (int)EnemyStates.Custom,
            Shoot,

            Count,
            Custom = Count
        }

        /// <summary>
        /// Search radius used by Idle; drawn in yellow in the editor.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
        [Category("Class")]
        [Description("How far this enemy can detect the player when in detection mode (not alerted yet).")]
        public float DetectRadius
        {
            get;
            set;
        }

        /// <summary>
        /// Search radius used by Alert instead of DetectRadius; drawn in red in the editor.
        /// </summary>
        [Category("Class")]
        [Description("How far this enemy can detect the player once alerted.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
        public float AlertRadius
        {
            get;
            set;
        }

        /// <summary>
        /// Seconds without a player in AlertRadius before Alert returns to Idle.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
        [Description("Amount of time before the alert wears off, in seconds.")]
        [Category("Class")]
        public float AlertCooldown
        {
            get;
            set;
        }

        /// <summary>
        /// Loaded into shootTimer by Reset and each time Idle detects a player.
        /// </summary>
        [Description("The delay before the first attack")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
        public float InitialDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Loaded into shootTimer on each entry to Shoot. It counts down only in Alert, so it is
        /// the wait after a shot sequence ends.
        /// </summary>
        [Category("Class")]
        [Description("The delay between individual shots, in seconds")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
        public float ShootCooldown
        {
            get;
            set;
        }

        /// <summary>
        /// Init pools this type's BulletData template, and its speed scales each shot.
        /// </summary>
        [Category("Class")]
        [Description("Weapon type for this sentry to fire.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
        public ProjectileSettingType ProjectileType
        {
            get;
            set;
        }

        /// <summary>
        /// Passed to Shoot as the spawn offset; (0,3,0) by default.
        /// </summary>
        [Description("Offset from the enemy of where it should spawn its projectiles from.")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Local)]
        public Xna.Vector3 BulletOffset
        {
            get;
            set;
        }

        /// <summary>
        /// The hover bob computed in Alert and Shoot; zero while Idle.
        /// </summary>
        public override Xna.Vector3 AnimationOffset
        {
            get
            {
                return hoverOffset;
            }
        }

        public WatcherSentinel()
        {
            BulletOffset = new Xna.Vector3(0.0f, 3, 0f);
        }

        /// <summary>
        /// Maps an angle in radians to one of eight 45-degree eye animations. The angle is negated,
        /// wrapped into [0, 2π), scaled to 0–8 and rounded by adding 0.5 and truncating; %8 folds
        /// values near 2π back to 0. Examples: 0 gives index 0 (Eye090), π/2 gives 3π/2 and index 6
        /// (Eye180), -π/4 gives π/4 and index 1 (Eye045). Above 2π the remainder stays negative, so
        /// the index is negative and the default case applies.
        /// </summary>
        private static Sp_sentinel01AnimList GetEyeAttackAnimation(float angle)
        {
            int facing = (int)((-angle + global::System.Math.PI * 2) % (global::System.Math.PI * 2) * 8 / (global::System.Math.PI * 2) + 0.5) % 8;

            switch (facing)
            {
                case 0: return Sp_sentinel01AnimList.SentinelBandeauAttackEye090;
                case 1: return Sp_sentinel01AnimList.SentinelBandeauAttackEye045;
                case 2: return Sp_sentinel01AnimList.SentinelBandeauAttackEye000;
                case 3: return Sp_sentinel01AnimList.SentinelBandeauAttackEye325;
                case 4: return Sp_sentinel01AnimList.SentinelBandeauAttackEye280;
                case 5: return Sp_sentinel01AnimList.SentinelBandeauAttackEye225;
                case 6: return Sp_sentinel01AnimList.SentinelBandeauAttackEye180;
                case 7: return Sp_sentinel01AnimList.SentinelBandeauAttackEye135;
                default: return Sp_sentinel01AnimList.SentinelBandeauAttackEye000;
            }
        }

        public override void Init()
        {
            base.Init();

            // The Sp_sentinel01AnimList values later set on the mouth and eye refer to this shared
            // set.
            mouthAnimator.AnimationSetPath = Animator.AnimationSetPath;
            mouthAnimator.Init();

            eyeAnimator.AnimationSetPath = Animator.AnimationSetPath;
            eyeAnimator.Init();

            // Adds a pool of eight instances of the configured projectile's template.
            GameObjectPoolManager.Singleton.AddPool(BulletData.GetInfo(ProjectileType).Template, 8);
        }

        public override void Reset()
        {
            base.Reset();

            // The sentinel never moves and collides with nothing; only its hover offset changes.
            BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.Speed = BodyComponent.Displacement.Acceleration = Xna.Vector3.Zero;
            BodyComponent.Displacement.Enabled = false;
            BodyComponent.CollideWith = CollisionMask.Null;
            BodyComponent.LinkIgnore = true;

            Animator.CurrentAnimation = (int)Sp_sentinel01AnimList.SentinelBandeauIdle;

            mouthAnimator.Reset();
            // Mouth and eye stay hidden until Alert.
            mouthAnimator.Visible = false;
            eyeAnimator.Reset();
            eyeAnimator.Visible = false;

            hoverTimer = 0.0f;

            // Idle hands over to Alert, so InitialDelay is the wait before the first shot.
            shootTimer = InitialDelay;
            alertCooldownTimer = 0.0f;
        }

        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateAlert));
            fsm.AddState(new FSM.State(StateShoot));
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Hostile_Level_Object;
        }

        public override void Render()
        {
            // Outside the editor, and while the body is visible, all three layers are drawn here
            // at Position + hoverOffset; otherwise base rendering is used.
            if (!ContextManager.Singleton.EditorMode && Animator.Visible)
            {
                mouthAnimator.SetPosition(Position + hoverOffset);
                eyeAnimator.SetPosition(Position + hoverOffset);

                Animator.Render(GetRenderPriority());
                mouthAnimator.Render(GetRenderPriority());
                eyeAnimator.Render(GetRenderPriority());

                Xna.Vector2 auraOffset;
                Xna.Color auraLeftColor, auraRightColor, auraColor;
                // With aura data, each layer is drawn twice more, shifted left and right by
                // auraOffset in the left and right colours, just above the sprite's priority. Each
                // is then drawn once more tinted with auraColor at priority 0. The body's shifted
                // copies are anchored at the eye's position, which was just set equal to the
                // mouth's.
                if (GetAuraFXFrameData(out auraOffset, out auraLeftColor, out auraRightColor, out auraColor))
                {
                    Animator.Render(eyeAnimator.Position2D - auraOffset, GetRenderPriority() + 0.000390625f, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, Animator.HorizontalFlipped, Animator.VerticalFlipped, auraLeftColor);
                    Animator.Render(eyeAnimator.Position2D + auraOffset, GetRenderPriority() + 0.000390625f, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, Animator.HorizontalFlipped, Animator.VerticalFlipped, auraRightColor);
                    mouthAnimator.Render(mouthAnimator.Position2D - auraOffset, GetRenderPriority() + 0.000390625f, mouthAnimator.CurrentAnimation, mouthAnimator.CurrentFrameID, 1, mouthAnimator.HorizontalFlipped, mouthAnimator.VerticalFlipped, auraLeftColor);
                    mouthAnimator.Render(mouthAnimator.Position2D + auraOffset, GetRenderPriority() + 0.000390625f, mouthAnimator.CurrentAnimation, mouthAnimator.CurrentFrameID, 1, mouthAnimator.HorizontalFlipped, mouthAnimator.VerticalFlipped, auraRightColor);
                    eyeAnimator.Render(eyeAnimator.Position2D - auraOffset, GetRenderPriority() + 0.000390625f, eyeAnimator.CurrentAnimation, eyeAnimator.CurrentFrameID, 1, eyeAnimator.HorizontalFlipped, eyeAnimator.VerticalFlipped, auraLeftColor);
                    eyeAnimator.Render(eyeAnimator.Position2D + auraOffset, GetRenderPriority() + 0.000390625f, eyeAnimator.CurrentAnimation, eyeAnimator.CurrentFrameID, 1, eyeAnimator.HorizontalFlipped, eyeAnimator.VerticalFlipped, auraRightColor);

                    Animator.Render(0, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, auraColor);
                    mouthAnimator.Render(0, mouthAnimator.CurrentAnimation, mouthAnimator.CurrentFrameID, 1, auraColor);
                    eyeAnimator.Render(0, eyeAnimator.CurrentAnimation, eyeAnimator.CurrentFrameID, 1, auraColor);
                }

                // A non-transparent ActiveColorEffect is laid over all three layers.
                if (ActiveColorEffect.A != 0)
                {
                    Animator.Render(0, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, ActiveColorEffect);
                    mouthAnimator.Render(0, mouthAnimator.CurrentAnimation, mouthAnimator.CurrentFrameID, 1, ActiveColorEffect);
                    eyeAnimator.Render(0, eyeAnimator.CurrentAnimation, eyeAnimator.CurrentFrameID, 1, ActiveColorEffect);
                }
            }
            else
                base.Render();
        }

        public override void RenderDebug()
        {
            base.RenderDebug();

            mouthAnimator.RenderDebug();
            eyeAnimator.RenderDebug();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // base.Tick still runs when frozen, but the mouth and eye stop advancing. StateShoot
            // waits on mouthAnimator.Finished, so its shot sequence does not progress while the
            // mouth is stopped.
            if (IsFrozen)
                return;

            mouthAnimator.Tick(deltaTime);
            eyeAnimator.Tick(deltaTime);
        }

        public override void RenderEditor()
        {
            base.RenderEditor();

            if (Selected)
            {
                // Shows both search ranges for the selected sentinel.
                Renderer.Singleton.DrawCircle(Position2D, DetectRadius, Xna.Color.Yellow);
                Renderer.Singleton.DrawCircle(Position2D, AlertRadius, Xna.Color.Red);
            }
        }

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    // Entering Idle hides the mouth and eye and cancels the bob.
                    Animator.CurrentAnimation = (int)Sp_sentinel01AnimList.SentinelBandeauIdle;
                    mouthAnimator.Visible = false;
                    eyeAnimator.Visible = false;
                    hoverOffset = Xna.Vector3.Zero;
                    break;
                case FSM.StateStep.Tick:
                    // Alert and Shoot look the player up by this ID, relying on it being the one
                    // found here.
                    TargetPlayerID = EnemyManager.Singleton.FindTargetInRadius(Position2D, DetectRadius, true);
                    if (TargetPlayerID != EnemyManager.INVALID_PLAYER)
                    {
                        hoverTimer = 0.0f;
                        // Restarting hoverTimer begins the bob at its peak (cos 0 = 1, so y offset
                        // +2), and InitialDelay is reloaded for the first shot.
                        shootTimer = InitialDelay;
                        fsm.ChangeState((int)WatcherStates.Alert);
                    }
                    break;
            }
        }

        public void StateAlert(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        Animator.CurrentAnimation = (int)Sp_sentinel01AnimList.SentinelBandeauAttackBody;
                        mouthAnimator.Visible = true;
                        mouthAnimator.CurrentAnimation = (int)Sp_sentinel01AnimList.SentinelBandeauAttackMouthidle;
                        mouthAnimator.Replay();
                        // TargetPlayerID was set by Idle just before the change, so the eye faces
                        // the detected player from the first frame.
                        Player player = EnemyManager.Singleton.GetPlayer(TargetPlayerID);
                        eyeAnimator.Visible = true;
                        eyeAnimator.CurrentAnimation = (int)GetEyeAttackAnimation(ParisMath.Angle(player.Position - Position));
                    }
                    break;
                case FSM.StateStep.Tick:
                    {
                        hoverTimer += deltaTime;
                        // Vertical bob of ±2 units; cos(t*20) repeats every 2π/20 seconds, about
                        // 0.31 s.
                        hoverOffset = Xna.Vector3.UnitY * (float)global::System.Math.Cos(hoverTimer * 20.0f) * 2.0f;

                        TargetPlayerID = EnemyManager.Singleton.FindTargetInRadius(Position2D, AlertRadius, true);
                        if (TargetPlayerID != EnemyManager.INVALID_PLAYER)
                        {
                            Player player = EnemyManager.Singleton.GetPlayer(TargetPlayerID);
                            eyeAnimator.Visible = true;
                            eyeAnimator.CurrentAnimation = (int)GetEyeAttackAnimation(ParisMath.Angle(player.Position - Position));

                            // Counts down only while a player stays in range and fires once below
                            // zero. Example: InitialDelay 1.0 with 0.25 s frames gives 0.75, 0.5,
                            // 0.25, 0.0, -0.25, so the shot starts on the fifth frame.
                            shootTimer -= deltaTime;
                            if (shootTimer < 0.0f)
                            {
                                fsm.ChangeState((int)WatcherStates.Shoot);
                                break;
                            }
                        }
                        else
                        {
                            // This timer is cleared only here and in Reset, not when a player is
                            // found again, so separate out-of-range gaps during one alert add up
                            // toward AlertCooldown.
                            alertCooldownTimer += deltaTime;
                            if (alertCooldownTimer >= AlertCooldown)
                            {
                                alertCooldownTimer = 0.0f;
                                // shootTimer is left as it is, but Idle reloads it on the next
                                // detection.
                                fsm.ChangeState((int)States.Idle);
                            }
                        }
                    }
                    break;
            }
        }

        public void StateShoot(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        // Reloaded here, so the next countdown in Alert lasts ShootCooldown.
                        shootTimer = ShootCooldown;

                        Animator.CurrentAnimation = (int)Sp_sentinel01AnimList.SentinelBandeauAttackBody;
                        mouthAnimator.Visible = true;
                        mouthAnimator.CurrentAnimation = (int)Sp_sentinel01AnimList.SentinelBandeauAttackMouthpreshot;
                        mouthAnimator.Replay();
                        Player player = EnemyManager.Singleton.GetPlayer(TargetPlayerID);
                        eyeAnimator.Visible = true;
                        eyeAnimator.CurrentAnimation = (int)GetEyeAttackAnimation(ParisMath.Angle(player.Position - Position));
                    }
                    break;
                case FSM.StateStep.Tick:
                    {
                        hoverTimer += deltaTime;
                        hoverOffset = Xna.Vector3.UnitY * (float)global::System.Math.Cos(hoverTimer * 20.0f) * 2.0f;

                        // The mouth animation drives a two-step sequence. When pre-shot finishes,
                        // the shot animation starts and one projectile fires; when the shot
                        // animation finishes, the state returns to Alert. Checking the current
                        // animation keeps it to one shot per entry.
                        if (mouthAnimator.Finished)
                        {
                            if (mouthAnimator.CurrentAnimation != (int)Sp_sentinel01AnimList.SentinelBandeauAttackMouthshot)
                            {
                                mouthAnimator.CurrentAnimation = (int)Sp_sentinel01AnimList.SentinelBandeauAttackMouthshot;

                                // Reuses the TargetPlayerID last found in Alert; no new search is
                                // made here.
                                Player player = EnemyManager.Singleton.GetPlayer(TargetPlayerID);

                                Xna.Vector3 toPlayer = Xna.Vector3.Normalize(player.Position - Position);

                                // Takes the unit direction to the player, passes it through
                                // InvertFacing with IsFacingRight and scales it by BulletData
                                // speed. A player straight to the right with speed 200 gives
                                // (200,0,0) before that facing step.
                                Shoot(BulletOffset, ParisMath.InvertFacing(toPlayer, IsFacingRight) * global::Paris.Game.Data.BulletData.GetInfo(ProjectileType).Speed, ProjectileType, null);

                                global::Paris.Engine.Audio.AudioManager.Singleton.PlaySound((int)global::Paris.Game.Data.SndID.Laserbeam);
                            }
                            else
                                fsm.ChangeState((int)WatcherStates.Alert);
                        }
                    }
                    break;
            }
        }

        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            if (stateStep == FSM.StateStep.Init)
            {
                // Stops motion and hides the body, replacing it with an explosion at its collision
                // box centre.
                BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Xna.Vector3.Zero;
                Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                Animator.Visible = false;

                GameFX.Spawn(GameFX.Types.Explosion, BodyComponent.GetCollisionAtWorldPos().Center.ToVector3());
            }
        }

        /// <summary>
        /// Seconds of bobbing in Alert and Shoot; zeroed on detection and in Reset.
        /// </summary>
        private float hoverTimer;
        /// <summary>
        /// Added to the mouth and eye positions in Render and exposed through AnimationOffset.
        /// </summary>
        private Xna.Vector3 hoverOffset;

        /// <summary>
        /// Seconds until the next shot, reloaded from InitialDelay or ShootCooldown.
        /// </summary>
        private float shootTimer;
        private float alertCooldownTimer;

        /// <summary>
        /// Extra layers drawn and ticked alongside the body Animator; the mouth's Finished flag
        /// paces shooting.
        /// </summary>
        private AnimatedObject2d mouthAnimator = new AnimatedObject2d();
        private AnimatedObject2d eyeAnimator = new AnimatedObject2d();
    }
}
