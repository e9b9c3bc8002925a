/*
 * Holds every stat modifier an effect can carry, one EffectStat object per named property, and
 * moves them to and from a binary stream. The private indexer gives each stat a fixed position
 * from 0 to 126. Read and Write both walk that index order, so a stat's position in the indexer is
 * its position in the stream. Write gets its entry count from EffectProps, which finds the public
 * EffectStat properties by reflection. Clear and Add work on each stat by name, resetting it or
 * merging in the matching stat of another EffectStats, and the ICloneable copy rebuilds every
 * public property by cloning its value. All of these act on the EffectStat objects in place, so
 * the properties must already hold instances before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Paris.Game.Data
{
	public partial class EffectStats : ICloneable
	{
		/// <summary>
		/// Loads values from a stream laid out as one Int32 entry count, then that many records of
		/// an Int32 value and a one-byte merge type, for 4 + 5·count bytes in all. It writes into
		/// the EffectStat objects the properties already hold rather than creating new ones, so a
		/// reference to a stat taken before the call sees the loaded values. Stats beyond the count
		/// keep whatever value and merge type they held before the call.
		/// </summary>
		public void Read(BinaryReader reader)
		{
			// The count comes from the stream, not from Count, so a stream with fewer entries
			// still loads. With count 2, only ShotSpread (index 0) and ShotRange (index 1) are
			// filled, and the other 125 stats are left alone. A count above 127 reaches an index
			// the indexer maps to null, and the assignment then throws a NullReferenceException
			// after the earlier entries have been stored. A negative or zero count skips the loop.
			int count = reader.ReadInt32();

			// itr doubles as the indexer position, so the first record always lands in index 0 and
			// records are never skipped or reordered.
			for (int itr = 0; itr < count; ++itr)
			{
				// Each record is read value first and merge type second, the same order Write
				// emits them in. Swapping these two reads would misread every record. Running out
				// of data throws EndOfStreamException from BinaryReader, and any stats read before
				// that point stay overwritten.
				this[itr].Value = reader.ReadInt32();
				// Casting a byte to EffectMerge always succeeds in C#, even when the byte matches
				// no named member, so an unknown merge type is stored as it is rather than
				// rejected here.
				this[itr].MergeType = (EffectMerge)reader.ReadByte();
			}
		}

		/// <summary>
		/// Saves every stat in indexer order, using the record layout Read consumes: the count,
		/// then for each index the stat's Value and then its merge type as one byte. Read fills
		/// stats by position, so a stream stays readable only while the indexer keeps each stat at
		/// the same index. Appending a new stat at index 127 leaves older streams loading
		/// correctly. Inserting one in the middle shifts every later record onto the wrong stat.
		/// </summary>
		public void Write(BinaryWriter writer)
		{
			// Count runs a reflection query each time it is read, so it is taken once and reused
			// for both the header and the loop bound. The header must equal the number of records
			// written, because Read trusts it to know how many to consume.
			int count = Count;
			// BinaryWriter writes an int as four little-endian bytes, which is the form ReadInt32
			// in Read expects for the header.
			writer.Write(count);

			// Count and the indexer have to stay in step. Every index from 0 to Count - 1 needs a
			// case, because an unmapped index yields null and dereferencing it throws.
			for (int itr = 0; itr < count; ++itr)
			{
				// Read takes this field back with ReadInt32, so the round trip depends on Value
				// being written as a four-byte integer by whichever Write overload the compiler
				// picks for its type.
				writer.Write(this[itr].Value);
				// The merge type is narrowed to a byte to match the single ReadByte in Read, so
				// only the low eight bits of the EffectMerge value are written.
				writer.Write((byte)this[itr].MergeType);
			}
		}

		/// <summary>
		/// Maps a fixed position to its stat property for Read and Write. This numbering is the
		/// serialized layout: index 0 is ShotSpread, 18 is MaxHP and 126 is
		/// PetGoldBonusEndLargeLevelAmount. It does not depend on the order of the property
		/// declarations or on the order used in Clear and Add. Moving declarations around changes
		/// nothing in the stream, but renumbering a case does.
		/// </summary>
		private EffectStat this[int index]
		{
			get
			{
				// Each case returns the property rather than its backing field, so a stat that was
				// replaced through a setter is the one that gets read or written.
				switch (index)
				{
					// Case 0 is the first record after the header, so a stream whose count is 1
					// carries only ShotSpread.
					case 0: return ShotSpread;
					case 1: return ShotRange;
					case 2: return ShotFireRate;
					case 3: return ShotFireRateMaxCombo;
					case 4: return ShotAccuracy;
					case 5: return ShotBouncy;
					case 6: return ShotHeavy;
					case 7: return ShotCharge;
					case 8: return ShotDamage;
					case 9: return ShotDisable;
					case 10: return SlowmoBulletSpeed;
					case 11: return SlowmoShotFireRate;
					case 12: return SlowmoDisable;
					case 13: return SlowmoSlowdown;
					case 14: return HookRange;
					case 15: return HookDisable;
					case 16: return HookSpeed;
					case 17: return HookSpeedSlowmo;
					case 18: return MaxHP;
					case 19: return MaxSlowmoEnergy;
					case 20: return MaxPP;
					case 21: return PickupAttractionBonus;
					case 22: return MasterKey;
					case 23: return Vampirism;
					case 24: return ExtraJump;
					case 25: return MoveSpeed;
					case 26: return AirLock;
					case 27: return GoldLuck;
					case 28: return SubweaponLuck;
					case 29: return LootLuck;
					case 30: return TreasureLuck;
					case 31: return BountyBonusFoodLuck;
					case 32: return ExtraFoodLuck;
					case 33: return PerMissionTempHP;
					case 34: return PoisonResist;
					case 35: return DamageResistance;
					case 36: return DamageResistanceCombo;
					case 37: return DamageResistanceComboThreshold;
					case 38: return ExtraHPSubweaponUse;
					case 39: return ExtraChainCount;
					case 40: return HealItemEffect;
					case 41: return ShopPrice;
					case 42: return ShockStunImmune;
					case 43: return FallSpeed;
					case 44: return RevealSmallTreasures;
					case 45: return HazardResistance;
					case 46: return ExtraBombDamage;
					case 47: return ExtraForceFieldDuration;
					case 48: return ExtraEMPDuration;
					case 49: return ExtraBuddies;
					case 50: return ExtraExperience;
					case 51: return ExtraInvulnerability;
					case 52: return ShotDamageCombo;
					case 53: return ShotDamageComboThreshold;
					case 54: return ShotDamageHP;
					case 55: return ShotDamageHPThreshold;
					case 56: return ShotDamageBoss;
					case 57: return ShotDamageSmallEnemies;
					case 58: return ShotDamageAfterHit;
					case 59: return ShotDamageAfterHitTime;
					case 60: return ExtraShotDamageGold;
					case 61: return ExtraShotDamageGoldTier;
					case 62: return ShotDoubleSize;
					case 63: return ForceKnockback;
					case 64: return HPDrain;
					case 65: return HPDrainTime;
					case 66: return HPDrainBattle;
					case 67: return HPDrainBattleTime;
					case 68: return DifficultyModifier;
					case 69: return BreakableExtraGold;
					case 70: return BattleChestExtraGold;
					case 71: return BattleChestExtraHealing;
					case 72: return NoGold;
					case 73: return ExtraMaxHPShipCompleted;
					case 74: return ExtraPearlLargeLevel;
					case 75: return ExtraPearlMediumLevel;
					case 76: return MoreLibraryVariant;
					case 77: return MoreRelicShops;
					case 78: return MoreFoodRoom;
					case 79: return KillRechargeSlomo;
					case 80: return ExplosiveDamageResistance;
					case 81: return HPOnDeath;
					case 82: return ShotFireRateHPOneQuarter;
					case 83: return ShotFireRateHPTwoQuarter;
					case 84: return ShotFireRateHPThreeQuarter;
					case 85: return EnemyBulletSpeedModifier;
					case 86: return CriticalHitChance;
					case 87: return CriticalHitChanceCombo;
					case 88: return CriticalDamage;
					case 89: return FoodAtStart;
					case 90: return FastFallAttack;
					case 91: return RandomPerks;
					case 92: return RingAttach;
					case 93: return PetAngel;
					case 94: return PetDevil;
					case 95: return PetDropSubweaponEnemiesKilled;
					case 96: return PetGoldBonusKill;
					case 97: return PetGoldBonusCombo;
					case 98: return PetGoldBonusBattleRoomTime;
					case 99: return PetGoldBonusEndSmallLevelTime;
					case 100: return PetGoldBonusEndMediumLevelTime;
					case 101: return PetGoldBonusEndLargeLevelTime;
					case 102: return PetStatusBonusTimeThreshold;
					case 103: return PetStatsSpeed;
					case 104: return PetStatsFireRate;
					case 105: return GameSpeed;
					case 106: return EnemyExtraHP;
					case 107: return NormalBreakableGiveGold;
					case 108: return HPLossAtRoomEnter;
					case 109: return HideHPHud;
					case 110: return Dash;
					case 111: return PlayerMotionTrail;
					case 112: return AimLock;
					case 113: return XPPlayerLevel;
					case 114: return XPFirstRun;
					case 115: return XPBlackMarketItem;
					case 116: return XPRelic;
					case 117: return BattleRewardPefect;
					case 118: return BattleRewardSpeed;
					case 119: return ExtraBlackMarketCoin;
					case 120: return MaxHPPercentage;
					case 121: return PetGoldBonusKillAmount;
					case 122: return PetGoldBonusComboAmount;
					case 123: return PetGoldBonusBattleRoomAmount;
					case 124: return PetGoldBonusEndSmallLevelAmount;
					case 125: return PetGoldBonusEndMediumLevelAmount;
					// This is the last mapped index, which is why Read handles counts up to 127
					// and no higher.
					case 126: return PetGoldBonusEndLargeLevelAmount;
				}
				// An index outside 0 to 126, negative ones included, has no case and yields null.
				// The indexer itself does not throw; the exception comes only when the caller
				// touches the result.
				return null;
			}
		}

		/// <summary>
		/// Lists the public instance properties whose declared type is exactly EffectStat. The list
		/// is found by reflection on every access, so each call pays for a fresh GetProperties scan
		/// and returns a new list that the caller may change without affecting anyone else.
		/// </summary>
		public static List<PropertyInfo> EffectProps
		{
			get
			{
				var props = new List<PropertyInfo>();
				// Only public instance properties are scanned, so the private indexer, the private
				// Count and this static property never appear. Reflection does not promise any
				// order for GetProperties, so this list's order is not the indexer order and
				// cannot be used to pair entries with stream positions.
				var fullprops = typeof(EffectStats).GetProperties(BindingFlags.Public | BindingFlags.Instance);
				foreach (var prop in fullprops)
				{
					// The comparison is on the exact type. A property declared with a type derived
					// from EffectStat would be left out and would not be counted by Count.
					if (prop.PropertyType == typeof(EffectStat))
						props.Add(prop);
				}
				return props;
			}
		}
		/// <summary>
		/// Gives Write its entry count as the size of EffectProps. Any public EffectStat property
		/// added to this partial class raises it, so a new property also needs a matching indexer
		/// case, or Write reaches an index that yields null.
		/// </summary>
		private int Count { get { return EffectProps.Count; } }

		#region Properties
		/// <summary>
		/// Each property is a plain get and set over its own backing field, with no null check or
		/// copying, so the setter stores the very object it is given. EffectStat is a reference
		/// type, since the indexer can return null for it. Assigning one instance to two stats, or
		/// to two EffectStats objects, therefore makes Clear, Merge and Read on one visible through
		/// the other. Nothing in this class reads the Description text.
		/// </summary>
		[Description("Number of spread projectiles to add to the player's shot. If non-zero replaces regular projectiles with smaller, secondary projectiles")]
		public EffectStat ShotSpread { get { return _ShotSpread; } set { _ShotSpread = value; } }
		[Description("Percentage of range to increment")]
		public EffectStat ShotRange { get { return _ShotRange; } set { _ShotRange = value; } }
		[Description("Percentage of the fire rate. Higher firing rate, less cooldown, and vice versa")]
		public EffectStat ShotFireRate { get { return _ShotFireRate; } set { _ShotFireRate = value; } }
		[Description("Max combo for extra fire rate")]
		public EffectStat ShotFireRateMaxCombo { get { return _ShotFireRateMaxCombo; } set { _ShotFireRateMaxCombo = value; } }
		[Description("Percentage to subtract from the base projectile scatter ratio")]
		public EffectStat ShotAccuracy { get { return _ShotAccuracy; } set { _ShotAccuracy = value; } }
		[Description("If non-zero, shots have the Bouncy property - which allows them to bounce off of walls")]
		public EffectStat ShotBouncy { get { return _ShotBouncy; } set { _ShotBouncy = value; } }
		[Description("If non-zero, shots have the Heavy property - which applies gravity and weight to the shots")]
		public EffectStat ShotHeavy { get { return _ShotHeavy; } set { _ShotHeavy = value; } }
		[Description("If non-zero, the player can charge their weapon to release an alternative charged projectile.")]
		public EffectStat ShotCharge { get { return _ShotCharge; } set { _ShotCharge = value; } }
		[Description("A percentage modifier added to the player's base projectile damage")]
		public EffectStat ShotDamage { get { return _ShotDamage; } set { _ShotDamage = value; } }
		[Description("If non-zero, this is a curse that temporarily prevents you from firing your weapon.")]
		public EffectStat ShotDisable { get { return _ShotDisable; } set { _ShotDisable = value; } }
		[Description("A percentage modifier added to the base speed of bullets in slowmo.")]
		public EffectStat SlowmoBulletSpeed { get { return _SlowmoBulletSpeed; } set { _SlowmoBulletSpeed = value; } }
		[Description("A percentage modifier added to the base rate of bullets in slowmo.")]
		public EffectStat SlowmoShotFireRate { get { return _SlowmoShotFireRate; } set { _SlowmoShotFireRate = value; } }
		[Description("If non-zero, this is a curse that temporarily prevents you from using your slowmo.")]
		public EffectStat SlowmoDisable { get { return _SlowmoDisable; } set { _SlowmoDisable = value; } }
		[Description("Percentage of extra slowdown to apply")]
		public EffectStat SlowmoSlowdown { get { return _SlowmoSlowdown; } set { _SlowmoSlowdown = value; } }
		[Description("Percentage of range to add to the hook")]
		public EffectStat HookRange { get { return _HookRange; } set { _HookRange = value; } }
		[Description("If non-zero, this is a curse that temporarily prevents you from using your hookshot.")]
		public EffectStat HookDisable { get { return _HookDisable; } set { _HookDisable = value; } }
		[Description("Percentage of speed added to the hook attrack")]
		public EffectStat HookSpeed { get { return _HookSpeed; } set { _HookSpeed = value; } }
		[Description("Percentage of speed added to the hook attrack in slowmo")]
		public EffectStat HookSpeedSlowmo { get { return _HookSpeedSlowmo; } set { _HookSpeedSlowmo = value; } }
		[Description("Adds to the max HP the player has.")]
		public EffectStat MaxHP { get { return _MaxHP; } set { _MaxHP = value; } }
		[Description("Percentage of extra amount of max slowmo energy to add.")]
		public EffectStat MaxSlowmoEnergy { get { return _MaxSlowmoEnergy; } set { _MaxSlowmoEnergy = value; } }
		[Description("Adds to the max PP the player has.")]
		public EffectStat MaxPP { get { return _MaxPP; } set { _MaxPP = value; } }
		[Description("The amount of extra detection range to apply when checking for autocollectable pickups.")]
		public EffectStat PickupAttractionBonus { get { return _PickupAttractionBonus; } set { _PickupAttractionBonus = value; } }
		[Description("If non-zero, then all locked doors can be opened without keys.")]
		public EffectStat MasterKey { get { return _MasterKey; } set { _MasterKey = value; } }
		[Description("If non-zero, adds 1HP per killed enemy/character that is a valid vampirism target")]
		public EffectStat Vampirism { get { return _Vampirism; } set { _Vampirism = value; } }
		[Description("For each rank, allows one extra jump to be peformed when the player is in mid-air. ie, ExtraJump = 1 is \"double jump\", 2 is \"triple jump\", etc")]
		public EffectStat ExtraJump { get { return _ExtraJump; } set { _ExtraJump = value; } }
		[Description("Percentage of base player movement speed to add on top of their regular movement speed values")]
		public EffectStat MoveSpeed { get { return _MoveSpeed; } set { _MoveSpeed = value; } }
		[Description("If non-zero, activates an experimental thing where you can temporarily float in the air if you use the aim lock.")]
		public EffectStat AirLock { get { return _AirLock; } set { _AirLock = value; } }
		[Description("Luck bonus to add when rolling to see if we should drop an item from a gold-related table")]
		public EffectStat GoldLuck { get { return _GoldLuck; } set { _GoldLuck = value; } }
		[Description("Luck bonus to add when rolling to see if we should drop an item from a subweapon-related table.")]
		public EffectStat SubweaponLuck { get { return _SubweaponLuck; } set { _SubweaponLuck = value; } }
		[Description("Luck bonus to add when rolling to see if we should drop an item from a \"loot\"/basic item-related table.")]
		public EffectStat LootLuck { get { return _LootLuck; } set { _LootLuck = value; } }
		[Description("Luck bonus to add when rolling to see if we should drop an item from a treasure/relic-related table.")]
		public EffectStat TreasureLuck { get { return _TreasureLuck; } set { _TreasureLuck = value; } }
		[Description("Luck bonus to add when rolling to see if we should drop an item from the 'bounty bonus food' table.")]
		public EffectStat BountyBonusFoodLuck { get { return _BountyBonusFoodLuck; } set { _BountyBonusFoodLuck = value; } }
		[Description("Luck bonus to add when rolling to see if we should drop an item from the 'extra food' table.")]
		public EffectStat ExtraFoodLuck { get { return _ExtraFoodLuck; } set { _ExtraFoodLuck = value; } }
		[Description("Amount of TempHP (shields) to give the player each time a mission is complete.")]
		public EffectStat PerMissionTempHP { get { return _PerMissionTempHP; } set { _PerMissionTempHP = value; } }
		[Description("Percentage of damage to resist from \"poison\" (damage-over-time hazards). At full resistance, poison will still deal 1 damage")]
		public EffectStat PoisonResist { get { return _PoisonResist; } set { _PoisonResist = value; } }
		[Description("Percentage of damage resistance to enemies. If negative, increase the damage took by the player.")]
		public EffectStat DamageResistance { get { return _DamageResistance; } set { _DamageResistance = value; } }
		[Description("Percentage of damage resistance to enemies when combo threshold is met.")]
		public EffectStat DamageResistanceCombo { get { return _DamageResistanceCombo; } set { _DamageResistanceCombo = value; } }
		[Description("Combo threshold for [DamageResistanceCombo]")]
		public EffectStat DamageResistanceComboThreshold { get { return _DamageResistanceComboThreshold; } set { _DamageResistanceComboThreshold = value; } }
		[Description("Extra HP to add when using a subweapon")]
		public EffectStat ExtraHPSubweaponUse { get { return _ExtraHPSubweaponUse; } set { _ExtraHPSubweaponUse = value; } }
		[Description("Extra chain point to add when hurting an enemy")]
		public EffectStat ExtraChainCount { get { return _ExtraChainCount; } set { _ExtraChainCount = value; } }
		[Description("Percentage of extra heal item effect")]
		public EffectStat HealItemEffect { get { return _HealItemEffect; } set { _HealItemEffect = value; } }
		[Description("Percentage of shop price, to reduce use negative percentage")]
		public EffectStat ShopPrice { get { return _ShopPrice; } set { _ShopPrice = value; } }
		[Description("If non-zero, add shock stun immunity")]
		public EffectStat ShockStunImmune { get { return _ShockStunImmune; } set { _ShockStunImmune = value; } }
		[Description("Percentage to apply to fall speed")]
		public EffectStat FallSpeed { get { return _FallSpeed; } set { _FallSpeed = value; } }
		[Description("If non-zero, will reveal small treasures in the mini-map")]
		public EffectStat RevealSmallTreasures { get { return _RevealSmallTreasures; } set { _RevealSmallTreasures = value; } }
		[Description("Percentage of damage resistance from hazards")]
		public EffectStat HazardResistance { get { return _HazardResistance; } set { _HazardResistance = value; } }
		[Description("Percentage of damage to add to bombs")]
		public EffectStat ExtraBombDamage { get { return _ExtraBombDamage; } set { _ExtraBombDamage = value; } }
		[Description("Percentage of duration to add to force field/helmet")]
		public EffectStat ExtraForceFieldDuration { get { return _ExtraForceFieldDuration; } set { _ExtraForceFieldDuration = value; } }
		[Description("Percentage of duration to add to EMP")]
		public EffectStat ExtraEMPDuration { get { return _ExtraEMPDuration; } set { _ExtraEMPDuration = value; } }
		[Description("Percentage of extra buddies to spawn with subweapon Buddies")]
		public EffectStat ExtraBuddies { get { return _ExtraBuddies; } set { _ExtraBuddies = value; } }
		[Description("Percentage of extra experience to earn")]
		public EffectStat ExtraExperience { get { return _ExtraExperience; } set { _ExtraExperience = value; } }
		[Description("Percentage of extra invulnerability when getting hit")]
		public EffectStat ExtraInvulnerability { get { return _ExtraInvulnerability; } set { _ExtraInvulnerability = value; } }
		[Description("Extra shot damage percentage to deliver when reaching the combo threshold")]
		public EffectStat ShotDamageCombo { get { return _ShotDamageCombo; } set { _ShotDamageCombo = value; } }
		[Description("Combo threshold for delivering extra shot damage (greater-or-equal)")]
		public EffectStat ShotDamageComboThreshold { get { return _ShotDamageComboThreshold; } set { _ShotDamageComboThreshold = value; } }
		[Description("Extra shot damage percentage to deliver when reaching the lower HP threshold")]
		public EffectStat ShotDamageHP { get { return _ShotDamageHP; } set { _ShotDamageHP = value; } }
		[Description("HP threshold for delivering extra shot damage (less-or-equal)")]
		public EffectStat ShotDamageHPThreshold { get { return _ShotDamageHPThreshold; } set { _ShotDamageHPThreshold = value; } }
		[Description("Extra shot damage percentage to deliver when attacking boss")]
		public EffectStat ShotDamageBoss { get { return _ShotDamageBoss; } set { _ShotDamageBoss = value; } }
		/// <summary>
		/// This is the only stat without a Description attribute, so anything reading
		/// DescriptionAttribute finds none for it. It is still index 57 in the stream and is still
		/// handled by Clear, Add and cloning.
		/// </summary>
		public EffectStat ShotDamageSmallEnemies { get { return _ShotDamageSmallEnemies; } set { _ShotDamageSmallEnemies = value; } }
		[Description("Extra shot damage percentage to deliver after getting hit for [ShotDamageAfterHitTime]")]
		public EffectStat ShotDamageAfterHit { get { return _ShotDamageAfterHit; } set { _ShotDamageAfterHit = value; } }
		[Description("Time [ShotDamageAfterHit] is active")]
		public EffectStat ShotDamageAfterHitTime { get { return _ShotDamageAfterHitTime; } set { _ShotDamageAfterHitTime = value; } }
		[Description("Extra gun damage added every [ExtraShotDamageGoldTier].")]
		public EffectStat ExtraShotDamageGold { get { return _ExtraShotDamageGold; } set { _ExtraShotDamageGold = value; } }
		[Description("Number of gold required to increase the extra shot damage with gold")]
		public EffectStat ExtraShotDamageGoldTier { get { return _ExtraShotDamageGoldTier; } set { _ExtraShotDamageGoldTier = value; } }
		[Description("If non-zero, shot bullet size will be doubled")]
		public EffectStat ShotDoubleSize { get { return _ShotDoubleSize; } set { _ShotDoubleSize = value; } }
		[Description("If non-zero, each hurt will do a knockback")]
		public EffectStat ForceKnockback { get { return _ForceKnockback; } set { _ForceKnockback = value; } }
		[Description("HP to drain every [HPDrainTime].")]
		public EffectStat HPDrain { get { return _HPDrain; } set { _HPDrain = value; } }
		[Description("Time to wait between hp drains.")]
		public EffectStat HPDrainTime { get { return _HPDrainTime; } set { _HPDrainTime = value; } }
		[Description("HP to drain every [HPDrainBattleTime].")]
		public EffectStat HPDrainBattle { get { return _HPDrainBattle; } set { _HPDrainBattle = value; } }
		[Description("Time to wait between hp drains in battle.")]
		public EffectStat HPDrainBattleTime { get { return _HPDrainBattleTime; } set { _HPDrainBattleTime = value; } }
		[Description("Difficulty modifier")]
		public EffectStat DifficultyModifier { get { return _DifficultyModifier; } set { _DifficultyModifier = value; } }
		[Description("Percentage of extra gold to spawn with breakables")]
		public EffectStat BreakableExtraGold { get { return _BreakableExtraGold; } set { _BreakableExtraGold = value; } }
		[Description("Percentage of extra gold to spawn with battle chests")]
		public EffectStat BattleChestExtraGold { get { return _BattleChestExtraGold; } set { _BattleChestExtraGold = value; } }
		[Description("Percentage of extra healing to spawn with battle chests")]
		public EffectStat BattleChestExtraHealing { get { return _BattleChestExtraHealing; } set { _BattleChestExtraHealing = value; } }
		[Description("If non-zero, no gold will ever drop")]
		public EffectStat NoGold { get { return _NoGold; } set { _NoGold = value; } }
		[Description("Extra MaxHP to add when completing a ship")]
		public EffectStat ExtraMaxHPShipCompleted { get { return _ExtraMaxHPShipCompleted; } set { _ExtraMaxHPShipCompleted = value; } }
		[Description("If non-zero, give a extra pearl in large levels")]
		public EffectStat ExtraPearlLargeLevel { get { return _ExtraPearlLargeLevel; } set { _ExtraPearlLargeLevel = value; } }
		[Description("If non-zero, give a extra pearl in medium levels")]
		public EffectStat ExtraPearlMediumLevel { get { return _ExtraPearlMediumLevel; } set { _ExtraPearlMediumLevel = value; } }
		[Description("If non-zero, add more libraries variant")]
		public EffectStat MoreLibraryVariant { get { return _MoreLibraryVariant; } set { _MoreLibraryVariant = value; } }
		[Description("If non-zero, add more relic shops variant")]
		public EffectStat MoreRelicShops { get { return _MoreRelicShops; } set { _MoreRelicShops = value; } }
		[Description("If non-zero, add more food rooms")]
		public EffectStat MoreFoodRoom { get { return _MoreFoodRoom; } set { _MoreFoodRoom = value; } }
		/// <summary>
		/// The property is spelled KillRechargeSlomo while its backing field is
		/// _KillRechargeSlowmo. Reflection, the indexer (index 79), Clear and Add all go through
		/// the property name, so that spelling is the one callers must use.
		/// </summary>
		[Description("Percentage of slow to recharge after a kill")]
		public EffectStat KillRechargeSlomo { get { return _KillRechargeSlowmo; } set { _KillRechargeSlowmo = value; } }
		[Description("Percentage of damage resistance for explosive")]
		public EffectStat ExplosiveDamageResistance { get { return _ExplosiveDamageResistance; } set { _ExplosiveDamageResistance = value; } }
		[Description("HP to give when dying, only works once")]
		public EffectStat HPOnDeath { get { return _HPOnDeath; } set { _HPOnDeath = value; } }
		[Description("Percentage of fire rate to add when HP is between 0-1/4")]
		public EffectStat ShotFireRateHPOneQuarter { get { return _ShotFireRateHPOneQuarter; } set { _ShotFireRateHPOneQuarter = value; } }
		[Description("Percentage of fire rate to add when HP is between 1/4 and 2/4")]
		public EffectStat ShotFireRateHPTwoQuarter { get { return _ShotFireRateHPTwoQuarter; } set { _ShotFireRateHPTwoQuarter = value; } }
		[Description("Percentage of fire rate to add when HP is between 2/4 and 3/4")]
		public EffectStat ShotFireRateHPThreeQuarter { get { return _ShotFireRateHPThreeQuarter; } set { _ShotFireRateHPThreeQuarter = value; } }
		[Description("Percetange of speed modification to apply to enemy bullets")]
		public EffectStat EnemyBulletSpeedModifier { get { return _EnemyBulletSpeedModifier; } set { _EnemyBulletSpeedModifier = value; } }
		[Description("Percentage of change for critical hit")]
		public EffectStat CriticalHitChance { get { return _CriticalHitChance; } set { _CriticalHitChance = value; } }
		[Description("Max percentage of critical hit per combo")]
		public EffectStat CriticalHitChanceCombo { get { return _CriticalHitChanceCombo; } set { _CriticalHitChanceCombo = value; } }
		[Description("Percentage of extra critical damage")]
		public EffectStat CriticalDamage { get { return _CriticalDamage; } set { _CriticalDamage = value; } }
		[Description("Food to give at level start")]
		public EffectStat FoodAtStart { get { return _FoodAtStart; } set { _FoodAtStart = value; } }
		[Description("Number of hit point the fast fall attack delivers")]
		public EffectStat FastFallAttack { get { return _FastFallAttack; } set { _FastFallAttack = value; } }
		[Description("Number of perk points to pick at random")]
		public EffectStat RandomPerks { get { return _RandomPerks; } set { _RandomPerks = value; } }
		[Description("If non-zero, add ability to stop at a ring using L1/LB")]
		public EffectStat RingAttach { get { return _RingAttach; } set { _RingAttach = value; } }
		[Description("If non-zero, pet will be active")]
		public EffectStat PetAngel { get { return _PetAngel; } set { _PetAngel = value; } }
		[Description("If non-zero, the devil pet will be active")]
		public EffectStat PetDevil { get { return _PetDevil; } set { _PetDevil = value; } }
		[Description("Required number of enemies killed for the pet to drop a subweapon (bomb)")]
		public EffectStat PetDropSubweaponEnemiesKilled { get { return _PetDropSubweaponEnemiesKilled; } set { _PetDropSubweaponEnemiesKilled = value; } }
		[Description("Required number of enemies killed for the pet to drop a gold bonus")]
		public EffectStat PetGoldBonusKill { get { return _PetGoldBonusKill; } set { _PetGoldBonusKill = value; } }
		[Description("Combo number to reach for the pet to drop a gold bonus")]
		public EffectStat PetGoldBonusCombo { get { return _PetGoldBonusCombo; } set { _PetGoldBonusCombo = value; } }
		[Description("Maximum time (in seconds) to beat a battle room to get gold bonus")]
		public EffectStat PetGoldBonusBattleRoomTime { get { return _PetGoldBonusBattleRoomTime; } set { _PetGoldBonusBattleRoomTime = value; } }
		[Description("Maximum time (in seconds) to end a small level for the pet to give a gold bonus")]
		public EffectStat PetGoldBonusEndSmallLevelTime { get { return _PetGoldBonusEndSmallLevelTime; } set { _PetGoldBonusEndSmallLevelTime = value; } }
		[Description("Maximum time (in seconds) to end a medium level for the pet to give a gold bonus")]
		public EffectStat PetGoldBonusEndMediumLevelTime { get { return _PetGoldBonusEndMediumLevelTime; } set { _PetGoldBonusEndMediumLevelTime = value; } }
		[Description("Maximum time (in seconds) to end a large level for the pet to give a gold bonus")]
		public EffectStat PetGoldBonusEndLargeLevelTime { get { return _PetGoldBonusEndLargeLevelTime; } set { _PetGoldBonusEndLargeLevelTime = value; } }
		[Description("Time threshold (in seconds) for the stats bonus (Speed and Fire Rate)")]
		public EffectStat PetStatusBonusTimeThreshold { get { return _PetStatusBonusTimeThreshold; } set { _PetStatusBonusTimeThreshold = value; } }
		[Description("Percentage of how the pet affect player speed")]
		public EffectStat PetStatsSpeed { get { return _PetStatsSpeed; } set { _PetStatsSpeed = value; } }
		[Description("Percentage of how the pet affect the shot fire rate")]
		public EffectStat PetStatsFireRate { get { return _PetStatsFireRate; } set { _PetStatsFireRate = value; } }
		[Description("Percetange of extra game speed to give")]
		public EffectStat GameSpeed { get { return _GameSpeed; } set { _GameSpeed = value; } }
		[Description("Percentage of Extra HP enemy can have")]
		public EffectStat EnemyExtraHP { get { return _EnemyExtraHP; } set { _EnemyExtraHP = value; } }
		[Description("If non-zero, normal breakable give gold as well")]
		public EffectStat NormalBreakableGiveGold { get { return _NormalBreakableGiveGold; } set { _NormalBreakableGiveGold = value; } }
		[Description("HP to loose when entering a room (no kill)")]
		public EffectStat HPLossAtRoomEnter { get { return _HPLossAtRoomEnter; } set { _HPLossAtRoomEnter = value; } }
		[Description("If non-zero, hide HP and subweapon HUD")]
		public EffectStat HideHPHud { get { return _HideHPHud; } set { _HideHPHud = value; } }
		[Description("If non-zero, Right shoulder (RB or R1) will do a dash")]
		public EffectStat Dash { get { return _Dash; } set { _Dash = value; } }
		[Description("If non-zero, add a motion trail to the player")]
		public EffectStat PlayerMotionTrail { get { return _PlayerMotionTrail; } set { _PlayerMotionTrail = value; } }
		[Description("If positive, Aim Lock is active")]
		public EffectStat AimLock { get { return _AimLock; } set { _AimLock = value; } }
		[Description("Extra XP to give per player level")]
		public EffectStat XPPlayerLevel { get { return _XPPlayerLevel; } set { _XPPlayerLevel = value; } }
		[Description("Extra XP to give on first run")]
		public EffectStat XPFirstRun { get { return _XPFirstRun; } set { _XPFirstRun = value; } }
		[Description("Extra XP to give per black market item")]
		public EffectStat XPBlackMarketItem { get { return _XPBlackMarketItem; } set { _XPBlackMarketItem = value; } }
		[Description("Extra XP to give per relic")]
		public EffectStat XPRelic { get { return _XPRelic; } set { _XPRelic = value; } }
		/// <summary>
		/// In the same way, the property BattleRewardPefect wraps _BattleRewardPerfect. Code and
		/// reflection see the property name, and the stream sees only index 117.
		/// </summary>
		[Description("If non-zero, activate battle reward Pefect")]
		public EffectStat BattleRewardPefect { get { return _BattleRewardPerfect; } set { _BattleRewardPerfect = value; } }
		[Description("If non-zero, activate battle reward Speed")]
		public EffectStat BattleRewardSpeed { get { return _BattleRewardSpeed; } set { _BattleRewardSpeed = value; } }
		[Description("Number of extra Black Market Coin to give")]
		public EffectStat ExtraBlackMarketCoin { get { return _ExtraBlackMarketCoin; } set { _ExtraBlackMarketCoin = value; } }
		[Description("Percentage of Max HP to increase/reduce")]
		public EffectStat MaxHPPercentage { get { return _MaxHPPercentage; } set { _MaxHPPercentage = value; } }
		[Description("Amount of gold small to give for Pet: Gold Bonus Kill")]
		public EffectStat PetGoldBonusKillAmount { get { return _PetGoldBonusKillAmount; } set { _PetGoldBonusKillAmount = value; } }
		[Description("Amount of gold small to give for Pet: Gold Bonus Combo Amount")]
		public EffectStat PetGoldBonusComboAmount { get { return _PetGoldBonusComboAmount; } set { _PetGoldBonusComboAmount = value; } }
		[Description("Amount of gold small to give for Pet: Gold Bonus Battle Room")]
		public EffectStat PetGoldBonusBattleRoomAmount { get { return _PetGoldBonusBattleRoomAmount; } set { _PetGoldBonusBattleRoomAmount = value; } }
		[Description("Amount of gold small to give for Pet: Gold Bonus End Small Level")]
		public EffectStat PetGoldBonusEndSmallLevelAmount { get { return _PetGoldBonusEndSmallLevelAmount; } set { _PetGoldBonusEndSmallLevelAmount = value; } }
		[Description("Amount of small gold to give for Pet: Gold Bonus End Medium Level")]
		public EffectStat PetGoldBonusEndMediumLevelAmount { get { return _PetGoldBonusEndMediumLevelAmount; } set { _PetGoldBonusEndMediumLevelAmount = value; } }
		[Description("Amount of small gold to give for Pet: Gold Bonus End Large Level")]
		public EffectStat PetGoldBonusEndLargeLevelAmount { get { return _PetGoldBonusEndLargeLevelAmount; } set { _PetGoldBonusEndLargeLevelAmount = value; } }
		#endregion

		#region CoreFunctions
		/// <summary>
		/// Calls Clear on each of the 127 stats in place rather than assigning new objects, so
		/// references to individual stats held elsewhere stay valid and see the reset. The call
		/// order here differs from the indexer order, which does no harm because each stat is
		/// cleared on its own. A stat added to the class must be added here by hand, since nothing
		/// ties this list to EffectProps or the indexer.
		/// </summary>
		public void Clear()
		{
			ShotSpread.Clear();
			ShotRange.Clear();
			ShotFireRate.Clear();
			ShotFireRateMaxCombo.Clear();
			// The three HP-quarter fire-rate stats sit here beside the other fire-rate stats,
			// although the indexer places them at 82 to 84. Only the indexer order matters for the
			// stream.
			ShotFireRateHPOneQuarter.Clear();
			ShotFireRateHPTwoQuarter.Clear();
			ShotFireRateHPThreeQuarter.Clear();
			ShotAccuracy.Clear();
			ShotBouncy.Clear();
			ShotHeavy.Clear();
			ShotCharge.Clear();
			ShotDamage.Clear();
			ShotDisable.Clear();
			SlowmoBulletSpeed.Clear();
			SlowmoShotFireRate.Clear();
			SlowmoDisable.Clear();
			SlowmoSlowdown.Clear();
			HookRange.Clear();
			HookDisable.Clear();
			HookSpeed.Clear();
			HookSpeedSlowmo.Clear();
			MaxHP.Clear();
			MaxSlowmoEnergy.Clear();
			MaxPP.Clear();
			PickupAttractionBonus.Clear();
			MasterKey.Clear();
			Vampirism.Clear();
			ExtraJump.Clear();
			MoveSpeed.Clear();
			AirLock.Clear();
			GoldLuck.Clear();
			SubweaponLuck.Clear();
			LootLuck.Clear();
			TreasureLuck.Clear();
			BountyBonusFoodLuck.Clear();
			ExtraFoodLuck.Clear();
			PerMissionTempHP.Clear();
			PoisonResist.Clear();
			DamageResistance.Clear();
			DamageResistanceCombo.Clear();
			DamageResistanceComboThreshold.Clear();
			ExtraHPSubweaponUse.Clear();
			ExtraChainCount.Clear();
			HealItemEffect.Clear();
			ShopPrice.Clear();
			ShockStunImmune.Clear();
			FallSpeed.Clear();
			RevealSmallTreasures.Clear();
			HazardResistance.Clear();
			ExtraBombDamage.Clear();
			ExtraForceFieldDuration.Clear();
			ExtraEMPDuration.Clear();
			ExtraBuddies.Clear();
			ExtraExperience.Clear();
			ExtraInvulnerability.Clear();
			ShotDamageCombo.Clear();
			ShotDamageComboThreshold.Clear();
			ShotDamageHP.Clear();
			ShotDamageHPThreshold.Clear();
			ShotDamageBoss.Clear();
			ShotDamageSmallEnemies.Clear();
			ShotDamageAfterHit.Clear();
			ShotDamageAfterHitTime.Clear();
			ExtraShotDamageGold.Clear();
			ExtraShotDamageGoldTier.Clear();
			ShotDoubleSize.Clear();
			ForceKnockback.Clear();
			HPDrain.Clear();
			HPDrainTime.Clear();
			HPDrainBattle.Clear();
			HPDrainBattleTime.Clear();
			DifficultyModifier.Clear();
			BreakableExtraGold.Clear();
			BattleChestExtraGold.Clear();
			BattleChestExtraHealing.Clear();
			NoGold.Clear();
			ExtraMaxHPShipCompleted.Clear();
			ExtraPearlLargeLevel.Clear();
			ExtraPearlMediumLevel.Clear();
			MoreLibraryVariant.Clear();
			MoreRelicShops.Clear();
			MoreFoodRoom.Clear();
			KillRechargeSlomo.Clear();
			ExplosiveDamageResistance.Clear();
			HPOnDeath.Clear();
			EnemyBulletSpeedModifier.Clear();
			CriticalHitChance.Clear();
			CriticalHitChanceCombo.Clear();
			CriticalDamage.Clear();
			FoodAtStart.Clear();
			FastFallAttack.Clear();
			RandomPerks.Clear();
			RingAttach.Clear();
			PetAngel.Clear();
			PetDevil.Clear();
			PetDropSubweaponEnemiesKilled.Clear();
			PetGoldBonusKill.Clear();
			PetGoldBonusCombo.Clear();
			PetGoldBonusBattleRoomTime.Clear();
			PetGoldBonusEndSmallLevelTime.Clear();
			PetGoldBonusEndMediumLevelTime.Clear();
			PetGoldBonusEndLargeLevelTime.Clear();
			PetStatusBonusTimeThreshold.Clear();
			PetStatsSpeed.Clear();
			PetStatsFireRate.Clear();
			GameSpeed.Clear();
			EnemyExtraHP.Clear();
			NormalBreakableGiveGold.Clear();
			HPLossAtRoomEnter.Clear();
			HideHPHud.Clear();
			Dash.Clear();
			PlayerMotionTrail.Clear();
			AimLock.Clear();
			XPPlayerLevel.Clear();
			XPFirstRun.Clear();
			XPBlackMarketItem.Clear();
			XPRelic.Clear();
			BattleRewardPefect.Clear();
			BattleRewardSpeed.Clear();
			ExtraBlackMarketCoin.Clear();
			MaxHPPercentage.Clear();
			PetGoldBonusKillAmount.Clear();
			PetGoldBonusComboAmount.Clear();
			PetGoldBonusBattleRoomAmount.Clear();
			PetGoldBonusEndSmallLevelAmount.Clear();
			PetGoldBonusEndMediumLevelAmount.Clear();
			PetGoldBonusEndLargeLevelAmount.Clear();
		}

		/// <summary>
		/// Folds another set of modifiers into this one, stat by stat. Each stat here calls Merge
		/// with the stat of the same name in modifier, and EffectStat.Merge decides how the two
		/// values combine. This instance is the one that accumulates. Calling Add twice with the
		/// same modifier runs every Merge twice. A null modifier throws a NullReferenceException
		/// when the first argument is evaluated, before any stat has changed.
		/// </summary>
		public void Add(EffectStats modifier)
		{
			// Each call pairs a stat with the same-named stat of the modifier. Because the pairing
			// is by name rather than by index, the indexer order plays no part in Add.
			ShotSpread.Merge(modifier.ShotSpread);
			ShotRange.Merge(modifier.ShotRange);
			ShotFireRate.Merge(modifier.ShotFireRate);
			ShotFireRateMaxCombo.Merge(modifier.ShotFireRateMaxCombo);
			ShotFireRateHPOneQuarter.Merge(modifier.ShotFireRateHPOneQuarter);
			ShotFireRateHPTwoQuarter.Merge(modifier.ShotFireRateHPTwoQuarter);
			ShotFireRateHPThreeQuarter.Merge(modifier.ShotFireRateHPThreeQuarter);
			ShotAccuracy.Merge(modifier.ShotAccuracy);
			ShotBouncy.Merge(modifier.ShotBouncy);
			ShotHeavy.Merge(modifier.ShotHeavy);
			ShotCharge.Merge(modifier.ShotCharge);
			ShotDamage.Merge(modifier.ShotDamage);
			ShotDisable.Merge(modifier.ShotDisable);
			SlowmoBulletSpeed.Merge(modifier.SlowmoBulletSpeed);
			SlowmoShotFireRate.Merge(modifier.SlowmoShotFireRate);
			SlowmoDisable.Merge(modifier.SlowmoDisable);
			SlowmoSlowdown.Merge(modifier.SlowmoSlowdown);
			HookRange.Merge(modifier.HookRange);
			HookDisable.Merge(modifier.HookDisable);
			HookSpeed.Merge(modifier.HookSpeed);
			HookSpeedSlowmo.Merge(modifier.HookSpeedSlowmo);
			MaxHP.Merge(modifier.MaxHP);
			MaxSlowmoEnergy.Merge(modifier.MaxSlowmoEnergy);
			MaxPP.Merge(modifier.MaxPP);
			PickupAttractionBonus.Merge(modifier.PickupAttractionBonus);
			MasterKey.Merge(modifier.MasterKey);
			Vampirism.Merge(modifier.Vampirism);
			ExtraJump.Merge(modifier.ExtraJump);
			MoveSpeed.Merge(modifier.MoveSpeed);
			AirLock.Merge(modifier.AirLock);
			GoldLuck.Merge(modifier.GoldLuck);
			SubweaponLuck.Merge(modifier.SubweaponLuck);
			LootLuck.Merge(modifier.LootLuck);
			TreasureLuck.Merge(modifier.TreasureLuck);
			BountyBonusFoodLuck.Merge(modifier.BountyBonusFoodLuck);
			ExtraFoodLuck.Merge(modifier.ExtraFoodLuck);
			PerMissionTempHP.Merge(modifier.PerMissionTempHP);
			PoisonResist.Merge(modifier.PoisonResist);
			DamageResistance.Merge(modifier.DamageResistance);
			DamageResistanceCombo.Merge(modifier.DamageResistanceCombo);
			DamageResistanceComboThreshold.Merge(modifier.DamageResistanceComboThreshold);
			ExtraHPSubweaponUse.Merge(modifier.ExtraHPSubweaponUse);
			ExtraChainCount.Merge(modifier.ExtraChainCount);
			HealItemEffect.Merge(modifier.HealItemEffect);
			ShopPrice.Merge(modifier.ShopPrice);
			ShockStunImmune.Merge(modifier.ShockStunImmune);
			FallSpeed.Merge(modifier.FallSpeed);
			RevealSmallTreasures.Merge(modifier.RevealSmallTreasures);
			HazardResistance.Merge(modifier.HazardResistance);
			ExtraBombDamage.Merge(modifier.ExtraBombDamage);
			ExtraForceFieldDuration.Merge(modifier.ExtraForceFieldDuration);
			ExtraEMPDuration.Merge(modifier.ExtraEMPDuration);
			ExtraBuddies.Merge(modifier.ExtraBuddies);
			ExtraExperience.Merge(modifier.ExtraExperience);
			ExtraInvulnerability.Merge(modifier.ExtraInvulnerability);
			ShotDamageCombo.Merge(modifier.ShotDamageCombo);
			ShotDamageComboThreshold.Merge(modifier.ShotDamageComboThreshold);
			ShotDamageHP.Merge(modifier.ShotDamageHP);
			ShotDamageHPThreshold.Merge(modifier.ShotDamageHPThreshold);
			ShotDamageBoss.Merge(modifier.ShotDamageBoss);
			ShotDamageSmallEnemies.Merge(modifier.ShotDamageSmallEnemies);
			ShotDamageAfterHit.Merge(modifier.ShotDamageAfterHit);
			ShotDamageAfterHitTime.Merge(modifier.ShotDamageAfterHitTime);
			ExtraShotDamageGold.Merge(modifier.ExtraShotDamageGold);
			ExtraShotDamageGoldTier.Merge(modifier.ExtraShotDamageGoldTier);
			ShotDoubleSize.Merge(modifier.ShotDoubleSize);
			ForceKnockback.Merge(modifier.ForceKnockback);
			HPDrain.Merge(modifier.HPDrain);
			HPDrainTime.Merge(modifier.HPDrainTime);
			HPDrainBattle.Merge(modifier.HPDrainBattle);
			HPDrainBattleTime.Merge(modifier.HPDrainBattleTime);
			DifficultyModifier.Merge(modifier.DifficultyModifier);
			BreakableExtraGold.Merge(modifier.BreakableExtraGold);
			BattleChestExtraGold.Merge(modifier.BattleChestExtraGold);
			BattleChestExtraHealing.Merge(modifier.BattleChestExtraHealing);
			NoGold.Merge(modifier.NoGold);
			ExtraMaxHPShipCompleted.Merge(modifier.ExtraMaxHPShipCompleted);
			ExtraPearlLargeLevel.Merge(modifier.ExtraPearlLargeLevel);
			ExtraPearlMediumLevel.Merge(modifier.ExtraPearlMediumLevel);
			MoreLibraryVariant.Merge(modifier.MoreLibraryVariant);
			MoreRelicShops.Merge(modifier.MoreRelicShops);
			MoreFoodRoom.Merge(modifier.MoreFoodRoom);
			KillRechargeSlomo.Merge(modifier.KillRechargeSlomo);
			ExplosiveDamageResistance.Merge(modifier.ExplosiveDamageResistance);
			HPOnDeath.Merge(modifier.HPOnDeath);
			EnemyBulletSpeedModifier.Merge(modifier.EnemyBulletSpeedModifier);
			CriticalHitChance.Merge(modifier.CriticalHitChance);
			CriticalHitChanceCombo.Merge(modifier.CriticalHitChanceCombo);
			CriticalDamage.Merge(modifier.CriticalDamage);
			FoodAtStart.Merge(modifier.FoodAtStart);
			FastFallAttack.Merge(modifier.FastFallAttack);
			RandomPerks.Merge(modifier.RandomPerks);
			RingAttach.Merge(modifier.RingAttach);
			PetAngel.Merge(modifier.PetAngel);
			PetDevil.Merge(modifier.PetDevil);
			PetDropSubweaponEnemiesKilled.Merge(modifier.PetDropSubweaponEnemiesKilled);
			PetGoldBonusKill.Merge(modifier.PetGoldBonusKill);
			PetGoldBonusCombo.Merge(modifier.PetGoldBonusCombo);
			PetGoldBonusBattleRoomTime.Merge(modifier.PetGoldBonusBattleRoomTime);
			PetGoldBonusEndSmallLevelTime.Merge(modifier.PetGoldBonusEndSmallLevelTime);
			PetGoldBonusEndMediumLevelTime.Merge(modifier.PetGoldBonusEndMediumLevelTime);
			PetGoldBonusEndLargeLevelTime.Merge(modifier.PetGoldBonusEndLargeLevelTime);
			PetStatusBonusTimeThreshold.Merge(modifier.PetStatusBonusTimeThreshold);
			PetStatsSpeed.Merge(modifier.PetStatsSpeed);
			PetStatsFireRate.Merge(modifier.PetStatsFireRate);
			GameSpeed.Merge(modifier.GameSpeed);
			EnemyExtraHP.Merge(modifier.EnemyExtraHP);
			NormalBreakableGiveGold.Merge(modifier.NormalBreakableGiveGold);
			HPLossAtRoomEnter.Merge(modifier.HPLossAtRoomEnter);
			HideHPHud.Merge(modifier.HideHPHud);
			Dash.Merge(modifier.Dash);
			PlayerMotionTrail.Merge(modifier.PlayerMotionTrail);
			AimLock.Merge(modifier.AimLock);
			XPPlayerLevel.Merge(modifier.XPPlayerLevel);
			XPFirstRun.Merge(modifier.XPFirstRun);
			XPBlackMarketItem.Merge(modifier.XPBlackMarketItem);
			XPRelic.Merge(modifier.XPRelic);
			BattleRewardPefect.Merge(modifier.BattleRewardPefect);
			BattleRewardSpeed.Merge(modifier.BattleRewardSpeed);
			ExtraBlackMarketCoin.Merge(modifier.ExtraBlackMarketCoin);
			MaxHPPercentage.Merge(modifier.MaxHPPercentage);
			PetGoldBonusKillAmount.Merge(modifier.PetGoldBonusKillAmount);
			PetGoldBonusComboAmount.Merge(modifier.PetGoldBonusComboAmount);
			PetGoldBonusBattleRoomAmount.Merge(modifier.PetGoldBonusBattleRoomAmount);
			PetGoldBonusEndSmallLevelAmount.Merge(modifier.PetGoldBonusEndSmallLevelAmount);
			PetGoldBonusEndMediumLevelAmount.Merge(modifier.PetGoldBonusEndMediumLevelAmount);
			// As with Clear, this list is kept by hand and covers the same 127 stats. A stat left
			// out of it would never be merged.
			PetGoldBonusEndLargeLevelAmount.Merge(modifier.PetGoldBonusEndLargeLevelAmount);
		}
		
		/// <summary>
		/// Makes a copy by walking every public instance property, cloning its current value and
		/// assigning the clone to a fresh EffectStats. This is an explicit interface
		/// implementation, so it can be reached only through an ICloneable reference, as in
		/// ((ICloneable)stats).Clone(). The result is an object and has to be cast back to
		/// EffectStats.
		/// </summary>
		object ICloneable.Clone()
		{
			// The new object's constructor may already fill its properties, but the loop below
			// overwrites every public instance property, so what the copy ends up holding comes
			// from this instance.
			var ret = new EffectStats();
			// Unlike EffectProps, this takes every public instance property, not only the
			// EffectStat ones. Any public property added to the class must therefore be readable
			// and writable and must hold an ICloneable value.
			var props = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
			foreach(var prop in props)
			{
				// The as cast yields null when the value is null or does not implement ICloneable,
				// and calling Clone on that null throws a NullReferenceException. A property
				// without a public setter makes SetValue throw instead. Each property on the copy
				// receives whatever that value's own Clone returns.
				prop.SetValue(ret, (prop.GetValue(this, null) as ICloneable).Clone(), null);
			}

			// Whether the copy's stats are separate objects from this instance's depends on what
			// EffectStat.Clone returns. This method itself never assigns one of this instance's
			// values to the copy without passing it through Clone.
			return ret;
		}
		#endregion
	}
}
