/*
 * An inert actor for a tutorial scene: on each Reset, its body is kept enabled with displacement
 * on but speed, acceleration and maximum speed at zero, so it does not move by itself.
 */
using Paris.Engine.Scene;
using Paris.Engine.Context;
using Paris.Engine.Physic;
using Paris.Engine.Graphics;
using Paris.Engine.Messaging;
using Paris.System;
using Paris.System.FSM;
using Paris.Engine;
using Paris.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Game.Actor.InGameCutscene
{
    public class GwarlockShip : Engine.Actor2d
    {
        public const string TEMPLATE = @"InGameCutscene\GwarlockShipTutorial";
        
        public override void Init ()
        {
            base.Init ();
        }
        
        public override void Reset ()
        {
            base.Reset ();
            BodyComponent.Enabled = true;
            BodyComponent.Displacement.Enabled = true;
            BodyComponent.Displacement.Acceleration = Vector3.Zero;
            BodyComponent.Displacement.Speed = Vector3.Zero;
            BodyComponent.Displacement.MaxSpeed = Vector3.Zero;
            // Clearing all three masks leaves it outside both object and tile collision.
            BodyComponent.CollideWith = CollisionMask.None;
            BodyComponent.CollideWithTiles = PlayfieldMask.None;
            BodyComponent.CollisionType = CollisionMask.None;
            // Animation index 4 is set on each Reset, so the chosen animation returns whenever the
            // object is reset.
            Animator.CurrentAnimation = 4;
        }
        
        public override void Render ()
        {
            base.Render ();
        }
        
        public override void Tick (float deltaTime)
        {
            base.Tick (deltaTime);
        }
    }
}
