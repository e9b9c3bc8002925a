#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all palettes used by Paris.AnimationData.Looper.
    ///
    /// There are 2 palettes in this set.
	/// </summary>
	public enum LooperPaletteList
	{
		/// <summary>
		/// Default is 0 and Flash is 1, as in the other palette lists.
		/// </summary>
		Default = 0,
		Flash = 1,
    }
}

#pragma warning restore 1591
