// Engine stand-in: FSM, the finite state machine every actor and menu runs its states with.
using System.Collections.Generic;

namespace Paris.System.FSM
{
	/// <summary>
	/// A list of states, each a handler that is called with the step it is in. States get their id
	/// (a byte) from the order they are added. SetState switches at once; ChangeState switches on the next
	/// Tick. Entering a state sends Enter then Entered, leaving it sends Exit then Left, each Tick
	/// sends Update and each Render sends Render. The first Tick of a state (the one that
	/// enters it, or the next one after SetState) sends no Update, so what its Enter started elsewhere
	/// is ticked once before the state reads it.
	/// </summary>
	public class FSM
	{
		/// <summary>
		/// The step a state handler is called with. Each meaning has one member; the other names
		/// the game uses for it are aliases.
		/// </summary>
		public enum StateStep
		{
			/// <summary>
			/// The state is entered.
			/// </summary>
			Enter = 0,
			/// <summary>
			/// Sent right after Enter, once the state is current.
			/// </summary>
			Entered = 1,
			/// <summary>
			/// Sent on every Tick while the state is current.
			/// </summary>
			Update = 2,
			/// <summary>
			/// The state is left; NextState holds the state that comes next.
			/// </summary>
			Exit = 3,
			/// <summary>
			/// Sent right after Exit, as the last step of the state.
			/// </summary>
			Left = 4,
			/// <summary>
			/// Sent on every Render while the state is current.
			/// </summary>
			Render = 5,

			ENTER = Enter,
			enter = Enter,
			Start = Enter,
			Begin = Enter,
			BEGIN = Enter,
			In = Enter,
			IN = Enter,
			ENTRY = Enter,
			Entering = Enter,
			Pre = Enter,
			Init = Enter,
			INITIALIZE = Enter,
			STEP_INIT = Enter,
			STATE_INIT = Enter,
			OnStart = Enter,

			INIT = Entered,
			Setup = Entered,
			REENTER = Entered,
			Post = Entered,
			CheckTransition = Entered,

			UPDATE = Update,
			update = Update,
			Tick = Update,
			TICK = Update,
			Execute = Update,
			EXECUTE = Update,
			Exec = Update,
			EXECUTION = Update,
			Run = Update,
			RUN = Update,
			Running = Update,
			LoopIn = Update,
			Looping = Update,
			Logic = Update,
			DURING = Update,
			Do = Update,
			PLAY = Update,
			STEP = Update,
			Step = Update,
			STEP_FIXED = Update,
			STEP_NORMAL = Update,
			PROCESS = Update,
			Process = Update,
			Normal = Update,
			Idle = Update,
			Stay = Update,
			Main = Update,
			STATE_UPDATE = Update,

			EXIT = Exit,
			End = Exit,
			Exited = Exit,
			OUT = Exit,
			Out = Exit,
			Process_End = Exit,
			Deinit = Exit,
			DEINIT = Exit,
			OnFinish = Exit,
			Stop = Exit,
			Pause = Exit,

			Leave = Left,
			LEAVE = Left,
			ABORT = Left,

			LateRender = Render,
			Late = Render,
			Resume = Render,
		}

		/// <summary>
		/// The ids of the states a character registers first; a class's own states follow them.
		/// </summary>
		public enum CoreState
		{
			Idle = 0,
			Dying = 1,
		}

		/// <summary>
		/// One state: the handler called with each step.
		/// </summary>
		public class State
		{
			/// <summary>
			/// The first id free for a class's own states, after the states the base classes add.
			/// </summary>
			public const int Custom = 5;

			/// <summary>
			/// The id of the idle state (CoreState.Idle).
			/// </summary>
			public const int Idle = (int)CoreState.Idle;

			public delegate void HandlerFunc(StateStep stateStep, float deltaTime);

			public State(HandlerFunc handler)
			{
				Handler = handler;
			}

			public HandlerFunc Handler { get; private set; }
		}

		/// <summary>
		/// The id that means no state; ids are bytes.
		/// </summary>
		public const byte NoState = byte.MaxValue;

		private readonly List<State> states = new List<State>();

		/// <summary>
		/// True from entering a state until the next Tick, which then sends no Update.
		/// </summary>
		private bool entered;

		public FSM()
		{
			Init();
		}

		public byte CurrentState { get; private set; }

		public byte PreviousState { get; private set; }

		/// <summary>
		/// The state a pending ChangeState leads to, NoState when none is pending.
		/// </summary>
		public byte NextState { get; private set; }

		/// <summary>
		/// True when the state changed during the last Tick (or through SetState since).
		/// </summary>
		public bool HasChanged { get; private set; }

		/// <summary>
		/// Puts the machine in no state; the states stay registered.
		/// </summary>
		public void Init()
		{
			CurrentState = NoState;
			PreviousState = NoState;
			NextState = NoState;
			HasChanged = false;
			entered = false;
		}

		/// <summary>
		/// Leaves the current state and forgets every state.
		/// </summary>
		public void Uninit()
		{
			NextState = NoState;
			Leave(0f);
			states.Clear();
			Init();
		}

		public int AddState(State state)
		{
			states.Add(state);
			return states.Count - 1;
		}

		public int AddState(State.HandlerFunc handler)
		{
			return AddState(new State(handler));
		}

		/// <summary>
		/// Leaves the current state and enters the given one at once.
		/// </summary>
		public void SetState(int state)
		{
			NextState = (byte)state;
			Switch(0f);
		}

		public void SetState(global::System.Enum state)
		{
			SetState(global::System.Convert.ToInt32(state));
		}

		/// <summary>
		/// Asks for the given state; the machine switches to it on its next Tick.
		/// </summary>
		public void ChangeState(int state)
		{
			NextState = (byte)state;
		}

		public void ChangeState(global::System.Enum state)
		{
			ChangeState(global::System.Convert.ToInt32(state));
		}

		public bool IsInState(int state)
		{
			return CurrentState == state;
		}

		/// <summary>
		/// Switches to the pending state if there is one, then updates the current state unless it
		/// was entered since the last Tick.
		/// </summary>
		public void Tick(float deltaTime)
		{
			HasChanged = false;
			if (NextState != NoState)
			{
				Switch(deltaTime);
			}
			if (entered)
			{
				entered = false;
			}
			else
			{
				Call(CurrentState, StateStep.Update, deltaTime);
			}
		}

		public void Render()
		{
			Call(CurrentState, StateStep.Render, 0f);
		}

		private void Switch(float deltaTime)
		{
			byte next = NextState;
			Leave(deltaTime);
			PreviousState = CurrentState;
			CurrentState = next;
			NextState = NoState;
			HasChanged = true;
			entered = true;
			Call(CurrentState, StateStep.Enter, deltaTime);
			Call(CurrentState, StateStep.Entered, deltaTime);
		}

		private void Leave(float deltaTime)
		{
			Call(CurrentState, StateStep.Exit, deltaTime);
			Call(CurrentState, StateStep.Left, deltaTime);
		}

		private void Call(byte state, StateStep step, float deltaTime)
		{
			if (state < states.Count && states[state] != null && states[state].Handler != null)
			{
				states[state].Handler(step, deltaTime);
			}
		}
	}
}
