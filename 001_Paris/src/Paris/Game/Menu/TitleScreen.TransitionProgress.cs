/*
 * Turns a pair of title-screen states and a progress value into one frame of transition, placing
 * and showing or hiding the middle and bottom banners, their menu groups, the hub group, the hub
 * ship and the left portrait. Both states are first reduced to layout types, and nested switches
 * on the target layout and then the source layout pick the motion. Most motions are linear blends
 * of the form (1 - progress) * A + progress * B, so progress 0 shows the source arrangement and
 * progress 1 the target. Visibility flips mostly test progress < 1 or progress >= 1, so elements
 * disappear or appear only at the very end. Any property a branch does not assign keeps whatever
 * an earlier call or setup left on it.
 */
namespace Paris.Game.Menu
{
    using global::System;
    using Paris.Engine;

    using Vector2 = Microsoft.Xna.Framework.Vector2;
    using Vector3 = Microsoft.Xna.Framework.Vector3;
    using Color = Microsoft.Xna.Framework.Color;

    public partial class TitleScreen : MenuBase
    {
        /// <summary>
        /// Sets the scene for one moment of the move from stateFrom to stateTo; it returns nothing
        /// and only writes Visible, Position, AnimationPath and Animator.CurrentAnimation on the
        /// screen's elements, so it can be called again with any progress value.
        /// </summary>
        private void ApplyTransitionProgress(
            TitleScreenStates stateFrom,
            TitleScreenStates stateTo,
            float progress)
        {
            // STATE_LAYOUTS is indexed by the integer value of each state, so two different states
            // can map to the same layout; that is how the same-layout branches further down
            // (InnerMenu to InnerMenu and similar) are reached.
            TitleMenuLayoutType from = STATE_LAYOUTS[(int)stateFrom];
            TitleMenuLayoutType to = STATE_LAYOUTS[(int)stateTo];
            // The portrait starts every call hidden, so it shows only in branches that turn it
            // back on.
            this.leftPortrait.Visible = false;
            // The outer switch chooses by target layout and each inner switch by source layout; a
            // source with no matching inner case gets only the outer case's common setup.
            switch (to)
            {
                // PressStart and Credits share one arrangement: only the middle banner and its
                // group are shown, at rest, with the title group at its press-start spot.
                case TitleMenuLayoutType.PressStart:
                case TitleMenuLayoutType.Credits:
                    this.middleBannerMenuGroup.Visible = true;
                    this.bottomBannerMenuGroup.Visible = false;
                    this.menuMiddleBanner.Visible = true;
                    this.menuBottomBanner.Visible = false;
                    this.hubGroup.Visible = false;
                    this.hubBigShip.Visible = false;
                    this.leftPortrait.Visible = false;
                    // Everything is first snapped to the final press-start arrangement, so for
                    // sources other than MainMenu the change happens at once with no motion.
                    this.menuMiddleBanner.Position = this.menuMiddleBanner.InitialPosition;
                    this.middleBannerMenuGroup.Position = Vector3.Zero;
                    this.titleMenuGroup.Position = TITLE_GROUP_PRESSSTART_POS;

                    // Only a MainMenu source animates here, by sliding the title group between its
                    // two fixed positions.
                    switch(from)
                    {
                        case TitleMenuLayoutType.MainMenu:
                            // Straight linear blend; for example, progress 0.25 places the group
                            // at 0.75 of the main-menu position plus 0.25 of the press-start
                            // position.
                            this.titleMenuGroup.Position =
                                 (1.0f - progress) * TITLE_GROUP_MAIN_POS +
                                 progress * TITLE_GROUP_PRESSSTART_POS;
                            break;
                    }
                    break;

                // MainMenu keeps the middle banner and its group shown and the bottom banner, hub
                // group and portrait hidden; the hub ship's visibility is set only by the inner
                // cases.
                case TitleMenuLayoutType.MainMenu:
                    this.middleBannerMenuGroup.Visible = true;
                    this.bottomBannerMenuGroup.Visible = false;
                    this.menuMiddleBanner.Visible = true;
                    this.menuBottomBanner.Visible = false;
                    this.hubGroup.Visible = false;
                    this.leftPortrait.Visible = false;
                    this.menuMiddleBanner.Position = this.menuMiddleBanner.InitialPosition;
                    this.middleBannerMenuGroup.Position = Vector3.Zero;
                    // These rest positions are the end state, and each inner case below overwrites
                    // only the elements that move for its source.
                    this.titleMenuGroup.Position = TITLE_GROUP_MAIN_POS;
                    switch (from)
                    {
                        case TitleMenuLayoutType.PressStart:

                            this.titleMenuGroup.Position =
                                (1.0f - progress) * TITLE_GROUP_PRESSSTART_POS +
                                progress * TITLE_GROUP_MAIN_POS;
                            break;

                        // Coming back from the hub, the middle banner and its group start one
                        // screen height away on negative Y and return to rest, while the hub ship
                        // drifts off.
                        case TitleMenuLayoutType.HubMenu:
                            this.middleBannerMenuGroup.Position =
                                (1.0f - progress) * (-Constants.GAME_SCREENSIZE.Y * Vector3.UnitY) +
                                 progress * Vector3.Zero;
                            this.menuMiddleBanner.Position =
                                this.menuMiddleBanner.InitialPosition +
                                (1.0f - progress) * (-Constants.GAME_SCREENSIZE.Y * Vector3.UnitY) +
                                 progress * Vector3.Zero;
                            // The ship moves from its initial spot by up to (-32, screen height /
                            // 3); at progress 0.5 it is offset by (-16, screen height / 6).
                            this.hubBigShip.Position =
                                this.hubBigShip.InitialPosition +
                                (1.0f - progress) * Vector3.Zero +
                                progress * new Vector3(-32f, Constants.GAME_SCREENSIZE.Y / 3f, 0f);
                            // The ship is hidden only once the move finishes, at progress 1.
                            this.hubBigShip.Visible = progress < 1.0f;
                            break;
                        // Returning from options, both X and Y of the banner offsets shrink
                        // together in a straight line, unlike the staggered motion into options
                        // further down.
                        case TitleMenuLayoutType.OptionsMenu:
                            // At progress 0 this equals the options arrangement that the
                            // OptionsMenu case reaches at progress 1, so the two directions meet
                            // without a jump.
                            this.middleBannerMenuGroup.Position =
                                this.middleBannerMenuGroup.InitialPosition+
                                (1.0f - progress) * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX) +
                                (1.0f - progress) * OPTIONS_MENU_BANNER_POS;
                            this.menuMiddleBanner.Position =
                                this.menuMiddleBanner.InitialPosition +
                                (1.0f - progress) * OPTIONS_MENU_BANNER_POS;
                            break;
                        // Returning from credits, the title group and the middle banner start from
                        // points built from the current credits scroll Y.
                        case TitleMenuLayoutType.Credits:
                            // Source X comes from the press-start title position and target X is
                            // 0; both use the credits scroll Y, so the banner keeps that vertical
                            // offset at the start of the move.
                            var creditsBannerSrc = new Vector3(
                                TITLE_GROUP_PRESSSTART_POS.X,
                                this.creditsScrollingPosition.Y,
                                0f);
                            var creditsBannerDst = new Vector3(
                                0f,
                                this.creditsScrollingPosition.Y,
                                0f);

                            // When GetCreditsBottom() is below 15, both starting points switch to
                            // a Y of one full screen height, and the source X to the main-menu
                            // title position, instead of the scroll position.
                            if (this.GetCreditsBottom() < 15f)
                            {
                                creditsBannerSrc = new Vector3(
                                    TITLE_GROUP_MAIN_POS.X,
                                    Constants.GAME_SCREENSIZE.Y,
                                    0f);
                                creditsBannerDst = new Vector3(
                                    0f,
                                    Constants.GAME_SCREENSIZE.Y,
                                    0f);
                            }

                            // Same blend with its terms written the other way round: progress 0
                            // gives the credits source point and progress 1 the main-menu title
                            // position.
                            this.titleMenuGroup.Position =
                                (  progress) * TITLE_GROUP_MAIN_POS +
                                (1.0f - progress) * creditsBannerSrc;
                            // Only the destination point's offset is used, and it shrinks to
                            // nothing at progress 1, so the banner lands on its InitialPosition.
                            this.menuMiddleBanner.Position =
                                this.menuMiddleBanner.InitialPosition +
                                (1.0f - progress) * creditsBannerDst;
                            break;

                        // Any other source (including Count) simply hides the hub ship with no
                        // animation.
                        default:
                            this.hubBigShip.Visible = false;
                            break;
                    }
                    break;
                // Entering the hub always shows the ship and hides the bottom banner and portrait;
                // each inner case then decides what slides out.
                case TitleMenuLayoutType.HubMenu:
                    this.hubBigShip.Visible = true;
                    this.menuBottomBanner.Visible = false;
                    this.leftPortrait.Visible = false;

                    // The four menu sources follow one pattern: the previous banner leaves, the
                    // ship returns to or stays at rest, and the hub group appears only at progress
                    // 1.
                    switch (from)
                    {
                        case TitleMenuLayoutType.MainMenu:
                            this.bottomBannerMenuGroup.Visible = false;
                            this.menuBottomBanner.Visible = false;
                            // Both middle elements stay visible during the slide and disappear
                            // together once progress reaches 1.
                            this.middleBannerMenuGroup.Visible = progress < 1.0f;
                            this.middleBannerMenuGroup.Position =
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (-Constants.GAME_SCREENSIZE.Y * Vector3.UnitY);
                            this.menuMiddleBanner.Visible = progress < 1.0f;
                            this.menuMiddleBanner.Position =
                                this.menuMiddleBanner.InitialPosition +
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (-Constants.GAME_SCREENSIZE.Y * Vector3.UnitY);
                            // The ship rises from one screen height on positive Y to its
                            // InitialPosition, so at progress 0.5 it is half a screen height away.
                            this.hubBigShip.Position =
                                this.hubBigShip.InitialPosition +
                                (1.0f - progress) * (Constants.GAME_SCREENSIZE.Y * Vector3.UnitY) +
                                 progress * Vector3.Zero;
                            // The hub group waits until the move finishes, so its content does not
                            // overlap the leaving banner.
                            this.hubGroup.Visible = progress >= 1.0f;
                            break;
                        // From an inner menu, the bottom banner sinks one screen height toward
                        // positive Y and the portrait slides a full screen width toward negative
                        // X.
                        case TitleMenuLayoutType.InnerMenu:
                            this.middleBannerMenuGroup.Visible = false;
                            // The bottom banner stays visible only while it is still moving.
                            this.menuBottomBanner.Visible = progress < 1.0f;
                            this.menuBottomBanner.Position =
                                this.menuBottomBanner.InitialPosition +
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (Constants.GAME_SCREENSIZE.Y * Vector3.UnitY);
                            this.bottomBannerMenuGroup.Visible = false;
                            this.hubGroup.Visible = progress >= 1.0f;
                            this.hubBigShip.Position = this.hubBigShip.InitialPosition;
                            // The portrait is shown only while it slides away, overriding the
                            // reset at the top of this case.
                            this.leftPortrait.Visible = progress < 1f;
                            this.leftPortrait.Position =
                                this.leftPortrait.InitialPosition +
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX);
                            break;
                        // Collection and Results sources differ from InnerMenu only in where the
                        // bottom banner starts, at their own border offset rather than at rest.
                        case TitleMenuLayoutType.CollectionMenu:
                            this.middleBannerMenuGroup.Visible = false;
                            this.menuBottomBanner.Visible = progress < 1.0f;
                            // For example, progress 0.5 places the banner halfway between its
                            // collection offset and one screen height down.
                            this.menuBottomBanner.Position =
                                this.menuBottomBanner.InitialPosition +
                                (1.0f - progress) * (BOTTOM_BORDER_OFFSET_COLLECTION) +
                                 progress * (Constants.GAME_SCREENSIZE.Y * Vector3.UnitY);
                            this.bottomBannerMenuGroup.Visible = false;
                            this.hubGroup.Visible = progress >= 1.0f;
                            this.hubBigShip.Position = this.hubBigShip.InitialPosition;
                            this.leftPortrait.Position =
                                this.leftPortrait.InitialPosition +
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX);
                            break;
                        // Same as Collection except that the bottom banner starts from the results
                        // offset.
                        case TitleMenuLayoutType.ResultsMenu:
                            this.middleBannerMenuGroup.Visible = false;
                            this.menuBottomBanner.Visible = progress < 1.0f;
                            this.menuBottomBanner.Position =
                                this.menuBottomBanner.InitialPosition +
                                (1.0f - progress) * (BOTTOM_BORDER_OFFSET_RESULTS) +
                                 progress * (Constants.GAME_SCREENSIZE.Y * Vector3.UnitY);
                            this.bottomBannerMenuGroup.Visible = false;
                            this.hubGroup.Visible = progress >= 1.0f;
                            this.hubBigShip.Position = this.hubBigShip.InitialPosition;
                            this.leftPortrait.Position =
                                this.leftPortrait.InitialPosition +
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX);
                            break;
                        // For any other source the hub appears at once, with no motion and the
                        // ship at rest.
                        default:
                            this.hubGroup.Visible = true;
                            this.bottomBannerMenuGroup.Visible = false;
                            this.middleBannerMenuGroup.Visible = false;
                            this.leftPortrait.Visible = false;
                            this.hubBigShip.Position = this.hubBigShip.InitialPosition;
                            break;

                    }
                    break;

                // Inner menus always keep the bottom banner visible; the inner switch sets where
                // it and the portrait come from.
                case TitleMenuLayoutType.InnerMenu:
                    this.menuBottomBanner.Visible = true;

                    switch (from)
                    {
                        case TitleMenuLayoutType.HubMenu:
                            this.hubGroup.Visible = false;
                            this.hubBigShip.Position = this.hubBigShip.InitialPosition;
                            this.bottomBannerMenuGroup.Visible = progress >= 1f;
                            // For example, at progress 0.25 the bottom banner is still three
                            // quarters of a screen height below its InitialPosition.
                            this.menuBottomBanner.Position =
                                this.menuBottomBanner.InitialPosition +
                                (1.0f - progress) * (Constants.GAME_SCREENSIZE.Y * Vector3.UnitY) +
                                 progress * (Vector3.Zero);
                            this.leftPortrait.Visible = progress < 1f;
                            this.leftPortrait.Position =
                                this.leftPortrait.InitialPosition +
                                (1.0f - progress) * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX) +
                                 progress * (Vector3.Zero);
                            // The new portrait art is set for every frame of this move because the
                            // portrait is off-screen at its start, so no art swap is seen.
                            this.leftPortrait.AnimationPath = STATE_PORTRAITS[(int)stateTo]();
                            this.leftPortrait.Animator.CurrentAnimation = STATE_PORTRAITS_ANIMS[(int)stateTo]();
                            break;
                        // Moving between two states that share the inner layout, the banners stay
                        // put and only the portrait slides out and back in while its art changes.
                        case TitleMenuLayoutType.InnerMenu:
                            this.hubGroup.Visible = false;
                            this.hubBigShip.Position = this.hubBigShip.InitialPosition;
                            this.bottomBannerMenuGroup.Visible = true;
                            this.leftPortrait.Visible = true;
                            this.menuBottomBanner.Position = this.menuBottomBanner.InitialPosition;
                            // The art is swapped from the halfway point on, when the portrait is
                            // at its farthest point from rest (see below), so the swap happens off
                            // its rest spot.
                            if (progress >= 0.5f)
                            {
                                this.leftPortrait.AnimationPath = STATE_PORTRAITS[(int)stateTo]();
                                this.leftPortrait.Animator.CurrentAnimation = STATE_PORTRAITS_ANIMS[(int)stateTo]();
                            }
                            // Below progress 1 the portrait follows the out-and-back curve; at 1
                            // or above it is set back to rest.
                            if (progress < 1f)
                            {
                                // This makes a triangle peaking at progress 0.5: below 0.5
                                // Floor(progress + 0.5) is 0 and the offset is 1.2 * progress,
                                // from 0.5 on it is 1 and the offset is 1.2 * (1 - progress).
                                // Progress 0.25 and 0.75 both give 0.3, and 0.5 gives 0.6, so the
                                // portrait moves at most 60% of a screen width.
                                var leftPortraitOffset = (float)ParisMath.Clamp(
                                    Math.Abs(progress - Math.Floor(progress + 0.5)) * 1.2,
                                    0.0,
                                    1.0);
                                this.leftPortrait.Position =
                                    this.leftPortrait.InitialPosition +
                                    leftPortraitOffset * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX) +
                                    (1.0f - leftPortraitOffset) * (Vector3.Zero);
                            }
                            else
                            {
                                // At progress 1 the portrait rests exactly at its InitialPosition.
                                this.leftPortrait.Position = this.leftPortrait.InitialPosition;
                            }
                            break;
                        // From results, the portrait does the same out-and-back swap as between
                        // inner menus, and the bottom banner also glides from the results offset
                        // back to rest.
                        case TitleMenuLayoutType.ResultsMenu:
                            this.hubGroup.Visible = false;
                            this.hubBigShip.Position = this.hubBigShip.InitialPosition;
                            this.bottomBannerMenuGroup.Visible = true;
                            this.leftPortrait.Visible = true;
                            this.menuBottomBanner.Position = this.menuBottomBanner.InitialPosition;
                            if (progress >= 0.5f)
                            {
                                this.leftPortrait.AnimationPath = STATE_PORTRAITS[(int)stateTo]();
                                this.leftPortrait.Animator.CurrentAnimation = STATE_PORTRAITS_ANIMS[(int)stateTo]();
                            }
                            if (progress < 1f)
                            {
                                // This overwrites the rest position set just above, which applies
                                // only when progress is 1 or more.
                                this.menuBottomBanner.Position =
                                    this.menuBottomBanner.InitialPosition +
                                    (1.0f - progress) * (BOTTOM_BORDER_OFFSET_RESULTS) +
                                    progress * (Vector3.Zero);


                                var leftPortraitOffset = (float)ParisMath.Clamp(
                                    Math.Abs(progress - Math.Floor(progress + 0.5)) * 1.2,
                                    0.0,
                                    1.0);
                                this.leftPortrait.Position =
                                    this.leftPortrait.InitialPosition +
                                    leftPortraitOffset * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX) +
                                    (1.0f - leftPortraitOffset) * (Vector3.Zero);
                            }
                            else
                            {
                                this.leftPortrait.Position = this.leftPortrait.InitialPosition;
                            }
                            break;
                        // From a state whose layout is Count, this matches the entry from the hub:
                        // the bottom banner rises into place and the portrait slides in with its
                        // new art, while the bottom group appears only at progress 1.
                        case TitleMenuLayoutType.Count:
                            this.hubGroup.Visible = false;
                            this.bottomBannerMenuGroup.Visible = true;
                            this.leftPortrait.Visible = true;
                            this.bottomBannerMenuGroup.Visible = progress >= 1f;
                            // For example, at progress 0.5 the bottom banner is half a screen
                            // height below its InitialPosition.
                            this.menuBottomBanner.Position =
                                this.menuBottomBanner.InitialPosition +
                                (1.0f - progress) * (Constants.GAME_SCREENSIZE.Y * Vector3.UnitY) +
                                 progress * (Vector3.Zero);
                            this.leftPortrait.Position =
                                this.leftPortrait.InitialPosition +
                                (1.0f - progress) * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX) +
                                 progress * (Vector3.Zero);
                            this.leftPortrait.AnimationPath = STATE_PORTRAITS[(int)stateTo]();
                            this.leftPortrait.Animator.CurrentAnimation = STATE_PORTRAITS_ANIMS[(int)stateTo]();
                            break;
                    }
                    break;

                // Collection menus keep the bottom banner visible but rest it at
                // BOTTOM_BORDER_OFFSET_COLLECTION rather than at its InitialPosition.
                case TitleMenuLayoutType.CollectionMenu:
                    this.menuBottomBanner.Visible = true;
                    switch (from)
                    {
                        // From the hub, the same slide-in as for inner menus, except the bottom
                        // banner finishes at the collection offset.
                        case TitleMenuLayoutType.HubMenu:
                            this.hubGroup.Visible = false;
                            this.hubBigShip.Position = this.hubBigShip.InitialPosition;
                            this.bottomBannerMenuGroup.Visible = progress >= 1f;

                            // The blend runs from one screen height on positive Y to the
                            // collection offset, both added to the banner's InitialPosition.
                            this.menuBottomBanner.Position =
                                this.menuBottomBanner.InitialPosition +
                                (1.0f - progress) * (Constants.GAME_SCREENSIZE.Y * Vector3.UnitY) +
                                 progress * (BOTTOM_BORDER_OFFSET_COLLECTION);
                            this.leftPortrait.Visible = progress < 1.0f;
                            this.leftPortrait.Position =
                                this.leftPortrait.InitialPosition +
                                (1.0f - progress) * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX) +
                                 progress * (Vector3.Zero);

                            this.leftPortrait.AnimationPath = STATE_PORTRAITS[(int)stateTo]();
                            this.leftPortrait.Animator.CurrentAnimation = STATE_PORTRAITS_ANIMS[(int)stateTo]();
                            break;
                        case TitleMenuLayoutType.CollectionMenu:
                            this.hubGroup.Visible = false;
                            this.bottomBannerMenuGroup.Visible = true;
                            this.leftPortrait.Visible = true;
                            // The banner is fixed for the whole move, so only the portrait
                            // animates.
                            this.menuBottomBanner.Position =
                                this.menuBottomBanner.InitialPosition +
                                BOTTOM_BORDER_OFFSET_COLLECTION;
                            if (progress >= 0.5f)
                            {
                                this.leftPortrait.AnimationPath = STATE_PORTRAITS[(int)stateTo]();
                                this.leftPortrait.Animator.CurrentAnimation = STATE_PORTRAITS_ANIMS[(int)stateTo]();
                            }
                            if (progress < 1f)
                            {
                                var leftPortraitOffset = (float)ParisMath.Clamp(
                                    Math.Abs(progress - Math.Floor(progress + 0.5)) * 1.2,
                                    0.0,
                                    1.0);
                                this.leftPortrait.Position =
                                    this.leftPortrait.InitialPosition +
                                    leftPortraitOffset * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX) +
                                    (1.0f - leftPortraitOffset) * (Vector3.Zero);
                            }
                            else
                            {
                                this.leftPortrait.Position = this.leftPortrait.InitialPosition;
                            }
                            break;
                    }
                    break;
                // Results menus mirror the collection ones but rest the bottom banner at
                // BOTTOM_BORDER_OFFSET_RESULTS.
                case TitleMenuLayoutType.ResultsMenu:
                    this.menuBottomBanner.Visible = true;
                    switch (from)
                    {
                        // Between two results states, the banner holds at the results offset and
                        // the portrait uses the same triangle curve, peaking at 0.6 of a screen
                        // width at progress 0.5.
                        case TitleMenuLayoutType.ResultsMenu:
                            this.hubGroup.Visible = false;
                            this.bottomBannerMenuGroup.Visible = true;
                            this.leftPortrait.Visible = true;
                            this.menuBottomBanner.Position =
                                this.menuBottomBanner.InitialPosition +
                                BOTTOM_BORDER_OFFSET_RESULTS;
                            if (progress >= 0.5f)
                            {
                                this.leftPortrait.AnimationPath = STATE_PORTRAITS[(int)stateTo]();
                                this.leftPortrait.Animator.CurrentAnimation = STATE_PORTRAITS_ANIMS[(int)stateTo]();
                            }
                            if (progress < 1f)
                            {
                                var leftPortraitOffset = (float)ParisMath.Clamp(
                                    Math.Abs(progress - Math.Floor(progress + 0.5)) * 1.2,
                                    0.0,
                                    1.0);
                                this.leftPortrait.Position =
                                    this.leftPortrait.InitialPosition +
                                    leftPortraitOffset * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX) +
                                    (1.0f - leftPortraitOffset) * (Vector3.Zero);
                            }
                            else
                            {
                                this.leftPortrait.Position = this.leftPortrait.InitialPosition;
                            }
                            break;
                        // From a state whose layout is Count, the banner rises from one screen
                        // height down to the results offset while the portrait slides in and its
                        // art is set at once.
                        case TitleMenuLayoutType.Count:
                            this.hubGroup.Visible = false;
                            this.bottomBannerMenuGroup.Visible = true;
                            this.leftPortrait.Visible = true;
                            this.bottomBannerMenuGroup.Visible = progress >= 1f;
                            // For example, at progress 0.5 the offset is half a screen height on Y
                            // plus half of BOTTOM_BORDER_OFFSET_RESULTS.
                            this.menuBottomBanner.Position =
                                this.menuBottomBanner.InitialPosition +
                                (1.0f - progress) * (Constants.GAME_SCREENSIZE.Y * Vector3.UnitY) +
                                 progress * (BOTTOM_BORDER_OFFSET_RESULTS);
                            this.leftPortrait.Position =
                                this.leftPortrait.InitialPosition +
                                (1.0f - progress) * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX) +
                                 progress * (Vector3.Zero);
                            this.leftPortrait.AnimationPath = STATE_PORTRAITS[(int)stateTo]();
                            this.leftPortrait.Animator.CurrentAnimation = STATE_PORTRAITS_ANIMS[(int)stateTo]();
                            break;
                    }
                    break;
                // Entering options uses the same motion from every source: the Y movement runs
                // first and the X movement second, using two clamped ramps.
                case TitleMenuLayoutType.OptionsMenu:
                    // Reaches 1 at progress 1/3 and stays there; progress 0.25 gives 0.75.
                    var optionsMenuAnim1 = ParisMath.Clamp(progress * 3.0f, 0f, 1f);
                    // Stays at 0 until progress 0.5, then climbs to 1 at progress 1; progress 0.75
                    // gives 0.5.
                    var optionsMenuAnim2 = ParisMath.Clamp((progress - 0.5f) * 2f, 0f, 1f);
                    // Multiplying by a Vector3 scales each component on its own, so X follows the
                    // second ramp, Y the first and Z is zeroed; at progress 0.25 only 75% of the Y
                    // offset is applied and none of the X offset.
                    this.middleBannerMenuGroup.Position =
                        this.middleBannerMenuGroup.InitialPosition+
                        (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX + OPTIONS_MENU_BANNER_POS) *
                        new Vector3(optionsMenuAnim2, optionsMenuAnim1, 0f);
                    // The banner uses the same two ramps but without the one-screen-width X shift,
                    // so only its group leaves sideways.
                    this.menuMiddleBanner.Position =
                       this.menuMiddleBanner.InitialPosition +
                       OPTIONS_MENU_BANNER_POS *
                       new Vector3(optionsMenuAnim2, optionsMenuAnim1, 0f);
                    break;
                // For targets whose layout is Count, the inner cases mostly slide current banners
                // away with no matching incoming motion.
                case TitleMenuLayoutType.Count:
                    switch (from)
                    {
                        case TitleMenuLayoutType.HubMenu:
                            break;
                        // Same banner slide toward negative Y as MainMenu to HubMenu, but the hub
                        // group stays hidden.
                        case TitleMenuLayoutType.PressStart:
                            this.bottomBannerMenuGroup.Visible = false;
                            this.menuBottomBanner.Visible = false;
                            this.middleBannerMenuGroup.Visible = progress < 1.0f;
                            this.middleBannerMenuGroup.Position =
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (-Constants.GAME_SCREENSIZE.Y * Vector3.UnitY);
                            this.menuMiddleBanner.Visible = progress < 1.0f;
                            this.menuMiddleBanner.Position =
                                this.menuMiddleBanner.InitialPosition +
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (-Constants.GAME_SCREENSIZE.Y * Vector3.UnitY);
                            this.hubGroup.Visible = false;
                            break;
                        // Identical to the PressStart source above.
                        case TitleMenuLayoutType.MainMenu:
                            this.bottomBannerMenuGroup.Visible = false;
                            this.menuBottomBanner.Visible = false;
                            this.middleBannerMenuGroup.Visible = progress < 1.0f;
                            this.middleBannerMenuGroup.Position =
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (-Constants.GAME_SCREENSIZE.Y * Vector3.UnitY);
                            this.menuMiddleBanner.Visible = progress < 1.0f;
                            this.menuMiddleBanner.Position =
                                this.menuMiddleBanner.InitialPosition +
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (-Constants.GAME_SCREENSIZE.Y * Vector3.UnitY);
                            this.hubGroup.Visible = false;
                            break;
                        // From an inner menu, the bottom banner sinks one screen height and the
                        // portrait slides out a screen width; the bottom group vanishes at
                        // progress 1.
                        case TitleMenuLayoutType.InnerMenu:
                            this.hubGroup.Visible = false;
                            this.bottomBannerMenuGroup.Visible = progress < 1.0f;
                            this.menuBottomBanner.Position =
                                this.menuBottomBanner.InitialPosition +
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (Constants.GAME_SCREENSIZE.Y * Vector3.UnitY);
                            this.leftPortrait.Visible = progress < 1f;
                            this.leftPortrait.Position =
                                this.leftPortrait.InitialPosition +
                                (1.0f - progress) * (Vector3.Zero) +
                                 progress * (-Constants.GAME_SCREENSIZE.X * Vector3.UnitX);
                            // The art is set even though the portrait is leaving and hidden at
                            // progress 1.
                            this.leftPortrait.AnimationPath = STATE_PORTRAITS[(int)stateTo]();
                            this.leftPortrait.Animator.CurrentAnimation = STATE_PORTRAITS_ANIMS[(int)stateTo]();
                            break;
                        // Between two Count layouts, progress is ignored: the portrait and bottom
                        // group are hidden, the bottom banner is put one screen height below its
                        // InitialPosition and the middle banner one screen height above.
                        case TitleMenuLayoutType.Count:
                            this.hubGroup.Visible = false;
                            this.bottomBannerMenuGroup.Visible = true;
                            this.leftPortrait.Visible = false;
                            this.bottomBannerMenuGroup.Visible = false;
                            // Only positions are set here; the two banners' own Visible flags are
                            // left as they were.
                            this.menuBottomBanner.Position =
                                this.menuBottomBanner.InitialPosition + Constants.GAME_SCREENSIZE.Y * Vector3.UnitY;
                            this.middleBannerMenuGroup.Visible = false;
                            this.menuMiddleBanner.Position =
                                this.menuMiddleBanner.InitialPosition - Constants.GAME_SCREENSIZE.Y * Vector3.UnitY;
                            break;
                    }
                    break;
            }
        }
    }
}
