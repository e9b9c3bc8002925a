// Engine stand-in: DamageDisplay, the numbers a scene shows rising where damage or healing happened.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;

namespace Paris.Engine.Scene
{
	/// <summary>
	/// Numbers that rise from where they were added and fade away; an important one lasts
	/// longer. Digit type and player are kept with each number.
	/// </summary>
	public class DamageDisplay
	{
		/// <summary>
		/// The kinds of digits; the game passes the others by number.
		/// </summary>
		public enum DigitTypes
		{
			Heal = 9,
		}

		public const float DURATION = 0.8f;
		public const float IMPORTANT_DURATION = 1.6f;
		public const float RISE_SPEED = 24f;

		private class Entry
		{
			public int DigitType;
			public int PlayerID;
			public float Scale;
			public Vector2 Position;
			public int Amount;
			public Color Color;
			public Color Outline;
			public float Duration;
			public float Time;
		}

		private readonly List<Entry> entries = new List<Entry>();

		public int Count
		{
			get { return entries.Count; }
		}

		public void Add(int digitType, int playerID, bool important, float scale, Vector2 position, int amount, Color color, Color outline)
		{
			entries.Add(new Entry
			{
				DigitType = digitType,
				PlayerID = playerID,
				Scale = scale,
				Position = position,
				Amount = amount,
				Color = color,
				Outline = outline,
				Duration = important ? IMPORTANT_DURATION : DURATION,
			});
		}

		public void Tick(float deltaTime)
		{
			for (int i = entries.Count - 1; i >= 0; i--)
			{
				Entry entry = entries[i];
				entry.Time += deltaTime;
				entry.Position.Y -= RISE_SPEED * deltaTime;
				if (entry.Time >= entry.Duration)
				{
					entries.RemoveAt(i);
				}
			}
		}

		public void Render()
		{
			foreach (Entry entry in entries)
			{
				float alpha = 1f - entry.Time / entry.Duration;
				Renderer.Singleton.DrawTextAligned(0, entry.Position, entry.Amount.ToString(), entry.Color * alpha, entry.Outline * alpha, Renderer.Alignment.Center, entry.Scale, PrioritySettings.GetRenderPriority(PrioritySettings.Priority.Highest));
			}
		}
	}
}
