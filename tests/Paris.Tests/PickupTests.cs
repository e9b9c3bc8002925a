/*
 * Runs two pickup scenarios through a real Scene2d: a quick-collect gold item spawned as a
 * bouncing pickup, and a vending machine created from its type name. Each test writes the
 * templates it needs into a ContentFolder that lives for the using block, builds a scene around a
 * PlayerSpawner, sets up a keyboard player at index 0, sends PlayerInteract and ticks the scene.
 * Shared GameInfo state, meaning run credits, player 0's save and the item data, is read before
 * the test and put back in finally blocks, because these are process-wide singletons.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Actor.Pickups;
using Paris.Game.Data;
using Paris.System.Input;
using ParisSerializer;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// A pickup dropped in a level, or an item sold by a vending machine, taken by the player who
	/// interacts with it.
	/// </summary>
	[Collection("Game")]
	public class PickupTests
	{
		[Fact]
		public void PlayerWhoTakesACreditPickupGetsItsCredits()
		{
			// Counters are read first so the assertions can be relative to them and the finally
			// block can restore them.
			RunProgression run = GameInfo.Singleton.RunProgression;
			int collected = run.CreditsCollected;
			int total = run.CreditsTotal;
			SaveGame save = GameInfo.Singleton.PlayerStatuses[0].Save;
			ItemInfo gold = new ItemInfo();
			gold.EnumName = "GoldA";
			gold.QuickCollect = true;
			gold.Stats = null;
			// A quick-collect item worth 25 credits, so each expected total is the saved value
			// plus 25; for example, 100 collected becomes 125.
			gold.ItemBehaviour = new CreditItemBehaviour { CreditAmount = 25 };
			// The item list GameInfo.Init would load, in place of the one it holds until the end.
			object items = Swap("items", new List<ItemInfo> { gold });
			// Both private fields are replaced by reflection, and the previous objects are kept so
			// the finally block can swap them back.
			object itemIndexByKey = Swap("itemIndexByKey", null);
			Player player = new Player();
			using (ContentFolder content = new ContentFolder())
			{
				try
				{
					content.WriteTemplate(PlayerSettings.HOOK_TEMPLATE, new HookShotReadWriter(), new HookShot());
					// The bouncing pickup template gets an 8 x 8 box that sits above its origin,
					// from -8 to 0 on Y.
					content.WriteTemplate(Pickup.BOUNCING_PICKUP_TEMPLATE, new PickupReadWriter(), new Pickup { Bouncing = true, CollisionBox = new Rectangle(-4, -8, 8, 8) });

					Scene2d scene = new Scene2d();
					PlayerSpawner spawner = new PlayerSpawner();
					scene.AddGameObject(spawner, false);
					scene.Init();
					player.Init();
					player.SetPlayerInfo(new PlayerInfo(0, ParisInputType.Keyboard, null, true));
					Pickup pickup = Pickup.SpawnOne(spawner, new Vector3(100, 100, 0), GameInfo.Singleton.Items[0]);

					player.SendMessage(pickup, MessageType.PlayerInteract);
					// Runs up to 60 frames, one second at 1/60, and stops as soon as the pickup
					// deactivates.
					for (int i = 0; i < 60 && pickup.Active; i++)
					{
						scene.Tick(1f / 60f);
					}

					Assert.False(pickup.Active);
					Assert.Equal(collected + 25, run.CreditsCollected);
					// The player's own total is compared with the run's total read at the start,
					// not with any earlier value of the player's.
					Assert.Equal(total + 25, player.CreditsTotal);
				}
				finally
				{
					// Restores in reverse order of setup: the player is uninitialised first, then
					// the save, the counters and the swapped fields.
					player.Uninit();
					GameInfo.Singleton.PlayerStatuses[0].Save = save;
					run.CreditsCollected = collected;
					run.CreditsTotal = total;
					Swap("items", items);
					Swap("itemIndexByKey", itemIndexByKey);
				}
			}
		}

		[Fact]
		public void PlayerWhoInteractsAgainWithAUsedVendingMachinePaysOnce()
		{
			// Every shop draws from items 1 to 6 of these lists; here each costs 40.
			GameData.Load();
			DropManager.Singleton.RefreshUnlocks(null);
			RunProgression run = GameInfo.Singleton.RunProgression;
			int total = run.CreditsTotal;
			SaveGame save = GameInfo.Singleton.PlayerStatuses[0].Save;
			// Each of items 1 to 6 is priced at 40, so the first purchase must cost at least that.
			for (int i = 1; i <= 6; i++)
			{
				GameInfo.Singleton.Items[i].CreditPrice = 40;
			}
			Player player = new Player();
			using (ContentFolder content = new ContentFolder())
			{
				try
				{
					content.WriteTemplate(PlayerSettings.HOOK_TEMPLATE, new HookShotReadWriter(), new HookShot());

					Scene2d scene = new Scene2d();
					PlayerSpawner spawner = new PlayerSpawner();
					scene.AddGameObject(spawner, false);
					scene.Init();
					player.Init();
					player.SetPlayerInfo(new PlayerInfo(0, ParisInputType.Keyboard, null, true));
					// The machine is created from its full type name; passing true lets Activator
					// use a non-public parameterless constructor.
					Actor2d machine = (Actor2d)Activator.CreateInstance(ContextManager.FindType("Paris.Game.Actor.Objects.VendingMachine"), true);
					machine.InitialPosition = new Vector3(100, 100, 0);
					scene.AddGameObject(machine, false);
					machine.Init();
					machine.Reset();
					scene.Tick(1f / 60f);
					// 1000 credits covers many 40-credit items, so running out of credits cannot
					// be why a second purchase does not happen.
					player.CreditsTotal = 1000;

					player.SendMessage(machine, MessageType.PlayerInteract);
					scene.Tick(1f / 60f);
					// This is whatever the first interaction cost; if it was 40, leaving 960, then
					// the second interaction must leave the total at 960.
					int paid = 1000 - player.CreditsTotal;
					player.SendMessage(machine, MessageType.PlayerInteract);
					scene.Tick(1f / 60f);

					Assert.True(paid >= 40, "The item cost nothing.");
					Assert.Equal(1000 - paid, player.CreditsTotal);
				}
				finally
				{
					player.Uninit();
					GameInfo.Singleton.PlayerStatuses[0].Save = save;
					run.CreditsTotal = total;
					for (int i = 1; i <= 6; i++)
					{
						// Prices are set back to 0 rather than to values read before the test.
						GameInfo.Singleton.Items[i].CreditPrice = 0;
					}
				}
			}
		}

		/// <summary>
		/// Replaces the named private instance field on GameInfo.Singleton and returns the value it
		/// held, so calling again with that returned value undoes the first call. A name with no
		/// matching field leaves field null and throws NullReferenceException.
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
