using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The test classes that set the game's singletons (the context manager, GameInfo, the active
	/// scene, the pool manager...) run one at a time.
	/// </summary>
	[CollectionDefinition("Game")]
	public class GameCollection
	{
	}
}
