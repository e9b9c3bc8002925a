/*
 * Draws one texture as a cutscene cast at parent position + Position + Offset, tinted white with
 * the cast's Alpha. The texture is loaded through ContextManager whenever TexturePath is assigned,
 * except while the context reports serializing. In wrapped mode Render ends the renderer's current
 * batch and draws in a wrapping batch. Its source rectangle is shifted by Scrolling, so the image
 * tiles; then a normal batch is restarted. Only TexturePath and IsWrapped are persisted.
 */
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Graphics.Animations;

namespace Paris.Game.Cutscenes
{
    [DisplayName("Texture")]
    public class TextureCutsceneCast : CutsceneCast
    {
        #region Properties
		
		/// <summary>
		/// A plain stored position, unlike AnimationCutsceneCast, which forwards it to its
		/// animator; it is not persisted.
		/// </summary>
		public override Vector2 Position
		{
			get;
			set;
		}
		
        private string texturePath;
		[FilePath("2d\\", "PNG Image (.png)|*.png")]
        public string TexturePath
        {
            get
            {
                return texturePath;
            }
            set
            {
                texturePath = value;
                // Loading is skipped for an empty path and during serialization, so the texture
                // keeps its previous value (null for a new cast).
                if (!string.IsNullOrEmpty(texturePath) && !ContextManager.Singleton.Serializing)
                    texture = ContextManager.Singleton.LoadContent<Texture2D>(texturePath);
            }
        }
        private Texture2D texture;

        public bool IsWrapped { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Vector2 Scrolling { get; set; }

        #endregion
		public TextureCutsceneCast()
		{
            Scrolling = Vector2.Zero;
        }

        public override void Render(Vector2 parentPosition, float renderPriority)
        {
            if (IsVisible)
            {
                Renderer renderer = Renderer.Singleton;
                if (IsWrapped)
                {
                    // The current batch has to end before the wrapping batch can begin; a normal
                    // batch is begun again afterwards.
                    renderer.End();
                    SpriteBatch spriteBatch = renderer.SpriteBatch;
                    renderer.BeginWrap(false);
                    // The source rectangle is texture-sized but offset by Scrolling, and wrap
                    // sampling repeats the part that falls outside. For example, Scrolling (32,0)
                    // on a 256-wide texture shows columns 32..255 followed by 0..31.
                    // renderPriority is not used in this path.
                    spriteBatch.Draw(texture, parentPosition + Position + Offset,
                        new Rectangle((int)Scrolling.X, (int)Scrolling.Y, texture.Width, texture.Height),
                        new Color(Color.White, Alpha));
                    renderer.End();
                    renderer.Begin(false, Vector2.Zero);
                }
                else
                {
                    // The non-wrapped path draws through DrawTexture, which receives
                    // renderPriority.
                    renderer.DrawTexture(texture, Vector2.Zero, Vector2.Zero, parentPosition + Position + Offset, Vector2.Zero, 0, Vector2.Zero, SpriteEffects.None, new Color(Color.White, Alpha),renderPriority);
                }
            }
        }

        public override Rectangle GetSelectionZone()
        {
            // Texture bounds start at the origin and are not shifted by Position.
            if (texture != null) return texture.Bounds;
            return Rectangle.Empty;
        }

        #region Serialization
        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            TexturePath = reader.ReadString();
            IsWrapped = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);

            // BinaryWriter.Write(string) throws on null, so a missing path is written as an empty
            // string, which Read's assignment then skips loading.
            writer.Write(TexturePath ?? string.Empty);
            writer.Write(IsWrapped);
        }
        #endregion
    }
}
