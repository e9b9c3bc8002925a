// Engine stand-in: Context, one screen of the game (logo, menu, level) that the context manager runs.
using Microsoft.Xna.Framework;
using Paris.Engine.System.Networking;

namespace Paris.Engine.Context
{
	/// <summary>
	/// A screen the context manager runs: Init once when it is loaded, Reset each time it becomes
	/// the current one, then Tick and Render every frame, and Uninit when it is left.
	/// </summary>
	public class Context
	{
		/// <summary>
		/// The name it was switched to by: a type name or a scene path.
		/// </summary>
		public string Name { get; internal set; }

		/// <summary>
		/// The colour the screen is cleared to before it renders.
		/// </summary>
		public virtual Color ClearColor
		{
			get { return Color.Black; }
		}

		public virtual void Init()
		{
		}

		/// <summary>
		/// Called instead of Init when a context that was preloaded becomes the current one.
		/// </summary>
		public virtual void PreloadedInit()
		{
		}

		public virtual void Reset()
		{
		}

		public virtual void Tick(float deltaTime)
		{
		}

		public virtual void Render()
		{
		}

		public virtual void Uninit()
		{
		}

		/// <summary>
		/// Tells the context that saving to or loading from the cloud failed.
		/// </summary>
		public virtual void AddCrossSaveError(ParisNetworkErrorMessage message)
		{
		}
	}
}
