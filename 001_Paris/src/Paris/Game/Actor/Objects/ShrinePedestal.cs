/*
 * An interactable pedestal that offers one rune, rolled from the drop tables, and breaks the runes
 * on every other pedestal once its rune is taken. Reset rolls the rune through UpdateItem using
 * the level random stream and, when one exists, the first spawned player's status. An index equal
 * to the rune list's count marks an empty pedestal. While Idle, any player whose collision shape
 * overlaps the pedestal requests interaction focus, and the focus callbacks drive the action
 * indicator. On the host, a PlayerInteract message sends this pedestal to Taken, demolishes the
 * others and gives the rune's popup, behaviour and effect to the interacting player.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Damage;
using Paris.Engine.Context;
using Paris.Engine.Graphics.Animations;
using Paris.System.FSM;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Game.Actor.Pickups;
using Paris.Game.Data;
using Paris.Game.HUD;
using System.ComponentModel;
using Paris.Engine.Scene;
using Paris.Engine.System.Networking;
using Paris.Game.Actor;

namespace Paris.Game.Actor.Objects
{
	class ShrinePedestal : Actor2d, IInteractionTarget
	{
		public const string GEM_ANIM_SET_PATH = "2d\\Animations\\GameObjects\\Pickups\\ShrineGems\\Shrinegems";

		/// <summary>
		/// Custom equals Count, the first index after the three states registered in AddStates.
		/// </summary>
		protected enum States { Idle, Taken, Broken, Count, Custom = Count }

		/// <summary>
		/// Index into RuneList, or InvalidRune when the drop roll produced nothing.
		/// </summary>
		int rune = 0;
		AnimatedObject2d runeAnim;
		/// <summary>
		/// Advances only while Idle and feeds the sine hover in Render.
		/// </summary>
		float hoverTimer = 0.0f;
		ActionIndicatorRenderer actionIndicator = new ActionIndicatorRenderer();
		/// <summary>
		/// Set and cleared by the focus callbacks; the award path uses the message sender, not this
		/// field.
		/// </summary>
		Player focus;
        /// <summary>
        /// Counts down from DemolishDelay in Broken before the broken gem animation starts.
        /// </summary>
        private float demolishTimer;

        [Category("Class")]
        [Description("Offset of the rune from the base of the pedestal.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Vector3 PickupOffset
        {
            get;
            set;
        }

        [Category("Class")]
        [Description("Distance for the rune to hover in either direction.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float HoverDistance
        {
            get;
            set;
        }

        [Category("Class")]
        [Description("Rate at which the hover should occur.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float HoverSpeed
        {
            get;
            set;
        }

        [Category("Class")]
        [Description("Delay before demolishing the shrine rune you didn't pick.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public float DemolishDelay
        {
            get;
            set;
        }

        [Category("Class")]
        [Description("Offset of the action indicator when this object is in focus by the player.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Vector2 ActionIndicatorOffset
        {
            get;
            set;
        }

        [Category("Class")]
        [Description("Give curse rune instead of a normal one")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public bool IsCursed
        {
            get;
            set;
        }

        public ShrinePedestal()
		{
			HoverDistance = 3.0f;
			HoverSpeed = 3.0f;
            DemolishDelay = 0.0f;
		}

		public override GameRenderPriority.GamePriority GamePriority
		{
			get
			{
				return GameRenderPriority.GamePriority.MoreForeground;
			}
		}

        public bool AutoInteract
        {
            get { return false; }
        }

		/// <summary>
		/// Cursed pedestals pick from the cursed list, so a rune index only has meaning against the
		/// list that IsCursed selects.
		/// </summary>
		List<RuneInfo> RuneList
		{
			get
			{
				if (IsCursed)
				{
					return GameInfo.Singleton.CursedRunes;
				}

				return GameInfo.Singleton.Runes;
			}
		}

		/// <summary>
		/// One past the last valid index, used as the no-rune marker; its value therefore depends
		/// on which list IsCursed selects.
		/// </summary>
		int InvalidRune
		{
			get { return RuneList.Count; }
		}

		public override void Init() 
		{
			base.Init();

			runeAnim = new AnimatedObject2d();
			runeAnim.AnimationSetPath = GEM_ANIM_SET_PATH;
			runeAnim.Init();
			// Initial placement only; Render places the rune again every frame with the hover
			// offset added.
			runeAnim.SetPosition(Position + PickupOffset);

			actionIndicator.Init();
		}

		public override void Reset() 
		{
			base.Reset();

			// Applied on every Reset as well as in CreateBody.
			BodyComponent.CollisionType = CollisionMask.Interactable;
			
			runeAnim.Reset();
			runeAnim.SetPosition(Position + PickupOffset);

			actionIndicator.Reset();
			
			hoverTimer = 0.0f;
            focus = null;

			Animator.CurrentAnimation = 0;

			// Rolls a new rune before the state machine is set back to Idle.
			UpdateItem();

			fsm.SetState((byte)States.Idle);
		}

		public override void Uninit()
		{
			base.Uninit();

			runeAnim.Uninit();
            actionIndicator.Uninit();
		}

        public override void CreateBody()
        {
            base.CreateBody();
            BodyComponent.CollisionType = CollisionMask.Interactable;
        }

		protected override void AddStates()
		{
            base.AddStates();

			fsm.AddState( new FSM.State( StateIdle ) );
			fsm.AddState(new FSM.State(StateTaken));
			fsm.AddState(new FSM.State(StateBroken));
		}

		/// <summary>
		/// Called by the pedestal that was taken, on every other pedestal in the active scene.
		/// </summary>
		public void Demolish()
		{
			fsm.ChangeState((byte)States.Broken);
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

		public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
		{
            base.ProcessMessage(sender, messageType, param);

			switch ((MessageType)messageType)
			{
				case MessageType.PlayerInteract:
                    // Only the host resolves the interaction, and only while Idle; Taken is
                    // entered at once, so a second interaction does nothing.
                    if (((NetworkManagerBase)NetworkManagerBase.Singleton).IsHost)
                    {
                        if (Active && fsm.CurrentState == (byte)States.Idle)
                        {
                            // Any other pedestals' runes break
                            var objects = Scene2d.Active.GameObject2dList;
                            // Scans every object in the active scene and demolishes all other
                            // pedestals, whatever state they are in.
                            for (int i = 0; i < objects.Count; ++i)
                            {
                                var pedestal = objects[i].gameObject as ShrinePedestal;
                                if (pedestal != null && pedestal != this)
                                {
                                    pedestal.Demolish();
                                }
                            }

                            // Play pickup anim
                            fsm.ChangeState((byte)States.Taken);

                            // Only award player if we actually have a rune
                            if (rune != InvalidRune)
                            {
                                // Apply rune
                                var player = (Player)sender;
                                // The sender is cast to Player above, so PlayerInteract must come
                                // from a Player; the rune is read from the same list it was rolled
                                // from.
                                RuneInfo curRune = RuneList[rune];

                                AudioManager.Singleton.PlaySound((int)curRune.Sound, -1);

                                // Display if not a curse
                                if (!curRune.IsCursed || !(curRune.ItemBehaviour is PerkCardItemBehaviour))
                                {
                                    // The popup and treasure display are skipped only for a cursed
                                    // rune whose behaviour is a perk card; every other rune is
                                    // shown.
                                    if (player.PersonalHUD != null)
                                    {
                                        player.PersonalHUD.AddPopup(LocID.Count, curRune.Description,
                                            new Vector2(0, 8), GEM_ANIM_SET_PATH,
                                            (int)curRune.AnimIdle, "");
                                    }

                                    if (player.Status != null)
                                    {
                                        player.Status.AddTreasureDisplayItem(TreasureAnimTypes.ShrineGem, (int)curRune.AnimIdle, 0);
                                    }
                                }

                                // Apply behaviour as well
                                if (curRune.ItemBehaviour != null)
                                {
                                    // The behaviour is queued on the player and also applied right
                                    // away.
                                    curRune.ItemBehaviour.Enqueue(player);
                                    curRune.ItemBehaviour.ApplyInGame(player);
                                }

                                // A rune with no stats in the infinite slot adds no effect.
                                // Otherwise a non-cursed pedestal also records the rune index,
                                // cast to RuneType, as collected in the run progression.
                                if (curRune.Stats != null || curRune.Slot != EffectSlot.InfiniteSlot)
                                {
                                    if (!IsCursed)
                                    {
                                        GameInfo.Singleton.RunProgression.CollectedRunes.Add((RuneType)rune);
                                    }

                                    player.AddEffect(curRune);
                                }
                            }
                        }
                    }
					break;
			}
		}

		private void UpdateItem()
		{
			// HACK! Grab a list of players without casting scene
			Player player = null;
			if (!ContextManager.Singleton.EditorMode)
			{
				// The first spawned player's status feeds the drop roll; in the editor, or when no
				// players exist, null is passed instead.
				PlayerSpawner Spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
				if (Spawner.Players != null && Spawner.Players.Count > 0)
				{
					player = Spawner.Players[0];
				}
			}

            Random random = GameInfo.Singleton.LevelRandom;
			DropSequenceEntry drop = DropManager.Singleton.GetFirstDropInChain(random, player != null ? player.Status : null, IsCursed ? DropCategoryType.CursedShrine : DropCategoryType.Shrine);

            // A missing drop maps to InvalidRune, which hides the gem and sends the pedestal
            // straight to Taken.
            rune = drop != null ? drop.ForeignIndex : InvalidRune;
			if (rune == InvalidRune)
			{
                runeAnim.Visible = false;
				fsm.ChangeState((byte)States.Taken);
			}
			else
			{
				runeAnim.CurrentAnimation = (int)RuneList[rune].AnimIdle;
                runeAnim.Visible = true;
			}
		}

		public override void Render()
		{
			base.Render();

			// Bobs the gem vertically by HoverDistance times sin(hoverTimer * HoverSpeed). With
			// the defaults of 3 and 3, it reaches +3 after about 0.52 s (π/6) and stays between -3
			// and +3.
			runeAnim.SetPosition(Position + PickupOffset + (float)Math.Sin(hoverTimer * HoverSpeed) * HoverDistance * Vector3.UnitY);
			runeAnim.Render(GetRenderPriority());
		}

		public override void RenderOverlay()
		{
			base.RenderOverlay();

			float renderPriority = 0.0f;
			// The indicator is drawn only when a rune exists; whether it shows as focused comes
			// from EnterFocus and LeaveFocus.
			if (rune != InvalidRune)
			{
				actionIndicator.Position2D = Position2D + ActionIndicatorOffset;
				actionIndicator.Render(renderPriority);
			}
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);

			// The gem and the indicator tick in every state, so the collect and broken animations
			// keep playing after Idle.
			runeAnim.Tick(deltaTime);

			actionIndicator.Tick(deltaTime);
		}


		//=============
		//	STATES
		//=============
		
		public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					if (rune != InvalidRune)
					{
						runeAnim.Visible = true;
						runeAnim.CurrentAnimation = (int)RuneList[rune].AnimIdle;
					}
					hoverTimer = 0.0f;
					break;

				case FSM.StateStep.Tick:
					hoverTimer += deltaTime;

                    // Each tick, any player whose world-space collision shape intersects the
                    // pedestal's requests focus on it.
                    var collisionPos = BodyComponent.GetCollisionAtWorldPos();
					PlayerSpawner Spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
					foreach(Player p in Spawner.Players)
					{
						if (p.BodyComponent != null)
						{
                            var pPos = p.BodyComponent.GetCollisionAtWorldPos();
							if (pPos.Intersects(collisionPos))
							{
								p.RequestInteractionFocus(this);
							}
						}
					}
					break;
			}
		}
	
		public virtual void StateTaken(FSM.StateStep stateStep, float deltaTime)
		{
			switch (stateStep)
			{
				case FSM.StateStep.Enter:
					if (rune != InvalidRune)
					{
						runeAnim.Visible = true;
						// Plays the rune's collect animation, and Tick hides the gem once it
						// finishes.
						runeAnim.CurrentAnimation = (int)RuneList[rune].AnimCollect;
					}
					break;

				case FSM.StateStep.Tick:
					if (runeAnim.Finished)
					{
						runeAnim.Visible = false;
					}
					break;
			}
		}

        public virtual void StateBroken(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // The gem is shown again so the broken animation is visible, and the countdown
                    // restarts from DemolishDelay, which defaults to 0.
                    runeAnim.Visible = true;
                    demolishTimer = DemolishDelay;
                    break;

                case FSM.StateStep.Tick:
                    demolishTimer -= deltaTime;
                    // Once the delay runs out, the first tick starts the broken intro and its
                    // sound. When the intro finishes, the gem switches to the broken idle
                    // animation and then stays on it.
                    if (demolishTimer <= 0.0f)
                    {
                        if (runeAnim.CurrentAnimation != (int)AnimationData.ShrinegemsAnimList.GemShineBrockenIntro &&
                            runeAnim.CurrentAnimation != (int)AnimationData.ShrinegemsAnimList.GemShineBrockenIdle)
                        {
                            runeAnim.CurrentAnimation = (int)AnimationData.ShrinegemsAnimList.GemShineBrockenIntro;
                            AudioManager.Singleton.PlaySound((int)SndID.GEMTurnsStone, -1);
                        }
                        else if (runeAnim.Finished && runeAnim.CurrentAnimation != (int)AnimationData.ShrinegemsAnimList.GemShineBrockenIdle)
                        {
                            runeAnim.CurrentAnimation = (int)AnimationData.ShrinegemsAnimList.GemShineBrockenIdle;
                        }
                    }
                    break;
            }
        }
	}
}
