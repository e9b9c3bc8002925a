#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Lighthousebanner.
    ///
    /// There are 4 anims in this set.
	/// </summary>
	public enum LighthousebannerAnimList
	{
		/// <summary>
		/// Same layout and values as LibrarybannerAnimList, so the two banners can be handled
		/// alike.
		/// </summary>
		LighthouseBannerBottom = 0,
		LighthouseBannerFill = 1,
		LighthouseBannerLogo = 2,
		LighthouseBannerTop = 3,
    }
}

#pragma warning restore 1591
