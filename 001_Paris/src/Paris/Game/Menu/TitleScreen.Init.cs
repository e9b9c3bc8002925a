/*
 * Sets up the title screen menu each time it is entered, then picks the first state of the fsm.
 * Init loads the GameMenu, preloads animation and texture assets, looks up every named control,
 * hides most of them and links pickers, category tabs and callbacks. It also builds the fixed main
 * menu, save slot and yes/no items, and resets the cutscene, wipe and HUD objects. The starting
 * state comes from the ForceTitleCutscene cheat if one is set, and otherwise from
 * GameInfo.Singleton.Condition. PrepareResults rebuilds resultTreasureItems from GameInfo results
 * before entering Results, and PreloadedInit only restarts Intro when the condition is Title.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using Paris;
using Paris.System;
using Paris.System.FSM;
using Paris.System.Input;


using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.System;
using Paris.Engine.Audio;
using Paris.Engine.Save;
using Paris.Engine.Menu;

using Paris.Game.Menu;
using Paris.Game.Menu.Control;
using Paris.Game.Data;

using Paris.Engine.Graphics.Animations;
using Paris.Engine.System.Leaderboards;
using Paris.Menu;
using Paris.Engine.Menu.Control;
using System.Linq;
using Paris.Engine.System.Networking;
using Alignment = Paris.Engine.Graphics.Renderer.Alignment;


namespace Paris.Game.Menu
{
    public partial class TitleScreen : MenuBase
    {
        public override void Init()
        {
            // HasPluggedInController returns -1 when it finds no controller, so any other result
            // sets detectedController to true.
            detectedController = InputManager.Singleton.HasPluggedInController() != -1;
            ContextManager contextMgr = ContextManager.Singleton;

            // The menu is loaded before base.Init() and before every GetGameObjectByName lookup
            // below, which all read controls from this GameMenu.
            menu = contextMgr.LoadContent<GameMenu>(GAME_MENU);
            InputManager.Singleton.RelativeMouseMovementActive = false;

            base.Init();

            mouseCursorAnim.AnimationSetPath = "2d\\Animations\\Menu\\HUD\\Reticule\\Reticule";
            // Every AnimatedObject2d in this method follows the same order: set AnimationSetPath,
            // then Init, then Reset, and only then choose CurrentAnimation.
            mouseCursorAnim.Init();
            mouseCursorAnim.Reset();
            mouseCursorAnim.CurrentAnimation = 1; // jump pack cursor

            buttonDisplay.SetLocID(MenuButtons.Confirm, LocID.mnuConfirm);
            buttonDisplay.SetLocID(MenuButtons.Cancel, LocID.mnuBack);

            // Fixes the order of the seven button prompts, with Confirm and Cancel shown last.
            buttonDisplay.OverrideMenuButtonOrder = new MenuButtons[]{MenuButtons.Back, MenuButtons.MenuActionY, MenuButtons.MenuActionX, MenuButtons.MenuActionLB, MenuButtons.MenuActionRB, MenuButtons.Confirm, MenuButtons.Cancel};


            foreach (PickCtrlWindowItem pickItem in HUB_ITEM_WINDOW_INFO)
            {
                // Each hub pick window entry is loaded again on every Init.
                pickItem.Load();
            }

            foreach (string animPath in ANIMATION_PRELOAD_LIST)
            {
                // Each preload path names an animation set. Its textures are loaded from the
                // folder part of that path, cut just after the last backslash. For example,
                // "2d\\Animations\\Menu\\HUD\\Reticule\\Reticule" yields
                // "2d\\Animations\\Menu\\HUD\\Reticule\\".
                AnimatedObject2dData animData = ContextManager.Singleton.LoadContent<AnimatedObject2dData>(animPath);

                // Entries that failed to load, or that have no animations, are skipped and their
                // textures are not loaded.
                if (animData != null && animData.AnimationList.Count > 0)
                {
                    animData.LoadTextures(animPath.Substring(0, animPath.LastIndexOf('\\') + 1));
                }
            }

            foreach (Func<string> funcPath in STATE_PORTRAITS)
            {
                // Portrait paths come from functions that are evaluated now, so each result
                // reflects the game state at Init time. A null result skips that entry.
                string animatedObj2DPath = funcPath();
                if (animatedObj2DPath == null) continue;

                AnimatedObject2dData animData = ContextManager.Singleton.LoadContent<AnimatedObject2dData>(animatedObj2DPath);

                if (animData != null && animData.AnimationList.Count > 0)
                {
                    animData.LoadTextures(animatedObj2DPath.Substring(0, animatedObj2DPath.LastIndexOf('\\') + 1));
                }
            }
            
            foreach (string texPath in TEXTURE_PRELOAD_LIST)
            {
                // The returned texture is not kept, so the call is made only to load it through
                // the ContextManager.
                ContextManager.Singleton.LoadContent<Texture2D>(texPath);
            }

            // particleSystem is optional and is only initialised and reset when it exists.
            if (particleSystem != null)
            {
                particleSystem.Init();
                particleSystem.Reset();
            }

            // Inited is read before Init runs. This means Reset only happens the first time the
            // starfield is set up, and on later Init calls the starfield keeps its state. The
            // camera and parallax are reset every time.
            bool starfieldIsInited = starfield.Inited;

            starfield.Init();

            if (starfieldIsInited == false)
            {
                starfield.Reset();
            }
            starfieldCamera = Vector3.Zero;
            starfieldParallax = 0.5f;

            // The as casts give null when a name is missing from the menu or the control has
            // another type. Most results are used at once, so the menu asset has to contain each
            // of these controls with the expected type.
            menuMiddleBanner = menu.GetGameObjectByName(MENU_MIDDLE_BANNER) as MenuTextureControl;
            menuBottomBanner = menu.GetGameObjectByName(MENU_BOTTOM_BANNER) as MenuTextureControl;

            menuMiddleBanner.Visible = false;
            menuBottomBanner.Visible = false;

            middleBannerMenuGroup = menu.GetGameObjectByName(MENU_MIDDLE_BANNER_MENU_GROUP) as GroupControl;
            bottomBannerMenuGroup = menu.GetGameObjectByName(MENU_BOTTOM_BANNER_MENU_GROUP) as GroupControl;
            titleMenuGroup = menu.GetGameObjectByName(MENU_TITLE_MENU_GROUP) as GroupControl; 

            leftPortrait = menu.GetGameObjectByName(MENU_LEFT_PORTRAIT) as AnimatedObjectControl;

            bottomBannerMenuGroup.Visible = false;
            middleBannerMenuGroup.Visible = false;
            leftPortrait.Visible = false;

            titleLogo = menu.GetGameObjectByName(MENU_LOGO_TITLE) as AnimatedObjectControl;
            titleBackground = menu.GetGameObjectByName(MENU_LOGO_BG) as AnimatedObjectControl;

            gameCopyright = menu.GetGameObjectByName(MENU_GAME_COPYRIGHT_CONTROL) as MenuTextControl;
            gameVersion = menu.GetGameObjectByName(MENU_GAME_VERSION_CONTROL) as MenuTextControl;
            gameVersionDemoInfo = menu.GetGameObjectByName(MENU_GAME_VERSION_DEMO_INFO_CONTROL) as MenuTextControl;
            pressStartText = menu.GetGameObjectByName(MENU_PRESS_START) as MenuTextControl;

            mainMenu = menu.GetGameObjectByName(MENU_MAIN_SELECTION) as SelectionMenuControl;
            mainMenu.Visible = false;

            saveSelectMenu = menu.GetGameObjectByName(MENU_SAVESLOT_SELECTION) as SelectionMenuControl;
            saveSelectMenu.Visible = false;
            saveJustSelected = false;

            bountyMenu = menu.GetGameObjectByName(MENU_BOUNTY) as GroupControl;
            bountyMenu.Visible = false;
            bountyPick = menu.GetGameObjectByName(MENU_BOUNTY_PICK) as PickControl;
            bountyDesc = menu.GetGameObjectByName(MENU_BOUNTY_DESCRIPTION) as DialogControl;
            bountyReloadLastSelection = true;

            destinationMenu = menu.GetGameObjectByName(MENU_DESTINATION) as GroupControl;
            destinationPick = menu.GetGameObjectByName(MENU_DESTINATION_PICK) as PickControl;
            destinationBuffs = menu.GetGameObjectByName(MENU_DESTINATION_BUFFS) as DestinationBuffsControl;
            destinationBossDescription = menu.GetGameObjectByName(MENU_DESTINATION_BOSS_DESCRIPTION) as DialogControl;
            destinationHeading = menu.GetGameObjectByName(MENU_DESTINATION_HEADING) as MenuTextControl;
            destinationSubHeading = menu.GetGameObjectByName(MENU_DESTINATION_SUBHEADING) as MenuTextControl;
            destinationMenu.Visible = false;

            perkMenu = menu.GetGameObjectByName(MENU_PERK) as GroupControl;
            perkMenu.Visible = false;
            perkPick = menu.GetGameObjectByName(MENU_PERK_PICK) as PickControl;
            // Toggling an entry in the perk picker goes through ValidatePerkEquip.
            perkPick.ValidateToggleCallback = ValidatePerkEquip;

            perkCategories = menu.GetGameObjectByName(MENU_PERK_CATEGORIES) as CategoryTabControl;
            // Links the perk category tabs to the perk picker. Rewards and lore use the same
            // pairing below.
            perkCategories.Picker = perkPick;

            perkActiveControl = menu.GetGameObjectByName(MENU_PERK_ACTIVE_CONTROL) as PerksActiveControl;
            perkDesc = menu.GetGameObjectByName(MENU_PERK_DESC) as DialogControl;
            // Perk screen flags start cleared on every Init.
            perkPickChanged = false;
            perkHelpActive = false;
            perkBoosterMinigameActive = false;

            rewardsMenu = menu.GetGameObjectByName(MENU_REWARDS) as GroupControl;
            rewardsMenu.Visible = false;
            rewardsPick = menu.GetGameObjectByName(MENU_REWARDS_PICK) as PickControl;
            // Toggling an entry in the rewards picker goes through ValidateRewardEquip.
            rewardsPick.ValidateToggleCallback = ValidateRewardEquip;

            rewardsCategories = menu.GetGameObjectByName(MENU_REWARDS_CATEGORIES) as CategoryTabControl;
            rewardsCategories.Picker = rewardsPick;

            rewardsDesc = menu.GetGameObjectByName(MENU_REWARDS_DESC) as DialogControl;
            rewardsChanged = false;

            challengeMenu = menu.GetGameObjectByName(MENU_CHALLENGES) as GroupControl;
            challengeMenu.Visible = false;

            challengePick = menu.GetGameObjectByName(MENU_CHALLENGES_PICK) as PickControl;

            challengeDesc = menu.GetGameObjectByName(MENU_CHALLENGES_DESC) as DialogControl;

            hubGroup = menu.GetGameObjectByName(MENU_HUB) as GroupControl;
            hubPick = menu.GetGameObjectByName(MENU_HUB_PICK) as PickControl;
            hubBigShip = menu.GetGameObjectByName(MENU_HUB_BIG_SHIP) as AnimatedObjectControl;
            hubGroup.Visible = false;
            // The hub flags are reset on every Init, and shouldRefreshHubMenu starts as true.
            shouldRefreshHubMenu = true;
            hubLostFocus = false;
            hubDeletedSavedRun = false;

            mainMenuHeading = menu.GetGameObjectByName(MENU_MAIN_HEADING) as MenuTextControl;
            
            mainMenuHeading.Visible = false;

            // Exactly five main menu entries are built from MENU_NAMES[0] to MENU_NAMES[4], so
            // MENU_NAMES needs at least five entries. The three colors are passed as gold, white
            // and gray.
            for (int i = 0; i < 5; i++)
            {
                TextSelectionItem sel = new TextSelectionItem(MENU_NAMES[i], 1, FlinthookColors.Gold, Color.White, Color.Gray);

                sel.ShadowOffset = DROP_SHADOW_OFFSET;
                mainMenu.Add(sel);
            }
            // Positioning is refreshed once, after all items are added.
            mainMenu.RefreshPositioning();

            // Three save slot items are created with empty text. Each is tagged with the save it
            // stands for: i = 0 maps to Saves[2] and i = 2 maps to Saves[4], so Saves needs at
            // least five entries.
            for (int i = 0; i < 3; i++)
            {
                TextSelectionItem sel = new TextSelectionItem(String.Empty, 1, FlinthookColors.Gold, Color.White, Color.Gray);

                sel.ShadowOffset = DROP_SHADOW_OFFSET;
                sel.Tag = SaveSystemBase.Singleton.Saves[i + 2]; // save 0 is settings, save 1 is PS3Trophy

                saveSelectMenu.Add(sel);
            }
            saveSelectMenu.RefreshPositioning();

            loreMenu = menu.GetGameObjectByName(MENU_LORE) as GroupControl;
            loreMenu.Visible = false;
            loreHeading = menu.GetGameObjectByName(MENU_LORE_HEADING) as MenuTextControl;
            lorePick = menu.GetGameObjectByName(MENU_LORE_PICK) as PickControl;
            loreCategories = menu.GetGameObjectByName(MENU_LORE_CATEGORIES) as CategoryTabControl;

            loreCategories.Picker = lorePick;

           
            loreCompletionText = menu.GetGameObjectByName(MENU_LORE_COMPLETION) as FloatTextControl;
            loreDesc = menu.GetGameObjectByName(MENU_LORE_DESC) as DialogControl;
            

            resultMenu = menu.GetGameObjectByName(MENU_RESULT) as GroupControl;
            resultMenu.Visible = false;
            resultHeading = menu.GetGameObjectByName(MENU_RESULT_HEADING) as MenuTextControl;
            resultExperienceGauge = menu.GetGameObjectByName(MENU_RESULT_EXPERIENCE) as BossHealthBarControl;
            resultExperienceLevelText = menu.GetGameObjectByName(MENU_RESULT_EXPERIENCE_LEVEL) as FloatTextControl;
            resultNextExperience = menu.GetGameObjectByName(MENU_RESULT_NEXT_EXPERIENCE) as MenuTextControl;
            resultExperienceAdded = menu.GetGameObjectByName(MENU_RESULT_EXPERIENCE_ADDED) as FloatTextControl;
            resultTitle = menu.GetGameObjectByName(MENU_RESULT_TITLE) as MenuTextControl;
            resultSubScore = menu.GetGameObjectByName(MENU_RESULT_SUB_SCORE) as MenuTextControl;
            resultSubTime = menu.GetGameObjectByName(MENU_RESULT_SUB_TIME) as MenuTextControl;
            resultChestAnim = menu.GetGameObjectByName(MENU_RESULT_CHEST_ANIM) as AnimatedObjectControl;
            resultStatDialog = menu.GetGameObjectByName(MENU_RESULT_STAT_DIALOG) as DialogControl;
            resultStatTabs = menu.GetGameObjectByName(MENU_RESULT_STAT_TABS) as CategoryTabControl;
            resultsPreviewBanner = menu.GetGameObjectByName(MENU_RESULTS_PREVIEW_BANNER) as MenuTextureControl;
            
            resultsPreviewBanner.Visible = false;
            // The experience sound timer restarts at zero, together with the hidden preview
            // banner.
            experienceSoundTimer = 0f;

            nanoShip.AnimationSetPath = NANO_SHIP_ANIMATION_PATH;
            nanoShip.Init();
            nanoShip.Reset();

            enemyShip.AnimationSetPath = ENEMY_SHIP_ANIMATION_PATH;
            enemyShip.Init();
            enemyShip.Reset();

            getawayExplosion.AnimationSetPath = GETAWAY_EXPLOSION_ANIMATION_PATH;
            getawayExplosion.Init();
            getawayExplosion.Reset();

            getawayGhostExplosion.AnimationSetPath = GHOST_SHIP_DISAPPEAR_FX_PATH;
            getawayGhostExplosion.Init();
            getawayGhostExplosion.Reset();

            // The chained assignment zeroes position, acceleration, speed and max speed in a
            // single statement.
            getawayPlayerDisplacement.Position = getawayPlayerDisplacement.Acceleration = getawayPlayerDisplacement.Speed = getawayPlayerDisplacement.MaxSpeed = Vector3.Zero;

            // Getaway cutscene timers and flags are cleared so that a new getaway starts from the
            // beginning.
            getawayExplodeDelayTimer = 0f;
            getawayShakeTimer = 0f;

            getawayComplete = false;
            getawayCompleteTimer = 0f;

            getawayTakingOff = false;

            mediumShip.AnimationSetPath = MEDIUM_SHIP_ANIMATION_PATH;
            mediumShip.Init();
            mediumShip.Reset();

            gwarlockShip.AnimationSetPath = GWARLOCK_SHIP_ANIMATION_PATH;
            gwarlockShip.Init();
            gwarlockShip.Reset();

            // lighthouseIntroAnim is set up from the same ENEMY_SHIP_ANIMATION_PATH as enemyShip.
            lighthouseIntroAnim.AnimationSetPath = ENEMY_SHIP_ANIMATION_PATH;
            lighthouseIntroAnim.Init();
            lighthouseIntroAnim.Reset();

            // With no wipe direction and all wipe timers at zero, no wipe transition is in
            // progress.
            wipeDirection = PathDirections.None;
            wipeTimer = 0f;
            wipeHold = 0f;
            wipeDuration = 0f;
          
            wipeMaskTexture = contextMgr.LoadContent<Texture2D>("HUD\\Transition\\RoomSwitchWipeShape"); // hardcoding hack
            wipeAnchorIcon.AnimationSetPath = "2d\\Animations\\Menu\\WipeTransition\\Wipetransition";
            wipeAnchorIcon.Init();
            wipeAnchorIcon.Reset();
            wipeAnchorIcon.CurrentAnimation = 0;

            // AlphaMaskTexture starts cleared.
            AlphaMaskTexture = null;


            optionsMenuGroup = menu.GetGameObjectByName(OPTIONS_MENU_GROUP) as GroupControl;
            optionsMenuGroup.Visible = false;
            optionsMenuSelectionControl = menu.GetGameObjectByName(OPTIONS_MENU_SELECTION_CONTROL) as SelectionMenuControl;
            viewControls = menu.GetGameObjectByName(VIEW_CONTROLS) as InlineMenuControl;
            viewControls.Visible = false;

            // The options behaviour receives all five references before its own Init is called.
            optionsMenuBehavior.SelectionControl = optionsMenuSelectionControl;
            optionsMenuBehavior.ButtonDisplay = buttonDisplay;
            optionsMenuBehavior.OptionsGroup = optionsMenuGroup;
            optionsMenuBehavior.ViewControls = viewControls;
            optionsMenuBehavior.Menu = menu;

            optionsMenuBehavior.Init();



            leaderboardMenu = menu.GetGameObjectByName(LEADERBOARD_GROUP) as GroupControl;
            leaderboardCategory = menu.GetGameObjectByName(LEADERBOARD_CATEGORY) as CategoryTabControl;
            leaderboardDisplay = menu.GetGameObjectByName(LEADERBOARD_DISPLAY) as LeaderboardDisplayControl;
            leaderboardBountyName = menu.GetGameObjectByName(LEADERBOARD_BOUNTY_NAME) as MenuTextControl;
            leaderboardBestStats = menu.GetGameObjectByName(LEADERBOARD_BEST_STATS_DIALOG) as DialogControl;
            leaderboardMenu.Visible = false;


            // The confirm popup starts hidden. Its selection gets two items added in order, so
            // index 0 is yes and index 1 is no.
            confirmPopup = menu.GetGameObjectByName(CONFIRM_POPUP) as ColoredBoxControl;
            confirmPopup.Visible = false;
            confirmPopupDialog = menu.GetGameObjectByName(CONFIRM_POPUP_DIALOG) as DialogControl;
            confirmPopupHeader = menu.GetGameObjectByName(CONFIRM_POPUP_HEADER) as MenuTextControl;
            confirmPopupSelection = menu.GetGameObjectByName(CONFIRM_POPUP_SELECTION) as SelectionMenuControl;

            {
                // Yes is aligned CENTER_BOTTOM and No is aligned CENTER. Both are uppercased and
                // have a one pixel downward shadow.
                TextSelectionItem yesItem = new TextSelectionItem(LocID.mnuYes, 1, FlinthookColors.Gold, Color.White, Color.Gray);

                yesItem.ShadowOffset = new Vector2(0.0f, 1.0f);
                yesItem.Alignement = Alignment.CENTER_BOTTOM;
                yesItem.Case = TextCase.Uppercase;
                confirmPopupSelection.Add(yesItem);
            }
            {
                TextSelectionItem noItem = new TextSelectionItem(LocID.mnuNo, 1, FlinthookColors.Gold, Color.White, Color.Gray);
                
                noItem.ShadowOffset = new Vector2(0.0f, 1.0f);
                noItem.Alignement = Alignment.CENTER;
                noItem.Case = TextCase.Uppercase;
                confirmPopupSelection.Add(noItem);
                confirmPopupSelection.MoveSound = (int)SndID.PlaceholderSound_MenuSELECT; // SLIDE PICKUP LEFT RIGHT
                // Positioning is refreshed after both items have been added.
                confirmPopupSelection.RefreshPositioning();
            }


            // The HUD starts with its core group visible. The Title and default branch of the
            // switch below hides it again.
            hud.Init();
            hud.Reset();
            hud.CoreGroupVisible = true;
            hud.BountyOverride = BountyTypes.None;
            hud.ShouldShowBlackMarketCoin = true;
            hud.HideGold = true;

            menuShakeTimer = 0.0f;
            delayNextStateTimer = 0f;
            // delayNextState starts at byte.MaxValue and its timer starts at zero.
            delayNextState = byte.MaxValue;

            // This will exist if we just came back from another level
            PlayerStatus[] statuses = GameInfo.Singleton.PlayerStatuses;

            if (CheatManager.Singleton.GetValue(GameCheats.ForceTitleCutscene) == (byte)TitleCutsceneCheat.DepartureIntro)
            {
                fsm.SetState((byte)(TitleScreenStates.DepartureIntro));
                return;
            }
            else if (CheatManager.Singleton.GetValue(GameCheats.ForceTitleCutscene) == (byte)TitleCutsceneCheat.ArmadaIntro1 ||
                CheatManager.Singleton.GetValue(GameCheats.ForceTitleCutscene) == (byte)TitleCutsceneCheat.ArmadaIntro2 ||
                CheatManager.Singleton.GetValue(GameCheats.ForceTitleCutscene) == (byte)TitleCutsceneCheat.ArmadaIntro3 ||
                CheatManager.Singleton.GetValue(GameCheats.ForceTitleCutscene) == (byte)TitleCutsceneCheat.ArmadaIntro4)
            {
                // All four ArmadaIntro cheat values open the same ArmadaIntro state.
                fsm.SetState((byte)TitleScreenStates.ArmadaIntro);
                return;
            }
            else if (CheatManager.Singleton.GetValue(GameCheats.ForceTitleCutscene) == (byte)TitleCutsceneCheat.LighthouseIntro)
            {
                fsm.SetState((byte)TitleScreenStates.LighthouseIntro);
                return;
            }
            else if (CheatManager.Singleton.GetValue(GameCheats.ForceTitleCutscene) == (byte)TitleCutsceneCheat.Getaway ||
                CheatManager.Singleton.GetValue(GameCheats.ForceTitleCutscene) == (byte)TitleCutsceneCheat.GetawayGhost)
            {
                // Getaway and GetawayGhost both open the Getaway state.
                fsm.SetState((byte)TitleScreenStates.Getaway);
                return;
            }
            else if (CheatManager.Singleton.GetValue(GameCheats.ForceTitleCutscene) == (byte)TitleCutsceneCheat.MidGameGwarlockChaseScene)
            {
                // The chase scene alone and the full mid-game sequence both start on the chase
                // scene.
                fsm.SetState((byte)TitleScreenStates.MidGameGwarlockChaseScene);
                return;
            }
            else if (CheatManager.Singleton.GetValue(GameCheats.ForceTitleCutscene) == (byte)TitleCutsceneCheat.MidGameGwarlockFull)
            {
                fsm.SetState((byte)TitleScreenStates.MidGameGwarlockChaseScene);
                return;
            }

            if (GameInfo.Singleton.Condition != GameInfo.GameCondition.Title) // if not title setup the screens
            {
                gameCopyright.Visible = false;
                gameVersion.Visible = false;
            }

            switch (GameInfo.Singleton.Condition)
            {
                case GameInfo.GameCondition.LevelCompleted:
                {
                    // When the demo bounty has to restart, the condition goes back to Title, the
                    // run restarts, the current bounty type is reset, and the intro plays. break
                    // skips the result and getaway handling.
                    if (GameInfo.Singleton.ShouldRestartDemoBounty())
                    {
                        GameInfo.Singleton.Condition = GameInfo.GameCondition.Title;
                        GameInfo.Singleton.RestartRun();
                        GameInfo.Singleton.ResetBounty(GameInfo.Singleton.BountyType);
                        fsm.SetState((byte)(TitleScreenStates.Intro));
                        break;
                    }

                    Mission m = GameInfo.Singleton.CurrentMission;

                    // m and m.Info are null-checked before the bounty lookup. A bounty mission
                    // goes straight to Results without calling PrepareResults, so
                    // resultTreasureItems is not rebuilt on this path. Any other finished level
                    // plays the getaway.
                    if (m != null && m.Info != null && GameInfo.Singleton.GetBountyForMission(m.Info.Type) != BountyTypes.None)
                    {
                        // We finished a bounty level, the result menu will come up soon
                        ActiveButtons = MenuButtons.None;
                        menu.Focus = null;

                        // The host player's controller drives the screen, and the HUD shows the
                        // status at the index of the host's PlayerID.
                        PlayerInfo player = PlayerManager.Singleton.HostPlayer;
                        this.Controller = player.Controller;
                        hud.Status = GameInfo.Singleton.PlayerStatuses[player.PlayerID];
                        fsm.SetState((byte)(TitleScreenStates.Results));
                    }
                    else
                    {
                        fsm.SetState((byte)(TitleScreenStates.Getaway));
                    }

                } break;

                case GameInfo.GameCondition.GameOver:
                {
                    // With INSTANT_GAMEOVER active, the run resets exactly as in the demo restart
                    // case. Otherwise the results are prepared.
                    if (CheatManager.Singleton.IsActive(CheatManager.Cheats.INSTANT_GAMEOVER))
                    {
                        GameInfo.Singleton.Condition = GameInfo.GameCondition.Title;
                        GameInfo.Singleton.RestartRun();
                        GameInfo.Singleton.ResetBounty(GameInfo.Singleton.BountyType);
                        fsm.SetState((byte)(TitleScreenStates.Intro));
                    }
                    else
                    {
                        PrepareResults();
                    }

                } break;

                case GameInfo.GameCondition.BountyDefeated:
                {

                        // A defeated bounty always goes through PrepareResults.
                        PrepareResults();
                } break;

                case GameInfo.GameCondition.BackToHub:
                {

                    // Returning to the hub uses the same input and HUD setup as a bounty result,
                    // then opens the Hub state.
                    ActiveButtons = MenuButtons.None;
                    menu.Focus = null;

                    PlayerInfo player = PlayerManager.Singleton.HostPlayer;
                    this.Controller = player.Controller;
                    hud.Status = GameInfo.Singleton.PlayerStatuses[player.PlayerID];
                    fsm.SetState((byte)(TitleScreenStates.Hub));

                } break;

                case GameInfo.GameCondition.IntroCutscene:
                    // No state is set here, so the fsm stays in whatever state it already holds.
                    break;

                case GameInfo.GameCondition.Title:
                case GameInfo.GameCondition.InRun:
                default:
                {

                        // Title, InRun and any other condition are all normalised to Title, with
                        // the core HUD hidden before the intro starts.
                        GameInfo.Singleton.Condition = GameInfo.GameCondition.Title;
                        
                        hud.CoreGroupVisible = false;
                        
                        fsm.SetState((byte)(TitleScreenStates.Intro));

                } break;
            }
        }

        /// <summary>
        /// Runs instead of a full setup. It only acts when the condition is Title, by hiding the
        /// core HUD and restarting the intro, and it does nothing for any other condition.
        /// </summary>
        public override void PreloadedInit()
        {
            if (GameInfo.Singleton.Condition == GameInfo.GameCondition.Title)
            {
                hud.CoreGroupVisible = false;
                fsm.SetState((byte)(TitleScreenStates.Intro));
            }
        }

        public override void AddCrossSaveError(ParisNetworkErrorMessage message)
        {
            // Cross save errors are forwarded only when a HUD exists.
            if (hud != null)
            {
                hud.AddCrossSaveErrorMessage(message);
            }
        }

        private bool CanUseLeaderboards
        {
            get 
            { 
                // All three checks must pass. Because && stops at the first false value,
                // CanConnect is only called when leaderboards are implemented and a network
                // connection is reported.
                return LeaderboardManagerBase.Singleton.LeaderboardImplemented &&
                    LeaderboardManagerBase.Singleton.HasNetworkConnection &&
                    NetworkManagerBase.Singleton.CanConnect();
            }
        }

        /// <summary>
        /// Rebuilds the result items from GameInfo results and enters Results. It also points the
        /// screen at the host player's controller and HUD status.
        /// </summary>
        private void PrepareResults()
        {
            PlayerInfo player = PlayerManager.Singleton.HostPlayer;

            this.Controller = player.Controller;
            hud.Status = GameInfo.Singleton.PlayerStatuses[player.PlayerID];

            resultTreasureItems.Clear();

            // The list was just cleared, so this loop adds exactly one new item per treasure
            // display entry.
            while (resultTreasureItems.Count < (GameInfo.Singleton.Results.TreasureDisplayItems.Count))
            {
                ResultTreasureItem newResultItem = new ResultTreasureItem();
                resultTreasureItems.Add(newResultItem);
            }

            // Item i is set up from treasure entry i. The animation set is taken from
            // TREASURE_DISPLAY_ANIMS, indexed by the treasure's animation type, and both the
            // animation and its container start hidden.
            for (int i = 0; i < resultTreasureItems.Count; ++i)
            {
                TreasureDisplayItem treasureInfo = GameInfo.Singleton.Results.TreasureDisplayItems[i];
                ResultTreasureItem resultItem = resultTreasureItems[i];

                AnimatedObject2d anim = resultItem.Anim;
                anim.AnimationSetPath = TreasureDisplayItem.TREASURE_DISPLAY_ANIMS[(int)treasureInfo.TreasureAnimType];
                anim.Init();
                anim.Reset();
                anim.CurrentAnimation = treasureInfo.Animation;
                anim.Visible = false;


                AnimatedObject2d containerAnim = resultItem.ContainerAnim;
                containerAnim.AnimationSetPath = "2d\\Animations\\GameObjects\\Pickups\\Framing\\Framing";
                containerAnim.Init();
                containerAnim.Reset();
                containerAnim.Visible = false;

                resultItem.ContainerType = treasureInfo.ContainerType;// animate container up or containerDown with the anim in between

                // The experience bonus is copied onto each item.
                resultItem.ExperienceBonus = treasureInfo.ExperienceBonus;
            }

            // add first item for credit experience
            if (GameInfo.Singleton.Results.CreditExperienceBonus > 0) // atm only used to display boss score bonus
            {
                // A positive credit bonus adds an extra item at index 0, which shifts the
                // treasures up by one. For example, three treasures plus a credit bonus give four
                // items, with the treasures at indices 1 to 3. A bonus of zero or less adds
                // nothing.
                ResultTreasureItem newResultItem = new ResultTreasureItem();
                resultTreasureItems.Insert(0, newResultItem);

                AnimatedObject2d anim = newResultItem.Anim;
                anim.AnimationSetPath = "2d\\Animations\\Menu\\ResultScreen\\Resultscreen"; // only used for clone setup hack
                anim.Init();
                anim.Reset();
                // The credit item shows animation 2 of the result screen set. Its container stays
                // hidden and its ContainerType is left unset.
                anim.CurrentAnimation = 2;
                anim.Visible = false;

                newResultItem.ContainerAnim.Visible = false;
                newResultItem.ExperienceBonus = GameInfo.Singleton.Results.CreditExperienceBonus;
            }

            // Results is entered only after the item list has been fully built.
            fsm.SetState((byte)(TitleScreenStates.Results));
        }
    }
}
