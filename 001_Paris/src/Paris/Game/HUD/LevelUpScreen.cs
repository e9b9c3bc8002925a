/*
 * Shows a full-screen notice for one of several events: a level up, a black-market restock,
 * first-time black-market help, a black-market or challenges lockout, or a network error. Init
 * loads the menu layout and looks up its named controls. Each Start method calls Prepare, chooses
 * which controls are visible and what text they show, records the screen type and switches the
 * state machine to Confirm. Confirm slides the heading and content groups in, then waits for an
 * accept input; Hide slides them out and returns to Idle, which clears the flag behind Finished.
 * The owner drives it by calling SetController, then Tick and Render each frame.
 */
using System;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Controller;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Menu.Control;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Engine.System.Networking;
using Paris.System.Input;
using Paris.Game;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.Game.Menu.Control;
using Paris.Menu;
using Paris.System.FSM;

namespace Paris.Game.HUD {
    internal class LevelUpScreen : ParisObject {
        /// <summary>
        /// Stored when a Start method runs and exposed through CurrentScreen. Hide resets it to
        /// LevelUp after the slide-out, so a finished screen reads as LevelUp.
        /// </summary>
        public enum ScreenType {
            LevelUp,
            BlackMarketRestockedLevelUp,
            BlackMarketRestockedBountyDefeated,
            BlackMarketHelp,
            BlackMarketLockedOut,
            ChallengesLockedOut,
            NetworkError
        }

        private const string GAME_MENU = "Menu\\Project\\LevelUpScreen";

        private const string MAIN_GROUP = "LevelUpGroup";

        private const string LEVEL_UP_ICON = "LevelUpIcon";

        private const string BLACK_MARKET_ICON = "LevelUpBlackMarketIcon";

        private const string HEADING_GROUP = "LevelUpHeadingGroup";

        private const string HEADING = "LevelUpHeading";

        private const string SUBHEADING = "LevelUpSubheading";

        private const string CONTENT_GROUP = "LevelUpContentGroup";

        private const string BOOSTER_GROUP = "LevelUpBoosterGroup";

        private const string BOOSTER_ICON = "LevelUpBoosterIcon";

        private const string LEVEL_UP_LONG_MESSAGE = "LevelUpLongMessage";

        private const string ERROR_ICON = "ErrorIcon";

        private const float SLIDE_IN_DURATION = 0.2f;

        private const float SLIDE_OUT_DURATION = 0.2f;

        /// <summary>
        /// Cast to byte for the FSM calls. AddStates registers the handlers in this same order:
        /// Idle, Confirm, Hide.
        /// </summary>
        private enum States {
            Idle,
            Confirm,
            Hide
        }

        private GameMenu menu;

        private GroupControl mainGroup;

        private GroupControl headingGroup;

        private FloatTextControl heading;

        private MenuTextControl subheading;

        private AnimatedObjectControl levelUpIcon;

        private AnimatedObjectControl blackMarketIcon;

        private GroupControl contentGroup;

        private GroupControl boosterGroup;

        private AnimatedObjectControl boosterIcon;

        private DialogControl levelUpLongMessage;

        private AnimatedObjectControl errorIcon;

        private ButtonDisplay buttonDisplay = new ButtonDisplay();

        private HUD.LevelUpScreen.ScreenType screenType;

        private FSM fsm = new FSM();

        /// <summary>
        /// Extra seconds after the 0.2 s slide-in before input is accepted. Prepare sets it to 0,
        /// and of the Start methods only StartBlackMarketFirstTime raises it, to 0.3.
        /// </summary>
        private float confirmDelayDuration;

        /// <summary>
        /// Gates both menu ticking and rendering. Prepare clears it, entering Confirm sets it, and
        /// entering Idle clears it again.
        /// </summary>
        public bool Visible { get; set; }

        private bool menuActive { get; set; }

        private float slideTimer{ get; set; }

        /// <summary>
        /// menuActive becomes true on entering Confirm and false on entering Idle. Finished
        /// therefore stays false through the whole slide-out, and only turns true once the screen
        /// is fully hidden.
        /// </summary>
        public bool Finished {
            get { return !menuActive; }
        }

        public HUD.LevelUpScreen.ScreenType CurrentScreen {
            get { return screenType; }
        }

        /// <summary>
        /// Registers the states before loading the menu. Every control is fetched by name and cast,
        /// so a layout object of the wrong type fails here with an invalid cast. Reset and the
        /// Start methods dereference these fields, so this must run first.
        /// </summary>
        public override void Init ()
        {
            base.Init ();
            AddStates ();
            menu = ContextManager.Singleton.LoadContent<GameMenu> (GAME_MENU);
            menu.Init ();
            mainGroup = (GroupControl)menu.GetGameObjectByName (MAIN_GROUP);
            levelUpIcon = (AnimatedObjectControl)menu.GetGameObjectByName (LEVEL_UP_ICON);
            blackMarketIcon = (AnimatedObjectControl)menu.GetGameObjectByName (BLACK_MARKET_ICON);
            headingGroup = (GroupControl)menu.GetGameObjectByName (HEADING_GROUP);
            heading = (FloatTextControl)menu.GetGameObjectByName (HEADING);
            subheading = (MenuTextControl)menu.GetGameObjectByName (SUBHEADING);
            contentGroup = (GroupControl)menu.GetGameObjectByName (CONTENT_GROUP);
            boosterGroup = (GroupControl)menu.GetGameObjectByName (BOOSTER_GROUP);
            boosterIcon = (AnimatedObjectControl)menu.GetGameObjectByName (BOOSTER_ICON);
            levelUpLongMessage = (DialogControl)menu.GetGameObjectByName (LEVEL_UP_LONG_MESSAGE);
            errorIcon = (AnimatedObjectControl)menu.GetGameObjectByName (ERROR_ICON);
        }

        public override void Reset ()
        {
            base.Reset ();
            menu.Reset ();
            Prepare ();
            fsm.SetState ((byte)States.Idle);
        }

        public override void Uninit ()
        {
            base.Uninit ();
            if (fsm != null) {
                fsm.Uninit ();
            }
            if (menu != null) {
                menu.Uninit ();
            }
        }

        public void AddStates ()
        {
            fsm.AddState (new FSM.State (StateIdle));
            fsm.AddState (new FSM.State (StateConfirm));
            fsm.AddState (new FSM.State (StateHide));
        }

        /// <summary>
        /// Puts the screen into a neutral hidden state shared by Reset and every Start method.
        /// Visible stays false until Confirm's Enter step. mainGroup is re-shown because Idle hides
        /// it. No button is active until the slide-in ends. Any extra confirm delay left from a
        /// previous screen is dropped.
        /// </summary>
        private void Prepare ()
        {
            menu.Focus = null;
            Visible = false;
            mainGroup.Visible = true;
            buttonDisplay.ActiveButtons = MenuButtons.None;
            confirmDelayDuration = 0;
        }

        /// <summary>
        /// For a level up, the heading shows the numeric level, and the booster icon and subheading
        /// are shown.
        /// </summary>
        public void StartLevelUp (int experienceLevel)
        {
            Prepare ();
            heading.Value = experienceLevel;
            subheading.Text = LocID.levelUpUnlockMessage;
            subheading.Visible = true;
            levelUpIcon.Visible = true;
            boosterGroup.Visible = true;
            blackMarketIcon.Visible = false;
            levelUpLongMessage.Visible = false;
            errorIcon.Visible = false;
            // Every fifth level plays booster animation 1, and other levels play 0. For example,
            // level 10 gives 10 % 5 == 0, so 1; level 7 gives 2, so 0. Level 0 also selects 1.
            boosterIcon.Animator.CurrentAnimation = ((experienceLevel % 5 != 0) ? 0 : 1);
            screenType = HUD.LevelUpScreen.ScreenType.LevelUp;
            fsm.ChangeState ((byte)States.Confirm);
        }

        public void StartBlackMarketRestockedLevelUp (int experienceLevel)
        {
            Prepare ();
            heading.Value = experienceLevel;
            subheading.Text = LocID.blackMarketRestockedSubHeading;
            subheading.Visible = true;
            levelUpIcon.Visible = false;
            boosterGroup.Visible = false;
            blackMarketIcon.Visible = true;
            levelUpLongMessage.Visible = true;
            levelUpLongMessage.Text = LocID.blackMarketRestockedLevelUpMessage;
            errorIcon.Visible = false;
            screenType = HUD.LevelUpScreen.ScreenType.BlackMarketRestockedLevelUp;
            fsm.ChangeState ((byte)States.Confirm);
        }

        public void StartBlackMarketRestockedBountyDefeated (BountyTypes bounty)
        {
            Prepare ();
            // Non-level screens put a localized string into the heading instead of a number.
            heading.StringValue = LocManager.Singleton.GetString ((int)LocID.blackMarketRestockedDefeatedBountyHeading);
            subheading.Text = LocID.blackMarketRestockedSubHeading;
            subheading.Visible = true;
            levelUpIcon.Visible = false;
            boosterGroup.Visible = false;
            blackMarketIcon.Visible = true;
            levelUpLongMessage.Visible = true;
            errorIcon.Visible = false;
            levelUpLongMessage.Text = LocID.blackMarketRestockedDefeatedBountyMessage;
            screenType = HUD.LevelUpScreen.ScreenType.BlackMarketRestockedBountyDefeated;
            fsm.ChangeState ((byte)States.Confirm);
        }

        public void StartBlackMarketFirstTime ()
        {
            Prepare ();
            heading.StringValue = LocManager.Singleton.GetString ((int)LocID.blackMarketFirstTimeHeading);
            subheading.Text = LocID.Count;
            // This screen and the lockout and error screens hide the subheading, so its text is
            // not displayed.
            subheading.Visible = false;
            levelUpIcon.Visible = false;
            boosterGroup.Visible = false;
            blackMarketIcon.Visible = true;
            levelUpLongMessage.Visible = true;
            errorIcon.Visible = false;
            levelUpLongMessage.Text = LocID.blackMarketFirstTimeMessage;
            screenType = HUD.LevelUpScreen.ScreenType.BlackMarketHelp;
            confirmDelayDuration = 0.3f;
            fsm.ChangeState ((byte)States.Confirm);
        }

        public void StartBlackMarketLockedOut ()
        {
            Prepare ();
            heading.StringValue = LocManager.Singleton.GetString ((int)LocID.blackMarketLockedOutHeading);
            subheading.Text = LocID.Count;
            subheading.Visible = false;
            levelUpIcon.Visible = false;
            boosterGroup.Visible = false;
            blackMarketIcon.Visible = true;
            levelUpLongMessage.Visible = true;
            errorIcon.Visible = false;
            levelUpLongMessage.Text = LocID.blackMarketLockedOutMessage;
            screenType = HUD.LevelUpScreen.ScreenType.BlackMarketLockedOut;
            fsm.ChangeState ((byte)States.Confirm);
        }

        /// <summary>
        /// Shows the error icon with a message chosen from the network error. AgeRestricted and
        /// NotLoggedIn get their own texts, and any other value keeps the generic
        /// challenges-lockout message.
        /// </summary>
        public void StartChallengesLockedOut (ParisNetworkErrorMessage message)
        {
            Prepare ();
            heading.StringValue = LocManager.Singleton.GetString ((int)LocID.challengesLockedOutHeading);
            subheading.Text = LocID.Count;
            subheading.Visible = false;
            levelUpIcon.Visible = false;
            boosterGroup.Visible = false;
            blackMarketIcon.Visible = false;
            levelUpLongMessage.Visible = true;
            errorIcon.Visible = true;
            LocID locID = LocID.challengesLockedOutMessage;
            switch (message) {
            case ParisNetworkErrorMessage.AgeRestricted:
                locID = LocID.netErrAgeRestriction;
                break;
            case ParisNetworkErrorMessage.NotLoggedIn:
                locID = LocID.netErrSignInPSN;
                break;
            }
            levelUpLongMessage.Text = locID;
            screenType = HUD.LevelUpScreen.ScreenType.ChallengesLockedOut;
            fsm.ChangeState ((byte)States.Confirm);
        }

        /// <summary>
        /// Same mapping as StartChallengesLockedOut, except that NotLoggedIn selects the
        /// just-signed-out text. Other values fall back to the challenges-lockout message.
        /// </summary>
        public void StartNetworkError (ParisNetworkErrorMessage message)
        {
            Prepare ();
            heading.StringValue = LocManager.Singleton.GetString ((int)LocID.mnuNetworkError);
            subheading.Text = LocID.Count;
            subheading.Visible = false;
            levelUpIcon.Visible = false;
            boosterGroup.Visible = false;
            blackMarketIcon.Visible = false;
            levelUpLongMessage.Visible = true;
            errorIcon.Visible = true;
            LocID locID = LocID.challengesLockedOutMessage;
            switch (message) {
            case ParisNetworkErrorMessage.AgeRestricted:
                locID = LocID.netErrAgeRestriction;
                break;
            case ParisNetworkErrorMessage.NotLoggedIn:
                locID = LocID.netErrJustSignedOut;
                break;
            }
            levelUpLongMessage.Text = locID;
            screenType = HUD.LevelUpScreen.ScreenType.NetworkError;
            fsm.ChangeState ((byte)States.Confirm);
        }

        /// <summary>
        /// A null controller leaves the button prompt type unchanged. Confirm also checks menu.Ctrl
        /// for null before reading any input, so with no controller the screen stays in Confirm,
        /// even on an on-screen button click.
        /// </summary>
        public void SetController (BaseController controller)
        {
            menu.Ctrl = controller;
            if (controller != null) {
                buttonDisplay.ButtonType = controller.GetButtonType ();
            }
        }

        /// <summary>
        /// A sine ease-out: progress is clamped to 0..1 and then mapped
        /// through sin(t·π/2). At half the duration the object is sin(π/4) ≈ 0.71 of the way from
        /// start to end.
        /// </summary>
        public void ApplySineEaseOutPath (GameObject2d obj, Vector2 start, Vector2 end, float timer, float duration)
        {
            // A timer past the duration clamps to 1, so once the slide ends the object is held at
            // its end point on later frames.
            float progress = ParisMath.Clamp (timer / duration, 0f, 1f);
            progress = (float)Math.Sin (progress * Math.PI / 2.0);
            obj.Position2D = (end - start) * progress + start;
        }

        /// <summary>
        /// The state machine ticks even while hidden, so transitions and slide timing still
        /// advance. The menu and button prompt only tick while Visible.
        /// </summary>
        public void Tick (float deltaTime)
        {
            fsm.Tick (deltaTime);
            if (Visible) {
                menu.Tick (deltaTime);
                buttonDisplay.Tick (deltaTime);
            }
        }

        public void Render ()
        {
            if (Visible) {
                menu.Render ();
                buttonDisplay.Render ();
            }
        }

        public void StateIdle (FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep) {
            case FSM.StateStep.Enter:
                menuActive = false;
                mainGroup.Visible = false;
                Visible = false;
                break;
            case FSM.StateStep.Tick:
            case FSM.StateStep.Exit:
                break;
            }
        }

        /// <summary>
        /// The Enter step restarts the slide timer and makes the screen visible and active.
        /// </summary>
        public void StateConfirm (FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep) {
            case FSM.StateStep.Enter:
                menu.Focus = null;
                Visible = true;
                menuActive = true;
                slideTimer = 0f;
                AudioManager.Singleton.PlaySound ((int)SndID.PlaceholderSound_MenuVALID);
                break;
            case FSM.StateStep.Tick:
                // Heading slides down from one screen height above, and content slides up from one
                // screen height below; both end at the origin. Positions are applied before the
                // timer advances, so the first frame draws them exactly at their start points.
                ApplySineEaseOutPath (headingGroup, -Constants.GAME_SCREENSIZE * Vector2.UnitY, Vector2.Zero, slideTimer, 0.2f);
                ApplySineEaseOutPath (contentGroup, Constants.GAME_SCREENSIZE * Vector2.UnitY, Vector2.Zero, slideTimer, 0.2f);
                slideTimer += deltaTime;
                // The threshold is the slide time plus the extra delay: 0.2 s normally, 0.5 s for
                // the first-time help screen.
                if (slideTimer >= (0.2f + confirmDelayDuration)) {
                    buttonDisplay.ActiveButtons = MenuButtons.Confirm;
                    // Three inputs confirm: the controller's accept, a left mouse release when the
                    // controller is a mouse, or a click on the on-screen confirm button.
                    if (menu.Ctrl != null && (menu.Ctrl.Accept () || (menu.Ctrl.GetControllerType () == ParisInputType.MOUSE && InputManager.Singleton.IsMouseLeftJustReleased ()) || buttonDisplay.JustClickedButton == MenuButtons.Confirm)) {
                        AudioManager.Singleton.PlaySound ((int)SndID.PlaceholderSound_MenuSELECT);
                        fsm.ChangeState ((byte)States.Hide);
                    }
                }
                break;
            case FSM.StateStep.Exit:
                break;
            }
        }

        /// <summary>
        /// Reverses the Confirm slide. After it, the screen returns to Idle and reports Finished.
        /// </summary>
        public void StateHide (FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep) {
            case FSM.StateStep.Enter:
                slideTimer = 0f;
                buttonDisplay.ActiveButtons = MenuButtons.None;
                slideTimer = 0f;
                AudioManager.Singleton.PlaySound ((int)SndID.PlaceholderSound_MenuVALID);
                {
                    // The host player's save is cast to SaveGame. A null save skips the flag
                    // update.
                    SaveGame saveGame = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                    switch (screenType) {
                    case ScreenType.BlackMarketHelp:
                        // The help-viewed flag is set, and a save requested, only the first time.
                        // Later dismissals leave the save untouched.
                        if (saveGame != null && !saveGame.BlackMarketHelpViewed) {
                            saveGame.BlackMarketHelpViewed = true;
                            saveGame.RequestSave = true;
                        }
                        break;
                    }
                }
                break;
            case FSM.StateStep.Tick:
                ApplySineEaseOutPath (headingGroup, Vector2.Zero, -Constants.GAME_SCREENSIZE * Vector2.UnitY, slideTimer, 0.2f);
                ApplySineEaseOutPath (contentGroup, Vector2.Zero, Constants.GAME_SCREENSIZE * Vector2.UnitY, slideTimer, 0.2f);
                slideTimer += deltaTime;
                // Uses a strict > here, while Confirm uses >=. The screen type is reset before
                // Idle is entered.
                if (slideTimer > 0.2f) {
                    screenType = HUD.LevelUpScreen.ScreenType.LevelUp;
                    fsm.ChangeState ((byte)States.Idle);
                }
                break;
            case FSM.StateStep.Exit:
                break;
            }
        }
    }
}
