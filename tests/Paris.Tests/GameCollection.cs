using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The test classes that touch the game's singletons (GameInfo, the save system, the cheats,
	/// the leaderboards, the players) run one after another.
	/// </summary>
	[CollectionDefinition("Game")]
	public class GameCollection
	{
	}
}
