using System.Collections.Generic;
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
			using (ContentFolder content = new ContentFolder())
			{
				try
				{
					ItemInfo gold = new ItemInfo();
					gold.EnumName = "GoldA";
					gold.QuickCollect = true;
					gold.ItemBehaviour = new CreditItemBehaviour { CreditAmount = 25 };
					content.Write("Items", new ListItemInfoSerializer(), new List<ItemInfo> { gold });
					GameInfo.Singleton.Init();
					content.WriteTemplate(PlayerSettings.HOOK_TEMPLATE, new HookShotReadWriter(), new HookShot());
					content.WriteTemplate(Pickup.BOUNCING_PICKUP_TEMPLATE, new PickupReadWriter(), new Pickup { Bouncing = true, CollisionBox = new Rectangle(-4, -8, 8, 8) });

					Scene2d scene = new Scene2d();
					PlayerSpawner spawner = new PlayerSpawner();
					scene.AddGameObject(spawner, false);
					scene.Init();
					Player player = new Player();
					player.Init();
					player.SetPlayerInfo(new PlayerInfo(0, ParisInputType.Keyboard, null, true));
					Pickup pickup = Pickup.SpawnOne(spawner, new Vector3(100, 100, 0), GameInfo.Singleton.Items[0]);

					player.SendMessage(pickup, MessageType.PlayerInteract);
					for (int i = 0; i < 60 && pickup.Active; i++)
					{
						scene.Tick(1f / 60f);
					}

					Assert.False(pickup.Active);
					Assert.Equal(collected + 25, run.CreditsCollected);
					Assert.Equal(total + 25, player.CreditsTotal);
				}
				finally
				{
					run.CreditsCollected = collected;
					run.CreditsTotal = total;
				}
			}
		}
	}
}
