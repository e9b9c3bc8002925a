/*
 * Defines a trigger zone that registers as a Ladder collision body and answers climbing queries
 * from actors. Top, Bottom and Center are world values built from Position plus Zone.
 * GetActorPosition returns how far up an actor is. GetLoopPosition returns where the actor sits
 * within a repeating 64-unit cycle.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
using System;

namespace Paris.Game.Actor.Objects
{
    public class Ladder : Trigger
    {
        private static readonly TileLayer.SnapMode[] msSnapModes = {
                                                                       TileLayer.SnapMode.Vertical,
                                                                       TileLayer.SnapMode.Zone
                                                                   };

        #region Access

        public float Bottom
        {
            get { return Position.Y + Zone.Bottom; }
        }

        public float Top
        {
            get { return Position.Y + Zone.Y; }
        }

        public float Center
        {
            get { return Position.X + Zone.X + Zone.Width * 0.5f; }
        }

        #endregion


        public override void Init()
        {
            base.Init();
            BodyComponent.CollisionType = CollisionMask.Ladder;
            // The ladder is registered as a Ladder type but collides with no mask itself.
            BodyComponent.CollideWith = CollisionMask.None;
            Rectangle newRec = BodyComponent.CollisionRect;
            // The collision rect grows one unit upward while its bottom edge stays in place.
            newRec.Y -= 1;
            newRec.Height += 1;
            BodyComponent.CollisionRect = newRec;
        }

        public override string GetEditorTexture()
        {
            return "Editor\\Objects\\Ladder";
        }

        public float GetActorPosition(Actor2d i_actor)
        {
            // For example, with Top 0, an actor box height of 20 and Zone.Height 120: Y=20 gives 1
            // (top) and Y=120 gives 0 (bottom). The result is not clamped. If Zone.Height equals
            // the box height, the float division yields infinity or NaN.
            var top = Top + i_actor.CollisionBox.Height;
            var pos = i_actor.Position;
            var _botY = (pos.Y) - top;
            var proportion = _botY / (Zone.Height-i_actor.CollisionBox.Height);
            return 1f - proportion;
        }

        public float GetLoopPosition(Actor2d i_actor)
        {
            float diff = Bottom - i_actor.Position.Y;
            // For example, a diff of 150 gives 150 % 64 = 22, so the result is 0.34375. Abs keeps
            // the result positive when the actor is below Bottom.
            float modulo = Math.Abs(diff % 64);
            return modulo / 64f;
        }

        public override TileLayer.SnapMode[] GetSnapMode()
        {
            return msSnapModes;
        }
    }
}
