// Engine stand-in: RigidBody, an axis-aligned box that moves, meets other bodies and stops on the playfield.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.Engine.Types;

namespace Paris.Engine.Physic
{
	/// <summary>
	/// A box (CollisionRect, relative to Position) that belongs to a game object. Each frame the
	/// collision manager moves it by its Displacement, stops it on the tiles and playfield bodies
	/// of its CollideWithTiles, carries it with the body it is linked to, and reports to its owner
	/// the bodies it overlaps whose CollisionType shares a bit with its CollideWith. A body with a
	/// PlayfieldType acts as playfield for the others.
	/// </summary>
	public class RigidBody
	{
		public GameObject2d Owner { get; private set; }

		/// <summary>
		/// The movement of the body; its Position is the body's.
		/// </summary>
		public Vector3Displacement Displacement { get; private set; }

		public Vector3 Position
		{
			get { return Displacement.Position; }
			set { Displacement.Position = value; }
		}

		/// <summary>
		/// How far the body moved in the last frame.
		/// </summary>
		public Vector3 PreviousDisplacement { get; internal set; }

		/// <summary>
		/// The box, relative to Position.
		/// </summary>
		public Rectangle CollisionRect { get; set; }

		/// <summary>
		/// A disabled body neither moves nor meets anything.
		/// </summary>
		public bool Enabled { get; set; }

		/// <summary>
		/// The kinds this body is; at first the kinds its owner is vulnerable to.
		/// </summary>
		public CollisionMask CollisionType { get; set; }

		/// <summary>
		/// The kinds of bodies this body meets.
		/// </summary>
		public CollisionMask CollideWith { get; set; }

		/// <summary>
		/// The kinds of playfield that stop this body.
		/// </summary>
		public PlayfieldMask CollideWithTiles { get; set; }

		/// <summary>
		/// The kinds of playfield this body is for the others; none for a body that is not
		/// playfield.
		/// </summary>
		public PlayfieldMask PlayfieldType { get; set; }

		/// <summary>
		/// The body drops through one-way platforms.
		/// </summary>
		public bool FallThru { get; set; }

		/// <summary>
		/// The body is never linked to the playfield body it stands on.
		/// </summary>
		public bool LinkIgnore { get; set; }

		/// <summary>
		/// The link to LinkParent stays when the body no longer stands on it.
		/// </summary>
		public bool LinkIsPermanent { get; set; }

		/// <summary>
		/// A playfield body links the bodies that stand on it, and carries them as it moves.
		/// </summary>
		public bool LinkWithCollidedObjects { get; set; }

		/// <summary>
		/// The body this one is carried by.
		/// </summary>
		public RigidBody LinkParent { get; set; }

		/// <summary>
		/// The bodies this one carries.
		/// </summary>
		public List<RigidBody> LinkedChildren { get; private set; }

		/// <summary>
		/// The sides the playfield stopped the body on in the last frame, as a normal: X is -1
		/// against a wall on the right and 1 against one on the left, Y is -1 on a floor and 1
		/// under a ceiling.
		/// </summary>
		public Vector2 PlayfieldCollision { get; set; }

		/// <summary>
		/// The kinds of playfield that stopped the body in the last frame.
		/// </summary>
		public PlayfieldMask PlayfieldCollisionType { get; internal set; }

		public bool HasCollidedWithPlayfieldOnX { get; internal set; }

		public bool HasCollidedWithPlayfieldOnY { get; internal set; }

		public bool CollidingWithPlayfield
		{
			get { return HasCollidedWithPlayfieldOnX || HasCollidedWithPlayfieldOnY; }
		}

		/// <summary>
		/// The playfield body that stopped this one sideways in the last frame, if any.
		/// </summary>
		public RigidBody PushedAgainst { get; internal set; }

		/// <summary>
		/// Destroy was called; the collision manager no longer sees the body.
		/// </summary>
		public bool IsDestroyed { get; private set; }

		public RigidBody(GameObject2d owner, Rectangle collisionRect)
		{
			Owner = owner;
			CollisionRect = collisionRect;
			Displacement = new Vector3Displacement();
			LinkedChildren = new List<RigidBody>();
			Enabled = true;
			CollisionType = owner != null ? owner.GetVulnerabilityType() : CollisionMask.None;
			CollideWithTiles = PlayfieldMask.Solid;
			LinkWithCollidedObjects = true;
		}

		/// <summary>
		/// The box in world coordinates.
		/// </summary>
		public Rectangle GetCollisionAtWorldPos()
		{
			Rectangle rect = CollisionRect;
			rect.X += (int)Position.X;
			rect.Y += (int)Position.Y;
			return rect;
		}

		/// <summary>
		/// Stops the body and forgets what it met; a link that is not permanent is dropped.
		/// </summary>
		public void Reset()
		{
			Displacement.ResetSpeed();
			PreviousDisplacement = Vector3.Zero;
			ClearPlayfieldCollision();
			if (LinkParent != null && !LinkIsPermanent)
			{
				Unlink();
			}
		}

		/// <summary>
		/// Draws the box, for the debug view.
		/// </summary>
		public void RenderDebug()
		{
			Renderer.Singleton.DrawRectangle(GetCollisionAtWorldPos(), PlayfieldType != PlayfieldMask.None ? Color.Yellow : Color.Lime);
		}

		/// <summary>
		/// Takes the body out of the collision manager and drops its links.
		/// </summary>
		public void Destroy()
		{
			Enabled = false;
			IsDestroyed = true;
			Unlink();
			foreach (RigidBody child in LinkedChildren)
			{
				if (child.LinkParent == this)
				{
					child.LinkParent = null;
				}
			}
			LinkedChildren.Clear();
		}

		internal void ClearPlayfieldCollision()
		{
			PlayfieldCollision = Vector2.Zero;
			PlayfieldCollisionType = PlayfieldMask.None;
			HasCollidedWithPlayfieldOnX = false;
			HasCollidedWithPlayfieldOnY = false;
			PushedAgainst = null;
		}

		internal void LinkTo(RigidBody parent)
		{
			if (LinkParent == parent)
			{
				return;
			}
			Unlink();
			LinkParent = parent;
			if (!parent.LinkedChildren.Contains(this))
			{
				parent.LinkedChildren.Add(this);
			}
		}

		internal void Unlink()
		{
			if (LinkParent != null)
			{
				LinkParent.LinkedChildren.Remove(this);
				LinkParent = null;
			}
		}
	}
}
