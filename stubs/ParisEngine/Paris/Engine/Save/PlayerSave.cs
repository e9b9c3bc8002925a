// Engine stand-in: PlayerSave, a player's save: its slot, name, achievements and stats.
using System;
using System.Collections.Generic;
using System.IO;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;

namespace Paris.Engine.Save
{
	/// <summary>
	/// The save a player plays on. Besides the game's own data it carries the player's name, the
	/// state of each achievement and the stats that StatsManagerBase counts; WriteStats and
	/// ReadStats put the stats where a derived save wants.
	/// </summary>
	public class PlayerSave : SaveBase
	{
		protected int playerIndex;
		protected string playerName = string.Empty;
		protected bool isMerged;

		private Dictionary<int, float> stats = new Dictionary<int, float>();
		private LockState[] achievementLockState = new LockState[0];

		public PlayerSave(int playerIndex)
		{
			this.playerIndex = playerIndex;
		}

		public int PlayerIndex
		{
			get { return playerIndex; }
		}

		/// <summary>
		/// Which of the player's save slots this is.
		/// </summary>
		public int SaveSlot { get; set; }

		public string PlayerName
		{
			get { return playerName; }
			set { playerName = value; }
		}

		/// <summary>
		/// One state per achievement; it grows to AchievementManager.Count when that is raised.
		/// </summary>
		public LockState[] AchievementLockState
		{
			get
			{
				if (achievementLockState.Length < AchievementManager.Singleton.Count)
				{
					Array.Resize(ref achievementLockState, AchievementManager.Singleton.Count);
				}
				return achievementLockState;
			}
		}

		/// <summary>
		/// A remote player's save, received over the network rather than read from a file.
		/// </summary>
		public bool NetworkSave { get; set; }

		/// <summary>
		/// Back to a new player's data: every achievement locked, no stats.
		/// </summary>
		public virtual void Reset()
		{
			achievementLockState = new LockState[AchievementManager.Singleton.Count];
			stats.Clear();
		}

		public float GetStat(int stat)
		{
			float value;
			return stats.TryGetValue(stat, out value) ? value : 0.0f;
		}

		public void IncrementStat(int stat, float amount)
		{
			stats[stat] = GetStat(stat) + amount;
		}

		protected void WriteStats(BinaryWriter writer)
		{
			writer.Write(stats.Count);
			foreach (KeyValuePair<int, float> stat in stats)
			{
				writer.Write(stat.Key);
				writer.Write(stat.Value);
			}
		}

		protected void ReadStats(BinaryReader reader)
		{
			stats.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				int stat = reader.ReadInt32();
				stats[stat] = reader.ReadSingle();
			}
		}

		/// <summary>
		/// Sends the save to the other players of a session.
		/// </summary>
		public virtual void WritePacket(BinaryWriter writer, PlayerInfo playerInfo)
		{
			Write(writer);
		}

		/// <summary>
		/// Takes a save sent by WritePacket.
		/// </summary>
		public virtual void ReadPacket(BinaryReader reader)
		{
			NetworkSave = true;
			loaded = Read(reader);
		}
	}
}
