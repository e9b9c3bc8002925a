// Engine stand-in: LockState, how far a player has unlocked an item (lore, relic, hub, achievement).
namespace Paris.Engine
{
	/// <summary>
	/// The unlock state of an item in a save. Each meaning has one member; the other names the
	/// game uses for it are aliases.
	/// </summary>
	public enum LockState
	{
		/// <summary>
		/// Not unlocked yet.
		/// </summary>
		Locked = 0,
		/// <summary>
		/// Unlocked and not yet seen by the player.
		/// </summary>
		New = 1,
		/// <summary>
		/// Unlocked and seen.
		/// </summary>
		Unlocked = 2,

		Hidden = Locked,
		Unavailable = Locked,
		JustUnlocked = New,
		NewUnlock = New,
		JustUnlockedInactive = New,
		Seen = Unlocked,
		JustSeenInMenu = Unlocked,
		UnlockedActive = Unlocked,
		Empty = Unlocked,
	}
}
