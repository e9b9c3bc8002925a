/*
 * A Trigger whose selection rectangle is a fixed 16x24 box standing on its position, drawn in blue
 * on top of the base rendering so it can be seen and picked.
 */
using Microsoft.Xna.Framework;

using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Paris.Game.Data;
using Paris.Damage;
using Paris.Engine.Scene;

namespace Paris.Game.Actor.Objects
{
	public class ItemSelectionHub : Trigger
    {
        private static readonly Vector2[] OFFSETS = { new Vector2(-32, -48), new Vector2(32, -48), new Vector2(0, -16), new Vector2(0, -80) };
        public static readonly Vector2 NAME_OFFSET = new Vector2(0, 8);
	
		#region GameObject Overloads

        public override Rectangle GetSelectionZone()
        {
            // Spans X-8 to X+8 and Y-24 to Y, so the box's bottom edge sits on the object's
            // position.
            return new Rectangle((int)Position.X - 8, (int)Position.Y - 24, 16, 24);
        }

		public override void Render ()
		{
			base.Render();
            Renderer renderer = Renderer.Singleton;
            renderer.DrawBox(new Rectangle((int)Position.X - 8, (int)Position.Y - 24, 16, 24), Color.Blue);
		}

        #endregion
    }
}
