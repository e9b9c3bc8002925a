using Microsoft.Xna.Framework;
using Paris.Game.Data;
using Paris;
using System.ComponentModel;
using System.IO;

namespace Paris.Game.Cutscenes
{
    /// <summary>
    /// The set visiblity cutscene action.
    /// </summary>
    [DisplayName("Set Visibility")]
	public class SetVisibilityCutsceneAction : CutsceneAction
	{
		#region Fields
		/// <summary>
		/// The is visible.
		/// </summary>
		private bool isVisible;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether is visible.
        /// </summary>
        [Category("Specific")]
        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                this.isVisible = value;
                this.updateUIDisplay();
            }
        }

        /// <summary>
        /// Gets the ui display.
        /// </summary>
        public override string UIDisplay
        {
            get
            {
                return string.Format("{0} '{1}'", this.IsVisible ? "Show" : "Hide", this.CastName);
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

            // With no matching cast, the action still starts and completes, but no visibility
            // changes. It keeps the inherited IsDone, so it ends on its first Tick.
            if (cast != null)
            {
                cast.IsVisible = this.IsVisible;
            }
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

            // The flag follows the base fields, matching the order in Write.
            this.IsVisible = reader.ReadBoolean();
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

            writer.Write(this.IsVisible);
        }
        #endregion
    }
}
