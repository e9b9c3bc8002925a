/*
 * Draws a row of dots, one per category, with an optional centred label (the category name,
 * optionally with a percent) and optional left and right arrow buttons on either side. Tick
 * hit-tests the mouse against the dots and arrows. It forwards dot clicks and arrow presses to
 * both Picker and OwnerMenuContext when they are set, and repeats arrow presses while the button
 * is held. The label text and arrow offsets are cached in RefreshLayout. Render rebuilds them
 * lazily when _shouldRefreshBeforeRender is set by selection, add or clear, and Tick rebuilds them
 * at once when the hovered dot changes. Init must run before Tick, Render or GetSelectionZone,
 * since all three read _dotTexture's size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.System.Input;

namespace Paris.Game.Menu.Control
{
	public class CategoryTabControl : MenuObject
	{
		/// <summary>
		/// One tab entry: Name is looked up through LocManager for the label, and Percent is passed
		/// to the mnuPercentFormat string when ShowPercent is on.
		/// </summary>
		public class Category
		{
			public LocID Name = LocID.Count;
			public int Percent;
		}

		[Description("Whether or not this widget should show a description line.")]
		[Category("Instance")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool ShowPercent { get; set; }

		[Description("Whether or not this widget should show the controls.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		[Category("Instance")]
		public bool ShowButtons { get; set; }

		[Description("Whether or not this widget should show text at all.")]
		[Category("Instance")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool ShowText { get; set; }

		[Description("Color scheme to use for this widget.")]
		[Category("Instance")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public ColorSchemes ColorScheme { get; set; }

		/// <summary>
		/// Indexes COLOR_SELECTED and COLOR_UNSELECTED, which hold exactly one entry for each value
		/// before Count.
		/// </summary>
		public enum ColorSchemes
		{
			WhiteAndPink,
			WhiteAndGrey,

			[Browsable(false)]
			Count
		}

		public List<Category> Categories
		{
			get { return categories; }
		}

		/// <summary>
		/// The setter wraps the value by the category count, so with 5 categories setting 7 gives
		/// 2. With none it is forced to 0. A negative value stays negative, since C# keeps the
		/// dividend's sign (-1 % 5 is -1). Only an actual change marks the layout for a rebuild.
		/// </summary>
		public int Selection
		{
			get { return _selection; }
			set
			{
				int oldsel = _selection;
				_selection = (categories.Count > 0) ? value % categories.Count : 0;

				if (oldsel != _selection)
				{
					_shouldRefreshBeforeRender = true;
				}
			}
		}

		public PickControl Picker { get; set; }

		public MenuBase OwnerMenuContext { get; set; }

		public bool IgnoreInput { get; set; }

		public CategoryTabControl()
			: base()
		{
			ShowPercent = true;
			ShowButtons = true;
			ShowText = true;
			ColorScheme = ColorSchemes.WhiteAndPink;
		}

		public override void Init()
		{
			base.Init();

			_dotTexture = ContextManager.Singleton.LoadContent<Texture2D>(@"Menu\Menus_CategoryDot");
		}

		/// <summary>
		/// Returns every piece of interaction state to idle and drops the picker link. In the
		/// editor, it fills five sample categories (perks, 37 percent) so the widget has content to
		/// draw.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			_selection = 0;
			currentName = "";
			leftButtonOffset = Vector2.Zero;
			rightButtonOffset = Vector2.Zero;
			mouseArrowHolding = false;
			mouseArrowHoldTimer = 0.0f;
			leftButtonFlash = 0.0f;
			rightButtonFlash = 0.0f;
			Picker = null;
			IgnoreInput = false;
			ClearCategories();

			if (ContextManager.Singleton.EditorMode)
			{
				for (int i = 0; i < 5; ++i)
				{
					AddCategory(new Category()
					{
						Name = LocID.mnuPerks,
						Percent = 37
					});
				}
			}
		}

		public override void Uninit()
		{
			base.Uninit();
		}

		/// <summary>
		/// Setting Selection after the clear goes through the setter with zero categories, which
		/// forces it to 0.
		/// </summary>
		public void ClearCategories()
		{
			categories.Clear();
			_shouldRefreshBeforeRender = true;

			Selection = 0;
		}

		public Category AddCategory(Category category)
		{
			categories.Add(category);
			_shouldRefreshBeforeRender = true;

			return category;
		}

		/// <summary>
		/// Rebuilds the label and arrow offsets. A hovered dot takes priority over the selection,
		/// so hovering previews that category's name. With no valid index or ShowText off, the
		/// label is emptied and the offsets keep their previous values.
		/// </summary>
		private void RefreshLayout()
		{
			int sel = (hoverIndex >= 0) ? hoverIndex : Selection;
			if (sel >= 0 && sel < Categories.Count && ShowText)
			{
				Category cat = Categories[sel];
				currentName = LocManager.Singleton.GetString((int)cat.Name);
				if (ShowPercent)
				{
					currentName += " - " + string.Format(LocManager.Singleton.GetString((int)LocID.mnuPercentFormat), cat.Percent);
				}
				if (ShowButtons)
				{
					// Starts the arrows at plus or minus half the label width, so they sit just
					// outside the text.
					float textLen = Renderer.Singleton.MeasureString((int)FontData.FontType.SharpKnifeSlim, currentName).X;
					leftButtonOffset = ((textLen / 2.0f) * -Vector2.UnitX);
					rightButtonOffset = ((textLen / 2.0f) * Vector2.UnitX);
				}
			}
			else
			{
				currentName = "";
			}

			if (ShowButtons)
			{
				// Compares against the dot row: width = count * (dot width + PADDING) + PADDING.
				// With 5 dots 8 wide, that is 88. A label 60 wide puts the right arrow at 30,
				// which is below 44 - 8 = 36, so both arrows snap to plus or minus 44. A label 100
				// wide gives 50, so they are pushed out to plus or minus 58.
				int width = (Categories.Count * (_dotTexture.Width + PADDING)) + (PADDING); ;
				if ((width / 2.0f) - PADDING <= rightButtonOffset.X)
				{
					leftButtonOffset -= PADDING * Vector2.UnitX;
					rightButtonOffset += PADDING * Vector2.UnitX;
				}
				else
				{
					leftButtonOffset = (width / 2) * -Vector2.UnitX;
					rightButtonOffset = (width / 2) * Vector2.UnitX;	
				}

				PlayerInfo gamer = PlayerManager.Singleton.HostPlayer;
				GamePadButtonType gbtn = gamer == null ? GamePadButtonType.Xbox360 : gamer.Controller.GetButtonType();

				Vector2 leftSize = Renderer.Singleton.ButtonRender.MeasureButton(gbtn, ButtonRender.BRButtons.LeftArrow, 4);
				Vector2 rightSize = Renderer.Singleton.ButtonRender.MeasureButton(gbtn, ButtonRender.BRButtons.LeftArrow, 4);

				// Drops each arrow by half its measured height minus 1, to line it up vertically
				// with the dots and text.
				leftButtonOffset += (leftSize.Y / 2.0f - 1) * Vector2.UnitY;
				rightButtonOffset += (rightSize.Y / 2.0f - 1) * Vector2.UnitY;
			}

			_shouldRefreshBeforeRender = false;
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);

			// hoverIndex and the arrow hover flags are cleared every tick and only set again by a
			// hit below. The old index is kept so a change can trigger RefreshLayout at the end.
			int oldHoverIndex = hoverIndex;
			hoverIndex = -1;
			leftButtonHover = false;
			rightButtonHover = false;
			leftButtonFlash -= deltaTime;
			rightButtonFlash -= deltaTime;

			if (Visible && !IgnoreInput && !Renderer.Singleton.HasNoMouse)
			{
				// Mouse hit-testing runs only when player 0's input is Mouse or LastUsed.
				if ((PlayerManager.Singleton.Players[0].Input == ParisInputType.Mouse) || (PlayerManager.Singleton.Players[0].Input == ParisInputType.LastUsed))
				{
					Vector2 pos2d = Position2D;
					int width = (Categories.Count * (_dotTexture.Width + PADDING)) + PADDING;
					// Uses the same left edge as Render (position minus half the row width, plus
					// PADDING), so the hit rectangles match the drawn dots.
					Vector2 offset = pos2d - ((width / 2 - PADDING) * Vector2.UnitX);

					Vector2 mousePos = InputManager.Singleton.GetMousePosition();

					for (int i = 0; i < Categories.Count; ++i)
					{
						Rectangle dotRect = ((new Rectangle(0, 0, _dotTexture.Width, _dotTexture.Height)).OffsetExt(offset + (i * (_dotTexture.Width + PADDING)) * Vector2.UnitX));
						if (dotRect.Contains(mousePos))
						{
							hoverIndex = i;

							if (InputManager.Singleton.IsMouseLeftJustReleased())
							{
								if (Picker != null)
								{
									Picker.SeekToCategory(i);
								}
								if (OwnerMenuContext != null)
								{
									OwnerMenuContext.SeekToCategory(i);
								}
							}
						}
					}

					PlayerInfo gamer = PlayerManager.Singleton.HostPlayer;
					GamePadButtonType gbtn = gamer == null ? GamePadButtonType.Xbox360 : gamer.Controller.GetButtonType();

					Vector2 leftSize = Renderer.Singleton.ButtonRender.MeasureButton(gbtn, ButtonRender.BRButtons.LeftArrow, 4);
					Vector2 rightSize = Renderer.Singleton.ButtonRender.MeasureButton(gbtn, ButtonRender.BRButtons.LeftArrow, 4);

					// The left arrow's rectangle extends up and left from its anchor, and the
					// right arrow's up and right. This matches the CenterLeft and CenterRight
					// alignment used when drawing.
					Rectangle leftBtnRect = (new Rectangle((int)-leftSize.X, (int)-leftSize.Y, (int)leftSize.X, (int)leftSize.Y)).OffsetExt(Position2D + leftButtonOffset);
					if (leftBtnRect.Contains(mousePos))
					{
						leftButtonHover = true;
					}
					Rectangle rightBtnRect = (new Rectangle(0, (int)-rightSize.Y, (int)rightSize.X, (int)rightSize.Y)).OffsetExt(Position2D + rightButtonOffset);
					if (rightBtnRect.Contains(mousePos))
					{
						rightButtonHover = true;
					}

					// Auto-repeat: the timer starts at 0, so the first tick of a press fires at
					// once and arms the 0.33 s initial delay. After that, while IsMouseLeftClicked
					// stays true over the same arrow, it fires every 0.08 s. Releasing the button
					// or leaving both arrows resets the timer to 0.
					if (InputManager.Singleton.IsMouseLeftClicked())
					{
						if (leftButtonHover)
						{
							mouseArrowHoldTimer -= deltaTime;
							if (mouseArrowHoldTimer <= 0.0f)
							{
								if (Picker != null)
								{
									Picker.FlipPageLeft();
								}
								if (OwnerMenuContext != null)
								{
									OwnerMenuContext.FlipPageLeft();
								}
								// The flash lasts one repeat interval. It counts down from the top
								// of Tick and tints the arrow darker in Render while it is
								// positive.
								leftButtonFlash = MOUSE_ARROW_HOLD_REPEAT_DELAY;

								if (!mouseArrowHolding)
								{
									mouseArrowHoldTimer = MOUSE_ARROW_HOLD_INIT_DELAY;
								}
								else
								{
									mouseArrowHoldTimer = MOUSE_ARROW_HOLD_REPEAT_DELAY;
								}
								mouseArrowHolding = true;
							}
						}
						else if (rightButtonHover)
						{
							mouseArrowHoldTimer -= deltaTime;
							if (mouseArrowHoldTimer <= 0.0f)
							{
								if (Picker != null)
								{
									Picker.FlipPageRight();
								}
								if (OwnerMenuContext != null)
								{
									OwnerMenuContext.FlipPageRight();
								}
								rightButtonFlash = MOUSE_ARROW_HOLD_REPEAT_DELAY;

								if (!mouseArrowHolding)
								{
									mouseArrowHoldTimer = MOUSE_ARROW_HOLD_INIT_DELAY;
								}
								else
								{
									mouseArrowHoldTimer = MOUSE_ARROW_HOLD_REPEAT_DELAY;
								}
								mouseArrowHolding = true;
							}
						}
						else
						{
							mouseArrowHolding = false;
							mouseArrowHoldTimer = 0.0f;
						}
					}
					else
					{
						mouseArrowHolding = false;
						mouseArrowHoldTimer = 0.0f;
					}
				}
			}

			// Only a hover change rebuilds the layout here, so the label follows the mouse without
			// waiting for Render's flag.
			if (oldHoverIndex != hoverIndex)
			{
				RefreshLayout();
			}
		}

		public override void Render()
		{
			base.Render();

			if (_shouldRefreshBeforeRender)
			{
				RefreshLayout();
			}

			Renderer renderer = Renderer.Singleton;
			var btnRender = renderer.ButtonRender;
			var host = PlayerManager.Singleton.HostPlayer;
			GamePadButtonType gbtn = (host == null ? GamePadButtonType.Xbox360 : host.Controller.GetButtonType());

			int width = (Categories.Count * (_dotTexture.Width + PADDING)) + PADDING;
			Vector2 pos2d = Position2D;
			Vector2 offset = pos2d - ((width / 2 - PADDING) * Vector2.UnitX);
			for (int i = 0; i < Categories.Count; ++i)
			{
				// Selected dots use white in both schemes. A hovered dot is lightened by adding
				// 25% of 255 to each channel, clamped at 255. For example, a red channel of 100
				// becomes 163 (100 + 63.75, truncated).
				Color color = Selection == i ? COLOR_SELECTED[(int)ColorScheme] : COLOR_UNSELECTED[(int)ColorScheme];
				if (i == hoverIndex)
				{
					float hoverFactor = 0.25f;
					color = new Color(
						(int)Math.Min(color.R + 255 * hoverFactor, 255),
						(int)Math.Min(color.G + 255 * hoverFactor, 255),
						(int)Math.Min(color.B + 255 * hoverFactor, 255),
						(int)(color.A)
					);
				}
				renderer.DrawTexture(_dotTexture, Vector2.Zero, Vector2.Zero, offset + ((i * (_dotTexture.Width + PADDING)) * Vector2.UnitX), Vector2.Zero, color);
			}

			if(!string.IsNullOrEmpty(currentName) && ShowText)
			{
				// The label is drawn 3 pixels above Position2D with CenterDown alignment, so its
				// bottom sits just over the dot row.
				renderer.DrawTextAlignedDropShadow((int)FontData.FontType.SharpKnifeSlim, pos2d - (3.0f * Vector2.UnitY), new Vector2(0.0f, 1.0f), currentName, Color.White, Color.Transparent, Color.Black, Renderer.Alignment.CenterDown, 1.0f, 0.0f);
			}

			if (ShowButtons && Categories.Count > 0)
			{
				// Left button
				Color leftBtnColor = leftButtonHover ? new Color(208, 208, 208) : Color.White;
				// Flash overrides hover: 208 grey while hovered, 172 grey while the flash timer is
				// positive, otherwise white.
				if (leftButtonFlash > 0.0f)
				{
					leftBtnColor = new Color(172, 172, 172);
				}
				btnRender.RenderForceTinted(gbtn, ButtonRender.BRButtons.LeftArrow, 4, pos2d + leftButtonOffset, Renderer.Alignment.CenterLeft, leftBtnColor, 0);

				// Right button
				Color rightBtnColor = rightButtonHover ? new Color(208, 208, 208) : Color.White;
				if (rightButtonFlash > 0.0f)
				{
					rightBtnColor = new Color(172, 172, 172);
				}
				btnRender.RenderForceTinted(gbtn, ButtonRender.BRButtons.RightArrow, 4, pos2d + rightButtonOffset, Renderer.Alignment.CenterRight, rightBtnColor, 0);
			}
		}

		public override Rectangle GetSelectionZone()
		{
			// Spans the dot row plus 32 pixels, centred horizontally. It is 20 tall, with its
			// bottom edge one dot height below Position2D.
			Vector2 size = new Vector2((Categories.Count * (_dotTexture.Width + PADDING)) + PADDING + 32, 20);
			return (new Rectangle((int)(-size.X)/2, (int)(-size.Y + _dotTexture.Height), (int)size.X, (int)size.Y)).OffsetExt(Position2D);
		}

		private const float MOUSE_ARROW_HOLD_REPEAT_DELAY = 0.08f;
		private const float MOUSE_ARROW_HOLD_INIT_DELAY = 0.33f;

		/// <summary>
		/// Gap in pixels between dots and at the row's ends. It feeds the row width in
		/// RefreshLayout, Tick, Render and GetSelectionZone alike.
		/// </summary>
		private int PADDING = 8;
		private List<Category> categories = new List<Category>();
		private Texture2D _dotTexture = null;
		private int _selection;
		/// <summary>
		/// -1 when no dot is under the mouse.
		/// </summary>
		private int hoverIndex;
		private bool leftButtonHover;
		private bool rightButtonHover;
		private float leftButtonFlash;
		private float rightButtonFlash;

		private string currentName;
		private Vector2 leftButtonOffset;
		private Vector2 rightButtonOffset;
		/// <summary>
		/// Set by any change that affects the label or offsets, and cleared only at the end of
		/// RefreshLayout.
		/// </summary>
		private bool _shouldRefreshBeforeRender;
		private bool mouseArrowHolding;
		/// <summary>
		/// Seconds left before the held arrow fires again. 0 means fire on the next tick.
		/// </summary>
		private float mouseArrowHoldTimer;
		private static readonly Color[] COLOR_SELECTED = new Color[]
		{
			Color.White,
			Color.White,
		};
		private static readonly Color[] COLOR_UNSELECTED = new Color[]
		{
			FlinthookColors.Pink,
			FlinthookColors.DarkTealGrey,
		};
	}
}
