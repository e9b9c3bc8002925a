// Engine stand-in: MessageSystem, which delivers messages to an object or to every object that linked their type.
using System.Collections.Generic;

namespace Paris.Engine.Messaging
{
	/// <summary>
	/// Delivers messages at once: to the target when there is one, else to every object that
	/// linked the message type, in the order they linked it. There is no network session in the
	/// stand-in, so a message meant for the network too is delivered here only.
	/// </summary>
	public class MessageSystem
	{
		private static MessageSystem singleton;

		private readonly Dictionary<int, List<ParisObject>> links = new Dictionary<int, List<ParisObject>>();

		public static MessageSystem Singleton
		{
			get
			{
				if (singleton == null)
				{
					singleton = new MessageSystem();
				}
				return singleton;
			}
		}

		public void Link(ParisObject receiver, int messageType)
		{
			List<ParisObject> receivers;
			if (!links.TryGetValue(messageType, out receivers))
			{
				receivers = new List<ParisObject>();
				links[messageType] = receivers;
			}
			if (!receivers.Contains(receiver))
			{
				receivers.Add(receiver);
			}
		}

		public void UnlinkAll(ParisObject receiver)
		{
			foreach (List<ParisObject> receivers in links.Values)
			{
				receivers.Remove(receiver);
			}
		}

		/// <summary>
		/// Sends a message with no sender: to target, or to every object that linked the type
		/// when target is null.
		/// </summary>
		public void SendMessage(ParisObject target, int messageType, MessageExtraInfo param, bool sendOverNetwork, bool reliable)
		{
			SendMessage(null, target, messageType, param, sendOverNetwork, reliable);
		}

		public void SendMessage(ParisObject sender, ParisObject target, int messageType, MessageExtraInfo param, bool sendOverNetwork, bool reliable)
		{
			if (target != null)
			{
				target.ProcessMessage(sender, messageType, param);
				return;
			}
			List<ParisObject> receivers;
			if (links.TryGetValue(messageType, out receivers))
			{
				foreach (ParisObject receiver in receivers.ToArray())
				{
					receiver.ProcessMessage(sender, messageType, param);
				}
			}
		}
	}
}
