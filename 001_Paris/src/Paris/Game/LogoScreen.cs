/*
 * Shows a fixed sequence of logos between fades, then hands over to a menu. Init loads the first
 * logo and asks the context manager to fade in. Tick reacts to the shared fade state: once faded
 * in, it plays the logo's sound, animates it and counts down its time. When the time runs out or
 * input arrives, it either fades out or switches context. Each completed fade-out loads the next
 * logo and fades back in. LoadNextLogo holds the per-logo state (texture or animation, sound,
 * timer, clear color) that Render, Tick and ClearColor read.
 */
using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Save;
using Paris.Engine.System.Networking;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using Paris.System.Input;
using Paris.System.FSM;

using Paris.Game.Data;

using Paris.Engine.Graphics.Animations;

namespace Paris.Game
{
    public class LogoScreen : Paris.Engine.Context.Context
    {
        private const float LOGOSCREEN_SFX_VOLUME = 0.8f;

        /// <summary>
        /// Settings for one logo, read by LoadNextLogo: a content path, whether that path names an
        /// animation set or a texture, a sound path, a draw position, the seconds on screen, and
        /// the clear color reported while the logo is shown.
        /// </summary>
        private struct LogoInfo
        {
            public string path;
            public bool animated;
            public string sfx;

            public Vector2 position;
            
            public float duration;

            public Color clearColor;

            public LogoInfo(string i_sPath, bool i_bAnimated, string i_sSfx, Vector2 i_vPos, float i_fDuration, Color i_clearColor)
            {
                this.path = i_sPath;
                this.animated = i_bAnimated;                
                this.position = i_vPos;                
                this.duration = i_fDuration;
                this.clearColor = i_clearColor;
                this.sfx = i_sSfx;
            }
        }


        /// <summary>
        /// Logos are shown in array order. nextLogoID walks this list, and the screen leaves once
        /// it has passed the last entry.
        /// </summary>
        private static LogoInfo[] logos = new LogoInfo[] { 
            new LogoInfo("Global\\Tribute\\Tribute", true, "Global\\TributeLogoSFX", new Vector2(112, 94), 5.0f, new Color(255, 255, 255)), 
        };

        private Texture2D currentLogo;
        /// <summary>
        /// Index of the logo LoadNextLogo will load next, so after a load it is one past the logo
        /// on screen. HasNextLogo compares it with the array length.
        /// </summary>
        private int nextLogoID;

        private Vector2 logoPos = Vector2.Zero;

        AnimatedObject2d animatedLogo = new AnimatedObject2d();

        /// <summary>
        /// Seconds left for the current logo, set from LogoInfo.duration and counted down only
        /// while the screen is fully faded in.
        /// </summary>
        private float logoTimer;

        private Color clearColor = Color.Black;

        public override Color ClearColor 
        {
            get { return this.clearColor; }            
        }

        private bool HasNextLogo { get { return this.nextLogoID < LogoScreen.logos.Length; } }

        private SoundEffectInstance sfx;
        /// <summary>
        /// Makes the sound start once per logo, on the first frame after the fade-in finishes.
        /// LoadNextLogo resets it.
        /// </summary>
        private bool startedSfx;

        public LogoScreen()
        {            
        }

        public override void Init()
        {
            base.Init();

            this.nextLogoID = 0;

            this.LoadNextLogo();

            // Fade from black
            ContextManager.Singleton.RequestFadeIn(1.0f);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            GameContextManager contextManager = (GameContextManager)ContextManager.Singleton;

            switch (contextManager.Fadestate)
            {
                case FadeState.FADED_IN:
                    {
                        if (!this.startedSfx && this.sfx != null)
                        {
                            this.sfx.Play();
                            this.sfx.Volume = AudioManager.Singleton.SoundVolume;

                            this.startedSfx = true;
                        } // end if

                        this.animatedLogo.Tick(deltaTime);

                        if (this.logoTimer > 0f)
                        {
                            this.logoTimer -= deltaTime;
                        } // end if

                        // The logo ends when its timer reaches zero, or earlier when no save load
                        // is in progress and the input check returns something other than MOUSE1.
                        if (this.logoTimer <= 0f || (!SaveSystemBase.Singleton.Loading && InputManager.Singleton.SomeonePressedSomething(true, false) != ParisInputType.MOUSE1))
                        {
                            if (this.sfx != null && this.sfx.State == SoundState.Playing)
                            {
                                this.sfx.Stop();
                            } // end if

                            // More logos remain, so fade out. The FADED_OUT case below then loads
                            // the next logo.
                            if (this.HasNextLogo)
                            {
                                // Fade to black
                                contextManager.RequestFadeOut(1.0f, Color.Black);
                            }
                            else
                            {                                                                  
                                // Last logo: set the loading cutscene before switching. Go to the
                                // main menu when the FINISHED_GAME cheat is active, and to the
                                // intro menu otherwise.
                                contextManager.SetLoadingCutscene(GameLoadingCutscene.SaveWarning); 

                                if (CheatManager.Singleton.IsActive(CheatManager.Cheats.FINISHED_GAME))
                                {
                                    contextManager.SwitchToContext(GameConstants.PROJECT_MAIN_MENU, 1.0f, Color.Black);
                                }
                                else
                                {
                                    // Stop the logo screen, switching to the intro menu.
                                    contextManager.SwitchToContext(GameConstants.PROJECT_INTRO_MENU, 1.0f, Color.Black);
                                } // end if
                            } // end if
                        } // end if

                        break;
                    } // end case

                // Reached after the fade-out requested above. The next logo is loaded while the
                // screen is black, then a fade-in starts, so the swap is never visible.
                case FadeState.FADED_OUT:
                    LoadNextLogo();
                    contextManager.RequestFadeIn(1.0f);
                    break;
            }
        }

        public override void Uninit()
        {
            base.Uninit();
            // sfx is null when sound is off or the last logo had no sound, so it is disposed only
            // if it exists.
            if (this.sfx != null)
            {
                this.sfx.Dispose();
            } // end if
        }

        public override void Render()
        {
            base.Render();

            // Animated logos draw through the AnimatedObject2d. Static logos hide it in
            // LoadNextLogo and draw their texture at logoPos instead.
            if (this.animatedLogo.Visible)
            {
                this.animatedLogo.Render();
            }
            else
            {
                if (this.currentLogo != null)
                {
                    Renderer renderer = Renderer.Singleton;
                    renderer.DrawTexture(this.currentLogo, Vector2.Zero, Vector2.Zero, this.logoPos, Vector2.Zero, Color.White);
                } // end if
            } // end if
        }

        /// <summary>
        /// Clears the static texture first. If a logo remains, sets up its animation or texture,
        /// sound, timer and clear color, then advances nextLogoID. With none left, it only clears
        /// the texture.
        /// </summary>
        public void LoadNextLogo()
        {
            this.currentLogo = null;

            if (this.HasNextLogo)
            {
                ContextManager contextManager = ContextManager.Singleton;

                this.logoPos = LogoScreen.logos[this.nextLogoID].position;

                if (LogoScreen.logos[this.nextLogoID].animated)
                {
                    this.animatedLogo.AnimationSetPath = LogoScreen.logos[this.nextLogoID].path;
                    // Starts the animation set at its first animation, placed at the logo's
                    // position.
                    this.animatedLogo.CurrentAnimation = 0;

                    this.animatedLogo.SetPosition(this.logoPos);
                }
                else
                {
                    this.currentLogo = contextManager.LoadContent<Texture2D>(LogoScreen.logos[this.nextLogoID].path);

                    this.animatedLogo.Visible = false;
                } // end if

                // Drops the previous logo's instance and re-arms the one-shot start used by Tick.
                this.sfx = null;
                this.startedSfx = false;

                // A sound instance is created only when the logo names a sound and sound is
                // enabled; otherwise sfx stays null and Tick skips playback.
                if (LogoScreen.logos[this.nextLogoID].sfx != string.Empty && !AudioManager.Singleton.NoSound)
                {
                    SoundEffect loadedSfx = contextManager.LoadContent<SoundEffect>(LogoScreen.logos[this.nextLogoID].sfx);
                    this.sfx = loadedSfx.CreateInstance();
                } // end if

                this.logoTimer = logos[this.nextLogoID].duration;
                this.clearColor = logos[this.nextLogoID].clearColor;

                this.nextLogoID++;
            }
        }       
    }
}
