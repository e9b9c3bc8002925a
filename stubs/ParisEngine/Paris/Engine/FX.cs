// Engine stand-in: FX, a visual effect: an animated object that is spawned, plays and stops.
using Paris.Engine.GameObject;

namespace Paris.Engine
{
	/// <summary>
	/// An effect spawned from a pool. Stop ends it (it goes back to its pool); an effect that is
	/// not Persistent stops when its scene is suspended.
	/// </summary>
	public class FX : AnimatedGameObject
	{
		/// <summary>
		/// The effect ends when its animation is done.
		/// </summary>
		public bool DieOnFinish { get; set; }

		/// <summary>
		/// The effect is kept when its scene is suspended.
		/// </summary>
		public bool Persistent { get; set; }

		/// <summary>
		/// Ends the effect.
		/// </summary>
		public void Stop()
		{
			Active = false;
		}

		public override void OnSuspendScene()
		{
			base.OnSuspendScene();
			if (!Persistent)
			{
				Stop();
			}
		}
	}
}
