/*
 * Enumerates IAP entries; Count is 2, the number of entries declared before it.
 */
namespace Paris.Game.Data
{
	public enum IAP
	{
		BackerKnife,
		BackerKnifeGun,
		Count,
	}
}
