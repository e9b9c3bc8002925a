/*
 * Declares named integer constants, grouped into enums whose names pair a sprite set with AnimList
 * or PaletteList; nothing here runs, holds state or calls anything. Each enum numbers its members
 * explicitly from zero with no gaps, so a member's value equals its position in the declaration,
 * and default(T) for any of these types is the first member. Every PaletteList enum begins with
 * Default 0 and Flash 1. Same-named members in different enums can carry different values, so a
 * value from one enum must not be cast into another.
 */
namespace Paris.AnimationData
{
	/// <summary>
	/// The Old members come last (DisappearOld 5, IdleOld 6), not next to their counterparts, so
	/// Idle is 0 but IdleOld is 6. Values are assigned explicitly, so reordering lines keeps them
	/// unchanged; a new member takes the next free value, 7, to keep the existing numbers stable.
	/// </summary>
	public enum PlayerbulletAnimList
	{
		Idle = 0,
		Death01 = 1,
		Death02 = 2,
		Death03 = 3,
		Disappear = 4,
		DisappearOld = 5,
		IdleOld = 6,
	}

	/// <summary>
	/// Background50percentIdle takes value 0, so a zero-initialised field of this type reads as
	/// that member, not as Idle (1).
	/// </summary>
	public enum PoisonbubbleAnimList
	{
		Background50percentIdle = 0,
		Idle = 1,
		Pop = 2,
	}

	/// <summary>
	/// Appear, Idle and Disappear are numbered 0, 1 and 2 in declaration order, so any numeric
	/// comparison between them follows that sequence.
	/// </summary>
	public enum PressbuttonAnimList
	{
		PressButtonAppear = 0,
		PressButtonIdle = 1,
		PressButtonDisappear = 2,
	}

	/// <summary>
	/// Adds Greyscale at 2 after the shared Default and Flash slots. Converting an int such as 3 to
	/// this type raises no error but names no member, and Enum.IsDefined returns false for it.
	/// </summary>
	public enum PressbuttonPaletteList
	{
		Default = 0,
		Flash = 1,
		Greyscale = 2,
	}

	/// <summary>
	/// Baby and Mommy entries interleave as Activated then Idle, so each Idle value is its
	/// Activated value plus one (0→1, 2→3).
	/// </summary>
	public enum ProximinesAnimList
	{
		ProximineBabyActivated = 0,
		ProximineBabyIdle = 1,
		ProximineMommyActivated = 2,
		ProximineMommyIdle = 3,
	}

	public enum ProximinesPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// NormalblockActiveIdle (4) has no Inactive partner. The Blue and Red entries form two
	/// Active/Inactive pairs at 0-1 and 2-3, and value 4 stands alone.
	/// </summary>
	public enum RedblueblockAnimList
	{
		BlueblockActiveIdle = 0,
		BlueblockInactiveIdle = 1,
		RedblockActiveIdle = 2,
		RedblockInactiveIdle = 3,
		NormalblockActiveIdle = 4,
	}

	public enum RedblueblockPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// NormalcrateActive, NormalcrateMoving and NormalcrateOrbiting hold 4, 5 and 6 here and also
	/// in RedbluecrateswitchAnimList and RedbluecratetimerAnimList, so those three members share
	/// their integers across all three enums. The first four slots differ only in name.
	/// </summary>
	public enum RedbluecrateAnimList
	{
		BluecrateActive = 0,
		BluecrateInactive = 1,
		RedcrateActive = 2,
		RedcrateInactive = 3,
		NormalcrateActive = 4,
		NormalcrateMoving = 5,
		NormalcrateOrbiting = 6,
	}

	public enum RedbluecratePaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum RedbluecrateswitchAnimList
	{
		BluecrateswitchActive = 0,
		BluecrateswitchInactive = 1,
		RedcrateswitchActive = 2,
		RedcrateswitchInactive = 3,
		NormalcrateActive = 4,
		NormalcrateMoving = 5,
		NormalcrateOrbiting = 6,
	}

	public enum RedbluecrateswitchPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum RedbluecratetimerAnimList
	{
		BluecratetimerActive = 0,
		BluecratetimerInactive = 1,
		RedcratetimerActive = 2,
		RedcratetimerInactive = 3,
		NormalcrateActive = 4,
		NormalcrateMoving = 5,
		NormalcrateOrbiting = 6,
	}

	public enum RedbluecratetimerPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// Uses the crate layout, but slot 4 is NormallongNormal instead of an Active member; Moving
	/// and Orbiting still sit at 5 and 6.
	/// </summary>
	public enum RedbluelongAnimList
	{
		BluelongActive = 0,
		BluelongInactive = 1,
		RedlongActive = 2,
		RedlongInactive = 3,
		NormallongNormal = 4,
		NormallongMoving = 5,
		NormallongOrbiting = 6,
	}

	public enum RedbluelongPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// Nine members in three blocks of three: Blueswitch 0-2, Offswitch 3-5 and Redswitch 6-8. Each
	/// block opens with its Idle member, and the next two name its transitions to the other two
	/// states, for example BlueswitchTooff 1 and BlueswitchTored 2.
	/// </summary>
	public enum RedblueswitchAnimList
	{
		BlueswitchIdle = 0,
		BlueswitchTooff = 1,
		BlueswitchTored = 2,
		OffswitchIdle = 3,
		OffswitchToblue = 4,
		OffswitchTored = 5,
		RedswitchIdle = 6,
		RedswitchToblue = 7,
		RedswitchTooff = 8,
	}

	public enum RedblueswitchPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum ResultscreenAnimList
	{
		MenusPortraitResultscreen = 0,
		MenusPortraitGameover = 1,
		CurrentmoneyIdle = 2,
		TimerIdle = 3,
	}

	public enum ReticuleAnimList
	{
		Reticule = 0,
		Reticulemouse = 1,
	}

	/// <summary>
	/// Rock01Idle to Rock04Idle take 0-3, so the digit in each name is one more than its value;
	/// RockscreeIdle follows at 4.
	/// </summary>
	public enum RockAnimList
	{
		Rock01Idle = 0,
		Rock02Idle = 1,
		Rock03Idle = 2,
		Rock04Idle = 3,
		RockscreeIdle = 4,
	}

	public enum RockPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// The Old variants follow the current ones, so each Old member is its counterpart plus two
	/// (SeekerMissileOff 0, SeekerMissileOffOld 2).
	/// </summary>
	public enum SeekermissileAnimList
	{
		SeekerMissileOff = 0,
		SeekerMissileOn = 1,
		SeekerMissileOffOld = 2,
		SeekerMissileOnOld = 3,
	}

	public enum SeekermissilePaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// Turn is 3 and Die is 4 here, but SentrygunceilingAnimList and SentrygunlowAnimList swap them
	/// (Die 3, Turn 4). Casting SentrygunAnimList.Turn to the ceiling enum therefore gives Die, so
	/// these enums cannot exchange values by number.
	/// </summary>
	public enum SentrygunAnimList
	{
		Idle = 0,
		Prefire = 1,
		Fire = 2,
		Turn = 3,
		Die = 4,
	}

	public enum SentrygunPaletteList
	{
		Default = 0,
		Flash = 1,
		ElectricVariant = 2,
	}

	public enum SentrygunceilingAnimList
	{
		Idle = 0,
		Prefire = 1,
		Fire = 2,
		Die = 3,
		Turn = 4,
	}

	public enum SentrygunceilingPaletteList
	{
		Default = 0,
		Flash = 1,
		ElectricVariant = 2,
	}

	/// <summary>
	/// Inserts Fall at 4 ahead of Die, so Die is 5 here against 4 in SentrygunAnimList and 3 in the
	/// ceiling and low variants.
	/// </summary>
	public enum SentryguncopterAnimList
	{
		Idle = 0,
		Prefire = 1,
		Fire = 2,
		Turn = 3,
		Fall = 4,
		Die = 5,
	}

	/// <summary>
	/// Adds two entries after Flash, CopterCaustic 2 and CopterCryo 3. The other sentry gun palette
	/// enums in this file stop at ElectricVariant 2.
	/// </summary>
	public enum SentryguncopterPaletteList
	{
		Default = 0,
		Flash = 1,
		CopterCaustic = 2,
		CopterCryo = 3,
	}

	public enum SentrygunlowAnimList
	{
		Idle = 0,
		Prefire = 1,
		Fire = 2,
		Die = 3,
		Turn = 4,
	}

	public enum SentrygunlowPaletteList
	{
		Default = 0,
		Flash = 1,
		ElectricVariant = 2,
	}

	/// <summary>
	/// Idle and Turn each come as ShieldDown/ShieldUp pairs (0-1 and 2-3), with Down always first.
	/// ShieldClose 4 and ShieldOpen 5 follow, and Fire and Die close the list at 6 and 7.
	/// </summary>
	public enum SentrygunshieldAnimList
	{
		IdleShieldDown = 0,
		IdleShieldUp = 1,
		TurnShieldDown = 2,
		TurnShieldUp = 3,
		ShieldClose = 4,
		ShieldOpen = 5,
		Fire = 6,
		Die = 7,
	}

	/// <summary>
	/// Two parallel sets, A at 0-2 and B at 3-5, keep the same Idle, Fire, Turn order, so each B
	/// member is its A member plus 3 (FireA 1, FireB 4). Die follows both at 6.
	/// </summary>
	public enum SentryguntowerAnimList
	{
		IdleA = 0,
		FireA = 1,
		TurnA = 2,
		IdleB = 3,
		FireB = 4,
		TurnB = 5,
		Die = 6,
	}

	public enum SentryguntowerPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum SentrygunwallAnimList
	{
		Idle = 0,
		Fire = 1,
		Die = 2,
	}

	public enum ShieldbreakfxAnimList
	{
		ShieldbreakDownleft = 0,
		ShieldbreakDownright = 1,
		ShieldbreakUpleft = 2,
		ShieldbreakUpright = 3,
	}

	/// <summary>
	/// BreakElementFirstPositionReference holds 4, one below Breakcenter (5). The Break members
	/// from Breakcenter to Breakwood (10) follow it without gaps, so inserting a member between
	/// them would move every one of those values.
	/// </summary>
	public enum ShiningtreasurechestAnimList
	{
		Idle = 0,
		Appear = 1,
		Falling = 2,
		Hitground = 3,
		BreakElementFirstPositionReference = 4,
		Breakcenter = 5,
		Breakdl = 6,
		Breakdr = 7,
		Breakul = 8,
		Breakur = 9,
		Breakwood = 10,
	}

	public enum ShiningtreasurechestPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum ShipexplosionAnimList
	{
		IncendiePart01 = 0,
		IncendiePart02 = 1,
		IncendiePart03 = 2,
	}

	/// <summary>
	/// 26 members, 0-25. Left and Right banner entries mirror each other, so each Right member is
	/// its Left counterpart plus 5 (ShopBannerLeftTop 3, ShopBannerRightTop 8). Lamps follow in
	/// Big, Medium, Small blocks of three from 10, each in Bottom, Middle, Top order, and then
	/// platform pieces at 19-21 and window states at 22-25.
	/// </summary>
	public enum ShopbannerAnimList
	{
		ShopBannerLeftBottom = 0,
		ShopBannerLeftBottomfil = 1,
		ShopBannerLeftMiddle = 2,
		ShopBannerLeftTop = 3,
		ShopBannerLeftTopfill = 4,
		ShopBannerRightBottom = 5,
		ShopBannerRightBottomfil = 6,
		ShopBannerRightMiddle = 7,
		ShopBannerRightTop = 8,
		ShopBannerRightTopfill = 9,
		ShopLampBigBottom = 10,
		ShopLampBigMiddle = 11,
		ShopLampBigTop = 12,
		ShopLampMediumBottom = 13,
		ShopLampMediumMiddle = 14,
		ShopLampMediumTop = 15,
		ShopLampSmallBottom = 16,
		ShopLampSmallMiddle = 17,
		ShopLampSmallTop = 18,
		ShopPlatformBottom = 19,
		ShopPlatformMiddle = 20,
		ShopPlatformTop = 21,
		ShopPlatformWindowIdle = 22,
		ShopPlatformWindowOpen = 23,
		ShopPlatformWindowIdleBg50percent = 24,
		ShopPlatformWindowOpenBg50percent = 25,
	}

	public enum ShrinebannerAnimList
	{
		ShrineBannerBottom = 0,
		ShrineBannerFill = 1,
		ShrineBannerLogo = 2,
		ShrineBannerTop = 3,
	}

	/// <summary>
	/// 42 members in 21 consecutive pairs. Every even value is an Idle member, and the next odd
	/// value is its Taken counterpart, or Intro for GemShineBrocken. For example, GemWealthIdle 18
	/// pairs with GemWealthTaken 19, so Taken equals Idle plus one.
	/// </summary>
	public enum ShrinegemsAnimList
	{
		GemBlessingIdle = 0,
		GemBlessingTaken = 1,
		GemDonationIdle = 2,
		GemDonationTaken = 3,
		GemFeastIdle = 4,
		GemFeastTaken = 5,
		GemNourishIdle = 6,
		GemNourishTaken = 7,
		GemPatienceIdle = 8,
		GemPatienceTaken = 9,
		GemProtectionIdle = 10,
		GemProtectionTaken = 11,
		GemShineBrockenIdle = 12,
		GemShineBrockenIntro = 13,
		GemSightIdle = 14,
		GemSightTaken = 15,
		GemSmileIdle = 16,
		GemSmileTaken = 17,
		GemWealthIdle = 18,
		GemWealthTaken = 19,
		GemGhostcoreIdle = 20,
		GemGhostcoreTaken = 21,
		GemDamage25xp10Idle = 22,
		GemDamage25xp10Taken = 23,
		GemGundamage25xp10Idle = 24,
		GemGundamage25xp10Taken = 25,
		GemHealing50xp10Idle = 26,
		GemHealing50xp10Taken = 27,
		GemHpdrainbattlexp10Idle = 28,
		GemHpdrainbattlexp10Taken = 29,
		GemHpdrainxp10Idle = 30,
		GemHpdrainxp10Taken = 31,
		GemHplossdoorIdle = 32,
		GemHplossdoorTaken = 33,
		GemLowfirerateIdle = 34,
		GemLowfirerateTaken = 35,
		GemMaxhp25xp10Idle = 36,
		GemMaxhp25xp10Taken = 37,
		GemNohudxp10Idle = 38,
		GemNohudxp10Taken = 39,
		GemSlowmo30xp10Idle = 40,
		GemSlowmo30xp10Taken = 41,
	}

	public enum ShrinegemsPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// Its only member has value 0, which is also default(ShrinepedestalAnimList).
	/// </summary>
	public enum ShrinepedestalAnimList
	{
		Shrinepedestal = 0,
	}

	/// <summary>
	/// The Ghost entries (4-6) are not ordered like the first three: Mines 0, Basic 1, Warship 2,
	/// but Ghostbasic 4, Ghostmines 5, Ghostwarship 6. A Ghost value therefore cannot be reached by
	/// adding a fixed offset to its plain counterpart, and First at 3 sits between the two groups.
	/// </summary>
	public enum ShrinestatueAnimList
	{
		Mines = 0,
		Basic = 1,
		Warship = 2,
		First = 3,
		Ghostbasic = 4,
		Ghostmines = 5,
		Ghostwarship = 6,
	}

	public enum SirenAnimList
	{
		GhostKeeperAppears = 0,
	}

	/// <summary>
	/// The numbers in the member names are not their values. SlowmoBarnormal is 0, SlowmoBar25 is
	/// 1, SlowmoBar50 is 2 and SlowmoBar100 is 3.
	/// </summary>
	public enum SlowmometerAnimList
	{
		SlowmoBarnormal = 0,
		SlowmoBar25 = 1,
		SlowmoBar50 = 2,
		SlowmoBar100 = 3,
	}

	/// <summary>
	/// Two runs of four, Flyingrusher at 0-3 and Mine at 4-7. Within a run the value is the name's
	/// digit minus one, and the Mine run adds 4, so MineSmokeParticules03 is 2 + 4 = 6.
	/// </summary>
	public enum SmoketrailAnimList
	{
		FlyingrusherSmokeParticules01 = 0,
		FlyingrusherSmokeParticules02 = 1,
		FlyingrusherSmokeParticules03 = 2,
		FlyingrusherSmokeParticules04 = 3,
		MineSmokeParticules01 = 4,
		MineSmokeParticules02 = 5,
		MineSmokeParticules03 = 6,
		MineSmokeParticules04 = 7,
	}

	public enum Sp_bombthrower01AnimList
	{
		BombthrowerIdle = 0,
		BombthrowerAttack = 1,
		BombthrowerBottleprojectile = 2,
		BombthrowerTurn = 3,
		BombthrowerPreattack = 4,
	}

	public enum Sp_bombthrower01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// 51 members, 0-50. Entries for one part are not contiguous: Hand is 5, HandHook01 6 and
	/// HandSword 7, but HandClosed through HandWarningloop sit at 24-29 and HookIdle at 50. A value
	/// range therefore cannot stand for one part.
	/// </summary>
	public enum Sp_boss01AnimList
	{
		Body = 0,
		CageClosed = 1,
		CageOpened = 2,
		Drill = 3,
		DrillArmsPattern = 4,
		Hand = 5,
		HandHook01 = 6,
		HandSword = 7,
		AlarmOff = 8,
		AlarmOn = 9,
		AlarmShield = 10,
		Placeholdercanary = 11,
		AlarmWarning = 12,
		CageBossgoingin = 13,
		CageBossgoingout = 14,
		CageBosshurt = 15,
		CageBossidleout = 16,
		CageBossstomping = 17,
		CageClosing = 18,
		CageOpening = 19,
		DrillRushing = 20,
		DrillRushoutro = 21,
		DrillWarningintro = 22,
		DrillWarningloop = 23,
		HandClosed = 24,
		HandClosing = 25,
		HandIdle = 26,
		HandOpening = 27,
		HandWarningintro = 28,
		HandWarningloop = 29,
		HatchClosedidle = 30,
		HatchClosing = 31,
		HatchOpenidle = 32,
		HatchOpening = 33,
		RocketlauncherFire = 34,
		RocketlauncherGetin = 35,
		RocketlauncherGetout = 36,
		RocketlauncherIdle = 37,
		Handtube = 38,
		BossIntroIdle = 39,
		BossIntroJump = 40,
		BossIntroJumpEnd = 41,
		GoldfeatherBad = 42,
		GoldfeatherGood = 43,
		BodyBroken = 44,
		CageBosscheers = 45,
		CageBossrage = 46,
		AlarmActivating = 47,
		AlarmDeactivating = 48,
		CageBossstompingDead = 49,
		HookIdle = 50,
	}

	public enum Sp_boss01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// The GoblinRideshoot members take 34-41 in steps of one, while their name suffixes run 000 to
	/// 315 in steps of 45. The value is 34 plus the suffix divided by 45, so GoblinRideshoot090 is
	/// 34 + 2 = 36.
	/// </summary>
	public enum Sp_boss_goblinAnimList
	{
		BarrelAssDestroyed = 0,
		BarrelAssIdle = 1,
		BarrelAssShoots = 2,
		BarrelLightOffIdle = 3,
		BarrelLightOnWarning = 4,
		BarrelLightOnIdle = 5,
		BarrelLightOffSwitchPulled = 6,
		BarrelLightOffAssOut = 7,
		BodyIdle = 8,
		HeadHurt = 9,
		HeadIdle = 10,
		HeadShoots = 11,
		DoghouseBrokenBack = 12,
		DoghouseBrokenFront = 13,
		DoghouseIntact = 14,
		GoblinDefeatedCheering = 15,
		GoblinDefeatedRaging = 16,
		GoblinIntrogivefood = 17,
		GoblinIntrosurprise = 18,
		GoblinIntrojumponworm = 19,
		GoblinOutrofalling = 20,
		WormIntroidle = 21,
		WormIntroinhouse = 22,
		GoblinCrying = 23,
		GoblinPrecrying = 24,
		GoblinCheering = 25,
		GoblinLandingbad = 26,
		GoblinLandinggood = 27,
		HeadFallingrotate = 28,
		HeadLanding = 29,
		GoblinRidehurt = 30,
		GoblinRideidle = 31,
		BarrelAssPostshoots = 32,
		BarrelAssPreshoots = 33,
		GoblinRideshoot000 = 34,
		GoblinRideshoot045 = 35,
		GoblinRideshoot090 = 36,
		GoblinRideshoot135 = 37,
		GoblinRideshoot180 = 38,
		GoblinRideshoot225 = 39,
		GoblinRideshoot270 = 40,
		GoblinRideshoot315 = 41,
		BarrelLightOffAssPreout = 42,
		BarrelLightOffLightOut = 43,
		BarrelLightOnIdlebarrel = 44,
	}

	public enum Sp_boss_goblinPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// The Intervention members come in numbered blocks. Blocks 01 and 02 each hold Preattack,
	/// Attack, Idlein and Idleout (21-24 and 25-28). Block 03 places five beam entries between
	/// Attack 30 and Idlein 36. GwarlockPrepostlaugh and GwarlockDefeatedimpact are appended after
	/// them at 38 and 39.
	/// </summary>
	public enum Sp_boss_gwarlockAnimList
	{
		BottleBreak = 0,
		BottleIdle = 1,
		HelmetIdle = 2,
		KeeperHappyIdle = 3,
		KeeperHappyDisappears = 4,
		KeeperSadIdle = 5,
		MachineBottomIdle = 6,
		MachineMiddleIdle = 7,
		MachineTopIdle = 8,
		GwarlockIdle = 9,
		GwarlockAngry = 10,
		GwarlockDefeated = 11,
		GwarlockFalling = 12,
		GwarlockFurious = 13,
		GwarlockLaugh = 14,
		GwarlockRunning = 15,
		GwarlockSnaps = 16,
		GwarlockHelmeton = 17,
		GwarlockBreakturn = 18,
		GwarlockElectrocution = 19,
		GemInMachine = 20,
		Intervention01goblinPreattack = 21,
		Intervention01goblinAttack = 22,
		Intervention01goblinIdlein = 23,
		Intervention01goblinIdleout = 24,
		Intervention02goldfeatherPreattack = 25,
		Intervention02goldfeatherAttack = 26,
		Intervention02goldfeatherIdlein = 27,
		Intervention02goldfeatherIdleout = 28,
		Intervention03vonguuPreattack = 29,
		Intervention03vonguuAttack = 30,
		Intervention03vonguuAttackBeamdeathcycle = 31,
		Intervention03vonguuAttackBeamendcycle = 32,
		Intervention03vonguuAttackBeammiddlecycle = 33,
		Intervention03vonguuAttackBeamspoutcycle = 34,
		Intervention03vonguuAttackBeamwallsplashcycle = 35,
		Intervention03vonguuIdlein = 36,
		Intervention03vonguuIdleout = 37,
		GwarlockPrepostlaugh = 38,
		GwarlockDefeatedimpact = 39,
	}

	public enum Sp_boss_gwarlockPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// The four 4eyes blocks (Downleft 2, Downright 11, Topleft 20, Topright 29) each hold nine
	/// members in the same suffix order: Closed, Dead, Idle, Warningdown, Warningleft,
	/// Warningright, Warningup, Warningleftthenright, Warningrightthenleft. A member's value is its
	/// block start plus its suffix position: Topleft starts at 20 and Dead is position 1, so
	/// Gwarlock4eyesTopleftDead is 21. Each block start is the previous one plus 9.
	/// </summary>
	public enum Sp_boss_gwarlockfinalAnimList
	{
		GwarlockheadshapeIdle = 0,
		Gwarlock1eyeIdle = 1,
		Gwarlock4eyesDownleftClosed = 2,
		Gwarlock4eyesDownleftDead = 3,
		Gwarlock4eyesDownleftIdle = 4,
		Gwarlock4eyesDownleftWarningdown = 5,
		Gwarlock4eyesDownleftWarningleft = 6,
		Gwarlock4eyesDownleftWarningright = 7,
		Gwarlock4eyesDownleftWarningup = 8,
		Gwarlock4eyesDownleftWarningleftthenright = 9,
		Gwarlock4eyesDownleftWarningrightthenleft = 10,
		Gwarlock4eyesDownrightClosed = 11,
		Gwarlock4eyesDownrightDead = 12,
		Gwarlock4eyesDownrightIdle = 13,
		Gwarlock4eyesDownrightWarningdown = 14,
		Gwarlock4eyesDownrightWarningleft = 15,
		Gwarlock4eyesDownrightWarningright = 16,
		Gwarlock4eyesDownrightWarningup = 17,
		Gwarlock4eyesDownrightWarningleftthenright = 18,
		Gwarlock4eyesDownrightWarningrightthenleft = 19,
		Gwarlock4eyesTopleftClosed = 20,
		Gwarlock4eyesTopleftDead = 21,
		Gwarlock4eyesTopleftIdle = 22,
		Gwarlock4eyesTopleftWarningdown = 23,
		Gwarlock4eyesTopleftWarningleft = 24,
		Gwarlock4eyesTopleftWarningright = 25,
		Gwarlock4eyesTopleftWarningup = 26,
		Gwarlock4eyesTopleftWarningleftthenright = 27,
		Gwarlock4eyesTopleftWarningrightthenleft = 28,
		Gwarlock4eyesToprightClosed = 29,
		Gwarlock4eyesToprightDead = 30,
		Gwarlock4eyesToprightIdle = 31,
		Gwarlock4eyesToprightWarningdown = 32,
		Gwarlock4eyesToprightWarningleft = 33,
		Gwarlock4eyesToprightWarningright = 34,
		Gwarlock4eyesToprightWarningup = 35,
		Gwarlock4eyesToprightWarningleftthenright = 36,
		Gwarlock4eyesToprightWarningrightthenleft = 37,
		GwarlockgemIdle = 38,
		GwarlockhandFacepalm = 39,
		GwarlockhandFist = 40,
		GwarlockhandIdle = 41,
		GwarlockmouthintroLaugh = 42,
		GwarlockmouthnormalIdle = 43,
		GwarlockmouthDying = 44,
		GwarlockmouthWarningfists = 45,
		GwarlockmouthWarningtentacles = 46,
		GwarlocktentacleHit = 47,
		GwarlocktentacleIdle = 48,
		GwarlockhandDying = 49,
		Ghostgem = 50,
		GhostsirenIdle = 51,
		SirenIdle = 52,
		Gwarlock1eyeOpening = 53,
		Gwarlock1eyeClosed = 54,
		GemBeamLoop = 55,
		GwarlockgemShoot = 56,
		GhostsirenAsleep = 57,
		GwarlockhandImpactfx = 58,
		GwarlockgemCracked = 59,
		GhostsirenBounce = 60,
		GhostsirenRush = 61,
		SirenBounce = 62,
		SirenRush = 63,
	}

	public enum Sp_boss_gwarlockfinalPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// 77 members, 0-76. The bellows pairs put left before right for Idle/Shoot (6-9) and
	/// Postshoot/Preshoot (27-30). Preshootbeam reverses that, with right at 64 and left at 65, so
	/// the side cannot be inferred from parity.
	/// </summary>
	public enum Sp_boss_vonguuAnimList
	{
		VonguuProjectileIdle = 0,
		VonguuProjectileDeath = 1,
		VonguuBeamattackSplashCycle = 2,
		VonguuBeamMiddleCycle = 3,
		VonguuBeamSplashCycle = 4,
		VonguuBeamSpoutCycle = 5,
		VonguuBellowsleftIdle = 6,
		VonguuBellowsleftShoot = 7,
		VonguuBellowsrightIdle = 8,
		VonguuBellowsrightShoot = 9,
		VonguuDoorClose = 10,
		VonguuDoorFilled = 11,
		VonguuMachineIdle = 12,
		VonguuRailsBottom = 13,
		VonguuRailsMiddle = 14,
		VonguuRailsTop = 15,
		VonguuTrapClosed = 16,
		WallswitchActivating = 17,
		WallswitchActive = 18,
		WallswitchDeactivating = 19,
		WallswitchInactive = 20,
		VonguuStomperBottom = 21,
		VonguuStomperTop = 22,
		VonguuBeamSpoutendCycle = 23,
		VonguuDoorFilling = 24,
		VonguuStomperElecarcsbottom = 25,
		VonguuStomperElecarcstop = 26,
		VonguuBellowsleftPostshoot = 27,
		VonguuBellowsleftPreshoot = 28,
		VonguuBellowsrightPostshoot = 29,
		VonguuBellowsrightPreshoot = 30,
		VonguuDoorlampleftoffIdle = 31,
		VonguuDoorlampleftonIdle = 32,
		VonguuDoorlamprightoffIdle = 33,
		VonguuDoorlamprightonIdle = 34,
		VonguuDoorClosing = 35,
		VonguuDoorEmptying = 36,
		VonguuDoorOpening = 37,
		VonguuMachineBrocken = 38,
		VonguuBeamMiddleCycledeath = 39,
		VonguuTrapClosing = 40,
		VonguuTrapOpening = 41,
		WallswitchWarning = 42,
		VonguuBodyattack = 43,
		VonguuBodyattackArm = 44,
		VonguuBodygoingin = 45,
		VonguuBodygoingout = 46,
		VonguuBodyin = 47,
		VonguuBodyinfilling = 48,
		VonguuBodyintrocleaning = 49,
		VonguuBodylaugh = 50,
		VonguuBodypreattack = 51,
		VonguuBodyteleportIn = 52,
		VonguuBodyteleportOut = 53,
		VonguuBodyturn = 54,
		WallswitchShell = 55,
		WallswitchInvincible = 56,
		WallswitchTurnin = 57,
		WallswitchTurnout = 58,
		VonguuBodyattackArmbullets = 59,
		VonguuBodyscrewhead = 60,
		WallswitchInvincibleInactive = 61,
		WallswitchTurninInactive = 62,
		WallswitchTurnoutInactive = 63,
		VonguuBellowsrightPreshootbeam = 64,
		VonguuBellowsleftPreshootbeam = 65,
		VonguuRail = 66,
		VonguuRailBroken = 67,
		VonguuDeathloopBad = 68,
		VonguuPredeathBad = 69,
		VonguuFlyinghead = 70,
		VonguuGroundhead = 71,
		VonguuMachineBreaking = 72,
		VonguuBodyattackPrelaserarm = 73,
		Splashgreen = 74,
		WallswitchShellOverlay = 75,
		VonguuBodyjustscrewhead = 76,
	}

	public enum Sp_boss_vonguuPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_chaser01AnimList
	{
		Chaser01ChasingIdle = 0,
		Chaser01ChasingTurn = 1,
		Chaser01Cloak = 2,
		Chaser01Idle = 3,
		Chaser01Uncloak = 4,
	}

	public enum Sp_chaser01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_floaterAnimList
	{
		Floater01Idle = 0,
		Floater02Idle = 1,
		Floater03Idle = 2,
	}

	public enum Sp_flyingbomber01AnimList
	{
		FlyingbomberIdle = 0,
		FlyingbomberTurn = 1,
		FlyingbomberPreattack = 2,
		FlyingbomberAttack = 3,
	}

	public enum Sp_flyingbomber01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_flyingbouncing01AnimList
	{
		FlyingbouncingIdle = 0,
		FlyingbouncingTurn = 1,
	}

	public enum Sp_flyingbouncing01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_flyingbouncing02AnimList
	{
		SpinningstarfishIdle = 0,
		SpinningstarfishImpulseUp = 1,
		SpinningstarfishImpulseDown = 2,
		SpinningstarfishSpin = 3,
	}

	public enum Sp_flyingbouncing02PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_flyingchaser01AnimList
	{
		FlyingchaserIdle = 0,
		FlyingchaserTurn = 1,
	}

	public enum Sp_flyingchaser01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_flyingdodger01AnimList
	{
		FlyingDodgerIdle = 0,
		FlyingDodgerDodge = 1,
		FlyingDodgerTurn = 2,
	}

	public enum Sp_flyingdodger01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// FlyingrusherPreChargesUp sits at 10, apart from FlyingrusherPreCharges at 4. The Down and Up
	/// recoil entries at 8 and 9 are also separate from the numbered bumps at 0 and 1.
	/// </summary>
	public enum Sp_flyingrusher01AnimList
	{
		FlyingrusherBumps01Hit = 0,
		FlyingrusherBumps02Recoil = 1,
		FlyingrusherCharges = 2,
		FlyingrusherIdle = 3,
		FlyingrusherPreCharges = 4,
		FlyingrusherStunnedEnd = 5,
		FlyingrusherStunnedLoop = 6,
		FlyingrusherTurn = 7,
		FlyingrusherBumpsDownRecoil = 8,
		FlyingrusherBumpsUpRecoil = 9,
		FlyingrusherPreChargesUp = 10,
	}

	public enum Sp_flyingrusher01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_flyingshielder01AnimList
	{
		FlyingshielderIdle = 0,
	}

	public enum Sp_flyingshielder01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_flyingshooter01AnimList
	{
		FlyingshooterAttack = 0,
		FlyingshooterIdle = 1,
	}

	public enum Sp_flyingspinner01AnimList
	{
		FlyingspinnerIdleBallLeft = 0,
		FlyingspinnerIdleBallRight = 1,
		FlyingspinnerIdleBody = 2,
		FlyingspinnerIdleHead = 3,
		FlyingspinnerTurnBody = 4,
		FlyingspinnerTurnHead = 5,
		FlyingspinnerGruntHead = 6,
		FlyingspinnerIdleSawLeft = 7,
		FlyingspinnerIdleSawRight = 8,
		FlyingspinnerIdleHeadbark = 9,
	}

	public enum Sp_flyingspinner01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_flyingteleporterAnimList
	{
		FlyingteleporterIdle = 0,
		FlyingteleporterTeleportIn = 1,
		FlyingteleporterTeleportOut = 2,
		FlyingteleporterTeleportInStar = 3,
		FlyingteleporterTeleportOutStar = 4,
	}

	public enum Sp_flyingteleporterPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_ghostboss_captainAnimList
	{
		CaptainIdle = 0,
		CaptainTurn = 1,
		CaptainAttack = 2,
	}

	public enum Sp_ghostboss_captainPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_ghostboss_leoleaAnimList
	{
		LeaBodyIdle = 0,
		LeaScytheIdle = 1,
		LeoBodyIdle = 2,
		LeoScytheIdle = 3,
	}

	public enum Sp_ghostboss_squidAnimList
	{
		BodyIdle = 0,
		Tentacle01Idle = 1,
		Tentacle02Idle = 2,
		Tentacle03Idle = 3,
	}

	public enum Sp_ghostboss_squidPaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// Inflate01 to Inflate03 are consecutive at 2-4, so step n has value n + 1. Explode holds 0,
	/// making it the default, and IdleTurn01 comes last at 5.
	/// </summary>
	public enum Sp_inflatingguy01AnimList
	{
		InflatingguyExplode = 0,
		InflatingguyIdle = 1,
		InflatingguyInflate01 = 2,
		InflatingguyInflate02 = 3,
		InflatingguyInflate03 = 4,
		InflatingguyIdleTurn01 = 5,
	}

	public enum Sp_inflatingguy01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_kamikaze01AnimList
	{
		KamikazeRun = 0,
		KamikazeTurn = 1,
	}

	public enum Sp_kamikaze01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// Preattack01 and Preattack02 at 1 and 2 sit between Idle01 (0) and Attack01 (3); Turn01 comes
	/// last at 4.
	/// </summary>
	public enum Sp_knifethrower01AnimList
	{
		KnifethrowerIdle01 = 0,
		KnifethrowerPreattack01 = 1,
		KnifethrowerPreattack02 = 2,
		KnifethrowerAttack01 = 3,
		KnifethrowerTurn01 = 4,
	}

	public enum Sp_knifethrower01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	public enum Sp_looperbasicAnimList
	{
		LooperbasicIdle = 0,
	}

	public enum Sp_looperjumperAnimList
	{
		LooperjumperIdle = 0,
		LooperjumperPrejump = 1,
		LooperjumperJump = 2,
		LooperjumperLand = 3,
	}

	public enum Sp_loopershooterAnimList
	{
		LoopershooterIdle = 0,
		LoopershooterPreattack = 1,
		LoopershooterAttack = 2,
	}

	public enum Sp_poisoncloud01AnimList
	{
		PoisonCloudAppear01 = 0,
		PoisonCloudIdle01 = 1,
		PoisonCloudIdleRandom01 = 2,
		PoisonCloudDisappear01 = 3,
		PoisonCloudTurn01 = 4,
		PoisonCloudBarrilexplod = 5,
	}

	public enum Sp_seekercannon01AnimList
	{
		Seekercannon01Idle = 0,
		Seekercannon01Attack = 1,
		Seekercannon01Turn = 2,
		Seekercannon01Preattack = 3,
	}

	public enum Sp_seekercannon01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

	/// <summary>
	/// The eye suffixes from 000 to 325 are not values: the eight eye members take 2-9, so
	/// SentinelBandeauAttackEye280 is 8. Mouthpreshot is declared after Mouthshot and holds 12
	/// against Mouthshot's 11.
	/// </summary>
	public enum Sp_sentinel01AnimList
	{
		SentinelBandeauIdle = 0,
		SentinelBandeauAttackBody = 1,
		SentinelBandeauAttackEye000 = 2,
		SentinelBandeauAttackEye045 = 3,
		SentinelBandeauAttackEye090 = 4,
		SentinelBandeauAttackEye135 = 5,
		SentinelBandeauAttackEye180 = 6,
		SentinelBandeauAttackEye225 = 7,
		SentinelBandeauAttackEye280 = 8,
		SentinelBandeauAttackEye325 = 9,
		SentinelBandeauAttackMouthidle = 10,
		SentinelBandeauAttackMouthshot = 11,
		SentinelBandeauAttackMouthpreshot = 12,
	}

	public enum Sp_sentinel01PaletteList
	{
		Default = 0,
		Flash = 1,
	}

}
