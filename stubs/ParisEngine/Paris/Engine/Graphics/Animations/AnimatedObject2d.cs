// Engine stand-in: AnimatedObject2d, a sprite that plays the animations of an animation set.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Context;

namespace Paris.Engine.Graphics.Animations
{
	/// <summary>
	/// Plays one animation of the set at AnimationSetPath at a time, frame by frame, and draws
	/// the current frame at its position. Setting another animation starts it from its first
	/// frame; Replay starts the current one again. A set that is not in the content has blank
	/// frames of a usual length.
	/// </summary>
	public class AnimatedObject2d
	{
		/// <summary>
		/// How the sprite blinks: every BlinkTime seconds it switches between shown and blinked.
		/// </summary>
		public enum BlinkTypes
		{
			/// <summary>
			/// No blinking.
			/// </summary>
			None,
			/// <summary>
			/// The blinked phase is not drawn.
			/// </summary>
			Timed,
			/// <summary>
			/// The blinked phase is drawn at half alpha.
			/// </summary>
			AlphaBlend,

			NoBlink = None,
			Off = None,
			Normal = None,
			Hide = None,
			Cycle = None,
			LINEAR = None,
			Down = Timed,
			Visible = Timed,
		}

		private string animationSetPath;

		private int currentAnimation;

		private int currentFrameID;

		private float blinkTimer;

		public AnimatedObject2d()
		{
			Visible = true;
			AnimColor = Color.White;
			Scale = 1f;
			PlaySpeed = 1f;
		}

		/// <summary>
		/// The content path of the animation set; the set is loaded by Init.
		/// </summary>
		public string AnimationSetPath
		{
			get { return animationSetPath; }
			set
			{
				if (animationSetPath != value)
				{
					animationSetPath = value;
					AnimationData = null;
				}
			}
		}

		public AnimatedObject2dData AnimationData { get; set; }

		public Vector3 Position { get; set; }

		public Vector2 Position2D
		{
			get { return new Vector2(Position.X, Position.Y); }
			set { Position = new Vector3(value, Position.Z); }
		}

		public bool Visible { get; set; }

		public Color AnimColor { get; set; }

		/// <summary>
		/// In radians, around the frame's origin.
		/// </summary>
		public float Rotation { get; set; }

		public float Scale { get; set; }

		public bool HorizontalFlipped { get; set; }

		public bool VerticalFlipped { get; set; }

		/// <summary>
		/// How fast the animation plays (1 at its own speed).
		/// </summary>
		public float PlaySpeed { get; set; }

		/// <summary>
		/// While set, Tick does not advance the animation.
		/// </summary>
		public bool Paused { get; set; }

		/// <summary>
		/// When set, an animation that reaches its end stays on its last frame instead of looping.
		/// </summary>
		public bool CycleOnLastFrame { get; set; }

		/// <summary>
		/// Index of the set's texture the frames are drawn from (the palette).
		/// </summary>
		public int CurrentAnimationTexture { get; set; }

		/// <summary>
		/// Drawn instead of the frames' texture while set.
		/// </summary>
		public Texture2D OverrideTexture { get; set; }

		public BlinkTypes BlinkType { get; set; }

		/// <summary>
		/// Seconds between two switches of a blink.
		/// </summary>
		public float BlinkTime { get; set; }

		/// <summary>
		/// True while a blink is in its blinked phase.
		/// </summary>
		public bool IsBlinking { get; private set; }

		/// <summary>
		/// Seconds spent on the current frame.
		/// </summary>
		public float Delay { get; set; }

		/// <summary>
		/// Seconds since the current animation started.
		/// </summary>
		public float CurrentTimeInAnimation { get; private set; }

		/// <summary>
		/// True once the animation reached its end (for a looping one, on the tick it looped).
		/// </summary>
		public bool Finished { get; private set; }

		/// <summary>
		/// True when the last Tick moved to another frame.
		/// </summary>
		public bool HasJustChangedFrame { get; private set; }

		public int CurrentAnimation
		{
			get { return currentAnimation; }
			set
			{
				if (currentAnimation != value)
				{
					currentAnimation = value;
					Replay();
				}
			}
		}

		public int CurrentFrameID
		{
			get { return currentFrameID; }
			set
			{
				currentFrameID = value;
				int count = CurrentAnimationFrameCount;
				if (count > 0 && currentFrameID >= count)
				{
					currentFrameID = count - 1;
				}
				if (currentFrameID < 0)
				{
					currentFrameID = 0;
				}
			}
		}

		/// <summary>
		/// How many animations the set has.
		/// </summary>
		public int AnimationCount
		{
			get { return AnimationData != null ? AnimationData.AnimationList.Count : 0; }
		}

		public int CurrentAnimationFrameCount
		{
			get
			{
				AnimatedObject2dData.Animation animation = GetAnimation(currentAnimation);
				return animation != null ? animation.frame.Count : 0;
			}
		}

		public AnimatedObject2dData.Frame CurrentFrame
		{
			get
			{
				AnimatedObject2dData.Animation animation = GetAnimation(currentAnimation);
				if (animation == null || currentFrameID < 0 || currentFrameID >= animation.frame.Count)
				{
					return null;
				}
				return animation.frame[currentFrameID];
			}
		}

		/// <summary>
		/// The texture the current frame is drawn from.
		/// </summary>
		public Texture2D Texture
		{
			get
			{
				if (OverrideTexture != null)
				{
					return OverrideTexture;
				}
				AnimatedObject2dData.Frame frame = CurrentFrame;
				if (AnimationData == null || frame == null)
				{
					return null;
				}
				int index = frame.texture + CurrentAnimationTexture;
				return index >= 0 && index < AnimationData.Texture.Count ? AnimationData.Texture[index] : null;
			}
		}

		/// <summary>
		/// Loads the animation set; with no content manager (no host running) the set is blank.
		/// </summary>
		public void Init()
		{
			if (AnimationData == null && !string.IsNullOrEmpty(animationSetPath) && ContextManager.Singleton != null)
			{
				AnimationData = ContextManager.Singleton.LoadContent<AnimatedObject2dData>(animationSetPath);
				AnimationData.LoadTextures(GetFolder(animationSetPath));
			}
			if (AnimationData == null)
			{
				AnimationData = AnimatedObject2dData.CreatePlaceholder();
			}
		}

		/// <summary>
		/// Back to the first frame of the first animation, shown, with no blink.
		/// </summary>
		public void Reset()
		{
			currentAnimation = 0;
			Replay();
			Visible = true;
			Paused = false;
			PlaySpeed = 1f;
			BlinkType = BlinkTypes.None;
			IsBlinking = false;
			blinkTimer = 0f;
		}

		public void Uninit()
		{
			AnimationData = null;
		}

		/// <summary>
		/// Starts the current animation again from its first frame.
		/// </summary>
		public void Replay()
		{
			currentFrameID = 0;
			Delay = 0f;
			CurrentTimeInAnimation = 0f;
			Finished = false;
			HasJustChangedFrame = true;
		}

		public void SetPosition(Vector3 position)
		{
			Position = position;
		}

		public void SetPosition(Vector2 position)
		{
			Position = new Vector3(position, Position.Z);
		}

		/// <summary>
		/// Advances the animation and the blink by deltaTime seconds.
		/// </summary>
		public void Tick(float deltaTime)
		{
			HasJustChangedFrame = false;
			TickBlink(deltaTime);
			AnimatedObject2dData.Animation animation = GetAnimation(currentAnimation);
			if (Paused || animation == null || animation.frame.Count == 0)
			{
				return;
			}
			bool loops = animation.loop && !CycleOnLastFrame;
			if (loops)
			{
				Finished = false;
			}
			else if (Finished)
			{
				return;
			}
			deltaTime *= PlaySpeed;
			CurrentTimeInAnimation += deltaTime;
			Delay += deltaTime;
			while (true)
			{
				float duration = animation.frame[currentFrameID].frameDuration;
				if (duration <= 0f || Delay < duration)
				{
					break;
				}
				if (currentFrameID + 1 < animation.frame.Count)
				{
					Delay -= duration;
					currentFrameID++;
					HasJustChangedFrame = true;
				}
				else if (loops)
				{
					Delay -= duration;
					currentFrameID = 0;
					HasJustChangedFrame = true;
					Finished = true;
				}
				else
				{
					Delay = duration;
					Finished = true;
					break;
				}
			}
		}

		public void Render()
		{
			Render(0f);
		}

		public void Render(float priority)
		{
			Render(priority, currentAnimation, currentFrameID);
		}

		public void Render(float priority, int animation, int frame)
		{
			Render(priority, animation, frame, CurrentAnimationTexture, AnimColor);
		}

		public void Render(float priority, int animation, int frame, int texture, Color color)
		{
			Render(Position2D, priority, animation, frame, texture, HorizontalFlipped, VerticalFlipped, color);
		}

		public void Render(Vector2 position, float priority, int animation, int frame, int texture, bool horizontalFlipped, bool verticalFlipped)
		{
			Render(position, priority, animation, frame, texture, horizontalFlipped, verticalFlipped, AnimColor);
		}

		/// <summary>
		/// Draws a frame of the set at position, tinted by color, from the set's texture at index
		/// texture (0 the frames' own, 1 their flash version, or a palette).
		/// </summary>
		public void Render(Vector2 position, float priority, int animation, int frame, int texture, bool horizontalFlipped, bool verticalFlipped, Color color)
		{
			if (!Visible || AnimationData == null)
			{
				return;
			}
			if (IsBlinking)
			{
				if (BlinkType == BlinkTypes.Timed)
				{
					return;
				}
				color *= 0.5f;
			}
			Texture2D drawn = OverrideTexture;
			if (drawn == null && texture != 0)
			{
				AnimatedObject2dData.Frame current = GetFrame(animation, frame);
				int index = (current != null ? current.texture : 0) + texture;
				if (index >= 0 && index < AnimationData.Texture.Count)
				{
					drawn = AnimationData.Texture[index];
				}
			}
			AnimationData.Render(position, animation, frame, texture, horizontalFlipped, verticalFlipped, Rotation, priority, Scale, color, drawn);
		}

		/// <summary>
		/// Draws the frame's rectangle.
		/// </summary>
		public void RenderDebug()
		{
			Renderer.Singleton.DrawRectangle(GetCurrentFrameRect(true), Color.Yellow);
		}

		/// <summary>
		/// The rectangle of the current frame, around the origin or (world) around Position.
		/// </summary>
		public Rectangle GetCurrentFrameRect(bool world = true)
		{
			AnimatedObject2dData.Frame frame = CurrentFrame;
			if (frame == null)
			{
				return Rectangle.Empty;
			}
			float x = HorizontalFlipped ? frame.pos.X - frame.rect.Width : -frame.pos.X;
			float y = VerticalFlipped ? frame.pos.Y - frame.rect.Height : -frame.pos.Y;
			Rectangle rect = new Rectangle((int)(x * Scale), (int)(y * Scale), (int)(frame.rect.Width * Scale), (int)(frame.rect.Height * Scale));
			if (world)
			{
				rect.Offset((int)Position.X, (int)Position.Y);
			}
			return rect;
		}

		/// <summary>
		/// The attack box of the current frame in the world, mirrored with the sprite; empty when
		/// the frame has none.
		/// </summary>
		public Rectangle GetAttackBox()
		{
			AnimatedObject2dData.Frame frame = CurrentFrame;
			if (frame == null || frame.AttackBox.IsEmpty)
			{
				return Rectangle.Empty;
			}
			Rectangle box = frame.AttackBox;
			if (HorizontalFlipped)
			{
				box.X = -box.X - box.Width;
			}
			if (VerticalFlipped)
			{
				box.Y = -box.Y - box.Height;
			}
			box.Offset((int)Position.X, (int)Position.Y);
			return box;
		}

		/// <summary>
		/// The vulnerability box of the current frame in the world: the frames of the content
		/// format carry none, so it is the area the frame covers while it is shown.
		/// </summary>
		public Rectangle GetVulnerabilityBox()
		{
			return Visible ? GetCurrentFrameRect(true) : Rectangle.Empty;
		}

		/// <summary>
		/// The hook point of the current frame relative to Position; the frames of the content
		/// format carry none, so it is zero (no hook point).
		/// </summary>
		public Vector2 GetHookPoint()
		{
			return Vector2.Zero;
		}

		/// <summary>
		/// How far the current animation is, from 0 at its start to 1 at its end.
		/// </summary>
		public float GetCurrentAnimTimeRatio()
		{
			float duration = GetAnimationDuration(currentAnimation);
			return duration > 0f ? MathHelper.Clamp(CurrentTimeInAnimation / duration, 0f, 1f) : 1f;
		}

		/// <summary>
		/// The length of an animation of the set, in seconds.
		/// </summary>
		public float GetAnimationDuration(int animation)
		{
			AnimatedObject2dData.Animation anim = GetAnimation(animation);
			float duration = 0f;
			if (anim != null)
			{
				foreach (AnimatedObject2dData.Frame frame in anim.frame)
				{
					duration += frame.frameDuration;
				}
			}
			return duration;
		}

		private void TickBlink(float deltaTime)
		{
			if (BlinkType == BlinkTypes.None || BlinkTime <= 0f)
			{
				IsBlinking = false;
				blinkTimer = 0f;
				return;
			}
			blinkTimer += deltaTime;
			while (blinkTimer >= BlinkTime)
			{
				blinkTimer -= BlinkTime;
				IsBlinking = !IsBlinking;
			}
		}

		private AnimatedObject2dData.Frame GetFrame(int animation, int frame)
		{
			AnimatedObject2dData.Animation anim = GetAnimation(animation);
			return anim != null && frame >= 0 && frame < anim.frame.Count ? anim.frame[frame] : null;
		}

		private AnimatedObject2dData.Animation GetAnimation(int animation)
		{
			if (AnimationData == null || animation < 0)
			{
				return null;
			}
			if (!AnimationData.IsPlaceholder && animation >= AnimationData.AnimationList.Count)
			{
				return null;
			}
			return AnimationData.AnimationList[animation];
		}

		private static string GetFolder(string path)
		{
			int index = path.LastIndexOfAny(new char[] { '\\', '/' });
			return index >= 0 ? path.Substring(0, index + 1) : "";
		}
	}
}
