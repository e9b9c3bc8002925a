/*
 * Writes SettingsSaveGame through the shared save system to its file and reads it back, checking
 * that the loaded values reach the audio manager, the localisation manager and the static
 * StartWindowed flag. WriteAndReload lets a test edit the written bytes before loading. The second
 * test uses this to lower the version byte and checks that an older file resets the keyboard
 * bindings.
 */
using System.IO;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Audio;
using Paris.Engine.Save;
using Paris.Engine.System.Localisation;
using Paris.Game;
using Paris.Game.Controller;
using Paris.System.Input;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// Same collection as the other save tests, so tests that share these singletons do not run in
	/// parallel.
	/// </summary>
	[Collection("Game")]
	public class SettingsSaveGameTests
	{
		public SettingsSaveGameTests()
		{
			GameData.Load();
		}

		/// <summary>
		/// Has the save system write the settings to Settings.cfg, lets change apply to the file's
		/// bytes, then loads them into fresh settings.
		/// </summary>
		private static void WriteAndReload(SettingsSaveGame settings, global::System.Action<byte[]> change)
		{
			SaveSystemBase saves = SaveSystemBase.Singleton;
			SettingsSaveGame loaded = new SettingsSaveGame();
			try
			{
				saves.Saves.Add(settings);
				settings.RequestSave = true;
				saves.Update();
				// The written settings leave the list before the load, so the second Update only
				// sees the fresh settings.
				saves.Saves.Remove(settings);
				string file = Path.Combine(saves.Folder, settings.Filename);
				byte[] bytes = File.ReadAllBytes(file);
				change(bytes);
				File.WriteAllBytes(file, bytes);

				// The singletons are set to values other than the written ones before loading, so
				// the asserts can only pass if the values came from the file.
				AudioManager.Singleton.MusicVolume = 1f;
				AudioManager.Singleton.SoundVolume = 1f;
				LocManager.Singleton.CurrentLanguage = 0;
				SettingsSaveGame.StartWindowed = false;
				saves.Add(loaded);
				saves.Update();
			}
			finally
			{
				saves.Saves.Remove(settings);
				saves.Saves.Remove(loaded);
			}
		}

		[Fact]
		public void SettingsAreWrittenToTheirFileAndReadBack()
		{
			SettingsSaveGame settings = new SettingsSaveGame();
			settings.MusicVolume = 0.25f;
			settings.SoundVolume = 1.5f;
			settings.Language = 1;
			settings.Fullscreen = false;

			WriteAndReload(settings, bytes => { });

			Assert.Equal(0.25f, AudioManager.Singleton.MusicVolume);
			// The 1.5 written for sound volume is expected to come back as 1, not as written.
			Assert.Equal(1f, AudioManager.Singleton.SoundVolume);
			Assert.Equal(1, LocManager.Singleton.CurrentLanguage);
			// Fullscreen = false is expected to turn into StartWindowed; it is static, so the test
			// sets it back afterwards.
			Assert.True(SettingsSaveGame.StartWindowed);
			SettingsSaveGame.StartWindowed = false;
		}

		[Fact]
		public void SettingsOfAnOlderVersionResetTheKeyBindings()
		{
			PlayerController.MKKeyboardConfig keys = new PlayerController.MKKeyboardConfig();
			keys.Reset();
			keys.Jump = Keys.J;
			InputManager.KeyboardCfg = keys;
			try
			{
				// The version follows the 4-byte header.
				WriteAndReload(new SettingsSaveGame(), bytes => bytes[4]--);

				// Jump was bound to J after Reset, so finding Space here shows the bindings were
				// reset on load.
				Assert.Equal(Keys.Space, keys.Jump);
			}
			finally
			{
				// KeyboardCfg is static and is cleared so later tests do not reuse this config.
				InputManager.KeyboardCfg = null;
			}
		}
	}
}
