using Paris.Engine;
using Paris.System.FSM;

namespace Paris.Game.HUD
{
	/// <summary>
	/// Base of the game's HUDs: a state machine ticked with the HUD, the pause flag and the draw
	/// passes a scene or camera asks of its HUD.
	/// </summary>
	public class GameHUD : GameObject2d
	{
		protected FSM fsm = new FSM();

		public virtual bool Paused { get; set; }

		/// <summary>
		/// Whether the game clock runs while this HUD is shown.
		/// </summary>
		public virtual bool ShouldUpdateGameTime
		{
			get { return !Paused; }
		}

		public override void Init()
		{
			base.Init();
			AddStates();
		}

		protected virtual void AddStates()
		{
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			fsm.Tick(deltaTime);
		}

		/// <summary>
		/// Drawn inside the scene with wrapping sampling, under the HUD.
		/// </summary>
		public virtual void RenderWrapped()
		{
		}

		/// <summary>
		/// Drawn over the scene and its drapes.
		/// </summary>
		public virtual void RenderOverDrapes()
		{
		}

		/// <summary>
		/// Drawn into the secondary view.
		/// </summary>
		public virtual void RenderSecondaryView()
		{
		}
	}
}
