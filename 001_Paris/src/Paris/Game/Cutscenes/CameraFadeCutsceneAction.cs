/*
 * Three timed fade actions for cutscenes, each overriding Start, IsDone and the Read/Write binary
 * round-trip, with the alpha fade also overriding Tick. The camera fade and the screen fade hand
 * the work to a fader object, either the active scene camera's Fader or the player's FadeFX, and
 * finish when it stops fading. The alpha fade instead runs its own timer and writes the cast's
 * Alpha each tick. Each Read consumes its fields, after the base fields, in exactly the order its
 * Write emits them, so the two must change together.
 */
#region Using Statements
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Microsoft.Xna.Framework;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Camera Fade")]
    public class CameraFadeCutsceneAction : CutsceneAction
    {
        // fields

        float duration;
        Color fadeColor;
        FadeType fadeType;

        // properties

        [Category("Specific")]
        public float Duration { get { return duration; } set { duration = value; updateUIDisplay(); } }
        [Category("Specific")]
        public Color FadeColor { get { return fadeColor; } set { fadeColor = value; updateUIDisplay(); } }
        [Category("Specific")]
        public FadeType FadeType { get { return fadeType; } set { fadeType = value; updateUIDisplay(); } }

        public override bool IsDone
        {
            // Done as soon as the active camera's fader reports no fade in progress, so the action
            // lasts as long as the fader takes for Duration, not by a timer kept here.
            get { return !Scene2d.Active.CurrentCamera.Fader.IsFading; }
        }

        public override string UIDisplay
        {
            get { return String.Format("Fade {0} camera during {1} seconds.", FadeType == FadeType.In ? "in" : "out", Duration); }
        }

        // constructors

        public CameraFadeCutsceneAction()
        {
            // Black is the default colour until the editor or Read changes it.
            FadeColor = Color.Black;
        }

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            // In is routed to the fader's StopFade and Out to its StartFade; any other FadeType
            // value starts nothing, leaving IsDone to follow whatever fade is already running.
            switch (FadeType)
            {
                case FadeType.In: Scene2d.Active.CurrentCamera.Fader.StopFade(Duration, FadeColor); break;
                case FadeType.Out: Scene2d.Active.CurrentCamera.Fader.StartFade(Duration, FadeColor); break;
            }
        }

        /// <summary>
        /// Layout after the base fields: Duration as a 4-byte float, then R, G, B, A as single
        /// bytes, then FadeType as one byte.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            Duration = reader.ReadSingle();
            byte r = reader.ReadByte();
            byte g = reader.ReadByte();
            byte b = reader.ReadByte();
            byte a = reader.ReadByte();
            FadeColor = new Color(r, g, b, a);
            FadeType = (FadeType)reader.ReadByte();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Duration);
            writer.Write(FadeColor.R);
            writer.Write(FadeColor.G);
            writer.Write(FadeColor.B);
            writer.Write(FadeColor.A);
            writer.Write((byte)FadeType);
        }
    }

    [DisplayName("Alpha Fade")]
    public class AlphaFadeCutsceneAction : CutsceneAction
    {
        // fields

        FadeType alphaFadeType;
        float duration;
        float timer;

        // properties

        [Category("Specific")]
        public float Duration { get { return duration; } set { duration = value; updateUIDisplay(); } }
        [Category("Specific")]
        public FadeType AlphaFadeType { get { return alphaFadeType; } set { alphaFadeType = value; updateUIDisplay(); } }

        public override bool IsDone
        {
            get { return (timer >= Duration); }
        }

        public override string UIDisplay
        {
            get { return String.Format("{0} {2} '{1}' during {3} seconds", "Alpha", CastName, AlphaFadeType == FadeType.In ? "In" : "Out", Duration); }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            timer = 0;
            // Alpha is set to the starting value at once, 1 for Out and 0 for In, so the cast does
            // not keep its previous alpha until the first Tick.
            CastInstance.Alpha = (AlphaFadeType == FadeType.Out) ? 1 : 0;
        }

        public override void Tick(float deltaTime)
        {
            timer += deltaTime;

            // Linear progress: with Duration 2, after 0.5 s p is 0.25, giving alpha 0.75 for Out
            // or 0.25 for In.
            float p = timer / Duration;
            float a = (AlphaFadeType == FadeType.Out) ? (1 - p) : p;

            CastInstance.Alpha = a;

            base.Tick(deltaTime);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            Duration = reader.ReadSingle();
            AlphaFadeType = (FadeType)reader.ReadByte();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Duration);
            writer.Write((byte)AlphaFadeType);
        }
    }


    /// <summary>
    /// Same data and fade routing as the camera fade, but it drives the cutscene player's FadeFX
    /// instead of the scene camera.
    /// </summary>
    [DisplayName("Screen Fade")]
    public class ScreenFadeCutsceneAction : CutsceneAction, INeedCutscenePlayer
    {
        // fields

        FadeType fadeType;
        float duration;
        Color fadeColor;

        // properties

        [Browsable(false), XmlIgnore]
        public CutscenePlayer CutscenePlayer { get; set; }

        [Category("Specific")]
        public FadeType FadeType { get { return fadeType; } set { fadeType = value; updateUIDisplay(); } }
        [Category("Specific")]
        public float Duration { get { return duration; } set { duration = value; updateUIDisplay(); } }
        [Category("Specific")]
        public Color FadeColor { get { return fadeColor; } set { fadeColor = value; updateUIDisplay(); } }

        public override bool IsDone
        {
            // CutscenePlayer is never assigned in this class; it has to be set before Start or
            // IsDone runs, or these calls throw NullReferenceException.
            get { return !CutscenePlayer.FadeFX.IsFading; }
        }

        public override string UIDisplay
        {
            get { return String.Format("Fade {0} the screen during {1} seconds", FadeType == FadeType.In ? "In" : "Out", Duration); }
        }

        // constructors

        public ScreenFadeCutsceneAction()
        {
            FadeColor = Color.Black;
        }

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            switch (FadeType)
            {
                case FadeType.In: CutscenePlayer.FadeFX.StopFade(Duration, FadeColor); break;
                case FadeType.Out: CutscenePlayer.FadeFX.StartFade(Duration, FadeColor); break;
            }
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            // Same byte layout as the camera fade: float Duration, four colour bytes in RGBA
            // order, one FadeType byte.
            Duration = reader.ReadSingle();
            byte r = reader.ReadByte();
            byte g = reader.ReadByte();
            byte b = reader.ReadByte();
            byte a = reader.ReadByte();
            FadeColor = new Color(r, g, b, a);
            FadeType = (FadeType)reader.ReadByte();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Duration);
            writer.Write(FadeColor.R);
            writer.Write(FadeColor.G);
            writer.Write(FadeColor.B);
            writer.Write(FadeColor.A);
            writer.Write((byte)FadeType);
        }
    }
}
