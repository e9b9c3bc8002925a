/*
 * Plain holder for a sprite snapshot: position, animation and frame IDs, flip and rotation; Reset
 * restores zero position, -1 IDs and no flip or rotation.
 */
using Microsoft.Xna.Framework;

namespace Paris.Game
{
    class MotionBufferItem
    {
        public Vector2 Position2D;
        public int AnimationID;
        public int FrameID;
        public bool HorizontalFlipped;
        public float Rotation;

        public void Reset()
        {
            Position2D          = Vector2.Zero;
            AnimationID         = -1;
            FrameID             = -1;
            HorizontalFlipped   = false;
            Rotation            = 0f;
        }
    }
}
