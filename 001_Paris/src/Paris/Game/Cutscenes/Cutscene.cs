namespace Paris.Game.Cutscenes
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Xml.Serialization;
    using Microsoft.Xna.Framework;
    using Paris.Game.Data;

    /// <summary>
    /// The cutscene.
    /// </summary>
    public class Cutscene
    {
        #region Fields
        /// <summary>
        /// The casting.
        /// </summary>
        private List<CutsceneCast> casting = new List<CutsceneCast>();
        /// <summary>
        /// The action enumerator.
        /// </summary>
        private IEnumerator<CutsceneAction> actionEnumerator;
        /// <summary>
        /// The casting map.
        /// </summary>
        private Dictionary<Guid, CutsceneCast> castingMap = new Dictionary<Guid, CutsceneCast>();
        /// <summary>
        /// The chapters.
        /// </summary>
        private List<CutsceneChapter> chapters = new List<CutsceneChapter>();
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the chapters.
        /// </summary>
        public List<CutsceneChapter> Chapters
        {
            get
            {
                return this.chapters;
            }
            set
            {
                this.chapters = value;
            }
        }

        /// <summary>
        /// Gets or sets the casting.
        /// </summary>
        public List<CutsceneCast> Casting
        {
            get
            {
                return this.casting;
            }
            set
            {
                this.casting = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is done.
        /// </summary>
        [XmlIgnore]
        public bool IsDone
        {
            get
            {
                // The enumerator is null before Start, after Reset, and once the last action has
                // been started. So a cutscene that was never started counts as done, and
                // non-blocking actions at the end may still be running when this turns true.
                return this.actionEnumerator == null;
            }
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// The cast name for id.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The System.String.
        /// </returns>
        public string CastNameForId(Guid id)
        {
            // Linear search that returns an empty string when no cast has the id.
            foreach (CutsceneCast cast in this.Casting)
            {
                if (cast.Id == id)
                {
                    return cast.Name;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The get cast instance.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The Paris.Game.Cutscenes.CutsceneCast.
        /// </returns>
        public CutsceneCast GetCastInstance(Guid id)
        {
            return this.castingMap.GetValueOrDefault(id, null);
        }

        /// <summary>
        /// The actions.
        /// </summary>
        /// <returns>
        /// The System.Collections.Generic.IEnumerable`1[T -> Paris.Game.Cutscenes.CutsceneAction].
        /// </returns>
        public IEnumerable<CutsceneAction> Actions()
        {
            // Flattens all chapters into one sequence, in chapter order and then action order.
            for (int chapter = 0; chapter < this.Chapters.Count; chapter++)
            {
                for (int action = 0; action < this.Chapters[chapter].Actions.Count; action++)
                {
                    yield return this.Chapters[chapter].Actions[action];
                }
            }
        }

        /// <summary>
        /// The init.
        /// </summary>
        public void Init()
        {
            // Cleared first so Init can run more than once. Dictionary.Add throws if two casts
            // share an Id.
            this.castingMap.Clear();
            foreach (CutsceneCast cast in this.Casting)
            {
                cast.Init();
                this.castingMap.Add(cast.Id, cast);
            }
        }

        /// <summary>
        /// The set cutscene player.
        /// </summary>
        /// <param name="player">
        /// The player.
        /// </param>
        public void SetCutscenePlayer(CutscenePlayer player)
        {
            foreach (CutsceneAction action in this.Actions())
            {
                if (action is INeedCutscenePlayer)
                {
                    ((INeedCutscenePlayer)action).CutscenePlayer = player;
                }
            }
        }

        /// <summary>
        /// The start.
        /// </summary>
        public void Start()
        {
            // Every action up to and including the first blocking one is started within this call.
            this.actionEnumerator = this.Actions().GetEnumerator();
            this.startNextActions();
        }

        /// <summary>
        /// The reset.
        /// </summary>
        public void Reset()
        {
            foreach (CutsceneAction action in this.Actions())
            {
                action.Reset();
            }

            foreach (CutsceneCast cast in this.Casting)
            {
                cast.Reset();
            }

            // Dropping the enumerator makes IsDone true until Start runs again.
            this.actionEnumerator = null;
        }

        /// <summary>
        /// The tick.
        /// </summary>
        /// <param name="deltaTime">
        /// The delta time.
        /// </param>
        public void Tick(float deltaTime)
        {
            foreach (CutsceneCast cast in this.Casting)
            {
                cast.Tick(deltaTime);
            }

            // Every started action is ticked, including non-blocking ones that are still running.
            // An action drops out of this set once its own Tick calls End.
            foreach (CutsceneAction action in this.Actions())
            {
                if (action.IsStarted)
                {
                    action.Tick(deltaTime);
                }
            }

            // Only the most recently started action, a blocking one, gates progress. When it
            // reports done, the next run of actions starts in this same frame.
            if (this.actionEnumerator != null && this.actionEnumerator.Current != null && this.actionEnumerator.Current.IsDone)
            {
                this.startNextActions();
            }
        }

        /// <summary>
        /// The render.
        /// </summary>
        /// <param name="parentPosition">
        /// The parent position.
        /// </param>
        /// <param name="renderPriority">
        /// The render priority.
        /// </param>
        public void Render(Vector2 parentPosition, float renderPriority)
        {
            foreach (CutsceneCast cast in this.Casting)
            {
                cast.Render(parentPosition, renderPriority);
            }

            // Actions are rendered after all casts.
            foreach (CutsceneAction action in this.Actions())
            {
                if (action.IsStarted)
                {
                    action.Render(parentPosition, renderPriority);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The start next actions.
        /// </summary>
        private void startNextActions()
        {
            // Starts actions in order until one is blocking, and that one stays as Current. Each
            // action gets the cast matching its Cast id, or null when no cast has that id. When
            // the sequence runs out, the enumerator is dropped and IsDone becomes true.
            if (this.actionEnumerator != null)
            {
                while (this.actionEnumerator.MoveNext())
                {
                    CutsceneCast cast = this.castingMap.GetValueOrDefault(this.actionEnumerator.Current.Cast, null);
                    this.actionEnumerator.Current.Start(cast);
                    if (this.actionEnumerator.Current.IsBlocking)
                    {
                        return;
                    }
                }

                this.actionEnumerator = null;
            }
        }
        #endregion
    }
}
