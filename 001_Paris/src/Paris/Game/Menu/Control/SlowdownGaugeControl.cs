using Paris.Engine;

namespace Paris.Game.Menu.Control
{
	/// <summary>
	/// The slow-motion gauge's place in the HUD menu; it carries no settings of its own.
	/// </summary>
	public class SlowdownGaugeControl : MenuObject
	{
	}
}
