using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Game.Data;
using Paris.Game.Menu.Control;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Paris.Game.Menu
{
    /// <summary>
    /// A container for the actual title screen as a collection of submenus.
    /// </summary>
    public partial class TitleScreen : MenuBase
    {
        #region Constants

        // ---------- STATIC DATA ---------- //

        #region Menu Buttons

        /// <summary>
        /// Buttons allowed in Perks selector.
        /// </summary>
        private static readonly MenuButtons[] PERKS_BUTTONS_ORDER = new MenuButtons[] { MenuButtons.MenuActionRB, MenuButtons.MenuActionY, MenuButtons.Cancel, MenuButtons.MenuActionX };

        /// <summary>
        /// Buttons allowed in Results game over.
        /// </summary>
        private static readonly MenuButtons[] RESULTS_GAME_OVER_BUTTONS_ORDER = new MenuButtons[] { MenuButtons.MenuActionY, MenuButtons.MenuActionX, MenuButtons.Confirm, MenuButtons.Cancel };

        #endregion Menu Buttons

        #region Camera Positions

        /// <summary>
        /// Main menu banner here to avoid clipping when animating panning.
        /// </summary>
        private static readonly Vector3 OPTIONS_MENU_BANNER_POS = new Vector3(0f, -29f, 0f);
        
        #endregion // Camera Positions

        #region Credits

        /// <summary>
        /// Total scrolling speed of the credits.
        /// </summary>
        public static readonly float CREDITS_SCROLLING_SPEED = -20f;

        /// <summary>
        /// Where the credits start from.
        /// </summary>
        private static readonly Vector2 CREDITS_START_POSITION = new Vector2(98f, 240f);
        /// <summary>
        /// Added to the credits start position to place a second column; 98 + 296 puts its left
        /// edge at x = 394, with the same y.
        /// </summary>
        public static readonly Vector2 CREDITS_RIGHT_OFFSET = new Vector2(296f, 0f);

        #endregion // Credits

        #region Departure Intro Scene

        /// <summary>
        /// Medium ship position in the Departure Intro Scene.
        /// </summary>
        private static readonly Vector2 DEPARTURE_INTRO_MEDIUM_SHIP_POSITION = new Vector2(Constants.GAME_SCREENSIZE.X / 2f, Constants.GAME_SCREENSIZE.Y / 2f);

        #endregion Departure Intro Scene

        #region Midgame Gwarlock Chase Scene

        /// <summary>
        /// Gwarlock ship position in the Midgame Gwarlock Chase Scene.
        /// </summary>
        private static readonly Vector2 MIDGAME_GWARLOCK_CHASE_GWARLOCK_SHIP_POSITION = new Vector2(Constants.GAME_SCREENSIZE.X / 2f, Constants.GAME_SCREENSIZE.Y / 2f);

        /// <summary>
        /// Medium enemy ship position in the Midgame Gwarlock Chase Scene.
        /// </summary>
        private static readonly Vector2 MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_POSITION = new Vector2(Constants.GAME_SCREENSIZE.X / 2f, Constants.GAME_SCREENSIZE.Y / 2f);

        #endregion Midgame Gwarlock Chase Scene

        #region Lighthouse Intro Scene

        /// <summary>
        /// Lighthouse position in the Lighthouse Intro Scene.
        /// </summary>
        private static readonly Vector2 LIGHTHOUSE_INTRO_POSITION = new Vector2(Constants.GAME_SCREENSIZE.X / 2f, Constants.GAME_SCREENSIZE.Y / 2f);

        #endregion Lighthouse Intro Scene

        #region Armada Intro Scene

        /// <summary>
        /// Shared tint for the armada scene; each ship in ARMADA_ALLY_SHIPS carries its own
        /// DistanceTintOpacity alongside it.
        /// </summary>
        private static readonly Color ARMADA_TINT_COLOR = FlinthookColors.SpaceBackground;
        /// <summary>
        /// All boss and player ships sit on the vertical centre of the screen; the ally boss ends
        /// up at x = 124.
        /// </summary>
        private static readonly Vector3 ARMADA_ALLY_BOSS_SHIP_POSITION = new Vector3(114f + 10f, Constants.GAME_SCREENSIZE.Y / 2f, 0f);
        private static readonly Vector3 ARMADA_ENEMY_BOSS_SHIP_POSITION = new Vector3(342f, Constants.GAME_SCREENSIZE.Y / 2f, 0f);
        /// <summary>
        /// The player ship sits at x = 228, between the ally boss (124) and the enemy boss (342).
        /// </summary>
        private static readonly Vector3 ARMADA_PLAYER_SHIP_POSITION = new Vector3(218f + 10f, Constants.GAME_SCREENSIZE.Y / 2f, 0f);
        /// <summary>
        /// Same x as ARMADA_PLAYER_SHIP_POSITION, but 24 units higher for the final boss variant.
        /// </summary>
        private static readonly Vector3 ARMADA_PLAYER_SHIP_POSITION_FINAL_BOSS = new Vector3(218f + 10f, Constants.GAME_SCREENSIZE.Y / 2f - 24f, 0f);

        /// <summary>
        /// Background allies in three opacity tiers (0.8, 0.5, 0). Teams cycle BountyA, BountyB,
        /// BountyC, and each animation matches its team's destination.
        /// </summary>
        private static readonly ArmadaShipInfo[] ARMADA_ALLY_SHIPS = new ArmadaShipInfo[]
        {
            new ArmadaShipInfo() { Position = new Vector3(79f, 83f, 0f), DistanceTintOpacity = 0.8f, Team = BountyTypes.BountyA, Anim = EnemyshipAnimList.DestinationBasicMedium },
            new ArmadaShipInfo() { Position = new Vector3(5f, 222f, 0f), DistanceTintOpacity = 0.8f, Team = BountyTypes.BountyB, Anim = EnemyshipAnimList.DestinationMinesMedium },
            new ArmadaShipInfo() { Position = new Vector3(36f, 44f, 0f), DistanceTintOpacity = 0.5f, Team = BountyTypes.BountyC, Anim = EnemyshipAnimList.DestinationCastleMedium },
            new ArmadaShipInfo() { Position = new Vector3(27f, 156f, 0f), DistanceTintOpacity = 0.5f, Team = BountyTypes.BountyA, Anim = EnemyshipAnimList.DestinationBasicLarge },
            new ArmadaShipInfo() { Position = new Vector3(30f, 82f, 0f), DistanceTintOpacity = 0f, Team = BountyTypes.BountyB, Anim = EnemyshipAnimList.DestinationMinesSmall },
            new ArmadaShipInfo() { Position = new Vector3(52f, 185f, 0f), DistanceTintOpacity = 0f, Team = BountyTypes.BountyC, Anim = EnemyshipAnimList.DestinationCastleSmall },
            new ArmadaShipInfo() { Position = new Vector3(115f, 219f, 0f), DistanceTintOpacity = 0f, Team = BountyTypes.BountyA, Anim = EnemyshipAnimList.DestinationBasicSmall },
        };

        #endregion Armada Intro Scene

        #region Menu Container Positions

        /// <summary>
        /// Uppertitle offset from camera position.
        /// </summary>
        private static readonly Vector3 TITLE_GROUP_PRESSSTART_POS = new Vector3(0f, 00, 0f);

        /// <summary>
        /// Uppertitle offset when set to the main menu.
        /// </summary>
        private static readonly Vector3 TITLE_GROUP_MAIN_POS = new Vector3(-84f, 0f, 0f);

        /// <summary>
        /// Bottom border offsets per layout; the collection layout raises the border 62 units and
        /// results raises it 23.
        /// </summary>
        private static readonly Vector3 BOTTOM_BORDER_OFFSET_COLLECTION = new Vector3(0f, -62f, 0f);
        private static readonly Vector3 BOTTOM_BORDER_OFFSET_RESULTS = new Vector3(0f, -23f, 0f);

        /// <summary>
        /// Offset for the banner text items.
        /// </summary>
        private static readonly Vector2 DROP_SHADOW_OFFSET = new Vector2(0, 1f);

        #endregion // Menu Container Positions

        #region Menu Name Items

        /// <summary>
        /// Entries are in the same order as MainMenuItems (Play, Options, Intro, Credits,
        /// QuitGame); reorder both together.
        /// </summary>
        private static readonly LocID[] MENU_NAMES = new LocID[] { LocID.mnuPlay, LocID.mnuOptions, LocID.mnuIntro, LocID.mnuCredits, LocID.mnuExitGame };

        #endregion // Menu Name Items

        #region Hub Menu Items

        /// <summary>
        /// One check per hub entry, in the same order as HUB_ITEM_NAMES and HubItems. A null save is
        /// always locked, unless a cheat unlocks that entry; Play has no cheat.
        /// </summary>
        private static readonly Func<SaveGame, bool>[] HubIsUnlocked = new Func<SaveGame, bool>[]
            {
                save => save != null && save.HubLockState[(int)HubItems.Bounty] != LockState.Unavailable,
                save => CheatManager.Singleton.IsActive(GameCheats.Challenge) ||
                        (save != null && save.HubLockState[(int)HubItems.Challenges] != LockState.Unavailable),
                save => CheatManager.Singleton.IsActive(GameCheats.LoreCheat) ||
                        (save != null && save.HubLockState[(int)HubItems.Lore] != LockState.Unavailable),
                save => CheatManager.Singleton.IsActive(GameCheats.RelicCheat) ||
                        (save != null && save.HubLockState[(int)HubItems.Relic] != LockState.Unavailable),
                save => CheatManager.Singleton.IsActive(GameCheats.BlackMarket) ||
                        (save != null && save.HubLockState[(int)HubItems.BlackMarket] != LockState.Unavailable),
            };

        /// <summary>
        /// Same order as HubIsUnlocked. Play can always unlock, even with a null save. Challenges
        /// need at least 3 ships destroyed. Black market needs BountyA unlocked, no saved run in
        /// progress and at least one coin.
        /// </summary>
        private static readonly Func<SaveGame, bool>[] HubCanBeUnlocked = new Func<SaveGame, bool>[]
            {
                save => true,
                save => save != null && save.ShipsDestroyed > 2,
                save => save != null && save.UnlockedLores > 0,
                save => save != null && save.UnlockedRelics > 0,
                save => save != null && BountyData.IsBountyUnlocked(BountyTypes.BountyA, save) && !save.HasSavedRunProgression && save.BlackMarketCoins > 0
            };

        /// <summary>
        /// Indexed in ChallengeMenuItems order (Daily, Weekly); a null save makes neither
        /// available.
        /// </summary>
        private static readonly Func<SaveGame, bool>[] ChallengeIsAvailable = new Func<SaveGame, bool>[]
            {
                save => save != null && save.IsDailyAvailable,
                save => save != null && save.IsWeeklyAvailable
            };

        /// <summary>
        /// Same order as HubIsUnlocked and HubCanBeUnlocked.
        /// </summary>
        private static readonly LocID[] HUB_ITEM_NAMES = new LocID[] { LocID.mnuPlay, LocID.mnuChallenges, LocID.mnuLore, LocID.mnuRelic, LocID.mnuBlackMarket };

        /// <summary>
        /// Since the indices are swapped for the Picket view offset, have a corresponding array for those.
        /// </summary>
        private static readonly PickCtrlWindowItem[] HUB_ITEM_WINDOW_INFO = new PickCtrlWindowItem[]
            {
                new PickCtrlWindowItem("2d\\Animations\\Menu\\Hub\\Hub", 19, 12, 5),
                new PickCtrlWindowItem("2d\\Animations\\Menu\\Hub\\Hub", 20, 13, 6),
                new PickCtrlWindowItem("2d\\Animations\\Menu\\Hub\\Hub", 23, 16, 9),
                new PickCtrlWindowItem("2d\\Animations\\Menu\\Hub\\Hub", 24, 17, 10),
                new PickCtrlWindowItem("2d\\Animations\\Menu\\Hub\\Hub", 18, 11, 4),
            };

        /// <summary>
        /// Each window item holds small, medium and large animation indices from the hub animation
        /// file.
        /// </summary>
        private static readonly PickCtrlWindowItem HUB_CONTINUE_ITEM = new PickCtrlWindowItem("2d\\Animations\\Menu\\Hub\\Hub", 21, 14, 7);
        /// <summary>
        /// Window used in place of a hub entry that is still locked.
        /// </summary>
        private static readonly PickCtrlWindowItem HUB_LOCKED_ITEM = new PickCtrlWindowItem("2d\\Animations\\Menu\\Hub\\Hub", 27, 26, 25);

        /// <summary>
        /// Daily then Weekly, matching ChallengeMenuItems and CHALLENGE_ITEMS_WINDOWS.
        /// </summary>
        private static readonly LocID[] CHALLENGE_ITEM_NAMES = new LocID[] { LocID.mnuDaily, LocID.mnuWeekly };

        private static readonly PickCtrlWindowItem[] CHALLENGE_ITEMS_WINDOWS = new PickCtrlWindowItem[]
            {
                new PickCtrlWindowItem("2d\\Animations\\Menu\\Challenges\\Challenges", 13, 9, 5),
                new PickCtrlWindowItem("2d\\Animations\\Menu\\Challenges\\Challenges", 15, 11, 7),
            };
        #endregion Hub Menu Items

        #region Title State Stuff

        /// <summary>
        /// List of animations to load in anticipation for screen transitions.
        /// </summary>
        private static readonly string[] ANIMATION_PRELOAD_LIST = new string[5]
        {
            "2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen",
            "2d\\Animations\\Menu\\BountyScreen\\Bountyscreen",
            "2d\\Animations\\GameObjects\\Pickups\\Pickups",
            "2d\\Animations\\GameObjects\\Pickups\\Framing\\Framing",
            "2d\\Animations\\GameObjects\\Pickups\\ShrineGems\\Shrinegems",
        };

        /// <summary>
        /// List of textures to load in anticipation for screen transitions.
        /// </summary>
        private static readonly string[] TEXTURE_PRELOAD_LIST = new string[5]
        {
            "Menu\\Menus_Window_Small_Unknown", "Menu\\Menus_Window_Medium_Unknown", "Menu\\Menus_Window_Big_Unknown", "Menu\\Menus_Card_Small_Unknown", "Menu\\Menus_Card_Big_Unknown"
        };

        #endregion Title State Stuff

        #region State Layouts

        /// <summary>
        /// One entry per TitleScreenStates value, in enum order. The explicit Count size makes a
        /// missing or extra entry a compile error, so adding a state also needs entries here, in
        /// STATE_PORTRAITS_ANIMS and in STATE_LAYOUTS. These are lambdas, so GameInfo is read at
        /// call time, not at type load. Null means the state has no portrait.
        /// </summary>
        private static readonly Func<string>[] STATE_PORTRAITS = new Func<string>[(int)TitleScreenStates.Count] {
            () => null,         // Intro
            () => null,         // PressStart
            () => null,         // Transition
            () => null,         // MainMenu
            () => null,         // SelectSlot
            () => !GameInfo.Singleton.IsDailyWeekly ? "2d\\Animations\\Menu\\DestinationScreen\\Destinationscreen" : "2d\\Animations\\Menu\\Challenges\\Challenges",    // Destination
            () => "2d\\Animations\\Menu\\LoreScreen\\Lorescreen",                  // Lore
            () => "2d\\Animations\\Menu\\LoreScreen\\Lorescreen",                  // Relic
            () => "2d\\Animations\\Menu\\BountyScreen\\Bountyscreen",              // Bounty
            () => "2d\\Animations\\Menu\\PerkScreen\\Perkscreen",                  // Perks
            () => "2d\\Animations\\Menu\\Blackmarket\\Blackmarket",                // Rewards
            () => null,         // Hub
            () => "2d\\Animations\\Menu\\ResultScreen\\Resultscreen",              // Results
            () => null,         // Getaway
            () => "2d\\Animations\\Menu\\Challenges\\Challenges",  // Challenges
            () => null,         // Options
            () => null,         // Credits
            () => "2d\\Animations\\Menu\\Challenges\\Challenges",    // Leaderboards
            () => null, // DepartureIntro
            () => null, // LighthouseIntro
            () => null, // ArmadaIntro
            () => null, // MidGameGwarlockChaseScene
        };

        /// <summary>
        /// Portrait animation index per state, in the same order as STATE_PORTRAITS. Destination
        /// picks 1 for Daily, 3 for Weekly and 0 for anything else. Rewards switches to 1 only on
        /// game over.
        /// </summary>
        private static readonly Func<int>[] STATE_PORTRAITS_ANIMS = new Func<int>[(int)TitleScreenStates.Count] {
            () => 0,    // Intro
            () => 0,    // PressStart
            () => 0,    // Transition
            () => 0,    // MainMenu
            () => 0,    // SelectSlot
            () => GameInfo.Singleton.BountyType == BountyTypes.Daily ? 1 : GameInfo.Singleton.BountyType == BountyTypes.Weekly ? 3 : 0,    // Destination
            () => 0,    // Lore
            () => 0,    // Relic
            () => 0,    // Bounty
            () => 0,    // Perks
            () => GameInfo.Singleton.Condition != GameInfo.GameCondition.GameOver ? 0 : 1,    // Rewards
            () => 0,    // Hub
            () => 0,    // Results
            () => 0,    // Getaway
            () => 0,    // Challenges
            () => 0,    // Options
            () => 0,    // Credits
            () => 2,    // Leaderboards
            () => 0, // Departure Intro
            () => 0, // Lighthouse Intro
            () => 0, // Armada Intro
            () => 0, // MidGameGwarlockChaseScene
        };
        
        // [TitleScreenStates]
        private static readonly TitleMenuLayoutType[] STATE_LAYOUTS = new TitleMenuLayoutType[(int)TitleScreenStates.Count] {
            TitleMenuLayoutType.PressStart,     // TitleScreenStates.Intro,
            TitleMenuLayoutType.PressStart,     // TitleScreenStates.PressStart,
            TitleMenuLayoutType.Count,          // TitleScreenStates.Transition,
            TitleMenuLayoutType.MainMenu,       // TitleScreenStates.MainMenu,
            TitleMenuLayoutType.MainMenu,       // TitleScreenStates.SelectSlot,
            TitleMenuLayoutType.InnerMenu,      // TitleScreenStates.Destination,
            TitleMenuLayoutType.CollectionMenu, // TitleScreenStates.Lore,
            TitleMenuLayoutType.CollectionMenu, // TitleScreenStates.Relic,
            TitleMenuLayoutType.InnerMenu,      // TitleScreenStates.Bounty,
            TitleMenuLayoutType.InnerMenu,      // TitleScreenStates.Perks,
            TitleMenuLayoutType.InnerMenu,      // TitleScreenStates.Rewards,
            TitleMenuLayoutType.HubMenu,        // TitleScreenStates.Hub,
            TitleMenuLayoutType.ResultsMenu,    // TitleScreenStates.Results,
            TitleMenuLayoutType.Count,          // TitleScreenStates.Getaway,
            TitleMenuLayoutType.InnerMenu,      // TitleScreenStates.Challenges,
            TitleMenuLayoutType.OptionsMenu,    // TitleScreenStates.Options,
            TitleMenuLayoutType.Credits,        // TitleScreenStates.Credits,
            TitleMenuLayoutType.InnerMenu,      // TitleScreenStates.Leaderboards,
            TitleMenuLayoutType.Count,          // TitleScreenStates.DepartureIntro,
            TitleMenuLayoutType.Count,          // TitleScreenStates.LighthouseIntro,
            TitleMenuLayoutType.Count,          // TitleScreenStates.ArmadaIntro,
            TitleMenuLayoutType.Count,          // TitleScreenStates.MidGameGwarlockChaseScene,
        };

        #endregion State Layouts

        #region Version Info

        /// <summary>
        /// Read once, when the type is initialized, from the executing assembly's version.
        /// </summary>
        private static readonly string VERSION_TEXT = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        private static readonly string COPYRIGHT_TEXT = "©2017 Example Studio Inc.";

        #endregion Version Info

        #endregion Constants

        #region Enums

        /// <summary>
        /// Non-transient stating.
        /// </summary>
        private enum TitleScreenStates
        {
            Intro,          // Title Movie at the beginning; can skip with anything
            PressStart,     // Main title screen to Start the game; the only menu that accepts Mouse input!!!
            Transition,     // Player pressed start; loading information about player profile and options; in case of profile file corruption - go to Title_Anim_Intro
            MainMenu,       // Main menu Screen, user can navigate in a circular fashion, confirm & Cancel to go to sub screens
            SelectSlot,     // Selector for the save slots
            Destination,    // Destination screen, confirms to game mode
            Lore,           // Lore designation
            Relic,          // Relic Screen; where the player selects relics
            Bounty,         // Bounty Screen; where player selects bounty
            Perks,          // Perk Screen; where the player selects their starting perk(s)
            Rewards,        // Rewards Screen; where the player selects which powerup to choose from the boss
            Hub,            // Hub Screen; where the various options are displayed
            Results,        // Results after completing a run; a simple window with collected loot and rewards info on it
            Getaway,        // Getway scene; preview of the stage
            Challenges,     // Weekly/Daily challenge; where the player selects a instant challenge
            Options,        // Options screen; allows for audio, controls, and other options
            Credits,        // Credits; plays credits
            Leaderboards,   // Displays leaderboard data for the Active daily and weekly challenges

            /// <summary>
            /// Cutscene states; they have no portrait and use Count as their layout.
            /// </summary>
            DepartureIntro,
            LighthouseIntro,
            ArmadaIntro,
            MidGameGwarlockChaseScene,

            /// <summary>
            /// Sizes the per-state tables, so it must stay last.
            /// </summary>
            Count
        }

        private enum BountyDisplay { BountyDescription, Score, BestTime, Count };

        private enum FocusState { SelectItem, Explosion, Done };

        /// <summary>
        /// The set of item indices in the main menu.
        /// </summary>
        private enum MainMenuItems
        {
            Play,
            Options,
            Intro,
            Credits,
            QuitGame,
            Count
        }
        private enum ResultStates { Start, Treasure, Finish };

        private enum ChallengeMenuItems { Daily, Weekly, Count };

        private enum LeaderboardStates { Idle, WaitForLeaderboard }
        /// <summary>
        /// Static, so once set it stays set for every TitleScreen instance for the rest of the
        /// process.
        /// </summary>
        private static bool showedCloudWarning = false;

        private enum LeaderboardTypes { Bounties, Challenges }

        /// <summary>
        /// The set of menu layouts per menu state; can be one to many.
        /// </summary>
        private enum TitleMenuLayoutType
        {
            PressStart,
            MainMenu,
            HubMenu,
            InnerMenu,
            CollectionMenu,
            ResultsMenu,
            OptionsMenu,
            Credits, 
            /// <summary>
            /// Also used in STATE_LAYOUTS to mean a state shows no menu layout (Transition, Getaway
            /// and the cutscenes).
            /// </summary>
            Count
        }

        #endregion // Enums

        #region Structs

        /// <summary>
        /// Reference type, so entries in ARMADA_ALLY_SHIPS are shared and any change to a field
        /// affects every user of the array.
        /// </summary>
        private class ArmadaShipInfo
        {
            public Vector3 Position;
            public float DistanceTintOpacity;
            public BountyTypes Team;
            public EnemyshipAnimList Anim;
        }

        /// <summary>
        /// BountyIndex -1 means no focus. default(BountyFocus) has index 0, which counts as valid,
        /// so call Reset to get an empty focus.
        /// </summary>
        private struct BountyFocus
        {
            public bool IsValid { get { return this.BountyIndex != -1; } }
            public bool IsHardcoreUnlock;
            public int BountyIndex;
            public BountyFocus(bool isHardcore, int focus)
            {
                IsHardcoreUnlock = isHardcore;
                BountyIndex = focus;
            }

            public void Reset()
            {
                IsHardcoreUnlock = false;
                BountyIndex = -1;
            }
        }

        /// <summary>
        /// Small, Medium and Large are animation indices inside the file at Path. AnimationData
        /// stays null until Load is called.
        /// </summary>
        private class PickCtrlWindowItem
        {
            public string Path;
            public int Small;
            public int Medium;
            public int Large;

            public AnimatedObject2dData AnimationData;

            public PickCtrlWindowItem(string path, int s, int m, int l)
            {
                Path = path;
                Small = s;
                Medium = m;
                Large = l;
            }

            public void Load()
            {
                AnimationData = ContextManager.Singleton.LoadContent<AnimatedObject2dData>(Path);

                // Textures are only loaded when the data exists and has animations.
                if (AnimationData != null && AnimationData.AnimationList.Count > 0)
                {
                    // Textures come from the folder of Path, up to and including the last
                    // backslash; for example "2d\Animations\Menu\Hub\Hub" gives
                    // "2d\Animations\Menu\Hub\".
                    AnimationData.LoadTextures(Path.Substring(0, Path.LastIndexOf('\\') + 1));
                }
            }
        }

        private class ResultTreasureItem
        {
            public AnimatedObject2d Anim = new AnimatedObject2d();

            public ItemContainerType ContainerType;
            public AnimatedObject2d ContainerAnim = new AnimatedObject2d();

            public int Row;

            public int ExperienceBonus;
        }

        #endregion // Structs
    }
}
