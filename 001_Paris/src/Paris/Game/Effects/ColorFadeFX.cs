using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;

namespace Paris.Game.Effects
{
    /// <summary>
    /// A fade to a colour that its owner ticks and draws over a given area of the scene, at its
    /// own render priority.
    /// </summary>
    public class ColorFadeFX : Fader
    {
        public float Priority { get; set; }

        /// <summary>
        /// Clears the fade at once.
        /// </summary>
        public void Reset()
        {
            StopFade(0f);
        }

        /// <summary>
        /// Draws the fade over the area from topLeft to bottomRight.
        /// </summary>
        public void Render(Vector2 topLeft, Vector2 bottomRight)
        {
            if (Alpha > 0f)
            {
                Rectangle area = new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)(bottomRight.X - topLeft.X), (int)(bottomRight.Y - topLeft.Y));
                Renderer.Singleton.DrawBox(area, Color * Alpha, Priority);
            }
        }
    }
}
