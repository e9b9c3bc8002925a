#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Keeperskidnapping.
    ///
    /// There are 2 anims in this set.
	/// </summary>
	public enum KeeperskidnappingAnimList
	{
		/// <summary>
		/// Values follow the order of the clips in the Keeperskidnapping set and are kept dense
		/// from 0.
		/// </summary>
		Bottlestand = 0,
		Sirenbottle = 1,
    }
}

#pragma warning restore 1591
