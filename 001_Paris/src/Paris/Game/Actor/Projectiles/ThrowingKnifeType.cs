/*
 * Throwing weapon kinds; Count is 2, the number of kinds declared before it.
 */
namespace Paris.Game.Actor.Projectiles
{
	public enum ThrowingKnifeType
	{
		Knife,
		Axe,
		Count,
	}
}
