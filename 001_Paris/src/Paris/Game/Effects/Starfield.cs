/*
 * Builds and animates a scrolling background of stars and planets. StarfieldView fills a
 * wrap-around region with StarfieldItems, placing one item per grid cell and giving each a layer
 * that sets its leftward speed. It then sorts the items by layer so rendering goes back to front.
 * Each StarfieldItem moves by its speed every tick, and when rendered it folds its position back
 * into the region around the camera and skips itself if off screen. Starfield is the scene object:
 * it either shares GameInfo's background view or builds its own view with planets, then drives
 * that view with an offset of half the camera position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Messaging;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.System;
using Paris.System.Input;

namespace Paris.Game.Effects
{
    public class StarfieldItem
    {
        public StarfieldItem()
        {
            Animator = new AnimatedObject2d();
        }

        public bool Active { get; set; }

        public StarfieldItemTypes Type { get; set; }

        public AnimatedObject2d Animator { get; private set; }

        public Vector3 Position { get; set; }
        public int Layer { get; set; }
        public Vector3 Speed { get; set; }

        /// <summary>
        /// Floored modulo: for positive b the result lies in [0, b) even for negative a, unlike %,
        /// which keeps the sign of a. For example, Mod(-10, 100) = -10 - (-1 * 100) = 90.
        /// </summary>
        static float Mod(float a, float b)
        {
            return a - ((float)Math.Floor(a / b) * b);
        }

        /// <summary>
        /// Folds an unbounded position into one view-sized tile and then re-centres it. With
        /// viewSize.X 100 and a frame 10 wide, 60 becomes -40 because 60 - 5 &gt;= 50, while 54
        /// stays 54. The half-width uses integer division.
        /// </summary>
        public Vector3 GetRelativeCoordinates(Vector3 offset, Vector2 viewSize, Rectangle frameRect)
        {
            Vector3 pos = offset + Position;
            pos.X = Mod(pos.X, viewSize.X);
            pos.Y = Mod(pos.Y, viewSize.Y);

            if (pos.X - frameRect.Width / 2 >= (viewSize.X / 2f))
                pos.X -= viewSize.X;

            if (pos.Y - frameRect.Height / 2 >= (viewSize.Y / 2f))
                pos.Y -= viewSize.Y;

            return pos;
        }

        public void Render(Vector3 cameraPosition, Vector3 parallaxPosition, Vector2 viewSize, float priority)
        {
            Rectangle frameRect = Animator.GetCurrentFrameRect();
            // The position is computed relative to the camera, wrapped, and then moved back into
            // world space, so every item always lands in the tile nearest the camera.
            Vector3 pos = cameraPosition + GetRelativeCoordinates(parallaxPosition - cameraPosition, viewSize, frameRect);
            // Culls against the screen rectangle at the camera, widened by 10 units on each side.
            if (pos.X + frameRect.Width / 2 < cameraPosition.X - 10 || pos.X - frameRect.Width / 2 > cameraPosition.X + Constants.GAME_SCREENSIZE.X + 10
                || pos.Y + frameRect.Width / 2 < cameraPosition.Y - 10 || pos.Y - frameRect.Width / 2 > cameraPosition.Y + Constants.GAME_SCREENSIZE.Y + 10)
                return;

            // The draw origin is the negated frame offset. When the sprite is flipped, the origin
            // is recomputed from the opposite edge of the source rectangle.
            Vector2 frameOffsetFlipped = -Animator.CurrentFrame.pos;
            SpriteEffects flippedMask = SpriteEffects.None;
            if (Animator.HorizontalFlipped)
            {
                flippedMask |= SpriteEffects.FlipHorizontally;
                frameOffsetFlipped.X = Animator.CurrentFrame.rect.Width - frameOffsetFlipped.X;
            }
            if (Animator.VerticalFlipped)
            {
                flippedMask |= SpriteEffects.FlipVertically;
                frameOffsetFlipped.Y = Animator.CurrentFrame.rect.Height - frameOffsetFlipped.Y;
            }

            Renderer.Singleton.DrawTexture(Animator.Texture, Animator.CurrentFrame.rect, ParisMath.ToVector2(pos), frameOffsetFlipped, 0, 1,
                flippedMask, Animator.AnimColor, priority);
        }

        public void Tick(float deltaTime)
        {
            // Position grows without limit. Wrapping happens only at render time in
            // GetRelativeCoordinates.
            Position += Speed * deltaTime;
            Animator.Tick(deltaTime);
        }
    }

    public class StarfieldView
    {
        public const string ANIMATION_SET_PATH = @"2d\Animations\Menu\Space\Space";

        /// <summary>
        /// Layer 0 and layer PLANET_LAYER_INDEX use PLANET_VIEW_SIZE and DrawPlanets in Render.
        /// Layers from STAR_LAYER_INDEX to STAR_LAYER_INDEX + STAR_LAYER_COUNT - 1 use
        /// STAR_VIEW_SIZE.
        /// </summary>
        const int NEBULA_LAYER_INDEX = 0;
        const int STAR_LAYER_INDEX = 1;
        const int STAR_LAYER_COUNT = 5;
        const int PLANET_LAYER_INDEX = STAR_LAYER_INDEX + STAR_LAYER_COUNT;
        /// <summary>
        /// Multiplier applied to deltaTime while the starfield cheat's speed-up key is in effect.
        /// </summary>
        const float SPEEDUP_FACTOR = 50f;

        /// <summary>
        /// Rows are indexed by (int)StarfieldItemTypes in GetRandomAnimation, so the row order must
        /// follow the enum order.
        /// </summary>
        public readonly static SpaceAnimList[][] ANIMS_BY_TYPE = new SpaceAnimList[][]
        {
            new SpaceAnimList[] { SpaceAnimList.Dotstar01, SpaceAnimList.Dotstar02, SpaceAnimList.Dotstar03,},
            new SpaceAnimList[] { SpaceAnimList.Star01, SpaceAnimList.Star02 },
            new SpaceAnimList[] { SpaceAnimList.Star03, SpaceAnimList.Star04 },
            new SpaceAnimList[] { SpaceAnimList.Star05 },
            new SpaceAnimList[] { SpaceAnimList.Nebula01 },
            new SpaceAnimList[] { SpaceAnimList.Planet01, SpaceAnimList.Planet02, SpaceAnimList.Planet03, SpaceAnimList.Planet04, SpaceAnimList.Planet05, }, // Don't have current backgrounds to test six planets.
        };

        // This is the size of the space around the camera that stars can generate in.
        // We render everything elsewhere - animations that go off the edge will automatically be wrapped around to the other side.
        public readonly static Vector2 STAR_VIEW_SIZE = Constants.GAME_SCREENSIZE * 2;

        /// <summary>
        /// Grid cell sizes: each cell receives exactly one item, so smaller cells give a denser
        /// field. The SIMPLE_ sizes are used when SimpleView is set.
        /// </summary>
        readonly static Vector2 SIMPLE_DOT_REGION_SIZE = new Vector2(48, 48);
        readonly static Vector2 DOT_REGION_SIZE = new Vector2(24, 24);
        readonly static Vector2 SIMPLE_STAR_REGION_SIZE = new Vector2(48, 60);
        readonly static Vector2 STAR_REGION_SIZE = new Vector2(32, 40);
        /// <summary>
        /// Inset from each cell edge so a star is never placed right against a neighbouring cell.
        /// </summary>
        readonly static Vector2 STAR_REGION_PADDING = new Vector2(4, 4);

        // This is the size of the space planets can generate in relative to the camera and they will be spawned on both sides of the camera.
        // I.e. there will be an equal number of planets to the left and right of the camera
        public readonly static Vector2 PLANET_VIEW_SIZE = Constants.GAME_SCREENSIZE * new Vector2(3, 2);

        /// <summary>
        /// Minimum distance between the centres of two planets, checked in GeneratePlanet.
        /// </summary>
        public static readonly float PLANET_MIN_DISTANCE = 280;

        /// <summary>
        /// Shared instance that never spawns planets.
        /// </summary>
        public static StarfieldView NoPlanetStarfieldView = new StarfieldView(false);

        public StarfieldView(bool shouldSpawnPlanets)
        {
            ShouldSpawnPlanets = shouldSpawnPlanets;
        }

        /// <summary>
        /// Set by Init after the first build. Once set, further Init calls do nothing, but Reset
        /// still rebuilds.
        /// </summary>
        public bool Inited { get; set; }

        public bool ShouldSpawnPlanets { get; set; }
        /// <summary>
        /// Defaults to false. It hides both the planet layer and the nebula layer in Render.
        /// </summary>
        public bool DrawPlanets { get; set; }
        public bool SimpleView { get; set; }

        public float STAR_BASE_SPEED = 80;
        public float PLANET_SPEED = 10;

        /// <summary>
        /// Scales deltaTime in Tick. It stays at whatever the cheat keys last set, even after the
        /// cheat is turned off.
        /// </summary>
        float scrollSpeed = 1;

        List<StarfieldItem> items = new List<StarfieldItem>();
        List<PlanetInfo> planets = new List<PlanetInfo>();

        /// <summary>
        /// Temporarily forces the global content manager so content loaded while items are set up
        /// goes through it. The previous setting is restored afterwards.
        /// </summary>
        public void Init()
        {
            bool origContextValue = ContextManager.Singleton.UseGlobalContentManager;
            ContextManager.Singleton.UseGlobalContentManager = true;
            if (!Inited)
            {
                items.Clear();
                planets.Clear();
                SetupStars();
                Inited = true;
            }
            ContextManager.Singleton.UseGlobalContentManager = origContextValue;
        }

        /// <summary>
        /// Marks every item inactive so SetupStars can recycle them through AddItem. The list grows
        /// only if the new layout needs more items than before.
        /// </summary>
        public void Reset()
        {
            bool origContextValue = ContextManager.Singleton.UseGlobalContentManager;
            ContextManager.Singleton.UseGlobalContentManager = true;

            for (int i = 0; i < items.Count; i++)
            {
                items[i].Active = false;
            }

            SetupStars();

            ContextManager.Singleton.UseGlobalContentManager = origContextValue;
        }

        /// <summary>
        /// Fraction of STAR_BASE_SPEED for a layer. Layer 2 gives 80 * 0.6 = 48 units per unit of
        /// deltaTime, moving left; layer 4 and above, including the planet layer, move at full
        /// speed.
        /// </summary>
        float GetLayerSpeed(int layer)
        {
            switch (layer)
            {
                case NEBULA_LAYER_INDEX:
                    return 0.15f;
                case STAR_LAYER_INDEX:
                    return 0.3f;
                case 2:
                    return 0.6f;
                case 3:
                    return 0.8f;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Builds the layout in three passes: a dense grid of small dots, a coarser grid of mixed
        /// stars, then optional planets. Finally the items are sorted by layer.
        /// </summary>
        public void SetupStars()
        {
            Vector2 thisDotRegionSize = DOT_REGION_SIZE;
            if (SimpleView)
                thisDotRegionSize = SIMPLE_DOT_REGION_SIZE;
            
            // Number of cells per axis, rounded up so the grid covers the whole of STAR_VIEW_SIZE.
            Vector2 dotRegionCounts = ParisMath.Ceiling(STAR_VIEW_SIZE / thisDotRegionSize);
            for (int x = 0; x < (int)dotRegionCounts.X; ++x)
            {
                for (int y = 0; y < (int)dotRegionCounts.Y; ++y)
                {
                    int layer = STAR_LAYER_INDEX + ParisMath.GetRandom(0, STAR_LAYER_COUNT - 1);
                    AddItem(
                        StarfieldItemTypes.SmallStar,
                        GetRandomAnimation(StarfieldItemTypes.SmallStar),
                        new Vector3(x * thisDotRegionSize.X + ParisMath.GetRandom(0, thisDotRegionSize.X - 1),
                            y * thisDotRegionSize.Y + ParisMath.GetRandom(0, thisDotRegionSize.Y - 1), 0),
                        layer,
                        new Vector3(-STAR_BASE_SPEED * GetLayerSpeed(layer), 0, 0));
                }
            }

            Vector2 thisStarRegionSize = STAR_REGION_SIZE;
            if (SimpleView)
                thisStarRegionSize = SIMPLE_STAR_REGION_SIZE;

            Vector2 starRegionCounts = ParisMath.Ceiling(STAR_VIEW_SIZE / thisStarRegionSize);
            for (int bigY = 0; bigY < (int)starRegionCounts.Y; ++bigY)
            {
                // Reset for each row so the no-repeat rule below applies only between horizontal
                // neighbours.
                StarfieldItemTypes prevType = StarfieldItemTypes.Count;
                for (int bigX = 0; bigX < (int)starRegionCounts.X; ++bigX)
                {
                    int layer = STAR_LAYER_INDEX + ParisMath.GetRandom(0, STAR_LAYER_COUNT - 1);

                    double rngType = ParisMath.GetRandom();
                    StarfieldItemTypes type;
                    // The first matching rule wins, and a type is skipped if the previous cell in
                    // the row had it. For example, layer 1 with rngType 0.2 and a previous
                    // MediumStar yields BigStar.
                    if (layer < 1 && rngType < 0.15 && prevType != StarfieldItemTypes.HugeStar)
                        type = StarfieldItemTypes.HugeStar;
                    else if (layer < 2 && rngType < 0.3 && prevType != StarfieldItemTypes.BigStar)
                        type = StarfieldItemTypes.BigStar;
                    else if (layer < 3 && rngType < 0.7 && prevType != StarfieldItemTypes.MediumStar)
                        type = StarfieldItemTypes.MediumStar;
                    else
                        type = StarfieldItemTypes.SmallStar;
                    
                    AddItem(
                        type,
                        GetRandomAnimation(type),
                        new Vector3(
                            bigX * thisStarRegionSize.X + (float)Math.Floor(ParisMath.GetRandom(STAR_REGION_PADDING.X, thisStarRegionSize.X - STAR_REGION_PADDING.X - 1)),
                            bigY * thisStarRegionSize.Y + (float)Math.Floor(ParisMath.GetRandom(STAR_REGION_PADDING.Y, thisStarRegionSize.Y - STAR_REGION_PADDING.Y - 1)),
                            0),
                        layer,
                        new Vector3(-STAR_BASE_SPEED * GetLayerSpeed(layer), 0, 0));
                    prevType = type;
                }
            }

            planets.Clear();
            if (ShouldSpawnPlanets)
            {
                // The planet count comes from a random draw bounded by 2 and 5.
                int planetCount = ParisMath.GetRandom(2, 5);

                // Generate planets
                // They generate on both sides of the planet camera which is always pointing at the middle of the space that the camera lives in.

                int generationAttempts = 0;
                bool validGenerationOccurred = true;
                // A failed placement ends the current pass, and passes repeat while placement has
                // failed, up to 10 in total. Planets already placed stay in both lists.
                do
                {
                    for (int i = 0; i < planetCount; ++i)
                    {
                        PlanetInfo planet;
                        if (GeneratePlanet(out planet))
                        {
                            AddItem(
                                StarfieldItemTypes.Planet,
                                planet.Anim,
                                planet.Position,
                                PLANET_LAYER_INDEX,
                                new Vector3(-PLANET_SPEED, 0, 0));

                            planets.Add(planet);
                        }
                        else
                        {
                            validGenerationOccurred = false;
                            break;
                        }
                    }
                    generationAttempts++;
                } while (generationAttempts < 10 && !validGenerationOccurred);
            }

            // Render walks items in list order, so ascending layer draws distant layers first.
            // List.Sort is not stable, so order within a layer is not kept.
            items.Sort(CompareItem);
        }

        static int CompareItem(StarfieldItem a, StarfieldItem b)
        {
            return a.Layer - b.Layer;
        }

        /// <summary>
        /// Tries up to 100 random positions within PLANET_VIEW_SIZE. A candidate is rejected if it
        /// lies closer than PLANET_MIN_DISTANCE to an accepted planet or reuses its animation. For
        /// example, candidates at (100,50) and (300,50) are 200 apart and are rejected. Returns
        /// false if all 100 attempts fail.
        /// </summary>
        private bool GeneratePlanet(out PlanetInfo planet)
        {
            planet = new PlanetInfo();

            int planetGenerationAttempts = 0;
            do
            {
                planet.Position = new Vector3(
                    ParisMath.GetRandom(0, PLANET_VIEW_SIZE.X),
                    ParisMath.GetRandom(0, PLANET_VIEW_SIZE.Y),
                    0);

                planet.Anim = GetRandomAnimation(StarfieldItemTypes.Planet);
                bool validGeneration = true;
                foreach (PlanetInfo otherPlanet in planets)
                {
                    if ((planet.Position - otherPlanet.Position).Length() < PLANET_MIN_DISTANCE
                        || planet.Anim == otherPlanet.Anim)
                    {
                        // It's too close, regenerate
                        validGeneration = false;
                        break;
                    }
                }
                if (validGeneration)
                    return true;

                planetGenerationAttempts++;
            } while (planetGenerationAttempts < 100);

            return false;
        }

        SpaceAnimList GetRandomAnimation(StarfieldItemTypes type)
        {
            SpaceAnimList[] anims = ANIMS_BY_TYPE[(int)type];
            return anims[ParisMath.GetRandom(0, anims.Length - 1)];
        }

        /// <summary>
        /// Recycles an inactive item if one exists. The loop does not break, so the last inactive
        /// item in the list is the one reused. Only when none is free is a new animator created,
        /// initialised and appended.
        /// </summary>
        void AddItem(StarfieldItemTypes type, SpaceAnimList anim, Vector3 position, int layer, Vector3 speed)
        {
            StarfieldItem item = null;

            // Find an inactive item to use.
            // These are free to resuse after all, so we reset them.
            foreach (StarfieldItem i in items)
            {
                if (!i.Active)
                {
                    item = i;
                }
            }

            if (item == null)
            {
                item = new StarfieldItem();
                item.Animator.AnimationSetPath = ANIMATION_SET_PATH;
                item.Animator.Init();
                items.Add(item);
            }

            ResetItem(item, type, anim, position, layer, speed);
        }

        void ResetItem(StarfieldItem item, StarfieldItemTypes type, SpaceAnimList anim, Vector3 position, int layer, Vector3 speed)
        {
            item.Active = true;
            item.Type = type;
            item.Animator.Reset();
            item.Animator.CurrentAnimation = (int)anim;
            // Starting at a random frame keeps items that share an animation out of step with each
            // other.
            item.Animator.CurrentFrameID = ParisMath.GetRandom(0, item.Animator.CurrentAnimationFrameCount - 1);
            item.Position = position;
            item.Layer = layer;
            item.Speed = speed;
        }

        /// <summary>
        /// Each layer is raised by 8 units per layer index; for example, layer 3 is drawn 24 units
        /// higher.
        /// </summary>
        public void Render(Vector3 cameraPosition, Vector3 parallaxPosition, float priority)
        {
            foreach (StarfieldItem s in items)
            {
                if (s.Active)
                {
                    bool shouldDraw = true;
                    Vector2 thisViewSize;
                    if (s.Layer != NEBULA_LAYER_INDEX && s.Layer != PLANET_LAYER_INDEX)
                    {
                        thisViewSize = STAR_VIEW_SIZE;
                    }
                    else
                    {
                        thisViewSize = PLANET_VIEW_SIZE;
                        shouldDraw = DrawPlanets;
                    }

                    if (shouldDraw)
                        s.Render(cameraPosition, parallaxPosition + new Vector3(0, -s.Layer * 8, 0), thisViewSize, priority);
                }
            }
        }

        public void Tick(Vector3 parallaxPosition, float deltaTime)
        {
            // Scaling deltaTime here slows, speeds up or freezes both movement and animation
            // together.
            deltaTime *= scrollSpeed;

            if (CheatManager.Singleton.IsActive((int)GameCheats.StarfieldCheat))
            {
                // Cheat keys: 8 speeds up by SPEEDUP_FACTOR, 9 restores normal speed, and 0
                // pauses.
                if (InputManager.Singleton.IsKeyJustPressed(Keys.D8))
                {
                    scrollSpeed = SPEEDUP_FACTOR;
                }
                if (InputManager.Singleton.IsKeyJustPressed(Keys.D9))
                {
                    scrollSpeed = 1f;
                }
                if (InputManager.Singleton.IsKeyJustPressed(Keys.D0))
                {
                    scrollSpeed = 0f;
                }
            }
            foreach (StarfieldItem s in items)
            {
                if (s.Active)
                    s.Tick(deltaTime);
            }
        }

        /// <summary>
        /// Records accepted planets so GeneratePlanet can check spacing and animation reuse against
        /// them.
        /// </summary>
        private struct PlanetInfo
        {
            public Vector3 Position;
            public SpaceAnimList Anim;
        }
    }

    public class Starfield : GameObject2d
    {
        public const string PROJECT_TEMPLATE = "Starfield";

        /// <summary>
        /// This view can be kept track of if you want an independent view rather than the infinite one from the world generation.
        /// This is used in the main menu.
        /// </summary>
        bool ownView = false;
        StarfieldView view;

        public StarfieldView View { get { return view; } }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get { return GameRenderPriority.GamePriority.Background; }
        }

        /// <summary>
        /// A view taken from GameInfo is shared and never rebuilt here. Without one, this object
        /// builds its own view with planets. Init must run before Render or Tick, because view is
        /// null until then.
        /// </summary>
        public override void Init()
        {
            base.Init();

            if (GameInfo.Singleton.Background != null)
            {
                ownView = false;
                view = GameInfo.Singleton.Background;
            }
            else
            {
                ownView = true;
                view = new StarfieldView(true);
                view.Init();
            }
        }

        #region Messaging

        protected override void AddMessageLinks()
        {
            base.AddMessageLinks();
            LinkMessage((int)MessageType.StarfieldHidePlanets);
        }

        #endregion

        public override void Reset()
        {
            base.Reset();

            // Only a view this object owns is regenerated and has its planets shown again on
            // reset.
            if (ownView)
            {
                view.Reset();
                view.DrawPlanets = true;
            }
        }
        
        public override void  Uninit()
        {
            base.Uninit();
        }

        public override void OnSuspendScene()
        {
            base.OnSuspendScene();

            // Ensure we aren't left in a state where the planets aren't drawing if they were hidden.
            view.DrawPlanets = true;
        }

        public override void ProcessMessage(ParisObject sender, int messageType, Paris.Engine.Messaging.MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);

            switch ((MessageType)messageType)
            {
                // Hides the planet and nebula layers until DrawPlanets is set again. On a shared
                // view this affects every user of that view.
                case MessageType.StarfieldHidePlanets:
                    if (view != null)
                        view.DrawPlanets = false;
                    break;
            }
        }

        /// <summary>
        /// Half the camera position, so the background scrolls at half the camera's rate. A camera
        /// at (200,100,0) gives (100,50,0), and no camera gives zero.
        /// </summary>
        public Vector3 GetOffset(GameCamera2d camera)
        {
            Vector3 offset = camera != null ? camera.Position * 0.5f : Vector3.Zero;
            return offset;
        }

        public override void Render()
        {
            base.Render();

            GameCamera2d camera = Scene2d.Active.CurrentCamera;
            view.Render(camera != null ? camera.Position : Vector3.Zero, GetOffset(camera), GetRenderPriority());
        }

        public override void  Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            GameCamera2d camera = Scene2d.Active.CurrentCamera;
            view.Tick(GetOffset(camera), deltaTime);
        }
    }
}
