/*
 * Plays one sound effect by its SndID when started and finishes when AudioManager no longer
 * reports that sound as playing. The ID is saved as a 32-bit integer.
 */
#region Using Statements
using System;
using System.ComponentModel;
using System.IO;
using Paris.Engine.Audio;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Play SFX")]
    public class PlaySFXCutsceneAction : CutsceneAction
    {
        // properties

        SndID soundID;

        [Category("Specific")]
        public SndID SoundID
        {
            get { return soundID; }
            set { soundID = value; updateUIDisplay(); }
        }

        public override bool IsDone
        {
            // IsStarted keeps the action from counting as done before Start, when the sound has
            // not yet been played.
            get { return IsStarted && !AudioManager.Singleton.IsSoundPlaying((int)SoundID); }
        }

        public override string UIDisplay
        {
            get { return String.Format("{0} '{1}'", "Play SFX", SoundID.ToString()); }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            AudioManager.Singleton.PlaySound((int)SoundID);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            // Read as Int32 and cast, so a stored number with no SndID member still loads.
            SoundID = (SndID)reader.ReadInt32();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write((int)SoundID);
        }
    }
}
