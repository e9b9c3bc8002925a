/*
 * Menu control that draws one line of text: OverrideString, or, when that is null or empty, the
 * localised string for the Text ID. Render and GetSelectionZone repeat the same text lookup and
 * case conversion so the hit box measures exactly the string drawn, and a change to one needs the
 * same change in the other. The hit box is built from the measured, scaled size and shifted for
 * alignment. Drawing goes through the renderer's drop-shadow text call with the outline, shadow
 * and scale settings.
 */
using System;
using System.Text;
using Paris.Engine;
using Paris.Engine.Context;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Graphics;
using Microsoft.Xna.Framework;
using Paris.Game.Data;
using Paris.Engine.System.Localisation;

namespace Paris.Menu
{
    public class MenuTextControl : MenuObject
    {
        /// <summary>
        /// Defaults draw the mnuConfirm string in white with a transparent outline and no shadow
        /// offset.
        /// </summary>
        public MenuTextControl()
        {
            this.TextFont = FontData.FontType.Game;
            this.TextColor = Color.White;
            this.Text = LocID.mnuConfirm;
            this.TextAlignement = Renderer.Alignment.Left;
            this.OutlineColor = Color.Transparent;
            this.DropShadowOffset = Vector2.Zero;
            this.DropShadowColor = Color.Black;
            this.Case = TextCase.Normal;
            this.OverrideString = "";
            this.Scale = 1.0f;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Draw text with this font.")]
        public FontData.FontType TextFont
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Affects rendering of text")]
        public TextCase Case
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Text color.")]
        public Color TextColor
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Outline color.")]
        public Color OutlineColor
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Text scale.")]
        public float Scale
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Text to draw.")]
        public LocID Text
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Alignement of text.")]
        public Renderer.Alignment TextAlignement
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Offset of drop shadow. (0,0 to have none")]
        public Vector2 DropShadowOffset
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [global::System.ComponentModel.Category("Instance"), global::System.ComponentModel.Description("Drop shadow color.")]
        public Color DropShadowColor
        {
            get;
            set;
        }

        /// <summary>
        /// Has none of the attributes the other properties carry. A non-empty value replaces the
        /// localised Text in both rendering and the selection zone.
        /// </summary>
        public string OverrideString
        {
            get;
            set;
        }

        public override Rectangle GetSelectionZone()
        {
            string text = this.OverrideString;

            // Null and "" both fall back to the localised string.
            if (text == "" || text == null)
                text = LocManager.Singleton.GetString((int)this.Text);

            // If the localisation lookup yields null there is nothing to measure, so an empty
            // rectangle is returned.
            if (text == null)
                return Rectangle.Empty;

            switch (this.Case)
            {
                case TextCase.Lowercase: text = text.ToLower(); break;
                case TextCase.Uppercase: text = text.ToUpper(); break;
            }

            // Measured after case conversion, since changing case changes the width, then
            // multiplied by Scale so the zone follows the drawn size.
            Vector2 strSize = Renderer.Singleton.MeasureString((int)this.TextFont, text);
            strSize *= this.Scale;

            Rectangle zone = new Rectangle();

            zone.X = (int)this.Position.X;
            // Position is treated as the bottom of the text, so the zone extends upward by the
            // text height.
            zone.Y = (int)(this.Position.Y - strSize.Y);
            zone.Width = (int)strSize.X;
            zone.Height = (int)strSize.Y;

            // Centered shifts left by half the width, Right by the full width, and Left keeps
            // Position.X. Trace: Position (100, 50), measured size (40, 10) and Scale 2 give (80,
            // 20), so a centered zone is X 60, Y 30, width 80, height 20.
            if (this.TextAlignement == Renderer.Alignment.Centered)
                zone.X = zone.X - (int)(strSize.X / 2.0f);
            else if (this.TextAlignement == Renderer.Alignment.Right)
                zone.X = zone.X - (int)strSize.X;

            return zone;
        }

        public override void Render()
        {
            base.Render();

            Renderer renderer = Renderer.Singleton;

            string text = this.OverrideString;

            if (text == "" || text == null)
                text = LocManager.Singleton.GetString((int)this.Text);
            // A null lookup draws nothing.
            if (text == null)
                return;
            switch (this.Case)
            {
                case TextCase.Lowercase: text = text.ToLower(); break;
                case TextCase.Uppercase: text = text.ToUpper(); break;
            }
            // Uses the same text, font, alignment and scale as GetSelectionZone so the drawn line
            // and its zone agree. Drawing uses Position2D, while the zone is built from Position.
            renderer.DrawTextAlignedDropShadow((int)this.TextFont, this.Position2D, this.DropShadowOffset, text, this.TextColor, this.OutlineColor, this.DropShadowColor, this.TextAlignement, this.Scale, 0.0f);
        }
    }
}
