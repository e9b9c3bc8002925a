/*
 * Draws a meter as a row of icons: Value full icons, then MaxValue minus Value empty icons, with
 * optional left and right cap pieces. Each icon step advances by the icon width plus Spacing.
 * Render moves a single pen position along X, so the right cap lands just after the last icon
 * drawn while the left cap stays at the control origin. Each path property loads its texture when
 * set outside serialization and clears it on an empty string. Nothing is drawn without the full
 * icon texture. GetSelectionZone estimates the row width from the full icon and MaxValue, with a
 * minimum-size fallback.
 */
using Paris.Engine;
using Paris.Engine.Context;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Graphics;
using Microsoft.Xna.Framework;

namespace Paris.Game.Menu.Control
{
    internal class IconMeterControl : Paris.Engine.MenuObject
    {
        /// <summary>
        /// Each texture stays null until its path property is set to a non-empty string outside
        /// serialization, and Render skips any piece that is missing.
        /// </summary>
        private Texture2D leftEdgeTexture;
        private Texture2D rightEdgeTexture;

        private Texture2D emptyIconTexture;
        private Texture2D fullIconTexture;

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), FilePath("HUD", "PNG (.png)|*.png"), global::System.ComponentModel.Description("Path to empty icon spritesheet.")]      
        public string LeftEdgePath
      {
          get { return leftEdgePath; }
          // While serializing, only the path is kept. Otherwise a non-empty path loads the texture
          // and an empty one clears it, so assigning "" removes the piece from the meter.
          set
          {
              this.leftEdgePath = value;
              if (!ContextManager.Singleton.Serializing)
              {
                  if (value.Length > 0)
                      this.leftEdgeTexture = ContextManager.Singleton.LoadContent<Texture2D>(value);
                  else
                      this.leftEdgeTexture = null;
              }
          }
      }
        
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), FilePath("HUD", "PNG (.png)|*.png"), global::System.ComponentModel.Description("Path to empty icon spritesheet.")]
      public string EmptySheetPath
      {
          get { return emptyIconPath; }
          // Same loading rule as LeftEdgePath.
          set
          {
              this.emptyIconPath = value;
              if (!ContextManager.Singleton.Serializing)
              {
                  if (value.Length > 0)
                      this.emptyIconTexture = ContextManager.Singleton.LoadContent<Texture2D>(value);
                  else
                      this.emptyIconTexture = null;
              }
          }
      }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), FilePath("HUD", "PNG (.png)|*.png"), global::System.ComponentModel.Description("Path to full icon spritesheet.")]
        public string FullIconPath
        {
            get { return fullIconPath; }
            // Same loading rule as LeftEdgePath.
            set
            {
                this.fullIconPath = value;
                if (!ContextManager.Singleton.Serializing)
                {
                    if (value.Length > 0)
                        this.fullIconTexture = ContextManager.Singleton.LoadContent<Texture2D>(value);
                    else
                        this.fullIconTexture = null;
                }
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), FilePath("HUD", "PNG (.png)|*.png"), global::System.ComponentModel.Description("Path to empty icon spritesheet.")]
        public string RightEdgePath
        {
            get { return rightEdgePath; }
            // Same loading rule as LeftEdgePath.
            set
            {
                this.rightEdgePath = value;
                if (!ContextManager.Singleton.Serializing)
                {
                    if (value.Length > 0)
                        this.rightEdgeTexture = ContextManager.Singleton.LoadContent<Texture2D>(value);
                    else
                        this.rightEdgeTexture = null;
                }
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Positioning of left edge piece")]
        public Vector2 LeftEdgeOffset
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Positioning of right edge piece")]
        public Vector2 RightEdgeOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Added to every icon step. The default of -2 makes neighbouring icons overlap by two
        /// pixels, and a positive value opens gaps.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("+/- spacing between icons")]
        public int Spacing
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Value (preview only - may be modified dynamically in-game)")]
        public int Value
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Max value (preview only - may be modified dynamically in-game)")]
        public int MaxValue
        {
            get;
            set;
        }
        /// <summary>
        /// Paths start as empty strings, so the getters return "" before any path is assigned.
        /// </summary>
        string leftEdgePath = "";
        string rightEdgePath = "";
        string emptyIconPath = "";
        string fullIconPath = "";

        /// <summary>
        /// Preview defaults show three full and three empty icons, overlapping by two pixels.
        /// </summary>
        public IconMeterControl()
        {
            this.Spacing = -2;
            this.Value = 3;
            this.MaxValue = 6;
        }

        /// <summary>
        /// Does no setup and does not call base.Init.
        /// </summary>
        public override void Init()
        {
            
        }

        public override void Render()
        {
            base.Render();

            Renderer renderer = Renderer.Singleton;
            Vector2 pos = base.Position2D;

            // Without the full icon nothing is drawn, not even the empty icons or the caps.
            if (this.fullIconTexture == null)
                return;

            // The count is captured once into l before the loop. Trace with Value 3, MaxValue 6,
            // 16-pixel icons and Spacing -2: full icons sit at offsets 0, 14 and 28, and pos ends
            // at 42.
            for (int i = 0, l = this.Value; i < l; i++)
            {
                renderer.DrawTexture(this.fullIconTexture, Vector2.Zero, Vector2.Zero, pos, Vector2.Zero, Color.White);
                pos.X += this.fullIconTexture.Width + this.Spacing;
            }

            if (this.emptyIconTexture != null)
            {
                // If Value exceeds MaxValue the count is negative and no empty icons are drawn.
                // Continuing the trace, empty icons sit at 42, 56 and 70, and pos ends at 84.
                for (int i = 0, l = this.MaxValue - this.Value; i < l; i++)
                {
                    renderer.DrawTexture(this.emptyIconTexture, Vector2.Zero, Vector2.Zero, pos, Vector2.Zero, Color.White);
                    pos.X += this.emptyIconTexture.Width + this.Spacing;
                }
            }

            // Caps are drawn when at least one full icon exists, or when the meter is at zero but
            // empty icons can still show. A negative Value draws no caps.
            if (this.Value > 0 || (this.Value == 0 && this.emptyIconTexture != null))
            {
                // The left cap is placed relative to the control origin, not the pen, so it does
                // not move as the icon count changes.
                if (this.leftEdgeTexture != null)
                    renderer.DrawTexture(this.leftEdgeTexture, Vector2.Zero, Vector2.Zero, base.Position2D + this.LeftEdgeOffset, Vector2.Zero, Color.White);
            }

            if (this.Value > 0 || (this.Value == 0 && this.emptyIconTexture != null))
            {
                // The right cap follows the pen, so in the trace it sits at offset 84 plus
                // RightEdgeOffset.
                if (this.rightEdgeTexture != null)
                    renderer.DrawTexture(this.rightEdgeTexture, Vector2.Zero, Vector2.Zero, pos + this.RightEdgeOffset, Vector2.Zero, Color.White);
            }
        }

        public override Rectangle GetSelectionZone()
        {
            // The width assumes every slot is a full icon: (16 - 2) * 6 = 84 in the trace,
            // matching where the pen ends. Empty icons of a different width and the two caps are
            // not counted.
            Rectangle rect = new Rectangle((int)base.Position2D.X,
                    (int)base.Position2D.Y,
                    ((fullIconTexture != null ? fullIconTexture.Width : 0) + Spacing) * MaxValue,
                    fullIconTexture != null ? fullIconTexture.Height : 0);

            // Tiny or negative sizes fall back to a 10 by 10 box so the control keeps a selectable
            // area. Before the full icon loads, for example, height is 0 and width is Spacing *
            // MaxValue = -12. Both dimensions are replaced, even if only one was too small.
            if (rect.Width <= 2 || rect.Height <= 2)
            {
                rect.Width = 10;
                rect.Height = 10;
            }

            return rect;
        }
    }
}
