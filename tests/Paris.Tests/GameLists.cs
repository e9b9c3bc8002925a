using System;
using System.Collections.Generic;
using System.Reflection;
using Paris.Game;
using Paris.Game.Data;

namespace Paris.Tests
{
	/// <summary>
	/// Puts the perk and reward lists that GameInfo.Init reads from the content into GameInfo
	/// (Init itself also starts the challenge-seed download), and puts the old ones back on Dispose.
	/// </summary>
	public sealed class GameLists : IDisposable
	{
		private readonly object oldPerks;
		private readonly object oldRewards;

		public GameLists(List<PerkInfo> perks, List<RewardInfo> rewards)
		{
			oldPerks = Swap("perks", perks);
			oldRewards = Swap("rewards", rewards);
		}

		public void Dispose()
		{
			Swap("perks", oldPerks);
			Swap("rewards", oldRewards);
		}

		private static object Swap(string name, object value)
		{
			FieldInfo field = typeof(GameInfo).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
			object old = field.GetValue(GameInfo.Singleton);
			field.SetValue(GameInfo.Singleton, value);
			return old;
		}
	}
}
