using System;
using System.IO;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Save;
using Paris.Engine.System.Localisation;
using Paris.Game.Controller;
using Paris.System.Input;

namespace Paris.Game
{
    // So we don't prefix using the fully qualified names
    using MkKeyboardConfig = PlayerController.MKKeyboardConfig;

    /// <summary>App wide configuration preferences and their persistence.</summary>
    public class SettingsSaveGame : SaveBase
    {
        #region Constant data members
        /// <summary>Preferences file version, must be kept up to date on save format changes.</summary>
        private const int CURRENTVERSION = 7;
        #endregion

        #region Static data members
        /// <summary>Whether or not the game shall start in windowed mode.</summary>
        public static bool StartWindowed = false;
        #endregion


        private int currentVersion = CURRENTVERSION;
        private string languageCodeName = "";


        public SettingsSaveGame() {}


        #region Public trivial properties
        /// <summary>The configuration data revision.</summary>
        /// <remarks>This value generally doesn't need to be manually set.</remarks>
        public int Version
        {
            get { return currentVersion; }
            set { currentVersion = value; }
        }

        /// <summary>Volume used during music playback.</summary>
        /// <remarks>The value is clamped to the range [0, 1].</remarks>
        public float MusicVolume
        {
            get { return AudioManager.Singleton.MusicVolume; }
            // Out-of-range input is clamped, e.g. 1.5 is stored as 1.
            set { AudioManager.Singleton.MusicVolume = ParisMath.Clamp(value, 0f, 1f); }
        }

        /// <summary>Volume used during sound playback.</summary>
        /// <remarks>The value is clamped to the range [0, 1].</remarks>
        public float SoundVolume
        {
            get { return AudioManager.Singleton.SoundVolume; }
            set { AudioManager.Singleton.SoundVolume = ParisMath.Clamp(value, 0f, 1f); }
        }

        /// <summary>The current language's ID.</summary>
        public int Language
        {
            get { return LocManager.Singleton.CurrentLanguage; }
            set { LocManager.Singleton.CurrentLanguage = value; }
        }

        /// <summary>The current language's codename (e.g. "en").</summary>
        public string LanguageCodeName
        {
            get { return LocManager.Singleton.LanguageCodeName; }
            set { languageCodeName = value; }
        }

        /// <summary>Whether or not fullscreen shall be enabled.</summary>
        /// <remarks>
        /// The differences are an unbroken set of standard window features as well as the maximum display size.
        /// You can still switch between the two modes from inside the game.
        /// </remarks>
        public bool Fullscreen
        {
            get
            {
                // Before the renderer exists, the answer comes from StartWindowed alone.
                return Renderer.Singleton == null ? !StartWindowed : Renderer.Singleton.Fullscreen;
            }
            set
            {
                // StartWindowed is always updated, but a toggle is only requested when the live
                // renderer's mode differs from the new value.
                StartWindowed = !value;

                if (Renderer.Singleton != null && Renderer.Singleton.Fullscreen != value)
                    ParisGame.ShouldToggle = true;
            }
        }

        /// <summary>Keyboard bindings.</summary>
        public MkKeyboardConfig KeyConfig
        {
            set { InputManager.KeyboardCfg = value; }
            get { return (MkKeyboardConfig)InputManager.KeyboardCfg; }
        }
        #endregion
        #region SaveBase overrides
        /// <remarks>Preferences will never be saved to Steam's cloud server as they are machine specific.</remarks>
        public override bool CloudSave
        {
            get { return false; }
        }

        /// <remarks>
        /// Preferences are written even if no named key files are found.
        /// This makes for a better user experience because defaults are written to the disk.
        /// </remarks>
        public override SaveWriteType WriteType
        {
            get { return SaveWriteType.WRITE_EVEN_IF_NO_SAVEDGAMES; }
        }

        /// <summary>The cfg filename.</summary>
        public override string Filename
        {
            get { return "Settings.cfg"; }
        }
        #endregion

        #region InputManager overrides
        public int ControlPresetInMenu
        {
            set { InputManager.ControlPresetID = value; }
            get { return InputManager.ControlPresetID; }
        }
        #endregion
        #region Save and load
        /// <summary>
        /// The field order must match Write exactly: an int version, two floats for the volumes, an
        /// int language and a bool fullscreen.
        /// </summary>
        public override bool Read(BinaryReader reader)
        {
            bool ok = base.Read(reader);
            if (!ok)
                return false;

            // The stored version is kept until DoneLoading, which resets the key bindings of older
            // settings.
            currentVersion = reader.ReadInt32();

            MusicVolume = reader.ReadSingle();
            SoundVolume = reader.ReadSingle();
            Language = reader.ReadInt32();
            Fullscreen = reader.ReadBoolean();

            return true;
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write (writer);

            writer.Write(CURRENTVERSION);

            writer.Write(MusicVolume);
            writer.Write(SoundVolume);
            writer.Write(Language);
            writer.Write(Fullscreen);
        }
        #endregion

        public override void DoneLoading()
        {
            base.DoneLoading();

            // When no file was loaded, defaults apply. A windowed start request is consumed once:
            // it is reset to false and fullscreen is turned off.
            if (!Loaded)
            {
                if (StartWindowed)
                {
                    StartWindowed = false;
                    Fullscreen = false;
                }
                else
                {
                    Fullscreen = Constants.FULLSCREEN;
                }
            }

            // Stored settings from an older version get their key bindings reset.
            if (currentVersion < CURRENTVERSION)
            {
                KeyConfig.Reset();
            }
                

            // Applies whatever codename was assigned through LanguageCodeName's setter; it is
            // empty if none was assigned.
            LocManager.Singleton.SetLanguage(languageCodeName);

            currentVersion = CURRENTVERSION;
        }
    }
}
