using Paris.Engine.Controller;
using Paris.System;
using Paris.System.Input;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Paris.Game;

namespace Paris.Game.Controller
{
    /// <summary>
    /// Every action here returns false or zero. A derived controller has to override an action for
    /// it to ever fire.
    /// </summary>
    public class MainController : BaseController
    {
        /// <summary>
        /// Each direction is a separate bit, so one byte holds both axes at once.
        /// </summary>
        private enum ByteDir
        {
            Left  = 1,
            Right = 2,
            Up    = 4,
            Down  = 8
        }

        public virtual void Reset()
        {
        }

        /// <summary>
        /// Packs a direction into a byte of direction flags.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected byte DirToByte( Vector2 value )
        {
            // Only the sign of each axis is kept, and the magnitude is lost. For example, (-0.3,
            // 0.8) sets Left and Up, giving 1 | 4 = 5. A zero or NaN axis sets no bit.
            ByteDir dir = (ByteDir)0;

            if ( value.X < 0 )
            {
                dir |= ByteDir.Left;
            }
            else if ( value.X > 0 )
            {
                dir |= ByteDir.Right;
            }

            // Negative Y is Down and positive Y is Up; ByteToDir maps them back the same way.
            if ( value.Y < 0 )
            {
                dir |= ByteDir.Down;
            }
            else if ( value.Y > 0 )
            {
                dir |= ByteDir.Up;
            }

            return (byte)dir;
        }

        /// <summary>
        /// Each axis comes back as -1, 0 or 1, so a diagonal has length about 1.414 and is not
        /// normalized. For example, 5 decodes to (-1, 1). Bits above 8 are ignored.
        /// </summary>
        protected Vector2 ByteToDir( byte value )
        {
            Vector2 dir = Vector2.Zero;

            // If both Left and Right are set, Left wins. Likewise Down wins over Up.
            if ( ( value & (byte)ByteDir.Left ) != 0 )
            {
                dir.X = -1.0f;
            }
            else if ( ( value & (byte)ByteDir.Right ) != 0 )
            {
                dir.X = 1.0f;
            }

            if ( ( value & (byte)ByteDir.Down ) != 0 )
            {
                dir.Y = -1.0f;
            }
            else if ( ( value & (byte)ByteDir.Up ) != 0 )
            {
                dir.Y = 1.0f;
            }

            return dir;
        }

        /// <summary>
        /// Checks if the abandon button was pressed.
        /// </summary>
        /// <returns></returns>
        public virtual bool Abandon()
        {
            return false;
        }

        /// <summary>
        /// Checks if the help button was pressed.
        /// </summary>
        /// <returns></returns>
        public virtual bool Help()
        {
            return false;
        }

        /// <summary>
        /// Jumps this instance.
        /// </summary>
        /// <returns></returns>
        public virtual bool Jump()
        {
            return false;
        }

        /// <summary>
        /// Power jumps this instance.
        /// </summary>
        /// <returns></returns>
        public virtual bool PowerJump()
        {
            return false;
        }

        /// <summary>
        /// Hooks the shot.
        /// </summary>
        /// <param name="hold">if set to <c>true</c> requires holding of button.</param>
        /// <returns></returns>
        public virtual bool Hookshot( bool hold )
        {
            return false;
        }

        /// <summary>
        /// Uses the item.
        /// </summary>
        /// <param name="hold">if set to <c>true</c> requires holding of button.</param>
        /// <returns></returns>
        public virtual bool UseItem( bool hold )
        {
            return false;
        }

        /// <summary>
        /// Dashes this instance.
        /// </summary>
        /// <returns></returns>
        public virtual bool Dash()
        {
            return false;
        }

        /// <summary>
        /// Slowdowns this instance.
        /// </summary>
        /// <returns></returns>
        public virtual bool Slowdown()
        {
            return false;
        }

        /// <summary>
        /// Checks if the aim button was pressed (or held down)
        /// </summary>
        /// <param name="hold">if set to <c>true</c> requires holding of button.</param>
        /// <returns></returns>
        public virtual bool Aim( bool hold )
        {
            return false;
        }

        /// <summary>
        /// Checks if the Drop button was pressed.
        /// </summary>
        /// <param name="hold">if set to <c>true</c> requires holding of button.</param>
        /// <returns></returns>
        public virtual bool Drop( bool hold )
        {
            return false;
        }

        /// <summary>
        /// Checks if Buying or Launch button is pressed
        /// </summary>
        /// <returns></returns>
        public virtual bool BuyOrLaunch()
        {
            return false;
        }

        /// <summary>
        /// Shoots this instance.
        /// </summary>
        /// <param name="hold">if set to <c>true</c> requires holding of button.</param>
        /// <returns></returns>
        public virtual bool Shoot( bool hold )
        {
            return false;
        }

        /// <summary>
        /// Checks if Start/Pause button was pressed.
        /// </summary>
        /// <returns></returns>
        public virtual bool Pause()
        {
            return false;
        }

        /// <summary>
        /// Checks if Back/Select button was pressed.
        /// </summary>
        /// <returns></returns>
        public virtual bool ShowSubMenu()
        {
            return false;
        }

        /// <summary>
        /// Gets the disposition of our mouse compared to our last known mouse position
        /// </summary>
        /// <returns>Vector2.</returns>
        public virtual Vector2 GetMouseDelta()
        {
            return Vector2.Zero;
        }

        /// <summary>
        /// Gets the index of the logged-in player.
        /// </summary>
        /// <returns>PlayerIndex.</returns>
        public virtual PlayerIndex GetPlayerIndex()
        {
            // Defaults to the first player unless a derived controller says otherwise.
            return PlayerIndex.One;
        }

        public virtual void ReadPacket( global::System.IO.BinaryReader packetReader )
        {
        }

        /// <summary>
        /// The base writes nothing, and shouldZeroOut is not used here.
        /// </summary>
        public virtual void WritePacket( global::System.IO.BinaryWriter packetWriter, bool shouldZeroOut )
        {
        }
    }
}
