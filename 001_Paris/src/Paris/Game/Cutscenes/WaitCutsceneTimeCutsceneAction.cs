/*
 * Blocks the cutscene until the cutscene player's Time reaches a given value. The player reference
 * is assigned from outside, and CutsceneTime is saved as one float.
 */
#region Using Statements
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Wait for Cutscene Time")]
    public class WaitCutsceneTimeCutsceneAction : CutsceneAction, INeedCutscenePlayer
    {

        // fields

        float cutsceneTime;

        // properties

        [Browsable(false), XmlIgnore]
        public CutscenePlayer CutscenePlayer { get; set; }
        [Category("Specific")]
        public float CutsceneTime
        {
            get { return cutsceneTime; }
            set { cutsceneTime = value; updateUIDisplay(); }
        }

        public override string UIDisplay
        {
            get { return String.Format("{0} {1} seconds", "Wait for cutscene time", CutsceneTime); }
        }

        public override bool IsDone
        {
            // An absolute time, not a delay: with CutsceneTime 5 the wait lasts 2 s if started at
            // Time 3 and ends at once if started after 5.
            get { return CutscenePlayer.Time >= CutsceneTime; }
        }

        // constructors

        public WaitCutsceneTimeCutsceneAction()
        {
            // Blocking by default, as the action exists only to wait.
            IsBlocking = true;
        }

        // methods

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            CutsceneTime = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(CutsceneTime);
        }
    }
}
