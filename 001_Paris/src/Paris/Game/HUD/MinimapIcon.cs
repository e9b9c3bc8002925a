/*
 * Editor-placed object that displays an animation on the minimap. The animation set, animation
 * index and visibility are forwarded straight to a wrapped animated object, and the Position
 * setter and Reset keep that object at the game object's position. Minimap rendering moves the
 * wrapped object to minimap coordinates and draws it only when it falls inside the given zone.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.System;
using Paris.Game.Data;

namespace Paris.Game.HUD
{
    public class MinimapIcon : GameObject2d
    {
        private AnimatedObject2d animatedObject = new AnimatedObject2d();

        [Category("Instance")]
        [Description("Animation Set")]
        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INDIVIDUAL)]
        public string AnimationSet { 
            get { return animatedObject.AnimationSetPath; }
            set { animatedObject.AnimationSetPath = value; }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INDIVIDUAL)]
        [Description("Animation to play")]
        [Category("Instance")]
        public int AnimationID { 
            get { return animatedObject.CurrentAnimation; }
            set { animatedObject.CurrentAnimation = value; }
        }

        public override Vector3 Position { 
            get { return base.Position; }
            set { base.Position = value; animatedObject.SetPosition(value); }
        }

        public bool Visible {
            get { return animatedObject.Visible; }
            set { animatedObject.Visible = value; }
        }

        public override void Reset() {
            base.Reset();
            animatedObject.SetPosition(Position);
        }

        /// <summary>
        /// Uses the current frame's rectangle. Frames 2 pixels wide or less are widened to 10 by
        /// 10, keeping the same corner, so the icon still has a selectable area.
        /// </summary>
        public override Rectangle GetSelectionZone()
        {
            Rectangle rect = animatedObject.GetCurrentFrameRect(true);
            if (rect.Width <= 2) {
                rect.Width = 10;
                rect.Height = 10;
            }
            return rect;
        }

        public override void Tick(float deltaTime) {
            base.Tick(deltaTime);

            animatedObject.Tick(deltaTime);
        }

        public override void RenderEditor() {
            base.RenderEditor();
            animatedObject.Render();
        }

        /// <summary>
        /// Hidden icons skip the position conversion entirely.
        /// </summary>
        public override void RenderMinimap(Rectangle zone, float scale) {
            base.RenderMinimap(zone, scale);

            if (animatedObject.Visible) {
                Vector2 dest = GetMinimapConvertedPos(scale);
                // Minimap coordinates are truncated to int before the containment test. An icon
                // outside the zone is neither moved nor drawn.
                if (zone.Contains ((int)dest.X, (int)dest.Y)) {
                    // Renders at the minimap point, which overwrites the world position the
                    // animated object held until the next Position set or Reset.
                    animatedObject.SetPosition (dest);
                    animatedObject.Render ();
                }
            }
        }
    }
}
