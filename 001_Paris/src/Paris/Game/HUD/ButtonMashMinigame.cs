/*
 * Runs the center-screen reward minigames as one finite-state machine. The player mashes a button
 * to fill a meter, and the full meter leads into a reward sequence for a shell, booster pack,
 * bounty card or whistle; the end-game and tutorial entry points skip the mashing. StartMinigame
 * or StartTutorialFound prepares the controls and picks the first state. Each state's Start step
 * sets up visuals, and its LoopIn step drives slides, shakes and input until it calls ChangeState.
 * Tick and Render must be called every frame, and the states share slideTimer and hudHideTimer.
 * Every sequence ends in Idle, which makes Finished true.
 */
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Controller;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Menu.Control;
using Paris.Engine.Save;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Game.Actor.Pickups;
using Paris.Game.Data;
using Paris.Game.Effects;
using Paris.Game.Menu.Control;
using Paris.Menu;
using Paris.System.FSM;
using Paris.System.Input;
using System;
using XnaColor = Microsoft.Xna.Framework.Color;

namespace Paris.Game.HUD
{
    /// <summary>
    /// UI for the center-screen minigames: pop-up core reveal that the player must mash to
    /// crack open and reveal core(s).
    /// </summary>
    class ButtonMashMinigame : ParisObject
    {
        /// <summary>
        /// Content path of the shell animation set. Init loads its textures from the folder part of
        /// this path, and StartMinigame assigns it to the item icon for Shell, EndGame and Whistle
        /// runs.
        /// </summary>
        public const string MINIGAME_SHELL_ANIMATION_PROJECT = "2d\\Animations\\Menu\\Cores\\CoresShell\\Coresshell";
        /// <summary>
        /// Booster pack animation set, used for the item icon in Booster runs. Its animation 2
        /// marks a gold pack and 1 a silver pack.
        /// </summary>
        public const string MINIGAME_BOOSTER_ANIMATION_PROJECT = "2d\\Animations\\Menu\\PerkScreen\\Perkscreen";
        /// <summary>
        /// Bounty card animation set. The item icon shows the unknown card during mashing, and
        /// StateBountyCardConfirm swaps in the selected card once the flash ends.
        /// </summary>
        public const string MINIGAME_BOUNTYCARD_ANIMATION_PROJECT = "2d\\Animations\\Menu\\BountyScreen\\Bountyscreen";

        /// <summary>
        /// Named specifically here instead of the file types to allow different
        /// results in the same type of minigame.
        /// </summary>
        public enum MiniGameTypes
        {
            Shell,
            Booster,
            BountyCard,
            Whistle,
            /// <summary>
            /// EndGame never mashes: StartMinigame sends it straight to StateEndGamePearlPreAppear.
            /// </summary>
            EndGame,
            /// <summary>
            /// Count is not a playable type. MINIGAME_END_SHAKE_DURATION holds one entry for each
            /// value before it, in this order.
            /// </summary>
            Count
        }

        /// <summary>
        /// The values double as FSM state IDs. Each is cast to byte for SetState and ChangeState,
        /// and AddStates registers the handlers in this same order, so a new state belongs at the
        /// matching position in both.
        /// </summary>
        enum States
        {
            Idle = 0,
            MinigameStart,
            MinigameIdle,
            MinigameEnd,

            EndGamePearlPreAppear,
            EndGamePearlCompassPassageOpened,
            EndGamePearlCompassHide,

            // Shell/pearls
            PearlAppear,
            CompassAppear,
            CompassFeed,
            CompassIdle,
            CompassHide,
            CompassClosing,
            CompassFinding,
            CompassRevealCard,
            CompassFoundIdle,
            CompassFoundHide,

            BoosterConfirm,
            BoosterSecondCard,
            BoosterHide,

            TutorialFoundCompass,
            TutorialFoundCompassPart2,

            BountyCardConfirm,
            BountyCardHide,

            WhistleConfirm,
            WhistleHide
        }

        /// <summary>
        /// Filled by AddStates during Init and released by Uninit. Only one state runs at a time,
        /// and the handlers below switch between states with ChangeState.
        /// </summary>
        FSM fsm = new FSM();
        
        /// <summary>
        /// Menu project that holds every control looked up in Init. It is ticked and rendered only
        /// while Visible is true.
        /// </summary>
        GameMenu menu;

        /// <summary>
        /// Set by StartMinigame and passed to the drop manager and the item spawner. The reward
        /// states read hud.MinigameBonusItemCategory without a null check, so StartMinigame must
        /// run before any reward state.
        /// </summary>
        PlayerStatus status;
        SPHud hud;

        /// <summary>
        /// On-screen button prompt. States set ActiveButtons to Confirm while they wait for input
        /// and back to None when they leave, and a click on the prompt (JustClickedButton) counts
        /// as a confirm.
        /// </summary>
        ButtonDisplay buttonDisplay = new ButtonDisplay();

        /// <summary>
        /// Content path of the menu project that Init loads. Every control name below must exist in
        /// it with the cast type.
        /// </summary>
        const string GAME_MENU = "Menu\\Project\\ButtonMashMinigame";

        const string MINIGAME_GROUP = "MinigameGroup";
        const string MINIGAME_BUTTON_MASH_GROUP = "MinigameButtonMashGroup";
        const string MINIGAME_HEADING_GROUP = "MinigameHeadingGroup";
        const string MINIGAME_ITEM_GROUP = "MinigameItemGroup";
        const string MINIGAME_ITEM_ICON_CONTROL = "MinigameItemIcon";
        const string MINIGAME_BUTTON_MASH_CONTROL = "MinigameButtonMashControl";
        const string MINIGAME_HEADING = "MinigameHeading";
        const string MINIGAME_SUBHEADING = "MinigameSubHeading";

        /// <summary>
        /// HUD slide timings in seconds. The heading, item and meter groups ease in over 0.4 s in
        /// StateMinigameStart and out over 0.25 s in the reward states.
        /// </summary>
        const float MINIGAME_HUD_SLIDE_IN_DURATION = 0.4f;
        const float MINIGAME_HUD_SLIDE_OUT_DURATION = 0.25f;
        

        GroupControl minigameGroup;
        GroupControl minigameHeadingGroup;
        GroupControl minigameButtonMashGroup;
        GroupControl minigameItemGroup;
        MenuTextControl minigameHeading;
        MenuTextControl minigameSubheading;
        AnimatedObjectControl minigameItemIcon;
        ButtonMashControl minigameButtonMashControl;

        /// <summary>
        /// Seconds the item keeps shaking after the meter fills, indexed by (int)minigameType:
        /// Shell 3, Booster 3, BountyCard 1, Whistle 1, EndGame 3. Tick keeps decaying the shake
        /// after the end state has passed.
        /// </summary>
        static readonly float[] MINIGAME_END_SHAKE_DURATION = { 3, 3, 1, 1, 3 }; // one for each MinigameType

        /// <summary>
        /// Set by the start states and cleared only by StateIdle. Finished reports its negation, so
        /// callers see the minigame as running from the first start state until the last slide-out
        /// ends.
        /// </summary>
        bool minigameActive;
        /// <summary>
        /// Timer shared by the states. Each state that uses it zeroes or seeds it in its Start
        /// step. A seed of -1.5 delays the eased slides, because the easing clamps negative
        /// progress to the start position.
        /// </summary>
        float slideTimer;
        /// <summary>
        /// Drives the slide-out of the heading and meter groups. StateMinigameEnd zeroes it, and
        /// the next reward state keeps adding to it, so the slide carries on across the state
        /// change.
        /// </summary>
        float hudHideTimer;

        /// <summary>
        /// Time since the meter filled. StateMinigameEnd waits FINISH_END_MINIGAME_DELAY on it
        /// before choosing the reward state, and starts hudHideTimer only after 0.2 s.
        /// </summary>
        float minigameFinishTimer;
        /// <summary>
        /// Used only by tutorial part 2 to hold the open compass for 1.1 s before it closes.
        /// </summary>
        float compassVisibleTimer;

        /// <summary>
        /// Number of completed loops of the finding-idle animation in the end-game passage state.
        /// Reaching 8 moves on to the end-game hide.
        /// </summary>
        int endGameFindingIdleLoopCount;
        
        /// <summary>
        /// Determines a lot of the conditional logic and animation used.
        /// Populated to describe what result to expect from the main menu.
        /// </summary>
        MiniGameTypes minigameType;
        /// <summary>
        /// Item count given to StartMinigame. The Shell/EndGame heading uses the same count to
        /// choose between singular and plural text. Reset sets it to 0.
        /// </summary>
        int miniGameItemCount;

        /// <summary>
        /// Current shake amplitude in pixels per axis. It shrinks linearly to zero over the shake
        /// duration, and the item shake and the booster card shake share it.
        /// </summary>
        Vector2 minigameItemShake = Vector2.Zero;
        float minigameItemShakeTimer;
        /// <summary>
        /// Amplitude lost per second, equal to the initial amplitude divided by the duration. For
        /// example, (3,3) over 0.2 s gives (15,15).
        /// </summary>
        Vector2 minigameShakeOffsetPerTick = Vector2.Zero;
        /// <summary>
        /// Resting position of the item group. It is zero except for bounty cards, which sit 8 px
        /// higher; shakes and slides are applied around it.
        /// </summary>
        Vector2 minigameIconOffset = Vector2.Zero;

        /// <summary>
        /// Remaining and total seconds of the flash that Render draws over the item icon. States
        /// set both to 0.1 when something breaks open, and several states wait for the timer to
        /// reach zero before they swap icons or hide groups.
        /// </summary>
        float minigameItemFlashTimer;
        float minigameItemFlashDuration;

        /// <summary>
        /// Limits the mash hit sound to at most one play every 0.1 s.
        /// </summary>
        float minigameLastHurtSoundTimer;

        /// <summary>
        /// May be null. Every SpawnPattern call checks it first, so a run without a particle system
        /// simply shows no bursts.
        /// </summary>
        MenuParticleSystem particleSystem;
        /// <summary>
        /// Rebuilt by each StartMinigame for the current status, particle system and HUD. Reward
        /// states zero its SpawnedCount before a drop and read it afterwards to decide whether to
        /// pause while items fly out.
        /// </summary>
        MenuPickupFXItemSpawner itemSpawner;

        /// <summary>
        /// Loaded once in Init, with textures loaded only when the set has at least one animation.
        /// </summary>
        AnimatedObject2dData shellAnimData;
        AnimatedObject2dData boosterAnimData;
        AnimatedObject2dData bountyCardAnimData;

        /// <summary>
        /// Pearl and compass reward screen. The Whistle and tutorial screens also reuse its heading
        /// group.
        /// </summary>
        GroupControl pearlConfirmGroup;
        GroupControl pearlConfirmHeadingGroup;
        FloatTextControl pearlConfirmHeading;
        FloatTextControl pearlConfirmSubheading;
        AnimatedObjectControl pearlConfirmCompass;
        AnimatedObjectControl pearlConfirmItem;
        DialogControl findCompassDescription;

        /// <summary>
        /// Bounty card revealed by the compass. Its layers fade in during
        /// StatePearlCompassRevealCard, and the difficulty value appears in
        /// StatePearlCompassFoundIdle.
        /// </summary>
        AnimatedObjectControl pearlCard;
        MenuTextureControl pearlCardDifficulty;
        FloatTextControl pearlCardDifficultyValue;
        AnimatedObjectControl pearlCardBackground;
        AnimatedObjectControl pearlCardForeground;

        const string PEARL_CONFIRM_GROUP = "PearlConfirmGroup";
        const string PEARL_CONFIRM_HEADING_GROUP = "PearlConfirmHeadingGroup";
        const string PEARL_CONFIRM_HEADING = "PearlConfirmHeading";
        const string PEARL_CONFIRM_SUBHEADING = "PearlConfirmSubHeading";
        const string PEARL_CONFIRM_COMPASS = "PearlConfirmCompass";
        const string PEARL_CONFIRM_ITEM = "PearlConfirmItem";
        const string FIND_COMPASS_DESCRIPTION = "FindCompassDescription";

        /// <summary>
        /// Booster pack reward screen. The second-card controls are used only for gold packs.
        /// </summary>
        GroupControl boosterConfirmGroup;
        GroupControl boosterConfirmHeadingGroup;
        MenuTextControl boosterConfirmHeading;
        MenuTextControl boosterConfirmSubHeading;
        GroupControl boosterConfirmCardGroup;
        AnimatedObjectControl boosterConfirmCardIcon;
        FloatTextControl boosterConfirmCardCost;
        MenuTextControl boosterConfirmCardName;
        GroupControl boosterConfirmSecondCardGroup;
        MenuTextureControl boosterConfirmSecondCardBG;
        MenuTextureControl boosterConfirmSecondCardBG2;
        AnimatedObjectControl boosterConfirmSecondCardIcon;
        FloatTextControl boosterConfirmSecondCardCost;
        GroupControl boosterConfirmCardNameGroup;
        MenuTextControl boosterConfirmCardSubtitle;
        DialogControl boosterConfirmCardDescription;
        GroupControl boosterConfirmCardDescriptionGroup;
        /// <summary>
        /// True while the card on screen is a duplicate whose shake and burst have not yet
        /// finished. It holds back the confirm prompt in both booster states.
        /// </summary>
        bool perkGotDuplicate;
        /// <summary>
        /// Countdown for the booster card shake. Only UpdateBoosterCardShake, called from the
        /// booster states, decrements it; Tick does not.
        /// </summary>
        float boosterCardShakeTimer;
        /// <summary>
        /// Perk drawn for the card on screen. PrepareMinigame resets it to None.
        /// </summary>
        PerkType boosterPerkType;

        /// <summary>
        /// Banner that eases in and out relative to the InitialPosition of its control.
        /// </summary>
        MenuTextureControl boosterConfirmBanner;

        /// <summary>
        /// Bounty card reward screen. Its background shows from the start of a BountyCard run, and
        /// the group slides up after mashing.
        /// </summary>
        MenuTextureControl bountyCardBackground;
        GroupControl bountyCardGroup;
        MenuTextControl bountyCardTitle;
        MenuTextControl bountyCardBountyValue;
        DialogControl bountyCardDescription;
        MenuTextureControl bountyCardCore;
        MenuTextControl bountyCardCoreValue;

        /// <summary>
        /// Control names in the menu project for the compass-revealed bounty card.
        /// </summary>
        const string PEARL_CARD = "PearlCard";
        const string PEARL_CARD_DIFFICULTY = "PearlCardDifficulty";
        const string PEARL_CARD_DIFFICULTY_VALUE = "PearlCardDifficultyValue";
        const string PEARL_CARD_BACKGROUND = "PearlCardBackground";
        const string PEARL_CARD_FOREGROUND = "PearlCardForeground";

        const string BOOSTER_CONFIRM_GROUP = "BoosterConfirmGroup";
        const string BOOSTER_CONFIRM_HEADING_GROUP = "BoosterConfirmHeadingGroup";
        const string BOOSTER_CONFIRM_HEADING = "BoosterConfirmHeading";
        const string BOOSTER_CONFIRM_SUBHEADING = "BoosterConfirmSubHeading";
        const string BOOSTER_CONFIRM_CARD_GROUP = "BoosterConfirmCardGroup";
        const string BOOSTER_CONFIRM_CARD_ICON = "BoosterConfirmCardFG";
        const string BOOSTER_CONFIRM_CARD_COST = "BoosterConfirmCardCost";
        const string BOOSTER_CONFIRM_CARD_NAME = "BoosterConfirmCardName";
        const string BOOSTER_CONFIRM_SECOND_CARD_GROUP = "BoosterConfirmSecondCardGroup";
        const string BOOSTER_CONFIRM_SECOND_CARD_ICON = "BoosterConfirmSecondCardFG";
        const string BOOSTER_CONFIRM_SECOND_CARD_COST = "BoosterConfirmSecondCardCost";
        const string BOOSTER_CONFIRM_SECOND_CARD_BG = "BoosterConfirmSecondCardBG";
        const string BOOSTER_CONFIRM_SECOND_CARD_BG2 = "BoosterConfirmSecondCardBG2";
        const string BOOSTER_CONFIRM_CARD_NAME_GROUP = "BoosterConfirmCardNameGroup";
        const string BOOSTER_CONFIRM_CARD_SUBTITLE = "BoosterConfirmCardSubtitle";
        const string BOOSTER_CONFIRM_CARD_DESCRIPTION = "BoosterConfirmCardDescription";
        const string BOOSTER_CONFIRM_CARD_DESCRIPTION_GROUP = "BoosterConfirmCardDescriptionGroup";
        const string BOOSTER_CONFIRM_BANNER = "BoosterConfirmBanner";

        /// <summary>
        /// Pearl reveal timings. The pearl waits 0.4 s, then rises from 10 to 37 px above center
        /// over 0.8 s; the heading slides in over 0.5 s.
        /// </summary>
        const float PEARL_APPEAR_PEARL_PAUSE_DURATION = 0.4f;
        const float PEARL_APPEAR_PEARL_SLIDE_DURATION = 0.8f;
        const float END_GAME_PEARL_PRE_APPEAR_PEARL_SLIDE_DURATION = 1.5f;
        const float PEARL_APPEAR_PEARL_START_OFFSET_Y = 10f;
        const float PEARL_APPEAR_PEARL_END_OFFSET_Y = 37f;
        const float PEARL_APPEAR_HEADING_SLIDE_DURATION = 0.5f;

        /// <summary>
        /// The pearl shrinks over 0.3 s after the pause and then switches to its idle animation at
        /// full scale.
        /// </summary>
        const float PEARL_SCALE_DURATION = 0.3f;
        const float PEARL_IDLE_DURATION = 0.8f;

        /// <summary>
        /// Compass timings. The Y offsets are measured downward from screen center, and the
        /// end-game values differ from the regular ones.
        /// </summary>
        const float COMPASS_APPEAR_COMPASS_SLIDE_DURATION = 0.8f;
        const float COMPASS_FEED_PEARL_SLIDE_DURATION = 0.5f;
        const float COMPASS_FEED_PEARL_OFFSET_Y = -16f;
        const float COMPASS_FEED_PEARL_END_GAME_OFFSET_Y = 4f;
        const float COMPASS_HIDE_HEADING_SLIDE_DURATION = 0.5f;
        const float COMPASS_HIDE_COMPASS_SLIDE_DURATION = 0.5f;
        const float COMPASS_HIDE_WAIT_DURATION = 0.5f;
        /// <summary>
        /// Resting compass depth: 118 px below center while open. The closing state moves it up by
        /// 59 px to half this value.
        /// </summary>
        const float COMPASS_OFFSET_Y = 118f;
        const float COMPASS_OFFSET_END_GAME_FEEDING_Y = 100f;
        const float COMPASS_OFFSET_END_GAME_REVEALING_Y = 56f;

        /// <summary>
        /// Fade-in time of the card that the compass reveals.
        /// </summary>
        const float PEARL_CARD_REVEAL_DURATION = 1.2f;

        /// <summary>
        /// Booster cards rise from 8 px below their rest to rest.
        /// </summary>
        const float BOOSTER_CARD_APPEAR_START_OFFSET_Y = 8;
        const float BOOSTER_CARD_APPEAR_END_OFFSET_Y = 0;
        const float BOOSTER_CARD_APPEAR_ITEM_SLIDE_DURATION = 0.2f;
        const float BOOSTER_CARD_APPEAR_PEARL_PAUSE_DURATION = 0.3f;
        const float BOOSTER_CARD_HEADING_SLIDE_DURATION = 0.3f;
        /// <summary>
        /// Length of the shake on a duplicate perk card before it bursts into drops.
        /// </summary>
        const float BOOSTER_CARD_DUPLICATE_SHAKE_DURATION = 1.8f;
        /// <summary>
        /// Color multiplier for the still-hidden second card of a gold pack.
        /// </summary>
        const float BOOSTER_CARD_DARKEN_FACTOR = 0.55f;
        const float BOOSTER_HIDE_ITEM_SLIDE_DURATION = 0.24f;
        const float BOOSTER_HIDE_HEADING_SLIDE_DURATION = 0.24f;

        /// <summary>
        /// Control names in the menu project for the bounty card screen.
        /// </summary>
        const string BOUNTY_CARD_BACKGROUND = "BountyCardBackground";
        const string BOUNTY_CARD_GROUP = "BountyCardGroup";
        const string BOUNTY_CARD_TITLE = "BountyCardTitle";
        const string BOUNTY_CARD_BOUNTY_VALUE = "BountyCardBountyValue";
        const string BOUNTY_CARD_DESCRIPTION = "BountyCardDescription";
        const string BOUNTY_CARD_CORE = "BountyCardCore";
        const string BOUNTY_CARD_CORE_VALUE = "BountyCardCoreValue";
        const float BOUNTY_CARD_HEADING_SLIDE_DURATION = 0.5f;

        const float HIDE_HUD_DELAY = 0.2f; // in sec.
        /// <summary>
        /// Delay between the meter filling and the switch to the reward state.
        /// </summary>
        const float FINISH_END_MINIGAME_DELAY = 0.06f;

        /// <summary>
        /// Flag to indicate when we can safely interact with the minigame state (and game materials)
        /// and let the main menu respond to button mashes.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Flag to indicate when we're finished with the minigame (including slide out)
        /// </summary>
        public bool Finished { get { return !minigameActive; } }

        // Properties used in minigame result internal calculations
        public BountyTypes Bounty { get; set; }
        /// <summary>
        /// Picks the shell animation through CoreShellData.SHELL_ANIMS when a Shell or EndGame run
        /// starts. Reset clears Bounty to None but leaves this value unchanged.
        /// </summary>
        public CoreShellData.Type CoreShell { get; set; }

        // <summary>
        // Used as a shortening, because boosters really only have two animations.
        // </summary>
        bool IsGoldBoosterPack { get => minigameItemIcon.Animator.CurrentAnimation == 2; }

        // Properties used in minigame menu

        /// <summary>
        /// Value that the meter will end at, defaults to 100.
        /// </summary>
        public float MaxValue
        {
            // Forwarded straight to the mash control, so it works only after Init has fetched that
            // control.
            get { return minigameButtonMashControl.MaxValue; }
            set { minigameButtonMashControl.MaxValue = value; }
        }

        /// <summary>
        /// Starting value that lowers over time.
        /// </summary>
        public int GainAmount
        {
            // Forwarded like MaxValue. PrepareMinigame resets the meter's Value and Target but
            // leaves this value as set.
            get { return minigameButtonMashControl.GainAmount; }
            set { minigameButtonMashControl.GainAmount = value; }
        }

        /// <summary>
        /// Initialize everything that does not depend on the HUD or data.
        /// </summary>
        public override void Init()
        {
            // Base setup first, then the states, then the content.
            base.Init();

            // States must exist before Reset, which calls fsm.SetState.
            AddStates();

            // The menu is loaded and initialized before any control is looked up by name in it.
            menu = ContextManager.Singleton.LoadContent<GameMenu>(GAME_MENU);
            menu.Init();

            // Each lookup is cast to the control type that the menu project must hold under that
            // name. A control of another type throws InvalidCastException here; a missing one
            // leaves the field null.
            minigameGroup = (GroupControl)menu.GetGameObjectByName(MINIGAME_GROUP);
            minigameHeadingGroup = (GroupControl)menu.GetGameObjectByName(MINIGAME_HEADING_GROUP);
            minigameButtonMashGroup = (GroupControl)menu.GetGameObjectByName(MINIGAME_BUTTON_MASH_GROUP);
            minigameItemGroup = (GroupControl)menu.GetGameObjectByName(MINIGAME_ITEM_GROUP);
            minigameItemIcon = (AnimatedObjectControl)menu.GetGameObjectByName(MINIGAME_ITEM_ICON_CONTROL);
            minigameButtonMashControl = (ButtonMashControl)menu.GetGameObjectByName(MINIGAME_BUTTON_MASH_CONTROL);
            minigameHeading = (MenuTextControl)menu.GetGameObjectByName(MINIGAME_HEADING);
            minigameSubheading = (MenuTextControl)menu.GetGameObjectByName(MINIGAME_SUBHEADING);

            pearlConfirmGroup = (GroupControl)menu.GetGameObjectByName(PEARL_CONFIRM_GROUP);
            pearlConfirmHeadingGroup = (GroupControl)menu.GetGameObjectByName(PEARL_CONFIRM_HEADING_GROUP);
            pearlConfirmHeading = (FloatTextControl)menu.GetGameObjectByName(PEARL_CONFIRM_HEADING);
            pearlConfirmSubheading = (FloatTextControl)menu.GetGameObjectByName(PEARL_CONFIRM_SUBHEADING);
            pearlConfirmCompass = (AnimatedObjectControl)menu.GetGameObjectByName(PEARL_CONFIRM_COMPASS);
            pearlConfirmItem = (AnimatedObjectControl)menu.GetGameObjectByName(PEARL_CONFIRM_ITEM);
            findCompassDescription = (DialogControl)menu.GetGameObjectByName(FIND_COMPASS_DESCRIPTION);

            pearlCard = (AnimatedObjectControl)menu.GetGameObjectByName(PEARL_CARD);
            pearlCardDifficulty = (MenuTextureControl)menu.GetGameObjectByName(PEARL_CARD_DIFFICULTY);
            pearlCardDifficultyValue = (FloatTextControl)menu.GetGameObjectByName(PEARL_CARD_DIFFICULTY_VALUE);
            pearlCardBackground = (AnimatedObjectControl)menu.GetGameObjectByName(PEARL_CARD_BACKGROUND);
            pearlCardForeground = (AnimatedObjectControl)menu.GetGameObjectByName(PEARL_CARD_FOREGROUND);

            boosterConfirmGroup = (GroupControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_GROUP);
            boosterConfirmHeadingGroup = (GroupControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_HEADING_GROUP);
            boosterConfirmHeading = (MenuTextControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_HEADING);
            boosterConfirmSubHeading = (MenuTextControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_SUBHEADING);
            boosterConfirmCardGroup = (GroupControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_CARD_GROUP);
            boosterConfirmCardIcon = (AnimatedObjectControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_CARD_ICON);
            boosterConfirmCardCost = (FloatTextControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_CARD_COST);
            boosterConfirmSecondCardGroup = (GroupControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_SECOND_CARD_GROUP);
            boosterConfirmSecondCardIcon = (AnimatedObjectControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_SECOND_CARD_ICON);
            boosterConfirmSecondCardCost = (FloatTextControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_SECOND_CARD_COST);
            boosterConfirmSecondCardBG = (MenuTextureControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_SECOND_CARD_BG);
            boosterConfirmSecondCardBG2 = (MenuTextureControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_SECOND_CARD_BG2);
            boosterConfirmCardName = (MenuTextControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_CARD_NAME);
            boosterConfirmCardNameGroup = (GroupControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_CARD_NAME_GROUP);
            boosterConfirmCardSubtitle = (MenuTextControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_CARD_SUBTITLE);
            boosterConfirmCardDescription = (DialogControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_CARD_DESCRIPTION);
            boosterConfirmCardDescriptionGroup = (GroupControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_CARD_DESCRIPTION_GROUP);
            boosterConfirmBanner = (MenuTextureControl)menu.GetGameObjectByName(BOOSTER_CONFIRM_BANNER);

            bountyCardBackground = (MenuTextureControl)menu.GetGameObjectByName(BOUNTY_CARD_BACKGROUND);
            bountyCardGroup = (GroupControl)menu.GetGameObjectByName(BOUNTY_CARD_GROUP);
            bountyCardTitle = (MenuTextControl)menu.GetGameObjectByName(BOUNTY_CARD_TITLE);
            bountyCardBountyValue = (MenuTextControl)menu.GetGameObjectByName(BOUNTY_CARD_BOUNTY_VALUE);
            bountyCardDescription = (DialogControl)menu.GetGameObjectByName(BOUNTY_CARD_DESCRIPTION);
            bountyCardCore = (MenuTextureControl)menu.GetGameObjectByName(BOUNTY_CARD_CORE);
            bountyCardCoreValue = (MenuTextControl)menu.GetGameObjectByName(BOUNTY_CARD_CORE_VALUE);
            

            // Textures load only when the set loaded and has at least one animation. The folder
            // passed is the path up to and including its last backslash, for example
            // 2d\Animations\Menu\Cores\CoresShell\ for the shell set.
            shellAnimData = ContextManager.Singleton.LoadContent<AnimatedObject2dData>(MINIGAME_SHELL_ANIMATION_PROJECT);
            if (shellAnimData != null && shellAnimData.AnimationList.Count > 0)
            {
                shellAnimData.LoadTextures(MINIGAME_SHELL_ANIMATION_PROJECT.Substring(0, MINIGAME_SHELL_ANIMATION_PROJECT.LastIndexOf('\\') + 1));
            }
            boosterAnimData = ContextManager.Singleton.LoadContent<AnimatedObject2dData>(MINIGAME_BOOSTER_ANIMATION_PROJECT);
            if (boosterAnimData != null && boosterAnimData.AnimationList.Count > 0)
            {
                boosterAnimData.LoadTextures(MINIGAME_BOOSTER_ANIMATION_PROJECT.Substring(0, MINIGAME_BOOSTER_ANIMATION_PROJECT.LastIndexOf('\\') + 1));
            }
            bountyCardAnimData = ContextManager.Singleton.LoadContent<AnimatedObject2dData>(MINIGAME_BOUNTYCARD_ANIMATION_PROJECT);
            if (bountyCardAnimData != null && bountyCardAnimData.AnimationList.Count > 0)
            {
                bountyCardAnimData.LoadTextures(MINIGAME_BOUNTYCARD_ANIMATION_PROJECT.Substring(0, MINIGAME_BOUNTYCARD_ANIMATION_PROJECT.LastIndexOf('\\') + 1));
            }
        }

        /// <summary>
        /// Ready the minigame and everything needed to play.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // The menu is reset before the description is hidden and before PrepareMinigame
            // reapplies visibility to the groups.
            menu.Reset();
            findCompassDescription.Visible = false;

            // Clears the bounty, so a bounty card run needs Bounty set after Reset and before
            // StartMinigame. Otherwise the default cards from GetUnknownBountyCard and
            // GetSelectedBountyCard show, and the card text is not filled in.
            Bounty = BountyTypes.None;
            miniGameItemCount = 0;
            particleSystem = null;

            // PrepareMinigame hides the reward screens and resets the meter, then the machine
            // returns to Idle.
            PrepareMinigame();
            fsm.SetState((byte)States.Idle);
        }

        /// <summary>
        /// Uninitialize everything that does not need the HUD or data, including any bound memory handlers
        /// that the FSM may have.
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();
            
            // menu is null when Init never ran, so the checks let Uninit run after a failed or
            // skipped Init.
            if (fsm != null)
            {
                fsm.Uninit();
            }
            if (menu != null)
            {
                menu.Uninit();
            }
        }

        /// <summary>
        /// Add every state to the FSM as a lookup table for later using SetState.
        /// </summary>
        public void AddStates()
        {
            // Registration follows the States enum order one for one.
            fsm.AddState(new FSM.State(StateIdle));

            fsm.AddState(new FSM.State(StateMinigameStart));
            fsm.AddState(new FSM.State(StateMinigameIdle));
            fsm.AddState(new FSM.State(StateMinigameEnd));

            fsm.AddState(new FSM.State(StateEndGamePearlPreAppear));
            fsm.AddState(new FSM.State(StateEndGamePearlCompassPassageOpened));
            fsm.AddState(new FSM.State(StateEndGamePearlCompassHide));

            // Shell/pearl sequence
            fsm.AddState(new FSM.State(StatePearlAppear));
            fsm.AddState(new FSM.State(StatePearlCompassAppear));
            fsm.AddState(new FSM.State(StatePearlCompassFeed));
            fsm.AddState(new FSM.State(StatePearlCompassIdle));
            fsm.AddState(new FSM.State(StatePearlCompassHide));
            fsm.AddState(new FSM.State(StatePearlCompassClosing));
            fsm.AddState(new FSM.State(StatePearlCompassFinding));
            fsm.AddState(new FSM.State(StatePearlCompassRevealCard));
            fsm.AddState(new FSM.State(StatePearlCompassFoundIdle));
            fsm.AddState(new FSM.State(StatePearlCompassFoundHide));

            // Booster pack sequence
            fsm.AddState(new FSM.State(StateBoosterConfirm));
            fsm.AddState(new FSM.State(StateBoosterSecondCard));
            fsm.AddState(new FSM.State(StateBoosterHide));

            fsm.AddState(new FSM.State(StateTutorialFoundCompass));
            fsm.AddState(new FSM.State(StateTutorialFoundCompassPart2));

            // Bounty card sequence
            fsm.AddState(new FSM.State(StateBountyCardConfirm));
            fsm.AddState(new FSM.State(StateBountyCardHide));

            // Whistle sequence
            fsm.AddState(new FSM.State(StateWhistleConfirm));
            fsm.AddState(new FSM.State(StateWhistleHide));
        }

        /// <summary>
        /// Initial state when starting minigame, hide the minigame,
        /// reset ButtonMashMinigameControl and reset any variables needed.
        /// </summary>
        private void PrepareMinigame()
        {
            // No control has focus until StateMinigameIdle hands it to the mash control, so
            // presses cannot fill the meter early.
            menu.Focus = null;
            Visible = false;
            // Empty meter with no target, then a meter restart, so each run starts filling from
            // zero.
            minigameButtonMashControl.Value = 0f;
            minigameButtonMashControl.Target = 0f;
            minigameButtonMashControl.RestartMeter();
            minigameHeadingGroup.Visible = true;
            minigameButtonMashGroup.Visible = true;
            minigameItemIcon.Visible = true;

            // Stops any shake left over from the last run and clears the end-of-mash timer and the
            // active flag.
            minigameItemShakeTimer = 0f;
            minigameFinishTimer = 0f;
            minigameActive = false;

            minigameLastHurtSoundTimer = 0f;

            // Dropped here and set again by StartMinigame. A tutorial run, which skips
            // StartMinigame, keeps it null and spawns no particles.
            particleSystem = null;

            minigameGroup.Visible = true;

            // Every reward screen starts hidden; each sequence shows only what it uses.
            pearlConfirmGroup.Visible = false;
            boosterConfirmGroup.Visible = false;
            buttonDisplay.ActiveButtons = MenuButtons.None;
            pearlCard.Visible = false;
            pearlCardDifficulty.Visible = false;
            findCompassDescription.Visible = false;
            bountyCardBackground.Visible = false;
            bountyCardGroup.Visible = false;
            bountyCardCore.Visible = false;
            boosterConfirmSecondCardGroup.Visible = false;
            boosterPerkType = PerkType.None;

            // Resting offset back to zero. Only the BountyCard branch of StartMinigame sets it
            // again.
            minigameIconOffset = Vector2.Zero;
        }

        /// <summary>
        /// Begin minigame and set the appropriate text, animation and sequence for the minigame to play.
        /// Depending on whether a cutscene is in progress, make the game menu focused or unfocused (no mouse clicks)
        /// or just quickly progress forward (generally in cutscenes).
        /// </summary>
        /// <param name="status">Player's status that triggers this</param>
        /// <param name="particleSystem">Particle system that houses the minigame sprites</param>
        /// <param name="hud">Used for item pick-up information</param>
        /// <param name="minigameType">Type of minigame in the form of an enum.</param>
        public void StartMinigame(PlayerStatus status, MenuParticleSystem particleSystem, SPHud hud, MiniGameTypes minigameType, int itemCount, int remaining)
        {
            // Clears the previous run, including shake, finish timer and hidden screens.
            // Back-to-back runs, such as the next pack that StateBoosterHide starts, therefore
            // begin from a blank screen.
            PrepareMinigame();

            // Stored for this run. The Shell/EndGame headings below use the same count.
            miniGameItemCount = itemCount;

            this.hud = hud;
            this.status = status;
            this.particleSystem = particleSystem;
            // A new spawner binds this run's status, particle system and HUD for every drop in the
            // reward states.
            this.itemSpawner = new MenuPickupFXItemSpawner(status, particleSystem, hud);

            this.minigameType = minigameType;

            // Each type sets heading text, points the item icon at its animation set, then reloads
            // the animator and picks the animation. Types without a case keep the previous text
            // and icon.
            switch (minigameType)
            {
                case MiniGameTypes.Shell:
                case MiniGameTypes.EndGame:
                    minigameHeading.Text = LocID.coresCrushShellHeading;
                    minigameSubheading.Text = LocID.coresCrushShellSubheading;

                    // Singular heading only when exactly one core is found. For example, 1 gives
                    // the singular text, while 0 or 3 give the plural.
                    pearlConfirmHeading.FormatLocID = itemCount == 1 ? LocID.coresFoundSingularHeading : LocID.coresFoundPluralHeading;
                    pearlConfirmHeading.Value = itemCount;

                    // The remaining count stays hidden for now. StatePearlAppear shows it only
                    // when it is above zero, and StatePearlCompassFeed reads the same value to
                    // decide whether the compass reveals a card.
                    pearlConfirmSubheading.FormatLocID = LocID.coresFoundRemaining;
                    pearlConfirmSubheading.Value = remaining;
                    pearlConfirmSubheading.Visible = false;
                    
                    // The set path is assigned first, then Init and Reset reload the animator,
                    // then an animation index is chosen from the new set. The other branches
                    // follow the same order.
                    minigameItemIcon.Animator.AnimationSetPath = MINIGAME_SHELL_ANIMATION_PROJECT;
                    minigameItemIcon.Animator.Init();
                    minigameItemIcon.Animator.Reset();
                    minigameItemIcon.Animator.CurrentAnimation = (int)CoreShellData.SHELL_ANIMS[(int)CoreShell];
                    break;
                
                case MiniGameTypes.Booster:
                    minigameHeading.Text = LocID.boosterOpenPackHeading;
                    minigameSubheading.Text = LocID.boosterOpenPackSubheading;
                    minigameItemIcon.Animator.AnimationSetPath = MINIGAME_BOOSTER_ANIMATION_PROJECT;
                    minigameItemIcon.Animator.Init();
                    minigameItemIcon.Animator.Reset();
                    
                    // The host player's save may be null. In that case CurrentAnimation stays as
                    // the reset animator left it.
                    SaveGame save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                    if (save != null)
                    {
                        // Gold animation (2) while any gold pack is unredeemed, otherwise silver
                        // (1). IsGoldBoosterPack reads this choice back from the animator, so it
                        // also decides whether a second card is dealt.
                        minigameItemIcon.Animator.CurrentAnimation = save.UnredeemedGoldPerkPacks > 0 ? 2 : 1;
                    }
                    break;
                
                case MiniGameTypes.BountyCard:
                    minigameHeading.Text = LocID.coresBountyFoundHeading;
                    minigameSubheading.Text = LocID.coresBountyFoundUnknownSubHeading;
                    minigameItemIcon.Animator.AnimationSetPath = MINIGAME_BOUNTYCARD_ANIMATION_PROJECT;
                    minigameItemIcon.Animator.Init();
                    minigameItemIcon.Animator.Reset();
                    // Shows the bounty's unknown card while mashing. StateBountyCardConfirm swaps
                    // in the selected card after the break flash.
                    minigameItemIcon.Animator.CurrentAnimation = (int)GetUnknownBountyCard();
                    bountyCardBackground.Visible = true;
                    // Raises the item group 8 px for bounty cards. Every shake and slide of the
                    // item group uses this as its resting point.
                    minigameIconOffset = new Vector2(0, -8);
                    break;
                
                case MiniGameTypes.Whistle:
                    minigameHeading.Text = LocID.whistleMinigameHeading;
                    minigameSubheading.Text = LocID.whistleMinigameSubHeading;
                    minigameItemIcon.Animator.AnimationSetPath = MINIGAME_SHELL_ANIMATION_PROJECT;
                    minigameItemIcon.Animator.Init();
                    minigameItemIcon.Animator.Reset();
                    minigameItemIcon.Animator.CurrentAnimation = 9; // SHELL_PEARL
                    break;
            }

            minigameButtonMashControl.TextMessage = LocID.coresButtonMashLabel;

            // Need to write it unconditionally as ButtonMash minigames is still aggressive in overwriting the group
            // positions afterwards.
            minigameHeadingGroup.Position2D = Constants.GAME_SCREENSIZE * Vector2.UnitX;
            minigameItemGroup.Position2D = -Constants.GAME_SCREENSIZE * Vector2.UnitX + minigameIconOffset;
            minigameButtonMashGroup.Position2D = -Constants.GAME_SCREENSIZE * Vector2.UnitX;

            // EndGame shows no mash controls. The run is marked active and visible at once, and
            // the pearl confirm group is prepared with its item hidden until the pre-appear state
            // places it.
            if (minigameType == MiniGameTypes.EndGame)
            {
                minigameItemIcon.Visible = false;
                menu.Focus = null;
                this.Visible = true;
                minigameActive = true;
                Visible = true;
                minigameGroup.Visible = false;
                minigameHeadingGroup.Visible = true;
                pearlConfirmGroup.Visible = true;
                pearlConfirmItem.Visible = false;

                fsm.ChangeState((byte)States.EndGamePearlPreAppear);
            }
            else
            {
                // The other types slide in the mash HUD first.
                fsm.ChangeState((byte)States.MinigameStart);
            }
        }

        /// <summary>
        /// Start the minigame, but specifically for tutorial.
        /// This skips the control part and directly goes to Found part
        /// </summary>
        public void StartTutorialFound()
        {
            // Does not call PrepareMinigame or set status, hud or particleSystem;
            // StateTutorialFoundCompass sets minigameActive in its Start step. The previous Reset
            // or run must therefore have left the screens hidden.
            Visible = true;
            minigameGroup.Visible = false;
            minigameHeadingGroup.Visible = true;
            pearlConfirmGroup.Visible = true;
            pearlConfirmItem.Visible = false;
            bountyCardBackground.Visible = false;

            fsm.ChangeState((byte)States.TutorialFoundCompass);
        }
                
        /// <summary>
        /// Inject the menu's controller, which would normally be possible because the menu content
        /// is already loaded.
        /// </summary>
        public void SetController(BaseController controller)
        {
            // Each confirm check in this class tests menu.Ctrl for null first. Until a controller
            // is set, no confirm prompt can advance, including mouse clicks on the prompt.
            menu.Ctrl = controller;
            minigameButtonMashControl.SetController(controller);

            // A null controller is accepted and keeps the current prompt button style.
            if (controller != null)
            {
                buttonDisplay.ButtonType = controller.GetButtonType();
            }
        }

        #region Minigame screen animations

        /// <summary>
        /// Easing function for final Y offset calculations based on the start and end Y positions
        /// of the item.
        /// 
        /// Then set the given GameObject2d's Position in-place to reflect this change.
        /// </summary>
        /// <param name="obj">Object to apply this easing to</param>
        /// <param name="start">Starting position</param>
        /// <param name="end">Ending position</param>
        /// <param name="timer">Animation timer</param>
        /// <param name="duration">Full animation's duration</param>
        public void ApplySineEaseOutPath(GameObject2d obj, Vector2 start, Vector2 end, float timer, float duration)
        {
            // Progress is clamped to 0..1. A negative timer holds the start position, which the
            // states use for delays, and a timer past the duration holds the end.
            float percentComplete = ParisMath.Clamp(timer / duration, 0, 1f);
            // Sine easing moves fast first and slows at the end. At half the duration,
            // sin(0.5·π/2) ≈ 0.707, so the object is about 71% of the way there.
            percentComplete = (float)Math.Sin(percentComplete * Math.PI / 2);
            // Linear interpolation between the two points with the eased fraction, written
            // straight into the object's position.
            obj.Position2D = (end - start) * percentComplete + start;
        }

        /// <summary>
        /// Easing function for final Y offset calculations based on the start and end Y positions
        /// of the item.
        /// 
        /// Then set the given GameObject2d's Position in-place to reflect this change.
        /// 
        /// Cubic easing that lets things going off-screen much faster than normal.
        /// </summary>
        public void ApplyCubicEaseInPath(GameObject2d obj, Vector2 start, Vector2 end, float timer, float duration)
        {
            // Same clamping as the sine easing, so negative timers hold the start position.
            float percentComplete = ParisMath.Clamp(timer / duration, 0, 1f);
            // Cubing makes the motion start slow and speed up. At half the duration the object has
            // covered 0.5³ = 12.5% of the path.
            percentComplete = percentComplete * percentComplete * percentComplete;
            obj.Position2D = (end - start) * percentComplete + start;
        }

        /// <summary>
        /// Starts shaking on the child, with the given minigame items.
        /// </summary>
        public void ApplyMinigameItemShake(Vector2 initialShake, float duration)
        {
            // The shake starts at full strength and loses an equal share every second until the
            // timer ends.
            minigameItemShakeTimer = duration;
            minigameItemShake = initialShake;
            minigameShakeOffsetPerTick = minigameItemShake / duration;
            // The first offset is applied at once: a point from ParisMath.GetRandom over a
            // rectangle spanning -amplitude to +amplitude on each axis, plus the resting offset.
            // For (3,3) the rectangle is (-3,-3) with size 6×6.
            minigameItemGroup.Position2D = ParisMath.GetRandom(new Rectangle((int)-minigameItemShake.X, (int)-minigameItemShake.Y, (int)(minigameItemShake.X * 2), (int)(minigameItemShake.Y * 2))) + minigameIconOffset;
        }

        /// <summary>
        /// Updates item shake duration, including other things to recover
        /// </summary>
        /// <param name="deltaTime">DeltaTime of the update method</param>
        private void UpdateMinigameItemShake(float deltaTime)
        {
            // Tick calls this only while the timer is positive, so the else branch runs only when
            // called directly with an expired timer.
            if (minigameItemShakeTimer > 0f)
            {
                minigameItemShakeTimer -= deltaTime;
                if (minigameItemShakeTimer > 0f)
                {
                    // Linear decay of the amplitude. With (3,3) over 0.2 s, after 0.1 s it is
                    // (1.5,1.5), and the int casts turn the rectangle into (-1,-1) with size 3×3.
                    minigameItemShake -= minigameShakeOffsetPerTick * deltaTime;
                    minigameItemGroup.Position2D = ParisMath.GetRandom(new Rectangle((int)-minigameItemShake.X, (int)-minigameItemShake.Y, (int)(minigameItemShake.X * 2), (int)(minigameItemShake.Y * 2))) + minigameIconOffset;
                }
            }
            else
            {
                // Returns the group to its resting offset and clamps the timer at zero.
                minigameItemGroup.Position2D = minigameIconOffset;
                minigameItemShakeTimer = 0;
            }
        }

        /// <summary>
        /// Arms the booster card shake without moving the card. It shares minigameItemShake and the
        /// decay rate with the item shake.
        /// </summary>
        void ApplyBoosterCardShake(GroupControl boosterCard, Vector2 initialShake, float duration)
        {
            boosterCardShakeTimer = duration;
            minigameItemShake = initialShake;
            minigameShakeOffsetPerTick = minigameItemShake / duration;
        }

        /// <summary>
        /// Same linear decay as the item shake, but applied to the given card group. Only the
        /// booster states drive it, after their heading slides finish.
        /// </summary>
        void UpdateBoosterCardShake(GroupControl boosterCard, float deltaTime)
        {
            if (boosterCardShakeTimer > 0f)
            {
                boosterCardShakeTimer -= deltaTime;
                if (boosterCardShakeTimer > 0f)
                {
                    minigameItemShake -= minigameShakeOffsetPerTick * deltaTime;
                    // Random offset around the resting offset, which is zero in booster runs.
                    boosterCard.Position2D = ParisMath.GetRandom(new Rectangle((int)-minigameItemShake.X, (int)-minigameItemShake.Y, (int)(minigameItemShake.X * 2), (int)(minigameItemShake.Y * 2))) + minigameIconOffset;
                }
            }
            else
            {
                boosterCard.Position2D = minigameIconOffset;
                boosterCardShakeTimer = 0;
            }
        }
        #endregion

        /// <summary>
        /// Update logic called per frame.
        /// DeltaTime obtained before Running state
        /// and afterwards as determined by the game's framerate.
        /// </summary>
        public virtual void Tick(float deltaTime)
        {
            // The FSM runs first, so the visibility and focus changes a state makes this frame
            // apply before the menu ticks.
            fsm.Tick(deltaTime);

            // The menu and prompt tick only while visible, so presses and prompt clicks register
            // only then.
            if (Visible)
            {
                menu.Tick(deltaTime);
                buttonDisplay.Tick(deltaTime);
            }

            // Counts down every frame and may go negative. The states and Render treat any value
            // of zero or below as no flash.
            minigameItemFlashTimer -= deltaTime;

            // Keeps decaying a shake armed by any state, even after that state has been left.
            if (minigameItemShakeTimer > 0f)
            {
                UpdateMinigameItemShake(deltaTime);
            }
        }

        /// <summary>
        /// Render logic called per frame.
        /// </summary>
        public virtual void Render()
        {
            // Nothing is drawn while hidden, including the flash overlay.
            if (Visible)
            {
                menu.Render();
                buttonDisplay.Render();

                // Minigame item flasher animator. Only raises and uses the item found frame.
                if (minigameItemFlashTimer > 0f)
                {
                    // The alpha fraction is remaining flash time over total flash time; with 0.1 s
                    // total and 0.05 s left, alphaScale is 0.5. A zero duration gives 0 instead of
                    // dividing by zero.
                    float alphaScale = minigameItemFlashDuration > 0f ? ParisMath.Clamp(minigameItemFlashTimer / minigameItemFlashDuration, 0f, 1f) : 0f;
                    // Draws the item icon's current animation and frame again on top, using that
                    // alpha.
                    minigameItemIcon.Animator.Render(0.0f,
                        minigameItemIcon.Animator.CurrentAnimation,
                        minigameItemIcon.Animator.CurrentFrameID,
                        1,
                        new Microsoft.Xna.Framework.Color(255f, 255f, 255f, (float)(255f * alphaScale)));
                }
            }
        }

        #region Bounty card reward minigame

        BountyscreenAnimList GetUnknownBountyCard()
        {
            // Uses the bounty's own unknown card when one is defined. None, or a bounty without
            // one, falls back to the medium boss card.
            if (Bounty != BountyTypes.None && BountyData.BOUNTIES[(int)Bounty].UnknownBountyCard.HasValue)
            {
                return BountyData.BOUNTIES[(int)Bounty].UnknownBountyCard.Value;
            }
            return BountyscreenAnimList.MenusWindowMediumBoss01Unknown;
        }

        BountyscreenAnimList GetSelectedBountyCard()
        {
            // Any real bounty uses its selected card; None falls back to the big boss card.
            if (Bounty != BountyTypes.None)
            {
                return BountyData.BOUNTIES[(int)Bounty].CardSelected;
            }
            return BountyscreenAnimList.MenusWindowBigBoss01;
        }

        #endregion

        #region Perk card reward minigame

        bool IsValidPerkToUnlock(SaveGame save, PerkType perkType)
        {
            // A perk qualifies only while still locked (PerkState 0, or no save at all), has a
            // drop rarity and is not a curse. An unlocked perk returns false.
            if (save == null || save.PerkState[(int)perkType] == 0)
            {
                return GameInfo.Singleton.Perks[(int)perkType].Rarity != DropRarity.None
                    && GameInfo.Singleton.Perks[(int)perkType].Category != PerkCategory.Curse;
            }
            return false;
        }

        /// <summary>
        /// Use the drop logic to obtain a perk card, and be able to do it multiple times so it always
        /// gets a perk instead of a duplicate. Otherwise falls back to getting a random locked perk card.
        /// </summary>
        PerkType DropRandomPerk(SaveGame save)
        {
            // Up to 10 draws from the silver booster drop chain with the default random stream. A
            // draw that returns no entry still counts as a failed attempt.
            bool validPerkFound = false;
            int numAttempts = 10;

            PerkType perkType = PerkType.None;
            while (!validPerkFound)
            {
                perkType = PerkType.None;
                DropSequenceEntry dropEntry = DropManager.Singleton.GetFirstDropInChain(ParisMath.GetDefaultRandomStream(),
                    status, DropCategoryType.PerkBoosterSilver);
                if (dropEntry != null)
                {
                    // The drop entry's ForeignIndex is used as the perk index.
                    perkType = (PerkType)dropEntry.ForeignIndex;
                    PerkInfo perk = GameInfo.Singleton.Perks[(int)perkType];

                    // Just in case
                    if (perk.Rarity == DropRarity.None || perk.Category == PerkCategory.Count)
                    {
                        continue;
                    }
                    // A perk drawn this way is accepted only if it is not available from the start
                    // and is still valid to unlock.
                    validPerkFound = !perk.AvailableFromStart && IsValidPerkToUnlock(save, perkType);
                }
                
                if (!validPerkFound)
                {
                    // After the tenth failed draw, the loop ends through the fallback below.
                    numAttempts -= 1;
                    if (numAttempts <= 0)
                    {
                        validPerkFound = true; // Fallback
                        // Scans every perk and keeps the valid one with the lowest Rarity value.
                        // If none is valid, perkType keeps the last drawn value (None when the
                        // chain gave nothing), and callers show it as a duplicate when it is
                        // already owned.
                        PerkInfo commonPerk = null;
                        // Find the next most common perk
                        for (int i = 0; i < GameInfo.Singleton.Perks.Count; i++)
                        {
                            if (IsValidPerkToUnlock(save, (PerkType)i))
                            {
                                PerkInfo info = GameInfo.Singleton.Perks[i];
                                // The strict comparison keeps the lowest index among perks of
                                // equal rarity.
                                if (commonPerk == null || commonPerk.Rarity > info.Rarity)
                                {
                                    commonPerk = info;
                                    perkType = (PerkType)i;
                                }
                            }
                        }
                    }
                }
            }
            return perkType;
        }

        #endregion

        #region State material

        /// <summary>
        /// Idle state.
        /// Hides the minigame when entered.
        /// </summary>
        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // Clearing minigameActive makes Finished true. Clearing Visible stops menu ticking
                // and all rendering until the next start.
                case FSM.StateStep.Start:
                    minigameActive = false;
                    pearlConfirmGroup.Visible = false;
                    boosterConfirmGroup.Visible = false;
                    Visible = false;
                    break;
                default: break;
            }
        }

        #region Generic minigame states (start, pollables, progress, end)

        /// <summary>
        /// One-time state run at the start of the minigame, after a matching State
        /// is found from the given Reset call. This prepares the minigame to run
        /// as a result.
        /// </summary>
        public void StateMinigameStart(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
				// start state
                case FSM.StateStep.Start:
                    // No focus during the slide-in, so presses do not fill the meter while the HUD
                    // is still moving.
                    menu.Focus = null;
                    Visible = true;
                    minigameActive = true;
                    slideTimer = 0f;
                    break;
                
                case FSM.StateStep.LoopIn:
                    minigameItemIcon.Visible = true;
                    
                    // All three groups ease in together over 0.4 s: the heading from the right
                    // edge, and the item group and meter from the left, matching the positions
                    // StartMinigame set.
                    ApplySineEaseOutPath(minigameHeadingGroup,
                        Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        Vector2.Zero,
                        slideTimer,
                        MINIGAME_HUD_SLIDE_IN_DURATION);
                    
                    ApplySineEaseOutPath(minigameItemGroup,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitX + minigameIconOffset,
                        minigameIconOffset,
                        slideTimer,
                        MINIGAME_HUD_SLIDE_IN_DURATION);
                    
                    ApplySineEaseOutPath(minigameButtonMashGroup,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        Vector2.Zero,
                        slideTimer,
                        MINIGAME_HUD_SLIDE_IN_DURATION);

                    // The timer is advanced after the positions are applied, so the first frame
                    // draws each group at its start point.
                    slideTimer += deltaTime;
                    if (slideTimer >= MINIGAME_HUD_SLIDE_IN_DURATION)
                    {
                        fsm.ChangeState((byte)States.MinigameIdle);
                    }

                    break;

                default: break;
            }
        }

        /// <summary>
        /// Idle state wherein the minigame is simply acknowledging button presses to the button mash control.
        /// Once the progress meter is depleted, go to the two states after to end the minigame.
        /// </summary>
        public void StateMinigameIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                
                // start state
                case FSM.StateStep.Start:
                    // The mash control receives input focus only here. StateMinigameEnd sets focus
                    // back to null.
                    menu.Focus = minigameButtonMashControl;
                    break;

                case FSM.StateStep.LoopIn:
                    // While LastActivationTimer is below 0.1, each frame plays the hit sound at
                    // most once per 0.1 s and restarts a (3,3) shake lasting 0.2 s.
                    minigameLastHurtSoundTimer -= deltaTime;
                    if (minigameButtonMashControl.LastActivationTimer < 0.1)
                    {
                        if (minigameLastHurtSoundTimer <= 0f)
                        {
                            AudioManager.Singleton.PlaySound((int)SndID.HeroBulletsHitShield);
                            minigameLastHurtSoundTimer = 0.1f;
                        }
                        ApplyMinigameItemShake(new Vector2(3, 3), 0.2f);
                    }
                    else if (minigameButtonMashControl.Finished)
                    {
                        // Finished is checked only in frames where LastActivationTimer has reached
                        // 0.1, so a stream of recent presses holds off the end state.
                        fsm.ChangeState((byte)States.MinigameEnd);
                    }

                    break;
                default: break;
            }
        }

        /// <summary>
        /// One-time state that stops any input and make sound effects.
        /// Then once the state finishes sliding the minigame HUD off screen, call a
        /// state depending on whether it's one of the two rewards.
        /// </summary>
        public void StateMinigameEnd(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                
                // start state
                case FSM.StateStep.Start:
                    // Input stops, and a final shake begins whose length depends on the type. Tick
                    // keeps decaying it after this state has passed.
                    menu.Focus = null;
                    ApplyMinigameItemShake(new Vector2(3, 3), MINIGAME_END_SHAKE_DURATION[(int)minigameType]);

                    // Both timers restart. The reward state that follows continues adding to
                    // hudHideTimer from where this state leaves it.
                    hudHideTimer = 0f;
                    minigameFinishTimer = 0f;

                    // A 0.1 s flash over the broken item.
                    minigameItemFlashTimer = minigameItemFlashDuration = 0.1f;
                    break;

                case FSM.StateStep.LoopIn:
                    minigameFinishTimer += deltaTime;

                    ApplySineEaseOutPath(minigameHeadingGroup,
                        Vector2.Zero,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        hudHideTimer,
                        MINIGAME_HUD_SLIDE_OUT_DURATION);

                    ApplySineEaseOutPath(minigameButtonMashGroup,
                        Vector2.Zero,
                        Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        hudHideTimer,
                        MINIGAME_HUD_SLIDE_OUT_DURATION);

                    // hudHideTimer starts only after 0.2 s, but the state changes at 0.06 s. At
                    // normal frame times the slide-out therefore happens in the reward state.
                    if (minigameFinishTimer >= 0.2f)
                    {
                        hudHideTimer += deltaTime;
                    }

                    // Once past the short delay, the reward state is chosen by type.
                    if (minigameFinishTimer >= FINISH_END_MINIGAME_DELAY)
                    {
                        // To turn off the particles that spawn at tick and keep them on screen, so they'd naturally move
                        minigameItemIcon.Visible = false;
                        
                        // No case is needed for EndGame, since StartMinigame sends it to
                        // StateEndGamePearlPreAppear and it never reaches this state.
                        switch (minigameType)
                        {
                            case MiniGameTypes.Shell:
                                fsm.ChangeState((byte)States.PearlAppear);
                                break;
                            case MiniGameTypes.Booster:
                                fsm.ChangeState((byte)States.BoosterConfirm);
                                break;
                            case MiniGameTypes.BountyCard:
                                fsm.ChangeState((byte)States.BountyCardConfirm);
                                break;
                            case MiniGameTypes.Whistle:
                                fsm.ChangeState((byte)States.WhistleConfirm);
                                break;
                        }
                    }
                    break;

                default: break;
            }
        }

        #endregion

        #region Reward screens (pearl/compass, booster pack)

        /// <summary>
        /// End-game special pre-state for the pearl and compass sequence, which
        /// is in lieu of Pearl and Booster screens.
        /// 
        /// It just disables the other screen elements prior to the sequence.
        /// </summary>
        public void StateEndGamePearlPreAppear(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    // The heading stays hidden and the compass is not shown yet; only the pearl in
                    // its shell is prepared.
                    pearlConfirmGroup.Visible = true;
                    pearlConfirmHeadingGroup.Visible = false;
                    pearlConfirmItem.Animator.CurrentAnimation = 3; // BIG_PEARLINSHELL

                    // Starting at the full slide-out duration puts the heading and meter groups at
                    // their off-screen end positions on the first frame, where they are then
                    // hidden.
                    hudHideTimer = MINIGAME_HUD_SLIDE_OUT_DURATION;

                    pearlConfirmItem.Visible = true;
                    pearlConfirmItem.Animator.Scale = 1f;
                    pearlConfirmCompass.Visible = false;
                    // This is the pearl's resting point, 10 px above center, reached at the end of
                    // this state's slide.
                    pearlConfirmItem.Position2D = Constants.GAME_SCREENSIZE / 2f - Vector2.UnitY * PEARL_APPEAR_PEARL_START_OFFSET_Y;

                    // The heading is parked half a screen above, out of view.
                    pearlConfirmHeadingGroup.Position2D = -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2;
                    slideTimer = 0f;
                    break;

                case FSM.StateStep.LoopIn:
                    hudHideTimer += deltaTime;

                    ApplySineEaseOutPath(minigameHeadingGroup,
                        Vector2.Zero,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        hudHideTimer,
                        MINIGAME_HUD_SLIDE_OUT_DURATION);

                    ApplySineEaseOutPath(minigameButtonMashGroup,
                        Vector2.Zero,
                        Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        hudHideTimer,
                        MINIGAME_HUD_SLIDE_OUT_DURATION);

                    if (hudHideTimer >= MINIGAME_HUD_SLIDE_OUT_DURATION)
                    {
                        minigameHeadingGroup.Visible = false;
                        minigameButtonMashGroup.Visible = false;
                    }

                    // The pearl rises from one screen height below its resting point to that point
                    // over 1.5 s.
                    ApplySineEaseOutPath(pearlConfirmItem,
                        Constants.GAME_SCREENSIZE / 2f - Vector2.UnitY * (PEARL_APPEAR_PEARL_START_OFFSET_Y - Constants.GAME_SCREENSIZE.Y),
                        Constants.GAME_SCREENSIZE / 2f - Vector2.UnitY * PEARL_APPEAR_PEARL_START_OFFSET_Y,
                        slideTimer,
                        END_GAME_PEARL_PRE_APPEAR_PEARL_SLIDE_DURATION);

                    slideTimer += deltaTime;
                    // StatePearlAppear then continues from the pearl's resting point.
                    if (slideTimer >= END_GAME_PEARL_PRE_APPEAR_PEARL_SLIDE_DURATION)
                    {
                        fsm.ChangeState((byte)States.PearlAppear);
                    }
                    break;

                default: break;
            }
        }

        /// <summary>
        /// State to make the pearl slide in from the bottom as well as the heading text.
        /// After the item is fully present on screen, it goes to the Compass Appear state.
        /// </summary>
        public void StatePearlAppear(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    // Reset first; it is reseeded below once the drop result is known.
                    slideTimer = 0;
                    pearlConfirmGroup.Visible = true;
                    
                    // The remaining count shows only when some cores remain. For example, 2 shows
                    // the subheading and 0 keeps it hidden.
                    pearlConfirmSubheading.Visible = pearlConfirmSubheading.Value > 0f;
                    
                    // "No compass is needed", is only relevant for cutscenes, and
                    // the available options will be limited by the finite lineup available finding pearls.
                    if (minigameType == MiniGameTypes.EndGame)
                    {
                        // EndGame keeps the pearl-in-shell animation that the pre-appear state
                        // slid in, keeps the heading hidden and leaves the HUD groups parked off
                        // screen.
                        pearlConfirmItem.Animator.CurrentAnimation = 3; // BIG_PEARLINSHELL
                        hudHideTimer = MINIGAME_HUD_SLIDE_OUT_DURATION;
                        pearlConfirmHeadingGroup.Visible = false;
                    }
                    else
                    {
                        // Other runs show the pearl-on-ground animation and slide the heading in.
                        pearlConfirmItem.Animator.CurrentAnimation = 1; // BIG_PEARLGROUND
                        pearlConfirmHeadingGroup.Visible = true;
                    }

                    pearlConfirmItem.Visible = true;
                    pearlConfirmItem.Animator.Scale = 1f;
                    pearlConfirmCompass.Visible = false;
                    // Start positions: the pearl 10 px above center and the heading half a screen
                    // above. LoopIn eases both from here.
                    pearlConfirmItem.Position2D = Constants.GAME_SCREENSIZE / 2f - Vector2.UnitY * PEARL_APPEAR_PEARL_START_OFFSET_Y;
                    pearlConfirmHeadingGroup.Position2D = -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2;

                    // A 0.1 s flash over the breaking item. The item icon is hidden once it ends.
                    minigameItemFlashTimer = minigameItemFlashDuration = 0.1f;

                    // Outside EndGame, the shell breaks here with particles, bonus item drops at
                    // the pearl, the explosion sound and a camera shake.
                    if (minigameType != MiniGameTypes.EndGame)
                    {
                        if (particleSystem != null)
                        {
                            particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, pearlConfirmItem.Position);
                        }

                        // Whistles _can_ produce core shells if you collected enough.
                        itemSpawner.SpawnedCount = 0;
                        // The drop category comes from the HUD, so hud must have been set by
                        // StartMinigame.
                        DropManager.Singleton.DropAllItems(itemSpawner, null, pearlConfirmItem.Position, status, hud.MinigameBonusItemCategory, null);

                        AudioManager.Singleton.PlaySound((int)SndID.Shell_explode);

                        if (Scene2d.Active != null)
                        {
                            Scene2d.Active.ApplyGeneralCameraShake(new Vector2(8, 8), 0.3f);
                        }
                    }

                    // Additional pause to let the handled items come out of the pearl/shell.
                    if (itemSpawner.SpawnedCount > 0)
                    {
                        // Starts 1.5 s early, so every eased slide holds its start position while
                        // spawned items fly out. The pearl then begins moving 1.9 s after entering
                        // instead of 0.4 s.
                        slideTimer = -1.5f;
                    }
                    else
                    {
                        slideTimer = 0;
                    }
                    break;

                case FSM.StateStep.LoopIn:
                    // The item icon is hidden only after the break flash has finished.
                    if (minigameItemFlashTimer <= 0f)
                    {
                        minigameItemIcon.Visible = false;
                    }

                    // Continues the HUD slide-out begun in StateMinigameEnd. In EndGame the timer
                    // already sits past the end.
                    hudHideTimer += deltaTime;

                    ApplySineEaseOutPath(minigameHeadingGroup,
                        Vector2.Zero,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        hudHideTimer,
                        MINIGAME_HUD_SLIDE_OUT_DURATION);

                    ApplySineEaseOutPath(minigameButtonMashGroup,
                        Vector2.Zero,
                        Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        hudHideTimer,
                        MINIGAME_HUD_SLIDE_OUT_DURATION);

                    if (hudHideTimer >= MINIGAME_HUD_SLIDE_OUT_DURATION)
                    {
                        minigameHeadingGroup.Visible = false;
                        minigameButtonMashGroup.Visible = false;
                    }

                    // The pearl rises from 10 to 37 px above center over 0.8 s after the 0.4 s
                    // pause.
                    ApplySineEaseOutPath(pearlConfirmItem,
                        Constants.GAME_SCREENSIZE / 2f - Vector2.UnitY * PEARL_APPEAR_PEARL_START_OFFSET_Y,
                        Constants.GAME_SCREENSIZE / 2f - Vector2.UnitY * PEARL_APPEAR_PEARL_END_OFFSET_Y,
                        slideTimer - PEARL_APPEAR_PEARL_PAUSE_DURATION,
                        PEARL_APPEAR_PEARL_SLIDE_DURATION);

                    // The heading drops from half a screen above to its place over 0.5 s after the
                    // same pause.
                    ApplySineEaseOutPath(pearlConfirmHeadingGroup,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2f,
                        Vector2.Zero,
                        slideTimer - PEARL_APPEAR_PEARL_PAUSE_DURATION,
                        PEARL_APPEAR_HEADING_SLIDE_DURATION);

                    // The scale phase starts after the pause. Its timer is the time since the
                    // pause divided by 0.3 s.
                    var timer = slideTimer - PEARL_APPEAR_PEARL_PAUSE_DURATION;
                    timer = timer / PEARL_SCALE_DURATION;
                    if (timer <= 1)
                    {
                        if (timer >= 0f)
                        {
                            // The pearl shrinks from 1 to 0.5. For example, at slideTimer 0.55,
                            // (0.55 − 0.4) / 0.3 = 0.5 gives scale 0.75. Before the pause the
                            // timer is negative and the scale is left alone.
                            pearlConfirmItem.Animator.Scale = (float)ParisMath.Lerp(1.0, 0.5, timer);
                        }
                    }
                    else // Set at the end, always
                    {
                        // Past the scale phase, the idle animation takes over at full scale. The
                        // animation check keeps it from restarting every frame.
                        if (minigameType == MiniGameTypes.EndGame)
                        {
                            if (pearlConfirmItem.Animator.CurrentAnimation != 2) // PEARL_IDLE
                            {
                                pearlConfirmItem.Animator.CurrentAnimation = 2;
                                pearlConfirmItem.Animator.Scale = 1f;
                            }
                        }
                        else
                        {
                            if (pearlConfirmItem.Animator.CurrentAnimation != 0) // PEARL_IDLE
                            {
                                pearlConfirmItem.Animator.CurrentAnimation = 0;
                                pearlConfirmItem.Animator.Scale = 1f;
                            }
                        }
                    }

                    slideTimer += deltaTime;
                    // Leaves at max(0.8, 0.5) + 0.4 = 1.2 s of slideTimer, which is 2.7 s after
                    // entering when items spawned.
                    if (slideTimer >= Math.Max(PEARL_APPEAR_PEARL_SLIDE_DURATION, PEARL_APPEAR_HEADING_SLIDE_DURATION) + PEARL_APPEAR_PEARL_PAUSE_DURATION)
                    {
                        fsm.ChangeState((byte)States.CompassAppear);
                    }

                    break;

                default: break;
            }
        }

        /// <summary>
        /// One-time state to make the compass slide in, as well as enable the compass on that state.
        /// </summary>
        public void StatePearlCompassAppear(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    slideTimer = 0f;
                    pearlConfirmCompass.Animator.CurrentAnimation = 1; // COMPASS_CLOSED
                    break;
                case FSM.StateStep.LoopIn:
                    // The mash HUD group is hidden only once the break flash has ended.
                    if (minigameItemFlashTimer <= 0f)
                    {
                        minigameGroup.Visible = false;
                    }
                    
                    // The compass rises from 200 px below the bottom edge to 118 px below center
                    // (100 in EndGame) over COMPASS_FEED_PEARL_SLIDE_DURATION (0.5 s). The state
                    // waits until COMPASS_APPEAR_COMPASS_SLIDE_DURATION (0.8 s) before opening it.
                    ApplySineEaseOutPath(pearlConfirmCompass,
                        new Vector2(Constants.GAME_SCREENSIZE.X/ 2, Constants.GAME_SCREENSIZE.Y + 200),
                        Constants.GAME_SCREENSIZE / 2f + Vector2.UnitY * (minigameType == MiniGameTypes.EndGame ? COMPASS_OFFSET_END_GAME_FEEDING_Y : COMPASS_OFFSET_Y),
                        slideTimer,
                        COMPASS_FEED_PEARL_SLIDE_DURATION);
                    
                    pearlConfirmCompass.Visible = true;
                    slideTimer += deltaTime;
                    if (slideTimer >= COMPASS_APPEAR_COMPASS_SLIDE_DURATION)
                    {
                        // The first frame past 0.8 s starts the opening animation with its sound.
                        // Later frames wait for that animation to finish before feeding.
                        if (pearlConfirmCompass.Animator.CurrentAnimation != 2) // COMPASS_MAGNET_START
                        {
                            AudioManager.Singleton.PlaySound((int)SndID.CoreCompass_boxopen);
                            pearlConfirmCompass.Animator.CurrentAnimation = 2;
                        }
                        else if (pearlConfirmCompass.Animator.Finished)
                        {
                            fsm.ChangeState((byte)States.CompassFeed);
                        }
                    }

                    break;

                default: break;
            }
        }

        /// <summary>
        /// State to go into the compass's mouth and wait until the animation finishes.
        /// Afterwards go to either the compass idle animation or, when no pearls remain
        /// outside the end-game cutscene version, the hide state.
        /// </summary>
        public void StatePearlCompassFeed(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    pearlConfirmCompass.Animator.CurrentAnimation = 6; // "COMPASS_MAGNET_ETAT"
                    slideTimer = 0f;
                    break;
                case FSM.StateStep.LoopIn:
                    // The pearl's slide is timed to the length of the feeding animation, so both
                    // end together.
                    var feedAnimTime = pearlConfirmCompass.Animator.GetAnimationDuration(6);
                    // Cubic ease-in: the pearl speeds up as it moves from 37 px above center to 16
                    // px below it (4 px above in EndGame), into the compass.
                    ApplyCubicEaseInPath(pearlConfirmItem,
                        Constants.GAME_SCREENSIZE / 2f - Vector2.UnitY * PEARL_APPEAR_PEARL_END_OFFSET_Y,
                        Constants.GAME_SCREENSIZE / 2f - Vector2.UnitY * (minigameType == MiniGameTypes.EndGame ? COMPASS_FEED_PEARL_END_GAME_OFFSET_Y : COMPASS_FEED_PEARL_OFFSET_Y),
                        slideTimer,
                        feedAnimTime);

                    slideTimer += deltaTime;
                    if (slideTimer >= feedAnimTime)
                    {
                        // The first frame past that length hides the pearl and starts animation 0
                        // with the chomp sound. Later frames wait for it to finish before
                        // branching.
                        if (pearlConfirmCompass.Animator.CurrentAnimation != 0) // COMPASS_START
                        {
                            pearlConfirmItem.Visible = false;
                            pearlConfirmCompass.Animator.CurrentAnimation = 0; // COMPASS_START
                            AudioManager.Singleton.PlaySound((int)SndID.CoreCompass_chomp);
                        }
                        else if (pearlConfirmCompass.Animator.Finished)
                        {
                            // With no cores remaining, outside EndGame, the compass closes straight
                            // away with no card reveal. Otherwise the sequence runs CompassIdle,
                            // CompassClosing, then CompassRevealCard, or in EndGame the passage
                            // opening.
                            if (pearlConfirmSubheading.Value == 0 && minigameType != MiniGameTypes.EndGame)
                            {
                                fsm.ChangeState((byte)States.CompassHide);
                            }
                            else
                            {
                                fsm.ChangeState((byte)States.CompassIdle);
                            }                            
                        }
                    }

                    break;

                default: break;
            }
        }

        /// <summary>
        /// Compass idle state wherein the core is succesfully collected.
        /// If the player pearl count is less than this found count, acknowledge one more core count in the pause menu
        /// and play a sound effect.
        /// </summary>
        public void StatePearlCompassIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    slideTimer = 0f;
                    pearlConfirmCompass.Animator.CurrentAnimation = 8; // COMPASS_END
                    // EndGame skips the pickup sound and the core count.
                    if (minigameType == MiniGameTypes.EndGame)
                    {
                        break;
                    }
                    else
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_PickupOtherItems);
                        GameInfo.Singleton.AddCoreCollected();
                    }
                    break;
                
                case FSM.StateStep.LoopIn:
                    slideTimer += deltaTime;
                    // The open compass holds for 0.8 s before closing.
                    if (slideTimer >= 0.8f)
                    {
                        fsm.ChangeState((byte)States.CompassClosing);
                    }
                    break;

                default: break;
            }
        }

        /// <summary>
        /// Go to close the compass, clear all elements on screen, and then
        /// idle on the blank idle animation, which then closes the entire minigame whilst
        /// the update looks out for the item gaining/loss.
        /// 
        /// The hide state is instead entered while checking for the Booster minigame
        /// state.
        /// </summary>
        public void StatePearlCompassHide(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    slideTimer = 0f;
                    // Coming from tutorial part 2, the compass has already closed, so the closing
                    // sound and animation are not replayed.
                    if (fsm.PreviousState != (byte)States.TutorialFoundCompassPart2)
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.CoreCompass_boxclosing);
                        pearlConfirmCompass.Animator.CurrentAnimation = 7; // Start closing
                    }
                    // No prompt while the compass hides.
                    buttonDisplay.ActiveButtons = MenuButtons.None;
                    break;

                case FSM.StateStep.LoopIn:
                    // The heading slides up half a screen over 0.5 s.
                    ApplySineEaseOutPath(pearlConfirmHeadingGroup,
                        Vector2.Zero,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2,
                        slideTimer,
                        COMPASS_HIDE_HEADING_SLIDE_DURATION);

                    // The compass slides from 118 px below center to 200 px below the bottom edge
                    // over 0.5 s.
                    ApplySineEaseOutPath(pearlConfirmCompass,
                        Constants.GAME_SCREENSIZE / 2f + Vector2.UnitY * COMPASS_OFFSET_Y,
                        new Vector2(Constants.GAME_SCREENSIZE.X / 2f, Constants.GAME_SCREENSIZE.Y + 200),
                        slideTimer,
                        COMPASS_HIDE_COMPASS_SLIDE_DURATION);

                    // slideTimer advances only while animation 1 is showing, so both slides hold
                    // their start positions until the closing animation has finished and been
                    // swapped out.
                    if (pearlConfirmCompass.Animator.CurrentAnimation == 1) //COMPASS_CLOSED
                    {
                        slideTimer += deltaTime;
                    }
                    else
                    {
                        if (pearlConfirmCompass.Animator.Finished && pearlConfirmCompass.Animator.CurrentAnimation != 1) // COMPASS_CLOSED
                        {
                            pearlConfirmCompass.Animator.CurrentAnimation = 1; // COMPASS_CLOSED
                        }
                    }

                    // Leaves after max(0.5, 0.5) + 0.5 = 1.0 s of closed time. Idle then finishes
                    // the minigame.
                    if (slideTimer > Math.Max(COMPASS_HIDE_HEADING_SLIDE_DURATION, COMPASS_HIDE_COMPASS_SLIDE_DURATION) + COMPASS_HIDE_WAIT_DURATION)
                    {
                        fsm.ChangeState((byte)States.Idle);
                    }

                    break;

                default: break;
            }
        }

        /// <summary>
        /// Closing state in the compass sequence, which runs the closing animation
        /// and moves the compass up.
        /// On the close state, either continue the end game cutscene or go into the bounty card
        /// display state.
        /// </summary>
        private void StatePearlCompassClosing(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    // Starts the closing animation with its sound. LoopIn swaps it for the closed
                    // animation once it finishes.
                    AudioManager.Singleton.PlaySound((int)SndID.CoreCompass_boxclosing);
                    pearlConfirmCompass.Animator.CurrentAnimation = 7; // Start closing

                    slideTimer = 0f;
                    break;
                
                case FSM.StateStep.LoopIn:
                    ApplySineEaseOutPath(pearlConfirmHeadingGroup,
                        Vector2.Zero,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2,
                        slideTimer,
                        COMPASS_HIDE_HEADING_SLIDE_DURATION);

                    // The compass rises from 118 to 59 px below center (from 100 to 56 in EndGame)
                    // over 0.8 s while it closes, and the heading slides up out of view.
                    ApplySineEaseOutPath(pearlConfirmCompass,
                        Constants.GAME_SCREENSIZE / 2f + Vector2.UnitY * (minigameType == MiniGameTypes.EndGame ? COMPASS_OFFSET_END_GAME_FEEDING_Y : COMPASS_OFFSET_Y),
                        Constants.GAME_SCREENSIZE / 2f + Vector2.UnitY * (minigameType == MiniGameTypes.EndGame ? COMPASS_OFFSET_END_GAME_REVEALING_Y : (COMPASS_OFFSET_Y-59)),
                        slideTimer,
                        COMPASS_APPEAR_COMPASS_SLIDE_DURATION);

                    slideTimer += deltaTime;

                    // Swaps to the closed animation once closing has finished.
                    if (pearlConfirmCompass.Animator.Finished && pearlConfirmCompass.Animator.CurrentAnimation == 7)
                    {
                        pearlConfirmCompass.Animator.CurrentAnimation = 1; // COMPASS_CLOSED
                    }

                    // Leaves only when the move is done and the closed animation has finished.
                    // EndGame goes on to the passage sequence; other runs reveal the card.
                    if (slideTimer >= COMPASS_APPEAR_COMPASS_SLIDE_DURATION && pearlConfirmCompass.Animator.Finished && pearlConfirmCompass.Animator.CurrentAnimation == 1)
                    {
                        if (minigameType == MiniGameTypes.EndGame)
                        {
                            fsm.ChangeState((byte)States.EndGamePearlCompassPassageOpened);
                            break;
                        }
                        else
                        {
                            fsm.ChangeState((byte)States.CompassRevealCard);
                        }
                    }
                    break;

                default: break;
            }
        }

        /// <summary>
        /// State to iterate the idle sequence a certain number of times.
        /// 
        /// Then go to the hide state once the iteration amount is met.
        /// </summary>
        void StateEndGamePearlCompassPassageOpened(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    // The loop counter restarts for this run.
                    slideTimer = 0f;
                    endGameFindingIdleLoopCount = 0;
                    
                    pearlConfirmCompass.Animator.CurrentAnimation = 12; // OUVERTURE_PASSAGE -> Go into COMPASS_FINDING_IDLE
                    AudioManager.Singleton.PlaySound(32);
                    break;
                
                case FSM.StateStep.LoopIn:
                    // The compass jitters around its end-game reveal position, 56 px below center.
                    var finalPosition = Constants.GAME_SCREENSIZE / 2f + Vector2.UnitY * COMPASS_OFFSET_END_GAME_REVEALING_Y;

                    // Jitter grows with the loop count: 0 before the first loop, then count^1.2 +
                    // 1 px. For example, one loop gives 2 px and four loops about 6.3 px.
                    var offsetTimer = (endGameFindingIdleLoopCount > 0) ? ((float)Math.Pow(endGameFindingIdleLoopCount, 1.2f) + 1f) : 0;
                    // A new random offset on each axis every frame.
                    pearlConfirmCompass.Position2D = finalPosition + new Vector2(ParisMath.GetRandom(-offsetTimer, offsetTimer), ParisMath.GetRandom(-offsetTimer, offsetTimer));

                    // A loop is counted when the finding-idle animation (11) has just moved to
                    // frame 0.
                    if (pearlConfirmCompass.Animator.CurrentAnimation == 11 && pearlConfirmCompass.Animator.HasJustChangedFrame && pearlConfirmCompass.Animator.CurrentFrameID == 0)
                    {
                        endGameFindingIdleLoopCount++;
                    }

                    // The opening animation hands over to the finding-idle loop once it finishes.
                    if (pearlConfirmCompass.Animator.CurrentAnimation == 12 // COMPASS_OPENING
                        && pearlConfirmCompass.Animator.Finished)
                    {
                        pearlConfirmCompass.Animator.CurrentAnimation = 11; // COMPASS_FINDING_IDLE
                    }
                    // The compass leaves after 8 counted loops.
                    if (endGameFindingIdleLoopCount >= 8)
                    {
                        fsm.ChangeState((byte)States.EndGamePearlCompassHide);
                    }

                    break;

                default: break;
            }
        }

        /// <summary>
        /// Hides the compass sequence again, but this time for end-game cutscene,
        /// shaking it while it slides off screen.
        /// 
        /// Stop buttons and play a sound.
        /// </summary>
        public void StateEndGamePearlCompassHide(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    slideTimer = 0f;
                    // No prompt; a closing sound plays.
                    buttonDisplay.ActiveButtons = MenuButtons.None;
                    AudioManager.Singleton.PlaySound((int)SndID.CoreCompass_boxclosing);
                    break;
                
                case FSM.StateStep.LoopIn:
                    // Fixed jitter equal to the last value the passage state used before leaving:
                    // 7^1.2 + 1 ≈ 11.3 px, re-rolled every frame.
                    var offsetTimer = (float)Math.Pow(7, 1.2f) + 1f;
                    var finalOffset = new Vector2(ParisMath.GetRandom(-offsetTimer, offsetTimer), ParisMath.GetRandom(-offsetTimer, offsetTimer));

                    slideTimer += deltaTime;
                    // The offset is added to both ends, so the compass shakes along its whole
                    // slide, from 59 px below center to 200 px under the bottom edge.
                    ApplySineEaseOutPath(pearlConfirmCompass,
                        Constants.GAME_SCREENSIZE / 2f + Vector2.UnitY * COMPASS_OFFSET_Y / 2f + finalOffset,
                        new Vector2(Constants.GAME_SCREENSIZE.X / 2f, Constants.GAME_SCREENSIZE.Y + 200) + finalOffset,
                        slideTimer,
                        COMPASS_HIDE_COMPASS_SLIDE_DURATION);

                    // Leaves after max(0.5, 0.5) + 0.5 = 1.0 s.
                    if (slideTimer > Math.Max(COMPASS_HIDE_HEADING_SLIDE_DURATION, COMPASS_HIDE_COMPASS_SLIDE_DURATION) + COMPASS_HIDE_WAIT_DURATION)
                    {
                        fsm.ChangeState((byte)States.Idle);
                    }

                    break;

                default: break;
            }
        }

        /// <summary>
        /// State to play the compass finding animation, then go to the
        /// found idle state once it finishes.
        /// </summary>
        void StatePearlCompassFinding(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    // Plays the finding animation with its sound.
                    pearlConfirmCompass.Animator.CurrentAnimation = 3; // Find anim

                    AudioManager.Singleton.PlaySound((int)SndID.CoreCompass_found);
                    break;
                case FSM.StateStep.LoopIn:
                    // Moves on when the finding animation finishes.
                    if (pearlConfirmCompass.Animator.Finished)
                    {
                        fsm.ChangeState((byte)States.CompassFoundIdle);
                    }

                    break;
                default: break;
            }
        }

        /// <summary>
        /// State to slide in the heading and fade in the bounty card with the boss icon.
        /// Then go to the found idle state once the card is revealed.
        /// </summary>
        void StatePearlCompassRevealCard(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    // The card layers start fully transparent and fade in below; the difficulty
                    // appears later, in the found idle state.
                    pearlCard.Visible = true;
                    pearlCardDifficulty.Visible = false;
                    pearlCardBackground.Animator.AnimColor = new Color(Color.White, 0f);
                    pearlCardForeground.Animator.AnimColor = new Color(Color.White, 0f);
                    // The foreground shows the current bounty's boss ship icon when
                    // EnvironmentData has one; otherwise it keeps its previous animation.
                    if (EnvironmentData.BOSS_SHIP_ICONS.TryGetValue(GameInfo.Singleton.BountyType, out var iconInfo))
                    {
                        pearlCardForeground.Animator.CurrentAnimation = (int)iconInfo.Selected;
                    }

                    // The compass plays the entrance animation of the pearl/card group.
                    pearlConfirmCompass.Animator.CurrentAnimation = 4; // Pearl/card group entrance anim

                    // The headings switch from the cores-found text to the bounty text, and the
                    // subheading is forced visible.
                    pearlConfirmHeading.FormatLocID = LocID.coresBountyFoundHeading;
                    pearlConfirmSubheading.FormatLocID = LocID.coresBountyFoundAboutTime;
                    pearlConfirmSubheading.Visible = true;

                    slideTimer = 0;
                    break;

                case FSM.StateStep.LoopIn:
                    // The heading slides back down from half a screen above, after the closing
                    // state slid it up.
                    ApplySineEaseOutPath(pearlConfirmHeadingGroup,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2f,
                        Vector2.Zero,
                        slideTimer,
                        COMPASS_HIDE_HEADING_SLIDE_DURATION);

                    // Alpha is slideTimer / 1.2; for example, 0.6 s in gives 0.5.
                    pearlCardBackground.Animator.AnimColor = new Color(Color.White, ParisMath.Lerp(0.0, 1.0, slideTimer / PEARL_CARD_REVEAL_DURATION));
                    pearlCardForeground.Animator.AnimColor = new Color(Color.White, ParisMath.Lerp(0.0, 1.0, slideTimer / PEARL_CARD_REVEAL_DURATION));
                    slideTimer += deltaTime;
                    // Leaves at max(1.2, 0.5) = 1.2 s.
                    if (slideTimer >= Math.Max(PEARL_CARD_REVEAL_DURATION, COMPASS_HIDE_HEADING_SLIDE_DURATION))
                    {
                        fsm.ChangeState((byte)States.CompassFoundIdle);
                    }
                    break;
                
                default: break;
            }
        }

        /// <summary>
        /// State to idle after the core is found and confirmed, as well as enabling a button prompt for the
        /// menu to identify button presses.
        /// If the button is pressed, under the confirm button on the main menu or the confirm button directly
        /// on the minigame, close and play a sound.
        /// </summary>
        void StatePearlCompassFoundIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    // Shows the card's difficulty value from the current run.
                    pearlCardDifficulty.Visible = true;
                    pearlCardDifficultyValue.Value = GameInfo.Singleton.RunDifficulty;
                    pearlConfirmCompass.Animator.CurrentAnimation = 4; // "COMPASS_REVEALING_END"
                    buttonDisplay.ActiveButtons = MenuButtons.Confirm;
                    findCompassDescription.Visible = true;
                    // Stop before Play, so the description text restarts from its beginning.
                    findCompassDescription.Dlg.Stop();
                    findCompassDescription.Dlg.Play(LocManager.Singleton.GetString(604));
                    break;
                
                case FSM.StateStep.LoopIn:
                    // Confirm accepts the controller's accept input, a left mouse release when the
                    // controller is mouse/keyboard, or a click on the on-screen confirm prompt.
                    // Each confirm state in this class uses the same test.
                    if (menu.Ctrl != null
                        && (menu.Ctrl.Accept()
                            || (menu.Ctrl.GetControllerType() == ParisInputType.MouseKeyboard && InputManager.Singleton.IsMouseLeftJustReleased())
                            || buttonDisplay.JustClickedButton == MenuButtons.Confirm))
                    {
                        fsm.ChangeState((byte)States.CompassFoundHide);
                        AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_MenuVALID);
                    }
                    break;
                
                // The description is hidden on leaving, whichever state comes next.
                case FSM.StateStep.End:
                    findCompassDescription.Visible = false;
                    break;
                
                default: break;
            }
        }

        /// <summary>
        /// State to call a slide for the discovery heading that slides down with the item
        /// and to hide it after sliding with standard durations.
        /// Then set the minigame state depending on the type of confirmation item.
        /// </summary>
        void StatePearlCompassFoundHide(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    // No prompt while hiding.
                    slideTimer = 0f;
                    buttonDisplay.ActiveButtons = MenuButtons.None;
                    break;

                case FSM.StateStep.LoopIn:
                    // The heading slides up half a screen over 0.5 s.
                    ApplySineEaseOutPath(pearlConfirmHeadingGroup,
                        Vector2.Zero,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2,
                        slideTimer,
                        COMPASS_HIDE_HEADING_SLIDE_DURATION);

                    // The compass drops from 59 px below center, where the closing state left it,
                    // to 200 px below the bottom edge over 0.5 s.
                    ApplySineEaseOutPath(pearlConfirmCompass,
                        Constants.GAME_SCREENSIZE / 2f + Vector2.UnitY * COMPASS_OFFSET_Y / 2f,
                        new Vector2(Constants.GAME_SCREENSIZE.X / 2f, Constants.GAME_SCREENSIZE.Y + 200),
                        slideTimer,
                        COMPASS_HIDE_COMPASS_SLIDE_DURATION);

                    slideTimer += deltaTime;
                    // Leaves after max(0.5, 0.5) + 0.5 = 1.0 s.
                    if (slideTimer > Math.Max(COMPASS_HIDE_HEADING_SLIDE_DURATION, COMPASS_HIDE_COMPASS_SLIDE_DURATION) + COMPASS_HIDE_WAIT_DURATION)
                    {
                        fsm.ChangeState((byte)States.Idle);
                    }
                    break;
                
                default: break;
            }
        }

        /// <summary>
        /// State to confirm the booster colour that was found, setting the animator index differently depending
        /// on what booster was collected.
        /// 
        /// Also start an animated loop intended to confirm the type of booster which was collected.
        /// </summary>
        public void StateBoosterConfirm(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    // The second card group shows only for gold packs, and the duplicate subtitle
                    // stays hidden until a duplicate is drawn.
                    boosterConfirmGroup.Visible = true;
                    boosterConfirmCardGroup.Visible = true;
                    boosterConfirmSecondCardGroup.Visible = IsGoldBoosterPack;
                    boosterConfirmCardSubtitle.Visible = false;

                    // For gold packs the second card starts dimmed to 55% of each color channel
                    // (for example 200 becomes 110), so it reads as not yet revealed.
                    // StateBoosterSecondCard sets its colors back.
                    if (IsGoldBoosterPack)
                    {
                        boosterConfirmSecondCardBG.Color = new XnaColor(
                            (int)(boosterConfirmSecondCardBG.Color.R * BOOSTER_CARD_DARKEN_FACTOR),
                            (int)(boosterConfirmSecondCardBG.Color.G * BOOSTER_CARD_DARKEN_FACTOR),
                            (int)(boosterConfirmSecondCardBG.Color.B * BOOSTER_CARD_DARKEN_FACTOR)
                        );
                        boosterConfirmSecondCardBG2.Color = new XnaColor(
                            (int)(boosterConfirmSecondCardBG2.Color.R * BOOSTER_CARD_DARKEN_FACTOR),
                            (int)(boosterConfirmSecondCardBG2.Color.G * BOOSTER_CARD_DARKEN_FACTOR),
                            (int)(boosterConfirmSecondCardBG2.Color.B * BOOSTER_CARD_DARKEN_FACTOR)
                        );
                        XnaColor secondCardColor = boosterConfirmSecondCardIcon.Animator.AnimColor;
                        boosterConfirmSecondCardIcon.Animator.AnimColor = new XnaColor(
                            (int)(secondCardColor.R * BOOSTER_CARD_DARKEN_FACTOR),
                            (int)(secondCardColor.G * BOOSTER_CARD_DARKEN_FACTOR),
                            (int)(secondCardColor.B * BOOSTER_CARD_DARKEN_FACTOR)
                        );
                    }

                    // A 0.1 s flash with a shell burst at the pack icon; the burst and sound play
                    // only when a particle system is present.
                    minigameItemFlashTimer = minigameItemFlashDuration = 0.1f;
                    if (particleSystem != null)
                    {
                        particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, minigameItemIcon.Position);
                        AudioManager.Singleton.PlaySound((int)SndID.Shell_explode);
                    }

                    slideTimer = 0f;

                    // The host player's save may be null. Each save access below checks for that.
                    var save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                    perkGotDuplicate = false;
                    // The first card's perk, drawn through the drop chain with the fallback in
                    // DropRandomPerk.
                    boosterPerkType = DropRandomPerk(save);
                    if (boosterPerkType != PerkType.None)
                    {
                        var info = GameInfo.Singleton.Perks[(int)boosterPerkType];
                        // The card shows the perk's icon, price, name and description.
                        boosterConfirmCardIcon.Animator.CurrentAnimation = (int)info.IconSelected;
                        boosterConfirmCardCost.Value = info.PerksPrice;
                        boosterConfirmCardName.Text = info.Name;
                        boosterConfirmCardDescription.Dlg.Play(LocManager.Singleton.GetString((int)info.Description));
                        // An already-unlocked perk is a duplicate. The duplicate subtitle and the
                        // pack subheading text replace its description, and a 1.8 s card shake is
                        // armed.
                        if (save != null && save.PerkState[(int)boosterPerkType] != 0)
                        {
                            boosterConfirmCardSubtitle.Text = LocID.mnuDuplicate;
                            boosterConfirmCardSubtitle.Visible = true;
                            boosterConfirmCardDescription.Dlg.Play(LocManager.Singleton.GetString((int)LocID.boosterOpenPackSubheading));
                            ApplyBoosterCardShake(boosterConfirmCardGroup, new Vector2(3, 3), BOOSTER_CARD_DUPLICATE_SHAKE_DURATION);
                            perkGotDuplicate = true;
                        }
                    }

                    // Keep track of how many "gets" for this save.
                    if (boosterPerkType != PerkType.None && save != null)
                    {
                        // Each opened pack uses one credit, in this order: a gold pack, else a
                        // silver pack, else one pending experience level. Only this first card
                        // uses a credit; a gold pack's second card does not.
                        if (save.UnredeemedGoldPerkPacks > 0)
                        {
                            save.UnredeemedGoldPerkPacks -= 1;
                        }
                        else if (save.UnredeemedSilverPerkPacks > 0)
                        {
                            save.UnredeemedSilverPerkPacks -= 1;
                        }
                        else if (save.LastRedeemedPerkLevel < save.ExperienceLevel)
                        {
                            save.LastRedeemedPerkLevel += 1;
                        }
                        // Marks the perk as just unlocked in the save.
                        save.SetPerkJustUnlocked(boosterPerkType);
                        break;
                    }                    
                    break;
                
                case FSM.StateStep.LoopIn:
                    // The pack icon hides once the break flash ends.
                    if (minigameItemFlashTimer <= 0f)
                    {
                        minigameItemIcon.Visible = false;
                    }

                    // Continues the HUD slide-out begun in StateMinigameEnd.
                    hudHideTimer += deltaTime;

                    ApplySineEaseOutPath(minigameHeadingGroup,
                        Vector2.Zero,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        hudHideTimer,
                        MINIGAME_HUD_SLIDE_OUT_DURATION);

                    ApplySineEaseOutPath(minigameButtonMashGroup,
                        Vector2.Zero,
                        Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        hudHideTimer,
                        MINIGAME_HUD_SLIDE_OUT_DURATION);

                    if (hudHideTimer >= MINIGAME_HUD_SLIDE_OUT_DURATION)
                    {
                        minigameHeadingGroup.Visible = false;
                        minigameButtonMashGroup.Visible = false;
                    }

                    // The cards wait 0.3 s, then rise 8 px to rest over 0.2 s. Both card groups
                    // move together; the second stays hidden for silver packs.
                    var time = slideTimer - BOOSTER_CARD_APPEAR_PEARL_PAUSE_DURATION;
                    ApplySineEaseOutPath(boosterConfirmCardGroup,
                        Vector2.UnitY * BOOSTER_CARD_APPEAR_START_OFFSET_Y,
                        Vector2.UnitY * BOOSTER_CARD_APPEAR_END_OFFSET_Y,
                        time,
                        BOOSTER_CARD_APPEAR_ITEM_SLIDE_DURATION);
                    
                    ApplySineEaseOutPath(boosterConfirmSecondCardGroup,
                        Vector2.UnitY * BOOSTER_CARD_APPEAR_START_OFFSET_Y,
                        Vector2.UnitY * BOOSTER_CARD_APPEAR_END_OFFSET_Y,
                        time,
                        BOOSTER_CARD_APPEAR_ITEM_SLIDE_DURATION);

                    // Slide down the banner
                    ApplySineEaseOutPath(boosterConfirmBanner,
                        boosterConfirmBanner.InitialPosition.ToVector2() + Constants.GAME_SCREENSIZE * Vector2.UnitY / 2f,
                        boosterConfirmBanner.InitialPosition.ToVector2(),
                        slideTimer,
                        BOOSTER_CARD_HEADING_SLIDE_DURATION);

                    // The banner, name and description groups slide up from half a screen below,
                    // and the heading slides down from half a screen above, all over 0.3 s.
                    ApplySineEaseOutPath(boosterConfirmCardNameGroup,
                        Constants.GAME_SCREENSIZE * Vector2.UnitY / 2f,
                        Vector2.Zero,
                        slideTimer,
                        BOOSTER_CARD_HEADING_SLIDE_DURATION);

                    ApplySineEaseOutPath(boosterConfirmCardDescriptionGroup,
                        Constants.GAME_SCREENSIZE * Vector2.UnitY / 2f,
                        Vector2.Zero,
                        slideTimer,
                        BOOSTER_CARD_HEADING_SLIDE_DURATION);

                    ApplySineEaseOutPath(boosterConfirmHeadingGroup,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2f,
                        Vector2.Zero,
                        slideTimer,
                        BOOSTER_CARD_HEADING_SLIDE_DURATION);
                    
                    // Input and duplicate handling start only after the 0.3 s slides finish.
                    slideTimer += deltaTime;
                    if (slideTimer >= BOOSTER_CARD_HEADING_SLIDE_DURATION)
                    {
                        // A duplicate first plays out its shake. Until the shake ends, every frame
                        // leaves here, so the confirm prompt cannot appear early.
                        if (perkGotDuplicate)
                        {
                            UpdateBoosterCardShake(boosterConfirmCardGroup, deltaTime);
                            if (boosterCardShakeTimer <= 0f)
                            {
                                // When the shake ends the card bursts: particles and sound, then
                                // DuplicatePerkCard drops at double item scale. The scale goes
                                // back to 1 afterwards for later drops.
                                if (particleSystem != null)
                                {
                                    particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, boosterConfirmCardIcon.Position);
                                    AudioManager.Singleton.PlaySound((int)SndID.Shell_explode);
                                }

                                itemSpawner.SpawnedCount = 0;
                                itemSpawner.Scale = 2f;
                                DropManager.Singleton.DropAllItems(itemSpawner, null, boosterConfirmCardIcon.Position, status, DropCategoryType.DuplicatePerkCard, null);
                                itemSpawner.Scale = 1f;
                                boosterConfirmCardGroup.Visible = false;
                                perkGotDuplicate = false;
                                // Gold packs go straight to the second card. A silver pack falls
                                // through to the confirm prompt in the same frame.
                                if (IsGoldBoosterPack)
                                {
                                    fsm.ChangeState((byte)States.BoosterSecondCard);
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        // The prompt shows once the card is settled and any duplicate burst is
                        // done.
                        buttonDisplay.ActiveButtons = MenuButtons.Confirm;
                        if (menu.Ctrl != null
                            && (menu.Ctrl.Accept()
                                || (menu.Ctrl.GetControllerType() == ParisInputType.MouseKeyboard && InputManager.Singleton.IsMouseLeftJustReleased())
                                || buttonDisplay.JustClickedButton == MenuButtons.Confirm))
                        {
                            AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_MenuVALID);
                            // After confirming, a gold pack shows its second card; a silver pack
                            // hides.
                            if (IsGoldBoosterPack)
                            {
                                fsm.ChangeState((byte)States.BoosterSecondCard);
                            }
                            else
                            {
                                fsm.ChangeState((byte)States.BoosterHide);
                            }
                        }
                    }
                    break;
                
                default: break;
            }
        }

        /// <summary>
        /// Only for Gold cards, setting the second perk card to another duplicate card or get the same results
        /// from Booster Confirm.
        /// </summary>
        public void StateBoosterSecondCard(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    var save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                    perkGotDuplicate = false;
                    if (save != null)
                    {
                        perkGotDuplicate = true;
                        for (int i = 0; i < save.PerkState.Length; i++)
                        {
                            if (save.PerkState[i] == 0)
                            {
                                perkGotDuplicate = false;
                                break;
                            }
                        }
                    }
                    perkGotDuplicate = false;

                    // The second perk is drawn the same way as the first. The shared name and
                    // description controls switch to this perk.
                    boosterPerkType = DropRandomPerk(save);
                    if (boosterPerkType != PerkType.None)
                    {
                        var info = GameInfo.Singleton.Perks[(int)boosterPerkType];
                        boosterConfirmSecondCardIcon.Animator.CurrentAnimation = (int)info.IconSelected;
                        boosterConfirmSecondCardCost.Value = info.PerksPrice;
                        boosterConfirmCardName.Text = info.Name;
                        boosterConfirmCardDescription.Dlg.Play(LocManager.Singleton.GetString((int)info.Description));
                        // Duplicate handling matches the first card, but the shake targets the
                        // second card group.
                        if (save != null && save.PerkState[(int)boosterPerkType] != 0)
                        {
                            boosterConfirmCardSubtitle.Text = LocID.mnuDuplicate;
                            boosterConfirmCardSubtitle.Visible = true;
                            boosterConfirmCardDescription.Dlg.Play(LocManager.Singleton.GetString((int)LocID.boosterOpenPackSubheading));
                            ApplyBoosterCardShake(boosterConfirmSecondCardGroup, new Vector2(3, 3), BOOSTER_CARD_DUPLICATE_SHAKE_DURATION);
                            perkGotDuplicate = true;
                        }
                    }

                    // Keep track of how many "gets" for this save.
                    if (boosterPerkType != PerkType.None && save != null)
                    {
                        save.SetPerkJustUnlocked(boosterPerkType);
                    }
                    // Undoes the dimming from StateBoosterConfirm with fixed colors.
                    boosterConfirmSecondCardBG.Color = FlinthookColors.Pink;
                    boosterConfirmSecondCardBG2.Color = XnaColor.White;
                    boosterConfirmSecondCardIcon.Animator.AnimColor = XnaColor.White;
                    // The first card is hidden, and the second bursts in with particles and sound
                    // when a particle system is present.
                    boosterConfirmCardGroup.Visible = false;
                    if (particleSystem != null)
                    {
                        particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, boosterConfirmSecondCardIcon.Position);
                        AudioManager.Singleton.PlaySound((int)SndID.Shell_explode);
                    }
                    break;
                
                case FSM.StateStep.LoopIn:

                    // Same duplicate flow as the first card: shake, then burst into
                    // DuplicatePerkCard drops and hide the card, all before the prompt shows.
                    if (perkGotDuplicate)
                    {
                        UpdateBoosterCardShake(boosterConfirmSecondCardGroup, deltaTime);
                        if (boosterCardShakeTimer <= 0f)
                        {
                            if (particleSystem != null)
                            {
                                particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, boosterConfirmSecondCardIcon.Position);
                                AudioManager.Singleton.PlaySound((int)SndID.Shell_explode);
                            }

                            itemSpawner.SpawnedCount = 0;
                            itemSpawner.Scale = 2f;
                            DropManager.Singleton.DropAllItems(itemSpawner, null, boosterConfirmSecondCardIcon.Position, status, DropCategoryType.DuplicatePerkCard, null);
                            itemSpawner.Scale = 1f;
                            boosterConfirmSecondCardGroup.Visible = false;
                            perkGotDuplicate = false;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Confirming here always leads to the hide state.
                    buttonDisplay.ActiveButtons = MenuButtons.Confirm;
                    if (menu.Ctrl != null
                        && (menu.Ctrl.Accept()
                            || (menu.Ctrl.GetControllerType() == ParisInputType.MouseKeyboard && InputManager.Singleton.IsMouseLeftJustReleased())
                            || buttonDisplay.JustClickedButton == MenuButtons.Confirm))
                    {
                        AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_MenuVALID);
                        fsm.ChangeState((byte)States.BoosterHide);
                    }
                    break;
                
                default: break;
            }
        }

        /// <summary>
        /// Hide state for the booster minigame, which also triggers the dual-unlock as
        /// the hidden process happens before "discarding" the minigame.
        /// </summary>
        public void StateBoosterHide(FSM.StateStep stateStep, float deltaTime)
        {
            // Recomputed on every call. The booster run is over only when no experience level,
            // silver pack or gold pack is left to redeem; with no save it counts as over.
            var finishedAllBoosters = true;
            var save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
            
            // If there are no more perks left to collect and there are no cards to redeem, then
            // this rep can go into the end of game. 
            if (save != null)
            {
                if (save.LastRedeemedPerkLevel < save.ExperienceLevel
                        || save.UnredeemedSilverPerkPacks > 0
                        || save.UnredeemedGoldPerkPacks > 0)
                {
                    finishedAllBoosters = false;
                }
            }

            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    if (finishedAllBoosters && save != null)
                    {
                        // Apply save after the hide
                        if (save.HasUnsavedPerkUnlocks)
                        {
                            // On the last pack, pending perk unlocks trigger one save request.
                            // Clearing the flag keeps later passes from repeating it.
                            save.HasUnsavedPerkUnlocks = false;
                            save.RequestSave = true;
                        }
                    }
                    slideTimer = 0f;
                    buttonDisplay.ActiveButtons = MenuButtons.None;
                    break;

                case FSM.StateStep.LoopIn:
                    // The heading slides up half a screen; the cards slide up a full screen; the
                    // banner, name and description slide down half a screen. All take 0.24 s.
                    ApplySineEaseOutPath(boosterConfirmHeadingGroup,
                        Vector2.Zero,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2,
                        slideTimer,
                        BOOSTER_HIDE_HEADING_SLIDE_DURATION);

                    ApplySineEaseOutPath(boosterConfirmCardGroup,
                        Vector2.UnitY * BOOSTER_CARD_APPEAR_END_OFFSET_Y,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY,
                        slideTimer,
                        BOOSTER_HIDE_ITEM_SLIDE_DURATION);

                    ApplySineEaseOutPath(boosterConfirmSecondCardGroup,
                        Vector2.UnitY * BOOSTER_CARD_APPEAR_END_OFFSET_Y,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY,
                        slideTimer,
                        BOOSTER_HIDE_ITEM_SLIDE_DURATION);

                    ApplySineEaseOutPath(boosterConfirmBanner,
                        boosterConfirmBanner.InitialPosition.ToVector2(),
                        boosterConfirmBanner.InitialPosition.ToVector2() + Constants.GAME_SCREENSIZE * Vector2.UnitY / 2f,
                        slideTimer,
                        BOOSTER_HIDE_ITEM_SLIDE_DURATION);

                    ApplySineEaseOutPath(boosterConfirmCardNameGroup,
                        Vector2.Zero,
                        Constants.GAME_SCREENSIZE * Vector2.UnitY / 2f,
                        slideTimer,
                        BOOSTER_HIDE_ITEM_SLIDE_DURATION);

                    ApplySineEaseOutPath(boosterConfirmCardDescriptionGroup,
                        Vector2.Zero,
                        Constants.GAME_SCREENSIZE * Vector2.UnitY / 2f,
                        slideTimer,
                        BOOSTER_HIDE_ITEM_SLIDE_DURATION);
                    
                    slideTimer += deltaTime;
                    // Leaves after max(0.24, 0.24) + 0.5 = 0.74 s.
                    if (slideTimer > Math.Max(BOOSTER_HIDE_ITEM_SLIDE_DURATION, BOOSTER_HIDE_HEADING_SLIDE_DURATION) + COMPASS_HIDE_WAIT_DURATION)
                    {
                        fsm.ChangeState((byte)States.Idle);

                        // More packs remain; open the next one
                        if (!finishedAllBoosters)
                        {
                            // Idle is entered first, then StartMinigame at once prepares the next
                            // pack with itemCount and remaining of 1, the same status, particle
                            // system and type. Finished therefore goes straight back to false.
                            StartMinigame(status, particleSystem, hud, minigameType, 1, 1);
                        }
                    }
                    break;
                
                default: break;
            }
        }
        #endregion

        #region Tutorial screen

        /// <summary>
        /// Special state only for the tutorial, which progresses through a fixed set of sequences
        /// without any pauses.
        /// </summary>
        void StateTutorialFoundCompass(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    // Set here because StartTutorialFound does not go through StartMinigame.
                    minigameActive = true;
                    pearlConfirmHeadingGroup.Visible = true;
                    pearlConfirmHeading.FormatLocID = LocID.coresCompassFoundHeading;
                    pearlConfirmSubheading.FormatLocID = LocID.coresCompassFoundSubHeading;
                    pearlConfirmCompass.Visible = true;
                    buttonDisplay.ActiveButtons = MenuButtons.None;
                    slideTimer = 0f;

                    pearlConfirmCompass.Animator.CurrentAnimation = 8; // COMPASS_END
                    break;

                case FSM.StateStep.LoopIn:
                    // The heading eases in from the right over 0.4 s while the compass rises to
                    // 118 px below center over 0.8 s.
                    ApplySineEaseOutPath(pearlConfirmHeadingGroup,
                        Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        Vector2.Zero,
                        slideTimer,
                        MINIGAME_HUD_SLIDE_IN_DURATION);

                    ApplySineEaseOutPath(pearlConfirmCompass,
                        new Vector2(Constants.GAME_SCREENSIZE.X / 2, Constants.GAME_SCREENSIZE.Y + 200),
                        Constants.GAME_SCREENSIZE / 2f + Vector2.UnitY * COMPASS_OFFSET_Y,
                        slideTimer,
                        COMPASS_APPEAR_COMPASS_SLIDE_DURATION);
                    slideTimer += deltaTime;
                    // Moves on once the rise is done and the compass animation has finished.
                    if (slideTimer >= COMPASS_APPEAR_COMPASS_SLIDE_DURATION && pearlConfirmCompass.Animator.Finished)
                    {
                        fsm.ChangeState((byte)States.TutorialFoundCompassPart2);
                    }
                    break;
                
                default: break;
            }
        }

        /// <summary>
        /// Additional tutorial control state: after a short pause, close the compass and move it up,
        /// then show the description and wait for the player to confirm before hiding the compass.
        /// </summary>
        void StateTutorialFoundCompassPart2(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // start state
                case FSM.StateStep.Start:
                    slideTimer = 0f;
                    compassVisibleTimer = 0f;
                    break;
                
                case FSM.StateStep.LoopIn:
                    // The open compass holds for 1.1 s before it closes.
                    compassVisibleTimer += deltaTime;
                    if (compassVisibleTimer >= 1.1f)
                    {
                        // The close is started once; animation 7 is then swapped for the closed
                        // animation 1 when it finishes.
                        if (pearlConfirmCompass.Animator.CurrentAnimation == 8) // COMPASS_END
                        {
                            AudioManager.Singleton.PlaySound((int)SndID.CoreCompass_boxclosing);
                            pearlConfirmCompass.Animator.CurrentAnimation = 7; // Start closing
                        }

                        if (pearlConfirmCompass.Animator.CurrentAnimation == 7
                            || pearlConfirmCompass.Animator.CurrentAnimation == 1) // COMPASS_CLOSED
                        {
                            if (pearlConfirmCompass.Animator.CurrentAnimation == 7 // Start closing
                                && pearlConfirmCompass.Animator.Finished)
                            {
                                pearlConfirmCompass.Animator.CurrentAnimation = 1; // COMPASS_CLOSED
                            }
                            // slideTimer runs from the moment closing starts, moving the compass
                            // up from 118 to 59 px below center over 0.8 s.
                            slideTimer += deltaTime;

                            ApplySineEaseOutPath(pearlConfirmCompass,
                                Constants.GAME_SCREENSIZE / 2f + Vector2.UnitY * COMPASS_OFFSET_Y,
                                Constants.GAME_SCREENSIZE / 2f + Vector2.UnitY * COMPASS_OFFSET_Y / 2,
                                slideTimer,
                                COMPASS_APPEAR_COMPASS_SLIDE_DURATION);
                            // Only after that move is the description shown and confirm accepted.
                            // Confirm leads to StatePearlCompassHide, which sees this state as the
                            // previous one and skips closing again.
                            if (slideTimer >= COMPASS_APPEAR_COMPASS_SLIDE_DURATION)
                            {
                                findCompassDescription.Visible = true;
                                buttonDisplay.ActiveButtons = MenuButtons.Confirm;

                                if (menu.Ctrl != null
                                    && (menu.Ctrl.Accept()
                                        || (menu.Ctrl.GetControllerType() == ParisInputType.MouseKeyboard && InputManager.Singleton.IsMouseLeftJustReleased())
                                        || buttonDisplay.JustClickedButton == MenuButtons.Confirm))
                                {
                                    fsm.ChangeState((byte)States.CompassHide);
                                    AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_MenuVALID);
                                    break;
                                }
                            }
                        }
                    }
                    break;
                
                // The description is hidden on leaving.
                case FSM.StateStep.End:
                    findCompassDescription.Visible = false;
                    break;
                default: break;
            }
        }
        #endregion

        #region Bounty card reward screen

        /// <summary>
        /// State to bring up the bounty card group as well as set the card variables, including the card icon and description.
        /// When the item flash ends, set the item icon to the actual card icon.
        /// When the group finishes sliding in, set a button to acknowledge the card.
        /// Then when the button is pressed, hide the card.
        /// </summary>
        void StateBountyCardConfirm(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    // A 0.1 s flash with a burst at the card icon when a particle system is
                    // present.
                    minigameItemFlashTimer = minigameItemFlashDuration = 0.1f;
                    if (particleSystem != null)
                    {
                        particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, minigameItemIcon.Position);
                    }

                    // The break sound plays even without a particle system, unlike in the other
                    // reward states.
                    AudioManager.Singleton.PlaySound((int)SndID.Shell_explode);

                    slideTimer = 0f;

                    // Card text is filled in only for a real bounty. With None, the controls keep
                    // whatever text they had.
                    if (Bounty != BountyTypes.None)
                    {
                        var info = BountyData.BOUNTIES[(int)Bounty];
                        bountyCardTitle.Text = info.Name;
                        bountyCardBountyValue.OverrideString = info.BountyReward.ToString();
                        bountyCardDescription.Dlg.Play(LocManager.Singleton.GetString((int)info.Description));
                        bountyCardCoreValue.OverrideString = info.CoresTotal.ToString();
                    }

                    itemSpawner.SpawnedCount = 0;
                    // Bonus items drop at the card icon, with an extra 1.25 argument not used by
                    // the other drops.
                    DropManager.Singleton.DropAllItems(itemSpawner, null, minigameItemIcon.Position, status, hud.MinigameBonusItemCategory, null, 1.25f);

                    // Additional pause to let the handled items come out of the pearl/shell.
                    if (itemSpawner.SpawnedCount > 0)
                    {
                        slideTimer = -1.5f;
                    }

                    // The card group starts one full screen below and slides up in LoopIn.
                    bountyCardGroup.Position2D = Constants.GAME_SCREENSIZE * Vector2.UnitY;
                    bountyCardGroup.Visible = true;
                    break;
                
                case FSM.StateStep.LoopIn:
                    // After the flash, every frame reapplies the known subheading and the selected
                    // card icon, and shows the core count.
                    if (minigameItemFlashTimer <= 0f)
                    {
                        minigameSubheading.Text = LocID.coresBountyFoundKnownSubHeading;
                        minigameItemIcon.Animator.CurrentAnimation = (int)GetSelectedBountyCard();
                        minigameItemIcon.Visible = true;
                        bountyCardCore.Visible = true;
                    }

                    // Only the meter slides out here. The heading stays on screen with the updated
                    // subheading until StateBountyCardHide.
                    hudHideTimer += deltaTime;

                    ApplySineEaseOutPath(minigameButtonMashGroup,
                        Vector2.Zero,
                        Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        hudHideTimer,
                        MINIGAME_HUD_SLIDE_OUT_DURATION);

                    if (hudHideTimer >= MINIGAME_HUD_SLIDE_OUT_DURATION)
                    {
                        minigameButtonMashGroup.Visible = false;
                    }

                    slideTimer += deltaTime;

                    // The card slides up over 0.5 s, held back by 1.5 s when items spawned.
                    ApplySineEaseOutPath(bountyCardGroup,
                        Constants.GAME_SCREENSIZE * Vector2.UnitY,
                        Vector2.Zero,
                        slideTimer,
                        BOUNTY_CARD_HEADING_SLIDE_DURATION);
                    // The prompt appears once the card has arrived.
                    if (slideTimer >= BOUNTY_CARD_HEADING_SLIDE_DURATION)
                    {
                        buttonDisplay.ActiveButtons = MenuButtons.Confirm;
                        if (menu.Ctrl != null
                            && (menu.Ctrl.Accept()
                                || (menu.Ctrl.GetControllerType() == ParisInputType.MouseKeyboard && InputManager.Singleton.IsMouseLeftJustReleased())
                                || buttonDisplay.JustClickedButton == MenuButtons.Confirm))
                        {
                            AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_MenuVALID);
                            fsm.ChangeState((byte)States.BountyCardHide);
                        }
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// State to hide the current card.
        /// </summary>
        void StateBountyCardHide(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    // No prompt while hiding.
                    slideTimer = 0f;
                    buttonDisplay.ActiveButtons = MenuButtons.None;
                    // Zeroing the shake timer stops Tick from moving the item group, so the slide
                    // below fully controls it.
                    minigameItemShakeTimer = 0;
                    break;
                
                case FSM.StateStep.LoopIn:
                    // The heading slides up half a screen, the item group one width to the right
                    // and the card one height down, all over 0.5 s.
                    ApplySineEaseOutPath(minigameHeadingGroup,
                        Vector2.Zero,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2,
                        slideTimer,
                        BOUNTY_CARD_HEADING_SLIDE_DURATION);

                    ApplySineEaseOutPath(minigameItemGroup,
                        minigameIconOffset,
                        Constants.GAME_SCREENSIZE * Vector2.UnitX + minigameIconOffset,
                        slideTimer,
                        BOUNTY_CARD_HEADING_SLIDE_DURATION);

                    ApplySineEaseOutPath(bountyCardGroup,
                        Vector2.Zero,
                        Constants.GAME_SCREENSIZE * Vector2.UnitY,
                        slideTimer,
                        BOUNTY_CARD_HEADING_SLIDE_DURATION);

                    slideTimer += deltaTime;
                    // Leaves after 0.5 + 0.5 = 1.0 s.
                    if (slideTimer > Math.Max(BOUNTY_CARD_HEADING_SLIDE_DURATION, BOUNTY_CARD_HEADING_SLIDE_DURATION) + COMPASS_HIDE_WAIT_DURATION)
                    {
                        fsm.ChangeState((byte)States.Idle);
                    }
                    break;
                default: break;
            }
        }
        #endregion

        #region Whistle minigame

        /// <summary>
        /// State to show heading text and then wait until the whistle minigame completes, with no visible state.
        /// Then slide the heading text.
        /// </summary>
        void StateWhistleConfirm(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    // The item icon stays visible to play the whistling-end animation.
                    slideTimer = 0;
                    minigameItemIcon.Visible = true;
                    // The pearl confirm group is used only for its headings; its item and compass
                    // stay hidden.
                    pearlConfirmGroup.Visible = true;
                    pearlConfirmItem.Visible = false;
                    pearlConfirmCompass.Visible = false;
                    pearlConfirmHeadingGroup.Position2D = -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2;
                    // The headings take plain format strings from the localisation manager instead
                    // of FormatLocID.
                    pearlConfirmHeading.Format = LocManager.Singleton.GetString((int)LocID.whistleMinigameCleanedHeading);
                    pearlConfirmSubheading.Format = LocManager.Singleton.GetString((int)LocID.whistleMinigameCleanedSubHeading);

                    // Whistles _can_ produce core shells if you collected enough.
                    itemSpawner.SpawnedCount = 0;
                    DropManager.Singleton.DropAllItems(itemSpawner, null, minigameItemIcon.Position, status, hud.MinigameBonusItemCategory, null);

                    // Additional pause to let the handled items come out of the pearl/shell.
                    if (itemSpawner.SpawnedCount > 0)
                    {
                        slideTimer = -1.5f;
                    }

                    minigameItemFlashTimer = minigameItemFlashDuration = 0.1f;
                    if (particleSystem != null)
                    {
                        particleSystem.SpawnPattern(ParticlePattern.ParticlePatternTypes.ShellBreak, minigameItemIcon.Position);
                        AudioManager.Singleton.PlaySound((int)SndID.Shell_explode);
                    }

                    // Whistling-end animation. LoopIn waits for its length before showing the
                    // prompt.
                    minigameItemIcon.Animator.CurrentAnimation = 8; // SHELL_WHISTLING_END

                    // Daily or weekly runs count this whistle toward the mission total.
                    if (GameInfo.Singleton.IsDailyWeekly)
                    {
                        GameInfo.Singleton.IncrementMissionCompletedCount();
                    }

                    if (Scene2d.Active != null)
                    {
                        Scene2d.Active.ApplyGeneralCameraShake(new Vector2(8, 8), 0.3f);
                    }
                    break;
                
                case FSM.StateStep.LoopIn:
                    // Continues the HUD slide-out begun in StateMinigameEnd.
                    hudHideTimer += deltaTime;

                    ApplySineEaseOutPath(minigameHeadingGroup,
                        Vector2.Zero,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        hudHideTimer,
                        MINIGAME_HUD_SLIDE_OUT_DURATION);

                    ApplySineEaseOutPath(minigameButtonMashGroup,
                        Vector2.Zero,
                        Constants.GAME_SCREENSIZE * Vector2.UnitX,
                        hudHideTimer,
                        MINIGAME_HUD_SLIDE_OUT_DURATION);

                    if (hudHideTimer >= MINIGAME_HUD_SLIDE_OUT_DURATION)
                    {
                        minigameHeadingGroup.Visible = false;
                        minigameButtonMashGroup.Visible = false;
                    }

                    // The heading drops in over 0.5 s after a 0.4 s pause, held back a further 1.5
                    // s when items spawned.
                    ApplySineEaseOutPath(pearlConfirmHeadingGroup,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2f,
                        Vector2.Zero,
                        slideTimer - PEARL_APPEAR_PEARL_PAUSE_DURATION,
                        PEARL_APPEAR_HEADING_SLIDE_DURATION);

                    slideTimer += deltaTime;

                    // The prompt appears once slideTimer passes the length of animation 8, 1.5 s
                    // later when items spawned.
                    if (slideTimer >= minigameItemIcon.Animator.GetAnimationDuration(8))
                    {
                        buttonDisplay.ActiveButtons = MenuButtons.Confirm;
                        if (menu.Ctrl != null
                            && (menu.Ctrl.Accept()
                                || (menu.Ctrl.GetControllerType() == ParisInputType.MouseKeyboard && InputManager.Singleton.IsMouseLeftJustReleased())
                                || buttonDisplay.JustClickedButton == MenuButtons.Confirm))
                        {
                            AudioManager.Singleton.PlaySound((int)SndID.PlaceholderSound_MenuVALID);
                            fsm.ChangeState((byte)States.WhistleHide);
                        }
                    }
                    break;

                default: break;
            }
        }

        /// <summary>
        /// State to slide out the whistle minigame and hide it after a second.
        /// </summary>
        void StateWhistleHide(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    // Only the slide timer restarts; the prompt is not cleared here.
                    slideTimer = 0f;
                    break;
                
                case FSM.StateStep.LoopIn:
                    // The heading slides up half a screen and the item group one width to the
                    // right, both over 0.5 s.
                    ApplySineEaseOutPath(pearlConfirmHeadingGroup,
                        Vector2.Zero,
                        -Constants.GAME_SCREENSIZE * Vector2.UnitY / 2,
                        slideTimer,
                        PEARL_APPEAR_HEADING_SLIDE_DURATION);

                    ApplySineEaseOutPath(minigameItemGroup,
                        minigameIconOffset,
                        Constants.GAME_SCREENSIZE * Vector2.UnitX + minigameIconOffset,
                        slideTimer,
                        PEARL_APPEAR_HEADING_SLIDE_DURATION);

                    slideTimer += deltaTime;
                    // Leaves at a fixed 1 s, after the 0.5 s slides finish.
                    if (slideTimer > 1f)
                    {
                        fsm.ChangeState((byte)States.Idle);
                    }
                    break;

                default: break;
            }
        }
        #endregion

        #endregion
    }
}
