/*
 * Implements a collectible item lying in the level, plus static helpers that spawn pooled copies
 * with a random burst of speed. While Idle, Tick tests each player's collision box against the
 * pickup zone and asks that player for interaction focus. The player then sends a PlayerInteract
 * message, and on the host that sets targetPlayer. StateIdle then moves the item to Collecting,
 * where it flies to the player, or straight to Collected. Collected plays a short flash and moves
 * to Dead, whose Init broadcasts a Pickup message and deactivates the object. Unclaimed items that
 * may disappear blink and die on a timer. Network sync sends the item index and the target
 * player's net ID.
 */
#region USINGS
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Engine.Physic;
using Paris.Engine.System.Localisation;
using Paris.Engine.Context;
using Paris.System.FSM;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.Game.Actor.Objects;
using Paris.Engine.System;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Engine.System.Networking;
using Paris.Engine.Messaging;
#endregion

namespace Paris.Game.Actor
{
    /// <summary>
    /// A pooled 2D actor driven by a four-state FSM, which is the interaction target a player locks
    /// onto before collecting it; Reset must run before reuse because it restores state, physics
    /// and timers.
    /// </summary>
    public class Pickup : Actor2d, IInteractionTarget
    {
        // MARK: Constants
        private static readonly ItemIdentifier DEFAULT_ITEM = new ItemIdentifier("GoldA");

        /// <summary>
        /// Blink schedule in seconds of timeAlive: slow blink from 3.6, faster from 4.6, fastest
        /// from 5.0, a short grace window from about 5.05, and death at 5.1.
        /// </summary>
        const float TIME_BLINK = 3.6f;
        const float TIME_BLINK_FAST = TIME_BLINK + 1f;
        const float TIME_BLINK_FASTER = TIME_BLINK + 1.4f;
        const float TIME_BLINK_GRACE = TIME_BLINK + 1.4499998f;
        const float TIME_DISAPPEAR = TIME_BLINK + 1.5f;

        public const string PICKUP_TEMPLATE = @"Pickup\Pickup";
        public const string BOUNCING_PICKUP_TEMPLATE = @"Pickup\BouncingPickup";

        public const string ITEM_ANIM_SET_PATH = @"2d\Animations\GameObjects\Pickups\Pickups";
        public const string FRAMING_ANIM_SET_PATH = @"2d\Animations\GameObjects\Pickups\Framing\Framing";

        public const float DELAY_BEFORE_PICKUP = 0.4f; // prevents accidental picking up a droppable item right after dropping it

        private const float PICKUP_FALL_SPEED = 200f;
        /// <summary>
        /// Works out to 1090 units per second squared, applied on both X and Y while idle.
        /// </summary>
        private const float PICKUP_ACCELERATION = 200f * 5f + 90f;
        private const float PICKUP_SPEED = 50f;

        private const float COLLECTED_ANIMATION_FLASH_TIME = 0.08f;

        private const float FLOATING_PICKUP_BURST_SPEED = 80f;
        private const float FLOATING_PICKUP_BURST_DECEL = 130f;

        private const float SHAKE_FRAME_DURATION = 0.05f;

        // MARK: Fields
        private ItemIdentifier singleItem;

        /// <summary>
        /// -1 means no shake is running; 0 or more is an index into SHAKE_OFFSET, advanced by Tick.
        /// </summary>
        private int shakeFrame = -1;
        /// <summary>
        /// Eight one-pixel offsets alternating left and right; at SHAKE_FRAME_DURATION each, one
        /// full shake lasts 0.4 seconds.
        /// </summary>
        private readonly static Vector3[] SHAKE_OFFSET = new Vector3[] {
            new Vector3(-1,0,0),
            new Vector3(1,0,0),
            new Vector3(-1,0,0),
            new Vector3(1,0,0),
            new Vector3(-1,0,0),
            new Vector3(1,0,0),
            new Vector3(-1,0,0),
            new Vector3(1,0,0),
        };
        private float shakeTimer = 0;

        private float hoverTimer = 0;

        private Vector3 hoverOffset = new Vector3();
        private ItemInfo itemInfo;
        private AnimatedObject2d itemContainer = new AnimatedObject2d();
        private Vector3 containerOffset = Vector3.Zero;
        /// <summary>
        /// Static counter shared by every pickup; each Init and Reset takes the next value, which
        /// offsets the hover phase so neighbouring items do not bob in sync.
        /// </summary>
        private static int currentPickupSpawnIndex = 0;

        private AnimatedObject2d framingLeft = new AnimatedObject2d();
        private AnimatedObject2d framingRight = new AnimatedObject2d();

        /// <summary>
        /// Set when the host assigns a collector while other peers are connected; cleared by
        /// WritePacket. While it is set, StateCollected keeps the item alive so the collection gets
        /// sent first.
        /// </summary>
        private bool updateNetwork = false;
        /// <summary>
        /// The player who will receive the item; once it is non-null, Tick stops searching for
        /// players and StateIdle starts counting down collectionDelay.
        /// </summary>
        private Player targetPlayer = null;
        private int pickupSpawnIndex;
        private float bounceSpeed;
        /// <summary>
        /// Seconds the item must wait after a collector is assigned before it leaves Idle;
        /// OnSuspendScene sets it to zero to force completion.
        /// </summary>
        private float collectionDelay;
        /// <summary>
        /// Seconds spent in Idle, which drives blinking and disappearance; StateCollecting sets it
        /// back to 0 and reuses it. Tick, Render and StateIdle check it for a negative value.
        /// </summary>
        private float timeAlive;
        /// <summary>
        /// The timeAlive value at the last floor or ceiling bounce, used to choose between the
        /// strong and the weak outward push.
        /// </summary>
        private float lastBounce;
        /// <summary>
        /// While positive, Render draws an extra opaque white pass of the current frame; Tick
        /// decreases it every frame.
        /// </summary>
        private float whiteFlashTimer;
        private ItemInfoRenderer overlayRenderer = new ItemInfoRenderer();

        private bool fadingOut;

        /// <summary>
        /// Set by EnterFocus and never cleared in this class; RenderOverlay draws the info overlay
        /// only once it is non-null.
        /// </summary>
        private Player focus;
        private bool focused;
        /// <summary>
        /// Counts down in Tick and goes to the overlay renderer together with focused, which gives
        /// it timing for showing or hiding.
        /// </summary>
        private float focusTimer;
        private int framingPadding;
        private bool isGold;

        public Pickup()
        {
            // A 32x32 zone centred on the position, relative to the item; GetPickupZone moves it
            // to world space.
            PickupZone = new Rectangle(-16, -16, 32, 32);
            SingleItem = DEFAULT_ITEM;
        }

        // MARK: Properties
        public virtual bool IsValuableItem { get { return itemInfo != null && (!itemInfo.AutoCollect || !itemInfo.DisappearAfterTime); } }
        /// <summary>
        /// An item disappears on its timer only if it is neither valuable nor a treasure. A null
        /// itemInfo is not valuable, so such an item disappears unless IsTreasure is set.
        /// </summary>
        public virtual bool DisappearAfterTime { get { return !IsValuableItem && !IsTreasure; } }
        public override bool ShouldUpdateNetwork { get { return updateNetwork; } }
        /// <summary>
        /// Packets are sent reliably once the item is Collected, so the end of a collection is not
        /// dropped like an ordinary position update.
        /// </summary>
        public override bool SendReliable {
            get {
                if (this.fsm.IsInState((byte)States.Collected)) {
                    return true;
                } else {
                    return base.SendReliable;
                }
            }
        }
        public override GameRenderPriority.GamePriority GamePriority { get { return GameRenderPriority.GamePriority.PICKUP; } }

        /// <summary>
        /// Order of choice: an explicit override unless it is Neutral, then AlwaysFront for
        /// auto-collect items, otherwise High. Reset puts the override back to Neutral.
        /// </summary>
        public override PrioritySettings.Priority ObjectPriority {
            get {
                if(OverrideObjectPriority != PrioritySettings.Priority.Neutral) {
                    return OverrideObjectPriority;
                }

                if (this.itemInfo != null && this.itemInfo.AutoCollect) {
                    return PrioritySettings.Priority.AlwaysFront;
                }

                return global::Paris.PrioritySettings.Priority.High;
            }
        }

        public PrioritySettings.Priority OverrideObjectPriority {
            get;
            set;
        }

        public override Vector3 Position {
            get { return base.Position; }
            set {
                base.Position = value;
            }
        }

        /// <summary>
        /// False when there is no item info; otherwise auto-collect items are taken on contact and
        /// get no framing brackets in RenderOverlay.
        /// </summary>
        public bool AutoInteract {
            get {
                if (itemInfo == null) {
                    return false;
                }
                return itemInfo.AutoCollect;
            }
        }

        [Category("Class"), Description("Bounce?"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public bool Bouncing { get; set; }

        [Category("Class"), Description("Float?"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public bool Floating { get; set; }

        [Category("Class"), Description("Is treasure?"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public bool IsTreasure { get; set; }

        [Category("Class"), Description("Pickup zone"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public Rectangle PickupZone { get; set; }

        [Category("Instance"), Description("Single Item Type"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public ItemIdentifier SingleItem {
            get { return singleItem; }
            set {
                singleItem = value;
                // Only in editor mode, and not while serializing, does changing the key look up
                // the item and refresh the visuals at once; at other times Init resolves the key.
                if(ContextManager.Singleton.EditorMode && !ContextManager.Singleton.Serializing) {
                    this.Info = GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey[singleItem.Key]];
                    ApplyItemInfo();
                }
            }
        }

        [Category("Instance"), Description("Alignment to use for the item's info overlay"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public ItemInfoRenderer.AlignmentPreference AlignmentPreference { get; set; }

        public ItemInfo Info {
            get {
                return itemInfo;
            }
            set {
                // Every assignment, null included, runs ApplyItemInfo, so animations, container
                // and priority follow the new item.
                itemInfo = value;
                ApplyItemInfo();
            }
        }

        public float CollectionDelay
        {
            get { return collectionDelay; }
            set { collectionDelay = value; }
        }

        public bool IsDisabled { get; set; }

        public override void Init()
        {
            base.Init();

            // The spawn index is taken here and again in Reset, so a pooled item gets a new hover
            // phase each time it is reused.
            pickupSpawnIndex = currentPickupSpawnIndex++;

            itemContainer.AnimationSetPath = FRAMING_ANIM_SET_PATH;
            framingLeft.AnimationSetPath = FRAMING_ANIM_SET_PATH;
            framingRight.AnimationSetPath = FRAMING_ANIM_SET_PATH;
            itemContainer.Init();
            framingLeft.Init();
            framingRight.Init();

            //needed so a default item is set in the editor
            Info = GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey[singleItem.Key]];
        }

        public override void Uninit()
        {
            base.Uninit();

            itemContainer.Uninit();
            framingLeft.Uninit();
            framingRight.Uninit();

        }

        /// <summary>
        /// Brings a pooled pickup back to a fresh Idle state: it re-enables interaction, restores
        /// the collision type and framing animations, and clears the collector, focus and all
        /// timers.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            IsDisabled = false;
            BodyComponent.CollisionType = CollisionMask.Pickup;
            BodyComponent.LinkIgnore = true;
            itemContainer.Reset();
            framingLeft.Reset();
            framingRight.Reset();
            framingLeft.CurrentAnimation = (int)FramingAnimList.PickupFramingLeft;
            framingRight.CurrentAnimation = (int)FramingAnimList.PickupFramingRight;
            shakeFrame = -1;

            ApplyItemInfo();

            this.fsm.SetState((byte)States.Idle);
            BodyComponent.Displacement.Speed = Vector3.Zero;
            // Floating items get zero maximum speed, which holds them in place once an initial
            // burst dies out; others may fall at up to 200 units per second.
            BodyComponent.Displacement.MaxSpeed = Floating ? Vector3.Zero : new Vector3(0f, PICKUP_FALL_SPEED, 0f);
            BodyComponent.Displacement.Acceleration = new Vector3(PICKUP_ACCELERATION, PICKUP_ACCELERATION, 0f);
            this.Active = true;
            hoverTimer = 0;
            timeAlive = 0f;
            bounceSpeed = 0;
            pickupSpawnIndex = currentPickupSpawnIndex++;
            collectionDelay = 0.2f; //prevents ridiculous insta-pickup of trunk
            if (!ContextManager.Singleton.EditorMode) {
                // The short white flash on appearance is played in game only, not in the editor.
                whiteFlashTimer = 0.12f;
            }
            fadingOut = false;
            targetPlayer = null;
            focus = null;
            focused = false;
            focusTimer = 0;

            // isGold makes gold count as an ordinary item rather than a treasure when Tick decides
            // whether to widen the attraction zone.
            if (SingleItem.Key == "GoldA" || SingleItem.Key == "GoldB" || SingleItem.Key == "GoldC") {
                isGold = true;
            }

            OverrideObjectPriority = PrioritySettings.Priority.Neutral;

        }
        
        /// <summary>
        /// When the scene is suspended, an item that has a collector, or is being collected, is
        /// handed over at once; an unclaimed item that would time out is simply deactivated.
        /// </summary>
        public override void OnSuspendScene()
        {
            base.OnSuspendScene();

            if (!Active) {
                return;
            }

            // collectionDelay is set to zero first, and CompleteCollecting(true) then sends the
            // Pickup message with Immediate set before deactivating.
            if (targetPlayer != null || this.fsm.IsInState((byte)States.Collecting) || this.fsm.IsInState((byte)States.Collected)) {
                collectionDelay = 0f; //Force pickup
                CompleteCollecting(true);
            } else {
                if (DisappearAfterTime) {
                    RemoveTreasure();
                }
            }
        }

        protected override void AddStates()
        {
            base.AddStates();

            // The order of registration here has to match the numbering of the States enum (Idle 0
            // to Dead 3), because states are switched by casting that enum to a byte.
            this.fsm.AddState(new FSM.State(StateIdle));
            this.fsm.AddState(new FSM.State(StateCollecting));
            this.fsm.AddState(new FSM.State(StateCollected));
            this.fsm.AddState(new FSM.State(StateDead));
        }



        /// <summary>
        /// Each frame it advances the framing animations and the timers, looks for players touching
        /// the item, and steps the shake animation.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            framingLeft.Tick(deltaTime);
            framingRight.Tick(deltaTime);

            focusTimer -= deltaTime;

            whiteFlashTimer -= deltaTime;

            // Players are searched for only while the item is Idle, unclaimed, visible and not in
            // a negative timeAlive.
            if (this.fsm.IsInState((byte)States.Idle) && targetPlayer == null && Animator.Visible && timeAlive >= 0) {
                // Bouncing drops have to live DELAY_BEFORE_PICKUP seconds (0.4) before they can be
                // grabbed; other pickups can be grabbed at once.
                if (!Bouncing || timeAlive >= DELAY_BEFORE_PICKUP) {
                    Rectangle pickupZone = GetPickupZone();
                    PlayerSpawner players = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                    foreach (var player in players.Players) {
                        if (player.BodyComponent != null) {
                            var playerCollision = player.BodyComponent.GetCollisionAtWorldPos();

                            //figure out the pickup zone, in case it's extended for some reason e.g. anti-frustration method
                            var extendedZone = pickupZone;
                            // A treasure here means IsTreasure set on a non-gold item; gold with
                            // IsTreasure set still gets the wider magnet zone.
                            bool isTreasure = !this.isGold && this.IsTreasure;
                            if (itemInfo != null && itemInfo.AutoCollect && !isTreasure && !IsDisabled) {
                                int bonus = (int)player.Status.Stats.PickupAttractionBonus;
                                // Inflate grows each side, so the default 32x32 zone with a bonus
                                // of 10 becomes 52x52, and super magnet mode then makes it
                                // 252x252.
                                extendedZone.Inflate(bonus, bonus);
                                if (player.SuperMagnetMode) { //extend the zone *an additional* 100 px in each direction
                                    extendedZone.Inflate(100, 100);
                                }
                            }

                            // The item only asks for focus here; the player decides, and a
                            // collector is assigned later through the PlayerInteract message.
                            if (!IsDisabled && playerCollision.Intersects(extendedZone)) {
                                player.RequestInteractionFocus(this);
                            }
                        }

                    }
                }
            }

          

            // Once per SHAKE_FRAME_DURATION the frame index moves on; after the eighth offset it
            // goes back to -1 and Render stops adding an offset.
            if (shakeFrame >= 0) {
                shakeTimer -= deltaTime;
                if (shakeTimer <= 0) {
                    shakeTimer = SHAKE_FRAME_DURATION;
                    shakeFrame++;
                    if (shakeFrame >= SHAKE_OFFSET.Length) {
                        shakeFrame = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the item index and then the collector's net ID before the base data; 0xFF means
        /// no collector. ReadPacket reads these in the same order.
        /// </summary>
        public override void WritePacket(BinaryWriter packetWriter)
        {
            packetWriter.Write((int)GameInfo.Singleton.ItemIndexByKey[Info.EnumName]);
            packetWriter.Write((byte)(targetPlayer == null ? 0xFF : targetPlayer.PlayerInfo.PlayerNetID));
            base.WritePacket(packetWriter);
            // Clearing the flag here is what lets StateCollected finish in a networked game,
            // because it waits for updateNetwork to become false before it goes to Dead.
            updateNetwork = false;
        }

        public override bool ReadPacket(BinaryReader packetReader)
        {
            // A leading byte is read and thrown away before the item index.
            packetReader.ReadByte(); //should always be a pickup
            var item = packetReader.ReadInt32();
            // An index outside the item table clears Info, which hides the item through
            // ApplyItemInfo rather than throwing.
            if (item >= 0 && item < GameInfo.Singleton.Items.Count) {
                this.Info = GameInfo.Singleton.Items[item];
            } else {
                this.Info = null;
            }
            var playerID = packetReader.ReadByte();
            var spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            // The collector is resolved from the net ID; 0xFF or an unknown ID is passed to the
            // spawner just like any other ID.
            targetPlayer = spawner.GetPlayerByNetID(playerID);
            return base.ReadPacket(packetReader);
        }

        


        /// <summary>
        /// Draws the container and then the item at the item position plus the shake and hover
        /// offsets; nothing is drawn while the body is disabled or timeAlive is negative.
        /// </summary>
        public override void Render()
        {
            if (BodyComponent != null && !BodyComponent.Enabled) {
                return;
            }

            if (timeAlive < 0) {
                return;
            }

            // Alpha is either fully on or fully off: the white flash pass is drawn only while
            // whiteFlashTimer is still positive.
            float alpha = whiteFlashTimer > 0 ? 1f : 0;
            Color alphaColor = new Color(255, 255, 255, (int)(255 * alpha));

            // Draw item
            if (itemInfo != null) {
                var pos = Position + (shakeFrame == -1 ? Vector3.Zero : SHAKE_OFFSET[shakeFrame]) + hoverOffset;
                var scene = Scene2d.Active;
                var spawner = (PlayerSpawner)scene.PlayerSpawner;
                Player selectedPlayer = null;
                if (!ContextManager.Singleton.EditorMode && scene.CurrentCameraIndex >= 0 && scene.CurrentCameraIndex < spawner.Players.Count) {
                    selectedPlayer = spawner.Players[scene.CurrentCameraIndex];
                }
                // The item is greyed out for the player the camera follows when that player's
                // focus is on some other object; auto-collect items are never greyed.
                if (selectedPlayer != null && selectedPlayer.InteractionTarget != null && selectedPlayer.InteractionTarget != this && !this.itemInfo.AutoCollect) {
                    itemContainer.AnimColor = new Color(128, 128, 128);
                    Animator.AnimColor = new Color(128, 128, 128);
                } else {
                    itemContainer.AnimColor = Color.White;
                    Animator.AnimColor = Color.White;
                }


                itemContainer.SetPosition(pos);
                // The container gets a small priority offset relative to the item so the two
                // sprites keep a fixed order.
                itemContainer.Render(GetRenderPriority() + 0.000390625f);

                Animator.SetPosition(pos + containerOffset);
                if (!fadingOut) {
                    Animator.Render(this.GetRenderPriority());
                }
                // The flash pass draws over the normal pass, and during fadingOut it is the only
                // pass drawn.
                if (alpha > 0) {
                    Animator.Render(this.GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, alphaColor);
                }

            }
        }

        /// <summary>
        /// Called when a player chooses this item; the short focusTimer goes to the overlay
        /// renderer together with focused.
        /// </summary>
        public void EnterFocus(Player player)
        {
            focus = player;
            focused = true;
            focusTimer = 0.1f;
        }

        /// <summary>
        /// A slightly longer timer than on entering is handed to the overlay for the exit.
        /// </summary>
        public void LeaveFocus()
        {
            focused = false;
            focusTimer = 0.18f;
        }

        /// <summary>
        /// Draws the name overlay once any player has focused the item, and the framing brackets
        /// for items that must be picked up by hand.
        /// </summary>
        public override void RenderOverlay()
        {
            base.RenderOverlay();
            
            float depth = 0;

            if(focus != null && itemInfo != null) {                
                // The LocID Count value marks an item with no name, and then an empty string is
                // shown.
                string name = (itemInfo.Name == Paris.Game.Data.LocID.Count ? "" : LocManager.Singleton.GetString((int)itemInfo.Name));
                string desc = LocManager.Singleton.GetString(150);
                overlayRenderer.Render(Position2D, 19 + framingPadding, focused, focusTimer, name, 0, desc, true, depth, AlignmentPreference);
            }

           

            if (!AutoInteract) {
                var scene = Scene2d.Active;
                var spawner = (PlayerSpawner)scene.PlayerSpawner;
                Player selectedPlayer = null;
                if (scene.CurrentCameraIndex >= 0 && scene.CurrentCameraIndex < spawner.Players.Count) {
                    selectedPlayer = spawner.Players[scene.CurrentCameraIndex];
                }
                // Brackets appear when the camera player has no target or targets this item, so
                // only the chosen item is framed when several overlap.
                if (selectedPlayer == null || selectedPlayer.InteractionTarget == null || selectedPlayer.InteractionTarget == this) {
                    // Brackets sit 20 pixels plus the container padding to each side of the
                    // floored position, which keeps them on whole pixels.
                    framingLeft.SetPosition(ParisMath.Floor(Position) - (Vector3.UnitX * (20 + framingPadding)));
                    framingLeft.Render(depth);
                    framingRight.SetPosition(ParisMath.Floor(Position) + (Vector3.UnitX * (20 + framingPadding)));
                    framingRight.Render(depth);
                }
            }

        }

        /// <summary>
        /// Spawns a bouncing pickup from the pool and launches it toward the given angle. It
        /// returns null when the pool gives no object, so callers must be ready for that.
        /// </summary>
        public static Pickup SpawnOne(GameObject2d creator, Vector3 position, ItemInfo itemInfo, float angle = 0f, float dropBurstSpeedRatio = 0f)
        {
            Pickup pickup = (Pickup)GameObjectPoolManager.Singleton.SpawnObject(BOUNCING_PICKUP_TEMPLATE, position, true, true);
            if (pickup != null) {
                pickup.Info = itemInfo;
                Vector3 vectorFromAngle = ParisMath.Vector3FromAngle(angle);
                // Floating items slow down evenly on both axes; falling items have strong vertical
                // acceleration (750) and weak horizontal acceleration (25).
                Vector3 acceleration = pickup.Floating ? (new Vector3(FLOATING_PICKUP_BURST_DECEL, FLOATING_PICKUP_BURST_DECEL, 0f)) : new Vector3(25f, 750f, 0f);
                // A falling item's base speed is 75 to 100 on X and 150 to 200 on Y, chosen at
                // random for each spawn.
                Vector3 ySpeed = pickup.Floating ? (new Vector3(FLOATING_PICKUP_BURST_SPEED, FLOATING_PICKUP_BURST_SPEED, 0f)) : new Vector3((float)ParisMath.GetRandom() * 25f + 75f, (float)ParisMath.GetRandom() * PICKUP_SPEED + 150f, 0f);
                pickup.BodyComponent.Displacement.Acceleration = acceleration;
                // The base speed is scaled by a random value from 75% to 100% of the ratio and
                // then by the direction vector component by component; a ratio of 0 leaves the
                // item still.
                pickup.BodyComponent.Displacement.Speed = ParisMath.GetRandom(dropBurstSpeedRatio * 0.75f, dropBurstSpeedRatio) * ySpeed * vectorFromAngle;
                // This limit is set after Info, so it applies to the spawned item; falling drops
                // get the player's maximum gravity speed as their vertical limit.
                pickup.BodyComponent.Displacement.MaxSpeed = pickup.Floating ? Vector3.Zero : new Vector3(0f, PlayerSettings.GRAVITY_MAX.Y, 0f);
                pickup.Creator = creator;
                return pickup;

            }
            return null;
        }

        /// <summary>
        /// Spawns count pickups one after another with random angles; with a count of zero or less
        /// it spawns nothing.
        /// </summary>
        public static void SpawnMany(GameObject2d creator, Vector3 position, int count, ItemInfo itemInfo, float dropBurstSpeedRatio)
        {
            bool fresh = true;
            float last = 0f;
            for (int i = 0; i < count; i++) {
                float angle = (float)ParisMath.GetRandom() * MathHelper.TwoPi;
                // delta is the wrapped difference from the previous angle. Example: angle 1.0
                // after last 4.0 gives (1.0 - 4.0 + π) % 2π - π ≈ -3.0, which is below π, so the
                // angle becomes about 4.14.
                float delta = (angle - last + MathHelper.Pi) % (MathHelper.TwoPi) - MathHelper.Pi;
                // The first angle is always used as drawn; later ones are turned half a circle
                // whenever delta is below π.
                if (!fresh && (delta < MathHelper.Pi)) {
                    angle += MathHelper.Pi;
                }
                fresh = false;
                last = angle;
                
                SpawnOne(creator, position, itemInfo, angle, dropBurstSpeedRatio);
            }
        }


        /// <summary>
        /// When the item is selected, draws its pickup zone: green by default, goldenrod if
        /// floating, red when it has no item and is not a treasure.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();

            if (Selected) {
                Renderer renderer = Renderer.Singleton;
                Vector2 pos = Position2D;
                var rect = PickupZone;
                rect.X += (int)pos.X;
                rect.Y += (int)pos.Y;
                Color color = Color.Green;
                if (Floating)
                {
                    color = Color.Goldenrod;
                }
                if(itemInfo == null && !IsTreasure) {
                    color = Color.Red;
                }
                renderer.DrawRectangle(rect, color);

                // draw collision zone
                if (Floating || itemInfo == null && !IsTreasure) {
                    // The selection box is drawn twice, the second time grown one pixel on each
                    // side, which gives a two-pixel outline; a missing item also gets a
                    // half-transparent red fill.
                    Rectangle box = GetSelectionZone();
                    Color col = Color.Yellow;
                    if (itemInfo == null) {
                        col = Color.Red;
                        renderer.DrawBox(box, new Color(col, 127));
                    }
                    renderer.DrawRectangle(box, col);
                    box.X--;
                    box.Y--;
                    box.Width += 2;
                    box.Height += 2;
                    renderer.DrawRectangle(box, col);
                }
            }
        }

        public override void CreateBody()
        {
            base.CreateBody();

            BodyComponent.CollisionType = CollisionMask.Pickup;
            // Pickups collide with no other mask; other objects find them by testing against the
            // Pickup collision type.
            BodyComponent.CollideWith = CollisionMask.None;
        }


        /// <summary>
        /// Handles the player's interaction request. Only the host assigns a collector, so clients
        /// learn of the collection through ReadPacket.
        /// </summary>
        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            switch ((MessageType)messageType) {
                case MessageType.PlayerInteract:
                    Player player = (Player)sender;
                    // Items already Collecting or Collected ignore further requests, which keeps
                    // the first collector; later messages in Idle replace it.
                    if (((NetworkManagerBase)NetworkManagerBase.Singleton).IsHost && Active && fsm.CurrentState != (byte)States.Collecting && fsm.CurrentState != (byte)States.Collected) {
                        targetPlayer = player;
                        // A network update is queued only when connected with other peers, and
                        // this flag also delays StateCollected from ending.
                        updateNetwork = ((NetworkManagerBase)NetworkManagerBase.Singleton).IsConnected && ((NetworkManagerBase)NetworkManagerBase.Singleton).ImNotAlone;

                        if (this.itemInfo != null && this.itemInfo.ItemBehaviour != null) {
                            this.itemInfo.ItemBehaviour.Enqueue(player);
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Data sent with the Pickup message when collection completes; Immediate is true only when
        /// a scene suspend forces the hand-over.
        /// </summary>
        public class PickupMessageInfo : MessageExtraInfo
        {
            public ItemInfo ItemInfo;
            public Player Player;
            public GameObject2d Creator;
            public bool Immediate;
        }

        /// <summary>
        /// Converts PickupZone to world space by adding the position truncated to integers.
        /// </summary>
        Rectangle GetPickupZone()
        {
            var pos = Position2D;
            Rectangle rect = PickupZone;
            rect.X += (int)pos.X;
            rect.Y += (int)pos.Y;
            return rect;
        }

        /// <summary>
        /// Syncs the visuals with itemInfo: with null both sprites are hidden; otherwise it sets
        /// the item animation and the container's animation, padding and item offset, then
        /// recomputes the render priority.
        /// </summary>
        public void ApplyItemInfo()
        {
            if(itemInfo == null) {
                Animator.Visible = false;
                itemContainer.Visible = false;
            } else {
                Animator.CurrentAnimation = (int)itemInfo.Anim;
                Animator.Visible = true;

                // The container data is indexed by the item's container enum value; a container
                // with no animation leaves the item drawn alone.
                var container = ItemContainerData.INFO[(int)itemInfo.Container];
                if (container.Anim != null) {
                    itemContainer.Visible = true;
                    itemContainer.CurrentAnimation = (int)container.Anim.Value;
                } else {
                    itemContainer.Visible = false;
                }

                framingPadding = container.FramePadding;
                containerOffset = container.ItemOffset;
            }
            UpdatePriority();
        }

        #region FSM
        /// <summary>
        /// States are stored in the FSM as bytes, so the enum values have to stay in the order
        /// AddStates registers them.
        /// </summary>
        private enum States : int
        {
            Idle = 0,

            Collecting,

            Collected,

            Dead,

            Count,
            /// <summary>
            /// Custom has the same value as Count, 4.
            /// </summary>
            Custom = States.Count,
        }

        /// <summary>
        /// Restarts the left-and-right shake from its first offset; Tick then runs through the
        /// eight frames.
        /// </summary>
        void Shake()
        {
            shakeFrame = 0;
            shakeTimer = SHAKE_FRAME_DURATION;
        }

        /// <summary>
        /// Sends the Pickup message to all only when a collector exists, then deactivates the item;
        /// a timed-out item with no collector just disappears.
        /// </summary>
        public void CompleteCollecting(bool immediate)
        {
            if (targetPlayer != null) {
                SendMessageAll(
                    (int)MessageType.Pickup,
                    new PickupMessageInfo() {
                        ItemInfo = itemInfo,
                        Player = targetPlayer,
                        Creator = Creator,
                        Immediate = immediate
                    }
                );
            }
            RemoveTreasure();
        }

        /// <summary>
        /// Idle holds the physics (bounces or hover), waits out collectionDelay once a collector is
        /// set, and runs the blink and disappear countdown for unclaimed items.
        /// </summary>
        public virtual void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Init:
                    BodyComponent.CollisionType = CollisionMask.Pickup;
                    // The collision type is restored and the object is re-registered with the
                    // collision manager so players can detect it again.
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    break;
                case FSM.StateStep.Running:
                    timeAlive += deltaTime;
                    

                    // Movement stays off while timeAlive is negative.
                    BodyComponent.Displacement.Enabled = timeAlive >= 0;
                    //bounce off of walls, roof, floor, etc
                    if (Bouncing)
                    {
                        if (!Floating) {
                            // bounceSpeed records the fastest vertical speed seen so far, and each
                            // floor or ceiling hit sends the item back at a shrinking part of it.
                            bounceSpeed = Math.Max(bounceSpeed, Math.Abs(BodyComponent.Displacement.Speed.Y));
                            if (BodyComponent.Displacement.Enabled && BodyComponent.CollidingWithPlayfield) {
                                // A wall hit turns X toward the side given by the collision sign
                                // and keeps 70% of the horizontal speed.
                                if (BodyComponent.PlayfieldCollision.X != 0) {
                                    BodyComponent.Displacement.Speed = new Vector3(
                                        Math.Sign(BodyComponent.PlayfieldCollision.X) * Math.Abs(BodyComponent.Displacement.Speed.X * 0.7f),
                                        BodyComponent.Displacement.Speed.Y,
                                        BodyComponent.Displacement.Speed.Z
                                    );
                                }
                                if (BodyComponent.PlayfieldCollision.Y != 0) {
                                    // Each vertical bounce keeps 70%, for example 200 then 140
                                    // then 98, so the bounces fade out.
                                    bounceSpeed *= 0.7f;
                                    float newXSpeed = BodyComponent.Displacement.Speed.X;
                                    if (timeAlive - lastBounce > 0.6f && bounceSpeed > 0) { //If we're far away from the last bounce AND speed is above some constant, push outward with a constant speed
                                        newXSpeed = Math.Sign(BodyComponent.Displacement.Speed.X) * ((float)ParisMath.GetRandom() * 100f + 150f);
                                    }
                                    else {
                                        // A close follow-up bounce gets a smaller push: with
                                        // bounceSpeed 140 the factor is 0.5 to 2.5 times 40, so 20
                                        // to 100 units per second.
                                        newXSpeed = Math.Sign(BodyComponent.Displacement.Speed.X) * ((float)ParisMath.GetRandom() + (float)ParisMath.GetRandom() + 0.5f) * (bounceSpeed / 3.5f);
                                    }
                                    BodyComponent.Displacement.Speed = new Vector3(
                                        newXSpeed,
                                        Math.Sign(BodyComponent.PlayfieldCollision.Y) * bounceSpeed,
                                        BodyComponent.Displacement.Speed.Z
                                    );
                                    // This timestamp starts the 0.6-second window that picks the
                                    // weaker push for the next bounce.
                                    lastBounce = timeAlive;
                                }
                            }
                        }
                        else { //floating
                            // Floating items keep the larger of either axis speed and reflect off
                            // surfaces at 80% on the axis that was hit.
                            bounceSpeed = Math.Max(Math.Max(bounceSpeed, Math.Abs(BodyComponent.Displacement.Speed.X)), Math.Abs(BodyComponent.Displacement.Speed.Y));
                            if (BodyComponent.Displacement.Enabled && BodyComponent.CollidingWithPlayfield) {
                                // A collision resets the hover timer, so bobbing starts again from
                                // the same phase after each hit.
                                hoverTimer = 0f;
                                if (BodyComponent.PlayfieldCollision.X != 0) {
                                    BodyComponent.Displacement.Speed = new Vector3(
                                        Math.Sign(BodyComponent.PlayfieldCollision.X) * Math.Abs(BodyComponent.Displacement.Speed.X) * 0.8f,
                                        BodyComponent.Displacement.Speed.Y,
                                        BodyComponent.Displacement.Speed.Z
                                    );
                                }
                                if (BodyComponent.PlayfieldCollision.Y != 0) {
                                    BodyComponent.Displacement.Speed = new Vector3(
                                        BodyComponent.Displacement.Speed.X,
                                        Math.Sign(BodyComponent.PlayfieldCollision.Y) * Math.Abs(BodyComponent.Displacement.Speed.Y) * 0.8f,
                                        BodyComponent.Displacement.Speed.Z
                                        );
                                }
                            }
                            else if(BodyComponent.Displacement.Speed.Length() < .001f) {
                                // Hover time grows only once the item has almost stopped, so it
                                // does not bob while drifting.
                                hoverTimer += deltaTime;
                            }
                        }
                    }
                    else {
                        hoverTimer += deltaTime;
                    }
                    if (Floating) {
                        // The sine result is truncated to an integer from about -4 to 2 pixels, so
                        // the item moves in whole-pixel steps; the spawn index shifts the phase.
                        hoverOffset = Vector3.UnitY * (int)(Math.Sin(hoverTimer * 2f + pickupSpawnIndex * 0.25f) * 3 - 1);
                    }
                    if (timeAlive >= 0) {
                        // A collector takes priority over the disappear timer, so a claimed item
                        // never blinks out.
                        if (targetPlayer != null) {
                            //begin picking up the pickup!
                            collectionDelay -= deltaTime;
                            if (collectionDelay <= 0) {
                                // Auto-collect items fly to the player first; others go straight
                                // to Collected.
                                if (itemInfo != null && itemInfo.AutoCollect) {
                                    fsm.ChangeState((byte)States.Collecting);
                                } else {
                                    fsm.ChangeState((byte)States.Collected);
                                }
                            }

                        } else if (timeAlive >= TIME_BLINK && DisappearAfterTime) {
                            // Each window blinks with its own period. In the first, at 3.65 s the
                            // value (0.05) is below 0.1 so the item is hidden, and at 3.75 s it is
                            // shown.
                            bool isVisible = true;
                            if (timeAlive > TIME_BLINK && timeAlive < TIME_BLINK_FAST) {
                                isVisible = ((timeAlive - TIME_BLINK) % (0.2f)) >= (0.1f);
                                
                            } else if (timeAlive > TIME_BLINK_FAST && timeAlive < TIME_BLINK_FASTER) {
                                isVisible = ((timeAlive - TIME_BLINK_FAST) % (0.1f)) >= (0.05f);
                                
                            } else if (timeAlive > TIME_BLINK_FASTER && timeAlive < TIME_BLINK_GRACE) {
                                isVisible = ((timeAlive - TIME_BLINK_FASTER) % (0.1f)) >= (0.075f);
                                
                            } else {
                                // Times that fall exactly on a window boundary also end up here.
                                isVisible = ((timeAlive - TIME_BLINK_GRACE) % (0.3f)) >= (0.2f);
                                
                            }
                            // A null item stays hidden instead of being made visible by blinking.
                            if(itemInfo != null) {
                                Animator.Visible = isVisible;
                            }
                            // At 5.1 seconds the item dies without a collector, so StateDead's
                            // CompleteCollecting sends no message.
                            if (timeAlive >= TIME_DISAPPEAR) {
                                fsm.ChangeState((byte)States.Dead);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Steers the item toward the centre of the collector's vulnerability box, faster at a
        /// distance, and ends in Collected when it is close.
        /// </summary>
        public virtual void StateCollecting(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Init:
                    // timeAlive is reused as time spent collecting, for the 0.05-second minimum
                    // before arrival counts.
                    timeAlive = 0f;
                    BodyComponent.Enabled = true;
                    BodyComponent.CollideWith = CollisionMask.None;
                    BodyComponent.CollideWithTiles = 0;
                    BodyComponent.Displacement.Enabled = true;
                    BodyComponent.Displacement.Acceleration = Vector3.Zero;
                    // Starts moving right at 200 so the steering has a non-zero direction to turn
                    // from.
                    BodyComponent.Displacement.Speed = new Vector3(PICKUP_FALL_SPEED, 0f, 0f);
                    BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.Speed;
                    Animator.Visible = true;
                    framingLeft.Visible = false;
                    framingRight.Visible = false;
                    whiteFlashTimer = COLLECTED_ANIMATION_FLASH_TIME;
                    Scene2d.Active.CollisionManager.InvalidateGameObject(this);
                    break;
                case FSM.StateStep.Running:
                    // pos holds the current velocity, not a position; it is the direction that
                    // gets turned toward the player.
                    var pos = ParisMath.ToVector2(BodyComponent.Displacement.Speed);
                    Vector2 playerPos = ParisMath.ToVector2(targetPlayer.GetVulnerabilityBox().Center);
                    Vector2 playerDelta = Vector2.Zero;
                    // With a dead collector playerDelta stays zero, so steering stops and the
                    // closeness test below passes, ending the flight after 0.05 seconds.
                    if (targetPlayer.IsAlive) {
                        playerDelta = playerPos - Position2D;
                    }
                    if (pos != Vector2.Zero && playerDelta != Vector2.Zero) {
                        float targetSpeed = 0;
                        // Target speed is 400 beyond 48 pixels, 300 beyond 32, and 200 closer in,
                        // so the item slows as it arrives.
                        if (playerDelta.LengthSquared() > 48 * 48) {
                            targetSpeed = 400f;
                        } else if (playerDelta.LengthSquared() > 32 * 32) {
                            targetSpeed = 300f;
                        } else {
                            targetSpeed = PICKUP_FALL_SPEED;
                        }
                        // The blend factor is 30 times deltaTime, about 0.5 at 60 frames per
                        // second, so the heading turns quickly toward the player.
                        pos = Vector2.Lerp(Vector2.Normalize(pos), Vector2.Normalize(playerDelta), 30 * deltaTime);
                        Vector3 finalSpeed = Vector3.Normalize(ParisMath.ToVector3(pos)) * targetSpeed;
                        BodyComponent.Displacement.Speed = finalSpeed;
                        BodyComponent.Displacement.MaxSpeed = finalSpeed;
                    }

                    timeAlive += deltaTime;
                    // Arrival is within 16 pixels, compared as squared lengths (256) to skip the
                    // square root.
                    if (playerDelta.LengthSquared() < 16 * 16 && timeAlive > 0.05f) {
                        fsm.ChangeState((byte)States.Collected);
                    }
                    break;
            }
        }

        /// <summary>
        /// Collected snaps the item above the collector, waits for the white flash, and in
        /// networked play also for the update to go out before it moves to Dead.
        /// </summary>
        public virtual void StateCollected(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Init:
                    BodyComponent.CollideWith = CollisionMask.None;
                    BodyComponent.CollideWithTiles = 0;
                    BodyComponent.Displacement.Enabled = false;
                    BodyComponent.Displacement.Acceleration = Vector3.Zero;
                    BodyComponent.Displacement.Speed = Vector3.Zero;
                    BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
                    // Needs a non-null targetPlayer; every transition into this state in this
                    // class happens only after a collector is set.
                    Position = targetPlayer.Position - (Vector3.UnitY * 16f);
                    whiteFlashTimer = COLLECTED_ANIMATION_FLASH_TIME;
                    break;
                case FSM.StateStep.Running:
                    // The flash lasts COLLECTED_ANIMATION_FLASH_TIME (0.08 s); after that the body
                    // and sprite are turned off.
                    if (whiteFlashTimer <= 0) {
                        BodyComponent.Enabled = false;
                        Animator.Visible = false;
                        // With a pending network update and other peers present, the state stays
                        // here until WritePacket clears updateNetwork.
                        bool spawnNow = !updateNetwork || !((NetworkManagerBase)NetworkManagerBase.Singleton).ImNotAlone;
                        if (spawnNow) {
                            if (itemInfo != null && itemInfo.QuickCollect) {
                                Animator.Visible = false;
                                GameFX.Spawn(GameFX.Types.Sparkling, targetPlayer.Position + new Vector3(ParisMath.GetRandom(-20, 20), ParisMath.GetRandom(-12, 12) - 16, 0));
                            }
                            updateNetwork = false;
                            // SetState is used here; StateDead's Init then sends the Pickup
                            // message.
                            fsm.SetState((byte)States.Dead);
                        }
                    }
                    break;
                // The body is turned off on exit as well, which covers a state change before the
                // flash ended.
                case FSM.StateStep.Exit:
                    BodyComponent.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Deactivates the object; it is called for both collected and expired items.
        /// </summary>
        public void RemoveTreasure()
        {
            Active = false;
        }

        /// <summary>
        /// Dead only finishes the collection on entry, broadcasting to the collector if there is
        /// one, and then deactivates.
        /// </summary>
        public virtual void StateDead(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Init:
                    CompleteCollecting(false);
                    break;
            }
        }
        #endregion

        
    }
}
