#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Laser360.
    ///
    /// There are 3 anims in this set.
	/// </summary>
	public enum Laser360AnimList
	{
		/// <summary>
		/// Values are dense from 0 to 2 and index the clips of the Laser360 set.
		/// </summary>
		Beamcircles = 0,
		Muzzleflash = 1,
		Splashyellow = 2,
    }
}

#pragma warning restore 1591
