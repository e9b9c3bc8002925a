/*
 * Runs a segmented enemy: the head is the enemy's own body and Animator, and each further segment
 * is an extra RigidBody with its own AnimatedObject2d that steers toward the segment ahead of it.
 * The PartCount setter and Init keep three parallel lists (bodies, animators, hit timers) at
 * PartCount entries, and slot 0 holds the head's own body and Animator. remainingParts is the
 * shared count of live segments, and the tail is always index remainingParts - 1. StateIdle
 * bounces the head off playfield walls and fires scatter bombs from the tail, and DoDamage accepts
 * hits only near a vulnerable tail, losing one segment per HP threshold crossed and speeding up.
 * StateDead then explodes segments from the tail inward until remainingParts reaches zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.System.FSM;
using Paris.Game.Actor.Pickups;
using Paris.Game.Actor.Projectiles;
using Paris.Game.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Paris.Game.Actor
{
    internal class Worm : Enemy, IObjectWithMultipleBodyComponents
    {
        /// <summary>
        /// StateDead resets deathTimer to zero after each removal rather than subtracting, so frame
        /// overshoot is dropped; 5 parts take at least 5 * 0.15 = 0.75 s to clear.
        /// </summary>
        public const float DEATH_INTERVAL = 0.15f; // Time between each segment of the Worm removed

        // Attributes
        private bool faceDownOnStart;
        
        /// <summary>
        /// Counts up in StateDead and goes back to zero each time a segment is exploded.
        /// </summary>
        private float deathTimer;
        /// <summary>
        /// Counts down in StateDead; when it goes below zero an explosion sound plays and it is
        /// reloaded with 0.12 s plus a random share of 0.04 s.
        /// </summary>
        private float explodeSoundTimer;

        // Runtime
        protected List<RigidBody> bodyComponents = new List<RigidBody>();
        /// <summary>
        /// Parallel to bodyComponents; slot 0 is the base Animator, and the rest are separate
        /// animators that this class ticks, renders and positions itself.
        /// </summary>
        protected List<AnimatedObject2d> animators = new List<AnimatedObject2d>();
        /// <summary>
        /// One entry per part, kept in step with the other two lists and zeroed on Reset.
        /// </summary>
        protected List<float> hitTimers = new List<float>();
        
        /// <summary>
        /// Derived from the sign of the head's MaxSpeed on every idle tick, so they follow wall
        /// bounces.
        /// </summary>
        private bool movingDown, movingRight;
        /// <summary>
        /// Parts at indices below remainingParts are alive. DoDamage never takes this below 3, and
        /// only StateDead takes it down to zero.
        /// </summary>
        private int remainingParts, partCount;
        /// <summary>
        /// Set to 0.2 s by an accepted hit and counted down in StateIdle; on expiry the head plays
        /// animation 4 and a hurt sound.
        /// </summary>
        private float hurtAnimDelayTimer;
        /// <summary>
        /// Set to 0.1 s when a segment is lost. While it is positive, DoDamage rejects every hit
        /// and UpdateTail only counts it down. UpdateTail runs from Tick only while the tail is at
        /// least its spacing from its parent, so the countdown can stall while the tail is close.
        /// </summary>
        private float regrowAnimDelayTimer;
        
        /// <summary>
        /// Accumulates idle time until it reaches attackDelay, then starts a shot; it is zeroed
        /// when the bomb actually fires.
        /// </summary>
        private float shootTimer;
        /// <summary>
        /// True from the start of the tail's shoot-start animation until that animation finishes
        /// and the bomb spawns.
        /// </summary>
        private bool shooting;
        /// <summary>
        /// Working copy of AttackDelay. It is copied on Reset and divided by SpeedUpRatio on each
        /// lost segment, so with a ratio of 1.25 and a delay of 3 s, one loss gives 2.4 s.
        /// </summary>
        private float attackDelay;

        // Properties

        [Category("Class")]
        [Description("The speed this enemy moves.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassOnly)]
        public float Speed { get; set; }        

        /// <summary>
        /// Acceleration is applied to X and Y alike, so the head accelerates along the diagonal.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassOnly)]
        [Category("Class")]
        [Description("The rate at which this enemy accelerates.")]
        public float Acceleration { get; set; }

        /// <summary>
        /// Multiplies the head's X and Y MaxSpeed and Acceleration once per lost segment, so the
        /// effect compounds: a ratio of 1.2 gives 1.44x speed after two losses. A value of zero
        /// skips the attack-delay division but still zeroes the speed.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassOnly)]
        [Category("Class")]
        [Description("The speed this enemy increases when a part is lost.")]
        public float SpeedUpRatio { get; set; }

        /// <summary>
        /// Distance segment 1 lets the head get away before Tick starts pulling it along.
        /// </summary>
        [Category("Class")]
        [Description("The spacing between the head and the body.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassOnly)]
        public float HeadSpacing { get; set; }
        
        /// <summary>
        /// Distance segments 2 and beyond let their parent get away before Tick pulls them along.
        /// </summary>
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassOnly)]
        [Description("The spacing between each piece of the body.")]
        public float PartSpacing { get; set; }

        public override Vector3 ChildAttachmentPosition
        {
            // While segments live, attachments follow the current tail body plus BarrierOffset;
            // once none remain, they fall back to the base position.
            get { return remainingParts <= 0 ? base.ChildAttachmentPosition : bodyComponents[remainingParts - 1].Position + BarrierOffset; }            
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassOnly)]
        [Category("Class")]
        [Description("The amount of parts this enemy has.")]
        public int PartCount
        {
            get { return partCount; }
            // The lists are only grown, never shrunk, so lowering PartCount leaves extra entries
            // at the end. Slot 0 reuses the base Animator instead of creating a new one.
            set
            {
                partCount = value;

                // Make sure body components and animators amounts matches
                while (bodyComponents.Count < PartCount)
                    bodyComponents.Add(null);
                while (animators.Count < PartCount)
                    animators.Add(animators.Count == 0 ? Animator : new AnimatedObject2d());                                
                while (hitTimers.Count < PartCount)
                    hitTimers.Add(0f);

                // Runs over every animator, not just PartCount of them. The last real part gets a
                // tail animation picked from FaceDownOnStart, and every other part gets the normal
                // body animation.
                for (var i = 1; i < animators.Count; i++)
                {
                    var anim = animators[i];
                    anim.AnimationSetPath = AnimationSet;

                    if (i < PartCount - 1)
                        anim.CurrentAnimation = (int)WormAnimStates.Norm_U_D;
                    else
                        anim.CurrentAnimation = FaceDownOnStart ? (int)WormAnimStates.Tail_D_NoShoot_Rev : (int)WormAnimStates.Tail_D_NoShoot;
                }
            }
        }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassOnly)]
        [Description("The HP that each part of this enemy has.")]
        public int PartHP { get; set; }

        /// <summary>
        /// Drop table used when a Player's hit costs the worm a segment; the constructor ends up
        /// setting it to EnemySmall.
        /// </summary>
        [Description("The drop category for this part.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassOnly)]
        [Category("Class")]
        public DropCategoryType PartDropCategory { get; set; }        

        [Category("Instance")]        
        [Description("Decides the vertical facing position on start")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        public bool FaceDownOnStart
        {
            get { return faceDownOnStart; }
            set
            {
                // The PartCount > 0 guard keeps the index PartCount - 1 valid before any parts
                // exist.
                if (PartCount > 0)
                    animators[PartCount - 1].CurrentAnimation = FaceDownOnStart ? (int)WormAnimStates.Tail_D_NoShoot_Rev : (int)WormAnimStates.Tail_D_NoShoot;
                faceDownOnStart = value;
            }
        }

        /// <summary>
        /// Seconds between tail shots at full size. Reset copies it into attackDelay, which later
        /// shrinks as segments are lost.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassOnly)]
        [Category("Class")]
        [Description("Delay between each attack that the worm drops")]
        public float AttackDelay { get; set; }

        /// <summary>
        /// Exposes the whole body list, head included, once Init has filled slot 0.
        /// </summary>
        public List<RigidBody> BodyComponents
        {
            get { return bodyComponents; }
        }

        /// <summary>
        /// True whenever remainingParts is zero or less, which includes before the first Reset and
        /// after the death sequence removes the last segment.
        /// </summary>
        public override bool IsDead { get { return remainingParts <= 0; } }

        /// <summary>
        /// Plays the spawn and regrow sounds without placing them at the worm.
        /// </summary>
        public bool IgnorePositionOnSpawnSound { get; set; }

        public override bool HasDynamicBoxes { get { return true; } }

        /// <summary>
        /// Count follows Fly and Custom equals Count, so any further states can be numbered after
        /// it. Tick stops segments following their parents while the machine is in Fly.
        /// </summary>
        public enum WormStates
        {

            Fly = 5,

            Count,
            Custom = Count
        }

        /// <summary>
        /// Animation indices for segment animators. In each pair, PlayUpDownAnimation picks the
        /// _Rev entry when the direction to the parent has positive Y. The head Animator uses
        /// indices 3 and 4 directly, outside this enum.
        /// </summary>
        enum WormAnimStates
        {
            Norm_U_D = 0,

            Tail_U_Shoot = 1,
            Tail_U_Shoot_Rev = 2,

            Tail_D_NoShoot = 5,
            Tail_D_NoShoot_Rev = 6,

            Tail_D_Shoot = 7,
            Tail_D_Shoot_Rev = 8,

            Tail_U_Shoot_Down = 9,
            Tail_D_Shoot_Up = 10,
        }

        /// <summary>
        /// The base setter handles the head's Animator, so only segments 1 and above are updated
        /// here.
        /// </summary>
        public override string AnimationSet
        {
            get { return base.AnimationSet; }
            set
            {
                base.AnimationSet = value;
                for (var i = 1; i < PartCount; i++)
                    animators[i].AnimationSetPath = value;
            }
        }

        /// <summary>
        /// The view zone is 1000 by 800 with offsets of -500 and -400, which centers it on the
        /// worm.
        /// </summary>
        public Worm() : base()
        {
            PartDropCategory = DropCategoryType.None;
            PartHP = 10;
            AttackDelay = 3f;
            viewDistance.Width = 1000;
            viewDistance.Height = 800;
            viewDistance.X = -500;
            viewDistance.Y = -400;
            PartDropCategory = DropCategoryType.EnemySmall;
        }

        /// <summary>
        /// Sizes the lists the same way as the PartCount setter, then puts the enemy's own
        /// BodyComponent in slot 0 so the head is treated as the first segment.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Make sure body components and animators amounts matches
            while (bodyComponents.Count < PartCount)
                bodyComponents.Add(null);
            while (animators.Count < PartCount)
                animators.Add(animators.Count == 0 ? Animator : new AnimatedObject2d());
            while (hitTimers.Count < PartCount)
                hitTimers.Add(0f);

            // First piece of body is self
            bodyComponents[0] = BodyComponent;
            
            for (var i = 1; i < PartCount; i++)
            {
                // New bodies are made only for empty slots. Uninit nulls them, so Init after
                // Uninit builds fresh bodies, and repeated Init keeps the existing ones.
                if (bodyComponents[i] == null)
                {
                    // Each segment copies the head's collision rect. It is tagged as a damaging
                    // enemy body but collides with no objects and no tiles, so it follows its
                    // parent through walls.
                    var body = new RigidBody(this, BodyComponent.CollisionRect);
                    body.CollisionType = CollisionMask.BodyDamaging | CollisionMask.NormalEnemy;
                    body.CollideWith = CollisionMask.None;
                    body.CollideWithTiles = PlayfieldMask.None;
                    bodyComponents[i] = body;
                }
                animators[i].AnimationSetPath = AnimationSet;
                animators[i].Init();
            }

            // Reserves 5 scatter bombs and pools 8 worm bullets ahead of time for the tail's
            // shots.
            ScatterBomb.Allocate(5);
            GameObjectPoolManager.Singleton.AddPool(BulletData.GetInfo(ProjectileSettingType.WormBullet).Template, 8);

            UpdateViewZone(ViewDistance);            
        }

        /// <summary>
        /// Puts the worm back to full length with the head already at top speed along a diagonal.
        /// For example, Speed 60 facing right and up gives MaxSpeed (60, -60, 0), and Speed starts
        /// equal to it, so there is no ramp-up.
        /// </summary>
        public override void Reset()
        {
            base.Reset();                        
            hitTimers[0] = 0f;

            BodyComponent.Enabled = true;
            // LinkIgnore is set on the head here and on every segment below.
            BodyComponent.LinkIgnore = true;
            BodyComponent.Displacement.MaxSpeed = 
                new Vector3(FaceRightOnStart ? 1 : -1, FaceDownOnStart ? 1 : -1, 0) * Speed;
            BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed;
            BodyComponent.Displacement.Acceleration = new Vector3(1, 1, 0) * Acceleration;

            Animator.HorizontalFlipped = !FaceRightOnStart;
            movingDown = FaceDownOnStart;
            movingRight = FaceRightOnStart;
            Animator.CurrentAnimation = 3;

            attackDelay = AttackDelay;

            // Reset body components and animators
            for (var i = 1; i < PartCount; i++)
            {                
                var curBody = bodyComponents[i];
                if (curBody != null)
                {
                    curBody.Reset();
                    curBody.Enabled = true;
                    curBody.LinkIgnore = true;
                    // Lays segments out behind the head along the facing diagonal, on both axes.
                    // For example, with HeadSpacing 20, PartSpacing 16, facing right and down,
                    // part 3 sits at Position + (-49, -49, 0), since 19 + 15 * 2 = 49.
                    curBody.Position = Position + new Vector3(FaceRightOnStart ? 1 : -1, FaceDownOnStart ? 1: -1, 0) * 
                        (-((HeadSpacing - 1) + ((PartSpacing - 1) * (i - 1))));
                    curBody.CollisionType = CollisionMask.BodyDamaging | CollisionMask.NormalEnemy;                    
                    // Segments start at rest; Tick gives them speed once their parent moves at
                    // least the spacing away.
                    curBody.Displacement.MaxSpeed = Vector3.Zero;
                    curBody.Displacement.Speed = Vector3.Zero;
                    curBody.Displacement.Acceleration = new Vector3(1, 1, 0) * Acceleration;
                    curBody.Displacement.Enabled = true;
                }

                var curAnim = animators[i];
                curAnim.Reset();
                curAnim.OverrideTexture = null;
                if (i < PartCount - 1)
                    curAnim.CurrentAnimation = (int)WormAnimStates.Norm_U_D;
                else
                    curAnim.CurrentAnimation = FaceDownOnStart ? (int)WormAnimStates.Tail_D_NoShoot_Rev : (int)WormAnimStates.Tail_D_NoShoot;                
                curAnim.HorizontalFlipped = !FaceRightOnStart;
                curAnim.SetPosition(curBody.Position);

                hitTimers[i] = 0f;
            }

            deathTimer = 0f;
            hurtAnimDelayTimer = 0f;
            regrowAnimDelayTimer = 0f;
            shootTimer = 0f;
            shooting = false;
            // Only done after the parts are rebuilt, since IsDead and every tail index read this
            // count.
            remainingParts = PartCount;
            
        }

        /// <summary>
        /// Destroys and clears segment bodies from index 1 up; slot 0 is the head's own body, which
        /// the base class owns.
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();
            
            for (var i = 1; i < PartCount; i++)
            {
                if (bodyComponents[i] != null)
                {
                    bodyComponents[i].Destroy();
                    bodyComponents[i] = null;
                }
                animators[i].Uninit();
            }
        }

        /// <summary>
        /// Covers slot 0 as well, so the head body is invalidated too.
        /// </summary>
        public override void OnGroupActivated()
        {
            base.OnGroupActivated();

            foreach (var body in bodyComponents)
                Scene2d.Active.CollisionManager.InvalidateRigidBody(body);
        }

        /// <summary>
        /// Disables every body, head included, and has the collision manager drop its cached state.
        /// </summary>
        public override void OnGroupDeactivated()
        {
            base.OnGroupDeactivated();

            foreach (var body in bodyComponents)
            {
                body.Enabled = false;
                Scene2d.Active.CollisionManager.InvalidateRigidBody(body);
            }
        }

        /// <summary>
        /// Plays `up` when facingDown is true and `down` otherwise. If the animator was already on
        /// either animation of the pair, it keeps the old frame and delay, so a direction flip
        /// mid-animation continues from the same point. For example, Tail_D_Shoot at frame 4
        /// becomes Tail_D_Shoot_Rev at frame 4.
        /// </summary>
        public void PlayUpDownAnimation(AnimatedObject2d animator, bool facingDown, int up, int down)
        {
            var oldAnim = animator.CurrentAnimation;
            var oldFrame = animator.CurrentFrameID;
            var oldDelay = animator.Delay;
            animator.CurrentAnimation = facingDown ? up : down;
            if (oldAnim == up || oldAnim == down)
            {
                animator.CurrentFrameID = oldFrame;
                animator.Delay = oldDelay;
            }
        }

        /// <summary>
        /// Advances the tail's animation chain: shoot-start (9/10) becomes shoot (7/8) when
        /// finished, shoot becomes no-shoot (5/6), and the regrow pair (1/2) becomes shoot. Any
        /// other animation is forced to no-shoot. Unfinished animations are re-picked only to
        /// follow the direction.
        /// </summary>
        void UpdateTail(AnimatedObject2d tailAnimator, RigidBody tailBody, Vector3 nextDirection, float deltaTime)
        {                        
            // A pending regrow blocks the whole chain; on expiry, the new tail starts the regrow
            // pair.
            if (regrowAnimDelayTimer > 0f)
            {
                regrowAnimDelayTimer -= deltaTime;
                if (regrowAnimDelayTimer <= 0f)
                {
                    animators[remainingParts - 1].CurrentAnimation = nextDirection.Y > 0 ? (int)WormAnimStates.Tail_U_Shoot : (int)WormAnimStates.Tail_U_Shoot_Rev;
                }                
                return;                
            }                        
            
            if (tailAnimator.CurrentAnimation == (int)WormAnimStates.Tail_U_Shoot_Down || tailAnimator.CurrentAnimation == (int)WormAnimStates.Tail_D_Shoot_Up)
            {
                if (tailAnimator.Finished)
                    PlayUpDownAnimation(tailAnimator, nextDirection.Y > 0, (int)WormAnimStates.Tail_D_Shoot_Rev, (int)WormAnimStates.Tail_D_Shoot);
                else
                    PlayUpDownAnimation(tailAnimator, nextDirection.Y > 0, (int)WormAnimStates.Tail_D_Shoot_Up, (int)WormAnimStates.Tail_U_Shoot_Down);
            }
            else if (tailAnimator.CurrentAnimation == (int)WormAnimStates.Tail_D_Shoot || tailAnimator.CurrentAnimation == (int)WormAnimStates.Tail_D_Shoot_Rev)
            {
                if (tailAnimator.Finished)
                    PlayUpDownAnimation(tailAnimator, nextDirection.Y > 0, (int)WormAnimStates.Tail_D_NoShoot_Rev, (int)WormAnimStates.Tail_D_NoShoot);
                else
                    PlayUpDownAnimation(tailAnimator, nextDirection.Y > 0, (int)WormAnimStates.Tail_D_Shoot_Rev, (int)WormAnimStates.Tail_D_Shoot);
            }
            else if (tailAnimator.CurrentAnimation == (int)WormAnimStates.Tail_U_Shoot_Rev || tailAnimator.CurrentAnimation == (int)WormAnimStates.Tail_U_Shoot)
            {
                if (tailAnimator.Finished)
                    PlayUpDownAnimation(tailAnimator, nextDirection.Y > 0, (int)WormAnimStates.Tail_D_Shoot_Rev, (int)WormAnimStates.Tail_D_Shoot);
                else
                    PlayUpDownAnimation(tailAnimator, nextDirection.Y > 0, (int)WormAnimStates.Tail_U_Shoot_Rev, (int)WormAnimStates.Tail_U_Shoot);
            }
            else
            {
                PlayUpDownAnimation(tailAnimator, nextDirection.Y > 0, (int)WormAnimStates.Tail_D_NoShoot_Rev, (int)WormAnimStates.Tail_D_NoShoot);
            }
        }

        /// <summary>
        /// While frozen, segments copy the head's Displacement.Enabled so they stop with it. The
        /// tail keeps animating only while regrowing or before the last 6 frames of its regrow
        /// animation, so a segment loss still shows.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            if (IsFrozen)
            {
                for (var i = 1; i < PartCount; i++)
                {
                    bodyComponents[i].Displacement.Enabled = BodyComponent.Displacement.Enabled;
                }

                // The tail's direction is taken from the segment ahead of it, so at least two
                // segments must be alive.
                if (remainingParts > 2)
                {
                    var anim = animators[remainingParts - 1];
                    var curBody = bodyComponents[remainingParts - 1];

                    var direction = bodyComponents[remainingParts - 2].Position - curBody.Position;
                    var directionNorm = direction != Vector3.Zero ? Vector3.Normalize(direction) : Vector3.Zero;                    

                    if (regrowAnimDelayTimer > 0 || (anim.CurrentAnimation == (int)WormAnimStates.Tail_U_Shoot || anim.CurrentAnimation == (int)WormAnimStates.Tail_U_Shoot_Rev) &&
                        anim.CurrentFrameID < anim.CurrentAnimationFrameCount - 6)
                    {
                        UpdateTail(anim, curBody, directionNorm, deltaTime);
                        anim.Tick(deltaTime);
                    }
                }

                return;
            }
            
            // Update animators
            for (var i = 1; i < PartCount; i++)
            {
                var curBody = bodyComponents[i];
                var curAnim = animators[i];                
                if (!fsm.IsInState((byte)WormStates.Fly) && !IsDying && i < remainingParts)
                {                                        
                    // Update body position based on parent
                    curBody.Displacement.Enabled = BodyComponent.Displacement.Enabled;
                    if (curBody.Displacement.Enabled)
                    {
                        // Update displacement speed
                        var parentBody = bodyComponents[i - 1];
                        var direction = parentBody.Position - curBody.Position;
                        var directionNorm = direction != Vector3.Zero ? Vector3.Normalize(direction) : Vector3.Zero;                        
                        // Segment 1 trails the head by HeadSpacing; all later segments use
                        // PartSpacing.
                        var spacing = i == 1 ? HeadSpacing : PartSpacing;
                        // Closer than the spacing, this loop leaves the segment's speed as it was,
                        // so segments only re-aim once their parent has pulled far enough away.
                        if (direction.Length() >= spacing)
                        {
                            curAnim.HorizontalFlipped = directionNorm.X < 0;

                            if (i == remainingParts - 1) // Update last worm tail animation
                                UpdateTail(curAnim, curBody, directionNorm, deltaTime);
                            
                            // Segments always move at the head's full speed, aimed at their
                            // parent. For example, head MaxSpeed (60, -60, 0) has length of about
                            // 84.85, so a segment whose parent lies straight right gets (84.85, 0,
                            // 0).
                            curBody.Displacement.MaxSpeed = directionNorm * BodyComponent.Displacement.MaxSpeed.Length();
                            curBody.Displacement.Speed = curBody.Displacement.MaxSpeed;
                        }                        
                    }
                }
                // Once all parts are gone, every segment animator is hidden and blinking stops,
                // even though they are still ticked.
                if (IsDead)
                {
                    curAnim.BlinkType = AnimatedObject2d.BlinkTypes.None;
                    curAnim.Visible = false;
                }

                curAnim.SetPosition(curBody.Position);
                curAnim.Tick(deltaTime);
            }
        }

        /// <summary>
        /// Outside the editor, each pass runs from the tail (PartCount - 1) down to the head. The
        /// spawn wave effect is drawn at every segment before any segment is drawn.
        /// </summary>
        public override void Render()
        {            
            if (!ContextManager.Singleton.EditorMode)
            {
                for (var i = PartCount - 1; i >= 0; i--)
                {
                    spawnWaveEffectAnim.SetPosition(animators[i].Position2D);
                    spawnWaveEffectAnim.Render();
                }

                for (var i = PartCount - 1; i >= 0; i--)
                {
                    var curAnim = animators[i];
                    
                    curAnim.Render(GetRenderPriority());

                    // A second pass tints each segment with the active color effect only when that
                    // effect has nonzero alpha.
                    if (ActiveColorEffect.A != 0)
                        curAnim.Render(0f, curAnim.CurrentAnimation, curAnim.CurrentFrameID, 1, ActiveColorEffect);
                }

                Vector2 auraOffset; Color colorR, colorB, colorG;
                // The aura draws red and blue copies shifted by opposite offsets at a slightly
                // higher priority, then a green copy in place.
                if (GetAuraFXFrameData(out auraOffset, out colorR, out colorB, out colorG))
                {
                    for (var i = PartCount - 1; i >= 0; i--)
                    {
                        var curAnim = animators[i];
                        curAnim.Render(curAnim.Position2D - auraOffset, GetRenderPriority() + 0.000390625f, curAnim.CurrentAnimation,
                        curAnim.CurrentFrameID, 1,
                        curAnim.HorizontalFlipped, curAnim.VerticalFlipped, colorR);

                        curAnim.Render(curAnim.Position2D + auraOffset, GetRenderPriority() + 0.000390625f, curAnim.CurrentAnimation,
                        curAnim.CurrentFrameID, 1,
                        curAnim.HorizontalFlipped, curAnim.VerticalFlipped, colorB);
                    }
                    for (var i = PartCount - 1; i >= 0; i--)
                    {
                        var curAnim = animators[i];
                        curAnim.Render(0, curAnim.CurrentAnimation,
                            curAnim.CurrentFrameID, 1, colorG);
                    }
                }                              
            }
            else
                base.Render();

            // In the editor, the head and all parts are previewed in the Reset layout, but without
            // the minus-one adjustment. For example, HeadSpacing 20 and PartSpacing 16 put part 2
            // at an offset of -36 on each axis.
            if (ContextManager.Singleton.EditorMode)
            {
                for (var i = PartCount - 1; i >= 0; i--)
                {                    
                    var curPos = Position + new Vector3(FaceRightOnStart ? 1 : -1, FaceDownOnStart ? 1 : -1, 0) *
                        (-(HeadSpacing + (PartSpacing * (i - 1))));
                    var curAnim = animators[i];                    
                    curAnim.HorizontalFlipped = !FaceRightOnStart;
                    curAnim.SetPosition(curPos);

                    curAnim.Render();

                }                
            }
        }

        public override void RenderDebug()
        {
            base.RenderDebug();
            // Starts at 1 because base.RenderDebug already handles the head's body and Animator.
            for (var i = 1; i < PartCount; i++)
            {                
                bodyComponents[i].RenderDebug();
                animators[i].RenderDebug();
            }
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            // Outlines each part's collision box at the same preview positions Render uses in the
            // editor.
            if (Selected)
            {
                var renderer = Renderer.Singleton;
                for (var i = PartCount - 1; i >= 0; i--)
                {
                    var curPos = Position + new Vector3(FaceRightOnStart ? 1 : -1, FaceDownOnStart ? 1 : -1, 0) * 
                        (-(HeadSpacing + (PartSpacing * (i - 1))));                    
                    var curRect = ParisMath.OffsetExt(BodyComponent.CollisionRect, curPos);                                                                                
                    Renderer.Singleton.DrawRectangle(curRect, new Color(0, 255, 127));                                                        
                }                
            }
        }

        /// <summary>
        /// The head uses its own facing; each live segment uses its animator's flip, where a
        /// flipped segment counts as facing left.
        /// </summary>
        protected override void ProcessZoneDamage()
        {            
            if (IsDying || IsDead)
                return;

            ProcessSingleZoneDamage(GetDamageZone(IsFacingRight, Position));            

            for (var i = 1; i < remainingParts; i++)
                ProcessSingleZoneDamage(GetDamageZone(!animators[i].HorizontalFlipped, bodyComponents[i].Position));            
        }

        /// <summary>
        /// Only the no-shoot, shoot-start and shoot tail animations expose the tail. The normal
        /// body animation and the regrow pair do not, and nothing is exposed until the regrow delay
        /// has run out.
        /// </summary>
        bool IsTailVulnerable(RigidBody body, AnimatedObject2d animator)
        {
            // Tough spots cannot take damage when regrowing            
            return regrowAnimDelayTimer <= 0f && (animator.CurrentAnimation == (int)WormAnimStates.Tail_D_NoShoot ||
                animator.CurrentAnimation == (int)WormAnimStates.Tail_D_NoShoot_Rev ||
                animator.CurrentAnimation == (int)WormAnimStates.Tail_U_Shoot_Down ||
                animator.CurrentAnimation == (int)WormAnimStates.Tail_D_Shoot_Up ||
                animator.CurrentAnimation == (int)WormAnimStates.Tail_D_Shoot ||
                animator.CurrentAnimation == (int)WormAnimStates.Tail_D_Shoot_Rev);
        }

        /// <summary>
        /// Hits land only on the tail. Each accepted hit can cost at most one segment, and segment
        /// loss stops at 3 parts, leaving the rest to the death sequence.
        /// </summary>
        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // Already hit
            if (HitAlreadyProcessed(dmg.DamageID) || IsDying || regrowAnimDelayTimer > 0)
                return false;

            if (ActiveBarrier != null && dmg.RawDamage > 0)
            {
                DeflectDamage(hurtFrom, dmg, GetVulnerabilityBox());
                return false;
            }

            // Hits that are neither explosions nor positive damage skip the tail checks and go
            // straight to the base handler.
            if ((dmg.DamageProperties & DamageInfo.DamageType.Explosion) != 0 ||
                dmg.RawDamage > 0)
            {
                var tailRect = GetSecondaryVulnerabilityBox(remainingParts - 1);
                // Inflate grows each side by 8, so a 16x16 tail box becomes a 32x32 target.
                tailRect.Inflate(8, 8);

                // Capping damage at PartHP means one hit can cross at most one segment threshold.
                dmg.RawDamage = Math.Min(dmg.RawDamage, PartHP);

                var attackerRect = hurtFrom.GetAttackBox();
                if (!attackerRect.Intersects(tailRect) || (remainingParts > 1 &&
                    !IsTailVulnerable(bodyComponents[remainingParts - 1], animators[remainingParts - 1])))
                {
                    DeflectDamage(hurtFrom, dmg, GetVulnerabilityBox());
                    return false;
                }

                hurtAnimDelayTimer = 0.2f;

                // Works out the HP left after this hit and converts it into a segment count. For
                // example, with PartCount 6, PartHP 10, MaxHP 60, HP 35 and a 10-point hit,
                // totalHPLeft = 60 - (60 - 25) = 25, and partsLeft = 34 / 10 = 3.4 in floating
                // point. A worm with 4 remaining parts therefore loses its tail.
                var totalHPLeft = PartCount * PartHP - (MaxHP - Math.Max(HP - dmg.RawDamage, 0f));
                var partsLeft = (totalHPLeft + (PartHP - 1)) / PartHP;

                if (remainingParts > 3 && partsLeft < remainingParts)
                {                    
                    var curBody = bodyComponents[remainingParts - 1];
                    curBody.Enabled = false;

                    GameFX.Spawn(GameFX.Types.Explosion, curBody.GetCollisionAtWorldPos().Center.ToVector3());
                    animators[remainingParts - 1].Visible = false;

                    // Pickups drop at the lost segment only when the hit came from a Player, whose
                    // status is passed to the drop manager.
                    if (dmg.Owner is Player)
                        DropManager.Singleton.DropAllItems(DropManager.Singleton.PickupItemSpawner, this, curBody.GetCollisionAtWorldPos().Center.ToVector3(),
                        ((Player)dmg.Owner).Status, PartDropCategory, null, GetDropSpeedRatio());

                    // Z is multiplied by 1, so only the planar speed and acceleration grow.
                    BodyComponent.Displacement.MaxSpeed *= new Vector3(SpeedUpRatio, SpeedUpRatio, 1f);
                    BodyComponent.Displacement.Acceleration *= new Vector3(SpeedUpRatio, SpeedUpRatio, 1f);

                    if (SpeedUpRatio != 0)
                        attackDelay /= SpeedUpRatio;

                    // Starts the regrow window, during which all hits are refused and the new tail
                    // plays its regrow animation.
                    regrowAnimDelayTimer = 0.1f;

                    remainingParts--;                                                            
                }                                                
            }

            // The damage itself is applied by the base handler after any segment loss; rejected
            // hits return false before reaching it.
            return base.DoDamage(hurtFrom, dmg);
        }

        public bool IsBodyVulnerable(int bodyIndex)
        {
            // Segments at or past remainingParts are dead and take no hits.
            return bodyIndex < remainingParts;            
        }

        public override Rectangle GetSecondaryAttackBox(int bodyIndex)
        {
            return bodyComponents[bodyIndex].GetCollisionAtWorldPos();
        }

        public override Rectangle GetSecondaryVulnerabilityBox(int bodyIndex)
        {
            return bodyComponents[bodyIndex].GetCollisionAtWorldPos();
        }

        public override Vector3 GetDropPosition()
        {
            // Drops come from the center of the current tail, or from the head's Position plus
            // DropOffset once no segments remain.
            return remainingParts <= 0 ? Position + DropOffset : bodyComponents[remainingParts - 1].GetCollisionAtWorldPos().Center.ToVector3();
        }

        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Enter:

                    Animator.CurrentAnimation = 3;

                    break;

                case FSM.StateStep.Stay:

                    // The hurt animation is delayed so it starts 0.2 s after the accepted hit.
                    if (hurtAnimDelayTimer > 0)
                    {
                        hurtAnimDelayTimer -= deltaTime;
                        if (hurtAnimDelayTimer <= 0)
                        {
                            Animator.CurrentAnimation = 4;
                            AudioManager.Singleton.PlaySound(ParisMath.GetRandom(326, 329));
                        }
                    }

                    if (Animator.CurrentAnimation != 3 && Animator.Finished)
                        Animator.CurrentAnimation = 3;
                    
                    movingRight = BodyComponent.Displacement.MaxSpeed.X > 0;
                    movingDown = BodyComponent.Displacement.MaxSpeed.Y > 0;

                    Animator.HorizontalFlipped = !movingRight;

                    // An axis is reversed, for both Speed and MaxSpeed, only when the playfield
                    // collision on that axis is nonzero and has a different sign from the current
                    // motion; a collision with the same sign leaves the motion alone.
                    if (BodyComponent.PlayfieldCollision.X != 0 &&
                            Math.Sign(BodyComponent.PlayfieldCollision.X) != Math.Sign(BodyComponent.Displacement.MaxSpeed.X))
                    {
                        BodyComponent.Displacement.Speed *= new Vector3(-1, 1, 1);
                        BodyComponent.Displacement.MaxSpeed *= new Vector3(-1, 1, 1);
                    }

                    if (BodyComponent.PlayfieldCollision.Y != 0 &&
                            Math.Sign(BodyComponent.PlayfieldCollision.Y) != Math.Sign(BodyComponent.Displacement.MaxSpeed.Y))
                    {
                        BodyComponent.Displacement.Speed *= new Vector3(1, -1, 1);
                        BodyComponent.Displacement.MaxSpeed *= new Vector3(1, -1, 1);
                    }

                    // Needs at least two live segments; DoDamage keeps at least three while idle.
                    var lastBody = bodyComponents[remainingParts - 2];
                    var curTail = bodyComponents[remainingParts - 1];

                    var tailDir = lastBody.Position - curTail.Position;
                    // The tail's aim is the direction from the tail to its parent, snapped by
                    // ParisMath.SnapAngleToEighthTau.
                    var tailDirNorm = ParisMath.Vector3FromAngle(ParisMath.SnapAngleToEighthTau(ParisMath.Angle(tailDir)));
                    
                    UpdateTarget(true);

                    shootTimer += deltaTime;
                    // A shot begins by playing the shoot-start pair; the bomb itself is only
                    // spawned once that animation has finished.
                    if (shootTimer >= attackDelay && remainingParts > 0 && !shooting)
                    {
                        shooting = true;
                        PlayUpDownAnimation(animators[remainingParts - 1], tailDirNorm.Y > 0, (int)WormAnimStates.Tail_D_Shoot_Up, (int)WormAnimStates.Tail_U_Shoot_Down);
                    }

                    if (shooting && animators[remainingParts - 1].Finished)
                    {
                        // The bomb spawns 12 units behind the tail, away from the body, and flies
                        // along -tailDirNorm toward the current target player.
                        var pos = bodyComponents[remainingParts - 1].Position - (tailDirNorm * 12);
                        AudioManager.Singleton.PlaySound(48);
                        ScatterBomb.Spawn(this, pos, -tailDirNorm, GetTargetPlayer(), ProjectileSettingType.WormBullet);                        
                        shooting = false;
                        shootTimer = 0;
                        PlayUpDownAnimation(animators[remainingParts - 1], tailDirNorm.Y > 0, (int)WormAnimStates.Tail_D_Shoot_Rev, (int)WormAnimStates.Tail_D_Shoot);
                    }

                    break;
            }
        }

        /// <summary>
        /// On entering death, the head stops and plays animation 4 with a hurt sound, and the live
        /// segments stop colliding and moving.
        /// </summary>
        public override void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.StateStep.Enter:

                    BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;

                    Animator.CurrentAnimation = 4;
                    AudioManager.Singleton.PlaySound(ParisMath.GetRandom(326, 329), IgnorePositionOnSpawnSound ? -1 : -1);

                    for (var i = 1; i < remainingParts; i++)
                    {
                        var curBody = bodyComponents[i];

                        curBody.Enabled = false;
                        curBody.Displacement.Enabled = false;
                        Scene2d.Active.CollisionManager.InvalidateRigidBody(curBody);
                    }

                    deathTimer = 0;
                    explodeSoundTimer = 0;

                    break;

                case FSM.StateStep.Stay:

                    explodeSoundTimer -= deltaTime;
                    // The explosion sounds continue only while segments remain to be removed.
                    if (explodeSoundTimer < 0 && remainingParts > 0)
                    {
                        AudioManager.Singleton.PlaySound(ParisMath.GetRandom(50, 51), IgnorePositionOnSpawnSound ? -1 : -1);
                        explodeSoundTimer = .12f + (float)ParisMath.GetRandom() * .04f;
                    }

                    deathTimer += deltaTime;          
                    
                    // Every DEATH_INTERVAL the tail is hidden, an explosion spawns at its center,
                    // and the camera shakes within 800 units. The last segment, the head, also
                    // plays sound 49.
                    if (deathTimer >= DEATH_INTERVAL  && remainingParts > 0)
                    {
                        // Play explosion animation at tail                        
                        animators[remainingParts - 1].Visible = false;
                        if (remainingParts <= 1)
                            AudioManager.Singleton.PlaySound(49, IgnorePositionOnSpawnSound ? -1 : -1);

                        GameFX.Spawn(GameFX.Types.Explosion, bodyComponents[remainingParts - 1].GetCollisionAtWorldPos().Center.ToVector3());

                        Scene2d.Active.ApplyGeneralCameraShakeInRange(base.Position2D, 800, new Vector2(5), 0.1f);
                
                        remainingParts--;
                        deathTimer = 0f;
                    }

                    break;

                case FSM.StateStep.Exit:

                    // Hides every part, including ones never removed, and stops any blinking.
                    for (var i = 0; i < PartCount; i++)
                    {
                        animators[i].BlinkType = AnimatedObject2d.BlinkTypes.None;
                        animators[i].Visible = false;
                    }

                    break;
            }
        }

        public override void StateAppear(FSM.StateStep stateStep, float deltaTime)
        {
            base.StateAppear(stateStep, deltaTime);

            switch (stateStep)
            {
                // All segments are gathered at InitialPosition, hidden and disabled. When the
                // appearance ends, they trail out because each segment moves only after its parent
                // is its spacing away.
                case FSM.StateStep.Enter:

                    for (var i = 0; i < BodyComponents.Count; i++)
                    {
                        bodyComponents[i].Enabled = false;
                        bodyComponents[i].Position = InitialPosition;                        
                        animators[i].Visible = false;
                    }

                    break;

                case FSM.StateStep.Stay:

                    // Segments copy the head Animator's color and visibility, so they fade and
                    // blink together with it.
                    for (var i = 1; i < BodyComponents.Count; i++)
                    {
                        animators[i].AnimColor = Animator.AnimColor;
                        animators[i].Visible = Animator.Visible;
                    }

                    break;

                case FSM.StateStep.Exit:

                    // Re-enables every body, including segments already lost before the
                    // appearance.
                    for (var i = 0; i < BodyComponents.Count; i++)
                    {
                        bodyComponents[i].Enabled = true;
                        animators[i].Visible = true;
                    }

                    break;
            }
        }
    }
}
