#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all palettes used by Paris.AnimationData.Laserturret.
    ///
    /// There are 4 palettes in this set.
	/// </summary>
	public enum LaserturretPaletteList
	{
		/// <summary>
		/// Entries 2 and 3 are extra palettes beyond the common Default and Flash pair.
		/// </summary>
		Default = 0,
		Flash = 1,
		CopterCaustic = 2,
		CopterCryo = 3,
    }
}

#pragma warning restore 1591
