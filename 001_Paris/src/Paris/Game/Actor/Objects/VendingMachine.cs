/*
 * Runs a shop machine in a level that shows one item behind a glass cover, opens that cover after
 * a delay, and sells the item to a player who interacts with it and has enough credits. Reset
 * chooses the item. Normally it is one drop from the category mapped from ShopType, capped by the
 * mission's price limit. In gambling mode it is a list of six perk and cursed-perk drops that the
 * Idle state cycles through on a timer. A small state machine with Idle and Used states drives
 * hovering, cover opening and focus detection, and Used hides the item. ProcessMessage turns a
 * PlayerInteract message into a host-side sale or a buzzer and shake. Tick, Render and
 * RenderOverlay draw the item, covers, framing and price panel, tinted by whether the viewing
 * player can afford the item.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.System.Localisation;
using Paris.Engine.System.Networking;
using Paris.Engine.Types;
using Paris.Engine.Messaging;
using Paris.Game.Actor.Pickups;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.System.FSM;
using System.ComponentModel;
using Paris;
using Paris.AnimationData;

using Paris.Engine.Audio;


#endregion

namespace Paris.Game.Actor.Objects
{
    internal class VendingMachine : Engine.Actor2d, IInteractionTarget
    {
        /// <summary>
        /// Idle offers the item; Used hides it after a sale or when no item exists. Count marks the
        /// number of states, and Custom shares its value.
        /// </summary>
        private enum States : int
        {
            Idle,
            Used,

            Count,
            Custom = Count
        }

        /// <summary>
        /// Shop types for vending machines
        /// </summary>
        public enum ShopTypes : int
        {
            /// <summary>
            /// Each value indexes DROP_CATEGORY_PER_SHOP_TYPE, so the order here must match that
            /// table. Count has no table entry and is hidden from the property browser.
            /// </summary>
            Basic = 0,
            Perk,
            Treasure,
            Weapon,
            GunUpgrade,
            All,

            [Browsable(false)]
            Count
        }

        /// <summary>
        /// Both covers use the machine's own AnimationSet. Reset and OnSuspendScene set them to
        /// closed. StateIdle opens them after DoorOpeningDelay and hides them once both animations
        /// finish.
        /// </summary>
        private AnimatedObject2d translucentCoverAnim = new AnimatedObject2d();
        private AnimatedObject2d glassCoverAnim = new AnimatedObject2d();

        private ShopTypes shopType;

        /// <summary>
        /// Seconds of Idle updates since the last Reset or scene suspend. StateIdle compares it
        /// with DoorOpeningDelay to decide when the covers open.
        /// </summary>
        private float timeAlive;

        /// <summary>
        /// The item currently offered, used as an index into GameInfo.Singleton.Items. When it is
        /// ItemType.None, GetRealCreditPrice returns 0.
        /// </summary>
        private ItemType itemType = ItemType.Food;
        private AnimatedObject2d pickupAnim = new AnimatedObject2d();

        // Will contain the credit icon
        private AnimatedObject2d creditIcon = new AnimatedObject2d();

        /// <summary>
        /// Holds the item's unmodified CreditPrice, set in UpdateItem. The price shown in the
        /// overlay is computed separately by GetRealCreditPrice.
        /// </summary>
        private IntString creditPrice = new IntString();

        /// <summary>
        /// Category looked up from the table by ShopType in UpdateDropCategory, then passed to
        /// DoItemDrop.
        /// </summary>
        private DropCategoryType dropCategory;

        // Area for the player to interact with the vending machine
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassTypeOnly)]
        [Description("Box where the vending machine should interact with the player.")]
        public Rectangle InteractionZone { get; set; }

        /// <summary>
        /// Offset of the pickup sprite from the container sprite. UpdateItem copies it from the
        /// current item's container info.
        /// </summary>
        private Vector3 containerOffset = Vector3.Zero;

        [Category("Class")]
        [Description("Offset of the pickup from the base of the vending machine.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassTypeOnly)]
        public Vector3 PickupOffset { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassTypeOnly)]
        [Description("Distance for the pickup to hover in either direction.")]
        public float HoverDistance { get; set; }

        /// <summary>
        /// Drives the sine hover in Render. It is zeroed on Reset and again whenever Idle starts.
        /// </summary>
        private float hoverTimer;

        [Category("Class")]
        [Description("Rate at which the hover should occur.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassTypeOnly)]
        public float HoverSpeed { get; set; }

        [Description("The drop category for this shop to offer.")]
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        public ShopTypes ShopType
        {
            get
            {
                return shopType;
            }

            set
            {
                // Assigning a shop type immediately rolls a new item through UpdateDropCategory.
                // This includes the constructor's assignment, which runs before Init.
                shopType = value;
                UpdateDropCategory();
            }
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassTypeOnly)]
        [Category("Class")]
        [Description("The delay before opening the door when the player enters into the room.")]
        public float DoorOpeningDelay { get; set; }

        /// <summary>
        /// Maps ShopTypes values by position. For example, GunUpgrade (index 4) maps to ShopArmory,
        /// and All (index 5) maps to ShopAll.
        /// </summary>
        private readonly DropCategoryType[] DROP_CATEGORY_PER_SHOP_TYPE = new DropCategoryType[] {
            DropCategoryType.ShopBasic,
            DropCategoryType.ShopPerk,
            DropCategoryType.ShopTreasure,
            DropCategoryType.ShopWeapon,
            DropCategoryType.ShopArmory,
            DropCategoryType.ShopAll,
        };

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassTypeOnly)]
        [Description("The offset of the translucent overlay cover (under the glass) for the shop window.")]
        [Category("Class")]
        public Vector3 TranslucentCoverOffset { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassTypeOnly)]
        [Description("The offset of the glass cover for the shop window.")]
        public Vector3 GlassCoverOffset { get; set; }

        /// <summary>
        /// Left and right frames drawn beside the pickup. They stay hidden until the covers finish
        /// opening, and Tick switches them between the green and plain animations according to
        /// affordability.
        /// </summary>
        private AnimatedObject2d framingLeft = new AnimatedObject2d();
        private AnimatedObject2d framingRight = new AnimatedObject2d();

        /// <summary>
        /// Container sprite drawn behind the pickup. It is hidden when the item's container has no
        /// animation.
        /// </summary>
        private AnimatedObject2d itemContainer = new AnimatedObject2d();

        /// <summary>
        /// Draws the name and price panel in RenderOverlay. It returns which side it aligned to,
        /// and that side places the credit icon.
        /// </summary>
        private ItemInfoRenderer overlayRenderer = new ItemInfoRenderer();

        /// <summary>
        /// Extra horizontal spacing from the item's container info. It widens the overlay, credit
        /// icon and framing offsets.
        /// </summary>
        private int framingPadding;

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.InstanceOnly)]
        [Description("Alignment to use for the item's info overlay")]
        public ItemInfoRenderer.AlignmentPreference AlignmentPreference { get; set; }

        /// <summary>
        /// Set to 0.15 when a purchase fails. While it is positive, RenderOverlay jitters the
        /// panel, icon and framing by up to one unit on each axis.
        /// </summary>
        private float actionShakeTimer;

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassTypeOnly)]
        [Description("It is a gambling machine ?")]
        public bool IsGambling { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassTypeOnly)]
        [Description("Time to wait for switching items in Gambling Machine Mode")]
        public float GamblingItemSwitchTime { get; set; }

        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.ClassTypeOnly)]
        [Description("Price of items in Gambling Machine Mode")]
        public int GamblingPrice { get; set; }

        /// <summary>
        /// Seconds since the last gambling switch. StateIdle compares it with
        /// GamblingItemSwitchTime.
        /// </summary>
        private float gamblingItemSwitchTimer;
        /// <summary>
        /// Position in gamblingItems of the item currently shown. It wraps with a modulo in
        /// StateIdle.
        /// </summary>
        private int gamblingIndex;
        /// <summary>
        /// Filled with six entries by FillGamblingItems, only when IsGambling is set at Reset.
        /// </summary>
        private List<ItemType> gamblingItems = new List<ItemType>();

        /// <summary>
        /// ShopType is assigned through its setter, so constructing the machine already rolls an
        /// item. Outside editor mode this reads Scene2d.Active.PlayerSpawner.
        /// </summary>
        public VendingMachine()
        {
            ShopType = ShopTypes.Basic;
            HoverDistance = 3f;
            HoverSpeed = 3f;
            GamblingItemSwitchTime = 0.3f;
            GamblingPrice = 100;
        }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get
            {
                return GameRenderPriority.GamePriority.Object;
            }
        }

        public bool AutoInteract
        {
            get { return false; }
        }

        /// <summary>
        /// Each sub-animation gets its animation set path before its own Init. The pickup and
        /// credit icon share the pickups set, the covers use this machine's set, and the frames and
        /// container use the framing set.
        /// </summary>
        public override void Init()
        {
            base.Init();

            pickupAnim.AnimationSetPath = "2d\\Animations\\GameObjects\\Pickups\\Pickups";
            pickupAnim.Init();
            // Initial placement only; Render repositions the pickup every frame with the hover
            // offset.
            pickupAnim.SetPosition(Position + PickupOffset);

            creditIcon.AnimationSetPath = "2d\\Animations\\GameObjects\\Pickups\\Pickups";
            creditIcon.Init();

            glassCoverAnim.AnimationSetPath = AnimationSet;
            glassCoverAnim.Init();

            translucentCoverAnim.AnimationSetPath = AnimationSet;
            translucentCoverAnim.Init();

            framingLeft.AnimationSetPath = "2d\\Animations\\GameObjects\\Pickups\\Framing\\Framing";
            framingRight.AnimationSetPath = "2d\\Animations\\GameObjects\\Pickups\\Framing\\Framing";
            itemContainer.AnimationSetPath = "2d\\Animations\\GameObjects\\Pickups\\Framing\\Framing";

            framingLeft.Init();
            framingRight.Init();
            itemContainer.Init();
        }

        /// <summary>
        /// Returns the machine to its closed look, clears focus and timers, and rolls a new item
        /// before forcing the Idle state. The item is rolled with gamblingIndex already at 0, so
        /// gambling starts on the first list entry.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            pickupAnim.Reset();
            pickupAnim.SetPosition(Position + PickupOffset);
            creditIcon.Reset();
            // The credit icon restarts on its appear animation, so the next focus replays it.
            creditIcon.CurrentAnimation = (int) PickupsAnimList.CreditAppear;

            glassCoverAnim.Reset();
            translucentCoverAnim.Reset();
            glassCoverAnim.CurrentAnimation = (int)GlassAnimList.ValueClose;
            translucentCoverAnim.CurrentAnimation = (int)TranslucentAnimList.ValueNoGlow;

            framingLeft.Reset();
            framingRight.Reset();
            itemContainer.Reset();
            framingLeft.CurrentAnimation = (int) FramingAnimList.PickupFraminggreenLeft;
            framingRight.CurrentAnimation = (int) FramingAnimList.PickupFraminggreenRight;
            // The frames stay hidden until StateIdle sees both cover animations finished.
            framingLeft.Visible = false;
            framingRight.Visible = false;

            timeAlive = 0f;
            hoverTimer = 0f;

            focus = null;
            focused = false;
            focusTimer = 0f;

            gamblingItemSwitchTimer = 0f;
            gamblingIndex = 0;

            // Gambling mode rebuilds the six-entry list. Otherwise a single item is drawn from the
            // shop type's category.
            if (IsGambling)
            {
                FillGamblingItems();
            }
            else
            {
                UpdateDropCategory();
            }

            // Idle is set last, after the item has been chosen.
            fsm.SetState((byte) States.Idle);
        }

        /// <summary>
        /// Uninitializes the pickup, cover and framing animations, then the base actor.
        /// </summary>
        public override void Uninit()
        {
            if (pickupAnim != null)
            {
                pickupAnim.Uninit();
            }

            if (glassCoverAnim != null)
            {
                glassCoverAnim.Uninit();
            }

            if (translucentCoverAnim != null)
            {
                translucentCoverAnim.Uninit();
            }

            if (framingLeft != null)
            {
                framingLeft.Uninit();
            }

            if (framingRight != null)
            {
                framingRight.Uninit();
            }

            base.Uninit();
        }

        /// <summary>
        /// Places the body on the floating, wall and object playfields with the Terrain collision
        /// type. It is given no tiles and no collision types to collide with itself.
        /// </summary>
        public override void CreateBody()
        {
            base.CreateBody();
            if (BodyComponent != null)
            {
                BodyComponent.PlayfieldType = PlayfieldMask.GroundFloating | PlayfieldMask.ObjectWall | PlayfieldMask.PropWall | PlayfieldMask.Object;
                BodyComponent.CollisionType = CollisionMask.Terrain;
                BodyComponent.CollideWithTiles =  PlayfieldMask.None;
                BodyComponent.CollideWith = CollisionMask.None;
            }
        }

        /// <summary>
        /// Added in the order of the States enum values, Idle then Used, matching the numbers
        /// passed to SetState and ChangeState.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(StateIdle);
            fsm.AddState(StateUsed);
        }

        /// <summary>
        /// Resets timeAlive so the door delay plays again when the scene resumes. It also closes
        /// the cover animations and hides the frames.
        /// </summary>
        public override void OnSuspendScene()
        {
            base.OnSuspendScene();
            timeAlive = 0f;
            glassCoverAnim.CurrentAnimation = (int)GlassAnimList.ValueClose;
            translucentCoverAnim.CurrentAnimation = (int)TranslucentAnimList.ValueNoGlow;
            framingLeft.Visible = false;
            framingRight.Visible = false;
        }

        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            switch ((MessageType)messageType)
            {
                // This occurs when a player interacts with the shop. Two things can occur here:
                //  a) The plyer can afford the item so the vending machine then dispenses the item to them
                //     that in turn puts the vending machine into the used state
                //  b) The player does not have enough credits to afford the item so the vending machine 
                //     flashes to let the user know this.
                case MessageType.PlayerInteract:
                    {
                        // Reads the player status and credits from the sender, which is cast to
                        // Player directly.
                        Player player = (Player)sender;
                        // A missing item entry makes the interaction do nothing at all, with
                        // neither a sale nor a buzzer.
                        ItemInfo itemInfo = GameInfo.Singleton.Items[(int)itemType];
                        if (itemInfo != null)
                        {
                            // The affordability check runs on every peer. A player who cannot pay
                            // gets the buzzer and shake locally, whether or not this peer is the
                            // host.
                            if (player.CreditsTotal >= GetRealCreditPrice(player.Status))
                            {
                                // Only the host sells the item: it takes the credits and dispenses
                                // it. The Used check stops a second sale, and a second charge,
                                // while the machine is already used.
                                if (NetworkManagerBase.Singleton.IsHost && Active && fsm.CurrentState != (int)VendingMachine.States.Used)
                                {
                                    // The price is recomputed with the same status and deducted
                                    // before the state changes. For example, a 100-credit item
                                    // with modifier 1.2 removes 120 credits.
                                    player.CreditsTotal -= GetRealCreditPrice(player.Status);
                                    // Entering Used hides the pickup, which also stops Render and
                                    // RenderOverlay from drawing the item, covers, panel and
                                    // frames.
                                    fsm.ChangeState((int)VendingMachine.States.Used);
                                    if (player != null)
                                    {
                                        Pickup.PickupMessageInfo messageInfo = new Pickup.PickupMessageInfo();
                                        messageInfo.Player = player;
                                        messageInfo.ItemInfo = itemInfo;
                                        // Broadcasts the buyer and item so that receivers of the
                                        // Pickup message can hand the item over.
                                        SendMessageAll((int)MessageType.Pickup,
                                            messageInfo);
                                    }
                                }
                            }
                            else
                            {
                                // The buzzer is not restarted while it is already playing, so
                                // repeated presses do not stack sounds.
                                if (!AudioManager.Singleton.IsSoundPlaying((int)SndID.Buzzer))
                                {
                                    AudioManager.Singleton.PlaySound((int)SndID.Buzzer);
                                }
                                actionShakeTimer = 0.15f;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the gambling list with no price cap (maxPrice 0). Outside editor mode the first
        /// spawned player's status guides the drops. It then shows the entry at gamblingIndex.
        /// </summary>
        private void FillGamblingItems()
        {
            gamblingItems.Clear();
            Player player = null;
            if (!ContextManager.Singleton.EditorMode)
            {
                PlayerSpawner spawner = (PlayerSpawner) Scene2d.Active.PlayerSpawner;
                if (spawner.Players != null && spawner.Players.Count > 0)
                {
                    player = spawner.Players[0];
                }
            }

            // Three passes give six entries in the order perk, cursed, perk, cursed, perk, cursed.
            // StateIdle cycles through them in that order.
            for (int i = 0; i < 3; i++)
            {
                gamblingItems.Add(DoItemDrop(DropCategoryType.ShopPerk, player, 0));
                gamblingItems.Add(DoItemDrop(DropCategoryType.CursedPerkCards, player, 0));
            }

            itemType = gamblingItems[gamblingIndex];
            UpdateItem();
        }

        /// <summary>
        /// Rolls one item for a normal shop. Outside editor mode it uses the first spawned player's
        /// status, and it caps the price with the mission variant's ItemPriceMaxLimit when a
        /// mission is active.
        /// </summary>
        private void UpdateDropCategory()
        {
            dropCategory = DROP_CATEGORY_PER_SHOP_TYPE[(int)shopType];
            Player player = null;
            if (!ContextManager.Singleton.EditorMode)
            {
                PlayerSpawner spawner = (PlayerSpawner) Scene2d.Active.PlayerSpawner;
                if (spawner != null)
                {
                    if (spawner.Players != null)
                    {
                        if (spawner.Players.Count > 0)
                        {
                            player = spawner.Players[0];
                        }
                    }
                }
            }

            // Stays 0 when there is no current mission, which disables the price cap in
            // DoItemDrop.
            int maxPrice = 0;
            if (GameInfo.Singleton.CurrentMission != null)
            {
                maxPrice = (int)GameInfo.Singleton.CurrentMission.VariantStats.ItemPriceMaxLimit;
            }

            itemType = DoItemDrop(dropCategory, player, maxPrice);
            UpdateItem();
        }

        /// <summary>
        /// Draws from the category until a drop has item info, is not None, and costs no more than
        /// maxPrice. After the 21st draw the loop stops regardless, so the last drawn type is
        /// returned even if it is None or over the cap.
        /// </summary>
        private ItemType DoItemDrop(DropCategoryType dropCategory, Player player, int maxPrice)
        {
            // iType is not cleared between draws, so a null result keeps the previous draw's type
            // for the None check below.
            ItemType iType = ItemType.None;
            bool valid = false;
            int tries = 0;
            while (!valid)
            {
                // Uses the level's shared random source, so every draw advances it. When there is
                // no player, a null status is passed.
                var result = DropManager.Singleton.GetFirstDropInChain(GameInfo.Singleton.LevelRandom, player != null ? player.Status : null, dropCategory);
                if (result != null)
                {
                    iType = (ItemType) result.ForeignIndex;
                    var itemInfo = GameInfo.Singleton.Items[(int) iType];
                    if (itemInfo != null)
                    {
                        // A cap of 0 or less accepts any price. For example, with a cap of 150 an
                        // item costing 200 is rejected and the loop draws again, while one costing
                        // 80 is accepted.
                        if (maxPrice <= 0 || itemInfo.CreditPrice <= maxPrice)
                        {
                            valid = true;
                        }
                    }
                }

                // None is rejected even when an earlier branch accepted it, so only a real item
                // ends the loop before the failsafe.
                if (iType == ItemType.None)
                {
                    valid = false;
                }

                tries++;
                if (tries > 20)
                {
                    // Failsafe so the loop cannot get stuck when no suitable item is found.
                    valid = true;
                }
            }
            return iType;
        }

        /// <summary>
        /// Applies itemType to the visuals. A missing item entry hides the pickup and container and
        /// switches to Used, so nothing can be bought. Otherwise it sets the sprites, spacing and
        /// base price and switches to Idle.
        /// </summary>
        private void UpdateItem()
        {
            ItemInfo itemInfo = GameInfo.Singleton.Items[(int)itemType];

            if (itemInfo == null)
            {
                pickupAnim.Visible = false;
                itemContainer.Visible = false;
                fsm.ChangeState((int) States.Used);
                return;
            }

            pickupAnim.CurrentAnimation = (int)itemInfo.Anim;
            pickupAnim.Visible = true;

            // The container info is indexed by the item's Container. A null Anim means the item is
            // drawn without a container sprite.
            ItemContainerInfo container = ItemContainerData.INFO[(int)itemInfo.Container];
            if (container.Anim != null)
            {
                itemContainer.Visible = true;
                itemContainer.CurrentAnimation = (int)(container.Anim.Value);
            }
            else
            {
                itemContainer.Visible = false;
            }
            
            framingPadding = container.FramePadding;
            containerOffset = container.ItemOffset;

            creditPrice.Value = itemInfo.CreditPrice;

            fsm.ChangeState((int) States.Idle);
        }

        /// <summary>
        /// Nothing extra is drawn while the pickup is hidden, including the covers.
        /// </summary>
        public override void Render()
        {
            base.Render();
            if (pickupAnim.Visible)
            {
                // Hover offset along Y is sin(hoverTimer·HoverSpeed)·HoverDistance + 1. With the
                // defaults of 3 and 3 it ranges from −2 to 4; at hoverTimer 0.5 it is sin(1.5)·3 +
                // 1 ≈ 3.99.
                Vector3 pos = Position + PickupOffset + (float)(Math.Sin(hoverTimer * HoverSpeed) * HoverDistance + 1) * Vector3.UnitY;

                Scene2d scene = Scene2d.Active;
                var spawner = (PlayerSpawner)scene.PlayerSpawner;
                Player player = null;
                // The player for the current camera decides the tint. An out-of-range camera index
                // leaves player null and the tint white.
                if (scene.CurrentCameraIndex >= 0 && scene.CurrentCameraIndex < spawner.Players.Count)
                {
                    player = spawner.Players[scene.CurrentCameraIndex];
                }

                // Darken the vending machine if there's another person on the machine
                // Darken it also if the player can't afford the item
                if (player != null && player.InteractionTarget != null && player.InteractionTarget != this)
                {
                    itemContainer.AnimColor = new Color(128, 128, 128);
                    pickupAnim.AnimColor = new Color(128, 128, 128);
                }
                else if (player != null && player.InteractionTarget == null && player.CreditsTotal < GetRealCreditPrice(player.Status))
                {
                    itemContainer.AnimColor = new Color(212, 212, 212);
                    pickupAnim.AnimColor = new Color(212, 212, 212);
                }
                else
                {
                    itemContainer.AnimColor = Color.White;
                    pickupAnim.AnimColor = Color.White;
                }

                itemContainer.SetPosition(pos);
                // The container's priority is offset slightly from the pickup's, so the two always
                // layer in the same order.
                itemContainer.Render(GetRenderPriority() + 0.000390625f);

                pickupAnim.SetPosition(pos + containerOffset);
                pickupAnim.Render(GetRenderPriority());

                // The translucent cover is drawn at roughly half alpha (127).
                translucentCoverAnim.AnimColor = new Color(255, 255, 255, 127);
                translucentCoverAnim.SetPosition(Position + TranslucentCoverOffset);
                translucentCoverAnim.Render(GetRenderPriority());
                
                glassCoverAnim.SetPosition(Position + GlassCoverOffset);
                glassCoverAnim.Render(GetRenderPriority());
            }
        }

        /// <summary>
        /// When the machine is selected, shows its interaction zone in pink. The label shows
        /// "Gambling" or the shop type at the zone's right edge, with alpha 255 when selected and
        /// 164 otherwise.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();
            if (Selected)
            {
                Renderer.Singleton.DrawRectangle(ParisMath.OffsetExt(InteractionZone, Position), Color.Pink);
            }

            int alpha = Selected ? 255 : 164;

            if (IsGambling)
            {
                Renderer.Singleton.DrawText(0, Position2D + new Vector2(InteractionZone.Right, InteractionZone.Center.Y), "Gambling",
                new Color(255, 255, 255, alpha), new Color(0, 0, 0, alpha));
            }
            else
            {
                Renderer.Singleton.DrawText(0, Position2D + new Vector2(InteractionZone.Right, InteractionZone.Center.Y), ShopType.ToString(),
                new Color(255, 255, 255, alpha), new Color(0, 0, 0, alpha));
            }
        }

        /// <summary>
        /// The modifier is 1 + stat ShopPrice/100 + mission ShopPrice/100 + min(missions·10,
        /// 50)/100. For example, a stat of 10, no mission value and 3 missions give 1.4, so a base
        /// of 100 costs 140. From 5 missions on, the mission term stays at 0.5.
        /// </summary>
        public int GetRealCreditPrice(PlayerStatus status)
        {
            // Returns 0 without a status or an item.
            if (status == null || itemType == ItemType.None)
            {
                return 0;
            }

            // ShopPrice is truncated to an int before division, so fractional percentages are
            // dropped.
            float modifier = 1f + (int) status.Stats.ShopPrice / 100f;
            if (GameInfo.Singleton.CurrentMission != null)
            {
                modifier += (int) GameInfo.Singleton.CurrentMission.VariantStats.ShopPrice / 100f;
            }

            modifier += ParisMath.Clamp(GameInfo.Singleton.MissionsCompleted*10f, 0f, 50f)/100f;

            // Gambling ignores the shown item's own price and charges GamblingPrice.
            int origCreditPrice = IsGambling ? GamblingPrice : GameInfo.Singleton.Items[(int)itemType].CreditPrice;
            // The cast truncates. For example, 99 × 1.15 = 113.85 becomes 113.
            int modCreditPrice = (int) (origCreditPrice*modifier);

            return modCreditPrice;
        }

        /// <summary>
        /// Ticks the pickup every frame. The credit icon ticks only while a focus player exists,
        /// tinted grey (224) when that player cannot pay. The frame colour follows the camera
        /// player's status, and both countdown timers run down here.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            pickupAnim.Tick(deltaTime);

            if (focus != null)
            {
                creditIcon.AnimColor = focus.CreditsTotal >= GetRealCreditPrice(focus.Status)
                                           ? Color.White
                                           : new Color(224, 224, 224);
                creditIcon.Tick(deltaTime);
            }

            var sceneManager = Scene2d.Active;
            var playerSpawner = (PlayerSpawner) sceneManager.PlayerSpawner;
            if (sceneManager.CurrentCameraIndex >= 0 &&
                sceneManager.CurrentCameraIndex < playerSpawner.Players.Count)
            {
                // The status comes from GameInfo's list at the camera index, while the bounds
                // check uses the spawner's player count.
                PlayerStatus status = GameInfo.Singleton.PlayerStatuses[sceneManager.CurrentCameraIndex];
                // Activate "NoFund" framing if user does not have enough money to purchase item
                if (framingLeft.Visible && framingRight.Visible)
                {
                    if (status.CreditsTotal >= GetRealCreditPrice(status))
                    {
                        framingLeft.CurrentAnimation = (int) FramingAnimList.PickupFraminggreenLeft;
                        framingRight.CurrentAnimation = (int) FramingAnimList.PickupFraminggreenRight;
                    }
                    else
                    {
                        framingLeft.CurrentAnimation = (int)FramingAnimList.PickupFramingLeft;
                        framingRight.CurrentAnimation = (int)FramingAnimList.PickupFramingRight;
                    }
                }
            }

            glassCoverAnim.Tick(deltaTime);
            translucentCoverAnim.Tick(deltaTime);
            framingLeft.Tick(deltaTime);
            framingRight.Tick(deltaTime);

            // Neither timer is clamped, so both go negative. Readers compare them against 0 or
            // 0.1.
            focusTimer -= deltaTime;
            actionShakeTimer -= deltaTime;
        }

        // When the player focuses on the vending machine, this method informs the vending machine 
        // Basically starts the creditIcon animation to draw it out and show that the player can
        // purchase the item.
        public void EnterFocus(Player player)
        {
            // Stores the player whose credits drive the icon tint and panel. LeaveFocus keeps this
            // reference, and only Reset clears it.
            focus = player;
            focused = true;
            // Starts focusTimer at 0.1 for the overlay's transition timing.
            focusTimer = 0.1f;
        }

        // When the player leaves the area of the shop (or is busy using the shop, this method will hide
        // the creditIcon.
        public void LeaveFocus()
        {
            focused = false;
            // Because focus is kept, RenderOverlay keeps drawing the panel with focused false. The
            // credit icon remains while focusTimer is above 0.1, which lasts about 0.08 seconds
            // after leaving.
            focusTimer = 0.18f;
        }
        
        public override void RenderOverlay()
        {
            base.RenderOverlay();
            // Every overlay piece is drawn at depth 0.
            float depth = 0f;

            if (!pickupAnim.Visible)
            {
                return;
            }

            // During a shake, each axis gets a random sign times a random magnitude between 0 and
            // 1, re-rolled every frame.
            Vector3 actionShakePosition = (actionShakeTimer > 0f ?
                new Vector3((ParisMath.GetRandom() < 0.5 ? -1 : 1) * ParisMath.GetRandom(0, 1),
                    (ParisMath.GetRandom() < 0.5 ? -1 : 1) * ParisMath.GetRandom(0, 1), 0f) :
                Vector3.Zero);

            if (focus != null)
            {
                // The panel and icon wait for the frames to be visible, that is, for the covers to
                // finish opening.
                if (framingLeft.Visible && framingRight.Visible)
                {
                    ItemInfo itemInfo = GameInfo.Singleton.Items[(int) itemType];
                    // An empty name is used when the item has no info or its Name is LocID.Count.
                    string name = (itemInfo != null) && itemInfo.Name != LocID.Count ?
                        LocManager.Singleton.GetString((int) itemInfo.Name): "";

                    string price = GetRealCreditPrice(focus.Status).ToString();

                    // The affordability flag is also true in Used, so a sold machine does not show
                    // the unaffordable look. The returned alignment decides the icon's side.
                    Renderer.Alignment alignment = overlayRenderer.Render(Position2D +
                        ParisMath.ToVector2(PickupOffset) + ParisMath.ToVector2(actionShakePosition),
                        19 + framingPadding, focused, focusTimer,
                        name, 12, price,
                        focus.CreditsTotal >= GetRealCreditPrice(focus.Status) || fsm.IsInState((int) States.Used),
                        depth, AlignmentPreference);

                    if (focused || focusTimer > 0.1f)
                    {
                        // The icon sits 31 + framingPadding units left or right depending on the
                        // panel's alignment, and 7 units down. With padding 4 and left alignment,
                        // its X offset is −35.
                        creditIcon.SetPosition(Position2D + ParisMath.ToVector2(PickupOffset) +
                            new Vector2((31 + framingPadding) * (alignment == Renderer.Alignment.Left ? -1 : 1), 7f) +
                            ParisMath.ToVector2(actionShakePosition));

                        creditIcon.Render(depth);
                    }
                }
            }

            Scene2d scene = Scene2d.Active;
            var spawner = (PlayerSpawner)scene.PlayerSpawner;
            Player player = null;
            if (scene.CurrentCameraIndex >= 0 && scene.CurrentCameraIndex < spawner.Players.Count)
            {
                player = spawner.Players[scene.CurrentCameraIndex];
            }

            // Hide the framing if there's another person on the machine
            if (player == null ||
                player.InteractionTarget == null || player.InteractionTarget == this)
            {
                // The frames are placed at the floored pickup position plus or minus (20 +
                // framingPadding) on X. With padding 4 that is ±24, plus the shake offset.
                framingLeft.SetPosition(ParisMath.Floor(Position + PickupOffset) - Vector3.UnitX * (20 + framingPadding) + 
                    actionShakePosition);
                framingLeft.Render(depth);

                framingRight.SetPosition(ParisMath.Floor(Position + PickupOffset) + Vector3.UnitX * (20 + framingPadding) + 
                    actionShakePosition);
                framingRight.Render(depth);
            }
        }

        /// <summary>
        /// Start shows the pickup and zeroes the hover and gambling timers. Update advances the
        /// timers, cycles gambling items, opens the covers after the delay and offers focus to
        /// players in the zone.
        /// </summary>
        public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                
                case FSM.StateStep.Start:
                    
                    pickupAnim.Visible = true;
                    hoverTimer = 0f;
                    gamblingItemSwitchTimer = 0f;
                    break;
                case FSM.StateStep.Update:
                    timeAlive += deltaTime;

                    hoverTimer += deltaTime;
                    if (IsGambling)
                    {
                        gamblingItemSwitchTimer += deltaTime;
                        if (gamblingItemSwitchTimer >= GamblingItemSwitchTime)
                        {
                            // The index wraps with the list size. With six items, index 5 goes
                            // back to 0.
                            gamblingIndex = (gamblingIndex + 1) % gamblingItems.Count;
                            itemType = gamblingItems[gamblingIndex];
                            UpdateItem();
                            gamblingItemSwitchTimer = 0f;
                        }
                    }

                    // Once the delay has passed, the open animations are assigned on every update.
                    // The covers hide and the frames show only after both animations report
                    // Finished.
                    if (timeAlive >= DoorOpeningDelay)
                    {
                        // After some time has passed on the shop idle state: play the open shop animation,
                        // make the "glass" turn into air and get rid of the translucent cover
                        glassCoverAnim.CurrentAnimation = (int)GlassAnimList.ValueOpen;
                        translucentCoverAnim.CurrentAnimation = (int)TranslucentAnimList.ValueClose;
                        if (glassCoverAnim.Finished && translucentCoverAnim.Finished)
                        {
                            glassCoverAnim.Visible = false;
                            translucentCoverAnim.Visible = false;

                            // Only start the focus timer when the player has been in the current room for a little bit of time
                            // This allows better player scene transitions since the focus timer requires stabilizing
                            // from focus back to non-focus
                            if (focused && !framingLeft.Visible)
                            {
                                focusTimer = 0.1f;
                            }
                            framingLeft.Visible = true;
                            framingRight.Visible = true;
                        }

                        // Detect player focus only after it's open
                        Rectangle interactionZone = ParisMath.OffsetExt(InteractionZone, Position);
                        var spawner = (PlayerSpawner) Scene2d.Active.PlayerSpawner;
                        foreach (Player player in spawner.Players)
                        {
                            if (player.BodyComponent != null)
                            {
                                Rectangle collision = player.BodyComponent.GetCollisionAtWorldPos();
                                if (collision.Intersects(interactionZone))
                                {
                                    player.RequestInteractionFocus(this);
                                }
                            }
                        }
                    }

                    break;

                case FSM.StateStep.Leave:
                    break;
            }
        }

        /// <summary>
        /// Start hides the pickup, which stops the item, panel and frame drawing. Only UpdateItem
        /// or Reset moves the machine back to Idle.
        /// </summary>
        public virtual void StateUsed(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    pickupAnim.Visible = false;
                    break;

                case FSM.StateStep.Update:
                    break;

                case FSM.StateStep.Leave:
                    break;
            }
        }

        /// <summary>
        /// Player last given focus. It is set by EnterFocus, kept by LeaveFocus and cleared by
        /// Reset.
        /// </summary>
        private Player focus;
        /// <summary>
        /// True between EnterFocus and LeaveFocus. It is passed to the overlay and checked for
        /// showing the credit icon.
        /// </summary>
        private bool focused;
        /// <summary>
        /// Countdown set to 0.1 on focus and 0.18 on leave. It is decremented in Tick and read by
        /// the overlay and credit icon.
        /// </summary>
        private float focusTimer;
    }
}
