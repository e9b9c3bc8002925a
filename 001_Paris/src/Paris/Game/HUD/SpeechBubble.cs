/*
 * Shows a speaker's line of localized text in a bubble that grows out of the speaker and shrinks
 * away again. Init must run before Reset and ShowText, because it loads the texture whose size
 * feeds the layout and drawing. ShowText lays out the box relative to the anchor given to
 * SetPosition and switches the FSM to Show. Show grows visibleScale and then ticks the text, and
 * Hide shrinks the scale back to Idle. The state handlers and Render share visibleScale, the 0..1
 * growth factor that Render turns into drawn geometry.
 */
namespace Paris.Game.HUD
{
    using Engine;
    using Engine.Context;
    using Engine.Controller;
    using Engine.Graphics;
    using Engine.System.Localisation;
    using Data;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Paris.System.FSM;

    public class SpeechBubble
    {
        public enum BubblePositions
        {
            Left,
            Right,
        }

        private enum States
        {
            Idle,
            Show,
            Hide
        }

        private FSM fsm = new FSM();

        /// <summary>
        /// Change in visibleScale per unit of deltaTime. With a deltaTime of 0.016 the scale moves
        /// by 0.16 per tick, so opening fully takes about seven ticks.
        /// </summary>
        private const float SPEED = 10f;
        
        private Dialog dialog = new Dialog();

        public float RenderPriority
        {
            get
            {
                return dialog.Priority;
            }
            set
            {
                dialog.Priority = value;
            }
        }
        public BubblePositions BubblePosition { get; set; }
        public Vector2 BoxSize { get { return dialog.BoxSize; } set { dialog.BoxSize = value; } }
        public Vector2 BoxInnerOffset { get { return dialog.Offset; } set { dialog.Offset = value; } }
        
        private const string SPEECH_TEXTURE = @"HUD\SpeechBubble";
        private Texture2D speechTexture;

        private Rectangle dialogBox = Rectangle.Empty;
        private Vector2 position = Vector2.Zero;

        /// <summary>
        /// 0 means nothing is drawn, and 1 means fully open with text. Only the state handlers and
        /// Reset write it.
        /// </summary>
        private float visibleScale;

        public void Init()
        {
            speechTexture = ContextManager.Singleton.LoadContent<Texture2D>(SPEECH_TEXTURE);
            
            // The states are added in the same order as the States values, which SetState and
            // ChangeState pass as bytes.
            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateShow));
            fsm.AddState(new FSM.State(StateHide));
        }

        /// <summary>
        /// Restores the dialog styling, stops any text and returns the FSM to Idle.
        /// </summary>
        public void Reset()
        {
            dialog.FontType = (int)FontID.FONTS_DEFAULT;
            dialog.TextColor = Color.Black;
            dialog.LineOffset = new Vector2(0, 11);
            dialog.Init();
            dialog.Priority = 0f;
            
            dialog.Stop();
            dialog.TextSound = 290;
            
            fsm.SetState((byte)States.Idle);

            // This is set after the state change, so in editor mode the bubble renders at full
            // size without going through Show.
            if (ContextManager.Singleton.EditorMode)
                visibleScale = 1;
        }

        public void SetPosition(Vector2 pos)
        {
            position = pos;
        }

        public void Hide()
        {            
            fsm.ChangeState((byte)States.Hide);
        }

        public void ShowText(LocID text)
        {
            // NbLines and WidestLineSize are read after Play, so they reflect this string.
            dialog.Play(LocManager.Singleton.GetString((int)text));

            // With 3 lines, the LineOffset.Y of 11 set by Reset and an Offset.Y of 4, the height
            // is 33 + 8 = 41. The box sits above the anchor, with its bottom edge at position.Y.
            int height = dialog.NbLines * (int)dialog.LineOffset.Y + (int)dialog.Offset.Y * 2;

            if (BubblePosition == BubblePositions.Left)
            {
                // On the left layout the box starts at the anchor X, and the text is pushed right
                // by one texture width to clear the tail.
                dialogBox = new Rectangle((int)position.X, (int)position.Y - height, dialog.WidestLineSize + (int)dialog.Offset.X * 2, height);
                dialog.Position = new Vector2(dialogBox.X + speechTexture.Width, dialogBox.Y + dialog.Offset.Y);
            }
            else if (BubblePosition == BubblePositions.Right)
            {
                // On the right layout the box ends two texture widths short of the anchor. With a
                // widest line of 100, an Offset.X of 4, an anchor X of 300 and a texture width of
                // 8, the width is 108 and X is 300 - 108 - 16 = 176.
                dialogBox = new Rectangle((int)position.X - dialog.WidestLineSize - (int)dialog.Offset.X * 2 - speechTexture.Width * 2, (int)position.Y - height, dialog.WidestLineSize + (int)dialog.Offset.X * 2, height);
                dialog.Position = new Vector2(dialogBox.X, dialogBox.Y + dialog.Offset.Y);
            }

            fsm.ChangeState((byte)States.Show);
        }

        public void Tick(float deltaTime)
        {
            fsm.Tick(deltaTime);
        }

        public void Render()
        {
            // The FSM render runs first, and the bubble is drawn from the current visibleScale
            // afterwards.
            fsm.Render();

            if (visibleScale > 0)
            {
                Rectangle visibleArea = dialogBox;

                if (BubblePosition == BubblePositions.Left)
                    visibleArea.X += speechTexture.Width;

                // Visible area
                Vector2 visibleSize = new Vector2((int)ParisMath.Lerp(0, dialogBox.Width, visibleScale), (int)ParisMath.Lerp(0, dialogBox.Height, visibleScale));

                // Speech bubble is growing from speaker so calculate where speaker is located
                Vector2 speechPosition = new Vector2(position.X, visibleArea.Y + (visibleArea.Height / 2 - speechTexture.Height / 2));
                // For the right side the growth origin moves left of the anchor by the texture
                // width plus 3 and is centred vertically on the anchor's Y.
                if (BubblePosition == BubblePositions.Right)
                {
                    speechPosition.X -= speechTexture.Width + 3;
                    speechPosition.Y = position.Y - visibleArea.Height / 2 - speechTexture.Height / 2;
                }

                // As visibleScale goes from 0 to 1, the rectangle's corner slides from the speaker
                // point to the box corner while its size grows from zero. At 0.5 it is half the
                // box size, halfway along.
                Rectangle visibleRect = new Rectangle((int)ParisMath.Lerp(speechPosition.X, dialogBox.X, visibleScale),
                                                      (int)ParisMath.Lerp(speechPosition.Y, dialogBox.Y, visibleScale),
                                                     (int)visibleSize.X, (int)visibleSize.Y);

                if (BubblePosition == BubblePositions.Left)
                    visibleRect.X += speechTexture.Width;

                // The rounded corners take one texture height at the top and at the bottom. Below
                // twice that height the middle band would have zero or negative height, so no
                // frame is drawn.
                if (visibleRect.Height > speechTexture.Height * 2)
                {
                    // The top-left corner is the texture flipped both ways, and the bottom-right
                    // corner is drawn unflipped. The other two corners are filled with plain white
                    // boxes.
                    Renderer.Singleton.DrawTexture(speechTexture, Vector2.Zero, Vector2.Zero, ParisMath.Origin2D(visibleRect), Vector2.Zero, 0, Vector2.Zero, SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically, Color.White, RenderPriority);
                    Renderer.Singleton.DrawTexture(speechTexture, Vector2.Zero, Vector2.Zero, ParisMath.Origin2D(visibleRect) + new Vector2(visibleRect.Width, visibleRect.Height - speechTexture.Height), Vector2.Zero, 0, Vector2.Zero, SpriteEffects.None, Color.White, RenderPriority);
                    Renderer.Singleton.DrawBox(new Rectangle(visibleRect.X, visibleRect.Y + visibleRect.Height - speechTexture.Height, speechTexture.Width, speechTexture.Height), Color.White, RenderPriority);
                    Renderer.Singleton.DrawBox(new Rectangle(visibleRect.X + visibleRect.Width, visibleRect.Y, speechTexture.Width, speechTexture.Height), Color.White, RenderPriority);
                    Renderer.Singleton.DrawBox(new Rectangle(visibleRect.X, visibleRect.Y + speechTexture.Height, visibleRect.Width + speechTexture.Width, visibleRect.Height - speechTexture.Height * 2), Color.White, RenderPriority);
                    // The rectangle is narrowed past the left corner column before the remaining
                    // inner area is filled.
                    visibleRect.X += speechTexture.Width;
                    visibleRect.Width -= speechTexture.Width;
                    Renderer.Singleton.DrawBox(visibleRect, Color.White, RenderPriority);

                    // The tail is drawn on the side facing the speaker and centred vertically on
                    // the rectangle.
                    if (BubblePosition == BubblePositions.Left)
                    {
                        Renderer.Singleton.DrawTexture(speechTexture, Vector2.Zero, Vector2.Zero, ParisMath.Origin2D(visibleRect) + new Vector2(-speechTexture.Width * 2, visibleRect.Height / 2 - speechTexture.Height / 2), Vector2.Zero, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, Color.White, RenderPriority);
                    }
                    else if (BubblePosition == BubblePositions.Right)
                    {
                        Renderer.Singleton.DrawTexture(speechTexture, Vector2.Zero, Vector2.Zero, new Vector2(visibleRect.Right, visibleRect.Y) + new Vector2(speechTexture.Width, visibleRect.Height / 2 - speechTexture.Height / 2), Vector2.Zero, 0, Vector2.Zero, SpriteEffects.None, Color.White, RenderPriority);
                    }
                }
                
                // Text is drawn only at full scale, so it never spills out of a partly grown
                // bubble.
                if (visibleScale >= 1)
                {
                    dialog.Render();
                }
            }
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        // Entering Idle always leaves the bubble hidden.
                        visibleScale = 0;
                    }
                    break;

                case FSM.StateStep.Execute:
                case FSM.StateStep.End:
                    break;
            }
        }

        public void StateShow(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    break;

                case FSM.StateStep.Execute:
                    {
                        if (visibleScale < 1)
                        {
                            // Growth is clamped to 1. The return on reaching 1 means the dialog
                            // starts ticking on the next Execute, not the same one.
                            visibleScale += deltaTime * SPEED;

                            if (visibleScale >= 1)
                            {
                                visibleScale = 1;

                                return;
                            }
                        }
                        else
                        {
                            // This advances the text only once the bubble is fully open.
                            dialog.Tick(deltaTime);
                        }
                    }
                    break;

                case FSM.StateStep.End:
                    break;
            }
        }

        public void StateHide(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Init:
                    {
                        // The text stops as soon as hiding begins, while the bubble is still
                        // shrinking.
                        dialog.Stop();
                    }
                    break;

                case FSM.StateStep.Execute:
                    {
                        // If Hide is called with the scale already at 0, the first Execute clamps
                        // it and returns straight to Idle.
                        visibleScale -= deltaTime * SPEED;

                        if (visibleScale <= 0)
                        {
                            visibleScale = 0;
                            fsm.ChangeState((byte)States.Idle);
                        }
                    }
                    break;
                case FSM.StateStep.End:
                    break;
            }
        }
    }
}
