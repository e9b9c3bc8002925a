/*
 * Base class for a HUD sub-menu owned by one player. It combines a GameMenu layout, a state
 * machine, a button-hint bar and an optional yes/no confirm dialog, and turns controller input
 * into virtual hooks that subclasses override. Init sets up the FSM, lets the subclass register
 * states through AddStates, then initialises the menu and fills the confirm list. Show binds a
 * player and hides every menu object so the subclass can reveal what it needs. Each Tick advances
 * the FSM, menu and button bar, then converts held directions into auto-repeating presses and
 * dispatches at most one direction or button hook per frame.
 */
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine.Controller;
using Paris.Game.Actor;
using Paris.Game.Controller;
using Paris.Game.Menu.Control;
using Paris.System;
using Paris.Game.HUD;
using Paris.System.FSM;
using Paris.Game.Data;
using Paris.Engine;
using Paris.Engine.System;
using Paris.Engine.Graphics;
using Paris.Engine.Menu;
using Paris.Engine.Menu.Control;
using Paris.Engine.Context;
using Paris.Menu;

namespace Paris.Game.HUD.SubMenu
{
	public class HUDSubMenu : Paris.Engine.ParisObject
	{
		protected readonly static Vector2 DROP_SHADOW_OFFSET = new Vector2(1);
		protected readonly static Color DROP_SHADOW_COLOR = new Color(0, 0, 0);
		public readonly static Color TEXT_COLOR = new Color(255, 255, 255);
		public readonly static Color TEXT_COLOR_BLUE = new Color(0, 206, 255);
		public readonly static Color TEXT_COLOR_GREYED = new Color(115, 115, 115);
		public readonly static Color TEXT_COLOR_RED = new Color(255, 0, 0);
		public readonly static Color TEXT_COLOR_GREEN = new Color(0, 255, 111);
		public readonly static Color TEXT_COLOR_ORANGE = new Color(255, 166, 0);
		public readonly static Color TEXT_COLOR_YELLOW = new Color(253, 255, 166);

		protected readonly static Vector2 WINDOW_TITLE_OFFSET = new Vector2(16, 0);
		protected readonly static Vector2 ARROW_OFFSET = new Vector2(70, -5);
		protected readonly static Vector2 CONFIRM_SELECTION_LIST_OFFSET = new Vector2(48, 0);
		protected readonly static Vector2 MAIN_WINDOW_MENU_SELECTION_OFFSET = new Vector2(0, 16);
		protected readonly static Vector2 MAIN_WINDOW_MENU_CURSOR_OFFSET = new Vector2(-13, 3);
		protected const string LIST_ARROW = "Menu\\Generic\\ListArrow";
		protected const string MAIN_WINDOW_MENU_CURSOR = "2d\\Animations\\Menu\\Cursor\\Cursor";
		
		private const string CONFIRM_WINDOW = "ConfirmWindow";
		private const string CONFIRM_SELECTION = "ConfirmSelection";

		/// <summary>
		/// Subclasses register their states here from AddStates. It is ticked before any input
		/// handling and rendered after the menu.
		/// </summary>
		protected FSM fsm = new FSM();

		/// <summary>
		/// Forwards to the button bar, which holds the set of hints shown; no separate copy is kept
		/// here.
		/// </summary>
		protected MenuButtons ActiveButtons
		{
			set
			{
				this.buttonDisplay.ActiveButtons = value;
			}
			get
			{
				return this.buttonDisplay.ActiveButtons;
			}
		}
		protected ButtonDisplay buttonDisplay = new ButtonDisplay();

		protected Paris.Engine.GameMenu menu;
		protected Paris.Game.Actor.Player player = null;

		protected SelectionMenuControl confirmSelection;
		protected MenuTextureControl confirmWindow;

		/// <summary>
		/// Direction read on the previous frame. A hold counter only grows while the same direction
		/// is read on two consecutive frames, so releasing for a single frame restarts it.
		/// </summary>
		private Vector2 previousDir = Vector2.Zero;
		/// <summary>
		/// Auto-repeat timing: a fresh press sets the counter to INITDELAY, so the first repeat
		/// fires after about 0.25 + 0.16 = 0.41 s of holding. Each later repeat fires after about
		/// SCROLLDELAY (0.16 s).
		/// </summary>
		private float holdUpCounter = 0.0f; const float INITDELAY = -0.25f; const float SCROLLDELAY = 0.16f;
		private float holdDownCounter = 0.0f;
		private float holdLeftCounter = 0.0f;
		private float holdRightCounter = 0.0f;

		public override void Init()
		{		   
			base.Init();
			ContextManager contexts = ContextManager.Singleton;

			// Gives the button bar an initial icon style from the first player; Show replaces it
			// with the showing player's controller type.
			if (PlayerManager.Singleton.Players.Count > 0)
			{
				this.buttonDisplay.ButtonType = PlayerManager.Singleton.Players[0].Controller.GetButtonType();
			}

			// The FSM is initialised before AddStates so subclasses can register states into it.
			this.fsm.Init();
			this.AddStates();

			this.buttonDisplay.SetLocID(MenuButtons.Confirm, LocID.mnuConfirm);
			this.buttonDisplay.SetLocID(MenuButtons.Cancel, LocID.mnuBack);
			// The Back button's hint uses the Help text.
			this.buttonDisplay.SetLocID(MenuButtons.Back, LocID.mnuHelp);

			if (this.menu != null)
			{
				this.menu.Init();

				// The confirm controls are looked up by name in the menu layout. A missing object
				// leaves the field null, and an object of another type makes the cast throw.
				this.confirmWindow = (MenuTextureControl)(this.menu.GetGameObjectByName(CONFIRM_WINDOW));
				this.confirmSelection = (SelectionMenuControl)(this.menu.GetGameObjectByName(CONFIRM_SELECTION));
				
				if (this.confirmSelection != null)
				{
					// Yes is added first, then No; both use white for all three colour slots and
					// upper-case text.
					this.confirmSelection.Add(new TextSelectionItem(LocID.mnuYes, 0, TEXT_COLOR, TEXT_COLOR, TEXT_COLOR)
						{ Case = TextCase.Uppercase });
					this.confirmSelection.Add(new TextSelectionItem(LocID.mnuNo, 0, TEXT_COLOR, TEXT_COLOR, TEXT_COLOR)
						{ Case = TextCase.Uppercase });
				}
			}
		}

		public override void Reset()
		{
			base.Reset();
			if (this.menu != null)
			{
				this.menu.Reset();
				// After a reset all objects start hidden, and subclasses make visible the ones
				// they need.
				foreach (MenuObject obj in this.menu.ObjectList)
				{
					obj.Visible = false;
				}
			}
		}

		/// <summary>
		/// Moves the confirm window and its list together; both confirm fields must have been found
		/// in Init. Example: list at (148,100) and window at (100,100) give an offset of (48,0), so
		/// moving to (50,60) puts the list at (98,60).
		/// </summary>
		protected void MoveConfirmDialog(Vector2 i_vNewPos)
		{
			// offset keeps the selection list at the same place relative to the window.
			Vector2 offset = this.confirmSelection.Position2D - this.confirmWindow.Position2D;

			this.confirmWindow.Position2D = i_vNewPos;
			this.confirmSelection.Position2D = i_vNewPos + offset;
		}

		public virtual void Show(Paris.Game.Actor.Player i_player)
		{
			this.player = i_player;

			if (this.menu != null)
			{
				// Every object is hidden on each show, so an override that reveals controls before
				// calling the base would have them hidden again.
				foreach (MenuObject obj in this.menu.ObjectList)
				{
					obj.Visible = false;
				}

				// From here on, menu input comes from the showing player's controller, and the
				// button icons follow that controller's type when it has one.
				this.menu.Ctrl = i_player.Controller;

				if (i_player.Controller != null)
				{
					this.buttonDisplay.ButtonType = i_player.Controller.GetButtonType();
				}
			}
		}

		public virtual void Close()
		{
		}

		protected virtual void AddStates()
		{}

		public virtual bool GoBack()
		{
			return false;
		}

		public override void Uninit()
		{
			base.Uninit();
			this.fsm.Uninit();

			if (this.menu != null)
			{
				this.menu.Uninit();
			}
		}

		/// <summary>
		/// Frame update and input dispatch; when i_owner is null only the FSM runs.
		/// </summary>
		public virtual void Tick(Paris.Game.Actor.Player i_owner, float deltaTime)
		{
			this.fsm.Tick(deltaTime);

			if (i_owner != null)
			{
				MainController controller = i_owner.Controller;

				if (this.menu != null)
				{
					this.menu.Tick(deltaTime); 
				}

				this.buttonDisplay.Tick(deltaTime);

				if (controller != null)
				{
					// The two direction reads differ only in their argument. The false read feeds
					// the hold counters and previousDir, and the true read, together with the
					// counters, decides whether a hook fires.
					Vector2 vCurrent = controller.GetMenuDirection(false);
					if (vCurrent.Y > 0 && previousDir.Y > 0)
					{
						holdUpCounter += deltaTime;
					}
					else
					{
						holdUpCounter = 0;
					}
					if (vCurrent.Y < 0 && previousDir.Y < 0)
					{
						holdDownCounter += deltaTime;
					}
					else
					{
						holdDownCounter = 0;
					}
					if (vCurrent.X < 0 && previousDir.X < 0)
					{
						holdLeftCounter += deltaTime;
					}
					else
					{
						holdLeftCounter = 0;
					}
					if (vCurrent.X > 0 && previousDir.X > 0)
					{
						holdRightCounter += deltaTime;
					}
					else
					{
						holdRightCounter = 0;
					}
					previousDir = vCurrent;
					Vector2 vDir = controller.GetMenuDirection(true);
					// Positive Y is treated as up. When the counter is zero or below (a fresh
					// press) it is set to INITDELAY; when it fired by reaching SCROLLDELAY it
					// restarts at 0. The return allows at most one direction per frame, checked in
					// the order up, down, left, right, and no buttons are handled on that frame.
					if (vDir.Y > 0 || holdUpCounter >= SCROLLDELAY)
					{
						PressedUp();
						if (holdUpCounter <= 0)
						{
							holdUpCounter = INITDELAY;
						}
						else
						{
							holdUpCounter = 0;
						}
						return; 
					}
					if (vDir.Y < 0 || holdDownCounter >= SCROLLDELAY)
					{
						PressedDown();
						if (holdDownCounter <= 0)
						{
							holdDownCounter = INITDELAY;
						}
						else
						{
							holdDownCounter = 0;
						}
						return;
					}
					if (vDir.X < 0 || holdLeftCounter >= SCROLLDELAY)
					{
						PressedLeft();
						if (holdLeftCounter <= 0)
						{
							holdLeftCounter = INITDELAY;
						}
						else
						{
							holdLeftCounter = 0;
						}
						return;
					}
					if (vDir.X > 0 || holdRightCounter >= SCROLLDELAY)
					{
						PressedRight();
						if (holdRightCounter <= 0)
						{
							holdRightCounter = INITDELAY;
						}
						else
						{
							holdRightCounter = 0;
						}
						return;
					}

					// Buttons are checked one per frame in the order Accept, Cancel, page left,
					// page right, Help; a hook returning true ends the tick.
					if (controller.Accept())
					{
						if (Accept())
						{
							return;
						}
					}
					else if (controller.Cancel())
					{
						if (Cancel())
						{
							return;
						}
					}
					else if (controller.FlipPageLeft(true))
					{
						if (FlipPageLeft())
						{
							return;
						}
					}
					else if (controller.FlipPageRight(true))
					{
						if (FlipPageRight())
						{
							return;
						}
					}
					else if (controller.Help())
					{
						Help();
					}
				}
			}
		}

		/// <summary>
		/// Draw calls are issued in the order menu, FSM, button bar.
		/// </summary>
		public virtual void Render()
		{
			Renderer renderer = Renderer.Singleton;

			if (this.menu != null)
			{
				this.menu.Render();
			}

			this.fsm.Render();
			this.buttonDisplay.Render();
		}

		public virtual void RenderOverDrapes()
		{
		}

		protected virtual void PressedUp()
		{ }

		protected virtual void PressedDown()
		{ }

		protected virtual void PressedLeft()
		{ }

		protected virtual void PressedRight()
		{ }

		/// <summary>
		/// Input hooks do nothing by default, and the bool hooks return false to mean not handled.
		/// </summary>
		protected virtual bool Accept()
		{
			return false;
		}

		protected virtual bool Cancel()
		{
			return false;
		}

		protected virtual void Help()
		{

		}

		protected virtual bool FlipPageLeft()
		{ return false; }
		protected virtual bool FlipPageRight()
		{ return false; }
	}

}
