/*
 * Runs a hazard that projects a chain from its origin along its facing, horizontally or vertically
 * with Rotate90, and pushes players back instead of damaging them. In the Idle state, CheckChain
 * raycasts each frame to find where the chain stops and whether a player crosses it. On a
 * crossing, ComputeChainCollision builds the chain's box, the shallower overlap axis picks a push
 * direction, and a Boost message is sent to the player. A matching BoostAccepted reply makes the
 * chain flash and play a sound. While the scene runs below normal speed, the Slowmo state shows a
 * ghost look and skips all checks. UpdateGhostChainAction maps the chosen look onto the animators
 * that Render draws.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Effects;
using Paris.System;

namespace Paris.Game.Actor
{
    class GhostChain : Enemy
    {
        /// <summary>
        /// Furthest distance the chain is cast from the origin; CheckChain multiplies the unit
        /// direction by it before any hit or map clamping.
        /// </summary>
        private const float MAX_GHOST_CHAIN_LENGTH = 3000;
        /// <summary>
        /// Animation set path handed to the beam animator in Init.
        /// </summary>
        private const string GHOST_CHAIN_ANIM = "2d\\Animations\\GameObjects\\Objects\\Hazards\\GhostChain\\Ghostchain";
        #region Subclasses

        #region GhostChainComponent
        /// <summary>
        /// Pairs the repeating middle segment animation with the alpha applied to it, where 1.0 is
        /// fully opaque.
        /// </summary>
        private class GhostChainComponent
        {
            public GhostChainComponent(AnimationData.GhostchainAnimList anim, float opacity)
            {
                this.Anim = anim;
                this.Opacity = opacity;
            }

            public AnimationData.GhostchainAnimList Anim
            {
                get;
                private set;
            }

            public float Opacity
            {
                get;
                private set;
            }
        }
        #endregion

        #region GhostChainAnimInfo
        /// <summary>
        /// One row of CHAIN_ANIM: the middle segment look, whether the flash overlay is driven, and
        /// the two end-cap animations split between origin and far end by facing.
        /// </summary>
        private class GhostChainAnimInfo
        {
            public GhostChainAnimInfo(GhostChainComponent component, bool doFlash, AnimationData.GhostchainAnimList startAnim, AnimationData.GhostchainAnimList endAnim)
            {
                this.Component = component;
                this.DoFlash = doFlash;
                this.LeftAnim = startAnim;
                this.RightAnim = endAnim;
            }

            public GhostChainComponent Component
            {
                get;
                private set;
            }

            public bool DoFlash
            {
                get;
                set;
            }

            public AnimationData.GhostchainAnimList LeftAnim
            {
                get;
                private set;
            }

            public AnimationData.GhostchainAnimList RightAnim
            {
                get;
                private set;
            }
        }
        #endregion

        #endregion

        #region Fields

        #region Class Instance
        /// <summary>
        /// Backing field for Rotate90; Render and GetSelectionZone read it directly.
        /// </summary>
        private bool rotate90;
        #endregion

        #region Runtime
        private bool facingRight;
        /// <summary>
        /// Unit axis the chain extends along, set in Reset from the start facing and Rotate90.
        /// </summary>
        private Vector3 direction;
        /// <summary>
        /// Where the chain currently stops, written by CheckChain; Render draws no chain while it
        /// is zero.
        /// </summary>
        private Vector2 chainEndPosition;
        /// <summary>
        /// Look last applied by UpdateGhostChainAction; set to Count to force the next call to
        /// reapply all sprites.
        /// </summary>
        private GhostChainActions chainAction;

        /// <summary>
        /// Seconds of flash left; set to FlashTime on an accepted boost and counted down in Idle,
        /// and it also drives the flash alpha.
        /// </summary>
        private float flashTimer;
        /// <summary>
        /// Counts down in Idle; a BoostAccepted reply only flashes and plays sound once this has
        /// reached zero, so reactions fire at most once per 0.12 seconds.
        /// </summary>
        private float boostReactionCooldown;
        /// <summary>
        /// True between sending a Boost and receiving the matching BoostAccepted.
        /// </summary>
        private bool boostSent;
        /// <summary>
        /// Single reused Boost payload; ProcessMessage matches replies against this exact instance.
        /// </summary>
        private BoostMessageInfo boostMessage;

        /// <summary>
        /// Ray reused across frames, created on the first Reset.
        /// </summary>
        private RayCastInfo ray;
        #endregion

        /// <summary>
        /// Indexed by (int)GhostChainActions, so the row order must stay Solid, SolidFlash, Ghost.
        /// Count has no row and must never be passed to UpdateGhostChainAction.
        /// </summary>
        private static readonly GhostChainAnimInfo[] CHAIN_ANIM = new GhostChainAnimInfo[]
            {
                // GhostChainComponent anim                              doFlash, left anim                                  right anim
                new GhostChainAnimInfo(new GhostChainComponent(AnimationData.GhostchainAnimList.Solid, 1.0f), false, AnimationData.GhostchainAnimList.SpawnerRight, AnimationData.GhostchainAnimList.SpawnerLeft), //Idle
                new GhostChainAnimInfo(new GhostChainComponent(AnimationData.GhostchainAnimList.Solid, 1.0f), true,  AnimationData.GhostchainAnimList.SpawnerRight, AnimationData.GhostchainAnimList.SpawnerLeft), //Flash
                new GhostChainAnimInfo(new GhostChainComponent(AnimationData.GhostchainAnimList.Ghost, 0.8f), false, AnimationData.GhostchainAnimList.SpawnerRight, AnimationData.GhostchainAnimList.SpawnerLeft), //Ghost
            };

        private enum GhostChainActions
        {
            Solid,
            SolidFlash,
            Ghost,

            /// <summary>
            /// Not a look; marks that no look has been applied yet.
            /// </summary>
            Count
        }

        private enum GhostChainStates
        {
            /// <summary>
            /// Numbered from EnemyStates.Custom so it follows the base enemy states in the same
            /// FSM.
            /// </summary>
            Slowmo = (int)EnemyStates.Custom,

            Count,
            Custom = Count
        }

        #region Animations
        /// <summary>
        /// Draws the chain between origin and end from start, mid and end pieces; only the mid
        /// piece is made visible.
        /// </summary>
        private Game.Effects.BeamAnimator chainAnimator = new Game.Effects.BeamAnimator();
        /// <summary>
        /// Clock sprite drawn twice per frame, once just behind the origin and once just past the
        /// chain end.
        /// </summary>
        private AnimatedObject2d clockAnimator = new AnimatedObject2d();
        /// <summary>
        /// End-cap sprite at chainEndPosition, hidden until a look is applied.
        /// </summary>
        private AnimatedObject2d chainEndAnimator = new AnimatedObject2d();
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// The hazard cannot be damaged, hooked, bounced, comboed or hit by EMP.
        /// </summary>
        public override bool IsVulnerable
        {
            get { return false; }
        }

        public override bool IsHookTarget
        {
            get { return false; }
        }

        public override bool IsBounceTarget
        {
            get { return false; }
        }

        public override bool IsComboTarget
        {
            get { return false; }
        }

        public override bool IsEmpTarget
        {
            get { return false; }
        }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get { return GameRenderPriority.GamePriority.Hazard; }
        }

        // Parameters
        #region Class Parameters

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The spacing for the repeating middle segment of the chain.")]
        public float ChainSpacing
        {
            get;
            set;
        }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("The spacing for the end segment of the chain.")]
        public float ChainEndSpacing
        {
            get;
            set;
        }

        [Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("Rotate this object 90 degrees (vertical)")]
        public virtual bool Rotate90
        {
            get { return rotate90; }
            set
            {
                rotate90 = value;

                // Rotation and collision box follow the flag at once so editor changes show;
                // BodyComponent may still be null before Init.
                Animator.Rotation = (rotate90) ? MathHelper.PiOver2 : 0;
                if (BodyComponent != null)
                {
                    BodyComponent.CollisionRect = (rotate90) ? CollisionBox.Rotate90D() : CollisionBox;
                }
            }
        }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Speed to repulse the player from the hazard")]
        public float RepulseSpeed
        {
            get; set;
        }

        [Category("Class"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Class), Description("Time to flash the chain when the player hit them")]
        public float FlashTime
        {
            get; set;
        }

        [Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Description("Decides the facing position on start")]
        public override bool FaceRightOnStart
        {
            get
            {
                return base.FaceRightOnStart;
            }
            set
            {
                base.FaceRightOnStart = value;
                // Clearing chainAction forces UpdateGhostChainAction to redo the flips and end
                // caps for the new facing.
                chainAction = GhostChainActions.Count;
                UpdateGhostChainAction(GhostChainActions.Solid);
            }
        }
        #endregion

        #endregion

        public GhostChain()
            : base()
        {
            RepulseSpeed = 270f;
            FlashTime = 0.5f;
        }

        public override void Init()
        {
            base.Init();

            // Each extra animator needs its set path before Init; clock and end cap share this
            // object's animation set.
            chainAnimator.SetAnimationPaths(GHOST_CHAIN_ANIM);
            chainAnimator.Init();

            clockAnimator.AnimationSetPath = this.AnimationSet;
            clockAnimator.Init();

            chainEndAnimator.AnimationSetPath = this.AnimationSet;
            chainEndAnimator.Init();

            UpdateViewZone(this.ViewDistance);
        }

        protected override void AddMessageLinks()
        {
            base.AddMessageLinks();

            // Subscribes to BoostAccepted so ProcessMessage receives players' replies to this
            // chain's Boost messages.
            LinkMessage((int)MessageType.BoostAccepted);
        }

        public override void Reset()
        {
            // Get initial facing
            facingRight = FaceRightOnStart;
            // The direction starts on the X axis; with Rotate90 the X value moves into Y, so the
            // chain runs vertically with the same sign.
            direction = ParisMath.InvertFacing(Vector3.UnitX, facingRight);
            if (Rotate90)
            {
                float temp = direction.X;
                direction.X = direction.Y;
                direction.Y = temp;
            }

            // Applied before base.Reset and again after it, together with the rotated collision
            // box, so the rotation always ends up matching Rotate90.
            Animator.Rotation = (Rotate90) ? MathHelper.PiOver2 : 0;
            BodyComponent.CollisionRect = (rotate90) ? CollisionBox.Rotate90D() : CollisionBox;

            chainAnimator.Reset();
            clockAnimator.Reset();
            clockAnimator.CurrentAnimation = (int)AnimationData.GhostchainAnimList.Clock;
            chainEndAnimator.Reset();
            // The end cap stays hidden until UpdateGhostChainAction first runs.
            chainEndAnimator.Visible = false;

            base.Reset();

            Animator.Rotation = (Rotate90) ? MathHelper.PiOver2 : 0;
            // The hazard never moves and neither collides nor is collided with; players are found
            // by ray casts instead.
            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            BodyComponent.Displacement.Acceleration = Vector3.Zero;
            BodyComponent.CollideWith = CollisionMask.None;
            BodyComponent.CollisionType = CollisionMask.None;
            BodyComponent.LinkIgnore = true;

            // StartZoneDamage is overridden to do nothing, so contact never damages players.
            StopZoneDamage();

            if (ray == null)
            {
                // Casts against combat and wall playfield, ignoring fall-through tiles and
                // playfield bodies; the direction flags and mask are set per cast in CheckChain.
                ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, DirectionTests.AllStraightDirection, PlayfieldMask.Combat | PlayfieldMask.Wall, CollisionMask.Playfield);
                ray.IgnoreFallThru = true;
                ray.IgnorePlayfieldBodies = true;
            }
            // Refreshed on each Reset so the cast does not stop on this object's own body.
            ray.IgnoreBody = this.BodyComponent;

            // Forces the Begin step of Idle to apply the Solid look in full.
            chainAction = GhostChainActions.Count;

            boostSent = false;
            flashTimer = 0;
            boostReactionCooldown = 0;

            fsm.SetState((byte)States.Idle);
        }

        protected override void StartZoneDamage()
        {
            //Override to NOT damage the player
        }

        public override void Uninit()
        {
            chainAnimator.Uninit();

            base.Uninit();
        }

        protected override void AddStates()
        {
            base.AddStates();

            this.fsm.AddState(StateSlowmo);
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.None;
        }

        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.None;
        }

        protected override Rectangle GetDamageZone(bool facingRight, Vector3 position)
        {
            // With Rotate90 the zone is made relative to the object, rotated by 90 degrees, then
            // moved back, so it turns about the object's position.
            Rectangle zone = base.GetDamageZone(facingRight, position);
            if (Rotate90)
            {
                return ParisMath.OffsetExt(ParisMath.Rotate90D(ParisMath.OffsetExt(zone, -position)), position);
            }

            return zone;
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Lethal;
        }

        public override bool ShouldPersistGroupSwitch()
        {
            return true;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            chainAnimator.Tick(deltaTime);
            chainEndAnimator.Tick(deltaTime);
            clockAnimator.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();

            Vector2 objectPosition = this.Position2D;

            // The clock sits 8 units behind the origin, opposite the chain direction.
            clockAnimator.SetPosition(objectPosition - ParisMath.ToVector2(direction) * 8);
            clockAnimator.Render(this.GetRenderPriority());

            // Zero means no end has been set by CheckChain yet, so only the clock is drawn.
            if (chainEndPosition != Vector2.Zero)
            {
                chainAnimator.StartPosition = objectPosition;
                // The first piece uses half the mid spacing, the mid pieces the full ChainSpacing,
                // and the end piece 1.
                chainAnimator.StartSpacing = ChainSpacing / 2;

                chainAnimator.MidSpacing = ChainSpacing;

                chainAnimator.EndPosition = chainEndPosition;
                chainAnimator.EndSpacing = 1;

                // The ghost look draws at the camera trail start priority; otherwise the chain
                // sits a tenth of 1/256 off the object's own priority.
                chainAnimator.Priority = (chainAction == GhostChainActions.Ghost) ? PrioritySettings.GetRenderPriority(PrioritySettings.Priority.CameraTrailStart) : this.GetRenderPriority() + 0.00390625f * 0.1f;

                chainAnimator.Render();

                chainEndAnimator.Rotation = (rotate90) ? MathHelper.PiOver2 : 0;
                chainEndAnimator.SetPosition(chainEndPosition);
                chainEndAnimator.Render(this.GetRenderPriority());

                //Draw a clock on the end of the beam
                clockAnimator.SetPosition(chainEndPosition + ParisMath.ToVector2(direction) * 8);
                clockAnimator.Render(this.GetRenderPriority());
            }
        }

        public override void RenderDebug()
        {
            // Skipped in Slowmo, where chainEndPosition is not updated.
            if(fsm.CurrentState != (int)GhostChainStates.Slowmo)
            {
                Rectangle chainCollision;
                Vector3 chainCollisionPosition;
                ComputeChainCollision(out chainCollision, out chainCollisionPosition);

                // ComputeChainCollision returns the box origin separately, so it is copied into
                // the rectangle for drawing.
                chainCollision.X = (int)chainCollisionPosition.X;
                chainCollision.Y = (int)chainCollisionPosition.Y;

                Engine.Graphics.Renderer.Singleton.DrawRectangle(chainCollision, Color.Magenta);
            }
        }

        public override Rectangle GetSelectionZone()
        {
            // Editor selection uses the current frame rectangle, turned with the object when it is
            // vertical.
            Rectangle zone = this.Animator.GetCurrentFrameRect(false);

            if (rotate90)
            {
                zone = zone.Rotate90D();
            }

            return ParisMath.OffsetExt(zone, this.Position);
        }

        /// <summary>
        /// Sets chainEndPosition from the first cast, which hits only the playfield. It then ORs
        /// the player mask into the same ray and casts again, returning true only when that cast's
        /// first hit body belongs to a Player, meaning a player stands before the obstruction.
        /// </summary>
        private bool CheckChain(float deltaTime, out RigidBody body)
        {
            body = null;

            Vector2 objectPosition = this.Position2D;
            // Example: an origin at x 200 facing +X gives an end at x 3200 before any hit or
            // clamping.
            Vector2 chainEnd = objectPosition + ParisMath.ToVector2(direction) * MAX_GHOST_CHAIN_LENGTH;

            // Calculate raycast until obstruction.
            DirectionTests directions = 0;
            // Only the axis the chain lies on is tested.
            if (direction.X != 0)
            {
                directions |= DirectionTests.LeftToRight;
            }
            if (direction.Y != 0)
            {
                directions |= DirectionTests.TopToBottom;
            }

            ray.Start = objectPosition;
            ray.End = chainEnd;
            ray.TestMask = directions;
            // Reset to Playfield on every call, because the second cast below ORs in Player.
            ray.CollisionMask = CollisionMask.Playfield;
            Vector2 collisionPosition = Vector2.Zero;
            if(Scene2d.Active.CollisionManager.RayCast(ray, out collisionPosition, out body))
            {
                chainEndPosition = collisionPosition;
            }
            else
            {
                // Nothing to hit, clamp the chain.
                Engine.Graphics.Playfield.TileLayer map = Scene2d.Active.Playfield.CollisionLayer;
                // Without a hit, the end is kept within 64 units outside the map: a map 100 tiles
                // wide at scale 16 clamps X to -64..1664, so x 3200 becomes 1664.
                chainEnd.X = ParisMath.Clamp(chainEnd.X, -64f, map.Width * map.TileScale + 64);
                chainEnd.Y = ParisMath.Clamp(chainEnd.Y, -64f, map.Height * map.TileScale + 64);
                chainEndPosition = chainEnd;
            }

            ray.CollisionMask |= CollisionMask.Player;
            if (Scene2d.Active.CollisionManager.RayCast(ray, out collisionPosition, out body))
            {
                // A hit with no body or a non-player body counts as no contact.
                if (body != null && body.Owner is Player) 
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sprite changes apply only when the look differs from chainAction, while the flash alpha
        /// is refreshed on every call because flashTimer changes each frame.
        /// </summary>
        private void UpdateGhostChainAction(GhostChainActions action)
        {
            GhostChainAnimInfo info = CHAIN_ANIM[(int)action];

            if (chainAction != action)
            {
                chainAction = action;

                this.chainAnimator.StartAnimator.Visible = false;
                chainEndAnimator.Visible = true;
                chainEndAnimator.AnimColor = Color.White;

                // Keeps the mid segment's frame index across the animation swap, so switching
                // between solid and ghost does not restart its cycle.
                int frameCache = chainAnimator.MidAnimator.CurrentFrameID;

                chainAnimator.MidAnimator.CurrentAnimation = (int)info.Component.Anim;
                chainAnimator.MidAnimator.CurrentFrameID = frameCache;
                chainAnimator.MidAnimator.Visible = true;

                // Horizontal chains flip the mid segment both ways when facing left, and the
                // origin and far end take opposite end-cap animations according to facing.
                if (!Rotate90)
                {
                    chainAnimator.MidAnimator.VerticalFlipped = !FaceRightOnStart;
                    chainAnimator.MidAnimator.HorizontalFlipped = !FaceRightOnStart;

                    if (FaceRightOnStart)
                    {
                        Animator.CurrentAnimation = (int)info.LeftAnim;
                        Animator.HorizontalFlipped = true;

                        chainEndAnimator.CurrentAnimation = (int)info.RightAnim;
                        chainEndAnimator.HorizontalFlipped = true;
                    }
                    else
                    {
                        Animator.CurrentAnimation = (int)info.RightAnim;
                        Animator.HorizontalFlipped = true;

                        chainEndAnimator.CurrentAnimation = (int)info.LeftAnim;
                        chainEndAnimator.HorizontalFlipped = true;
                    }
                    Animator.Replay();
                    chainEndAnimator.Replay();
                }
                else
                {
                    // Vertical chains clear the end-cap flips and instead flip the mid segment
                    // according to facing.
                    Animator.CurrentAnimation = (int)((FaceRightOnStart) ? info.RightAnim : info.LeftAnim);
                    Animator.HorizontalFlipped = false;
                    Animator.VerticalFlipped = false;
                    Animator.Replay();

                    chainAnimator.MidAnimator.HorizontalFlipped = FaceRightOnStart;
                    chainAnimator.MidAnimator.VerticalFlipped = !FaceRightOnStart;

                    chainEndAnimator.HorizontalFlipped = false;
                    chainEndAnimator.VerticalFlipped = false;
                    chainEndAnimator.CurrentAnimation = (int)((FaceRightOnStart) ? info.LeftAnim : info.RightAnim);
                    chainEndAnimator.Replay();
                }

                // Alpha comes from the row's opacity: Solid at 1.0 gives 255 and Ghost at 0.8
                // gives 204.
                chainAnimator.MidAnimator.AnimColor = Color.FromNonPremultiplied(255, 255, 255, (int)(255 * info.Component.Opacity));
            }

            if (info.DoFlash)
            {
                chainAnimator.DoMidAnimatorFlash = true;
                // The flash fades with the timer: with FlashTime 0.5 and 0.25 seconds left, the
                // alpha is 127.
                chainAnimator.MidAnimatorFlashColor = Color.FromNonPremultiplied(255, 255, 255, (int)(flashTimer / FlashTime * 255));

            }
            else
            {
                chainAnimator.DoMidAnimatorFlash = false;
            }
        }

        /// <summary>
        /// Builds an axis-aligned box covering the chain from origin to chainEndPosition, with
        /// CollisionBox's width or height as its thickness across the chain. Its origin is the
        /// endpoint with the smaller coordinate along the chain, shifted back by half the thickness
        /// so the box is centred on the chain line. Horizontal example: origin x 100, end x 400,
        /// box height 20 gives width 300 at x 100 and y of the origin minus 10.
        /// </summary>
        private void ComputeChainCollision(out Rectangle collisionRect, out Vector3 collisionPosition)
        {
            Vector2 objectPosition = this.Position2D;

            collisionRect = new Rectangle();
            if (Rotate90)
            {
                //We need to make a chain that's vertical
                collisionRect.Width = this.CollisionBox.Width;
                collisionRect.Height = (int)Math.Abs(chainEndPosition.Y - objectPosition.Y);

                collisionPosition = (objectPosition.Y < chainEndPosition.Y) ? ParisMath.ToVector3(objectPosition) : ParisMath.ToVector3(chainEndPosition);

                collisionPosition.X = collisionPosition.X - this.CollisionBox.Width / 2;
            }
            else
            {
                collisionRect.Width = (int)Math.Abs(chainEndPosition.X - objectPosition.X);
                collisionRect.Height = this.CollisionBox.Height;

                collisionPosition = (objectPosition.X < chainEndPosition.X) ? ParisMath.ToVector3(objectPosition) : ParisMath.ToVector3(chainEndPosition);

                collisionPosition.Y = collisionPosition.Y - this.CollisionBox.Height / 2;
            }
        }

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            switch ((MessageType)messageType)
            {
                case MessageType.BoostAccepted:
                {
                    // Only counts a reply carrying this chain's own payload, and only while a
                    // boost is pending.
                    if (boostSent && param == boostMessage)
                    {
                        if (boostReactionCooldown <= 0)
                        {
                            // Plays a randomly picked sound, restarts the flash, and blocks
                            // further reactions for 0.12 seconds.
                            Paris.Engine.Audio.AudioManager.Singleton.PlaySound(ParisMath.GetRandom(15, 17));
                            flashTimer = FlashTime;
                            UpdateGhostChainAction(GhostChainActions.SolidFlash);
                            boostReactionCooldown = 0.12f;
                        }

                        // Cleared even during cooldown, so a later reply needs a new Boost to be
                        // sent first.
                        boostSent = false;
                    }
                    break;
                }
            }
        }

        #region FSM States
        public override void StateIdle(Paris.System.FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case Paris.System.FSM.FSM.StateStep.Begin:
                {
                    // chainAction is Count after Reset, so this applies the full Solid look.
                    UpdateGhostChainAction(GhostChainActions.Solid);
                    break;
                }
                case Paris.System.FSM.FSM.StateStep.Run:
                {
                    boostReactionCooldown -= deltaTime;

                    // Decremented before the test, so SolidFlash holds while flashTimer stays at
                    // or above zero.
                    flashTimer -= deltaTime;

                    if (flashTimer >= 0)
                    {
                        UpdateGhostChainAction(GhostChainActions.SolidFlash);
                    }
                    else
                    {
                        UpdateGhostChainAction(GhostChainActions.Solid);
                    }

                    Rectangle chainCollision;
                    Vector3 chainCollisionPosition;
                    RigidBody body;
                    if (CheckChain(deltaTime, out body))
                    {
                        Player player = body.Owner as Player;
                        if (player != null)
                        {
                            CollisionManager collManager = Scene2d.Active.CollisionManager;

                            ComputeChainCollision(out chainCollision, out chainCollisionPosition);

                            // The push goes along the axis of shallower overlap with the depth's
                            // sign reversed: depths of -5 horizontal and 12 vertical give
                            // direction (1,0,0).
                            float leftIntersect = collManager.GetHorizontalIntersectionDepth(chainCollisionPosition, chainCollision, player.BodyComponent.Position, player.BodyComponent.CollisionRect);
                            float topIntersect = collManager.GetVerticalIntersectionDepth(chainCollisionPosition, chainCollision, player.BodyComponent.Position, player.BodyComponent.CollisionRect);

                            Vector3 biasForce = Vector3.Zero;
                            if (Math.Abs(leftIntersect) < Math.Abs(topIntersect))
                            {
                                biasForce = new Vector3(-Math.Sign(leftIntersect), 0, 0);
                            }
                            else
                            {
                                biasForce = new Vector3(0, -Math.Sign(topIntersect), 0);
                            }

                            // A zero depth on the chosen axis makes Math.Sign return 0 and the
                            // vector zero, so no boost is sent.
                            if (biasForce != Vector3.Zero)
                            {
                                biasForce.Normalize();

                                // Created once and reused so BoostAccepted replies can be matched
                                // by reference.
                                boostMessage = (boostMessage != null) ? boostMessage : new BoostMessageInfo();
                                boostMessage.BoostDirection = biasForce;
                                boostMessage.BoostSpeed = RepulseSpeed;
                                boostSent = true;

                                SendMessage(player, (int)MessageType.Boost, boostMessage);
                            }
                        }
                    }

                    // Any slowdown below normal scene speed switches to the Slowmo ghost look.
                    if (Scene2d.Active.SpeedRatio < 1f)
                    {
                        fsm.ChangeState((byte)GhostChainStates.Slowmo);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Applies the Ghost look every frame without ray casts or pushes, leaving chainEndPosition
        /// as it was, and returns to Idle once scene speed is back to 1 or more.
        /// </summary>
        public void StateSlowmo(Paris.System.FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case Paris.System.FSM.FSM.StateStep.Run:
                {
                    UpdateGhostChainAction(GhostChainActions.Ghost);

                    if (Scene2d.Active.SpeedRatio >= 1.0)
                    {
                        fsm.ChangeState((byte)States.Idle);
                    }
                    break;
                }
            }
        }
        #endregion
    }
}
