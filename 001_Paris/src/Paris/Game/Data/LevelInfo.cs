using Paris.Engine.Scene;

namespace Paris.Game.Data
{
	/// <summary>
	/// One level (room) the generator can place: its scene path, its type, the exits it opens and
	/// the environments it fits in. The level lists hold no names, so a level is known by its
	/// position in the list.
	/// </summary>
	public class LevelInfo
	{
		public LevelInfo()
		{
			Path = string.Empty;
		}

		public LevelInfo(string path, LevelType levelType, DirectionFlags availableDirections, EnvironmentTypeFlags availableEnvironments)
		{
			Path = path;
			LevelType = levelType;
			AvailableDirections = availableDirections;
			AvailableEnvironments = availableEnvironments;
		}

		/// <summary>
		/// Scene path of the level, under the level scene folder.
		/// </summary>
		public string Path { get; set; }

		public LevelType LevelType { get; set; }

		public DirectionFlags AvailableDirections { get; set; }

		public EnvironmentTypeFlags AvailableEnvironments { get; set; }
	}
}
