/*
 * Plays a comma-separated list of animation indices one after another on an animation cast. Start
 * parses the Animations string into the animations list and starts the first entry; each Tick,
 * once the animator reports Finished, animIndex advances and the next entry is started; IsDone
 * turns true when the last one has finished. Only the string itself is saved and loaded.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.IO;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Play Animation Sequence")]
    public class PlayAnimationSequenceCutsceneAction : CutsceneAction
    {
        // fields
        List<int> animations = new List<int>();
        int animIndex = 0;
        string animationsString;

        // properties

        [Description("List of Animation indices seperated by comma(,)"), Category("Specific")]
        public string Animations { get { return animationsString; } set { animationsString = value; updateUIDisplay(); } }

        public override bool IsDone
        {
            // A cast that is not an AnimationCutsceneCast counts as done at once; otherwise the
            // animator must be finished and animIndex past the last entry.
            get { return !(CastInstance is AnimationCutsceneCast) || (((AnimationCutsceneCast)CastInstance).Animator.Finished && !(animIndex < animations.Count)); }
        }

        public override string UIDisplay
        {
            get { return String.Format("{0} ({1}) on '{2}'", "Play Animation Sequence", Animations, CastName); }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            animations.Clear();
            // "2,5,7" becomes [2,5,7]; an entry that is not an integer, such as the empty piece in
            // "2,,5", makes Convert.ToInt32 throw FormatException.
            if (!String.IsNullOrEmpty(Animations))
                animations.AddRange(Animations.Split(',').Select(x => Convert.ToInt32(x)));
            AnimationCutsceneCast animCast = cast as AnimationCutsceneCast;
            if (animCast != null && animations.Count > 0)
            {
                animIndex = 0;
                animCast.Animator.CurrentAnimation = animations[0];
            }
        }

        public override void Tick(float deltaTime)
        {
            AnimationCutsceneCast animCast = CastInstance as AnimationCutsceneCast;
            if (animCast != null)
            {
                if (animCast.Animator.Finished)
                {
                    // next animation
                    if (animIndex < animations.Count)
                    {
                        // Trace for [2,5,7]: when 7 finishes, animIndex goes from 2 to 3, nothing
                        // new is started, and IsDone turns true.
                        animIndex++;
                        if (animIndex < animations.Count)
                        {
                            animCast.Animator.CurrentAnimation = animations[animIndex];
                        }
                    }
                }
            }

            base.Tick(deltaTime);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            Animations = reader.ReadString();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            // Null is written as an empty string, which Start treats as an empty sequence.
            writer.Write(Animations ?? String.Empty);
        }
    }
}
