/*
 * Contract for objects linked to a Trigger; they are called at setup and when the trigger changes,
 * with the activating GameObject2d.
 */
using Paris.Engine;

namespace Paris.Game
{
	interface ITriggerable
	{
		void OnTriggerSetup(Trigger trigger);
		void OnTriggerChange(Trigger trigger, GameObject2d activator);
	}
}
