// Engine stand-in: RayCastInfo, a segment cast through the playfield and its bodies, and what stops it.
using Microsoft.Xna.Framework;

namespace Paris.Engine.Physic
{
	/// <summary>
	/// A ray from Start to End. It stops on tiles and playfield bodies of its TileMask, and on
	/// bodies whose CollisionType shares a bit with its CollisionMask, when it meets them in a
	/// direction of its TestMask and BodyFilter, if set, accepts the body.
	/// </summary>
	public class RayCastInfo
	{
		/// <summary>
		/// Decides whether a body the ray meets stops it.
		/// </summary>
		public delegate bool FilterPredicate(RayCastInfo ray, RigidBody body);

		public Vector2 Start { get; set; }

		public Vector2 End { get; set; }

		public DirectionTests TestMask { get; set; }

		public PlayfieldMask TileMask { get; set; }

		public CollisionMask CollisionMask { get; set; }

		/// <summary>
		/// One-way tiles and bodies do not stop the ray.
		/// </summary>
		public bool IgnoreFallThru { get; set; }

		/// <summary>
		/// Bodies acting as playfield do not stop the ray.
		/// </summary>
		public bool IgnorePlayfieldBodies { get; set; }

		/// <summary>
		/// Tiles do not stop the ray.
		/// </summary>
		public bool IgnorePlayfieldTiles { get; set; }

		/// <summary>
		/// A body the ray passes through, usually the caster's own.
		/// </summary>
		public RigidBody IgnoreBody { get; set; }

		/// <summary>
		/// A body the ray starts in stops it at its start.
		/// </summary>
		public bool TestStartContainedByBody { get; set; }

		public FilterPredicate BodyFilter { get; set; }

		/// <summary>
		/// Anything the caster wants BodyFilter to see.
		/// </summary>
		public object Userdata { get; set; }

		public RayCastInfo(Vector2 start, Vector2 end, DirectionTests testMask, PlayfieldMask tileMask, CollisionMask collisionMask)
		{
			Start = start;
			End = end;
			TestMask = testMask;
			TileMask = tileMask;
			CollisionMask = collisionMask;
		}

		public RayCastInfo(Vector2 start, Vector2 end, PlayfieldMask tileMask, CollisionMask collisionMask)
			: this(start, end, DirectionTests.All, tileMask, collisionMask)
		{
		}

		/// <summary>
		/// Whether the ray, travelling along direction, stops on playfield of these kinds when it
		/// enters it through a side face (sideFace) or through its top or bottom.
		/// </summary>
		internal bool Stops(PlayfieldMask kinds, bool sideFace, Vector2 direction)
		{
			if ((kinds & TileMask) == PlayfieldMask.None)
			{
				return false;
			}
			if ((kinds & PlayfieldMask.JumpThru) != PlayfieldMask.None && (IgnoreFallThru || sideFace || direction.Y <= 0f))
			{
				return false;
			}
			return Tests(sideFace, direction);
		}

		/// <summary>
		/// Whether the TestMask tests a face entered through its side (sideFace) or through its
		/// top or bottom, by a ray travelling along direction.
		/// </summary>
		internal bool Tests(bool sideFace, Vector2 direction)
		{
			DirectionTests tests;
			if (sideFace)
			{
				tests = direction.X > 0f ? DirectionTests.Right : DirectionTests.Left;
			}
			else
			{
				tests = direction.Y > 0f ? DirectionTests.Down : DirectionTests.Up;
			}
			if (direction.X != 0f && direction.Y != 0f)
			{
				if (direction.Y > 0f)
				{
					tests |= direction.X > 0f ? DirectionTests.BelowRight : DirectionTests.BelowLeft;
				}
				else
				{
					tests |= direction.X > 0f ? DirectionTests.AboveRight : DirectionTests.AboveLeft;
				}
			}
			return (TestMask & tests) != DirectionTests.None;
		}
	}
}
