/*
 * Sets an animation cast's horizontal flip once, at Start; other cast types are ignored. A single
 * bool is persisted after the base data.
 */
using System.ComponentModel;
using System.IO;

namespace Paris.Game.Cutscenes
{
    public class SetHorizontalFlipCutsceneAction : CutsceneAction
    {
        #region Properties

        private bool isFlipped;
        [Category("Specific")]
        public bool IsFlipped
        {
            get
            {
                return isFlipped;
            }
            set
            {
                isFlipped = value;

                updateUIDisplay();
            }
        }

        public override string UIDisplay
        {
            get
            {
                // The bool is shown as True or False.
                return string.Format("Set Horizontal Flip to {0} on '{1}'", IsFlipped, CastName);
            }
        }

        #endregion

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            var animCast = cast as AnimationCutsceneCast;
            if (animCast != null)
            {
                // Writes straight to the animator, the same target as the cast's HorizontalFlipped
                // override. It lasts until the cast's Reset restores StartHorizontalFlipped.
                animCast.Animator.HorizontalFlipped = IsFlipped;
            }
        }

        #region Serialization

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            IsFlipped = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(IsFlipped);
        }

        #endregion
    }
}
