// Engine stand-in: LeaderboardBase (shell; to be written from its callers).
namespace Paris.Engine.System.Leaderboards
{
	public class LeaderboardBase
	{
	}
}
