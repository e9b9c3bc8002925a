/*
 * An interactable actor that, once a player interacts with it on the host, plays a use animation
 * and then marks every UnknownUnvisited room in the current single-player room grid as
 * RevealedUnvisited. It also shows a popup and sparkles on that player's HUD, then stays in its
 * completed state. A three-state machine drives it. Idle checks each tick which players overlap
 * its collision box and asks them to focus it. A PlayerInteract message records the interacting
 * player and moves it to Using, and Using calls CompleteCollecting when its animation finishes. If
 * the scene is suspended mid-use, the reveal is applied at once.
 */
namespace Paris.Game.Actor.Objects
{
    #region Using Directives
    using global::System;
    using global::System.ComponentModel;
    using global::System.Linq;

    using Paris.Engine;
    using Paris.Engine.Audio;
    using Paris.Engine.Context;
    using Paris.Engine.Messaging;
    using Paris.Engine.Physic;
    using Paris.Engine.System.Networking;
    using Paris.Game.Actor.Objects;
    using Paris.Game.Data;
    using Paris.Game.HUD;
    using Paris.System;
    using Paris.System.FSM;

    using Microsoft.Xna.Framework;
    #endregion

    /// <summary>
    /// Reveals the map to the player who uses it.
    /// </summary>
    class ShipHelm : Engine.Actor2d, IInteractionTarget
    {
        #region IInteractionTarget Members

        /// <summary>
        /// Returns false unconditionally; no state of this object changes it.
        /// </summary>
        public bool AutoInteract
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Player currently focusing this helm; set by EnterFocus, cleared by LeaveFocus and Reset,
        /// and not read anywhere in this class.
        /// </summary>
        private Player focus;
        /// <summary>
        /// Player who triggered the interaction; CompleteCollecting reads its HUD, so it is set
        /// before the state changes to Using. Reset does not clear it.
        /// </summary>
        private Player collectionTarget;

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Offset of the action indicator when this object is in focus by the player.")]
        [Category("Class")]
        public Vector2 ActionIndicatorOffset { get; set; }

        /// <summary>
        /// Its Init, Reset, Uninit and Tick are forwarded from the matching overrides here, and
        /// RenderOverlay positions and draws it.
        /// </summary>
        private ActionIndicatorRenderer actionIndicator = new ActionIndicatorRenderer();

        /// <summary>
        /// Custom shares the value of Count, the first value past the three real states.
        /// </summary>
        protected enum States
        {
            Idle,
            Using,
            Completed,
            Count,
            Custom = Count,
        }

        public ShipHelm()
        {

        }

        public override void Init()
        {
            base.Init();
            actionIndicator.Init();
        }

        public override void Reset()
        {
            base.Reset();
            actionIndicator.Reset();
            // Reset restores the Neutral collision type after the base reset, matching CreateBody.
            this.BodyComponent.CollisionType =
                CollisionMask.Neutral;
            // Returning to Idle lets a reset helm be used again even if it had reached Completed.
            fsm.SetState((byte)States.Idle);
            this.focus = null;
        }

        public override void Uninit()
        {
            base.Uninit();
            actionIndicator.Uninit();
        }

        public override void CreateBody()
        {
            base.CreateBody();
            this.BodyComponent.CollisionType =
                CollisionMask.Neutral;
        }

        protected override void AddStates()
        {
            base.AddStates();
            // Added in the same order as the States enum, whose values are cast to byte for
            // SetState, ChangeState and IsInState.
            this.fsm.AddState(new Paris.System.FSM.FSM.State(StateIdle));
            this.fsm.AddState(new Paris.System.FSM.FSM.State(StateUsing));
            this.fsm.AddState(new Paris.System.FSM.FSM.State(StateCompleted));
        }

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            MessageType type = (MessageType)messageType;
            switch (type)
            {
                case MessageType.PlayerInteract:
                {
                    // The sender is cast straight to Player for this message type.
                    Player player = (Player)sender;
                    // Only the host, and only while this object is active, starts the use; other
                    // peers leave the state machine alone here.
                    if (NetworkManagerBase.Singleton.IsHost && this.Active)
                    {
                        // Repeat interactions while in use or after completion are ignored, so
                        // collectionTarget is not overwritten mid-use and the reveal starts at
                        // most once.
                        if (this.fsm.CurrentState != ((byte)States.Using) &&
                            this.fsm.CurrentState != ((byte)States.Completed))
                        {
                            this.collectionTarget = player;
                            fsm.ChangeState((byte)States.Using);
                        }
                    }
                }
                break;
            }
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
            this.focus = player;
            actionIndicator.Focused = true;
        }

        public void LeaveFocus()
        {
            this.focus = null;
            actionIndicator.Focused = false;
        }

        public override void RenderOverlay()
        {
            base.RenderOverlay();
            float rot = 0;
            // Recomputed every overlay frame so the indicator follows the helm's position plus the
            // class-level offset, with rotation fixed at 0.
            actionIndicator.Position2D = Position2D + ActionIndicatorOffset;
            actionIndicator.Render(rot);
        }

        /// <summary>
        /// The Completed guard makes any second call do nothing, whether it comes from the Using
        /// tick or from OnSuspendScene.
        /// </summary>
        public void CompleteCollecting()
        {
            if (!this.fsm.IsInState((byte)States.Completed))
            {
                // Update the map to show the surrounding area and 
                // level exits.
                SPGameContext context = ContextManager.Singleton.CurrentContext as SPGameContext;
                // Outside a single-player context the cast yields null and no rooms change, but
                // the popup and sparkles below still run.
                if (context != null)
                {
                    foreach (var pair in context.RoomGrid)
                    {
                        // Rooms in any other discovery state keep their current state.
                        if (pair.Value.Discovery == DiscoveryState.UnknownUnvisited ||
                            (pair.Value.Discovery == DiscoveryState.UnknownUnvisited && pair.Value.Type != LevelType.SecretStash))
                        {
                            pair.Value.Discovery = DiscoveryState.RevealedUnvisited;
                        }
                    }
                }
                // Uses the player recorded when the interaction started, with the localized
                // map-reveal description and an icon from the pickups animation sheet.
                collectionTarget.PersonalHUD.AddPopup(LocID.Count, LocID.popupMapRevealDescription,
                    Vector2.Zero, "2d\\Animations\\GameObjects\\Pickups\\Pickups", 77);

                collectionTarget.PersonalHUD.ApplyMapSparkles();
                // Changing to Completed last is what makes the guard above block any further
                // reveal.
                fsm.ChangeState((byte)States.Completed);
            }
        }

        /// <summary>
        /// When suspended while the Using animation is still playing, the reveal runs now instead
        /// of waiting for the animation to finish.
        /// </summary>
        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            // Rather than argue about serialization, you need to force the action
            // to have completed.
            if (this.fsm.IsInState((byte)States.Using))
            {
                CompleteCollecting();
            }
        }

        #region States

        public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        this.Animator.CurrentAnimation = 0;
                    }
                    break;
                case FSM.StateStep.Tick:
                    {
                        // World-space overlap test: every player that has a body and whose
                        // collision rectangle intersects the helm's requests interaction focus, on
                        // each Idle tick.
                        Rectangle triggerRect = BodyComponent.GetCollisionAtWorldPos();
                        PlayerSpawner playerSpawner = Engine.Scene.Scene2d.Active.PlayerSpawner as PlayerSpawner;

                        foreach (Player player in playerSpawner.Players)
                        {
                            if (player.BodyComponent != null)
                            {
                                Rectangle collisionRect = player.BodyComponent.GetCollisionAtWorldPos();
                                if (collisionRect.Intersects(triggerRect))
                                {
                                    player.RequestInteractionFocus(this);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        public virtual void StateUsing(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                {
                    // Enter starts animation index 1 and plays sound 113 once; Tick then waits for
                    // that animation.
                    this.Animator.CurrentAnimation = 1;
                    AudioManager.Singleton.PlaySound(113);
                } break;
                case FSM.StateStep.Tick:
                {
                    // Polled every tick; once the animation finishes, CompleteCollecting moves to
                    // Completed, so this fires only once.
                    if (Animator.Finished)
                    {
                        CompleteCollecting();
                    }
             
                } break;
            }
        }

        public virtual void StateCompleted(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // Completed has no Tick handling, so the helm stays here until Reset
                        // returns it to Idle.
                        this.Animator.CurrentAnimation = 2;
                    }
                    break;
            }
        }
        #endregion
    }
}
