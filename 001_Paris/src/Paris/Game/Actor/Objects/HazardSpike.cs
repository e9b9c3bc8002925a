/*
 * A static spike strip is drawn as a three-part beam and exposes a rectangular damage zone along
 * it. Width, counted in 8-pixel tiles with a minimum of 2, and Direction decide the strip's
 * length, its stretch axis and whether its sprites flip. ApplyAnimation turns these into beam
 * positions and picks the animation set for the active scene's environment type. The 1x1 RigidBody
 * collides with nothing; it follows Position, and its Enabled flag gates the attack box. If the
 * Creator is not being processed, or is a Platform whose Spikes list no longer holds this spike,
 * rendering is skipped and Tick deactivates the object.
 */
using System;
using System.Linq;
using Paris.Engine;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Game.Effects;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Engine.Context;
using Paris.Engine.Graphics;

namespace Paris.Game.Actor.Objects
{
    public class HazardSpike : Hazard, IObjectWithBodyComponent
    {
        /// <summary>
        /// Animation ids for the beam's start, middle and end pieces.
        /// </summary>
        public class SpikeAnimInfo
        {
            public SpikesAnimList Start;
            public SpikesAnimList Mid;
            public SpikesAnimList End;

            public SpikeAnimInfo(SpikesAnimList start, SpikesAnimList mid, SpikesAnimList end)
            {
                Start = start;
                Mid = mid;
                End= end;
            }
        }

        /// <summary>
        /// ApplyAnimation indexes this by the active scene's EnvironmentType cast to int, so an
        /// environment value beyond the five entries throws IndexOutOfRangeException. Entries 0 and
        /// 1 use the same set.
        /// </summary>
        public readonly static SpikeAnimInfo[] ANIMATIONS = new SpikeAnimInfo[]
        {
            new SpikeAnimInfo(
                SpikesAnimList.Spikes01HorizontalLeft,
                SpikesAnimList.Spikes01HorizontalMiddle,
                SpikesAnimList.Spikes01HorizontalRight),
            new SpikeAnimInfo(
                SpikesAnimList.Spikes01HorizontalLeft,
                SpikesAnimList.Spikes01HorizontalMiddle,
                SpikesAnimList.Spikes01HorizontalRight),
            new SpikeAnimInfo(
                SpikesAnimList.Spikes02HorizontalLeft,
                SpikesAnimList.Spikes02HorizontalMiddle,
                SpikesAnimList.Spikes02HorizontalRight),
            new SpikeAnimInfo(
                SpikesAnimList.Spikes03HorizontalLeft,
                SpikesAnimList.Spikes03HorizontalMiddle,
                SpikesAnimList.Spikes03HorizontalRight),
            new SpikeAnimInfo(
                SpikesAnimList.Spikes02HorizontalLeft,
                SpikesAnimList.Spikes02HorizontalMiddle,
                SpikesAnimList.Spikes02HorizontalRight)
        };

        public const string EDITOR_ANIMATION_PROJECT = "2d\\Animations\\GameObjects\\Objects\\Hazards\\Spikes\\Spikes";
        public const string PROJECT_TEMPLATE = "Objects\\Hazards\\Spikes";
        /// <summary>
        /// Pixel size of one tile; Width counts in these units.
        /// </summary>
        public const int TILE_SIZE = 8;

        PathDirections direction = PathDirections.Left;
        RigidBody body;
        /// <summary>
        /// Draws the spike itself, while the actor's own Animator is kept hidden.
        /// </summary>
        BeamAnimator beam = new BeamAnimator();
        /// <summary>
        /// Length in tiles; the Width setter keeps it at 2 or more.
        /// </summary>
        int width = 2;

        #region [ Properties ]

        //Render
        public override string AnimationSet
        {
            get
            {
                return base.AnimationSet;
            }
            // Keeps the beam's animation paths in step with the actor's animation set.
            set
            {
                base.AnimationSet = value;
                beam.SetAnimationPaths(value);
            }
        }

        public RigidBody BodyComponent
        {
            get { return body; }
        }

        public override Vector3 Position
        {
            get
            {
                return base.Position;
            }
            // Moves the body with the actor; the null check covers assignments made before Init
            // creates the body.
            set
            {
                base.Position = value;
                if (body != null)
                {
                    body.Position = Position;
                }
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [global::System.ComponentModel.Category("Instance")]
        [global::System.ComponentModel.Description("Width of the spike in tiles.")]
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                // Setting 0 or 1 stores 2. When the body exists, the beam is re-laid at once,
                // shown if the body is enabled or the editor is running.
                width = Math.Max(value, 2);

                if (body != null)
                {
                    ApplyAnimation(beam, Position2D, width, direction,
                                   body.Enabled || ContextManager.Singleton.EditorMode);
                }
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [global::System.ComponentModel.Category("Instance")]
        [global::System.ComponentModel.Description("Direction this object is facing.")]
        public PathDirections Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
                if (body != null)
                {
                    ApplyAnimation(beam, Position2D, width, direction,
                                   body.Enabled || ContextManager.Singleton.EditorMode);
                }
            }
        }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get { return GameRenderPriority.GamePriority.Actors; }
        }

        #endregion

        /// <summary>
        /// The stretch axis is perpendicular to the facing: Left and Right run along Y, while Up,
        /// Down and any other value run along X.
        /// </summary>
        static Vector2 GetStretchDirection(PathDirections direction)
        {
            switch (direction)
            {
                case PathDirections.Left:
                case PathDirections.Right:
                    {
                        return Vector2.UnitY;
                    }
                case PathDirections.Up:
                case PathDirections.Down:
                default:
                    {
                        return Vector2.UnitX;
                    }
            }
        }
        /// <summary>
        /// Left and Down flip the sprites vertically; Right, Up and any other value fall to false.
        /// </summary>
        static bool GetFlip(PathDirections direction)
        {
            switch (direction)
            {
                case PathDirections.Left:
                case PathDirections.Down:
                    {
                        return true;
                    }
                case PathDirections.Right:
                default:
                    return false;
            }
        }
        /// <summary>
        /// Rebuilds endpoints, flip, spacing and animation ids from scratch, so calling it every
        /// frame, as Render does, just overwrites the previous layout.
        /// </summary>
        public static void ApplyAnimation(BeamAnimator beam, Vector2 position, int width,
            PathDirections direction, bool enabled = true)
        {
            Vector2 stretch = GetStretchDirection(direction);
            bool flip = GetFlip(direction);

            // The stretch vector is swapped to move across the beam. For Up/Down, stretch (1,0)
            // becomes (0,1), so the start moves 4 pixels down; for Left/Right it moves 4 pixels
            // right.
            position += new Vector2(stretch.Y, stretch.X) * TILE_SIZE / 2f; //Stretch to middle of first tile
            beam.StartPosition = position;
            // Example: width 3 along X ends 24 pixels after the shifted start.
            beam.EndPosition = position + (stretch * (width * TILE_SIZE));
            beam.StartAnimator.Visible = true;
            beam.MidAnimator.Visible = true;
            beam.EndAnimator.Visible = true;
            beam.StartAnimator.VerticalFlipped = flip;
            beam.MidAnimator.VerticalFlipped = flip;
            beam.EndAnimator.VerticalFlipped = flip;

            //We use a metric of pixel inside the effect animation for finetuning
            beam.StartSpacing = TILE_SIZE * 2; //Offset start of the beam
            beam.MidSpacing = TILE_SIZE * 2;
            beam.EndSpacing = TILE_SIZE;

            SpikeAnimInfo anims = ANIMATIONS[(int)Engine.Scene.Scene2d.Active.EnvironmentType];

            beam.StartAnimator.CurrentAnimation = (int)anims.Start;
            beam.MidAnimator.CurrentAnimation = (int)anims.Mid;
            beam.EndAnimator.CurrentAnimation = (int)anims.End;

        }

        public override void Init()
        {
            base.Init();

            // A 1x1 body with no collision type or mask. Its Enabled flag decides whether
            // GetAttackBox returns the spike zone.
            body = new RigidBody(this, new Rectangle(0, 0, 1, 1));
            body.CollideWith = CollisionMask.None;
            body.CollisionType = CollisionMask.None;

            beam.SetAnimationPaths(AnimationSet);
            beam.Init();
        }
        public override void Reset()
        {
            base.Reset();

            body.Reset();
            body.Enabled = true;
            body.LinkIsPermanent = false;

            beam.Reset();

            Animator.Visible = false; //We do not render the animator itself
            ApplyAnimation(beam, Position2D, width, direction,
                           body.Enabled || ContextManager.Singleton.EditorMode);
        }
        public override void Uninit()
        {
            base.Uninit();
        }

        public override CollisionMask GetAttackBoxType()
        {
            return CollisionMask.Damage;
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Sketch;
        }
        /// <summary>
        /// Starts at Position2D, spans width tiles along the stretch axis and at least one tile
        /// across, then is trimmed. Example: Up with width 4 is 32x8, and inflating by -2 gives
        /// 28x8 moved 2 right. Left with width 4 is 8x32; inflating by -4 gives 8x24 moved 4 down,
        /// then the height drops to 22.
        /// </summary>
        public Rectangle GetSpikeZone()
        {
            Vector2 start = Position2D;
            Vector2 end = Position2D + (GetStretchDirection(direction) * (width * TILE_SIZE));

            Vector2 displacement = end - start;
            int zoneWidth = (int)Math.Max(displacement.X, TILE_SIZE);
            int height = (int)Math.Max(displacement.Y, TILE_SIZE);

            Rectangle low = new Rectangle((int)start.X, (int)start.Y,
                zoneWidth, height);

            if (Direction == PathDirections.Up || Direction == PathDirections.Down)
            {
                low.Inflate(-2, 0); //Make it close to the actual crystal
            }
            else if (Direction == PathDirections.Left || Direction == PathDirections.Right)
            {
                low.Inflate(0, -TILE_SIZE/2); //Make it close to the actual crystal
                low.Height -= 2;
            }

            return low;
        }

        /// <summary>
        /// Deals damage only while the body is enabled and returns an empty rectangle otherwise.
        /// </summary>
        public override Rectangle GetAttackBox()
        {
            if (body.Enabled)
            {
                return GetSpikeZone();
            }
            else
            {
                return Rectangle.Empty;
            }
        }
        /// <summary>
        /// Editor selection uses the zone even while the spike is disabled.
        /// </summary>
        public override Rectangle GetSelectionZone()
        {
            return GetSpikeZone();
        }

        public override void Render()
        {
            // Skips drawing when the owning creator is not processed, or when a Platform owner no
            // longer lists this spike; Tick deactivates on the same test.
            if ((Creator != null && 
                !Scene2d.Active.ShouldProcessGameObject(Creator)) ||
                (Creator is Platform &&
                !((Platform)Creator).Spikes.Contains(this)))
            {
                return;
            }

            base.Render();

            // Re-laid every frame so the beam follows any change to Position2D since the last
            // frame.
            ApplyAnimation(beam, Position2D, width, direction,
                           body.Enabled || ContextManager.Singleton.EditorMode);
            // The beam draws at this object's own render priority.
            beam.Priority = GetRenderPriority();
            beam.Render();
        }

        public override void RenderDebug()
        {
            base.RenderDebug();

            Renderer.Singleton.DrawRectangle(GetSpikeZone(), Color.Red);
        }

        public override void Tick(float deltaTime)
        {
            // Same ownership test as Render, except here it deactivates the spike instead of only
            // skipping a frame.
            if ((Creator != null && 
                !Scene2d.Active.ShouldProcessGameObject(Creator)) ||
                (Creator is Platform &&
                !((Platform)Creator).Spikes.Contains(this)))
            {
                Active = false;
                return;
            }

            base.Tick(deltaTime);

            // Hidden again each tick because only the beam is drawn.
            Animator.Visible = false;
            beam.Tick(deltaTime);
        }
    }
}
