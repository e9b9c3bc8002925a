using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Messaging;
using Paris.Engine.Scene;
using Paris.Game.Actor.InGameCutscene;
using Paris.Game.Actor.Objects;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The cutscene actors placed in a room, run by the scene's ticks.
	/// </summary>
	[Collection("Game")]
	public class InGameCutsceneTests
	{
		private const float FRAME = 1f / 60f;

		[Fact]
		public void BossDefeatedShipAsksThePlayersForVictoryOnceAfterItsDelay()
		{
			using (new ContentFolder())
			{
				Scene2d scene = new Scene2d();
				scene.AddGameObject(new PlayerSpawner(), false);
				BossDefeatedShip ship = new BossDefeatedShip();
				ship.VictoryDelay = 1f;
				scene.AddGameObject(ship, false);
				scene.Init();
				scene.Reset();
				VictoryListener listener = new VictoryListener();
				listener.LinkMessage(MessageType.CutscenePlayerVictoryRequested);
				try
				{
					for (float time = 0f; time < 3f; time += FRAME)
					{
						scene.Tick(FRAME);
					}

					Assert.Equal(1, listener.Requests);
				}
				finally
				{
					listener.Uninit();
				}
			}
		}

		/// <summary>
		/// Counts the victory requests that reach it, as a player takes them.
		/// </summary>
		private class VictoryListener : ParisObject
		{
			public int Requests { get; private set; }

			public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
			{
				if (messageType == (int)MessageType.CutscenePlayerVictoryRequested)
				{
					Requests++;
				}
			}
		}
	}
}
