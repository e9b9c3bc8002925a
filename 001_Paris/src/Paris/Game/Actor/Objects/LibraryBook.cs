/*
 * An interactable book: when a player interacts with it on the host, it plays a reading animation
 * and then grants that player a lore entry taken from the level's lore drop chain. Reset picks the
 * lore through UpdateItem and enters Idle. In Idle, every overlapping player requests focus on the
 * book, and a PlayerInteract message moves it to Reading. When the reading animation finishes,
 * CompleteCollecting hands over the lore and switches to Completed, which plays animation 2 and
 * then holds on animation 3. Suspending the scene mid-read completes the collection at once, and
 * nothing here leaves Completed except Reset.
 */
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Physic;
using Microsoft.Xna.Framework;
using Paris.Game.HUD;
using Paris.System.FSM;
using System.ComponentModel;
using Paris.Engine.Scene;
using Paris.Game.Data;

namespace Paris.Game.Actor.Objects
{
    class LibraryBook : Actor2d, IInteractionTarget
    {
        /// <summary>
        /// Custom equals Count, the first id after the built-in states.
        /// </summary>
        protected enum States
        {
            Idle,
            Reading,
            Completed,
            Count,
            Custom = Count
        }

        /// <summary>
        /// The player currently focusing the book, set by EnterFocus and cleared by LeaveFocus and
        /// Reset.
        /// </summary>
        Player focus = null;
        /// <summary>
        /// The player who started reading; CompleteCollecting gives the lore to this player.
        /// </summary>
        Player collectionTarget = null;

        /// <summary>
        /// Lore granted on completion; None makes completion grant nothing.
        /// </summary>
        LoreType loreType = LoreType.None;

        #region Properties

        public bool AutoInteract
        {
            get
            {
                return false;
            }
        }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Archetype)]
        [Description("Offset of the action indicator when this object is in focus by the player.")]
        public Vector2 ActionIndicatorOffset { get; set; }           

        #endregion

        ActionIndicatorRenderer actionIndicator = new ActionIndicatorRenderer();

        #region GameObject Members        

        public override void Init()
        {
            base.Init();

            actionIndicator.Init();
        }

        public override void Reset()
        {
            base.Reset();
            actionIndicator.Reset();
            BodyComponent.CollisionType = CollisionMask.InteractionRegion;
            fsm.SetState((byte)States.Idle);

            focus = null;
            UpdateItem();
        }

        public override void Uninit()
        {
            base.Uninit();

            actionIndicator.Uninit();
        }

        public override void CreateBody()
        {
            base.CreateBody();
            BodyComponent.CollisionType = CollisionMask.InteractionRegion;
        }

        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateReading));
            fsm.AddState(new FSM.State(StateCompleted));
        }

        public override void ProcessMessage(Engine.ParisObject sender, int messageType, Engine.Messaging.MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            MessageType messType = (MessageType)messageType;
            if (messType == MessageType.PlayerInteract)
            {
                // Assumes PlayerInteract always comes from a Player, since the cast throws
                // otherwise.
                Player player = (Player)sender;
                if (((Engine.System.Networking.NetworkManagerBase)Engine.System.Networking.NetworkManagerBase.Singleton).IsHost && Active)
                {                
                    // Only states other than Reading and Completed accept the interaction, so a
                    // second interaction mid-read does not replace collectionTarget.
                    if (fsm.CurrentState != (byte)States.Reading &&
                        fsm.CurrentState != (byte)States.Completed)
                    {
                        collectionTarget = player;
                        fsm.ChangeState((byte)States.Reading);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the level's random source and the first spawned player's status, which is null in
        /// the editor or when no players exist. If no drop comes back, loreType keeps its previous
        /// value, because Reset does not clear it.
        /// </summary>
        private void UpdateItem()
        {
            Player player = null;
            if (!Engine.Context.ContextManager.Singleton.EditorMode)
            {
                PlayerSpawner spawner = (PlayerSpawner)Engine.Scene.Scene2d.Active.PlayerSpawner;
                if (spawner.Players != null && spawner.Players.Count > 0)
                {
                    player = spawner.Players[0];
                }
            }

            var pickupData = Game.Actor.Pickups.DropManager.Singleton.GetFirstDropInChain(GameInfo.Singleton.LevelRandom, player?.Status, DropCategoryType.Lore);
            if (pickupData != null)
            {
                loreType = (LoreType)pickupData.ForeignIndex;
            }

            fsm.ChangeState((byte)States.Idle);
        }

        public override void Render()
        {
            base.Render();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            actionIndicator.Tick(deltaTime);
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

        public override void RenderOverlay()
        {
            base.RenderOverlay();

            float alpha = 0.0f;

            actionIndicator.Position2D = Position2D + ActionIndicatorOffset;
            actionIndicator.Render(alpha);
        }

        #endregion

        /// <summary>
        /// The Completed check grants the lore at most once per reset, even though both the
        /// finished animation and a scene suspend call this. collectionTarget is set by
        /// ProcessMessage before Reading starts.
        /// </summary>
        public void CompleteCollecting()
        {
            if (!fsm.IsInState((byte)States.Completed))
            {
                if (loreType != LoreType.None)
                {
                    collectionTarget.Status.CollectLore(loreType, collectionTarget.PersonalHUD);
                }

                fsm.ChangeState((byte)States.Completed);
            }
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();

            // A read interrupted by a scene suspend completes immediately rather than being lost.
            if (fsm.IsInState((byte)States.Reading))
            {
                CompleteCollecting();
            }
        }
        //Idle
        public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        Animator.CurrentAnimation = 0;

                        break;
                    }
                case FSM.StateStep.Normal:
                    {
                        // Each frame, every spawned player with a body whose collision box
                        // overlaps the book's requests interaction focus on it.
                        Rectangle selfBox = BodyComponent.GetCollisionAtWorldPos();
                        PlayerSpawner spawner = (PlayerSpawner)Engine.Scene.Scene2d.Active.PlayerSpawner;
                        foreach (Player p in spawner.Players)
                        {
                            if (p.BodyComponent != null)
                            {
                                Rectangle playerBox = p.BodyComponent.GetCollisionAtWorldPos();
                                if (playerBox.Intersects(selfBox))
                                {
                                    p.RequestInteractionFocus(this);
                                }
                            }
                        }

                        break;
                    }
            }
        }
        //Reading
        public virtual void StateReading(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        Animator.CurrentAnimation = 1;
                        Engine.Audio.AudioManager.Singleton.PlaySound((int)Data.SndID.LibraryBook);
                        break;
                    }
                case FSM.StateStep.Normal:
                    {
                        // Finishing animation 1 completes the collection.
                        if (Animator.Finished)
                        {
                            CompleteCollecting();
                        }
                        break;
                    }
            }
        }
        //Completed
        public virtual void StateCompleted(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        Animator.CurrentAnimation = 2;
                        break;
                    }
                case FSM.StateStep.Normal:
                    {
                        // Once animation 2 finishes, switches to animation 3 and stays there; the
                        // outer check keeps animation 3 from being restarted.
                        if (Animator.CurrentAnimation != 3)
                        {
                            if (Animator.Finished)
                            {
                                Animator.CurrentAnimation = 3;
                            }
                        }
                        break;
                    }
            }
        }
    }
}
