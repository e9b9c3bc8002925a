/*
 * Checks DropManager against the test game data by reading and counting its drops. A seeded
 * MersenneTwister restarts the live sequences, and the first drop of the EnemySmall chain is then
 * read repeatedly. A recording spawner counts what DropAllItems spawns. A save is rebuilt with its
 * sequences doubled to check that Read consumes exactly them. DropManager is the shared singleton,
 * and the constructor refreshes its unlocks before each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.System;
using Paris.Game;
using Paris.Game.Actor.Pickups;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The drops DropManager hands out from the GoldSmall table: items 1 to 6, three common, two
	/// uncommon and one rare, in a table weighted 3, 2, 1.
	/// </summary>
	[Collection("Game")]
	public class DropManagerTests
	{
		private readonly DropManager drops;

		public DropManagerTests()
		{
			GameData.Load();
			drops = DropManager.Singleton;
			drops.RefreshUnlocks(null);
		}

		private class Spawner : IItemSpawner
		{
			public readonly List<ItemInfo> Spawned = new List<ItemInfo>();

			/// <summary>
			/// Ignores the position and burst speed and records the item count times, so a test can
			/// count the spawned drops.
			/// </summary>
			public void Spawn(GameObject2d creator, Vector3 position, int count, ItemInfo itemInfo, float dropBurstSpeedRatio)
			{
				for (int i = 0; i < count; i++)
				{
					Spawned.Add(itemInfo);
				}
			}
		}

		private int[] Sequence(int seed, int count)
		{
			MersenneTwister random = new MersenneTwister(seed);
			// The same generator restarts the sequences, so two calls with one seed start from the
			// same state, which the repeat check needs.
			drops.RestartLiveSequences(random);
			return Enumerable.Range(0, count).Select(i => drops.GetFirstDropInChain(random, null, DropCategoryType.EnemySmall).ForeignIndex).ToArray();
		}

		[Fact]
		public void EachCycleDropsEveryItemOnceInAnOrderTheSeedRepeats()
		{
			int[] sequence = Sequence(42, 12);

			// Six items make one cycle: sorted, each half of the twelve drops must be exactly
			// items 1 to 6.
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, sequence.Take(6).OrderBy(i => i));
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, sequence.Skip(6).OrderBy(i => i));
			Assert.Equal(sequence, Sequence(42, 12));
		}

		[Theory]
		[InlineData(0, 1)]
		[InlineData(1, 0)]
		public void NoGoldStatStopsTheGoldDrops(int noGold, int dropped)
		{
			PlayerStatus status = new PlayerStatus();
			status.Stats.NoGold = noGold;
			Spawner spawner = new Spawner();

			// Every category chain is one GoldSmall rule with Guarantee 1, so one drop is expected
			// unless NoGold stops it.
			drops.DropAllItems(spawner, null, Vector3.Zero, status, DropCategoryType.EnemySmall, null);

			Assert.Equal(dropped, spawner.Spawned.Count);
		}

		[Fact]
		public void SaveWithMoreSequencesThanTablesIsReadToItsEnd()
		{
			// A save from a game with twice the tables: the extra sequences are read past.
			MemoryStream saved = new MemoryStream();
			drops.Write(new BinaryWriter(saved));
			byte[] written = saved.ToArray();
			// The written save starts with an int count; the rest is the sequence data, copied
			// twice after a doubled count.
			int count = BitConverter.ToInt32(written, 0);
			byte[] sequences = written.Skip(sizeof(int)).ToArray();
			MemoryStream save = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(save);
			writer.Write(count * 2);
			writer.Write(sequences);
			writer.Write(sequences);
			// Reading this value back right after Read shows Read stopped at the end of the
			// doubled sequences.
			writer.Write(12345);

			save.Position = 0;
			BinaryReader reader = new BinaryReader(save);
			drops.Read(reader, SaveGame.SAVEGAME_CURRENTVERSION);

			Assert.Equal(12345, reader.ReadInt32());
		}
	}
}
