#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Librarybook.
    ///
    /// There are 4 anims in this set.
	/// </summary>
	public enum LibrarybookAnimList
	{
		/// <summary>
		/// Values are dense from 0 to 3 and follow the order of the Librarybook clips.
		/// </summary>
		BooksLibraryIdle = 0,
		BooksLibraryActive = 1,
		BooksLibraryGoingInactive = 2,
		BooksLibraryInactive = 3,
    }
}

#pragma warning restore 1591
