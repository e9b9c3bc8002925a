using Xunit;

namespace Paris.Tests
{
	public class ParisGameTests
	{
		[Fact]
		public void LauncherArgumentsGiveTheTickedFlags()
		{
			// The launcher passes its free text first, then -name for each ticked flag.
			string[] args = { "-testvariant=Foggy", "-cheat:SkipIntro", "-windowed", "-nosound", "-disablemousegrab" };

			ParamFlag flags = ParisGame.ParseParams(args);

			Assert.Equal(ParamFlag.Windowed | ParamFlag.NoSound | ParamFlag.DisableMouseGrab, flags);
		}
	}
}
