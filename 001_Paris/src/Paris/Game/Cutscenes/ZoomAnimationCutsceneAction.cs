/*
 * Zooms an animation cast's Animator scale to Zoom over Duration seconds. Start resets the timer
 * and either records the current scale as the start point or, when Duration is 0 or less, applies
 * Zoom at once. Tick then interpolates between the recorded scale and Zoom by the elapsed
 * fraction. Duration and Zoom are saved as two floats in that order.
 */
#region Using Statements
using System;
using System.ComponentModel;
using System.IO;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Zoom Animation")]
    public class ZoomAnimationCutsceneAction : CutsceneAction
    {
        // fields
        float duration;
        float startScale;
        float timer;
        float zoom;

        // properties

        [Category("Specific")]
        public float Zoom
        {
            get { return zoom; }
            set { zoom = value; updateUIDisplay(); }
        }

        [Category("Specific")]
        public float Duration { get { return duration; } set { duration = value; updateUIDisplay(); } }

        public override bool IsDone
        {
            get { return timer >= Duration; }
        }

        public override string UIDisplay
        {
            get { return String.Format("{0} '{1} to scale {2} during {3} seconds", "Zoom", CastName, Zoom, Duration); }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            timer = 0;
            if (CastInstance is AnimationCutsceneCast)
            {
                AnimationCutsceneCast animCast = (AnimationCutsceneCast)CastInstance;
                // Only a positive Duration records startScale; otherwise the target scale is set
                // immediately and IsDone is already true.
                if (Duration > 0)
                {
                    startScale = animCast.Animator.Scale;
                }
                else
                {
                    animCast.Animator.Scale = Zoom;
                }
            }
        }

        public override void Tick(float deltaTime)
        {
            timer += deltaTime;
            if (CastInstance is AnimationCutsceneCast)
            {
                AnimationCutsceneCast animCast = (AnimationCutsceneCast)CastInstance;
                // With a start scale of 1, Zoom 2 and Duration 2, after 0.5 s the fraction passed
                // to Lerp is 0.25.
                animCast.Animator.Scale = ParisMath.Lerp(startScale, Zoom, timer / Duration);
            }
            base.Tick(deltaTime);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            // Duration before Zoom, as in Write.
            Duration = reader.ReadSingle();
            Zoom = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Duration);
            writer.Write(Zoom);
        }
    }
}
