// Engine stand-in: StatsManagerBase, the player stats, counted in the player's save.
using Paris.Engine.Save;

namespace Paris.Engine.System.Networking
{
	/// <summary>
	/// A stat is counted in the save it belongs to and is written and read with that save.
	/// </summary>
	public class StatsManagerBase
	{
		private static StatsManagerBase singleton;

		public static StatsManagerBase Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new StatsManagerBase();
				}
				return singleton;
			}
		}

		public void IncrementStat(PlayerSave save, int stat, float amount)
		{
			if (save != null)
			{
				save.IncrementStat(stat, amount);
			}
		}
	}
}
