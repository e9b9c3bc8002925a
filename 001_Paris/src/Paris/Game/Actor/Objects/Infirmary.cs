/*
 * Places a marker object that, on Reset, takes the zone of the camera trigger containing its
 * position. Outside the editor it also snaps down to the surface found by a ray cast up to 64
 * units below. The zone is drawn in debug rendering and when the object is selected in the editor.
 * The timer only cycles between 0 and 1 second.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.Graphics;
using Paris.Game.Data;

namespace Paris.Game.Actor.Objects
{
    class Infirmary : GameObject2d
    {
        private float timer;
        private Rectangle zone;

        public override string GetEditorTexture()
        {
            return "Editor\\Objects\\Infirmary";
        }

        public override void Reset()
        {
            base.Reset();
            timer = 0.0f;

            var cameraTriggers = Scene2d.Active.GetGameObjectsOfType<CameraZoneTrigger>();
            // The first trigger whose camera zone contains the position wins. If none does, zone
            // keeps its previous value.
            var cameraTrigger = cameraTriggers.FirstOrDefault(t => ParisMath.Contains(t.GetCameraZone(),Position2D));
            if (cameraTrigger != null)
                zone = cameraTrigger.GetCameraZone();

            if (!ContextManager.Singleton.EditorMode)
            {
                // The ray runs 64 units along positive Y from the position. If nothing is hit, the
                // position is left unchanged.
                RayCastInfo ray = new RayCastInfo(Position2D, Position2D + Vector2.UnitY * 64, PlayfieldMask.Barrier | PlayfieldMask.Ground | PlayfieldMask.Hole | PlayfieldMask.Invisible, CollisionMask.ActorBody);
                Vector2 endPos;
                if (Scene2d.Active.CollisionManager.RayCast(ray, out endPos))
                {
                    Position2D = endPos;
                }
            }
            
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            timer += deltaTime;
            if (timer >= 1.0f)
            {
                // Subtracting rather than zeroing keeps the remainder: 0.98 plus a 0.05 tick
                // leaves 0.03.
                timer -= 1.0f;
            }
        }

        public override void RenderDebug()
        {
            base.RenderDebug();
            RenderHealthZone();
        }

        /// <summary>
        /// RenderEditor
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();
            if (Selected)
            {
                RenderHealthZone();

            }
        }

        private void RenderHealthZone()
        {
            // Drawn at 20% alpha so the scene stays visible underneath.
            Renderer.Singleton.DrawBox(zone, new Color(Color.BlueViolet, 0.2f));
        }
    }
}
