/*
 * Draws an energy gauge as a filled box sized by Value relative to Max. The box is framed by a
 * left cap, a stretched middle texture and a right cap, and the gauge flashes while it is full.
 * Init must run before Render, because Render reads the textures' widths. Tick updates the blink
 * state that Render then uses to pick the box colors.
 */
using Microsoft.Xna.Framework.Graphics;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.System.Localisation;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Paris.Game.Menu.Control
{
    public class EnergyGaugeControl : MenuObject
    {
        private const int WIDTH = 100;
        private const int HUD_BAR_HP_HEIGHT = 10;
        private const string HUD_BAR = "HUD\\HudEnergyBar";
        private const string HUD_BAR_START = "HUD\\HudHealthCapLeft";
        private const string HUD_BAR_END = "HUD\\HudHealthCap";
        private static readonly Vector2 HUD_HP_START_OFFSET = new Vector2(8.0f, 0.0f);
        private static readonly Vector2 HUD_HP_BARS_START_OFFSET = new Vector2(4.0f, 0.0f);
        private static readonly Color HUD_BAR_HP_ON_COLOR = new Color(255, 210, 25);
        private static readonly Color HUD_BAR_HP_OFF_COLOR = new Color(51, 51, 51);
        
        // Graphics
        private Texture2D hpBarTexture;
        private Texture2D hpBarStartTexture;
        private Texture2D hpBarEndTexture;

        // Values
        int max = 2;
        int value = 1;

        // Blink
        float blinkTimer = 0.0f;
        bool blinked = false;


        /// <summary>
        /// max starts at 2 and value at 1, so a gauge nobody has configured renders half full and
        /// not ready.
        /// </summary>
        public int Max
        {
            get { return max; }
            set { max = value; }
        }

        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// True once Value reaches or passes Max; this drives both the blink in Tick and the white
        /// boxes in Render.
        /// </summary>
        public bool ReadyToDeploy
        {
            get
            {
                return this.Value >= this.Max;
            }
        }

        public override void Init()
        {
            base.Init();
            ContextManager cm = ContextManager.Singleton;
            hpBarTexture = cm.LoadContent<Texture2D>(HUD_BAR);
            hpBarStartTexture = cm.LoadContent<Texture2D>(HUD_BAR_START);
            hpBarEndTexture = cm.LoadContent<Texture2D>(HUD_BAR_END);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            if (this.ReadyToDeploy)
            {
                // While the gauge is full, blinked flips every 0.03 s of accumulated time, so both
                // boxes alternate between white and their normal colors.
                blinkTimer -= deltaTime;

                if (blinkTimer < 0.0f)
                {
                    blinkTimer = 0.03f;
                    blinked = !blinked;
                }
            }
            else
            {
                // Leaving the full state clears the blink at once, so the gauge is not left drawn
                // in white.
                blinked = false;
            }
        }

        public override void Render()
        {
            base.Render();
            Renderer renderer = Renderer.Singleton;

            // Value/Max is clamped to 0..1, so overfilled values draw as a full bar and negative
            // ones as an empty bar.
            float percentage = ParisMath.Clamp((float)this.Value / (float)this.Max, 0.0f, 1.0f);


            int width = WIDTH;

            // Truncated to whole pixels: Value 1 and Max 2 give 0.5 * 100 = 50.
            int wholeWidth   = (int)((percentage) * (float)width);


            if ( wholeWidth < width )
            {
                // The empty part starts where the filled part ends, and both are shifted left by
                // 50 plus the 4 px bar offset. With 50 px filled, the filled box covers X-54..X-4
                // and the empty box covers X-4..X+46; at full width this box is skipped.
                Rectangle hp_emptyBarBox = new Rectangle( (int)( Position.X + wholeWidth - 50.0f - HUD_HP_BARS_START_OFFSET.X),
                                    (int)( Position.Y       + HUD_HP_BARS_START_OFFSET.Y), 
                                    width-wholeWidth, 
                                    HUD_BAR_HP_HEIGHT);
                renderer.DrawBox(hp_emptyBarBox, blinked ? Color.White : HUD_BAR_HP_OFF_COLOR );
            }

            // hack : The HP BAR is an empty border, so I need to fill it
            if (wholeWidth > 0)
            {
                Rectangle hp_barBox = new Rectangle( (int)( Position.X -50.0f - HUD_HP_BARS_START_OFFSET.X),
                                    (int)( Position.Y       + HUD_HP_BARS_START_OFFSET.Y), 
                                    wholeWidth, 
                                    HUD_BAR_HP_HEIGHT);
                renderer.DrawBox(hp_barBox, blinked ? Color.White : HUD_BAR_HP_ON_COLOR);
            }

            // Render bgr
            Vector2 texturePos = Position2D;
            // The frame starts 50 px left of Position, with the left cap placed just before that
            // point.
            texturePos.X -= (50 + hpBarStartTexture.Width);

            renderer.DrawTexture(hpBarStartTexture, Vector2.Zero, Vector2.Zero, 
                                texturePos, 
                                Vector2.Zero, Color.White);
             texturePos.X += hpBarStartTexture.Width;

             // The middle texture is given a size 100 - 2*4 = 92 px wide at its own height, so the
             // right cap is placed right after it at X+42.
             renderer.DrawTexture(hpBarTexture, Vector2.Zero, Vector2.Zero,
                                texturePos, 
                                new Vector2(WIDTH - HUD_HP_BARS_START_OFFSET.X * 2, hpBarTexture.Height), Color.White);

            texturePos.X += WIDTH - HUD_HP_BARS_START_OFFSET.X * 2;


            renderer.DrawTexture(hpBarEndTexture, Vector2.Zero, Vector2.Zero,
                                texturePos, 
                                Vector2.Zero, Color.White);
        }

    }
}
