/*
 * Base class for pooled visual effects that can move, fall, bounce and end by blinking, fading or
 * stopping. The static helpers map a Types value to a template path for pool allocation and
 * spawning. A RigidBody built from CollisionBox in Init carries the motion, and PostTick copies
 * its position back into the object. Reset restores per-spawn state such as bounce count, timers
 * and the starting animation. Throw sets the launch velocity and the gravity caps. Tick then
 * applies the movement delay, the time limit, the bounce response to playfield hits, and the
 * end-of-life mode.
 */
namespace Paris.Game.Actor {
    using NLog;
    using global::System;
    using global::System.ComponentModel;
    using Microsoft.Xna.Framework;
    using Paris.Damage;
    using Paris.Engine;
    using Paris.Engine.Context;
    using Paris.Engine.Graphics.Animations;
    using Paris.Engine.Graphics.Playfield;
    using Paris.Engine.Messaging;
    using Paris.Engine.Physic;
    using Paris.Engine.Scene;
    using Paris.Game.Data;

    public class GameFX : FX, IObjectWithBodyComponent {
        private const float BOUNCING_MIN_SPEED = -5.0f;
        /// <summary>
        /// Indexed by (int)Types, so entry order must match the Types enum: 17 paths for the 17
        /// values before Count.
        /// </summary>
        private static readonly string[] FX_PROJECTS = new string[] { "FX\\ExplosionFX", "FX\\HitSolid", "FX\\HitInvincibility", "FX\\SparklingFX", "FX\\DustFX", "FX\\SmokeTrailFX", "FX\\HealFX", "FX\\PickupSparklingFX", "FX\\LockDebrisFX", "FX\\HelmetDebrisFX", "FX\\FlameTrailFX", "FX\\ShieldBreakFX", "FX\\VonGuuEggBreakFX", "FX\\FreeFoodTopFX", "FX\\DesertDustFX", "FX\\MachineSmokeFX", "FX\\KeeperAppearFX" };

        static NLog.Logger log = LogManager.GetCurrentClassLogger();

        public RigidBody BodyComponent { get; set; }

        [Category("Class")]
        [Description("Bounce percentage when hit the playfield")]
        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        public Vector2 BounceRatio { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        [Category("Class")]
        [Description("Number of times allowed to bounce")]
        public int MaxBounceTimes { get; set; }
        
        [Category("Class")]
        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        [Description("Amount of time before stopping the effect")]
        public float TimeLimit{ get; set; }
        
        /// <summary>
        /// Pushes every position change into the body, so the body and the object stay in the same
        /// place.
        /// </summary>
        public override Vector3 Position {
            get { return base.Position; }
            set {
                base.Position = value;
                if (BodyComponent != null) {
                    BodyComponent.Position = Position;
                }
            }
        }

        /// <summary>
        /// Turning the FX on or off also turns its body on or off, so an inactive FX stops taking
        /// part in physics.
        /// </summary>
        public override bool Active {
            get { return base.Active; }
            set {
                base.Active = value;
                if (BodyComponent != null) {
                    BodyComponent.Enabled = value;
                }
            }
        }
        
        private Rectangle collisionBox = Rectangle.Empty;
        [Category("Class")]
        [Description("Collision box")]
        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        public Rectangle CollisionBox {
            get { return collisionBox; }
            // In editor mode the body is built as soon as a box is set, so it can be drawn and
            // edited. Outside the editor it is built in Init. CreateBody does nothing if a body
            // already exists, so afterwards only the rectangle is updated.
            set {
                collisionBox = value;

                if( ContextManager.Singleton != null 
                 && ContextManager.Singleton.EditorMode )
                { 
                    CreateBody();
                }

                if( BodyComponent != null ) {
                    BodyComponent.CollisionRect = value;
                }
            }
        }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        [Category("Class")]
        [Description("Fades then dies when animation is done playing.")]
        public bool FadeOnFinish { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        [Category("Class")]
        [Description("Tell if gravity applies to this FX.")]
        public bool HasGravity { get; set; }

        [Category("Class")]
        [Description("Tell if the game FX need to collide with playfield.")]
        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        public bool IsCollidingWithPlayfield { get; set; }

        [Category("Class")]
        [Description("How long to wait before movement is applied.")]
        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        public float MovementDelay { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        [Description("How much normal gravity need to be applied to the GameFX.")]
        [Category("Class")]
        public float GravityFactor { get; set; }

        [Description("Flash the animation when finishing.")]
        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        [Category("Class")]
        public bool FlashOnStop { get; set; }

        [Description("Time duration for the flash to occur after the effect 'finishes'.")]
        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        [Category("Class")]
        public float FlashDuration { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        [Category("Class")]
        [Description("Whether this object should consider every frame's attack box/vulnerability box separately (more expensive)")]
        public bool HasDynamicHitboxes { get; set; }

        [GameObjectAttributes( GameObjectAttributes.PropertyScope.ScopeTemplate ) ]
        [Description("Whether this object should consider every frame's attack box/vulnerability box separately (more expensive)")]
        [Category("Class")]
        public int StartAnim { get; set; }
        
        public override bool HasDynamicBoxes {
            get { return this.HasDynamicHitboxes; }
        }

        /// <summary>
        /// Bounces left before the FX settles. It is set to MaxBounceTimes on Reset and lowered on
        /// each floor hit. It is protected so BodyPartFX can read it.
        /// </summary>
        protected int currentBounceCount;
        /// <summary>
        /// Counts down from TimeLimit. Once negative it is no longer updated.
        /// </summary>
        private float timeRemaining;
        private float movementDelayTimer;
        /// <summary>
        /// Largest Y speed seen since the last bounce or throw, which is the fall speed when
        /// positive Y points down. It sets the strength of the next rebound.
        /// </summary>
        private float reboundSpeed;
        /// <summary>
        /// Counts down from FlashDuration while blinking or fading.
        /// </summary>
        private float timer;
        /// <summary>
        /// Set when the time limit runs out or on the last floor hit. It starts the blink or fade
        /// countdown in Tick.
        /// </summary>
        private bool isFlashing;
        private CollisionMask attackBoxType;
        /// <summary>
        /// Downward ray used by TeleportToFloor. It is created only for gravity FX and kept for
        /// reuse across pool respawns.
        /// </summary>
        private RayCastInfo ray;

        /// <summary>
        /// Subclasses can return false to keep the sprite from flipping to face its horizontal
        /// travel.
        /// </summary>
        protected virtual bool CanFlipAnimator {
            get { return true; }
        }

        public enum Types {
            Explosion,
            HitSolid,
            HitInvincibility,
            Sparkling,
            Dust,
            SmokeTrail,
            Heal,
            PickupSparkling,
            LockDebris,
            HelmetDebris,
            FlameTrail,
            ShieldBreak,
            VonGuuEggBreak,
            FreeFoodTop,
            DesertDust,
            MachineSmoke,
            KeeperAppear,
            /// <summary>
            /// Hidden from the property grid. It is not a valid argument to the static helpers,
            /// since index 17 is past the end of FX_PROJECTS.
            /// </summary>
            [Browsable(false)]Count,
        }

        public GameFX() {
            this.BounceRatio = 0.5f * Vector2.One;
            this.GravityFactor = 1.0f;
            this.HasGravity = false;
            this.IsCollidingWithPlayfield = false;
            this.MaxBounceTimes = 0;
            this.TimeLimit = 10.0f;
            this.MovementDelay = 0.0f;

            this.FlashOnStop = false;
            this.FlashDuration = 0.0f;
        }

        public static void AllocateFX( Types type, int count ) {
            // Adds count pooled instances of the type's template.
            GameObjectPoolManager.Singleton.AddPool( FX_PROJECTS[(int)type], count );
        }

        public static bool Available( Types type ) {
            return GameObjectPoolManager.Singleton.ObjectAvailable( FX_PROJECTS[(int)type] );
        }

        public static GameFX Spawn( Types type, Vector3 position ) {
            // SpawnObject's result is cast with as, so the template must produce a GameFX.
            GameFX fx = GameObjectPoolManager.Singleton.SpawnObject( FX_PROJECTS[(int)type], position, false, false ) as GameFX;
            if( type == Types.Explosion ) {
                // Explosions get a render priority override of 0.
                fx.SetPriorityOverride( 0 );
            }
            return fx;
        }

        public static GameFX Spawn( Types type, Rectangle box1, Rectangle box2 ) {
            Rectangle intersection = Rectangle.Intersect( box1, box2 );

            // Places the effect at a random point inside the overlap of the two boxes, for example
            // where an attack box meets a target.
            return Spawn( type, intersection.GetRandom().ToVector3() );
        }

        public override Rectangle GetAttackBox() {
            // Comes from the current animation frame, so the box follows the animation.
            return Animator.GetAttackBox();
        }

        public override CollisionMask GetAttackBoxType() {
            return attackBoxType;
        }

        public override void Init() {
            base.Init();
            CreateBody();
        }

        public override void Reset() {
            base.Reset();
            isFlashing = false;
            // A fresh bounce budget on each respawn of the pooled object.
            currentBounceCount = MaxBounceTimes;
            movementDelayTimer = MovementDelay;

            if( BodyComponent != null ) {
                BodyComponent.Reset();
                BodyComponent.Enabled = true;
                BodyComponent.FallThru = false;
                BodyComponent.Position = Position;
                // While a movement delay is pending, the body keeps its place until Tick turns
                // displacement back on.
                BodyComponent.Displacement.Enabled = (movementDelayTimer <= 0);
                BodyComponent.Displacement.Speed = Vector3.Zero;
            } 
            
            // Built once and then reused, so respawning from the pool does not allocate a new ray.
            if( HasGravity && this.ray == null ) {
                this.ray = new RayCastInfo( Vector2.Zero, Vector2.Zero, (DirectionTests)int.MaxValue, (PlayfieldMask)27655, CollisionMask.Object_ScenarioObject );
                this.ray.IgnoreFallThru = true;
                this.ray.IgnorePlayfieldBodies = true;
            }
            
            if( this.ray != null ) {
                // Makes the ray skip the FX's own body when it looks for the floor.
                this.ray.IgnoreBody = this.BodyComponent;
            }

            reboundSpeed = 0.0f; 
            timer = FlashDuration;
            timeRemaining = TimeLimit;

            Animator.BlinkType = AnimatedObject2d.BlinkTypes.Normal;
            Animator.CurrentAnimation = StartAnim;

            if( !FlashOnStop
             && !DieOnFinish
             && !Persistent
             && !FadeOnFinish
             && !ShouldDieAfterTimeLimit )
            {
                string fname = Filename != null ? Filename : "(null)";
                log.Warn(string.Format("GameFX \"{0}\" doesn't die when animation is done and doesn't die when finished, this will probably result in a GameFX that will never disappear.", fname));
            }
        }

        /// <summary>
        /// True when neither flashing nor fading is set, or when DieOnFinish is set. For example,
        /// FlashOnStop with no DieOnFinish gives false, so running out of time starts the blink
        /// instead of stopping.
        /// </summary>
        public bool ShouldDieAfterTimeLimit {
            get {
                return ( FlashOnStop == false && FadeOnFinish == false ) || DieOnFinish;
            }
        }

        public override void ProcessMessage( ParisObject sender, int messageType, MessageExtraInfo param ) {
            base.ProcessMessage( sender, messageType, param );
            switch( (MessageType)messageType ) {
            // Passes the damage notification on to the owner of the attack's DamageInfo, so the
            // object that caused the damage is told about hits made through this FX.
            case MessageType.DidDamage:
                if( attackBoxDmgInfo != null && attackBoxDmgInfo.Owner != null ) { 
                    SendMessage( attackBoxDmgInfo.Owner, (int)MessageType.DidDamage, param );
                }
                break;
            }
        }

        public void SetAttackBox( CollisionMask attackBoxType, DamageInfo attackBoxDmgInfo ) {
            this.attackBoxType = attackBoxType;
            this.attackBoxDmgInfo = attackBoxDmgInfo;
            // Makes the collision manager pick up the new attack box type for this object.
            Scene2d.Active.CollisionManager.InvalidateGameObject( this );
        }

        /// <summary>
        /// Does nothing without a body. With gravity, the X cap from maxSpeed is kept and the Y cap
        /// and acceleration are replaced by the gravity values times GravityFactor. A factor of 0.5
        /// halves both. The rebound tracking also restarts from zero.
        /// </summary>
        public virtual void Throw( Vector3 impulse, Vector3 maxSpeed = default(Vector3) ) {
            if( BodyComponent != null ) {
                BodyComponent.Displacement.Speed = impulse;
                BodyComponent.Displacement.MaxSpeed = maxSpeed;
            
                if( this.HasGravity ) {
                    Vector3 horizontal = BodyComponent.Displacement.MaxSpeed * Vector3.UnitX;
                    this.reboundSpeed = 0.0f;
                    BodyComponent.Displacement.MaxSpeed = horizontal + PlayerSettings.GRAVITY_MAX * GravityFactor;
                    BodyComponent.Displacement.Acceleration = PlayerSettings.GRAVITY_ACCEL * GravityFactor;
                }
            }
        }

        protected virtual void CreateBody() {
            // With an empty CollisionBox no body is made, and all body-dependent code in this
            // class is skipped.
            if( !CollisionBox.IsEmpty && BodyComponent == null ) {
                BodyComponent = new RigidBody( this, CollisionBox );
                BodyComponent.Position = Position;
                // By default the body moves without colliding with anything. Only
                // IsCollidingWithPlayfield adds scenario objects and floor tiles.
                BodyComponent.CollideWith = (CollisionMask)0;
                BodyComponent.CollideWithTiles = (PlayfieldMask)0;

                if( IsCollidingWithPlayfield ) {
                    BodyComponent.CollideWith = CollisionMask.Object_ScenarioObject;
                    BodyComponent.CollideWithTiles = PlayfieldMask.Mask_Floor;
                }
            }
        }

        public override void Uninit() {
            base.Uninit();
            if( BodyComponent != null ) {
                BodyComponent.Destroy();
                // Cleared so that a later CreateBody can build a new body.
                BodyComponent = null;
            }
        }

        /// <summary>
        /// Needs ray to exist, which holds only for gravity FX that have been Reset. Casts straight
        /// down 3000 units. On a hit the FX snaps to the contact point. On a miss it is moved to
        /// the ray's end, clamped to the playfield's pixel size with a 64-unit margin on each side.
        /// </summary>
        private void TeleportToFloor() {
            Vector2 rayStart = this.Position2D;
            Vector2 rayEnd = rayStart + Vector2.UnitY * 3000f;
            
            this.ray.Start = rayStart;
            this.ray.End = rayEnd;
            this.ray.TestMask = DirectionTests.Left | DirectionTests.Right;

            Vector2 collisionPoint;
            if( Scene2d.Active.CollisionManager.RayCast( this.ray, out collisionPoint ) )
            {
                this.Position2D = collisionPoint;
                return;
            }
            else {
                TileLayer collisionLayer = Scene2d.Active.Playfield.CollisionLayer;
                rayEnd.X = ParisMath.Clamp( rayEnd.X, -64f, collisionLayer.Width * collisionLayer.TileScale + 64f );
                rayEnd.Y = ParisMath.Clamp( rayEnd.Y, -64f, collisionLayer.Height * collisionLayer.TileScale + 64f );
                this.Position2D = rayEnd;
            }
        }

        public override void OnSuspendScene() {
            // When a persistent FX is requeued.
            // If it has a BodyComponant (an entity that's falling to the ground for example),
            // it doesn't die when collision happens (since it's not displayed either)
            // so we just kill it one way or the other.
            if( Persistent && !dead && HasGravity) {
                if( HasGravity ) {
                    TeleportToFloor();
                    // With no bounces left and no speed, Tick applies no more bounce response to
                    // the object that was dropped to the floor.
                    currentBounceCount = 0;
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                }
                // Calls the base Stop directly, skipping any Stop override in this class
                // hierarchy.
                base.Stop();
            }

            base.OnSuspendScene();
        }

        public override void Tick( float deltaTime ) {
            base.Tick( deltaTime );

            movementDelayTimer -= deltaTime;

            // Once the delay has run out, displacement stays on for the rest of the FX's life.
            if( movementDelayTimer <= 0 ) {
                if( BodyComponent != null ) {
                    BodyComponent.Displacement.Enabled = true;
                }
            }

            // Runs only while the countdown is not negative. TimeLimit 0 expires on the first
            // tick. A negative TimeLimit never expires, and once expired the countdown is not
            // checked again.
            if( timeRemaining >= 0.0f ) {
                timeRemaining -= deltaTime;
                if( timeRemaining <= 0.0f ) {
                    isFlashing = true;
                    if( ShouldDieAfterTimeLimit ) {
                        Stop();
                    }
                }
            }

            if( BodyComponent != null ) {
                // Records the peak downward speed of the current fall for use in the next rebound.
                if( BodyComponent.Displacement.Speed.Y > reboundSpeed ) {
                    reboundSpeed = BodyComponent.Displacement.Speed.Y;
                }

                if( BodyComponent.Displacement.Enabled && HasGravity && IsCollidingWithPlayfield ) {
                    if( BodyComponent.Displacement.Speed.X != 0 && CanFlipAnimator ) {
                        // The sprite is flipped while moving right.
                        Animator.HorizontalFlipped = ( BodyComponent.Displacement.Speed.X > 0.0f );
                    }
                
                    if( BodyComponent.HasCollidedWithPlayfieldOnX ) {
                        // The ratio becomes BounceRatio.X plus or minus up to 5%. With
                        // BounceRatio.X 0.5 and a roll of 2, it is 0.5*0.02+0.5=0.51. A horizontal
                        // cap of 200 then becomes a speed of -102, away from the wall.
                        float randomRatio = ParisMath.GetRandom(-5,5)/100.0f;
                        
                        randomRatio = BounceRatio.X * randomRatio + BounceRatio.X;

                        Vector3 speed = BodyComponent.Displacement.MaxSpeed;
                        speed.X *= -randomRatio;
                        // The vertical speed is kept, so hitting a wall does not stop the fall.
                        speed.Y = BodyComponent.Displacement.Speed.Y;

                        Vector3 horizontal = Vector3.UnitX * speed.X;
                        BodyComponent.Displacement.Speed = speed;
                        // The new horizontal speed becomes the new horizontal cap, with gravity
                        // restored on Y.
                        BodyComponent.Displacement.MaxSpeed = horizontal + PlayerSettings.GRAVITY_MAX * GravityFactor;
                    }
                    else if( BodyComponent.HasCollidedWithPlayfieldOnY ) {
                        currentBounceCount--;
                        // On the last allowed floor hit the FX settles. Its body is switched off
                        // if it touched a playfield tile, the animation freezes and flashing
                        // starts. It stops at once when it neither flashes nor fades, or when
                        // DieOnFinish is set.
                        if( currentBounceCount == 0) {
                            if( BodyComponent.PlayfieldCollisionType != PlayfieldMask.None ) {
                                BodyComponent.Enabled = false;
                            }

                            Animator.Paused = true;
                            isFlashing = true;
                            if( !FlashOnStop && !FadeOnFinish || DieOnFinish) {
                                Stop();
                            }
                        }
                        else {
                            float randomRatio = ParisMath.GetRandom(-5,5)/100.0f;
                            // The rebound is the peak fall speed times BounceRatio.Y, plus or
                            // minus 5%. A peak of 400 with ratio 0.5 and roll 0 gives 200, so the
                            // Y speed becomes -200 (upward). Math.Max limits it to no faster than
                            // GRAVITY_MAX.Y upward.
                            randomRatio = BounceRatio.Y * randomRatio + BounceRatio.Y;

                            reboundSpeed = reboundSpeed * randomRatio;
                            Vector3 speed = BodyComponent.Displacement.MaxSpeed;
                            // The horizontal cap shrinks by BounceRatio.X on every bounce, so
                            // sideways drift dies away.
                            speed.X *= BounceRatio.X;
                            speed.Y = (float)Math.Max( -reboundSpeed, -PlayerSettings.GRAVITY_MAX.Y );

                            Vector3 horizontal = Vector3.UnitX * speed.X;
                            BodyComponent.Displacement.Speed = speed;
                            BodyComponent.Displacement.MaxSpeed = horizontal + PlayerSettings.GRAVITY_MAX * GravityFactor;

                            // Cleared so that the next fall measures its own peak.
                            this.reboundSpeed = 0.0f;
                        }
                    }
                }
            }

            // FlashOnStop is checked first, then FadeOnFinish, then DieOnFinish, so only one
            // end-of-life mode runs.
            if( FlashOnStop ) {
                if( isFlashing ) {
                    timer-= deltaTime;

                    if( Animator.BlinkType != AnimatedObject2d.BlinkTypes.Down ) {
                        Animator.BlinkType = AnimatedObject2d.BlinkTypes.Down;
                    }

                    // A fast blink of 0.02 while the FlashDuration countdown runs.
                    Animator.BlinkTime = 0.02f;

                    if( timer < 0.0f) {
                        Stop();
                    }
                }
            }
            else if( FadeOnFinish ) {
                if( isFlashing ) {
                    timer -= deltaTime;
                    // Opacity follows the time left: FlashDuration 1 with timer 0.5 gives alpha
                    // 127.
                    Animator.AnimColor = new Color( 255, 255, 255, (int)(timer * 255 / FlashDuration ) );

                    if( timer < 0.0f ) {
                        Stop();
                    }
                }
            }
            else if( DieOnFinish && Animator.Finished ) {
                Stop();
            }
        }

        public override void PostTick( float deltaTime ) {
            base.PostTick( deltaTime );
            if( BodyComponent != null ) {
                // Copies the body's position after physics. This goes through the Position setter,
                // which writes the same value back into the body.
                Position = BodyComponent.Position;
            }
        }

        public override void PostCollision( RigidBody contact ) {
            base.PostCollision( contact );
            // Called after a body contact, so it expects BodyComponent to exist.
            this.Position = this.BodyComponent.Position;
        }

        public override Rectangle GetSelectionZone() {
            Rectangle selRect = Animator.GetCurrentFrameRect( true );

            if( selRect.Width <= 2 ) {
                selRect.Width = 10; // some FX got a small rect. Make it bigger for the selection.
                selRect.Height = 10;
            }

            return selRect;
        }

        public override void RenderEditor() {
            base.RenderEditor();
            // Keeps showing StartAnim in the editor so the placed FX previews its first animation.
            Animator.CurrentAnimation = StartAnim;

            if( Selected && BodyComponent != null) {
                BodyComponent.RenderDebug();
            }
        }
    }
}
