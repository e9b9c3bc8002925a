// Engine stand-in: GameRenderPriority, the place of an object within its drawing layer.
namespace Paris.Engine
{
	/// <summary>
	/// Where an object is drawn within its layer (PrioritySettings.Priority), from back to front.
	/// </summary>
	public static class GameRenderPriority
	{
		/// <summary>
		/// The space between two places within a layer; all of them fit in one layer step.
		/// </summary>
		public const float PLACE_STEP = 1f / 256f;

		/// <summary>
		/// A place within a layer. Each meaning has one member; the other names the game uses for
		/// it are aliases.
		/// </summary>
		public enum GamePriority
		{
			/// <summary>
			/// Just behind the default place.
			/// </summary>
			Minus1 = -1,
			/// <summary>
			/// The default place.
			/// </summary>
			None = 0,
			Background = 1,
			/// <summary>
			/// Behind the actors: props, doors, hazards.
			/// </summary>
			BehindActors = 2,
			Actor = 3,
			/// <summary>
			/// The first of the players' places; each player takes Player plus its sort index (0 to 4).
			/// </summary>
			Player = 4,
			Bullet = 9,
			FX = 10,
			Foreground = 11,

			BackBackground = Background,
			BACK = Background,
			LevelBack = Background,
			Ceiling = Background,
			BehindPlayer = BehindActors,
			MIDDLE_BACK = BehindActors,
			ProjectileBelow = BehindActors,
			BulletBG = BehindActors,
			Doors = BehindActors,
			PROPS = BehindActors,
			Object = BehindActors,
			Interactive = BehindActors,
			Hazard = BehindActors,
			World = BehindActors,
			Actor3 = Actor,
			Actors = Actor,
			Enemy = Actor,
			E = Actor,
			MID = Actor,
			MIDDLE = Actor,
			TWO = Actor,
			Five = Actor,
			e9 = Actor,
			SpecialSprites = Actor,
			BossLeoLeaScythe1 = Actor,
			Item = Actor,
			PICKUP = Actor,
			PLAYER = Player,
			PlayerRespawn = Player,
			EnemyBullet = Bullet,
			FriendlyBullet = Bullet,
			LargeFX = FX,
			LASER_EFFECT = FX,
			FOREGROUND = Foreground,
			ForeNormalHighest = Foreground,
			MoreForeground = Foreground,
			NEAR = Foreground,
			InFrontPlayers = Foreground,
			PlayerHUD = Foreground,
			MissionCutsceneMax = Foreground,
		}

		/// <summary>
		/// The first place of the players, to which a player adds its sort index.
		/// </summary>
		public const GamePriority Player = GamePriority.Player;

		/// <summary>
		/// The render priority of a place, to add to its layer's.
		/// </summary>
		public static float GetRenderPriority(GamePriority priority)
		{
			return (int)priority * PLACE_STEP;
		}
	}
}
