// Engine stand-in: AnimatedObject2dData, an animation set: its animations, their frames, and the textures the frames are cut from.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Graphics;

namespace Paris.Engine.Context
{
	/// <summary>
	/// An animation set as loaded from content. Each frame is a rectangle of one of the set's
	/// textures, drawn with its pos as origin, for frameDuration seconds. A set whose file is not
	/// in the content is a placeholder: any animation asked for has blank frames of a usual length.
	/// </summary>
	public class AnimatedObject2dData
	{
		/// <summary>
		/// Frames and duration of each animation of a placeholder set.
		/// </summary>
		public const int PLACEHOLDER_FRAME_COUNT = 4;
		public const float PLACEHOLDER_FRAME_DURATION = 0.1f;
		public const int PLACEHOLDER_FRAME_SIZE = 16;

		public class Frame
		{
			/// <summary>
			/// Index of the texture in the set's textures.
			/// </summary>
			public int texture;
			public Rectangle rect;
			/// <summary>
			/// The point of the frame that is drawn at the object's position.
			/// </summary>
			public Vector2 pos;
			public float frameDuration;
			/// <summary>
			/// The area of the frame that hurts, from its origin; empty for none.
			/// </summary>
			public Rectangle AttackBox;
		}

		public class Animation
		{
			public string name = "";
			public bool loop;
			public List<Frame> frame = new List<Frame>();
		}

		/// <summary>
		/// The animations of a set; in a placeholder set, asking for one past the end adds blank
		/// ones up to it.
		/// </summary>
		public class AnimationCollection : List<Animation>
		{
			internal bool placeholder;

			public new Animation this[int index]
			{
				get
				{
					while (placeholder && index >= Count)
					{
						Add(CreateBlankAnimation());
					}
					return base[index];
				}
				set { base[index] = value; }
			}
		}

		public AnimatedObject2dData()
		{
			AnimationList = new AnimationCollection();
			TextureNames = new List<string>();
			Texture = new List<Texture2D>();
		}

		public AnimationCollection AnimationList { get; private set; }

		/// <summary>
		/// The file names of the textures, in the set's folder.
		/// </summary>
		public List<string> TextureNames { get; private set; }

		public List<Texture2D> Texture { get; private set; }

		public bool IsPlaceholder
		{
			get { return AnimationList.placeholder; }
		}

		public static AnimatedObject2dData CreatePlaceholder()
		{
			AnimatedObject2dData data = new AnimatedObject2dData();
			data.AnimationList.placeholder = true;
			data.AnimationList.Add(CreateBlankAnimation());
			return data;
		}

		private static Animation CreateBlankAnimation()
		{
			Animation animation = new Animation();
			for (int i = 0; i < PLACEHOLDER_FRAME_COUNT; i++)
			{
				Frame frame = new Frame();
				frame.rect = new Rectangle(0, 0, PLACEHOLDER_FRAME_SIZE, PLACEHOLDER_FRAME_SIZE);
				frame.frameDuration = PLACEHOLDER_FRAME_DURATION;
				animation.frame.Add(frame);
			}
			return animation;
		}

		/// <summary>
		/// Loads the set's textures from folder (ending with a backslash); those not in the
		/// content are blank.
		/// </summary>
		public void LoadTextures(string folder)
		{
			if (Texture.Count == TextureNames.Count)
			{
				return;
			}
			Texture.Clear();
			foreach (string name in TextureNames)
			{
				Texture.Add(ContextManager.Singleton.LoadContent<Texture2D>(folder + name, true));
			}
		}

		/// <summary>
		/// Draws one frame at position: the frame's pos lands on position, flipped, turned by
		/// rotation and scaled; overrideTexture, when given, replaces the frame's texture.
		/// </summary>
		public void Render(Vector2 position, int animation, int frame, int palette, bool horizontalFlip, bool verticalFlip, float rotation, float priority, float scale, Color color, Texture2D overrideTexture)
		{
			if (animation < 0 || frame < 0 || (!IsPlaceholder && animation >= AnimationList.Count))
			{
				return;
			}
			Animation anim = AnimationList[animation];
			if (frame >= anim.frame.Count)
			{
				return;
			}
			Frame current = anim.frame[frame];
			Texture2D texture = overrideTexture;
			if (texture == null && current.texture >= 0 && current.texture < Texture.Count)
			{
				texture = Texture[current.texture];
			}
			if (texture == null)
			{
				return;
			}
			Vector2 origin = current.pos;
			SpriteEffects effects = SpriteEffects.None;
			if (horizontalFlip)
			{
				effects |= SpriteEffects.FlipHorizontally;
				origin.X = current.rect.Width - origin.X;
			}
			if (verticalFlip)
			{
				effects |= SpriteEffects.FlipVertically;
				origin.Y = current.rect.Height - origin.Y;
			}
			Renderer.Singleton.DrawTexture(texture, current.rect, position, origin, rotation, scale, effects, color, priority);
		}
	}
}
