/*
 * Runs a loot chest through a state machine. Reset picks the chest's drops from ChestType, the
 * current mission and the bounty, then puts the chest in a hidden or a ready state. The chest
 * states keep it hidden until the enemies are cleared, make it appear, let gravity settle it and
 * then sit idle, asking nearby players to take interaction focus. Once dead, StateDead plays the
 * opening animations and releases loot only when the open animation starts. A pickup message for
 * this chest's own item records the player whose later core-collection message launches the outro
 * at the anchor point.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game.Actor;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.System;
using Paris.System.FSM;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Paris.Game.Actor.Objects
{
	internal class TreasureChest : Character, IInteractionTarget
	{
		/// <summary>
		/// Holds the animation a chest type plays in each phase; CHEST_INFO has one entry per
		/// ChestTypes value, in enum order.
		/// </summary>
		private class ChestInfo
		{
			public AnimationData.TreasurechestAnimList idle;

			public AnimationData.TreasurechestAnimList opening;

			public AnimationData.TreasurechestAnimList open;

			public AnimationData.TreasurechestAnimList appear;

			public AnimationData.TreasurechestAnimList fall;

			public AnimationData.TreasurechestAnimList land;
		}

		/// <summary>
		/// Numbering starts at 2 because 0 and 1 are used by base-class states; the chest's own
		/// handlers are registered in this order, and ChangeState calls pass these values as
		/// literals, e.g. 6 for Spawn. Custom shares 7 with Count, the first number past the
		/// chest's own states.
		/// </summary>
		protected enum ChestStates
		{
			Hidden = 2,
			Appear,
			Fall,
			Land,
			Spawn,
			Count,
			Custom = 7
		}

		/// <summary>
		/// Values double as indices into CHEST_INFO, so ChestType must stay below Count (6) or
		/// every animation lookup goes out of range.
		/// </summary>
		public enum ChestTypes
		{
			SmallChest,
			MediumChest,
			BattleRewardChest,
			ShiningTreasureChest,
			BossChest,
			GhostChest,
			[Browsable(false)]
			Count
		}

		public const string ANCHOR_ANIMATION_PROJECT = "2d\\Animations\\GameObjects\\IntroOutro_Levels\\Introoutro_levels";

		/// <summary>
		/// Same pool key that AllocateChest and SpawnChest pass as a literal string.
		/// </summary>
		private const string CHEST_TEMPLATE = "Objects\\TreasureRoomChest";

		/// <summary>
		/// Checked entry by entry, only BattleRewardChest and GhostChest have an appear animation
		/// that differs from idle; StateHidden uses that difference to choose between the delayed
		/// drop-in path and the immediate path.
		/// </summary>
		private static readonly ChestInfo[] CHEST_INFO = new ChestInfo[6]
		{
			new ChestInfo
			{
				idle = AnimationData.TreasurechestAnimList.TresuremetalchestSmallIdle,
				opening = AnimationData.TreasurechestAnimList.TresuremetalchestSmallOpening,
				open = AnimationData.TreasurechestAnimList.TresuremetalchestSmallOpen,
				appear = AnimationData.TreasurechestAnimList.TresuremetalchestSmallIdle,
				fall = AnimationData.TreasurechestAnimList.TresuremetalchestSmallIdle,
				land = AnimationData.TreasurechestAnimList.TresuremetalchestSmallIdle
			},
			new ChestInfo
			{
				idle = AnimationData.TreasurechestAnimList.MediumIdle,
				opening = AnimationData.TreasurechestAnimList.MediumOpening,
				open = AnimationData.TreasurechestAnimList.MediumOpen,
				appear = AnimationData.TreasurechestAnimList.MediumIdle,
				fall = AnimationData.TreasurechestAnimList.MediumIdle,
				land = AnimationData.TreasurechestAnimList.MediumIdle
			},
			new ChestInfo
			{
				idle = AnimationData.TreasurechestAnimList.SmallIdle,
				opening = AnimationData.TreasurechestAnimList.SmallOpening,
				open = AnimationData.TreasurechestAnimList.SmallOpen,
				appear = AnimationData.TreasurechestAnimList.SmallAppear,
				fall = AnimationData.TreasurechestAnimList.SmallIdle,
				land = AnimationData.TreasurechestAnimList.SmallBounce
			},
			new ChestInfo
			{
				idle = AnimationData.TreasurechestAnimList.LargeIdle,
				opening = AnimationData.TreasurechestAnimList.LargeOpening,
				open = AnimationData.TreasurechestAnimList.LargeOpen,
				appear = AnimationData.TreasurechestAnimList.LargeIdle,
				fall = AnimationData.TreasurechestAnimList.LargeIdle,
				land = AnimationData.TreasurechestAnimList.LargeIdle
			},
			new ChestInfo
			{
				idle = AnimationData.TreasurechestAnimList.BossIdle,
				opening = AnimationData.TreasurechestAnimList.BossOpening,
				open = AnimationData.TreasurechestAnimList.BossOpen,
				appear = AnimationData.TreasurechestAnimList.BossIdle,
				fall = AnimationData.TreasurechestAnimList.BossIdle,
				land = AnimationData.TreasurechestAnimList.BossIdle
			},
			new ChestInfo
			{
				idle = AnimationData.TreasurechestAnimList.MediumIdle,
				opening = AnimationData.TreasurechestAnimList.MediumOpening,
				open = AnimationData.TreasurechestAnimList.MediumOpen,
				appear = AnimationData.TreasurechestAnimList.GhostexplosionMediumchest,
				fall = AnimationData.TreasurechestAnimList.MediumIdle,
				land = AnimationData.TreasurechestAnimList.MediumIdle
			}
		};

		/// <summary>
		/// Set only in challenge rooms; makes the chest go from Hidden to Spawn (6) instead of
		/// Appear or state 0.
		/// </summary>
		private bool spawnOnClear;

		private float timeAlive;

		/// <summary>
		/// Guards AddTreasure so the hookable barrier is added once per appearance; Hidden and
		/// RemoveTreasure clear it.
		/// </summary>
		private bool appeared;

		/// <summary>
		/// Set the first time the open animation starts; DropLoot checks it, so loot can leave the
		/// chest only once.
		/// </summary>
		private bool opened;

		private ActionIndicatorRenderer actionIndicator = new ActionIndicatorRenderer();

		private Player focus;

		/// <summary>
		/// Taken from this chest's pickup message; only a core collected by this player launches
		/// the outro.
		/// </summary>
		private Player targetPlayer;

		/// <summary>
		/// Seconds since opening, compared with 5 when CompleteMissionAfterTimeLimit is set.
		/// </summary>
		private float timeSinceOpened;

		private bool sentVictory;

		/// <summary>
		/// Rebuilt on every Reset; StateHidden may append battle rewards afterwards.
		/// </summary>
		private List<ItemInfo> forceDrops = new List<ItemInfo>();

		/// <summary>
		/// Runtime copy of ShouldRemainVisibleInBattle taken in Reset; JustSpawned forces it to
		/// false in challenge rooms.
		/// </summary>
		private bool remainVisibleInBattle;

		private static readonly Dictionary<DropCategoryType, DropCategoryType> DAILY_DROP_CATEGORY_MAPPING;

		/// <summary>
		/// Counted down in StateHidden only after the enemies are cleared, and only for chest types
		/// whose appear animation differs from idle.
		/// </summary>
		[Description("Amount of seconds before the chest spawns. 0 means it spawns immediately.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
		public float SpawnDelayDuration
		{
			get;
			set;
		}

		/// <summary>
		/// Subtracted from InitialPosition's Y when the chest appears. For example, an initial Y of
		/// 200 with a height of 40 starts the chest at Y 160; the editor's cyan box is shifted the
		/// same way.
		/// </summary>
		[Category("Class")]
		[Description("Height from the ground when spawning this treasure chest.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
		public int SpawnDropHeight
		{
			get;
			set;
		}

		[Category("Class")]
		[Description("The type of chest.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
		public ChestTypes ChestType
		{
			get;
			set;
		}

		[Category("Class")]
		[Description("Should this chest still be visible during battle?")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
		public bool ShouldRemainVisibleInBattle
		{
			get;
			set;
		}

		/// <summary>
		/// Mirrored by InvertFacing according to IsFacingRight; it places both the outro launch
		/// point and the magenta editor marker.
		/// </summary>
		[Category("Class")]
		[Description("Offset of the anchor to drop after the player collects an end-level item.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
		public Vector3 AnchorDropOffset
		{
			get;
			set;
		}

		[Category("Class")]
		[Description("Offset of the action indicator when this object is in focus by the player.")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
		public Vector2 ActionIndicatorOffset
		{
			get;
			set;
		}

		/// <summary>
		/// Returned unchanged by GetDropSpeedRatio; the constructor sets it to 1.
		/// </summary>
		[Description("Speed multiplier used to propel drops.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
		public float DropSpeedRatio
		{
			get;
			set;
		}

		/// <summary>
		/// Copied onto the collecting player's HUD when this chest's item is picked up; boss chests
		/// overwrite it in Reset from the bounty table or with ShellMidBoss.
		/// </summary>
		[Description("Speed multiplier used to propel drops.")]
		[Category("Class")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Template)]
		public DropCategoryType MinigameBonusItemCategory
		{
			get;
			set;
		}

		/// <summary>
		/// Applied at the end of Reset, where it clears every forced drop chosen there; battle
		/// rewards that StateHidden adds later are not affected.
		/// </summary>
		[Category("Instance")]
		[Description("Prevent dropping any special items even if normally this would (eg. boss chests)")]
		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		public bool PreventSpecialItem
		{
			get;
			set;
		}

		[GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
		[Category("Instance")]
		[Description("Fade out and completion the mission after a time limit")]
		public bool CompleteMissionAfterTimeLimit
		{
			get;
			set;
		}

		public bool AutoInteract
		{
			get
			{
				return false;
			}
		}

		protected override bool AnimateOnDeath
		{
			get
			{
				return true;
			}
		}

		public override bool ShakeScreenOnDeath
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the field itself rather than a copy, so the Clear and Add calls in Reset and
		/// StateHidden edit this same list.
		/// </summary>
		public override List<ItemInfo> ForceDrops
		{
			get
			{
				return forceDrops;
			}
		}

		public TreasureChest()
		{
			DisapearOnDeath = false;
			ShouldRemainVisibleInBattle = false;
			DropSpeedRatio = 1f;
			MinigameBonusItemCategory = DropCategoryType.None;
		}

		/// <summary>
		/// In a Challenge-level room the chest is forced hidden and flagged spawnOnClear, so it
		/// waits for the clear before playing Spawn; in any other room it enters Spawn (6) right
		/// away.
		/// </summary>
		public override void JustSpawned()
		{
			base.JustSpawned();
			bool value = false;
			// The is-check guards the cast, so a context that isn't a Room counts as
			// non-challenge.
			if (Scene2d.Active.UserdataContext is Room && ((Room)Scene2d.Active.UserdataContext).Type == LevelType.Challenge)
			{
				value = true;
			}
			if (value)
			{
				remainVisibleInBattle = false;
				spawnOnClear = true;
				SelectCorrectState();
			}
			else
			{
				fsm.ChangeState(6);
			}
		}

		public override void Init()
		{
			base.Init();
			actionIndicator.Init();
		}

		/// <summary>
		/// Subscribes to the message types 12 and 13, which ProcessMessage handles for the pickup
		/// and the outro.
		/// </summary>
		protected override void AddMessageLinks()
		{
			base.AddMessageLinks();
			LinkMessage(13);
			LinkMessage(12);
		}

		/// <summary>
		/// Returns the chest to an inert state: physics zeroed and disabled, flags and timers
		/// cleared, drops rebuilt. Only a later state turns movement back on.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			ForceDrops.Clear();
			spawnOnClear = false;
			remainVisibleInBattle = ShouldRemainVisibleInBattle;
			actionIndicator.Reset();
			if (base.BodyComponent != null)
			{
				base.BodyComponent.Displacement.Acceleration = Vector3.Zero;
				base.BodyComponent.Displacement.Speed = Vector3.Zero;
				base.BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
				base.BodyComponent.Enabled = false;
				base.BodyComponent.PlayfieldType = PlayfieldMask.None;
			}
			localTimer = 0f;
			timeAlive = 0f;
			appeared = false;
			opened = false;
			sentVictory = false;
			// In the editor the chest keeps its idle animation visible and the state machine is
			// left alone.
			if (ContextManager.Singleton.EditorMode)
			{
				base.Animator.CurrentAnimation = (int)CHEST_INFO[(int)ChestType].idle;
			}
			else
			{
				base.Animator.Visible = false;
				SelectCorrectState();
			}
			KillAllBarriers();
			// For a shining chest the first matching case wins: tutorial gives the tutorial end
			// item; ghost ship or desert switches DropCategory and adds the whistle; a daily or
			// weekly run adds only the whistle; anything else adds a random core shell item.
			if (ChestType == ChestTypes.ShiningTreasureChest)
			{
				if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.Tutorial)
				{
					ForceDrops.Add(GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey["TutorialEndLevel"]]);
				}
				else if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GhostShip)
				{
					DropCategory = DropCategoryType.ChestGhost;
					ForceDrops.Add(GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey["ChallengeWhistle"]]);
				}
				else if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.DesertLevel)
				{
					DropCategory = DropCategoryType.ChestDesert;
					ForceDrops.Add(GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey["ChallengeWhistle"]]);
				}
				else if (GameInfo.Singleton.IsDailyWeekly)
				{
					ForceDrops.Add(GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey["ChallengeWhistle"]]);
				}
				else
				{
					ForceDrops.Add(CoreShellData.GetRandomItem());
				}
			}
			else if (ChestType == ChestTypes.BossChest)
			{
				// dropCard decides whether the next bounty card is dropped. It is false when there
				// is no bounty, no host player, or the bounty is Epic.
				bool dropCard = true;
				BountyTypes bountyType = GameInfo.Singleton.BountyType;
				if (bountyType == BountyTypes.None)
				{
					dropCard = false;
				}
				// BountyD is treated as a mid-boss reward unless the current mission's own bounty
				// is BountyD or it is one of the two ending missions; a missing mission or mission
				// info also counts as mid-boss. For example, BountyD in a mission with another
				// bounty gives ChestMidBoss, ShellMidBoss and a random item, and no card.
				if (bountyType == BountyTypes.BountyD && (GameInfo.Singleton.CurrentMission == null || GameInfo.Singleton.CurrentMission.Info == null || (GameInfo.Singleton.GetBountyForMission(GameInfo.Singleton.CurrentMission.Info.Type) != BountyTypes.BountyD && GameInfo.Singleton.CurrentMission.Info.Type != MissionTypes.BadEnding && GameInfo.Singleton.CurrentMission.Info.Type != MissionTypes.GoodEnding)))
				{
					DropCategory = DropCategoryType.ChestMidBoss;
					MinigameBonusItemCategory = DropCategoryType.ShellMidBoss;
					ForceDrops.Add(CoreShellData.GetRandomItem());
				}
				else
				{
					// When bountyType is None, dropCard is already false and the categories stay
					// as they were, so the chest just gets a random core shell item.
					if (PlayerManager.Singleton.HostPlayer == null || bountyType == BountyTypes.Epic)
					{
						dropCard = false;
					}
					// The bounty table is indexed only for a real bounty; None would skip both
					// category changes.
					if (bountyType != BountyTypes.None)
					{
						DropCategory = BountyData.BOUNTIES[(int)bountyType].BossChestDropCategory;
						MinigameBonusItemCategory = BountyData.BOUNTIES[(int)bountyType].BossMinigameDropCategory;
					}
					if (dropCard)
					{
						// The card is skipped when the unlock order returns None or when that bounty
						// has no card item.
						int nextBounty = (int)BountyData.NextInUnlockOrder(bountyType);
						if (nextBounty != (int)BountyTypes.None && !string.IsNullOrEmpty(BountyData.BOUNTIES[nextBounty].BountyCardItem))
						{
							string key = BountyData.BOUNTIES[nextBounty].BountyCardItem;
							ForceDrops.Add(GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey[key]]);
						}
					}
					else
					{
						ForceDrops.Add(CoreShellData.GetRandomItem());
					}
				}
			}
			else
			{
				// Chests of any other type remap ChestSmall and ChestBattleRoom to their daily
				// categories during daily or weekly runs; every other category is kept.
				DropCategoryType value;
				if (GameInfo.Singleton.IsDailyWeekly && DAILY_DROP_CATEGORY_MAPPING.TryGetValue(DropCategory, out value))
				{
					DropCategory = value;
				}
			}
			if (PreventSpecialItem)
			{
				ForceDrops.Clear();
			}
		}

		/// <summary>
		/// A chest that stays visible in battle appears at once, with gravity and the animator on,
		/// in state 0; any other chest goes to Hidden (2) and waits for the clear.
		/// </summary>
		private void SelectCorrectState()
		{
			if (remainVisibleInBattle)
			{
				AddTreasure();
				base.BodyComponent.Enabled = true;
				base.BodyComponent.Displacement.Enabled = true;
				base.BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
				base.BodyComponent.Displacement.Speed = PlayerSettings.GRAVITY_ACCEL;
				base.Animator.Visible = true;
				fsm.SetState(0);
			}
			else
			{
				fsm.SetState(2);
			}
		}

		public override void Uninit()
		{
			base.Uninit();
		}

		/// <summary>
		/// Registration order after the base states gives Hidden through Spawn the numbers 2 to 6
		/// used by ChestStates.
		/// </summary>
		protected override void AddStates()
		{
			base.AddStates();
			fsm.AddState(StateHidden);
			fsm.AddState(StateAppear);
			fsm.AddState(StateFall);
			fsm.AddState(StateLand);
			fsm.AddState(StateSpawn);
		}

		/// <summary>
		/// The body collides only with Player1 and is typed VulnerableEnemy2, the same value
		/// GetVulnerabilityType reports; among tiles it collides only with HookCutter.
		/// </summary>
		public override void CreateBody()
		{
			base.CreateBody();
			if (base.BodyComponent != null)
			{
				base.BodyComponent.CollideWith = CollisionMask.Player1;
				base.BodyComponent.CollisionType = CollisionMask.VulnerableEnemy2;
				base.BodyComponent.PlayfieldType = (PlayfieldMask.HookCutter | PlayfieldMask.Hook);
				base.BodyComponent.CollideWithTiles = PlayfieldMask.HookCutter;
				base.BodyComponent.LinkWithCollidedObjects = false;
			}
		}

		public void EnterFocus(Player player)
		{
			focus = player;
			actionIndicator.Focused = true;
		}

		public void LeaveFocus()
		{
			focus = null;
			actionIndicator.Focused = false;
		}

		/// <summary>
		/// Draws a 16x16 magenta square centred on the mirrored anchor drop point. For chests that
		/// start hidden it also draws the selection zone raised by SpawnDropHeight and grown 2
		/// pixels on each side, showing where the chest appears.
		/// </summary>
		public override void RenderEditor()
		{
			base.RenderEditor();
			if (base.Selected)
			{
				Vector3 position = base.Position + AnchorDropOffset.InvertFacing(IsFacingRight);
				Renderer.Singleton.DrawRectangle(new Rectangle(-8, -8, 16, 16).OffsetExt(position), Color.Magenta);
				if (!remainVisibleInBattle)
				{
					Rectangle selectionZone = GetSelectionZone();
					selectionZone.Offset(0, -SpawnDropHeight);
					selectionZone.Inflate(2, 2);
					Renderer.Singleton.DrawRectangle(selectionZone, Color.Cyan);
				}
			}
		}

		public override GameObjectGroup.GroupType GetGroupType()
		{
			return GameObjectGroup.GroupType.GroundSpawned;
		}

		public override CollisionMask GetVulnerabilityType()
		{
			return CollisionMask.VulnerableEnemy2;
		}

		/// <summary>
		/// Idle switches to Fall only when groundAirTimer exceeds 0.02; a value of 0.02 or less
		/// keeps the chest idle.
		/// </summary>
		protected bool ShouldFall()
		{
			return (double)groundAirTimer > 0.02;
		}

		/// <summary>
		/// Only the first call after appeared is cleared does anything: it sets the flag and adds a
		/// hookable barrier when BarrierEnabledAtStart is true.
		/// </summary>
		public void AddTreasure()
		{
			if (!appeared)
			{
				appeared = true;
				hasHookableBarrier = BarrierEnabledAtStart;
				if (hasHookableBarrier)
				{
					AddHookableBarrier();
				}
			}
		}

		public void RemoveTreasure()
		{
			if (appeared)
			{
				appeared = false;
			}
		}

		public override float GetDropSpeedRatio()
		{
			return DropSpeedRatio;
		}

		/// <summary>
		/// The base drop runs only once opened is set; any call before the open animation starts
		/// does nothing.
		/// </summary>
		public override void DropLoot()
		{
			if (opened)
			{
				RemoveTreasure();
				base.DropLoot();
			}
		}

		public override void RenderOverlay()
		{
			base.RenderOverlay();
			float z = 0f;
			// The indicator is repositioned every frame from the chest's 2D position, so it
			// follows the chest as it falls.
			actionIndicator.Position2D = base.Position2D + ActionIndicatorOffset;
			actionIndicator.Render(z);
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			actionIndicator.Tick(deltaTime);
		}

		/// <summary>
		/// Grows the chest's world box by 8 on each side, so a 32x24 box becomes 48x40; every
		/// player with a body that overlaps it requests focus, and players without a body are
		/// skipped.
		/// </summary>
		public void UpdateFocusDetection(float deltaTime)
		{
			Rectangle collisionAtWorldPos = base.BodyComponent.GetCollisionAtWorldPos();
			collisionAtWorldPos.Inflate(8, 8);
			PlayerSpawner playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
			foreach (Player player in playerSpawner.Players)
			{
				if (player.BodyComponent != null)
				{
					Rectangle collisionAtWorldPos2 = player.BodyComponent.GetCollisionAtWorldPos();
					if (collisionAtWorldPos2.Intersects(collisionAtWorldPos))
					{
						player.RequestInteractionFocus(this);
					}
				}
			}
		}

		public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
		{
			// Base handling runs first; each case then ignores payloads of the wrong type.
			base.ProcessMessage(sender, messageType, param);
			switch (messageType)
			{
			case 13:
			{
				// Only pickups created by this chest count. Because this records targetPlayer,
				// message 13 must arrive before message 12 for the outro to launch.
				Pickup.PickupMessageInfo pickupMessageInfo = param as Pickup.PickupMessageInfo;
				if (pickupMessageInfo != null && pickupMessageInfo.ItemInfo != null && pickupMessageInfo.Creator == this)
				{
					targetPlayer = pickupMessageInfo.Player;
					if (targetPlayer != null && targetPlayer.PersonalHUD != null)
					{
						targetPlayer.PersonalHUD.MinigameBonusItemCategory = MinigameBonusItemCategory;
					}
				}
				break;
			}
			case 12:
			{
				CoreCollectedMessageInfo coreCollectedMessageInfo = param as CoreCollectedMessageInfo;
				// Cores collected by any other player are ignored; the launch point is the same
				// mirrored anchor the editor marks in magenta.
				if (coreCollectedMessageInfo != null && coreCollectedMessageInfo.Player != null && coreCollectedMessageInfo.Player == targetPlayer)
				{
					Vector3 pos = base.Position + AnchorDropOffset.InvertFacing(IsFacingRight);
					coreCollectedMessageInfo.Player.LaunchOutro(pos);
				}
				break;
			}
			case 14:
				// Kills a live chest by zeroing HP and entering state 1; a chest that is already
				// dead or dying is left alone.
				if (!IsDead && !IsDying)
				{
					HP = 0;
					fsm.ChangeState(1);
				}
				break;
			}
		}

		/// <summary>
		/// Creates count instances under the template key, forming the pool that SpawnChest draws
		/// from.
		/// </summary>
		public static void AllocateChest(int count)
		{
			GameObjectPoolManager.Singleton.AddPool("Objects\\TreasureRoomChest", count);
		}

		/// <summary>
		/// DropCategory is set after the object leaves the pool, so it replaces whatever the
		/// previous user set.
		/// </summary>
		public static TreasureChest SpawnChest(Vector3 pos, DropCategoryType category)
		{
			TreasureChest obj = (TreasureChest)GameObjectPoolManager.Singleton.SpawnObject("Objects\\TreasureRoomChest", pos, false, false);
			obj.DropCategory = category;
			return obj;
		}

		/// <summary>
		/// Keeps the chest invisible and without physics until EnemyManager reports the room
		/// cleared; Begin loads the spawn delay into localTimer.
		/// </summary>
		public void StateHidden(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Begin:
				localTimer = SpawnDelayDuration;
				timeAlive = 0f;
				appeared = false;
				base.Animator.Visible = false;
				base.BodyComponent.Enabled = false;
				base.BodyComponent.Displacement.Enabled = false;
				RemoveTreasure();
				break;
			case FSM.StateStep.Update:
				base.Animator.Visible = false;
				timeAlive += deltaTime;
				if (EnemyManager.Singleton.IsCleared)
				{
					localTimer -= deltaTime;
					// Delayed path, used only by BattleRewardChest and GhostChest. For example,
					// with a 1.5 second delay the chest stays hidden until the clear, counts down
					// 1.5 seconds, then is raised by SpawnDropHeight and enters Appear (3), or
					// Spawn in challenge rooms.
					if (localTimer <= 0f && CHEST_INFO[(int)ChestType].appear != CHEST_INFO[(int)ChestType].idle)
					{
						if (ChestType == ChestTypes.BattleRewardChest)
						{
							// Reward items depend only on the status at index 0, whoever opens the
							// chest.
							PlayerStatus playerStatus = GameInfo.Singleton.PlayerStatuses[0];
							if (playerStatus.HasSpeedReward)
							{
								ForceDrops.Add(GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey["BattleRewardSpeed"]]);
							}
							if (playerStatus.HasPerfectReward)
							{
								ForceDrops.Add(GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey["BattleRewardPerfect"]]);
							}
						}
						AddTreasure();
						base.Position = base.InitialPosition - (float)SpawnDropHeight * Vector3.UnitY;
						if (spawnOnClear)
						{
							fsm.ChangeState(6);
						}
						else
						{
							fsm.ChangeState(3);
						}
					}
					else if (CHEST_INFO[(int)ChestType].appear == CHEST_INFO[(int)ChestType].idle)
					{
						AddTreasure();
						base.BodyComponent.Enabled = true;
						base.BodyComponent.Displacement.Enabled = true;
						base.BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
						base.BodyComponent.Displacement.Speed = PlayerSettings.GRAVITY_ACCEL;
						Scene2d.Active.CollisionManager.InvalidateRigidBody(base.BodyComponent);
						if (spawnOnClear)
						{
							fsm.ChangeState(6);
						}
						else
						{
							fsm.ChangeState(0);
						}
					}
				}
				break;
			// The animator is made visible on leaving Hidden, whichever state follows.
			case FSM.StateStep.End:
				base.Animator.Visible = true;
				break;
			}
		}

		/// <summary>
		/// The body stays disabled while the appear animation plays, so the chest holds its raised
		/// position. End turns gravity back on, and the chest falls from there once idle sees it in
		/// the air.
		/// </summary>
		public void StateAppear(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Begin:
				base.Animator.Replay();
				base.Animator.CurrentAnimation = (int)CHEST_INFO[(int)ChestType].appear;
				AudioManager.Singleton.PlaySound(23, -1);
				base.BodyComponent.Enabled = false;
				base.BodyComponent.Displacement.Enabled = false;
				break;
			case FSM.StateStep.Update:
				if (base.Animator.Finished)
				{
					fsm.ChangeState(0);
				}
				break;
			case FSM.StateStep.End:
				base.BodyComponent.Enabled = true;
				base.BodyComponent.Displacement.Enabled = true;
				base.BodyComponent.Displacement.MaxSpeed = PlayerSettings.GRAVITY_MAX;
				base.BodyComponent.Displacement.Speed = PlayerSettings.GRAVITY_ACCEL;
				Scene2d.Active.CollisionManager.InvalidateRigidBody(base.BodyComponent);
				break;
			}
		}

		public virtual void StateFall(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Begin:
				base.Animator.Replay();
				base.Animator.CurrentAnimation = (int)CHEST_INFO[(int)ChestType].fall;
				break;
			case FSM.StateStep.Update:
				UpdateGroundDetection(deltaTime, true);
				// Ends the fall when the body is no longer moving up and the playfield collision
				// has a negative Y component, taken as contact with ground below.
				if (base.BodyComponent.Displacement.Speed.Y >= 0f && base.BodyComponent.PlayfieldCollision.Y < 0f)
				{
					fsm.ChangeState(5);
				}
				break;
			}
		}

		/// <summary>
		/// Plays the land animation and sound, keeps ground detection running, then returns to
		/// state 0 when the animation finishes.
		/// </summary>
		public virtual void StateLand(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Begin:
				base.Animator.Replay();
				base.Animator.CurrentAnimation = (int)CHEST_INFO[(int)ChestType].land;
				AudioManager.Singleton.PlaySound(128, -1);
				break;
			case FSM.StateStep.Update:
				UpdateGroundDetection(deltaTime, false);
				if (base.Animator.Finished)
				{
					fsm.ChangeState(0);
				}
				break;
			}
		}

		/// <summary>
		/// Each frame checks for nearby players and for ground loss, so a chest pushed off an edge
		/// falls again.
		/// </summary>
		public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Begin:
				base.Animator.Replay();
				base.Animator.CurrentAnimation = (int)CHEST_INFO[(int)ChestType].idle;
				break;
			case FSM.StateStep.Update:
				UpdateFocusDetection(deltaTime);
				UpdateGroundDetection(deltaTime, false);
				if (ShouldFall())
				{
					fsm.ChangeState(4);
				}
				break;
			}
		}

		public override void StateDead(FSM.StateStep stateStep, float deltaTime)
		{
			// Base death handling runs first; Begin then shows the idle frame and resets both
			// timers.
			base.StateDead(stateStep, deltaTime);
			switch (stateStep)
			{
			case FSM.StateStep.Begin:
				base.Animator.CurrentAnimation = (int)CHEST_INFO[(int)ChestType].idle;
				localTimer = 0f;
				timeSinceOpened = 0f;
				break;
			case FSM.StateStep.Update:
				localTimer += deltaTime;
				// After 0.25 seconds the animation switches to opening. When opening finishes it
				// switches to open and drops the loot once; after that this block no longer runs
				// because open is current.
				if (localTimer > 0.25f && base.Animator.CurrentAnimation != (int)CHEST_INFO[(int)ChestType].open)
				{
					if (base.Animator.CurrentAnimation != (int)CHEST_INFO[(int)ChestType].opening)
					{
						base.Animator.CurrentAnimation = (int)CHEST_INFO[(int)ChestType].opening;
					}
					else if (base.Animator.Finished)
					{
						base.Animator.CurrentAnimation = (int)CHEST_INFO[(int)ChestType].open;
						if (!opened)
						{
							opened = true;
							DropLoot();
						}
					}
				}
				// Five seconds after opening, a 2.5 second black fade is requested unless one is
				// already FadedIn or FadingIn; while the state reads FadingIn, the victory
				// cutscene is requested with the wipe disabled.
				if (opened && CompleteMissionAfterTimeLimit)
				{
					timeSinceOpened += deltaTime;
					if (timeSinceOpened >= 5f)
					{
						if (ContextManager.Singleton.Fadestate != FadeState.FadedIn && ContextManager.Singleton.Fadestate != FadeState.FadingIn)
						{
							ContextManager.Singleton.RequestFadeOut(2.5f, Color.Black);
						}
						if (ContextManager.Singleton.Fadestate == FadeState.FadingIn)
						{
							SendMessageAll((int)MessageType.CutscenePlayerVictoryRequested, new CutscenePlayerVictoryRequestedMessageInfo
							{
								DisableWipe = true
							});
							sentVictory = true;
						}
					}
				}
				break;
			}
		}

		/// <summary>
		/// Always plays the GhostChest entry's appear animation, whatever ChestType is, then goes
		/// to state 0 when it finishes.
		/// </summary>
		public void StateSpawn(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
			case FSM.StateStep.Begin:
				base.Animator.CurrentAnimation = (int)CHEST_INFO[5].appear;
				break;
			case FSM.StateStep.Update:
				if (base.Animator.Finished)
				{
					fsm.ChangeState(0);
				}
				break;
			}
		}

		/// <summary>
		/// Only the two listed categories are remapped for daily or weekly runs.
		/// </summary>
		static TreasureChest()
		{
			DAILY_DROP_CATEGORY_MAPPING = new Dictionary<DropCategoryType, DropCategoryType>
			{
				{
					DropCategoryType.ChestSmall,
					DropCategoryType.ChestDaily
				},
				{
					DropCategoryType.ChestBattleRoom,
					DropCategoryType.ChestDailyBattleRoom
				}
			};
		}
	}
}
