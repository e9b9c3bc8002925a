/*
 * Builds one DropSequence per drop table from the game's item, perk, rune, cursed-rune and lore
 * data, and uses those sequences to choose and spawn pickups when something drops loot. A
 * DropSequence first picks a rarity from a rarity DropCycle. It then picks an entry from that
 * rarity's own DropCycle, skipping entries missing from its unlocked cache. LuckDraw puts a luck
 * cycle in front of that pick. A DropCycle hands out indexes in shuffled order, each up to its
 * limit, and reshuffles once all are used. DropManager keeps live sequences that drops consume,
 * plus backup copies. Read loads into the backups and then copies them into live, while Write
 * saves live or backup state depending on DropSavingEnabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Engine.System.Helper;
using Paris.Game.Data;
using Paris.Engine.System.Helper;

namespace Paris.Game.Actor.Pickups
{
	/// <summary>
	/// Created lazily through Singleton. Its constructor reads GameInfo.Singleton's tables and item
	/// lists, so game data has to be loaded before the first access.
	/// </summary>
	public class DropManager
	{
		public enum DropSpawnerType { Pickup, MinigameReward }
		private static DropManager singleton;
		/// <summary>
		/// One element per drop table, in DropTables order. Each element is an array of three entry
		/// lists indexed by (int)DropRarity, matching the common, uncommon and rare likelihoods
		/// that DropSequence reads.
		/// </summary>
		private readonly List<List<DropSequenceEntry>[]> sequenceEntries = new List<List<DropSequenceEntry>[]>();
		/// <summary>
		/// Indexed by (int)DropTableType. Every drop pulls from and advances these sequences.
		/// </summary>
		public List<DropSequence> liveSequences = new List<DropSequence>();
		/// <summary>
		/// Parallel to liveSequences and always the same length. It holds snapshots that Write can
		/// save and RestoreFromBackupSequences can bring back.
		/// </summary>
		public List<DropSequence> backupSequences = new List<DropSequence>();
		
		public static DropManager Singleton { get{ return singleton = singleton ?? new DropManager(); } }
		public IItemSpawner PickupItemSpawner { get; private set; }
		public bool DropSavingEnabled { get; set; }

		private DropManager()
		{
			// When true, Write saves the live state; otherwise it saves the last backup snapshot.
			DropSavingEnabled = true;
			PickupItemSpawner = new PickupItemSpawner();

			sequenceEntries.Clear();

			// The list position of each table must equal its DropTableType value, because
			// AddSequenceEntry and the sequence loop index by that cast.
			List<DropTableInfo> tables = GameInfo.Singleton.DropTables;
			foreach(DropTableInfo table in tables)
			{
				sequenceEntries.Add(new List<DropSequenceEntry>[]{
					new List<DropSequenceEntry>(),
					new List<DropSequenceEntry>(),
					new List<DropSequenceEntry>()
				});
			}

			//items
			for(int i = 0; i < GameInfo.Singleton.Items.Count; i++)
			{
				ItemInfo itemInfo = GameInfo.Singleton.Items[i];
				if(itemInfo != null)
				{
					foreach(EntryDropInfo entry in itemInfo.Drops)
					{
						// ForeignIndex here is an index into Items, so only tables keyed by Item
						// may receive item entries.
						if(entry != null && entry.Table != DropTableType.None && entry.Rarity != DropRarity.None
							&& tables[(int)entry.Table].ForeignKey == DropTableForeignKeyType.Item)
						{
							// Repeats becomes the entry's Limit, which is how many times it comes
							// out of its cycle before the cycle reshuffles.
							AddSequenceEntry(entry.Table, entry.Rarity, i, entry.AmountDroppedAtOnce, entry.Repeats);
						}
					}
				}
			}

			//perks
			for(int i = 0; i < GameInfo.Singleton.Perks.Count; i++)
			{
				PerkInfo perkInfo = GameInfo.Singleton.Perks[i];
				// Curse perks never go into the PerkBooster table.
				if(perkInfo != null && perkInfo.Rarity != DropRarity.None && perkInfo.Category != PerkCategory.Curse)
				{
					// Perks, runes, cursed runes and lore drop one at a time and appear once per
					// cycle.
					AddSequenceEntry(DropTableType.PerkBooster, perkInfo.Rarity, i, 1, 1);
				}
			}

			//runes
			for(int i = 0; i < GameInfo.Singleton.Runes.Count; i++)
			{
				RuneInfo runeInfo = GameInfo.Singleton.Runes[i];
				if(runeInfo != null && runeInfo.Rarity != DropRarity.None)
				{
					AddSequenceEntry(DropTableType.Shrine, runeInfo.Rarity, i, 1, 1);
				}
			}

			//cursed-runes
			for(int i = 0; i < GameInfo.Singleton.CursedRunes.Count; i++)
			{
				RuneInfo runeInfo = GameInfo.Singleton.CursedRunes[i];
				if(runeInfo != null && runeInfo.Rarity != DropRarity.None)
				{
					AddSequenceEntry(DropTableType.CursedShrine, runeInfo.Rarity, i, 1, 1);
				}
			}

			//lore
			for(int i = 0; i < GameInfo.Singleton.Lores.Count; i++)
			{
				LoreInfo loreInfo = GameInfo.Singleton.Lores[i];
				if(loreInfo != null && loreInfo.Rarity != DropRarity.None)
				{
					AddSequenceEntry(DropTableType.Lore, loreInfo.Rarity, i, 1, 1);
				}
			}

			//sequences
			liveSequences.Clear();
			for(int i = 0; i < GameInfo.Singleton.DropTables.Count; i++)
			{
				// Sequence i gets table i's settings and the entry lists gathered above.
				DropSequence sequence = new DropSequence(tables[i], sequenceEntries[i]);
				liveSequences.Add(sequence);
			}

			//backup-sequences
			backupSequences.Clear();
			for(int i = 0; i < liveSequences.Count; i++)
			{
				// Backups start as separate copies, so drops taken from live sequences do not
				// change them.
				backupSequences.Add(liveSequences[i].Copy());
			}
		}

		/// <summary>
		/// The entry's position in its rarity list becomes its index in that rarity's DropCycle.
		/// For example, the third item added as Common to a table is returned when the common cycle
		/// yields 2.
		/// </summary>
		private void AddSequenceEntry(DropTableType table, DropRarity rarity, int index, int amountDroppedAtOnce, int repeats)
		{
			sequenceEntries[(int)table][(int)rarity].Add(new DropSequenceEntry(index, amountDroppedAtOnce, repeats));
		}

		/// <summary>
		/// Clears occurrence counts in every live cycle and reshuffles with the given Random.
		/// Backups are left untouched.
		/// </summary>
		public void RestartLiveSequences(Random random)
		{
			foreach(DropSequence sequence in liveSequences)
			{
				sequence.Restart(random);
			}
		}

		public void RefreshUnlocks(PlayerStatus status)
		{
			// In daily or weekly runs, every sequence is refreshed with a null status instead of
			// the player's own.
			if(GameInfo.Singleton.IsDailyWeekly) { status = null; }

			foreach(DropSequence sequence in liveSequences)
			{
				sequence.RefreshUnlocks(status);
			}
		}

		public void SaveToBackupSequences()
		{
			// The loop runs over the backup count, which the constructor made equal to the live
			// count.
			for(int i = 0; i < backupSequences.Count; i++)
			{
				backupSequences[i] = liveSequences[i].Copy();
			}
		}

		public void RestoreFromBackupSequences()
		{
			for(int i = 0; i < backupSequences.Count; i++)
			{
				// Live sequences get copies, so the backups stay available for another restore.
				liveSequences[i] = backupSequences[i].Copy();
			}
		}

		/// <summary>
		/// The save holds a sequence count followed by each sequence. Loaded state goes into the
		/// backups first, then is copied to live so both lists match.
		/// </summary>
		public void Read(global::System.IO.BinaryReader reader, int version)
		{
			int length = reader.ReadInt32();
			DropSequence tempSequence = null;
			for(int i = 0; i < length; i++)
			{
				if(i < backupSequences.Count)
				{
					backupSequences[i].Read(reader, version);
				}
				else
				{
					// Saved sequences beyond the current table count are read into a throwaway
					// sequence. This keeps the stream position right for later data, and the
					// values are discarded.
					tempSequence = tempSequence ?? new DropSequence();
					tempSequence.Read(reader, version);
				}
			}

			RestoreFromBackupSequences();
		}

		public void Write(global::System.IO.BinaryWriter writer)
		{
			// With saving disabled, the last backup snapshot is written, so drops taken since that
			// snapshot are not stored.
			List<DropSequence> sequences = DropSavingEnabled ? liveSequences : backupSequences;
			writer.Write(sequences.Count);
			for(int i = 0; i < sequences.Count; i++)
			{
				sequences[i].Write(writer);
			}
		}

		/// <summary>
		/// Spawns the item for one picked entry. Returns true only when something was spawned; a
		/// null entry, a non-Item table or a filtered item gives false.
		/// </summary>
		private bool DropItem(
			IItemSpawner itemSpawner,
			GameObject2d creator,
			Vector3 position,
			DropTableType table,
			DropSequenceEntry drop,
			float burstSpeedRatio)
		{
			if(drop != null)
			{
				// An out-of-range table value yields null and then false, instead of an index
				// error.
				DropTableInfo tableInfo = (int)table >= 0 && (int)table < GameInfo.Singleton.DropTables.Count ?
					GameInfo.Singleton.DropTables[(int)table] : null;
				if(tableInfo == null || tableInfo.ForeignKey != DropTableForeignKeyType.Item) { return false; }

				ItemInfo itemInfo = GameInfo.Singleton.Items[drop.ForeignIndex];
				if(itemInfo == null) { return false; }

				// A mission variant with NoFoodDrop suppresses every healing item.
				if(GameInfo.Singleton.CurrentMission != null &&
					GameInfo.Singleton.CurrentMission.VariantStats.NoFoodDrop > 0 &&
					itemInfo.ItemBehaviour is HealingItemBehaviour)
				{
					return false;
				}

				// Black-market coins drop only while a bounty is active.
				if(GameInfo.Singleton.BountyType == BountyTypes.None &&
					itemInfo.ItemBehaviour is BlackMarketCoinItemBehaviour)
				{
					return false;
				}

				int amountDroppedAtOnce = drop.AmountDroppedAtOnce;
				if(itemInfo.ItemBehaviour is BlackMarketCoinItemBehaviour)
				{
					// The bonus coin count always comes from the first player status.
					amountDroppedAtOnce += GameInfo.Singleton.PlayerStatuses[0].Stats.ExtraBlackMarketCoin;
				}

				// Stacks, credits and coins spawn as one group at full burst speed. A single other
				// item uses 0.7 times the burst speed when it auto-collects, or a fixed 0.3
				// otherwise; for example, a ratio of 2 with AutoCollect gives 1.4.
				if(amountDroppedAtOnce > 1 ||
					itemInfo.ItemBehaviour is CreditItemBehaviour ||
					itemInfo.ItemBehaviour is BlackMarketCoinItemBehaviour)
				{
					itemSpawner.Spawn(creator, position, amountDroppedAtOnce, itemInfo, burstSpeedRatio);
				}
				else
				{
					itemSpawner.Spawn(creator, position, 1, itemInfo, itemInfo.AutoCollect ? burstSpeedRatio * 0.7f : 0.3f);
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// Walks the category's chain rules in order and returns the first entry picked, without
		/// spawning it. It still advances the live cycles. A positive Guarantee tries one Drop
		/// only, then each LuckDraws value is used as an attempt count.
		/// </summary>
		public DropSequenceEntry GetFirstDropInChain(Random random, PlayerStatus status, DropCategoryType category)
		{
			if(category == DropCategoryType.None) { return null; }

			if(GameInfo.Singleton.IsDailyWeekly) { status = null; }

			// Category values are used directly as indexes into DropCategories.
			DropCategoryInfo dropCategoryInfo = GameInfo.Singleton.DropCategories[(int)category];

			if(dropCategoryInfo.Chain != null)
			{
				foreach (var dropRule in dropCategoryInfo.Chain)
				{
					DropTableType table = dropRule.Table;
					if(dropRule.Guarantee > 0)
					{
						DropSequenceEntry itemType = liveSequences[(int)table].Drop(random);
						if(itemType != null)
						{
							return itemType;
						}
					}
					if(dropRule.LuckDraws != null)
					{
						foreach(int dropAttempts in dropRule.LuckDraws)
						{
							DropSequenceEntry itemType = liveSequences[(int)table].LuckDraw(random, status, dropAttempts);
							if(itemType != null)
							{
								return itemType;
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Works in three phases. Every standard rule spawns all its pulls, forced drops are
		/// spawned next, and then chain rules run until one of them has spawned anything.
		/// </summary>
		public void DropAllItems(IItemSpawner itemSpawner,
			GameObject2d creator,
			Vector3 position,
			PlayerStatus status,
			DropCategoryType type,
			List<ItemInfo> forceDrops,
			float baseDropSpeedRatio = 1f)
		{
			DropCategoryInfo dropCategoryInfo = type != DropCategoryType.None ?
				GameInfo.Singleton.DropCategories[(int)type] : null;

			if(dropCategoryInfo != null && dropCategoryInfo.Standard != null)
			{
				foreach(DropRuleInfo dropRule in dropCategoryInfo.Standard)
				{
					DropTableType table = dropRule.Table;
					// In the standard phase, NoGold skips all four gold tables.
					if(status != null && status.Stats.NoGold > 0 &&
						(table == DropTableType.GoldEpic || table == DropTableType.GoldHuge || table == DropTableType.GoldLarge || table == DropTableType.GoldSmall))
					{
						continue;
					}

					int guarantee = dropRule.Guarantee;
					if(type == DropCategoryType.Breakable)
					{
						if(table == DropTableType.GoldLarge || table == DropTableType.GoldSmall)
						{
							if(status != null && status.Stats.BreakableExtraGold > 0)
							{
								// The percent bonus is truncated. With Guarantee 3 and
								// BreakableExtraGold 50, 3 × 50 / 100 = 1.5, so 1 is added for 4
								// pulls.
								guarantee += (int)((float)dropRule.Guarantee * (float)status.Stats.BreakableExtraGold / 100f);
							}
						}
					}
					if(type == DropCategoryType.ChestBattleRoom)
					{
						if(table == DropTableType.GoldLarge || table == DropTableType.GoldSmall)
						{
							if(status != null && status.Stats.BattleChestExtraGold > 0)
							{
								guarantee += (int)((float)dropRule.Guarantee * (float)status.Stats.BattleChestExtraGold / 100f);
							}
						}
					}
					if(type == DropCategoryType.BreakableTiny)
					{
						if(table == DropTableType.GoldLarge || table == DropTableType.GoldSmall)
						{
							if(status != null && status.Stats.NormalBreakableGiveGold > 0)
							{
								// NormalBreakableGiveGold adds a flat single pull, whatever its
								// value.
								guarantee++;
							}
						}
					}
					if(type == DropCategoryType.BreakableTiny ||
						type == DropCategoryType.Breakable ||
						type == DropCategoryType.EnemyTiny ||
						type == DropCategoryType.EnemySmall ||
						type == DropCategoryType.EnemyMedium ||
						type == DropCategoryType.EnemyLarge)
					{
						if(table == DropTableType.GoldLarge || table == DropTableType.GoldSmall)
						{
							if(GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.VariantStats.GoldDrop != 0)
							{
								// The mission's GoldDrop percent scales the guarantee, and a
								// fractional part is kept as one extra pull when a random roll
								// falls below GoldDrop/100. With Guarantee 3 and GoldDrop 50,
								// extraGold is 1.5, so the roll decides between +1 and +2.
								float extraGold = (float)dropRule.Guarantee * (float)GameInfo.Singleton.CurrentMission.VariantStats.GoldDrop / 100f;
								if(ParisMath.GetDecimals(extraGold) > 0 && ParisMath.GetRandom() < (float)GameInfo.Singleton.CurrentMission.VariantStats.GoldDrop / 100f)
								{
									extraGold++;
								}
								guarantee += (int)extraGold;
							}
						}
					}

					DropTableInfo tableInfo = GameInfo.Singleton.DropTables[(int)table];
					// The category-level speed is scaled by the table's own burst ratio.
					float burstSpeedRatio = baseDropSpeedRatio * tableInfo.BurstSpeedRatio;

					for(int i = 0; i < guarantee; i++)
					{
						// Pulls use the default random stream, not a caller's Random. A null
						// result from Drop is ignored by DropItem.
						DropItem(itemSpawner, creator, position, table, liveSequences[(int)dropRule.Table].Drop(ParisMath.GetDefaultRandomStream()), burstSpeedRatio);
					}
					if(dropRule.LuckDraws != null)
					{
						foreach(int dropAttempts in dropRule.LuckDraws)
						{
							DropItem(itemSpawner, creator, position, table, liveSequences[(int)dropRule.Table].LuckDraw(ParisMath.GetDefaultRandomStream(), status, dropAttempts), burstSpeedRatio);
						}
					}
				}
				
			}

			bool dropped = false;
			if(forceDrops != null)
			{
				for(int i = 0; i < forceDrops.Count; i++)
				{
					ItemInfo itemInfo = forceDrops[i];
					// While the player has a MasterKey stat, the item keyed "Key" is not
					// force-dropped. Any other forced item is spawned as a pooled Pickup, and that
					// blocks the whole chain phase.
					if((status == null || status.Stats.MasterKey <= 0) || itemInfo != GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey["Key"]])
					{
						Pickup pickup = GameObjectPoolManager.Singleton.SpawnObject("Pickup\\Pickup", position) as Pickup;
						pickup.Creator = creator;
						pickup.Info = itemInfo;
						dropped = true;
					}
				}
			}

			// Chain rules repeat the standard bonuses except the BattleChestExtraGold and
			// NormalBreakableGiveGold ones. NoGold here checks only the large and small gold
			// tables.
			if(dropCategoryInfo != null && dropCategoryInfo.Chain != null)
			{
				foreach(DropRuleInfo dropRule in dropCategoryInfo.Chain)
				{
					if(dropped) { break; } //there can only be one chain drop

					DropTableType table = dropRule.Table;
					if(status != null && status.Stats.NoGold > 0 &&
						(table == DropTableType.GoldLarge || table == DropTableType.GoldSmall))
					{
						continue;
					}
					int guarantee = dropRule.Guarantee;
					if(type == DropCategoryType.Breakable)
					{
						if(table == DropTableType.GoldLarge || table == DropTableType.GoldSmall)
						{
							if(status != null && status.Stats.BreakableExtraGold > 0)
							{
								guarantee += (int)((float)dropRule.Guarantee * (float)status.Stats.BreakableExtraGold / 100f);
							}
						}
					}
					if(type == DropCategoryType.BreakableTiny ||
						type == DropCategoryType.Breakable ||
						type == DropCategoryType.EnemyTiny ||
						type == DropCategoryType.EnemySmall ||
						type == DropCategoryType.EnemyMedium ||
						type == DropCategoryType.EnemyLarge)
					{
						if(table == DropTableType.GoldLarge || table == DropTableType.GoldSmall)
						{
							if(GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.VariantStats.GoldDrop != 0)
							{
								float extraGold = (float)dropRule.Guarantee * (float)GameInfo.Singleton.CurrentMission.VariantStats.GoldDrop / 100f;
								if(ParisMath.GetDecimals(extraGold) > 0 && ParisMath.GetRandom() < (float)GameInfo.Singleton.CurrentMission.VariantStats.GoldDrop / 100f)
								{
									extraGold++;
								}
								guarantee += (int)extraGold;
							}
						}
					}

					DropTableInfo tableInfo = GameInfo.Singleton.DropTables[(int)table];
					float burstSpeedRatio = baseDropSpeedRatio * tableInfo.BurstSpeedRatio;

					for(int i = 0; i < guarantee; i++)
					{
						// DropItem comes first in the expression, so every pull in this rule still
						// happens after an earlier success. The flag only stops later rules.
						dropped = DropItem(itemSpawner, creator, position, table, liveSequences[(int)dropRule.Table].Drop(ParisMath.GetDefaultRandomStream()), burstSpeedRatio) || dropped;
					}
					if(dropRule.LuckDraws != null)
					{
						foreach(int dropAttempts in dropRule.LuckDraws)
						{
							int attempts = dropAttempts;
							if(type == DropCategoryType.ChestBattleRoom)
							{
								if(table == DropTableType.BasicItemSmall || table == DropTableType.BasicItemLarge)
								{
									if(status != null && status.Stats.BattleChestExtraHealing > 0)
									{
										// The healing bonus is also truncated. For example, 4
										// attempts with BattleChestExtraHealing 50 become 6.
										attempts += (int)((float)dropAttempts * (float)status.Stats.BattleChestExtraHealing / 100f);
									}
								}
							}
							dropped = DropItem(itemSpawner, creator, position, table, liveSequences[(int)dropRule.Table].LuckDraw(ParisMath.GetDefaultRandomStream(), status, attempts), burstSpeedRatio) || dropped;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Occurrence when enumerating. AmountDroppedAtOnce used for drops such as jewels.
	/// </summary>
	public class DropSequenceEntry
	{
		/// <summary>
		/// Index into the list this entry was built from (Items, Perks, Runes, CursedRunes or
		/// Lores), depending on the table.
		/// </summary>
		public int ForeignIndex { get; private set; }
		public int AmountDroppedAtOnce { get; private set; }
		/// <summary>
		/// Maximum returns of this entry per cycle; it becomes the entry's limit in its DropCycle.
		/// </summary>
		public int Limit { get; private set; }
		public DropSequenceEntry(int index, int amountDroppedAtOnce, int limit)
		{
			ForeignIndex = index;
			AmountDroppedAtOnce = amountDroppedAtOnce;
			Limit = limit;
		}
	}

	/// <summary>
	/// A cycle of drop occurrences before it must start reshuffling itself.
	/// </summary>
	public class DropCycle
	{
		/// <summary>
		/// How often each index has been returned in the current cycle.
		/// </summary>
		private int[] itemOccurrences;
		private int[] itemLimits;
		/// <summary>
		/// Indexes still under their limit, in shuffled order. Next takes them from the end.
		/// </summary>
		private List<int> validIndexes;
		/// <summary>
		/// The index that most recently reached its limit. It survives a restart with
		/// preventRepeat, so the new cycle does not start with it.
		/// </summary>
		private int recentItemIndex;

		/// <summary>
		/// A drop cycle with no items.
		/// </summary>
		public DropCycle() : this(new int[1]) { }

		/// <summary>
		/// A drop cycle that can return indexes.
		/// </summary>
		/// <param name="itemLimits">The repeatability of the index.</param>
		public DropCycle(int[] itemLimits)
		{
			this.itemLimits = itemLimits;
			itemOccurrences = new int[itemLimits.Length];
			validIndexes = new List<int>(itemLimits.Length);
			recentItemIndex = -1;
			// The first order comes from the default random stream, not a caller's Random.
			RecalcuateOrder(ParisMath.GetDefaultRandomStream(), false);
		}

		/// <summary>
		/// Restarts the cycle.
		/// </summary>
		public void Restart(Random random, bool preventRepeat)
		{
			for(int i = 0; i < itemLimits.Length; i++)
			{
				itemOccurrences[i] = 0;
			}
			RecalcuateOrder(random, preventRepeat);
		}

		/// <summary>
		/// Rebuilds the valid list from the counts and shuffles it. If the index about to be
		/// returned (the last one) equals recentItemIndex, it is swapped with a random earlier slot
		/// so the same index is not handed out twice in a row.
		/// </summary>
		public void RecalcuateOrder(Random random, bool preventRepeat)
		{
			if(!preventRepeat) { recentItemIndex = -1; }
			validIndexes.Clear();
			for(int i = 0; i < itemLimits.Length; i++)
			{
				if(itemOccurrences[i] < itemLimits[i]) { validIndexes.Add(i); }
			}
			if(validIndexes.Count > 0)
			{
				validIndexes.Shuffle(random);
				if(validIndexes.Count >= 2)
				{
					int last = validIndexes.Count - 1;
					if(recentItemIndex == validIndexes[last])
					{
						int alternativeIndex = ParisMath.GetRandom(random, 0, last - 1);
						int lastValidIndex = validIndexes[last];
						validIndexes[last] = validIndexes[alternativeIndex];
						validIndexes[alternativeIndex] = lastValidIndex;
					}
				}
			}
		}

		/// <summary>
		/// Returns the next index in the cycle.
		/// </summary>
		public int Next(Random random)
		{
			// With limits {2,1} and order [1,0], Next returns 0, then swaps to [0,1] and returns
			// 1, which is removed with recent = 1. It then returns 0, which empties the list, and
			// the restart avoids starting with 0.
			int resultIndex = 0;
			if(validIndexes.Count > 0)
			{
				resultIndex = validIndexes.Last();
				itemOccurrences[resultIndex]++;
				if(itemOccurrences[resultIndex] >= itemLimits[resultIndex])
				{
					validIndexes.RemoveAt(validIndexes.Count - 1);
					recentItemIndex = resultIndex;
				}
				else if(validIndexes.Count >= 2)
				{
					int last = validIndexes.Count - 1;
					int alternativeIndex = ParisMath.GetRandom(random, 0, last - 1);
					int lastValidIndex = validIndexes[last];
					validIndexes[last] = validIndexes[alternativeIndex];
					validIndexes[alternativeIndex] = lastValidIndex;
				}
			}
			if(validIndexes.Count == 0)
			{
				// An empty list restarts at once, so the next call has indexes again. When every
				// limit is zero, the result stays 0.
				Restart(random, true);
			}
			return resultIndex;
		}

		/// <summary>
		/// Loads occurrence counts. entryIndexOrder maps each saved position to its current index;
		/// positions mapped to -1 or outside the array are dropped, but their values are still read
		/// to keep the stream aligned. A saved length of zero leaves the current state as it is.
		/// </summary>
		public void Read(global::System.IO.BinaryReader reader, int[] entryIndexOrder, int version)
		{
			int itemOccurrencesLength = reader.ReadInt32();
			if(itemOccurrencesLength > 0)
			{
				for(int i = 0; i < itemOccurrences.Length; i++)
				{
					itemOccurrences[i] = 0;
				}
				for(int i = 0; i < itemOccurrencesLength; i++)
				{
					int occurrence = reader.ReadInt32();
					if(entryIndexOrder == null || i < entryIndexOrder.Length)
					{
						int index = entryIndexOrder != null ? entryIndexOrder[i] : i;
						if(index >= 0 && index < itemOccurrences.Length) { itemOccurrences[index] = occurrence; }
					}
				}
				// The valid order is reshuffled from the loaded counts, since Write stores only
				// the counts.
				RecalcuateOrder(ParisMath.GetDefaultRandomStream(), false);
			}
		}

		public void Write(global::System.IO.BinaryWriter writer)
		{
			writer.Write(itemOccurrences.Length);
			for(int i = 0; i < itemOccurrences.Length; i++)
			{
				writer.Write(itemOccurrences[i]);
			}
		}

		public DropCycle Copy()
		{
			// Arrays and the list are copied so that the clone and the original advance
			// independently.
			DropCycle cycle = (DropCycle)this.MemberwiseClone();
			cycle.itemOccurrences = new int[this.itemOccurrences.Length];
			Array.Copy(itemOccurrences, cycle.itemOccurrences, itemOccurrences.Length);
			cycle.itemLimits = new int[this.itemLimits.Length];
			Array.Copy(itemLimits, cycle.itemLimits, itemLimits.Length);
			cycle.validIndexes = new List<int>(this.validIndexes);

			return cycle;
		}
	}

	/// <summary>
	/// A sequence drop cycles to define the probability of drops with respect to luck and rarity.
	/// </summary>
	public class DropSequence
	{
		private DropTableInfo tableInfo;
		private List<DropSequenceEntry>[] entriesByRarity;
		/// <summary>
		/// For each rarity, the positions in entriesByRarity that Drop may return. It is empty
		/// until RefreshUnlocks fills it, so Drop yields null until then.
		/// </summary>
		private HashSet<int>[] unlockedEntryIndexesByRarityCache;
		private int luckDifficulty;
		/// <summary>
		/// Has Difficulty indexes with limit 1 each, so every cycle yields 0 to Difficulty-1 once,
		/// in random order.
		/// </summary>
		private DropCycle luckCycle;
		private DropCycle rarityCycle;
		private DropCycle[] dropCyclesByRarity;

		/// <summary>
		/// A drop sequence with no items.
		/// </summary>
		public DropSequence() : this(null, new List<DropSequenceEntry>[]{ new List<DropSequenceEntry>() }) { }

		/// <summary>
		/// A drop sequence with items.
		/// </summary>
		/// <param name="entriesByRarity">The item indexes to be dropped, organized by rarity.</param>
		public DropSequence(DropTableInfo tableInfo, List<DropSequenceEntry>[] entriesByRarity)
		{
			this.tableInfo = tableInfo;
			this.entriesByRarity = entriesByRarity;

			luckDifficulty = tableInfo != null ? tableInfo.Difficulty : 0;
			int[] luckDifficultyArray = new int[luckDifficulty];
			for(int i = 0; i < luckDifficulty; i++) { luckDifficultyArray[i] = 1; } //always draw randomly once, so subtract one lucky draw every drop
			luckCycle = new DropCycle(luckDifficultyArray);

			dropCyclesByRarity = new DropCycle[entriesByRarity.Length];
			unlockedEntryIndexesByRarityCache = new HashSet<int>[entriesByRarity.Length];
			for(int i = 0; i < entriesByRarity.Length; i++)
			{
				int[] indexes = new int[entriesByRarity[i].Count];
				for(int t = 0; t < entriesByRarity[i].Count; t++)
				{
					indexes[t] = entriesByRarity[i][t].Limit;
				}
				dropCyclesByRarity[i] = new DropCycle(indexes);
				unlockedEntryIndexesByRarityCache[i] = new HashSet<int>();
			}

			if(tableInfo != null)
			{
				// Each rarity's likelihood is its count per rarity cycle. Likelihoods 6, 3 and 1
				// give 6 common, 3 uncommon and 1 rare pick in every 10; a rarity with no entries
				// is set to 0 and is never picked.
				int[] rares = new int[]{
					tableInfo.LikelihoodCommon,
					tableInfo.LikelihoodUncommon,
					tableInfo.LikelihoodRare
				};
				for(int i = 0; i < rares.Length; i++)
				{
					if(rares[i] > 0)
					{
						if(i >= entriesByRarity.Length || entriesByRarity[i].Count == 0)
						{
							rares[i] = 0;
						}
					}
				}
				rarityCycle = new DropCycle(rares);
			}
			else
			{
				// Without a table, rarity 0 is always chosen.
				rarityCycle = new DropCycle(new int[]{ 999 });
			}
		}

		/// <summary>
		/// Restarts the cycles.
		/// </summary>
		public void Restart(Random random)
		{
			luckCycle.Restart(random, false);
			rarityCycle.Restart(random, false);
			foreach(DropCycle dropCycle in dropCyclesByRarity)
			{
				dropCycle.Restart(random, false);
			}
		}

		/// <summary>
		/// Mirrors Write: luck cycle, rarity cycle, the saved keys of each rarity's entries, then
		/// each rarity's cycle. Keys are turned back into current indexes, so saved counts follow
		/// the same entries even if data order changed.
		/// </summary>
		public void Read(global::System.IO.BinaryReader reader, int version)
		{
			luckCycle.Read(reader, null, version);
			rarityCycle.Read(reader, null, version);
			int entriesLength = reader.ReadInt32();
			int[][] entryIndexOrder = new int[entriesLength][];
			for(int i = 0; i < entriesLength; i++)
			{
				int entryIndexOrderLength = reader.ReadInt32();
				entryIndexOrder[i] = new int[entryIndexOrderLength];
				for(int t = 0; t < entryIndexOrderLength; t++)
				{
					string key = reader.ReadString();
					// Without tableInfo every key maps to -1, so its count is dropped.
					entryIndexOrder[i][t] = tableInfo != null ? DropTableRelationMappers.DATA[(int)tableInfo.ForeignKey].DeserializeKeyToIndex(key) : -1;
				}
			}
			DropCycle tempCycle = null;
			int dropCyclesByRarityLength = reader.ReadInt32();
			for(int i = 0; i < dropCyclesByRarityLength; i++)
			{
				if(i < dropCyclesByRarity.Length)
				{
					dropCyclesByRarity[i].Read(reader, entryIndexOrder[i], version);
				}
				else
				{
					// Saved rarities beyond the current count are read into a throwaway cycle and
					// discarded.
					tempCycle = tempCycle ?? new DropCycle();
					tempCycle.Read(reader, null, version);
				}
			}
		}

		public void Write(global::System.IO.BinaryWriter writer)
		{
			luckCycle.Write(writer);
			rarityCycle.Write(writer);
			writer.Write(entriesByRarity.Length);
			for(int i = 0; i < entriesByRarity.Length; i++)
			{
				writer.Write(entriesByRarity[i].Count);
				for(int t = 0; t < entriesByRarity[i].Count; t++)
				{
					// Entries are written as keys through the table's ForeignKey mapper rather
					// than as raw indexes.
					writer.Write(DropTableRelationMappers.DATA[(int)tableInfo.ForeignKey].SerializeIndexToKey(entriesByRarity[i][t].ForeignIndex));
				}
			}
			writer.Write(dropCyclesByRarity.Length);
			for(int i = 0; i < dropCyclesByRarity.Length; i++)
			{
				dropCyclesByRarity[i].Write(writer);
			}
		}

		public DropSequence Copy()
		{
			// tableInfo and the entry lists remain shared with the original; the unlock cache and
			// all cycles are copied.
			DropSequence sequence = (DropSequence)this.MemberwiseClone();
			sequence.unlockedEntryIndexesByRarityCache = new HashSet<int>[this.unlockedEntryIndexesByRarityCache.Length];
			for(int i = 0; i < unlockedEntryIndexesByRarityCache.Length; i++)
			{
				sequence.unlockedEntryIndexesByRarityCache[i] = new HashSet<int>(this.unlockedEntryIndexesByRarityCache[i]);
			}
			sequence.luckCycle = this.luckCycle.Copy();
			sequence.rarityCycle = this.rarityCycle.Copy();
			sequence.dropCyclesByRarity = new DropCycle[this.dropCyclesByRarity.Length];
			for(int i = 0; i < dropCyclesByRarity.Length; i++)
			{
				sequence.dropCyclesByRarity[i] = this.dropCyclesByRarity[i].Copy();
			}

			return sequence;
		}

		/// <summary>
		/// Each attempt advances the luck cycle, giving a seed from 1 to Difficulty, and tries Drop
		/// when seed + dropState &gt;= Difficulty. With Difficulty 4 and dropState 0, only seed 4
		/// passes, once per 4 attempts; dropState 2 lets seeds 2, 3 and 4 through. A failed Drop
		/// does not end the loop.
		/// </summary>
		public DropSequenceEntry LuckDraw(Random random, PlayerStatus status, int attempts)
		{
			int dropState = 0;
			if(tableInfo != null && tableInfo.DropStat != DropStatType.None && status != null)
			{
				dropState = DropStatHandlers.HANDLERS[(int)tableInfo.DropStat].Invoke(status);
			}
			// A positive drop stat turns zero attempts into one.
			if(dropState > 0 && attempts == 0) { attempts = 1; }
			for(int i = 0; i < attempts; i++)
			{
				// With Difficulty 0 the luck cycle is empty, so the seed is always 1 and every
				// attempt passes.
				int luckSeed = luckCycle.Next(random) + 1;
				if(luckSeed + dropState >= luckDifficulty)
				{
					DropSequenceEntry item = Drop(random);
					if(item != null) { return item; }
				}
			}
			return null;
		}

		public void RefreshUnlocks(PlayerStatus status)
		{
			for(int i = 0; i < entriesByRarity.Length; i++)
			{
				List<DropSequenceEntry> entries = entriesByRarity[i];
				HashSet<int> unlockedIndexes = unlockedEntryIndexesByRarityCache[i];
				unlockedIndexes.Clear();
				for(int t = 0; t < entries.Count; t++)
				{
					DropSequenceEntry entry = entries[t];
					if(DropTableRelationMappers.DATA[(int)tableInfo.ForeignKey].HasUnlocked(status, entry.ForeignIndex))
					{
						// Positions in the list are stored, not ForeignIndex values, because Drop
						// compares them with cycle indexes.
						unlockedEntryIndexesByRarityCache[i].Add(t);
					}
				}
			}
		}

		/// <summary>
		/// Picking a rarity advances the rarity cycle even when the result is null. Locked entries
		/// still use up their slots in the rarity's cycle while the loop looks for an unlocked
		/// position.
		/// </summary>
		public DropSequenceEntry Drop(Random random)
		{
			int rarity = rarityCycle.Next(random);
			if(entriesByRarity[rarity].Count == 0) { return null; }
			if(unlockedEntryIndexesByRarityCache[rarity].Count == 0) { return null; }
			int index = 0;
			do{
				index = dropCyclesByRarity[rarity].Next(random);
			}while(!unlockedEntryIndexesByRarityCache[rarity].Contains(index));
			return entriesByRarity[rarity][index];
		}
	}
}
