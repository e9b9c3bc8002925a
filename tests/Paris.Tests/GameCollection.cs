using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// Tests that set up the game's singletons (GameInfo, SaveSystemBase, CheatManager,
	/// PlayerManager, LocManager ...) run one after another in this collection, which also holds
	/// the game's own host for the tests that need a graphics device.
	/// </summary>
	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<GameHost>
	{
	}
}
