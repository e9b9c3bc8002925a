/*
 * Holds the cutscene until the credits cast has scrolled past a given Y. It has no per-tick
 * behaviour of its own and only reports IsDone once the CreditsCutsceneCast's LastPosition.Y falls
 * below YPosition. YPosition is persisted as a single float.
 */
using System.ComponentModel;
using System.IO;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Wait for Credits Scroll Position")]
    public class WaitForCreditsScrollPosition : CutsceneAction
    {
        #region Properties

        private float yPosition;
        [Category("Specific")]
        public float YPosition
        {
            get
            {
                return yPosition;
            }
            set
            {
                yPosition = value;

                updateUIDisplay();
            }
        }

        public override string UIDisplay
        {
            get
            {
                return string.Format("Wait for Credits Scroll Y Position {0} on '{1}'", YPosition, CastName);
            }
        }

        public override bool IsDone
        {
            get
            {
                // The cast must be a CreditsCutsceneCast, and the test is strictly less-than: with
                // YPosition 100, a Y of 100 keeps waiting and 99.5 finishes. The scroll credits
                // action uses the same test against 0.
                return ((CreditsCutsceneCast)CastInstance).LastPosition.Y < YPosition;
            }
        }

        #endregion

        #region Serialization

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            YPosition = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(YPosition);
        }

        #endregion
    }
}
