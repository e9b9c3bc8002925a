using System.IO;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine.System.Networking;
using Paris.Game.Actor;
using Paris.Game.Actor.Projectiles;
using Paris.Engine.System.Helper;

namespace Paris.Game.System.Network.Packets
{
	/// <summary>
	/// A snapshot of a thrown grenade, passed as the payload for PacketShootGrenade.
	/// </summary>
	public struct ShootGrenadeExtraInfo
	{
		public Character Owner;
		public Vector3 Speed;
		public Vector3 Position;
		public DamageInfo DmgInfo;
		public GrenadeTypes GrenadeType;
        public float GravityFactor;

		/// <summary>
		/// Defines packet payload according to a preexisting grenade.
		/// </summary>
		public ShootGrenadeExtraInfo(Grenade grenade)
		{
			Owner = grenade.Owner;
			Speed = grenade.BodyComponent.Displacement.Speed;
			Position = grenade.Position;
			DmgInfo = grenade.GetAttackBoxDamageInfo();
			GrenadeType = grenade.GrenadeType;
            GravityFactor = grenade.GravityFactor;
		}
	}

	public class PacketShootGrenade : PacketBase
	{
		public override void Write (BinaryWriter i_packetWriter, object i_data)
		{
			base.Write (i_packetWriter, i_data);

			ShootGrenadeExtraInfo info = (ShootGrenadeExtraInfo)i_data;

			// The owner link goes first. The reader drops the whole packet when it cannot resolve
			// the owner.
			Helpers.WriteObjectLink (i_packetWriter, info.Owner); //player who shot the grenade

			//grenade spawn point
			i_packetWriter.Write (info.Position.X);
			i_packetWriter.Write (info.Position.Y);
			// Z is only written when IS_3D_GAME is set, so both peers must agree on that constant
			// or every later field is misread.
			if (Constants.IS_3D_GAME)
				i_packetWriter.Write (info.Position.Z);

			//initial forces applied to grenade
			i_packetWriter.Write (info.Speed.X);
			i_packetWriter.Write (info.Speed.Y);
			if (Constants.IS_3D_GAME)
				i_packetWriter.Write (info.Speed.Z);

			//dmg properties
			i_packetWriter.Write (info.DmgInfo.RawDamage);
			// Damage properties and grenade type are each narrowed to one byte, so their values
			// must fit in 0 to 255.
			i_packetWriter.Write ((byte)info.DmgInfo.DamageProperties);

			//grenade specific stuff, including what the grenade actually is and how to apply its gravity
            i_packetWriter.Write((byte)info.GrenadeType);
            i_packetWriter.Write(info.GravityFactor); //send this so I don't have to calculate it by hand
		}

		public override bool Read (BinaryReader i_packetReader)
		{
			// Fields are read in the same order Write emits them.
			base.Read (i_packetReader);

			Character owner = (Character)Helpers.ReadObjectLink (i_packetReader);
			if (owner == null)
				return false;

			// In a 2D build, Z is filled with 0 instead of being read from the stream.
			Vector3 position = new Vector3 (i_packetReader.ReadSingle (), i_packetReader.ReadSingle (), Constants.IS_3D_GAME? i_packetReader.ReadSingle (): 0f);
			Vector3 speed = new Vector3 (i_packetReader.ReadSingle (), i_packetReader.ReadSingle (), Constants.IS_3D_GAME? i_packetReader.ReadSingle (): 0f);

			float rawDmg = i_packetReader.ReadSingle ();
			DamageFlag props = (DamageFlag)i_packetReader.ReadByte ();
			DamageInfo dmgInfo = new DamageInfo (owner, rawDmg, props);

			GrenadeTypes type = (GrenadeTypes)i_packetReader.ReadByte ();

            float gravityFactor = (float)i_packetReader.ReadSingle();  //send this so I don't have to calculate it by hand

			Grenade.Throw (owner, position, speed, type, dmgInfo, false, gravityFactor);

			return true;
		}
	}
}
