/*
 * Shows a localised string on a text cast for Duration seconds. A text cast holds one current
 * action: Start ends whatever action owned it, takes ownership and sets TextID; End clears the
 * text only if this action still owns it. LocID.Count serves as the no-text value, both as the
 * default and when clearing.
 */
#region Using Statements
using System;
using System.ComponentModel;
using System.IO;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.System.Localisation;
using Microsoft.Xna.Framework;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Set Text")]
    public class SetTextCutsceneAction : CutsceneAction
    {
        // fields

        float duration;
        LocID textID;
        float timer;

        // properties

        [Category("Specific")]
        public float Duration { get { return duration; } set { duration = value; updateUIDisplay(); } }
        [Category("Specific")]
        public LocID TextID { get { return textID; } set { textID = value; updateUIDisplay(); } }

        public override bool IsDone
        {
            get { return timer >= Duration; }
        }

        public override string UIDisplay
        {
            // The label looks the text up through LocManager each time it is built.
            get { return String.Format("{0} '{1}' on '{2}' for {3} seconds", "Set text", LocManager.Singleton.GetString((int)TextID), CastName, Duration); }
        }

        // constructors

        public SetTextCutsceneAction()
        {
            TextID = LocID.Count;
        }

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            if (CastInstance is TextCutsceneCast)
            {
                TextCutsceneCast textCast = (TextCutsceneCast)CastInstance;
                // Ending the previous owner first means the newer text replaces the older one.
                if (textCast.CurrentTextAction != null) textCast.CurrentTextAction.End();
                textCast.CurrentTextAction = this;

                textCast.TextID = TextID;
            }
            // The timer restarts on every Start, even for casts that are not text casts, so IsDone
            // still measures Duration.
            timer = 0;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            timer += deltaTime;
        }

        public override void End()
        {
            base.End();

            if (CastInstance is TextCutsceneCast)
            {
                TextCutsceneCast textCast = (TextCutsceneCast)CastInstance;
                // The ownership check stops an older action that ends late from wiping text set by
                // a newer one.
                if (textCast.CurrentTextAction == this)
                {
                    textCast.TextID = LocID.Count;
                    textCast.CurrentTextAction = null;
                }
            }
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            Duration = reader.ReadSingle();
            // Duration as a float, then TextID as an Int32.
            TextID = (LocID)reader.ReadInt32();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Duration);
            writer.Write((Int32)TextID);
        }
    }
}
