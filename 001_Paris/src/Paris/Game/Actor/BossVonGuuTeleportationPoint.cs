/*
 * Marks a teleport destination identified by PointIndex. At runtime it holds only that index. In
 * the editor it draws a green "T" inside a circle and uses the letter's measured size as its click
 * area.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics;
using System.ComponentModel;

namespace Paris.Game.Actor
{
    internal class BossVonGuuTeleportationPoint : GameObject2d
    {
        [Category("Instance")]
        [Description("Used to identify the teleport position for Leo & Lea")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public int PointIndex { get; set; }

        public override void RenderEditor()
        {
            base.RenderEditor();
            Vector2 letterSize = Renderer.Singleton.MeasureString(0, "T");
            // The circle is centred on the letter's box, with a radius equal to the letter's
            // width.
            Renderer.Singleton.DrawCircle(Position2D + new Vector2(letterSize.X / 2.0f, letterSize.Y / 2.0f), letterSize.X, Color.Green);
            Renderer.Singleton.DrawText(0, Position2D + new Vector2(0, letterSize.Y), "T", Color.Green, Color.Black);
        }

        public override Rectangle GetSelectionZone()
        {
            Vector2 letterSize = Renderer.Singleton.MeasureString(0, "T");
            // The selection box starts at the position, spans one letter, and truncates to whole
            // pixels.
            return new Rectangle((int)Position.X, (int)Position.Y, (int)letterSize.X, (int)letterSize.Y);
        }
    }
}
