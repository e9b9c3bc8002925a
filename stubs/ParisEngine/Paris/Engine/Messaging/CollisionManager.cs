// Engine stand-in: CollisionManager, the physics of a scene: moves bodies, stops them on the playfield, casts rays.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;

namespace Paris.Engine.Messaging
{
	/// <summary>
	/// The bodies of the active game objects of a playfield (IObjectWithBodyComponent,
	/// IObjectWithMultipleBodyComponents) and what they meet. Update moves them, tells their
	/// owners of the bodies they overlap and deals the hits of attack boxes on vulnerability
	/// boxes. The queries (RayCast, IsRectCollidingWithPlayfield...) see the bodies as Update last
	/// gathered them, and an invalidated object or body as it is now.
	/// </summary>
	public class CollisionManager
	{
		private const float Epsilon = 0.001f;

		private readonly List<RigidBody> bodies = new List<RigidBody>();

		private readonly Dictionary<RigidBody, Vector3> startPositions = new Dictionary<RigidBody, Vector3>();

		public Playfield Playfield { get; private set; }

		public CollisionManager(Playfield playfield)
		{
			Playfield = playfield;
		}

		/// <summary>
		/// Moves every enabled body by its displacement, playfield bodies first, each carrying the
		/// bodies linked to it; stops each on the playfield of its CollideWithTiles, and links a
		/// body that lands on a playfield body that links what it collides with. Then calls
		/// OnCollision for each body on every body it overlaps and meets, DoDamage for each attack
		/// box on every vulnerability box it overlaps and hits (AttackBoxCollided when the hit is
		/// taken), and PostCollision for each body.
		/// </summary>
		public void Update(float deltaTime)
		{
			GatherBodies();
			startPositions.Clear();
			foreach (RigidBody body in bodies)
			{
				startPositions[body] = body.Position;
			}
			foreach (RigidBody body in bodies)
			{
				if (body.PlayfieldType != PlayfieldMask.None)
				{
					Step(body, deltaTime);
				}
			}
			foreach (RigidBody body in bodies)
			{
				if (body.PlayfieldType == PlayfieldMask.None)
				{
					Step(body, deltaTime);
				}
			}
			foreach (RigidBody body in bodies)
			{
				body.PreviousDisplacement = body.Position - startPositions[body];
			}
			RigidBody[] moved = bodies.ToArray();
			ReportOverlaps(moved);
			DealHits();
			foreach (RigidBody body in moved)
			{
				if (body.Owner != null && body.Enabled && !body.IsDestroyed)
				{
					body.Owner.PostCollision(body);
				}
			}
		}

		/// <summary>
		/// Reads again the bodies of an object whose bodies or boxes changed.
		/// </summary>
		public void InvalidateGameObject(GameObject2d gameObject)
		{
			if (gameObject == null)
			{
				return;
			}
			bodies.RemoveAll(b => b.Owner == gameObject);
			AddBodiesOf(gameObject);
		}

		/// <summary>
		/// Takes in a body whose kinds or state changed, or drops it once destroyed.
		/// </summary>
		public void InvalidateRigidBody(RigidBody body)
		{
			if (body == null)
			{
				return;
			}
			if (body.IsDestroyed)
			{
				bodies.Remove(body);
			}
			else if (!bodies.Contains(body))
			{
				bodies.Add(body);
			}
		}

		public bool RayCast(RayCastInfo ray, out Vector2 hitPosition)
		{
			RigidBody body;
			return RayCast(ray, out hitPosition, out body);
		}

		/// <summary>
		/// Casts the ray against the collision tiles and the bodies: true, the point where it
		/// stops and the body that stops it (null for a tile) on a hit; false and the end of the
		/// ray otherwise.
		/// </summary>
		public bool RayCast(RayCastInfo ray, out Vector2 hitPosition, out RigidBody body)
		{
			Vector2 delta = ray.End - ray.Start;
			float best = float.PositiveInfinity;
			body = null;
			float distance;
			Vector2 tileHit;
			if (!ray.IgnorePlayfieldTiles && Playfield.CollisionLayer.RayCast(ray, out tileHit, out distance))
			{
				best = distance;
			}
			foreach (RigidBody other in bodies)
			{
				if (!other.Enabled || other.IsDestroyed || other == ray.IgnoreBody)
				{
					continue;
				}
				bool asBody = (other.CollisionType & ray.CollisionMask) != CollisionMask.None;
				bool asPlayfield = !ray.IgnorePlayfieldBodies && (other.PlayfieldType & ray.TileMask) != PlayfieldMask.None;
				if (!asBody && !asPlayfield)
				{
					continue;
				}
				float enter;
				bool sideFace;
				bool inside;
				if (!IntersectSegment(ray.Start, delta, other.GetCollisionAtWorldPos(), out enter, out sideFace, out inside))
				{
					continue;
				}
				if (inside)
				{
					if (!ray.TestStartContainedByBody || !asBody)
					{
						continue;
					}
				}
				else if (!(asBody && ray.Tests(sideFace, delta)) && !(asPlayfield && ray.Stops(other.PlayfieldType, sideFace, delta)))
				{
					continue;
				}
				if (enter < best && (ray.BodyFilter == null || ray.BodyFilter(ray, other)))
				{
					best = enter;
					body = other;
				}
			}
			if (float.IsPositiveInfinity(best))
			{
				hitPosition = ray.End;
				return false;
			}
			hitPosition = ray.Start + delta * best;
			return true;
		}

		/// <summary>
		/// Whether a world rectangle overlaps playfield of the kinds: tiles, and playfield bodies
		/// unless ignoreBodies; one-way ones left out with ignoreFallThru. Overlap is the size of
		/// the first overlap found.
		/// </summary>
		public bool IsRectCollidingWithPlayfield(Rectangle rect, PlayfieldMask mask, bool ignoreFallThru, bool ignoreBodies, out Vector2 overlap)
		{
			overlap = Vector2.Zero;
			TileLayer layer = Playfield.CollisionLayer;
			Rectangle tiles = layer.GetTilesUnder(rect);
			for (int y = tiles.Top; y < tiles.Bottom; y++)
			{
				for (int x = tiles.Left; x < tiles.Right; x++)
				{
					PlayfieldMask kinds = layer.TileMap[y][x].Mask;
					if (Blocks(kinds, mask, ignoreFallThru))
					{
						overlap = SizeOf(Rectangle.Intersect(rect, layer.GetTileRect(x, y)));
						return true;
					}
				}
			}
			if (!ignoreBodies)
			{
				foreach (RigidBody other in bodies)
				{
					if (other.Enabled && !other.IsDestroyed && Blocks(other.PlayfieldType, mask, ignoreFallThru))
					{
						Rectangle otherRect = other.GetCollisionAtWorldPos();
						if (otherRect.Intersects(rect))
						{
							overlap = SizeOf(Rectangle.Intersect(rect, otherRect));
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Whether a body of the contact kinds touches a zone, or comes within distance of it.
		/// Bodies of the zone's own kinds, its own body among them, do not count.
		/// </summary>
		public bool IsContactedByAny(Rectangle zone, CollisionMask zoneType, CollisionMask contactTypes, float distance)
		{
			int margin = (int)global::System.Math.Ceiling(distance);
			zone.Inflate(margin, margin);
			foreach (RigidBody other in bodies)
			{
				if (other.Enabled && !other.IsDestroyed
					&& (other.CollisionType & contactTypes) != CollisionMask.None
					&& (other.CollisionType & zoneType) == CollisionMask.None
					&& other.GetCollisionAtWorldPos().Intersects(zone))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Whether a world rectangle overlaps tiles of the playfield kinds, or another body of the
		/// body kinds or of the playfield kinds. A body with exactly this rectangle is taken for
		/// the caller's own.
		/// </summary>
		public bool IsObstructingAny(Rectangle rect, CollisionMask bodyTypes, PlayfieldMask playfieldTypes)
		{
			if (Playfield.CollisionLayer.HasCollidableTileOfType(playfieldTypes, rect))
			{
				return true;
			}
			foreach (RigidBody other in bodies)
			{
				if (!other.Enabled || other.IsDestroyed)
				{
					continue;
				}
				if ((other.CollisionType & bodyTypes) == CollisionMask.None && (other.PlayfieldType & playfieldTypes) == PlayfieldMask.None)
				{
					continue;
				}
				Rectangle otherRect = other.GetCollisionAtWorldPos();
				if (otherRect != rect && otherRect.Intersects(rect))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// How far box A, at posA, must move along X to leave box B, at posB: positive to the
		/// right, negative to the left, 0 when they do not overlap on X.
		/// </summary>
		public float GetHorizontalIntersectionDepth(Vector3 posA, Rectangle rectA, Vector3 posB, Rectangle rectB)
		{
			return IntersectionDepth(rectA.X + (int)posA.X, rectA.Width, rectB.X + (int)posB.X, rectB.Width);
		}

		/// <summary>
		/// How far box A, at posA, must move along Y to leave box B, at posB: positive downward,
		/// negative upward, 0 when they do not overlap on Y.
		/// </summary>
		public float GetVerticalIntersectionDepth(Vector3 posA, Rectangle rectA, Vector3 posB, Rectangle rectB)
		{
			return IntersectionDepth(rectA.Y + (int)posA.Y, rectA.Height, rectB.Y + (int)posB.Y, rectB.Height);
		}

		private static float IntersectionDepth(float startA, float sizeA, float startB, float sizeB)
		{
			float distance = (startA + sizeA / 2f) - (startB + sizeB / 2f);
			float minDistance = (sizeA + sizeB) / 2f;
			if (global::System.Math.Abs(distance) >= minDistance)
			{
				return 0f;
			}
			return distance > 0f ? minDistance - distance : -minDistance - distance;
		}

		private void ReportOverlaps(RigidBody[] current)
		{
			foreach (RigidBody body in current)
			{
				foreach (RigidBody other in current)
				{
					if (!body.Enabled || body.IsDestroyed || body.Owner == null)
					{
						break;
					}
					if (other == body || !other.Enabled || other.IsDestroyed || other.Owner == body.Owner
						|| (body.CollideWith & other.CollisionType) == CollisionMask.None)
					{
						continue;
					}
					if (body.GetCollisionAtWorldPos().Intersects(other.GetCollisionAtWorldPos()))
					{
						body.Owner.OnCollision(body, other);
					}
				}
			}
		}

		/// <summary>
		/// Each attacker hits each other object once a frame, with the first of its attack boxes
		/// (the main one, then those of its other bodies) that overlaps one of the other's
		/// vulnerability boxes, when the attack type and the vulnerability type share a bit.
		/// </summary>
		private void DealHits()
		{
			List<GameObject2d> objects = GetActiveObjects();
			List<Hitter> attackers = new List<Hitter>();
			List<Hitter> victims = new List<Hitter>();
			foreach (GameObject2d gameObject in objects)
			{
				Hitter attacker = new Hitter(gameObject, gameObject.GetAttackBoxType(), true);
				if (attacker.Types != CollisionMask.None)
				{
					attacker.Add(gameObject.GetAttackBox(), gameObject.GetAttackBoxDamageInfo());
					for (int i = 1; i < CountBodies(gameObject); i++)
					{
						attacker.Add(gameObject.GetSecondaryAttackBox(i), gameObject.GetSecondaryAttackBoxDamageInfo(i));
					}
					if (attacker.Boxes.Count > 0)
					{
						attackers.Add(attacker);
					}
				}
				Hitter victim = new Hitter(gameObject, gameObject.GetVulnerabilityType(), false);
				if (victim.Types != CollisionMask.None)
				{
					victim.Add(gameObject.GetVulnerabilityBox(), null);
					for (int i = 1; i < CountBodies(gameObject); i++)
					{
						victim.Add(gameObject.GetSecondaryVulnerabilityBox(i), null);
					}
					if (victim.Boxes.Count > 0)
					{
						victims.Add(victim);
					}
				}
			}
			foreach (Hitter attacker in attackers)
			{
				foreach (Hitter victim in victims)
				{
					if (victim.Object == attacker.Object || (attacker.Types & victim.Types) == CollisionMask.None)
					{
						continue;
					}
					DamageInfo damage;
					if (attacker.Hits(victim, out damage))
					{
						attacker.Object.SendMessage(attacker.Object, GameObject2d.MESSAGE_DOING_DAMAGE, new DamageExtraInfo(damage, victim.Object));
						if (victim.Object.DoDamage(attacker.Object, damage))
						{
							attacker.Object.AttackBoxCollided(victim.Object);
						}
					}
				}
			}
		}

		/// <summary>
		/// The boxes of an object taken for attacks or for vulnerability, and their kinds.
		/// </summary>
		private class Hitter
		{
			public readonly GameObject2d Object;

			public readonly CollisionMask Types;

			public readonly List<Rectangle> Boxes = new List<Rectangle>();

			public readonly List<DamageInfo> Damages = new List<DamageInfo>();

			private readonly bool attacks;

			public Hitter(GameObject2d gameObject, CollisionMask types, bool attacks)
			{
				Object = gameObject;
				Types = types;
				this.attacks = attacks;
			}

			/// <summary>
			/// Keeps a box unless it is empty, or an attack box with no damage to deal.
			/// </summary>
			public void Add(Rectangle box, DamageInfo damage)
			{
				if (box.Width > 0 && box.Height > 0 && (!attacks || damage != null))
				{
					Boxes.Add(box);
					Damages.Add(damage);
				}
			}

			public bool Hits(Hitter victim, out DamageInfo damage)
			{
				for (int i = 0; i < Boxes.Count; i++)
				{
					foreach (Rectangle box in victim.Boxes)
					{
						if (Boxes[i].Intersects(box))
						{
							damage = Damages[i];
							return true;
						}
					}
				}
				damage = null;
				return false;
			}
		}

		private static int CountBodies(GameObject2d gameObject)
		{
			IObjectWithMultipleBodyComponents multiple = gameObject as IObjectWithMultipleBodyComponents;
			return multiple != null && multiple.BodyComponents != null ? multiple.BodyComponents.Count : 1;
		}

		/// <summary>
		/// The objects of the playfield that are active and not back in their pool.
		/// </summary>
		private List<GameObject2d> GetActiveObjects()
		{
			List<GameObject2d> objects = new List<GameObject2d>();
			foreach (GameObjectLayer.GameObjectData data in Playfield.GOLayer.GameObjects.ToArray())
			{
				GameObject2d gameObject = data.gameObject;
				if (gameObject != null && gameObject.Active && !gameObject.Disposed)
				{
					objects.Add(gameObject);
				}
			}
			return objects;
		}

		private void GatherBodies()
		{
			bodies.Clear();
			foreach (GameObject2d gameObject in GetActiveObjects())
			{
				AddBodiesOf(gameObject);
			}
		}

		private void AddBodiesOf(GameObject2d gameObject)
		{
			IObjectWithMultipleBodyComponents multiple = gameObject as IObjectWithMultipleBodyComponents;
			if (multiple != null && multiple.BodyComponents != null)
			{
				foreach (RigidBody body in multiple.BodyComponents)
				{
					AddBody(body);
				}
			}
			IObjectWithBodyComponent single = gameObject as IObjectWithBodyComponent;
			if (single != null)
			{
				AddBody(single.BodyComponent);
			}
		}

		private void AddBody(RigidBody body)
		{
			if (body != null && !body.IsDestroyed && !bodies.Contains(body))
			{
				bodies.Add(body);
			}
		}

		private void Step(RigidBody body, float deltaTime)
		{
			if (!body.Enabled || body.IsDestroyed)
			{
				return;
			}
			Vector3 start = body.Position;
			body.ClearPlayfieldCollision();
			body.Displacement.Tick(deltaTime);
			Vector3 move = body.Position - start;
			body.Position = start;
			if (body.Displacement.Enabled)
			{
				RigidBody landedOn = null;
				MoveX(body, move.X);
				MoveY(body, move.Y, ref landedOn);
				body.Position += new Vector3(0f, 0f, move.Z);
				UpdateLink(body, landedOn);
			}
			Vector3 carried = body.Position - start;
			if (carried != Vector3.Zero)
			{
				foreach (RigidBody child in body.LinkedChildren)
				{
					if (child.Enabled && !child.IsDestroyed)
					{
						child.Position += carried;
					}
				}
			}
		}

		private void MoveX(RigidBody body, float dx)
		{
			if (dx == 0f)
			{
				return;
			}
			float left = body.Position.X + body.CollisionRect.Left;
			float right = body.Position.X + body.CollisionRect.Right;
			float top = body.Position.Y + body.CollisionRect.Top;
			float bottom = body.Position.Y + body.CollisionRect.Bottom;
			float allowed = dx;
			PlayfieldMask stoppedBy = PlayfieldMask.None;
			RigidBody pushedAgainst = null;
			if (body.CollideWithTiles != PlayfieldMask.None)
			{
				TileLayer layer = Playfield.CollisionLayer;
				int scale = layer.TileScale;
				int firstRow = FloorToInt(top / scale);
				int lastRow = FloorToInt((bottom - Epsilon) / scale);
				int firstColumn = FloorToInt((dx > 0f ? right : left + dx) / scale);
				int lastColumn = FloorToInt((dx > 0f ? right + dx : left) / scale);
				for (int y = global::System.Math.Max(firstRow, 0); y <= lastRow && y < layer.Height; y++)
				{
					for (int x = global::System.Math.Max(firstColumn, 0); x <= lastColumn && x < layer.Width; x++)
					{
						PlayfieldMask kinds = layer.TileMap[y][x].Mask;
						if (!Blocks(kinds, body.CollideWithTiles, true))
						{
							continue;
						}
						float distance = dx > 0f ? x * scale - right : (x + 1) * scale - left;
						if (dx > 0f ? distance >= -Epsilon && distance < allowed : distance <= Epsilon && distance > allowed)
						{
							allowed = distance;
							stoppedBy = kinds;
							pushedAgainst = null;
						}
					}
				}
				foreach (RigidBody other in bodies)
				{
					if (!IsPlayfieldFor(other, body) || !Blocks(other.PlayfieldType, body.CollideWithTiles, true))
					{
						continue;
					}
					float otherLeft = other.Position.X + other.CollisionRect.Left;
					float otherTop = other.Position.Y + other.CollisionRect.Top;
					if (otherTop + other.CollisionRect.Height <= top + Epsilon || otherTop >= bottom - Epsilon)
					{
						continue;
					}
					float distance = dx > 0f ? otherLeft - right : otherLeft + other.CollisionRect.Width - left;
					if (dx > 0f ? distance >= -Epsilon && distance < allowed : distance <= Epsilon && distance > allowed)
					{
						allowed = distance;
						stoppedBy = other.PlayfieldType;
						pushedAgainst = other;
					}
				}
			}
			if (stoppedBy != PlayfieldMask.None)
			{
				body.HasCollidedWithPlayfieldOnX = true;
				body.PlayfieldCollision = new Vector2(-global::System.Math.Sign(dx), body.PlayfieldCollision.Y);
				body.PlayfieldCollisionType |= stoppedBy;
				body.PushedAgainst = pushedAgainst;
				body.Displacement.Speed = new Vector3(0f, body.Displacement.Speed.Y, body.Displacement.Speed.Z);
				dx = allowed;
			}
			body.Position += new Vector3(dx, 0f, 0f);
		}

		private void MoveY(RigidBody body, float dy, ref RigidBody landedOn)
		{
			if (dy == 0f)
			{
				return;
			}
			float left = body.Position.X + body.CollisionRect.Left;
			float right = body.Position.X + body.CollisionRect.Right;
			float top = body.Position.Y + body.CollisionRect.Top;
			float bottom = body.Position.Y + body.CollisionRect.Bottom;
			float allowed = dy;
			PlayfieldMask stoppedBy = PlayfieldMask.None;
			RigidBody stoppedOn = null;
			bool oneWayBlocks = dy > 0f && !body.FallThru;
			if (body.CollideWithTiles != PlayfieldMask.None)
			{
				TileLayer layer = Playfield.CollisionLayer;
				int scale = layer.TileScale;
				int firstColumn = FloorToInt(left / scale);
				int lastColumn = FloorToInt((right - Epsilon) / scale);
				int firstRow = FloorToInt((dy > 0f ? bottom : top + dy) / scale);
				int lastRow = FloorToInt((dy > 0f ? bottom + dy : top) / scale);
				for (int y = global::System.Math.Max(firstRow, 0); y <= lastRow && y < layer.Height; y++)
				{
					for (int x = global::System.Math.Max(firstColumn, 0); x <= lastColumn && x < layer.Width; x++)
					{
						PlayfieldMask kinds = layer.TileMap[y][x].Mask;
						if (!Blocks(kinds, body.CollideWithTiles, !oneWayBlocks))
						{
							continue;
						}
						float distance = dy > 0f ? y * scale - bottom : (y + 1) * scale - top;
						if (dy > 0f ? distance >= -Epsilon && distance < allowed : distance <= Epsilon && distance > allowed)
						{
							allowed = distance;
							stoppedBy = kinds;
							stoppedOn = null;
						}
					}
				}
				foreach (RigidBody other in bodies)
				{
					if (!IsPlayfieldFor(other, body) || !Blocks(other.PlayfieldType, body.CollideWithTiles, !oneWayBlocks))
					{
						continue;
					}
					float otherLeft = other.Position.X + other.CollisionRect.Left;
					float otherTop = other.Position.Y + other.CollisionRect.Top;
					if (otherLeft + other.CollisionRect.Width <= left + Epsilon || otherLeft >= right - Epsilon)
					{
						continue;
					}
					float distance = dy > 0f ? otherTop - bottom : otherTop + other.CollisionRect.Height - top;
					if (dy > 0f ? distance >= -Epsilon && distance < allowed : distance <= Epsilon && distance > allowed)
					{
						allowed = distance;
						stoppedBy = other.PlayfieldType;
						stoppedOn = other;
					}
				}
			}
			if (stoppedBy != PlayfieldMask.None)
			{
				body.HasCollidedWithPlayfieldOnY = true;
				body.PlayfieldCollision = new Vector2(body.PlayfieldCollision.X, -global::System.Math.Sign(dy));
				body.PlayfieldCollisionType |= stoppedBy;
				body.Displacement.Speed = new Vector3(body.Displacement.Speed.X, 0f, body.Displacement.Speed.Z);
				if (dy > 0f)
				{
					landedOn = stoppedOn;
				}
				dy = allowed;
			}
			body.Position += new Vector3(0f, dy, 0f);
		}

		private static void UpdateLink(RigidBody body, RigidBody landedOn)
		{
			if (landedOn != null && landedOn.LinkWithCollidedObjects && !body.LinkIgnore)
			{
				body.LinkTo(landedOn);
			}
			else if (body.LinkParent != null && !body.LinkIsPermanent && landedOn != body.LinkParent)
			{
				body.Unlink();
			}
		}

		/// <summary>
		/// Whether another body acts as playfield for this one: an enabled playfield body of
		/// another owner that this body does not carry.
		/// </summary>
		private static bool IsPlayfieldFor(RigidBody other, RigidBody body)
		{
			return other != body && other.Enabled && !other.IsDestroyed
				&& other.PlayfieldType != PlayfieldMask.None
				&& (other.Owner == null || other.Owner != body.Owner)
				&& other.LinkParent != body;
		}

		/// <summary>
		/// Whether playfield of these kinds stops a body that collides with the mask; with
		/// skipOneWay set, one-way playfield does not.
		/// </summary>
		private static bool Blocks(PlayfieldMask kinds, PlayfieldMask mask, bool skipOneWay)
		{
			if ((kinds & mask) == PlayfieldMask.None)
			{
				return false;
			}
			return !skipOneWay || (kinds & PlayfieldMask.JumpThru) == PlayfieldMask.None;
		}

		/// <summary>
		/// Where a segment from start along delta enters a box, as a fraction of delta, and
		/// whether through a side face; inside when it starts in the box.
		/// </summary>
		private static bool IntersectSegment(Vector2 start, Vector2 delta, Rectangle rect, out float enter, out bool sideFace, out bool inside)
		{
			enter = 0f;
			sideFace = false;
			inside = false;
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return false;
			}
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			bool minIsSide = false;
			if (!Slab(start.X, delta.X, rect.Left, rect.Right, ref tMin, ref tMax, true, ref minIsSide)
				|| !Slab(start.Y, delta.Y, rect.Top, rect.Bottom, ref tMin, ref tMax, false, ref minIsSide))
			{
				return false;
			}
			if (tMax < 0f || tMin > 1f || tMax < tMin)
			{
				return false;
			}
			if (tMin < 0f)
			{
				inside = true;
				enter = 0f;
				return true;
			}
			enter = tMin;
			sideFace = minIsSide;
			return true;
		}

		private static bool Slab(float start, float delta, float low, float high, ref float tMin, ref float tMax, bool side, ref bool minIsSide)
		{
			if (delta == 0f)
			{
				return start >= low && start < high;
			}
			float t1 = (low - start) / delta;
			float t2 = (high - start) / delta;
			if (t1 > t2)
			{
				float swap = t1;
				t1 = t2;
				t2 = swap;
			}
			if (t1 > tMin)
			{
				tMin = t1;
				minIsSide = side;
			}
			if (t2 < tMax)
			{
				tMax = t2;
			}
			return true;
		}

		private static int FloorToInt(float value)
		{
			return (int)global::System.Math.Floor(value);
		}

		private static Vector2 SizeOf(Rectangle rect)
		{
			return new Vector2(rect.Width, rect.Height);
		}
	}
}
