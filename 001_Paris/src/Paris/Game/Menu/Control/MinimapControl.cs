/*
 * Draws the single-player dungeon minimap as a menu widget. Each frame it places the room grid on
 * screen relative to the control's position, then draws cell icons, marker or hero icons, wall and
 * door icons, and finally one-pixel corners. Each room's discovery state decides what it shows and
 * whether it is faded; the reveal-map cheat or RevealSmallTreasures can override that state. Init
 * must run before Render, because rendering uses the icon sheet and pixel texture it loads. Tick
 * advances a timer that drives the blinking hero marker and the blinking disabled-map icon. When
 * the current mission variant turns the minimap off, a single placeholder cell is drawn instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Game.Data;

namespace Paris.Game.Menu.Control
{
    class MinimapControl : MenuObject
    {
        /// <summary>
        /// Sprite sheet holding the minimap icon animations; loaded in Init and drawn through
        /// DrawIcon.
        /// </summary>
        AnimatedObject2dData iconAnimData;

        /// <summary>
        /// One-pixel texture that MaybeDrawCorner draws at cell corners.
        /// </summary>
        Texture2D pixelTexture;

        /// <summary>
        /// Running sum of Tick deltas, never reset here; each blink check takes it modulo a period,
        /// e.g. 3.7 % 2.5 = 1.2.
        /// </summary>
        float currentRoomBlink = 0;

        /// <summary>
        /// Maps each MinimapIconType, using its integer value as the index, to an animation in the
        /// sheet, so the order here must follow that enum. DrawIcon draws nothing for any value at
        /// or past the end of this table.
        /// </summary>
        private static readonly MinimapAnimList[] ICON_ANIMS = {
            MinimapAnimList.Battle,
            MinimapAnimList.Bigtreasure,
            MinimapAnimList.Boss,
            MinimapAnimList.Bosstreasure,
            MinimapAnimList.Doorh,
            MinimapAnimList.Doorhlocked,
            MinimapAnimList.Wallh,
            MinimapAnimList.Doorv,
            MinimapAnimList.Doorvlocked,
            MinimapAnimList.Wallv,
            MinimapAnimList.Devildeal,
            MinimapAnimList.Errorloading,
            MinimapAnimList.Boss,
            MinimapAnimList.Hero,
            MinimapAnimList.Key,
            MinimapAnimList.Library,
            MinimapAnimList.Room,
            MinimapAnimList.Shop,
            MinimapAnimList.Shrine,
            MinimapAnimList.Start,
            MinimapAnimList.Traversal,
            MinimapAnimList.Smalltreasure,
            MinimapAnimList.Mediumtreasure,
            MinimapAnimList.Helm,
            MinimapAnimList.Unvisitedroom,
            MinimapAnimList.Tipsman,
            MinimapAnimList.Cursedshrine,
            MinimapAnimList.Executioner,
            MinimapAnimList.Gambling,
            MinimapAnimList.Foodshop,
            MinimapAnimList.Subweaponshop,
            MinimapAnimList.Perkcard,
            MinimapAnimList.Secretstash,
            MinimapAnimList.Freefood,
            MinimapAnimList.MapDisabled
        };

        // tint used for cells the player knows exist but hasn't walked into
        private static readonly Color REVEALED_UNVISITED_TINT = Color.FromNonPremultiplied(255, 255, 255, 160);

        /// <summary>
        /// Defaults are a 9 by 5 map, used only for the editor selection box, and 12-pixel cells,
        /// used for all on-screen layout.
        /// </summary>
        public MinimapControl()
        {
            MapSize = new Vector2(9, 5);
            CellSize = new Vector2(12, 12);
        }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance"), Description("Dimensions (in columns/rows) of the minimap")]
        public Vector2 MapSize { get; set; }

        [Category("Instance"), Description("Size of cell on minimap")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Vector2 CellSize { get; set; }

        /// <summary>
        /// When set, the grid's bottom edge is anchored at Position2D instead of its top edge, and
        /// the editor box is moved up by its own height.
        /// </summary>
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Category("Instance"), Description("Align the minimap to the bottom of the screen")]
        public bool AlignBottom { get; set; }

        /// <summary>
        /// Set from code rather than the editor. When true, GetRoomDiscovery treats basic, tough
        /// and cargo treasure rooms as visited.
        /// </summary>
        public bool RevealSmallTreasures { get; set; }

        public override void Init()
        {
            base.Init();

            ContextManager contextManager = ContextManager.Singleton;
            iconAnimData = contextManager.LoadContent<AnimatedObject2dData>("2d\\Animations\\Menu\\HUD\\Minimap\\Minimap");

            // Textures are loaded only when the sheet came back non-null and holds at least one
            // animation.
            if (iconAnimData != null && iconAnimData.AnimationList.Count > 0)
            {
                iconAnimData.LoadTextures(@"2d\Animations\Menu\HUD\Minimap\");
            }

            // Needed by MaybeDrawCorner, which draws this texture once per visible corner.
            this.pixelTexture = ContextManager.Singleton.LoadContent<Texture2D>("Global\\pixel");
        }

        /// <summary>
        /// A room counts as locked only when it has a lock direction, has not been visited, and the
        /// room in that direction has a smaller LockDepth. The grid is indexed directly, so a room
        /// is expected at that neighbouring position.
        /// </summary>
        static bool IsLockedRoom(SPGameContext context, Vector2 roomPosition, Room room)
        {
            if (room.LockDirection == PathDirections.None || room.Discovery == DiscoveryState.Visited)
                return false;

            Room roomInLockDirection = context.RoomGrid[roomPosition + room.LockDirection.ToVector2()];
            return roomInLockDirection.LockDepth < room.LockDepth;
        }

        /// <summary>
        /// Basic, tough and cargo treasure rooms are the types that RevealSmallTreasures makes
        /// visible.
        /// </summary>
        bool RoomTypeHasSmallTreasure(LevelType type)
        {
            switch (type)
            {
                case LevelType.TreasureBasic: return true;
                case LevelType.TreasureTough: return true;
                case LevelType.Cargo: return true;
            }
            return false;
        }

        /// <summary>
        /// Computes the state used for drawing and leaves room.Discovery unchanged. The cheat makes
        /// every room Visited, RevealSmallTreasures lifts small-treasure rooms to Visited, and
        /// otherwise the stored state is returned.
        /// </summary>
        DiscoveryState GetRoomDiscovery(SPGameContext context, Room room)
        {
            if (context.RevealMapCheat)
                return DiscoveryState.Visited;

            if (RevealSmallTreasures)
            {
                if (RoomTypeHasSmallTreasure(room.Type))
                {
                    if (room.Discovery != DiscoveryState.Visited)
                        return DiscoveryState.Visited;
                }
            }

            return room.Discovery;
        }

        /// <summary>
        /// Base cell tile: nothing for hidden rooms, the plain room tile for visited or revealed
        /// rooms, and the unvisited tile for UnknownUnvisited rooms. A room with no Level, or any
        /// other state, gets the error icon.
        /// </summary>
        MinimapIconType GetCellIcon(SPGameContext context, Room room)
        {
            if (room.Level != null)
            {
                DiscoveryState discovery = GetRoomDiscovery(context, room);

                switch (discovery)
                {
                    // Count is used as the no-icon value.
                    case DiscoveryState.Hidden: return MinimapIconType.Count;
                    case DiscoveryState.Visited:
                    case DiscoveryState.RevealedUnvisited: return MinimapIconType.Room;
                    case DiscoveryState.UnknownUnvisited: return MinimapIconType.UnvisitedRoom;
                }
            }

            return MinimapIconType.ErrorLoading;
        }

        /// <summary>
        /// A door is shown only toward an existing neighbour that is not hidden after overrides; it
        /// is the locked variant when that side is the room's LockDirection. Directions whose
        /// GetX() is 0 use the V variants and the others use the H ones. A missing or hidden
        /// neighbour gives a plain wall.
        /// </summary>
        MinimapIconType GetWallIcon(SPGameContext context, Room room, Room neighbour, PathDirections direction)
        {
            if (neighbour != null && GetRoomDiscovery(context, neighbour) != DiscoveryState.Hidden)
            {
                if (direction == room.LockDirection)
                    return direction.GetX() == 0 ? MinimapIconType.DoorVLocked : MinimapIconType.DoorHLocked;
                else
                    return direction.GetX() == 0 ? MinimapIconType.DoorV : MinimapIconType.DoorH;
            }
            else
            {
                return direction.GetX() == 0 ? MinimapIconType.WallV : MinimapIconType.WallH;
            }
        }

        /// <summary>
        /// Picks the room-type marker drawn over the cell tile, with Count meaning no marker. Only
        /// rooms that are visited or revealed after overrides can get one, and each listed room
        /// type maps to a fixed icon.
        /// </summary>
        MinimapIconType GetMarkerIcon(SPGameContext context, Room room)
        {
            if (room.Level != null)
            {
                DiscoveryState discovery = GetRoomDiscovery(context, room);

                switch (discovery)
                {
                    case DiscoveryState.Hidden: return MinimapIconType.Count;
                    case DiscoveryState.Visited:
                    case DiscoveryState.RevealedUnvisited:
                        switch (room.Type)
                        {
                            case LevelType.Start: return MinimapIconType.Start;
                            // The exit room shows the boss-treasure icon when the current mission
                            // has a bounty; otherwise it shows the big-treasure icon.
                            case LevelType.End:
                                {
                                    var mission = GameInfo.Singleton.CurrentMission;
                                    if (mission != null && GameInfo.Singleton.GetBountyForMission(mission.Info.Type) != BountyTypes.None)
                                        return MinimapIconType.BossTreasure;
                                    return MinimapIconType.BigTreasure;
                                }
                            case LevelType.GhostEnd: return MinimapIconType.BigTreasure;
                            case LevelType.Hardcore: return MinimapIconType.Hardcore;
                            case LevelType.GhostHardcore: return MinimapIconType.Hardcore;
                            case LevelType.Shop: return MinimapIconType.Shop;
                            case LevelType.ShopRelic: return MinimapIconType.Shop;
                            case LevelType.ShopHeal: return MinimapIconType.FoodShop;
                            case LevelType.ShopPerk: return MinimapIconType.PerkCard;
                            case LevelType.ShopMini: return MinimapIconType.Shop;
                            case LevelType.ShopWeapon: return MinimapIconType.SubweaponShop;
                            case LevelType.Shrine: return MinimapIconType.Shrine;
                            case LevelType.CursedShrine: return MinimapIconType.CursedShrine;
                            case LevelType.Library: return MinimapIconType.Library;
                            case LevelType.Boss: return MinimapIconType.Boss;
                            case LevelType.LastBoss: return MinimapIconType.Boss;
                            case LevelType.Devil: return MinimapIconType.DevilDeal;
                            case LevelType.Gambling: return MinimapIconType.Gambling;
                            case LevelType.Executioner: return MinimapIconType.Executioner;
                            case LevelType.Tip: return MinimapIconType.Tipsman;
                            case LevelType.SecretStash: return MinimapIconType.SecretStash;
                            case LevelType.TreasureBasic: return MinimapIconType.MediumTreasure;
                            case LevelType.TreasureTough: return MinimapIconType.MediumTreasure;
                            case LevelType.Cargo: return MinimapIconType.SmallTreasure;
                            case LevelType.FreeFood: return MinimapIconType.FreeFood;
                            case LevelType.Challenge: return MinimapIconType.MediumTreasure;
                            // Types not listed above get no marker. Under the reveal-map cheat,
                            // battle, traversal and helm rooms get their own icons instead.
                            default:
                                {
                                    // debug icons, only with the reveal map cheat
                                    if (context.RevealMapCheat)
                                    {
                                        switch (room.Type)
                                        {
                                            case LevelType.Battle: return MinimapIconType.Battle;
                                            case LevelType.Traversal: return MinimapIconType.Traversal;
                                            case LevelType.GhostTraversal: return MinimapIconType.Traversal;
                                            case LevelType.TreasureBasic: return MinimapIconType.MediumTreasure;
                                            case LevelType.TreasureTough: return MinimapIconType.MediumTreasure;
                                            case LevelType.Cargo: return MinimapIconType.SmallTreasure;
                                            case LevelType.Helm: return MinimapIconType.Helm;
                                        }
                                    }

                                    return MinimapIconType.Count;
                                }
                        }
                    // Rooms that are known but unvisited show only their base tile, with no type
                    // marker.
                    case DiscoveryState.UnknownUnvisited: return MinimapIconType.Count;
                }
            }

            return MinimapIconType.Count;
        }

        /// <summary>
        /// Adds the frame's delta to the blink timer after the base tick.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            currentRoomBlink += deltaTime;
        }

        /// <summary>
        /// Draws frame 0 of the icon's animation at position with the given tint. Values at or past
        /// the table length are skipped.
        /// </summary>
        void DrawIcon(Renderer renderer, Vector2 position, MinimapIconType icon, Color tint)
        {
            if ((int)icon >= ICON_ANIMS.Length)
            {
                return;
            }

            iconAnimData.Render(position, (int)ICON_ANIMS[(int)icon], 0, 0,
                        false, false, 0f, 0f, 1f, tint, null);
        }

        /// <summary>
        /// Placeholder for missions with no minimap: a pink-outlined cell one cell-width left of
        /// Position2D, a room tile inside it, and a blinking disabled icon.
        /// </summary>
        public void RenderDisabledMap()
        {
            Renderer renderer = Renderer.Singleton;
            // Integer halves of the cell size, e.g. 6 by 6 for 12-pixel cells, give the cell
            // centre.
            Vector2 halfCell = new Vector2((int)CellSize.X / 2, (int)CellSize.Y / 2);

            Vector2 roomOrigin = base.Position2D + new Vector2(-1, 0) * CellSize;
            Vector2 roomOriginCentered = roomOrigin + halfCell;

            // The box is CellSize plus one pixel each way, so 13 by 13 for the default 12-pixel
            // cells.
            renderer.DrawBox(new Rectangle((int)roomOrigin.X, (int)roomOrigin.Y, (int)CellSize.X + 1, (int)CellSize.Y + 1), FlinthookColors.Pink);
            DrawIcon(renderer, roomOrigin, MinimapIconType.Room, Color.White);

            // frame size used to center the map disabled icon in the box
            Rectangle cellBorderSize = iconAnimData.AnimationList[34].frame[0].rect;

            // Visible for 2 of every 2.5 time units. At a timer of 4.6, 4.6 % 2.5 = 2.1, so the
            // icon is hidden for that frame.
            if (currentRoomBlink % 2.5f < 2f)
            {
                // Moves the icon up and left from the cell centre by the frame's width and height,
                // then back by 1 and 2 pixels.
                DrawIcon(renderer, roomOriginCentered + new Vector2(-cellBorderSize.Width + 1, -cellBorderSize.Height + 2), MinimapIconType.MapDisabled, Color.White);
            }
        }

        public override void Render()
        {
            base.Render();

            Rectangle rect;
            // In the editor only the selection box is drawn, and nothing from the game context is
            // read.
            if (ContextManager.Singleton.EditorMode)
            {
                rect = GetSelectionZone();
                Renderer.Singleton.DrawBox(rect, Color.DarkSlateBlue, 0);
                return;
            }

            if (!(ContextManager.Singleton.CurrentContext is SPGameContext))
                return;

            // Missions whose variant sets NoMinimap get the placeholder, unless the cheat manager
            // has the reveal-map cheat active.
            if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.VariantStats.NoMinimap != 0 && !CheatManager.Singleton.IsActive(GameCheats.RevealMap))
            {
                RenderDisabledMap();
                return;
            }

            SPGameContext context = (SPGameContext)ContextManager.Singleton.CurrentContext;
            var roomGrid = context.RoomGrid;

            Renderer renderer = Renderer.Singleton;

            Vector2 halfCell = new Vector2((int)CellSize.X / 2, (int)CellSize.Y / 2);

            // Cell icons

            // Calculate the origin, that is the top left corner
            Rectangle aabb = context.ComputeWorldBounds(!context.RevealMapCheat, RevealSmallTreasures);
            // Anchors the grid's right edge, and its top or bottom edge, at Position2D. With
            // aabb.Right = 3 and 12-pixel cells, origin.X is Position2D.X - 36, so column 2 covers
            // the 12 pixels just left of Position2D.
            Vector2 origin = base.Position2D + -new Vector2(aabb.Right, AlignBottom ? aabb.Bottom : aabb.Top) * CellSize;
            // Flooring the origin keeps cell positions on whole pixels when grid keys and cell
            // sizes are whole numbers.
            origin = ParisMath.Floor(origin);
            foreach (KeyValuePair<Vector2, Room> kv in roomGrid)
            {
                Vector2 gridPosition = kv.Key;
                Room room = kv.Value;

                Vector2 position = origin + (gridPosition * CellSize);

                // Cell Type icon
                MinimapIconType icon = GetCellIcon(context, room);
                MinimapIconType markerIcon = GetMarkerIcon(context, room);
                DiscoveryState discovery = GetRoomDiscovery(context, room);
                // Rooms that are revealed but not visited are drawn with the translucent tint.
                DrawIcon(renderer, position, icon, discovery == DiscoveryState.RevealedUnvisited ? REVEALED_UNVISITED_TINT : Color.White);

                // Nonzero only for the active room, where the period is one time unit.
                float iconBlinkPeriod = 0f;
                // Key
                MinimapIconType markerIconOverride = MinimapIconType.Count;

                // A key marker replaces the room-type marker only in visited rooms holding a key
                // that has spawned, or in any key room under the cheat.
                if (discovery == DiscoveryState.Visited)
                {
                    if (room.HasKey)
                    {
                        if (room.SpawnedKey || context.RevealMapCheat)
                            markerIconOverride = MinimapIconType.Key;
                    }
                }

                float blinkEnableProbability = 0.0f;
                float blinkDisableProbability = 0.5f;

                if (gridPosition == context.ActiveRoomPosition)
                {
                    iconBlinkPeriod += 1;
                }

                // Non-active rooms get 999, so isVisibleTurn is false for them. For the active
                // room, a timer of 7.3 gives 0.3, inside [0, 0.5), so the hero shows; at 7.8 it
                // gives 0.8 and the room's marker shows instead.
                var blinkTime = iconBlinkPeriod != 0 ? (currentRoomBlink % iconBlinkPeriod) : 999;
                bool isVisibleTurn = blinkTime >= blinkEnableProbability && blinkTime < blinkDisableProbability;

                // Priority is the blinking hero, then the key, then the room-type marker, so
                // exactly one of them is drawn per cell.
                if (gridPosition == context.ActiveRoomPosition && isVisibleTurn)
                    DrawIcon(renderer, position, MinimapIconType.Hero, Color.White);
                else if (markerIconOverride != MinimapIconType.Count)
                    DrawIcon(renderer, position, markerIconOverride, discovery == DiscoveryState.RevealedUnvisited ? REVEALED_UNVISITED_TINT : Color.White);
                else
                    DrawIcon(renderer, position, markerIcon, discovery == DiscoveryState.RevealedUnvisited ? REVEALED_UNVISITED_TINT : Color.White);
            }

            // LastMinimapRenderPass persists on rooms between frames. It is cleared here before
            // the passes below use it to mark rooms that have already drawn shared edges and
            // corners.
            foreach (var room in roomGrid.Values)
                room.LastMinimapRenderPass = 0;
                
            // First pass: wall icons
            foreach (KeyValuePair<Vector2, Room> kv in roomGrid)
            {
                Vector2 gridPosition = kv.Key;
                Room room = kv.Value;
                
                Vector2 position = origin + (gridPosition * CellSize);
                DiscoveryState discovery = GetRoomDiscovery(context, room);

                if (discovery == DiscoveryState.Hidden)
                    continue;

                // Marks this room so that rooms processed later skip the edge they share with it.
                room.LastMinimapRenderPass = 1;

                DirectionFlags directions = room.Directions;
                // Walks every direction value from Right up to Count, testing the matching bit in
                // the room's direction flags.
                for (PathDirections direction = PathDirections.Right; direction < PathDirections.Count; direction++)
                {
                    // The wall is faded only when this room is revealed-unvisited and the
                    // connected neighbour's stored state is not Visited.
                    DiscoveryState wallDiscovery = discovery;

                    Room neighbour = null;
                    // Only connected sides look up a neighbour. An unconnected side keeps
                    // neighbour null, so GetWallIcon returns a wall.
                    if (((int)directions & (1 << (int)direction)) != 0)
                    {
                        if (roomGrid.TryGetValue(gridPosition + direction.ToVector2(), out neighbour))
                        {
                            if (neighbour.Discovery == DiscoveryState.Visited)
                            {
                                wallDiscovery = DiscoveryState.Visited;
                            }

                            // A neighbour processed earlier in this pass has already handled this
                            // shared edge, so it is skipped.
                            if (neighbour.LastMinimapRenderPass == 1)
                                continue;
                        }
                    }

                    MinimapIconType icon = GetWallIcon(context, room, neighbour, direction);
                    Color modColor = wallDiscovery == DiscoveryState.RevealedUnvisited ? REVEALED_UNVISITED_TINT : Color.White;

                    // Up and Left sides draw at the cell's top-left, Down one cell lower, and
                    // Right one cell further right, so a shared edge lands on the same pixels from
                    // either room.
                    switch (direction)
                    {
                        case PathDirections.Up: DrawIcon(renderer, new Vector2((int)position.X, (int)position.Y), icon, modColor); break;
                        case PathDirections.Down: DrawIcon(renderer, new Vector2((int)position.X, (int)position.Y + (int)CellSize.Y), icon, modColor); break;
                        case PathDirections.Left: DrawIcon(renderer, new Vector2((int)position.X, (int)(position.Y)), icon, modColor); break;
                        case PathDirections.Right: DrawIcon(renderer, new Vector2((int)position.X + (int)CellSize.X, (int)(position.Y)), icon, modColor); break;
                    }
                }
            }
            
            // Second pass: corners icons
            foreach (KeyValuePair<Vector2, Room> kv in roomGrid)
            {
                Vector2 gridPosition = kv.Key;
                Room room = kv.Value;

                Vector2 position = origin + (gridPosition * CellSize);
                DiscoveryState discovery = GetRoomDiscovery(context, room);

                if (discovery == DiscoveryState.Hidden)
                    continue;

                // The room is marked before its corner checks, so later rooms skip the corners
                // they share with it.
                room.LastMinimapRenderPass = 2;

                // For each corner, the two edge neighbours and the diagonal neighbour touching it
                // are looked up; missing ones stay null.
                Room left, right, up, down, upLeft, upRight, downLeft, downRight;
                roomGrid.TryGetValue(gridPosition + new Vector2(-1, 0), out left); // left
                roomGrid.TryGetValue(gridPosition + new Vector2(1, 0), out right); // right
                roomGrid.TryGetValue(gridPosition + new Vector2(0, -1), out up); // up
                roomGrid.TryGetValue(gridPosition + new Vector2(0, 1), out down); // down

                roomGrid.TryGetValue(gridPosition + new Vector2(-1, -1), out upLeft); // up left
                roomGrid.TryGetValue(gridPosition + new Vector2(1, -1), out upRight); // up right
                roomGrid.TryGetValue(gridPosition + new Vector2(-1, 1), out downLeft); // down left
                roomGrid.TryGetValue(gridPosition + new Vector2(1, 1), out downRight); // down right

                MaybeDrawCorner(new Vector2((int)position.X, (int)position.Y), discovery, room, left, up, upLeft);// top left
                MaybeDrawCorner(new Vector2((int)position.X + (int)CellSize.X, (int)position.Y), discovery, room, right, up, upRight); // top right
                MaybeDrawCorner(new Vector2((int)position.X, (int)position.Y + (int)CellSize.Y), discovery, room, left, down, downLeft); // bottom left
                MaybeDrawCorner(new Vector2((int)position.X + (int)CellSize.X, (int)position.Y + (int)CellSize.Y), discovery, room, right, down, downRight); // bottom right
            }
        }

        /// <summary>
        /// Draws one pink pixel at a cell corner unless one of the other three rooms around that
        /// corner has already drawn it in the corner pass.
        /// </summary>
        public void MaybeDrawCorner(Vector2 pos, DiscoveryState discovery, Room room, Room a, Room b, Room c)
        {
            if (a != null && a.LastMinimapRenderPass == 2)
                return;

            if (b != null && b.LastMinimapRenderPass == 2)
                return;

            if (c != null && c.LastMinimapRenderPass == 2)
                return;

            DiscoveryState discoveryState = discovery;
            // As with walls, a corner is faded only when this room is revealed-unvisited and none
            // of the three neighbours has a stored Visited state.
            if ((a != null && a.Discovery == DiscoveryState.Visited) ||
                (b != null && b.Discovery == DiscoveryState.Visited) ||
                (c != null && c.Discovery == DiscoveryState.Visited))
            {
                discoveryState = DiscoveryState.Visited;
            }

            // A faded corner keeps the pink colour but takes the alpha of REVEALED_UNVISITED_TINT.
            var tintToUse = discoveryState == DiscoveryState.RevealedUnvisited ? Color.FromNonPremultiplied(FlinthookColors.Pink.R, FlinthookColors.Pink.G, FlinthookColors.Pink.B, REVEALED_UNVISITED_TINT.A) : FlinthookColors.Pink;

            Renderer.Singleton.DrawTexture(this.pixelTexture, Vector2.Zero, Vector2.Zero, pos, Vector2.Zero, tintToUse);
        }

        /// <summary>
        /// Editor box extending left from Position2D by CellSize.X times MapSize.X, with a height
        /// of CellSize.X times MapSize.Y; the defaults give 108 by 60.
        /// </summary>
        public override Rectangle GetSelectionZone()
        {
            Rectangle rect = new Rectangle((int)(base.Position2D.X - CellSize.X * MapSize.X), (int)base.Position2D.Y, (int)(CellSize.X * MapSize.X), (int)(CellSize.X * MapSize.Y));

            if (AlignBottom)
                rect.Y -= rect.Height;

            // A box of 2 pixels or less on either side is replaced by a 10 by 10 box.
            if (rect.Width <= 2 || rect.Height <= 2)
            {
                rect.Width = 10;
                rect.Height = 10;
            }

            return rect;
        }
    }
}
