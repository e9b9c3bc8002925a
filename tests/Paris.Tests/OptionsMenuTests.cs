/*
 * Drives the game's internal options menu behaviour through reflection and checks that leaving it
 * requests a settings save only after something changed. The test swaps in its own keyboard
 * config, player list and settings save. These are shared singletons, so their old values are kept
 * and restored in a finally block.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Menu.Control;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.Game;
using Paris.Game.Controller;
using Paris.Game.Menu;
using Paris.Game.Menu.Control;
using Paris.System.Input;
using Xunit;

namespace Paris.Tests
{
	[Collection("Game")]
	public class OptionsMenuTests
	{
		/// <summary>
		/// OptionsMenuBehavior is internal to the game; its methods are called by name.
		/// </summary>
		private static object Call(object options, string method)
		{
			// GetMethod(name) finds only public members and Invoke passes no arguments, so each
			// named method must be public and take no parameters.
			return options.GetType().GetMethod(method).Invoke(options, null);
		}

		[Fact]
		public void SettingsAreSavedOnExitOnlyWhenAnOptionChanged()
		{
			new GameContextManager(null);
			Type type = typeof(TitleScreen).Assembly.GetType("Paris.Game.Menu.OptionsMenuBehavior");
			// Activator.CreateInstance needs a parameterless constructor on the internal type. The
			// two controls are then set through its public properties.
			object options = Activator.CreateInstance(type);
			type.GetProperty("SelectionControl").SetValue(options, new SelectionMenuControl());
			type.GetProperty("ButtonDisplay").SetValue(options, new ButtonDisplay());
			SettingsSaveGame settings = new SettingsSaveGame();
			// The settings save goes into the shared Saves list, so the finally block removes it.
			SaveSystemBase.Singleton.Saves.Add(settings);
			KeyboardConfig oldConfig = InputManager.KeyboardCfg;
			PlayerController.MKKeyboardConfig keys = new PlayerController.MKKeyboardConfig();
			InputManager.KeyboardCfg = keys;
			InputManager.ControlPresetID = 0;
			// The current players are copied before clearing so the same list can be rebuilt
			// afterwards.
			List<PlayerInfo> players = new List<PlayerInfo>(PlayerManager.Singleton.Players);
			PlayerManager.Singleton.Players.Clear();
			PlayerManager.Singleton.AddPlayer(ParisInputType.MKKeyboard);
			try
			{
				// An Enter/Exit pair with no action in between must leave RequestSave false.
				Call(options, "Enter");
				Call(options, "Exit");
				Assert.False(settings.RequestSave);

				// Y on the keyboard moves to the next key preset, B: attack on Space, jump on W.
				Call(options, "Enter");
				Call(options, "MenuActionY");
				Call(options, "Exit");
				Assert.True(settings.RequestSave);
				// The preset moves from 0, set above, to 1.
				Assert.Equal(1, InputManager.ControlPresetID);
				Assert.Equal(Keys.Space, keys.GetConfigKey(KeyboardConfig.ATTACK));
				Assert.Equal(Keys.W, keys.GetConfigKey(KeyboardConfig.JUMP));
			}
			finally
			{
				PlayerManager.Singleton.Players.Clear();
				PlayerManager.Singleton.Players.AddRange(players);
				SaveSystemBase.Singleton.Saves.Remove(settings);
				InputManager.KeyboardCfg = oldConfig;
				InputManager.ControlPresetID = 0;
			}
		}
	}
}
