// Engine stand-in: PlayfieldMask, the kinds of playfield: collision tiles and bodies that act as tiles.
namespace Paris.Engine.Physic
{
	/// <summary>
	/// One bit per kind of playfield. A tile or a playfield body (RigidBody.PlayfieldType) of these
	/// kinds blocks a body whose CollideWithTiles shares a bit with it; a JumpThru tile or body
	/// blocks only from above. The composite names (Solid, Player, PlayfieldForEnemy...) are the
	/// usual sets of kinds; every other spelling is an alias of one bit.
	/// </summary>
	[global::System.Flags]
	public enum PlayfieldMask
	{
		None = 0,

		/// <summary>
		/// Walls and floors, solid from every side.
		/// </summary>
		Wall = 1 << 0,

		/// <summary>
		/// One-way platforms: solid from above only, and a body with FallThru set drops through.
		/// </summary>
		JumpThru = 1 << 1,

		/// <summary>
		/// Half-height and sloped tiles.
		/// </summary>
		HalfPlayfield = 1 << 2,

		/// <summary>
		/// Breakable tiles and loose objects.
		/// </summary>
		Destructible = 1 << 3,

		/// <summary>
		/// Tiles that stop a ray but that a hook does not hold on.
		/// </summary>
		Passable = 1 << 4,

		/// <summary>
		/// Barriers that only enemies meet.
		/// </summary>
		Enemy = 1 << 5,

		/// <summary>
		/// Invisible walls that only players meet.
		/// </summary>
		Invisible = 1 << 6,

		/// <summary>
		/// Playfield that cuts a hook.
		/// </summary>
		HookCutter = 1 << 7,

		Hook = 1 << 8,

		/// <summary>
		/// Zones that react to a touch without blocking.
		/// </summary>
		TRIGGER = 1 << 9,

		GOAL = 1 << 10,

		Hole = 1 << 11,

		Background = 1 << 12,

		Foreground = 1 << 13,

		/// <summary>
		/// Solid playfield bodies: platforms, boxes, shops.
		/// </summary>
		Normal = 1 << 14,

		/// <summary>
		/// Walls and solid playfield bodies.
		/// </summary>
		Playfield = Wall | Normal,

		NONE = None,
		Mask_0 = None,
		MASK_NONE = None,
		NoMask = None,

		WALL = Wall,
		Wall1 = Wall,
		GroundFloating = Wall,
		FLOOR = Wall,

		solid = Normal,
		Box = Normal,
		PlatformSolid = Normal,

		Block = Playfield,
		Geometry = Playfield,
		Static = Playfield,
		Type1 = Playfield,
		CollisionLayer = Playfield,
		IntelligentCollision = Playfield,
		Level = Playfield,
		Obstructs = Playfield,
		Ground = Playfield,
		Walkable = Playfield,
		WalkableBlock = Playfield,
		LayerCollision = Playfield,
		Middle = Playfield,
		Mask_4 = Playfield,

		FallThrough = JumpThru,
		Platform = JumpThru,
		PLATFORM = JumpThru,
		SurfaceRail = JumpThru,
		Up = JumpThru,
		TopPlayfield = JumpThru,
		LayerCollisionAbove = JumpThru,

		SlopeRightHigh = HalfPlayfield,

		Breakable = Destructible,
		LooseObject = Destructible,
		Object = Destructible,

		SemiPassable = Passable,

		E_MASK_ENEMY = Enemy,
		Combat = Enemy,
		Barrier = Enemy,
		Towerable = Enemy,
		Traversable = Enemy,
		Mask3 = Enemy,
		PropWall = Enemy,
		WALL_TOP = Enemy,

		ObjectWall = Invisible,
		WALL_SIDE = Invisible,

		boostPad = TRIGGER,

		LOWERBACKGROUND = Background,
		ABOVESKYHEAVENSPHERE = Foreground,

		/// <summary>
		/// Walls, solid playfield bodies and one-way platforms.
		/// </summary>
		Solid = Playfield | JumpThru,
		Mask_Floor = Solid,
		Default = Solid,

		/// <summary>
		/// What blocks a player.
		/// </summary>
		Player = Playfield | JumpThru | Invisible,

		/// <summary>
		/// What blocks an enemy.
		/// </summary>
		PlayfieldForEnemy = Playfield | JumpThru | Enemy,

		/// <summary>
		/// What blocks a player, one-way platforms left out.
		/// </summary>
		PlayfieldForPlayerFocused = Playfield | Invisible,

		ALL = Playfield | JumpThru | HalfPlayfield | Destructible | Passable | Enemy | Invisible | HookCutter | Hook | TRIGGER | GOAL | Hole | Background | Foreground,
		E_MASK_ALL_WITH_TILEBASED = ALL,
		ObstructsAll = ALL,
	}
}
