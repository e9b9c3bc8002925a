// Engine stand-in: GameMenu, a menu loaded from a menu file: its controls, the one with focus, and the controller that drives it.
using System.Collections.Generic;
using Paris.Engine.Controller;

namespace Paris.Engine
{
	/// <summary>
	/// The controls of a menu file, found by name. Each tick every control ticks, then the
	/// focused one gets TickFocus with Ctrl.
	/// </summary>
	public class GameMenu
	{
		public GameMenu()
		{
			ObjectList = new List<MenuObject>();
		}

		/// <summary>
		/// The controls at the top of the menu; those in groups are their children.
		/// </summary>
		public List<MenuObject> ObjectList { get; private set; }

		/// <summary>
		/// Every control of the menu, groups' children included.
		/// </summary>
		public List<MenuObject> RecursiveObjectList
		{
			get
			{
				List<MenuObject> all = new List<MenuObject>();
				AddRecursive(ObjectList, all);
				return all;
			}
		}

		public MenuObject Focus { get; set; }

		/// <summary>
		/// The controller whose input the focused control reads; null for none.
		/// </summary>
		public BaseController Ctrl { get; set; }

		public MenuObject GetGameObjectByName(string name)
		{
			foreach (MenuObject obj in RecursiveObjectList)
			{
				if (obj.Name == name)
				{
					return obj;
				}
			}
			return null;
		}

		public void Init()
		{
			foreach (MenuObject obj in ObjectList)
			{
				obj.Init();
			}
		}

		public void Reset()
		{
			foreach (MenuObject obj in ObjectList)
			{
				obj.Reset();
			}
		}

		public void Tick(float deltaTime)
		{
			foreach (MenuObject obj in ObjectList)
			{
				obj.Tick(deltaTime);
			}
			if (Focus != null && Ctrl != null)
			{
				Focus.TickFocus(deltaTime, Ctrl);
			}
		}

		public void Render()
		{
			foreach (MenuObject obj in ObjectList)
			{
				if (obj.Visible)
				{
					obj.Render();
				}
			}
		}

		public void Uninit()
		{
			foreach (MenuObject obj in ObjectList)
			{
				obj.Uninit();
			}
		}

		private static void AddRecursive(IEnumerable<GameObject2d> objects, List<MenuObject> all)
		{
			foreach (MenuObject obj in objects)
			{
				all.Add(obj);
				AddRecursive(obj.Children, all);
			}
		}
	}
}
