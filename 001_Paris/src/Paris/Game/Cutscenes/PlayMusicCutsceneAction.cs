/*
 * Starts a named music track, optionally looping, or stops the music when the name is empty;
 * either happens once, in Start, through AudioManager.Singleton. Music and IsLooping are saved as
 * a string followed by a boolean.
 */
#region Using Statements
using System;
using System.ComponentModel;
using System.IO;
using Paris.Engine.Audio;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.Graphics;
#endregion

namespace Paris.Game.Cutscenes
{
    // types

    [DisplayName("Play Music")]
    public class PlayMusicCutsceneAction : CutsceneAction
    {
        // fields

        string music = string.Empty;
        bool isLooping = false;

        // properties

        [Category("Specific")]
        public string Music { get { return music; } set { music = value; updateUIDisplay(); } }
        [Category("Specific")]
        public bool IsLooping { get { return isLooping; } set { isLooping = value; updateUIDisplay(); } }

        public override string UIDisplay
        {
            // An empty or null name turns the action into a stop, which the label reflects.
            get { return String.IsNullOrEmpty(Music) ? "Stop Music" : String.Format("{0} '{1}'{2}", "Play Music", Music, IsLooping ? " (Loop)" : String.Empty); }
        }

        // constructors

        // methods

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            if (String.IsNullOrEmpty(Music))
            {
                AudioManager.Singleton.StopMusic(0.1f);
            }
            else
            {
                AudioManager.Singleton.PlayMusic(Music, IsLooping);
            }
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            // String then boolean, matching Write.
            Music = reader.ReadString();
            IsLooping = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            // Null is written as an empty string, so on reload the action becomes a stop.
            writer.Write(Music ?? "");
            writer.Write(IsLooping);
        }
    }
}
