namespace Paris.Game.Cutscenes
{
    using global::System.Collections.Generic;

    /// <summary>
    /// The cutscene chapter.
    /// </summary>
    public class CutsceneChapter
    {

        #region Fields

        /// <summary>
        /// The actions.
        /// </summary>
        private List<CutsceneAction> actions = new List<CutsceneAction>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CutsceneChapter"/> class.
        /// </summary>
        public CutsceneChapter()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the actions.
        /// </summary>
        public List<CutsceneAction> Actions
        {
            // Returns the live list. Cutscene.Actions walks chapters and then their actions in
            // order, so chapter boundaries add no pause between actions.
            get
            {
                return this.actions;
            }
        }

        #endregion
    }
}
