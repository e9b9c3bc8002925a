// Engine stand-in: AchievementManager, achievements unlocked into the local players' saves.
using System;
using Paris.Engine.Save;

namespace Paris.Engine.System.Leaderboards
{
	/// <summary>
	/// Records an unlocked achievement in the AchievementLockState of every local player's save,
	/// where the game reads it back and from where it is saved. Count is how many achievements the
	/// game has; a save made afterwards has room for that many.
	/// </summary>
	public class AchievementManager
	{
		private static AchievementManager singleton;

		public static AchievementManager Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new AchievementManager();
				}
				return singleton;
			}
		}

		/// <summary>
		/// Held while the lock states are read or written.
		/// </summary>
		public object ThreadLock { get; private set; }

		public int Count { get; set; }

		public AchievementManager()
		{
			ThreadLock = new object();
		}

		public void UnlockAchievementAll(int achievement)
		{
			LockState unlocked = (LockState)Enum.Parse(typeof(LockState), "Unlocked");
			lock (ThreadLock)
			{
				foreach (PlayerInfo player in PlayerManager.Singleton.Players)
				{
					PlayerSave save = player.Save;
					if (player.IsLocalPlayer && save != null && achievement >= 0 && achievement < save.AchievementLockState.Length)
					{
						save.AchievementLockState[achievement] = unlocked;
					}
				}
			}
		}
	}
}
