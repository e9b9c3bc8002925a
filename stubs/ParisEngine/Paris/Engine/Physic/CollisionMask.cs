// Engine stand-in: CollisionMask, the kinds of bodies and boxes that meet each other.
namespace Paris.Engine.Physic
{
	/// <summary>
	/// One bit per kind. A body is of the kinds in its CollisionType and meets the bodies whose
	/// CollisionType shares a bit with its CollideWith; an attack box hits a vulnerability box when
	/// the attack type and the vulnerability type share a bit, so an attack names the kinds it
	/// hurts. Every other spelling the game uses is an alias of one of these bits.
	/// </summary>
	[global::System.Flags]
	public enum CollisionMask
	{
		None = 0,

		/// <summary>
		/// Players, and what hurts players.
		/// </summary>
		Player = 1 << 0,

		/// <summary>
		/// Enemies and other targets of the player's attacks.
		/// </summary>
		Enemy = 1 << 1,

		/// <summary>
		/// Projectiles, as bodies and as targets.
		/// </summary>
		Projectile = 1 << 2,

		/// <summary>
		/// The hook shot.
		/// </summary>
		Hook = 1 << 3,

		/// <summary>
		/// What the hook latches onto.
		/// </summary>
		Hookable = 1 << 4,

		/// <summary>
		/// Platforms and scenario objects that things stand on.
		/// </summary>
		Platform = 1 << 5,

		/// <summary>
		/// Hook rings.
		/// </summary>
		Ring = 1 << 6,

		/// <summary>
		/// Spiked parts of platforms.
		/// </summary>
		Spikes = 1 << 7,

		/// <summary>
		/// Static solid objects and the level.
		/// </summary>
		Solid = 1 << 8,

		/// <summary>
		/// Pickups.
		/// </summary>
		Pickup = 1 << 9,

		/// <summary>
		/// Breakable decorations and blocks.
		/// </summary>
		Decorations = 1 << 10,

		/// <summary>
		/// Trigger zones.
		/// </summary>
		TriggerBox = 1 << 11,

		/// <summary>
		/// Zones and objects a player interacts with.
		/// </summary>
		Interactable = 1 << 12,

		Shield = 1 << 13,

		/// <summary>
		/// Projectiles that a weapon deflects.
		/// </summary>
		WeaponDeflect = 1 << 14,

		Hazard = 1 << 15,

		/// <summary>
		/// Attack bodies: weapons, clouds, mines.
		/// </summary>
		AttackBox = 1 << 16,

		Ladder = 1 << 17,

		Rail = 1 << 18,

		/// <summary>
		/// Bodies that others push.
		/// </summary>
		Pushable = 1 << 19,

		NONE = None,
		Null = None,
		Nothing = None,
		E_GROUP_NULL = None,

		Player1 = Player,
		PLAYER = Player,
		Heroes = Player,
		PlayerCollider = Player,
		E_GROUP_PLAYER_COLLISION = Player,
		Enemy1 = Player,
		EnemyAttack = Player,
		EnemyProjectiles = Player,
		E_GROUP_FOE_ATTACK = Player,
		Foe = Player,
		Attack = Player,
		AttackPlayerLayer = Player,
		CM_9 = Player,
		Damage = Player,
		ATTACK_BOX_DAMAGE = Player,
		ObjectCollider = Player,

		ENEMY = Enemy,
		Enemies = Enemy,
		Enemy2 = Enemy,
		NormalEnemy = Enemy,
		MASK_MONSTER = Enemy,
		E_GROUP_FOE_COLLISION = Enemy,
		EnemyCollider = Enemy,
		Type131a = Enemy,
		Actor = Enemy,
		Target = Enemy,
		Vulnerability = Enemy,
		VulnerableEnemy2 = Enemy,
		VulnerableNormal = Enemy,
		ActorAttackbox = Enemy,
		HitBox = Enemy,
		PlayerAttack = Enemy,
		PlayerProjectiles = Enemy,
		MeleeAttackBoxPlayerMask = Enemy,
		HitsNme = Enemy,
		ApplicableAttackBox = Enemy,
		ApplicableHurtBox = Enemy,

		Projectiles = Projectile,
		MASK_PROJECTILE = Projectile,
		Special3 = Projectile,

		HOOK = Hook,
		Attackable = Hook,
		Swing = Hook,

		Climbable = Hookable,
		HookTarget = Hookable,
		ATTACK_BOX_HOOKABLE = Hookable,
		Grabber = Hookable,

		PLATFORM = Platform,
		Environment = Platform,
		VulnerablePlatform = Platform,
		Object_ScenarioObject = Platform,
		ActorBody = Platform,

		Playfield = Solid,
		World = Solid,
		Ground = Solid,
		Terrain = Solid,
		StaticWorld = Solid,
		Level = Solid,
		LevelObstacle = Solid,
		Static = Solid,
		Obstacle = Solid,
		OBSTACLE = Solid,
		TileLayerCollisionMask = Solid,
		Blocked = Solid,
		Normal = Solid,
		CM_8 = Solid,
		GenericSolid = Solid,
		Persistent1 = Solid,
		MovablePersistent = Solid,
		DetectCollisionWith = Solid,
		Objects = Solid,
		Friendly = Solid,
		NoTriggerbox = Solid,

		Pickups = Pickup,

		DAMAGE = Decorations,
		Destructible = Decorations,
		DamageBox = Decorations,
		ApplicableHurtBlock = Decorations,

		CollisionBox = Interactable,
		InteractionRegion = Interactable,
		Neutral = Interactable,
		Item = Interactable,

		Spell = Shield,

		HurtTarget = Hazard,
		BodyDamaging = Hazard,
		Crusher = Hazard,

		PlayerAttackBox = AttackBox,
		E_GROUP_PLAYER_ATTACK = AttackBox,
		MASK_PLAYER_ATTACK = AttackBox,

		Enemy3 = Pushable,
		pushableEnemy = Pushable,
	}
}
