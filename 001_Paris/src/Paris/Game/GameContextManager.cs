/*
 * Extends the engine context manager with the game's loading screens and a controller-disconnect
 * popup. Init gathers every LocID whose name starts with "loadingScreenTip" and shuffles them. It
 * also sets up the wipe animation, space background and popup. SetLoadingCutscene chooses what
 * RenderLoading draws and resets the timers. Tick accumulates timeAlive while a fade is shown, and
 * both TickCutsceneFinished and the save warning fade read it. While the popup is visible, only
 * the popup is ticked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris;
using Paris.Game.Data;
using Paris.Engine.Context;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.System.Localisation;
using Paris.Engine.System;
using Paris.Engine.Messaging;
using Paris.Engine.Graphics;
using Paris.System.Input;
using Paris.Engine;
using Paris.Game.HUD;
using Paris.Engine.System.Helper;

namespace Paris.Game
{
    public class GameContextManager : ContextManager
    {
        private const string SPACE_BG_PATH = @"Menu\Menus_SpaceBG";

        List<LocID> loadingTips = new List<LocID>();
        /// <summary>
        /// Position in the shuffled tips. It starts at -1 so the first Standard cutscene shows
        /// entry 0.
        /// </summary>
        int loadingTipIndex;
        string[] tipLines;
        GameLoadingCutscene currentCutsceneType;
        /// <summary>
        /// Time spent with the loading screen shown. timeFinished counts on from there once the
        /// save warning's minimum time is reached.
        /// </summary>
        float timeAlive;
        float timeFinished;
        Texture2D spaceBackground;

        string saveWarningHeading;
        List<string> saveWarningTextLines;

        ControllerDisconnectedPopup controllerDisconnectedPopup;

        public GameContextManager(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
        }

        public override void Init()
        {
            base.Init();

            loadingTips.Clear();
            foreach (string tip in Enum.GetNames(typeof(LocID)))
            {
                if (tip.StartsWith("loadingScreenTip"))
                    loadingTips.Add((LocID)Enum.Parse(typeof(LocID), tip));
            }
            loadingTips.Shuffle(ParisMath.GetDefaultRandomStream());
            loadingTipIndex = -1;

            loadingAnimation.AnimationSetPath = @"2d\Animations\Menu\WipeTransition\Wipetransition";
            spaceBackground = ContextManager.Singleton.LoadContent<Texture2D>(SPACE_BG_PATH);
            
            controllerDisconnectedPopup = new ControllerDisconnectedPopup();
            controllerDisconnectedPopup.Init();

            // Called last because it uses loadingAnimation and the tip list set up above.
            SetLoadingCutscene(GameLoadingCutscene.None);
        }

        public void OnControllerDisconnected()
        {
            controllerDisconnectedPopup.IsVisible = true;
        }

        /// <summary>
        /// Resets timers and the wipe animation for any value. Values not handled below keep their
        /// other state unchanged.
        /// </summary>
        public void SetLoadingCutscene(GameLoadingCutscene value)
        {
            currentCutsceneType = value;
            timeAlive = 0;
            timeFinished = 0;
            loadingAnimation.Reset();
            shouldRenderLoading = true;

            switch (value)
            {
                default:
                    return;
                case GameLoadingCutscene.None:
                    loadingAnimation.Visible = false;
                    return;
                case GameLoadingCutscene.Standard:
                    loadingAnimation.Visible = true;
                    // Each tip is shown once per cycle, and the list is reshuffled when exhausted.
                    // At least one tip is needed; with none, the lookup throws.
                    loadingTipIndex++;
                    if (loadingTipIndex >= loadingTips.Count)
                    {
                        loadingTips.Shuffle(ParisMath.GetDefaultRandomStream());
                        loadingTipIndex = 0;
                    }
                    tipLines = LocManager.Singleton.GetString((int)loadingTips[loadingTipIndex]).Split('\n');
                    return;
                case GameLoadingCutscene.NoTip:
                    loadingAnimation.Visible = true;
                    return;
                case GameLoadingCutscene.SaveWarning:
                    loadingAnimation.Visible = false;
                    saveWarningHeading = LocManager.Singleton.GetString((int)LocID.mnuWarning);
                    // The list is reused between calls and filled by WrapString at width 290 using
                    // font 1.
                    saveWarningTextLines = (saveWarningTextLines != null ? saveWarningTextLines : new List<string>());
                    Renderer.Singleton.WrapString(1, LocManager.Singleton.GetString((int)LocID.tipSaveUp), 0, 290, saveWarningTextLines);
                    break;
            }
        }

        public override void Tick(float deltaTime)
        {
            // Returning before base.Tick stalls fades and loading progress until the popup is
            // dismissed.
            if (controllerDisconnectedPopup.IsVisible)
            {
                controllerDisconnectedPopup.Tick();
                return;
            }

            base.Tick(deltaTime);

            if (shouldRenderLoading)
            {
                if (Fadestate == FadeState.Shown || Fadestate == FadeState.ShowingFull)
                {
                    timeAlive += deltaTime;
                }
            }
        }

        public override bool TickCutsceneFinished(float deltaTime)
        {
            switch (currentCutsceneType)
            {
                case GameLoadingCutscene.SaveWarning:
                    // The warning stays at least 6 units, then finishes once timeFinished passes
                    // 2. With deltaTime 0.5 after that point, the fifth call returns true.
                    if (timeAlive >= 6)
                    {
                        timeFinished += deltaTime;
                        return timeFinished > 2;
                    }
                    return false;
                default:
                    return base.TickCutsceneFinished(deltaTime);
            }
        }

        public ItemInfo GetCheatSubweapon()
        {
            List<ItemInfo> items = GameInfo.Singleton.Items;
            // Cheat values 1 to 4 select a subweapon by its ItemType index in GameInfo's item
            // list. Any other value returns null.
            switch (CheatManager.Singleton.GetValue(GameCheats.SubweaponCheat))
            {
                case 1:
                    return items[(int)ItemType.SubBomb];
                case 2:
                    return items[(int)ItemType.SubBuddy];
                case 3:
                    return items[(int)ItemType.SubEMP];
                case 4:
                    return items[(int)ItemType.SubForceField];
            }
            return null;
        }

        public override void Render()
        {
            base.Render();

            // Drawn after base.Render so the popup sits on top of everything else.
            if (controllerDisconnectedPopup.IsVisible)
            {
                controllerDisconnectedPopup.Render();
            }
        }

        protected override void RenderLoading()
        {
            Renderer renderer = Renderer.Singleton;

            // Nothing extra is drawn during a fade in or out, only while fully shown.
            if (Fadestate == FadeState.Shown)
            {
                switch (currentCutsceneType)
                {
                    case GameLoadingCutscene.SaveWarning:
                        {
                            renderer.DrawTexture(spaceBackground, Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero, Color.White);

                            savingIcon.SetPosition(new Vector2(240, 162));
                            savingIcon.Render();
                        
                            renderer.DrawTextAlignedDropShadow(2, new Vector2(240, 92), Vector2.UnitY, saveWarningHeading, FlinthookColors.Pink, Color.Transparent, Color.Black, Renderer.Alignment.Top, 1, 0);

                            // Line height is taken from an uppercase sample string and spaced 2
                            // units apart.
                            float lineHeight = renderer.MeasureString(1, "ABCDEFGHIKLMNOPQRSTUVWXYZ").Y;
                            for (int i = 0; i < saveWarningTextLines.Count; i++)
                            {
                                renderer.DrawTextAlignedDropShadow(1, new Vector2(240, 110 + (lineHeight + 2) * i), Vector2.UnitY, saveWarningTextLines[i], Color.White, Color.Transparent, Color.Black, Renderer.Alignment.Top, 1, 0);
                            }

                            // Before finishing, a black overlay fades out as timeAlive goes from 1
                            // to 2; at 1.5 the alpha is 0.5. After finishing, it fades back in as
                            // timeFinished goes from 1 to 2.
                            float alpha = timeFinished == 0 ? (1 - ParisMath.Clamp((timeAlive - 1) / 1, 0, 1)) : ParisMath.Clamp((timeFinished - 1) / 1, 0, 1);
                            renderer.DrawBox(new Rectangle(0, 0, (int)Constants.GAME_SCREENSIZE.X, (int)Constants.GAME_SCREENSIZE.Y),
                                new Color(Color.Black, alpha));
                        } return;
                    default:
                        {
                            base.RenderLoading();

                            if (currentCutsceneType == GameLoadingCutscene.Standard)
                            {
                                // Tip lines are centred horizontally and stack downward from the
                                // vertical middle of the screen.
                                float y = 0;
                                for (int i = 0; i < tipLines.Length; i++)
                                {
                                    Vector2 size = renderer.MeasureString(9, tipLines[i]);
                                    renderer.DrawTextDropShadow(9, new Vector2(Constants.GAME_SCREENSIZE.X / 2 - size.X / 2, Constants.GAME_SCREENSIZE.Y / 2 + y),
                                        new Vector2(0, 1f), tipLines[i], Color.White, Color.Transparent, Color.Black);
                                    y += size.Y + 2;
                                }
                            }
                        } break;
                }
            }
        }
    }
}
