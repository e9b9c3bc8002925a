/*
 * Sets the cutscene player's background colour when the action starts. The colour is stored and
 * loaded as four bytes in R, G, B, A order, and the CutscenePlayer reference must be assigned from
 * outside before Start, since nothing here sets it.
 */
#region Using Statements
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
using Microsoft.Xna.Framework;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Change Background Color")]
    public class ChangeBackgroundColorCutsceneAction : CutsceneAction, INeedCutscenePlayer
    {
        // fields

        Color backgroundColor;

        // properties

        [Browsable(false), XmlIgnore]
        public CutscenePlayer CutscenePlayer { get; set; }
        [Category("Specific")]
        public Color BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; updateUIDisplay(); } }

        public override string UIDisplay
        {
            // The label prints the channels in A, R, G, B order as two-digit hex, so opaque black
            // reads #FF000000, even though the binary form is RGBA.
            get { return String.Format("{0} to #{1:X2}{2:X2}{3:X2}{4:X2}", "Change background color", BackgroundColor.A, BackgroundColor.R, BackgroundColor.G, BackgroundColor.B); }
        }

        // constructors

        public ChangeBackgroundColorCutsceneAction()
        {
            // Black is the default until the editor or Read changes it.
            BackgroundColor = Color.Black;
        }

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            CutscenePlayer.BackgroundColor = BackgroundColor;
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            // Byte order R, G, B, A must stay in step with Write.
            byte r = reader.ReadByte();
            byte g = reader.ReadByte();
            byte b = reader.ReadByte();
            byte a = reader.ReadByte();
            BackgroundColor = new Color(r, g, b, a);
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(BackgroundColor.R);
            writer.Write(BackgroundColor.G);
            writer.Write(BackgroundColor.B);
            writer.Write(BackgroundColor.A);
        }
    }
}
