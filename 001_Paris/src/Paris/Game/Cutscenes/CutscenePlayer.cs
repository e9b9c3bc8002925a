/*
 * A scene object that loads a cutscene from CutscenePath and drives it through a state machine:
 * Idle until started, Playing while the cutscene ticks, and Stopped once the cutscene reports
 * done. Setting the path loads the content and binds the cutscene to this player. Init builds the
 * states, initialises any loaded cutscene and enters Idle. With StartActive set, Tick starts
 * playback by itself once audio is initialised. The fade effect ticks and renders every frame,
 * whatever the state.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Paris.Game.Effects;
using Paris.System.FSM;
using System.ComponentModel;

namespace Paris.Game.Cutscenes
{
    public class CutscenePlayer : GameObject2d
    {
        #region Public Properties

        [FilePath("Cutscenes\\", "JSON (.json)|*.json")]
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Cutscene Data")]
        public string CutscenePath
        {
            get { return cutscenePath; }
            set
            {
                cutscenePath = value;

                // An empty or null path keeps the cutscene loaded before; a load that returns null
                // clears it.
                if (!string.IsNullOrEmpty(cutscenePath))
                {
                    cutscene = ContextManager.Singleton.LoadContent<Cutscene>(cutscenePath);
                    if (cutscene != null) {
                        cutscene.SetCutscenePlayer(this);
                    }
                }
            }
        }

        public float RenderPriority { get; set; }

        public Cutscene Cutscene
        {
            get { return cutscene; }
        }

        public bool IsDone
        {
            // False while Idle or Playing; true only after StatePlaying has seen the cutscene
            // report done.
            get { return fsm.IsInState((byte)States.Stopped); }
        }

        /// <summary>
        /// Elapsed play time: set to 0 on Reset, on auto-start and on entering Playing, then
        /// increased by deltaTime on each Update while Playing.
        /// </summary>
        public float Time { get; set; }

        public Color BackgroundColor { get; set; }

        public ColorFadeFX FadeFX { get; private set; }

        public bool IgnoreSceneCamera { get; set; }

        #endregion Public Properties

        /// <summary>
        /// The byte values of these members are the state IDs passed to fsm.
        /// </summary>
        private new enum States
        {
            Idle,
            Playing,
            Stopped
        }

        private FSM fsm = new FSM();

        private Cutscene cutscene;

        private string cutscenePath;

        public CutscenePlayer()
        {

            FadeFX = new ColorFadeFX()
            {
                Priority = 0f
            };

            BackgroundColor = Color.Black;
        }

        public void Start()
        {
            // Requests Playing; the Enter step of StatePlaying then starts the cutscene and zeroes
            // Time.
            fsm.ChangeState((byte)States.Playing);
        }

        #region ParisObject Overrides

        public override void Init()
        {
            base.Init();

            fsm.Init();
            fsm.AddState(StateIdle);
            fsm.AddState(StatePlaying);
            fsm.AddState(StateIdle);

            // Only a cutscene already loaded through CutscenePath is initialised here; one loaded
            // later is not.
            if (Cutscene != null)
            {
                Cutscene.Init();
            }

            fsm.SetState((byte)States.Idle);
        }

        public override void Uninit()
        {
            base.Uninit();

            fsm.Uninit();
        }

        public override void Reset()
        {
            base.Reset();

            // Resets the fade, the cutscene and Time, but leaves the state machine in its current
            // state.
            FadeFX.Reset();

            if (Cutscene != null)
            {
                Cutscene.Reset();
            }

            Time = 0;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // Auto-start waits in Idle until the audio manager is initialised, then starts
            // playback; once the state leaves Idle, this branch no longer fires.
            if (StartActive && fsm.CurrentState == (byte)States.Idle)
            {
                if (AudioManager.Singleton.IsInitialized)
                {
                    Time = 0;
                    Start();
                }
            }

            fsm.Tick(deltaTime);

            FadeFX.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();

            fsm.Render();

            Vector2 sceneOrigin = Vector2.Zero;

            // The fade is drawn at the active camera's position so that it covers the visible
            // screen; with IgnoreSceneCamera set, or with no active scene or camera, it is drawn
            // from (0, 0).
            if (!IgnoreSceneCamera && Scene2d.Active != null && Scene2d.Active.CurrentCamera != null)
            {
                sceneOrigin = Scene2d.Active.CurrentCamera.Position2D;
            }

            FadeFX.Render(sceneOrigin, sceneOrigin + Constants.GAME_SCREENSIZE);
        }

        public override void RenderEditor()
        {
            // In the editor, the cutscene is previewed at this object's position; without one, a
            // half-transparent dark cyan box marks the selection zone.
            if (Cutscene != null)
            {
                Cutscene.Render(Position2D, RenderPriority);
            }
            else
            {
                Renderer.Singleton.DrawBox(GetSelectionZone(), new Color(Color.DarkCyan, .5f));
            }

            base.RenderEditor();
        }

        public override void RenderDebug()
        {
            base.RenderDebug();
        }

        public override string GetEditorTexture()
        {
            return "Editor\\Objects\\clapperboard";
        }

        public override Rectangle GetSelectionZone()
        {
            // Starts from a 64 by 64 box centred on Position, so Position (100, 50) gives (68, 18,
            // 64, 64), then grows to enclose each cast's selection zone shifted by Position.
            Rectangle boundingBox = new Rectangle((int)Position.X - 32, (int)Position.Y - 32, 64, 64);

            if (Cutscene != null)
            {
                foreach (CutsceneCast cast in Cutscene.Casting)
                {
                    boundingBox = Rectangle.Union(boundingBox, cast.GetSelectionZone().OffsetExt(Position));
                }
            }

            return boundingBox;
        }

        #endregion ParisObject Overrides

        #region State Logic
        /// <summary>
        /// Idle does nothing; leaving it relies on Start or on the auto-start in Tick.
        /// </summary>
        private void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
        }

        /// <summary>
        /// The Render step draws the cutscene over a full-screen background box.
        /// </summary>
        private void StatePlaying(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    if (Cutscene != null)
                    {
                        Cutscene.Start();
                    }

                    Time = 0;

                    break;

                case FSM.StateStep.Update:

                    if (Cutscene != null)
                    {
                        // Done is checked before ticking, so a cutscene that finishes during a
                        // tick moves to Stopped on the following Update.
                        if (Cutscene.IsDone)
                        {
                            fsm.ChangeState((byte)States.Stopped);

                        }
                        else
                        {
                            Cutscene.Tick(deltaTime);
                        }
                    }

                    // Time is counted even with no cutscene loaded, and in that case the player
                    // never leaves Playing.
                    Time += deltaTime;

                    break;

                case FSM.StateStep.Render:
                    if(Cutscene != null)
                    {
                        // The background box sits at screen origin (0, 0) with GAME_SCREENSIZE and
                        // is not shifted by the camera as the fade is.
                        Renderer.Singleton.DrawBox(new Rectangle(0, 0, (int)Constants.GAME_SCREENSIZE.X, (int)Constants.GAME_SCREENSIZE.Y), BackgroundColor);
                        Cutscene.Render(Position2D, RenderPriority);
                    }

                    break;
            }
        }


    }
    #endregion State Logic
}
