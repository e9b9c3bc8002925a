/*
 * Checks that loading screens go through all loading tips before any repeats. LocManager's NameOf
 * is swapped to record each requested id, and SetLoadingCutscene is called twice the tip count.
 * Each half of the record must then hold every tip once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Paris.Engine.System.Localisation;
using Paris.Game;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	[Collection("Game")]
	public class GameContextManagerTests
	{
		[Fact]
		public void LoadingScreensShowEveryTipOnceBeforeAnyRepeats()
		{
			int tipCount = Enum.GetNames(typeof(LocID)).Count(name => name.StartsWith("loadingScreenTip"));
			List<LocID> shown = new List<LocID>();
			LocManager strings = LocManager.Singleton;
			Func<int, string> oldNameOf = strings.NameOf;
			strings.NameOf = id => { shown.Add((LocID)id); return "tip"; };
			try
			{
				GameContextManager manager = new GameContextManager(null);
				manager.Init();
				for (int i = 0; i < tipCount * 2; i++)
				{
					manager.SetLoadingCutscene(GameLoadingCutscene.Standard);
				}
			}
			finally
			{
				// Puts the shared singleton's lookup back even if a call throws, so later tests in
				// the collection see the real one.
				strings.NameOf = oldNameOf;
			}

			Assert.Equal(tipCount * 2, shown.Count);
			Assert.All(shown, tip => Assert.StartsWith("loadingScreenTip", tip.ToString()));
			Assert.Equal(tipCount, shown.Take(tipCount).Distinct().Count());
			Assert.Equal(tipCount, shown.Skip(tipCount).Distinct().Count());
		}
	}
}
