// Engine stand-in: GroupControl, a control that holds others and moves them with it.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Paris.Engine.Menu.Control
{
	/// <summary>
	/// Holds controls whose positions are given from the group's. Moving the group moves them,
	/// with their initial positions; hiding it hides them and stops their ticks.
	/// </summary>
	public class GroupControl : MenuObject
	{
		private readonly List<GameObject2d> children = new List<GameObject2d>();
		private Vector3 placedAt;

		public override List<GameObject2d> Children
		{
			get { return children; }
		}

		public void Add(MenuObject child)
		{
			child.Parent = this;
			children.Add(child);
		}

		/// <summary>
		/// Places the children from the group's position, then initialises them.
		/// </summary>
		public override void Init()
		{
			base.Init();
			foreach (MenuObject child in children)
			{
				child.Position += Position;
				child.Init();
			}
			placedAt = Position;
		}

		public override void Reset()
		{
			base.Reset();
			FollowPosition();
			foreach (MenuObject child in children)
			{
				child.Reset();
			}
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			FollowPosition();
			if (!Visible)
			{
				return;
			}
			foreach (MenuObject child in children)
			{
				child.Tick(deltaTime);
			}
		}

		public override void Render()
		{
			base.Render();
			FollowPosition();
			foreach (MenuObject child in children)
			{
				if (child.Visible)
				{
					child.Render();
				}
			}
		}

		public override void Uninit()
		{
			foreach (MenuObject child in children)
			{
				child.Uninit();
			}
			base.Uninit();
		}

		/// <summary>
		/// Moves the children by as much as the group moved since they were placed.
		/// </summary>
		private void FollowPosition()
		{
			Vector3 delta = Position - placedAt;
			if (delta != Vector3.Zero)
			{
				foreach (MenuObject child in children)
				{
					child.Position += delta;
					child.InitialPosition += delta;
				}
				placedAt = Position;
			}
		}
	}
}
