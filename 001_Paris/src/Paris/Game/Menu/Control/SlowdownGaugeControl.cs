using Paris.Engine;

namespace Paris.Game.Menu.Control
{
	/// <summary>
	/// Place of the slow-motion gauge in the HUD menu; the gauge itself is drawn by the player.
	/// </summary>
	public class SlowdownGaugeControl : MenuObject
	{
	}
}
