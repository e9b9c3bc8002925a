/*
 * LaserWatcher is a fixed, hovering turret enemy that waits for a player in its detect radius,
 * opens into an alert state and, after a shoot delay, fires a beam that turns toward the player
 * and damages any player the beam crosses. The Idle and Alert FSM steps do the work on each tick.
 * Each step raycasts the beam end in CheckLaser, picks a beam phase through UpdateBeamAction, and
 * may steer and damage through UpdateAttack. UpdateBeamAction copies the phase's look from the
 * BEAM_ANIM table into fields that Render draws from. laserAnimTimer is shared by all of them and
 * measures time inside the current beam sequence. When the alert ends during an attack, the
 * residue flag and a frozen end point let Idle keep drawing a fading beam for a short time.
 */
using System;
using System.Linq;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.Engine.Physic;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Scene;
using Paris.Engine.Context;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Damage;
using FSM = Paris.System.FSM;

namespace Paris.Game.Actor
{
    /// <summary>
    /// Stays in place: Reset zeroes and disables its displacement and clears its collision flags,
    /// so all motion is the visual hover bob exposed through AnimationOffset.
    /// </summary>
    public class LaserWatcher : Enemy
    {
        /// <summary>
        /// Extends the base enemy state numbering with one state of its own.
        /// </summary>
        public enum WatcherStates
        {
            /// <summary>
            /// Takes the first free slot after the base Enemy states, which is the value passed to
            /// fsm.ChangeState to enter StateAlert.
            /// </summary>
            Alert = (int)Enemy.EnemyStates.Custom,
            Count = Alert + 1,
            /// <summary>
            /// Custom equals Count, so a further subclass can start its own states right after
            /// Alert.
            /// </summary>
            Custom = Count,
        }

        /// <summary>
        /// Holds the visual settings for one beam phase. UpdateBeamAction copies them into the
        /// watcher's fields when the phase changes.
        /// </summary>
        private class BeamAnimInfo
        {
            /// <summary>
            /// A null animation hides the matching animator instead of playing something.
            /// </summary>
            public AnimationData.Laser360AnimList? StartAnim { get; set; }
            public int LineWidth { get; set; }
            public Color LineColor { get; set; }

            public AnimationData.Laser360AnimList? GlowAnim { get; set; }
            /// <summary>
            /// Zero keeps the glow animation's own texture. Any other value selects that index from
            /// the glow animation data's Texture list as an override.
            /// </summary>
            public int GlowTextureID { get; set; }
            public Color GlowColor { get; set; }

            /// <summary>
            /// Time in seconds for the glow sprites to slide one GLOW_SPACING along the beam. Zero
            /// or less disables scrolling in Render.
            /// </summary>
            public float LaserScrollSpeed { get; set; }
            public AnimationData.Laser360AnimList? EndAnim { get; set; }

            /// <summary>
            /// When true, Render draws the glow and the line only on the visible half of the
            /// isBlinkVisible toggle.
            /// </summary>
            public bool Blink { get; set; }
        }

        /// <summary>
        /// The order must match BEAM_ANIM, because each value is used directly as an index into
        /// that table.
        /// </summary>
        private enum BeamActions
        {
            Off,
            WarningAttack,
            AttackBegin,
            Attack,
            Residue,
            /// <summary>
            /// Count has no table entry. It is only assigned to beamAction so that the next
            /// UpdateBeamAction call always sees a change.
            /// </summary>
            Count
        }

        /// <summary>
        /// Distance cast from the beam start before the end point is clamped to the playfield.
        /// </summary>
        private const float MAX_LASER_LENGTH = 3000f;
        private const string LASER_BEAM_ANIM = "2d\\Animations\\GameObjects\\Bullet\\Laser360\\Laser360";
        /// <summary>
        /// Distance in world units between glow sprites along the beam. A 45-unit beam gets 45/9+1
        /// = 6 sprites.
        /// </summary>
        private const int GLOW_SPACING = 9;
        /// <summary>
        /// One entry per BeamActions value, in enum order.
        /// </summary>
        private static readonly BeamAnimInfo[] BEAM_ANIM = new BeamAnimInfo[] {
            new BeamAnimInfo { // BeamActions.Off
                // Off has a line width of 0 and a default LineColor with zero alpha, so Render
                // skips the line, and every animator is hidden.
                StartAnim = null,

                LineWidth = 0,

                GlowAnim = null,
                GlowTextureID = 0,
                GlowColor = Color.Transparent,

                EndAnim = null
            },
            new BeamAnimInfo { // BeamActions.WarningAttack
                StartAnim = AnimationData.Laser360AnimList.Muzzleflash,

                LineWidth = 6,
                LineColor = Color.Pink,

                GlowAnim = AnimationData.Laser360AnimList.Beamcircles,
                GlowTextureID = 1,
                GlowColor = new Color(251, 181, 151, 128),
                LaserScrollSpeed = 0.1f,
                
                EndAnim = AnimationData.Laser360AnimList.Splashyellow,

                Blink = true
            },
            new BeamAnimInfo { // BeamActions.AttackBegin
                StartAnim = AnimationData.Laser360AnimList.Muzzleflash,

                LineWidth = 6,
                LineColor = Color.White,

                GlowAnim = AnimationData.Laser360AnimList.Beamcircles,
                GlowTextureID = 1,
                GlowColor = new Color(251, 181, 151, 128),
                LaserScrollSpeed = 0.1f,
                
                EndAnim = AnimationData.Laser360AnimList.Splashyellow
            },
            new BeamAnimInfo { // BeamActions.Attack
                StartAnim = AnimationData.Laser360AnimList.Muzzleflash,

                LineWidth = 4,
                LineColor = Color.White,

                GlowAnim = AnimationData.Laser360AnimList.Beamcircles,
                GlowTextureID = 0,
                GlowColor = new Color(255, 255, 255, 96),
                LaserScrollSpeed = 0.1f,

                EndAnim = AnimationData.Laser360AnimList.Splashyellow
            },
            new BeamAnimInfo { // BeamActions.Residue
                StartAnim = AnimationData.Laser360AnimList.Muzzleflash,

                LineWidth = 2,
                LineColor = new Color(255, 255, 255, 112),

                GlowAnim = AnimationData.Laser360AnimList.Beamcircles,
                GlowTextureID = 0,
                GlowColor = new Color(255, 255, 255, 64),
                LaserScrollSpeed = 0.2f,

                EndAnim = AnimationData.Laser360AnimList.Splashyellow
            }
        };

        /// <summary>
        /// Set when the alert ends while the beam is firing. Idle then shows the Residue phase
        /// until laserAnimTimer reaches LaserResidueAnimDuration.
        /// </summary>
        private bool residue;
        /// <summary>
        /// Counts down from ShootDelay while a target is in range. The attack runs once it reaches
        /// zero or below.
        /// </summary>
        private float shootTimer;
        /// <summary>
        /// Time inside the current beam sequence. UpdateAttack compares it with the phase
        /// durations, and Render uses it for glow scrolling.
        /// </summary>
        private float laserAnimTimer;
        
        private Vector2 laserDirection;
        private Vector2 laserPreviousDirection;
        /// <summary>
        /// Updated only when a player is passed to UpdateAim, so during the alert cooldown the beam
        /// keeps turning toward the last known point.
        /// </summary>
        private Vector3 lastSeenPosition;
        private Vector2 laserEndPosition;
        /// <summary>
        /// Copy of laserEndPosition frozen when the alert ends. The Residue phase draws to it, so
        /// the fading beam does not follow later raycasts.
        /// </summary>
        private Vector2 laserResidueEndPosition;

        /// <summary>
        /// Signed turn rate in radians per second. It is eased toward a target rate by
        /// LaserRotationAccel.
        /// </summary>
        private float laserRotationSpeed;
        private float laserGlowScrollTimer;

        private int laserLineWidth;
        private Color laserLineColor;

        private float laserScrollSpeed;

        private float hoverTimer;
        /// <summary>
        /// Vertical bob set only in Alert and cleared in Idle. Render adds it to the overlay
        /// positions, and AnimationOffset exposes it.
        /// </summary>
        private Vector3 hoverOffset;

        private float alertCooldownTimer; // How long it's been since we've un-seen the player

        // Blink stuff
        private float blinkTimer;
        /// <summary>
        /// Flipped by UpdateBeamAction every BlinkDuration seconds while the current phase has
        /// Blink set.
        /// </summary>
        private bool isBlinkVisible;

        // End-position ray
        private RayCastInfo ray;

        /// <summary>
        /// Passed as the damage source to the player. Its Position is set to the watcher's position
        /// before each hit.
        /// </summary>
        GameObject2d laserObject = new GameObject2d();

        /// <summary>
        /// Mouth and eye overlays use the main Animator's animation set and are drawn on top of it.
        /// </summary>
        AnimatedObject2d mouthAnimator = new AnimatedObject2d();
        AnimatedObject2d eyeAnimator = new AnimatedObject2d();
        /// <summary>
        /// Start, glow and end pieces of the beam all read the shared LASER_BEAM_ANIM set.
        /// </summary>
        AnimatedObject2d laserStartAnimator = new AnimatedObject2d();
        AnimatedObject2d laserGlowAnimator = new AnimatedObject2d();
        AnimatedObject2d laserEndAnimator = new AnimatedObject2d();
        /// <summary>
        /// Count until Reset applies Off. After that it always names a valid BEAM_ANIM entry.
        /// </summary>
        BeamActions beamAction = BeamActions.Count;

        /// <summary>
        /// Default tuning: the turn rate grows by 240 degrees per second each second up to 40
        /// degrees per second. The warning lasts 0.4 s, and the begin and residue phases last 0.06
        /// s each.
        /// </summary>
        public LaserWatcher()
        {
            LaserRotationAccel = 240f;
            LaserRotationMaxSpeed = 40f;

            LaserOffset = new Vector3(0f, 5f, 0f);
            LaserBeginAnimDuration = 0.06f;
            LaserResidueAnimDuration = 0.06f;
            LaserWarningDuration = 0.4f;
            // Works out to 1/60 s, so the warning beam toggles about once per frame at 60 frames
            // per second.
            BlinkDuration = ((1f / 60f) * 2f) * 0.5f;
        }

        /// <summary>
        /// Applied to the player on every Alert step where the second ray in CheckLaser finds a
        /// player body after the warning has ended.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("Damage to deal when hit by the laser.")]
        public float LaserDamage
        {
            get;
            set;
        }

        /// <summary>
        /// While laserAnimTimer is below this, the beam holds its initial direction and deals no
        /// damage.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("Duration of the warning phase")]
        public float LaserWarningDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Length of the AttackBegin phase, which starts right after the warning ends.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("Duration to play the 'start' animation of the laser beam.")]
        public float LaserBeginAnimDuration
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.CLASS)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("Duration to play the 'residue' animation of the laser beam.")]
        public float LaserResidueAnimDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Converted to radians in UpdateAim. Its sign is ignored, because only its absolute value
        /// is used.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("Acceleration to rotate the laser from its current position to its target, in degrees-per-second.")]
        public float LaserRotationAccel
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("Max speed to rotate the laser from its current position to its target, in degrees-per-second.")]
        public float LaserRotationMaxSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// Added to Position to get the beam start, both in 2D for raycasts and drawing and in 3D
        /// for aiming.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("The position of the laser beam relative to the turret.")]
        public Vector3 LaserOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the hover bob, which is zero outside Alert.
        /// </summary>
        public override Vector3 AnimationOffset { get { return hoverOffset; } }

        /// <summary>
        /// Radius used by Idle to find a target, measured from the beam start.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("How far this enemy can detect the player when in detection mode (not alerted yet).")]
        public float DetectRadius
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("How far this enemy can detect the player once alerted.")]
        public float AlertRadius
        {
            get;
            set;
        }

        /// <summary>
        /// Seconds without a target in AlertRadius before Alert falls back to Idle.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("Amount of time before the alert wears off, in seconds.")]
        public float AlertCooldown
        {
            get;
            set;
        }

        /// <summary>
        /// Reloaded into shootTimer by Reset and by each entry into Idle.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("The delay before attacking.")]
        public float ShootDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Half-period of the blink toggle, in seconds.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("Duration of the blink")]
        public float BlinkDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Splits the angle into eight 45-degree sectors, rounding to the nearest one, and returns
        /// the eye animation for that sector. For angle 0: (0+2pi)%2pi = 0, and 0*8/2pi+0.5 = 0.5,
        /// giving frame 0. For angle -pi/2: pi/2*8/2pi+0.5 = 2.5, giving frame 2. For angle pi/4:
        /// 7pi/4 gives 7.5, which becomes frame 7.
        /// </summary>
        private static AnimationData.Sp_sentinel01AnimList GetEyeAttackAnimation(float angle)
        {
            // The final %8 folds values that round up to 8, such as angles just short of a full
            // turn, back to sector 0.
            int frame = (int)(((-angle + Math.PI * 2.0) % (Math.PI * 2.0)) * 8.0 / (Math.PI * 2.0) + 0.5) % 8;
            switch(frame)
            {
                case 0:
                    return AnimationData.Sp_sentinel01AnimList.SentinelBandeauAttackEye090;
                case 1:
                    return AnimationData.Sp_sentinel01AnimList.SentinelBandeauAttackEye045;
                case 2:
                    return AnimationData.Sp_sentinel01AnimList.SentinelBandeauAttackEye000;
                case 3:
                    return AnimationData.Sp_sentinel01AnimList.SentinelBandeauAttackEye325;
                case 4:
                    return AnimationData.Sp_sentinel01AnimList.SentinelBandeauAttackEye280;
                case 5:
                    return AnimationData.Sp_sentinel01AnimList.SentinelBandeauAttackEye225;
                case 6:
                    return AnimationData.Sp_sentinel01AnimList.SentinelBandeauAttackEye180;
                case 7:
                    return AnimationData.Sp_sentinel01AnimList.SentinelBandeauAttackEye135;
            }

            // Reached only when frame falls outside 0 to 7, which can happen when the % operands
            // go negative.
            return AnimationData.Sp_sentinel01AnimList.SentinelBandeauAttackEye000;
        }

        /// <summary>
        /// Sets the animation sets that UpdateBeamAction reads when it assigns animations and looks
        /// up glow textures.
        /// </summary>
        public override void Init()
        {
            base.Init();

            laserObject.Init();
            mouthAnimator.AnimationSetPath = Animator.AnimationSetPath;
            mouthAnimator.Init();
            eyeAnimator.AnimationSetPath = Animator.AnimationSetPath;
            eyeAnimator.Init();

            // The three beam animators share one set but are separate objects, so each keeps its
            // own animation and position.
            laserStartAnimator.AnimationSetPath = LASER_BEAM_ANIM;
            laserStartAnimator.Init();
            laserGlowAnimator.AnimationSetPath = LASER_BEAM_ANIM;
            laserGlowAnimator.Init();
            laserEndAnimator.AnimationSetPath = LASER_BEAM_ANIM;
            laserEndAnimator.Init();
        }

        /// <summary>
        /// Returns the watcher to idle with the beam off and all timers cleared.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // Physics
            BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.Speed = BodyComponent.Displacement.Acceleration = Vector3.Zero;
            // With displacement disabled and nothing in CollideWith, the body stays fixed where it
            // was placed.
            BodyComponent.Displacement.Enabled = false;
            BodyComponent.CollideWith = 0;
            BodyComponent.LinkIgnore = true;
            
            Animator.CurrentAnimation = (int)AnimationData.LaserWatcherAnimList.LaserTurretIdle;
            laserAnimTimer = 0f;
            residue = false;

            laserObject.Reset();

            mouthAnimator.Reset();
            mouthAnimator.Visible = false;

            eyeAnimator.Reset();
            eyeAnimator.Visible = false;

            // Reset states
            hoverTimer = 0f;
            shootTimer = ShootDelay;
            alertCooldownTimer = 0f;

            laserRotationSpeed = 0f;
            laserGlowScrollTimer = 0f;

            laserDirection = Vector2.Zero;
            laserPreviousDirection = Vector2.Zero;
            laserEndPosition = Vector2.Zero;

            // The ray is created once and reused. CheckLaser rewrites its start, end, test mask
            // and collision mask on each call.
            if (ray == null)
            {
                ray = new RayCastInfo(Vector2.Zero, Vector2.Zero, DirectionTests.All, PlayfieldMask.Type1, CollisionMask.CM_8);
                ray.IgnoreFallThru = true;
            }
            // Set on every Reset so that raycasts skip the watcher's own body.
            ray.IgnoreBody = BodyComponent;

            // Forcing Count makes the following call see a change, so the Off settings are applied
            // even if beamAction was already Off.
            beamAction = BeamActions.Count;
            UpdateBeamAction(BeamActions.Off, 0f);
        }

        /// <summary>
        /// Registers StateAlert in addition to the base enemy states.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(StateAlert);
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.HARMLESS_ENEMY;
        }

        /// <summary>
        /// In game, draws the body and its overlays, aura copies and tint, and then the beam. In
        /// editor mode, or when the main animator is hidden (as after death), it falls back to the
        /// base rendering.
        /// </summary>
        public override void Render()
        {
            if (!ContextManager.Singleton.EditorMode && Animator.Visible)
            {
                // Sync mouth animation
                mouthAnimator.SetPosition(Position + hoverOffset);
                eyeAnimator.SetPosition(Position + hoverOffset);

                Animator.Render(GetRenderPriority());
                mouthAnimator.Render(GetRenderPriority());
                eyeAnimator.Render(GetRenderPriority());

                Vector2 offset;
                Color leftShading;
                Color rightShading;
                Color shading;
                // When the aura effect is active, each of the three sprites is drawn twice,
                // shifted by the offset either way with left and right shading at a slightly
                // higher priority value, and then once more in place with the centre shading.
                if (GetAuraFXFrameData(out offset, out leftShading, out rightShading, out shading))
                {
                    Animator.Render(eyeAnimator.Position2D - offset, GetRenderPriority() + 0.000390625f, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, Animator.HorizontalFlipped, Animator.VerticalFlipped, leftShading);
                    Animator.Render(eyeAnimator.Position2D + offset, GetRenderPriority() + 0.000390625f, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, Animator.HorizontalFlipped, Animator.VerticalFlipped, rightShading);

                    mouthAnimator.Render(mouthAnimator.Position2D - offset, GetRenderPriority() + 0.000390625f, mouthAnimator.CurrentAnimation, mouthAnimator.CurrentFrameID, 1, mouthAnimator.HorizontalFlipped, mouthAnimator.VerticalFlipped, leftShading);
                    mouthAnimator.Render(mouthAnimator.Position2D + offset, GetRenderPriority() + 0.000390625f, mouthAnimator.CurrentAnimation, mouthAnimator.CurrentFrameID, 1, mouthAnimator.HorizontalFlipped, mouthAnimator.VerticalFlipped, rightShading);

                    eyeAnimator.Render(eyeAnimator.Position2D - offset, GetRenderPriority() + 0.000390625f, eyeAnimator.CurrentAnimation, eyeAnimator.CurrentFrameID, 1, eyeAnimator.HorizontalFlipped, eyeAnimator.VerticalFlipped, leftShading);
                    eyeAnimator.Render(eyeAnimator.Position2D + offset, GetRenderPriority() + 0.000390625f, eyeAnimator.CurrentAnimation, eyeAnimator.CurrentFrameID, 1, eyeAnimator.HorizontalFlipped, eyeAnimator.VerticalFlipped, rightShading);

                    Animator.Render(0f, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, shading);
                    mouthAnimator.Render(0f, mouthAnimator.CurrentAnimation, mouthAnimator.CurrentFrameID, 1, shading);
                    eyeAnimator.Render(0f, eyeAnimator.CurrentAnimation, eyeAnimator.CurrentFrameID, 1, shading);

                }

                // A colour effect with non-zero alpha adds one more tinted pass over all three
                // sprites.
                if (ActiveColorEffect.A != 0)
                {
                    Animator.Render(0f, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, ActiveColorEffect);
                    mouthAnimator.Render(0f, mouthAnimator.CurrentAnimation, mouthAnimator.CurrentFrameID, 1, ActiveColorEffect);
                    eyeAnimator.Render(0f, eyeAnimator.CurrentAnimation, eyeAnimator.CurrentFrameID, 1, ActiveColorEffect);
                }

                // The beam start uses only the X and Y of LaserOffset.
                Vector2 laserStart = Position2D + ParisMath.ToVector2(LaserOffset);
                // Residue draws to the frozen end point. Every other phase uses the end found by
                // the latest CheckLaser call.
                Vector2 laserEnd = (beamAction == BeamActions.Residue ? laserResidueEndPosition : laserEndPosition);

                var beamActionInfo = BEAM_ANIM[(int)beamAction];

                // Every beam piece except the end splash uses the object's priority raised by the
                // laser-effect layer. The splash uses the watcher's own priority.
                float renderPri = PrioritySettings.GetRenderPriority(ObjectPriority) + GameRenderPriority.GetRenderPriority(GameRenderPriority.GamePriority.LASER_EFFECT);

                // Render laser glow
                if (laserGlowAnimator.Visible)
                {
                    // A phase without Blink always draws. A phase with Blink draws only while
                    // isBlinkVisible is true.
                    if (!beamActionInfo.Blink || (beamActionInfo.Blink && isBlinkVisible))
                    {
                        Vector2 dir = laserEnd - laserStart;
                        if (dir != Vector2.Zero)
                        {
                            // Sprite count covers the beam at GLOW_SPACING steps. Integer
                            // truncation plus one means the last sprite can sit up to one spacing
                            // past the end once it scrolls.
                            int numGlow = (int)(dir.Length() / GLOW_SPACING) + 1;
                            dir.Normalize();
                            for (int i = 0; i < numGlow; i++)
                            {
                                // Each sprite shifts forward by the scroll fraction of one
                                // spacing. With speed 0.1 and laserAnimTimer 0.25, (0.25 %
                                // 0.1)/0.1 = 0.5, so every sprite moves 4.5 units along the beam.
                                laserGlowAnimator.SetPosition((Vector2)(laserStart + (i * GLOW_SPACING + (laserScrollSpeed > 0f ? ((laserAnimTimer % laserScrollSpeed) / laserScrollSpeed) * GLOW_SPACING : 0)) * dir));
                                laserGlowAnimator.Render(renderPri);
                            }
                        }
                    }
                }

                // Render laser line
                if (laserLineWidth > 0 && laserLineColor.A > 0)
                {
                    // Uses the same blink rule as the glow, so the warning line and its end splash
                    // flash together.
                    if (!beamActionInfo.Blink || (beamActionInfo.Blink && isBlinkVisible))
                    {
                        // The table colours are straight alpha, and FromNonPremultiplied converts
                        // them before drawing.
                        Renderer.Singleton.DrawLine(laserStart, laserEnd, laserLineWidth, Color.FromNonPremultiplied(laserLineColor.R, laserLineColor.G, laserLineColor.B, laserLineColor.A), renderPri);

                        laserEndAnimator.SetPosition(laserEnd);
                        // When the line is fully opaque, a square the size of the line width is
                        // drawn at the end and pulled back along the beam by width/2+1 (with width
                        // 6, that is 3+1 = 4 units). This covers the gap between the line and the
                        // wall.
                        laserEndAnimator.Render(GetRenderPriority());

                        //COVER THE GAP BETWEEN THE HEAD, THE LASER LINE AND THE WALL
                        if (laserLineColor.A == 255)
                            Renderer.Singleton.DrawBox(ParisMath.OffsetExt(new Rectangle((int)laserEnd.X - laserLineWidth / 2, (int)laserEnd.Y - laserLineWidth / 2, laserLineWidth, laserLineWidth), -laserDirection * (laserLineWidth / 2 + 1)), Color.FromNonPremultiplied(laserLineColor.R, laserLineColor.G, laserLineColor.B, laserLineColor.A), renderPri);
                    }
                }

                // Render laser initial muzzle flash
                if (laserStartAnimator.Visible)
                {
                    // The muzzle flash is placed at the beam start on each frame, because the
                    // start animator is never moved elsewhere.
                    laserStartAnimator.SetPosition(laserStart);
                    laserStartAnimator.Render(renderPri);
                }
            }
            else
            {
                // Covers editor mode and a hidden main animator, so the overlays and beam are not
                // drawn in those cases.
                base.Render();
            }
        }

        public override void RenderDebug()
        {
            base.RenderDebug();

            mouthAnimator.RenderDebug();
            eyeAnimator.RenderDebug();
        }

        /// <summary>
        /// Advances the overlays and the beam animators after the base tick.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            // A frozen watcher returns early, which stops the overlay and beam animations along
            // with the base object.
            if (IsFrozen)
                return;

            // Tick mouth animator as well
            mouthAnimator.Tick(deltaTime);
            eyeAnimator.Tick(deltaTime);

            laserStartAnimator.Tick(deltaTime);
            laserGlowAnimator.Tick(deltaTime);
            laserEndAnimator.Tick(deltaTime);
        }

        /// <summary>
        /// When selected in the editor, draws the detect radius in yellow and the alert radius in
        /// red.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();

            if (Selected)
            {
                Renderer.Singleton.DrawCircle(Position2D, DetectRadius, Color.Yellow);
                Renderer.Singleton.DrawCircle(Position2D, AlertRadius, Color.Red);
            }
        }

        /// <summary>
        /// Applies a beam phase. On a change of phase it copies the table settings into the render
        /// fields and restarts the muzzle flash. On every call it advances the blink toggle when
        /// the phase blinks.
        /// </summary>
        private void UpdateBeamAction(BeamActions action, float deltaTime)
        {
            var actionInfo = BEAM_ANIM[(int)action];

            // Switch animation
            if (beamAction != action)
            {
                // The warning sound plays once, on entry to the warning phase, because this block
                // only runs on a change.
                if (action == BeamActions.WarningAttack)
                {
                    Engine.Audio.AudioManager.Singleton.PlaySound((int)Data.SndID.LaserWarning);
                }

                // Stored before the animators are configured, so Render sees the new phase
                // together with its settings.
                beamAction = action;

                if (actionInfo.StartAnim.HasValue)
                {
                    laserStartAnimator.CurrentAnimation = (int)actionInfo.StartAnim.Value;
                    laserStartAnimator.Visible = true;
                }
                else
                {
                    laserStartAnimator.Visible = false;
                }

                if (actionInfo.GlowAnim.HasValue)
                {
                    laserGlowAnimator.CurrentAnimation = (int)actionInfo.GlowAnim.Value;
                    laserGlowAnimator.Visible = true;
                }
                else
                {
                    laserGlowAnimator.Visible = false;
                }

                if (actionInfo.EndAnim.HasValue)
                {
                    laserEndAnimator.CurrentAnimation = (int)actionInfo.EndAnim.Value;
                    laserEndAnimator.Visible = true;
                }
                else
                {
                    laserEndAnimator.Visible = false;
                }

                laserGlowAnimator.AnimColor = actionInfo.GlowColor;
                // Index 0 means no override, so the glow animation's own texture is used.
                if (actionInfo.GlowTextureID != 0)
                {
                    laserGlowAnimator.OverrideTexture = laserGlowAnimator.AnimationData.Texture[actionInfo.GlowTextureID];
                }
                else
                {
                    laserGlowAnimator.OverrideTexture = null;
                }

                laserLineWidth = actionInfo.LineWidth;
                laserLineColor = actionInfo.LineColor;

                laserScrollSpeed = actionInfo.LaserScrollSpeed;

                // Restarting the muzzle flash on each phase change makes it play again at the
                // start of each phase.
                laserStartAnimator.Replay();
            }

            // blinkTimer is not reloaded when the phase changes, so the first toggle in a new
            // blink phase depends on time left over from the previous one.
            if (actionInfo.Blink)
            {
                blinkTimer -= deltaTime;
                if (blinkTimer <= 0f)
                {
                    isBlinkVisible = !isBlinkVisible;
                    blinkTimer = BlinkDuration;
                }
            }

            // Accumulated on every call, including Off.
            laserGlowScrollTimer += deltaTime;
        }
        
        /// <summary>
        /// Called on every Alert step, so the beam sound is requested on each step spent in
        /// AttackBegin or Attack.
        /// </summary>
        private void PlayLaserSoundIfNeeded()
        {
            if (beamAction == BeamActions.Attack || beamAction == BeamActions.AttackBegin)
            {
                Engine.Audio.AudioManager.Singleton.PlaySound((int)Data.SndID.Laserbeam);
            }
        }

        /// <summary>
        /// Turns laserDirection toward lastSeenPosition at a rate that eases toward plus or minus
        /// LaserRotationMaxSpeed. The turn rate is full whenever the angle differs, so the beam
        /// sweeps past the target, slows, reverses and swings back across it.
        /// </summary>
        private void UpdateAim(Player player, float deltaTime)
        {
            laserPreviousDirection = laserDirection;

            // Update direction
            if (player != null)
            { 
                // Aims at the centre of the player's collision box. With a null player, the
                // previous point is kept.
                lastSeenPosition = ParisMath.ToVector3(player.BodyComponent.GetCollisionAtWorldPos().Center);
            }
         
            // Measured from the 3D beam start, so the angle is taken between the beam origin and
            // the target rather than from the watcher's centre.
            Vector3 currLineOfSightDir = lastSeenPosition - (Position + LaserOffset);
            float laserAngle = ParisMath.Angle(laserDirection);

            float delta;
            float targetRotationSpeed;
            if (currLineOfSightDir != Vector3.Zero)
            {
                // Calculate the shortest rotation direction
                float targetAngle = ParisMath.Angle(currLineOfSightDir);
                // atan2 of the sine and cosine wraps the difference into the range -pi to pi,
                // giving the shorter turn. With the laser at 350 degrees and the target at 10
                // degrees, da is +20 degrees rather than -340.
                float da = (float)Math.Atan2(Math.Sin(targetAngle - laserAngle), Math.Cos(targetAngle - laserAngle));
                if (da != 0f)
                {
                    // Full speed in the turn direction, converted to radians: 40 degrees per
                    // second becomes about 0.698 rad/s.
                    targetRotationSpeed = (Math.Sign(da) * LaserRotationMaxSpeed) * (float)Math.PI / 180f;
                }
                else
                {
                    targetRotationSpeed = 0f;
                }
            }
            else
            {
                targetRotationSpeed = 0f;
            }

            // Accelerates toward the target rate by a fixed step. At 240 degrees per second
            // squared (about 4.19 rad/s²) and deltaTime 1/60, the rate changes by about 0.07 rad/s
            // per step, so it reaches 0.698 from rest in about 10 steps.
            float ra = Math.Sign(targetRotationSpeed - laserRotationSpeed) * Math.Abs(LaserRotationAccel * (float)Math.PI/180f);
            laserRotationSpeed += ra * deltaTime;
            // Clamps an overshoot so the rate settles on the target instead of stepping past it.
            if ((((ra > 0f) && (laserRotationSpeed > targetRotationSpeed))) || (((ra < 0f) && (laserRotationSpeed < targetRotationSpeed))))
            {
                laserRotationSpeed = targetRotationSpeed;
            }

            // Rebuilding the direction from the angle keeps laserDirection at unit length.
            laserAngle += deltaTime * laserRotationSpeed;
            laserDirection = ParisMath.Vector2FromAngle(laserAngle);
        }
        
        /// <summary>
        /// Casts the beam twice. The first cast uses the CM_8 mask only and sets laserEndPosition,
        /// so the drawn beam runs through a player to whatever that mask hits. The second cast adds
        /// CM_9, and its body is handed back to callers, which decide on damage from it.
        /// </summary>
        private bool CheckLaser(float deltaTime, out RigidBody body)
        {
            body = null;

            Vector2 laserStart = Position2D + ParisMath.ToVector2(LaserOffset);
            Vector2 laserEnd = laserStart + laserDirection * MAX_LASER_LENGTH;
            // Only the axes along which the beam moves are tested. A beam pointing straight along
            // X tests only X.
            DirectionTests testMask = 0;
            if (laserDirection.X != 0f)
            {
                testMask |= DirectionTests.X;
            }
            if (laserDirection.Y != 0f)
            {
                testMask |= DirectionTests.Y;
            }
            ray.Start = laserStart;
            ray.End = laserEnd;
            ray.TestMask = testMask;
            // Setting the mask back here undoes the CM_9 added by the previous call.
            ray.CollisionMask = CollisionMask.CM_8;

            Vector2 intersection = Vector2.Zero;
            // A hit ends the beam at the intersection point.
            if (Scene2d.Active.CollisionManager.RayCast(ray, out intersection, out body))
            {
                laserEndPosition = intersection;
            }
            else
            {
                // Get playfield extents
                TileLayer tileLayer = Scene2d.Active.Playfield.CollisionLayer;
                // With no hit, the end is clamped to the collision layer plus a 64-unit margin. A
                // layer 100 wide with TileScale 16 limits X to the range -64 to 1664.
                laserEnd.X = ParisMath.Clamp(laserEnd.X, -64f, tileLayer.Width * tileLayer.TileScale + 64);
                laserEnd.Y = ParisMath.Clamp(laserEnd.Y, -64f, tileLayer.Height * tileLayer.TileScale + 64);
                laserEndPosition = laserEnd;
            }

            // Check if we hit the player
            ray.CollisionMask |= CollisionMask.CM_9;
            // The return value is true only when the second cast hits a body owned by a Player.
            // The callers here ignore it and check the body again in UpdateAttack.
            if (Scene2d.Active.CollisionManager.RayCast(ray, out intersection, out body))
            {
                if (body != null)
                {
                    if (body.Owner is Player)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs one step of an attack sequence, timed by laserAnimTimer, which Alert restarts from
        /// zero on the step when shootTimer runs out.
        /// </summary>
        private void UpdateAttack(Player player, RigidBody intersectedBody, float deltaTime)
        {
            // The beam is steered only after the warning, so during the warning it stays on the
            // direction set when Alert began.
            if (laserAnimTimer >= LaserWarningDuration)
            {
                UpdateAim(player, deltaTime);
            }

            // With the defaults, t below 0.4 gives Warning, t from 0.4 up to 0.46 gives
            // AttackBegin, and t from 0.46 on gives Attack.
            if (laserAnimTimer < LaserWarningDuration)
            {
                UpdateBeamAction(BeamActions.WarningAttack, deltaTime);
            }
            else if (laserAnimTimer < LaserWarningDuration + LaserBeginAnimDuration)
            {
                UpdateBeamAction(BeamActions.AttackBegin, deltaTime);
            }
            else
            {
                UpdateBeamAction(BeamActions.Attack, deltaTime);
            }

            // Damage depends on the body found by CheckLaser, not on the player argument, so the
            // beam can still hurt a player it crosses during the cooldown, when player is null.
            if (laserAnimTimer >= LaserWarningDuration && intersectedBody != null && intersectedBody.Owner is Player)
            {
                Player targetPlayer = (Player)intersectedBody.Owner;
                // Moved to the watcher so the damage source reports the watcher's position.
                laserObject.Position = Position;
                targetPlayer.DoDamage(laserObject, new DamageInfo(laserObject, LaserDamage, DamageFlag.ENEMY));
            }
        }
            
        /// <summary>
        /// Idle shows the closed turret, fades out any leftover beam and polls for a target in
        /// DetectRadius.
        /// </summary>
        public override void StateIdle(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            base.StateIdle(stateStep, deltaTime);

            switch (stateStep)
            {
                case FSM.FSM.StateStep.STEP_INIT:
                    // Closes the turret, hides the overlays and stops the bob.
                    Animator.CurrentAnimation = (int)AnimationData.LaserWatcherAnimList.LaserTurretIdle;
                    mouthAnimator.Visible = false;
                    eyeAnimator.Visible = false;
                    hoverOffset = Vector3.Zero;
                    
                    // Clearing laserAnimTimer here starts the residue window from the moment Idle
                    // is entered.
                    shootTimer = ShootDelay;
                    laserAnimTimer = 0f;
                    break;

                case FSM.FSM.StateStep.STEP_NORMAL:
                    {
                        laserAnimTimer += deltaTime;

                        // Once the window passes, residue is cleared so the beam stays Off even if
                        // the timer wraps or is reset.
                        if (residue && laserAnimTimer < LaserResidueAnimDuration)
                        {
                            UpdateBeamAction(BeamActions.Residue, deltaTime);
                        }
                        else
                        {
                            residue = false;
                            UpdateBeamAction(BeamActions.Off, deltaTime);
                        }

                        RigidBody body;
                        // Keeps laserEndPosition current with the held direction. Residue drawing
                        // uses the frozen copy, so this does not move it.
                        CheckLaser(deltaTime, out body);
                        

                        // The result is 255 when no target is found, which is the value compared
                        // on the next line.
                        TargetPlayerID = EnemyManager.Singleton.FindTargetInRadius(Position2D + ParisMath.ToVector2(LaserOffset), DetectRadius, true);
                        if (TargetPlayerID != 255)
                        {
                            // Starts the Alert bob from cos(0), the top of its swing.
                            hoverTimer = 0f;
                            fsm.ChangeState((byte)WatcherStates.Alert);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Alert opens the turret, tracks the target with the eye, counts down ShootDelay and then
        /// runs attack sequences until no player has been in AlertRadius for AlertCooldown seconds.
        /// </summary>
        public void StateAlert(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.FSM.StateStep.STEP_INIT:
                    // Opens the turret and starts the mouth overlay. TargetPlayerID was set by
                    // Idle just before the state change.
                    Animator.CurrentAnimation = (int)AnimationData.LaserWatcherAnimList.LaserTurretOpen;

                    mouthAnimator.Visible = true;
                    mouthAnimator.CurrentAnimation = (int)AnimationData.SpineExampleAnimList.mouthTalk;
                    mouthAnimator.Replay();

                    Player player = EnemyManager.Singleton.GetPlayer(TargetPlayerID);
                    eyeAnimator.Visible = true;
                    eyeAnimator.CurrentAnimation = (int)GetEyeAttackAnimation(ParisMath.Angle(player.Position - Position));

                    // The beam starts already pointing at the player with zero turn rate, so the
                    // warning is shown on the target.
                    laserRotationSpeed = 0f;
                       
                    // Initialize direction towards player
                    player = EnemyManager.Singleton.GetPlayer(TargetPlayerID);

                    // Snaps lastSeenPosition and laserDirection to the target's collision centre.
                    // This skips gradual rotation for the first aim.
                    lastSeenPosition = ParisMath.ToVector3(player.BodyComponent.GetCollisionAtWorldPos().Center);
                    laserDirection = Vector2.Normalize(ParisMath.ToVector2(lastSeenPosition - (Position + LaserOffset)));
                    break;

                case FSM.FSM.StateStep.STEP_NORMAL:
                    {
                        // Played before the phase is updated, so it follows the phase left by the
                        // previous step.
                        PlayLaserSoundIfNeeded();

                        laserAnimTimer += deltaTime;
                        // Until firing starts, any residue left from an earlier attack keeps
                        // fading and is then switched Off.
                        if (shootTimer > 0f)
                        {
                            if (residue && laserAnimTimer < LaserResidueAnimDuration)
                            {
                                UpdateBeamAction(BeamActions.Residue, deltaTime);
                            }
                            else
                            {
                                residue = false;
                                UpdateBeamAction(BeamActions.Off, deltaTime);
                            }
                        }

                        RigidBody body;
                        CheckLaser(deltaTime, out body);
                        
                        hoverTimer += deltaTime;
                        // Bobs 2 units up and down with a period of 2pi/20, about 0.31 s.
                        hoverOffset = (Vector3.UnitY * (float)Math.Cos(hoverTimer * 20f)) * 2f;

                        // Re-checks the target every step with AlertRadius instead of
                        // DetectRadius.
                        TargetPlayerID = EnemyManager.Singleton.FindTargetInRadius(Position2D + ParisMath.ToVector2(LaserOffset), AlertRadius, true);
                        Player targetPlayer = EnemyManager.Singleton.GetPlayer(TargetPlayerID);
                        if (TargetPlayerID != 255)
                        {
                            eyeAnimator.Visible = true;
                            eyeAnimator.CurrentAnimation = (int)GetEyeAttackAnimation(ParisMath.Angle(targetPlayer.Position - Position));

                            // While counting down, laserAnimTimer is held at 0, so on the step the
                            // countdown ends, UpdateAttack starts in the warning phase at time
                            // zero.
                            if (shootTimer > 0f)
                            {
                                shootTimer -= deltaTime;
                                laserAnimTimer = 0f;
                            }
                            // Evaluated right after the decrement, so the first attack step
                            // happens on the same frame the delay runs out.
                            if (shootTimer <= 0f)
                            {
                                UpdateAttack(targetPlayer, body, deltaTime);
                            }
                        }
                        else
                        {
                            // Time without a target accumulates. Once it reaches AlertCooldown,
                            // the watcher returns to Idle.
                            alertCooldownTimer += deltaTime;
                            if (alertCooldownTimer >= AlertCooldown)
                            {
                                alertCooldownTimer = 0f;
                                // If the beam was firing, its current end point is frozen and
                                // residue is set so Idle draws the fading beam there.
                                if (shootTimer <= 0f)
                                {
                                    residue = true;
                                    laserResidueEndPosition = laserEndPosition;
                                }
                                fsm.ChangeState((byte)States.Idle);
                            }
                            else
                            {
                                // During the cooldown the attack continues with no player, so the
                                // beam keeps turning toward lastSeenPosition.
                                if (shootTimer <= 0f)
                                {
                                    UpdateAttack(null, body, deltaTime);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// On death, the beam is switched off, movement stops, the main sprite is hidden and an
        /// explosion spawns at the body's collision centre.
        /// </summary>
        public override void StateDead(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            base.StateDead(stateStep, deltaTime);
            switch (stateStep)
            {
                case FSM.FSM.StateStep.STEP_INIT:
                    // Applying Off hides the start, glow and end animators and clears the line
                    // width.
                    UpdateBeamAction(BeamActions.Off, deltaTime);
                    BodyComponent.Displacement.Speed = BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    Animator.BlinkType = AnimatedObject2d.BlinkTypes.None;
                    // With the main animator hidden, Render takes the base branch, so this class
                    // no longer draws the overlays or the beam.
                    Animator.Visible = false;

                    GameFX.Spawn(GameFX.Types.Explosion, ParisMath.ToVector3(BodyComponent.GetCollisionAtWorldPos().Center));
                    break;
            }
        }
    }
}
