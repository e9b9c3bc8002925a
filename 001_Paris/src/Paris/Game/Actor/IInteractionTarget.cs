/*
 * Contract for objects at a world position that gain and lose a Player's focus.
 */
using Microsoft.Xna.Framework;

namespace Paris.Game.Actor
{
	public interface IInteractionTarget
	{
		bool AutoInteract { get; }
		Vector3 Position { get; }
		void EnterFocus(Player player);
		void LeaveFocus();
	}
}
