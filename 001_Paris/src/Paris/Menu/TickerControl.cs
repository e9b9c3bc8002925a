/*
 * Scrolls a list of strings leftward along one row and cycles through the list without end. Tick
 * moves the scroll offset left by Speed times deltaTime and wraps the index of the first message.
 * Render lays messages end to end from that offset until it passes the right edge of the camera or
 * screen. Each message takes its measured width plus OffsetBetweenMessages. A message whose right
 * end has passed x = 0 is dropped by moving the offset right by that width and advancing the start
 * index. RenderEditor draws a repeated placeholder label across the same width instead.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;

namespace Paris.Menu
{
    /// <summary>
    /// Ticker control that scrolls a looping list of messages horizontally
    /// </summary>
    public class TickerControl : MenuObject
    {
        #region Properties

        float speed = 10.0f;
        float offsetBetweenMessages = 12.5f;
        Color color = Color.White;
        FontData.FontType font;
        TextCase textCase;

        /// <summary>
        /// Index of the leftmost message drawn. Render advances it as messages leave the row, and
        /// Tick wraps it back to 0.
        /// </summary>
        int startMessage = 0;
        /// <summary>
        /// X of the leftmost message's left edge. Tick lowers it, and Render raises it by one
        /// message width each time a message scrolls off.
        /// </summary>
        float currentPos = 0;

        List<string> messages = new List<string>();
        
        [Category("Instance"),
         Description("Scroll speed of the text."),
         GameObjectAttributes(GameObjectAttributes.PropertyScope.Current)]
        public float Speed { get { return this.speed; } set { this.speed = value; } }

        [Category("Instance"),
         Description("Offset between messages."),
         GameObjectAttributes(GameObjectAttributes.PropertyScope.Current)]
        public float OffsetBetweenMessages { get { return this.offsetBetweenMessages; } set { this.offsetBetweenMessages = value; } }


        [Category("Instance"),
         Description("Text color."),
         GameObjectAttributes(GameObjectAttributes.PropertyScope.Current)]
        public Color TextColor { get { return this.color; } set { this.color = value; } }

        [Category("Instance"),
        Description("Draw text with this font."),
        GameObjectAttributes(GameObjectAttributes.PropertyScope.Current)]
        public FontData.FontType TextFont { get { return this.font; } set { this.font = value; } }

        public List<string> Items { get { return this.messages; } set{ this.messages = value;} }

        #endregion

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            if (messages.Count > 0)
            {
                // For example, Speed 10 and deltaTime 0.5 move the row 5 units left.
                currentPos -= deltaTime * Speed;

                if (startMessage >= messages.Count)
                {
                    startMessage = 0;
                }
            }
        }

        public override void Render(){

            base.Render();

            if (messages.Count > 0)
            {
                Paris.Engine.Graphics.Renderer renderer = Renderer.Singleton;

                // The row is filled out to the active scene camera's width, or to the screen width
                // when no scene is active.
                float xLimit = Scene2d.Active == null ? renderer.ScreenSize.X : Scene2d.Active.CurrentCamera.Size.X;
                
                Vector2 pos = Position2D;
                // Rounded so the text is drawn at whole-unit X positions.
                pos.X = (float)Math.Round(currentPos);

                // current walks the list from startMessage and wraps to 0, so a short list repeats
                // until the row is full.
                int current = startMessage;

                while (pos.X < xLimit)
                {
                    string text = messages[current]; ;

                    if (textCase == TextCase.Uppercase)
                    {
                        text = text.ToUpper();
                    }
                    else if(textCase == TextCase.Lowercase)
                    {
                        text = text.ToLower();
                    }

                    float messageLength = renderer.MeasureString((int)TextFont, text).X + OffsetBetweenMessages;

                    // Example: a message 40 wide with a 12.5 gap, at X -60, ends at -7.5. It is
                    // not drawn, currentPos rises by 52.5 and the next frame begins with the
                    // following message. Its width is still added to pos below, so later messages
                    // keep their place in this frame.
                    if ((messageLength + pos.X) <= 0)
                    {
                        currentPos += messageLength;
                        startMessage++;
                        
                        if (startMessage > messages.Count)
                        {
                            startMessage = 0;
                        }
                    }
                    else
                    {
                        renderer.DrawText((int)TextFont, pos, text, TextColor, Color.Black);
                    }
                     
                    pos.X += messageLength;

                     current++;
                     if (current >= messages.Count)
                     {
                         current = 0;
                     }
                }

            }

        }

        public override void RenderEditor()
        {
            base.RenderEditor();

            Paris.Engine.Graphics.Renderer renderer = Renderer.Singleton;

            Vector2 pos = Position2D;
            pos.X = 0;

            float xLimit = Scene2d.Active == null ? renderer.ScreenSize.X : Scene2d.Active.CurrentCamera.Size.X;
            
            string baseText = "Ticker Control";
            if (textCase == TextCase.Uppercase)
            {
                baseText = baseText.ToUpper();
            }
            else if (textCase == TextCase.Lowercase)
            {
                baseText = baseText.ToLower();
            }
            
            while (pos.X < xLimit)
            {
                renderer.DrawText((int)TextFont, pos, baseText, TextColor, Color.Black);

                // The width is measured on each pass, and the loop stops once the next copy would
                // begin at or past xLimit.
                pos.X += renderer.MeasureString((int)TextFont, baseText).X + OffsetBetweenMessages;
            }

        }

    }
}
