/*
 * A stage hazard that waits, plays a steam-and-animation warning, then shoots a drill along its
 * facing axis until it hits solid tiles, pauses, and pulls it back to where it started. A
 * three-state FSM drives the cycle: Idle counts attackTimer down through the steam, intro and loop
 * warnings; DrillLaunch enables body displacement until a playfield collision stops it;
 * DrillReturn steers the body back to InitialPosition, snaps it there and waits out the outro
 * before going back to Idle. Render draws a beam between the home point and the moving drill, plus
 * a door sprite at home. Freeze suspends the whole Tick for a while. Reset restores the body
 * setup, timers and FSM state, and also runs when the scene is suspended.
 */
using System;
using System.ComponentModel;

using Microsoft.Xna.Framework;

using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Effects;
using Paris.System.FSM;

namespace Paris.Game.Actor.Objects
{
    internal class HazardDrill : Engine.Actor2d, IFreezable
    {
        /// <summary>
        /// Values are cast to byte for the FSM; Reset and the end of the return both go to Idle.
        /// </summary>
        public enum States
        {
            Idle,
            DrillLaunch,
            DrillReturn,
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Path to unhooded animation set for gwarlock")]
        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        public string DrillDoorAnimationSet { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Animation set used when crushing stuff.")]
        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        public string CrushDebrisAnimationSet { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Offset of the beam start from the position of the drill.")]
        public float BeamOffset { get; set; }

        /// <summary>
        /// Seeds attackTimer on Reset (plus InstanceAttackDelay) and again whenever DrillReturn
        /// exits.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Delay between drill attacks.")]
        public float DrillAttackDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Delay between the individual drill attacks.")]
        public float DrillAttackCooldown { get; set; }

        /// <summary>
        /// Steam spawns on the tick attackTimer crosses this value from above, so it plays this
        /// many seconds before the warning animation starts; the constructor defaults it to 0.28.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Time before the drill warning intro to play the steam effect.")]
        public float DrillSteamEffectSpawnTime { get; set; }

        /// <summary>
        /// attackTimer keeps falling below zero during the warning: animation 4 runs from 0 down to
        /// minus this value, then animation 5 takes over.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Time for the drill warning intro to play.")]
        public float DrillWarningIntroDuration { get; set; }

        /// <summary>
        /// Launch happens once attackTimer drops below minus (intro + loop). Example: intro 0.5 and
        /// loop 1 give animation 4 from 0 to -0.5, animation 5 down to -1.5, then launch.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Time for the drill warning loop animation to play.")]
        public float DrillWarningLoopDuration { get; set; }

        /// <summary>
        /// Measured from the moment the drill is back home in DrillReturn; after it the idle
        /// animation resumes and Idle is entered.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Time for the drill attack outro to play.")]
        public float DrillAttackOutroDuration { get; set; }

        /// <summary>
        /// Multiplied by the unit drill direction to give the launch MaxSpeed, so it also carries
        /// the direction's sign.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Speed at which the drill segments should launch out of the boss.")]
        public float DrillLaunchSpeed { get; set; }

        /// <summary>
        /// Applied to both the X and Y acceleration components at launch.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Acceleration when launching the drill segments.")]
        public float DrillLaunchAccel { get; set; }

        /// <summary>
        /// Counted only after the drill has stopped against a wall.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Time to wait after drills impact the wall before returning.")]
        public float DrillImpactDelay { get; set; }

        /// <summary>
        /// Scales the unit vector from the stopped drill back to InitialPosition.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Speed at which the drill segments should return.")]
        public float DrillReturnSpeed { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Acceleration when the drill segments are returning.")]
        public float DrillReturnAccel { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Size of the repeating arm sprites.")]
        public Vector2 DrillArmSpriteSize { get; set; }

        /// <summary>
        /// The door is drawn this far behind the drill's home point, against the drill direction.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Offset of the drill door.")]
        public float DrillDoorOffset { get; set; }

        /// <summary>
        /// Used in Reset to build the attack damage info, which is flagged NoRepel.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class"), Description("Size of the repeating arm sprites.")]
        public float RawDamage { get; set; }

        /// <summary>
        /// Added only to the first countdown after Reset; later cycles use DrillAttackDelay alone,
        /// so this shifts an instance's timing relative to others.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance"), Description("Decides the facing position on start")]
        public float InstanceAttackDelay { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance"), Description("Rotate this object 90 degrees (vertical)")]
        public virtual bool Rotate90
        {
            get { return this.rotate90; }
            set
            {
                this.rotate90 = value;
                // A quarter turn (π/2) turns the horizontal drill vertical.
                this.Animator.Rotation = this.rotate90 ? (float)(Math.PI / 2) : 0;
                // The body may not exist yet when the property is set; Reset applies the rotated
                // rectangle again later.
                if (this.BodyComponent != null)
                {
                    this.BodyComponent.CollisionRect = this.rotate90 ? ParisMath.Rotate90D(this.CollisionBox) : this.CollisionBox;
                }
            }
        }

        /// <summary>
        /// Impact shake, applied within 800 units of the drill when it hits a wall.
        /// </summary>
        private static readonly Vector2 DRILL_HIT_IMPACT_SHAKE_OFFSET = new Vector2(5, 5);
        private static readonly Vector2 DRILL_RETURN_SHAKE_OFFSET = new Vector2(3, 3);
        private const float DRILL_HIT_IMPACT_SHAKE_DURATION = 0.2f;
        private const float DRILL_RETURN_SHAKE_DURATION = 0.06f;

        private bool rotate90;

        /// <summary>
        /// Counts down in Idle and goes negative through the warning phases.
        /// </summary>
        private float attackTimer = 0;
        /// <summary>
        /// Shared by both moving states: in DrillLaunch it means the drill hit a wall, in
        /// DrillReturn that it reached home.
        /// </summary>
        private bool drillStopped = false;
        /// <summary>
        /// Time since the drill got home, compared with DrillAttackOutroDuration.
        /// </summary>
        private float drillStopTimer = 0;
        /// <summary>
        /// Time since the wall hit, compared with DrillImpactDelay.
        /// </summary>
        private float drillImpactTimer = 0;
        private float freezeTimer = 0;
        /// <summary>
        /// Displacement state saved when a freeze starts and restored when it ends.
        /// </summary>
        private bool previousRigidBodyState = false;

        /// <summary>
        /// The beam and door are owned by this actor: set up in Init, reset in Reset, ticked in
        /// Tick and drawn in Render.
        /// </summary>
        private BeamAnimator beam = new BeamAnimator();
        private AnimatedObject2d drillDoorAnim = new AnimatedObject2d();

        public HazardDrill()
        {
            this.DrillSteamEffectSpawnTime = 0.28f;
        }

        public override Vector3 AnimationOffset
        {
            get
            {
                // Shifts the sprite 3 units along the drill direction; the attack and
                // vulnerability boxes get the same shift so they stay aligned with it.
                return base.AnimationOffset + this.GetDrillDirection() * 3;
            }
        }

        public Vector2 RotatedBeamOffset
        {
            get
            {
                // BeamOffset is laid along X and mirrored by facing; when rotated, X and Y are
                // swapped so a (10, 0) offset becomes (0, 10) and runs vertically.
                Vector2 offset = ParisMath.InvertFacing(new Vector2(this.BeamOffset, 0), this.IsFacingRight);
                if (this.Rotate90)
                {
                    float tempx = offset.X;
                    offset.X = offset.Y;
                    offset.Y = tempx;
                }
                return offset;
            }
        }

        public override void Init()
        {
            base.Init();
            // The beam draws its sprites from the drill's own animation set.
            this.beam.SetAnimationPaths(this.AnimationSet);
            this.beam.Init();
            this.drillDoorAnim.AnimationSetPath = this.DrillDoorAnimationSet;
            this.drillDoorAnim.Init();

            // Pools are filled ahead of time; each attack spawns two smoke effects and five debris
            // parts from them.
            GameFX.AllocateFX(GameFX.Types.MachineSmoke, 12);
            GameObjectPoolManager.Singleton.AddPool(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT, 30);
        }

        public override void Reset()
        {
            base.Reset();

            // Reset re-derives rotation and the collision rectangle from the rotate90 flag, so a
            // body created after the property was set still gets the rotated rectangle.
            this.drillDoorAnim.Reset();

            this.Animator.CurrentAnimation = 0;
            this.Animator.Rotation = this.Rotate90 ? (float)(Math.PI / 2) : 0;
            if (this.BodyComponent != null)
            {
                this.BodyComponent.CollisionRect = this.rotate90 ? ParisMath.Rotate90D(this.CollisionBox) : this.CollisionBox;
            }

            this.beam.Reset();
            // Uses beam mid-section animation 1 and keeps it visible.
            this.beam.MidAnimator.CurrentAnimation = 1;
            this.beam.MidAnimator.Visible = true;

            // The body starts colliding with nothing; DrillLaunch turns on collision with solids,
            // and both the wall hit and the return turn it off again.
            this.BodyComponent.LinkIgnore = true;
            this.BodyComponent.CollideWith = 0;
            this.BodyComponent.CollisionType = CollisionMask.SolidObject | CollisionMask.InteractiveField;
            this.BodyComponent.CollideWithTiles = PlayfieldMask.Solid;

            // The drill does not move until DrillLaunch enables displacement.
            this.BodyComponent.Displacement.Enabled = false;
            this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            this.BodyComponent.Displacement.Speed = Vector3.Zero;
            this.BodyComponent.Displacement.Acceleration = Vector3.Zero;

            this.drillStopped = false;
            this.drillStopTimer = 0;
            this.drillImpactTimer = 0;

            // The first attack waits the class delay plus this instance's extra delay.
            this.attackTimer = this.DrillAttackDelay + this.InstanceAttackDelay;

            this.attackBoxDmgInfo = new DamageInfo(this, this.RawDamage, DamageFlag.NoRepel);
            // Damage from this drill uses int.MinValue as its DamageID.
            this.attackBoxDmgInfo.DamageID = int.MinValue;

            // The cycle always restarts in Idle.
            this.fsm.SetState((byte)States.Idle);
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        protected override void AddStates()
        {
            base.AddStates();

            this.fsm.AddState(new FSM.State(StateIdle));
            this.fsm.AddState(new FSM.State(StateDrillLaunch));
            this.fsm.AddState(new FSM.State(StateDrillReturn));
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            // A suspended scene resumes with timers and state restarted rather than in the middle
            // of an attack.
            this.Reset();
        }

        public override void CreateBody()
        {
            base.CreateBody();
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.Enemy;
        }

        public override Rectangle GetAttackBox()
        {
            // Offset by the same 3 units along the drill direction as the sprite.
            return ParisMath.OffsetExt(base.GetAttackBox(), this.GetDrillDirection() * 3);
        }

        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.SolidObject;
        }

        public override Rectangle GetVulnerabilityBox()
        {
            // Built from the base attack box with the same offset, so hits are taken where the
            // drill tip is.
            return ParisMath.OffsetExt(base.GetAttackBox(), this.GetDrillDirection() * 3);
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Hazard;
        }

        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            // Only bodies that collide with interactive fields are checked; a HookShot is
            // deflected and the collision is reported as not handled.
            if (otherBody.Owner != null && (otherBody.CollideWith & CollisionMask.InteractiveField) != 0)
            {
                if (otherBody.Owner is HookShot)
                {
                    HookShot hook = (HookShot)otherBody.Owner;
                    hook.Deflect();
                    return false;
                }
            }

            return base.OnCollision(childBody, otherBody);
        }

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // Each DamageID is handled once; a repeat hit is ignored.
            if (this.HitAlreadyProcessed(dmg.DamageID))
            {
                return false;
            }

            this.AddHitToProcessed(dmg.DamageID);

            // Deflectable projectiles bounce off with a hit effect and shield sound; every path
            // returns false, so the drill is never damaged.
            if (hurtFrom is Projectiles.IDeflectable)
            {
                ((Projectiles.IDeflectable)hurtFrom).Deflect();
                GameFX.Spawn(GameFX.Types.HitSolid, hurtFrom.Position);
                AudioManager.Singleton.PlaySound((int)Data.SndID.HeroBulletsHitShield);
                return false;
            }

            return false;
        }

        public override void Render()
        {
            base.Render();

            // Render beam
            if (!ContextManager.Singleton.EditorMode)
            {
                // The beam spans from the drill's current position to its home point plus the
                // rotated beam offset.
                this.beam.StartPosition = ParisMath.ToVector2(this.Position);
                this.beam.EndPosition = ParisMath.ToVector2(this.InitialPosition) + this.RotatedBeamOffset;
                this.beam.ClipFromStart = false;
                // Beam mid sprites repeat every 32 units.
                this.beam.MidSpacing = 32;
                this.beam.Priority = PrioritySettings.GetRenderPriority(PrioritySettings.Priority.KillShotDetails) + GameRenderPriority.GetRenderPriority(this.GamePriority);

                // When facing right the endpoints are swapped, and the new start is pushed 2 units
                // along X, or along Y when rotated.
                if (this.IsFacingRight)
                {
                    Vector2 tempPos = this.beam.StartPosition;
                    this.beam.StartPosition = this.beam.EndPosition + 2 * (this.rotate90 ? Vector2.UnitY : Vector2.UnitX);
                    this.beam.EndPosition = tempPos;
                }

                this.beam.Render();
            }

            // In the editor the door follows the object; in game it stays at the home point while
            // the drill moves.
            Vector3 drillPosition = ContextManager.Singleton.EditorMode ? this.Position : this.InitialPosition;

            this.drillDoorAnim.SetPosition(drillPosition - this.DrillDoorOffset * this.GetDrillDirection());
            // The rotation checked here comes from the previous Render, because the animator's
            // rotation is copied onto the door only afterwards.
            if (this.drillDoorAnim.Rotation != 0)
            {
                // Rotated doors pick the opposite animation for the facing and are mirrored
                // horizontally.
                this.drillDoorAnim.CurrentAnimation = this.IsFacingRight ? 1 : 0;
                this.drillDoorAnim.HorizontalFlipped = true;
                this.drillDoorAnim.VerticalFlipped = false;
            }
            else
            {
                this.drillDoorAnim.CurrentAnimation = this.IsFacingRight ? 0 : 1;
            }
            this.drillDoorAnim.Rotation = this.Animator.Rotation;
            this.drillDoorAnim.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.Effects) + GameRenderPriority.GetRenderPriority(Engine.GameRenderPriority.GamePriority.Minus1));
        }

        public void Freeze(float duration, bool friendly)
        {
            // Only friendly freezes with a positive duration count.
            if (duration > 0 && friendly)
            {
                // Displacement state is saved only when a freeze starts from unfrozen; a freeze
                // during a freeze just replaces the timer, so the first saved state is the one
                // restored.
                if (this.freezeTimer <= 0 && this.BodyComponent != null)
                {
                    this.previousRigidBodyState = this.BodyComponent.Displacement.Enabled;
                    this.BodyComponent.Displacement.Enabled = false;
                }
                this.freezeTimer = duration;
            }
        }

        public override void Tick(float deltaTime)
        {
            // While frozen, all of Tick is skipped, including base.Tick, the beam and the door.
            if (this.freezeTimer > 0)
            {
                this.freezeTimer -= deltaTime;
                if (this.freezeTimer <= 0)
                {
                    // The tick on which the freeze runs out restores displacement, and its
                    // leftover time is dropped.
                    this.BodyComponent.Displacement.Enabled = this.previousRigidBodyState;
                }
                return;
            }

            base.Tick(deltaTime);
            this.beam.Tick(deltaTime);
            this.drillDoorAnim.Tick(deltaTime);
        }

        public override Rectangle GetSelectionZone()
        {
            // Tiny frames (width 2 or less) become 10x10 so the object can still be picked; frames
            // narrower than 8 grow by 2 on each side, e.g. width 6 becomes 10.
            Rectangle rect = base.Animator.GetCurrentFrameRect(false);
            if (rect.Width <= 2)
            {
                rect.Width = 10;
                rect.Height = 10;
            }
            if (rect.Width < 8)
            {
                rect.Inflate(2, 0);
            }
            // The selection rectangle is rotated to match a vertical drill.
            if (this.rotate90)
            {
                rect = ParisMath.Rotate90D(rect);
            }
            return ParisMath.OffsetExt(rect, this.Position);
        }

        private Vector3 GetDrillDirection()
        {
            // Unit vector along X, mirrored by facing; when rotated the components are swapped so
            // it points along Y. The offsets, launch velocity, smoke and debris all use it.
            Vector3 direction = ParisMath.InvertFacing(new Vector3(1, 0, 0), this.IsFacingRight);
            if (this.Rotate90)
            {
                float tempx = direction.X;
                direction.X = direction.Y;
                direction.Y = tempx;
            }
            return direction;
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Main:
                    {
                        // The previous value lets the steam check detect the crossing, so steam
                        // spawns only once per cycle.
                        float oldAttackTimer = this.attackTimer;
                        this.attackTimer -= deltaTime;

                        //Start warning
                        if (this.attackTimer < -this.DrillWarningIntroDuration - this.DrillWarningLoopDuration)
                        {
                            this.fsm.ChangeState((byte)States.DrillLaunch);
                        }
                        else if (this.attackTimer < -this.DrillWarningIntroDuration)
                        {
                            this.Animator.CurrentAnimation = 5;
                        }
                        else if (this.attackTimer <= 0)
                        {
                            //Drill attack
                            this.Animator.CurrentAnimation = 4;
                        }
                        //Spawn smoke 
                        else if (this.attackTimer <= this.DrillSteamEffectSpawnTime && oldAttackTimer > this.DrillSteamEffectSpawnTime)
                        {
                            // verticalOffset is the direction with X and Y swapped, i.e. across
                            // the drill; the two puffs sit 17 units behind and 16 units to either
                            // side.
                            Vector3 directionVector = this.GetDrillDirection();
                            float rotation = ParisMath.Angle(directionVector);
                            Vector3 verticalOffset = new Vector3(directionVector.Y, directionVector.X, 0);

                            GameFX fxTop = GameFX.Spawn(GameFX.Types.MachineSmoke, this.Position - directionVector * 17 - verticalOffset * 16);
                            fxTop.Animator.Rotation = rotation;
                            fxTop.Animator.VerticalFlipped = this.Rotate90;

                            GameFX fxBottom = GameFX.Spawn(GameFX.Types.MachineSmoke, this.Position - directionVector * 17 + verticalOffset * 16);
                            // The second puff gets an extra quarter turn.
                            fxBottom.Animator.Rotation = rotation + (float)Math.PI / 2;
                            fxBottom.Animator.HorizontalFlipped = this.Rotate90;

                            AudioManager.Singleton.PlaySound((int)Data.SndID.WarningSteam);
                        }
                        break;
                    }
            }
        }

        public void StateDrillLaunch(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        this.drillStopped = false;
                        this.drillImpactTimer = 0;

                        // Colliding with solids is what lets the playfield collision stop the
                        // drill.
                        this.BodyComponent.CollideWith = CollisionMask.Solid;
                        this.BodyComponent.Displacement.Enabled = true;
                        Vector3 directionVector = this.GetDrillDirection() * this.DrillLaunchSpeed;
                        this.BodyComponent.Displacement.MaxSpeed = directionVector;
                        // MaxSpeed holds the direction and sign; the acceleration only sets how
                        // fast that speed is reached.
                        this.BodyComponent.Displacement.Acceleration = new Vector3(this.DrillLaunchAccel, this.DrillLaunchAccel, 0);

                        this.Animator.CurrentAnimation = 2;

                        AudioManager.Singleton.PlaySound((int)Data.SndID.DrillAttack);

                        // The collision manager is told that the body and object changed so the
                        // new masks take effect.
                        Scene2d.Active.CollisionManager.InvalidateRigidBody(this.BodyComponent);
                        Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                        break;
                    }

                case FSM.StateStep.Main:
                    {
                        // Any playfield contact stops the body and turns collision off;
                        // drillStopped makes sure the sound, shake and debris happen once.
                        if (this.BodyComponent.PlayfieldCollision.Length() > 0)
                        {
                            this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                            this.BodyComponent.Displacement.Speed = Vector3.Zero;
                            this.BodyComponent.CollideWith = 0;
                            Scene2d.Active.CollisionManager.InvalidateRigidBody(this.BodyComponent);

                            if (!this.drillStopped)
                            {
                                this.drillStopped = true;
                                this.drillStopTimer = 0;

                                AudioManager.Singleton.PlaySound((int)Data.SndID.DrillSmash);
                                Paris.Engine.Scene.Scene2d.Active.ApplyGeneralCameraShakeInRange(this.Position2D, 800f, DRILL_HIT_IMPACT_SHAKE_OFFSET, DRILL_HIT_IMPACT_SHAKE_DURATION);

                                if (!string.IsNullOrEmpty(this.CrushDebrisAnimationSet))
                                {
                                    for (int i = 0; i < 5; i++)
                                    {
                                        int crushDebris;
                                        // Picks one of five debris frames at random; the default
                                        // case covers any other value.
                                        switch (ParisMath.GetRandom(1, 5))
                                        {
                                            default: crushDebris = 2; break;
                                            case 1: crushDebris = 2; break;
                                            case 2: crushDebris = 4; break;
                                            case 3: crushDebris = 13; break;
                                            case 4: crushDebris = 14; break;
                                            case 5: crushDebris = 15; break;
                                        }

                                        // Debris is spawned 16 units behind the drill position,
                                        // aimed against the drill direction.
                                        BodyPartFX.Spawn(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT, "2d\\Animations\\GameObjects\\Objects\\Breakables\\Breakables", crushDebris, true, 100, 200, this.Position - this.GetDrillDirection() * 16, -ParisMath.Angle(this.GetDrillDirection()), (float)Math.PI, 0f);
                                    }
                                }
                            }
                        }

                        // The return starts once the time since the impact passes
                        // DrillImpactDelay.
                        if (drillStopped)
                        {
                            this.drillImpactTimer += deltaTime;
                            if (this.drillImpactTimer > this.DrillImpactDelay)
                            {
                                this.fsm.ChangeState((byte)States.DrillReturn);
                            }
                        }

                        break;
                    }
            }
        }

        public void StateDrillReturn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        this.drillStopped = false;

                        this.BodyComponent.CollideWith = 0;
                        this.BodyComponent.Displacement.Enabled = true;
                        // Velocity points from the drill back to home, scaled by DrillReturnSpeed;
                        // if it is already home it is zero, since the zero vector cannot be
                        // normalized.
                        this.BodyComponent.Displacement.MaxSpeed = this.InitialPosition != this.Position ? this.DrillReturnSpeed * Vector3.Normalize((this.InitialPosition - this.Position)) : Vector3.Zero;
                        this.BodyComponent.Displacement.Speed = Vector3.Zero;
                        this.BodyComponent.Displacement.Acceleration = new Vector3(this.DrillReturnAccel, 0f, 0f);

                        // Already home: the outro animation starts at once and no movement is
                        // needed.
                        if (this.BodyComponent.Displacement.MaxSpeed == Vector3.Zero)
                        {
                            this.drillStopped = true;
                            this.drillStopTimer = 0f;

                            this.Animator.CurrentAnimation = 3;
                        }

                        // Collision is off during the return; the manager is told that the body
                        // changed.
                        Scene2d.Active.CollisionManager.InvalidateRigidBody(this.BodyComponent);
                        Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                        break;
                    }

                case FSM.StateStep.Main:
                    {
                        Vector3 speed = this.BodyComponent.Displacement.MaxSpeed;
                        Vector3 newPosition = this.Position;
                        Vector3 oldPosition = this.InitialPosition;

                        // If the offset from home has the same sign as the velocity on an axis,
                        // the drill has gone past home on that axis, so that coordinate is snapped
                        // back. Example: home X 100, speed X -5, position X 98 gives sign -1 for
                        // both, so X becomes 100.
                        if (Math.Sign(this.Position.X - oldPosition.X) == Math.Sign(speed.X))
                        {
                            newPosition.X = oldPosition.X;
                        }
                        if (Math.Sign(this.Position.Y - oldPosition.Y) == Math.Sign(speed.Y))
                        {
                            newPosition.Y = oldPosition.Y;
                        }

                        // Within 0.1 units of home the drill is snapped there and stopped, and the
                        // outro animation 3 starts once.
                        if ((newPosition - oldPosition).LengthSquared() < 0.01f)
                        {
                            newPosition = oldPosition;
                            this.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                            this.BodyComponent.Displacement.Speed = Vector3.Zero;

                            if (!this.drillStopped)
                            {
                                this.drillStopped = true;
                                this.drillStopTimer = 0f;

                                this.Animator.CurrentAnimation = 3;
                            }
                        }
                        // The position is written every tick, even when nothing was clamped.
                        this.Position = newPosition;

                        // Once the outro time has passed the idle animation comes back and the FSM
                        // returns to Idle.
                        if (this.drillStopped)
                        {
                            this.drillStopTimer += deltaTime;
                            if (this.drillStopTimer >= this.DrillAttackOutroDuration)
                            {
                                this.Animator.CurrentAnimation = 0;
                            }
                        }

                        if (this.drillStopped && this.drillStopTimer >= this.DrillAttackOutroDuration)
                        {
                            // Done returning
                            this.Animator.CurrentAnimation = 0;
                            this.fsm.ChangeState((byte)States.Idle);
                        }
                        break;
                    }

                case FSM.StateStep.Exit:
                    {
                        // Later cycles wait only the class delay; the instance delay is not added
                        // again.
                        this.attackTimer = this.DrillAttackDelay;
                        break;
                    }
            }
        }
    }
}
