using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// Tests that set up the game's singletons (GameInfo, SaveSystemBase, CheatManager,
	/// PlayerManager, LocManager ...) run one after another in this collection.
	/// </summary>
	[CollectionDefinition("Game")]
	public class GameCollection
	{
	}
}
