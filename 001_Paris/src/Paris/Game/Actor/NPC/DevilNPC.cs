/*
 * Runs an NPC that plays a skull animation, then gives the stored player a cursed perk card and
 * spawns a devil chest. Init allocates one chest slot, and Reset shows the skull at animation 0.
 * On entering Inactive the skull switches to animation 1, and the deal resolves once that
 * animation finishes; Done then hides the skull. The skull is ticked and drawn alongside the NPC
 * at SkullOffset.
 */
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Engine.Graphics.Animations;
using FSM = Paris.System.FSM;
using Paris.Game.Data;
using Paris.Game.Actor.Pickups;
using Paris.Game.Actor.Objects;
using Paris.Game.Controller;
using Paris.Engine.Messaging;
using Paris.Engine.Audio;
using System.ComponentModel;
using Paris;
using Microsoft.Xna.Framework;

namespace Paris.Game.Actor.NPC
{
    public class DevilNPC : NPC
    {
        #region FSM
        #region States
        protected enum DevilStates
        {
            /// <summary>
            /// Done's handler is registered by AddStates after base.AddStates.
            /// </summary>
            Done = 2,
        }
        #endregion
        #endregion FSM	

        /// <summary>
        /// A second animation, loaded from the throne animation set in Init.
        /// </summary>
        AnimatedObject2d skull = new AnimatedObject2d();

        //Skull offset
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Class"), Description("Offset of the door for rendering.")]
        public Vector2 SkullOffset { get; set; }

        public override void Init()
        {
            base.Init();

            skull.AnimationSetPath = "2d\\Animations\\GameObjects\\Objects\\Throne\\Throne";

            // Adding a new Pickup.
            TreasureChest.AllocateChest(1);
        }

        public override void Reset()
        {
            base.Reset();
            skull.CurrentAnimation = 0;
            skull.Visible = true;
        }
        protected override void AddStates()
        {
            base.AddStates();
            fsm.AddState(new FSM.FSM.State(StateDone));
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            skull.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();
            // The position is recomputed on every render, so NPC movement and SkullOffset changes
            // take effect at once.
            skull.SetPosition(Position2D + SkullOffset);
            skull.Render(GetRenderPriority());

        }

        // Returns the cursed perk card, or null if none could be found
        private ItemInfo DropCursedPerkCard(Player player)
        {
            // Each attempt asks DropManager for the first CursedPerkCards entry, using the level
            // random and the player's status, and maps its ForeignIndex to an item. nbCount is
            // checked after its increment, so at most 21 attempts run before null is returned.
            ItemInfo perkCard = null;
            bool found = false;
            int nbCount = 0;
            while (found == false)
            {
                DropSequenceEntry dopEntry = DropManager.Singleton.GetFirstDropInChain(GameInfo.Singleton.LevelRandom, player != null ? player.Status : null, DropCategoryType.CursedPerkCards);
                if (dopEntry != null)
                {
                    int index = dopEntry.ForeignIndex;
                    perkCard = GameInfo.Singleton.Items[index];
                    if (perkCard != null)
                    {
                        found = true;
                    }
                }
                if (perkCard == null)
                    found = false;
                nbCount++;
                if (nbCount > 20) // To be sure never go too much time here
                    found = true;
            }

            return perkCard;
        }

        // FSM
        public override void StateInactive(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            // The base StateInactive runs first on every step.
            base.StateInactive(stateStep, deltaTime);
            switch (stateStep)
            {
                case FSM.FSM.StateStep.Begin:
                    skull.CurrentAnimation = 1;
                    AudioManager.Singleton.PlaySound((int)SndID.DevilsDeal);
                    break;

                case FSM.FSM.StateStep.Leave:
                    // This runs once, when the skull animation ends. The card is queued and
                    // applied only if one with a behaviour was found. The chest spawns even
                    // without a player, at Position plus SkullOffset lifted to 3D, before the
                    // state changes to Done.
                    if (skull.Finished)
                    {
                        if (player != null)
                        {
                            ItemInfo perk = DropCursedPerkCard(player);
                            if (perk != null && perk.ItemBehaviour != null)
                            {
                                perk.ItemBehaviour.Enqueue(player);
                                perk.ItemBehaviour.ApplyInGame(player);
                            }
                        }

                        //Spawning chest
						TreasureChest.SpawnChest(Position + ParisMath.ToVector3 (SkullOffset), DropCategoryType.ChestDevil );

                        fsm.ChangeState((byte)DevilStates.Done);
                    }
                    break;
            }
        }

        public void StateDone(FSM.FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.FSM.StateStep.Begin:
                    // Hiding the skull is Done's only effect.
                    skull.Visible = false;
                    break;
                case FSM.FSM.StateStep.Leave:
                    break;
                case FSM.FSM.StateStep.Update:
                    break;
                case FSM.FSM.StateStep.End:
                    break;
            }
        }
    }
}
