/*
 * Defines groups of named integer constants, one enum per list of animation or palette names, with
 * no methods, fields or shared state. No member is given an explicit value, so each one equals its
 * zero-based position in its own declaration, and the first member is also the enum's default
 * value. The enums are independent: a name that recurs in two of them, such as Idle or Default,
 * carries whatever number its position gives it there. Inserting, removing or reordering a member
 * renumbers every later member of that enum, while appending at the end leaves existing numbers
 * unchanged.
 */
namespace Paris.AnimationData
{
	/// <summary>
	/// Thirteen members numbered 0 to 12. Related names are not kept together: Ship is 6 and
	/// ShipBgwindow is 7, but FrontflagFlinthookAnimated is 8, well away from the other Frontflag
	/// entries at 1 to 5. A numeric range therefore cannot select one family of names.
	/// </summary>
	public enum BossdefeatedAnimList {
		BackflagBoss,
		FrontflagBossBasic,
		FrontflagBossMines,
		FrontflagBossWarship,
		FrontflagFlinthookDown,
		FrontflagFlinthookUp,
		Ship,
		ShipBgwindow,
		FrontflagFlinthookAnimated,
		Lights,
		ShiptopBasic,
		ShiptopMine,
		ShiptopWarship,
	}
	/// <summary>
	/// Raised is 0 and is the default value. Closing is 2 and Raising is 3, so the two transitions
	/// do not sit next to the resting states they lead to.
	/// </summary>
	public enum BossplatformAnimList {
		Raised,
		Closed,
		Closing,
		Raising,
	}
	public enum BouncingAnimList {
		Idle,
		Bounce,
	}
	/// <summary>
	/// Big boss windows follow a stride of two: boss n is 2n - 1 and its Hardcore variant is 2n, so
	/// Boss03 is 5 and Boss03Hardcore is 6. The Unknown variants break this pattern. Big ones are
	/// 16 to 19 and medium ones are 21 to 24, with MenusWindowBigTutorial at 20 between them, so no
	/// single offset maps a boss window to its Unknown form.
	/// </summary>
	public enum BountyscreenAnimList {
		MenusPortraitBounty,
		MenusWindowBigBoss01,
		MenusWindowBigBoss01Hardcore,
		MenusWindowBigBoss02,
		MenusWindowBigBoss02Hardcore,
		MenusWindowBigBoss03,
		MenusWindowBigBoss03Hardcore,
		MenusWindowBigBoss04,
		MenusWindowBigBoss04Hardcore,
		MenusWindowMediumBoss01,
		MenusWindowMediumBoss02,
		MenusWindowMediumBoss03,
		MenusWindowMediumBoss04,
		MenusWindowBigStatus,
		MenusWindowMediumStatus,
		MenusWindowSmallStatus,
		MenusWindowBigBoss01Unknown,
		MenusWindowBigBoss02Unknown,
		MenusWindowBigBoss03Unknown,
		MenusWindowBigBoss04Unknown,
		MenusWindowBigTutorial,
		MenusWindowMediumBoss01Unknown,
		MenusWindowMediumBoss02Unknown,
		MenusWindowMediumBoss03Unknown,
		MenusWindowMediumBoss04Unknown,
		MenusWindowMediumTutorial,
		MenusWindowBigInfiniteUnknown,
		MenusWindowMediumInfiniteUnknown,
		MenusWindowBigInfiniteHardcore,
		MenusWindowBigInfiniteSelected,
		MenusWindowBigInfiniteUnselected,
	}
	/// <summary>
	/// Eighty-eight members numbered 0 to 87. Blocks vary in size: Barrel01 takes 0 to 5, Basket02
	/// takes only 18 to 22 because it has three breaks, and Jug01 takes 35 to 38 with no Bottom. A
	/// fixed stride cannot locate an object's frames. Barrel04 lists Idle (83) before its breaks
	/// (84 to 86), and Barrel01PoisonBottom is 87, far from Barrel01PoisonIdle at 75.
	/// </summary>
	public enum BreakablesAnimList {
		Barrel01Bottom,
		Barrel01Break01,
		Barrel01Break02,
		Barrel01Break03,
		Barrel01Break04,
		Barrel01Idle,
		Barrel02Bottom,
		Barrel02Break01,
		Barrel02Break02,
		Barrel02Break03,
		Barrel02Break04,
		Barrel02Idle,
		Basket01Bottom,
		Basket01Break01,
		Basket01Break02,
		Basket01Break03,
		Basket01Break04,
		Basket01Idle,
		Basket02Bottom,
		Basket02Break01,
		Basket02Break02,
		Basket02Break03,
		Basket02Idle,
		Crate01Bottom,
		Crate01Break01,
		Crate01Break02,
		Crate01Break03,
		Crate01Break04,
		Crate01Idle,
		Crate02Bottom,
		Crate02Break01,
		Crate02Break02,
		Crate02Break03,
		Crate02Break04,
		Crate02Idle,
		Jug01Break01,
		Jug01Break02,
		Jug01Break03,
		Jug01Idle,
		Jug02Break01,
		Jug02Break02,
		Jug02Break03,
		Jug02Break04,
		Jug02Break05,
		Jug02Idle,
		Jug03Break01,
		Jug03Break02,
		Jug03Break03,
		Jug03Break04,
		Jug03Break05,
		Jug03Idle,
		Jug04Break01,
		Jug04Break02,
		Jug04Break03,
		Jug04Break04,
		Jug04Idle,
		Jug05Break01,
		Jug05Break02,
		Jug05Break03,
		Jug05Break04,
		Jug05Break05,
		Jug05Idle,
		Jug06Break01,
		Jug06Break02,
		Jug06Break03,
		Jug06Break04,
		Jug06Idle,
		Pouch01Break01,
		Pouch01Break02,
		Pouch01Break03,
		Pouch01Idle,
		Pouch02Break01,
		Pouch02Break02,
		Pouch02Idle,
		Barrel01ExplosiveIdle,
		Barrel01PoisonIdle,
		Barrel03Bottom,
		Barrel03Break01,
		Barrel03Break02,
		Barrel03Break03,
		Barrel03Break04,
		Barrel03Idle,
		Barrel04Bottom,
		Barrel04Idle,
		Barrel04Break01,
		Barrel04Break02,
		Barrel04Break03,
		Barrel01PoisonBottom,
	}
	/// <summary>
	/// Default is 0 and is the value of an uninitialized field of this type; Flash is 1.
	/// </summary>
	public enum BreakablesPaletteList {
		Default,
		Flash,
	}
	/// <summary>
	/// The single member Idle is 0, so it is also the default value.
	/// </summary>
	public enum CannonballAnimList {
		Idle,
	}
	public enum CannonballPaletteList {
		Default,
		Flash,
	}
	public enum ChallengesAnimList {
		IllustrationsMenusChallenges,
		IllustrationsMenusChallengesDaily,
		IllustrationsMenusChallengesLeaderboard,
		IllustrationsMenusChallengesWeekly,
		MenusWindowBigChallenges,
		MenusWindowBigDaily,
		MenusWindowBigLeaderboards,
		MenusWindowBigWeekly,
		MenusWindowMediumChallenges,
		MenusWindowMediumDaily,
		MenusWindowMediumLeaderboards,
		MenusWindowMediumWeekly,
		MenusWindowSmallChallenges,
		MenusWindowSmallDaily,
		MenusWindowSmallLeaderboards,
		MenusWindowSmallWeekly,
	}
	public enum ClepsydreAnimList {
		RedIdle,
		BlueIdle,
		Spin,
	}
	/// <summary>
	/// A Selected variant is not always its base value plus one. A is 2 and ASelected is 3, but B
	/// is 4 while BSelected is 7, because Back (5) and BackSelected (6) come between them.
	/// </summary>
	public enum ControlsAnimList {
		MenusArrowIdle,
		MenusArrowSelected,
		MenusButtonsA,
		MenusButtonsASelected,
		MenusButtonsB,
		MenusButtonsBack,
		MenusButtonsBackSelected,
		MenusButtonsBSelected,
		MenusButtonsStart,
		MenusButtonsStartSelected,
		MenusButtonsX,
		MenusButtonsXSelected,
		MenusButtonsY,
		MenusButtonsYSelected,
		CoreitemsBoss3,
		MenusBlocked,
		MenusButtonsLb,
		MenusButtonsLbSelected,
		MenusButtonsRb,
		MenusButtonsRbSelected,
		MenusCategorydotsIdle,
		MenusCategorydotsSelected,
		NewiconSelected,
		NewiconUnselected,
		ButtonlsDown,
		ButtonlsLeft,
		ButtonlsRight,
		ButtonlsUp,
		MenuCoin,
		MenuGhostcoin,
	}
	/// <summary>
	/// Thirteen members numbered 0 to 12. The 1stcore variants are 9 and 10, after CompassOpenidle
	/// at 8, and are not next to CompassChomp (0) or CompassPrechomp (6).
	/// </summary>
	public enum CorescompassAnimList {
		CompassChomp,
		CompassClosedidle,
		CompassOpening,
		CompassFinding,
		CompassFoundidle,
		CompassFoundExposure,
		CompassPrechomp,
		CompassClosing,
		CompassOpenidle,
		CompassChomp1stcore,
		CompassPrechomp1stcore,
		CompassendFindingloop,
		CompassendPrefinding,
	}
	public enum CorescoreAnimList {
		Core,
		Bigcore,
		CoreGhost,
		BigcoreGhost,
	}
	public enum CoresshellAnimList {
		Bigcoreshell01,
		Bigcoreshell02,
		Bigcoreshell03,
		Bigcoreshell04,
		Bigcoreshell05,
		Bigcoreshell06,
		Bigcoreshell07,
		Bigcoreshell08,
		BigwhistleActive,
		BigwhistleIdle,
	}
	public enum CoresshellPaletteList {
		Default,
		Flash,
	}
	/// <summary>
	/// Three groups of five with the same part order, so the same part in the next group is five
	/// higher. For example, BasicTop is 4, MinesTop is 9 and WarshipTop is 14.
	/// </summary>
	public enum DanglingsAnimList {
		BasicBigBottom,
		BasicMediumBottom,
		BasicMiddle,
		BasicSmallBottom,
		BasicTop,
		MinesBigBottom,
		MinesMediumBottom,
		MinesMiddle,
		MinesSmallBottom,
		MinesTop,
		WarshipBigBottom,
		WarshipMediumBottom,
		WarshipMiddle,
		WarshipSmallBottom,
		WarshipTop,
	}
	/// <summary>
	/// Groups have different sizes: Brick covers 0 to 3, Metal 4 to 10, Wood 11 to 13, Rockblock 14
	/// to 16, the two crate debris sets 17 to 22, Rock 23 to 25 and Glass 26 to 29.
	/// </summary>
	public enum DebrisAnimList {
		BrickA,
		BrickB,
		BrickC,
		BrickD,
		MetalA,
		MetalB,
		MetalC,
		MetalD,
		MetalE,
		MetalF,
		MetalG,
		WoodA,
		WoodB,
		WoodC,
		RockblockA,
		RockblockB,
		RockblockC,
		MaterialcrateDebrisA,
		MaterialcrateDebrisB,
		MaterialcrateDebrisC,
		SupplycrateDebrisA,
		SupplycrateDebrisB,
		SupplycrateDebrisC,
		RockA,
		RockB,
		RockC,
		GlassA,
		GlassB,
		GlassC,
		GlassD,
	}
	/// <summary>
	/// Fifty-three members numbered 0 to 52. After the portrait at 0, each destination takes a
	/// Selected value followed by its Unselected value. For BgNN, Selected is 7 + 2n, so
	/// Bg01Selected is 9 and Bg06Selected is 19. The Ghost variants are appended as 46 + n, which
	/// puts Bg01SelectedGhost at 47 and Bg06SelectedGhost at 52.
	/// </summary>
	public enum DestinationscreenAnimList {
		MenusPortraitDestination,
		DestinationBasicBossSelected,
		DestinationBasicBossUnselected,
		DestinationBasicLargeSelected,
		DestinationBasicLargeUnselected,
		DestinationBasicMediumSelected,
		DestinationBasicMediumUnselected,
		DestinationBasicSmallSelected,
		DestinationBasicSmallUnselected,
		DestinationBg01Selected,
		DestinationBg01Unselected,
		DestinationBg02Selected,
		DestinationBg02Unselected,
		DestinationBg03Selected,
		DestinationBg03Unselected,
		DestinationBg04Selected,
		DestinationBg04Unselected,
		DestinationBg05Selected,
		DestinationBg05Unselected,
		DestinationBg06Selected,
		DestinationBg06Unselected,
		DestinationCastleBossSelected,
		DestinationCastleBossUnselected,
		DestinationCastleLargeSelected,
		DestinationCastleLargeUnselected,
		DestinationCastleMediumSelected,
		DestinationCastleMediumUnselected,
		DestinationCastleSmallSelected,
		DestinationCastleSmallUnselected,
		DestinationDesertLargeSelected,
		DestinationDesertLargeUnselected,
		DestinationDesertMediumSelected,
		DestinationDesertMediumUnselected,
		DestinationDesertSmallSelected,
		DestinationDesertSmallUnselected,
		DestinationGhostshipSelected,
		DestinationGhostshipUnselected,
		DestinationMinesBossSelected,
		DestinationMinesBossUnselected,
		DestinationMinesLargeSelected,
		DestinationMinesLargeUnselected,
		DestinationMinesMediumSelected,
		DestinationMinesMediumUnselected,
		DestinationMinesSmallSelected,
		DestinationMinesSmallUnselected,
		DestinationLighthouseSelected,
		DestinationLighthouseUnselected,
		DestinationBg01SelectedGhost,
		DestinationBg02SelectedGhost,
		DestinationBg03SelectedGhost,
		DestinationBg04SelectedGhost,
		DestinationBg05SelectedGhost,
		DestinationBg06SelectedGhost,
	}
	/// <summary>
	/// Sixty-seven members numbered 0 to 66. DoorUnlockedTubeLeavingroom is 24, but
	/// DoorUnlockedTubeLeavingroom2ndtube was appended at 66. Lock and Piece entries run in blocks
	/// of nine per direction: Horizontal 31 to 39, Verticaldown 40 to 48 and Verticalup 49 to 57.
	/// </summary>
	public enum DoorsAnimList {
		DoorLockFlash,
		DoorLockIdle,
		DoorLockbrockenDownLeft,
		DoorLockbrockenDownRight,
		DoorLockbrockenUpLeft,
		DoorLockbrockenUpRight,
		DoorLockedDoorIdle,
		DoorLockedDoorCmShielded,
		DoorLockedDoorCmShielding,
		DoorLockedDoorCmUnshielding,
		DoorLockedTubeIdle,
		DoorLockedCmTubeIdle,
		DoorUnlockedDoorIdle,
		DoorUnlockedDoorCmShielded,
		DoorUnlockedDoorCmShielding,
		DoorUnlockedDoorCmUnshielding,
		DoorUnlockedTubeIdle,
		DoorUnlockedCmTubeShielded,
		DoorUnlockedCmTubeShielding,
		DoorUnlockedCmTubeUnshielding,
		Pullring,
		DoorUnlockedDoorEnteringroom,
		DoorUnlockedDoorLeavingroom,
		DoorUnlockedTubeEnteringroom,
		DoorUnlockedTubeLeavingroom,
		DoorBlockedHorizontalLeft,
		DoorBlockedHorizontalMiddle,
		DoorBlockedHorizontalRight,
		DoorBlockedVerticalBottom,
		DoorBlockedVerticalMiddle,
		DoorBlockedVerticalTop,
		LocksHorizontalLock01,
		LocksHorizontalLock02,
		LocksHorizontalLock03,
		LocksHorizontalLock04,
		LocksHorizontalPiece01,
		LocksHorizontalPiece02,
		LocksHorizontalPiece03,
		LocksHorizontalPiece04,
		LocksHorizontal,
		LocksVerticaldownLock01,
		LocksVerticaldownLock02,
		LocksVerticaldownLock03,
		LocksVerticaldownLock04,
		LocksVerticaldownPiece01,
		LocksVerticaldownPiece02,
		LocksVerticaldownPiece03,
		LocksVerticaldownPiece04,
		LocksVerticaldown,
		LocksVerticalupLock01,
		LocksVerticalupLock02,
		LocksVerticalupLock03,
		LocksVerticalupLock04,
		LocksVerticalupPiece01,
		LocksVerticalupPiece02,
		LocksVerticalupPiece03,
		LocksVerticalupPiece04,
		LocksVerticalup,
		DoorSpecialHorizontalLeftBroken,
		DoorSpecialHorizontalLeftIdle,
		DoorSpecialHorizontalRightBroken,
		DoorSpecialHorizontalRightIdle,
		DoorSpecialVerticalBottomBroken,
		DoorSpecialVerticalBottomIdle,
		DoorSpecialVerticalTopBroken,
		DoorSpecialVerticalTopIdle,
		DoorUnlockedTubeLeavingroom2ndtube,
	}
	public enum DoorsPaletteList {
		Default,
		Flash,
	}
	public enum DrillAnimList {
		Drill,
		ArmsPattern,
		Rushing,
		Rushoutro,
		Warningintro,
		Warningloop,
	}
	public enum DustAnimList {
		Land,
		Jump,
		Hardland,
		Run,
		Slide,
		Walljump,
		Airpuff,
	}
	public enum ElectricballAnimList {
		Idle,
		Cannons45Idle,
		Cannons45Spin,
		Cannons90Idle,
		Cannons90Spin,
		Warning45,
		Warning90,
		SmallActive,
		SmallElecarc,
	}
	public enum ElectrocutionerAnimList {
		AttackBegin,
		AttackCycle,
		AttackEnd,
		AttackTest,
		Idle,
		Turn,
		Die,
	}
	public enum ElectrocutionerbulletAnimList {
		ElectrocutionerSparkSide,
		ElectrocutionerSparkDie,
		ElectrocutionerSparkDown,
		ElectrocutionerSparkUp,
		ElectrocutionerSparkDiagonaldown,
		ElectrocutionerSparkDiagonalup,
	}
	public enum EmpAnimList {
		Idle,
		Explode,
	}
	public enum EmpPaletteList {
		Default,
		Flash,
	}
	/// <summary>
	/// Big effects are 0 to 3 and small effects are 4 to 6. SpawnfxBigReference (3) has no small
	/// counterpart, so the small form of each of the first three big entries is its value plus
	/// four: Big02appear is 1 and Small02appear is 5.
	/// </summary>
	public enum Enemy_spawningAnimList {
		SpawnfxBig01intro,
		SpawnfxBig02appear,
		SpawnfxBig031frameFlashThenFullAppear,
		SpawnfxBigReference,
		SpawnfxSmall01intro,
		SpawnfxSmall02appear,
		SpawnfxSmall031frameFlashThenFullAppear,
	}
	public enum EnemyitemsAnimList {
		CattleprodFly,
		CattleprodLand,
		Staff,
		StaffLand,
	}
	/// <summary>
	/// Casting between enums matches by number, not by name. DestinationBasicBoss is 0 here, but
	/// DestinationBasicBossSelected is 1 in DestinationscreenAnimList. The mine boss is spelled
	/// DestinationMineBoss here, at 15, and its three Flinthooked variants are appended at 18 to
	/// 20.
	/// </summary>
	public enum EnemyshipAnimList {
		DestinationBasicBoss,
		DestinationBasicLarge,
		DestinationBasicMedium,
		DestinationBasicSmall,
		DestinationCastleBoss,
		DestinationCastleLarge,
		DestinationCastleMedium,
		DestinationCastleSmall,
		DestinationDesertLarge,
		DestinationDesertMedium,
		DestinationDesertSmall,
		DestinationGhostship,
		DestinationMinesLarge,
		DestinationMinesMedium,
		DestinationMinesSmall,
		DestinationMineBoss,
		DestinationLighthouse,
		DestinationLighthouseBlackflagdown,
		DestinationBasicBossFlinthooked,
		DestinationCastleBossFlinthooked,
		DestinationMineBossFlinthooked,
	}
	public enum EnemyshipPaletteList {
		Default,
		Flash,
	}
	public enum ExplosionsAnimList {
		DeathMedium,
		DeathSmall,
		ExplosionLarge96,
		ExplosionMedium48,
		ExA,
		ExB,
		RockBigExplode01,
	}
	/// <summary>
	/// Three groups of three in the same Bottom, Middle, Top order, so MinesMiddle is 4 and
	/// WarshipMiddle is 7.
	/// </summary>
	public enum FireplaceAnimList {
		BasicBottom,
		BasicMiddle,
		BasicTop,
		MinesBottom,
		MinesMiddle,
		MinesTop,
		WarshipBottom,
		WarshipMiddle,
		WarshipTop,
	}
	public enum FlinthookmediumshipAnimList {
		FlinthookMediumshipBg,
		FlinthookMediumshipBoosteridle,
		FlinthookMediumshipFg,
		FlinthookMediumshipFlying,
		FlinthookMediumshipWindowclosing,
		FlinthookMediumshipHook,
	}
	public enum FlinthooknanoshipAnimList {
		Nanoship,
	}
	/// <summary>
	/// PickupFramingLeft is 0 and PickupFramingRight is 1. Their green variants are 3 and 4, after
	/// Perkcard at 2.
	/// </summary>
	public enum FramingAnimList {
		PickupFramingLeft,
		PickupFramingRight,
		Perkcard,
		PickupFraminggreenLeft,
		PickupFraminggreenRight,
		PerkcardCurse,
		Bountyhardcorecard,
	}
	public enum FramingPaletteList {
		Default,
		Flash,
	}
	public enum FreefoodAnimList {
		Bottom,
		Top,
	}
	public enum GhostappearAnimList {
		GhostAppears,
		GhostDisappears,
	}
	/// <summary>
	/// SpawnerRight is 0 and is therefore the default value, ahead of SpawnerLeft at 1.
	/// </summary>
	public enum GhostchainAnimList {
		SpawnerRight,
		SpawnerLeft,
		Solid,
		Ghost,
		Clock,
	}
	public enum GhostchainPaletteList {
		Default,
		Flash,
	}
	public enum GhostshipdisappearsAnimList {
		GhostshipDisappears,
	}
	public enum GrenadeAnimList {
		BombthrowerBottleprojectile,
	}
	public enum GwarlockhoodAnimList {
		GwarlockhoodedAppear,
		GwarlockhoodedDisappear,
		GwarlockhoodedFingersnap,
		GwarlockhoodedIdle,
		GwarlockhoodedShip,
		GwarlockhoodedSurprised,
		GwarlockhoodedPrefingersnap,
		GwarlockhoodedKidnapping,
		GwarlockhoodedPrekidnapping,
		GwarlockRemovehood,
	}
	public enum GwarlockhoodPaletteList {
		Default,
		Flash,
	}
	public enum HelmAnimList {
		Idle,
		Using,
		Used,
	}
	public enum HelmbannerAnimList {
		HelmBannerBottom,
		HelmBannerFill,
		HelmBannerLogo,
		HelmBannerTop,
	}
	public enum HelpOptionsAnimList {
		In,
		Out,
		Idle,
		Select,
	}
	/// <summary>
	/// The eight anchor angles run from 4 to 11 in 45-degree steps, so an angle d maps to 4 + d /
	/// 45. For example, AnchorDegree270 is 4 + 6 = 10. Disappear follows at 12.
	/// </summary>
	public enum HooksAnimList {
		Hookbasic,
		Woodensword,
		Hookbasichit,
		Hookball,
		AnchorDegree000,
		AnchorDegree045,
		AnchorDegree090,
		AnchorDegree135,
		AnchorDegree180,
		AnchorDegree225,
		AnchorDegree270,
		AnchorDegree315,
		Disappear,
	}
	public enum HooksPaletteList {
		Default,
		Flash,
	}
	/// <summary>
	/// JumpA to JumpE take 2 to 6, so a jump letter's value is its alphabet position plus one.
	/// JumpTest is 7.
	/// </summary>
	public enum HopperAnimList {
		Die,
		Idle,
		JumpA,
		JumpB,
		JumpC,
		JumpD,
		JumpE,
		JumpTest,
	}
	public enum HoverringAnimList {
		RingIdle,
		RingShake,
	}
	public enum HoverringPaletteList {
		Default,
		Flash,
	}
	/// <summary>
	/// Big, medium and small windows each list the same seven screens in the same order, at 4 to
	/// 10, 11 to 17 and 18 to 24. A medium window is therefore its big counterpart plus 7, and a
	/// small one plus 14, so BigLore is 9, MediumLore is 16 and SmallLore is 23. The Locked entries
	/// at 25 to 29 do not follow this stride.
	/// </summary>
	public enum HubAnimList {
		MenusHubBigship,
		MenusHubSmallshipHookfired,
		MenusHubSmallshipHookfiredidle,
		MenusHubSmallshipIdle,
		MenusWindowBigBlackmarket,
		MenusWindowBigBounties,
		MenusWindowBigChallenges,
		MenusWindowBigDestination,
		MenusWindowBigLeave,
		MenusWindowBigLore,
		MenusWindowBigRelic,
		MenusWindowMediumBlackmarket,
		MenusWindowMediumBounties,
		MenusWindowMediumChallenges,
		MenusWindowMediumDestination,
		MenusWindowMediumLeave,
		MenusWindowMediumLore,
		MenusWindowMediumRelic,
		MenusWindowSmallBlackmarket,
		MenusWindowSmallBounties,
		MenusWindowSmallChallenges,
		MenusWindowSmallDestination,
		MenusWindowSmallLeave,
		MenusWindowSmallLore,
		MenusWindowSmallRelic,
		MenusWindowBigLocked,
		MenusWindowMediumLocked,
		MenusWindowSmallLocked,
		MenusWindowBigBlackmarketLocked,
		MenusWindowBigChallengesLocked,
	}
	/// <summary>
	/// HudHeartIdle is 1, but the three heartbeat variants come later, at 4 to 6.
	/// </summary>
	public enum IconsAnimList {
		HudCoinIdle,
		HudHeartIdle,
		HudKeyIdle,
		HudShieldIdle,
		HudHeartHighbeatIdle,
		HudHeartLowbeatIdle,
		HudHeartMedbeatIdle,
		HudMasterkeyIdle,
		CoreIdle,
		HudGhostcoinIdle,
		WhistleIdle,
		CombosDisabled,
		CombosPerfect,
		CombosTime,
	}
	/// <summary>
	/// The only palette list here with a third member: Greyscale is 2, after Default at 0 and Flash
	/// at 1.
	/// </summary>
	public enum IconsPaletteList {
		Default,
		Flash,
		Greyscale,
	}
	/// <summary>
	/// Twenty-one members numbered 0 to 20. Generic and themed forms are interleaved without a
	/// pattern: AnchorHitground is 0, AnchorHitgroundBasic is 10 and AnchorHitgroundIdleWarchip is
	/// 20.
	/// </summary>
	public enum Introoutro_levelsAnimList {
		AnchorHitground,
		AnchorRope,
		AnchorRopeceilingshadow,
		Anchor,
		AnchorPulledoff,
		AnchorHitgroundIdle,
		AnchorExplodeceilingBasic,
		AnchorExplodeceilingDesert,
		AnchorExplodeceilingMines,
		AnchorExplodeceilingWarship,
		AnchorHitgroundBasic,
		AnchorHitgroundDesert,
		AnchorHitgroundIdleBasic,
		AnchorHitgroundIdleDesert,
		AnchorHitgroundMine,
		AnchorHitgroundWarship,
		AnchorExplodeceiling,
		AnchorHitgroundIdleWood,
		AnchorHitgroundWood,
		AnchorHitgroundIdleMine,
		AnchorHitgroundIdleWarchip,
	}
	/// <summary>
	/// Piece numbers map to values by subtracting one, so SwInvincibilityPiece01 is 0 and
	/// SwInvincibilityPiece04 is 3.
	/// </summary>
	public enum InvincibilityAnimList {
		SwInvincibilityPiece01,
		SwInvincibilityPiece02,
		SwInvincibilityPiece03,
		SwInvincibilityPiece04,
	}
}
