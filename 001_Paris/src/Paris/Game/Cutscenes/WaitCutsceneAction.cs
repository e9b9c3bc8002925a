using Microsoft.Xna.Framework;
using Paris.Game.Data;
using Paris;
using System.IO;
using System.ComponentModel;

namespace Paris.Game.Cutscenes
{
    /// <summary>
    /// The wait cutscene action.
    /// </summary>
    [DisplayName("Wait")]
	public class WaitCutsceneAction : CutsceneAction
	{
        #region Fields
        /// <summary>
        /// The timer.
        /// </summary>
        private float timer;

        /// <summary>
        /// The duration.
        /// </summary>
        private float duration;
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        [Category("Specific")]
        public float Duration
        {
            get
            {
                return this.duration;
            }
            set
            {
                this.duration = value;
                this.updateUIDisplay();
            }
        }

        /// <summary>
        /// Gets a value indicating whether is done.
        /// </summary>
        public override bool IsDone
        {
            get
            {
                // Done once the accumulated time reaches Duration. For example, with Duration 1.5
                // and frames of 0.5 s, the action ends on the third Tick. A Duration of 0 or less
                // ends on the first Tick.
                return this.timer >= this.Duration;
            }
        }

        /// <summary>
        /// Gets the ui display.
        /// </summary>
        public override string UIDisplay
        {
            get
            {
                return string.Format("Wait {0} seconds", this.Duration);
            }
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// The start.
        /// </summary>
        /// <param name="cast">
        /// The cast.
        /// </param>
        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            // The timer is reset on each Start, so a replayed cutscene waits the full duration
            // again.
            this.timer = 0.0f;
        }

        /// <summary>
        /// The tick.
        /// </summary>
        /// <param name="deltaTime">
        /// The delta time.
        /// </param>
        public override void Tick(float deltaTime)
        {
            // Time is added before base.Tick so that End runs in the same frame the duration is
            // reached.
            this.timer += deltaTime;
            base.Tick(deltaTime);
        }

        /// <summary>
        /// The read.
        /// </summary>
        /// <param name="reader">
        /// The reader.
        /// </param>
        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            this.Duration = reader.ReadSingle();
        }

        /// <summary>
        /// The write.
        /// </summary>
        /// <param name="writer">
        /// The writer.
        /// </param>
        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(this.Duration);
        }
        #endregion
    }
}
