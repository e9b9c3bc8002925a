/*
 * Embeds another GameMenu loaded from MenuPath and forwards Init, Uninit, Reset, Tick and Render
 * to it. While OverrideMenu is set, it is ticked and rendered instead. The loaded menu still gets
 * Init, Uninit and Reset, and editor rendering and the selection zone always use the loaded menu.
 * Reset clears the override.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;

namespace Paris.Game.Menu.Control
{
	public class InlineMenuControl : MenuObject
	{
		[Description("Menu file path")]
		[FilePath(@"Menu\Project", @"Menu JSON (.json)|*.json")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Selectable)]
		[Category("Instance")]
		public string MenuPath
		{
			get { return menuPath; }
			set 
			{ 
				menuPath = value;
				// In the editor, a new path loads the menu at once so it can be previewed. Loading
				// is skipped while the context is serializing, and outside the editor it waits for
				// Init.
				if (!string.IsNullOrEmpty(menuPath) &&
					ContextManager.Singleton.EditorMode &&
					!ContextManager.Singleton.Serializing)
				{
					inlineMenu = ContextManager.Singleton.LoadContent<GameMenu>(menuPath);
				}
			}
		}

		public GameMenu OverrideMenu { get; set; }

		public override void Init()
		{
			base.Init();

			if (!string.IsNullOrEmpty(menuPath) && inlineMenu == null)
			{
				inlineMenu = ContextManager.Singleton.LoadContent<GameMenu>(menuPath);
			}
			if (inlineMenu != null)
			{
				inlineMenu.Init();
			}
		}

		public override void Uninit()
		{
			base.Uninit();

			if (inlineMenu != null)
			{
				inlineMenu.Uninit();
			}
		}

		public override void Reset()
		{
			base.Reset();

			OverrideMenu = null;
			if (inlineMenu != null)
			{
				inlineMenu.Reset();
			}
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);

			// The override is not initialised or reset here, so its owner must manage its
			// lifecycle.
			GameMenu menuToUse = OverrideMenu != null ? OverrideMenu : inlineMenu;
			if (menuToUse != null)
			{
				menuToUse.Tick(deltaTime);
			}
		}

		public override void Render()
		{
			base.Render();

			GameMenu menuToUse = OverrideMenu != null ? OverrideMenu : inlineMenu;
			if (menuToUse != null)
			{
				menuToUse.Render();
			}
		}

		public override void RenderEditor()
		{
			base.RenderEditor();
			if (inlineMenu != null)
			{
				inlineMenu.Render();
			}
		}

		/// <summary>
		/// With no loaded menu, this returns an empty rectangle at the origin. X and Y are the
		/// smallest child positions, while width and height come from the spread of the children's
		/// selection zones. A menu with no objects leaves X and Y at int.MaxValue and a size of 0.
		/// </summary>
		public override Rectangle GetSelectionZone()
		{
			Rectangle selZone = new Rectangle();

			if (inlineMenu != null)
			{
				selZone.X = int.MaxValue;
				selZone.Y = int.MaxValue;

				int minX = int.MaxValue;
				int minY = int.MaxValue;

				// Maximums start at 0 rather than int.MinValue, so negative right or bottom edges
				// never lower them.
				int maxX = 0;
				int maxY = 0;

				foreach (GameObject2d obj in inlineMenu.RecursiveObjectList)
				{
					Rectangle bounds = obj.GetSelectionZone();

					selZone.X = Math.Min(selZone.X, (int)obj.Position2D.X);
					selZone.Y = Math.Min(selZone.Y, (int)obj.Position2D.Y);

					minX = Math.Min(minX, bounds.Left);
					maxX = Math.Max(maxX, bounds.Right);

					minY = Math.Min(minY, bounds.Top);
					maxY = Math.Max(maxY, bounds.Bottom);
				}

				selZone.Width = Math.Abs(maxX - minX);
				selZone.Height = Math.Abs(maxY - minY);
			}

			return selZone;
		}

		private GameMenu inlineMenu;
		private string menuPath;
	}
}
