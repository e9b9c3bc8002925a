/*
 * Checks EffectStats merging and serialization: Add combines each stat by its own merge rule, and
 * Write then Read must restore both values and merge rules and consume the whole stream.
 */
using System.IO;
using Paris.Game.Data;
using Xunit;

namespace Paris.Tests
{
	public class EffectStatsTests
	{
		[Fact]
		public void AddMergesEachStatByTheIncomingRule()
		{
			EffectStats total = new EffectStats();
			total.MaxHP.Value = 4;
			EffectStats perk = new EffectStats();
			perk.MaxHP.Value = 2;
			perk.DamageResistance.Value = 50;
			perk.DamageResistanceComboThreshold.Value = 3;

			total.Add(perk);
			total.Add(perk);

			// MaxHP adds: 4 + 2 + 2 = 8.
			Assert.Equal(8, total.MaxHP.Value);
			// ScaledPercentage: 0 + 100*50/100 = 50, then 50 + 50*50/100 = 75.
			Assert.Equal(75, total.DamageResistance.Value);
			// LeastPositive keeps the smallest positive value.
			Assert.Equal(3, total.DamageResistanceComboThreshold.Value);
		}

		[Fact]
		public void WriteThenReadKeepsValuesAndMergeRules()
		{
			EffectStats stats = new EffectStats();
			stats.ShotDamage.Value = 7;
			// Setting a merge rule checks that the rule itself is serialized, not just the value.
			stats.ShotDamage.MergeType = EffectMerge.Greatest;
			MemoryStream stream = new MemoryStream();
			stats.Write(new BinaryWriter(stream));

			stream.Position = 0;
			EffectStats read = new EffectStats();
			read.Read(new BinaryReader(stream));

			Assert.Equal(7, read.ShotDamage.Value);
			Assert.Equal(EffectMerge.Greatest, read.ShotDamage.MergeType);
			// Position equal to Length means Read consumed every byte Write produced.
			Assert.Equal(stream.Length, stream.Position);
		}
	}
}
