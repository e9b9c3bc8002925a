/*
 * Sets a cast's Alpha to a fixed value once, when the action starts. The value is persisted as a
 * single float after the base data.
 */
using System.ComponentModel;
using System.IO;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Set Alpha")]
    public class SetAlphaCutsceneAction : CutsceneAction
    {
        #region Properties

        private float alpha;
        [Category("Specific")]
        public float Alpha
        {
            get
            {
                return alpha;
            }
            set
            {
                alpha = value;

                // Changing the value refreshes the text the editor displays for this action.
                updateUIDisplay();
            }
        }

        public override string UIDisplay
        {
            get
            {
                return string.Format("Set Alpha on '{0}' to {1}", CastName, Alpha);
            }
        }

        #endregion

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            // Goes through the cast's virtual Alpha, so on an AnimationCutsceneCast the animator's
            // tint alpha is updated too.
            cast.Alpha = Alpha;
        }

        #region Serialization

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            Alpha = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(Alpha);
        }

        #endregion
    }
}
