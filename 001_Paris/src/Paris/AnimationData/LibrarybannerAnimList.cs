#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Librarybanner.
    ///
    /// There are 4 anims in this set.
	/// </summary>
	public enum LibrarybannerAnimList
	{
		/// <summary>
		/// Bottom, Fill, Logo and Top are separate clips, apparently combined to build one banner.
		/// </summary>
		LibraryBannerBottom = 0,
		LibraryBannerFill = 1,
		LibraryBannerLogo = 2,
		LibraryBannerTop = 3,
    }
}

#pragma warning restore 1591
