/*
 * Runs the single-player in-game HUD. Init loads a menu layout and caches its named controls.
 * Reset returns every meter, timer and overlay to a hidden start and enters Idle. Tick runs the
 * update helpers in a fixed order before the render methods draw controls, overlays, popups and
 * the mouse reticule. A state machine over States runs the modal screens: minigames, level-up,
 * perk help, pause, status, options, demo screens and the save wait. Paused and InMenu are read
 * from its current state. Most animations share one pattern: a target flag, a stored direction and
 * a timer that restarts when the two differ. Init must run before Reset, Tick, or the Player and
 * Status setters, because all of them touch the cached controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Controller;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Menu;
using Paris.Engine.Menu.Control;
using Paris.Engine.Save;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Engine.System.Networking;
using Paris.Engine.Types;

using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Controller;
using Paris.AnimationData;
using Paris.Game.Data;
using Paris.Game.Effects;
using Paris.Game.Menu;
using Paris.Game.Menu.Control;
using Paris.Menu;

using Paris.System;
using Paris.System.FSM;
using Paris.System.Input;
using FontType = Paris.FontData.FontType;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using NLog;
using Paris.Engine.System.Helper;

namespace Paris.Game.HUD
{
    public class SPHud : GameHUD
    {
        private static Logger log = LogManager.GetCurrentClassLogger();
        #region DATA

        #region PUBLIC CONSTANTS

        #endregion
        #region PRIVATE CONSTANTS

        /// <summary>
        /// Content path of the menu layout loaded in Init. Init looks up every control-name
        /// constant below in that layout with GetGameObjectByName and casts the result straight to
        /// the expected control type. The names and control types here must therefore match the
        /// objects in that layout.
        /// </summary>
        private const String MENU = "Menu\\Project\\SCHud";

        /// <summary>
        /// Looked up as a ColoredBoxControl, not a plain group, because its Color is the dark
        /// backdrop behind the pause and status menus. Their state handlers fade it in and out, and
        /// it is cleared to transparent when play resumes.
        /// </summary>
        private const String ALWAYS_VISIBLE_GROUP = "AlwaysVisibleGroup";

        /// <summary>
        /// UpdateTransitions moves both top groups together. They slide up by as much as half the
        /// screen height when the HUD hides and come back down when it shows.
        /// </summary>
        private const String DARKENED_TOP_GROUP = "DarkenedTopGroup";
        private const String ALWAYS_VISIBLE_TOP_GROUP = "AlwaysVisibleTopGroup";

        /// <summary>
        /// The bottom groups mirror the top ones and slide down by the same eased amount.
        /// </summary>
        private const String DARKENED_BOTTOM_GROUP = "DarkenedBottomGroup";
        private const String ALWAYS_VISIBLE_BOTTOM_GROUP = "AlwaysVisibleBottomGroup";

        /// <summary>
        /// Health bar, current HP number and max HP number. UpdatePlayerStatus writes the animated
        /// health values into the bar but the real values into the two numbers, so the numbers
        /// change at once while the bar catches up.
        /// </summary>
        private const String HEALTH_BAR_CONTROL = "HealthBar";
        private const String HP_CONTROL = "HP";
        private const String MAX_HP_CONTROL = "MaxHP";

        /// <summary>
        /// Shield icon meter and its counter. A rise in the counter sparkles and flashes the icon.
        /// </summary>
        private const String SHIELD_ICON = "ShieldIcon";
        private const String SHIELD_CONTROL = "ShieldMeter";

        /// <summary>
        /// Key icon meter and counter. While the MasterKey stat is nonzero the counter is hidden
        /// and the master key icon shows instead.
        /// </summary>
        private const String KEY_ICON = "KeyIcon";
        private const String KEY_CONTROL = "KeyMeter";

        private const String MASTER_KEY_CONTROL = "MasterKey";

        /// <summary>
        /// Subweapon frame and the icon inside it. The frame takes the hurt shake, and the icon
        /// takes the no-weapon jitter and the change flash.
        /// </summary>
        private const String SUBWEAPON_AREA = "SubweaponArea";
        private const String SUBWEAPON_ICON_CONTROL = "SubweaponIcon";

        /// <summary>
        /// Credit coin icon and count. The count text follows the icon as it slides, and it bobs
        /// briefly whenever the credit total changes.
        /// </summary>
        private const String CREDIT_ICON = "CreditIcon";
        private const String CREDITS_CONTROL = "CreditCount";
        
        /// <summary>
        /// Black market coin icon and count. The icon's resting spot blends toward the credit
        /// icon's slot whenever the credit coin is hidden.
        /// </summary>
        private const String BLACK_MARKET_COIN_ICON = "BlackMarketCoinIcon";
        private const String BLACK_MARKET_COINS_CONTROL = "BlackMarketCoinCount";

        private const String SLOWDOWN_GAUGE_CONTROL = "SlowdownGaugeControl";

        /// <summary>
        /// Chain heading, counter and the 'x' label, shown together only while the chain counter is
        /// above zero.
        /// </summary>
        private const String CHAIN_COUNTER_CONTROL = "ChainCounter";
        private const String CHAIN_HEADING_CONTROL = "ChainHeading";
        private const String CHAIN_X_CONTROL = "ChainX";

        private const string CHAIN_TIMER_CONTROL = "ChainTimer";

        /// <summary>
        /// The minimap shows only while a mission is current. It is hidden in unconnected cutscene
        /// rooms and in the last boss room.
        /// </summary>
        private const String MINIMAP_CONTROL = "MinimapUpper";

        /// <summary>
        /// Boss bar and its HP numbers. UpdateBossHealth drives them while a battle-ready boss
        /// exists.
        /// </summary>
        private const String BOSS_HEALTH_BAR_CONTROL = "BossHealthBar";
        private const String BOSS_HEALTH_HP_CONTROL = "BossHP";
        private const String BOSS_HEALTH_MAXHP_CONTROL = "BossMaxHP";

        /// <summary>
        /// The core overlay dims the screen during minigames. The core group holds the
        /// collected/total core counter, which slides down from above when the bounty has a core
        /// requirement.
        /// </summary>
        private const String CORE_OVERLAY = "CoreOverlay";
        private const String CORE_GROUP = "CoreGroup";
        private const String CORE_AREA = "CoreArea";
        private const String CORE_ICON = "CoreIcon";
        private const String CORE_COUNT_CONTROL = "CoreCount";
        private const String CORE_MAX_CONTROL = "MaxCoreCount";

        /// <summary>
        /// Full-screen tint faded in for the booster, level-up and perk help screens. It stays on
        /// through the save wait when one of those screens ends while a save is running.
        /// </summary>
        private const String GLOBAL_OVERLAY = "GlobalOverlay";

        /// <summary>
        /// Mission countdown text. It shows only when the current mission's timer is not -1.
        /// </summary>
        private const string TIMER = "Timer";

        /// <summary>
        /// Reward icons. They show during a battle while the speed or perfect reward is still held.
        /// </summary>
        private const String SPEED_REWARD = "SpeedRewardIcon";
        private const String PERFECT_REWARD = "PerfectRewardIcon";

        /// <summary>
        /// Pause menu group and its parts. Init fills the selection control with one entry per
        /// PauseMenuItems value.
        /// </summary>
        private const String PAUSE_MENU = "PauseMenu";
        private const String PAUSE_MENU_SELECTION_CONTROL = "PauseMenuSelectionControl";
        private const String PAUSE_MENU_BANNER = "PauseMenuBanner";
        private const String PAUSE_MENU_HEADER = "PauseMenuHeader";

        /// <summary>
        /// Destination panel of the pause menu: mission name, bounty boss description and variant
        /// buffs. It is refreshed each time the pause menu opens.
        /// </summary>
        private const String PAUSE_DESTINATION_NAME = "PauseDestinationName";
        private const String PAUSE_DESTINATION_BOSS_DESCRIPTION = "PauseDestinationBossDescription";
        private const String PAUSE_DESTINATION_BUFFS_CONTROL = "PauseDestinationBuffsControl";

        /// <summary>
        /// Status menu parts: a card list of perks, lore and relics with category tabs and a
        /// description box, an experience bar and level, and a portrait and banner that slide in.
        /// </summary>
        private const String STATUS_MENU = "StatusMenu";
        private const String STATUS_MENU_PICK_CONTROL = "StatusMenuPickControl";
        private const String STATUS_MENU_CATEGORY_CONTROL = "StatusMenuCategoryControl";
        private const String STATUS_MENU_DIALOG_CONTROL = "StatusMenuDialogControl";
        private const String STATUS_MENU_EXPERIENCE = "StatusMenuExperience";
        private const String STATUS_MENU_EXPERIENCE_LEVEL = "StatusMenuExperienceLevel";
        private const String STATUS_MENU_NEXT_EXPERIENCE = "StatusMenuNextExperience";
        private const String STATUS_MENU_PORTRAIT = "StatusPortrait";
        private const String STATUS_MENU_BOTTOM_BANNER = "StatusBottomBanner";

        /// <summary>
        /// Options list and the controls view. Init hands them to OptionsMenuBehavior, which runs
        /// the menu's logic.
        /// </summary>
        private const String OPTIONS_MENU = "OptionsMenu";
        private const String OPTIONS_MENU_SELECTION_CONTROL = "OptionsMenuSelectionControl";
        private const String VIEW_CONTROLS = "ViewControls";

        /// <summary>
        /// Yes/No confirmation shown inside the pause menu before leaving the run.
        /// </summary>
        private const String EXIT_CONFIRM_DIALOG = "ExitConfirmDialog";
        private const String EXIT_CONFIRM_SELECTION = "ExitConfirmSelection";

        /// <summary>
        /// Texture swapped onto the subweapon frame while subweaponAreaFlashTimer is positive.
        /// </summary>
        private const String SUBWEAPON_AREA_FLASH_TEXTURE = "HUD\\Hud_SubWeapon_Flash";

        /// <summary>
        /// How long the chain fade effect takes.
        /// </summary>
        private const Single CHAIN_FADE_DURATION = 1f;

        /// <summary>
        /// How long after the first chain hit the receding animation should start.
        /// </summary>
        private const Single CHAIN_FADE_DELAY_BETWEEN = -1f;

        /// <summary>
        /// Reticule animation for the software mouse cursor. It is drawn over menus and modal
        /// screens when player one uses keyboard or mouse.
        /// </summary>
        public const String MOUSE_CURSOR_ANIM = "2d\\Animations\\Menu\\HUD\\Reticule\\Reticule";

        /// <summary>
        /// How long the fading for HP animation takes.
        /// </summary>
        private const Single PLAYER_HEALTH_FADE_DURATION = 0.3f;

        /// <summary>
        /// Acceleration of the fading for HP when taking damage.
        /// </summary>
        private const Single PLAYER_HEALTH_DAMAGE_ACCEL = 2500f;

        /// <summary>
        /// Starting speed of the fading for HP when taking damage.
        /// </summary>
        private const Single PLAYER_HEALTH_DAMAGE_START_SPEED = 80f;

        /// <summary>
        /// Maximum speed of the fading for HP when taking damage.
        /// </summary>
        private const Single PLAYER_HEALTH_DAMAGE_MAX_SPEED = 400f;

        /// <summary>
        /// Acceleration of the fading for HP when healing.
        /// </summary>
        private const Single PLAYER_HEALTH_HEAL_ACCEL = 400f;

        /// <summary>
        /// Starting speed of the fading for HP when healing.
        /// </summary>
        private const Single PLAYER_HEALTH_HEAL_START_SPEED = 0f;

        /// <summary>
        /// Maximum speed of the fading for HP when healing.
        /// </summary>
        private const Single PLAYER_HEALTH_HEAL_MAX_SPEED = 600f;

        /// <summary>
        /// Acceleration of the fading for old HP when taking damage.
        /// </summary>
        private const Single PLAYER_OLD_HEALTH_DAMAGE_ACCEL = 400f;

        /// <summary>
        /// Starting speed of the fading for old HP when taking damage.
        /// </summary>
        private const Single PLAYER_OLD_HEALTH_DAMAGE_START_SPEED = 0f;

        /// <summary>
        /// Maximum speed of the fading for old HP when taking damage.
        /// </summary>
        private const Single PLAYER_OLD_HEALTH_DAMAGE_MAX_SPEED = 600f;

        /// <summary>
        /// Acceleration of the fading for old HP when healing.
        /// </summary>
        private const Single PLAYER_OLD_HEALTH_HEAL_ACCEL = 2500f;

        /// <summary>
        /// Starting speed of the fading for old HP when healing.
        /// </summary>
        private const Single PLAYER_OLD_HEALTH_HEAL_START_SPEED = 80f;

        /// <summary>
        /// Maximum speed of the fading for old HP when healing.
        /// </summary>
        private const Single PLAYER_OLD_HEALTH_HEAL_MAX_SPEED = 400f;

        /// <summary>
        /// How long the fading for boss HP animation takes.
        /// </summary>
        private const Single BOSS_HEALTH_FADE_DURATION = 0.8f;

        /// <summary>
        /// Acceleration of the fading for boss HP intro.
        /// </summary>
        private const Single BOSS_HEALTH_INTRO_ACCEL = 2500f;

        /// <summary>
        /// Starting speed of the fading for boss HP intro.
        /// </summary>
        private const Single BOSS_HEALTH_INTRO_START_SPEED = 0f;

        /// <summary>
        /// Maximum speed of the fading for boss HP intro.
        /// </summary>
        private const Single BOSS_HEALTH_INTRO_MAX_SPEED = 4000f;

        /// <summary>
        /// Acceleration of the fading for boss HP when taking damage.
        /// </summary>
        private const Single BOSS_HEALTH_DAMAGE_ACCEL = 60f;

        /// <summary>
        /// Maximum speed of the fading for boss HP when taking damage.
        /// </summary>
        private const Single BOSS_HEALTH_DAMAGE_MAX_SPEED = 100f;

        /// <summary>
        /// How long the sliding in animation takes
        /// </summary>
        private const Single SLIDE_IN_DURATION = 0.3f;

        /// <summary>
        /// How long the sliding out animation takes
        /// </summary>
        private const Single SLIDE_OUT_DURATION = 0.3f;

        /// <summary>
        /// How long the fading in animation takes
        /// </summary>
        private const Single FADE_IN_DURATION = 0.2f;

        /// <summary>
        /// How long the fading out animation takes
        /// </summary>
        private const Single FADE_OUT_DURATION = 0.5f;

        /// <summary>
        /// Peak alpha for the global and core overlays. UpdateTransitions multiplies it by the fade
        /// ratio: halfway through the 0.2 s fade-in, the global overlay sits at 0.5 × 0.88 = 0.44.
        /// </summary>
        private const Single GLOBAL_OVERLAY_OPACITY = 0.88f;
        private const Single CORE_OVERLAY_OPACITY = 0.75f;

        /// <summary>
        /// How long the coin slid in animation takes
        /// </summary>
        private const Single BLACK_MARKET_COIN_SLIDE_IN_DURATION = 0.3f;

        /// <summary>
        /// How long the coin slid out animation takes
        /// </summary>
        private const Single BLACK_MARKET_COIN_SLIDE_OUT_DURATION = 0.6f;

        /// <summary>
        /// Black and dark red. The colour keys below alternate between them to pulse the overlay
        /// during the middle phase of the battle warning.
        /// </summary>
        private static readonly Color BATTLE_WARNING_COLOR_A = new Color(0, 0, 0);
        private static readonly Color BATTLE_WARNING_COLOR_B = new Color(139, 2, 31);
        /// <summary>
        /// Key times in seconds into the WarningMiddle animation, paired index by index with the
        /// colours below. Both arrays must stay the same length, and the times must stay ascending.
        /// At 0.49 s, UpdateBattleIntro picks the 0.4–0.58 segment and gets localT = 0.09 / 0.18 =
        /// 0.5, so the overlay is halfway from red back to black. Past 1.39 s it holds the last
        /// colour.
        /// </summary>
        private static readonly Single[] BATTLE_WARNING_TRANSITION_TIMES = { 0f, 0.4f, 0.58f, 0.82f, 1f, 1.24f, 1.39f };
        private static readonly Color[] BATTLE_WARNING_TRANSITION_COLORS = {
            BATTLE_WARNING_COLOR_A,
            BATTLE_WARNING_COLOR_B,
            BATTLE_WARNING_COLOR_A,
            BATTLE_WARNING_COLOR_B,
            BATTLE_WARNING_COLOR_A,
            BATTLE_WARNING_COLOR_B,
            BATTLE_WARNING_COLOR_A
        };

        /// <summary>
        /// "Battle Warning" animation
        /// </summary>
        private const String BATTLE_WARNING_ANIM = "2d\\Animations\\Menu\\BattleWarning\\Battlewarning";
        
        /// <summary>
        /// Time between consecutive beeps
        /// </summary>
        private const Single BATTLE_WARNING_SOUND_INTERVAL = 0.8f;

        /// <summary>
        /// Number of times the sound should repeat
        /// </summary>
        private const Int32 BATTLE_WARNING_SOUND_COUNT = 3;



        /// <summary>
        /// Death spotlight
        /// </summary>
        private const String DEATH_SPOTLIGHT_CORNER_TEXTURE = "HUD\\Transition\\DeathCornerShape";

        /// <summary>
        /// Maximum distance the corners start off at, in pixels.
        /// </summary>
        private const Single DEATH_START_DISTANCE = 180f;

        /// <summary>
        /// Minimum distance the corners end off at, in pixels.
        /// </summary>
        private const Single DEATH_END_DISTANCE = -200f;

        /// <summary>
        /// Duration of the death transition
        /// </summary>
        private const Single DEATH_DURATION = 0.6f;

        /// <summary>
        /// Halves the horizontal spread of the death spotlight corners. With the distances below,
        /// UpdateDeath moves the corners from (90, 180) px away from the player to (-100, -200), so
        /// they sweep in and cross over the player.
        /// </summary>
        private static readonly Vector2 DEATH_SCROLL_RATIO = new Vector2(0.5f, 1.0f);

        /// <summary>
        /// Colour that fills the secondary view behind the wipe anchor icon.
        /// </summary>
        private static readonly Color WIPE_BACKGROUND_COLOR = Color.Black;

        /// <summary>
        /// Room lockdown darkness.
        /// </summary>

        private static readonly Color BATTLE_ROOM_AMBIENT_COLOR = new Color(8, 8, 24);
        /// <summary>
        /// Battle tint alpha while a lockdown battle runs. When the battle ends, the tint fades
        /// from 0.2 to 0 over 0.5 s as battleInactiveFadeOutTimer counts down.
        /// </summary>
        private static readonly Single BATTLE_ROOM_AMBIENT_OPACITY = 0.2f;
        private static readonly Single BATTLE_ROOM_INACTIVE_FADE_IN_DURATION = 0.5f;

        /// <summary>
        /// Slowmo overlay color and opacity
        /// </summary>

        private static readonly Color SLOWMO_COLOR = new Color(12, 12, 12);
        /// <summary>
        /// Slow-motion tint alpha. Tick scales it by the scene's ShaderIntensity.
        /// </summary>
        private static readonly Single SLOWMO_OPACITY = 0.25f;

        /// <summary>
        /// Map wipe
        /// </summary>
        public const String WIPE_MASK_TEXTURE = "HUD\\Transition\\RoomSwitchWipeShape";
        /// <summary>
        /// UpdateScreenWipe adds these half extents to the screen-size travel when it moves the
        /// mask sample window. For a left wipe the window's X runs from -(screen width + 8) at
        /// progress 0 to +142 at progress 1.
        /// </summary>
        public const Int32 WIPE_MASK_HALF_WIDTH = 142;
        public const Int32 WIPE_MASK_HALF_HEIGHT = 192;
        /// <summary>
        /// Anchor icon drawn in the secondary view. UpdateScreenWipe advances its animation only
        /// while wipe progress is 0.45 or more.
        /// </summary>
        public const String WIPE_ANCHOR_ANIM = "2d\\Animations\\Menu\\WipeTransition\\Wipetransition";

        #region POPUPS
        /// <summary>
        /// The fog layers drift left at 15 and 8 px per second. They also bob vertically by
        /// sin(angle) × 4 px; angle speeds of π/4 and π/2 rad/s give bob periods of 8 s and 4 s.
        /// </summary>
        private static readonly Vector2 Fog1Speed = new Vector2(-15f, 0f);
        private static readonly Vector2 Fog2Speed = new Vector2(-8f, 0f);
        private static readonly Single Fog1AngleSpeed = (Single)Math.PI / 4f;
        private static readonly Single Fog2AngleSpeed = (Single)Math.PI / 2f;

        /// <summary>
        /// Critical health border texture.
        /// </summary>
        private const String CRITICAL_HEALTH_BORDER_TEXTURE = "HUD\\CriticalHealthBorders";

        /// <summary>
        /// Constants pertaining to the end screen for demo.
        /// </summary>
        private const Single DEMO_END_SCREEN_FADE_DURATION = 0.3f;
        /// <summary>
        /// How long StateDemoEnd shows its end screen before completing the mission and moving on.
        /// The screen itself fades in over the 0.3 s above.
        /// </summary>
        private const Single DEMO_END_WAIT_DURATION = 5f;

        /// <summary>
        /// Constants pertaining to how long to show the unlock message.
        /// </summary>
        private const Single POPUP_MESSAGE_DURATION = 5f;

        /// <summary>
        /// Constants pertaining to how long to slide in and out for unlock message.
        /// </summary>
        private const Single POPUP_SLIDE_IN_DURATION = 0.3f;

        /// <summary>
        /// The popup's hidden spot is 32 px below its resting spot. Both slides ease with a quarter
        /// sine over 0.3 s.
        /// </summary>
        private const Single POPUP_SLIDE_OUT_DURATION = 0.3f;
        private const Single POPUP_HIDDEN_OFFSET = 32f;
        #endregion

        #region UNLOCKS
        /// <summary>
        /// Backing panel for popups. RenderPopup draws it so that its bottom edge sits on
        /// popupOffset.Y.
        /// </summary>
        private const String POPUP_AREA_TEXTURE = "HUD\\PopupArea";
        #endregion

        #region FOG
        /// <summary>
        /// Fog layers drawn over the map while the mission's Fog variant is set. On GhostShip
        /// missions the ghost pair replaces them.
        /// </summary>
        private const String FOG1_TEXTURE = "HUD\\Fog01";
        private const String FOG2_TEXTURE = "HUD\\Fog02";
        private const String FOG1_GHOST_TEXTURE = "HUD\\Fog01_Ghost";
        private const String FOG2_GHOST_TEXTURE = "HUD\\Fog02_Ghost";
        #endregion
        #endregion
        #region PRIVATE FIELDS

        #region HUD MENU

        /// <summary>
        /// Loaded in Init. Reset, Tick and every render method use it, so none of them may run
        /// first.
        /// </summary>
        private GameMenu menu = null;

        private Boolean loaded = false;

        /// <summary>
        /// Full-screen colour drawn in RenderOverDrapes when its alpha is above zero and the game
        /// is not paused. UpdateBattleIntro sets it; Reset and SwitchRoom clear it.
        /// </summary>
        private Color overlayColor = Color.Transparent;

        /// <summary>
        /// Makes the battle warning play once per room. Reset and SwitchRoom clear it, and
        /// UpdateBattleIntro sets it when the warning starts.
        /// </summary>
        private Boolean battleIntroPlayed = true;
        private AnimatedObject2d battleIntroAnim = new AnimatedObject2d();

        /// <summary>
        /// Current hurt shake offset.
        /// </summary>
        private Vector2 hurtShake = Vector2.Zero;

        /// <summary>
        /// The consant value of how much the screen should move, to return to 0, per tick.
        /// </summary>
        private Vector2 hurtShakeOffsetPerTick = Vector2.Zero;

        /// <summary>
        /// How much the texture should scroll to make a distance effect.
        /// </summary>
        private Vector2 deathDistance = Vector2.Zero;

        /// <summary>
        /// Player death animation drawn inside the death spotlight. Its Finished flag sets
        /// DeathFinished.
        /// </summary>
        private AnimatedObject2d deathPlayerAnim = new AnimatedObject2d();
        private AnimatedObject2d wipeAnchorIcon = new AnimatedObject2d();

        /// <summary>
        /// Modal screens owned by the HUD. Each frame Tick passes them the controller, then ticks
        /// them; RenderOverDrapes draws them.
        /// </summary>
        private ButtonMashMinigame buttonMashMinigame = new ButtonMashMinigame();
        private LevelUpScreen levelUpScreen = new LevelUpScreen();
        private PerkHelpScreen perkHelpScreen = new PerkHelpScreen();

        /// <summary>
        /// Controller for menu input. The menu states read Accept, Cancel and other presses from
        /// it, so it must be set before any menu opens.
        /// </summary>
        private MainController controller = null;

        #region MENU OBJECTS
        #region GROUPS
        private ColoredBoxControl alwaysVisibleGroup = null;

        private GroupControl darkenedTopGroup = null;
        private GroupControl alwaysVisibleTopGroup = null;

        private GroupControl darkenedBottomGroup = null;
        private GroupControl alwaysVisibleBottomGroup = null;

        private ColoredBoxControl coreOverlay = null;
        private GroupControl coreGroup = null;

        private ColoredBoxControl globalOverlay = null;

        #endregion
        #region TOP RIGHT CORNER

        /// <summary>
        /// The bar's Value shows playerHealth and its OldValue shows playerOldHealth. Both chase
        /// the real HP, at different speeds.
        /// </summary>
        private HPControl playerHealthMeter = null;
        private FloatTextControl hpControl = null;
        private FloatTextControl maxHPControl = null;

        private AnimatedIconMeterControl shieldIcon = null;
        private FloatTextControl shieldControl = null;

        private AnimatedIconMeterControl keyIcon = null;
        private FloatTextControl keyControl = null;
        private AnimatedIconMeterControl masterKeyControl = null;

        #endregion
        #region TOP LEFT CORNER
        private MenuTextureControl subweaponArea = null;
        private AnimatedObjectControl subweaponIcon = null;
        private Texture2D subweaponAreaFlashTexture = null;
        /// <summary>
        /// Counts down the flash shown when the subweapon changes. While it is positive the icon is
        /// hidden and the flash texture replaces the frame.
        /// </summary>
        private Single subweaponAreaFlashTimer = 0f;
        /// <summary>
        /// Counts down the 0.3 s disabled-icon feedback started by DoSubweaponNoWeapon.
        /// </summary>
        private Single subweaponNoWeaponUseTimer = 0f;

        private AnimatedObjectControl creditIcon = null;
        private FloatTextControl creditControl = null;
        /// <summary>
        /// Set to 0.03 s when the credit total changes. While it is positive, the credit icon shows
        /// its second texture and the count text bobs.
        /// </summary>
        private Single creditIconFlashTimer = 0f;

        private AnimatedObjectControl blackMarketCoinIcon = null;
        private FloatTextControl blackMarketCoinControl = null;

        private MenuTextControl chainHeading = null;
        private FloatTextControl chainCounter = null;
        private MenuTextControl chainXControl = null;

        private MinimapControl minimapControl = null;

        private BossHealthBarControl bossHealthMeter = null;
        private FloatTextControl bossHPControl = null;
        private FloatTextControl bossMaxHPControl = null;

        #endregion
        #region TIMER
        private MenuTextControl timerControl = null;
        #endregion
        private MenuTextureControl coreArea = null;
        private AnimatedObjectControl coreIcon = null;
        private FloatTextControl coreCountControl = null;
        private FloatTextControl coreMaxControl = null;

        #region PLAYER STATUS & MINIMAP

        /// <summary>
        /// Displayed health values that chase status.HP. On damage the front value drops fast
        /// (2500/s² up to 400/s) and the old value trails (400/s² up to 600/s). On healing the
        /// roles swap: the old value leads and the front value fills in behind it.
        /// </summary>
        private Single playerOldHealth = 0f;
        private Single playerOldHealthSpeed = 0f;

        private Single playerHealth = 0f;
        private Single playerHealthSpeed = 0f;

        #endregion

        #region BOSS HEALTH BAR

        /// <summary>
        /// Boss currently shown. When EnemyManager reports a different boss instance, the bar
        /// restarts from zero.
        /// </summary>
        private Enemy boss = null;

        /// <summary>
        /// Fade timer, set to 0.8 s whenever a boss appears or leaves. After the boss is gone, the
        /// bar hides only once this runs out.
        /// </summary>
        private Single bossTimer = 0f;

        /// <summary>
        /// Displayed boss values. bossHealth fills quickly during the intro and then snaps down
        /// with damage; bossOldHealth trails at up to 100 HP/s so the chunk just lost stays
        /// visible.
        /// </summary>
        private Single bossOldHealth = 0f;
        private Single bossOldHealthSpeed = 0f;

        private Single bossHealth = 0f;
        private Single bossHealthSpeed = 0f;

        #endregion

        #region BATTLE INTRO

        /// <summary>
        /// Countdown to the next beep and the number of beeps left for the battle warning.
        /// </summary>
        private Single battleWarningSoundTimer = 0f;
        private Single battleWarningSoundCounter = 0f;

        #endregion

        /// <summary>
        /// True while a lockdown battle room is uncleared. It drives the ambient tint, the reward
        /// icons and the speed reward timer.
        /// </summary>
        private Boolean battleActive = false;
        private Single battleInactiveFadeOutTimer = 0f;

        #region HURT

        /// <summary>
        /// Remaining hurt shake time. UpdateHurt shakes the subweapon frame while it is positive.
        /// </summary>
        private Single hurtShakeTimer = 0f;

        #endregion

        #region DEATH
        private Texture2D deathSpotlightTexture = null;
        /// <summary>
        /// Death effect progress. UpdateDeath eases the fade opacity from the timer, and
        /// RenderOverDrapes reads it.
        /// </summary>
        private Single deathFadeOpacity = 0f;
        private Single deathTimer = 0f;
        #endregion

        #region SCREEN WIPE
        /// <summary>
        /// Active wipe. wipeTimer starts at minus the delay, so progress stays clamped at 0 until
        /// the delay has passed. wipeReverse is set for wipe-ins, making progress run from 1 down
        /// to 0.
        /// </summary>
        private PathDirections wipeDirection = PathDirections.None;
        private Boolean wipeReverse = false;
        private Single wipeTimer = 0f;
        private Single wipeDuration = 0f;
        private Single wipeHold = 0f;

        private Texture2D wipeMaskTexture = null;
        #endregion

        #region CRITICAL HEALTH

        private Texture2D criticalHealthTexture = null;
        /// <summary>
        /// Set while HP is 10 or less and critical health may show. criticalHealthTimer drives the
        /// border pulse.
        /// </summary>
        private Boolean criticalHealthActive = false;

        private Single criticalHealthTimer = 0f;

        #endregion
        #region SLIDE

        /// <summary>
        /// Each slide or fade keeps a direction flag and a timer. Each frame UpdateTransitions
        /// compares the flag with its target; on a change it stores the new direction and restarts
        /// the timer at zero. A reversal mid-slide therefore starts the new slide from its own
        /// beginning, not from the current position.
        /// </summary>
        private Single blackMarketCoinSlideTimer = 0f;
        private Boolean blackMarketCoinSlideDirection = false;

        private Single coinSlideTimer = 0f;
        private Boolean coinSlideDirection = false;

        private Single slideTimer = 0f;
        private Boolean slideDirection = false;

        private Boolean coreOverlayFadeDirection = false;
        private Single coreOverlayFadeTimer = 0f;

        private Boolean coreGroupSlideDirection = false;
        private Single coreGroupSlideTimer = 0f;

        private Boolean globalOverlayFadeDirection = false;
        private Single globalOverlayFadeTimer = 0f;

        /// <summary>
        /// Set by UpdateCoreCount when the current bounty shows a core counter. ShouldShowCoreGroup
        /// needs this as well as CoreGroupVisible.
        /// </summary>
        private Boolean coreHasRequirement = false;

        #endregion
        /// <summary>
        /// Timer shared by the pause, status, options and demo states. Each of their Start steps
        /// resets it, and their 0.34 s slides are computed from it.
        /// </summary>
        private Single pauseTimer = 0f;

        /// <summary>
        /// Mission timer blink. isPink toggles every 0.3 s while 1 to 10 seconds remain.
        /// </summary>
        private Single variantBlinkTimer = 0f;
        private Boolean isPink = false;

        /// <summary>
        /// When set, the credit coin slides out of view.
        /// </summary>
        private Boolean hideGold = false;

        #region 2D PARTICLES USED IN UI
        private MenuParticleSystem particleSystem = null;
        #endregion
        #region POPUPS
        /// <summary>
        /// One popup entry. Entries are pooled between the pending and inactive lists.
        /// SaveErrorMessage tags cross-save error popups so the same error is not queued twice.
        /// </summary>
        private class PopupMessageInfo
        {
            public Boolean Active;
            public LocID Name;
            public LocID Description;
            public Vector2 ItemOffset;
            public String ItemAnimationSetPath;
            public Int32 ItemAnimationID;
            public String ContainerAnimationSetPath;
            public Int32 ContainerAnimationID;
            public ParisNetworkErrorMessage SaveErrorMessage;
        }

        /// <summary>
        /// Pending popups show in FIFO order. Finished entries go to the inactive list, and
        /// AddPopup reuses them from its end.
        /// </summary>
        private List<PopupMessageInfo> popupMessagePending = new List<PopupMessageInfo>();
        private List<PopupMessageInfo> popupMessageInactive = new List<PopupMessageInfo>();

        /// <summary>
        /// Popup on screen and its remaining time. The timer is held at zero while no message is
        /// current.
        /// </summary>
        private PopupMessageInfo popupCurrentMessage = null;
        private Single popupTimer = 0f;

        private AnimatedObject2d popupItemAnimator = new AnimatedObject2d();
        private AnimatedObject2d popupContainerAnimator = new AnimatedObject2d();

        private Vector2 popupOffset = Vector2.Zero;

        private Texture2D popupAreaTexture = null;

        /// <summary>
        /// Set when a new popup becomes current. While it is set, RenderPopup rewraps the
        /// description into popupWrapDescLines.
        /// </summary>
        private Boolean popupWrapShouldUpdate = false;
        private List<String> popupWrapDescLines = new List<String>(3);

        #endregion
        #region BOSS BAR FOG ENHANCEMENT
        private Texture2D fog1Texture = null;
        private Texture2D fog2Texture = null;

        private Texture2D fog1GhostTexture = null;
        private Texture2D fog2GhostTexture = null;

        /// <summary>
        /// Fog scroll offsets in texture pixels. X drifts steadily; Y is recomputed from the bob
        /// angles each tick.
        /// </summary>
        private Vector2 fog1Scroll = new Vector2();
        private Vector2 fog2Scroll = new Vector2();

        private Single fog1Angle = 0f;
        private Single fog2Angle = 0f;
        #endregion
        #region EMP
        /// <summary>
        /// EMP effect state. Intensity eases to 1 over 0.1 s while EmpActive is set and back to 0
        /// over 0.3 s after. The spawn timer spaces freeze blasts 0.2 s apart.
        /// </summary>
        private Single empEffectIntensity = 0f;
        private Single empFadeTimer = 0f;
        private Boolean empFadeDirection = false;
        private Single empParticlePatternSpawnTimer = 0f;

        private static readonly Color EMP_AMBIENT_COLOR = new Color(80, 175, 248);

        private const Single EMP_AMBIENT_OPACITY = 0.3f;
        private const Single EMP_COLOR_FADE_IN_DURATION = 0.1f;
        private const Single EMP_COLOR_FADE_OUT_DURATION = 0.3f;

        private const Single EMP_SPARKLE_INTERVAL = 0.2f;
        #endregion
        #region SUBWEAPON AREA
        /// <summary>
        /// Flash length shared by the subweapon frame, heal, shield, key, master key and core icon
        /// flashes.
        /// </summary>
        private const Single SUBWEAPON_FLASH_TIME = 0.06f;
        private const Single SUBWEAPON_NOWEAPON_TIME = 0.3f;
        #endregion
        #region MAX CLAW SPEED
        /// <summary>
        /// Music dim level used in slow motion and while the pause menu is open.
        /// </summary>
        private const Single MUSIC_DIM = 0.15f;
        #endregion
        #region PAUSE
        /// <summary>
        /// Pause menu entries in display order. Init builds one item per value, and StatePaused
        /// casts the selection index back to this enum, so the order must match PAUSE_MENU_NAMES.
        /// </summary>
        private enum PauseMenuItems
        {
            ResumeGame,
            Status,
            Options,
            BackToHub,
            ExitGame,
            Count
        }

        private static readonly LocID[] PAUSE_MENU_NAMES = {
            LocID.mnuResumeGame,
            LocID.mnuStatus,
            LocID.mnuOptions,
            LocID.mnuBackToHub,
            LocID.mnuExitGame
        };

        /// <summary>
        /// Backdrop colour for the pause and status menus. Its alpha of 200 is scaled by the
        /// transition ratio.
        /// </summary>
        private static readonly Color PAUSE_COLOR = new Color(0, 0, 0, 200);

        /// <summary>
        /// Length of each pause, status and options menu slide, in seconds.
        /// </summary>
        private const Single PAUSE_TRANSITION_TIME = 0.34f;

        /// <summary>
        /// HUD modes, passed to the FSM as Byte casts. AddStates registers one handler per value in
        /// this same order. Count also serves as 'no pending transition' in pauseNextState.
        /// </summary>
        private enum States
        {
            Idle,
            CoreCollectMinigame,
            BoosterMinigame,
            LevelUp,
            PerkHelp,
            Paused,
            DemoPaused,
            DemoEnd,
            StatusMenu,
            OptionsMenu,
            TutorialFoundCompass,
            BountyCardMinigame,
            WhistleMinigame,
            EndGameFeedGhostGem,
            WaitForSaveFinish,
            Count,
        }
        /// <summary>
        /// Target of a pending menu exit. While it is not Count, the current menu plays its slide
        /// in reverse and changes state once pauseTimer reaches 0.34 s.
        /// </summary>
        private States pauseNextState = States.Count;

        private GroupControl pauseMenu = null;
        private SelectionMenuControl pauseMenuSelectionControl = null;
        private MenuTextureControl pauseMenuBanner = null;
        private MenuTextControl pauseMenuHeader = null;

        private DestinationBuffsControl pauseMenuDestinationBuffsControl = null;
        private MenuTextControl pauseMenuDestinationName = null;
        /// <summary>
        /// Where the destination name settles. StatePaused's Start step computes it from whether
        /// the boss description is shown.
        /// </summary>
        private Vector3 pauseMenuDestinationNameEndPosition = Vector3.Zero;
        private DialogControl pauseMenuDestinationBossDescription = null;

        /// <summary>
        /// Set when the player leaves the run from the pause menu. Once saving ends,
        /// StateWaitForSaveFinish clears it and loads the title menu.
        /// </summary>
        private Boolean saveCompleteShouldSendToTitle = false;

        private GroupControl statusMenu = null;
        private PickControl statusMenuPickControl = null;
        private CategoryTabControl statusMenuCategoryControl = null;
        private DialogControl statusMenuDialogControl = null;
        private BossHealthBarControl statusMenuExperience = null;
        private FloatTextControl statusMenuExperienceLevel = null;
        private MenuTextControl statusMenuNextExperience = null;
        private AnimatedObjectControl statusMenuPortrait = null;
        private MenuTextureControl statusMenuBottomBanner = null;

        private GroupControl optionsMenu = null;
        private SelectionMenuControl optionsMenuSelectionControl = null;
        private InlineMenuControl viewControls = null;

        private ButtonDisplay buttonDisplay = new ButtonDisplay();

        /// <summary>
        /// Options menu logic. Init wires its controls; StateOptionsMenu calls Enter, Tick, Accept,
        /// Cancel, MenuActionY and Exit.
        /// </summary>
        private OptionsMenuBehavior optionsMenuBehavior = new OptionsMenuBehavior();

        private DialogControl exitConfirmDialog = null;
        private SelectionMenuControl exitConfirmSelection = null;
        #endregion
        #region PICKED UP ITEM
        private AnimatedObjectControl speedRewardIcon = null;
        private AnimatedObjectControl perfectRewardIcon = null;
        #endregion
        #region MOUSE CURSOR

        private AnimatedObject2d mouseCursorAnim = new AnimatedObject2d();

        #endregion
        #endregion
        #endregion
        #endregion
        #region HUD PROPERTIES
        #region MENU

        /// <summary>
        /// True between Reset and Uninit.
        /// </summary>
        public Boolean Loaded
        {
            get { return loaded; }
            private set { loaded = value; }
        }

        /// <summary>
        /// Target visibility of the HUD bars. UpdateTransitions slides the bars toward it, and
        /// ShouldUpdateGameTime requires it to be set.
        /// </summary>
        public Boolean Visible
        {
            get;

            set;
        }

        private Player player = null;
        /// <summary>
        /// Changing the player refreshes the HUD at once with a zero-length Tick, so Init must
        /// already have run.
        /// </summary>
        public Player Player
        {
            get { return player; }
            set {
                if (player != value) {
                    player = value;

                    Tick(0f);
                }
            }
        }

        public MainController Controller
        {
            get { return controller; }
            set { controller = value; }
        }

        private PlayerStatus status = null;
        /// <summary>
        /// Changing the status refreshes the HUD with a zero-length Tick and passes the
        /// RevealSmallTreasures stat to the minimap.
        /// </summary>
        public PlayerStatus Status
        {
            get { return status; }
            set {
                if (status != value) {
                    status = value;

                    Tick(0f);

                    if (minimapControl != null && status != null) {
                        minimapControl.RevealSmallTreasures = (status.Stats.RevealSmallTreasures > 0);
                    }
                }
            }
        }



        /// <summary>
        /// True in every state except Idle, including minigames and the save wait.
        /// </summary>
        public Boolean InMenu
        {
            get { return (!fsm.IsInState((Byte)States.Idle)); }
        }

        /// <summary>
        /// The getter is true when the base flag is set or a pause-type menu is open. The setter
        /// acts only when the base flag changes. Pausing from gameplay pauses all sounds and opens
        /// the pause menu, or in demo mode the demo pause screen, without the menu sound. Any other
        /// change resumes all sounds, including unpausing and pausing during a minigame or demo
        /// screen.
        /// </summary>
        public override Boolean Paused
        {
            get {
                return base.Paused || 
                    fsm.IsInState((Byte)States.Paused) ||
                    fsm.IsInState((Byte)States.DemoPaused) ||
                    fsm.IsInState((Byte)States.StatusMenu) ||
                    fsm.IsInState((Byte)States.OptionsMenu);
            }
            set {
                Boolean pausableChange = (base.Paused != value);

                base.Paused = value;

                if (pausableChange) {
                    if (value && 
                        !fsm.IsInState((Byte)States.CoreCollectMinigame) && 
                        !fsm.IsInState((Byte)States.BoosterMinigame) &&
                        !fsm.IsInState((Byte)States.BountyCardMinigame) &&
                        !fsm.IsInState((Byte)States.DemoEnd) &&
                        !fsm.IsInState((Byte)States.DemoPaused) &&
                        !fsm.IsInState((Byte)States.Paused)) {
                        AudioManager.Singleton.PauseAllSounds();
                        if (CheatManager.Singleton.IsActive(GameCheats.DemoMode)) {
                            fsm.ChangeState((byte)States.DemoPaused);
                            return;
                        }

                        AudioManager.Singleton.PlaySound((Int32)SndID.PlaceholderSound_MenuVALID, -1);
                        fsm.ChangeState((Byte)States.Paused);
                    } else {
                        AudioManager.Singleton.ResumeAllSounds();
                    }
                }
            }
        }

        /// <summary>
        /// Game time stops during cutscenes, while the HUD is hidden, and in every state except
        /// Idle.
        /// </summary>
        public override Boolean ShouldUpdateGameTime
        {
            get {
                if (player != null && player.IsInCutscene) {
                    return false;
                }

                return Visible && (fsm.IsInState((Byte)States.Idle));
            }
        }

        /// <summary>
        /// Critical health borders show in demo mode or during a run, never during a cutscene.
        /// </summary>
        public Boolean ShouldShowCriticalHealth
        {
            get {
                if (player != null && player.IsInCutscene) {
                    return false;
                }

                return CheatManager.Singleton.IsActive(GameCheats.DemoMode) || (GameInfo.Singleton.Condition == GameInfo.GameCondition.InRun);
            }
        }

        public PathDirections WipeDirection
        {
            get { return wipeDirection; }
        }

        /// <summary>
        /// True for wipe-ins started by ScreenWipeIn.
        /// </summary>
        public Boolean WipeGoingIn
        {
            get { return wipeReverse; }
        }

        public MenuParticleSystem ParticleSystem
        {
            get { return particleSystem; }
        }

        public Boolean IsBattleIntroVisible
        {
            get { return battleIntroAnim.Visible; }
        }

        /// <summary>
        /// The core group shows only when a caller asks for it and the bounty has a core counter.
        /// </summary>
        private Boolean ShouldShowCoreGroup
        {
            get { return (CoreGroupVisible && coreHasRequirement); }
        }

        public Boolean CoreOverlayVisible
        {
            get;

            set;
        }

        public Boolean CoreGroupVisible
        {
            get;

            set;
        }

        public BountyTypes BountyOverride
        {
            get;

            set;
        }

        public Boolean GlobalOverlayVisible
        {
            get;

            set;
        }

        /// <summary>
        /// StartDeath sets this and Reset clears it. DeathFinished follows the death animation, not
        /// the 0.6 s spotlight.
        /// </summary>
        public Boolean DeathActive
        {
            get;

            private set;
        }

        public Boolean DeathFinished
        {
            get;

            private set;
        }

        public Boolean ShouldShowBlackMarketCoin
        {
            get;
            set;
        }

        /// <summary>
        /// When set, the black market coin hides itself once BlackMarketCoinAutoHideDelay drops
        /// below zero.
        /// </summary>
        public Boolean BlackMarketCoinAutoHide
        {
            get;
            set;
        }

        public Single BlackMarketCoinAutoHideDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Tick clears this at its end, so callers must set it every frame to keep the EMP effect
        /// running.
        /// </summary>
        public Boolean EmpActive
        {
            get;
            set;
        }

        /// <summary>
        /// Forces the subweapon change flash on the next UpdatePlayerStatus, which then clears it.
        /// </summary>
        public Boolean PickedUpNewSubweapon
        {
            get;
            set;
        }

        /// <summary>
        /// Cleared when the core, booster and bounty card minigames end.
        /// </summary>
        public DropCategoryType MinigameBonusItemCategory
        {
            get;
            set;
        }

        public Boolean HideGold
        {
            get { return hideGold; }
            set { hideGold = value; }
        }

        private Single defaultVolumeRatio = 0f;

        /// <summary>
        /// Music dim level used when neither slow motion nor EMP applies. Reset sets it to 1.
        /// </summary>
        public Single DefaultVolumeRatio
        {
            get { return defaultVolumeRatio; }
            set { defaultVolumeRatio = value; }
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Reserves particle patterns and object pools for the HUD's effects. No content is loaded
        /// until Init.
        /// </summary>
        public SPHud()
        {
            particleSystem = new MenuParticleSystem();
            particleSystem.ReservedPatterns.Add(new MenuParticleSystem.PatternAllocationHint(Effects.ParticlePattern.ParticlePatternTypes.ShellBreak, 4));
            particleSystem.ReservedPatterns.Add(new MenuParticleSystem.PatternAllocationHint(Effects.ParticlePattern.ParticlePatternTypes.FreezeGlobeBreak, 4));
            particleSystem.ReservedPatterns.Add(new MenuParticleSystem.PatternAllocationHint(Effects.ParticlePattern.ParticlePatternTypes.FullscreenFreezeBlast, 4));
            particleSystem.ReservedPatterns.Add(new MenuParticleSystem.PatternAllocationHint(Effects.ParticlePattern.ParticlePatternTypes.WhiteStar, 5));
            particleSystem.AddObjectPool("FX\\MenuPickupFX", 12);
            particleSystem.AddObjectPool("FX\\MenuPickupSparklingFX", 12);

            BountyOverride = BountyTypes.None;
        }

        /// <summary>
        /// Loads content and caches controls. The menu must be loaded before any lookup, and
        /// OptionsMenuBehavior must receive its controls before its own Init runs. Visible starts
        /// false, so the bars start hidden.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // HUD
            Visible = false;

            slideDirection = false;

            // Battle intro
            battleIntroAnim.AnimationSetPath = BATTLE_WARNING_ANIM;
            battleIntroAnim.Init();

            // Load menu
            menu = ContextManager.Singleton.LoadContent<GameMenu>(MENU);
            menu.Init();

            particleSystem.Init();

            // Get controls
            alwaysVisibleGroup = (ColoredBoxControl)menu.GetGameObjectByName(ALWAYS_VISIBLE_GROUP);

            darkenedTopGroup = (GroupControl)menu.GetGameObjectByName(DARKENED_TOP_GROUP);
            alwaysVisibleTopGroup = (GroupControl)menu.GetGameObjectByName(ALWAYS_VISIBLE_TOP_GROUP);

            darkenedBottomGroup = (GroupControl)menu.GetGameObjectByName(DARKENED_BOTTOM_GROUP);
            alwaysVisibleBottomGroup = (GroupControl)menu.GetGameObjectByName(ALWAYS_VISIBLE_BOTTOM_GROUP);

            playerHealthMeter = (HPControl)menu.GetGameObjectByName(HEALTH_BAR_CONTROL);
            hpControl = (FloatTextControl)menu.GetGameObjectByName(HP_CONTROL);
            maxHPControl = (FloatTextControl)menu.GetGameObjectByName(MAX_HP_CONTROL);

            keyIcon = (AnimatedIconMeterControl)menu.GetGameObjectByName(KEY_ICON);
            keyControl = (FloatTextControl)menu.GetGameObjectByName(KEY_CONTROL);

            shieldIcon = (AnimatedIconMeterControl)menu.GetGameObjectByName(SHIELD_ICON);
            shieldControl = (FloatTextControl)menu.GetGameObjectByName(SHIELD_CONTROL);


            masterKeyControl = (AnimatedIconMeterControl)menu.GetGameObjectByName(MASTER_KEY_CONTROL);

            subweaponArea = (MenuTextureControl)menu.GetGameObjectByName(SUBWEAPON_AREA);
            subweaponIcon = (AnimatedObjectControl)menu.GetGameObjectByName(SUBWEAPON_ICON_CONTROL);
            subweaponAreaFlashTexture = ContextManager.Singleton.LoadContent<Texture2D>(SUBWEAPON_AREA_FLASH_TEXTURE);
            subweaponAreaFlashTimer = 0f;

            creditIcon = (AnimatedObjectControl)menu.GetGameObjectByName(CREDIT_ICON);
            creditControl = (FloatTextControl)menu.GetGameObjectByName(CREDITS_CONTROL);
            creditIconFlashTimer = 0f;

            blackMarketCoinIcon = (AnimatedObjectControl)menu.GetGameObjectByName(BLACK_MARKET_COIN_ICON);
            blackMarketCoinControl = (FloatTextControl)menu.GetGameObjectByName(BLACK_MARKET_COINS_CONTROL);

            minimapControl = (MinimapControl)menu.GetGameObjectByName(MINIMAP_CONTROL);

            bossHealthMeter = (BossHealthBarControl)menu.GetGameObjectByName(BOSS_HEALTH_BAR_CONTROL);
            bossHPControl = (FloatTextControl)menu.GetGameObjectByName(BOSS_HEALTH_HP_CONTROL);
            bossMaxHPControl = (FloatTextControl)menu.GetGameObjectByName(BOSS_HEALTH_MAXHP_CONTROL);


            coreOverlay = (ColoredBoxControl)menu.GetGameObjectByName(CORE_OVERLAY);
            coreGroup = (GroupControl)menu.GetGameObjectByName(CORE_GROUP);
            coreArea = (MenuTextureControl)menu.GetGameObjectByName(CORE_AREA);
            coreIcon = (AnimatedObjectControl)menu.GetGameObjectByName(CORE_ICON);
            coreCountControl = (FloatTextControl)menu.GetGameObjectByName(CORE_COUNT_CONTROL);
            coreMaxControl = (FloatTextControl)menu.GetGameObjectByName(CORE_MAX_CONTROL);

            globalOverlay = (ColoredBoxControl)menu.GetGameObjectByName(GLOBAL_OVERLAY);

            chainHeading = (MenuTextControl)menu.GetGameObjectByName(CHAIN_HEADING_CONTROL);
            chainCounter = (FloatTextControl)menu.GetGameObjectByName(CHAIN_COUNTER_CONTROL);
            chainXControl = (MenuTextControl)menu.GetGameObjectByName(CHAIN_X_CONTROL);

            timerControl = (MenuTextControl)menu.GetGameObjectByName(TIMER);

            // Death animation
            deathSpotlightTexture = ContextManager.Singleton.LoadContent<Texture2D>(DEATH_SPOTLIGHT_CORNER_TEXTURE);

            // Screen wipe
            wipeMaskTexture = ContextManager.Singleton.LoadContent<Texture2D>(WIPE_MASK_TEXTURE);
            wipeAnchorIcon.AnimationSetPath = WIPE_ANCHOR_ANIM;
            wipeAnchorIcon.Init();

            // Other things.
            buttonMashMinigame.Init();
            levelUpScreen.Init();
            perkHelpScreen.Init();

            // Player death animation.
            deathPlayerAnim.AnimationSetPath = "2d\\Animations\\GameObjects\\Player\\jupiter\\Jupiter";
            deathPlayerAnim.Init();

            // Critical health icons
            criticalHealthTexture = ContextManager.Singleton.LoadContent<Texture2D>(CRITICAL_HEALTH_BORDER_TEXTURE);

            //Unlock messages
            popupAreaTexture = ContextManager.Singleton.LoadContent<Texture2D>(POPUP_AREA_TEXTURE);


            // Fog enemies
            fog1Texture = ContextManager.Singleton.LoadContent<Texture2D>(FOG1_TEXTURE);
            fog2Texture = ContextManager.Singleton.LoadContent<Texture2D>(FOG2_TEXTURE);

            fog1GhostTexture = ContextManager.Singleton.LoadContent<Texture2D>(FOG1_GHOST_TEXTURE);
            fog2GhostTexture = ContextManager.Singleton.LoadContent<Texture2D>(FOG2_GHOST_TEXTURE);

            // Picked up item
            speedRewardIcon = (AnimatedObjectControl)menu.GetGameObjectByName(SPEED_REWARD);
            perfectRewardIcon = (AnimatedObjectControl)menu.GetGameObjectByName(PERFECT_REWARD);

            // Pause
            pauseMenu = (GroupControl)menu.GetGameObjectByName(PAUSE_MENU);
            pauseMenuBanner = (MenuTextureControl)menu.GetGameObjectByName(PAUSE_MENU_BANNER);
            pauseMenuHeader = (MenuTextControl)menu.GetGameObjectByName(PAUSE_MENU_HEADER);
            pauseMenuSelectionControl = (SelectionMenuControl)menu.GetGameObjectByName(PAUSE_MENU_SELECTION_CONTROL);

            pauseMenuDestinationBuffsControl = (DestinationBuffsControl)menu.GetGameObjectByName(PAUSE_DESTINATION_BUFFS_CONTROL);
            pauseMenuDestinationName = (MenuTextControl)menu.GetGameObjectByName(PAUSE_DESTINATION_NAME);
            
            pauseMenuDestinationBossDescription = (DialogControl)menu.GetGameObjectByName(PAUSE_DESTINATION_BOSS_DESCRIPTION);

            // Builds one gold text item per PauseMenuItems value. RefreshPositioning lays them out
            // once the last item has been added.
            for (int i = 0; i < (Int32)PauseMenuItems.Count; ++i) {
                TextSelectionItem item = new TextSelectionItem(PAUSE_MENU_NAMES[i],
                    (Int32)FontType.ElementaryGothicBold,
                    FlinthookColors.Gold,
                    Color.White,
                    Color.Gray);

                item.ShadowOffset = new Vector2(0, 1);
                item.Alignement = Renderer.Alignment.MiddleCenter;
                item.Case = TextCase.Uppercase;

                pauseMenuSelectionControl.Add(item);
            }
            pauseMenuSelectionControl.RefreshPositioning();

            saveCompleteShouldSendToTitle = false;

            // The footer starts with Confirm and Back. Each menu state sets ActiveButtons again as
            // it opens.
            buttonDisplay.SetLocID(MenuButtons.Confirm, LocID.mnuConfirm);
            buttonDisplay.SetLocID(MenuButtons.Cancel, LocID.mnuBack);
            buttonDisplay.ActiveButtons = MenuButtons.Confirm | MenuButtons.Cancel;

            // Status
            statusMenu = (GroupControl)menu.GetGameObjectByName(STATUS_MENU);
            statusMenuPickControl = (PickControl)menu.GetGameObjectByName(STATUS_MENU_PICK_CONTROL);
            statusMenuCategoryControl = (CategoryTabControl)menu.GetGameObjectByName(STATUS_MENU_CATEGORY_CONTROL);
            statusMenuDialogControl = (DialogControl)menu.GetGameObjectByName(STATUS_MENU_DIALOG_CONTROL);

            statusMenuExperience = (BossHealthBarControl)menu.GetGameObjectByName(STATUS_MENU_EXPERIENCE);
            statusMenuExperienceLevel = (FloatTextControl)menu.GetGameObjectByName(STATUS_MENU_EXPERIENCE_LEVEL);
            statusMenuNextExperience = (MenuTextControl)menu.GetGameObjectByName(STATUS_MENU_NEXT_EXPERIENCE);

            statusMenuPortrait = (AnimatedObjectControl)menu.GetGameObjectByName(STATUS_MENU_PORTRAIT);
            statusMenuBottomBanner = (MenuTextureControl)menu.GetGameObjectByName(STATUS_MENU_BOTTOM_BANNER);

            // Options
            optionsMenu = (GroupControl)menu.GetGameObjectByName(OPTIONS_MENU);
            optionsMenuSelectionControl = (SelectionMenuControl)menu.GetGameObjectByName(OPTIONS_MENU_SELECTION_CONTROL);

            viewControls = (InlineMenuControl)menu.GetGameObjectByName(VIEW_CONTROLS);

            optionsMenuBehavior.SelectionControl = optionsMenuSelectionControl;
            optionsMenuBehavior.ButtonDisplay = buttonDisplay;
            optionsMenuBehavior.Menu = menu;
            optionsMenuBehavior.ViewControls = viewControls;
            optionsMenuBehavior.OptionsGroup = optionsMenu;
            
            optionsMenuBehavior.Init();


            // The confirmation holds Yes at index 0 and No at index 1. StatePaused reads Selection
            // with those indices.
            exitConfirmDialog = (DialogControl)menu.GetGameObjectByName(EXIT_CONFIRM_DIALOG);
            exitConfirmDialog.Visible = false;
            exitConfirmSelection = (SelectionMenuControl)menu.GetGameObjectByName(EXIT_CONFIRM_SELECTION);
            {
                TextSelectionItem item = new TextSelectionItem(LocID.mnuYes,
                    (Int32)FontType.ElementaryGothicBold,
                    FlinthookColors.Gold,
                    Color.White,
                    Color.Gray);

                item.ShadowOffset = new Vector2(0, 1);
                item.Alignement = Renderer.Alignment.TopLeft;
                item.Case = TextCase.Uppercase;

                exitConfirmSelection.Add(item);
            }
            {
                TextSelectionItem item = new TextSelectionItem(LocID.mnuNo,
                (Int32)FontType.ElementaryGothicBold,
                FlinthookColors.Gold,
                Color.White,
                Color.Gray);

                item.ShadowOffset = new Vector2(0, 1);
                item.Alignement = Renderer.Alignment.TopRight;
                item.Case = TextCase.Uppercase;

                exitConfirmSelection.Add(item);
            }

            exitConfirmSelection.RefreshPositioning();

            // Mouse cursor
            mouseCursorAnim.AnimationSetPath = SPHud.MOUSE_CURSOR_ANIM;
            mouseCursorAnim.Init();
        }

        /// <summary>
        /// Releases the animations and the menu and marks the HUD unloaded. Init must run again
        /// before the HUD is used.
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();

            buttonMashMinigame.Uninit();
            levelUpScreen.Uninit();
            battleIntroAnim.Uninit();
            wipeAnchorIcon.Uninit();
            deathPlayerAnim.Uninit();

            menu.Uninit();

            Loaded = false;
        }

        /// <summary>
        /// Returns the HUD to a hidden, idle start: controls hidden, displayed health and boss
        /// values zeroed, timers cleared, popups dropped and the FSM set to Idle. It ends with a
        /// zero-length Tick so the controls show the cleared values at once.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            battleIntroAnim.Reset();

            menu.Reset();

            particleSystem.Reset();

            // Assigned to the field directly, so the Status setter's Tick and minimap update are
            // skipped. UpdatePlayerStatus does nothing until a status is set again.
            status = null;

            Loaded = true;
            Visible = false;

            slideDirection = false;

            hpControl.Visible = false;
            maxHPControl.Visible = false;

            playerHealthMeter.Value = 0;
            playerHealthMeter.MaxValue = 1;
            playerOldHealth = 0f;
            playerOldHealthSpeed = 0f;
            playerHealth = 0f;
            playerHealthSpeed = 0f;

            chainHeading.Visible = false;
            chainCounter.Visible = false;
            chainXControl.Visible = false;

            minimapControl.Visible = false;

            subweaponIcon.Visible = false;

            keyControl.Visible = false;
            keyControl.Value = 0f;

            shieldControl.Value = 0f;

            masterKeyControl.Visible = false;

            boss = null;
            bossHealth = 0f;
            bossHealthSpeed = 0f;
            bossOldHealth = 0f;
            bossOldHealthSpeed = 0f;

            bossHealthMeter.Visible = false;

            bossTimer = 0f;

            overlayColor = Color.Transparent;

            battleIntroPlayed = false;
            battleIntroAnim.Visible = false;

            battleWarningSoundTimer = 0f;
            battleWarningSoundCounter = 0f;

            battleActive = false;
            battleInactiveFadeOutTimer = 0f;

            hurtShake = Vector2.Zero;
            hurtShakeTimer = 0f;
            hurtShakeOffsetPerTick = Vector2.Zero;

            deathDistance = Vector2.Zero;
            deathFadeOpacity = 0f;
            deathTimer = 0f;
            deathPlayerAnim.Reset();
            deathPlayerAnim.Visible = false;

            DeathActive = false;
            DeathFinished = false;

            wipeDirection = PathDirections.None;
            wipeTimer = 0f;
            wipeHold = 0f;
            wipeDuration = 0f;
            wipeAnchorIcon.Reset();
            wipeAnchorIcon.CurrentAnimation = 0;

            blackMarketCoinSlideTimer = 0f;
            blackMarketCoinSlideDirection = false;

            ShouldShowBlackMarketCoin = false;
            BlackMarketCoinAutoHideDelay = 0f;

            criticalHealthActive = false;
            criticalHealthTimer = 0f;

            coreOverlay.Color = Color.Transparent;
            globalOverlay.Color = Color.Transparent;

            coreOverlayFadeDirection = false;
            coreOverlayFadeTimer = 0f;

            coreGroupSlideDirection = false;
            coreGroupSlideTimer = 0f;
            coreHasRequirement = false;

            globalOverlayFadeDirection = false;
            globalOverlayFadeTimer = 0f;

            GlobalOverlayVisible = false;

            CoreOverlayVisible = false;
            CoreGroupVisible = false;

            BountyOverride = BountyTypes.None;

            EmpActive = false;
            empEffectIntensity = 0f;
            empParticlePatternSpawnTimer = 0f;

            pauseTimer = 0f;
            pauseNextState = States.Count;

            DefaultVolumeRatio = 1f;

            buttonMashMinigame.Reset();
            buttonMashMinigame.Visible = false;

            levelUpScreen.Reset();
            levelUpScreen.Visible = false;

            perkHelpScreen.Reset();
            perkHelpScreen.Visible = false;

            // Snaps every slide and fade to its end so the hidden HUD does not animate out after a
            // reset.
            StopSlide();

            popupMessagePending.Clear();
            popupMessageInactive.Clear();
            popupCurrentMessage = null;
            popupTimer = 0f;
            popupOffset = Vector2.Zero;

            timerControl.Visible = false;

            variantBlinkTimer = 0f;
            isPink = false;

            speedRewardIcon.Visible = false;
            perfectRewardIcon.Visible = false;

            pauseMenu.Visible = false;
            exitConfirmDialog.Visible = false;
            alwaysVisibleGroup.Color = new Color(0, 0, 0, 0);

            statusMenu.Visible = false;

            optionsMenu.Visible = false;

            viewControls.Visible = false;

            PickedUpNewSubweapon = false;

            MinigameBonusItemCategory = DropCategoryType.None;

            mouseCursorAnim.Reset();
            mouseCursorAnim.CurrentAnimation = (Int32)ReticuleAnimList.Reticulemouse;

            fsm.SetState((Byte)States.Idle);

            Tick(0f);
        }

        /// <summary>
        /// Registers one handler per States value, in enum order, after the base states.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();

            fsm.AddState(new FSM.State(StateIdle));

            fsm.AddState(new FSM.State(StateCoreCollectMinigame));
            fsm.AddState(new FSM.State(StateBoosterMinigame));
            fsm.AddState(new FSM.State(StateLevelUp));
            fsm.AddState(new FSM.State(StatePerkHelp));
            fsm.AddState(new FSM.State(StatePaused));
            fsm.AddState(new FSM.State(StateDemoPaused));
            fsm.AddState(new FSM.State(StateDemoEnd));
            fsm.AddState(new FSM.State(StateStatusMenu));
            fsm.AddState(new FSM.State(StateOptionsMenu));
            fsm.AddState(new FSM.State(StateTutorialFoundCompass));
            fsm.AddState(new FSM.State(StateBountyCardMinigame));
            fsm.AddState(new FSM.State(StateWhistleMinigame));
            fsm.AddState(new FSM.State(StateEndGameFeedGhostGem));
            fsm.AddState(new FSM.State(StateWaitForSaveFinish));
        }

        /// <summary>
        /// Only the destination buffs need regenerating, because their wrapped strings depend on
        /// the language.
        /// </summary>
        public override void OnLanguageChanged()
        {
            if (pauseMenuDestinationBuffsControl != null) {
                pauseMenuDestinationBuffsControl.GenerateWrappedVariantStrings();
            }
        }

        public void Pause()
        {
        }

        #region HUD METHODS

        /// <summary>
        /// Clears the battle warning, its overlay and the battle tint so the next room starts clean
        /// and can play its own warning.
        /// </summary>
        public void SwitchRoom()
        {
            overlayColor = Color.Transparent;
            battleIntroPlayed = false;
            battleIntroAnim.Visible = false;
            battleWarningSoundTimer = 0f;
            battleWarningSoundCounter = 0f;
            battleActive = false;
            battleInactiveFadeOutTimer = 0f;
        }

        /// <summary>
        /// Each Start method stores what its screen needs and then enters the matching state; that
        /// state's Start step begins the screen.
        /// </summary>
        public void StartCoreCollectMinigame(CoreShellData.Type coreShell)
        {
            buttonMashMinigame.CoreShell = coreShell;

            fsm.ChangeState((Byte)States.CoreCollectMinigame);
        }

        public void StartBoosterPackMinigame()
        {
            fsm.ChangeState((Byte)States.BoosterMinigame);
        }

        public void StartTutorialFoundCompass()
        {
            fsm.ChangeState((Byte)States.TutorialFoundCompass);
        }

        public void StartEndGameFeedGhostGem()
        {
            fsm.ChangeState((Byte)States.EndGameFeedGhostGem);
        }

        public void StartBountyCardMinigame(BountyTypes bounty)
        {
            buttonMashMinigame.Bounty = bounty;

            fsm.ChangeState((Byte)States.BountyCardMinigame);
        }

        public void StartWhistleMinigame()
        {
            fsm.ChangeState((Byte)States.WhistleMinigame);
        }

        /// <summary>
        /// Opens the status menu from gameplay only: any minigame, demo screen, the pause menu or
        /// the status menu itself blocks it. The base flag is set directly so the Paused setter
        /// does not open the pause menu. In demo mode the game and sounds pause but the menu does
        /// not open.
        /// </summary>
        public void StatusMenu()
        {
            if (!fsm.IsInState((Byte)States.CoreCollectMinigame) &&
                !fsm.IsInState((Byte)States.BoosterMinigame) &&
                !fsm.IsInState((Byte)States.BountyCardMinigame) &&
                !fsm.IsInState((Byte)States.TutorialFoundCompass) &&
                !fsm.IsInState((Byte)States.WhistleMinigame) &&
                !fsm.IsInState((Byte)States.EndGameFeedGhostGem) &&
                !fsm.IsInState((Byte)States.DemoEnd) &&
                !fsm.IsInState((Byte)States.DemoPaused) &&
                !fsm.IsInState((Byte)States.Paused) &&
                !fsm.IsInState((Byte)States.StatusMenu)) {
                base.Paused = true;
                AudioManager.Singleton.PauseAllSounds();

                if (!CheatManager.Singleton.IsActive(GameCheats.DemoMode)) {
                    AudioManager.Singleton.PlaySound((Int32)SndID.PlaceholderSound_MenuVALID, -1);
                    fsm.ChangeState((Byte)States.StatusMenu);
                }
            }
        }

        /// <summary>
        /// Call to start a level up.
        /// </summary>
        public void StartLevelUp(Int32 experienceLevel)
        {
            levelUpScreen.StartLevelUp(experienceLevel);
            fsm.SetState((Byte)States.LevelUp);
        }

        /// <summary>
        /// Call to open the restocked black market screen without first level up.
        /// </summary>
        public void StartBlackMarketLevelUpRestocked(Int32 experienceLevel)
        {
            levelUpScreen.StartBlackMarketRestockedLevelUp(experienceLevel);
            fsm.SetState((Byte)States.LevelUp);
        }

        /// <summary>
        /// Call to open the restocked black market screen after a bounty is defeated.
        /// </summary>
        public void StartBlackMarketRestockedBountyDefeated(BountyTypes bounty)
        {
            levelUpScreen.StartBlackMarketRestockedBountyDefeated(bounty);
            fsm.SetState((Byte)States.LevelUp);
        }

        public void StartBlackMarketFirstTime()
        {
            levelUpScreen.StartBlackMarketFirstTime();
            fsm.ChangeState((Byte)States.LevelUp);
        }

        public void StartBlackMarketLockedOut()
        {
            levelUpScreen.StartBlackMarketLockedOut();
            fsm.ChangeState((Byte)States.LevelUp);
        }

        public void StartChallengesLockedOut(ParisNetworkErrorMessage message)
        {
            levelUpScreen.StartChallengesLockedOut(message);
            fsm.ChangeState((Byte)States.LevelUp);
        }

        /// <summary>
        /// Shows a network error only when the FSM is not in LevelUp and the level-up screen is not
        /// already on its network error screen, so repeated errors do not restart it.
        /// </summary>
        public void StartNetworkError(ParisNetworkErrorMessage message)
        {
            if (fsm.CurrentState != (Byte)States.LevelUp && levelUpScreen.CurrentScreen != LevelUpScreen.ScreenType.NetworkError) {
                PlayerManager.Singleton.RefreshLocalIDS();
                levelUpScreen.StartNetworkError(message);
                fsm.ChangeState((Byte)States.LevelUp);
            }
        }

        /// <summary>
        /// Call to open the perk help screen.
        /// </summary>
        public void StartPerkHelp()
        {
            // Starts the perk help screen, then enters its state.
            perkHelpScreen.Start();
            fsm.SetState((Byte)States.PerkHelp);
        }

        #region SCREEN WIPE

        /// <summary>
        /// Call to start a full fade out during the specified time in the given direction.
        /// </summary>
        public void ScreenWipeOut(PathDirections direction, Single duration, Single delay, Single hold)
        {
            // Progress stays 0 until the delay passes, then rises to 1 over the duration. The hold
            // counts only when GetWipeProgress is asked to include it. Negative durations and
            // holds clamp to 0. With duration 0.5 and delay 0.2, progress is 0.5 after 0.45 s. The
            // zero-length update applies the mask at once.
            wipeDirection = direction;
            wipeDuration = Math.Max(duration, 0f);
            wipeTimer = -delay;
            wipeHold = Math.Max(hold, 0f);
            wipeReverse = false;

            UpdateScreenWipe(0f);
        }

        /// <summary>
        /// Call to start a full fade in during the specified time from the given direction.
        /// </summary>
        public void ScreenWipeIn(PathDirections direction, Single duration, Single delay, Single hold)
        {
            // Same timing as ScreenWipeOut, but progress is reported as 1 minus the ratio, so the
            // mask window moves the opposite way.
            wipeDirection = direction;
            wipeDuration = Math.Max(duration, 0f);
            wipeTimer = -delay;
            wipeHold = Math.Max(hold, 0f);
            wipeReverse = true;

            UpdateScreenWipe(0f);
        }

        /// <summary>
        /// Stop the active screen wipe, whether it's still active or not.
        /// </summary>
        public void StopScreenWipe()
        {
            // Clearing the direction makes the zero-length update remove the scene's alpha mask.
            wipeDirection = PathDirections.None;

            UpdateScreenWipe(0f);
        }

        /// <summary>
        /// Ratio of elapsed time to duration (plus hold when asked), clamped to 0–1 and flipped for
        /// wipe-ins. With duration 1, hold 0.5 and 0.75 s elapsed, it gives 0.75 without the hold
        /// and 0.5 with it. With no direction or zero duration the ratio is 1, so the result is 1
        /// after a wipe-out and 0 after a wipe-in.
        /// </summary>
        public Single GetWipeProgress(Boolean includeHoldTime)
        {
            Single progress = (wipeDirection != PathDirections.None && wipeDuration != 0f ? ParisMath.Clamp(wipeTimer / (wipeDuration + (includeHoldTime ? wipeHold : 0f)), 0f, 1f) : 1f);

            if (wipeReverse) {
                progress = 1f - progress;
            }

            return progress;
        }

        private void UpdateScreenWipe(Single deltaTime)
        {
            // Without an active scene, neither the mask nor the timer advances.
            if (Scene2d.Active == null) {
                return;
            }

            wipeTimer += deltaTime;

            Single progress = GetWipeProgress(false);

            switch (wipeDirection) {
                case PathDirections.Right:
                case PathDirections.Left:
                {
                    // Horizontal wipe: the mask window slides across the texture. For Left, X =
                    // progress × (142 + travel) − travel, which runs from −travel at 0 to 142 at
                    // 1. For Right the same shift is mirrored from the texture's right edge. The
                    // window is always screen-sized.
                    Int32 travel = (Int32)Constants.GAME_SCREENSIZE.X + 8;
                    Int32 start = (wipeDirection == PathDirections.Right ? wipeMaskTexture.Width - (Int32)Constants.GAME_SCREENSIZE.X : 0);
                    Int32 sign = (wipeDirection == PathDirections.Right ? -1 : 1);

                    Scene2d.Active.AlphaMaskTexture = wipeMaskTexture;
                    Scene2d.Active.AlphaMaskSampleRegion = new Rectangle(start + (Int32)(progress * (WIPE_MASK_HALF_WIDTH + travel) - travel) * sign, 193,
                        (Int32)Constants.GAME_SCREENSIZE.X, (Int32)Constants.GAME_SCREENSIZE.Y);
                }
                break;
                case PathDirections.Up:
                case PathDirections.Down:
                {
                    // Vertical wipe: the same formula on Y, using the screen height and the half
                    // height of 192, mirrored from the bottom edge for Down.
                    Int32 travel = (Int32)Constants.GAME_SCREENSIZE.Y + 8;
                    Int32 start = (wipeDirection == PathDirections.Down ? wipeMaskTexture.Height - (Int32)Constants.GAME_SCREENSIZE.Y : 0);
                    Int32 sign = (wipeDirection == PathDirections.Down ? -1 : 1);

                    Scene2d.Active.AlphaMaskTexture = wipeMaskTexture;
                    Scene2d.Active.AlphaMaskSampleRegion = new Rectangle(141, start + (Int32)(progress * (WIPE_MASK_HALF_HEIGHT + travel) - travel) * sign,
                        (Int32)Constants.GAME_SCREENSIZE.X, (Int32)Constants.GAME_SCREENSIZE.Y);
                }
                break;
                case PathDirections.None:
                default:
                {
                    // No wipe: the alpha mask is removed.
                    Scene2d.Active.AlphaMaskTexture = null;
                }
                break;
            }

            // The anchor icon animates only at progress 0.45 or more. For wipe-ins progress falls,
            // so the icon animates until progress drops below 0.45.
            if (wipeDirection != PathDirections.None && progress >= 0.45f) {
                wipeAnchorIcon.Tick(deltaTime);
            }
        }

        #endregion

        /// <summary>
        /// Gets the animation ID of the currently selected subweapon in the HUD.
        /// </summary>
        public Int32 GetSubweaponAnim(IEffectInfo effectInfo)
        {
            // Matches by reference against four subweapon entries in GameInfo's item table. It
            // returns the animation index that the subweapon icon uses directly, or -1 for
            // anything else, which leaves the empty icon in place.
            var items = GameInfo.Singleton.Items;
            if (effectInfo == items[(int)ItemType.SubBomb]) {
                return 0;
            } else if (effectInfo == items[(int)ItemType.SubBuddy]) {
                return 1;
            } else if (effectInfo == items[(int)ItemType.SubEMP]) {
                return 2;
            } else if (effectInfo == items[(int)ItemType.SubForceField]) {
                return 3;
            }
            return -1;
        }

        /// <summary>
        /// Skipped in demo mode. While a battle-ready, living boss exists outside a menu context,
        /// the bar shows and bossTimer counts down. When the boss goes, bossTimer restarts at 0.8 s
        /// and the bar hides once it runs out.
        /// </summary>
        public void UpdateBossHealth(float deltaTime)
        {
            if (CheatManager.Singleton.IsActive(GameCheats.DemoMode)) {
                return;
            }

            if (!(ContextManager.Singleton.CurrentContext is Menu.MenuBase) &&
                Scene2d.Active != null &&
                EnemyManager.Singleton.Boss != null &&
                EnemyManager.Singleton.Boss.IsReadyForBattle &&
                !EnemyManager.Singleton.Boss.IsDying) {

                // A new boss restarts both displayed values at zero, so the bar fills up as an
                // intro.
                if (boss != EnemyManager.Singleton.Boss) {
                    bossTimer = BOSS_HEALTH_FADE_DURATION;

                    boss = EnemyManager.Singleton.Boss;

                    bossOldHealth = 0f;
                    bossOldHealthSpeed = 0f;

                    bossHealth = 0f;
                    bossHealthSpeed = 0f;
                }

                bossHealthMeter.Visible = true;

                bossTimer -= deltaTime;
                if (bossTimer <= 0f) {
                    bossTimer = 0f;
                }
            } else {
                if (boss != null) {
                    bossTimer = BOSS_HEALTH_FADE_DURATION;

                    boss = null;
                }

                bossTimer -= deltaTime;
                if (bossTimer <= 0f) {
                    bossTimer = 0f;

                    bossHealthMeter.Visible = false;
                }
            }

            if (boss != null && bossHealthMeter.Visible) {
                bossHealthMeter.Value = (Int32)bossHealth;
                bossHealthMeter.MaxValue = boss.MaxHP;
                bossHealthMeter.OldValue = (Int32)bossOldHealth;

                bossHPControl.Value = (Int32)bossHealth;
                bossMaxHPControl.Value = boss.MaxHP;

                // Intro fill: while the real HP is above the shown value, the shown value
                // accelerates at 2500/s² (capped at 4000/s) and snaps on overshoot; a 1000 HP boss
                // fills in about 0.9 s. Damage snaps the shown value straight down instead.
                if (boss.HP > bossHealth) {
                    Int32 sign = Math.Sign(boss.HP - bossHealth);

                    bossHealthSpeed = ParisMath.Clamp(bossHealthSpeed + BOSS_HEALTH_INTRO_ACCEL * deltaTime * sign,
                        -BOSS_HEALTH_INTRO_MAX_SPEED, BOSS_HEALTH_INTRO_MAX_SPEED);

                    bossHealth += bossHealthSpeed * deltaTime;

                    if ((bossHealth < boss.HP && sign < 0) || (bossHealth > boss.HP && sign > 0)) {
                        bossHealth = boss.HP;
                        bossHealthSpeed = 0f;
                    }
                } else {
                    bossHealth = boss.HP;
                }

                // The old value chases real HP at 60/s² up to 100/s, showing the chunk just lost.
                // After a 200 HP hit it reaches the new value in about 2.8 s. During the intro it
                // also climbs from 0 at this slower pace.
                if (boss.HP != bossOldHealth) {
                    Int32 sign = Math.Sign(boss.HP - bossOldHealth);

                    bossOldHealthSpeed = ParisMath.Clamp(bossOldHealthSpeed + BOSS_HEALTH_DAMAGE_ACCEL * deltaTime * sign,
                        -BOSS_HEALTH_DAMAGE_MAX_SPEED, BOSS_HEALTH_DAMAGE_MAX_SPEED);

                    bossOldHealth += bossOldHealthSpeed * deltaTime;

                    if ((bossOldHealth < boss.HP && sign < 0) || (bossOldHealth > boss.HP && sign > 0)) {
                        bossOldHealth = boss.HP;
                        bossOldHealthSpeed = 0f;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the battle warning overlay and the battle tint state. Loading, the title screen or
        /// the lack of a scene hide the warning and end the battle; while paused, nothing advances.
        /// </summary>
        private void UpdateBattleIntro(float deltaTime)
        {
            // Don't start if we're loading (new room), everything already displayed.
            if (Scene2d.Active == null ||
                ContextManager.Singleton.Loading ||
                ContextManager.Singleton.CurrentContext is TitleScreen) {
                battleIntroAnim.Visible = false;
                battleActive = false;
                return;
            }

            if (Paused) {
                return;
            }

            battleIntroAnim.Tick(deltaTime);

            // When the battle ends, the tint fade timer restarts at 0.5 s and then counts down
            // each frame. Tick scales the tint by it.
            if (EnemyManager.Singleton.IsLockdown && EnemyManager.Singleton.IsRoomWithBattle && !EnemyManager.Singleton.IsCleared) {
                battleActive = true;
            } else {
                if (battleActive) {
                    battleInactiveFadeOutTimer = BATTLE_ROOM_INACTIVE_FADE_IN_DURATION;
                }

                battleActive = false;

                battleInactiveFadeOutTimer -= deltaTime;
            }

            // When EnemyManager reports the intro, the warning starts, once per room, with three
            // beeps queued.
            if (EnemyManager.Singleton.IsPlayingBattleIntro && !battleIntroPlayed) {
                battleIntroPlayed = true;
                battleIntroAnim.Visible = true;
                battleIntroAnim.CurrentAnimation = (Int32)BattlewarningAnimList.WarningIntro;

                battleWarningSoundTimer = 0f;
                battleWarningSoundCounter = BATTLE_WARNING_SOUND_COUNT;
            }

            if (battleIntroAnim.Visible) {
                // Beeps at 0, 0.8 and 1.6 s while the warning is visible, then stops when the
                // counter reaches 0.
                if (battleWarningSoundTimer <= 0f && battleWarningSoundCounter > 0f) {
                    AudioManager.Singleton.PlaySound((Int32)SndID.Warning02, -1);

                    battleWarningSoundTimer = BATTLE_WARNING_SOUND_INTERVAL;
                    --battleWarningSoundCounter;
                }

                battleWarningSoundTimer -= deltaTime;

                switch (battleIntroAnim.CurrentAnimation) {
                    case (Int32)BattlewarningAnimList.WarningIntro:
                    {
                        // The intro phase darkens the screen to alpha 127 in step with the
                        // animation.
                        overlayColor = Color.FromNonPremultiplied(0, 0, 0, (Int32)(ParisMath.Clamp(battleIntroAnim.GetCurrentAnimTimeRatio(), 0f, 1f) * 127f));

                        if (battleIntroAnim.Finished) {
                            battleIntroAnim.CurrentAnimation = (Int32)BattlewarningAnimList.WarningMiddle;
                        }
                    }
                    break;
                    case (Int32)BattlewarningAnimList.WarningMiddle:
                    {
                        // Middle phase. toIndex becomes the first key later than the current time,
                        // or the last key if none is. The overlay then blends from the previous
                        // key's colour toward that key's colour, at alpha 96.
                        var totalT = battleIntroAnim.CurrentTimeInAnimation;

                        int toIndex = 1;
                        for (int i = 1; i < BATTLE_WARNING_TRANSITION_TIMES.Length; ++i) {
                            toIndex = i;
                            if (totalT < BATTLE_WARNING_TRANSITION_TIMES[i]) {
                                break;
                            }
                        }
                        var length = BATTLE_WARNING_TRANSITION_TIMES[toIndex] - BATTLE_WARNING_TRANSITION_TIMES[toIndex - 1];
                        totalT -= BATTLE_WARNING_TRANSITION_TIMES[toIndex - 1];

                        var localT = (float)ParisMath.Clamp(totalT / length, 0.0, 1.0);

                        var fromColor = BATTLE_WARNING_TRANSITION_COLORS[toIndex - 1];
                        var toColor = BATTLE_WARNING_TRANSITION_COLORS[toIndex];

                        int r = (int)ParisMath.Clamp((1 - localT) * fromColor.R + localT * toColor.R, 0f, 255f);
                        int g = (int)ParisMath.Clamp((1 - localT) * fromColor.G + localT * toColor.G, 0f, 255f);
                        int b = (int)ParisMath.Clamp((1 - localT) * fromColor.B + localT * toColor.B, 0f, 255f);

                        overlayColor = Color.FromNonPremultiplied(r, g, b, 96);

                        if (battleIntroAnim.Finished) {
                            battleIntroAnim.CurrentAnimation = (Int32)BattlewarningAnimList.WarningOutro;
                        }
                    }
                    break;
                    case (Int32)BattlewarningAnimList.WarningOutro:
                    {
                        // The outro fades the black overlay from alpha 127 back to 0. When it
                        // finishes, the warning hides and the battle rewards are set.
                        overlayColor = Color.FromNonPremultiplied(0, 0, 0, (Int32)((1f - ParisMath.Clamp(battleIntroAnim.GetCurrentAnimTimeRatio(), 0f, 1f)) * 127f));

                        if (battleIntroAnim.Finished) {
                            overlayColor = Color.Transparent;

                            battleIntroAnim.Visible = false;

                            if (Player != null) {
                                // Rewards start held only if the stats allow them, and the speed
                                // reward timer starts at zero.
                                Player.Status.HasSpeedReward = (Player.Status.Stats.BattleRewardSpeed != 0);
                                Player.Status.HasPerfectReward = (Player.Status.Stats.BattleRewardPefect != 0);
                                Player.Status.SpeedRewardTimer = 0f;

                                // Rooms without a Room context count as no type and keep both
                                // rewards. Boss-type rooms switch both off. A 99999 s timer is
                                // already past any limit UpdatePlayerStatus uses (50 or 120 s).
                                switch ((Scene2d.Active.UserdataContext != null ? ((Room)Scene2d.Active.UserdataContext).Type : LevelType.Count)) {
                                    case LevelType.Boss:
                                    case LevelType.LastBoss:
                                    case LevelType.GhostHardcore:
                                        Player.Status.HasSpeedReward = false;
                                        Player.Status.HasPerfectReward = false;
                                        Player.Status.SpeedRewardTimer = 99999f;
                                        break;
                                }
                            }
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Advances every slide and fade. The bars use a cubic ease on the remaining distance: 0.15
        /// s into a 0.3 s slide-in, t = (1 − 0.5)³ = 0.125, so the top groups sit 12.5% of half the
        /// screen height above their place.
        /// </summary>
        private void UpdateTransitions(Single deltaTime)
        {
            // The coins slide horizontally by up to half the screen width; the bars and the core
            // group slide vertically by up to half the screen height.
            Single width = Constants.GAME_SCREENSIZE.X / 2f;

            // Slide
            if (slideDirection != Visible) {
                slideDirection = Visible;
                slideTimer = 0f;
            }

            #region SLIDE
            Single height = Constants.GAME_SCREENSIZE.Y / 2f;
            if (slideDirection) {
                if (slideTimer < SLIDE_IN_DURATION) {
                    slideTimer += deltaTime;
                }

                Single t = 1f - ParisMath.Clamp(slideTimer / SLIDE_IN_DURATION, 0f, 1f);
                t = t * t * t; // Ease

                darkenedTopGroup.Position = -height * t * Vector3.UnitY;
                alwaysVisibleTopGroup.Position = -height * t * Vector3.UnitY;

                darkenedBottomGroup.Position = height * t * Vector3.UnitY;
                alwaysVisibleBottomGroup.Position = height * t * Vector3.UnitY;

            } else {
                if (slideTimer < SLIDE_OUT_DURATION) {
                    slideTimer += deltaTime;
                }

                Single t = ParisMath.Clamp(slideTimer / SLIDE_OUT_DURATION, 0f, 1f);
                t = t * t * t; // Ease

                darkenedTopGroup.Position = -height * t * Vector3.UnitY;
                alwaysVisibleTopGroup.Position = -height * t * Vector3.UnitY;

                darkenedBottomGroup.Position = height * t * Vector3.UnitY;
                alwaysVisibleBottomGroup.Position = height * t * Vector3.UnitY;
            }
            #endregion
            #region OVERLAY FADING

            if (coreOverlayFadeDirection != CoreOverlayVisible) {
                coreOverlayFadeDirection = CoreOverlayVisible;
                coreOverlayFadeTimer = 0f;
            }

            // new Color(color, alpha) keeps the overlay's RGB and replaces only its alpha.
            if (coreOverlayFadeDirection) {
                if (coreOverlayFadeTimer < FADE_IN_DURATION) {
                    coreOverlayFadeTimer += deltaTime;
                }

                coreOverlay.Color = new Color(coreOverlay.Color, ParisMath.Clamp(coreOverlayFadeTimer / FADE_IN_DURATION, 0f, 1f) * CORE_OVERLAY_OPACITY);
            } else {
                if (coreOverlayFadeTimer < FADE_OUT_DURATION) {
                    coreOverlayFadeTimer += deltaTime;
                }

                coreOverlay.Color = new Color(coreOverlay.Color, (1f - ParisMath.Clamp(coreOverlayFadeTimer / FADE_OUT_DURATION, 0f, 1f)) * CORE_OVERLAY_OPACITY);
            }

            if (globalOverlayFadeDirection != GlobalOverlayVisible) {
                globalOverlayFadeDirection = GlobalOverlayVisible;
                globalOverlayFadeTimer = 0f;
            }

            if (globalOverlayFadeDirection) {
                if (globalOverlayFadeTimer < FADE_IN_DURATION) {
                    globalOverlayFadeTimer += deltaTime;
                }

                globalOverlay.Color = new Color(globalOverlay.Color, ParisMath.Clamp(globalOverlayFadeTimer / FADE_IN_DURATION, 0f, 1f) * GLOBAL_OVERLAY_OPACITY);
            } else {
                if (globalOverlayFadeTimer < FADE_OUT_DURATION) {
                    globalOverlayFadeTimer += deltaTime;
                }

                globalOverlay.Color = new Color(globalOverlay.Color, (1f - ParisMath.Clamp(globalOverlayFadeTimer / FADE_OUT_DURATION, 0f, 1f)) * GLOBAL_OVERLAY_OPACITY);
            }
            #endregion
            #region CORE GROUP SLIDING

            // The core group follows ShouldShowCoreGroup only while the HUD is visible, sliding
            // down from above.
            if (coreGroupSlideDirection != (ShouldShowCoreGroup && Visible)) {
                coreGroupSlideDirection = ShouldShowCoreGroup  && Visible;
                coreGroupSlideTimer = 0f;
            }

            if (coreGroupSlideDirection) {
                if (coreGroupSlideTimer < SLIDE_IN_DURATION) {
                    coreGroupSlideTimer += deltaTime;
                }

                Single t = 1f - ParisMath.Clamp(coreGroupSlideTimer / SLIDE_IN_DURATION, 0f, 1f);
                t = t * t * t; // Ease

                coreGroup.Position = -height * t * Vector3.UnitY;

            } else {
                if (coreGroupSlideTimer < SLIDE_OUT_DURATION) {
                    coreGroupSlideTimer += deltaTime;
                }

                Single t = ParisMath.Clamp(coreGroupSlideTimer / SLIDE_OUT_DURATION, 0f, 1f);
                t = t * t * t; // Ease

                coreGroup.Position = -height * t * Vector3.UnitY;
            }
            #endregion
            #region CREDIT COIN SLIDING

            if (coinSlideDirection != ((!hideGold) && Visible)) {
                coinSlideDirection = ((!hideGold) && Visible);
                coinSlideTimer = 0f;
            }

            // Unlike the bar timers, this timer keeps growing past the duration, and the clamp
            // holds the position. The credit coin slides in over 0.3 s and out over 0.6 s.
            coinSlideTimer += deltaTime;

            Single coinSlideT;
            if (coinSlideDirection) {
                coinSlideT = 1f - ParisMath.Clamp(coinSlideTimer / BLACK_MARKET_COIN_SLIDE_IN_DURATION, 0f, 1f);
            } else {
                coinSlideT = ParisMath.Clamp(coinSlideTimer / BLACK_MARKET_COIN_SLIDE_OUT_DURATION, 0f, 1f);
            }
            coinSlideT = coinSlideT * coinSlideT * coinSlideT; // Ease

            // The credit icon rests at its layout position and slides left by up to half the
            // screen width.
            creditIcon.Position = -width * coinSlideT * Vector3.UnitX + creditIcon.InitialPosition;

            #endregion
            #region BLACK MARKET COINE SLIDING

            if (blackMarketCoinSlideDirection != (ShouldShowBlackMarketCoin && Visible)) {
                blackMarketCoinSlideDirection = (ShouldShowBlackMarketCoin && Visible);
                blackMarketCoinSlideTimer = 0f;
            }

            blackMarketCoinSlideTimer += deltaTime;
            Single blackMarketCoinSlideT;
            if (!blackMarketCoinSlideDirection) {
                blackMarketCoinSlideT = ParisMath.Clamp(blackMarketCoinSlideTimer / BLACK_MARKET_COIN_SLIDE_OUT_DURATION, 0f, 1f);
            } else {
                blackMarketCoinSlideT = 1f - ParisMath.Clamp(blackMarketCoinSlideTimer / BLACK_MARKET_COIN_SLIDE_IN_DURATION, 0f, 1f);
            }
            blackMarketCoinSlideT = blackMarketCoinSlideT * blackMarketCoinSlideT * blackMarketCoinSlideT; // Ease


            // Slide between slides based on regular coin animation.
            Single blackMarketSlideRatioT = coinSlideDirection ? (1f - ParisMath.Clamp((coinSlideTimer) / BLACK_MARKET_COIN_SLIDE_IN_DURATION, 0f, 1f)) :
                                            ParisMath.Clamp((coinSlideTimer - BLACK_MARKET_COIN_SLIDE_IN_DURATION) / BLACK_MARKET_COIN_SLIDE_OUT_DURATION, 0f, 1f);
            blackMarketSlideRatioT = (Single)Math.Sin(blackMarketSlideRatioT * Math.PI / 2.0);

            // The blend between the black market coin's own slot and the credit coin's slot
            // follows the credit coin. When the credit coin shows, the blend goes from 1 to 0 over
            // 0.3 s. When it hides, the blend waits 0.3 s and then rises to 1 over 0.6 s, so the
            // black market coin takes the credit slot. A quarter sine eases the blend.
            blackMarketCoinIcon.Position = -width * blackMarketCoinSlideT * Vector3.UnitX + 
                                            (1f - blackMarketSlideRatioT) * blackMarketCoinIcon.InitialPosition + 
                                            blackMarketSlideRatioT * creditIcon.InitialPosition;

            #endregion
            #region NEW AUTO HIDE TO PREVENT USABLE WHEN CORE COLLECT RESTOCKS

            // Counts the delay down, then hides the black market coin once and clears the
            // auto-hide flag.
            if (BlackMarketCoinAutoHide) {
                BlackMarketCoinAutoHideDelay -= deltaTime;
                if (BlackMarketCoinAutoHideDelay < 0f) {
                    BlackMarketCoinAutoHide = false;
                    ShouldShowBlackMarketCoin = false;
                }
            }
            #endregion
            #region EMP EFFECT FADING
            if (empFadeDirection != EmpActive) {
                empFadeDirection = EmpActive;
                empFadeTimer = 0f;
            }

            if (empFadeDirection) {
                if (empFadeTimer < EMP_COLOR_FADE_IN_DURATION) {
                    empFadeTimer += deltaTime;
                }

                // Intensity eases linearly. Tick and RenderOverDrapes scale the blue tint and the
                // white borders by it.
                empEffectIntensity = ParisMath.Clamp(empFadeTimer / EMP_COLOR_FADE_IN_DURATION, 0f, 1f);
            } else {
                if (empFadeTimer < EMP_COLOR_FADE_OUT_DURATION) {
                    empFadeTimer += deltaTime;
                }

                empEffectIntensity = (1f - ParisMath.Clamp(empFadeTimer / EMP_COLOR_FADE_OUT_DURATION, 0f, 1f));
            }
            #endregion
        }

        /// <summary>
        /// Sets each direction to its current target and each timer to 999, so every ratio clamps
        /// to finished, then applies the positions with a zero-length update. It also zeroes the
        /// auto-hide delay.
        /// </summary>
        public void StopSlide()
        {
            slideDirection = Visible;
            slideTimer = 999f;

            coreOverlayFadeDirection = CoreOverlayVisible && Visible;
            coreOverlayFadeTimer = 999f;

            coreGroupSlideDirection = ShouldShowCoreGroup && Visible;
            coreGroupSlideTimer = 999f;

            coinSlideTimer = 999f;

            globalOverlayFadeDirection = GlobalOverlayVisible && Visible;
            globalOverlayFadeTimer = 999f;

            blackMarketCoinSlideDirection = ShouldShowBlackMarketCoin && Visible;
            blackMarketCoinSlideTimer = 999f;
            BlackMarketCoinAutoHideDelay = 0f;

            empFadeDirection = EmpActive;
            empFadeTimer = 999f;

            UpdateTransitions(0f);
        }

        public void ApplyHealEffect()
        {
            // Flashes the health bar for the shared 0.06 s.
            playerHealthMeter.FlashTimer = SUBWEAPON_FLASH_TIME;
        }

        public void ApplyMapSparkles()
        {
            // Spawns a white star burst at the centre of the minimap selection.
            ParticleSystem.SpawnPattern(Effects.ParticlePattern.ParticlePatternTypes.WhiteStar,
                ParisMath.ToVector3(minimapControl.GetSelectionZone().Center));
        }

        /// <summary>
        /// Copies the player status into the HUD controls and animates its changes; it does nothing
        /// until a loaded status is set. The subweapon icon and credit text are placed from the
        /// group and icon positions that UpdateTransitions set earlier in the same Tick.
        /// </summary>
        private void UpdatePlayerStatus(Single deltaTime)
        {
            if (status == null || !status.Loaded) {
                return;
            }

            hpControl.Visible = true;
            maxHPControl.Visible = true;
            hpControl.Value = status.HP;

            playerHealthMeter.Visible = true;
            playerHealthMeter.Value = (Int32)playerHealth;
            playerHealthMeter.MaxValue = status.MaxHP;
            playerHealthMeter.OldValue = (Int32)playerOldHealth;

            // At 10 HP or less, during a run or in demo mode, the critical border is on and its
            // pulse timer runs; otherwise both reset.
            if (status.HP <= 10 && ShouldShowCriticalHealth) {
                criticalHealthTimer += deltaTime;
                criticalHealthActive = true;
            } else {
                criticalHealthTimer = 0f;
                criticalHealthActive = false;
            }

            // Front health chase. The gap's sign picks the damage or heal acceleration, and the
            // speed is clamped to −400…600 per second. Overshooting snaps to the real HP and
            // primes the speed with that direction's start speed. If the speed still points away
            // from a new target, it restarts at the new direction's start speed. Losing 10 HP at
            // 60 fps, the first frame gives a speed of −41.7 and drops the bar 0.7 HP.
            if (playerHealth != status.HP) {
                Int32 sign = Math.Sign(status.HP - playerHealth);

                playerHealthSpeed = ParisMath.Clamp(playerHealthSpeed + (sign < 0 ? PLAYER_HEALTH_DAMAGE_ACCEL : PLAYER_HEALTH_HEAL_ACCEL) * deltaTime * sign,
                    -PLAYER_HEALTH_DAMAGE_MAX_SPEED, PLAYER_HEALTH_HEAL_MAX_SPEED);

                playerHealth += playerHealthSpeed * deltaTime;

                if ((playerHealth < status.HP && sign < 0) || (playerHealth > status.HP && sign > 0)) {
                    playerHealth = status.HP;
                    playerHealthSpeed = ((sign > 0) ? PLAYER_HEALTH_HEAL_START_SPEED : PLAYER_HEALTH_DAMAGE_START_SPEED) * sign;
                } else if (Math.Sign(playerHealthSpeed) != sign && sign != 0) {
                    playerHealthSpeed = ((sign > 0) ? PLAYER_HEALTH_HEAL_START_SPEED : PLAYER_HEALTH_DAMAGE_START_SPEED) * sign;
                }
            }

            // Old health chase, with the damage and heal constants swapped, so it lags on damage
            // and leads on healing.
            if (playerOldHealth != status.HP) {
                Int32 sign = Math.Sign(status.HP - playerOldHealth);

                playerOldHealthSpeed = ParisMath.Clamp(playerOldHealthSpeed + (sign < 0 ? PLAYER_OLD_HEALTH_DAMAGE_ACCEL : PLAYER_OLD_HEALTH_HEAL_ACCEL) * deltaTime * sign,
                    -PLAYER_OLD_HEALTH_DAMAGE_MAX_SPEED, PLAYER_OLD_HEALTH_HEAL_MAX_SPEED);

                playerOldHealth += playerOldHealthSpeed * deltaTime;

                if ((playerOldHealth < status.HP && sign < 0) || (playerOldHealth > status.HP && sign > 0)) {
                    playerOldHealth = status.HP;
                    playerOldHealthSpeed = ((sign > 0) ? PLAYER_OLD_HEALTH_HEAL_START_SPEED : PLAYER_OLD_HEALTH_DAMAGE_START_SPEED) * sign;
                } else if (Math.Sign(playerOldHealthSpeed) != sign && sign != 0) {
                    playerOldHealthSpeed = ((sign > 0) ? PLAYER_OLD_HEALTH_HEAL_START_SPEED : PLAYER_OLD_HEALTH_DAMAGE_START_SPEED) * sign;
                }
            }

            // Any change of max HP flashes the health bar.
            if (maxHPControl.Value != status.MaxHP) {
                ApplyHealEffect();
            }
            maxHPControl.Value = status.MaxHP;

            // A rise in temporary HP sparkles the shield icon at index TempHP − 1 and flashes it.
            if (shieldControl.Value < status.TempHP) {
                shieldIcon.AddSparkle(ParticleSystem, status.TempHP - 1);

                shieldIcon.FlashTimer = SUBWEAPON_FLASH_TIME;
            }
            shieldControl.Value = status.TempHP;

            // The master key icon replaces the key counter. It sparkles and flashes only on the
            // frame it first appears.
            if (status.Stats.MasterKey != 0) {
                if (!masterKeyControl.Visible) {
                    masterKeyControl.AddSparkle(ParticleSystem, 0);

                    masterKeyControl.FlashTimer = SUBWEAPON_FLASH_TIME;

                    masterKeyControl.Visible = true;
                }

                keyControl.Visible = false;
            } else {
                if (masterKeyControl.Visible) {
                    masterKeyControl.Visible = false;
                }

                keyControl.Visible = true;

                // A rise in keys sparkles the key icon at the new highest index and flashes it.
                if (keyControl.Value < status.KeysCollected) {
                    keyIcon.AddSparkle(ParticleSystem, (Int32)Math.Max(status.KeysCollected, keyControl.Value) - 1);

                    keyIcon.FlashTimer = SUBWEAPON_FLASH_TIME;
                }
                keyControl.Value = status.KeysCollected;
            }

            // A new flash starts only when none is running. While it runs, the count text bobs by
            // sin(20 × 2π × timer) × 5 px, about 0.6 of a cycle over the 0.03 s.
            Single prevCredits = creditControl.Value;
            creditControl.Value = status.CreditsTotal;
            if (prevCredits != creditControl.Value && creditIconFlashTimer <= 0f) {
                creditIconFlashTimer = 0.03f;
            }

            // Keeps the count text at its layout offset from the icon as the icon slides.
            Vector3 creditsOffset = creditControl.InitialPosition - creditIcon.InitialPosition;
            if (creditIconFlashTimer > 0f) {
                creditIconFlashTimer -= deltaTime;

                creditIcon.Animator.OverrideTexture = creditIcon.Animator.AnimationData.Texture[1];

                creditControl.Position = (creditIcon.Position + creditsOffset) + 
                                         new Vector3(0f, (Single)Math.Sin(20f * MathHelper.TwoPi * creditIconFlashTimer) * 5f, 0f);
            } else {
                creditIconFlashTimer = 0f;

                creditIcon.Animator.OverrideTexture = null;

                creditControl.Position = creditIcon.Position + creditsOffset;
            }

            blackMarketCoinControl.Value = status.BlackMarketCoins;
            blackMarketCoinControl.Visible = true;
            blackMarketCoinIcon.Visible = true;

            // The minimap shows only during a mission and is hidden in unconnected cutscene rooms
            // and the last boss room.
            minimapControl.Visible = (GameInfo.Singleton.CurrentMission != null);

            if (Scene2d.Active != null &&
                Scene2d.Active.UserdataContext is Room &&
                (((Room)Scene2d.Active.UserdataContext).Type == LevelType.UnconnectedCutsceneRoom || ((Room)Scene2d.Active.UserdataContext).Type == LevelType.LastBoss)) {
                minimapControl.Visible = false;
            }

            // Slot 1 of the slotted effects is read as the subweapon; the subweapon cheat replaces
            // it.
            IEffectInfo subweaponInfo = status.SlottedEffects[1];
            if (CheatManager.Singleton.GetValue(GameCheats.SubweaponCheat) != 0) {
                subweaponInfo = ((GameContextManager)ContextManager.Singleton).GetCheatSubweapon();
            }
            subweaponArea.Visible = true;
            if (player != null && player.Status.Stats.HideHPHud != 0) {
                subweaponArea.Visible = false;
            }

            // The previous animation is kept so a change can be detected. The icon is set to
            // empty, then to the subweapon's animation if there is one.
            Int32 currentAnimation = subweaponIcon.Animator.CurrentAnimation;

            subweaponIcon.Animator.CurrentAnimation = (Int32)(SubweaponAnimList.SwEmpty);
            Int32 subweaponAnim = GetSubweaponAnim(subweaponInfo);

            if (subweaponAnim >= 0) {
                subweaponIcon.Animator.CurrentAnimation = subweaponAnim;
            }

            Vector3 subweaponIconOffset = subweaponIcon.InitialPosition - alwaysVisibleTopGroup.InitialPosition;

            // No-weapon feedback: the icon shows disabled and jitters by up to ±1 px while more
            // than 0.1 s remain, then holds still for the last 0.1 s.
            if (subweaponNoWeaponUseTimer > 0f) {
                subweaponNoWeaponUseTimer -= deltaTime;

                subweaponIcon.Animator.CurrentAnimation = (Int32)(SubweaponAnimList.SwDisabled);

                if (subweaponNoWeaponUseTimer > EMP_COLOR_FADE_IN_DURATION) {
                    subweaponIcon.Position = (alwaysVisibleTopGroup.Position + subweaponIconOffset) +
                        new Vector3((Single)ParisMath.GetRandom(-1f, 1f), (Single)ParisMath.GetRandom(-1f, 1f), 0f);
                } else {
                    subweaponIcon.Position = (alwaysVisibleTopGroup.Position + subweaponIconOffset);
                }
            } else {
                subweaponIcon.Position = (alwaysVisibleTopGroup.Position + subweaponIconOffset);
            }

            // A changed icon or a flagged pickup flashes the frame, unless the change is to or
            // from the disabled icon. It also spawns a star unless the new icon is empty.
            if (currentAnimation != subweaponIcon.Animator.CurrentAnimation || PickedUpNewSubweapon) {
                if (currentAnimation != (Int32)(SubweaponAnimList.SwDisabled) && subweaponIcon.Animator.CurrentAnimation != (Int32)(SubweaponAnimList.SwDisabled)) {
                    subweaponAreaFlashTimer = SUBWEAPON_FLASH_TIME;

                    if (subweaponIcon.Animator.CurrentAnimation != (Int32)(SubweaponAnimList.SwEmpty)) {
                        ParticleSystem.SpawnPattern(Effects.ParticlePattern.ParticlePatternTypes.WhiteStar, subweaponIcon.Position);
                    }
                }
            }

            // While the flash runs, the icon hides and the flash texture covers the frame.
            if (subweaponAreaFlashTimer > 0f) {
                subweaponAreaFlashTimer -= deltaTime;

                subweaponArea.OverrideTexture = subweaponAreaFlashTexture;

                subweaponIcon.Visible = false;
            } else {
                subweaponAreaFlashTimer = 0f;

                subweaponArea.OverrideTexture = null;

                subweaponIcon.Visible = true;
            }

            // The chain display shows while the counter is above zero and the death animation has
            // not finished. The 'x' is placed at the counter's X minus the measured text width
            // minus 2 px.
            chainCounter.Value = status.ChainCounter;
            if (!DeathFinished && status.ChainCounter > 0) {
                chainHeading.Visible = true;
                chainCounter.Visible = true;
                chainXControl.Visible = true;

                Vector2 chainDimensions = Renderer.Singleton.MeasureString((Int32)chainCounter.TextFont, chainCounter.StringValue);
                chainXControl.Position2D = new Vector2(chainCounter.Position.X - chainDimensions.X - 2f, chainCounter.Position.Y);
            } else {
                chainHeading.Visible = false;
                chainCounter.Visible = false;
                chainXControl.Visible = false;
            }

            // A timer of -1 means no countdown. From 10 s down to 1 s the text toggles pink every
            // 0.3 s; at 0 it stays pink. The text is formatted mm:ss, so 75 s shows 01:15.
            if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Timer != -1) {
                timerControl.Visible = true;

                if (GameInfo.Singleton.CurrentMission.Timer <= 10) {
                    if (GameInfo.Singleton.CurrentMission.Timer > 0) {
                        variantBlinkTimer += deltaTime;
                        if (variantBlinkTimer >= 0.3f) {
                            isPink = !isPink;
                            variantBlinkTimer = 0f;
                        }
                    } else {
                        isPink = true;
                    }
                } else {
                    isPink = false;
                }

                timerControl.TextColor = (isPink ? FlinthookColors.Pink : Color.White);
                timerControl.OverrideString = new TimeSpan(TimeSpan.TicksPerSecond * GameInfo.Singleton.CurrentMission.Timer).ToString(@"mm\:ss");
            } else {
                timerControl.Visible = false;
            }

            // The speed reward timer runs only during an unpaused battle. The reward is lost after
            // 50 s, or after 120 s in Hardcore, Boss and LastBoss rooms. Both reward icons show
            // only during a battle.
            if (battleActive) {
                if (status.HasSpeedReward && !Paused) {
                    Single rewardTime = 50f;
                    if (Scene2d.Active != null && Scene2d.Active.UserdataContext != null && Scene2d.Active.UserdataContext is Room) {
                        Room room = (Room)Scene2d.Active.UserdataContext;
                        if (room.Type == LevelType.Hardcore || room.Type == LevelType.Boss || room.Type == LevelType.LastBoss) {
                            rewardTime = 120f;
                        }
                    }

                    status.SpeedRewardTimer += deltaTime;
                    if (status.SpeedRewardTimer >= rewardTime) {
                        status.HasSpeedReward = false;
                    }
                }

                speedRewardIcon.Visible = status.HasSpeedReward;
                perfectRewardIcon.Visible = status.HasPerfectReward;
            } else {
                speedRewardIcon.Visible = false;
                perfectRewardIcon.Visible = false;
            }

            // The pickup flag is consumed here, so it affects a single update.
            PickedUpNewSubweapon = false;
        }

        /// <summary>
        /// Picks the bounty, with BountyOverride taking precedence over the game's bounty. It then
        /// sets the core counter text, the icon and whether a requirement exists. Epic hides the
        /// max and uses max(collected, total); the demo tutorial cases show '?' for both numbers.
        /// </summary>
        private void UpdateCoreCount(Single deltaTIme)
        {
            BountyTypes bounty = (BountyOverride != BountyTypes.None ? BountyOverride : GameInfo.Singleton.BountyType);

            coreHasRequirement = false;
            coreCountControl.Format = "{0}";
            coreMaxControl.Format = "{0}";
            coreMaxControl.Visible = bounty != BountyTypes.Epic;

            if (bounty != BountyTypes.None) {
                BountyInfo bountyInfo = BountyData.BOUNTIES[(Int32)bounty];
                // A core counter needs a bounty with a positive core total, outside daily/weekly
                // runs.
                if (bountyInfo != null && bountyInfo.CoresTotal > 0 && !GameInfo.Singleton.IsDailyWeekly) {
                    Boolean flash = (bounty != BountyTypes.Tutorial);

                    // With an override, the count reads 0 instead of the real collected cores.
                    if (BountyOverride != BountyTypes.None) {
                        coreCountControl.Value = 0;
                    } else {
                        // A rise in collected cores flashes the icon and spawns a star, except in
                        // the tutorial bounty.
                        if (flash && (coreCountControl.Value < GameInfo.Singleton.CoresCollected)) {
                            coreIcon.FlashTimer = SUBWEAPON_FLASH_TIME;
                            ParticleSystem.SpawnPattern(Effects.ParticlePattern.ParticlePatternTypes.WhiteStar, coreIcon.Position);
                        }

                        coreCountControl.Value = GameInfo.Singleton.CoresCollected;
                    }

                    coreMaxControl.Value = bountyInfo.CoresTotal;

                    coreHasRequirement = true;
                }

                // Daily and weekly runs show the whistle icon and count completed missions against
                // the bounty's core total, and always show the counter.
                if (GameInfo.Singleton.IsDailyWeekly) {
                    coreIcon.Animator.CurrentAnimation = (Int32)(IconsAnimList.WhistleIdle);

                    if (coreCountControl.Value < GameInfo.Singleton.MissionsCompleted) {
                        coreIcon.FlashTimer = SUBWEAPON_FLASH_TIME;
                        ParticleSystem.SpawnPattern(Effects.ParticlePattern.ParticlePatternTypes.WhiteStar, coreIcon.Position);
                    }

                    coreCountControl.Value = GameInfo.Singleton.MissionsCompleted;
                    coreMaxControl.Value = bountyInfo.CoresTotal;

                    coreHasRequirement = true;
                } else {
                    coreIcon.Animator.CurrentAnimation = (Int32)(IconsAnimList.CoreIdle);
                }

                if (bounty == BountyTypes.DemoTutorialAndSingleMission || (((bounty == BountyTypes.DemoBounty) &&
                    (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.Tutorial)))) {
                    coreCountControl.Format = "?";
                    coreMaxControl.Format = "?";
                    coreHasRequirement = true;
                }

                if (bounty == BountyTypes.Epic) {
                    coreMaxControl.Value = (Int32)Math.Max(GameInfo.Singleton.CoresCollected, bountyInfo.CoresTotal);
                }
            }
        }

        /// <summary>
        /// Flashes the background tiles, then sets a shake that decays linearly to zero over the
        /// duration. An initial shake of (4, 2) over 0.5 s shrinks by (8, 4) per second, so it is
        /// (2, 1) after 0.25 s. The zero-length update applies the first offset.
        /// </summary>
        public void ApplyHurt(Vector2 initialShake, Single duration)
        {
            if (Scene2d.Active != null) {
                Scene2d.Active.ApplyPlayfieldFlash(Playfield.FlashLayers.BGTiles, PlayerSettings.HURT_SCREEN_FLASH_START_COLOR, PlayerSettings.HURT_SCREEN_FLASH_END_COLOR,
                    0.25f, 0.08f, 0.25f);
            }

            hurtShakeTimer = duration;
            hurtShake = initialShake;
            hurtShakeOffsetPerTick = hurtShake / duration;

            UpdateHurt(0f);
        }

        /// <summary>
        /// Only the subweapon frame shakes. It moves left by the shake's X plus a random point
        /// within ±shake. On the frame the timer runs out the last offset stays; the next call
        /// snaps the frame back to its place.
        /// </summary>
        public void UpdateHurt(Single deltaTime)
        {
            Vector3 subweaponIconOffset = subweaponArea.InitialPosition - alwaysVisibleTopGroup.InitialPosition;
            if (hurtShakeTimer > 0f) {
                hurtShakeTimer -= deltaTime;
                if (hurtShakeTimer > 0f) {
                    hurtShake -= (hurtShakeOffsetPerTick * deltaTime);

                    subweaponArea.Position = (alwaysVisibleTopGroup.Position + subweaponIconOffset) - new Vector3(hurtShake.X, 0f, 0f) +
                        ParisMath.ToVector3(ParisMath.GetRandom(new Rectangle((Int32)(-hurtShake.X), (Int32)(-hurtShake.Y), (Int32)(hurtShake.X * 2f), (Int32)(hurtShake.Y * 2f))));
                    return;
                }
            } else {
                subweaponArea.Position = (alwaysVisibleTopGroup.Position + subweaponIconOffset);
                hurtShakeTimer = 0f;
            }
        }

        /// <summary>
        /// Starts the death effect and the death animation facing the given way. It turns off
        /// shader glow and camera shake in the active scene, which must exist, and ends the battle
        /// tint.
        /// </summary>
        public void StartDeath(Boolean horizontalFlipped)
        {
            DeathActive = true;
            DeathFinished = false;
            deathTimer = 0f;

            deathPlayerAnim.Replay();
            deathPlayerAnim.CurrentAnimation = (Int32)JupiterAnimList.Death01;
            deathPlayerAnim.Visible = true;
            deathPlayerAnim.HorizontalFlipped = horizontalFlipped;

            Scene2d.Active.DisableShaderGlow = true;
            Scene2d.Active.DisableCameraShake = true;

            battleActive = false;
        }

        /// <summary>
        /// Eases progress with a quarter sine over 0.6 s and drives the white fade and the corner
        /// distance from it. At eased progress 0.5 the base distance is 180 × 0.5 − 200 × 0.5 =
        /// −10, giving (−5, −10). DeathFinished follows the death animation.
        /// </summary>
        private void UpdateDeath(float deltaTime)
        {
            if (DeathActive) {
                deathTimer += deltaTime;

                Single t = ParisMath.Clamp(deathTimer / DEATH_DURATION, 0f, 1f);
                t = (Single)Math.Sin(t * Math.PI / 2.0);
                deathFadeOpacity = t;

                deathDistance = DEATH_SCROLL_RATIO * (DEATH_START_DISTANCE * (1f - t) + DEATH_END_DISTANCE * t);

                deathPlayerAnim.Tick(deltaTime);
                if (deathPlayerAnim.Finished) {
                    DeathFinished = true;
                }
            }
        }

        public void ShowDemoEndScreen()
        {
            fsm.ChangeState((Byte)States.DemoEnd);
        }
        #endregion

        #region UNLOCKS
        /// <summary>
        /// Queues a cross-save or network error popup unless the same error is already showing or
        /// pending. Each error maps to its own text, and anything unlisted gets the locked-out
        /// message. The new entry is tagged by reaching for the last pending item.
        /// </summary>
        public void AddCrossSaveErrorMessage(ParisNetworkErrorMessage message)
        {
            LocID desc = LocID.Count;

            if (popupCurrentMessage != null && popupCurrentMessage.SaveErrorMessage == message) {
                return;
            }

            for (int i = 0; i < popupMessagePending.Count; ++i) {
                if (popupMessagePending[i].SaveErrorMessage == message) {
                    return;
                }
            }

            switch (message) {
                case ParisNetworkErrorMessage.ErrorRestrictedAccount:
                    desc = LocID.netErrAgeRestriction;
                    break;
                case ParisNetworkErrorMessage.ErrorSignInLive:
                    desc = LocID.netErrSignInPSN;
                    break;
                case ParisNetworkErrorMessage.ErrorSaveLoadReadFail:
                    desc = LocID.mnuCrossSaveFetchError;
                    break;
                case ParisNetworkErrorMessage.ErrorSaveLoadWriteFail:
                    desc = LocID.mnuCrossSaveWriteError;
                    break;
                case ParisNetworkErrorMessage.ErrorSaveLoadDeleteFail:
                    desc = LocID.mnuCrossSaveDeleteError;
                    break;
                case ParisNetworkErrorMessage.ErrorSteamNotRunning:
                    desc = LocID.mnuSteamNotRunning;
                    break;
                case ParisNetworkErrorMessage.ErrorSteamCloudSaveDisabled:
                    desc = LocID.mnuSteamCloudSaveDisabled;
                    break;
                case ParisNetworkErrorMessage.ErrorPlayerLockedOut:
                default:
                    desc = LocID.challengesLockedOutMessage;
                    break;
            }

            if (desc != LocID.Count) {
                AddPopup(LocID.mnuWarning, desc, new Vector2(0f, 7f), "2d\\Animations\\Menu\\Saving\\Saving", 0, String.Empty, -1);
                popupMessagePending[popupMessagePending.Count - 1].SaveErrorMessage = message;
            }
        }

        /// <summary>
        /// Reuses the most recently retired entry when there is one. An item or container animation
        /// ID below 0 hides that animation; the container defaults to none.
        /// </summary>
        public void AddPopup(LocID name, LocID desc, Vector2 itemOffset, String itemAnimationSetPath, Int32 itemAnimationID, String containerAnimationSetPath = "", Int32 containerAnimationID = -1)
        {
            PopupMessageInfo item = null;
            if (popupMessageInactive.Count > 0) {
                item = popupMessageInactive[popupMessageInactive.Count - 1];
                popupMessageInactive.RemoveAt(popupMessageInactive.Count - 1);
            }

            if (item == null) {
                item = new PopupMessageInfo();
            }
            item.Active = true;
            item.Name = name;
            item.Description = desc;
            item.ItemOffset = itemOffset;
            item.ItemAnimationSetPath = itemAnimationSetPath;
            item.ItemAnimationID = itemAnimationID;
            item.ContainerAnimationSetPath = containerAnimationSetPath;
            item.ContainerAnimationID = containerAnimationID;

            popupMessagePending.Add(item);
        }

        /// <summary>
        /// The popup holds still while the in-game camera shakes. A popup lasts 5.6 s: 0.3 s
        /// sliding up, 5 s at rest and 0.3 s sliding down. With 5.45 s left the slide is sin(0.5 ×
        /// π/2) ≈ 0.71, so the popup sits about 9.4 px below its rest spot.
        /// </summary>
        public void UpdatePopup(Single deltaTime)
        {
            if (ContextManager.Singleton.CurrentContext is SPGameContext && Scene2d.Active != null && Scene2d.Active.CurrentCamera != null && Scene2d.Active.CurrentCamera.IsShaking) {
                return;
            }

            popupTimer -= deltaTime;

            if (popupCurrentMessage == null) {
                popupTimer = 0f;
            }

            if (popupTimer > 0f) {
                if (popupTimer > (POPUP_MESSAGE_DURATION + POPUP_SLIDE_IN_DURATION)) {
                    Single ySlide = 1f - ParisMath.Clamp((popupTimer - (POPUP_MESSAGE_DURATION + POPUP_SLIDE_IN_DURATION)) / POPUP_SLIDE_OUT_DURATION, 0f, 1f);
                    ySlide = (Single)Math.Sin(ySlide * Math.PI / 2.0);

                    popupOffset = new Vector2(0f,
                        Constants.GAME_SCREENSIZE.Y + POPUP_HIDDEN_OFFSET - ySlide * POPUP_HIDDEN_OFFSET);
                } else if (popupTimer < POPUP_SLIDE_IN_DURATION) {
                    Single ySlide = ParisMath.Clamp(popupTimer / POPUP_SLIDE_IN_DURATION, 0f, 1f);
                    ySlide = (Single)Math.Sin(ySlide * Math.PI / 2.0);

                    popupOffset = new Vector2(0f,
                        Constants.GAME_SCREENSIZE.Y + POPUP_HIDDEN_OFFSET - ySlide * POPUP_HIDDEN_OFFSET);
                }
            } else if (popupTimer <= 0f) {
                // When the timer runs out, the current entry returns to the pool. The next pending
                // entry then starts with a fresh timer and its animations loaded.
                if (popupCurrentMessage != null) {
                    popupMessageInactive.Add(popupCurrentMessage);

                    popupCurrentMessage = null;
                }

                if (popupMessagePending.Count > 0) {
                    popupCurrentMessage = popupMessagePending[0];
                    popupMessagePending.RemoveAt(0);

                    popupWrapShouldUpdate = true;

                    popupTimer = POPUP_MESSAGE_DURATION + POPUP_SLIDE_IN_DURATION + POPUP_SLIDE_OUT_DURATION;
                    if (popupCurrentMessage.ItemAnimationID >= 0) {
                        popupItemAnimator.AnimationSetPath = popupCurrentMessage.ItemAnimationSetPath;
                        popupItemAnimator.Init();
                        popupItemAnimator.Reset();
                        popupItemAnimator.CurrentAnimation = popupCurrentMessage.ItemAnimationID;
                        popupItemAnimator.Visible = true;
                    } else {
                        popupItemAnimator.Visible = false;
                    }

                    if (popupCurrentMessage.ContainerAnimationID >= 0) {
                        popupContainerAnimator.AnimationSetPath = popupCurrentMessage.ContainerAnimationSetPath;
                        popupContainerAnimator.Init();
                        popupContainerAnimator.Reset();
                        popupContainerAnimator.CurrentAnimation = popupCurrentMessage.ContainerAnimationID;
                        popupContainerAnimator.Visible = true;
                    } else {
                        popupContainerAnimator.Visible = false;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Per-frame update. Relative mouse mode is switched off on entering a menu. The update
        /// helpers run with transitions first, because UpdatePlayerStatus and UpdateHurt place
        /// controls relative to the group and icon positions that transitions set.
        /// </summary>
        public override void Tick(Single deltaTime)
        {
            base.Tick(deltaTime);

            if (InMenu && InputManager.Singleton.RelativeMouseMovementActive) {
                if (player != null) {
                    player.AdjustMouseForMenu();
                }
                InputManager.Singleton.RelativeMouseMovementActive = false;
            }

            menu.Tick(deltaTime);
            buttonDisplay.Tick(deltaTime);

            if (player != null) {
                particleSystem.Camera = player.Camera;
            }

            // Hide the system mouse cursor when using keyboard input
            if (this.Controller != null && this.Controller.GetControllerType() == ParisInputType.Keyboard) {
                Renderer.Singleton.HasNoMouse = false;
                Renderer.Singleton.IsMouseVisible = false;
            } 

            UpdateTransitions(deltaTime);
            UpdateScreenWipe(deltaTime);
            UpdateBossHealth(deltaTime);
            UpdateBattleIntro(deltaTime);
            UpdateCoreCount(deltaTime);
            UpdatePopup(deltaTime);
            UpdatePlayerStatus(deltaTime);
            UpdateDeath(deltaTime);
            UpdateHurt(deltaTime);

            buttonMashMinigame.SetController(controller);
            levelUpScreen.SetController(controller);
            perkHelpScreen.SetController(controller);

            // Scene ambience: the battle tint or its fade goes in the background, merged with the
            // slow-motion tint, and the EMP tint goes in the foreground. Music dims to 0.15 in
            // slow motion and to 0 during EMP. The dim is applied only while unpaused, so the
            // pause menu's own dim level stands.
            Scene2d activeScene2d = Scene2d.Active;
            if (activeScene2d != null) {
                Color backgroundAmbientColor = Color.Transparent;
                Color foregroundAmbientColor = Color.Transparent;
                Single musicVolumeRatio = defaultVolumeRatio;

                if (battleActive) {
                    backgroundAmbientColor = new Color(BATTLE_ROOM_AMBIENT_COLOR, BATTLE_ROOM_AMBIENT_OPACITY);
                } else if (battleInactiveFadeOutTimer > 0f) {
                    backgroundAmbientColor = new Color(BATTLE_ROOM_AMBIENT_COLOR, BATTLE_ROOM_AMBIENT_OPACITY * battleInactiveFadeOutTimer / BATTLE_ROOM_INACTIVE_FADE_IN_DURATION);
                }

                if (activeScene2d.ShaderColorIntensity > 0f) {
                    backgroundAmbientColor = Helpers.MixColorMerge(new Color(SLOWMO_COLOR, activeScene2d.ShaderIntensity * SLOWMO_OPACITY), backgroundAmbientColor);
                }

                if (empEffectIntensity > 0f) {
                    foregroundAmbientColor =
                        Helpers.MixColorMerge(new Color(EMP_AMBIENT_COLOR, empEffectIntensity * EMP_AMBIENT_OPACITY), foregroundAmbientColor);
                }

                if (activeScene2d.SpeedRatio < 1f) {
                    musicVolumeRatio = MUSIC_DIM;
                }

                if (EmpActive) {
                    musicVolumeRatio = 0f;
                }

                activeScene2d.BackgroundAmbientColor = backgroundAmbientColor;
                activeScene2d.ForegroundAmbientColor = foregroundAmbientColor;
                activeScene2d.FreezeTileAnimations = EmpActive;
                activeScene2d.FreezeTileSpeedModifiers = EmpActive;
                if (!Paused) {
                    AudioManager.Singleton.MusicDimVolume = musicVolumeRatio;
                }
            }

            // During EMP, unless the player is dying, a fullscreen freeze blast spawns every 0.2
            // s.
            if (!DeathActive && EmpActive) {
                empParticlePatternSpawnTimer -= deltaTime;
                if (empParticlePatternSpawnTimer < 0f) {
                    ParticleSystem.SpawnPattern(Effects.ParticlePattern.ParticlePatternTypes.FullscreenFreezeBlast, Vector3.Zero);
                    empParticlePatternSpawnTimer = EMP_SPARKLE_INTERVAL;
                }
            }

            buttonMashMinigame.Tick(deltaTime);
            levelUpScreen.Tick(deltaTime);
            perkHelpScreen.Tick(deltaTime);

            particleSystem.Tick(deltaTime);

            mouseCursorAnim.Tick(deltaTime);

            // The fog scrolls only with the Fog variant set, a player present and the game
            // unpaused.
            if (player != null && GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.VariantStats.Fog != 0 && !Paused) {
                fog1Angle += Fog1AngleSpeed * deltaTime;
                fog2Angle += Fog2AngleSpeed * deltaTime;

                fog1Scroll = new Vector2(fog1Scroll.X + Fog1Speed.X * deltaTime, (Single)Math.Sin(fog1Angle) * 4f);
                fog2Scroll = new Vector2(fog2Scroll.X + Fog2Speed.X * deltaTime, (Single)Math.Sin(fog2Angle) * 4f);
            }

            // Belt and braces (if it doesn't get set every tick)
            EmpActive = false;
        }

        /// <summary>
        /// Draws the two fog layers over the whole map area, which is the collision layer size
        /// times its tile scale. The source rectangles are shifted by the scroll offsets.
        /// </summary>
        public override void RenderWrapped()
        {
            if (player != null && GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.VariantStats.Fog != 0) {
                Vector2 mapSize = Scene2d.Active.Playfield.CollisionLayer.Size;
                Rectangle drawArea = new Rectangle(0, 0, (Int32)mapSize.X * Scene2d.Active.Playfield.CollisionLayer.TileScale, (Int32)mapSize.Y * Scene2d.Active.Playfield.CollisionLayer.TileScale);

                Texture2D fog1 = fog1Texture;
                Texture2D fog2 = fog2Texture;
                if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.GhostShip) {
                    fog1 = fog1GhostTexture;
                    fog2 = fog2GhostTexture;
                }

                Renderer.Singleton.BeginWrap(true);
                Renderer.Singleton.SpriteBatch.Draw(fog2, drawArea, new Rectangle((Int32)(fog2Scroll.X), (Int32)(fog2Scroll.Y), drawArea.Width, drawArea.Height), Color.White);
                Renderer.Singleton.SpriteBatch.Draw(fog1, drawArea, new Rectangle((Int32)(fog1Scroll.X), (Int32)(fog1Scroll.Y), drawArea.Width, drawArea.Height), Color.White);
                Renderer.Singleton.End();
            }
        }

        /// <summary>
        /// Draws the HUD. The state machine renders before the menu, except in DemoEnd, whose
        /// render comes after the minigame screens so it covers them. Critical, EMP and death
        /// effects draw only while unpaused. The menu hides only when the Disable_Hud cheat is 2
        /// and the FSM is Idle.
        /// </summary>
        public override void RenderOverDrapes()
        {
            base.RenderOverDrapes();

            if (!fsm.IsInState((Byte)States.DemoEnd)) {
                fsm.Render();
            }

            if (!Paused) {
                if (criticalHealthActive && ShouldShowCriticalHealth) {
                    Single criticalHealthMinAlpha = 0.25f;
                    Single criticalHealthMaxAlpha = 0.45f;

                    // Pulses between 0.25 and 0.45 alpha with a 0.8 s period: alpha = (sin(2π ×
                    // timer / 0.8) + 1) × 0.1 + 0.25, so at 0.2 s it is 0.45.
                    Single alph = (Single)(Math.Sin(criticalHealthTimer / BATTLE_WARNING_SOUND_INTERVAL * 2.0 * Math.PI) + 1.0) * (criticalHealthMaxAlpha - criticalHealthMinAlpha) / 2f + criticalHealthMinAlpha;
                    Color crit = new Color(PlayerSettings.CRITICAL_HEALTH_BORDER_COLOR, alph);

                    Renderer.Singleton.DrawTexture(criticalHealthTexture, Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero,
                        0f, Vector2.Zero, SpriteEffects.None, crit, 0f);
                }

                if (!DeathActive && empEffectIntensity > 0f) {
                    // The EMP effect draws the critical border texture in white at a quarter of
                    // its intensity.
                    Color empBordersColor = new Color(Color.White, empEffectIntensity * 0.25f);

                    Renderer.Singleton.DrawTexture(criticalHealthTexture, Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero,
                        0f, Vector2.Zero, SpriteEffects.None, empBordersColor, 0f);
                }

                // Death spotlight: the screen fades to white, and four flipped corner pieces frame
                // the player's screen position. deathDistance offsets them so they close in and
                // cross over the player, and the death animation draws on top. Without a camera,
                // the screen centre is used.
                if (DeathActive && deathSpotlightTexture != null) {
                    Vector2 playerPosition = Constants.GAME_SCREENSIZE / 2f;

                    Scene2d scene2d = Scene2d.Active;
                    if (player != null && scene2d != null) {
                        GameCamera2d activeCamera = scene2d.CurrentCamera;
                        if (activeCamera != null) {
                            playerPosition = (player.Position2D - activeCamera.Position2D) + PlayerSettings.CAMERA_LOOK_OFFSET;

                            deathPlayerAnim.SetPosition(player.Position2D - activeCamera.Position2D);
                        }
                    }

                    Renderer.Singleton.DrawBox(new Rectangle(0, 0, (Int32)Constants.GAME_SCREENSIZE.X, (Int32)Constants.GAME_SCREENSIZE.Y), Color.FromNonPremultiplied(255, 255, 255, (Int32)(deathFadeOpacity * 255f)));

                    // Top-left corner.
                    Renderer.Singleton.DrawTexture(deathSpotlightTexture, Vector2.Zero, Vector2.Zero, playerPosition + new Vector2(-deathSpotlightTexture.Width - deathDistance.X, -deathSpotlightTexture.Height - deathDistance.Y), Vector2.Zero, 0f, Vector2.Zero, SpriteEffects.FlipVertically,
                        Color.White, 0f);

                    // Top-right corner.
                    Renderer.Singleton.DrawTexture(deathSpotlightTexture, Vector2.Zero, Vector2.Zero, playerPosition + new Vector2(deathDistance.X, -deathSpotlightTexture.Height - deathDistance.Y), Vector2.Zero, 0f, Vector2.Zero, SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically,
                        Color.White, 0f);

                    // Bottom-left corner.
                    Renderer.Singleton.DrawTexture(deathSpotlightTexture, Vector2.Zero, Vector2.Zero, playerPosition + new Vector2(-deathSpotlightTexture.Width - deathDistance.X, deathDistance.Y), Vector2.Zero, 0f, Vector2.Zero, SpriteEffects.None,
                        Color.White, 0f);

                    // Bottom-right corner.
                    Renderer.Singleton.DrawTexture(deathSpotlightTexture, Vector2.Zero, Vector2.Zero, playerPosition + new Vector2(deathDistance.X, deathDistance.Y), Vector2.Zero, 0f, Vector2.Zero, SpriteEffects.FlipHorizontally,
                        Color.White, 0f);

                    deathPlayerAnim.Render();
                }
            }

            if (CheatManager.Singleton.GetValue(CheatManager.Cheats.Disable_Hud) != 2 || !fsm.IsInState((Byte)States.Idle)) {
                menu.Render();
            }


            #region MOUSE CURSOR
            // Get controller type to determine button display type
            if (Paused) {
                // While paused, whichever device was pressed becomes the player's input and the
                // controller's. The footer is laid out again if the button style changed.
                GamePadButtonType prevButtonType = buttonDisplay.ButtonType;

                ParisInputType inputType = InputManager.Singleton.SomeonePressedSomething(true, true);
                if (inputType != ParisInputType.NotConnected) {
                    Renderer.Singleton.ButtonRender.CurrentPadType = InputManager.Singleton.GetButtonType(inputType);

                    if (Player != null && Player.PlayerInfo != null) {
                        Player.PlayerInfo.Reassign(inputType);
                    }

                    if (this.Controller != null) {
                        Controller.SetController(inputType);
                    }
                }

                buttonDisplay.ButtonType = Renderer.Singleton.ButtonRender.CurrentPadType;

                if (buttonDisplay.ButtonType != prevButtonType) {
                    buttonDisplay.RefreshStartPos();
                }

                buttonDisplay.Render();
            }
            #endregion

            // The battle warning overlay and animation show only while unpaused.
            if (!Paused) {
                if (overlayColor.A > 0) {
                    Renderer.Singleton.DrawBox(new Rectangle(0, 0, (Int32)Constants.GAME_SCREENSIZE.X, (Int32)Constants.GAME_SCREENSIZE.Y), overlayColor);
                }

                if (battleIntroAnim.Visible) {
                    battleIntroAnim.SetPosition(Constants.GAME_SCREENSIZE / 2f);
                    battleIntroAnim.Render();
                }
            }

            buttonMashMinigame.Render();
            levelUpScreen.Render();
            perkHelpScreen.Render();


            if (fsm.IsInState((Byte)States.DemoEnd)) {
                fsm.Render();
            }

            particleSystem.Render();

            RenderPopup();

            // The software cursor shows over menus and modal screens when player one uses keyboard
            // or mouse. It is drawn first as a black shadow 1 px lower, then normally.
            if (Paused || buttonMashMinigame.Visible || perkHelpScreen.Visible || levelUpScreen.Visible) {
                if (!Renderer.Singleton.HasNoMouse
                    && (PlayerManager.Singleton.Players[0].Input == ParisInputType.Keyboard || PlayerManager.Singleton.Players[0].Input == ParisInputType.Mouse)) {
                    mouseCursorAnim.SetPosition(InputManager.Singleton.GetMousePosition());
                    mouseCursorAnim.Render(mouseCursorAnim.Position2D + Vector2.UnitY, 0f, mouseCursorAnim.CurrentAnimation, mouseCursorAnim.CurrentFrameID, 1, false,
                        false, new Color(0, 0, 0, 208));
                    mouseCursorAnim.Render();
                }
            }
        }

        /// <summary>
        /// Render popup separately so it appears over 3D and map screen
        /// </summary>
        public void RenderPopup()
        {
            // Draws only while a popup is current and its timer runs, and not when the Disable_Hud
            // cheat is 2.
            if (CheatManager.Singleton.GetValue(CheatManager.Cheats.Disable_Hud) != 2 && popupTimer > 0f && popupCurrentMessage != null) {
                // The panel is drawn above popupOffset by its own height, so its bottom edge
                // follows the slide.
                Renderer.Singleton.DrawTexture(popupAreaTexture, Vector2.Zero, Vector2.Zero, popupOffset - popupAreaTexture.Height * Vector2.UnitY, Vector2.Zero, Color.White);

                AnimatedObject2dData.Frame itemFrame = popupItemAnimator.CurrentFrame;
                Vector2 itemAnchor = -itemFrame.pos;
                Rectangle itemAABB = popupItemAnimator.GetCurrentFrameRect(false);

                Vector2 containerAnchor = (popupContainerAnimator.Visible ? -popupContainerAnimator.CurrentFrame.pos : Vector2.Zero);
                Rectangle containerAABB = (popupContainerAnimator.Visible ? popupContainerAnimator.GetCurrentFrameRect(false) : Rectangle.Empty);

                Int32 fontId = (Int32)FontType.TinyPaperclip;
                String nameText = (popupCurrentMessage.Name != LocID.Count ? LocManager.Singleton.GetString((Int32)popupCurrentMessage.Name).ToUpper() : "");
                String descriptionText = (popupCurrentMessage.Description != LocID.Count ? LocManager.Singleton.GetString((Int32)popupCurrentMessage.Description) : "");
                Vector2 nameSize = Renderer.Singleton.MeasureString(fontId, nameText);

                // The name is drawn at namePos, and the description lines at descriptionPos, 4 px
                // right of the name. Both start 16 px past the wider of the item and container
                // frames.
                Vector2 namePos = popupOffset + new Vector2(16f + ((popupContainerAnimator.Visible && ParisMath.Size(containerAABB).X > ParisMath.Size(itemAABB).X) ? ParisMath.Size(containerAABB).X : ParisMath.Size(itemAABB).X), -12f);
                Vector2 descriptionPos = new Vector2(namePos.X + (nameSize.X > 0f ? nameSize.X + 4f : 0f), namePos.Y);

                // Rewraps the description so its lines end before x = 354.
                if (popupWrapShouldUpdate) {
                    popupWrapDescLines.Clear();
                    Renderer.Singleton.WrapString(fontId, descriptionText, 0, 354 - (Int32)descriptionPos.X, popupWrapDescLines);
                }

                // Shifts the name and description up by half of the extra lines: three lines move
                // them up (3 − 1) × 10 / 2 = 10 px.
                Int32 fontLineSpacing = 10;
                Int32 descLineCount = Math.Max(popupWrapDescLines.Count, 1);

                namePos.Y -= (descLineCount - 1) * fontLineSpacing / 2;
                descriptionPos.Y -= (descLineCount - 1) * fontLineSpacing / 2;

                // The name is drawn twice, with a black copy 1 px lower as its shadow.
                Renderer.Singleton.DrawText(fontId, namePos + Vector2.UnitY, nameText, Color.Black, Color.Transparent);
                Renderer.Singleton.DrawText(fontId, namePos, nameText, FlinthookColors.Gold, Color.Transparent);

                // And then description.
                for (Int32 i = 0; i < popupWrapDescLines.Count; ++i) {
                    String textPart = popupWrapDescLines[i];

                    Renderer.Singleton.DrawText(fontId, descriptionPos + Vector2.UnitY * fontLineSpacing * i, textPart, Color.Black, Color.Transparent);
                    Renderer.Singleton.DrawText(fontId, descriptionPos + Vector2.UnitY * fontLineSpacing * i, textPart, Color.White, Color.Transparent);
                }

                // The animations sit 8 px right of the container's anchor, or the item's anchor
                // when there is no container. They are placed 11 px above popupOffset and centred
                // vertically on the item frame; the item then adds its own offset.
                Vector2 animationPos = popupOffset + new Vector2(8f + 
                    (popupContainerAnimator.Visible ? containerAnchor.X : itemAnchor.X), 
                    -11f - ParisMath.Size(itemAABB).Y / 2f);

                Vector2 itemAnimationPos = animationPos + popupCurrentMessage.ItemOffset;

                popupContainerAnimator.SetPosition(animationPos);
                popupContainerAnimator.Render();

                popupItemAnimator.SetPosition(itemAnimationPos);
                popupItemAnimator.Render();
            }
        }

        /// <summary>
        /// The secondary view shows a black screen with the wipe anchor icon centred.
        /// </summary>
        public override void RenderSecondaryView()
        {
            base.RenderSecondaryView();

            #region SCREEN WIPE
            Renderer.Singleton.DrawBox(new Rectangle(0, 0, (Int32)Constants.GAME_SCREENSIZE.X, (Int32)Constants.GAME_SCREENSIZE.Y), WIPE_BACKGROUND_COLOR);
            wipeAnchorIcon.SetPosition(Constants.GAME_SCREENSIZE / 2f);
            wipeAnchorIcon.Render();
            #endregion
        }

        /// <summary>
        /// Starts the 0.3 s disabled-icon jitter and plays the buzzer unless it is already playing.
        /// </summary>
        public void DoSubweaponNoWeapon()
        {
            subweaponNoWeaponUseTimer = SUBWEAPON_NOWEAPON_TIME;
            if (!AudioManager.Singleton.IsSoundPlaying((Int32)SndID.Buzzer)) {
                AudioManager.Singleton.PlaySound((Int32)SndID.Buzzer, -1);
            }
        }

        /// <summary>
        /// Restarts the description box with the selected card's text and selects that card's
        /// category tab. Nothing plays when the list is empty.
        /// </summary>
        private void updateStatusMenuDialogControl()
        {
            statusMenuDialogControl.Dlg.Stop();
            if (statusMenuPickControl.Items.Count > 0) {
                statusMenuDialogControl.Dlg.Play(LocManager.Singleton.GetString((Int32)statusMenuPickControl.Items[statusMenuPickControl.MainSelection].Description),
                    null);
                statusMenuCategoryControl.Selection = statusMenuPickControl.Items[statusMenuPickControl.MainSelection].CategoryIndex;
            }
        }

        #region STATES
        /// <summary>
        /// Idle keeps the base paused flag cleared every frame, which resumes sounds whenever the
        /// flag had been set.
        /// </summary>
        public void StateIdle(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    Paused = false;
                }
                break;
                case FSM.StateStep.Update:
                {
                    Paused = false;
                }
                break;
            }
        }

        /// <summary>
        /// Core collect minigame. Start maps the secondary action to the left mouse button. It
        /// passes the mission's core count and the number of cores still needed after this one:
        /// with 5 total and 2 collected, that is 2. Without a mission or bounty it uses 1 and 5;
        /// Epic uses -1. End restores the keys, hides the overlays and hands control back to the
        /// player.
        /// </summary>
        public void StateCoreCollectMinigame(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    Paused = false;

                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.OverrideMouseActions[(Int32)ButtonRender.BRButtons.SECONDARY_ACTION] = ButtonRender.MouseActions.MouseLeft;
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
                    buttonDisplay.RefreshStartPos();

                    Int32 shellCount = 1;
                    Int32 changeNumber = 5;
                    BountyTypes bounty = GameInfo.Singleton.BountyType;

                    if (GameInfo.Singleton.CurrentMission != null && bounty != BountyTypes.None) {
                        shellCount = GameInfo.Singleton.CurrentMission.Cores;
                        changeNumber = BountyData.BOUNTIES[(Int32)bounty].CoresTotal - (GameInfo.Singleton.CoresCollected + 1);

                        if (bounty == BountyTypes.Epic) {
                            // Always false
                            changeNumber = -1;
                        }
                    }

                    buttonMashMinigame.MaxValue = 75f;
                    buttonMashMinigame.GainAmount = 10;
                    buttonMashMinigame.StartMinigame(Status, particleSystem, this, ButtonMashMinigame.MiniGameTypes.Shell, shellCount, changeNumber);

                    CoreOverlayVisible = true;
                    CoreGroupVisible = true;
                }
                break;
                case FSM.StateStep.Update:
                {
                    if (buttonMashMinigame.Finished) {
                        fsm.ChangeState((Byte)States.Idle);
                    }
                }
                break;
                case FSM.StateStep.End:
                {
                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);

                    CoreOverlayVisible = false;
                    CoreGroupVisible = false;
                    buttonMashMinigame.Visible = false;

                    MinigameBonusItemCategory = DropCategoryType.None;
                    Player.EndCoreCollect();
                }
                break;
            }
        }

        /// <summary>
        /// Booster minigame, shown with the global overlay. If it finishes during a save, the
        /// overlay stays on through WaitForSaveFinish, which clears it.
        /// </summary>
        public void StateBoosterMinigame(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    Paused = false;

                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.OverrideMouseActions[(Int32)ButtonRender.BRButtons.SECONDARY_ACTION] = ButtonRender.MouseActions.MouseLeft;
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
                    buttonDisplay.RefreshStartPos();

                    buttonMashMinigame.MaxValue = 30f;
                    buttonMashMinigame.GainAmount = 10;
                    buttonMashMinigame.StartMinigame(Status, particleSystem, this, ButtonMashMinigame.MiniGameTypes.Booster, 1, 5);

                    GlobalOverlayVisible = true;
                }
                break;
                case FSM.StateStep.Update:
                {
                    if (buttonMashMinigame.Finished) {
                        if (SaveSystemBase.Singleton.Saving) {
                            fsm.ChangeState((Byte)States.WaitForSaveFinish);
                        } else {
                            fsm.ChangeState((Byte)States.Idle);
                        }
                    }
                }
                break;
                case FSM.StateStep.End:
                {
                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);

                    MinigameBonusItemCategory = DropCategoryType.None;

                    if (fsm.NextState == (Byte)States.Idle) {
                        GlobalOverlayVisible = false;
                    }
                    buttonMashMinigame.Visible = false;
                }
                break;
            }
        }

        /// <summary>
        /// Level-up screen, with the same overlay and save-wait handling as the booster minigame.
        /// </summary>
        public void StateLevelUp(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    Paused = false;

                    GlobalOverlayVisible = true;
                }
                break;
                case FSM.StateStep.Update:
                {
                    if (levelUpScreen.Finished) {
                        if (SaveSystemBase.Singleton.Saving) {
                            fsm.ChangeState((Byte)States.WaitForSaveFinish);
                        } else {
                            fsm.ChangeState((Byte)States.Idle);
                        }
                    }
                }
                break;
                case FSM.StateStep.End:
                {
                    if (fsm.NextState == (Byte)States.Idle) {
                        GlobalOverlayVisible = false;
                    }
                    levelUpScreen.Visible = false;
                }
                break;
            }
        }

        /// <summary>
        /// Perk help screen. The keyboard mapping is refreshed first, then the same overlay and
        /// save-wait handling applies.
        /// </summary>
        public void StatePerkHelp(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    Paused = false;

                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
                    buttonDisplay.RefreshStartPos();

                    GlobalOverlayVisible = true;
                }
                break;
                case FSM.StateStep.Update:
                {
                    if (perkHelpScreen.Finished) {
                        if (SaveSystemBase.Singleton.Saving) {
                            fsm.ChangeState((Byte)States.WaitForSaveFinish);
                        } else {
                            fsm.ChangeState((Byte)States.Idle);
                        }
                    }
                }
                break;
                case FSM.StateStep.End:
                {
                    if (fsm.NextState == (Byte)States.Idle) {
                        GlobalOverlayVisible = false;
                    }
                    perkHelpScreen.Visible = false;
                }
                break;
            }
        }

        /// <summary>
        /// Pause menu. Start lays out the destination panel and places each part off screen. Update
        /// slides the parts in over 0.34 s and reads input once they settle; when an exit is
        /// chosen, it plays the slide in reverse before changing state.
        /// </summary>
        public void StatePaused(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    CoreGroupVisible = true;

                    pauseTimer = 0f;
                    pauseNextState = States.Count;

                    pauseMenu.Visible = true;
                    menu.Ctrl = controller;
                    menu.Focus = pauseMenuSelectionControl;
                    pauseMenuSelectionControl.MoveSound = (Int32)SndID.Woosh2;
                    // The cursor resets only when the menu opens from gameplay, so returning from
                    // status or options keeps it where it was.
                    if (fsm.PreviousState == (Byte)States.Idle) {
                        pauseMenuSelectionControl.Selection = 0;
                    }
                    pauseMenuSelectionControl.Visible = true;

                    // Update internals before starting animation so we can lay things out correctly for display transition.
                    pauseMenuHeader.Text = LocID.pauseScreenHeader;

                    // Destination panel: the variant buffs, the bounty boss description when the
                    // mission has a bounty, and the mission name, or the tutorial title when there
                    // is no mission.
                    pauseMenuDestinationBuffsControl.SetVariantAmounts((GameInfo.Singleton.CurrentMission != null ? GameInfo.Singleton.CurrentMission.Variants : null));
                    BountyTypes currentBounty = (GameInfo.Singleton.CurrentMission != null ? GameInfo.Singleton.GetBountyForMission(GameInfo.Singleton.CurrentMission.Info.Type) : BountyTypes.None);
                    pauseMenuDestinationBuffsControl.ShowNoVariants = (currentBounty == BountyTypes.None);

                    pauseMenuDestinationBossDescription.Visible = (currentBounty != BountyTypes.None);
                    if (currentBounty != BountyTypes.None) {
                        pauseMenuDestinationBossDescription.Dlg.Play(LocManager.Singleton.GetString((Int32)BountyData.BOUNTIES[(Int32)currentBounty].BossShipDescription), null);
                    }

                    pauseMenuDestinationName.Text = (GameInfo.Singleton.CurrentMission != null ? GameInfo.Singleton.CurrentMission.Name : LocID.bountyTitleTutorial);
                    pauseMenuDestinationName.Visible = (pauseMenuDestinationName.Text != LocID.Count);

                    Vector3 spaceUnderName = new Vector3(0f, -11f, 0f);
                    // The name settles 11 px above the boss description when that is shown,
                    // otherwise above the buffs text.
                    pauseMenuDestinationNameEndPosition = (pauseMenuDestinationBossDescription.Visible ?
                        pauseMenuDestinationName.InitialPosition * Vector3.UnitX + pauseMenuDestinationBossDescription.InitialPosition * Vector3.UnitY + spaceUnderName :
                        pauseMenuDestinationName.InitialPosition * Vector3.UnitX + pauseMenuDestinationBuffsControl.InitialPosition * Vector3.UnitY + ParisMath.ToVector3(pauseMenuDestinationBuffsControl.GetTextCenterTopOffset()) + spaceUnderName);

                    // Exit confirmation state is reset whenever we open the menu so we don't confuse the player.
                    exitConfirmSelection.MoveSound = (Int32)SndID.Woosh2;
                    exitConfirmSelection.Selection = 0;
                    exitConfirmDialog.Visible = false;

                    // If we just came from the options menu, animations should not be resett to from top to their poistions.
                    if (fsm.PreviousState != (Byte)States.OptionsMenu) {
                        pauseMenuBanner.Position = -Constants.GAME_SCREENSIZE.Y / 2f * Vector3.UnitY + pauseMenuBanner.InitialPosition;
                        pauseMenuHeader.Position = -Constants.GAME_SCREENSIZE.Y / 2f * Vector3.UnitY + pauseMenuHeader.InitialPosition;
                    }
                    // The selection list starts a screen width to the left; the destination parts
                    // start half a screen lower.
                    pauseMenuSelectionControl.Position = -Constants.GAME_SCREENSIZE.X * Vector3.UnitX + pauseMenuSelectionControl.InitialPosition;

                    pauseMenuDestinationName.Position = Constants.GAME_SCREENSIZE.Y / 2f * Vector3.UnitY + pauseMenuDestinationNameEndPosition;
                    pauseMenuDestinationBossDescription.Position = Constants.GAME_SCREENSIZE.Y / 2f * Vector3.UnitY + pauseMenuDestinationBossDescription.InitialPosition - 
                        Vector3.UnitX * pauseMenuDestinationBossDescription.BoxSize.X / 2f;

                    pauseMenuDestinationBuffsControl.Position = Constants.GAME_SCREENSIZE.Y / 2f * Vector3.UnitY + pauseMenuDestinationBuffsControl.InitialPosition;

                    buttonDisplay.ActiveButtons = MenuButtons.Confirm | MenuButtons.Cancel;

                    // Pausing shows the black market coin, dims the music and turns off shader
                    // glow.
                    ShouldShowBlackMarketCoin = true;

                    AudioManager.Singleton.MusicDimVolume = MUSIC_DIM;
                    if (Scene2d.Active != null) {
                        Scene2d.Active.DisableShaderGlow = true;
                    }
                }
                break;
                case FSM.StateStep.Update:
                {
                    pauseTimer += deltaTime;

                    // banTime drives the backdrop alpha: it fades in only when the menu opens from
                    // gameplay and is otherwise 1. time is the sine-eased slide ratio.
                    Single banTime = (Single)ParisMath.Clamp(pauseTimer / PAUSE_TRANSITION_TIME, 0.0, 1.0);
                    Single time = (Single)ParisMath.Clamp((pauseTimer / PAUSE_TRANSITION_TIME), 0.0, 1.0);
                    time = (Single)Math.Sin((Double)time * Math.PI / 2.0);

                    if (fsm.PreviousState != (Byte)States.Idle) {
                        banTime = 1f;
                    }

                    // With an exit pending, the slide reverses, and the backdrop is lowered only
                    // when returning to gameplay. The list slides out to the right toward gameplay
                    // or status, and back left toward options, where the options list enters from
                    // the left. After 0.34 s the state changes.
                    if (pauseNextState != States.Count) {
                        if (pauseTimer >= PAUSE_TRANSITION_TIME) {
                            fsm.ChangeState((Byte)pauseNextState);
                            return;
                        }

                        time = 1f - time;
                        if (pauseNextState == States.Idle) {
                            banTime = 1f - banTime;
                        } else {
                            banTime = 1f;
                        }
                    }

                    alwaysVisibleGroup.Color =
                        Color.FromNonPremultiplied(PAUSE_COLOR.R, PAUSE_COLOR.G, PAUSE_COLOR.B, (Int32)(banTime * PAUSE_COLOR.A));

                    // Banner move.
                    if (fsm.PreviousState != (Byte)States.StatusMenu || pauseNextState != States.Count) {
                        // The banner and header animate, except when back from the status menu
                        // with no exit pending. They stay put while heading into options.
                        if (pauseNextState != States.OptionsMenu || pauseNextState == States.Count) {
                            pauseMenuBanner.Position = (1f - time) * (-Constants.GAME_SCREENSIZE.Y / 2f) * Vector3.UnitY + pauseMenuBanner.InitialPosition;
                            pauseMenuHeader.Position = (1f - time) * (-Constants.GAME_SCREENSIZE.Y / 2f) * Vector3.UnitY + pauseMenuHeader.InitialPosition;
                        }
                    }

                    // Options move.
                    pauseMenuSelectionControl.Position = (1f - time) * (pauseNextState != States.Count && pauseNextState != States.OptionsMenu ? -1 : 1) * -Constants.GAME_SCREENSIZE.X * Vector3.UnitX + pauseMenuSelectionControl.InitialPosition;

                    // Info move.
                    pauseMenuDestinationName.Position = (1f - time) * Constants.GAME_SCREENSIZE.Y / 2f * Vector3.UnitY + pauseMenuDestinationNameEndPosition;

                    pauseMenuDestinationBossDescription.Position = (1f - time) * Constants.GAME_SCREENSIZE.Y / 2f * Vector3.UnitY + pauseMenuDestinationBossDescription.InitialPosition -
                        Vector3.UnitX * pauseMenuDestinationBossDescription.BoxSize.X / 2f;

                    pauseMenuDestinationBuffsControl.Position = (1f - time) * Constants.GAME_SCREENSIZE.Y / 2f * Vector3.UnitY + pauseMenuDestinationBuffsControl.InitialPosition;

                    // Input is read only after the slide-in, and only with no exit pending.
                    if (pauseNextState == States.Count && pauseTimer > PAUSE_TRANSITION_TIME) {
                        if (exitConfirmDialog.Visible) {
                            // Accept comes from the controller, a left click over the selection
                            // when on keyboard, or the footer's Confirm button.
                            Boolean accepted = (controller.Accept() ||
                                (controller.GetControllerType() == ParisInputType.Keyboard && InputManager.Singleton.IsMouseLeftJustReleased() && exitConfirmSelection.IsMouseOverSelection()) ||
                                buttonDisplay.JustClickedButton == MenuButtons.Confirm);

                            Boolean cancelled = (controller.Cancel() || buttonDisplay.JustClickedButton == MenuButtons.Cancel);

                            // Yes: BackToHub records a game over. ExitGame also records it, sets
                            // the title condition, checks the level achievements and requests a
                            // save. In both cases sounds stop, saved run progression is cleared
                            // outside daily/weekly runs, and the HUD waits for the save before
                            // loading the menu.
                            if (accepted && (exitConfirmSelection.Selection == 0)) {
                                SaveGame currentSave = this.Player.CurrentSave;
                                switch ((PauseMenuItems)pauseMenuSelectionControl.Selection) {
                                    case PauseMenuItems.BackToHub:
                                        GameInfo.Singleton.PrepareResults(player, GameInfo.GameCondition.GameOver);
                                        break;
                                    case PauseMenuItems.ExitGame:
                                        GameInfo.Singleton.PrepareResults(player, GameInfo.GameCondition.GameOver);
                                        GameInfo.Singleton.Condition = GameInfo.GameCondition.Title;

                                        AchievementData.UnlockOnRequirement(AchievementID.ReachLevel10, GameInfo.Singleton.Results.EndLevel);
                                        AchievementData.UnlockOnRequirement(AchievementID.ReachLevel25, GameInfo.Singleton.Results.EndLevel);
                                        AchievementData.UnlockOnRequirement(AchievementID.ReachLevel50, GameInfo.Singleton.Results.EndLevel);

                                        currentSave.RequestSave = true;
                                        break;
                                }
                                AudioManager.Singleton.StopAllSounds(true);
                                if (currentSave != null && !GameInfo.Singleton.IsDailyWeekly && currentSave.HasSavedRunProgression) {
                                    currentSave.HasSavedRunProgression = false;
                                    currentSave.RequestSave = true;
                                }

                                // Give the Save delay a graphical pause.
                                menu.Focus = null;

                                saveCompleteShouldSendToTitle = true;
                                AudioManager.Singleton.PlaySound((Int32)SndID.PlaceholderSound_MenuVALID, -1);
                                fsm.ChangeState((Byte)States.WaitForSaveFinish);
                            } else if ((accepted && exitConfirmSelection.Selection == 1) || cancelled) {
                                AudioManager.Singleton.PlaySound((Int32)SndID.PlaceholderSound_MenuBACK, -1);
                                exitConfirmDialog.Visible = false;
                                pauseMenuSelectionControl.Visible = true;
                                menu.Focus = pauseMenuSelectionControl;

                                pauseMenuHeader.Text = LocID.pauseScreenHeader;
                            }
                        } else {
                            Boolean accepted = (controller.Accept() ||
                                (controller.GetControllerType() == ParisInputType.Keyboard && InputManager.Singleton.IsMouseLeftJustReleased() && pauseMenuSelectionControl.IsMouseOverSelection()) ||
                                buttonDisplay.JustClickedButton == MenuButtons.Confirm);

                            // The pause button also closes the menu.
                            Boolean cancelled = (controller.Cancel() || controller.Pause() || buttonDisplay.JustClickedButton == MenuButtons.Cancel);

                            if (accepted) {
                                SaveGame currentSave = this.Player.CurrentSave;

                                switch ((PauseMenuItems)pauseMenuSelectionControl.Selection) {
                                    case PauseMenuItems.ResumeGame:
                                        buttonDisplay.ActiveButtons = MenuButtons.None;
                                        pauseNextState = States.Idle;
                                        pauseTimer = 0f;
                                        break;
                                    case PauseMenuItems.Status:
                                        pauseNextState = States.StatusMenu;
                                        pauseTimer = 0f;
                                        break;
                                    case PauseMenuItems.Options:
                                        pauseNextState = States.OptionsMenu;
                                        pauseTimer = 0f;
                                        break;
                                    case PauseMenuItems.BackToHub:
                                    case PauseMenuItems.ExitGame:
                                        // Re-use buttons and dialog layout to show exit confirmation.
                                        if (GameInfo.Singleton.IsDailyWeekly) {
                                            exitConfirmDialog.Text = LocID.confirmQuitInDailyWeekly;
                                        } else {
                                            exitConfirmDialog.Text = LocID.confirmQuitInMissionButStillSaved;
                                        }

                                        // The confirmation defaults to No, and the header shows
                                        // the chosen item's name.
                                        exitConfirmSelection.Selection = 1;
                                        pauseMenuHeader.Text = PAUSE_MENU_NAMES[pauseMenuSelectionControl.Selection];
                                        exitConfirmDialog.Visible = true;
                                        pauseMenuSelectionControl.Visible = false;
                                        menu.Focus = exitConfirmSelection;
                                        break;
                                }

                                AudioManager.Singleton.PlaySound((Int32)SndID.PlaceholderSound_MenuVALID, -1);
                            } else if (cancelled) {
                                buttonDisplay.ActiveButtons = MenuButtons.None;
                                AudioManager.Singleton.PlaySound((Int32)SndID.PlaceholderSound_MenuBACK, -1);
                                pauseNextState = States.Idle;
                                pauseTimer = 0f;
                            }
                        }
                    }
                }
                break;
                // Full cleanup happens only when returning to gameplay; status and options keep
                // the backdrop, coin and music dim. In every case the move sounds revert and the
                // pause group hides.
                case FSM.StateStep.End:
                {
                    pauseNextState = States.Count;

                    if (fsm.NextState == (Byte)States.Idle) {
                        CoreGroupVisible = false;
                        alwaysVisibleGroup.Color = Color.Transparent;
                        ShouldShowBlackMarketCoin = false;

                        menu.Ctrl = null;

                        AudioManager.Singleton.MusicDimVolume = 1f;

                        if (Scene2d.Active != null) {
                            Scene2d.Active.DisableShaderGlow = false;
                        }
                    }

                    pauseMenuSelectionControl.MoveSound = (Int32)SndID.PlaceholderSound_MenuSELECT;
                    exitConfirmSelection.MoveSound = (Int32)SndID.PlaceholderSound_MenuSELECT;
                    pauseMenu.Visible = false;
                    exitConfirmDialog.Visible = false;
                    menu.Focus = null;
                }
                break;
            }
        }

        /// <summary>
        /// Demo pause. endedRun is true for bounties other than the demo single-mission ones and
        /// None, and it enables restarting. Input is read after 0.1 s: X restarts, Y sets the
        /// player's HP to 0, and Cancel or Pause resumes.
        /// </summary>
        public void StateDemoPaused(FSM.StateStep stateStep, Single deltaTime)
        {
            Boolean endedRun = (GameInfo.Singleton.BountyType != BountyTypes.DemoSingleMission &&
                GameInfo.Singleton.BountyType != BountyTypes.DemoTutorialAndSingleMission &&
                GameInfo.Singleton.BountyType != BountyTypes.DemoTutorialAndSingleMission &&
                GameInfo.Singleton.BountyType != BountyTypes.None);

            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    pauseTimer = 0f;
                    buttonDisplay.ActiveButtons = MenuButtons.None;
                    if (Scene2d.Active != null) {
                        Scene2d.Active.DisableShaderGlow = true;
                    }
                }
                break;
                case FSM.StateStep.Update:
                {
                    pauseTimer += deltaTime;

                    if (pauseTimer > EMP_COLOR_FADE_IN_DURATION) {
                        if (endedRun && controller.PressedMenuActionX()) {
                            fsm.ChangeState((Byte)States.Idle);

                            // Restart: reset the run and the bounty; for the demo bounty, complete
                            // a fresh mission first; then load a new mission.
                            GameInfo.Singleton.RestartRun();
                            GameInfo.Singleton.ResetBounty(GameInfo.Singleton.BountyType);

                            if (GameInfo.Singleton.BountyType == BountyTypes.DemoBounty) {
                                GameInfo.Singleton.CurrentMission = GameInfo.Singleton.CreateMission();
                                GameInfo.Singleton.CompleteMission();
                            }

                            GameInfo.Singleton.LoadMission(GameInfo.Singleton.CreateMission());
                            fsm.ChangeState((Byte)States.Idle);
                        } else if (controller.PressedMenuActionY()) {
                            player.HP = 0;
                            fsm.ChangeState((Byte)States.Idle);
                        } else if (controller.Cancel() || controller.Pause()) {
                            fsm.ChangeState((Byte)States.Idle);
                        }
                    }
                }
                break;
                case FSM.StateStep.Resume:
                {
                    // The Resume step draws a half-black screen, then the header and message, each
                    // with a black copy offset below as a shadow.
                    Renderer.Singleton.DrawBox(new Rectangle(0, 0, (Int32)Constants.GAME_SCREENSIZE.X, (Int32)Constants.GAME_SCREENSIZE.Y), Color.FromNonPremultiplied(0, 0, 0, 128));
                    String demoText = LocManager.Singleton.GetString((Int32)LocID.pauseDemoScreenHeader);
                    Renderer.Singleton.DrawTextAligned((Int32)FontType.ElementaryGoticBoldLarge, Constants.GAME_SCREENSIZE / 2f + Vector2.UnitY * 2f, demoText,
                        Color.Black, Color.Transparent, Renderer.Alignment.MiddleCenter);
                    Renderer.Singleton.DrawTextAligned((Int32)FontType.ElementaryGoticBoldLarge, Constants.GAME_SCREENSIZE / 2f, demoText,
                        Color.White, Color.Transparent, Renderer.Alignment.MiddleCenter);

                    String demoNameText = LocManager.Singleton.GetString((Int32)(endedRun ? LocID.pauseDemoScreenMessage : LocID.pauseDemoScreenMessageNoRandomize));
                    Renderer.Singleton.DrawTextAligned((Int32)FontType.ElementaryGoticBoldMedium, Constants.GAME_SCREENSIZE / 2f + 41 * Vector2.UnitY, demoNameText,
                        Color.Black, Color.Transparent, Renderer.Alignment.MiddleCenter);
                    Renderer.Singleton.DrawTextAligned((Int32)FontType.ElementaryGoticBoldMedium, Constants.GAME_SCREENSIZE / 2f + 40 * Vector2.UnitY, demoNameText,
                        Color.White, Color.Transparent, Renderer.Alignment.MiddleCenter);
                }
                break;
                case FSM.StateStep.End:
                {
                    if (Scene2d.Active != null) {
                        Scene2d.Active.DisableShaderGlow = false;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Demo end screen. After 5 s it completes the mission and prepares results, then advances
        /// the demo bounty in demo mode or loads the menu otherwise.
        /// </summary>
        public void StateDemoEnd(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    pauseTimer = 0f;

                    buttonDisplay.ActiveButtons = MenuButtons.None;
                }
                break;
                case FSM.StateStep.Update:
                {
                    pauseTimer += deltaTime;

                    if (pauseTimer > DEMO_END_WAIT_DURATION) {
                        GameInfo.Singleton.CompleteMission();
                        GameInfo.Singleton.PrepareResults(this.Player, GameInfo.GameCondition.LevelCompleted);

                        if (CheatManager.Singleton.IsActive(GameCheats.DemoMode)) {
                            GameInfo.Singleton.AdvanceDemoBounty();
                        } else {
                            GameInfo.Singleton.LoadMenu(true);
                        }
                    }
                }
                break;
                case FSM.StateStep.Resume:
                {
                    // Fades the backdrop to alpha 128 over a sine-eased 0.3 s. Meanwhile the
                    // header slides in from the left edge (x = centre × t) and the message from
                    // the right (x = centre × (2 − t)).
                    Single t;

                    t = ParisMath.Clamp(pauseTimer / DEMO_END_SCREEN_FADE_DURATION, 0f, 1f);
                    t = (Single)Math.Sin(t * Math.PI / 2.0);

                    Renderer.Singleton.DrawBox(new Rectangle(0, 0, (Int32)Constants.GAME_SCREENSIZE.X, (Int32)Constants.GAME_SCREENSIZE.Y), Color.FromNonPremultiplied(0, 0, 0, (Int32)(t * 128f)));

                    Vector2 endCenter = Constants.GAME_SCREENSIZE / 2f;
                    String showcaseEndText = LocManager.Singleton.GetString((Int32)LocID.demoEndScreenHeader);
                    Vector2 showcaseEndPos = new Vector2(endCenter.X * t, endCenter.Y);
                    Renderer.Singleton.DrawTextAligned((Int32)FontType.ElementaryGoticBoldLarge, showcaseEndPos + Vector2.UnitY * 2f, showcaseEndText,
                        Color.Black, Color.Transparent, Renderer.Alignment.MiddleCenter);
                    Renderer.Singleton.DrawTextAligned((Int32)FontType.ElementaryGoticBoldLarge, showcaseEndPos, showcaseEndText,
                        FlinthookColors.Gold, Color.Transparent, Renderer.Alignment.MiddleCenter);

                    String demoItemDescText = LocManager.Singleton.GetString((Int32)LocID.demoEndScreenMessage);
                    Vector2 demoItemDescPos = new Vector2(endCenter.X * (2f - t), endCenter.Y) + 24 * Vector2.UnitY;
                    Renderer.Singleton.DrawTextAligned((Int32)FontType.ElementaryGoticBoldMedium, demoItemDescPos + (1 * Vector2.UnitY), demoItemDescText,
                        Color.Black, Color.Transparent, Renderer.Alignment.MiddleCenter);
                    Renderer.Singleton.DrawTextAligned((Int32)FontType.ElementaryGoticBoldMedium, demoItemDescPos, demoItemDescText,
                        Color.White, Color.Transparent, Renderer.Alignment.MiddleCenter);
                }
                break;
            }
        }

        /// <summary>
        /// Status menu. Start builds the card list, fills in the experience panel and hides
        /// everything except the banner and portrait. Update slides those two in, twists the cards
        /// in when the slide ends, and returns to the previous state on close.
        /// </summary>
        public void StateStatusMenu(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    // The backdrop is set to full at once; when the menu opens from gameplay,
                    // Update then fades it in from zero.
                    alwaysVisibleGroup.Color = PAUSE_COLOR;

                    pauseTimer = 0f;
                    pauseNextState = States.Count;

                    statusMenu.Visible = true;
                    menu.Ctrl = controller;
                    menu.Focus = statusMenuPickControl;
                    buttonDisplay.ActiveButtons = MenuButtons.Cancel;
                    ShouldShowBlackMarketCoin = true;
                    CoreGroupVisible = true;

                    statusMenuPickControl.ClearItems();
                    statusMenuPickControl.ActionColor = Color.Transparent;
                    statusMenuPickControl.ForceCardSelectionHighlight = true;
                    statusMenuCategoryControl.Categories.Clear();

                    // Non-curse perks come first, then curses, lore and relics. Each group is
                    // closed by a separator and gets a tab.
                    var activeStatusPerks = Player.Status.GetActivePerks().ToList();

                    // The save's equipped indexes are sorted for binary search, and each match is
                    // removed. Two copies of a perk therefore need two saved indexes to both show
                    // as equipped. Without a save, nothing is equipped.
                    var equippedSaveIndexes = Player.CurrentSave?.GetEquippedPerkIndexes().ToList();
                    equippedSaveIndexes?.Sort();

                    if (activeStatusPerks.Count > 0) {
                        var hasAnyEquipped = false;
                        foreach (var perk in activeStatusPerks) {
                            if (perk.Category != PerkCategory.Curse) {
                                var perkIndex = -1;
                                GameInfo.Singleton.PerkIndexByKey.TryGetValue(perk.EnumName, out perkIndex);

                                var isEquipped = false;
                                if (equippedSaveIndexes != null) {
                                    var equippedIndex = equippedSaveIndexes.BinarySearch(perkIndex);
                                    if (equippedIndex >= 0) {
                                        equippedSaveIndexes.RemoveAt(equippedIndex);
                                        isEquipped = true;
                                    }
                                }

                                // Equipped perks show their price on a green card; the others show
                                // no value.
                                statusMenuPickControl.AddItem(new PickControl.PickItem() {
                                    Name = perk.Name,
                                    Title = perk.Subtitle,
                                    Description = perk.Description,
                                    Small = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)perk.Icon),
                                    Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)perk.IconSelected),
                                    Large = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)perk.IconSelected),
                                    Tag = null,
                                    Value = (isEquipped ? (IntString)perk.PerksPrice : (IntString)0),
                                    CardStyle = (isEquipped ? PickControl.CardStyle.Green : PickControl.CardStyle.DefaultNoAction),
                                    ForceValueOnItem = isEquipped
                                });

                                // Set for any non-curse perk, so the equipped tab appears whenever
                                // at least one exists.
                                hasAnyEquipped = true;
                            }
                        }

                        if (hasAnyEquipped) {
                            statusMenuCategoryControl.Categories.Add(new CategoryTabControl.Category() { Name = LocID.mnuEquippedPerks });
                            statusMenuPickControl.AddCategorySeparator();
                        }

                        var hasAnyCursed = false;
                        foreach (var perk in activeStatusPerks) {
                            if (perk.Category == PerkCategory.Curse) {
                                statusMenuPickControl.AddItem(new PickControl.PickItem() {
                                    Name = perk.Name,
                                    Title = perk.Subtitle,
                                    Description = perk.Description,
                                    Small = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)perk.Icon),
                                    Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)perk.IconSelected),
                                    Large = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)perk.IconSelected),
                                    Tag = null,
                                    Value = ((IntString)0),
                                    CardStyle = PickControl.CardStyle.Cursed,
                                    ForceValueOnItem = false
                                });

                                hasAnyCursed = true;
                            }
                        }

                        if (hasAnyCursed) {
                            statusMenuPickControl.AddCategorySeparator();
                            statusMenuCategoryControl.Categories.Add(new CategoryTabControl.Category() { Name = LocID.mnuCurseCategory });
                        }
                    }

                    if (GameInfo.Singleton.RunProgression.CollectedLores.Count > 0) {
                        Boolean any = false;
                        foreach (LoreType lore in GameInfo.Singleton.RunProgression.CollectedLores) {
                            LoreInfo loreInfo = GameInfo.Singleton.Lores[(Int32)lore];

                            statusMenuPickControl.AddItem(new PickControl.PickItem() {
                                Name = loreInfo.Title,
                                Title = loreInfo.Subtitle,
                                Description = LocID.statusScreenLoreDescription,
                                Small = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)loreInfo.Anim),
                                Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)loreInfo.Anim),
                                Large = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)loreInfo.AnimSelected),
                                Tag = null
                            });

                            any = true;
                        }

                        if (any) {
                            statusMenuPickControl.AddCategorySeparator();
                            statusMenuCategoryControl.Categories.Add(new CategoryTabControl.Category() { Name = LocID.mnuLore });
                        }
                    }

                    if (GameInfo.Singleton.RunProgression.CollectedRelics.Count > 0) {
                        Boolean any = false;
                        foreach (RelicType relic in GameInfo.Singleton.RunProgression.CollectedRelics) {
                            RelicInfo relicInfo = GameInfo.Singleton.Relics[(Int32)relic];

                            statusMenuPickControl.AddItem(new PickControl.PickItem() {
                                Name = relicInfo.Name,
                                Title = relicInfo.Subtitle,
                                Description = LocID.statusScreenRelicDescription,
                                Small = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)relicInfo.Anim),
                                Medium = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)relicInfo.Anim),
                                Large = new PickControl.AnimatedPickVisual("2d\\Animations\\GameObjects\\Pickups\\Pickups", (int)relicInfo.AnimSelected),
                                Tag = null
                            });

                            any = true;
                        }

                        if (any) {
                            statusMenuPickControl.AddCategorySeparator();
                            statusMenuCategoryControl.Categories.Add(new CategoryTabControl.Category() { Name = LocID.mnuRelic });
                        }
                    }

                    // The cards and tabs show only when the list has entries. The card list is
                    // hidden again further down until the slide-in ends.
                    statusMenuPickControl.Visible = (statusMenuPickControl.Items.Count > 0);
                    statusMenuCategoryControl.Visible = (statusMenuPickControl.Items.Count > 0);
                    statusMenuCategoryControl.Selection = 0;

                    #region DIALOG BOX
                    updateStatusMenuDialogControl();
                    #endregion
                    #region EXPERIENCE LEVEL
                    // The experience text reads experience/needed, for example 120/300. With 25
                    // extra experience, the bar shows 'X 125%'.
                    Int32 experience = Player.Experience;
                    Int32 experienceLevel = Player.ExperienceLevel;
                    Int32 maxExperience = GameInfo.Singleton.ExperienceForLevel(Player.ExperienceLevel);

                    statusMenuExperienceLevel.Value = experienceLevel;

                    statusMenuNextExperience.OverrideString = String.Format("{0}/{1}", experience, maxExperience);

                    statusMenuExperience.OldValue = experience;
                    statusMenuExperience.Value = experience;
                    statusMenuExperience.MaxValue = maxExperience;

                    statusMenuExperience.Text = String.Empty;
                    if (Player.ExtraExperience > 0) {
                        statusMenuExperience.Text = String.Format("X {0}%", 100 + Player.ExtraExperience);
                    }
                    #endregion

                    pauseTimer = 0f;

                    // Don't want the objective glow taking focus away from these items.
                    if (Scene2d.Active != null) {
                        Scene2d.Active.DisableShaderGlow = true;
                    }

                    #region ANIMATION POSITIONS
                    // Everything except the banner, portrait and cards hides until the slide-in
                    // ends; TwistIn shows the cards later.
                    statusMenuPickControl.Visible = false;
                    for (int i = 0; i < statusMenu.Children.Count; ++i) {
                        MenuObject child = statusMenu.Children[i] as MenuObject;
                        if (child != null &&
                            child != statusMenuBottomBanner &&
                            child != statusMenuPortrait &&
                            child != statusMenuPickControl) {
                            child.Visible = false;
                        }
                    }
                    // The banner starts a screen height below its place and the portrait a screen
                    // width to the left.
                    statusMenuBottomBanner.Position = Constants.GAME_SCREENSIZE.Y * Vector3.UnitY + statusMenuBottomBanner.InitialPosition;
                    statusMenuPortrait.Position = -Constants.GAME_SCREENSIZE.X * Vector3.UnitX + statusMenuPortrait.InitialPosition;

                    #endregion
                }
                break;
                case FSM.StateStep.Update:
                {
                    // oldTime catches the single frame on which a threshold is crossed. The end of
                    // the slide-in shows the cards and the other children; the first frame of an
                    // exit hides them.
                    Single oldTime = pauseTimer;

                    pauseTimer += deltaTime;

                    Single banTime = (Single)ParisMath.Clamp(pauseTimer / PAUSE_TRANSITION_TIME, 0.0, 1.0);
                    Single time = (Single)ParisMath.Clamp((pauseTimer / PAUSE_TRANSITION_TIME), 0.0, 1.0);
                    time = (Single)Math.Sin((Double)time * Math.PI / 2.0);

                    if (fsm.PreviousState != (Byte)States.Idle) {
                        banTime = 1f;
                    }

                    if (pauseNextState != States.Count) {
                        if (pauseTimer >= PAUSE_TRANSITION_TIME) {
                            fsm.ChangeState((Byte)pauseNextState);
                            return;
                        }

                        time = 1f - time;

                        if (pauseNextState == States.Idle) {
                            banTime = 1f - banTime;
                        } else {
                            banTime = 1f;
                        }
                    }

                    alwaysVisibleGroup.Color =
                        Color.FromNonPremultiplied(PAUSE_COLOR.R, PAUSE_COLOR.G, PAUSE_COLOR.B, (Int32)(banTime * PAUSE_COLOR.A));

                    statusMenuBottomBanner.Position = (1f - time) * Constants.GAME_SCREENSIZE.Y * Vector3.UnitY + statusMenuBottomBanner.InitialPosition;
                    statusMenuPortrait.Position = (1f - time) * (-Constants.GAME_SCREENSIZE.X) * Vector3.UnitX + statusMenuPortrait.InitialPosition;

                    Boolean doHiding = false;
                    Boolean nextShowing = false;
                    if (pauseNextState == States.Count && pauseTimer >= PAUSE_TRANSITION_TIME && oldTime < PAUSE_TRANSITION_TIME) {
                        statusMenuPickControl.Visible = true;
                        statusMenuPickControl.TwistIn();
                        doHiding = true;
                        nextShowing = true;
                    } else if (pauseNextState != States.Count && pauseTimer > 0f && oldTime <= 0f) {
                        statusMenuPickControl.Visible = false;
                        doHiding = true;
                        nextShowing = false;
                    }

                    if (doHiding) {
                        for (int i = 0; i < statusMenu.Children.Count; ++i) {
                            MenuObject child = statusMenu.Children[i] as MenuObject;
                            if (child != null &&
                                child != statusMenuBottomBanner &&
                                child != statusMenuPortrait &&
                                child != statusMenuPickControl) {
                                child.Visible = nextShowing;
                            }
                        }
                    }

                    if (statusMenuPickControl.HasChanged) {
                        updateStatusMenuDialogControl();
                    }

                    // The submenu button closes the menu only when it was opened from gameplay;
                    // Cancel always closes it. The exit returns to the previous state, either
                    // gameplay or the pause menu.
                    if (pauseNextState == States.Count && pauseTimer > PAUSE_TRANSITION_TIME &&
                        ((fsm.PreviousState == (Byte)States.Idle && controller.ShowSubMenu()) || controller.Cancel() || buttonDisplay.JustClickedButton == MenuButtons.Cancel)) {
                        buttonDisplay.ActiveButtons = MenuButtons.None;

                        AudioManager.Singleton.PlaySound((Int32)SndID.PlaceholderSound_MenuBACK, -1);
                        pauseNextState = (States)fsm.PreviousState;
                        pauseTimer = 0f;
                    }
                }
                break;
                case FSM.StateStep.End:
                {
                    // Unless returning to the pause menu, this restores the backdrop, coin, menu
                    // controller, music dim and glow.
                    if (fsm.NextState != (Byte)States.Paused) {
                        alwaysVisibleGroup.Color = Color.Transparent;
                        ShouldShowBlackMarketCoin = false;

                        menu.Ctrl = null;

                        AudioManager.Singleton.MusicDimVolume = 1f;

                        if (Scene2d.Active != null) {
                            Scene2d.Active.DisableShaderGlow = false;
                        }
                    }

                    pauseTimer = 0f;
                    pauseNextState = States.Count;

                    CoreGroupVisible = false;
                    statusMenu.Visible = false;
                    menu.Focus = null;
                }
                break;
            }
        }

        /// <summary>
        /// Options menu. The list slides in from the left over 0.34 s. The behaviour object handles
        /// ticks and input until its Cancel reports that the menu may close; the list then slides
        /// back and the previous state resumes.
        /// </summary>
        public void StateOptionsMenu(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    pauseTimer = 0f;
                    pauseNextState = States.Count;

                    buttonDisplay.ActiveButtons = MenuButtons.Confirm | MenuButtons.Cancel;

                    optionsMenu.Visible = true;
                    optionsMenuSelectionControl.Position = -Constants.GAME_SCREENSIZE.X * Vector3.UnitX + optionsMenuSelectionControl.InitialPosition;
                    menu.Ctrl = controller;
                    menu.Focus = optionsMenuSelectionControl;

                    optionsMenuBehavior.Enter();
                }
                break;
                case FSM.StateStep.Update:
                {
                    pauseTimer += deltaTime;

                    Single xPosRatio = (Single)ParisMath.Clamp(pauseTimer / PAUSE_TRANSITION_TIME, 0.0, 1.0);

                    if (pauseNextState != States.Count) {
                        if (xPosRatio >= 1f) {
                            fsm.ChangeState((Byte)pauseNextState);
                        }
                        xPosRatio = 1f - xPosRatio;
                    }

                    optionsMenuSelectionControl.Position = (1f - xPosRatio) * (-Constants.GAME_SCREENSIZE.X) * Vector3.UnitX + optionsMenuSelectionControl.InitialPosition;

                    if (pauseNextState == States.Count) {
                        optionsMenuBehavior.Tick(deltaTime);

                        Boolean accepted = (controller.Accept() ||
                    (controller.GetControllerType() == ParisInputType.Keyboard && InputManager.Singleton.IsMouseLeftJustReleased() && optionsMenuSelectionControl.IsMouseOverSelection()) ||
                    buttonDisplay.JustClickedButton == MenuButtons.Confirm);

                        if (accepted) {
                            optionsMenuBehavior.Accept();
                        }

                        Boolean cancelled = (controller.Cancel() || buttonDisplay.JustClickedButton == MenuButtons.Cancel);

                        if (cancelled) {
                            if (optionsMenuBehavior.Cancel()) {
                                AudioManager.Singleton.PlaySound((Int32)SndID.PlaceholderSound_MenuBACK, -1);

                                pauseNextState = (States)fsm.PreviousState;
                                pauseTimer = 0f;
                            }
                        }

                        // The Y action is passed to the behaviour object for it to handle.
                        Boolean extraButton = (controller.PressedMenuActionY() || buttonDisplay.JustClickedButton == MenuButtons.MenuActionY);

                        if (extraButton) {
                            optionsMenuBehavior.MenuActionY();
                        }
                    }
                }
                break;
                case FSM.StateStep.End:
                {
                    optionsMenu.Visible = false;
                    optionsMenuBehavior.Exit();
                }
                break;
            }
        }

        /// <summary>
        /// Compass tutorial screen, shown with the core overlay and group. When it finishes, the
        /// player ends the compass pickup.
        /// </summary>
        private void StateTutorialFoundCompass(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    CoreOverlayVisible = true;
                    CoreGroupVisible = true;

                    buttonMashMinigame.StartTutorialFound();

                    if (Scene2d.Active != null) {
                        Scene2d.Active.DisableShaderGlow = true;
                    }
                }
                break;
                case FSM.StateStep.Update:
                {
                    if (buttonMashMinigame.Finished) {
                        fsm.ChangeState((Byte)States.Idle);
                    }
                }
                break;
                case FSM.StateStep.End:
                {
                    CoreOverlayVisible = false;
                    CoreGroupVisible = false;
                    Player.EndCompassCollect();

                    if (Scene2d.Active != null) {
                        Scene2d.Active.DisableShaderGlow = false;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Bounty card minigame. End hands off by mission type: tutorial missions end the tutorial
        /// card pickup, BossVonGuu while the boss is not happy launches the painting reveal, and
        /// anything else ends the core collect.
        /// </summary>
        public void StateBountyCardMinigame(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    Paused = false;

                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.OverrideMouseActions[(Int32)ButtonRender.BRButtons.SECONDARY_ACTION] = ButtonRender.MouseActions.MouseLeft;
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
                    buttonDisplay.RefreshStartPos();

                    buttonMashMinigame.MaxValue = 75f;
                    buttonMashMinigame.GainAmount = 10;
                    buttonMashMinigame.StartMinigame(Status, particleSystem, this, ButtonMashMinigame.MiniGameTypes.BountyCard, 1, 5);

                    CoreOverlayVisible = true;

                    if (Scene2d.Active != null) {
                        Scene2d.Active.DisableShaderGlow = true;
                    }
                }
                break;
                case FSM.StateStep.Update:
                {
                    if (buttonMashMinigame.Finished) {
                        fsm.ChangeState((Byte)States.Idle);
                    }
                }
                break;
                case FSM.StateStep.End:
                {
                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);

                    MinigameBonusItemCategory = DropCategoryType.None;

                    CoreOverlayVisible = false;
                    buttonMashMinigame.Visible = false;

                    if (GameInfo.Singleton.CurrentMission != null && GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.Tutorial) {
                        Player.EndBossCardTutorialCollect();
                    } else if (GameInfo.Singleton.CurrentMission != null &&
                               GameInfo.Singleton.CurrentMission.Info.Type == MissionTypes.BossVonGuu &&
                               !GameInfo.Singleton.IsBossHappy) {
                        Player.LaunchGwarlockPaintingReveal();
                    } else {
                        Player.EndCoreCollect();
                    }

                    if (Scene2d.Active != null) {
                        Scene2d.Active.DisableShaderGlow = false;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Whistle minigame. The core group shows only in daily/weekly runs, where it counts
        /// missions.
        /// </summary>
        private void StateWhistleMinigame(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    Paused = false;

                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.OverrideMouseActions[(Int32)ButtonRender.BRButtons.SECONDARY_ACTION] = ButtonRender.MouseActions.MouseLeft;
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);
                    buttonDisplay.RefreshStartPos();

                    buttonMashMinigame.MaxValue = 75f;
                    buttonMashMinigame.GainAmount = 10;
                    buttonMashMinigame.StartMinigame(Status, particleSystem, this, ButtonMashMinigame.MiniGameTypes.Whistle, 0, 0);

                    CoreOverlayVisible = true;
                    CoreGroupVisible = GameInfo.Singleton.IsDailyWeekly;
                }
                break;
                case FSM.StateStep.Update:
                {
                    if (buttonMashMinigame.Finished) {
                        fsm.ChangeState((Byte)States.Idle);
                    }
                }
                break;
                case FSM.StateStep.End:
                {
                    Renderer.Singleton.ButtonRender.ClearKeyboardOverrides();
                    Renderer.Singleton.ButtonRender.UpdateKeyboardMapping(true);

                    CoreOverlayVisible = false;
                    CoreGroupVisible = false;
                    buttonMashMinigame.Visible = false;

                    player.EndCoreCollect();
                }
                break;
            }
        }

        /// <summary>
        /// Ghost gem minigame. When it ends, every listener gets the EndGameGhostGemCollected
        /// message.
        /// </summary>
        private void StateEndGameFeedGhostGem(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Start:
                {
                    Paused = false;

                    CoreOverlayVisible = true;
                    CoreGroupVisible = false;

                    buttonMashMinigame.StartMinigame(Status, particleSystem, this, ButtonMashMinigame.MiniGameTypes.EndGame, 0, -1);
                }
                break;
                case FSM.StateStep.Update:
                {
                    if (buttonMashMinigame.Finished) {
                        fsm.ChangeState((Byte)States.Idle);
                    }
                }
                break;
                case FSM.StateStep.End:
                {
                    CoreOverlayVisible = false;
                    CoreGroupVisible = false;
                    buttonMashMinigame.Visible = false;

                    SendMessageAll((Int32)MessageType.EndGameGhostGemCollected, null);
                }
                break;
            }
        }

        /// <summary>
        /// Polls the save system each frame. When saving ends it returns to Idle and loads the menu
        /// if the pause menu asked for that. Its End step clears the global overlay that the
        /// screens waiting here left on.
        /// </summary>
        private void StateWaitForSaveFinish(FSM.StateStep stateStep, Single deltaTime)
        {
            switch (stateStep) {
                case FSM.StateStep.Update:
                {
                    if (!SaveSystemBase.Singleton.Saving) {
                        fsm.ChangeState((Byte)States.Idle);

                        if (saveCompleteShouldSendToTitle) {
                            saveCompleteShouldSendToTitle = false;
                            GameInfo.Singleton.LoadMenu(true);
                        }
                    }
                }
                break;
                case FSM.StateStep.End:
                {
                    GlobalOverlayVisible = false;
                }
                break;
            }
        }
        #endregion
    }
}
