/*
 * Sets an animation cast's tint to TargetColor in one step at Start; other cast types are left
 * unchanged. Only TargetColor's RGB is applied, and its alpha is replaced by the cast's current
 * Alpha. The alpha byte is still saved and loaded.
 */
using System.ComponentModel;
using System.IO;
using Microsoft.Xna.Framework;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Set Anim Color")]
    public class SetAnimColorCutsceneAction : CutsceneAction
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
                // Shows RGB as hex only, in the same format as the color fade action.
                return string.Format("Set Anim Color on '{3}' to #{0:X2}{1:X2}{2:X2}", TargetColor.R, TargetColor.G, TargetColor.B, CastName);
            }
        }

        #endregion

        public override void Start(CutsceneCast cast)
        {
            base.Start(cast);

            var animCast = cast as AnimationCutsceneCast;
            if (animCast != null)
            {
                // The Color(Color, float) constructor keeps the RGB and takes alpha from
                // cast.Alpha, so the tint keeps the cast's current transparency.
                animCast.Animator.AnimColor = new Color(TargetColor, cast.Alpha);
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
