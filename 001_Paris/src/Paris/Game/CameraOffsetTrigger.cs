/*
 * Turns the OffsetPosition chosen in the editor into a camera look offset. Center gives none, the
 * four directions shift OFFSET_DISTANCE pixels that way, and Default, or any other value, falls
 * back to PlayerSettings.CAMERA_LOOK_OFFSET.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Game.Data;

namespace Paris.Game
{
    /// <summary>
    /// Trigger that moves where the camera of the player touching it looks, from the player.
    /// </summary>
    public class CameraOffsetTrigger : Trigger
    {
        private const float OFFSET_DISTANCE = 48f;

        /// <summary>
        /// Default is the first member, so a trigger whose offset was never set keeps the player's
        /// usual look offset.
        /// </summary>
        public enum OffsetPosition
        {
            Default,
            Center,
            Up,
            Down,
            Left,
            Right
        }

        [Category("Instance")]
        [Description("Where the camera looks from the player")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public OffsetPosition CameraOffset { get; set; }

        public Vector2 GetCameraOffset()
        {
            switch (CameraOffset)
            {
                case OffsetPosition.Center:
                    return Vector2.Zero;
                // Up and Left are the negative axes: Up gives (0, -48), Right gives (48, 0).
                case OffsetPosition.Up:
                    return new Vector2(0f, -OFFSET_DISTANCE);
                case OffsetPosition.Down:
                    return new Vector2(0f, OFFSET_DISTANCE);
                case OffsetPosition.Left:
                    return new Vector2(-OFFSET_DISTANCE, 0f);
                case OffsetPosition.Right:
                    return new Vector2(OFFSET_DISTANCE, 0f);
                default:
                    return PlayerSettings.CAMERA_LOOK_OFFSET;
            }
        }
    }
}
