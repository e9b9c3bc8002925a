/*
 * Runs a wall-mounted drill hazard as a three-state loop driven by the FSM. Idle counts
 * attackTimer down, plays the warning animations and a one-shot steam puff, then switches to
 * DrillLaunch. DrillLaunch accelerates the body along GetDrillDirection until it touches a solid
 * tile, then shakes the camera, spawns debris and waits DrillImpactDelay. DrillReturn drives the
 * body back to InitialPosition, snaps it home and plays the outro before going back to Idle.
 * Render draws a beam from the current position back to home and a door sprite at home. Freeze
 * pauses Tick for a set time, and DoDamage only deflects attackers.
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
using Paris.Game.Actor.Projectiles;
using Paris.Game.Effects;
using Paris.System.FSM;

namespace Paris.Game.Actor.Objects
{
    /// <summary>
    /// Boss hazard that activates a drill-hook.
    /// </summary>
    class HazardDrill : Actor2d, IFreezable
    {
        // very noisy shake for hitting the ground
        private static readonly Vector2 DRILL_HIT_IMPACT_SHAKE_OFFSET = new Vector2(5f, 5f);
        private const float DRILL_HIT_IMPACT_SHAKE_DURATION = .2f;

        // quiet shake for returning home
        private static readonly Vector2 DRILL_RETURN_SHAKE_OFFSET = new Vector2(3f, 3f);
        private const float DRILL_RETURN_SHAKE_DURATION = .06f;

        /// <summary>
        /// Values are cast to byte for fsm.SetState and fsm.ChangeState; AddStates registers the
        /// state methods in this same order after base.AddStates.
        /// </summary>
        public enum States : int
        {
            Idle,
            DrillLaunch,
            DrillReturn
        }

        /// <summary>
        /// Drawn each frame between the drill's current position and its home; its animation paths
        /// come from AnimationSet in Init.
        /// </summary>
        private BeamAnimator beam = new BeamAnimator();
        /// <summary>
        /// Door sprite drawn at the home position, pulled back DrillDoorOffset units against the
        /// drill direction.
        /// </summary>
        private AnimatedObject2d drillDoorAnim = new AnimatedObject2d();
        private bool rotate90;
        /// <summary>
        /// Counts down in Idle and keeps going below zero through the warning windows. With intro
        /// 0.5 and loop 1.0, the timer plays animation 4 from 0 to -0.5, animation 5 from -0.5 to
        /// -1.5, and launches once it drops below -1.5.
        /// </summary>
        private float attackTimer;

        // whether or not the drill has stopped moving
        private bool drillStopped;
        /// <summary>
        /// Time since the drill settled at home during DrillReturn, compared against
        /// DrillAttackOutroDuration.
        /// </summary>
        private float drillStopTimer;
        /// <summary>
        /// Time since the launched drill first touched a solid tile, compared against
        /// DrillImpactDelay.
        /// </summary>
        private float drillImpactTimer;

        // ray freezing
        private float freezeTimer;
        /// <summary>
        /// Displacement.Enabled as it was when the freeze began, written back when freezeTimer runs
        /// out.
        /// </summary>
        private bool previousRigidBodyState;

        public HazardDrill() : base()
        {
            // Default for DrillSteamEffectSpawnTime; Idle spawns the steam when attackTimer
            // crosses below this value.
            DrillSteamEffectSpawnTime = 0.28f;
        }

        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        [Category("Class"), Description("Path to unhooded animation set for gwarlock")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS)]
        public String DrillDoorAnimationSet { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class"), Description("Animation set used when crushing stuff.")]
        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        public String CrushDebrisAnimationSet { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class"), Description("Offset of the beam start from the position of the drill.")]
        public float BeamOffset { get; set; }

        [Description("Delay between drill attacks."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class")]
        public float DrillAttackDelay { get; set; }

        [Description("Delay between the individual drill attacks."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class")]
        public float DrillAttackCooldown { get; set; }

        [Description("Time before the drill warning intro to play the steam effect."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class")]
        public float DrillSteamEffectSpawnTime { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class"), Description("Time for the drill warning intro to play.")]
        public float DrillWarningIntroDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class"), Description("Time for the drill warning loop animation to play.")]
        public float DrillWarningLoopDuration { get; set; }

        [Description("Time for the drill attack outro to play."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class")]
        public float DrillAttackOutroDuration { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class"), Description("Speed at which the drill segments should launch out of the boss.")]
        public float DrillLaunchSpeed { get; set; }

        [Description("Acceleration when launching the drill segments."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class")]
        public float DrillLaunchAccel { get; set; }

        [Description("Time to wait after drills impact the wall before returning."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class")]
        public float DrillImpactDelay { get; set; }

        [Description("Speed at which the drill segments should return."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class")]
        public float DrillReturnSpeed { get; set; }

        [Description("Acceleration when the drill segments are returning."), GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class")]
        public float DrillReturnAccel { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class"), Description("Size of the repeating arm sprites.")]
        public Vector2 DrillArmSpriteSize { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS), Category("Class"), Description("Offset of the drill door.")]
        public float DrillDoorOffset { get; set; }

        /// <summary>
        /// Used in Reset as the damage amount of attackBoxDmgInfo, flagged as spike damage.
        /// </summary>
        [Category("Class"), Description("Size of the repeating arm sprites.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS)]
        public float RawDamage { get; set; }

        /// <summary>
        /// Added to DrillAttackDelay only for the first attack after Reset; the return state's EXIT
        /// step resets the timer to DrillAttackDelay alone.
        /// </summary>
        [Description("Decides the facing position on start")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE), Category("Instance")]
        public float InstanceAttackDelay { get; set; }

        /// <summary>
        /// The setter updates the animator rotation and the body's collision rect at once; Reset
        /// applies the same two steps again.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE), Category("Instance"), Description("Rotate this object 90 degrees (vertical)")]
        public virtual bool Rotate90 {
            get {
                return rotate90;
            }
            set {
                rotate90 = value;
                Animator.Rotation = rotate90 ? MathHelper.PiOver2 : 0;
                if (BodyComponent != null) {
                    BodyComponent.CollisionRect = rotate90 ? ParisMath.Rotate90D(CollisionBox) : CollisionBox;
                }
            }
        }

        /// <summary>
        /// Shifts the sprite 3 units along the drill direction; GetAttackBox and
        /// GetVulnerabilityBox use the same shift, so the hit boxes line up with the drawn sprite.
        /// </summary>
        public override Vector3 AnimationOffset {
            get {
                return base.AnimationOffset + GetDrillDirection() * 3;
            }
        }

        /// <summary>
        /// Puts BeamOffset on the X axis, with its sign set by facing, then moves it to Y when
        /// rotated. BeamOffset 10 gives (±10, 0), or (0, ±10) when Rotate90 is set.
        /// </summary>
        public Vector2 RotatedBeamOffset {
            get {
                Vector2 output = ParisMath.InvertFacing(new Vector2(BeamOffset, 0), IsFacingRight);

                if(Rotate90) {
                    float tmp = output.X;
                    output.X = output.Y;
                    output.Y = tmp;
                }

                return output;
            }
        }

        /// <summary>
        /// Loads the beam and door animations, and pre-allocates 12 MachineSmoke effects and a pool
        /// of 30 short-lived body-part effects for the steam and debris spawns.
        /// </summary>
        public override void Init()
        {
            base.Init();

            beam.SetAnimationPaths(AnimationSet);
            beam.Init();

            drillDoorAnim.AnimationSetPath = DrillDoorAnimationSet;
            drillDoorAnim.Init();

            GameFX.AllocateFX(GameFX.Types.MachineSmoke, 12);
            GameObjectPoolManager.Singleton.AddPool(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT, 30);
        }


        /// <summary>
        /// Puts the drill back in its waiting setup: rotation and collision rect, beam, inert body,
        /// cleared timers, fresh damage info and the Idle state. OnSuspendScene runs it as well.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            drillDoorAnim.Reset();

            Animator.CurrentAnimation = 0;
            Animator.Rotation = (Rotate90) ? MathHelper.PiOver2 : 0;
            if (BodyComponent != null) {
                BodyComponent.CollisionRect = rotate90 ? ParisMath.Rotate90D(CollisionBox) : CollisionBox;
            }

            // set up the ray
            beam.Reset();
            // The middle segment of the beam uses animation 1 and is repeated between the ends at
            // MidSpacing.
            beam.MidAnimator.CurrentAnimation = 1;
            beam.MidAnimator.Visible = true;

            // set up the body
            BodyComponent.LinkIgnore = true;
            // While idle the body collides with nothing and has displacement off and zeroed.
            // DrillLaunch turns on player collision and movement; SOLID tiles are what stop the
            // launch.
            BodyComponent.CollideWith = CollisionMask.NONE;
            BodyComponent.CollisionType = (CollisionMask.ENEMY_PASSIVE | CollisionMask.FROZEN);
            BodyComponent.CollideWithTiles = PlayfieldMask.SOLID;
            BodyComponent.Displacement.Enabled = false;
            BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.Speed = BodyComponent.Displacement.Acceleration = Vector3.Zero;
            
            // start out at the origin
            drillStopped = false;
            drillStopTimer = 0.0f;
            drillImpactTimer = 0.0f;
            // The first attack waits both the class delay and this instance's extra delay.
            attackTimer = DrillAttackDelay + InstanceAttackDelay;

            // damage box
            attackBoxDmgInfo = new DamageInfo(this, RawDamage, DamageFlag.DAMAGE_FLAG_SPIKE);
            attackBoxDmgInfo.DamageID = int.MinValue;

            fsm.SetState((byte)States.Idle);
        }

        public override void Uninit()
        {
            base.Uninit();
        }

        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateDrillLaunch));
            fsm.AddState(new FSM.State(StateDrillReturn));
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();

            Reset();
        }

        public override void CreateBody()
        {
            base.CreateBody();
        }

        /// <summary>
        /// The attack box is reported as an active enemy hitbox, while the body itself is typed as
        /// passive enemy and frozen.
        /// </summary>
        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.ENEMY_ACTIVE | CollisionMask.HITBOX;
        }

        public override Rectangle GetAttackBox()
        {
            return ParisMath.OffsetExt(base.GetAttackBox(), GetDrillDirection() * 3);
        }

        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.FROZEN;
        }

        public override Rectangle GetVulnerabilityBox()
        {
            // overriden to prevent using the spike damage box - instead uses a custom damage box
            return ParisMath.OffsetExt(base.GetAttackBox(), GetDrillDirection() * 3);
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.GROUP_ENEMY_PASSIVE;
        }

        /// <summary>
        /// A HookShot whose body collides with ENEMY_PASSIVE is deflected and base collision
        /// handling is skipped. Every other contact goes to the base class.
        /// </summary>
        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            // check if the drill hit's the player's hook - in that case deflect the return the return the hook
            if(otherBody.Owner != null && (otherBody.CollideWith & CollisionMask.ENEMY_PASSIVE) != 0 && otherBody.Owner is HookShot) {
                HookShot hook = (HookShot)otherBody.Owner;
                hook.Deflect();
                return false;
            }
            return base.OnCollision(childBody, otherBody);
        }

        /// <summary>
        /// Each DamageID is handled once. An IDeflectable attacker is bounced back with a solid-hit
        /// effect and sound. The method returns false in every case and never calls the base damage
        /// handling.
        /// </summary>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            if(HitAlreadyProcessed(dmg.DamageID)) {
                return false;
            }

            AddHitToProcessed(dmg.DamageID);

            // check if deflectible
            if (hurtFrom is IDeflectable) {
                (hurtFrom as IDeflectable).Deflect();
                GameFX.Spawn(GameFX.Types.HitSolid, hurtFrom.Position);
                AudioManager.Singleton.PlaySound(117);
            }

            return false;
        }
        
        /// <summary>
        /// The beam is drawn only outside editor mode. It spans the current position to home plus
        /// RotatedBeamOffset; when facing right the ends are swapped and the new start is nudged 2
        /// units along X, or along Y when rotated. The door uses Position in the editor and
        /// InitialPosition in game.
        /// </summary>
        public override void Render()
        {
            base.Render();

            if(!ContextManager.Singleton.EditorMode) {
                beam.StartPosition = ParisMath.ToVector2(Position);
                beam.EndPosition = ParisMath.ToVector2(InitialPosition) + RotatedBeamOffset;
                beam.ClipFromStart = false;
                beam.MidSpacing = 32;
                beam.Priority = PrioritySettings.GetRenderPriority(PrioritySettings.Priority.ENEMY) + GameRenderPriority.GetRenderPriority(GamePriority);

                // flip beam start and end if the object is not facing far right
                // render
                if(IsFacingRight) {
                    Vector2 tmp = beam.StartPosition;
                    beam.StartPosition = beam.EndPosition + 2*(!rotate90 ? Vector2.UnitX : Vector2.UnitY);
                    beam.EndPosition = tmp;
                }
                beam.Render();
            }

            Vector3 pos = ContextManager.Singleton.EditorMode ? Position : InitialPosition;
            drillDoorAnim.SetPosition(pos - DrillDoorOffset * GetDrillDirection());
            // This reads the door's rotation before it is copied from Animator below, so it sees
            // the value set on the previous Render.
            if(drillDoorAnim.Rotation != 0) {
                // facing direction is actually flipped compared to usual
                drillDoorAnim.CurrentAnimation = IsFacingRight ? 1 : 0;
                drillDoorAnim.HorizontalFlipped = true;
                drillDoorAnim.VerticalFlipped = false;
            }
            else {
                drillDoorAnim.CurrentAnimation = IsFacingRight ? 0 : 1;
            }
            // Copied after the branch above, so a change to Animator.Rotation reaches the
            // animation choice on the next Render.
            drillDoorAnim.Rotation = Animator.Rotation;
            drillDoorAnim.Render(PrioritySettings.GetRenderPriority(PrioritySettings.Priority.FOREGROUND) + 
                GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.FOURTH));
        }

        /// <summary>
        /// Only a positive duration with friendly set has any effect; non-friendly freezes are
        /// ignored. Displacement state is saved only when not already frozen, so a second freeze
        /// does not overwrite the saved value with false. A new freeze replaces the remaining time
        /// instead of adding to it.
        /// </summary>
        public void Freeze(float duration, bool friendly)
        {
            if(duration > 0)
            {
                if(friendly)
                {
                    // ignore collision and movement
                    if(freezeTimer <= 0 && BodyComponent != null) {
                        previousRigidBodyState = BodyComponent.Displacement.Enabled;
                        BodyComponent.Displacement.Enabled = false;
                    }
                    freezeTimer = duration;
                }
            }
        }

        /// <summary>
        /// While frozen, base.Tick and the beam and door animation ticks are all skipped. On the
        /// frame the timer reaches zero the saved displacement state is restored, and normal
        /// ticking resumes on the next frame.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            // ignore while frozen
            if(freezeTimer > 0) 
            {
                freezeTimer -= deltaTime;
                if(freezeTimer <= 0) {
                    BodyComponent.Displacement.Enabled = previousRigidBodyState;
                }
                return;
            }

            base.Tick(deltaTime);

            beam.Tick(deltaTime);
            drillDoorAnim.Tick(deltaTime);
        }

        /// <summary>
        /// Builds the editor pick area from the current frame rect. A frame 2 or less wide becomes
        /// 10x10. Any width under 8 is grown by 2 on each side, so width 5 becomes 9. The rect is
        /// then rotated if needed and moved to Position.
        /// </summary>
        public override Rectangle GetSelectionZone()
        {
            Rectangle rect = Animator.GetCurrentFrameRect(false);

            if (rect.Width <= 2)
            {
                rect.Width = 10;
                rect.Height = 10;
            }
            if (rect.Width < 8)
            {
                rect.Inflate(2, 0);
            }
            if(rotate90) {
                rect = ParisMath.Rotate90D(rect);
            }
            return ParisMath.OffsetExt(rect, Position);
        }

        // converts a direction vector in the direction the drill points (as opposed to the object's facing direction)
        private Vector3 GetDrillDirection()
        {
            Vector3 output = ParisMath.InvertFacing(new Vector3(1, 0, 0), IsFacingRight);

            if (Rotate90)
            {
                float tmp = output.X;
                output.X = output.Y;
                output.Y = tmp;
            }

            return output;
        }

        /// <summary>
        /// Only the TICK step is handled; Idle has no INIT or EXIT work.
        /// </summary>
        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.TICK:
                    // The previous value lets the steam fire only on the frame the timer crosses
                    // DrillSteamEffectSpawnTime. With 0.28, a step from 0.30 to 0.27 fires it, and
                    // the next frame starts at 0.27, which is not above 0.28.
                    float oldTimer = attackTimer;
                    attackTimer -= deltaTime;

                    // check if the drill should start trying to attack
                    if (attackTimer < -DrillWarningLoopDuration - DrillWarningIntroDuration) {
                        fsm.ChangeState((byte)States.DrillLaunch);
                    }
                    // should play looped animation
                    else if (attackTimer < -DrillWarningIntroDuration) {
                        Animator.CurrentAnimation = 5;
                        // should play intro animation at this point
                    } else if (attackTimer <= 0) {
                        Animator.CurrentAnimation = 4;

                        // will play a steam effect as the drill is about to launch
                    } else if (attackTimer <= DrillSteamEffectSpawnTime && oldTimer > DrillSteamEffectSpawnTime) {
                        Vector3 forward = GetDrillDirection();
                        float angle = ParisMath.Angle(forward);

                        // Swapping the components gives a vector at a right angle to forward for
                        // these axis-aligned directions; (1,0) becomes (0,1). The two puffs sit 17
                        // units behind the drill and 16 units to either side.
                        Vector3 left = new Vector3(forward.Y, forward.X, 0);

                        GameFX left_smoke = GameFX.Spawn(GameFX.Types.MachineSmoke, Position - forward * 17 - left * 16);
                        left_smoke.Animator.Rotation = angle;
                        left_smoke.Animator.VerticalFlipped = Rotate90;

                        GameFX right_smoke = GameFX.Spawn(GameFX.Types.MachineSmoke, Position - forward * 17 + left * 16);
                        right_smoke.Animator.Rotation = angle + MathHelper.PiOver2;
                        right_smoke.Animator.HorizontalFlipped = Rotate90;

                        AudioManager.Singleton.PlaySound(321);
                    }
                    break;
            }
        }

        /// <summary>
        /// Launch runs from INIT until DrillImpactDelay has passed after the first tile contact.
        /// </summary>
        public void StateDrillLaunch(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.INIT:
                    drillStopped = false;
                    drillImpactTimer = 0;

                    // Only during launch does the drill hit players.
                    BodyComponent.CollideWith = CollisionMask.PLAYER;
                    BodyComponent.Displacement.Enabled = true;

                    // Speed is capped along the drill direction. Acceleration is set equal on X
                    // and Y, so whichever axis the drill moves on gets DrillLaunchAccel.
                    Vector3 maxSpeed = DrillLaunchSpeed * GetDrillDirection();

                    BodyComponent.Displacement.MaxSpeed = maxSpeed;
                    BodyComponent.Displacement.Acceleration = new Vector3(DrillLaunchAccel, DrillLaunchAccel, 0);
                    Animator.CurrentAnimation = 2;

                    AudioManager.Singleton.PlaySound(38);

                    // The collision manager is told the body and object changed, since their
                    // collision settings and movement were just altered.
                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    break;
                case FSM.StateStep.TICK:
                    // check for playfield collisions to stop the drill
                    if (BodyComponent.PlayfieldCollision.Length() > 0)
                    {
                        // stop movement and don't collide with anything
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        BodyComponent.Displacement.Speed = Vector3.Zero;
                        BodyComponent.CollideWith = CollisionMask.NONE;
                        Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);

                        if (!drillStopped) {
                            drillStopped = true;
                            drillStopTimer = 0;
                            
                            AudioManager.Singleton.PlaySound(39);
                            Scene2d.Active.ApplyGeneralCameraShakeInRange(Position2D, 800, DRILL_HIT_IMPACT_SHAKE_OFFSET, DRILL_HIT_IMPACT_SHAKE_DURATION);

                            // spawn a few pieces of debris
                            if (!String.IsNullOrEmpty(CrushDebrisAnimationSet)) {
                                // Five debris pieces, each a random frame from the five listed;
                                // any random value outside 2 to 5 falls to index 2.
                                for (int i = 0; i < 5; i++) {
                                    int index;
                                    switch (ParisMath.GetRandom(1, 5)) {
                                        case 1: default: index = 2; break;
                                        case 2: index = 4; break;
                                        case 3: index = 13; break;
                                        case 4: index = 14; break;
                                        case 5: index = 15; break;
                                    }

                                    // Debris spawns 16 units back from the drill position along
                                    // the drill direction.
                                    BodyPartFX.Spawn(BodyPartFX.PROJECT_TEMPLATE_TEMPORARY_SHORT,
                                        "2d\\Animations\\GameObjects\\Objects\\Breakables\\Breakables",
                                        index,
                                        true,
                                        100,
                                        200,
                                        Position - GetDrillDirection() * 16,
                                        -ParisMath.Angle(GetDrillDirection()), MathHelper.Pi);
                                }
                            }
                        }
                    }
                    // The return starts only once the wait strictly exceeds DrillImpactDelay,
                    // counted from the first contact.
                    if (drillStopped) {
                        drillImpactTimer += deltaTime;
                        if (drillImpactTimer > DrillImpactDelay) {
                            fsm.ChangeState((byte)States.DrillReturn);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Return runs from INIT until the drill is home and the outro time has passed.
        /// </summary>
        public void StateDrillReturn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.INIT:
                    drillStopped = false;

                    BodyComponent.CollideWith = CollisionMask.NONE;
                    BodyComponent.Displacement.Enabled = true;
                    // Speed points straight at home. When the drill is already there, the speed is
                    // zero instead, because normalizing a zero vector would divide by a zero
                    // length.
                    BodyComponent.Displacement.MaxSpeed = InitialPosition != Position ? 
                        DrillReturnSpeed * Vector3.Normalize(InitialPosition - Position) :
                        Vector3.Zero;
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    BodyComponent.Displacement.Acceleration = new Vector3(DrillReturnAccel, 0, 0);

                    // hack - if the max speed is zero no more progress is going to be made - so stop
                    if (BodyComponent.Displacement.MaxSpeed == Vector3.Zero) {
                        drillStopped = true;
                        drillStopTimer = 0;
                        Animator.CurrentAnimation = 3;
                    }

                    Scene2d.Active.CollisionManager.InvalidateRigidBody(BodyComponent);
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    break;
                case FSM.StateStep.TICK:
                    // Each axis that has moved past home in the direction of travel is snapped to
                    // home. With home.X 100, speed.X -200 and Position.X 98, the signs match (-1
                    // and -1), so X becomes 100.
                    Vector3 speed = BodyComponent.Displacement.MaxSpeed;
                    Vector3 newPos = Position;
                    Vector3 home = InitialPosition;

                    if (Math.Sign(Position.X - home.X) == Math.Sign(speed.X)) {
                        newPos.X = home.X;
                    }

                    if (Math.Sign(Position.Y - home.Y) == Math.Sign(speed.Y)) {
                        newPos.Y = home.Y;
                    }

                    // Within 0.1 units of home counts as arrived; the drill is placed exactly home
                    // and all motion is cleared.
                    if((newPos - home).LengthSquared() < .01f) {
                        newPos = home;
                        BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                        BodyComponent.Displacement.Speed = Vector3.Zero;

                        // make sure all velocity stops, and only stop the animation once
                        if(!drillStopped) {
                            drillStopped = true;
                            drillStopTimer = 0;
                            Animator.CurrentAnimation = 3;
                        }
                    }

                    // Written every frame, which applies the per-axis snapping above.
                    Position = newPos;

                    // idle only after the animation has played
                    if(drillStopped) {
                        drillStopTimer += deltaTime;
                        if(drillStopTimer >= DrillAttackOutroDuration) {
                            Animator.CurrentAnimation = 0;
                        }
                    }
                    // The same condition then hands control to Idle; this state's EXIT step rearms
                    // attackTimer.
                    if(drillStopped && drillStopTimer >= DrillAttackOutroDuration) {
                        Animator.CurrentAnimation = 0;
                        fsm.ChangeState((byte)States.Idle);
                    }
                    break;
                case FSM.StateStep.EXIT:
                    // Later attacks wait only DrillAttackDelay; InstanceAttackDelay applies only
                    // after Reset.
                    attackTimer = DrillAttackDelay;
                    break;
            }
        }
    }
}
