using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	public class CreditsDataTests
	{
		[Fact]
		public void EveryCreditsHeadingHasNamesSoTheRollMovesPastIt()
		{
			// The roll only moves down by names; a heading with none would overlap the next one.
			Assert.NotEmpty(CreditsData.TEAM);
			Assert.All(CreditsData.TEAM, info =>
			{
				Assert.StartsWith("creditsCategory", info.CategoryName.ToString());
				Assert.NotEmpty(info.Names);
				Assert.All(info.Names, name => Assert.False(string.IsNullOrWhiteSpace(name)));
			});
		}
	}
}
