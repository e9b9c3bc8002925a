using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics;

namespace Paris.Game
{
    /// <summary>
    /// Trigger that locks the camera of the player touching it to a zone.
    /// </summary>
    public class CameraZoneTrigger : Trigger
    {
        [Category("Instance")]
        [Description("Zone the camera is kept in, relative to the position (the trigger zone when empty)")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Rectangle CameraZone { get; set; }

        /// <summary>
        /// The camera zone in world space.
        /// </summary>
        public Rectangle GetCameraZone()
        {
            return ParisMath.OffsetExt(CameraZone.IsEmpty ? Zone : CameraZone, Position);
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            if (Selected)
                Renderer.Singleton.DrawRectangle(GetCameraZone(), Color.Yellow);
        }
    }
}
