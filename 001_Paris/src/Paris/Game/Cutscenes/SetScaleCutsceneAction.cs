/*
 * Sets an animation cast's Animator scale to a fixed value once, in Start; other cast types are
 * left alone. Scale defaults to 1 and is saved as a single float.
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

    [DisplayName("Set Animation Scale")]
    public class SetScaleCutsceneAction : CutsceneAction
    {
        // fields

        float scale = 1f;

        // properties

        [Category("Specific")]
        public float Scale { get { return scale; } set { scale = value; updateUIDisplay(); } }

        public override string UIDisplay
        {
            // The scale is argument 2 and the cast name argument 1, so a label reads "Set
            // animation scale to 2 on 'Hero'".
            get { return String.Format("{0} {2} on '{1}'", "Set animation scale to", CastName, Scale); }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            if (CastInstance is AnimationCutsceneCast)
            {
                AnimationCutsceneCast animCast = (AnimationCutsceneCast)CastInstance;
                // There is no IsDone override here, so completion follows the base CutsceneAction.
                animCast.Animator.Scale = Scale;
            }
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            Scale = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Scale);
        }
    }
}
