/*
 * A game object with a rectangular zone backed by a RigidBody that collides with players and
 * player attack boxes. Each contact sends a Trigger message to the object that touched it.
 * Activate lets a subclass act through ProcessActivation, starts a 0.2 s cooldown, and then calls
 * OnTriggerChange on each ITriggerable target. A static depth counter shared by all triggers stops
 * chains of triggers from nesting more than 5 levels. Init must run before Reset, because it
 * creates the body. In the editor, a selected trigger draws its zone and a link to each target,
 * and EditProperty toggles those links.
 */
using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Playfield;
using System.ComponentModel;
using Paris.Engine.Scene;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Game;

namespace Paris.Game
{
    public class Trigger : GameObject2d, IObjectWithBodyComponent
    {
        [Category("Class")]
        [Description("Zone that can be triggered, for this class")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        public Rectangle ClassZone { get; set; }

        [Category("Instance")]
        [Description("Zone that can be triggered, for this instance (has priority over ClassZone when non-empty)")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public Rectangle InstanceZone { get; set; }
        /// <summary>
        /// The zone is an offset from Position. A non-empty InstanceZone wins over ClassZone, and
        /// it is snapped to tiles when a subclass returns snap modes.
        /// </summary>
        public Rectangle Zone
        {
            get
            {
                Rectangle rect = InstanceZone.IsEmpty ? ClassZone : InstanceZone;
            
                TileLayer.SnapMode[] snapModes = GetSnapMode();
                if (snapModes != null)
                {
                    rect = TileLayer.SnapRectToTile(Position, rect, snapModes[0], snapModes[1]);
                }
                return rect;
            }
        }

        [Category("Instance")]
        [Description("Triggerable objects")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public List<Engine.GameObject.GameObjectHandle> Targets { get; set; }

        /// <summary>
        /// Shared across every Trigger. A target that activates another trigger during
        /// OnTriggerChange adds to the same count, so depths 0–4 run and the next level returns
        /// silently.
        /// </summary>
        static int recursionDepth = 0;
        int MAX_TRIGGER_RECURSION = 5;

        public RigidBody BodyComponent { get; set; }

        float ACTIVATION_COOLDOWN_TIMER = 0.2f;
        float activationCooldownTimer;
        /// <summary>
        /// The timer starts at 0, so a new trigger can fire at once. Tick keeps lowering it below
        /// zero.
        /// </summary>
        public virtual bool CanActivate {
            get{ return activationCooldownTimer <= 0; }
        }

        /// <summary>
        /// Keeps the body's collision in step with the object's active flag.
        /// </summary>
        public override bool Active
        {
                        get {
                return base.Active;
            }
            set {
                base.Active = value;
                if (BodyComponent != null)
                {
                    BodyComponent.Enabled = value;
                }
            }
        }
    

        public Trigger()
        {
            // The default class zone is a 20×20 box centred on the position.
            ClassZone = new Rectangle(-10, -10, 20, 20);
            InstanceZone = Rectangle.Empty;
            Targets = new List<Engine.GameObject.GameObjectHandle>();
        }

        
        public override void Init()
        {
            // The body is built from Zone as it stands at Init. Targets that are no longer
            // ITriggerable are dropped before base initialization.
            BodyComponent = new RigidBody(this, Zone);
            BodyComponent.Position = Position;

            CleanupTargets();
            base.Init();
        }

        public override void Uninit()
        {
            base.Uninit();
            if (BodyComponent != null)
            {
                BodyComponent.Destroy();
                BodyComponent = null;
            }
        }

        public override void Reset()
        {
            // Reset dereferences the body, so Init must have created it. This collision setup runs
            // before base.Reset.
            BodyComponent.Enabled = true;
            BodyComponent.CollisionType = CollisionMask.CollisionBox | CollisionMask.TriggerBox;
            BodyComponent.CollideWith = CollisionMask.Player | CollisionMask.PlayerAttackBox;
            BodyComponent.CollideWithTiles = PlayfieldMask.None;
            base.Reset();
        }

        public override Vector2 GetHookPoint(int bodyIndex)
        {
            // Hooks attach at the centre of the body's world-space collision rectangle when a body
            // exists.
            return BodyComponent != null ? ParisMath.ToVector2(BodyComponent.GetCollisionAtWorldPos().Center) : base.GetHookPoint(bodyIndex);
        }


        /// <summary>
        /// When an entity touches the trigger zone
        /// </summary>
        public override bool OnCollision(RigidBody childBody, RigidBody otherBody)
        {
            GameObject2d go = otherBody.Owner;
            if (go != null)
            {
                SendMessage(go, (int)MessageType.Trigger, null);
            }

            return false;
        }

        /// <summary>
        /// Propagates the trigger setup
        /// </summary>
        protected void SetupTriggerables()
        {
            // Depth is counted up before the loop and down after, so it returns to its previous
            // value once the targets have been notified.
            if (recursionDepth >= MAX_TRIGGER_RECURSION)
            {
                return;
            }
            recursionDepth++;
            for (int i = 0; i < Targets.Count; i++)
            {
                ITriggerable trig = Targets[i].Object as ITriggerable;
                if (trig != null)
                {
                    trig.OnTriggerSetup(this);
                }
            }
            recursionDepth--;
        }

        protected void ChangeTriggerables(GameObject2d activator)
        {
            if (recursionDepth >= MAX_TRIGGER_RECURSION)
            {
                return;
            }
            recursionDepth++;
            for (int i = 0; i < Targets.Count; i++)
            {
                ITriggerable trig = Targets[i].Object as ITriggerable;
                if (trig != null)
                {
                    trig.OnTriggerChange(this, activator);
                }
            }
            recursionDepth--;
        }

        protected virtual void ProcessActivation(GameObject2d activator)
        {

        }

        /// <summary>
        /// Within the cooldown the whole activation is skipped, including the subclass step and
        /// target notification.
        /// </summary>
        public void Activate(GameObject2d activator)
        {
            if (!CanActivate)
            {
                return;
            }

            ProcessActivation(activator); // putting this before ensures that subclasses are processed first

            // The cooldown is armed before targets are notified. If a chain of targets leads back
            // to this trigger, CanActivate rejects it.
            activationCooldownTimer = ACTIVATION_COOLDOWN_TIMER;

            ChangeTriggerables(activator);
        }



        #region Editor method

        public override string GetEditorTexture()
        {
            return "Editor\\Objects\\Trigger";
        }

        public override GameObjectGroup.GroupType GetGroupType()
        {
            return GameObjectGroup.GroupType.Trigger;
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            if (Selected)
            {
                RenderTriggerBox(Color.Red);

                for (int i = 0; i < Targets.Count; i++)
                {
                    RenderTarget(Targets[i].Object, Color.White);
                }
                CleanupTargets();
            }
        }

        /// <summary>
        /// Zone is local, so Position is added to place the drawn rectangle in world space.
        /// </summary>
        protected void RenderTriggerBox(Color color)
        {
            Rectangle rect = Zone;
            TileLayer.SnapMode[] snapModes = GetSnapMode();
            if (snapModes != null)
            {
                rect = TileLayer.SnapRectToTile(Position, Zone, snapModes[0], snapModes[1]);
            }
            
            
            
            
            rect.X += (int)Position.X;
            rect.Y += (int)Position.Y;
            Renderer.Singleton.DrawRectangle(rect, color);
        }

        /// <summary>
        /// Draws the target's selection box, a line between the two positions, and a 4×4 marker at
        /// the centre of each selection zone.
        /// </summary>
        protected void RenderTarget(GameObject2d obj, Color color)
        {
            if (obj == null) { return; }
            Rectangle selfZone = GetSelectionZone();
            
            Rectangle objLeftZone = obj.GetSelectionZone();

            Renderer.Singleton.DrawRectangle(objLeftZone, color);
            Renderer.Singleton.DrawLine(Position2D, obj.Position2D, color);
            Renderer.Singleton.DrawBox(new Rectangle(selfZone.Center.X - 2, selfZone.Center.Y - 2, 4, 4), color);
            Renderer.Singleton.DrawBox(new Rectangle(objLeftZone.Center.X - 2, objLeftZone.Center.Y - 2, 4, 4), color);
        }

        public virtual TileLayer.SnapMode[] GetSnapMode()
        {
            return null;
        }

        public void CleanupTargets()
        {
            // Walks backward so RemoveAt does not shift entries that have not been checked yet.
            for (int i = Targets.Count - 1; i >= 0; i--)
            {
                if (Targets[i].Object as ITriggerable == null)
                {
                    Targets.RemoveAt(i);
                }
            }
        }

        #endregion

        #region Tick

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            activationCooldownTimer -= deltaTime;
        }
        #endregion
        #region Editing
        public override bool EditProperty(string propertyName, Vector2 mousePos, Engine.GameObject.GameObjectHandle linkedObject)
        {
            // Linking an object that is already a target removes it. Linking a new ITriggerable
            // adds it, and anything else is ignored. The edit is reported as handled either way.
            if (propertyName == "" || propertyName == "Target")
            {
                int targetIndex = Targets.IndexOf(linkedObject);
                if (targetIndex >= 0)
                {
                    Targets.RemoveAt(targetIndex);
                }
                else if (linkedObject.Object as ITriggerable != null)
                {
                    Targets.Add(linkedObject);
                }
                CleanupTargets();
                return true;
            }
            return base.EditProperty(propertyName, mousePos, linkedObject);
        }
        #endregion
    }
}
