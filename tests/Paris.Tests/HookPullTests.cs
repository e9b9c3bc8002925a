using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.System.FSM;
using Paris.System.Input;
using ParisSerializer;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The hook pulling what it latches onto.
	/// </summary>
	[Collection("Game")]
	public class HookPullTests
	{
		private readonly GameHost host;

		public HookPullTests(GameHost host)
		{
			this.host = host;
		}

		/// <summary>
		/// A free food machine in the mission's room, behind the bubble that the hook pops: the
		/// player throws the hook at the bubble, which pops, and the player is free again.
		/// </summary>
		[Fact]
		public void HookingABarrierPopsItAndFreesThePlayer()
		{
			host.Run(() =>
			{
				MissionTests.Start();
				string shipped = ContextManager.Singleton.ContentRoot;
				using (ContentFolder content = new ContentFolder())
				{
					MissionTests.Spawn(content, shipped);
					Player player = MissionTests.Hud().Player;
					content.WriteTemplate(Barrier.PROJECT_TEMPLATES[0], new BarrierReadWriter(), new Barrier { CollisionBox = new Rectangle(-16, -16, 32, 32) });
					content.WriteTemplate("FX\\FreeFoodTopFX", new GameFXReadWriter(), new GameFX());
					GameObjectPoolManager.Singleton.ContentRoot = content.Root;
					Actor2d shop = (Actor2d)Activator.CreateInstance(ContextManager.FindType("Paris.Game.Actor.Objects.FreeFoodShop"), true);
					shop.InitialPosition = player.Position + new Vector3(player.Animator.HorizontalFlipped ? -40 : 40, -12, 0);
					Scene2d.Active.AddGameObject(shop, false);
					shop.Init();
					shop.Reset();
					GameObjectPoolManager.Singleton.ContentRoot = shipped;
					Barrier barrier = Scene2d.Active.GameObject2dList.Select(d => d.gameObject).OfType<Barrier>().Single(b => b.Link == shop);

					// The hook goes the way the player faces.
					DoorTests.Click(true);
					GameHost.TickUntil(() => !barrier.Active, 3f);
					DoorTests.Click(false);
					Assert.False(barrier.Active);
					// Idle, or falling (the room has no floor), no longer pulling.
					FSM fsm = (FSM)typeof(Actor2d).GetField("fsm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
					Assert.Contains(fsm.CurrentState, new byte[] { 0, 2 });
					MissionTests.Leave();
				}
			});
		}

		/// <summary>
		/// The player aims the hook to the left and a little up with the mouse and throws it: the
		/// hook flies that way, its head drawn pointing left.
		/// </summary>
		[Fact]
		public void AHookAimedLeftAndSlightlyUpIsThrownPointingLeft()
		{
			host.Run(() =>
			{
				MissionTests.Start();
				string shipped = ContextManager.Singleton.ContentRoot;
				using (ContentFolder content = new ContentFolder())
				{
					MissionTests.Spawn(content, shipped);
					Player player = MissionTests.Hud().Player;

					DoorTests.Click(true);
					typeof(InputManager).GetField("mouseWindowDelta", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(InputManager.Singleton, new Vector2(-60, -10));
					GameHost.TickUntil(() => player.Hook.Animator.Visible, 1f);
					DoorTests.Click(false);
					Assert.True(player.Hook.Animator.Visible);
					Assert.Equal((int)AnimationData.HooksAnimList.AnchorDegree270, player.Hook.Animator.CurrentAnimation);
					MissionTests.Leave();
				}
			});
		}
	}
}
