/*
 * Runs a fixed cutscene as a context and preloads a boss scene context during Init. Half a second
 * after the cutscene reports done, it requests a black fade and switches to that boss scene
 * immediately. The flow matches the bad ending launcher, except that the target is a named context
 * rather than a preloaded mission.
 */
using Paris;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Game.Cutscenes;
using Paris.Game.Data;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.System.Helper;

namespace Paris.Game.Menu

{
    internal class MidCutsceneLauncher : Context
    {
        #region Constants
        private const string INTRO_CUTSCENE_PATH = @"Cutscenes\MidCutscenePart1";
        #endregion

        #region Fields
        private CutscenePlayer cutscenePlayer = new CutscenePlayer();
        private bool isStarted;
        private float doneTimer;
        private bool contextSwitchRequested;
        #endregion

        #region Public Methods and Operators
        public override void Init()
        {
            base.Init();
            this.cutscenePlayer.CutscenePath = INTRO_CUTSCENE_PATH;
            this.cutscenePlayer.Init();
            this.cutscenePlayer.StartActive = false;
            this.cutscenePlayer.IgnoreSceneCamera = true;
            this.cutscenePlayer.Reset();

            // This path must stay identical to the one passed to SwitchToContextImmediately in
            // Tick.
            ContextManager.Singleton.Preload(@"2d\Level\Scene2d\Gym\Boss\BossFinalGwarlockReveal", true);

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
            // Once the switch has been requested, ticking stops entirely, so the switch call is
            // made only once.
            if (this.contextSwitchRequested)
            {
                return;
            }
            base.Tick(deltaTime);
            // Init and Reset leave isStarted false, so the cutscene starts on the next Tick.
            if (!this.isStarted)
            {
                this.cutscenePlayer.Start();
                this.isStarted = true;
            }
            this.cutscenePlayer.Tick(deltaTime);
            if (this.cutscenePlayer.Cutscene.IsDone)
            {
                // Adds up seconds since the cutscene finished; at 0.5 or more, the switch is
                // requested.
                this.doneTimer += deltaTime;
                if (this.doneTimer >= 0.5f)
                {
                    ContextManager.Singleton.RequestFadeOut(0, Color.Black);
                    ContextManager.Singleton.SwitchToContextImmediately(@"2d\Level\Scene2d\Gym\Boss\BossFinalGwarlockReveal");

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
