using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Save;
namespace Paris.Game.HUD
{
    /// <summary>
    /// Displays an indicator meant to show that the player can push A to do thing.
    /// </summary>
    public class ActionIndicatorRenderer
    {
        public const string ANIM_SET_PATH = "2d\\Animations\\Menu\\HUD\\PressButton\\Pressbutton";
        private static readonly Vector2 ACTION_BUTTON_OFFSET = new Vector2(20, -11);
        private AnimatedObject2d pressButtonIndicator = new AnimatedObject2d();
        public Vector2 Position2D { get; set; }
        /// <summary>
        /// The button that should appear in the indicator
        /// </summary>
        public ButtonRender.BRButtons Button { get; set; }
        /// <summary>
        /// Whether the button is to the left or right of the indicator
        /// </summary>
        public Renderer.Alignment Alignment { get; set; }
        /// <summary>
        /// Set to true to make the indicator show the pressing animation;
        /// false to transition back to the waiting animation.
        /// </summary>
        public bool Focused { get; set; }

        public ActionIndicatorRenderer()
        {
            Button = ButtonRender.BRButtons.B;
        }
        public void Init()
        {
            pressButtonIndicator.AnimationSetPath = ANIM_SET_PATH;
            pressButtonIndicator.Init();
        }

        public void Reset()
        {
            pressButtonIndicator.Reset();
            Focused = false;
            // PressButtonDisappear is the hidden or outgoing animation; setting it with Visible false makes the
            // next focus start the transition from scratch.
            pressButtonIndicator.CurrentAnimation = (int)PressbuttonAnimList.PressButtonDisappear;
            pressButtonIndicator.Visible = false;
        }

        public void Uninit()
        {
            pressButtonIndicator.Uninit();
        }

        public void Tick(float deltaTime)
        {
            if (Focused)
            {
                pressButtonIndicator.Visible = true;
                // Any animation other than the transition or IDLE restarts the transition, so
                // focusing always enters through it.
                if (pressButtonIndicator.CurrentAnimation != (int)PressbuttonAnimList.PressButtonAppear &&
                    pressButtonIndicator.CurrentAnimation != (int)PressbuttonAnimList.PressButtonIdle)
                {
                    pressButtonIndicator.CurrentAnimation = (int)PressbuttonAnimList.PressButtonAppear;
                }
                else
                {
                    // Once the transition ends, loop in IDLE; the Finished check on IDLE itself is
                    // skipped so it is not reassigned each frame.
                    if (pressButtonIndicator.Finished && pressButtonIndicator.CurrentAnimation != (int)PressbuttonAnimList.PressButtonIdle)
                    {
                        pressButtonIndicator.CurrentAnimation = (int)PressbuttonAnimList.PressButtonIdle;
                    }
                }
            }
            else
            {
                if (pressButtonIndicator.CurrentAnimation != (int)PressbuttonAnimList.PressButtonDisappear)
                {
                    pressButtonIndicator.CurrentAnimation = (int)PressbuttonAnimList.PressButtonDisappear;
                }
                else
                {
                    // Hide only after the IDLE2 outro finishes, so unfocusing plays out before
                    // disappearing.
                    if (pressButtonIndicator.Finished)
                    {
                        pressButtonIndicator.Visible = false;
                    }
                }
            }
            // Ticked after the state changes so a newly chosen animation advances this frame.
            pressButtonIndicator.Tick(deltaTime);
        }

        public void Render(float priority)
        {
            Renderer renderer = Renderer.Singleton;
            int fontID = 9;
            Vector2 actionIndicatorSize = renderer.ButtonRender.MeasureButton(renderer.ButtonRender.CurrentPadType, Button, fontID);

            pressButtonIndicator.SetPosition(Position2D);
            pressButtonIndicator.Render(priority);
            // The glyph shows only during IDLE, not during transitions or IDLE2.
            if (pressButtonIndicator.CurrentAnimation == (int)PressbuttonAnimList.PressButtonIdle)
            {
                renderer.ButtonRender.Render(renderer.ButtonRender.CurrentPadType, Button, fontID,
                    Position2D + ACTION_BUTTON_OFFSET + (Vector2.UnitY * (actionIndicatorSize.Y / 2 + 2.0f)), Alignment, Color.White, priority);
            }
        }
    }
}
