// Engine stand-in: SelectionMenuControl, a list of entries one of which is selected.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Audio;
using Paris.Engine.Controller;
using Paris.Engine.Graphics;

namespace Paris.Engine.Menu.Control
{
	/// <summary>
	/// A list of SelectionItems laid out from the control's position, each Offset further than
	/// the one before. With the menu's focus it moves the selection with the controller's menu
	/// direction, passes left and right to the selected entry, and follows the mouse.
	/// </summary>
	public class SelectionMenuControl : MenuObject
	{
		private readonly List<Vector2> slots = new List<Vector2>();
		private int selection;
		private Point lastMouse;

		public SelectionMenuControl()
		{
			Items = new List<SelectionItem>();
			Offset = new Vector2(0f, 12f);
			MoveSound = AudioManager.INVALID_AUDIO_INDEX;
		}

		public List<SelectionItem> Items { get; private set; }

		/// <summary>
		/// The distance from one entry to the next.
		/// </summary>
		public Vector2 Offset { get; set; }

		/// <summary>
		/// Entries are drawn centred on their slot.
		/// </summary>
		public bool Centered { get; set; }

		/// <summary>
		/// The sound played when the selection moves; INVALID_AUDIO_INDEX for none.
		/// </summary>
		public int MoveSound { get; set; }

		/// <summary>
		/// Set when the selection moved during the last tick.
		/// </summary>
		public bool HasChanged { get; private set; }

		public int Selection
		{
			get { return selection; }
			set
			{
				int clamped = Items.Count == 0 ? 0 : MathHelper.Clamp(value, 0, Items.Count - 1);
				if (clamped != selection)
				{
					selection = clamped;
					HasChanged = true;
				}
			}
		}

		public SelectionItem SelectedItem
		{
			get { return selection < Items.Count ? Items[selection] : null; }
		}

		public void Add(SelectionItem item)
		{
			Items.Add(item);
			RefreshPositioning();
		}

		public void Clear()
		{
			Items.Clear();
			slots.Clear();
			selection = 0;
		}

		/// <summary>
		/// Lays the entries out again from the control's position and Offset.
		/// </summary>
		public void RefreshPositioning()
		{
			slots.Clear();
			for (int i = 0; i < Items.Count; i++)
			{
				slots.Add(Offset * i);
			}
		}

		public void MoveUp()
		{
			Move(-1);
		}

		public void MoveDown()
		{
			Move(1);
		}

		/// <summary>
		/// Chooses the selected entry.
		/// </summary>
		public void Select()
		{
			SelectionItem item = SelectedItem;
			if (item != null && !item.Disabled && item.SelectCallback != null)
			{
				item.SelectCallback(item);
			}
		}

		/// <summary>
		/// True when the mouse is over the selected entry.
		/// </summary>
		public bool IsMouseOverSelection()
		{
			SelectionItem item = SelectedItem;
			return item != null && !item.Hidden && item.GetSelectionZone(SlotPosition(selection), Centered).Contains(Renderer.Singleton.MousePosition());
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			HasChanged = false;
			Point mouse = Renderer.Singleton.MousePosition();
			for (int i = 0; i < Items.Count; i++)
			{
				bool hovered = Items[i].GetSelectionZone(SlotPosition(i), Centered).Contains(mouse);
				Items[i].Tick(i == selection, hovered, deltaTime);
			}
		}

		public override void TickFocus(float deltaTime, BaseController controller)
		{
			base.TickFocus(deltaTime, controller);
			if (Items.Count == 0)
			{
				return;
			}

			Vector2 direction = controller.GetMenuDirection(true);
			if (direction.Y > 0)
			{
				MoveUp();
			}
			else if (direction.Y < 0)
			{
				MoveDown();
			}
			else if (direction.X < 0)
			{
				SelectedItem.PressedLeft();
			}
			else if (direction.X > 0)
			{
				SelectedItem.PressedRight();
			}

			if (!Renderer.Singleton.HasNoMouse)
			{
				MouseState mouseState = Mouse.GetState();
				Point mouse = Renderer.Singleton.MousePosition();
				if (mouse != lastMouse)
				{
					for (int i = 0; i < Items.Count; i++)
					{
						if (!Items[i].Hidden && Items[i].GetSelectionZone(SlotPosition(i), Centered).Contains(mouse))
						{
							Selection = i;
						}
					}
					lastMouse = mouse;
				}
				SelectedItem.HandleMouseHover(new Vector2(mouse.X, mouse.Y), mouseState.LeftButton == ButtonState.Pressed, SlotPosition(selection), Centered);
			}
		}

		public override void Render()
		{
			base.Render();
			for (int i = 0; i < Items.Count; i++)
			{
				if (!Items[i].Hidden)
				{
					Items[i].Render(SlotPosition(i), i == selection, Centered);
				}
			}
		}

		public override Rectangle GetSelectionZone()
		{
			Rectangle zone = Rectangle.Empty;
			for (int i = 0; i < Items.Count; i++)
			{
				Rectangle itemZone = Items[i].GetSelectionZone(SlotPosition(i), Centered);
				zone = zone == Rectangle.Empty ? itemZone : Rectangle.Union(zone, itemZone);
			}
			return zone;
		}

		private Vector2 SlotPosition(int index)
		{
			return Position2D + (index < slots.Count ? slots[index] : Offset * index);
		}

		private void Move(int step)
		{
			if (Items.Count == 0)
			{
				return;
			}
			int next = selection;
			for (int i = 0; i < Items.Count; i++)
			{
				next = (next + step + Items.Count) % Items.Count;
				if (!Items[next].Hidden)
				{
					break;
				}
			}
			if (next != selection)
			{
				selection = next;
				HasChanged = true;
				if (MoveSound != AudioManager.INVALID_AUDIO_INDEX)
				{
					AudioManager.Singleton.PlaySound(MoveSound);
				}
			}
		}
	}
}
