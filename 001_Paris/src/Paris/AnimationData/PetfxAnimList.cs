#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Petfx.
    ///
    /// There are 2 anims in this set.
	/// </summary>
	public enum PetfxAnimList
	{
		/// <summary>
		/// Values are dense from 0 to 1 in the order of the set's clips.
		/// </summary>
		Appear = 0,
		Disappear = 1,
    }
}

#pragma warning restore 1591
