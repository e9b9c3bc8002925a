/*
 * Groups fifty EffectStat values that together describe what a mission variant changes, and moves
 * them between objects, a binary stream and other instances. A private integer indexer maps
 * positions 0 to 49 onto the backing fields, and Read, Write and Clear walk those positions, so
 * the stream layout follows the indexer's switch order rather than the order the properties are
 * declared. EffectProps finds the public EffectStat properties by reflection; it supplies the
 * count used by Write and Clear and the property list Clone copies through. Merge instead names
 * every stat explicitly, combining each one with the same stat of another instance.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace Paris.Game.Data
{
	public class MissionVariantStats : ICloneable
	{
		// This is just to make reading and writing efficient. The code split is ugly but necessary to save space.
		private EffectStat this[int index]
		{
			// Each case returns the field object itself, and since Read assigns through the
			// result, EffectStat is a reference type, so callers change the stored stat in place.
			// The index is the stat's slot in the binary stream, so a new stat needs a new field,
			// a public property and the next unused case number; reordering cases would make saved
			// data land on different stats.
			get
			{
				switch (index)
				{
					case 0: return _NoMinimap;
					case 1: return _NoSlowmo;
					case 2: return _ChallengeRoom;
					case 3: return _HardcoreSmallTreasureRoom;
					case 4: return _CrossroadRoom;
					case 5: return _LibraryRoom;
					case 6: return _Difficulty;
					case 7: return _LockedDoors;
					case 8: return _ShopRoom;
					case 9: return _EnemyWaves;
					case 10: return _NoFoodDrop;
					case 11: return _EnemyDamage;
					case 12: return _TreasureToughRoom;
					case 13: return _RelicShopRoom;
					case 14: return _GoldDrop;
					case 15: return _TraversalRoomDifficulty;
					case 16: return _BattleRoomDifficulty;
					case 17: return _HardcoreRoomDifficulty;
					case 18: return _LowGravity;
					case 19: return _GameSpeed;
					case 20: return _ActivateCreepLayer;
					case 21: return _ActivateInfestedLayer;
					case 22: return _ActivateLaserLayer;
					case 23: return _ActivateSpikesLayer;
					case 24: return _EliteEnemies;
					case 25: return _EnemyProjectileBig;
					case 26: return _DevilRoom;
					case 27: return _BulletSpeed;
					case 28: return _ExtraEnemyBulletDamage;
					case 29: return _TimeLimitPerRoom;
					case 30: return _HPLossAfterTimer;
					case 31: return _HPLossAfterTimerDelay;
					case 32: return _PoisonHPLoss;
					case 33: return _PoisonTimeDelay;
					case 34: return _TipRoom;
					case 35: return _WeaponShopRoom;
					case 36: return _QuakeTime;
					case 37: return _AllEliteBattleRoom;
					case 38: return _Fog;
					case 39: return _SlowmoShaderIntensity;
					case 40: return _CursedShrineRoom;
					case 41: return _ItemPriceMaxLimit;
					case 42: return _BountyBonusFoodLuck;
					case 43: return _ExtraFoodLuck;
					case 44: return _ExecutionerRoom;
					case 45: return _FreeFoodRoom;
					case 46: return _ShopHealRoom;
					case 47: return _GamblingRoom;
					case 48: return _SecretStashRoom;
					case 49: return _ShopPrice;
					default:
						// Reached for any index outside 0 to 49, for instance when Read gets a
						// stored count above 50, or when a public EffectStat property is added
						// without a case, which makes Count larger than the switch.
						throw new NotImplementedException("Missing effect stat in switch");
				}
			}
		}

		/// <summary>
		/// Rebuilt from reflection on every access. GetProperties returns only public properties,
		/// so the private indexer and Count are left out, and EffectProps itself is skipped because
		/// its type is a list; with the properties shown, the result holds 50 entries. Their order
		/// comes from reflection and is not relied on by Read or Write, which go through the
		/// indexer.
		/// </summary>
		public static List<global::System.Reflection.PropertyInfo> EffectProps
		{
			get
			{
				List<PropertyInfo> props = new List<PropertyInfo>();

				PropertyInfo[] infos = typeof(MissionVariantStats).GetProperties();
				foreach (PropertyInfo info in infos)
				{
					if (info.PropertyType == typeof(EffectStat))
					{
						props.Add(info);
					}
				}

				return props;
			}
		}

		/// <summary>
		/// Equals the number of public EffectStat properties, so it stays in step with the switch
		/// only while every such property has a matching case. Each read repeats the reflection
		/// scan.
		/// </summary>
		private int Count { get { return EffectProps.Count; } }

		private EffectStat _NoMinimap = new EffectStat();
		private EffectStat _NoSlowmo = new EffectStat();
		private EffectStat _ChallengeRoom = new EffectStat();
		private EffectStat _HardcoreSmallTreasureRoom = new EffectStat();
		private EffectStat _CrossroadRoom = new EffectStat();
		private EffectStat _LibraryRoom = new EffectStat();
		private EffectStat _Difficulty = new EffectStat();
		private EffectStat _LockedDoors = new EffectStat();
		private EffectStat _ShopRoom = new EffectStat();
		private EffectStat _EnemyWaves = new EffectStat();
		private EffectStat _NoFoodDrop = new EffectStat();
		private EffectStat _EnemyDamage = new EffectStat();
		private EffectStat _TreasureToughRoom = new EffectStat();
		private EffectStat _RelicShopRoom = new EffectStat();
		private EffectStat _GoldDrop = new EffectStat();
		private EffectStat _TraversalRoomDifficulty = new EffectStat();
		private EffectStat _BattleRoomDifficulty = new EffectStat();
		private EffectStat _HardcoreRoomDifficulty = new EffectStat();
		private EffectStat _LowGravity = new EffectStat();
		private EffectStat _GameSpeed = new EffectStat();
		private EffectStat _ActivateCreepLayer = new EffectStat();
		private EffectStat _ActivateInfestedLayer = new EffectStat();
		private EffectStat _ActivateLaserLayer = new EffectStat();
		private EffectStat _ActivateSpikesLayer = new EffectStat();
		private EffectStat _EliteEnemies = new EffectStat();
		private EffectStat _EnemyProjectileBig = new EffectStat();
		private EffectStat _DevilRoom = new EffectStat();
		private EffectStat _BulletSpeed = new EffectStat();
		private EffectStat _ExtraEnemyBulletDamage = new EffectStat();
		private EffectStat _TimeLimitPerRoom = new EffectStat();
		private EffectStat _HPLossAfterTimer = new EffectStat();
		private EffectStat _HPLossAfterTimerDelay = new EffectStat();
		private EffectStat _PoisonHPLoss = new EffectStat();
		private EffectStat _PoisonTimeDelay = new EffectStat();
		private EffectStat _TipRoom = new EffectStat();
		private EffectStat _WeaponShopRoom = new EffectStat();
		private EffectStat _QuakeTime = new EffectStat();
		private EffectStat _AllEliteBattleRoom = new EffectStat();
		private EffectStat _Fog = new EffectStat();
		private EffectStat _SlowmoShaderIntensity = new EffectStat();
		private EffectStat _CursedShrineRoom = new EffectStat();
		/// <summary>
		/// The only stat given a MergeType other than EffectStat's default here. Read overwrites
		/// MergeType from the stream, so this default survives only on instances that are never
		/// read, or when the stored count is 41 or less, since this stat sits at index 41.
		/// </summary>
		private EffectStat _ItemPriceMaxLimit = new EffectStat() { MergeType = EffectMerge.LeastPositive };
		private EffectStat _BountyBonusFoodLuck = new EffectStat();
		private EffectStat _ExtraFoodLuck = new EffectStat();
		private EffectStat _ExecutionerRoom = new EffectStat();
		private EffectStat _FreeFoodRoom = new EffectStat();
		private EffectStat _ShopHealRoom = new EffectStat();
		private EffectStat _GamblingRoom = new EffectStat();
		private EffectStat _SecretStashRoom = new EffectStat();
		private EffectStat _ShopPrice = new EffectStat();

		/// <summary>
		/// Each public property wraps one backing field, and its setter swaps in a different
		/// EffectStat object, which the indexer then returns; setting null would make Read, Write
		/// and Clear throw NullReferenceException at that index.
		/// </summary>
		[Description("If non-zero, Minimap is disabled")]
		public EffectStat NoMinimap { get { return _NoMinimap; } set { _NoMinimap = value; } }

		[Description("If non-zero, slowmo is not active in this mission")]
		public EffectStat NoSlowmo { get { return _NoSlowmo; } set { _NoSlowmo = value; } }

		[Description("If non-zero, a battle room will be converted to a challenge room")]
		public EffectStat ChallengeRoom { get { return _ChallengeRoom; } set { _ChallengeRoom = value; } }

		[Description("Add more hardcore small treasure in the variant")]
		public EffectStat HardcoreSmallTreasureRoom { get { return _HardcoreSmallTreasureRoom; } set { _HardcoreSmallTreasureRoom = value; } }

		[Description("Add more crossroad room in the variant")]
		public EffectStat CrossroadRoom { get { return _CrossroadRoom; } set { _CrossroadRoom = value; } }

		[Description("Add more libraires in the variant")]
		public EffectStat LibraryRoom { get { return _LibraryRoom; } set { _LibraryRoom = value; } }

		[Description("Difficulty Modifier")]
		public EffectStat Difficulty { get { return _Difficulty; } set { _Difficulty = value; } }

		[Description("Number of locked doors to add")]
		public EffectStat LockedDoors { get { return _LockedDoors; } set { _LockedDoors = value; } }

		[Description("Number of shop rooms to add")]
		public EffectStat ShopRoom { get { return _ShopRoom; } set { _ShopRoom = value; } }

		[Description("Extra enemy waves to add")]
		public EffectStat EnemyWaves { get { return _EnemyWaves; } set { _EnemyWaves = value; } }

		[Description("If non-zero, no food will drop")]
		public EffectStat NoFoodDrop { get { return _NoFoodDrop; } set { _NoFoodDrop = value; } }

		[Description("Percentage of extra enemy damage")]
		public EffectStat EnemyDamage { get { return _EnemyDamage; } set { _EnemyDamage = value; } }

		[Description("Number of Treasure Tough Room to add")]
		public EffectStat TreasureToughRoom { get { return _TreasureToughRoom; } set { _TreasureToughRoom = value; } }

		[Description("Number of Relic shop rooms to add")]
		public EffectStat RelicShopRoom { get { return _RelicShopRoom; } set { _RelicShopRoom = value; } }

		[Description("Percentage of extra gold drop")]
		public EffectStat GoldDrop { get { return _GoldDrop; } set { _GoldDrop = value; } }

		[Description("Extra difficulty for traversal rooms")]
		public EffectStat TraversalRoomDifficulty { get { return _TraversalRoomDifficulty; } set { _TraversalRoomDifficulty = value; } }

		[Description("Extra difficulty for battle rooms")]
		public EffectStat BattleRoomDifficulty { get { return _BattleRoomDifficulty; } set { _BattleRoomDifficulty = value; } }

		/// <summary>
		/// Backed by _HardcoreRoomDifficulty, index 17 in the indexer.
		/// </summary>
		[Description("Extra difficulty for hardcore rooms")]
		public EffectStat HardcodeRoomDifficulty { get { return _HardcoreRoomDifficulty; } set { _HardcoreRoomDifficulty = value; } }

		[Description("Percentage of speed to modify for low gravity")]
		public EffectStat LowGravity { get { return _LowGravity; } set { _LowGravity = value; } }

		[Description("Percentage of game speed to modifiy")]
		public EffectStat GameSpeed { get { return _GameSpeed; } set { _GameSpeed = value; } }

		[Description("If non-zero, activate special Creep layer in rooms")]
		public EffectStat ActivateCreepLayer { get { return _ActivateCreepLayer; } set { _ActivateCreepLayer = value; } }

		[Description("If non-zero, activate special Infested layer in rooms")]
		public EffectStat ActivateInfestedLayer { get { return _ActivateInfestedLayer; } set { _ActivateInfestedLayer = value; } }

		[Description("If non-zero, activate special Laser layer in rooms")]
		public EffectStat ActivateLaserLayer { get { return _ActivateLaserLayer; } set { _ActivateLaserLayer = value; } }

		[Description("If non-zero, activate special Spikes layer in rooms")]
		public EffectStat ActivateSpikesLayer { get { return _ActivateSpikesLayer; } set { _ActivateSpikesLayer = value; } }

		[Description("Percetage of elite enemies to use")]
		public EffectStat EliteEnemies { get { return _EliteEnemies; } set { _EliteEnemies = value; } }

		[Description("If non-zero, some enemy projectiles will be bigger")]
		public EffectStat EnemyProjectileBig { get { return _EnemyProjectileBig; } set { _EnemyProjectileBig = value; } }

		[Description("Number of devil rooms to add in the variant")]
		public EffectStat DevilRoom { get { return _DevilRoom; } set { _DevilRoom = value; } }

		[Description("Percentage of bullet speed")]
		public EffectStat BulletSpeed { get { return _BulletSpeed; } set { _BulletSpeed = value; } }

		[Description("Percentage of extra enemy bullet damage")]
		public EffectStat ExtraEnemyBulletDamage { get { return _ExtraEnemyBulletDamage; } set { _ExtraEnemyBulletDamage = value; } }

		[Description("Time limit per room in seconds")]
		public EffectStat TimeLimitPerRoom { get { return _TimeLimitPerRoom; } set { _TimeLimitPerRoom = value; } }

		[Description("HP to lose after timer")]
		public EffectStat HPLossAfterTimer { get { return _HPLossAfterTimer; } set { _HPLossAfterTimer = value; } }

		[Description("Time to wait between HP loss after room timer")]
		public EffectStat HPLossAfterTimerDelay { get { return _HPLossAfterTimerDelay; } set { _HPLossAfterTimerDelay = value; } }

		[Description("HP to lose with poison")]
		public EffectStat PoisonHPLoss { get { return _PoisonHPLoss; } set { _PoisonHPLoss = value; } }

		[Description("Time to wait between poison delay")]
		public EffectStat PoisonTimeDelay { get { return _PoisonTimeDelay; } set { _PoisonTimeDelay = value; } }

		[Description("Number of tip rooms to add")]
		public EffectStat TipRoom { get { return _TipRoom; } set { _TipRoom = value; } }

		[Description("Number of weapon shop rooms to add")]
		public EffectStat WeaponShopRoom { get { return _WeaponShopRoom; } set { _WeaponShopRoom = value; } }

		[Description("Time to wait between rock drops")]
		public EffectStat QuakeTime { get { return _QuakeTime; } set { _QuakeTime = value; } }

		[Description("Number of battle room with all elite enemies inside")]
		public EffectStat AllEliteBattleRoom { get { return _AllEliteBattleRoom; } set { _AllEliteBattleRoom = value; } }

		[Description("If non-zero, add fog in levels")]
		public EffectStat Fog { get { return _Fog; } set { _Fog = value; } }

		[Description("Percentage of intensity to add on the slow mo shader (without the pink color emphasis)")]
		public EffectStat SlowShaderIntensity { get { return _SlowmoShaderIntensity; } set { _SlowmoShaderIntensity = value; } }

		[Description("Number of Cursed Shrines rooms to add")]
		public EffectStat CursedShrineRoom { get { return _CursedShrineRoom; } set { _CursedShrineRoom = value; } }

		[Description("Max price of items that can appear in shops for this level.")]
		public EffectStat ItemPriceMaxLimit { get { return _ItemPriceMaxLimit; } set { _ItemPriceMaxLimit = value; } }

		[Description("Luck for getting 'bounty bonus' food in this level.")]
		public EffectStat BountyBonusFoodLuck { get { return _BountyBonusFoodLuck; } set { _BountyBonusFoodLuck = value; } }

		[Description("Luck for getting extra food in this level.")]
		public EffectStat ExtraFoodLuck { get { return _ExtraFoodLuck; } set { _ExtraFoodLuck = value; } }

		[Description("Number of Executioner rooms to add to the level.")]
		public EffectStat ExecutionerRoom { get { return _ExecutionerRoom; } set { _ExecutionerRoom = value; } }

		[Description("Number of Free Food rooms to add to the level.")]
		public EffectStat FreeFoodRoom { get { return _FreeFoodRoom; } set { _FreeFoodRoom = value; } }

		[Description("Number of Shop Heal rooms to add to the level.")]
		public EffectStat ShopHealRoom { get { return _ShopHealRoom; } set { _ShopHealRoom = value; } }

		[Description("Number of Gambling Room to add to the level.")]
		public EffectStat GamblingRoom { get { return _GamblingRoom; } set { _GamblingRoom = value; } }

		[Description("Number of Secret Stash Room to add to the level.")]
		public EffectStat SecretStashRoom { get { return _SecretStashRoom; } set { _SecretStashRoom = value; } }

		[Description("Percentage of Shop Price")]
		public EffectStat ShopPrice { get { return _ShopPrice; } set { _ShopPrice = value; } }

		/// <summary>
		/// Reads an Int32 count, then for each index from 0 an Int32 value and one byte cast to
		/// EffectMerge, stored into the existing stat objects. A stream written by Write holds 50
		/// entries and fills every stat; a smaller count leaves the later stats unchanged, for
		/// example a count of 10 updates indices 0 to 9 only, and a count above 50 throws once i
		/// reaches 50. A byte matching no EffectMerge member is still stored, since the cast does
		/// not check it.
		/// </summary>
		public void Read(BinaryReader reader)
		{
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				this[i].Value = reader.ReadInt32();
				this[i].MergeType = (EffectMerge)reader.ReadByte();
			}
		}
		/// <summary>
		/// Writes the layout Read expects: the count first, then each stat's Value and its
		/// MergeType narrowed to a byte, in indexer order. A merge type must fit in a byte to read
		/// back unchanged.
		/// </summary>
		public void Write(BinaryWriter writer)
		{
			// Count is taken once here, so the stored count and the loop bound match and the
			// reflection scan runs only once.
			int count = Count;
			writer.Write(count);
			for (int i = 0; i < count; i++)
			{
				writer.Write(this[i].Value);
				writer.Write((byte)this[i].MergeType);
			}
		}

		/// <summary>
		/// Combines each stat of this instance with the same-named stat of other by calling
		/// EffectStat.Merge on this side's object; how two values combine is up to EffectStat and
		/// its MergeType. The list is written out by hand rather than driven by the indexer or
		/// Count, so a new stat must also be added here or it is never merged. Its order differs
		/// from the indexer's, which does not matter because each call is passed only one pair. A
		/// null other throws at the first line.
		/// </summary>
		public void Merge(MissionVariantStats other)
		{
            NoMinimap.Merge(other.NoMinimap);
			NoSlowmo.Merge(other.NoSlowmo);
			HardcoreSmallTreasureRoom.Merge(other.HardcoreSmallTreasureRoom);
			CrossroadRoom.Merge(other.CrossroadRoom);
			LibraryRoom.Merge(other.LibraryRoom);
			Difficulty.Merge(other.Difficulty);
			LockedDoors.Merge(other.LockedDoors);
			ChallengeRoom.Merge(other.ChallengeRoom);
			ShopRoom.Merge(other.ShopRoom);
			EnemyWaves.Merge(other.EnemyWaves);
			NoFoodDrop.Merge(other.NoFoodDrop);
			EnemyDamage.Merge(other.EnemyDamage);
			TreasureToughRoom.Merge(other.TreasureToughRoom);
			RelicShopRoom.Merge(other.RelicShopRoom);
			GoldDrop.Merge(other.GoldDrop);
			TraversalRoomDifficulty.Merge(other.TraversalRoomDifficulty);
			BattleRoomDifficulty.Merge(other.BattleRoomDifficulty);
			HardcodeRoomDifficulty.Merge(other.HardcodeRoomDifficulty);
			LowGravity.Merge(other.LowGravity);
            GameSpeed.Merge(other.GameSpeed);
			ActivateCreepLayer.Merge(other.ActivateCreepLayer);
			ActivateInfestedLayer.Merge(other.ActivateInfestedLayer);
			ActivateLaserLayer.Merge(other.ActivateLaserLayer);
			ActivateSpikesLayer.Merge(other.ActivateSpikesLayer);
			EliteEnemies.Merge(other.EliteEnemies);
			EnemyProjectileBig.Merge(other.EnemyProjectileBig);
			DevilRoom.Merge(other.DevilRoom);
			BulletSpeed.Merge(other.BulletSpeed);
			ExtraEnemyBulletDamage.Merge(other.ExtraEnemyBulletDamage);
			TimeLimitPerRoom.Merge(other.TimeLimitPerRoom);
			HPLossAfterTimer.Merge(other.HPLossAfterTimer);
			HPLossAfterTimerDelay.Merge(other.HPLossAfterTimerDelay);
			PoisonHPLoss.Merge(other.PoisonHPLoss);
			PoisonTimeDelay.Merge(other.PoisonTimeDelay);
			TipRoom.Merge(other.TipRoom);
			WeaponShopRoom.Merge(other.WeaponShopRoom);
			QuakeTime.Merge(other.QuakeTime);
			AllEliteBattleRoom.Merge(other.AllEliteBattleRoom);
			Fog.Merge(other.Fog);
			SlowShaderIntensity.Merge(other.SlowShaderIntensity);
			CursedShrineRoom.Merge(other.CursedShrineRoom);
			ItemPriceMaxLimit.Merge(other.ItemPriceMaxLimit);
			BountyBonusFoodLuck.Merge(other.BountyBonusFoodLuck);
			ExtraFoodLuck.Merge(other.ExtraFoodLuck);
			ExecutionerRoom.Merge(other.ExecutionerRoom);
			FreeFoodRoom.Merge(other.FreeFoodRoom);
			ShopHealRoom.Merge(other.ShopHealRoom);
			GamblingRoom.Merge(other.GamblingRoom);
			SecretStashRoom.Merge(other.SecretStashRoom);
			ShopPrice.Merge(other.ShopPrice);
		}
		/// <summary>
		/// Calls Clear on each stat through the indexer. The loop condition reads Count on every
		/// pass, so the reflection scan runs once per check, 51 times in all for 50 stats.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < Count; i++)
			{
				this[i].Clear();
			}
		}

		/// <summary>
		/// Starts from a fresh instance, whose field initializers create default stats, then
		/// replaces each public EffectStat property with a clone of this instance's stat, so the
		/// copy shares no stat objects with the original. The private fields are reached only
		/// through their properties, all of which have setters.
		/// </summary>
		public object Clone()
		{
			MissionVariantStats stats = new MissionVariantStats();

			foreach (PropertyInfo prop in EffectProps)
			{
				// The cast requires each stat to implement ICloneable, and a property holding null
				// throws when Clone is called on it; how deep the copy goes is decided by
				// EffectStat's own Clone.
				prop.SetValue(stats, ((ICloneable)prop.GetValue(this, null)).Clone(), null);
			}

			return stats;
		}
	}
}
