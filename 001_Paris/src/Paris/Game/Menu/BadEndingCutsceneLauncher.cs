/*
 * Runs a cutscene from a fixed content path as its own context, then ends it with a transition.
 * Init sets up the cutscene player and preloads an end game mission. Tick starts the player on its
 * first call, keeps ticking it, and once the cutscene reports done it waits half a second. It then
 * requests an instant black fade and switches to the preloaded mission. Render draws the player
 * after the base context.
 */
namespace Paris.Game.Menu
{
    using Microsoft.Xna.Framework;

    using Paris.Engine;
    using Paris.Engine.Context;
    using Paris.Game.Cutscenes;
    using Paris.Game.Data;

    #region


    #endregion

    /// <summary>
    /// Plays the bad ending cutscene, then switches to the preloaded end game mission.
    /// </summary>
    internal class BadEndingCutsceneLauncher : Context
    {
        #region Constants

        /// <summary>
        /// The intro cutscene path.
        /// </summary>
        private const string INTRO_CUTSCENE_PATH = @"Cutscenes\EndingBad";

        #endregion

        #region Fields

        /// <summary>
        /// The cutscene player.
        /// </summary>
        private CutscenePlayer cutscenePlayer = new CutscenePlayer();

        /// <summary>
        /// The is started.
        /// </summary>
        private bool isStarted;

        /// <summary>
        /// The done timer.
        /// </summary>
        private float doneTimer;

        /// <summary>
        /// The context switch requested.
        /// </summary>
        private bool contextSwitchRequested;

        #endregion

        #region Public Methods and Operators

        public override void Init()
        {
            base.Init();

            // The path is assigned before the player's Init call, and StartActive and
            // IgnoreSceneCamera are set after it; keep this order when editing.
            this.cutscenePlayer.CutscenePath = INTRO_CUTSCENE_PATH;
            this.cutscenePlayer.Init();
            this.cutscenePlayer.StartActive = false;
            this.cutscenePlayer.IgnoreSceneCamera = true;
            
            this.cutscenePlayer.Reset();

            // Builds the bad ending mission with a sunset environment and preloads it here,
            // because Tick later calls SwitchToPreloadedMission, which relies on this step having
            // run.
            GameInfo.Singleton.PreloadMission(GameInfo.Singleton.CreateEndGameMission(new MissionInfo(MissionTypes.BadEnding, Paris.Engine.Scene.EnvironmentTypes.Sunset)));
            
            this.isStarted = false;
        }

        public override void Reset()
        {
            base.Reset();
            
            this.cutscenePlayer.Reset();

            this.isStarted = false;

            this.contextSwitchRequested = false;
        }

        public override void Tick(float deltaTime)
        {
            // After the switch is requested, every later tick returns here, skipping base.Tick and
            // the player, so the fade and switch are requested only once.
            if (this.contextSwitchRequested)
            {
                return;
            }

            base.Tick(deltaTime);

            // The player is started on the first Tick rather than in Init; Init and Reset both
            // clear isStarted so this happens again.
            if (!this.isStarted)
            {
                this.cutscenePlayer.Start();
                this.isStarted = true;
            }

            this.cutscenePlayer.Tick(deltaTime);

            // The player is ticked just before this check. With deltaTime 0.25, the second tick
            // after the cutscene finishes brings doneTimer to 0.5 and triggers the switch.
            if (this.cutscenePlayer.Cutscene.IsDone)
            {
                this.doneTimer += deltaTime;

                if (this.doneTimer >= 0.5f)
                {
                    ContextManager.Singleton.RequestFadeOut(0, Color.Black);
                    GameInfo.Singleton.SwitchToPreloadedMission();

                    this.contextSwitchRequested = true;
                }
            }
        }

        public override void Render()
        {
            base.Render();

            this.cutscenePlayer.Render();
        }

        #endregion
    }
}
