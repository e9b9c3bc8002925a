// Engine stand-in: PrioritySettings, the drawing layers of a scene and their render priorities.
namespace Paris
{
	/// <summary>
	/// The drawing layers, from back to front. A render priority is a layer's value plus the
	/// place in the layer (GameRenderPriority); it stays within 0..1, larger in front.
	/// </summary>
	public static class PrioritySettings
	{
		/// <summary>
		/// The space between two layers' render priorities.
		/// </summary>
		public const float LAYER_STEP = 1f / 16f;

		/// <summary>
		/// A drawing layer. Each meaning has one member; the other names the game uses for it are
		/// aliases. Neighbouring values (a layer plus or minus one) are the neighbouring layers.
		/// </summary>
		public enum Priority
		{
			Lowest = 0,
			Background = 1,
			BgDecoration1 = 2,
			BgDecoration2 = 3,
			BgDecoration3 = 4,
			/// <summary>
			/// Just over the stage, below the actors.
			/// </summary>
			Low = 5,
			/// <summary>
			/// The layer of the actors; the default.
			/// </summary>
			Neutral = 6,
			Player = 7,
			High = 8,
			Effects = 9,
			AlwaysFront = 10,
			Highest = 11,

			LOWEST = Lowest,
			BackgroundDetail7 = BgDecoration3,
			LOW = Low,
			AboveStage = Low,
			OverFloor = Low,
			MIDDLE_2 = Low,
			Normal = Neutral,
			Actor = Neutral,
			NME = Neutral,
			MIDDLE_4 = Neutral,
			BossVonGuu = Player,
			BreakableDebris = High,
			PickupFX = High,
			ADD = Effects,
			Primitives1 = Effects,
			AlwaysOnTop = AlwaysFront,
			OverAll = AlwaysFront,
			CameraTrailStart = AlwaysFront,
			KillShotDetails = AlwaysFront,
			HIGHEST = Highest,
			Extreme = Highest,
			PrimaryWorldMax = Highest,
		}

		/// <summary>
		/// The render priority of the back of a layer.
		/// </summary>
		public static float GetRenderPriority(Priority priority)
		{
			return (int)priority * LAYER_STEP;
		}
	}
}
