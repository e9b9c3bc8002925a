/*
 * Shows a perk help overlay loaded from a menu asset and drives it through a three-state machine.
 * Init must run before Reset or Start, since it loads the menu, registers the states and looks up
 * the heading and column controls by name. Start enters Confirm, where the heading slides in, the
 * columns fade in one after another and a confirm input moves to Hide. Hide records in the host
 * player's save that the help was seen, slides and fades everything out, then returns to Idle,
 * which makes Finished true.
 */
using System;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Controller;
using Paris.Engine.Menu.Control;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.System.FSM;
using Paris.System.Input;
using Paris.Game.Menu.Control;
using Paris.Menu;
namespace Paris.Game.HUD
{
    class PerkHelpScreen : ParisObject
    {
        /// <summary>
        /// The three name arrays are indexed together: entry a of each names the group, animation
        /// and dialog of the same column, left to right.
        /// </summary>
        static readonly string[] COLUMN_GROUPS = new string[]{
            "LeftColumnGroup",
			"MiddleColumnGroup",
			"RightColumnGroup"
        };
        static readonly string[] COLUMN_ANIM_CONTROLS = new string[]{
            "LeftColumnAnimation",
			"MiddleColumnAnimation",
			"RightColumnAnimation"
        };
        static readonly string[] COLUMN_DIALOG_CONTROLS = new string[]{
            "LeftColumnDialogControl",
			"MiddleColumnDialogControl",
			"RightColumnDialogControl"
        };
        const string GAME_MENU = "Menu\\Project\\PerkHelpScreen";
        const string MAIN_GROUP = "PerkHelpControl";
        const string HEADING_GROUP = "PerkHelpHeadingGroup";
        const string HEADING_TEXT = "PerkHelpHeading";
        const string SUBHEADING_TEXT = "PerkHelpSubHeading";
        const float SLIDE_IN_DURATION = 0.5f;
        const float SLIDE_IN_POST_WAIT_DURATION = 0.2f;
        const float COLUMN_FADE_IN_DURATION = 0.3f;
        const float COLUMN_FADE_IN_POST_CONTROL_WAIT_DURATION = 0.1f;
        const float COLUMN_FADE_IN_POST_ANIM_WAIT_DURATION = 1.0f;
        const float SLIDE_OUT_DURATION = 0.8f;
        const float COLUMN_FADE_OUT_DURATION = 0.1f;
        const float COLUMN_FADE_OUT_POST_WAIT_DURATION = 0.2f;
        /// <summary>
        /// Sizes the control arrays and every per-column loop, so each name array must hold at
        /// least this many entries.
        /// </summary>
        private const int COLUMN_COUNT = 3;

        enum States
        {
            Idle = 0,
            Confirm = 1,
            Hide = 2
        }

        public bool Visible
        {
            get;
            set;
        }

        /// <summary>
        /// menuActive is set at the start of Confirm and cleared at the start of Idle, so Finished
        /// stays false through the whole show and hide, and is true before the first Start.
        /// </summary>
        public bool Finished { get { return !menuActive; } }
        FSM fsm = new FSM();

        GameMenu menu;

        GroupControl mainGroup;

        GroupControl headingGroup;
        MenuTextControl headingText;
        MenuTextControl subheadingText;
        GroupControl[] columnGroups = new GroupControl[COLUMN_COUNT];
        AnimatedObjectControl[] columnAnimControls = new AnimatedObjectControl[COLUMN_COUNT];
        DialogControl[] columnDialogControls = new DialogControl[COLUMN_COUNT];
        ButtonDisplay buttonDisplay = new ButtonDisplay();

        public PerkHelpScreen()
        {

        }

        bool menuActive;

        /// <summary>
        /// Seconds since the current Confirm or Hide state began; each of those states zeroes it in
        /// its Start step.
        /// </summary>
        float transitionTimer;

        public override void Init()
        {
            base.Init();
            AddStates();
            menu = ContextManager.Singleton.LoadContent<GameMenu>(GAME_MENU);
            menu.Init();
            // A direct cast throws if a name resolves to a control of another type.
            mainGroup = (GroupControl)menu.GetGameObjectByName(MAIN_GROUP);
            headingGroup = (GroupControl)menu.GetGameObjectByName(HEADING_GROUP);
            headingText = (MenuTextControl)menu.GetGameObjectByName(HEADING_TEXT);
            subheadingText = (MenuTextControl)menu.GetGameObjectByName(SUBHEADING_TEXT);
            for (int a = 0; a < COLUMN_COUNT; a++)
            {
                columnGroups[a] = (GroupControl)menu.GetGameObjectByName(COLUMN_GROUPS[a]);
                columnAnimControls[a] = (AnimatedObjectControl)menu.GetGameObjectByName(COLUMN_ANIM_CONTROLS[a]);
                columnDialogControls[a] = (DialogControl)menu.GetGameObjectByName(COLUMN_DIALOG_CONTROLS[a]);
            }
        }

        public void AddStates()
        {
            // States are added in the order Idle, Confirm, Hide, matching the numeric values of
            // States passed as bytes to SetState and ChangeState.
            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateConfirm));
            fsm.AddState(new FSM.State(StateHide));
        }

        public override void Reset()
        {
            base.Reset();
            menu.Reset();
            Prepare();
            fsm.SetState((byte)States.Idle);
        }

        private void Prepare()
        {
            // Prepare leaves the screen hidden with the main group enabled and every column at
            // zero opacity, so the Confirm fade starts from blank; Start calls it too, which
            // re-enables the main group that Idle hides.
            menu.Focus = null;
            Visible = false;
            mainGroup.Visible = true;
            buttonDisplay.ActiveButtons = MenuButtons.None;
            for (int i = 0; i < COLUMN_COUNT; i++)
            {
                if (columnDialogControls[i] != null)
                    columnDialogControls[i].Reset();
            }
            for (int a = 0; a < COLUMN_COUNT; a++)
            {
                SetRecursiveOpacity(columnGroups[a], 0.0f);
            }
        }

        public void Start()
        {
            Prepare();
            fsm.ChangeState((byte)States.Confirm);
        }

        public void SetController(BaseController controller)
        {
            menu.Ctrl = controller;
            // With a null controller the button type keeps its previous value, and Confirm reads
            // no input at all until a controller is set.
            if (controller != null)
                buttonDisplay.ButtonType = controller.GetButtonType();
        }

        /// <summary>
        /// Applies one alpha to a control and all its non-null descendants: animated controls get
        /// white with that alpha, replacing any earlier tint, while text and dialog controls keep
        /// their RGB and change only the alpha of text and drop shadow. An opacity of 0.5 gives
        /// alpha (int)127.5 = 127.
        /// </summary>
        public void SetRecursiveOpacity(GameObject2d obj, float opacity)
        {
            if (obj is AnimatedObjectControl)
            {
                AnimatedObjectControl asAnim = (AnimatedObjectControl)obj;
                asAnim.Animator.AnimColor = new Color(255, 255, 255, (int)(opacity * 255.0f));
            }
            else if (obj is MenuTextControl)
            {
                MenuTextControl asText = (MenuTextControl)obj;
                Color col = asText.TextColor;
                asText.TextColor = new Color(col.R, col.G, col.B, (int)(opacity * 255.0f));
                Color dropCol = asText.DropShadowColor;
                asText.DropShadowColor = new Color(dropCol.R, dropCol.G, dropCol.B, (int)(opacity * 255.0f));
            }
            else if (obj is DialogControl)
            {
                DialogControl asText = (DialogControl)obj;
                Color col = asText.TextColor;
                asText.TextColor = new Color(col.R, col.G, col.B, (int)(opacity * 255.0f));
                Color dropCol = asText.DropShadowColor;
                asText.DropShadowColor = new Color(dropCol.R, dropCol.G, dropCol.B, (int)(opacity * 255.0f));
            }
            foreach (GameObject2d child in obj.Children)
            {
                if (child == null)
                    continue;
                SetRecursiveOpacity(child, opacity);
            }
        }

        public void ApplySineEaseOutPath(GameObject2d obj, Vector2 start, Vector2 end,  float timer, float duration)
        {
            // Sine ease-out moves fast at first and settles at the end: halfway through the
            // duration the object has covered about 71% of the path, and past the duration it
            // stays at end.
            float easeRatio = ParisMath.Clamp(timer / duration, 0.0f, 1.0f);
            easeRatio = (float)(Math.Sin(easeRatio * Math.PI / 2));

            obj.Position2D = (end - start) * easeRatio + start;
        }

        public void Tick(float deltaTime)
        {
            // The state machine runs even while hidden so the timed transitions keep advancing;
            // the menu and button bar tick only while Visible.
            fsm.Tick(deltaTime);
            if (Visible)
            {
                menu.Tick(deltaTime);
                buttonDisplay.Tick(deltaTime);
            }
        }

        public void Render()
        {
            if (Visible)
            {
                menu.Render();
                buttonDisplay.Render();
            }
        }

        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    menuActive = false;
                    mainGroup.Visible = false;
                    Visible = false;
                    break;
                case FSM.StateStep.Tick:
                case FSM.StateStep.Render:
                case FSM.StateStep.Stop:
                    break;
            }
        }
        public void StateConfirm(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    menu.Focus = null;
                    Visible = true;
                    menuActive = true;
                    transitionTimer = 0.0f;
                    for (int a = 0; a < COLUMN_COUNT; a++)
                    {
                        // Each column animation is replayed, paused and parked on its last frame,
                        // so the columns fade in showing the finished pose.
                        columnAnimControls[a].Animator.Replay();
                        columnAnimControls[a].Animator.PlaySpeed = 0.0f;
                        columnAnimControls[a].Animator.CurrentFrameID = columnAnimControls[a].Animator.CurrentAnimationFrameCount - 1;
                    }
                    break;

                case FSM.StateStep.Tick:
                    transitionTimer += deltaTime;
                    // The heading eases from a third of the screen height above its rest position
                    // down to zero.
                    ApplySineEaseOutPath(headingGroup, -Constants.GAME_SCREENSIZE * Vector2.UnitY / 3.0f,
                        Vector2.Zero, transitionTimer,
                        SLIDE_IN_DURATION);

					for (int a = 0; a < COLUMN_COUNT; a++)
					{
						// fadeWait is 0.2, 0.5 and 0.8 seconds for columns 0 to 2; with the extra
						// 0.2 post-slide wait, column 0 fades in from 0.4 to 0.7 s, column 1 from
						// 0.7 to 1.0 s and column 2 from 1.0 to 1.3 s.
						float fadeWait = SLIDE_IN_DURATION + (a - 1) * COLUMN_FADE_IN_DURATION;
						float fadeRatio = ParisMath.Clamp((transitionTimer - SLIDE_IN_POST_WAIT_DURATION - fadeWait) / COLUMN_FADE_IN_DURATION, 0.0f, 1.0f);
						SetRecursiveOpacity(columnGroups[a], fadeRatio);
					}

					// From 2.6 s each paused column animation restarts from its first frame at
					// normal speed; the PlaySpeed test lets this happen only once per show.
					if (transitionTimer >= (SLIDE_IN_DURATION + SLIDE_IN_POST_WAIT_DURATION + COLUMN_FADE_IN_DURATION * (float)COLUMN_COUNT + COLUMN_FADE_IN_POST_ANIM_WAIT_DURATION))
                    {
                        for (int a = 0; a < COLUMN_COUNT; a++)
                        {
                            if (columnAnimControls[a].Animator.PlaySpeed == 0.0f)
                            {
                                columnAnimControls[a].Animator.Replay();
                                columnAnimControls[a].Animator.PlaySpeed = 1.0f;
                            }
                        }
                    }

                    // From 1.7 s, after all columns have faded in, the Confirm button shows and
                    // input is read each tick; controller accept, a raw mouse left release or a
                    // click on the on-screen Confirm button all lead to Hide.
                    if (transitionTimer >= (SLIDE_IN_DURATION + SLIDE_IN_POST_WAIT_DURATION + COLUMN_FADE_IN_DURATION * (float)COLUMN_COUNT +
                        COLUMN_FADE_IN_POST_CONTROL_WAIT_DURATION))
                    {
                        buttonDisplay.ActiveButtons = MenuButtons.Confirm;
                        if (menu.Ctrl != null)
                        {
                            if (menu.Ctrl.Accept() ||
                            (menu.Ctrl.GetControllerType() == ParisInputType.MouseRaw && InputManager.Singleton.IsMouseLeftJustReleased())
                            || (buttonDisplay.JustClickedButton == MenuButtons.Confirm))
                            {
                                AudioManager.Singleton.PlaySound((int)Data.SndID.PlaceholderSound_MenuBACK, -1);
                                fsm.ChangeState((byte)States.Hide);
                            }
                        }
                    }
                    break;
            }
        }
        public void StateHide(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Start:
                    buttonDisplay.ActiveButtons = MenuButtons.None;
                    transitionTimer = 0.0f;
                    // The viewed flag is set and a save requested only the first time; a null save
                    // skips this step.
                    SaveGame save = (SaveGame)PlayerManager.Singleton.HostPlayer.Save;
                    if (save != null)
                    {
                        if (!save.PerkHelpViewed)
                        {
                            save.PerkHelpViewed = true;
                            save.RequestSave = true;
                        }
                    }
                    break;

                case FSM.StateStep.Tick:
                    transitionTimer += deltaTime;
                    ApplySineEaseOutPath(headingGroup, Vector2.Zero, -Constants.GAME_SCREENSIZE * Vector2.UnitY / 3.0f, transitionTimer,
                        SLIDE_OUT_DURATION);

                    for (int a = 0; a < COLUMN_COUNT; a++)
                    {
                        // fadeWait works out to 0.1, 0 and -0.1 s for columns 0 to 2, and the fade
                        // divides by the 0.3 s fade-in length: the right column starts at about
                        // two-thirds opacity and is gone at 0.2 s, the middle one at 0.3 s and the
                        // left one at 0.4 s.
                        float fadeWait = (COLUMN_COUNT - 1 - a - 1) * COLUMN_FADE_OUT_DURATION;
                        float fadeRatio = 1.0f - ParisMath.Clamp((transitionTimer - fadeWait) / COLUMN_FADE_IN_DURATION, 0.0f, 1.0f);
                        SetRecursiveOpacity(columnGroups[a], fadeRatio);
                    }

                    // The state lasts the longer of the slide-out and slide-in durations, 0.8 s,
                    // by which time every column is already transparent and the heading has left.
                    if (transitionTimer >= Math.Max(SLIDE_OUT_DURATION, SLIDE_IN_DURATION))
                        fsm.ChangeState((byte)States.Idle);

                    break;
            }

        }
    }
}
