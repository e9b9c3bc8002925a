/*
 * Contract for cloneable item behaviours; they apply to a Player in game or to a status and HUD in
 * menus, and they serialize through binary streams.
 */
using System;
using System.IO;

using Paris.Game.Actor;

namespace Paris.Game.Data
{
	public interface IItemBehaviour : ICloneable
	{
		void Enqueue(Player player);
		void ApplyInGame(Player player);
		void ApplyInMenu(PlayerStatus status, HUD.SPHud hud);
		void Read(BinaryReader reader);
		void Write(BinaryWriter writer);
	}
}
