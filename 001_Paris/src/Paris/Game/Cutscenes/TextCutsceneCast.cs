/*
 * A cutscene cast that draws one localised string, looked up by TextID, at Position plus the
 * parent position plus Offset, using the chosen font, scale, alignment and colours, and fading
 * with the cast's Alpha. Read and Write store its fields in one fixed order after the base data.
 */
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Text")]
    public class TextCutsceneCast : CutsceneCast
    {
        #region Public Properties

        public Renderer.Alignment Alignment { get; set; }

        public FontData.FontType Font { get; set; }

        public float Scale { get; set; }

        public LocID TextID { get; set; }

        public Color TextColor { get; set; }

        public Color OutlineColor { get; set; }

        /// <summary>
        /// Excluded from XML serialisation, hidden from the property grid, and not stored by Read
        /// or Write.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public SetTextCutsceneAction CurrentTextAction { get; set; }

        public override Vector2 Position { get; set; }

        public bool DropShadow { get; set; }

        #endregion Public Properties

        #region Constructor

        public TextCutsceneCast()
        {
            TextColor = Color.White;
            OutlineColor = Color.Black;
            Scale = 1;
            // LocID.Count marks no text, so Render draws nothing until a real ID is set.
            TextID = LocID.Count;
        }

        #endregion Constructor

        #region Base Overrides

        public override void Render(Vector2 parentPosition, float renderPriority)
        {
            if (IsVisible && TextID != LocID.Count)
            {
                if (DropShadow)
                {
                    // With a drop shadow, the shadow is black and OutlineColor is ignored.
                    Renderer.Singleton.DrawTextAlignedDropShadow((int)Font, Position + parentPosition + Offset, new Vector2(0f, 1f),
                        LocManager.Singleton.GetString((int)TextID), new Color(TextColor, Alpha), Color.Transparent, new Color(Color.Black, Alpha), Alignment, Scale, renderPriority);
                }
                else
                {
                    // Without a drop shadow, the text gets an OutlineColor outline; both colours
                    // take the cast's Alpha.
                    Renderer.Singleton.DrawTextAligned((int)Font, Position + parentPosition + Offset,
                        LocManager.Singleton.GetString((int)TextID), new Color(TextColor, Alpha), new Color(OutlineColor, Alpha), Alignment, Scale, renderPriority);
                }
            }
        }

        public override Rectangle GetSelectionZone()
        {
            // The zone starts at Position and uses the unscaled measured size, so Scale,
            // Alignment, Offset and the parent position do not change it.
            Vector2 size = Renderer.Singleton.MeasureString((int)Font, LocManager.Singleton.GetString((int)TextID));

            return new Rectangle((int)Position.X, (int)Position.Y, (int)size.X, (int)size.Y);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            // Layout after the base data: alignment and font as one byte each, scale as a float,
            // TextID as a 32-bit int, two RGBA colours of four bytes each, and then the
            // drop-shadow flag, 19 bytes in all.
            Alignment = (Renderer.Alignment)reader.ReadByte();
            Font = (FontData.FontType)reader.ReadByte();
            Scale = reader.ReadSingle();
            TextID = (LocID)reader.ReadInt32();

            {
                // The braces scope r, g, b and a so that the outline block can reuse the same
                // names.
                byte r = reader.ReadByte();
                byte g = reader.ReadByte();
                byte b = reader.ReadByte();
                byte a = reader.ReadByte();

                TextColor = new Color(r, g, b, a);
            }

            {
                byte r = reader.ReadByte();
                byte g = reader.ReadByte();
                byte b = reader.ReadByte();
                byte a = reader.ReadByte();

                OutlineColor = new Color(r, g, b, a);
            }

            DropShadow = reader.ReadBoolean();

        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            // Fields must be written in exactly the order Read consumes them; the casts to byte
            // keep only the low eight bits of each enum value.
            writer.Write((byte)Alignment);
            writer.Write((byte)Font);
            writer.Write(Scale);
            writer.Write((int)TextID);

            writer.Write(TextColor.R);
            writer.Write(TextColor.G);
            writer.Write(TextColor.B);
            writer.Write(TextColor.A);

            writer.Write(OutlineColor.R);
            writer.Write(OutlineColor.G);
            writer.Write(OutlineColor.B);
            writer.Write(OutlineColor.A);

            writer.Write(DropShadow);
        }

        #endregion Base Overrides
    }
}
