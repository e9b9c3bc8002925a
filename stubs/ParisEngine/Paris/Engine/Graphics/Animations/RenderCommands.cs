// Engine stand-in: RenderCommands, the names of the texture layers an animated object is drawn from.
namespace Paris.Engine.Graphics.Animations
{
	/// <summary>
	/// Names for the texture argument of AnimatedObject2d.Render.
	/// </summary>
	public static class RenderCommands
	{
		public enum LayerFlag
		{
			/// <summary>
			/// The frames' overlay texture, drawn over the frame in a tint (auras, flashes).
			/// </summary>
			SUB_OVERLAY = 1,
		}
	}
}
