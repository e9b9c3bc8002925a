/*
 * Draws a float value as text through a FloatString, with settable font, color, alignment, case,
 * outline, drop shadow, offset and scale. The value can be set as a number or as a string.
 * FormatLocID picks the format from the localisation table. GetSelectionZone measures the same
 * case-converted text that Render draws, so the zone follows the displayed width.
 */
using System;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Context;
using Paris.Engine.System.Localisation;
using System.ComponentModel;
using Paris.Game.Data;
using Paris.Engine.Types;

namespace Paris.Menu
{
    public class FloatTextControl : MenuObject
    {
        /// <summary>
        /// Case conversion applied to the formatted value before it is measured and drawn; Normal
        /// leaves it unchanged.
        /// </summary>
        public enum TextCase
        {
            Normal = 0,
            Lowercase,
            Uppercase
        }

        // Variables dealing with the way this control display its value
        FontData.FontType font = new FontData.FontType();
        Renderer.Alignment alignment = new Renderer.Alignment();
        FloatTextControl.TextCase textCase;
        Color color = Color.White;
        /// <summary>
        /// LocID.Count stands for "no localised format" in FormatLocID.
        /// </summary>
        LocID formatLocId = LocID.Count;
        Vector2 dropShadow = Vector2.Zero;
        Vector2 textOffset = Vector2.Zero;

        // The value of this control
        Paris.Engine.Types.FloatString floatString = new Paris.Engine.Types.FloatString();
        float scale = 1.0f;


        /// <summary>
        /// The outline defaults to transparent, so none shows unless set. The drop shadow defaults
        /// to black but only appears once DropShadowOffset is non-zero.
        /// </summary>
        public FloatTextControl()
            :base()
        {
            this.OutlineColor = Color.Transparent;
            this.DropShadowColor = Color.Black;
        }

        //Gamedata public properties
        //Properties
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.kLevelDisplayed)]
        [Category("Instance"), Description("Draw text with this font.")]
        public FontData.FontType TextFont
        { 
            get { return font;  }
            set { font = value; }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.kLevelDisplayed)]
        [Category("Instance"), Description("Text color.")]
        public Color TextColor
        {
            get { return color; }
            set { color = value; }
        }

        [Category("Instance"), Description("Alignement of text.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.kLevelDisplayed)]
        public Renderer.Alignment TextAlignement
        {
            get { return alignment; }
            set { alignment = value; }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.kLevelDisplayed)]
        [Category("Instance"), Description("Affects rendering of text")]
        public FloatTextControl.TextCase Case
        {
            get { return textCase; }
            set { textCase = value; }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.kLevelDisplayed)]
        [Category("Instance"), Description("Formating text.")]
        public LocID FormatLocID
        {
            get { return formatLocId; }
            set
            {
                formatLocId = value;
                // LocID.Count selects the plain "{0}" format; any other id fetches its localised
                // string and uses it as the format for the value.
                if (FormatLocID == LocID.Count)
                    this.floatString.Format = "{0}";
                else
                    this.floatString.Format = LocManager.Singleton.GetString((int)this.FormatLocID);
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.kLevelDisplayed)]
        [Category("Instance"), Description("Outline color.")]
        public Color OutlineColor
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.kLevelDisplayed)]
        [Category("Instance"), Description("Offset of drop shadow. (0,0 to have none)")]
        public Vector2 DropShadowOffset
        {
            get { return dropShadow; }
            set { dropShadow = value; }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.kLevelDisplayed)]
        [Category("Instance"), Description("Drop shadow color.")]
        public Color DropShadowColor
        {
            get;
            set;
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.kLevelDisplayed)]
        [Category("Instance"), Description("Offset of text. (0,0 to have none)")]
        public Vector2 TextOffset
        {
            get { return textOffset; }
            set { textOffset = value; }
        }

        // Values and Format
        public float Value { get { return floatString.Value; }   set { floatString.Value = value; } }
        public string Format { get { return floatString.Format; } set { floatString.Format = value; } }
        /// <summary>
        /// Reads and writes go through the FloatString, which holds the number together with its
        /// text form.
        /// </summary>
        public string StringValue { get { return floatString.StringValue; } set { floatString.StringValue = value; } }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.kLevelDisplayed)]
        [Category("Instance"), Description("Scale of text. 1 = normal scale, 2 = double size, 0.5 = half, etc")]
        public float Scale
        {
            get { return this.scale; }
            set { this.scale = value; }
        }

        public override Rectangle GetSelectionZone()
        {
            string strValue = floatString.StringValue;
            Renderer renderer = Renderer.Singleton;

            // Only Lowercase and Uppercase change the text; Normal passes through unchanged.
            switch (this.Case)
            {
                case FloatTextControl.TextCase.Lowercase: strValue = strValue.ToLower(); break;
                case FloatTextControl.TextCase.Uppercase: strValue = strValue.ToUpper(); break;
            }

            // Size is measured without Scale, and neither TextOffset nor DropShadowOffset is
            // added, so the zone rests on Position and unscaled text alone.
            Vector2 size = renderer.MeasureString((int)this.TextFont, strValue);
            Font trash = renderer.Fontmanager.GetFontInfo((int)this.TextFont);

            // The rectangle's bottom is Position.Y, with the text above it. Center then moves it
            // left by half its width and Right by its full width: 60 px of right-aligned text at X
            // 200 spans 140..200.
            Rectangle example = new Rectangle((int)this.Position.X, (int)(this.Position.Y - size.Y), (int)size.X, (int)size.Y);

            if (this.alignment == Renderer.Alignment.Center)
            {
                example.X -= (int)(size.X / 2.0f);
            }
            else if (this.alignment == Renderer.Alignment.Right)
            {
                example.X -= (int)(size.X);
            }

            return example;
        }

        public override void Render()
        {
            base.Render();
            Renderer r = Renderer.Singleton;

            // Format Value
            string strValue = floatString.StringValue;
            switch (this.Case)
            {
                case FloatTextControl.TextCase.Lowercase: strValue = strValue.ToLower(); break;
                case FloatTextControl.TextCase.Uppercase: strValue = strValue.ToUpper(); break;
            }

            // Drop Shadow
            if (this.DropShadowOffset != Vector2.Zero)
            {
                // The shadow is drawn before the main text, at the text position plus
                // DropShadowOffset, with a transparent outline.
                r.DrawTextAligned((int)TextFont, Position2D + TextOffset + this.DropShadowOffset, strValue, DropShadowColor, Color.Transparent, TextAlignement, this.scale, this.GetRenderPriority());
            }

            // Both passes use this object's render priority, scale and alignment; only the main
            // text gets OutlineColor.
            r.DrawTextAligned((int)TextFont, Position2D + TextOffset, strValue, TextColor, this.OutlineColor, TextAlignement, this.scale, this.GetRenderPriority());
        }
    }
}
