using Microsoft.Xna.Framework;
using Paris.Game.Data;
using Paris;
using System.ComponentModel;
using System.IO;

namespace Paris.Game.Cutscenes
{
    /// <summary>
    /// The teleport cutscene action.
    /// </summary>
    [DisplayName("Teleport")]
	public class TeleportCutsceneAction : CutsceneAction
	{
        #region Fields
        /// <summary>
        /// The position.
        /// </summary>
        private Vector2 position;
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        [Category("Specific")]
        public Vector2 Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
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
                return string.Format("Teleport '{0}' to {1}", this.CastName, this.Position);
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
            // The position is applied immediately at start. The inherited IsDone is always true,
            // so the action ends on its first Tick.
            base.Start(cast);

            cast.Position = this.Position;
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

            // Position follows the base fields, matching the order in Write.
            this.Position = reader.ReadVector2();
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

            this.Position.Write(writer);
        }
        #endregion
    }
}
