#region Using Statements
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Input;
using Paris.Engine;
using Paris.Engine.Controller;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Menu;
using Paris.Engine.Menu.Control;
using Paris.Engine.System;
using Paris.System.FSM;
using Paris.Engine.Types;
using Paris.Game.Data;
using Paris.Game.Effects;
using Paris.Game.HUD;
using Paris.Game.Menu.Control;
using Paris.Game.Controller;
using Paris.Menu;
#endregion

namespace Paris.Game.Menu
{
    /// <summary>
    ///     The title screen.
    /// </summary>
    public partial class TitleScreen : MenuBase
    {
        #region Constant Declarations

        /// <summary>
        ///     The time in seconds to shake a menu element.
        /// </summary>
        private const float SHAKE_TIME = 0.15f;

        /// <summary>
        ///     The game menu context.
        /// </summary>
        private const string GAME_MENU = @"Menu\Project\TitleScreen";

        /// <summary>
        ///     The "press start" text element.
        /// </summary>
        private const string MENU_PRESS_START = "PressStart";


        /// <summary>
        ///     The "middle banner" decoration.
        /// </summary>
        private const string MENU_MIDDLE_BANNER = "MiddleBanner";

        /// <summary>
        ///     The bottom banner decoration.
        /// </summary>
        private const string MENU_BOTTOM_BANNER = "BottomBanner";

        /// <summary>
        ///     The middle banner group element.
        /// </summary>
        private const string MENU_MIDDLE_BANNER_MENU_GROUP = "MiddleBannerMenuGroup";

        /// <summary>
        ///     The bottom banner group element.
        /// </summary>
        private const string MENU_BOTTOM_BANNER_MENU_GROUP = "BottomBannerMenuGroup";

        /// <summary>
        ///     The "title group" element.
        /// </summary>
        private const string MENU_TITLE_MENU_GROUP = "TitleMenuGroup";

        /// <summary>
        ///     The left image display.
        /// </summary>
        private const string MENU_LEFT_PORTRAIT = "LeftPortrait";

        /// <summary>
        ///     The logo background image.
        /// </summary>
        private const string MENU_LOGO_BG = "LogoBackground";

        /// <summary>
        ///     The title logo image.
        /// </summary>
        private const string MENU_LOGO_TITLE = "LogoTitle";

        /// <summary>
        ///     The main menu heading text.
        /// </summary>
        private const string MENU_MAIN_HEADING = "MainMenuHeading";

        /// <summary>
        ///     The main menu selection.
        /// </summary>
        private const string MENU_MAIN_SELECTION = "MainMenuSelection";

        /// <summary>
        ///     The copyright text control.
        /// </summary>
        private const string MENU_GAME_COPYRIGHT_CONTROL = "GameCopyright";

        /// <summary>
        ///     The game version text.
        /// </summary>
        private const string MENU_GAME_VERSION_CONTROL = "GameVersion";

        /// <summary>
        ///     The game version demo info text.
        /// </summary>
        private const string MENU_GAME_VERSION_DEMO_INFO_CONTROL = "GameVersionDemoInfo";

        /// <summary>
        ///     The save slot selection.
        /// </summary>
        private const string MENU_SAVESLOT_SELECTION = "SaveSlotSelection";

        /// <summary>
        ///     The bounty menu.
        /// </summary>
        private const string MENU_BOUNTY_DESCRIPTION = "BountyDesc";

        /// <summary>
        ///     The bounty display group.
        /// </summary>
        private const string MENU_BOUNTY = "BountyGroup";

        /// <summary>
        ///     The bounty pick control.
        /// </summary>
        private const string MENU_BOUNTY_PICK = "PickBountyControl";

        /// <summary>
        ///     The time that the new bounty is displayed
        /// </summary>
        private const float BOUNTY_DISPLAY_TIME = 5.0f;

        /// <summary>
        ///     The destination menu.
        /// </summary>
        private const string MENU_DESTINATION = "DestinationGroup";

        /// <summary>
        ///     The destination pick control.
        /// </summary>
        private const string MENU_DESTINATION_PICK = "PickDestinationControl";

        /// <summary>
        ///     The buffs for destination control.
        /// </summary>
        private const string MENU_DESTINATION_BUFFS = "DestinationBuffsControl";

        /// <summary>
        ///     The destination boss description control.
        /// </summary>
        private const string MENU_DESTINATION_BOSS_DESCRIPTION = "DestinationBossDescription";

        /// <summary>
        ///     The destination heading text.
        /// </summary>
        private const string MENU_DESTINATION_HEADING = "DestinationHeading";
        
        /// <summary>
        ///     The destination subheading text.
        /// </summary>
        private const string MENU_DESTINATION_SUBHEADING = "DestinationSubHeading";

        /// <summary>
        ///     The perk menu.
        /// </summary>
        private const string MENU_PERK = "PerkGroup";

        /// <summary>
        ///     The perk description control.
        /// </summary>
        private const string MENU_PERK_DESC = "PerkDesc";

        /// <summary>
        ///     The perk pick control.
        /// </summary>
        private const string MENU_PERK_PICK = "PickPerkControl";

        /// <summary>
        ///     The perk category tabs.
        /// </summary>
        private const string MENU_PERK_CATEGORIES = "PerkCategories";

        /// <summary>
        ///     The perk active control.
        /// </summary>
        private const string MENU_PERK_ACTIVE_CONTROL = "PerksActiveControl";
        
        /// <summary>
        ///     The rewards menu.
        /// </summary>
        private const string MENU_REWARDS = "RewardGroup";
        
        /// <summary>
        ///     The reward description control.
        /// </summary>
        private const string MENU_REWARDS_DESC = "RewardDesc";
        
        /// <summary>
        ///     The reward category tabs.
        /// </summary>
        private const string MENU_REWARDS_CATEGORIES = "RewardCategories";

        /// <summary>
        ///     The reward pick control.
        /// </summary>
        private const string MENU_REWARDS_PICK = "PickRewardControl";
        
        /// <summary>
        ///     The challenges menu.
        /// </summary>
        private const string MENU_CHALLENGES = "ChallengeGroup";

        /// <summary>
        ///     The challenge pick control.
        /// </summary>
        private const string MENU_CHALLENGES_PICK = "PickChallengeControl";

        /// <summary>
        ///     The challenge description control.
        /// </summary>
        private const string MENU_CHALLENGES_DESC = "ChallengeDesc";

        /// <summary>
        ///     The lore menu.
        /// </summary>
        private const string MENU_LORE = "LoreGroup";

        /// <summary>
        ///     The lore heading text.
        /// </summary>
        private const string MENU_LORE_HEADING = "LoreHeading";

        /// <summary>
        ///     The lore description control.
        /// </summary>
        private const string MENU_LORE_DESC = "LoreDesc";

        /// <summary>
        ///     The lore completion text.
        /// </summary>
        private const string MENU_LORE_COMPLETION = "LoreCompletion";

        /// <summary>
        ///     The pick lore control.
        /// </summary>
        private const string MENU_LORE_PICK = "PickLoreControl";

        /// <summary>
        ///     The lore category tabs.
        /// </summary>
        private const string MENU_LORE_CATEGORIES = "LoreCategory";

        /// <summary>
        ///     The hub menu.
        /// </summary>
        private const string MENU_HUB = "HubGroup";

        /// <summary>
        ///     The pick control for hub areas.
        /// </summary>
        private const string MENU_HUB_PICK = "HubPickControl";

        /// <summary>
        ///     The big ship in hub area.
        /// </summary>
        private const string MENU_HUB_BIG_SHIP = "HubBigShip";

        /// <summary>
        ///     The wait time between unlocking areas on the hub panel.
        /// </summary>
        private const float FOCUS_UNLOCK_WAIT_TIME = 0.14f;

        /// <summary>
        ///     The time to wait when an area completes.
        /// </summary>
        private const float FOCUS_EXPLOSION_WAIT_TIME = 0.36f;

        /// <summary>
        ///     The wait time in between new area pendings.
        /// </summary>
        private const float FOCUS_MORE_PENDING_WAIT_TIME = 0.32f;

        /// <summary>
        ///     The wait time before ending focus.
        /// </summary>
        private const float FOCUS_DONE_WAIT_TIME = 0.5f;
        /// <summary>
        /// The result control names are resolved against the menu context, and a mismatch leaves
        /// the field unset.
        /// </summary>
        private const string MENU_RESULTS_PREVIEW_BANNER = "BottomBannerResultsPreview";

        private const string MENU_RESULT = "Results";

        private const string MENU_RESULT_HEADING = "ResultHeading";

        private const string MENU_RESULT_EXPERIENCE = "ResultExperience";

        private const string MENU_RESULT_EXPERIENCE_LEVEL = "ResultExperienceLevel";

        private const string MENU_RESULT_TITLE = "ResultTitle";

        private const string MENU_RESULT_SUB_SCORE = "ResultSubScore";

        private const string MENU_RESULT_SUB_TIME = "ResultSubTime";

        private const string MENU_RESULT_CHEST_ANIM = "ResultTreasureChest";

        private const string MENU_RESULT_NEXT_EXPERIENCE = "ResultNextExperience";

        private const string MENU_RESULT_EXPERIENCE_ADDED = "ResultExperienceAdded";

        /// <summary>
        /// This stat dialog pages through the result messages, and pages advance on
        /// MENU_RESULT_STAT_NEXT_PAGE_TIMER.
        /// </summary>
        private const string MENU_RESULT_STAT_DIALOG = "ResultStatDialog";

        private const string MENU_RESULT_STAT_TABS = "ResultStatTabs";

        /// <summary>
        ///     Display the next page after this time.
        /// </summary>
        private const float MENU_RESULT_STAT_NEXT_PAGE_TIMER = 3.0f;

        /// <summary>
        ///     The experience rewarded padding from the edge of the clip region.
        /// </summary>
        private const float MENU_RESULT_EXPERIENCE_ADDED_PADDING = 8.0f;
        private const string OPTIONS_MENU_GROUP = "OptionsMenuGroup";

        private const string OPTIONS_MENU_SELECTION_CONTROL = "OptionsMenuSelectionControl";

        private const string VIEW_CONTROLS = "ViewControls";

        /// <summary>
        /// These names are looked up as controls in the title screen menu context, so they must
        /// match the control names defined there.
        /// </summary>
        private const string LEADERBOARD_GROUP = "LeaderboardGroup";
        private const string LEADERBOARD_CATEGORY = "LeaderboardCategory";
        private const string LEADERBOARD_DISPLAY = "LeaderboardDisplay";
        private const string LEADERBOARD_BOUNTY_NAME = "LeaderboardBountyName";
        private const string LEADERBOARD_BEST_STATS_DIALOG = "LeaderboardBestStatsDialog";
        /// <summary>
        /// The leaderboard range runs from -3 to 3, evenly balanced around zero. Keep the two
        /// bounds matched if a balanced window around the current entry is wanted.
        /// </summary>
        private const int LEADERBOARD_MIN_RANGE = -3;
        private const int LEADERBOARD_MAX_RANGE = 3;
        /// <summary>
        ///     The confirm popup.
        /// </summary>
        private const string CONFIRM_POPUP = "ConfirmPopup";
        /// <summary>
        ///     The confirm popup dialog.
        /// </summary>
        private const string CONFIRM_POPUP_DIALOG = "ConfirmPopupDialog";
        /// <summary>
        ///     The confirm popup header.
        /// </summary>
        private const string CONFIRM_POPUP_HEADER = "ConfirmPopupHeader";

        /// <summary>
        /// This name must match the popup's selection control so yes/no choices can be read from
        /// it.
        /// </summary>
        private const string CONFIRM_POPUP_SELECTION = "ConfirmPopupSelection";

        /// <summary>
        /// The reward ramp starts at 0.5 and can climb to 8. The catch-up ramp starts at 1 but caps
        /// at 3.5, so catch-up begins faster yet tops out far slower than the reward count.
        /// </summary>
        private const float MENU_RESULT_EXP_REWARD_ACCEL = 2; // amount of exp to increase the reward rate by
        private const float MENU_RESULT_EXP_REWARD_START_SPEED = 0.5f; // how slow to start the exp reward
        private const float MENU_RESULT_EXP_REWARD_MAX_SPEED = 8; // how fast to count left over exp
        private const float MENU_RESULT_EXP_CATCHUP_ACCEL = 0.5f; // amount of exp to increase the reward rate by
        private const float MENU_RESULT_EXP_CATCHUP_START_SPEED = 1; // how slow to start the exp reward
        private const float MENU_RESULT_EXP_CATCHUP_MAX_SPEED = 3.5f; // how fast to count left over exp
        /// <summary>
        /// At 0.02 seconds, the experience sound can update up to 50 times a second while
        /// experience is counting.
        /// </summary>
        private const float MENU_RESULT_EXP_SOUND_INTERVAL = 0.02f; // how often to update the sound

        /// <summary>
        ///     The nano ship animation path.
        /// </summary>
        private const string NANO_SHIP_ANIMATION_PATH = @"2d\Animations\Cutscene\FlinthookNanoShip\Flinthooknanoship";

        /// <summary>
        ///     The enemy ship animation path.
        /// </summary>
        private const string ENEMY_SHIP_ANIMATION_PATH = @"2d\Animations\Cutscene\EnemyShip\Enemyship";

        /// <summary>
        ///     The getaway explosion animation path.
        /// </summary>
        private const string GETAWAY_EXPLOSION_ANIMATION_PATH = @"2d\Animations\Menu\ShipExplosion\Shipexplosion";

        /// <summary>
        ///     The ghost ship disappearing effect path.
        /// </summary>
        private const string GHOST_SHIP_DISAPPEAR_FX_PATH = @"2d\Animations\GameObjects\FX\GhostShipDisappears\Ghostshipdisappears";

        /// <summary>
        /// These getaway timings are in seconds, and the big ship appear duration and its post
        /// delay run back to back.
        /// </summary>
        private const float GETAWAY_COMPLETE_DELAY = 0.12f;
        private const float GETAWAY_SHAKE_DURATION = 0.2f;
        private const float GETAWAY_BIG_SHIP_APPEAR_DURATION = 0.5f;
        private const float GETAWAY_BIG_SHIP_APPEAR_POST_DELAY = 0.8f;

        /// <summary>
        ///     The spacing between credit lines.
        /// </summary>
        public const float CREDITS_SPACING = 6f;

        /// <summary>
        ///     The credits fade duration.
        /// </summary>
        private const float CREDITS_FADE_DURATION = 0.3f;

        /// <summary>
        ///     The medium ship animation path.
        /// </summary>
        private const string MEDIUM_SHIP_ANIMATION_PATH = @"2d\Animations\Cutscene\FlinthookMediumShip\Flinthookmediumship";

        /// <summary>
        /// The departure intro steps are in seconds. The medium ship hook waits 1 second and then
        /// runs 1.3 seconds, while the slide-in lasts 1.2 seconds.
        /// </summary>
        private const float DEPARTURE_INTRO_BIG_SHIP_HIDE_DELAY = 0.4f;
        private const float DEPARTURE_INTRO_BIG_SHIP_ANTICIPATION_DURATION = 0.3f;
        private const float DEPARTURE_INTRO_BIG_SHIP_SLIDE_OUT_DURATION = 0.3f;
        private const float DEPARTURE_INTRO_MEDIUM_SHIP_SLIDE_IN_DURATION = 1.2f;
        private const float DEPARTURE_INTRO_MEDIUM_SHIP_HOOK_DELAY = 1f;
        private const float DEPARTURE_INTRO_MEDIUM_SHIP_HOOK_DURATION = 1.3f;

        /// <summary>
        ///     The gwarlock ship animation path.
        /// </summary>
        private const string GWARLOCK_SHIP_ANIMATION_PATH = @"2d\Animations\Cutscene\GwarlockHood\Gwarlockhood";

        /// <summary>
        /// The Gwarlock slide across waits 1 second and runs 5 seconds, ending at 6 seconds. The
        /// big ship hides at 5 seconds, while the slide is still underway.
        /// </summary>
        private const float MIDGAME_GWARLOCK_CHASE_GWARLOCK_SLIDE_ACROSS_DELAY = 1f;
        private const float MIDGAME_GWARLOCK_CHASE_GWARLOCK_SLIDE_ACROSS_DURATION = 5f;
        private const float MIDGAME_GWARLOCK_CHASE_BIG_SHIP_HIDE_DELAY = 5f;
        private const float MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_CHASE_DELAY = 0.5f;
        private const float MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_KICKBACK_DURATION = 0.4f;
        /// <summary>
        /// The kickback displacement is a distance, 20 units, not a time, unlike the durations
        /// around it.
        /// </summary>
        private const float MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_KICKBACK_DISPLACEMENT = 20f;
        private const float MIDGAME_GWARLOCK_CHASE_MEDIUM_SHIP_CHASE_DURATION = 1.5f;
        /// <summary>
        /// The lighthouse intro slides in over 3 seconds and then holds for 1.5 seconds.
        /// </summary>
        private const float LIGHTHOUSE_INTRO_SLIDE_IN_DURATION = 3f;
        private const float LIGHTHOUSE_INTRO_PAUSE_DURATION = 1.5f;
        /// <summary>
        /// The armada enemy slides in over 8 seconds. The player's slide takes 5 seconds, and the
        /// allies start 0.5 seconds later for 5 seconds, so both finish before the enemy does.
        /// </summary>
        private const float ARMADA_ENEMY_SLIDE_IN_DURATION = 8f;
        private const float ARMADA_PLAYER_SLIDE_IN_DURATION = 5f;
        private const float ARMADA_ALLY_SLIDE_IN_DELAY = 0.5f;
        private const float ARMADA_ALLY_SLIDE_IN_DURATION = 5f;

        /// <summary>
        /// These treasure tuning values are mutable instance fields, not constants, despite the
        /// constant-style names. Each screen instance carries its own copy, and code can change
        /// them at runtime.
        /// </summary>
        private float MENU_RESULT_TREASURE_CHEST_OPEN_DELAY = 0.5f; // time to wait after fsm state is entered to start the chest opening
        private float MENU_RESULT_TREASURE_ITEM_REVEAL_DELAY_START = 0.06f; // time to wait before starting to reveal items after the chest has opened
        /// <summary>
        /// With a value of 1, the reveal delay is reduced after every item. A larger N reduces it
        /// only after every N items.
        /// </summary>
        private int MENU_RESULT_TREASURE_ITEM_REVEAL_DELAY_REDUCE_EVERY = 1; // reduce the time to reveal every N number of items come out (lower bounded by 0)
        /// <summary>
        /// Applied repeatedly at 0.98, the delay keeps shrinking as items come out, so long loot
        /// runs speed up. Only values below 1 shorten the delay.
        /// </summary>
        private float MENU_RESULT_TREASURE_ITEM_REVEAL_DELAY_REDUCE_FACTOR = 0.98f; // amount of seconds to reduce the reveal rate by
        private float MENU_RESULT_FLASH_DURATION = 0.04f; // flash exposure time when rewarding an item
        private float MENU_RESULT_SHAKE_DURATION = 0.02f; // shake duration when rewarding an item
        private float MENU_RESULT_TREASURE_CHEST_CLOSE_DELAY = 0.12f; // time to wait after last item is given to close the chest
        /// <summary>
        /// Items spawn relative to this point, with the stack offsets below added to it.
        /// </summary>
        private Vector2 MENU_RESULT_TREASURE_ITEM_START_POSITION = new Vector2(216, 125); // the start position to spawn items at
        private float MENU_RESULT_TREASURE_ITEM_OVERLAP_X = 8; // overlap items horizontally by this much
        /// <summary>
        /// Worked example: rows stack at heights 24, 36 and 48. When 48 is reached, the next row
        /// goes back to 24, giving a three-row cycle with these values.
        /// </summary>
        private float MENU_RESULT_TREASURE_ITEM_STACK_HEIGHT_START = 24; // the starting stack height
        private float MENU_RESULT_TREASURE_ITEM_STACK_HEIGHT_INCREMENT = 12; // the amount to increment the stack height by each new row
        /// <summary>
        /// This maximum should be the start plus a whole number of increments, here 24 + 2 × 12.
        /// Otherwise the height may step past the value it is compared against.
        /// </summary>
        private float MENU_RESULT_TREASURE_ITEM_STACK_HEIGHT_MAX = 48; // when the height reaches this number, revert back to the start position

        /// <summary>
        /// This delay spaces out showing each further piece of credit debt in the results.
        /// </summary>
        private float MENU_RESULT_SHOW_NEXT_DELAY = 0.3f;

        #endregion

        #region Field Declarations

        /// <summary>
        ///     The model of the mouseCursorAnim.
        /// </summary>
        private AnimatedObject2d mouseCursorAnim = new AnimatedObject2d();

        /// <summary>
        /// The variable to hold the camera Position of the Starfield if it is displayed.
        /// </summary>
        private Vector3 starfieldCamera = Vector3.Zero;

        /// <summary>
        /// The Starfield Parallax value, which controls how fast it moves over time.
        /// </summary>
        private float starfieldParallax = 0.25f;

        /// <summary>
        ///     The queue of pending bounty focuses.
        /// </summary>
        private Queue<BountyFocus> bountyFocusQueue = new Queue<BountyFocus>();

        /// <summary>
        ///     Whether a controller was detected.
        /// </summary>
        private bool detectedController;

        /// <summary>
        ///     The active bounty focus.
        /// </summary>
        private BountyFocus bountyFocus = new BountyFocus();

        /// <summary>
        ///     The title background, including banners.
        /// </summary>
        private global::Paris.Game.Effects.StarfieldView starfield;

        /// <summary>
        ///     The middle banner.
        /// </summary>
        private MenuTextureControl menuMiddleBanner;

        /// <summary>
        ///     The bottom banner.
        /// </summary>
        private MenuTextureControl menuBottomBanner;

        /// <summary>
        ///     The title logo.
        /// </summary>
        private AnimatedObjectControl titleLogo;

        /// <summary>
        ///     The title background.
        /// </summary>
        private AnimatedObjectControl titleBackground;

        /// <summary>
        ///     The pressStartText control.
        /// </summary>
        private MenuTextControl pressStartText;

        /// <summary>
        ///     The game copyright text.
        /// </summary>
        private MenuTextControl gameCopyright;

        /// <summary>
        ///     The game version text.
        /// </summary>
        private MenuTextControl gameVersion;

        /// <summary>
        ///     The game version demo info control.
        /// </summary>
        private MenuTextControl gameVersionDemoInfo;

        /// <summary>
        ///     The bounty reload last selection.
        /// </summary>
        private bool bountyReloadLastSelection;

        /// <summary>
        ///     The bounty menu control.
        /// </summary>
        private GroupControl bountyMenu;

        /// <summary>
        ///     The bounty picker.
        /// </summary>
        private PickControl bountyPick;

        /// <summary>
        ///     The bounty description dialog.
        /// </summary>
        private DialogControl bountyDesc;

        /// <summary>
        ///     Whether the bounty has already displayed the leaderboard.
        ///     Check when back-stepping to the bounty control.
        /// </summary>
        private bool bountyDisplayedLeaderboard;

        /// <summary>
        ///     Whether or not, the bounty or hub have changed, regardless of
        ///     whether a focus is required.
        /// </summary>
        private bool bountyOrHubChanged;

        /// <summary>
        ///     The destination menu.
        /// </summary>
        private GroupControl destinationMenu;

        /// <summary>
        ///     The destination buffs.
        /// </summary>
        private DestinationBuffsControl destinationBuffs;

        /// <summary>
        ///     The destination pick.
        /// </summary>
        private PickControl destinationPick;

        /// <summary>
        ///     The destination boss description dialog.
        /// </summary>
        private DialogControl destinationBossDescription;

        /// <summary>
        ///     The destinationHeading control.
        /// </summary>
        private MenuTextControl destinationHeading;

        /// <summary>
        ///     The destinationSubHeading control.
        /// </summary>
        private MenuTextControl destinationSubHeading;

        /// <summary>
        ///     The perk menu.
        /// </summary>
        private GroupControl perkMenu;

        /// <summary>
        ///     The perk picker.
        /// </summary>
        private PickControl perkPick;

        /// <summary>
        ///     The perk catagories.
        /// </summary>
        private CategoryTabControl perkCategories;

        /// <summary>
        ///     The perk description dialog.
        /// </summary>
        private DialogControl perkDesc;

        /// <summary>
        ///     Whether the perk pick changed.
        /// </summary>
        private bool perkPickChanged;

        /// <summary>
        ///     The perk active control.
        /// </summary>
        private PerksActiveControl perkActiveControl;

        /// <summary>
        ///     Whether the perk help is active.
        /// </summary>
        private bool perkHelpActive;

        /// <summary>
        ///     Whether the perk booster minigame is active.
        /// </summary>
        private bool perkBoosterMinigameActive;

        /// <summary>
        ///     The rewards menu.
        /// </summary>
        private GroupControl rewardsMenu;

        /// <summary>
        ///     The rewards picker.
        /// </summary>
        private PickControl rewardsPick;

        /// <summary>
        ///     The rewards catagories.
        /// </summary>
        private CategoryTabControl rewardsCategories;

        /// <summary>
        ///     The rewards description dialog.
        /// </summary>
        private DialogControl rewardsDesc;

        /// <summary>
        ///     Whether the rewards pick has changed.
        /// </summary>
        private bool rewardsChanged;

        /// <summary>
        ///     The challenge menu.
        /// </summary>
        private GroupControl challengeMenu;

        /// <summary>
        ///     The challenge picker.
        /// </summary>
        private PickControl challengePick;

        /// <summary>
        ///     The challenge description dialog.
        /// </summary>
        private DialogControl challengeDesc;

        /// <summary>
        ///     The lore menu.
        /// </summary>
        private GroupControl loreMenu;

        /// <summary>
        ///     The loreHeading control.
        /// </summary>
        private MenuTextControl loreHeading;

        /// <summary>
        ///     The lore picker.
        /// </summary>
        private PickControl lorePick;

        /// <summary>
        ///     The lore categories.
        /// </summary>
        private CategoryTabControl loreCategories;

        /// <summary>
        ///     The loreCompletion control.
        /// </summary>
        private FloatTextControl loreCompletionText;

        /// <summary>
        ///     The lore description dialog.
        /// </summary>
        private DialogControl loreDesc;

        /// <summary>
        ///     Whether a new lore was read.
        /// </summary>
        private bool newLoreRead;

        /// <summary>
        ///     Whether a new relic was read.
        /// </summary>
        private bool newRelicRead;

        /// <summary>
        ///     The results preview banner.
        /// </summary>
        private MenuTextureControl resultsPreviewBanner;

        /// <summary>
        ///     The results menu.
        /// </summary>
        private GroupControl resultMenu;

        /// <summary>
        ///     The result heading text.
        /// </summary>
        private MenuTextControl resultHeading;

        /// <summary>
        ///     The result experience gauge control.
        /// </summary>
        private BossHealthBarControl resultExperienceGauge;

        /// <summary>
        ///     The experience level control.
        /// </summary>
        private FloatTextControl resultExperienceLevelText;

        /// <summary>
        ///     The experience until next level control.
        /// </summary>
        private MenuTextControl resultNextExperience;

        /// <summary>
        ///     The experience added control.
        /// </summary>
        private FloatTextControl resultExperienceAdded;

        /// <summary>
        ///     Experience rewarded for the previous game over state.
        /// </summary>
        private int resultExperienceGained;

        /// <summary>
        ///     The result title control.
        /// </summary>
        private MenuTextControl resultTitle;

        /// <summary>
        ///     The sub score control.
        /// </summary>
        private MenuTextControl resultSubScore;

        /// <summary>
        ///     The sub time control.
        /// </summary>
        private MenuTextControl resultSubTime;

        /// <summary>
        ///     The result animation for chest.
        /// </summary>
        private AnimatedObjectControl resultChestAnim;

        /// <summary>
        ///     The result statistic dialog.
        /// </summary>
        private DialogControl resultStatDialog;

        /// <summary>
        ///     The result statistic tabs.
        /// </summary>
        private CategoryTabControl resultStatTabs;

        /// <summary>
        ///     The current result statistic dialog index being displayed.
        /// </summary>
        private int resultStatMessageIndex;

        /// <summary>
        ///     The result statistic dialog index display timer.
        /// </summary>
        private float resultStatMessageTimer;

        /// <summary>
        ///     The result statistic messages.
        /// </summary>
        private List<string> resultStatMessages = new List<string>();

        /// <summary>
        ///     The level reward for last game-over result state.
        /// </summary>
        private int resultLevel;

        /// <summary>
        ///     Timer for the chest appearance.
        /// </summary>
        private float resultChestTimer;

        /// <summary>
        ///     Whether the chest was a big winning.
        /// </summary>
        private bool resultChestBig;

        /// <summary>
        ///     Timer to show additional credit debt.
        /// </summary>
        private float resultShowNextTimer;

        /// <summary>
        ///     Collected credits debt from clip.
        /// </summary>
        private float resultCollectedCredits;

        /// <summary>
        ///     Collected experience debt from credits.
        /// </summary>
        private float resultCreditExperience;

        /// <summary>
        ///     The primary result icon flash timer.
        /// </summary>
        private float resultPrimaryIconFlashTimer;

        /// <summary>
        ///     The time left to shake the result menu.
        /// </summary>
        private float resultShakeTimer;

        /// <summary>
        ///     The result item index being given.
        /// </summary>
        private int resultTreasureItemIndex;

        /// <summary>
        ///     Whether the experience was rewarded.
        /// </summary>
        private bool resultTreasureGaveExperience;

        /// <summary>
        ///     The current result treasure row being displayed.
        /// </summary>
        private int resultTreasureCurrentRow;

        /// <summary>
        ///     The timer until the next treasure item is revealed.
        /// </summary>
        private float resultTreasureItemRevealNextTimer;

        /// <summary>
        ///     Delay before giving experience reward.
        /// </summary>
        private float resultTreasureItemExpGiveDelayTimer;

        /// <summary>
        ///     The result treasure item flash timer.
        /// </summary>
        private float resultTreasureItemFlashTimer;

        /// <summary>
        ///     The result treault spawn offset.
        /// </summary>
        private Vector2 resultTreasureSpawnOffset = Vector2.Zero;

        /// <summary>
        ///     The result treasure items.
        /// </summary>
        private List<ResultTreasureItem> resultTreasureItems = new List<ResultTreasureItem>();

        /// <summary>
        ///     Whether the player obtained an item reward.
        /// </summary>
        private bool resultUnlockedReward;

        /// <summary>
        ///     Stop showing the treasure chest immediately.
        ///     Useful after giving all the players loot, otherwise
        ///     they might click-through lots of reward experience.
        /// </summary>
        private bool resultSkipping;

        /// <summary>
        ///     Easing calculations for experience reward.
        /// </summary>
        private AcceleratingTween resultCollectedCreditTween = new AcceleratingTween();

        /// <summary>
        ///     Easing calculcations for experience credits.
        /// </summary>
        private AcceleratingTween resultCreditExperienceTween = new AcceleratingTween();

        /// <summary>
        ///     The result FSM.
        /// </summary>
        private FSM resultFSM = new FSM();

        /// <summary>
        ///     The need to save late achievement relics.
        /// </summary>
        private bool resultNeedToSaveLateAchievementRelics;

        /// <summary>
        ///     Whether all achievement sets were added.
        /// </summary>
        private bool resultAddedAllAchievementsRelic;

        /// <summary>
        ///     The experience target to tween to.
        /// </summary>
        private float resultExperienceTarget;

        /// <summary>
        ///     When all the experience has been tweened to render
        ///     the effect on time as it reaches it's destination.
        /// </summary>
        private bool experienceTargetTweenFinished;

        /// <summary>
        ///     The experience target effect timer.
        /// </summary>
        private float experienceSoundTimer;

        /// <summary>
        ///     Easing calculations for the experience target.
        /// </summary>
        private AcceleratingTween experienceTargetTween = new AcceleratingTween();

        /// <summary>
        ///     Easing calculations for the current experience.
        /// </summary>
        private AcceleratingTween experienceCurrentTween = new AcceleratingTween();


        /// <summary>
        ///     The nano ship animation.
        /// </summary>
        private AnimatedObject2d nanoShip = new AnimatedObject2d();

        /// <summary>
        ///     The enemy ship animation.
        /// </summary>
        private AnimatedObject2d enemyShip = new AnimatedObject2d();

        /// <summary>
        ///     The getaway explosion animation.
        /// </summary>
        private AnimatedObject2d getawayExplosion = new AnimatedObject2d();

        /// <summary>
        ///     The getaway ghost explosion animation.
        /// </summary>
        private AnimatedObject2d getawayGhostExplosion = new AnimatedObject2d();

        /// <summary>
        ///     Whether the ghost ship has exploded.
        /// </summary>
        private bool getawayGhostExploded;

        /// <summary>
        ///     The vertical and horizontal displacement to position the ship to
        ///     when the game is complete and the ghost ship is appearing.
        /// </summary>
        private Vector3Displacement getawayPlayerDisplacement = new Vector3Displacement();

        /// <summary>
        ///     The timer for showing the ghost ship.
        /// </summary>
        private float getawayGhostShipFlashTimer;

        /// <summary>
        ///     The delay before all ghost ship has been explosed.
        /// </summary>
        private float getawayExplodeDelayTimer;

        /// <summary>
        ///     All ghost ship has been exploded.
        /// </summary>
        private bool getawayComplete;

        /// <summary>
        ///     Used to calculate the wait time before finishing the getaway sequence.
        /// </summary>
        private float getawayCompleteTimer;

        /// <summary>
        ///     The remaining time to shake the screen.
        /// </summary>
        private float getawayShakeTimer;

        /// <summary>
        ///     Whether the player ship is taking off.
        /// </summary>
        private bool getawayTakingOff;

        /// <summary>
        ///     Whether the getaway had a ghost battle.
        /// </summary>
        private bool getawayIsGhost;

        /// <summary>
        ///     The hub group.
        /// </summary>
        private GroupControl hubGroup;

        /// <summary>
        ///     The nano ship hub.
        /// </summary>
        private PickControl hubPick;

        /// <summary>
        ///     The big ship used in hub areas.
        /// </summary>
        private AnimatedObjectControl hubBigShip;

        /// <summary>
        ///     Whether the hub menu should be refreshed when the animation has finished.
        ///     Seperated so that it could be deferred when showing a focus.
        /// </summary>
        private bool shouldRefreshHubMenu;

        /// <summary>
        ///     Whether the hub item lost the focus, which would keep the rendering
        ///     of a ghost ship when an area has changed and needed focus.
        /// </summary>
        private bool hubLostFocus;

        /// <summary>
        ///     Whether a saved run has been deleted.
        ///     Used to check when the hub panel has been shown
        ///     and needs to display that a run is unavailable.
        /// </summary>
        private bool hubDeletedSavedRun;

        /// <summary>
        ///     The queue of hub items waiting for focus.
        /// </summary>
        private Queue<HubItems> hubFocusQueue = new Queue<HubItems>();

        /// <summary>
        ///     The hub item currently in focus.
        /// </summary>
        private HubItems hubItemInFocus = HubItems.Count;

        /// <summary>
        ///     The focus state.
        /// </summary>
        private FocusState focusState;

        /// <summary>
        ///     The options menu behavior.
        /// </summary>
        private OptionsMenuBehavior optionsMenuBehavior = new OptionsMenuBehavior();

        /// <summary>
        ///     The credit scrolling position.
        /// </summary>
        private Vector3 creditsScrollingPosition = Vector3.Zero;

        /// <summary>
        ///     The options menu group.
        /// </summary>
        private GroupControl optionsMenuGroup;

        /// <summary>
        ///     The selection menu to display the options.
        /// </summary>
        private SelectionMenuControl optionsMenuSelectionControl;

        /// <summary>
        ///     The inline menu to display button mappings.
        /// </summary>
        private InlineMenuControl viewControls;

        /// <summary>
        ///    The leaderboard group.
        /// </summary>
        private GroupControl leaderboardMenu;

        /// <summary>
        /// The leaderboard category.
        /// </summary>
        private CategoryTabControl leaderboardCategory;

        /// <summary>
        /// The leaderboard displayer.
        /// </summary>
        private LeaderboardDisplayControl leaderboardDisplay;

        /// <summary>
        ///     The leaderboard current bounty.
        /// </summary>
        private BountyTypes leaderboardCurrentBounty;

        /// <summary>
        ///     The leaderboard current.
        /// </summary>
        private int leaderboardCurrent = -1;

        /// <summary>
        ///     The leaderboard bounty label.
        /// </summary>
        private MenuTextControl leaderboardBountyName;

        /// <summary>
        ///     The leaderboard best stats dialog.
        /// </summary>
        private DialogControl leaderboardBestStats;

        /// <summary>
        ///     Whether the bounty best info is dirty.
        /// </summary>
        private bool bountyBestInfoDirty;

        /// <summary>
        ///     The leaderboard state.
        /// </summary>
        private LeaderboardStates leaderboardState;

        /// <summary>
        ///     The leaderboard type.
        /// </summary>
        private LeaderboardTypes leaderboardType;

        /// <summary>
        ///     The bounty display.
        /// </summary>
        private BountyDisplay bountyDisplay;

        /// <summary>
        ///     The medium ship animation.
        /// </summary>
        private AnimatedObject2d mediumShip = new AnimatedObject2d();

        /// <summary>
        ///     The gwarlock ship animation.
        /// </summary>
        private AnimatedObject2d gwarlockShip = new AnimatedObject2d();

        /// <summary>
        ///     The timer used to manage the departure cutscene.
        /// </summary>
        private float departureIntroTimer;

        /// <summary>
        ///     Whether the gwarlock ship sound was played.
        /// </summary>
        private bool playedGwarlockShipSound;

        /// <summary>
        ///     The lighthouse intro animation.
        /// </summary>
        private AnimatedObject2d lighthouseIntroAnim = new AnimatedObject2d();

        /// <summary>
        ///     List of ally ships in the armada attack intro.
        /// </summary>
        private List<AnimatedObject2d> armadaAllyShips = new List<AnimatedObject2d>();

        /// <summary>
        ///     The boss ally ship.
        /// </summary>
        private AnimatedObject2d armadaAllyBossShip = new AnimatedObject2d();

        /// <summary>
        ///     The final enemy boss ship.
        /// </summary>
        private AnimatedObject2d armadaEnemyBossShip = new AnimatedObject2d();

        /// <summary>
        ///     The extra layer above the final boss ship intro.
        /// </summary>
        private AnimatedObject2d armadaEnemyBossShipExtraLayer = new AnimatedObject2d();

        /// <summary>
        ///     Whether the next level is the final boss.
        /// </summary>
        private bool armadaFinalBoss;

        /// <summary>
        ///     The wipe anchor location title.
        /// </summary>
        private AnimatedObject2d wipeAnchorIcon = new AnimatedObject2d();

        /// <summary>
        ///     The wipe direction.
        /// </summary>
        private PathDirections wipeDirection;

        /// <summary>
        ///     Whether the wipe should be reversed.
        /// </summary>
        private bool wipeReverse;

        /// <summary>
        ///     The wipe timer.
        /// </summary>
        private float wipeTimer;

        /// <summary>
        ///     The wipe duration.
        /// </summary>
        private float wipeDuration;

        /// <summary>
        ///     The wipe hold duration.
        /// </summary>
        private float wipeHold;

        /// <summary>
        ///     The mask texture to wipe between title screen and game's next screen.
        /// </summary>
        private Texture2D wipeMaskTexture;

        /// <summary>
        ///     The confirm popup.
        /// </summary>
        private ColoredBoxControl confirmPopup;
        /// <summary>
        ///     The confirm popup dialog.
        /// </summary>
        private DialogControl confirmPopupDialog;
        /// <summary>
        ///     The confirm popup header.
        /// </summary>
        private MenuTextControl confirmPopupHeader;
        /// <summary>
        ///     The confirm popup selection.
        /// </summary>
        private SelectionMenuControl confirmPopupSelection;

        /// <summary>
        ///     The middle banner group.
        /// </summary>
        private GroupControl middleBannerMenuGroup;

        /// <summary>
        ///     The bottom group.
        /// </summary>
        private GroupControl bottomBannerMenuGroup;

        /// <summary>
        ///     The title group.
        /// </summary>
        private GroupControl titleMenuGroup;

        /// <summary>
        ///     The left portrait.
        /// </summary>
        private AnimatedObjectControl leftPortrait;

        /// <summary>
        ///     The main menu heading.
        /// </summary>
        private MenuTextControl mainMenuHeading;

        /// <summary>
        ///     The main menu.
        /// </summary>
        private SelectionMenuControl mainMenu;

        /// <summary>
        ///     The save selection.
        /// </summary>
        private SelectionMenuControl saveSelectMenu;

        /// <summary>
        ///     The save was just selected.
        /// </summary>
        private bool saveJustSelected;

        /// <summary>
        ///     All saved games have been loaded.
        /// </summary>
        private bool allSavedLoaded;

        /// <summary>
        ///     The transition timer.
        /// </summary>
        private float transitionTimer;

        /// <summary>
        ///     The transition duration.
        /// </summary>
        private float transitionDuration;

        /// <summary>
        ///     The previous state to transition from.
        /// </summary>
        private TitleScreenStates transitionPrevState;

        /// <summary>
        ///     The next state to transition to.
        /// </summary>
        private TitleScreenStates transitionNextState;

        /// <summary>
        ///     The previous state to return from the leaderboard (so you only have 1 toggle input).
        /// </summary>
        private TitleScreenStates leaderboardPreviousState;

        /// <summary>
        ///     Delay until displaying the next state.
        /// </summary>
        private float delayNextStateTimer;

        /// <summary>
        ///     The delayed next state.
        /// </summary>
        private byte delayNextState;

        /// <summary>
        ///     The disable input timer.
        /// </summary>
        private float disableInputTimer;

        /// <summary>
        ///     The particle system.
        /// </summary>
        private MenuParticleSystem particleSystem;

        /// <summary>
        ///     The hud.
        /// </summary>
        private SPHud hud;

        /// <summary>
        ///     The target mission.
        /// </summary>
        private Mission targetMission;

        /// <summary>
        ///     Whether there was a target mission context switch.
        /// </summary>
        private bool targetMissionContextSwitch;

        /// <summary>
        ///     The menu shake timer.
        /// </summary>
        private float menuShakeTimer;

        /// <summary>
        ///     The idle timer.
        /// </summary>
        private float idleTimer;

        /// <summary>
        ///     Used to blink the press start button.
        /// </summary>
        private float blinkTimer = 1f;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="TitleScreen"/> class.
        /// </summary>
        public TitleScreen()
            : base(MenuButtons.None, "")
        {
            // The particle system is built here rather than at field declaration so its pattern
            // reservations can be set up before anything spawns.
            particleSystem = new MenuParticleSystem();
            // Reserves room for 16 SparkleBurst patterns ahead of use. Raising the number of
            // bursts that can be alive at once means raising this hint with it.
            particleSystem.ReservedPatterns.Add(new MenuParticleSystem.PatternAllocationHint(ParticlePatternTypes.SparkleBurst, 16));
            // The HUD exists from construction onward, so the Controller setter can always hand it
            // the new controller.
            hud = new SPHud();
            // The starfield is the shared static NoPlanetStarfieldView, not a fresh instance.
            // Changes made to it through this screen show up wherever that static view is used.
            starfield = global::Paris.Game.Effects.StarfieldView.NoPlanetStarfieldView;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the clear color.
        /// </summary>
        public override Color ClearColor
        {
            // The clear color is fixed to the space background, so areas the starfield and banners
            // leave uncovered blend into the backdrop.
            get { return FlinthookColors.SpaceBackground; }
        }

        /// <summary>
        /// This property routes the controller through the menu and the HUD so the two stay on the
        /// same input source.
        /// </summary>
        private BaseController Controller
        {
            get
            {
                // While no menu exists the getter returns null instead of throwing. Callers must
                // handle a null controller.
                return menu == null ? null : menu.Ctrl;
            }

            set
            {
                // The menu and the HUD are each updated only if present. A missing menu still lets
                // the HUD receive the controller, and the reverse.
                if (menu != null)
                {
                    menu.Ctrl = value;
                }

                if (hud != null)
                {
                    // This is a direct cast, not an "as" cast. A controller that is not a
                    // MainController throws InvalidCastException here, after the menu has already
                    // taken it, which leaves the two out of step. A null value passes the cast and
                    // clears the HUD controller.
                    hud.Controller = (MainController)value;
                }
                
            }
        }

        #endregion
    }
}
