// Engine stand-in: AudioManager, the game's sounds through MonoGame SoundEffect and its music through MediaPlayer.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Paris.Engine.Context;

namespace Paris.Engine.Audio
{
	/// <summary>
	/// Plays sounds by id and music by name. A sound id is a value of the game's sound list,
	/// whose names are the files under Sounds in the content; a song is a file under Music. A
	/// sound or song that is not in the content is silent. NoSound mutes everything.
	/// </summary>
	public class AudioManager
	{
		public const int INVALID_AUDIO_INDEX = -1;

		/// <summary>
		/// The game's list of sounds; its names give the sound files.
		/// </summary>
		public const string SOUND_LIST_TYPE = "Paris.Game.Data.SndID";

		private const string SOUND_FOLDER = "Sounds\\";
		private const string MUSIC_FOLDER = "Music\\";

		public static AudioManager Singleton { get; private set; }

		private readonly Dictionary<int, List<SoundEffectInstance>> playing = new Dictionary<int, List<SoundEffectInstance>>();
		private readonly List<SoundEffectInstance> paused = new List<SoundEffectInstance>();
		private Type soundList;
		private bool noSound;
		private bool audioAvailable = true;
		private float soundVolume = 1f;
		private float musicVolume = 1f;
		private float musicDimVolume = 1f;
		private string pausedSongName;
		private TimeSpan pausedSongPosition;

		public AudioManager()
		{
			Singleton = this;
			try
			{
				new SoundEffect(new byte[2], 22050, AudioChannels.Mono).Dispose();
			}
			catch (Exception)
			{
				// No audio device: everything stays silent.
				audioAvailable = false;
				noSound = true;
			}
			IsInitialized = true;
		}

		public bool IsInitialized { get; private set; }

		/// <summary>
		/// Mutes all sound and music; always set on a machine with no audio device.
		/// </summary>
		public bool NoSound
		{
			get { return noSound; }
			set
			{
				noSound = value || !audioAvailable;
				if (noSound)
				{
					StopAllSounds(true);
					StopMusic(0f);
				}
			}
		}

		/// <summary>
		/// While set, PlaySound starts nothing.
		/// </summary>
		public bool PreventFutureSounds { get; set; }

		public float SoundVolume
		{
			get { return soundVolume; }
			set { soundVolume = MathHelperClamp(value); }
		}

		public float MusicVolume
		{
			get { return musicVolume; }
			set
			{
				musicVolume = MathHelperClamp(value);
				ApplyMusicVolume();
			}
		}

		/// <summary>
		/// A factor on the music volume, lowered while something should be heard over the music.
		/// </summary>
		public float MusicDimVolume
		{
			get { return musicDimVolume; }
			set
			{
				musicDimVolume = MathHelperClamp(value);
				ApplyMusicVolume();
			}
		}

		/// <summary>
		/// The name of the song that plays, or was last asked to play.
		/// </summary>
		public string CurrentSongName { get; private set; }

		public void PlaySound(int soundId)
		{
			PlaySound(soundId, INVALID_AUDIO_INDEX, CueReadyCheck.None);
		}

		public void PlaySound(int soundId, int index)
		{
			PlaySound(soundId, index, CueReadyCheck.None);
		}

		public void PlaySound(Enum soundId)
		{
			PlaySound(Convert.ToInt32(soundId), INVALID_AUDIO_INDEX, CueReadyCheck.None);
		}

		public void PlaySound(Enum soundId, int index)
		{
			PlaySound(Convert.ToInt32(soundId), index, CueReadyCheck.None);
		}

		/// <summary>
		/// Starts the sound; index is the instance slot the caller asks for, INVALID_AUDIO_INDEX
		/// for any.
		/// </summary>
		public void PlaySound(int soundId, int index, CueReadyCheck check)
		{
			if (noSound || PreventFutureSounds)
			{
				return;
			}
			if (check == CueReadyCheck.Resume && IsSoundPlaying(soundId))
			{
				return;
			}
			SoundEffect effect = LoadSound(soundId);
			if (effect == null)
			{
				return;
			}
			try
			{
				SoundEffectInstance instance = effect.CreateInstance();
				instance.Volume = soundVolume;
				instance.Play();
				List<SoundEffectInstance> instances;
				if (!playing.TryGetValue(soundId, out instances))
				{
					instances = new List<SoundEffectInstance>();
					playing[soundId] = instances;
				}
				instances.RemoveAll(i => i.State == SoundState.Stopped);
				instances.Add(instance);
			}
			catch (Exception)
			{
				// No audio device: the sound stays silent.
			}
		}

		/// <summary>
		/// Plays the first sound from first to last that is not playing already.
		/// </summary>
		public void PlayFirstFreeSoundInRange(Enum first, Enum last)
		{
			int from = Convert.ToInt32(first);
			int to = Convert.ToInt32(last);
			for (int id = from; id <= to; id++)
			{
				if (!IsSoundPlaying(id))
				{
					PlaySound(id);
					return;
				}
			}
		}

		public bool IsSoundPlaying(int soundId)
		{
			List<SoundEffectInstance> instances;
			if (playing.TryGetValue(soundId, out instances))
			{
				foreach (SoundEffectInstance instance in instances)
				{
					if (instance.State == SoundState.Playing)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsSoundPlaying(Enum soundId)
		{
			return IsSoundPlaying(Convert.ToInt32(soundId));
		}

		public bool IsAnySoundInRangePlaying(int first, int last)
		{
			for (int id = first; id <= last; id++)
			{
				if (IsSoundPlaying(id))
				{
					return true;
				}
			}
			return false;
		}

		public void StopSound(int soundId)
		{
			List<SoundEffectInstance> instances;
			if (playing.TryGetValue(soundId, out instances))
			{
				foreach (SoundEffectInstance instance in instances)
				{
					instance.Stop();
				}
				instances.Clear();
			}
		}

		public void StopSound(Enum soundId)
		{
			StopSound(Convert.ToInt32(soundId));
		}

		/// <summary>
		/// Stops every sound; with clearPaused, the paused ones too.
		/// </summary>
		public void StopAllSounds(bool clearPaused)
		{
			foreach (List<SoundEffectInstance> instances in playing.Values)
			{
				foreach (SoundEffectInstance instance in instances)
				{
					if (clearPaused || instance.State != SoundState.Paused)
					{
						instance.Stop();
					}
				}
			}
			if (clearPaused)
			{
				paused.Clear();
			}
		}

		public void PauseAllSounds()
		{
			foreach (List<SoundEffectInstance> instances in playing.Values)
			{
				foreach (SoundEffectInstance instance in instances)
				{
					if (instance.State == SoundState.Playing)
					{
						instance.Pause();
						paused.Add(instance);
					}
				}
			}
		}

		public void ResumeAllSounds()
		{
			foreach (SoundEffectInstance instance in paused)
			{
				if (instance.State == SoundState.Paused)
				{
					instance.Resume();
				}
			}
			paused.Clear();
		}

		/// <summary>
		/// Loads a song ahead so that playing it starts at once.
		/// </summary>
		public void PreloadMusic(string name, string introName, bool loop, float fadeIn)
		{
			LoadSong(name);
		}

		public void PlayMusic(string name, bool loop)
		{
			PlayMusic(name, loop, false);
		}

		/// <summary>
		/// Plays the song from its start, or from where it was paused if it is the paused one;
		/// with restart, always from its start.
		/// </summary>
		public void PlayMusic(string name, bool loop, bool restart)
		{
			CurrentSongName = name;
			TimeSpan start = TimeSpan.Zero;
			if (!restart && name == pausedSongName)
			{
				start = pausedSongPosition;
			}
			ClearPausedMusic();
			if (noSound)
			{
				return;
			}
			Song song = LoadSong(name);
			if (song == null)
			{
				return;
			}
			try
			{
				MediaPlayer.IsRepeating = loop;
				ApplyMusicVolume();
				MediaPlayer.Play(song, start);
			}
			catch (Exception)
			{
				// No audio device: the music stays silent.
			}
		}

		/// <summary>
		/// Stops the song; PlayMusic with its name resumes it where it stopped.
		/// </summary>
		public void PauseMusic(float fadeOutDuration, float fadeInDuration)
		{
			if (CurrentSongName != null)
			{
				pausedSongName = CurrentSongName;
				pausedSongPosition = MediaPlayer.State == MediaState.Playing ? MediaPlayer.PlayPosition : TimeSpan.Zero;
			}
			StopPlayer();
			CurrentSongName = null;
		}

		public void ClearPausedMusic()
		{
			pausedSongName = null;
			pausedSongPosition = TimeSpan.Zero;
		}

		public void StopMusic()
		{
			StopMusic(0f);
		}

		public void StopMusic(float fadeOutDuration)
		{
			StopPlayer();
			CurrentSongName = null;
		}

		private void StopPlayer()
		{
			try
			{
				if (MediaPlayer.State != MediaState.Stopped)
				{
					MediaPlayer.Stop();
				}
			}
			catch (Exception)
			{
			}
		}

		private void ApplyMusicVolume()
		{
			try
			{
				MediaPlayer.Volume = musicVolume * musicDimVolume;
			}
			catch (Exception)
			{
			}
		}

		private SoundEffect LoadSound(int soundId)
		{
			if (soundList == null)
			{
				soundList = ContextManager.FindType(SOUND_LIST_TYPE);
			}
			string name = soundList != null ? Enum.GetName(soundList, soundId) : null;
			if (name == null)
			{
				return null;
			}
			return ContextManager.Singleton.LoadContentIfPresent<SoundEffect>(SOUND_FOLDER + name);
		}

		private Song LoadSong(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			return ContextManager.Singleton.LoadContentIfPresent<Song>(MUSIC_FOLDER + name);
		}

		private static float MathHelperClamp(float value)
		{
			return Math.Max(0f, Math.Min(1f, value));
		}
	}
}
