/*
 * Runs the options menu: Init fills SelectionControl with five rows whose order matches the
 * Options enum, each set from the live language, volume or window-mode setting. Each Tick reads
 * the selected row and copies any changed value into LocManager, AudioManager or Renderer, setting
 * hasOptionChanged. Accept and Cancel swap between the options list and the view-controls panel,
 * and MenuActionY cycles keyboard presets by rewriting the keyboard config. The owner must assign
 * the public control properties and call Init before Enter and Tick. Exit requests a settings save
 * only if something changed since Enter.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using NLog;

using Paris.Game.Controller;
using Paris.Game.Data;
using Paris.Game.Menu.Control;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Menu.Control;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.System.Input;


namespace Paris.Game.Menu
{
	/// <summary>
	/// Responsible for providing gameplay code to drive the game's options menu (display, audio, etc.)
	/// </summary>
	class OptionsMenuBehavior
	{
		private const string KEYBOARD_GAME_MENU = "Menu\\Project\\ViewControlsKeyboardMenu";
		private const string OPTIONS_ARROW_PATH = "Menu\\Menu_Options_Arrow";
		/// <summary>
		/// Shared horizontal offset for the value column, so language, volume and window-mode
		/// values line up.
		/// </summary>
		private const int OPTION_OFFSET_X = 260;
		

		/// <summary>
		/// Count is the number of presets and is the modulus in MenuActionY; each entry indexes
		/// CONTROL_SCHEME_LABELS and CONTROL_SCHEME_BINDINGS through InputManager.ControlPresetID.
		/// </summary>
		public enum ControlPresets
		{
			A,
			B,
			C,
			D,
			E,
			Count,
		}

		/// <summary>
		/// One label per preset, shown after the keyboard-mapping text; must stay in step with
		/// ControlPresets and the bindings array.
		/// </summary>
		private string[] CONTROL_SCHEME_LABELS = new string[]
		{
			"A",
			"B",
			"C",
			"D",
			"E",
		};

		/// <summary>
		/// Keys applied on top of a freshly reset keyboard config for each preset; actions not
		/// listed keep whatever Reset gives them.
		/// </summary>
		private Dictionary<int, Keys>[] CONTROL_SCHEME_BINDINGS = new Dictionary<int, Keys>[]
		{
			new Dictionary<int, Keys>
			{
				{ PlayerController.MKKeyboardConfig.ATTACK, Keys.LeftShift },
                { PlayerController.MKKeyboardConfig.JUMP, Keys.Space },
			},

			new Dictionary<int, Keys>
			{
				{ PlayerController.MKKeyboardConfig.ATTACK, Keys.Space },
				{ PlayerController.MKKeyboardConfig.JUMP, Keys.W },
			},

			new Dictionary<int, Keys>
			{
				{ PlayerController.MKKeyboardConfig.ATTACK, Keys.LeftShift },
				{ PlayerController.MKKeyboardConfig.JUMP, Keys.Space },
				{ PlayerController.MKKeyboardConfig.GRAB, Keys.E },
				{ PlayerController.MKKeyboardConfig.HOOKSHOT, Keys.Q },
			},

			new Dictionary<int, Keys>
			{
				{ PlayerController.MKKeyboardConfig.ATTACK, Keys.Space },
				{ PlayerController.MKKeyboardConfig.JUMP, Keys.W },
				{ PlayerController.MKKeyboardConfig.GRAB, Keys.E },
				{ PlayerController.MKKeyboardConfig.HOOKSHOT, Keys.Q },
			},

			new Dictionary<int, Keys>
			{
				{ PlayerController.MKKeyboardConfig.ATTACK, Keys.LeftShift },
				{ PlayerController.MKKeyboardConfig.JUMP, Keys.Space },
				{ PlayerController.MKKeyboardConfig.GRAB, Keys.F },
				{ PlayerController.MKKeyboardConfig.HOOKSHOT, Keys.E },
				{ 13, Keys.Q },
			},
		};

		/// <summary>
		/// Values must follow the order rows are added in Init, because Tick compares Selection
		/// with them and casts SelectedItem to the matching item type.
		/// </summary>
		private enum Options
		{
			ViewControls,
			Language,
			MusicVolume,
			SoundFXVolume,
			WindowMode,

			Count,
		}

		public SelectionMenuControl SelectionControl { get; set; }
		public ButtonDisplay ButtonDisplay { get; set; }
		public GroupControl OptionsGroup { get; set; }
		public InlineMenuControl ViewControls { get; set; }
		public GameMenu Menu { get; set; }

		/// <summary>
		/// Set by any change in Tick or MenuActionY, cleared in Enter, and read in Exit to decide
		/// whether to save.
		/// </summary>
		private bool hasOptionChanged = false;

		/// <summary>
		/// Loaded once in Init and put into ViewControls.OverrideMenu while the first player uses
		/// the keyboard.
		/// </summary>
		private GameMenu keyboardControlMenu;
		private Texture2D arrowTexture;

		public void Init()
		{
			keyboardControlMenu = ContextManager.Singleton.LoadContent<GameMenu>(KEYBOARD_GAME_MENU);

			arrowTexture = ContextManager.Singleton.LoadContent<Texture2D>(OPTIONS_ARROW_PATH);

			Vector2 textShadowOffset = new Vector2(0.0f, 1.0f);

			TextSelectionItem menuItem = new TextSelectionItem(
				LocID.mnuViewControls,
				1,
				FlinthookColors.Gold,
				Color.White,
				Color.Gray);

			menuItem.ShadowOffset = textShadowOffset;

			SelectionControl.Add(menuItem);

			OptionSelectionItem langSelItem = new OptionSelectionItem(
				LocID.mnuLanguage,
				1,
				OPTION_OFFSET_X,
				FlinthookColors.Gold,
				Color.White,
				Color.Gray);

			langSelItem.ShadowOffset = textShadowOffset;

			langSelItem.ShowArrows = true;

			langSelItem.ArrowTexture = arrowTexture;

			langSelItem.AlignOptions = Renderer.Alignment.HorizontalCentered;

			foreach (LocManager.LanguageInfo language in LocManager.Singleton.LanguageList)
			{
				langSelItem.AddOption(language.LanguageName);
			}

			// The row's option index is used as the language index, and Tick writes it straight
			// back to CurrentLanguage, so the option order must match LanguageList.
			langSelItem.Value = LocManager.Singleton.CurrentLanguage;

			SelectionControl.Add(langSelItem);

			FloatValueSelectionItem volumeSelItem = null;

			volumeSelItem = new FloatValueSelectionItem(LocID.mnuMusicVolume, 1,
				new Vector2(OPTION_OFFSET_X, 0.0f), "{0}",
				FlinthookColors.Gold, Color.White, Color.Gray);

			volumeSelItem.ShadowOffset = textShadowOffset;

			// AudioManager keeps volume from 0 to 1 and the row shows 0 to 100: 0.75 displays as
			// 75, and Tick divides by 100 to store it back.
			volumeSelItem.Value = AudioManager.Singleton.MusicVolume * 100.0f;

			volumeSelItem.ShowArrows = true;

			volumeSelItem.ArrowTexture = arrowTexture;

			SelectionControl.Add(volumeSelItem);

			FloatValueSelectionItem soundEffectVolumeSelItem = null;

			soundEffectVolumeSelItem = new FloatValueSelectionItem(LocID.mnuSndVolume, 1,
				new Vector2(OPTION_OFFSET_X, 0.0f), "{0}",
				FlinthookColors.Gold, Color.White, Color.Gray);

			soundEffectVolumeSelItem.ShadowOffset = textShadowOffset;

			soundEffectVolumeSelItem.Value = AudioManager.Singleton.SoundVolume * 100.0f;

			soundEffectVolumeSelItem.ShowArrows = true;

			soundEffectVolumeSelItem.ArrowTexture = arrowTexture;

			SelectionControl.Add(soundEffectVolumeSelItem);

			OptionSelectionItem windowModeSelItem = new OptionSelectionItem(
				LocID.mnuWindowMode, 1,
				OPTION_OFFSET_X, FlinthookColors.Gold, Color.White, Color.Gray);

			windowModeSelItem.ShadowOffset = textShadowOffset;

			windowModeSelItem.ShowArrows = true;

			windowModeSelItem.AlignOptions = Renderer.Alignment.HorizontalCentered;

			windowModeSelItem.AddOption(LocID.mnuWindowed);
			windowModeSelItem.AddOption(LocID.mnuFullscreen);

			// Maps the renderer's bool onto the option index; Tick does the reverse comparison
			// when the row changes.
			windowModeSelItem.Value =
				Renderer.Singleton.Fullscreen == true ? 
				(int)OptionSelectionItem.OptionFullscreen.Fullscreen : 
				(int)OptionSelectionItem.OptionFullscreen.Windowed;
				
			windowModeSelItem.ArrowTexture = arrowTexture;

			SelectionControl.Add(windowModeSelItem);
		}

		/// <summary>
		/// Runs each time the menu opens: selection goes back to the first row and the change flag
		/// is cleared, so Exit saves only changes made during this visit.
		/// </summary>
		public void Enter()
		{
			SelectionControl.MoveSound = 204;
			SelectionControl.Selection = (int)Options.ViewControls;

			hasOptionChanged = false;

			// Wraps a stored preset ID into the label range so UpdateButtonDisplayText cannot
			// index past the array; a stored 7 becomes 2.
			InputManager.ControlPresetID %= CONTROL_SCHEME_LABELS.Length;

			UpdateButtonDisplayText();
		}

		/// <summary>
		/// Acts only on the View Controls row while the list is showing. It hides the list, leaves
		/// just Cancel, and sets focus to null so the selection control takes no input while the
		/// panel is open.
		/// </summary>
		public void Accept()
		{
			if (OptionsGroup.Visible && SelectionControl.Selection == (int)Options.ViewControls)
			{
				OptionsGroup.Visible = false;
				ViewControls.Visible = true;
				ButtonDisplay.ActiveButtons = MenuButtons.Cancel;

				UpdateViewControlsScreen();

				Menu.Focus = null;

				AudioManager.Singleton.PlaySound(206, -1);
			}
		}

		/// <summary>
		/// Returns false when it has just closed the controls panel, so the cancel stops here;
		/// returns true when the panel was not open, leaving the cancel to the caller.
		/// </summary>
		public bool Cancel()
		{
			if (ViewControls.Visible)
			{
				ViewControls.Visible = false;
				OptionsGroup.Visible = true;
				ButtonDisplay.ActiveButtons = MenuButtons.Confirm | MenuButtons.Cancel;
				Menu.Focus = SelectionControl;

				AudioManager.Singleton.PlaySound(202, -1);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds the Y button text as the localized mapping label, a colon and the preset letter,
		/// e.g. preset 2 gives "...: C".
		/// </summary>
		private void UpdateButtonDisplayText()
		{
			if (ButtonDisplay != null)
			{
				ButtonDisplay.SetOverrideText(MenuButtons.MenuActionY, String.Format("{0}: {1}",
					LocManager.Singleton.GetString((int)LocID.mnuKeyboardMapping),
					(string)CONTROL_SCHEME_LABELS[InputManager.ControlPresetID]));
			}
		}

		/// <summary>
		/// Works only when the first player uses the keyboard and the config is an
		/// MKKeyboardConfig. The preset advances modulo Count, so E wraps to A. The config is reset
		/// before the preset's keys are applied, so keys from the previous preset do not carry
		/// over.
		/// </summary>
		public void MenuActionY()
		{
			if (PlayerManager.Singleton.Players.Count > 0 &&
				PlayerManager.Singleton.Players[0].Input == ParisInputType.MKKeyboard)
			{
				PlayerController.MKKeyboardConfig mkKeyboardCfg =
					InputManager.KeyboardCfg as PlayerController.MKKeyboardConfig;

				if (mkKeyboardCfg != null)
				{
					hasOptionChanged = true;

					AudioManager.Singleton.PlaySound(203, -1);

					InputManager.ControlPresetID = (InputManager.ControlPresetID + 1) % (int)ControlPresets.Count;

					UpdateButtonDisplayText();

					mkKeyboardCfg.Reset();

					foreach (var kvp in CONTROL_SCHEME_BINDINGS[InputManager.ControlPresetID])
					{
						mkKeyboardCfg.SetConfigKey(kvp.Key, kvp.Value);
					}
				}
			}
		}

		/// <summary>
		/// Also called every Tick, so the Y button and the keyboard layout follow the first
		/// player's input type while the panel is open.
		/// </summary>
		public void UpdateViewControlsScreen()
		{
			if (ViewControls.Visible)
			{
				if (PlayerManager.Singleton.Players.Count > 0 &&
					PlayerManager.Singleton.Players[0].Input == ParisInputType.MKKeyboard)
				{
					ButtonDisplay.ActiveButtons |= MenuButtons.MenuActionY;
					ViewControls.OverrideMenu = keyboardControlMenu;
				}
				else
				{
					ButtonDisplay.ActiveButtons &= ~MenuButtons.MenuActionY;
					ViewControls.OverrideMenu = null;
				}
			}
		}

		/// <summary>
		/// Updates the panel and button state, then applies any change on the selected row.
		/// </summary>
		public void Tick(float deltaTime)
		{
			UpdateViewControlsScreen();

			if (OptionsGroup.Visible)
			{
				if (SelectionControl.Selection == (int)Options.ViewControls)
				{
					// Confirm is offered only on the View Controls row, because Accept acts on no
					// other row.
					ButtonDisplay.ActiveButtons = MenuButtons.Confirm | MenuButtons.Cancel;
				}
				else
				{
					ButtonDisplay.ActiveButtons = MenuButtons.Cancel;
				}
			}

			switch (SelectionControl.Selection)
			{
				case (int)Options.Language:
					{
						OptionSelectionItem item = SelectionControl.SelectedItem as OptionSelectionItem;

						if (item.Changed)
						{
							hasOptionChanged = true;

							LocManager.Singleton.CurrentLanguage = item.Value;

							AudioManager.Singleton.PlaySound(204, -1);

							// Refresh the button text
							if (ButtonDisplay != null)
							{
								// The Y button label is localized, so it is rebuilt and the button
								// start position refreshed once the language changes.
								UpdateButtonDisplayText();
								ButtonDisplay.RefreshStartPos();
							}

							// Inform game objects of the language change (so things that refresh dialog can do that!)
							if (Engine.Scene.Scene2d.Active != null)
							{
								Engine.Scene.Scene2d.Active.OnLanguageChanged();
							}
						}
					}

					break;

				case (int)Options.MusicVolume:
					{
						FloatValueSelectionItem item = SelectionControl.SelectedItem as FloatValueSelectionItem;

						if (item.Changed)
						{
							hasOptionChanged = true;

							// E.g. a displayed 50 sets MusicVolume to 0.5.
							AudioManager.Singleton.MusicVolume = item.Value / 100.0f;
						}
					}
					break;

				case (int)Options.SoundFXVolume:
					{
						FloatValueSelectionItem item = SelectionControl.SelectedItem as FloatValueSelectionItem;

						if (item.Changed)
						{
							hasOptionChanged = true;

							AudioManager.Singleton.SoundVolume = item.Value / 100.0f;

							// The sound plays after the new volume is set, so it is heard at that
							// level.
							AudioManager.Singleton.PlaySound(204, -1);
						}
					}
					break;

				case (int)Options.WindowMode:
					{
						OptionSelectionItem item = SelectionControl.SelectedItem as OptionSelectionItem;

						if (item.Changed)
						{
							hasOptionChanged = true;

							Renderer.Singleton.Fullscreen = (item.Value == (int)OptionSelectionItem.OptionFullscreen.Fullscreen);

							AudioManager.Singleton.PlaySound(204, -1);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Clears the preset label from the Y button so later menus do not show it, and requests at
		/// most one settings save, on leaving.
		/// </summary>
		public void Exit()
		{
            SelectionControl.MoveSound = 331;

			ButtonDisplay.SetOverrideText(MenuButtons.MenuActionY, null);

			if (hasOptionChanged)
			{
				SaveSystemBase.Singleton.RequestSave(typeof(SettingsSaveGame));
			}
		}
	}
}
