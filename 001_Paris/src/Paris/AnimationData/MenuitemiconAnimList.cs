#pragma warning disable 1591

namespace Paris.AnimationData
{
	/// <summary>
	/// The set of all Anims used by Paris.AnimationData.Menuitemicon.
    ///
    /// There are 5 anims in this set.
	/// </summary>
	public enum MenuitemiconAnimList
	{
		/// <summary>
		/// Values are dense from 0 to 4 in the order of the set's clips.
		/// </summary>
		Locked = 0,
		New = 1,
		Done = 2,
		Primary = 3,
		Star = 4,
    }
}

#pragma warning restore 1591
