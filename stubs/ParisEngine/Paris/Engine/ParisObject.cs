// Engine stand-in: ParisObject, the base of every object of the engine: life cycle and messages.
using Paris.Engine.Messaging;

namespace Paris.Engine
{
	/// <summary>
	/// An object with a life cycle (Init once, Reset each time it starts again, Uninit at the end)
	/// that sends and receives messages through the MessageSystem.
	/// </summary>
	public class ParisObject
	{
		/// <summary>
		/// Set while placed instances of a level are read or written, clear while templates are:
		/// the read-writers read and write the instance layout or the template layout by it.
		/// </summary>
		public static bool SerializingInstances { get; set; }

		/// <summary>
		/// True between Init and Uninit.
		/// </summary>
		public bool Initialized { get; private set; }

		public virtual void Init()
		{
			Initialized = true;
			AddMessageLinks();
		}

		public virtual void Reset()
		{
		}

		public virtual void Uninit()
		{
			Initialized = false;
			MessageSystem.Singleton.UnlinkAll(this);
		}

		/// <summary>
		/// Where an object links the messages it listens to (LinkMessage); called by Init.
		/// </summary>
		protected virtual void AddMessageLinks()
		{
		}

		/// <summary>
		/// Receives a message sent to this object, or broadcast to the objects that linked it.
		/// </summary>
		public virtual void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
		{
		}

		/// <summary>
		/// Makes SendMessageAll of this message type reach this object.
		/// </summary>
		public void LinkMessage(int messageType)
		{
			MessageSystem.Singleton.Link(this, messageType);
		}

		public void LinkMessage(global::System.Enum messageType)
		{
			LinkMessage(global::System.Convert.ToInt32(messageType));
		}

		public void SendMessage(ParisObject target, int messageType, MessageExtraInfo param = null, bool sendOverNetwork = false, bool reliable = false)
		{
			MessageSystem.Singleton.SendMessage(this, target, messageType, param, sendOverNetwork, reliable);
		}

		public void SendMessage(ParisObject target, uint messageType, MessageExtraInfo param = null, bool sendOverNetwork = false, bool reliable = false)
		{
			SendMessage(target, (int)messageType, param, sendOverNetwork, reliable);
		}

		public void SendMessage(ParisObject target, global::System.Enum messageType, MessageExtraInfo param = null, bool sendOverNetwork = false, bool reliable = false)
		{
			SendMessage(target, global::System.Convert.ToInt32(messageType), param, sendOverNetwork, reliable);
		}

		/// <summary>
		/// Sends a message to every object that linked its type.
		/// </summary>
		public void SendMessageAll(int messageType, MessageExtraInfo param = null, bool sendOverNetwork = false, bool reliable = false)
		{
			MessageSystem.Singleton.SendMessage(this, null, messageType, param, sendOverNetwork, reliable);
		}

		public void SendMessageAll(uint messageType, MessageExtraInfo param = null, bool sendOverNetwork = false, bool reliable = false)
		{
			SendMessageAll((int)messageType, param, sendOverNetwork, reliable);
		}

		public void SendMessageAll(global::System.Enum messageType, MessageExtraInfo param = null, bool sendOverNetwork = false, bool reliable = false)
		{
			SendMessageAll(global::System.Convert.ToInt32(messageType), param, sendOverNetwork, reliable);
		}
	}
}
