/*
 * Draws a horizontal health bar from three textures layered at Position2D. The empty background is
 * drawn first. An "old" layer is cropped to OldValue out of MaxValue, and a fill layer is cropped
 * to Value out of MaxValue and drawn on top. Render works out each crop width with integer
 * arithmetic, so widths are clamped and truncated to whole pixels. Tick counts FlashTimer down by
 * the frame time, and while it stays above zero Render draws only the old layer and hides the
 * fill. Textures load when their path properties are set outside serialization, and
 * GetSelectionZone takes its size from the empty texture.
 */
using Paris.Game.Actor;
using Paris.Engine;
using Paris.Engine.Context;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Graphics;
using Microsoft.Xna.Framework;

namespace Paris.Game.Menu.Control
{
    public class HPControl : MenuObject
    {
        /// <summary>
        /// With these defaults both layers are visible with a small gap: against MaxValue 100, the
        /// old layer covers 52 percent and the fill covers 50 percent.
        /// </summary>
        public HPControl()
        {
            Value = 50;
            OldValue = 52;
            MaxValue = 100;
        }

        private Texture2D emptyTexture = null;
        private Texture2D oldTexture = null;
        private Texture2D fillTexture = null;
        private string emptyTexturePath;
        private string oldTexturePath;
        private string fillTexturePath;

        private Player player;

        public Player Owner
        {
            get { return player; }
            set { player = value; }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"),global::System.ComponentModel.Description("Current value.")]
        public int Value { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Old value.")]
        public int OldValue { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Maximum value.")]
        public int MaxValue { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), FilePath("", "PNG (.png)|*.png"), global::System.ComponentModel.Description("Texture path for the horizontal line empty.")]
        public string EmptyTexturePath
        {
            get { return emptyTexturePath; }
            // While the context is serializing, only the path is stored. The texture loads only
            // when the path is set at another time, so the texture field stays null until then.
            set
            {
                emptyTexturePath = value;
                if (!ContextManager.Singleton.Serializing)
                    emptyTexture = ContextManager.Singleton.LoadContent<Texture2D>(emptyTexturePath);
            }
        }
        
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), FilePath("", "PNG (.png)|*.png"), global::System.ComponentModel.Description("Texture path for the horizontal line empty.")]
        public string OldTexturePath
        {
            get { return oldTexturePath; }
            // Same loading rule as EmptyTexturePath.
            set
            {
                oldTexturePath = value;
                if (!ContextManager.Singleton.Serializing)
                    oldTexture = ContextManager.Singleton.LoadContent<Texture2D>(oldTexturePath);
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
[global::System.ComponentModel.Category("Instance"), FilePath("", "PNG (.png)|*.png"), global::System.ComponentModel.Description("Texture path for the horizontal line empty.")]
        public string FillTexturePath
        {
            get { return fillTexturePath; }
            // Same loading rule as EmptyTexturePath.
            set
            {
                fillTexturePath = value;
                if (!ContextManager.Singleton.Serializing)
                    fillTexture = ContextManager.Singleton.LoadContent<Texture2D>(fillTexturePath);
            }
        }
        
        /// <summary>
        /// Remaining flash time. Tick subtracts each frame's deltaTime and Render hides the fill
        /// layer while the value is above zero. Between flashes it keeps falling below zero, which
        /// still counts as not flashing.
        /// </summary>
        public float FlashTimer
        {
            get;
            set;
        }

        public override void Init()
        {
            base.Init();
        }

        public override void Reset()
        {
            base.Reset();
            // Clears any flash in progress so the next Render draws the fill layer again.
            this.FlashTimer = 0.0f;
        }

        public override void Render()
        {
            base.Render();

            // Guards the divisions by MaxValue below. A zero or negative maximum draws nothing at
            // all, not even the empty background.
            if (MaxValue <= 0)
                return;

            Renderer renderer = Renderer.Singleton;

            // In the editor, rendering waits until all three textures are loaded, because the
            // widths below read the oldTexture and fillTexture dimensions.
            if (ContextManager.Singleton.EditorMode && (emptyTexture == null || oldTexture == null || fillTexture == null))
                return;

            renderer.DrawTexture(emptyTexture, Vector2.Zero, Vector2.Zero, Position2D, Vector2.Zero, Color.White);
            
            // While flashing, the fill layer is skipped and the old layer alone shows up to
            // OldValue.
            if (FlashTimer > 0.0f)
            {
                // Clamping keeps the crop inside the texture. The multiply runs before the integer
                // division: OldValue 52, MaxValue 100 and a 200-pixel texture give 52 * 200 / 100
                // = 104, while 1 of 3 on a 100-pixel texture truncates to 33.
                Vector2 oldSize = new Vector2((float)(ParisMath.Clamp(OldValue, 0, MaxValue) * (int)oldTexture.Width / MaxValue), (float)oldTexture.Height);
                renderer.DrawTexture(oldTexture, Vector2.Zero, oldSize, Position2D, oldSize, Color.White);
            }
            else
            {
                // The old layer is drawn first, the same way as in the flashing branch, so the
                // fill can cover it.
                Vector2 newSize = new Vector2((float)(ParisMath.Clamp(OldValue, 0, MaxValue) * (int)oldTexture.Width / MaxValue), (float)oldTexture.Height);
                renderer.DrawTexture(oldTexture, Vector2.Zero, newSize, Position2D, newSize, Color.White);

                // Drawn last so it covers the old layer. It uses the fill texture's own width, so
                // old and fill textures of different widths scale separately.
                Vector2 currentSize = new Vector2((float)(ParisMath.Clamp(Value, 0, MaxValue) * (int)fillTexture.Width / MaxValue), (float)fillTexture.Height);
                renderer.DrawTexture(fillTexture, Vector2.Zero, currentSize, Position2D, currentSize, Color.White);
            }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            this.FlashTimer -= deltaTime;
        }

        public override Microsoft.Xna.Framework.Rectangle GetSelectionZone()
        {
            if (emptyTexture == null)
                return base.GetSelectionZone();

            // The hit area matches the empty background offset by Position. Before that texture
            // loads, the base class zone is used.
            return ParisMath.OffsetExt(new Microsoft.Xna.Framework.Rectangle(0, 0, emptyTexture.Width, emptyTexture.Height), this.Position);
        }
    }
}
