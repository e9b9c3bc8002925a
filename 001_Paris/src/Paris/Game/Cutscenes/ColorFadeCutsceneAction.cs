/*
 * Fades the RGB tint of an animation cast from its color at Start to TargetColor over Duration
 * seconds. Start resets the timer and records the starting color. Each Tick interpolates by the
 * elapsed fraction and then advances the timer, and IsDone turns true once the timer reaches
 * Duration. Alpha is not faded; every tick takes it from the cast's current Alpha. For casts of
 * other types the color is left alone, but the timer still runs.
 */
using System.ComponentModel;
using System.IO;
using Microsoft.Xna.Framework;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Anim Color Fade")]
    public class ColorFadeCutsceneAction : CutsceneAction
    {
        #region Properties

        /// <summary>
        /// Seconds elapsed since Start; IsDone compares it with Duration.
        /// </summary>
        private float timer;

        /// <summary>
        /// Captured in Start, and only when the cast is an AnimationCutsceneCast.
        /// </summary>
        private Color startColor;

        private Color targetColor;
        [Category("Specific")]
        public Color TargetColor
        {
            get
            {
                return targetColor;
            }
            set
            {
                targetColor = value;

                updateUIDisplay();
            }
        }

        private float duration;
        [Category("Specific")]
        public float Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;

                updateUIDisplay();
            }
        }

        public override string UIDisplay
        {
            get
            {
                // Shows RGB only, as two-digit hex each, e.g. R=255, G=128, B=0 gives "#FF8000";
                // TargetColor's alpha is not shown.
                return string.Format("Fade color on '{4}' to #{0:X2}{1:X2}{2:X2} during {3} seconds", TargetColor.R, TargetColor.G, TargetColor.B, Duration, CastName);
            }
        }

        public override bool IsDone
        {
            get
            {
                return timer >= Duration;
            }
        }

        #endregion

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);
            timer = 0;

            AnimationCutsceneCast animCast = CastInstance as AnimationCutsceneCast;
            if (animCast != null)
            {
                startColor = animCast.Animator.AnimColor;
            }
        }

        public override void Tick(float deltaTime)
        {
            AnimationCutsceneCast animCast = CastInstance as AnimationCutsceneCast;
            if (animCast != null)
            {
                // The fraction is computed before the timer advances, so the first tick uses 0 and
                // applies the exact start color. For example, with Duration 2 and timer 1 the
                // fraction is 0.5, and R fading from 0 to 200 becomes 100.
                float completionP = (timer / Duration);
                Color newColor = new Color((int)ParisMath.Lerp(startColor.R, TargetColor.R, completionP),
                                           (int)ParisMath.Lerp(startColor.G, TargetColor.G ,completionP),
                                           (int)ParisMath.Lerp(startColor.B, TargetColor.B, completionP),
                                           (int)(CastInstance.Alpha * 255));
                animCast.Animator.AnimColor = newColor;
            }

            timer += deltaTime;
            base.Tick(deltaTime);
        }

        #region Serialization

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            // Reads Duration, then four bytes in R, G, B, A order, matching Write.
            Duration = reader.ReadSingle();

            byte r = reader.ReadByte();
            byte g = reader.ReadByte();
            byte b = reader.ReadByte();
            byte a = reader.ReadByte();

            TargetColor = new Color(r, g, b, a);
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(Duration);

            writer.Write(TargetColor.R);
            writer.Write(TargetColor.G);
            writer.Write(TargetColor.B);
            writer.Write(TargetColor.A);
        }

        #endregion
    }
}
