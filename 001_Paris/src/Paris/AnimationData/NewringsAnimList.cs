/*
 * Numbers the 45 ring, rope and chain anims, values 0 through 44 in one gap-free run; warning 1591
 * is off for them.
 */
#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Newrings.
    ///
    /// There are 45 anims in this set.
	/// </summary>
	public enum NewringsAnimList
	{
		/// <summary>
		/// Members are not grouped by value: horizontal variants begin at 24, while the chains
		/// anchors sit at 37 to 40, after the rope ones.
		/// </summary>
		Chains = 0,
		ChainsNormalringUpdownIdle = 1,
		ChainsNormalringUpdownShake = 2,
		ChainsNormalringUpIdle = 3,
		ChainsNormalringUpShake = 4,
		HoverringIdle = 5,
		HoverringShake = 6,
		Rope = 7,
		RopeAnchorDown = 8,
		RopeAnchorUp = 9,
		RopeNormalringUpdownIdle = 10,
		RopeNormalringUpdownShake = 11,
		RopeNormalringUpIdle = 12,
		RopeNormalringUpShake = 13,
		RopeSpecialringUpdownIdle = 14,
		RopeSpecialringUpdownInactive = 15,
		RopeSpecialringUpdownShake = 16,
		RopeSpecialringUpdownTurnoff = 17,
		RopeSpecialringUpdownTurnon = 18,
		RopeSpecialringUpIdle = 19,
		RopeSpecialringUpInactive = 20,
		RopeSpecialringUpShake = 21,
		RopeSpecialringUpTurnoff = 22,
		RopeSpecialringUpTurnon = 23,
		/// <summary>
		/// A vertical member and its horizontal twin are not a fixed distance apart: Chains 0 and
		/// ChainsHorizontal 24 differ by 24, but RopeAnchorDown 8 and RopeAnchorDownHorizontal 27
		/// differ by 19.
		/// </summary>
		ChainsHorizontal = 24,
		ChainsNormalringUpdownIdleHorizontal = 25,
		ChainsNormalringUpdownShakeHorizontal = 26,
		RopeAnchorDownHorizontal = 27,
		RopeAnchorUpHorizontal = 28,
		RopeHorizontal = 29,
		RopeNormalringUpdownIdleHorizontal = 30,
		RopeNormalringUpdownShakeHorizontal = 31,
		RopeSpecialringUpdownIdleHorizontal = 32,
		RopeSpecialringUpdownInactiveHorizontal = 33,
		RopeSpecialringUpdownShakeHorizontal = 34,
		RopeSpecialringUpdownTurnoffHorizontal = 35,
		RopeSpecialringUpdownTurnonHorizontal = 36,
		ChainsAnchorDown = 37,
		ChainsAnchorDownHorizontal = 38,
		ChainsAnchorUp = 39,
		ChainsAnchorUpHorizontal = 40,
		MidairChainAnchor = 41,
		MidairChainAnchorHorizontal = 42,
		ChainsSpawner = 43,
		ChainsSpawnerHorizontal = 44,
    }
}

#pragma warning restore 1591
