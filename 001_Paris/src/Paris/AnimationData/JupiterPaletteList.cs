#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all palettes used by Paris.AnimationData.Jupiter.
    ///
    /// There are 2 palettes in this set.
	/// </summary>
	public enum JupiterPaletteList
	{
		/// <summary>
		/// Default is 0, so an unset palette value resolves to it.
		/// </summary>
		Default = 0,
		Flash = 1,
    }
}

#pragma warning restore 1591
