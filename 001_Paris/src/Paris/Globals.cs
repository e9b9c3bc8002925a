namespace Paris
{
	/// <summary>
	/// The Id of each font.
	/// </summary>
	public enum FontID
	{
		/// <summary>
		/// The Japanese Font
		/// </summary>
		FONTS_JAP = 0,
		/// <summary>
		/// The English Font
		/// </summary>
		FONTS_DEFAULT = 1,
		/// <summary>
		/// The number of fonts.
		/// </summary>
		Count = 2,
	}

	/// <summary>
	/// The type of cheats that can be used in Flinthook.
	/// </summary>
	public enum GameCheats
	{
		/// <summary>
		/// Subweapon cheat.
		/// </summary>
		SubweaponCheat = 9,
		/// <summary>
		/// Give barrier to the active enemy.
		/// </summary>
		GiveEnemyBarrier = 10,
		/// <summary>
		/// Take away every active barrier from the active enemy.
		/// </summary>
		TakeEnemyBarrier = 11,
		/// <summary>
		/// Numbered from 9 onward; the numbers are explicit, so a new cheat needs its own unused
		/// value.
		/// </summary>
		DifficultyDebug = 12,
		EnemyBarrierType = 13,
		/// <summary>
		/// Kills every enemy in the mission.
		/// </summary>
		EnemyKillAll = 14,
		LevelGeneratorDebug = 15,
		/// <summary>
		/// Reveals the whole map.
		/// </summary>
		RevealMap = 16,
		InfiniteMoney = 17,
		DemoMode = 18,
		PerkCheat = 19,
		GhostShip = 20,
		/// <summary>
		/// Give the player every bounty.
		/// </summary>
		BountyCheat = 21,
		LoreCheat = 22,
		/// <summary>
		/// Give the player every relic.
		/// </summary>
		RelicCheat = 23,
		BlackMarket = 24,
		/// <summary>
		/// Skip the game's intro.
		/// </summary>
		SkipIntro = 25,
		/// <summary>
		/// Instantly kill the player.
		/// </summary>
		PlayerKill = 26,
		Challenge = 27,
		DesertLevel = 28,
		GwarlockAnimSkip = 29,
		GhostKeeperCollectedCheat = 30,
		StarfieldCheat = 31,
		BossStage = 32,
		ForceTitleCutscene = 33,
	}

	/// <summary>
	/// Starts at 10 and Count is one past the last entry, so a new packet goes before Count and
	/// Count moves up.
	/// </summary>
	public enum GamePacketType
	{
		ShootProjectile = 10,
		ShootGrenade = 11,
		Count = 12,
	}

	/// <summary>
	/// The Messages sent to objects in missions.
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// Numbered from 8; Count is one past the last message, so new messages go before Count and
		/// Count moves up.
		/// </summary>
		Trigger = 8,
		DidDamage = 9,
		Died = 10,
		StartingMission = 11,
		CoreCollected = 12,
		Pickup = 13,
		PlayerInteract = 14,
		HookAttached = 15,
		HookPullBegin = 16,
		HookPullEnd = 17,
		SwitchWarning = 18,
		SwitchActivate = 19,
		Boost = 20,
		BoostAccepted = 21,
		CutsceneStart = 22,
		CutsceneStop = 23,
		CutsceneCameraOverrideTarget = 24,
		CutsceneCameraSetMovementSettings = 25,
		CameraRestore = 26,
		DemoEndGame = 27,
		MechanarySummonHands = 28,
		VonGuuSwitch = 29,
		StarfieldHidePlanets = 30,
		CutscenePlayerJumpRequested = 31,
		CutscenePlayerJumpFinished = 32,
		CutscenePlayerVictoryRequested = 33,
		CutscenePlayerAnimationRequested = 34,
		CutscenePlayerInvoluntaryWhistleRequested = 35,
		CutscenePlayerSetFacingRight = 36,
		PlatformsHideImmediately = 37,
		PlatformsSummon = 38,
		PlatformsStartMoving = 39,
		PlatformsDestroy = 40,
		BossPlatformHide = 41,
		BossPlatformRestore = 42,
		CutsceneSlowmoDisable = 43,
		CutsceneSlowmoRestore = 44,
		EndGameGhostGemCollected = 45,
		BossDuringFight = 46,
		BossDeath = 47,
		StopBossMusic = 48,
		FadeOutBossMusic = 49,
		EnemyAgro = 50,
		StopCutsceneSpeech = 51,
		StopSlowmo = 52,
		SetDefaultAcidLevel = 53,
		DrainAcid = 54,
		SetWeather = 55,
		TriggerSpawnPlayer = 56,
		JoinGameMessage = 57,
		/// <summary>
		/// Must stay equal to the last message plus one.
		/// </summary>
		Count = 58,
	}
}
