/*
 * Round-trips a direction through MainController's DirToByte and ByteToDir, reached from a nested
 * subclass, and checks both the byte and the direction it decodes to.
 */
using Microsoft.Xna.Framework;
using Paris.Game.Controller;
using Xunit;

namespace Paris.Tests
{
	/// <summary>
	/// The one-byte direction a controller's packet carries for a remote player.
	/// </summary>
	public class ControllerTests
	{
		private class Packets : MainController
		{
			public Vector2 RoundTrip(Vector2 direction, out byte packed)
			{
				packed = DirToByte(direction);
				return ByteToDir(packed);
			}
		}

		[Theory]
		[InlineData(-0.3f, 0.8f, 5, -1f, 1f)]
		[InlineData(0.5f, -2f, 10, 1f, -1f)]
		[InlineData(0f, -1f, 8, 0f, -1f)]
		[InlineData(0f, 0f, 0, 0f, 0f)]
		public void DirectionIsPackedIntoOneByteByItsSigns(float x, float y, byte expected, float decodedX, float decodedY)
		{
			byte packed;
			Vector2 decoded = new Packets().RoundTrip(new Vector2(x, y), out packed);

			// Only the signs survive: (0.5, -2) comes back as (1, -1).
			Assert.Equal(expected, packed);
			Assert.Equal(new Vector2(decodedX, decodedY), decoded);
		}
	}
}
