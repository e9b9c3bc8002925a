// Engine stand-in: Helpers, small list and colour helpers the game shares.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Paris.Engine.System.Helper
{
	public static class Helpers
	{
		/// <summary>
		/// Puts the items in a random order drawn from random (Fisher-Yates), so the same stream
		/// gives the same order.
		/// </summary>
		public static void Shuffle<T>(this IList<T> list, Random random)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				T item = list[i];
				list[i] = list[j];
				list[j] = item;
			}
		}

		/// <summary>
		/// Lays color over baseColor as far as color's alpha goes; the result keeps baseColor's
		/// alpha.
		/// </summary>
		public static Color MixColorMerge(Color color, Color baseColor)
		{
			Color opaque = new Color(color.R, color.G, color.B, baseColor.A);
			return Color.Lerp(baseColor, opaque, color.A / 255.0f);
		}
	}
}
