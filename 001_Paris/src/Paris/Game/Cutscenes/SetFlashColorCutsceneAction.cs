/*
 * Sets the color of an animation cast's flash overlay, the second draw that
 * AnimationCutsceneCast.Render makes when RenderFlashTexture is on. Unlike the anim color action,
 * all four channels of TargetColor are used, converted to premultiplied form. Other cast types are
 * ignored.
 */
using System.ComponentModel;
using System.IO;
using Microsoft.Xna.Framework;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Set Anim Flash Color")]
    public class SetFlashColorCutsceneAction : CutsceneAction
    {
        #region Properties

        private Color targetColor;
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

        public override string UIDisplay
        {
            get
            {
                // Displayed in ARGB order with alpha first, e.g. A=128, R=255, G=0, B=0 gives
                // "#80FF0000".
                return string.Format("Set Anim Flash Color on '{4}' to #{3:X2}{0:X2}{1:X2}{2:X2}", TargetColor.R, TargetColor.G, TargetColor.B, TargetColor.A, CastName);
            }
        }

        #endregion

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            var animCast = cast as AnimationCutsceneCast;
            if (animCast != null)
            {
                // FromNonPremultiplied scales RGB by alpha, so (255,0,0,128) becomes about
                // (128,0,0,128).
                animCast.FlashColor = Color.FromNonPremultiplied(TargetColor.R, TargetColor.G, TargetColor.B, TargetColor.A);
            }
        }

        #region Serialization

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            // Four bytes in R, G, B, A order, matching Write.
            byte r = reader.ReadByte();
            byte g = reader.ReadByte();
            byte b = reader.ReadByte();
            byte a = reader.ReadByte();

            TargetColor = new Color(r, g, b, a);
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            writer.Write(TargetColor.R);
            writer.Write(TargetColor.G);
            writer.Write(TargetColor.B);
            writer.Write(TargetColor.A);
        }

        #endregion
    }
}
