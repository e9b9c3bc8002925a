/*
 * Defines the base input controller, whose virtual action queries default to false, zero movement
 * or player one until a subclass overrides them. It also defines a network-driven subclass that
 * takes its stick direction from incoming packets. Directions cross the wire as one byte of flags:
 * DirToByte packs the signs of a Vector2 into bits, and ByteToDir unpacks them into unit axis
 * values, so only direction survives and magnitude is lost.
 */
using Paris.Engine.Controller;
using Paris.System.Input;
using Microsoft.Xna.Framework;

namespace Paris.Game.Controller
{
    public class MainController : BaseController
    {
        public virtual void Reset()
        {

        }

        enum ByteDir
        {
            Left  = 1,
            Right = 2,
            Up    = 4,
            Down  = 8,
        }

        /// <summary>
        /// Only the sign of each axis is kept: (-0.5, 0.7) sets Left and Up, giving 1 | 4 = 5, and
        /// an axis at exactly zero sets no bit.
        /// </summary>
        protected byte DirToByte( Vector2 value )
        {            
            ByteDir var = (ByteDir)0;

            if( value.X < 0 )
            {
                var = var | ByteDir.Left;
            }
            else if( value.X > 0 )
            {
                var = var | ByteDir.Right;
            }

            // Negative Y is encoded as Down and positive Y as Up, matching the decoding in
            // ByteToDir.
            if( value.Y < 0 )
            {
                var = var | ByteDir.Down;
            }
            else if( value.Y > 0 )
            {
                var = var | ByteDir.Up;
            }

            return (byte)var;
        }

        /// <summary>
        /// Each axis becomes -1, 0 or 1, so decoding 5 yields (-1, 1). If both bits of one axis are
        /// set, Left or Down wins because it is tested first.
        /// </summary>
        protected Vector2 ByteToDir( byte value )
        {
            Vector2 var = Vector2.Zero;

            if( ( value & (byte)ByteDir.Left ) != 0 )
            {
                var.X = -1;
            }
            else if( ( value & (byte)ByteDir.Right ) != 0 )
            {
                var.X = 1;
            }

            if( ( value & (byte)ByteDir.Down ) != 0 )
            {
                var.Y = -1;
            }
            else if( ( value & (byte)ByteDir.Up ) != 0 )
            {
                var.Y = 1;
            }

            return var;
        }

         public virtual bool Abandon() { return false; }
         public virtual bool Help() { return false; }
         public virtual bool Jump() { return false; }
         public virtual bool PowerJump() { return false; }
         public virtual bool Hookshot( bool hold ) { return false; }
         public virtual bool UseItem( bool hold ) { return false; }
         public virtual bool Dash() { return false; }
         public virtual bool Slowdown() { return false; }
         public virtual bool Aim( bool hold ) { return false; }
        public virtual bool Drop( bool hold ) { return false; }
        public virtual bool BuyOrLaunch() { return false; }
        public virtual bool Shoot( bool hold ) { return false; }
        public virtual bool Pause() { return false; }
       public virtual bool ShowSubMenu() { return false; }

        public virtual Vector2 GetMouseDelta() { return Vector2.Zero; }
        public virtual PlayerIndex GetPlayerIndex() { return PlayerIndex.One; }

        public virtual void ReadPacket( global::System.IO.BinaryReader packetReader ) {}
        public virtual void WritePacket( global::System.IO.BinaryWriter packetWriter, bool shouldZeroOut ) { }
     }

    internal class NetworkController : MainController
    {
        /// <summary>
        /// Holds the last direction decoded from a packet; it persists between packets until Reset
        /// clears it.
        /// </summary>
        Vector2 padDir = Vector2.Zero;

        public override ParisInputType GetControllerType()
        {
            return ParisInputType.NetworkGamepad;
        } 

        /// <summary>
        /// The mouse-delta flag is ignored; the result is always the last decoded stick direction.
        /// </summary>
        public override Vector2 GetDirection( bool i_bGetMouseDelta )
        {
            return padDir;
        }

        public override void Reset()
        {
            base.Reset();
            padDir = Vector2.Zero;
        } 

        public override void  ReadPacket(global::System.IO.BinaryReader i_packetReader)
        {
            base.ReadPacket(i_packetReader);
            // The direction byte is read after whatever the base override consumes.
            // MainController.ReadPacket reads nothing, so here it is the first byte this
            // controller takes from the packet.
            padDir = ByteToDir( i_packetReader.ReadByte() );
        } 
    }
} // Paris.Game.Controller
