using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;

namespace Paris.Game
{
	/// <summary>
	/// Text typed out letter by letter in a box: wrapped to the box width, shown one block of lines
	/// (as many as the box height holds) at a time, with a sound as letters appear. A colour code
	/// "|cRRGGBBAA|" (FlinthookColors.ToTributeTextCode) in the text switches the colour of what
	/// follows.
	/// </summary>
	public class Dialog
	{
		private class Segment
		{
			public string Text;
			public Color? Color;
		}

		private class Line
		{
			public List<Segment> Segments = new List<Segment>();
			public int Length;
			public float Width;
		}

		public Vector2 Position { get; set; }
		public Vector2 BoxSize { get; set; }
		/// <summary>
		/// Offset of the more-text arrow from the bottom right of the box.
		/// </summary>
		public Vector2 Offset { get; set; }
		/// <summary>
		/// Margin between the box and the text, on each side.
		/// </summary>
		public Vector2 TextOffset { get; set; }
		public Vector2 LineOffset { get; set; }
		public int FontType { get; set; }
		public Color TextColor { get; set; }
		public Vector2 DropShadowOffset { get; set; }
		public Color DropShadowColor { get; set; }
		public bool CenterText { get; set; }
		/// <summary>
		/// Letters per second; zero or less shows a block at once.
		/// </summary>
		public float TextSpeed { get; set; }
		/// <summary>
		/// Sound played as letters appear; negative for none.
		/// </summary>
		public int TextSound { get; set; }
		public string BoxTexture { get; set; }
		public string MoreArrowPath { get; set; }
		public float Priority { get; set; }

		/// <summary>
		/// True until the last block has been fully shown.
		/// </summary>
		public bool IsPlaying
		{
			get { return lines.Count > 0 && !OnEndOfLine; }
		}

		/// <summary>
		/// True once the last block is fully shown.
		/// </summary>
		public bool OnEndOfLine
		{
			get { return lines.Count > 0 && BlockComplete && blockStart + BlockLines >= lines.Count; }
		}

		public int NbLines
		{
			get { return lines.Count; }
		}

		public int WidestLineSize
		{
			get
			{
				float widest = 0f;
				foreach (Line line in lines)
				{
					widest = Math.Max(widest, line.Width);
				}
				return (int)Math.Ceiling(widest);
			}
		}

		public Dialog()
		{
			TextColor = Color.White;
			DropShadowColor = Color.Black;
			LineOffset = new Vector2(0f, 10f);
			TextSpeed = 60f;
			TextSound = -1;
		}

		public void Init()
		{
			boxTexture = string.IsNullOrEmpty(BoxTexture) ? null : ContextManager.Singleton.LoadContent<Texture2D>(BoxTexture);
			moreArrow = null;
			if (!string.IsNullOrEmpty(MoreArrowPath))
			{
				moreArrow = new AnimatedObject2d();
				moreArrow.AnimationSetPath = MoreArrowPath;
				moreArrow.Init();
				moreArrow.Reset();
			}
		}

		public void Play(string text)
		{
			Play(text, null);
		}

		/// <summary>
		/// Starts typing the text from its first block; onEnd is called once the last block is
		/// fully shown.
		/// </summary>
		public void Play(string text, Action onEnd)
		{
			lines.Clear();
			Wrap(text ?? string.Empty);
			blockStart = 0;
			shown = 0f;
			endCallback = onEnd;
			if (TextSpeed <= 0f)
			{
				shown = BlockLength;
			}
			CheckEnd();
		}

		public void Stop()
		{
			lines.Clear();
			blockStart = 0;
			shown = 0f;
			endCallback = null;
		}

		/// <summary>
		/// Shows the rest of the current block, or, when it is already shown, moves to the next
		/// block.
		/// </summary>
		public void GoToEndOfBlock()
		{
			if (!BlockComplete)
			{
				shown = BlockLength;
			}
			else if (blockStart + BlockLines < lines.Count)
			{
				blockStart += BlockLines;
				shown = TextSpeed <= 0f ? BlockLength : 0f;
			}
			CheckEnd();
		}

		public void Tick(float deltaTime)
		{
			if (moreArrow != null)
			{
				moreArrow.Tick(deltaTime);
			}
			if (lines.Count == 0 || BlockComplete)
			{
				return;
			}
			int before = (int)shown;
			shown = Math.Min(shown + TextSpeed * deltaTime, BlockLength);
			if ((int)shown > before && TextSound >= 0 && !AudioManager.Singleton.IsSoundPlaying(TextSound))
			{
				AudioManager.Singleton.PlaySound(TextSound, -1);
			}
			CheckEnd();
		}

		public void Render()
		{
			Renderer renderer = Renderer.Singleton;
			if (boxTexture != null)
			{
				renderer.DrawTexture(boxTexture, Vector2.Zero, new Vector2(boxTexture.Width, boxTexture.Height), Position, BoxSize, 0f, Vector2.Zero, SpriteEffects.None, Color.White, Priority);
			}

			int remaining = (int)shown;
			float wrapWidth = WrapWidth;
			for (int i = blockStart; i < Math.Min(lines.Count, blockStart + BlockLines) && remaining > 0; i++)
			{
				Line line = lines[i];
				Vector2 pos = Position + TextOffset + LineOffset * (i - blockStart);
				if (CenterText && wrapWidth > 0f)
				{
					pos.X += (wrapWidth - line.Width) / 2f;
				}
				Color color = TextColor;
				foreach (Segment segment in line.Segments)
				{
					if (segment.Color.HasValue)
					{
						color = segment.Color.Value;
						continue;
					}
					string text = segment.Text.Length > remaining ? segment.Text.Substring(0, remaining) : segment.Text;
					remaining -= text.Length;
					if (DropShadowOffset != Vector2.Zero)
					{
						renderer.DrawTextAligned(FontType, pos + DropShadowOffset, text, DropShadowColor, Color.Transparent, Renderer.Alignment.TopLeft, 1f, Priority);
					}
					renderer.DrawTextAligned(FontType, pos, text, color, Color.Transparent, Renderer.Alignment.TopLeft, 1f, Priority);
					pos.X += renderer.MeasureString(FontType, segment.Text).X;
					if (remaining <= 0)
					{
						break;
					}
				}
			}

			if (moreArrow != null && BlockComplete && blockStart + BlockLines < lines.Count)
			{
				moreArrow.SetPosition(Position + BoxSize + Offset);
				moreArrow.Render();
			}
		}

		public void RenderEditor(bool selected)
		{
			Renderer.Singleton.DrawRectangle(new Rectangle((int)Position.X, (int)Position.Y, (int)BoxSize.X, (int)BoxSize.Y), selected ? Color.Yellow : Color.Gray);
		}

		private float WrapWidth
		{
			get { return BoxSize.X - TextOffset.X * 2f; }
		}

		/// <summary>
		/// Lines per block: as many as the box height holds, at least one; all of them with no box
		/// height.
		/// </summary>
		private int BlockLines
		{
			get
			{
				float height = BoxSize.Y - TextOffset.Y * 2f;
				if (height <= 0f || LineOffset.Y <= 0f)
				{
					return Math.Max(lines.Count, 1);
				}
				return Math.Max((int)(height / LineOffset.Y), 1);
			}
		}

		private int BlockLength
		{
			get
			{
				int length = 0;
				for (int i = blockStart; i < Math.Min(lines.Count, blockStart + BlockLines); i++)
				{
					length += lines[i].Length;
				}
				return length;
			}
		}

		private bool BlockComplete
		{
			get { return shown >= BlockLength; }
		}

		private void CheckEnd()
		{
			if (endCallback != null && OnEndOfLine)
			{
				Action callback = endCallback;
				endCallback = null;
				callback();
			}
		}

		/// <summary>
		/// Splits the text into lines no wider than the wrap width, breaking at spaces and at line
		/// breaks; a word wider than the box stays on its own line.
		/// </summary>
		private void Wrap(string text)
		{
			float wrapWidth = WrapWidth;
			foreach (string paragraph in text.Replace("\r", string.Empty).Split('\n'))
			{
				Line line = new Line();
				lines.Add(line);
				foreach (Segment word in SplitWords(paragraph))
				{
					if (word.Color.HasValue)
					{
						line.Segments.Add(word);
						continue;
					}
					float width = Renderer.Singleton.MeasureString(FontType, word.Text).X;
					if (wrapWidth > 0f && line.Length > 0 && line.Width + width > wrapWidth && word.Text.Trim().Length > 0)
					{
						Line next = new Line();
						foreach (Segment segment in line.Segments)
						{
							if (segment.Color.HasValue)
							{
								next.Segments.Add(segment);
							}
						}
						line = next;
						lines.Add(line);
						if (word.Text.StartsWith(" "))
						{
							word.Text = word.Text.TrimStart(' ');
							width = Renderer.Singleton.MeasureString(FontType, word.Text).X;
						}
					}
					line.Segments.Add(word);
					line.Length += word.Text.Length;
					line.Width += width;
				}
			}
		}

		/// <summary>
		/// Cuts a paragraph into words, each keeping the space before it, and colour codes.
		/// </summary>
		private static List<Segment> SplitWords(string paragraph)
		{
			List<Segment> words = new List<Segment>();
			StringBuilder word = new StringBuilder();
			int i = 0;
			while (i < paragraph.Length)
			{
				Color color;
				if (TryReadColorCode(paragraph, i, out color))
				{
					if (word.Length > 0)
					{
						words.Add(new Segment { Text = word.ToString() });
						word.Clear();
					}
					words.Add(new Segment { Color = color });
					i += COLOR_CODE_LENGTH;
					continue;
				}
				if (paragraph[i] == ' ' && word.Length > 0 && word[word.Length - 1] != ' ')
				{
					words.Add(new Segment { Text = word.ToString() });
					word.Clear();
				}
				word.Append(paragraph[i]);
				i++;
			}
			if (word.Length > 0)
			{
				words.Add(new Segment { Text = word.ToString() });
			}
			return words;
		}

		private static bool TryReadColorCode(string text, int index, out Color color)
		{
			color = Color.White;
			uint rgba;
			if (index + COLOR_CODE_LENGTH > text.Length || text[index] != '|' || text[index + 1] != 'c' || text[index + COLOR_CODE_LENGTH - 1] != '|' ||
				!uint.TryParse(text.Substring(index + 2, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgba))
			{
				return false;
			}
			color = new Color((int)(rgba >> 24), (int)((rgba >> 16) & 0xFF), (int)((rgba >> 8) & 0xFF), (int)(rgba & 0xFF));
			return true;
		}

		private const int COLOR_CODE_LENGTH = 11;

		private List<Line> lines = new List<Line>();
		private int blockStart;
		private float shown;
		private Action endCallback;
		private Texture2D boxTexture;
		private AnimatedObject2d moreArrow;
	}
}
