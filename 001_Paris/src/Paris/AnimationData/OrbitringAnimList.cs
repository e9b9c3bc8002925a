#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Orbitring.
    ///
    /// There are 4 anims in this set.
	/// </summary>
	public enum OrbitringAnimList
	{
		/// <summary>
		/// Values are dense from 0 to 3; chain pieces come first, then ring states.
		/// </summary>
		ChainAnchorpoint = 0,
		ChainMiddle = 1,
		RingIdle = 2,
		RingShake = 3,
    }
}

#pragma warning restore 1591
