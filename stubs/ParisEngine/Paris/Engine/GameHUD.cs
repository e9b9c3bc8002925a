// Engine stand-in: GameHUD, the base of a heads-up display: an object with states that draws over the scene.
using Paris.System.FSM;

namespace Paris.Engine
{
	/// <summary>
	/// A heads-up display, shown through a camera or over a scene. Init registers its states
	/// (AddStates); Tick runs them and Render draws the current one. A paused display can stop
	/// the game's time (ShouldUpdateGameTime).
	/// </summary>
	public class GameHUD : ParisObject
	{
		protected FSM fsm = new FSM();

		/// <summary>
		/// Whether the display holds the game paused (a menu of its own is open).
		/// </summary>
		public virtual bool Paused
		{
			get { return false; }
		}

		/// <summary>
		/// Whether the game's clock runs while the display is shown.
		/// </summary>
		public virtual bool ShouldUpdateGameTime
		{
			get { return !Paused; }
		}

		public override void Init()
		{
			base.Init();
			fsm.Init();
			AddStates();
		}

		public override void Uninit()
		{
			base.Uninit();
			fsm.Uninit();
		}

		protected virtual void AddStates()
		{
		}

		public virtual void Tick(float deltaTime)
		{
			fsm.Tick(deltaTime);
		}

		public virtual void Render()
		{
			fsm.Render();
		}

		/// <summary>
		/// Draws what goes over the curtains of a transition.
		/// </summary>
		public virtual void RenderOverDrapes()
		{
		}

		/// <summary>
		/// Draws the view of a second player.
		/// </summary>
		public virtual void RenderSecondaryView()
		{
		}

		/// <summary>
		/// Draws what repeats across the screen's edges.
		/// </summary>
		public virtual void RenderWrapped()
		{
		}

		public virtual void OnLanguageChanged()
		{
		}
	}
}
