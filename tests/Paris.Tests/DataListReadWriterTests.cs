/*
 * Checks the read-writers of the game's data lists in two ways. One test writes two lists into a
 * temporary ContentFolder and reads them through ContextManager.LoadContent by type, as
 * GameInfo.Init does. The theory takes each list from Lists, writes it, reads it back from the
 * same bytes and writes it again, comparing bytes rather than records.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Engine.Context;
using Paris.Game.Data;
using Paris.Game.Menu.Control;
using ParisSerializer;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The game's data lists: written by their read-writers and read back, through the content
	/// loader as GameInfo.Init loads them and record by record.
	/// </summary>
	[Collection("Game")]
	public class DataListReadWriterTests
	{
		[Fact]
		public void ContentLoaderReadsEachListThroughTheReadWriterOfItsType()
		{
			// The folder's constructor points both content roots at a new temporary directory;
			// Dispose restores them and deletes it.
			using (ContentFolder content = new ContentFolder())
			{
				// Stored as Relics.bin under that root, under the name LoadContent is given next.
				content.Write("Relics", new ListRelicInfoSerializer(), new List<RelicInfo> { new RelicInfo { EnumName = "Goblet", IsAchievement = true } });
				content.Write("CursedRunes", new ListRuneInfoSerializer(), new List<RuneInfo> { new RuneInfo { EnumName = "Slow", IsCursed = true }, new RuneInfo { EnumName = "Weak", IsCursed = true } });

				// Assert.Single also checks that the list holds exactly the one record written.
				RelicInfo relic = Assert.Single(ContextManager.Singleton.LoadContent<List<RelicInfo>>("Relics"));
				Assert.Equal("Goblet", relic.EnumName);
				Assert.True(relic.IsAchievement);
				// The two runes come back in the order written.
				Assert.Equal(new[] { "Slow", "Weak" }, ContextManager.Singleton.LoadContent<List<RuneInfo>>("CursedRunes").ConvertAll(r => r.EnumName));
				// A list that is not in the content is an empty one.
				Assert.Empty(ContextManager.Singleton.LoadContent<List<LoreInfo>>("Lores"));
			}
		}

		/// <summary>
		/// Each list's first record sets most fields to distinct non-default values, so a field
		/// read in the wrong place or width would change the rewritten bytes. The later records
		/// leave fields at their defaults or null, such as Stats = null and a null entry in the
		/// item list, so those cases are written and read too.
		/// </summary>
		public static TheoryData<BinaryReadWriter, IList> Lists()
		{
			// Stats shared by the perk, reward, rune and item records; one negative value and a
			// non-default merge type cover signed and enum fields.
			EffectStats stats = new EffectStats();
			stats.MaxHP.Value = 3;
			stats.ShotDamage.Value = -2;
			stats.ShotDamage.MergeType = EffectMerge.Greatest;
			// Shared by the perk and the item below; the two entries differ in every field.
			List<EntryDropInfo> drops = new List<EntryDropInfo>
			{
				new EntryDropInfo { Table = (DropTableType)2, Rarity = DropRarity.Rare, AmountDroppedAtOnce = 4, Repeats = 3 },
				new EntryDropInfo { Table = (DropTableType)1, Rarity = DropRarity.Uncommon, AmountDroppedAtOnce = 2, Repeats = 5 },
			};
			// Only two of the variant stats are set; the rest stay at their defaults.
			MissionVariantStats variantStats = new MissionVariantStats();
			variantStats.EnemyWaves.Value = 2;
			variantStats.ShopPrice.Value = 25;

			TheoryData<BinaryReadWriter, IList> data = new TheoryData<BinaryReadWriter, IList>();
			data.Add(new ListRelicInfoSerializer(), new List<RelicInfo>
			{
				new RelicInfo { EnumName = "Goblet", Name = (LocID)11, Subtitle = (LocID)12, Description = (LocID)13, Rarity = DropRarity.Rare, IsAchievement = true, IsSpecial = false, ShopCreditPrice = 700, Anim = (PickupsAnimList)5, AnimSelected = (PickupsAnimList)6 },
				new RelicInfo { EnumName = "Crown", IsSpecial = true },
			});
			data.Add(new ListLoreInfoSerializer(), new List<LoreInfo>
			{
				new LoreInfo { EnumName = "Diary", Title = (LocID)21, Subtitle = (LocID)22, Description = (LocID)23, AvailableAsItem = true, Rarity = DropRarity.Uncommon, ShopCreditPrice = 300, Anim = (PickupsAnimList)7, AnimSelected = (PickupsAnimList)8 },
				new LoreInfo { EnumName = "Letter" },
			});
			data.Add(new ListDropTableInfoSerializer(), new List<DropTableInfo>
			{
				new DropTableInfo { EnumName = "Gold", DropStat = (DropStatType)2, ForeignKey = (DropTableForeignKeyType)3, BurstSpeedRatio = 1.5f, Difficulty = 4, LikelihoodCommon = 60, LikelihoodUncommon = 30, LikelihoodRare = 10 },
			});
			// Levels are built through the constructor from a path, a LevelType, DirectionFlags
			// and EnvironmentTypeFlags.
			data.Add(new ListLevelInfoSerializer(), new List<LevelInfo>
			{
				new LevelInfo("2d\\Level\\Scene2d\\A", LevelType.Battle, DirectionFlags.Left | DirectionFlags.Up, (EnvironmentTypeFlags)5),
				new LevelInfo("2d\\Level\\Scene2d\\B", LevelType.Boss, DirectionFlags.Right, EnvironmentTypeFlags.All),
			});
			data.Add(new ListDropCategoryInfoSerializer(), new List<DropCategoryInfo>
			{
				new DropCategoryInfo
				{
					// A category with both rule lists filled, one of its rules carrying LuckDraws.
					EnumName = "Chest",
					Standard = new List<DropRuleInfo> { new DropRuleInfo { Table = (DropTableType)2, Guarantee = 1, LuckDraws = new List<int> { 5, 7 } } },
					Chain = new List<DropRuleInfo> { new DropRuleInfo { Table = (DropTableType)3, Guarantee = 2 } },
				},
			});
			data.Add(new ListPerkInfoSerializer(), new List<PerkInfo>
			{
				new PerkInfo { EnumName = "Boots", Name = (LocID)31, Subtitle = (LocID)32, Description = (LocID)33, Category = (PerkCategory)2, Icon = (PickupsAnimList)9, IconSelected = (PickupsAnimList)10, AvailableAsItem = true, PerksPrice = 2, ShopCreditPrice = 150, Rarity = DropRarity.Rare, Slot = (EffectSlot)2, Stats = stats, DropRequirement = (EffectUnlockCategory)1, ItemSound = (ItemSoundCategoryType)2, ExtraItemDrops = drops },
				new PerkInfo { EnumName = "Gloves", AvailableFromStart = true, Stats = new EffectStats() },
			});
			data.Add(new ListRewardInfoSerializer(), new List<RewardInfo>
			{
				new RewardInfo { EnumName = "Cape", Name = (LocID)41, Subtitle = (LocID)42, Category = (RewardCategory)1, Description = (LocID)43, Slot = (EffectSlot)1, Stats = stats, MarketPrice = 90, UnlockRewarded = (EffectUnlockCategory)2, AlwaysUnlocked = true, Icon = (PickupsAnimList)11, IconSelected = (PickupsAnimList)12, CardStyle = (PickControl.CardStyle)1, LevelRequired = 6, BountiesRequired = 2, IsSecretReward = true },
				new RewardInfo { EnumName = "Hat", Stats = null },
			});
			data.Add(new ListRuneInfoSerializer(), new List<RuneInfo>
			{
				new RuneInfo { EnumName = "Swift", Name = (LocID)51, Description = (LocID)52, AnimIdle = (ShrinegemsAnimList)1, AnimCollect = (ShrinegemsAnimList)2, Slot = (EffectSlot)1, Rarity = DropRarity.Uncommon, Sound = (SndID)7, IsCursed = true, Stats = stats, ItemBehaviour = new CreditItemBehaviour { CreditAmount = 40 } },
				new RuneInfo { EnumName = "Plain", Stats = null },
			});
			// The null between the two items is written and read back as one more record, since
			// the read count must still be three.
			data.Add(new ListItemInfoSerializer(), new List<ItemInfo>
			{
				new ItemInfo { EnumName = "GoldA", Name = (LocID)61, CreditPrice = 5, AutoCollect = true, Slot = (EffectSlot)2, Stats = stats, Sound = (ItemSoundCategoryType)1, Anim = (PickupsAnimList)13, Container = (ItemContainerType)1, DisappearAfterTime = true, ItemBehaviour = new CreditItemBehaviour { CreditAmount = 10 }, DropRequirement = (EffectUnlockCategory)2, Drops = drops },
				null,
				new ItemInfo { EnumName = "Key", QuickCollect = true },
			});
			data.Add(new ListMissionVariantInfoSerializer(), new List<MissionVariantInfo>
			{
				new MissionVariantInfo { EnumName = "Crowded", DifficultyModifier = 2, Stacking = true, Icon = (MissionvariantAnimList)3, IsHiddenVariant = false, MinimumCoresRequired = 4, HasCurse = true, Stats = variantStats, Environment = (EnvironmentTypeFlags)6, AvailableInDaily = true, VariantEffectDescription = (LocID)71, RarityPerEnvironment = new[] { DropRarity.Common, DropRarity.Rare, DropRarity.None, DropRarity.Uncommon, DropRarity.Common }, RarityRunDaily = DropRarity.Uncommon },
			});
			return data;
		}

		/// <summary>
		/// What Read gives back is written again byte for byte, and Read takes exactly what Write
		/// wrote: fields read in another order or width than written would differ, since each
		/// field holds its own value.
		/// </summary>
		[Theory]
		[MemberData(nameof(Lists))]
		public void WriteThenReadGivesBackEveryRecord(BinaryReadWriter readWriter, IList list)
		{
			// Read is given null by ref, so it must create the list itself; the type it creates is
			// checked against the original's below.
			byte[] written = Write(readWriter, list);
			MemoryStream stream = new MemoryStream(written);
			object read = null;
			readWriter.Read(new BinaryReader(stream), ref read);

			// Read must stop exactly where Write ended: leftover bytes mean it took fewer than
			// were written, and reading past the end would have thrown.
			Assert.Equal(written.Length, stream.Position);
			Assert.IsType(list.GetType(), read);
			Assert.Equal(list.Count, ((IList)read).Count);
			Assert.Equal(written, Write(readWriter, read));
		}

		/// <summary>
		/// A fresh stream for each call; ToArray returns everything written regardless of the
		/// stream's position.
		/// </summary>
		private static byte[] Write(BinaryReadWriter readWriter, object list)
		{
			MemoryStream stream = new MemoryStream();
			readWriter.Write(new BinaryWriter(stream), list);
			return stream.ToArray();
		}
	}
}
