// Engine stand-in: AchievementManager (shell; to be written from its callers).
namespace Paris.Engine.System.Leaderboards
{
	public class AchievementManager
	{
	}
}
