// Engine stand-in: LeaderboardManagerBase (shell; to be written from its callers).
namespace Paris.Engine.System.Leaderboards
{
	public class LeaderboardManagerBase
	{
	}
}
