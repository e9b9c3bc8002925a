using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.System.Input;
using ParisSerializer;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// A pickup dropped in a level, taken by the player who interacts with it.
	/// </summary>
	[Collection("Game")]
	public class PickupTests
	{
		[Fact]
		public void PlayerWhoTakesACreditPickupGetsItsCredits()
		{
			RunProgression run = GameInfo.Singleton.RunProgression;
			int collected = run.CreditsCollected;
			int total = run.CreditsTotal;
			SaveGame save = GameInfo.Singleton.PlayerStatuses[0].Save;
			ItemInfo gold = new ItemInfo();
			gold.EnumName = "GoldA";
			gold.QuickCollect = true;
			gold.Stats = null;
			gold.ItemBehaviour = new CreditItemBehaviour { CreditAmount = 25 };
			// The item list GameInfo.Init would load, in place of the one it holds until the end.
			object items = Swap("items", new List<ItemInfo> { gold });
			// The index is cleared along with the list, and both old values are kept to be swapped
			// back in finally.
			object itemIndexByKey = Swap("itemIndexByKey", null);
			Player player = new Player();
			using (ContentFolder content = new ContentFolder())
			{
				try
				{
					// Both templates are written to the temporary content folder before the player
					// and the pickup are set up.
					content.WriteTemplate(PlayerSettings.HOOK_TEMPLATE, new HookShotReadWriter(), new HookShot());
					content.WriteTemplate(Pickup.BOUNCING_PICKUP_TEMPLATE, new PickupReadWriter(), new Pickup { Bouncing = true, CollisionBox = new Rectangle(-4, -8, 8, 8) });

					Scene2d scene = new Scene2d();
					PlayerSpawner spawner = new PlayerSpawner();
					scene.AddGameObject(spawner, false);
					scene.Init();
					player.Init();
					player.SetPlayerInfo(new PlayerInfo(0, ParisInputType.Keyboard, null, true));
					Pickup pickup = Pickup.SpawnOne(spawner, new Vector3(100, 100, 0), GameInfo.Singleton.Items[0]);

					player.SendMessage(pickup, MessageType.PlayerInteract);
					// This runs at most one second of 60 frames and stops as soon as the pickup is
					// gone.
					for (int i = 0; i < 60 && pickup.Active; i++)
					{
						scene.Tick(1f / 60f);
					}

					Assert.False(pickup.Active);
					Assert.Equal(collected + 25, run.CreditsCollected);
					// The player's total is checked against the run's total read before the pickup
					// was taken.
					Assert.Equal(total + 25, player.CreditsTotal);
				}
				finally
				{
					player.Uninit();
					// The save is put back in case the player set up here replaced it.
					GameInfo.Singleton.PlayerStatuses[0].Save = save;
					run.CreditsCollected = collected;
					run.CreditsTotal = total;
					Swap("items", items);
					Swap("itemIndexByKey", itemIndexByKey);
				}
			}
		}

		/// <summary>
		/// This sets a private field of the GameInfo singleton and returns its old value, so
		/// swapping that value back undoes it.
		/// </summary>
		private static object Swap(string name, object value)
		{
			FieldInfo field = typeof(GameInfo).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
			object old = field.GetValue(GameInfo.Singleton);
			field.SetValue(GameInfo.Singleton, value);
			return old;
		}
	}
}
