/*
 * Three actions that act on an animation cast's Animator: one pauses it and one resumes it when
 * started, and the third blocks until the animator reports Finished. The pause and resume actions
 * leave any other kind of cast untouched, while the wait action's IsDone casts directly and so
 * needs an AnimationCutsceneCast.
 */
#region Using Statements
using System;
using System.ComponentModel;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Pause Animation")]
    public class PauseAnimationCutsceneAction : CutsceneAction
    {
        // fields

        // properties

        public override string UIDisplay
        {
            get { return String.Format("{0} on '{1}'", "Pause animation", CastName); }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            // Casts of other types are skipped silently, so the action does nothing for them.
            if (CastInstance is AnimationCutsceneCast)
            {
                AnimationCutsceneCast animCast = (AnimationCutsceneCast)CastInstance;
                animCast.Animator.Paused = true;
            }
        }
    }

    [DisplayName("Unpause Animation")]
    public class UnpauseAnimationCutsceneAction : CutsceneAction
    {
        // fields

        // properties

        public override string UIDisplay
        {
            get { return String.Format("{0} on '{1}'", "Unpause animation", CastName); }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            if (CastInstance is AnimationCutsceneCast)
            {
                AnimationCutsceneCast animCast = (AnimationCutsceneCast)CastInstance;
                animCast.Animator.Paused = false;
            }
        }
    }

    [DisplayName("Wait for Animation Finish")]
    public class WaitAnimationFinishCutsceneAction : CutsceneAction
    {
        // fields

        // properties

        public override string UIDisplay
        {
            get { return String.Format("{0} on '{1}' to {2}", "Wait for Animation", CastName, "finish"); }
        }

        public override bool IsDone
        {
            // A direct cast: if the cast is not an AnimationCutsceneCast this throws
            // InvalidCastException instead of reporting done.
            get { return ((AnimationCutsceneCast)CastInstance).Animator.Finished; }
        }

        // constructors

        public WaitAnimationFinishCutsceneAction()
        {
            // Blocking by default, as the action exists only to wait.
            IsBlocking = true;
        }
    }
}
