/*
 * Loads the shipped content through a headless GameContextManager and GameInfo.Init, then checks
 * that each data list has one record per enum value, in enum order, and that the index maps agree.
 * Because GameInfo is a shared singleton, the test first saves every instance field and empties
 * the index maps and rarity buckets so Init rebuilds them from this content. In finally it puts
 * back every field, the previous ContextManager and RANDOM_URL. AssertIndexedById holds the rule
 * checked for each list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.Game;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The content shipped in 001_Paris/Content, as the game's start loads it.
	/// </summary>
	[Collection("Game")]
	public class ContentTests
	{
		[Fact]
		public void ShippedListsHoldARecordForEachIdTheCodeIndexes()
		{
			GameData.Load();
			GameInfo info = GameInfo.Singleton;
			FieldInfo[] fields = typeof(GameInfo).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			Dictionary<FieldInfo, object> saved = new Dictionary<FieldInfo, object>();
			foreach (FieldInfo field in fields)
			{
				object value = field.GetValue(info);
				// Arrays are cloned so Init writing into them leaves the saved copy intact; other
				// values are kept by reference.
				saved[field] = value is Array ? ((Array)value).Clone() : value;
				// The index maps are built once from the lists they first see, and Init adds the
				// variants to the rarity buckets it finds: both start empty here.
				if (field.FieldType == typeof(Dictionary<string, int>))
				{
					field.SetValue(info, null);
				}
				else if (field.FieldType == typeof(List<MissionVariantInfo>[]))
				{
					// The same number of buckets as before, each a new empty list.
					field.SetValue(info, Array.ConvertAll((List<MissionVariantInfo>[])value, l => new List<MissionVariantInfo>()));
				}
				else if (value is Dictionary<EnvironmentTypes, List<MissionVariantInfo>[]>)
				{
					Dictionary<EnvironmentTypes, List<MissionVariantInfo>[]> buckets = new Dictionary<EnvironmentTypes, List<MissionVariantInfo>[]>();
					foreach (KeyValuePair<EnvironmentTypes, List<MissionVariantInfo>[]> pair in (Dictionary<EnvironmentTypes, List<MissionVariantInfo>[]>)value)
					{
						buckets[pair.Key] = Array.ConvertAll(pair.Value, l => new List<MissionVariantInfo>());
					}
					field.SetValue(info, buckets);
				}
			}
			// The manager built below takes the Singleton slot, so the old one is put back through
			// this property's setter by reflection.
			PropertyInfo singleton = typeof(ContextManager).GetProperty("Singleton");
			ContextManager oldManager = ContextManager.Singleton;
			string oldUrl = GameInfo.RANDOM_URL;
			try
			{
				// A headless start, reading the content copied beside the tests.
				ContextManager manager = new GameContextManager(null);
				Assert.True(File.Exists(Path.Combine(manager.ContentRoot, "Strings.txt")));
				// Keeps the challenge fetch that Init starts pointed at localhost; the fetch
				// thread is joined next so it has finished before the fields are restored.
				GameInfo.RANDOM_URL = "http://localhost:9/";
				info.Init();
				((Thread)typeof(GameInfo).GetField("challengeFetchThread", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(info)).Join();

				AssertIndexedById<PerkType, PerkInfo>(info.Perks, p => p.EnumName, info.PerkIndexByKey);
				AssertIndexedById<RewardType, RewardInfo>(info.Rewards, r => r.EnumName, info.RewardIndexByKey);
				AssertIndexedById<ItemType, ItemInfo>(info.Items, i => i.EnumName, info.ItemIndexByKey);
				AssertIndexedById<RuneType, RuneInfo>(info.Runes, r => r.EnumName, info.RuneIndexByKey);
				AssertIndexedById<LoreType, LoreInfo>(info.Lores, l => l.EnumName, info.LoreIndexByKey);
				AssertIndexedById<RelicType, RelicInfo>(info.Relics, r => r.EnumName, info.RelicIndexByKey);
				AssertIndexedById<MissionVariant, MissionVariantInfo>(info.MissionVariants, v => v.EnumName, null);
				AssertIndexedById<DropTableType, DropTableInfo>(info.DropTables, t => t.EnumName, null);
				AssertIndexedById<DropCategoryType, DropCategoryInfo>(info.DropCategories, c => c.EnumName, null);
				// Each level type below Count needs at least one shipped level; the failing type's
				// name is the assert message.
				for (int type = 0; type < (int)LevelType.Count; type++)
				{
					Assert.True(info.LevelTypeCount[type] > 0, ((LevelType)type).ToString());
				}
				// Item names the code looks up by key.
				foreach (string key in new string[] { "Key", "ChallengeWhistle", "TutorialEndLevel", "BattleRewardSpeed", "BattleRewardPerfect" })
				{
					Assert.Equal(key, info.Items[info.ItemIndexByKey[key]].EnumName);
				}
				Assert.Equal(PerkType.Dash, ((PerkCardItemBehaviour)info.Items[(int)ItemType.PerkCardDash].ItemBehaviour).Perk);
				Assert.Equal(LocID.perkDoubleJump, info.Perks[(int)PerkType.DoubleJump].Name);

				// A story run draws its destinations from the shipped variants.
				info.RestartRun();
				info.ResetBounty(BountyTypes.BountyA);
				info.CreateCurrentMissions();
				Assert.NotEmpty(info.RunProgression.CurrentMissions);
			}
			finally
			{
				foreach (KeyValuePair<FieldInfo, object> field in saved)
				{
					field.Key.SetValue(info, field.Value);
				}
				singleton.SetValue(null, oldManager);
				GameInfo.RANDOM_URL = oldUrl;
			}
		}

		private static void AssertIndexedById<TId, TInfo>(List<TInfo> list, Func<TInfo, string> nameOf, Dictionary<string, int> indexByKey) where TId : struct, Enum
		{
			// Every enum checked must declare a Count member, or Enum.Parse throws. With Count =
			// 12, for example, the list must hold 12 records, and record 3's EnumName and its map
			// entry must both match the name of value 3.
			int count = Convert.ToInt32(Enum.Parse<TId>("Count"));
			Assert.Equal(count, list.Count);
			for (int i = 0; i < count; i++)
			{
				string name = ((TId)Enum.ToObject(typeof(TId), i)).ToString();
				Assert.Equal(name, nameOf(list[i]));
				if (indexByKey != null)
				{
					Assert.Equal(i, indexByKey[name]);
				}
			}
		}
	}
}
