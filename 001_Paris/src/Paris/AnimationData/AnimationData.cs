// Generated C# source for AnimationMap

namespace Paris.AnimationData
{
	/// <summary>
	/// The member order sets each animation's index, 0 and 1 here, so inserting or reordering
	/// entries changes the index of every entry after it.
	/// </summary>
	public enum ArcadeAnimList
	{
		ArcadewizorbOff, // arcadewizorb_off
		ArcadewizorbOn, // arcadewizorb_on
	}

	/// <summary>
	/// Indexed in the order written, Idle = 0 through Explode = 7; the trailing comment on each
	/// member is the name it is generated from.
	/// </summary>
	public enum Armoredforger01AnimList
	{
		Idle, // idle
		Attack, // attack
		Ring, // ring
		RingavailableEnd, // ringavailable_end
		RingavailableLoop, // ringavailable_loop
		RingavailableStart, // ringavailable_start
		EnemyArmoredForger01Reference, // enemy_armored_forger_01_reference
		Explode, // explode
	}

	/// <summary>
	/// Default is 0 and Flash is 1 in every palette list of this form.
	/// </summary>
	public enum Armoredforger01PaletteList
	{
		Default,
		Flash,
	}

	public enum Banner_bigAnimList
	{
		BannerBigDown, // banner_big_down
		BannerBigLogo, // banner_big_logo
		BannerBigRepeat, // banner_big_repeat
		BannerBigUp, // banner_big_up
	}

	public enum Banner_smallAnimList
	{
		BannerSmallDown, // banner_small_down
		BannerSmallLogo, // banner_small_logo
		BannerSmallRepeat, // banner_small_repeat
		BannerSmallUp, // banner_small_up
		BannerSmallDiamondUp, // banner_small_diamond_up
	}

	/// <summary>
	/// The index comes from position, so the inflate entries added at the end (19 to 22) leave the
	/// earlier indices where they were.
	/// </summary>
	public enum BarrierAnimList
	{
		BubbleShieldLIdle, // bubble_shield_l_idle
		BubbleShieldLPop, // bubble_shield_l_pop
		BubbleShieldLBackground50percentIdle, // bubble_shield_l_background_50percent_idle
		BubbleShieldMIdle, // bubble_shield_m_idle
		BubbleShieldMPop, // bubble_shield_m_pop
		BubbleShieldMBackground50percentIdle, // bubble_shield_m_background_50percent_idle
		BubbleShieldResidueSIdle, // bubble_shield_residue_s_idle
		BubbleShieldResidueSPop, // bubble_shield_residue_s_pop
		BubbleShieldResidueSBackground50percentIdle, // bubble_shield_residue_s_background_50percent_idle
		BubbleShieldResidueXsIdle, // bubble_shield_residue_xs_idle
		BubbleShieldResidueXsPop, // bubble_shield_residue_xs_pop
		BubbleShieldResidueXsBackground50percentIdle, // bubble_shield_residue_xs_background_50percent_idle
		BubbleShieldResidueXxsIdle, // bubble_shield_residue_xxs_idle
		BubbleShieldResidueXxsPop, // bubble_shield_residue_xxs_pop
		BubbleShieldResidueXxsBackground50percentIdle, // bubble_shield_residue_xxs_background_50percent_idle
		BubbleShieldWizardLIdle, // bubble_shield_wizard_l_idle
		BubbleShieldWizardLBackground50percentIdle, // bubble_shield_wizard_l_background_50percent_idle
		BubbleShieldWizardMIdle, // bubble_shield_wizard_m_idle
		BubbleShieldWizardMBackground50percentIdle, // bubble_shield_wizard_m_background_50percent_idle
		BubbleShieldMInflate, // bubble_shield_m_inflate
		BubbleShieldMBackground50percentInflate, // bubble_shield_m_background_50percent_inflate
		BubbleShieldLInflate, // bubble_shield_l_inflate
		BubbleShieldLBackground50percentInflate, // bubble_shield_l_background_50percent_inflate
	}

	public enum BarrierPaletteList
	{
		Default,
		Flash,
	}

	public enum BattlebannerAnimList
	{
		BattleBannerBottom, // battle_banner_bottom
		BattleBannerBottomfill, // battle_banner_bottomfill
		BattleBannerMiddle, // battle_banner_middle
		BattleBannerTop, // battle_banner_top
		BattleBannerTopfill, // battle_banner_topfill
		BattleBannerBigtop, // battle_banner_bigtop
	}

	public enum BattlewarningAnimList
	{
		WarningIntro, // warning_intro
		WarningMiddle, // warning_middle
		WarningOutro, // warning_outro
	}

	public enum BlackholeAnimList
	{
		Size64, // size_64
		Size64turn, // size_64turn
	}

	public enum BlackholePaletteList
	{
		Default,
		Flash,
	}

	public enum BodypartsAnimList
	{
		BpBoneAir, // bp_bone_air
		BpBoneGround, // bp_bone_ground
		BpBrainAir, // bp_brain_air
		BpBrainGround, // bp_brain_ground
		BpEarAir, // bp_ear_air
		BpEarGround, // bp_ear_ground
		BpEyeAir, // bp_eye_air
		BpEyeGround, // bp_eye_ground
	}

	public enum BombAnimList
	{
		Falling, // falling
		Generated, // generated
	}

	public enum BombPaletteList
	{
		Default,
		Flash,
	}

	public enum BomberAnimList
	{
		Fly, // fly
		Turn, // turn
		Die, // die
		Dropbomb, // dropbomb
		Fall, // fall
	}

	public enum BomberPaletteList
	{
		Default,
		Flash,
	}

	/// <summary>
	/// Infinite comes last at 13, after the ghost banner entries.
	/// </summary>
	public enum BossbannerAnimList
	{
		Basic, // basic
		Bottom, // bottom
		Desert, // desert
		Fill, // fill
		Mines, // mines
		Top, // top
		Warship, // warship
		GhostbossbannerBasic, // ghostbossbanner_basic
		GhostbossbannerBottom, // ghostbossbanner_bottom
		GhostbossbannerFill, // ghostbossbanner_fill
		GhostbossbannerMines, // ghostbossbanner_mines
		GhostbossbannerTop, // ghostbossbanner_top
		GhostbossbannerWarship, // ghostbossbanner_warship
		Infinite, // infinite
	}
}
