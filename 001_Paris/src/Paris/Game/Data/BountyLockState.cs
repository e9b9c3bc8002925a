/*
 * Unlock state of a bounty, from Locked (0) up to HardcoreUnlocked (3).
 */
namespace Paris.Game.Data
{
	public enum BountyLockState
	{
		Locked,
		JustUnlocked,
		Unlocked,
		HardcoreUnlocked,
	}
}
