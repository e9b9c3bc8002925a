/*
 * Wraps an AnimatedObject2d as a cutscene cast: Position, HorizontalFlipped and Alpha are
 * forwarded to the animator, and the cast's Init, Reset, Tick and Render calls drive it. The
 * animator is created lazily the first time AnimationSet is assigned, which Read does when
 * loading. Init, Reset, Tick, Render and the Position and flip accessors all rely on that
 * assignment having happened first. Reset restores the starting animation, flip and alpha-tinted
 * color. Render shifts the animator by the parent position and Offset only while drawing, then
 * puts it back.
 */
using Paris.Engine.Graphics.Animations;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine;
using System.IO;
using System.Xml.Serialization;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Animation")]
    public class AnimationCutsceneCast : CutsceneCast
    {
        #region Properties

        [Browsable(false)]
        [XmlIgnore]
        public AnimatedObject2d Animator
        {
            get;
            protected set;
        }
		[FilePath("2d\\Animations\\","JSON (.json)|*.json")]
        public string AnimationSet
        {
            get
            {
                // Returns an empty string rather than null when no animator exists, so Write
                // always has a string to store.
                if (Animator == null) return string.Empty;
                return Animator.AnimationSetPath;
            }
            set
            {
                // Assigning a path is what creates the animator, and every member that
                // dereferences Animator without a null check depends on it.
                if (Animator == null)
                    Animator = new AnimatedObject2d();

                Animator.AnimationSetPath = value;
            }
        }

        public int StartAnimation { get; set; }

        public bool StartHorizontalFlipped { get; set; }
		
		public override bool HorizontalFlipped
		{
			get
			{
				return Animator.HorizontalFlipped;
			}
			set
			{
				Animator.HorizontalFlipped = value;
			}
		}
		
		public override Vector2 Position
		{
			get
			{
				return Animator.Position2D;
			}
			set
			{
				Animator.SetPosition(value);
			}
		}
		
		public override float Alpha
		{
			get
			{
				return base.Alpha;
			}
			set
			{
				base.Alpha = value;
                // The base constructor sets Alpha through this virtual override before any
                // animation set is assigned, so Animator can still be null here.
                if (Animator != null)
                    Animator.AnimColor = new Color(Animator.AnimColor, value);
			}
		}

        public bool RenderFlashTexture { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public Color FlashColor { get; set; }
        #endregion

        public override void Init()
        {
            base.Init();
            Animator.Init();
        }

        public override void Reset()
        {
            base.Reset();
            Animator.Reset();
            // Reset puts the animator back on the configured starting animation and flip, undoing
            // changes made by actions such as SetHorizontalFlipCutsceneAction.
            Animator.CurrentAnimation = StartAnimation;
            Animator.HorizontalFlipped = StartHorizontalFlipped;
            // Reapplies the cast's current Alpha so the tint's transparency matches the cast after
            // a reset.
            Animator.AnimColor = new Color(Animator.AnimColor, Alpha);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            
            // The animation advances only while visible, so a hidden cast resumes on the same
            // frame when it is shown again.
            if (IsVisible) Animator.Tick(deltaTime);
        }

        public override void Render(Vector2 parentPosition, float renderPriority)
        {
            if (IsVisible)
            {
                // The animator's stored position is kept relative and is restored at the end, so
                // the shift does not build up each frame. For example, stored (10,20) with parent
                // (100,0) and offset (2,0) draws at (112,20), then returns to (10,20).
                Vector2 initialPosition = Animator.Position2D;
                Vector2 newPosition = initialPosition + parentPosition + Offset;

                Animator.SetPosition(newPosition);
                Animator.Render(renderPriority);

                if (RenderFlashTexture)
                {
                    // Draws the same frame a second time, tinted with FlashColor, on top of the
                    // normal draw.
                    Animator.Render(renderPriority, Animator.CurrentAnimation, Animator.CurrentFrameID, 1, FlashColor);
                }

                Animator.SetPosition(initialPosition);
            }
        }

        public override Rectangle GetSelectionZone()
        {
            if (Animator != null) return Animator.GetCurrentFrameRect(true);

            return Rectangle.Empty;
        }

        #region Serialization
        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            // Assigning AnimationSet here creates the animator, so it must come before anything
            // that touches Animator; field order must match Write.
            AnimationSet = reader.ReadString();

            StartAnimation = reader.ReadInt32();
            StartHorizontalFlipped = reader.ReadBoolean();
            RenderFlashTexture = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(AnimationSet);

            writer.Write(StartAnimation);
            writer.Write(StartHorizontalFlipped);
            writer.Write(RenderFlashTexture);
        }
        #endregion
    }
}
