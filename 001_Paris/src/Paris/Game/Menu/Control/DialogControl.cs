/*
 * Wraps a Dialog in a menu object so that a text box can be set up per instance and placed in a
 * menu scene. Most instance properties pass straight through to the wrapped dialog. The ones that
 * change the text or its layout (box size, font, text id, text and line offsets) also rebuild the
 * shown text through ResetLoc. ResetLoc looks up the localised string, swapping in a keyboard
 * variant when the first player uses a keyboard, plays it and jumps to the end of the block. Tick
 * watches the first player's controller type and rebuilds when it changes. Render copies this
 * object's render priority onto the dialog before drawing it.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.System.Input;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Paris.Game.Menu.Control
{
    public class DialogControl : MenuObject
    {
        /// <summary>
        /// Maps a tutorial text id to the id shown instead when the first player's controller
        /// reports KEYBOARD. Ids that are not keys here are shown unchanged, for any controller
        /// type.
        /// </summary>
        public static readonly Dictionary<LocID, LocID> KEYBOARD_LOC_SUBSTITUTIONS = new Dictionary<LocID, LocID>
        {
            { LocID.tutorialSubweapon, LocID.tutorialSubweaponKeyboard },
            { LocID.tutorialJumpDown, LocID.tutorialKeyboardJumpDown },
        };

        private Dialog dialog = new Dialog();
        /// <summary>
        /// LocID.Count marks "no text". While locId holds it, ResetLoc stops the dialog instead of
        /// playing a string.
        /// </summary>
        LocID locId = LocID.Count;
        /// <summary>
        /// Controller type seen by the last ResetLoc, which Tick compares against to detect a
        /// device switch. It starts as UNASSIGNED, so once player 0 has a controller that reports
        /// any other type, the first Tick rebuilds the text.
        /// </summary>
        ParisInputType playerInputType = ParisInputType.UNASSIGNED;

        public DialogControl()
            : base()
        {
            // This assignment goes through the BoxSize setter, so ResetLoc already runs during
            // construction. locId is still Count at that point, so the call only stops the dialog.
            this.BoxSize = new Vector2(208, 48);

        }
        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                return GameRenderPriority.GamePriority.TWO;
            }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Size of the box to render dialog text.")]
        public Vector2 BoxSize
        {
            get { return dialog.BoxSize; }
            // Sets the size on the dialog first and then replays the text, so the dialog receives
            // the string again after the new size is in place.
            set
            {
                dialog.BoxSize = value;
                this.ResetLoc();
            }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Sound used when drawing a new character.")]
        public SndID TextSound
        {
            // Dialog stores the sound and the font as plain ints. These properties expose them as
            // the game's enums by casting in both directions.
            get { return (SndID)dialog.TextSound; }
            set { dialog.TextSound = (int)value; }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Color of text.")]
        public Color TextColor
        {
            get { return dialog.TextColor; }
            set { dialog.TextColor = value; }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Draw text with this font.")]
        public FontData.FontType TextFont
        {
            get { return (FontData.FontType)dialog.FontType; }
            set
            {
                dialog.FontType = (int)value;
                this.ResetLoc();
            }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Text to draw.")]
        public LocID Text
        {
            get { return locId; }
            // Any assignment replays the text, even if the id is the same. Setting LocID.Count
            // clears the box.
            set
            {
                locId = value;
                this.ResetLoc();
            }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Speed to write letters.")]
        public float TextSpeed
        {
            get { return dialog.TextSpeed; }
            set { dialog.TextSpeed = value; }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Text offset inside the box. Reduces the scale of the box.")]
        public Vector2 TextOffset
        {
            get { return dialog.TextOffset; }
            set
            {
                dialog.TextOffset = value;
                this.ResetLoc();
            }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Offset applied for each line.")]
        public Vector2 LineOffset
        {
            get { return dialog.LineOffset; }
            set
            {
                dialog.LineOffset = value;
                this.ResetLoc();
            }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Offset of text and arrow.")]
        public Vector2 Offset
        {
            get { return dialog.Offset; }
            // Unlike TextOffset and LineOffset, this setter does not call ResetLoc. The new offset
            // is simply handed to the dialog.
            set { dialog.Offset = value; }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Sets the text alignement to centered.")]
        public bool CenterText
        {
            get { return dialog.CenterText; }
            set { dialog.CenterText = value; }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Offset of drop shadow. (0,0 to have none")]
        public Vector2 DropShadowOffset
        {
            get { return dialog.DropShadowOffset; }
            set { dialog.DropShadowOffset = value; }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Offset of drop shadow. (0,0 to have none")]
        public Color DropShadowColor
        {
            get { return dialog.DropShadowColor; }
            set { dialog.DropShadowColor = value; }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Box texture file path"),FilePath("","PNG (.png)|*.png")]
        public string BoxTexturePath
        {
            get { return dialog.BoxTexture; }
            set { dialog.BoxTexture = value; }
        }
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.INSTANCE)]
        [Category("Instance"), Description("Animation set for the more text arrow"), FilePath(@"2d\Animations\", "JSON (.json)|*.json")]
        public string MoreArrowPath
        {
            get { return dialog.MoreArrowPath; }
            set { dialog.MoreArrowPath = value; }
        }
        public override Vector3 Position
        {
            get { return base.Position; }
            // The base object keeps the full Vector3, but only X and Y are copied to the dialog,
            // so Z never reaches it.
            set
            {
                base.Position = value;
                dialog.Position = new Vector2(base.Position.X, base.Position.Y);
            }
        }
        /// <summary>
        /// Gives callers the wrapped dialog so they can query or drive playback directly. Accept
        /// uses it to check IsPlaying.
        /// </summary>
        public Dialog Dlg
        {
            get { return dialog; }
        }

        public override void Init()
        {
            base.Init();
            dialog.Init();
        }
        public override void Reset()
        {
            base.Reset();
            ResetLoc();
        }
        /// <summary>
        /// Entering a scene and changing language both rebuild the text, so it matches the current
        /// language and controller.
        /// </summary>
        public override void OnEnterScene()
        {
            ResetLoc();
        }
        public override void OnLanguageChanged()
        {
            ResetLoc();
        }
        /// <summary>
        /// Refreshes playerInputType from player 0's controller when there is one. With no players,
        /// or no controller on player 0, it keeps the last seen type. For example, with Text =
        /// tutorialJumpDown and a keyboard, the string shown is tutorialKeyboardJumpDown; with a
        /// gamepad it stays tutorialJumpDown.
        /// </summary>
        private void ResetLoc()
        {
            if (PlayerManager.Singleton.Players.Count > 0 && PlayerManager.Singleton.Players[0].Controller != null)
            {
                playerInputType = PlayerManager.Singleton.Players[0].Controller.GetControllerType();
            }

            if (locId != LocID.Count)
            {
                LocID id = locId;
                if (playerInputType == ParisInputType.KEYBOARD)
                {
                    LocID keyboardId;
                    if (KEYBOARD_LOC_SUBSTITUTIONS.TryGetValue(id, out keyboardId))
                    {
                        id = keyboardId;
                    }
                }

                // Plays the chosen string and then jumps to the end of the block. This is the same
                // call Accept uses to skip ahead while the text is being written.
                dialog.Play(LocManager.Singleton.GetString((int)id), null);
                dialog.GoToEndOfBlock();
            }
            else
            {
                dialog.Stop();
            }
        }
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // Rebuilds when player 0's controller type differs from the one the text was built
            // for. For example, switching from a gamepad to the keyboard swaps in the keyboard
            // tutorial text on the next tick, before the dialog itself ticks.
            if (PlayerManager.Singleton.Players.Count > 0
                && PlayerManager.Singleton.Players[0].Controller != null
                && playerInputType != PlayerManager.Singleton.Players[0].Controller.GetControllerType())
            {
                this.ResetLoc();
            }

            dialog.Tick(deltaTime);


        }
        public override void Render()
        {
            // The priority is copied every frame, so the dialog draws at this object's current
            // render priority.
            dialog.Priority = this.GetRenderPriority();
            dialog.Render();
            base.Render();
        }
        public override void RenderEditor()
        {
            dialog.RenderEditor(this.Selected);
            base.RenderEditor();
        }

        public override void Accept()
        {
            base.Accept();
            // If the text is still being written, accepting jumps to the end of the current block.
            if (this.Dlg.IsPlaying) this.Dlg.GoToEndOfBlock();
        }
        public override Rectangle GetSelectionZone()
        {
            // The zone starts at the object's X/Y, with Z ignored, and spans BoxSize. It does not
            // include TextOffset or Offset.
            return new Rectangle((int)base.Position.X, (int)base.Position.Y, (int)this.BoxSize.X, (int)this.BoxSize.Y);
        }
    }
}
