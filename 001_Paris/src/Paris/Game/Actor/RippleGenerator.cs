/*
 * Simulates a one-dimensional row of water cells and spawns splash effects where the wave is high
 * enough. Width and WaveSpacing set the cell count: Width 128 with spacing 16 gives 8 cells.
 * Splash injects a height into one cell. Each Tick first checks every cell against the splash
 * thresholds and the neighbour cooldowns, spawning pooled SplashFX objects. It then smooths and
 * damps the heights in fixed 0.02-second steps, using two height arrays that swap after each pass.
 * The editor and debug renders draw the cells and the current wave profile.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Paris.Game;
using System;
using System.Linq;
using System.ComponentModel;

namespace Paris.Game.Actor
{
    class RippleGenerator : GameObject2d
    {
        const float FRAME_TIME = 0.02f;
        const int ITERATION_COUNT = 1;

        public const string TEMPLATE = "FX\\RippleGenerator";

        public RippleGenerator()
        {
            Width = 128;
        }

        #region Public Properties

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Spacing in pixels between each wave cell in the ripple generator.")]
        [Category("Class")]
        public int WaveSpacing { get; set; }

        [Description("Damping factor to apply to ripples (should be less than 1 or the waves will never stop).")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        public float Damping { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Maximum tolerated time since last wave spawned in an adjacent cell. If too soon, wait to spawn a wave in this cell.")]
        public float AdjacentWaveTolerance { get; set; }

        [Description("Minimum height required to spawn a small wave")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        public float SmallSplashHeightRequirement { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Amount of cooldown to apply after a small wave is spawned")]
        public float SmallSplashCooldown { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Description("Minimum height required to spawn a large wave")]
        [Category("Class")]
        public float LargeSplashHeightRequirement { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        [Description("Amount of cooldown to apply after a large wave is spawned")]
        public float LargeSplashCooldown { get; set; }

        [Description("Base intensity (before multipliers) to use when causing a splash, outside code will just use multipliers like 1x or 2x to say 'more' or 'less' intense.")]
        [Category("Class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public float SplashInitialIntensity { get; set; }

        [Description("Offset of the splash effect rleative the center of the splash cell")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [Category("Class")]
        public Vector3 SplashSpawnOffset { get; set; }

        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        [Description("Width in pixels for the ripple generator to cover.")]
        [Category("Instance")]
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = Math.Max(value, 0);
                int cellCount = SplashCellCount;
                if (waveHeights == null || cellCount > waveHeights.Length)
                {
                    waveHeights = new float[cellCount];
                    waveNextHeights = new float[cellCount];
                    waveTimers = new float[cellCount];
                }
            }
        }

        private int width;

        /// <summary>
        /// Integer division drops any remainder: width 130 with spacing 16 gives 8 cells. A spacing
        /// of zero or less yields a single cell.
        /// </summary>
        public int SplashCellCount
        {
            get
            {
                if(WaveSpacing <= 0)
                {
                    return 1;
                }

                return Width / WaveSpacing;
            }
        }
        #endregion

        float[] waveHeights;
        float[] waveNextHeights;
        float[] waveTimers;

        float frameAccumulator;
        float renderPriorityOverride;
        #region Public Methods

        public override void Init()
        {
            base.Init();
            // Reserves two pooled splash objects per cell, using the cell count at the time Init
            // runs.
            GameObjectPoolManager.Singleton.AddPool("FX\\SplashFX", SplashCellCount * 2);
        }

        public override void Reset()
        {
            base.Reset();
            // -1 is passed on unchanged to every spawned splash until SetPriorityOverride replaces
            // it.
            renderPriorityOverride = -1f;

            for (int i = 0; i < waveHeights.Length; i++)
            {
                waveHeights[i] = 0;
                waveNextHeights[i] = 0;
                waveTimers[i] = 0;
            }
        }

        /// <summary>
        /// Outlines each cell as a WaveSpacing-by-8 box and marks its centre with a 2x2 box; the
        /// positions are relative to pos.
        /// </summary>
        public void RenderBoxes(Vector3 pos)
        {
            for(int i = 0; i < SplashCellCount; i++)
            {
                Renderer.Singleton.DrawRectangle(new Rectangle(i * WaveSpacing, 0, WaveSpacing, 8).OffsetExt(pos), Color.Cyan);
                Renderer.Singleton.DrawRectangle(new Rectangle(i * WaveSpacing + WaveSpacing / 2 - 1, 3, 2, 2).OffsetExt(pos), Color.DarkCyan);
            }
        }
        public void SetPriorityOverride(float priority)
        {
            this.renderPriorityOverride = priority;
        }
        public override void RenderEditor()
        {
            base.RenderEditor();

            if (Selected)
            {
                Renderer.Singleton.DrawRectangle(GetSelectionZone(), Color.LimeGreen);
                RenderBoxes(Position);
            }
            else
            {
                Renderer.Singleton.DrawRectangle(GetSelectionZone(), Color.Gray);
            }
        }

        public override void RenderDebug()
        {
            base.RenderDebug();
            RenderBoxes(Position);
            Renderer rend = Renderer.Singleton;
            Vector2 p = Position2D - 4 * Vector2.UnitY * 8;

            for (int i = 1; i < waveHeights.Length; i++)
            {
                rend.DrawLine(p + new Vector2(WaveSpacing * (i - 1 + 0.5f), -waveHeights[i - 1]), p + new Vector2((WaveSpacing * (i + 0.5f)), -waveHeights[i]), Color.Magenta);
            }

            
        }

        public void Splash(int cellIndex, float intensityFactor)
        {
            // Out-of-range indexes are ignored. The cell is overwritten rather than added to, so a
            // second splash on the same cell replaces the first.
            if(cellIndex >= 0 && cellIndex < waveHeights.Length && cellIndex < SplashCellCount)
            {
                waveHeights[cellIndex] = SplashInitialIntensity * intensityFactor;
            }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            // compute new wave heights for everything
            int cellCount = SplashCellCount;
            // reduce timers:
            for(int i = 0; i < cellCount; i++)
            {
                // A cell qualifies when its height exceeds the small threshold and its own
                // cooldown has run out. Both neighbours' remaining cooldowns must also be at or
                // below AdjacentWaveTolerance. The left neighbour's timer has already been reduced
                // this tick; the right one's has not.
                if(waveHeights[i] > SmallSplashHeightRequirement && waveTimers[i] <= 0)
                {
                    if((i <= 0 || waveTimers[i - 1] <= AdjacentWaveTolerance) && (i >= cellCount-1 || waveTimers[i + 1] <= AdjacentWaveTolerance))
                    {
                        waveTimers[i] = SmallSplashCooldown;
                        // pick what type of splash to use:
                        SplasheffectsAnimList splashAnim = SplasheffectsAnimList.WaterSplashsmall;
                        if(waveHeights[i] > LargeSplashHeightRequirement)
                        {
                            // Above the large threshold, the small cooldown just set is replaced
                            // by the large one.
                            waveTimers[i] = LargeSplashCooldown;
                            splashAnim = SplasheffectsAnimList.WaterSplashbig;
                        }
                        // actually spawn the splash:
                        FX splash = (FX)GameObjectPoolManager.Singleton.SpawnObject("FX\\SplashFX", Position + new Vector3(i * WaveSpacing + WaveSpacing / 2, 0, 0) + SplashSpawnOffset, false, false);
                        if (splash != null)
                        {
                            splash.Animator.CurrentAnimation = (int)splashAnim;
                            splash.SetPriorityOverride(renderPriorityOverride);
                        }
                    }
                }
                // Timers keep decreasing below zero, so a long-idle cell carries a large negative
                // value.
                waveTimers[i] -= deltaTime;
            }

            frameAccumulator += deltaTime;
            // Fixed-step integration: a deltaTime of 0.05 runs two steps and carries 0.01 into the
            // next frame.
            while (frameAccumulator >= FRAME_TIME)
            {
                frameAccumulator -= FRAME_TIME;
                for (int c = 0; c < ITERATION_COUNT; c++)
                {
                    for (int i = 0; i < cellCount; i++)
                    {
                        // compute next height
                        // average position's height with points within 2 positions
                        float height = waveHeights[i];
                        int count = 1;
                        // Averages the cell with up to two neighbours on each side; cells near the
                        // ends use fewer. Cell 0 averages cells 0 to 2 (count 3), while an
                        // interior cell averages five values.
                        if (i > 1)
                        {
                            height += waveHeights[i - 2];
                            count++;
                        }
                        if (i > 0)
                        {
                            height += waveHeights[i - 1];
                            count++;
                        }
                        if (i < cellCount - 1)
                        {
                            height += waveHeights[i + 1];
                            count++;
                        }
                        if (i < cellCount - 2)
                        {
                            height += waveHeights[i + 2];
                            count++;
                        }

                        // Example: heights 0, 0, 10, 0, 0 with Damping 0.9 give cell 2 a next
                        // height of 10 / 5 * 0.9 = 1.8. Results below 0.01, negatives included,
                        // are snapped to zero.
                        waveNextHeights[i] = (height / count) * Damping;
                        if (waveNextHeights[i] < 0.01f)
                            waveNextHeights[i] = 0;

                    }

                    // swap arrays
                    float[] temp = waveHeights;
                    waveHeights = waveNextHeights;
                    waveNextHeights = temp;
                }
            }
        }

        public override Rectangle GetSelectionZone()
        {
            // The selection box is at least 8 pixels wide, so a zero-width generator can still be
            // picked in the editor.
            return new Rectangle(0, 0, Math.Max(Width, 8), 8).OffsetExt(Position);
        }
        #endregion
    }
}
