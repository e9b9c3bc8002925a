#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all palettes used by Paris.AnimationData.Laser360.
    ///
    /// There are 2 palettes in this set.
	/// </summary>
	public enum Laser360PaletteList
	{
		/// <summary>
		/// Flash is 1 here as in every palette list shown, so code may share that value across
		/// sprites.
		/// </summary>
		Default = 0,
		Flash = 1,
    }
}

#pragma warning restore 1591
