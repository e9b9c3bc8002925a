/*
 * Lays out and draws a row of item cards centred on the main selection, and handles the focus and
 * mouse input that move through them. Items enter through AddItem and AddCategorySeparator, which
 * number categories and load each card's visuals. Each Tick first publishes the pending change
 * flag, then ticks the visuals and reads the mouse against the card rectangles built by the
 * previous Render. Render rebuilds those rectangles in Layout before drawing, so mouse hover only
 * starts working after the first Render. The main selection, hover and toggles all meet in
 * OnDisplayChanged and pendingChange, which drive HasChanged, PreviousSelection and the read
 * timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Controller;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Engine.Types;
using Paris.Game.Data;
using Paris.System.Input;

namespace Paris.Game.Menu.Control
{
	/// <summary>
	/// Row of cards, one per item, centred on the main selection: the selected card shows its
	/// Large visual, its neighbours their Medium one and the others their Small one. While it has
	/// the menu's focus, left and right move the selection; the mouse hovers and clicks cards;
	/// toggling items (equip, buy) goes through ValidateToggleCallback. Separators split the items
	/// into categories.
	/// </summary>
	public class PickControl : MenuObject
	{
		/// <summary>
		/// Icon drawn next to an item's value.
		/// </summary>
		public enum ValueIconTypes
		{
			/// <summary>
			/// Each value except Count is an index into VALUE_ICON_PATHS and VALUE_ICON_ANIMS.
			/// </summary>
			None,
			Coin,
			BlackMarketCoin,
			PerkPoint,

			[Browsable(false)]
			Count
		}

		/// <summary>
		/// Frame colours of a card; DefaultNoAction draws the default frame and hides the action
		/// button while the card is selected.
		/// </summary>
		public enum CardStyle : byte
		{
			Default,
			Green,
			Cursed,
			DefaultNoAction,
		}

		/// <summary>
		/// What a card draws; loaded when its item is added.
		/// </summary>
		public abstract class PickVisual
		{
			/// <summary>
			/// Called once from AddItem or ReplaceItem, before the visual is ticked or drawn.
			/// </summary>
			public abstract void Load();
			public abstract void Tick(float deltaTime);
			public abstract void Render(Vector2 center, float scale, Color tint);
			public abstract Vector2 Size { get; }
		}

		public class AnimatedPickVisual : PickVisual
		{
			private string path;
			private int animation;
			private AnimatedObject2d anim = new AnimatedObject2d();

			public AnimatedPickVisual(string path, int animation)
			{
				this.path = path;
				this.animation = animation;
			}

			/// <summary>
			/// The animation is picked after Init and Reset, so the reset does not replace it.
			/// </summary>
			public override void Load()
			{
				anim.AnimationSetPath = path;
				anim.Init();
				anim.Reset();
				anim.CurrentAnimation = animation;
			}

			public override void Tick(float deltaTime)
			{
				anim.Tick(deltaTime);
			}

			public override void Render(Vector2 center, float scale, Color tint)
			{
				anim.Scale = scale;
				anim.AnimColor = tint;
				anim.SetPosition(center);
				anim.Render();
			}

			public override Vector2 Size
			{
				get
				{
					// The size follows the current frame, so Layout can see a different card width
					// as the animation plays.
					Rectangle rect = anim.GetCurrentFrameRect(false);
					return new Vector2(rect.Width, rect.Height);
				}
			}
		}

		public class TexturedPickVisual : PickVisual
		{
			private string path;
			private Texture2D texture;

			public TexturedPickVisual(string path)
			{
				this.path = path;
			}

			public override void Load()
			{
				texture = ContextManager.Singleton.LoadContent<Texture2D>(path);
			}

			public override void Tick(float deltaTime)
			{
			}

			public override void Render(Vector2 center, float scale, Color tint)
			{
				// Before Load, or if loading returned no texture, nothing is drawn and Size is
				// zero.
				if (texture != null)
				{
					// The whole texture is the source; the destination is the scaled size, shifted
					// by half of it so the image stays centred on the card.
					Vector2 size = Size * scale;
					Renderer.Singleton.DrawTexture(texture, Vector2.Zero, Size, center - size / 2f, size, tint);
				}
			}

			public override Vector2 Size
			{
				get { return texture != null ? new Vector2(texture.Width, texture.Height) : Vector2.Zero; }
			}
		}

		/// <summary>
		/// A background with a foreground drawn over it, both centred on the card.
		/// </summary>
		public class ForegroundBackgroundPickVisual : PickVisual
		{
			private PickVisual background;
			private PickVisual foreground;

			public ForegroundBackgroundPickVisual(PickVisual background, PickVisual foreground)
			{
				this.background = background;
				this.foreground = foreground;
			}

			public override void Load()
			{
				background.Load();
				foreground.Load();
			}

			public override void Tick(float deltaTime)
			{
				background.Tick(deltaTime);
				foreground.Tick(deltaTime);
			}

			public override void Render(Vector2 center, float scale, Color tint)
			{
				background.Render(center, scale, tint);
				foreground.Render(center, scale, tint);
			}

			public override Vector2 Size
			{
				// The size is the component-wise maximum, so (20, 10) and (12, 16) give (20, 16).
				get { return Vector2.Max(background.Size, foreground.Size); }
			}
		}

		public class PickItem
		{
			/// <summary>
			/// LocID.Count means no text: RenderSelection skips a Name or Title left at this value.
			/// </summary>
			public LocID Name = LocID.Count;
			public LocID Title = LocID.Count;
			public LocID Description = LocID.Count;
			public PickVisual Small;
			public PickVisual Medium;
			public PickVisual Large;
			public PickVisual LargeOverlay;
			public Vector2 LargeOverlayOffset;
			public bool ShowLargeOverlay;
			public object Tag;
			public bool IsNew;
			public bool ToggledOn;
			/// <summary>
			/// Numbers shown on the card; a negative value is not shown.
			/// </summary>
			public IntString Value = new IntString();
			public IntString Difficulty = new IntString();
			public IntString Cores = new IntString();
			/// <summary>
			/// Shows the value on this card even when the control does not show values on cards.
			/// </summary>
			public bool ForceValueOnItem;
			/// <summary>
			/// Transparent keeps the frame colour of the card style.
			/// </summary>
			public Color OverrideFrameColor = Color.Transparent;
			/// <summary>
			/// Transparent draws no box behind the visual.
			/// </summary>
			public Color OverrideInnerColor = Color.Transparent;
			public CardStyle CardStyle = CardStyle.Default;
			public Color IconTint = Color.White;
			/// <summary>
			/// Separators are built by AddCategorySeparator with no visuals; layout, input and
			/// drawing skip them, apart from the gap they leave in the row.
			/// </summary>
			public bool IsSeparator;
			/// <summary>
			/// Number of separators before this item.
			/// </summary>
			public int CategoryIndex;
		}

		[Category("Instance"), Description("Space between the selected card and the equip arrows.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public int ArrowPadding { get; set; }

		[Category("Instance"), Description("Whether a new item counts as read once it stays selected.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool CanMarkReadItem { get; set; }

		[Category("Instance"), Description("Hides the action button.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool HideButton { get; set; }

		[Category("Instance"), Description("Draws only the selected card.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool HideCards { get; set; }

		[Category("Instance"), Description("Offset of the selection name from the control.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public Vector2 NameOffset { get; set; }

		[Category("Instance"), Description("Shows the core count on each card.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool ShowCoresOnItem { get; set; }

		[Category("Instance"), Description("Shows the difficulty on each card.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool ShowDifficultyOnItem { get; set; }

		[Category("Instance"), Description("Shows arrows on both sides of the selected card.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool ShowEquipArrows { get; set; }

		[Category("Instance"), Description("Shows the selected visual on the card under the mouse.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool ShowSelectedIconOnHover { get; set; }

		[Category("Instance"), Description("Shows the value on each card.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool ShowValueOnItem { get; set; }

		[Category("Instance"), Description("Shows the value of the selection under its name.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool ShowValueUnderSelectionName { get; set; }

		[Category("Instance"), Description("Items are switched on and off.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool ToggleItems { get; set; }

		[Category("Instance"), Description("Accept switches the selected item.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public bool ToggleWithAccept { get; set; }

		[Category("Instance"), Description("Icon drawn next to values.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public ValueIconTypes ValueIconType { get; set; }

		[Category("Instance"), Description("Number of cards drawn; 0 draws them all.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		public int WindowCount { get; set; }

		/// <summary>
		/// Called with the item's current state and whether a mouse click toggles it; returns the
		/// new state.
		/// </summary>
		public Func<bool, bool, bool> ValidateToggleCallback { get; set; }

		/// <summary>
		/// This is the live list: an item added straight to it gets no CategoryIndex and its
		/// visuals are not loaded, unlike AddItem.
		/// </summary>
		public List<PickItem> Items
		{
			get { return items; }
		}

		public int ItemCount
		{
			get { return items.Count; }
		}

		public int MainSelection
		{
			get { return mainSelection; }
			set
			{
				int oldDisplay = DisplaySelection;
				// The value is clamped into the list: 7 with five items gives 4, a negative value
				// gives 0, and an empty list gives 0. Clamping does not skip separators.
				mainSelection = items.Count > 0 ? ParisMath.Clamp(value, 0, items.Count - 1) : 0;
				// A change counts only if the shown card changed, so moving the main selection
				// while the mouse hovers another card does not raise HasChanged.
				OnDisplayChanged(oldDisplay);
			}
		}

		public object MainSelectionItemTag
		{
			get { return GetTag(mainSelection); }
		}

		/// <summary>
		/// The card whose details are shown: the one under the mouse, else the main selection.
		/// </summary>
		public int DisplaySelection
		{
			// Hover takes over only while the mouse is on a card, so the details fall back to the
			// main selection as soon as it leaves.
			get { return (HoverActive && HoverItemID >= 0 && HoverItemID < items.Count) ? HoverItemID : mainSelection; }
		}

		public object DisplaySelectionItemTag
		{
			get { return GetTag(DisplaySelection); }
		}

		public int PreviousSelection { get; set; }

		public object PreviousSelectedItemTag
		{
			get { return GetTag(PreviousSelection); }
		}

		/// <summary>
		/// True from the tick after the shown card changed until the next tick.
		/// </summary>
		public bool HasChanged { get; set; }

		/// <summary>
		/// Set once a new item has stayed shown for READ_DELAY; the owner clears it.
		/// </summary>
		public bool HasReadNewSelection { get; set; }

		public bool HoverActive { get; set; }
		public int HoverItemID { get; set; }

		public LocID ActionText { get; set; }
		public Color ActionColor { get; set; }
		public bool ActionDisabled { get; set; }
		public LocID TextToggleOn { get; set; }
		public LocID TextToggleOff { get; set; }
		public bool ForceCardSelectionHighlight { get; set; }

		public PickControl()
			: base()
		{
			// With 5, half the window is 2, so Layout shows two cards on each side of the
			// selection.
			WindowCount = 5;
			ActionColor = Color.White;
			ActionText = LocID.Count;
			TextToggleOn = LocID.Count;
			TextToggleOff = LocID.Count;
			// -1 means no card is under the mouse.
			HoverItemID = -1;
		}

		public override void Init()
		{
			base.Init();
			newIcon.AnimationSetPath = NEW_ICON_PATH;
			newIcon.Init();
			newIcon.Reset();
			newIcon.CurrentAnimation = NEW_ICON_ANIM;
			// ValueIconType is read only here, so it has to be set before Init for the icon to
			// load.
			if (ValueIconType != ValueIconTypes.None)
			{
				valueIcon.AnimationSetPath = VALUE_ICON_PATHS[(int)ValueIconType];
				valueIcon.Init();
				valueIcon.Reset();
				valueIcon.CurrentAnimation = VALUE_ICON_ANIMS[(int)ValueIconType];
			}
		}

		public override void Reset()
		{
			base.Reset();
			ClearItems();
			HasChanged = false;
			HasReadNewSelection = false;
			ActionDisabled = false;
			ForceCardSelectionHighlight = false;
			// Setting the timer to the full duration leaves the cards at full scale rather than
			// starting a twist.
			twistTimer = TWIST_DURATION;
			twistingOut = false;
			actionShakeTimer = 0f;
		}

		public PickItem AddItem(PickItem item)
		{
			// The category is the number of separators added so far: items before the first
			// separator are in category 0, items after it in 1.
			item.CategoryIndex = categoryCount;
			LoadVisuals(item);
			items.Add(item);
			// Only the first item moves the selection; later additions keep the current one.
			if (items.Count == 1)
			{
				mainSelection = 0;
				pendingChange = true;
			}
			return item;
		}

		public void AddCategorySeparator()
		{
			items.Add(new PickItem { IsSeparator = true, CategoryIndex = categoryCount });
			categoryCount++;
		}

		public void ReplaceItem(int index, PickItem item)
		{
			// The new item keeps the category of the slot it replaces. The index has to be in
			// range, as the list indexer throws otherwise.
			item.CategoryIndex = items[index].CategoryIndex;
			LoadVisuals(item);
			items[index] = item;
			// The change is flagged only when the replaced card is the one being shown.
			if (index == DisplaySelection)
			{
				pendingChange = true;
			}
		}

		public void ClearItems()
		{
			items.Clear();
			categoryCount = 0;
			mainSelection = 0;
			PreviousSelection = 0;
			HoverActive = false;
			HoverItemID = -1;
			readTimer = 0f;
			pendingChange = true;
		}

		/// <summary>
		/// The item an input event is about: the card under the mouse for a click, else the main
		/// selection.
		/// </summary>
		public int GetEventSelection(bool mouseClick)
		{
			// Keyboard and pad events always act on the main selection, even while the mouse is
			// over another card.
			return (mouseClick && HoverActive && HoverItemID >= 0) ? HoverItemID : mainSelection;
		}

		public object GetEventSelectionItemTag(bool mouseClick)
		{
			return GetTag(GetEventSelection(mouseClick));
		}

		public void TwistIn()
		{
			// Render grows the card scale from 0 to 1 over TWIST_DURATION.
			twistTimer = 0f;
			twistingOut = false;
		}

		public void TwistOut()
		{
			// Render shrinks the card scale from 1 to 0, and draws nothing once it reaches 0.
			twistTimer = 0f;
			twistingOut = true;
		}

		public void ApplyActionShake(float duration)
		{
			// RenderSelection wobbles the action button sideways while this timer is above zero.
			actionShakeTimer = duration;
		}

		/// <summary>
		/// Left and right move the selection, the page buttons move by category, and confirm
		/// switches the selected item when items toggle with accept.
		/// </summary>
		public override void TickFocus(float deltaTime, BaseController controller)
		{
			base.TickFocus(deltaTime, controller);

			// Horizontal direction comes first, so a page button or confirm pressed in the same
			// tick as left or right is ignored.
			Vector2 direction = controller.GetMenuDirection(true);
			if (direction.X < 0)
			{
				StepSelection(-1);
			}
			else if (direction.X > 0)
			{
				StepSelection(1);
			}
			else if (controller.FlipPageLeft(false))
			{
				FlipPageLeft();
			}
			else if (controller.FlipPageRight(false))
			{
				FlipPageRight();
			}
			else if (Accepted(controller) && ToggleItems && ToggleWithAccept)
			{
				Toggle(false);
			}
		}

		/// <summary>
		/// Confirm as the screen maps it: a key the screen gives the confirm prompt stands in for
		/// the controller's accept, as in the menu's own input.
		/// </summary>
		private static bool Accepted(BaseController controller)
		{
			// A keyboard key given to the confirm prompt replaces the controller's accept
			// completely, so only that key counts.
			ButtonRender buttonRender = Renderer.Singleton.ButtonRender;
			if (buttonRender.HasKeyboardOverride(controller, ButtonRender.BRButtons.PRIMARY_ACTION))
			{
				return buttonRender.IsKeyboardOverrideJustPressed(controller, ButtonRender.BRButtons.PRIMARY_ACTION);
			}
			return controller.Accept();
		}

		/// <summary>
		/// Moves to the first item of the previous category, wrapping to the last.
		/// </summary>
		public void FlipPageLeft()
		{
			// The wrap goes to categoryCount - 1, so from category 0 with three separators the
			// selection moves to the first item of category 2.
			if (categoryCount > 0 && CurrentItem != null)
			{
				int category = CurrentItem.CategoryIndex - 1;
				SeekToCategory(category < 0 ? categoryCount - 1 : category);
			}
		}

		public void FlipPageRight()
		{
			if (categoryCount > 0 && CurrentItem != null)
			{
				// With three categories, category 2 wraps to (2 + 1) % 3 = 0.
				SeekToCategory((CurrentItem.CategoryIndex + 1) % categoryCount);
			}
		}

		public void SeekToCategory(int category)
		{
			for (int i = 0; i < items.Count; i++)
			{
				// Only the first non-separator item of the category is taken; if the category is
				// empty the selection stays where it is.
				if (!items[i].IsSeparator && items[i].CategoryIndex == category)
				{
					MainSelection = i;
					return;
				}
			}
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);

			// Changes flagged since the last tick become visible for this tick alone, so the owner
			// reads HasChanged once per change.
			HasChanged = pendingChange;
			pendingChange = false;

			// Both timers keep running without a limit: Render clamps the twist, and the shake is
			// only drawn while its timer is positive.
			twistTimer += deltaTime;
			actionShakeTimer -= deltaTime;

			foreach (PickItem item in items)
			{
				if (!item.IsSeparator)
				{
					TickVisual(item.Small, deltaTime);
					TickVisual(item.Medium, deltaTime);
					TickVisual(item.Large, deltaTime);
					TickVisual(item.LargeOverlay, deltaTime);
				}
			}
			newIcon.Tick(deltaTime);

			// Hover is read after the visuals tick, so the read timer below uses this tick's shown
			// card.
			TickMouse();

			PickItem shown = DisplaySelection < items.Count ? items[DisplaySelection] : null;
			// OnDisplayChanged sets readTimer to zero whenever the shown card changes, so a new
			// item has to stay shown for READ_DELAY without a break. The flag then stays set until
			// Reset or the owner clears it.
			if (CanMarkReadItem && shown != null && shown.IsNew && !HasReadNewSelection)
			{
				readTimer += deltaTime;
				if (readTimer >= READ_DELAY)
				{
					HasReadNewSelection = true;
				}
			}
		}

		public override void Render()
		{
			base.Render();

			if (items.Count == 0)
			{
				return;
			}

			// With twistTimer at 0.05, twist is 0.25, giving a scale of 0.25 when twisting in and
			// 0.75 when twisting out.
			float twist = MathHelper.Clamp(twistTimer / TWIST_DURATION, 0f, 1f);
			float scale = twistingOut ? 1f - twist : twist;
			if (scale <= 0f)
			{
				return;
			}

			// The rectangles are rebuilt every frame from the current selection and visual sizes;
			// TickMouse uses this result on the next tick.
			Layout();
			Renderer renderer = Renderer.Singleton;
			int display = DisplaySelection;

			for (int i = 0; i < items.Count; i++)
			{
				PickItem item = items[i];
				if (item.IsSeparator || !cardVisible[i])
				{
					continue;
				}

				// The Large visual is used for the main selection, and also for the hovered card
				// when ShowSelectedIconOnHover is set.
				bool large = i == mainSelection || (ShowSelectedIconOnHover && HoverActive && i == HoverItemID);
				// Cards one index away from the main selection use Medium and the rest use Small.
				// A separator next to the selection also counts toward this distance.
				PickVisual visual = large ? item.Large : (Math.Abs(i - mainSelection) == 1 ? item.Medium : item.Small);
				Rectangle rect = cardRects[i];
				Vector2 center = new Vector2(rect.Center.X, rect.Center.Y);

				if (item.OverrideInnerColor != Color.Transparent)
				{
					renderer.DrawBox(rect, item.OverrideInnerColor);
				}
				if (visual != null)
				{
					visual.Render(center, scale, item.IconTint);
				}
				if (large && item.ShowLargeOverlay && item.LargeOverlay != null)
				{
					item.LargeOverlay.Render(center + item.LargeOverlayOffset, scale, Color.White);
				}

				// The display card always gets the white frame. The main selection gets it as well
				// when there is no hover, or when ForceCardSelectionHighlight is set.
				bool highlighted = (i == mainSelection && (ForceCardSelectionHighlight || !HoverActive)) || i == display;
				renderer.DrawRectangle(rect, highlighted ? Color.White : FrameColor(item));

				if (item.IsNew)
				{
					newIcon.SetPosition(new Vector2(rect.Left, rect.Top));
					newIcon.Render();
				}
				if (item.ToggledOn)
				{
					// A toggled-on card gets a mint frame one pixel outside its regular frame.
					renderer.DrawRectangle(new Rectangle(rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2), FlinthookColors.Mint);
				}

				// Value, difficulty and cores stack downward under the card in steps of TEXT_LINE,
				// and a line is only used when it is drawn.
				Vector2 textPos = new Vector2(rect.Center.X, rect.Bottom + TEXT_LINE);
				if ((ShowValueOnItem || item.ForceValueOnItem) && item.Value.Value >= 0)
				{
					RenderValue(textPos, item.Value);
					textPos.Y += TEXT_LINE;
				}
				if (ShowDifficultyOnItem && item.Difficulty.Value >= 0)
				{
					renderer.DrawTextAligned(FONT, textPos, FormatValue(item.Difficulty), Color.White, Color.Black, Renderer.Alignment.Center);
					textPos.Y += TEXT_LINE;
				}
				if (ShowCoresOnItem && item.Cores.Value >= 0)
				{
					renderer.DrawTextAligned(FONT, textPos, FormatValue(item.Cores), FlinthookColors.Gold, Color.Black, Renderer.Alignment.Center);
				}
			}

			RenderSelection(display);
		}

		public override Rectangle GetSelectionZone()
		{
			// This is a fixed 128 by 96 box centred on the control's position, whatever the size
			// of the cards.
			return new Rectangle((int)Position2D.X - 64, (int)Position2D.Y - 48, 128, 96);
		}

		private PickItem CurrentItem
		{
			get { return mainSelection < items.Count ? items[mainSelection] : null; }
		}

		private object GetTag(int index)
		{
			return (index >= 0 && index < items.Count) ? items[index].Tag : null;
		}

		private void OnDisplayChanged(int oldDisplay)
		{
			// PreviousSelection and pendingChange only change when the shown card really changes,
			// so clearing and resetting the same hover in TickMouse every tick changes nothing.
			if (oldDisplay != DisplaySelection)
			{
				PreviousSelection = oldDisplay;
				pendingChange = true;
				readTimer = 0f;
			}
		}

		private void StepSelection(int step)
		{
			if (items.Count == 0)
			{
				return;
			}
			int index = mainSelection;
			// The loop steps at most once per item, so if every item is a separator it stops on
			// the last index it reached.
			for (int i = 0; i < items.Count; i++)
			{
				// Adding items.Count keeps the index positive, so stepping -1 from 0 with five
				// items gives (0 - 1 + 5) % 5 = 4.
				index = (index + step + items.Count) % items.Count;
				// With a separator at index 2, stepping +1 from index 1 skips it and stops on 3.
				if (!items[index].IsSeparator)
				{
					break;
				}
			}
			// Hover is cleared before the selection moves, so the display follows the new main
			// selection rather than a card under the mouse.
			HoverActive = false;
			HoverItemID = -1;
			MainSelection = index;
		}

		private void Toggle(bool mouseClick)
		{
			int index = GetEventSelection(mouseClick);
			if (index < 0 || index >= items.Count || items[index].IsSeparator)
			{
				return;
			}
			PickItem item = items[index];
			// Without a callback the state simply flips. With one, the callback's result is
			// stored, so it can refuse the change by returning the current state.
			item.ToggledOn = ValidateToggleCallback != null ? ValidateToggleCallback(item.ToggledOn, mouseClick) : !item.ToggledOn;
			pendingChange = true;
		}

		private void TickMouse()
		{
			int oldDisplay = DisplaySelection;
			// Hover is cleared first and found again each tick, so when the mouse leaves every
			// card, or the mouse is not in use, the details return to the main selection.
			HoverActive = false;
			HoverItemID = -1;
			// The mouse is read only while the control is visible, a mouse is present, at least
			// one player exists, and the first player uses the mouse or the last used input.
			if (Visible && !Renderer.Singleton.HasNoMouse && PlayerManager.Singleton.Players.Count > 0 &&
				(PlayerManager.Singleton.Players[0].Input == ParisInputType.Mouse || PlayerManager.Singleton.Players[0].Input == ParisInputType.LastUsed))
			{
				Vector2 mousePos = InputManager.Singleton.GetMousePosition();
				// The loop is limited by cardRects.Count, so before the first Render there are no
				// rectangles and no hover.
				for (int i = 0; i < cardRects.Count && i < items.Count; i++)
				{
					if (cardVisible[i] && !items[i].IsSeparator && cardRects[i].Contains((int)mousePos.X, (int)mousePos.Y))
					{
						HoverActive = true;
						HoverItemID = i;
						break;
					}
				}
				// The toggle fires when the button is released, and applies to the hovered card,
				// not the main selection.
				if (HoverActive && ToggleItems && InputManager.Singleton.IsMouseLeftJustReleased())
				{
					Toggle(true);
				}
			}
			OnDisplayChanged(oldDisplay);
		}

		private void Layout()
		{
			cardRects.Clear();
			cardVisible.Clear();
			// WindowCount 0 sets half to the item count, so every card can be visible.
			int half = WindowCount > 0 ? WindowCount / 2 : items.Count;
			float[] widths = new float[items.Count];
			Vector2[] sizes = new Vector2[items.Count];
			for (int i = 0; i < items.Count; i++)
			{
				PickItem item = items[i];
				// Only the main selection is measured with Large here, while Render also draws the
				// hovered card with Large.
				PickVisual visual = i == mainSelection ? item.Large : (Math.Abs(i - mainSelection) == 1 ? item.Medium : item.Small);
				// Each card is at least MIN_CARD_SIZE. A separator, or an item with no visual,
				// takes SEPARATOR_WIDTH with height zero, which leaves a gap in the row.
				sizes[i] = (visual != null && !item.IsSeparator) ? Vector2.Max(visual.Size, MIN_CARD_SIZE) : new Vector2(SEPARATOR_WIDTH, 0f);
				widths[i] = sizes[i].X;
			}

			Vector2 center = Position2D;
			float[] x = new float[items.Count];
			if (mainSelection < items.Count)
			{
				// The main card is centred on the control. With a main width of 32, x is center -
				// 16, and a next card of width 24 starts at center - 16 + 32 + 4 = center + 20.
				x[mainSelection] = center.X - widths[mainSelection] / 2f;
				for (int i = mainSelection + 1; i < items.Count; i++)
				{
					x[i] = x[i - 1] + widths[i - 1] + CARD_PADDING;
				}
				for (int i = mainSelection - 1; i >= 0; i--)
				{
					// Cards to the left are placed back from their right neighbour, subtracting
					// their own width and the padding.
					x[i] = x[i + 1] - widths[i] - CARD_PADDING;
				}
			}

			for (int i = 0; i < items.Count; i++)
			{
				// Distance is counted in cards, not indexes, so separators do not use up the
				// visible window.
				int cardsFromMain = CountCards(Math.Min(i, mainSelection), Math.Max(i, mainSelection));
				bool visible = !items[i].IsSeparator && cardsFromMain <= half && (!HideCards || i == mainSelection);
				// Each card is centred vertically on the control's position, using its own height.
				cardRects.Add(new Rectangle((int)x[i], (int)(center.Y - sizes[i].Y / 2f), (int)widths[i], (int)sizes[i].Y));
				cardVisible.Add(visible);
			}
		}

		/// <summary>
		/// Number of cards between two item indexes, separators not counted.
		/// </summary>
		private int CountCards(int from, int to)
		{
			int count = 0;
			// The range is (from, to]: with the main selection at 3, index 1 and a separator at 2,
			// only item 3 is counted, so card 1 is one card away.
			for (int i = from + 1; i <= to; i++)
			{
				if (!items[i].IsSeparator)
				{
					count++;
				}
			}
			return count;
		}

		private void RenderSelection(int display)
		{
			// Layout has just filled cardRects with one entry per item, so indexing by display is
			// in range once the first check passes.
			if (display >= items.Count || items[display].IsSeparator)
			{
				return;
			}
			Renderer renderer = Renderer.Singleton;
			PickItem item = items[display];
			Rectangle rect = cardRects[display];

			Vector2 namePos = Position2D + NameOffset;
			if (item.Name != LocID.Count)
			{
				renderer.DrawTextAlignedDropShadow(FONT, namePos, Vector2.UnitY, LocManager.Singleton.GetString((int)item.Name), Color.White, Color.Transparent, Color.Black, Renderer.Alignment.Center);
				namePos.Y += TEXT_LINE;
			}
			if (item.Title != LocID.Count)
			{
				renderer.DrawTextAligned(FONT, namePos, LocManager.Singleton.GetString((int)item.Title), FlinthookColors.DarkTealGrey, Color.Transparent, Renderer.Alignment.Center);
				namePos.Y += TEXT_LINE;
			}
			if (ShowValueUnderSelectionName && item.Value.Value >= 0)
			{
				RenderValue(namePos, item.Value);
			}

			if (ShowEquipArrows)
			{
				float y = rect.Center.Y;
				renderer.DrawTextAligned(FONT, new Vector2(rect.Left - ArrowPadding, y), "<", Color.White, Color.Black, Renderer.Alignment.CenterRight);
				renderer.DrawTextAligned(FONT, new Vector2(rect.Right + ArrowPadding, y), ">", Color.White, Color.Black, Renderer.Alignment.CenterLeft);
			}

			LocID action = ActionText;
			// ActionText, when set, wins. Otherwise, for toggling items, the text offers the
			// opposite of the current state.
			if (action == LocID.Count && ToggleItems)
			{
				action = item.ToggledOn ? TextToggleOff : TextToggleOn;
			}
			if (!HideButton && item.CardStyle != CardStyle.DefaultNoAction && action != LocID.Count && ActionColor != Color.Transparent)
			{
				// For example, with 0.1 left the offset is sin(6) * 3, about -0.84 pixels.
				float shake = actionShakeTimer > 0f ? (float)Math.Sin(actionShakeTimer * SHAKE_FREQUENCY) * SHAKE_AMPLITUDE : 0f;
				Vector2 actionPos = new Vector2(rect.Center.X + shake, rect.Bottom + ACTION_OFFSET);
				Color color = ActionDisabled ? Color.Gray : ActionColor;
				PlayerInfo host = PlayerManager.Singleton.HostPlayer;
				GamePadButtonType gbtn = (host == null || host.Controller == null) ? GamePadButtonType.Xbox360 : host.Controller.GetButtonType();
				string text = LocManager.Singleton.GetString((int)action);
				float textWidth = renderer.MeasureString(FONT, text).X;
				Vector2 buttonSize = renderer.ButtonRender.MeasureButton(gbtn, ButtonRender.BRButtons.PRIMARY_ACTION, 4);
				// The button and text are centred together on the card: with text 40 wide and a
				// button 12 wide, the group starts 27 pixels left of the centre, and the text
				// starts 14 pixels after it.
				Vector2 start = actionPos - ((textWidth + buttonSize.X + 2f) / 2f) * Vector2.UnitX;
				renderer.ButtonRender.RenderForceTinted(gbtn, ButtonRender.BRButtons.PRIMARY_ACTION, 4, start, Renderer.Alignment.CenterLeft, color, 0);
				renderer.DrawTextAligned(FONT, start + (buttonSize.X + 2f) * Vector2.UnitX, text, color, Color.Black, Renderer.Alignment.CenterLeft);
			}
		}

		private static string FormatValue(IntString value)
		{
			// The item's Format is used as a composite format string with the value as argument
			// {0}; an empty or null Format shows the bare number.
			return string.Format(string.IsNullOrEmpty(value.Format) ? "{0}" : value.Format, value.Value);
		}

		private void RenderValue(Vector2 position, IntString value)
		{
			string text = FormatValue(value);
			if (ValueIconType != ValueIconTypes.None)
			{
				float width = Renderer.Singleton.MeasureString(FONT, text).X;
				// The icon sits left of the centred text: with text 30 wide it is placed 15 + 6 =
				// 21 pixels left of the position.
				valueIcon.SetPosition(position - (width / 2f + VALUE_ICON_SPACE) * Vector2.UnitX);
				valueIcon.Render();
			}
			Renderer.Singleton.DrawTextAligned(FONT, position, text, Color.White, Color.Black, Renderer.Alignment.Center);
		}

		private Color FrameColor(PickItem item)
		{
			// A non-transparent override wins over the card style. DefaultNoAction falls through
			// to the default pink.
			if (item.OverrideFrameColor != Color.Transparent)
			{
				return item.OverrideFrameColor;
			}
			switch (item.CardStyle)
			{
				case CardStyle.Green:
					return FlinthookColors.Mint;
				case CardStyle.Cursed:
					return FlinthookColors.CursedBackground;
				default:
					return FlinthookColors.Pink;
			}
		}

		private static void LoadVisuals(PickItem item)
		{
			LoadVisual(item.Small);
			LoadVisual(item.Medium);
			LoadVisual(item.Large);
			LoadVisual(item.LargeOverlay);
		}

		private static void LoadVisual(PickVisual visual)
		{
			// Items may leave any size of visual empty, so every load and tick goes through these
			// null checks.
			if (visual != null)
			{
				visual.Load();
			}
		}

		private static void TickVisual(PickVisual visual, float deltaTime)
		{
			if (visual != null)
			{
				visual.Tick(deltaTime);
			}
		}

		private const float TWIST_DURATION = 0.2f;
		private const float READ_DELAY = 1f;
		private const float CARD_PADDING = 4f;
		private const float SEPARATOR_WIDTH = 8f;
		private const float TEXT_LINE = 10f;
		private const float ACTION_OFFSET = 14f;
		private const float VALUE_ICON_SPACE = 6f;
		private const float SHAKE_FREQUENCY = 60f;
		private const float SHAKE_AMPLITUDE = 3f;
		private const int FONT = (int)FontData.FontType.SharpKnifeSlim;
		private static readonly Vector2 MIN_CARD_SIZE = new Vector2(16f, 16f);
		private const string NEW_ICON_PATH = "2d\\Animations\\Menu\\MenuItemIcon\\Menuitemicon";
		private const int NEW_ICON_ANIM = 1;
		/// <summary>
		/// Indexed by ValueIconTypes.
		/// </summary>
		private static readonly string[] VALUE_ICON_PATHS = new string[]
		{
			null,
			"2d\\Animations\\Menu\\HUD\\Icons\\Icons",
			"2d\\Animations\\Menu\\HUD\\Icons\\Icons",
			"2d\\Animations\\Menu\\PerkScreen\\Perkscreen",
		};
		/// <summary>
		/// The values are in the same order as VALUE_ICON_PATHS; the None entry is never used,
		/// because Init skips None.
		/// </summary>
		private static readonly int[] VALUE_ICON_ANIMS = new int[]
		{
			0,
			(int)IconsAnimList.HudCoinIdle,
			(int)IconsAnimList.HudGhostcoinIdle,
			(int)PerkscreenAnimList.MenusPerkpointActive,
		};

		private List<PickItem> items = new List<PickItem>();
		/// <summary>
		/// These two lists are parallel to items; they are rebuilt in Layout and read by TickMouse
		/// and RenderSelection.
		/// </summary>
		private List<Rectangle> cardRects = new List<Rectangle>();
		private List<bool> cardVisible = new List<bool>();
		private int mainSelection;
		private int categoryCount;
		/// <summary>
		/// This collects changes between ticks, and Tick copies it into HasChanged.
		/// </summary>
		private bool pendingChange;
		private float readTimer;
		/// <summary>
		/// The control starts fully twisted in, so cards show at full scale until TwistIn or
		/// TwistOut is called.
		/// </summary>
		private float twistTimer = TWIST_DURATION;
		private bool twistingOut;
		private float actionShakeTimer;
		private AnimatedObject2d newIcon = new AnimatedObject2d();
		private AnimatedObject2d valueIcon = new AnimatedObject2d();
	}
}
