/*
 * Declares numeric identifiers for display languages, level kinds and item kinds. Each is a plain
 * enum whose members take consecutive integer values from 0 in declaration order. Each enum ends
 * with a Count member equal to the number of real members before it, so code can size arrays or
 * loop from 0 to Count. The ComponentModel import supplies the Browsable attribute that hides two
 * of those Count members from property-grid style editors.
 */
using System.ComponentModel;

namespace Paris.Game.Data {
	/// <summary>
	/// Values run English 0, French 1 and Japanese 2, so Count is 3 and can bound a loop or an
	/// array indexed by language.
	/// </summary>
	public enum Languages {
		English = 0,
		French,
		Japanese,
		/// <summary>
		/// Unlike the Count members of the other two enums, this one carries no Browsable(false),
		/// so editors that honor that attribute still list it.
		/// </summary>
		Count
	}

	// type of level to load
	public enum LevelType {
		/// <summary>
		/// Only the first member is pinned. The rest follow by position, so inserting a member
		/// anywhere shifts the value of every member after it.
		/// </summary>
		Traversal = 0,
		Start,
		End,
		Crossroad,
		Battle,
		Boss,
		Hardcore,
		Shop,
		ShopMini,
		ShopHeal,
		ShopRelic,
		ShopWeapon,
		ShopPerk,
		TreasureBasic,
		TreasureTough,
		Shrine,
		Library,
		Cargo,
		Helm,
		Devil,
		Tip,
		CursedShrine,
        GhostTraversal,
        GhostHardcore,
        GhostEnd,
        Challenge,
        GhostCrossroad,
        Executioner,
        FreeFood,
        Gambling,
        SecretStash,
        DesertTraversal,
        DesertEnd,
        LastBoss,
        DesertStart,
        UnconnectedCutsceneRoom,
		/// <summary>
		/// Count here is 36 (Traversal 0 through UnconnectedCutsceneRoom 35). Browsable(false)
		/// keeps this sentinel out of designer dropdowns while it stays usable in code.
		/// </summary>
		[Browsable(false)]
		Count
	}

	// type of item to load
	public enum ItemType {
		/// <summary>
		/// None at 0 is also the value of any uninitialized ItemType field or array slot, since an
		/// enum defaults to 0.
		/// </summary>
		None = 0,
		GoldA,						// 1
		GoldB,
		GoldC,
		GoldD,
		Food,						// 5
		Food2,
		Food3,
		Food4,
		BattleRewardSpeed,
		BattleRewardPerfect,		// 10
		Key,
		CoreShell01,
		CoreShell02,
		CoreShell03,
		CoreShell04,				// 15
		CoreShell05,
		CoreShell06,
		CoreShell07,
		CoreShell08,
		BountyCardBasic,			// 20
		BountyCardDesert,
		BountyCardMines,
		BountyCardWarship,
		BountyCardInfinite,
		ChallengeWhistle,			// 25 
		Shield,
		WpnGun,
		SubBomb,
		SubBuddy,
		SubEMP,						// 30
		SubForceField,
		TutorialItemGun,
		TutorialItemSlowmo,
		TutorialItemHook,
		TutorialEndLevel,			// 35
		BlackMarketCoin,
		PerkPackSilver,
		PerkPackGold,
		RelicItemRelicCommon01,
		RelicItemRelicCommon02,		// 40
		RelicItemRelicCommon03,
		RelicItemRelicCommon04,
		RelicItemRelicCommon05,
		RelicItemRelicCommon06,
		RelicItemRelicCommon07,		// 45
		RelicItemRelicCommon08,
		RelicItemRelicCommon09,
        RelicItemRelicCommon10,
        RelicItemRelicUncommon01,
		RelicItemRelicUncommon02,	// 50
		RelicItemRelicUncommon03,
		RelicItemRelicUncommon04,
		RelicItemRelicUncommon05,
		RelicItemRelicUncommon06,
		RelicItemRelicUncommon07,	// 55
		RelicItemRelicUncommon08,
		RelicItemRelicUncommon09,
        RelicItemRelicUncommon10,
		RelicItemRelicRare01,
		RelicItemRelicRare02,		// 60
		RelicItemRelicRare03,
		RelicItemRelicRare04,
		RelicItemRelicRare05,
		RelicItemRelicRare06,
		RelicItemRelicRare07,
        /// <summary>
        /// The explicit 66 equals the value counting would give anyway (Rare07 is 65), so it
        /// changes nothing now but fixes every later member. A member added above this line would
        /// make the entries before it share numbers with those from here on instead of shifting
        /// them, which C# allows without error.
        /// </summary>
        RelicItemRelicRare08 = 66,
        RelicItemRelicRare09,
        RelicItemRelicRare10,
		GwarlockGhostGem,			// 69
		// perk cards
		PerkCardItemAttract_1,		// 70
		PerkCardItemAttract_2,		// 71
		PerkCardBounceShot,			// 72
		PerkCardBreakableGold50_1,	// 73
		PerkCardDoubleBulletSize,	// 74
		PerkCardStraightBounceShot,	// 75
		PerkCardChargeShot,			// 76
		PerkCardCriticalHitChance10_1,	// 77
		PerkCardCriticalHitChance10_2,	// 78
		PerkCardCriticalHitChance5_1,	// 79
		PerkCardCriticalHitChance5_2,	// 80
		PerkCardCriticalHitChance5_3,	// 81
		PerkCardCriticalHitChanceCombo,	// 82
		PerkCardCriticalDamage100,		// 83
		PerkCardCriticalDamage50_1,		// 84
		PerkCardCriticalDamage50_2,		// 85
		PerkCardGunDamage500Gold,		// 86
		PerkCardGunDamageAfterHit100,		// 87
		PerkCardGunDamage100Percent,		// 88
		PerkCardGunDamageBoss25,		// 89
		PerkCardGunDamageCombo10_1,		// 90
		PerkCardGunDamageCombo10_2,		// 91
		PerkCardGunDamageCombo10,		// 92
		PerkCardGunDamageHP10,			// 93
		PerkCardGunDamageReckless,		// 94
		PerkCardGunDamageSmallEnemies,	// 95
		PerkCardDamageResistance20,	// 96
		PerkCardDamageResistance10,	// 97
		PerkCardDamageResistanceCombo20,		// 98
		PerkCardDoubleJump,			// 99
		PerkCardExplosiveResistance50,	// 100
		PerkCardFastFallAttack, 		// 101
		PerkCardFireRate10,				// 102
		PerkCardFireRate30,				// 103
		PerkCardFireRateHP,				// 104
		PerkCardFireRateCombo,			// 105
		PerkCardFallSlower,				// 106
		PerkCardExtraMaxHPShipCompleted,	// 107
		PerkCardGoldLuck_Start,			// 108
		PerkCardGoldLuck_1,				// 109
		PerkCardGoldLuck_2,				// 110
		PerkCardGunRange25_1,			// 111
		PerkCardGunRange25_2,			// 112
		PerkCardGunRange50,				// 113
		PerkCardHazardResistance,		// 114
		PerkCardSnacky_1,				// 115	
		PerkCardSnacky_2,				// 116
		/// <summary>
		/// The trailing numbers are hand-written and hold only while declaration order stays
		/// unchanged. Snacky_4 gets 117 and Snacky_3 gets 118 because values follow position, not
		/// the suffix.
		/// </summary>
		PerkCardSnacky_4,				// 117
		PerkCardSnacky_3,				// 118
		PerkCardHealSubweaponUse5,		// 119
		PerkCardHealItemEffect100,		// 120
		PerkCardHealItemEffect50,		// 121
		PerkCardHealItemEffect25,		// 122
		PerkCardHookSpeedSlowmo100,		// 123
		PerkCardHookSpeed50,			// 124
		PerkCardKillRechargeSlowmo50,		// 125
		PerkCardInvulnerability100_1,	// 126
		PerkCardMasterKey,				// 127
		PerkCardXP50_HPDrain,			// 128
		PerkCardMaxHP_10_5,				// 129
		PerkCardMaxHP_10_2,				// 130
		PerkCardMaxHP_10_1,				// 131
		PerkCardMaxHP_10_4,				// 132
		PerkCardMaxHP_10_3,				// 133
		PerkCardMaxHP_20_1,				// 134
		PerkCardMaxHP_20_2,				// 135
		PerkCardMaxHP_20_3,				// 136
		PerkCardMaxHP_20_4,				// 137
		PerkCardMaxHP_5_1,				// 138
		PerkCardMaxHP_5_2,				// 139
		PerkCardMaxHP_5_3,				// 140
		PerkCardMaxHP_5_4,				// 141
		PerkCardBattleChestMoreGold,	// 142
		PerkCardBattleChestMoreHealing,	// 143
		PerkCardMovementSpeed10_1,		// 144
		PerkCardMovementSpeed10_2,		// 145
		PerkCardMovementSpeed25,		// 146
		PerkCardPetDropSubweapon,		// 147
		PerkCardPetGoldBonusCombo,		// 148
		PerkCardPetGoldBonusKill,		// 149
		PerkCardPetGoldBonusBattleRoom,	// 150
		PerkCardPetGoldBonusQuickEndLevel,		// 151
		PerkCardPoisonResist,			// 152
		PerkCardTreasureHunter_1,		// 153
		PerkCardShield_2,				// 154
		PerkCardShield_1,				// 155
		PerkCardShockStunImmunity,		// 156
		PerkCardShopPrice10_1,			// 157
		PerkCardShopPrice10_2,			// 158
		PerkCardShopPrice20,			// 159
		PerkCardSlowerEnemyBullets,		// 160
		PerkCardSlowerEnemyBullets_1,	// 161
		PerkCardSlowmoMeter25,			// 162
		PerkCardSlowmoMeter25_1,		// 163
		PerkCardSlowmoMeter50,			// 164
		PerkCardSlowmoSlowdown25,		// 165
		PerkCardSlowmoSlowdown50,			// 166
		PerkCardSpread_1,				// 167
		PerkCardSpread_2,				// 168
		PerkCardSubweaponBombDamage25,	// 169
		PerkCardSubweaponBombDamage50,	// 170
		PerkCardSubweaponBuddies100,	// 171
		PerkCardSubweaponEMPDuration100,		// 172
		PerkCardSubweaponHelmet100,		// 173
		PerkCardSubweaponHelmet50,		// 174
		PerkCardSubweaponLuck_Start,	// 175
		PerkCardSubweaponLuck_1,		// 176
		PerkCardSubweaponLuck_2,		// 177
		PerkCardPhoenix,				// 178
		PerkCardXP10_1,				// 179
		PerkCardXP10_2,				// 180
		PerkCardXP25_1,				// 181
		PerkCardXP25_2,				// 182
		PerkCardXP50,				// 183
		PerkCardCurse_LessSlowmo,		// 184
		PerkCardCurse_HPDrain,			// 185
		PerkCardCurse_HPDrainBattle,	// 186
		PerkCardCurse_MoreDamage,		// 187
		PerkCardCurse_LessGunDamage,	// 188
		PerkCardCurse_LessFireRate,		// 189
		PerkCardCurse_LessHealEffect,		// 190
		PerkCardCurse_HPLossEnterRoom,	// 191
		PerkCardCurse_LessMaxHP,		// 192	
		/// <summary>
		/// PerkCardDash takes 193, one past the last hand-numbered curse card, and has no trailing
		/// number.
		/// </summary>
		PerkCardDash,
		/// <summary>
		/// Count is 194 and, like the LevelType sentinel, is hidden from designers. New items
		/// belong before it so it keeps matching the member count.
		/// </summary>
		[Browsable(false)]
		Count
	}
}
