/*
 * Feeds a remote player's stick direction from network packets instead of local devices:
 * ReadPacket stores the last decoded direction, and GetDirection returns it whatever its flag.
 */
using Paris.System;
using Paris.System.Input;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Paris.Game.Controller
{
    internal class NetworkController : MainController
    {
        public override ParisInputType GetControllerType()
        {
            return ParisInputType.Network;
        }

        public override Vector2 GetDirection( bool i_bGetMouseDelta )
        {
            return padDir;
        }

        public override void Reset()
        {
            base.Reset();

            padDir = Vector2.Zero;
        }

        public override void ReadPacket( global::System.IO.BinaryReader i_packetReader )
        {
            base.ReadPacket( i_packetReader );

            // Reads one byte of direction flags; for example, 5 (Left and Up) gives (-1, 1).
            padDir = ByteToDir( i_packetReader.ReadByte() );
        }

        private Vector2 padDir = Vector2.Zero;
    }
}
