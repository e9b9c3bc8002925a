using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Game;
using Xunit;

namespace Paris.Tests
{
	[Collection("Game")]
	public class LogoScreenTests
	{
		[Fact]
		public void LogoStaysUntilItsTimeIsUpWhenNobodyPressesAnything()
		{
			GameContextManager manager = new GameContextManager(null);
			manager.Init();
			AudioManager.Singleton.NoSound = true;
			LogoScreen logo = new LogoScreen();
			logo.Init();

			for (int i = 0; i < 49; i++)
			{
				logo.Tick(0.1f);
			}

			// No input, so nothing asks for the next screen before the 5 s are over.
			Assert.False(manager.Loading);
		}
	}
}
