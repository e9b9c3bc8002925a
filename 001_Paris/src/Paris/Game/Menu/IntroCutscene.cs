/*
 * Plays the intro cutscene as a context and then hands control to the title screen. Init points
 * the cutscene player at the intro path, sets the game condition and preloads the title screen.
 * Reset stops the player and preloads a music track. Tick starts playback on its first call after
 * Init or Reset, advances it each frame, and leaves when the cutscene ends or any player presses A
 * or Start. Render only draws the player.
 */
using Microsoft.Xna.Framework;

using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Paris.Engine.Context;
using Paris.Engine.Audio;
using Paris.Engine.Save;

using Paris.System;
using Paris.System.Input;

using Paris.Game;
using Paris.Game.Cutscenes;

namespace Paris.Game.Menu
{
    class IntroCutscene : Context
    {
        const string INTRO_CUTSCENE_PATH = "Cutscenes\\Intro";

        CutscenePlayer cutscenePlayer = new CutscenePlayer();

        /// <summary>
        /// Cleared by Init and Reset; Tick checks it so that Start is called once per run.
        /// </summary>
        bool isStarted = false;

        public override void Init()
        {
            base.Init();

            // Load intro sequence
            cutscenePlayer.CutscenePath = INTRO_CUTSCENE_PATH;
            cutscenePlayer.Init();
            // StartActive is cleared before Reset, so the player does not start here; playback
            // begins in the first Tick through isStarted.
            cutscenePlayer.StartActive = false;
            cutscenePlayer.Reset();

            // Set Game State
            GameInfo.Singleton.Condition = GameInfo.GameCondition.IntroCutscene;

            ContextManager.Singleton.Preload(typeof(TitleScreen).AssemblyQualifiedName, false);

            isStarted = false;
        }

        public override void Reset()
        {
            base.Reset();

            cutscenePlayer.Reset(); // to be sure it has terminated
            isStarted = false;

            AudioManager.Singleton.PreloadMusic("0_0_Flinthook_Intro", "", false, 0f);

        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // Start the cutscene
            if (!isStarted)
            {
                cutscenePlayer.Start();
                isStarted = true;
            }

            cutscenePlayer.Tick(deltaTime);

            if (cutscenePlayer.Cutscene.IsDone
                || InputManager.Singleton.SomeonePressedA(true, false) != ParisInputType.Nothing
                || InputManager.Singleton.SomeonePressedStart(true, false) != ParisInputType.Nothing)
            {
                // Condition becomes Title on both exit paths, before the switch is requested.
                GameInfo.Singleton.Condition = GameInfo.GameCondition.Title;

                // When the cutscene has finished, the switch happens at once. A button skip
                // instead fades the music out over 1.5 and fades the screen to black over 0.5
                // before switching. If the cutscene finishes on the same frame as a press, the
                // immediate switch is used.
                if (cutscenePlayer.Cutscene.IsDone)
                {
                    ContextManager.Singleton.SwitchToContextImmediately(typeof(TitleScreen).AssemblyQualifiedName);
                }
                else
                {
                    AudioManager.Singleton.StopMusic(1.5f);
                    ContextManager.Singleton.SwitchToContext(typeof(TitleScreen).AssemblyQualifiedName, 0.5f, Color.Black);
                }
            }

        }

        public override void Render()
        {
            base.Render();

            cutscenePlayer.Render();

        }

    }
}
