/*
 * Treasure animation kinds; Pickup is fixed at 0 and Count is 3.
 */
namespace Paris.Game
{
	public enum TreasureAnimTypes
	{
		Pickup = 0,
		Core,
		ShrineGem,
		Count,
	}
}
