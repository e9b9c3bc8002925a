/*
 * Holds the state of the title screen menu. String constants name the controls of the menu layout,
 * and numeric constants and fields set the timing and layout of each screen and cutscene. Further
 * fields cache the looked-up controls and track progress through bounties, perks, rewards, lore,
 * results, leaderboards, cutscenes and screen wipes. The constructor builds the particle system,
 * the single-player HUD and the starfield before any controller is assigned. The private
 * Controller property reads the controller through the menu and writes it to both the menu and the
 * HUD.
 */
namespace Paris.Game.Menu
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    using Paris.Engine.Controller;
    using Paris.Engine.Graphics;
    using Paris.Engine.Graphics.Animations;
    using Paris.Engine.Menu;
    using Paris.Engine.Menu.Control;
    using Paris.Engine.Types;
    using Paris.Game.Controller;
    using Paris.Game.Data;
    using Paris.Game.Effects;
    using Paris.Game.HUD;
    using Paris.Game.Menu.Control;
    using Paris.Menu;
    using Paris.System;
    using Paris.System.FSM;

    /// <summary>
    /// TitleScreen game menu
    /// </summary>
    public partial class TitleScreen : MenuBase
    {
        // constants for the shake duration
        const float SHAKE_TIME = 0.150f;

        // -------------------------------------------------------------------
        // Menu Constants (for accessing static parts of the menu like the title)
        // -------------------------------------------------------------------

        /// <summary>
        /// hard-coded menu entries (so we can reference them in the code without relying on the filename)
        /// </summary>
        const string GAME_MENU = @"Menu\Project\TitleScreen";
        /// <summary>
        /// Each value here is a control name used to reach a fixed part of the layout by name, so
        /// changing a string without the same change to the control's name in the layout leaves
        /// that lookup without a match.
        /// </summary>
        const string MENU_PRESS_START = "PressStart";
        const string MENU_MIDDLE_BANNER = "MiddleBanner";
        const string MENU_BOTTOM_BANNER = "BottomBanner";
        const string MENU_MIDDLE_BANNER_MENU_GROUP = "MiddleBannerMenuGroup";
        const string MENU_BOTTOM_BANNER_MENU_GROUP = "BottomBannerMenuGroup";
        const string MENU_TITLE_MENU_GROUP = "TitleMenuGroup";
        const string MENU_LEFT_PORTRAIT = "LeftPortrait";
        const string MENU_LOGO_BG = "LogoBackground";
        const string MENU_LOGO_TITLE = "LogoTitle";
        const string MENU_MAIN_HEADING = "MainMenuHeading";
        const string MENU_MAIN_SELECTION = "MainMenuSelection";
        const string MENU_GAME_COPYRIGHT_CONTROL = "GameCopyright";
        const string MENU_GAME_VERSION_CONTROL = "GameVersion";
        const string MENU_GAME_VERSION_DEMO_INFO_CONTROL = "GameVersionDemoInfo";
        const string MENU_SAVESLOT_SELECTION = "SaveSlotSelection";

        const string MENU_BOUNTY_DESCRIPTION = "BountyDesc";
        const string MENU_BOUNTY = "BountyGroup";
        const string MENU_BOUNTY_PICK = "PickBountyControl";
        /// <summary>
        /// A duration rather than a control name, declared private const among the bounty names; at
        /// 5 it is far longer than the sub-second waits used elsewhere in this class.
        /// </summary>
        private const float BOUNTY_DISPLAY_TIME = 5f;

        const string MENU_DESTINATION = "DestinationGroup";
        const string MENU_DESTINATION_PICK = "PickDestinationControl";
        const string MENU_DESTINATION_BUFFS = "DestinationBuffsControl";
        const string MENU_DESTINATION_BOSS_DESCRIPTION = "DestinationBossDescription";
        const string MENU_DESTINATION_HEADING = "DestinationHeading";
        const string MENU_DESTINATION_SUBHEADING = "DestinationSubHeading";

        const string MENU_PERK = "PerkGroup";
        const string MENU_PERK_DESC = "PerkDesc";
        const string MENU_PERK_PICK = "PickPerkControl";
        const string MENU_PERK_CATEGORIES = "PerkCategories";
        const string MENU_PERK_ACTIVE_CONTROL = "PerksActiveControl";

        const string MENU_REWARDS = "RewardGroup";
        const string MENU_REWARDS_DESC = "RewardDesc";
        const string MENU_REWARDS_CATEGORIES = "RewardCategories";
        const string MENU_REWARDS_PICK = "PickRewardControl";

        const string MENU_CHALLENGES = "ChallengeGroup";
        const string MENU_CHALLENGES_PICK = "PickChallengeControl";
        const string MENU_CHALLENGES_DESC = "ChallengeDesc";

        const string MENU_LORE = "LoreGroup";
        const string MENU_LORE_HEADING = "LoreHeading";
        const string MENU_LORE_DESC = "LoreDesc";
        const string MENU_LORE_COMPLETION = "LoreCompletion";
        const string MENU_LORE_PICK = "PickLoreControl";
        const string MENU_LORE_CATEGORIES = "LoreCategory";

        const string MENU_HUB = "HubGroup";
        const string MENU_HUB_PICK = "HubPickControl";
        const string MENU_HUB_BIG_SHIP = "HubBigShip";

        /// <summary>
        /// Separate waits for the unlock, explosion, more-pending and done steps of a focus
        /// sequence; if each runs once they add up to 0.14 + 0.36 + 0.32 + 0.5 = 1.32.
        /// </summary>
        const float FOCUS_UNLOCK_WAIT_TIME = 0.14f;
        const float FOCUS_EXPLOSION_WAIT_TIME = 0.36f;
        const float FOCUS_MORE_PENDING_WAIT_TIME = 0.32f;
        const float FOCUS_DONE_WAIT_TIME = 0.5f;

        // results
        const string MENU_RESULTS_PREVIEW_BANNER = "BottomBannerResultsPreview";
        /// <summary>
        /// Names of the result screen controls; each is matched by name like the menu entries
        /// above.
        /// </summary>
        const string MENU_RESULT = "Results";
        const string MENU_RESULT_HEADING = "ResultHeading";
        const string MENU_RESULT_EXPERIENCE = "ResultExperience";
        const string MENU_RESULT_EXPERIENCE_LEVEL = "ResultExperienceLevel";
        const string MENU_RESULT_TITLE = "ResultTitle";
        const string MENU_RESULT_SUB_SCORE = "ResultSubScore";
        const string MENU_RESULT_SUB_TIME = "ResultSubTime";
        const string MENU_RESULT_CHEST_ANIM = "ResultTreasureChest";
        const string MENU_RESULT_NEXT_EXPERIENCE = "ResultNextExperience";
        const string MENU_RESULT_EXPERIENCE_ADDED = "ResultExperienceAdded";
        /// <summary>
        /// Unlike the const entries around them, these treasure and result values are instance
        /// fields, so each TitleScreen has its own copy and they can be reassigned at runtime even
        /// though they are named like constants.
        /// </summary>
        float MENU_RESULT_TREASURE_CHEST_OPEN_DELAY = 0.5f;
        float MENU_RESULT_TREASURE_ITEM_REVEAL_DELAY_START = 0.06f;
        int MENU_RESULT_TREASURE_ITEM_REVEAL_DELAY_REDUCE_EVERY = 1;
        float MENU_RESULT_TREASURE_ITEM_REVEAL_DELAY_REDUCE_FACTOR = 0.98f;
        float MENU_RESULT_FLASH_DURATION = 0.04f;
        float MENU_RESULT_SHAKE_DURATION = 0.02f;
        float MENU_RESULT_TREASURE_CHEST_CLOSE_DELAY = 0.12f;
        Vector2 MENU_RESULT_TREASURE_ITEM_START_POSITION = new Vector2(216.0f, 125.0f);
        float MENU_RESULT_TREASURE_ITEM_OVERLAP_X = 8.0f;
        /// <summary>
        /// With a start of 24 and an increment of 12, two increments reach the 48 maximum exactly
        /// (24, 36, 48).
        /// </summary>
        float MENU_RESULT_TREASURE_ITEM_STACK_HEIGHT_START = 24.0f;
        float MENU_RESULT_TREASURE_ITEM_STACK_HEIGHT_INCREMENT = 12.0f;
        float MENU_RESULT_TREASURE_ITEM_STACK_HEIGHT_MAX = 48.0f;
        /// <summary>
        /// The stat dialog and tab names go back to const, unlike the treasure tuning fields just
        /// above.
        /// </summary>
        const string MENU_RESULT_STAT_DIALOG = "ResultStatDialog";
        const string MENU_RESULT_STAT_TABS = "ResultStatTabs";
        const float MENU_RESULT_STAT_NEXT_PAGE_TIMER = 3.0f;
        /// <summary>
        /// An instance field like the treasure values, while the neighbouring
        /// MENU_RESULT_STAT_NEXT_PAGE_TIMER is const; only a field such as this one can be changed
        /// on a given TitleScreen.
        /// </summary>
        float MENU_RESULT_SHOW_NEXT_DELAY = 0.3f;
        const float MENU_RESULT_EXPERIENCE_ADDED_PADDING = 8.0f;

        // options menu
        const string OPTIONS_MENU_GROUP = "OptionsMenuGroup";
        /// <summary>
        /// Names of the options menu group, its selection control and the inline controls view,
        /// which are cached in optionsMenuGroup, optionsMenuSelectionControl and viewControls.
        /// </summary>
        const string OPTIONS_MENU_SELECTION_CONTROL = "OptionsMenuSelectionControl";
        const string VIEW_CONTROLS = "ViewControls";

        //leaderboard
        const string LEADERBOARD_GROUP = "LeaderboardGroup";
        const string LEADERBOARD_CATEGORY = "LeaderboardCategory";
        const string LEADERBOARD_DISPLAY = "LeaderboardDisplay";
        const string LEADERBOARD_BOUNTY_NAME = "LeaderboardBountyName";
        const string LEADERBOARD_BEST_STATS_DIALOG = "LeaderboardBestStatsDialog";
        /// <summary>
        /// The range runs from -3 to 3, which is seven integer offsets when both ends are counted.
        /// </summary>
        const int LEADERBOARD_MIN_RANGE = -3;
        const int LEADERBOARD_MAX_RANGE = 3;

        //confirm dialog
        const string CONFIRM_POPUP = "ConfirmPopup";
        /// <summary>
        /// Names of the four confirm popup controls; the confirmPopup, confirmPopupDialog,
        /// confirmPopupHeader and confirmPopupSelection fields hold them as a colored box, a
        /// dialog, a text control and a selection menu.
        /// </summary>
        const string CONFIRM_POPUP_DIALOG = "ConfirmPopupDialog";
        const string CONFIRM_POPUP_HEADER = "ConfirmPopupHeader";
        const string CONFIRM_POPUP_SELECTION = "ConfirmPopupSelection";

        // tween speed limits
        const float MENU_RESULT_EXP_REWARD_ACCEL = 2.0f;
        const float MENU_RESULT_EXP_REWARD_START_SPEED = 0.5f;
        const float MENU_RESULT_EXP_REWARD_MAX_SPEED = 8.0f;
        const float MENU_RESULT_EXP_CATCHUP_ACCEL = 0.5f;
        const float MENU_RESULT_EXP_CATCHUP_START_SPEED = 1.0f;
        const float MENU_RESULT_EXP_CATCHUP_MAX_SPEED = 3.5f;
        const float MENU_RESULT_EXP_SOUND_INTERVAL = 0.02f;

        // cutscene menus
        const string NANO_SHIP_ANIMATION_PATH = @"2d\Animations\Cutscene\FlinthookNanoShip\Flinthooknanoship";
        const string ENEMY_SHIP_ANIMATION_PATH = @"2d\Animations\Cutscene\EnemyShip\Enemyship";
        const string GETAWAY_EXPLOSION_ANIMATION_PATH = @"2d\Animations\Menu\ShipExplosion\Shipexplosion";
        const string GHOST_SHIP_DISAPPEAR_FX_PATH = @"2d\Animations\GameObjects\FX\GhostShipDisappears\Ghostshipdisappears";
        // delay to call complete off a getaway animation, to prevent synchronization issues when Ctrl.Update(time) is not a constant value
        const float GETAWAY_COMPLETE_DELAY = 0.12f;
        // length of the screen shake when a getaway animation calls complete
        const float GETAWAY_SHAKE_DURATION = 0.2f;
        // time to show a nanoship appear on top of the big ship in the getaway cutscene
        const float GETAWAY_BIG_SHIP_APPEAR_DURATION = 0.5f;
        // time to wait after the ghostship exploded to start showing the big ship in the getaway cutscene
        const float GETAWAY_BIG_SHIP_APPEAR_POST_DELAY = 0.8f;

        // transition screen info
        const float TRANS_PLANET_FADE_DURATION = 0.2f;
        const float TRANS_FOCUS_CHANGE_DURATION = 0.2f;
        const float TRANS_BIG_SHIP_ZOOM_DURATION = 1.0f;
        const float TRANS_BIG_SHIP_DELAY = 0.3f;
        /// <summary>
        /// A distance, not a time, unlike the other TRANS_ values next to it.
        /// </summary>
        const float TRANS_BIG_SHIP_DISTANCE = 320.0f;

        // credits constants
        public const float CREDITS_SPACING = 6.0f;
        const float CREDITS_FADE_DURATION = 0.30f;

        // departure cutscene
        private const string MEDIUM_SHIP_ANIMATION_PATH = @"2d\Animations\Cutscene\FlinthookMediumShip\Flinthookmediumship";
        const float DEPARTURE_INTRO_BIG_SHIP_HIDE_DELAY = 0.4f; // delay before hiding the big ship
        const float DEPARTURE_INTRO_BIG_SHIP_ANTICIPATION_DURATION = 0.3f; // when big ship moves quickly, then slows down and moves up
        const float DEPARTURE_INTRO_BIG_SHIP_SLIDE_OUT_DURATION = 0.30f; // amount of time it take the big ship to move offscreen on the right
        const float DEPARTURE_INTRO_MEDIUM_SHIP_SLIDE_IN_DURATION = 1.2f; // amount of time it takes the medium ship to move onto the screen to get hooked by the light beam
        const float DEPARTURE_INTRO_MEDIUM_SHIP_HOOK_DELAY = 1.0f; // start medium ship being hooked with a slight delay
        const float DEPARTURE_INTRO_MEDIUM_SHIP_HOOK_DURATION = 1.3f; // amount of time it take the medium ship to be hooked

        // midgame menu ship chase
        private const string GWARLOCK_SHIP_ANIMATION_PATH = @"2d\Animations\Cutscene\GwarlockHood\Gwarlockhood";
        const float MIDGAME_GWARLOCK_CHASE_GWARLOCK_SLIDE_ACROSS_DELAY = 1.0f; // delay before gwarlock appears
        const float MIDGAME_GWARLOCK_CHASE_GWARLOCK_SLIDE_ACROSS_DURATION = 5.0f; // amount of time it takes gwarlock to slide across the screen
        const float MIDGAME_GWARLOCK_CHASE_BIG_SHIP_HIDE_DELAY = 5.0f; // how long to wait before hiding the big ship
        const float MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_CHASE_DELAY = 0.5f; // how long to wait before starting the chase scene after hiding the big ship
        const float MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_KICKBACK_DURATION = 0.4f; // how long does the kickback take
        const float MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_KICKBACK_DISPLACEMENT = 20.0f; // how far does the ship kickback
        const float MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_CHASE_DURATION = 1.5f; // amount of time it takes the medium ship to move off the screen during the chase sequence

        // final battle menus
        const float LIGHTHOUSE_INTRO_SLIDE_IN_DURATION = 3.0f; // amount of time to slide in all the heroes
        /// <summary>
        /// Half the length of the 3.0 slide-in duration above.
        /// </summary>
        const float LIGHTHOUSE_INTRO_PAUSE_DURATION = 1.5f;

        /// <summary>
        /// The enemy slide-in at 8.0 outlasts the player's 5.0. Allies wait 0.5 and then take 5.0,
        /// so their slide ends at 5.5, if measured from the same start as the player's.
        /// </summary>
        const float ARMADA_ENEMY_SLIDE_IN_DURATION = 8.0f;
        const float ARMADA_PLAYER_SLIDE_IN_DURATION = 5.0f;
        const float ARMADA_ALLY_SLIDE_IN_DELAY = 0.5f;
        const float ARMADA_ALLY_SLIDE_IN_DURATION = 5.0f;
        /// <summary>
        /// State contexts
        /// </summary>
        bool detectedController;

        // starfield view
        StarfieldView starfield;
        Vector3 starfieldCamera = Vector3.Zero;
        float starfieldParallax = 0.25f;
        // banner controls
        MenuTextureControl menuMiddleBanner;
        /// <summary>
        /// Banner and logo controls are stored as their concrete control types, MenuTextureControl
        /// and AnimatedObjectControl, rather than as a base type.
        /// </summary>
        MenuTextureControl menuBottomBanner;
        AnimatedObjectControl titleLogo; 
        AnimatedObjectControl titleBackground;

        // menu texts
        MenuTextControl pressStartText;

        // credit texts
        MenuTextControl gameCopyright;
        MenuTextControl gameVersion;
        MenuTextControl gameVersionDemoInfo;

        // bounty reload weirdness
        bool bountyReloadLastSelection;

        // bounty menus
        GroupControl bountyMenu;
        /// <summary>
        /// A first-in, first-out queue of BountyFocus entries sits beside a separate current
        /// bountyFocus. Both are allocated with the object, so neither is null unless something
        /// later assigns null.
        /// </summary>
        Queue<BountyFocus> bountyFocusQueue = new Queue<BountyFocus>();
        BountyFocus bountyFocus = new BountyFocus();
        PickControl bountyPick;
        DialogControl bountyDesc;
        bool bountyDisplayedLeaderboard = false;
        bool bountyOrHubChanged;
        BountyDisplay bountyDisplay;

        // destination selectoin menus
        GroupControl destinationMenu;
        DestinationBuffsControl destinationBuffs;
        PickControl destinationPick;
        DialogControl destinationBossDescription;
        MenuTextControl destinationHeading;
        MenuTextControl destinationSubHeading;

        // perk menus
        GroupControl perkMenu;
        PickControl perkPick;
        CategoryTabControl perkCategories;
        DialogControl perkDesc;
        bool perkPickChanged;
        PerksActiveControl perkActiveControl;
        bool perkHelpActive;
        bool perkBoosterMinigameActive;

        // reward menus
        GroupControl rewardsMenu;
        PickControl rewardsPick;
        CategoryTabControl rewardsCategories;
        DialogControl rewardsDesc;
        bool rewardsChanged;

        // challenge menus
        GroupControl challengeMenu;
        PickControl challengePick;
        DialogControl challengeDesc;

        GroupControl loreMenu;
        MenuTextControl loreHeading;
        PickControl lorePick;
        CategoryTabControl loreCategories;
        FloatTextControl loreCompletionText;
        DialogControl loreDesc;

        bool newLoreRead;
        bool newRelicRead;

        // results menus
        MenuTextureControl resultsPreviewBanner;
        GroupControl resultMenu;
        MenuTextControl resultHeading;
        BossHealthBarControl resultExperienceGauge;
        FloatTextControl resultExperienceLevelText;
        MenuTextControl resultNextExperience;
        FloatTextControl resultExperienceAdded;
        int resultExperienceGained;
        MenuTextControl resultTitle;
        MenuTextControl resultSubScore;
        MenuTextControl resultSubTime;
        AnimatedObjectControl resultChestAnim;
        DialogControl resultStatDialog;
        CategoryTabControl resultStatTabs;
        /// <summary>
        /// The index and timer pair with the resultStatMessages list below and with
        /// MENU_RESULT_STAT_NEXT_PAGE_TIMER; the list starts empty.
        /// </summary>
        int resultStatMessageIndex;
        float resultStatMessageTimer;
        List<string> resultStatMessages = new List<string>();
        /// <summary>
        /// A state machine of its own for the results sequence, kept apart from the
        /// TitleScreenStates values held in transitionPrevState and transitionNextState.
        /// </summary>
        FSM resultFSM = new FSM();
        int resultLevel;
        float resultChestTimer;
        bool resultChestBig;
        float resultShowNextTimer;
        AcceleratingTween resultCollectedCreditTween = new AcceleratingTween();
        AcceleratingTween resultCreditExperienceTween = new AcceleratingTween();
        float resultCollectedCredits;
        float resultCreditExperience;
        float resultPrimaryIconFlashTimer;
        float resultShakeTimer;

        /// <summary>
        /// Treasure reveal progress: the item index, the current row, the spawn offset and three
        /// countdowns for revealing the next item, giving experience and flashing. The offset
        /// starts at Vector2.Zero and all other fields start at their defaults.
        /// </summary>
        int resultTreasureItemIndex;
        bool resultTreasureGaveExperience;
        Vector2 resultTreasureSpawnOffset = Vector2.Zero;
        int resultTreasureCurrentRow;
        float resultTreasureItemRevealNextTimer;
        float resultTreasureItemExpGiveDelayTimer;
        float resultTreasureItemFlashTimer;
        bool resultUnlockedReward;
        bool resultSkipping;
        bool resultNeedToSaveLateAchievementRelics;

        bool resultAddedAllAchievementsRelic;
        List<ResultTreasureItem> resultTreasureItems = new List<ResultTreasureItem>();

        float resultExperienceTarget;
        AcceleratingTween experienceTargetTween = new AcceleratingTween();
        AcceleratingTween experienceCurrentTween = new AcceleratingTween();
        bool experienceTargetTweenFinished;
        float experienceSoundTimer;

        // getaway cutscene info
        AnimatedObject2d nanoShip = new AnimatedObject2d();
        AnimatedObject2d enemyShip = new AnimatedObject2d();
        AnimatedObject2d getawayExplosion = new AnimatedObject2d();
        AnimatedObject2d getawayGhostExplosion = new AnimatedObject2d();
        bool getawayGhostExploded;
        float getawayGhostShipFlashTimer;
        float getawayExplodeDelayTimer;
        Vector3Displacement getawayPlayerDisplacement = new Vector3Displacement();
        bool getawayComplete;
        float getawayCompleteTimer;
        float getawayShakeTimer;
        bool getawayTakingOff;
        bool getawayIsGhost;

        // hub menu
        GroupControl hubGroup;
        PickControl hubPick;
        /// <summary>
        /// Follows the same queue-plus-current pattern as the bounty focus fields. The current item
        /// is initialised to HubItems.Count instead of the enum's default value.
        /// </summary>
        Queue<HubItems> hubFocusQueue = new Queue<HubItems>();
        HubItems hubItemInFocus = HubItems.Count;
        AnimatedObjectControl hubBigShip;
        bool shouldRefreshHubMenu;
        bool hubLostFocus;
        bool hubDeletedSavedRun;

        // in-game menu focus types
        FocusState focusState;

        // options menu
        GroupControl optionsMenuGroup;
        SelectionMenuControl optionsMenuSelectionControl;
        OptionsMenuBehavior optionsMenuBehavior = new OptionsMenuBehavior();

        InlineMenuControl viewControls;

        // credits
        Vector3 creditsScrollingPosition = Vector3.Zero;

        // leader board
        GroupControl leaderboardMenu;
        /// <summary>
        /// Starts at -1, while leaderboardCurrentBounty, leaderboardType and leaderboardState start
        /// at their enum default values.
        /// </summary>
        int leaderboardCurrent = -1;
        CategoryTabControl leaderboardCategory;
        LeaderboardDisplayControl leaderboardDisplay;
        MenuTextControl leaderboardBountyName;
        DialogControl leaderboardBestStats;
        BountyTypes leaderboardCurrentBounty;
        bool bountyBestInfoDirty;

        LeaderboardTypes leaderboardType;
        LeaderboardStates leaderboardState;

        // midgame menu ship chase
        AnimatedObject2d mediumShip = new AnimatedObject2d();

        // occasional cutscenes
        AnimatedObject2d gwarlockShip = new AnimatedObject2d();

        // final battle menus
        AnimatedObject2d lighthouseIntroAnim = new AnimatedObject2d();
        /// <summary>
        /// Ally ships are kept in a list that starts empty, while the ally boss and enemy boss
        /// ships are single objects. The enemy boss also gets a second object for an extra layer.
        /// </summary>
        List<AnimatedObject2d> armadaAllyShips = new List<AnimatedObject2d>();
        AnimatedObject2d armadaAllyBossShip = new AnimatedObject2d();
        AnimatedObject2d armadaEnemyBossShip = new AnimatedObject2d();
        AnimatedObject2d armadaEnemyBossShipExtraLayer = new AnimatedObject2d();

        // departure cutscene
        float departureIntroTimer;
        bool playedGwarlockShipSound;
        bool armadaFinalBoss;

        // screen wipe
        PathDirections wipeDirection;
        /// <summary>
        /// Wipe settings: a direction, a reverse flag, a timer and duration pair, a hold time, a
        /// mask texture and an anchor icon. Only the anchor icon is allocated at construction, and
        /// wipeMaskTexture starts null.
        /// </summary>
        bool wipeReverse;
        float wipeTimer;
        float wipeDuration;
        float wipeHold;
        Texture2D wipeMaskTexture;
        AnimatedObject2d wipeAnchorIcon = new AnimatedObject2d();

        // confirm popup
        ColoredBoxControl confirmPopup;
        DialogControl confirmPopupDialog;
        MenuTextControl confirmPopupHeader;
        SelectionMenuControl confirmPopupSelection;

        // menu positions (for moving the banners)
        GroupControl middleBannerMenuGroup;
        GroupControl bottomBannerMenuGroup;
        GroupControl titleMenuGroup;

        // illustration control
        AnimatedObjectControl leftPortrait;

        // title menu texts
        MenuTextControl mainMenuHeading;
        SelectionMenuControl mainMenu;
        SelectionMenuControl saveSelectMenu;
        bool saveJustSelected;
        bool allSavedLoaded;

        /// <summary>
        /// Transition bookkeeping: a timer and duration pair, plus the states recorded on either
        /// side of the transition.
        /// </summary>
        float transitionTimer;
        float transitionDuration;
        TitleScreenStates transitionPrevState;
        TitleScreenStates transitionNextState;

        TitleScreenStates leaderboardPreviousState;
        float delayNextStateTimer;
        /// <summary>
        /// Declared as a byte rather than as TitleScreenStates, so it can hold only 256 distinct
        /// values.
        /// </summary>
        byte delayNextState;
        float disableInputTimer;
        float idleTimer;
        /// <summary>
        /// blinkTimer starts at 1, while every other field here named as a timer starts at 0 by
        /// default.
        /// </summary>
        float blinkTimer = 1;
        // Mouse cursor is hidden by default in non-secret states, this is the 
        // cursor that is shown on secret menus.
        AnimatedObject2d mouseCursorAnim = new AnimatedObject2d();
        MenuParticleSystem particleSystem;
        SPHud hud;
        Mission targetMission;
        bool targetMissionContextSwitch;
        // shake our menus around
        float menuShakeTimer;
        /// <summary>
        /// Main menu give us the Title screen menu handling
        /// </summary>
        public TitleScreen()
            : base(MenuButtons.None, "")
        {
            // The particle system is created before the hint is added to its ReservedPatterns. The
            // hint asks for 16 SparkleBurst patterns.
            this.particleSystem = new MenuParticleSystem();
            this.particleSystem.ReservedPatterns.Add(new MenuParticleSystem.PatternAllocationHint(ParticlePattern.ParticlePatternTypes.SparkleBurst, 16));
            // Because the HUD is created here, the Controller setter's hud null check passes, and
            // a controller assigned later also reaches the HUD.
            this.hud = new SPHud();
            // Takes the starfield from StarfieldView.NoPlanetStarfieldView; starfieldCamera and
            // starfieldParallax are set by their own initialisers.
            this.starfield = StarfieldView.NoPlanetStarfieldView;
        }

        /// <summary>
        /// Background color
        /// </summary>
        public override Color ClearColor { get { return FlinthookColors.SpaceBackground; } }

        /// <summary>
        /// Reads through the menu and writes to both the menu and the HUD. While menu is null, a
        /// value set here is kept only by the HUD, so the getter still returns null.
        /// </summary>
        BaseController Controller
        {
            get { return (this.menu == null) ? null : this.menu.Ctrl; }

            set
            {
                if (this.menu != null)
                {
                    this.menu.Ctrl = value;
                }
                if (this.hud != null)
                {
                    // The explicit cast throws InvalidCastException when value is a non-null
                    // controller that is not a MainController. A null value casts to null without
                    // error.
                    this.hud.Controller = (MainController)value;
                }
            }
        }
    }
}
