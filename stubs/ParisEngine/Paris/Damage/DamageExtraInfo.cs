// Engine stand-in: DamageExtraInfo, the message that tells an attacker whom its hit reached.
using Paris.Engine;
using Paris.Engine.Messaging;

namespace Paris.Damage
{
	/// <summary>
	/// Sent back to the attacker with a hit: the damage dealt and the object that took it.
	/// </summary>
	public class DamageExtraInfo : MessageExtraInfo
	{
		public DamageInfo DmgInfo { get; set; }

		public GameObject2d Receiver { get; set; }

		public DamageExtraInfo(DamageInfo dmgInfo, GameObject2d receiver)
		{
			DmgInfo = dmgInfo;
			Receiver = receiver;
		}
	}
}
