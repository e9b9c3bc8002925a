/*
 * Spawns a pooled debris or body-part effect, throws it at a randomized angle and strength,
 * tumbles it while it bounces, and draws an extra overlay that fades out. Spawn takes an object
 * from the pool and calls the overridden Throw, which runs the GameFX physics setup and then picks
 * a random quarter-turn and flip. It then sets the animation and starts the flash countdown. Tick
 * lowers flashTimer, and Render turns that countdown into the overlay's alpha. Init loads textures
 * for the shared breakables animation set.
 */
namespace Paris.Game.Actor {
    using global::System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Paris.Damage;
    using Paris.Engine;
    using Paris.Engine.Context;
    using Paris.Engine.Graphics.Animations;
    using Paris.Engine.Scene;
    using Paris.Engine.Physic;
    using Paris.Game.Data;

    public class BodyPartFX : GameFX {
        public static readonly string PROJECT_TEMPLATE_PERISTENT        = "FX\\BodyParts";
        public static readonly string PROJECT_TEMPLATE_TEMPORARY_SHORT  = "FX\\BodyPartsTemporary";
        public static readonly string PROJECT_TEMPLATE_TEMPORARY_LONG   = "FX\\BodyPartsTemporaryLong";

        public const string DEBRIS_ANIM_SET_PATH = @"2d\Animations\GameObjects\Objects\Breakables\Breakables";
        public const float ROTATION_FRAME_DELAY = 0.1f;
        
        /// <summary>
        /// Time since the last quarter-turn; the sprite turns again once this reaches
        /// ROTATION_FRAME_DELAY.
        /// </summary>
        float rotationTimer;        
        float flashDuration;
        float flashTimer;

        public BodyPartFX() {
        }

        public static BodyPartFX Spawn( string templatePath, string animationPath, int anim, bool bouncy, float minImpulse, float maxImpulse, Vector3 position, float angle, float angleSpread, float flashDuration ) {
            // templatePath must name a template whose object is a BodyPartFX, because the result
            // is used below without a null check.
            BodyPartFX fx = GameObjectPoolManager.Singleton.SpawnObject( templatePath, position, false, false ) as BodyPartFX;
            
            // Picks a strength between the two bounds: a random value r gives r*(max-min)+min, so
            // r=0.25 with bounds 100 and 200 gives 125.
            float impulse = (float)ParisMath.GetRandom() * (maxImpulse - minImpulse) + minImpulse;
            
            // Moves the throw angle by a random fraction of angleSpread in a random direction;
            // angle 1.0, spread 0.5, fraction 0.4 and the negative branch give 0.8.
            Vector3 speed = ParisMath.Vector3FromAngle(angle + (ParisMath.GetRandom() < 0.5? -1 : 1 ) * (float)ParisMath.GetRandom() * angleSpread) * impulse;
            // Multiplying by UnitX keeps only the X part of the launch speed, so the horizontal
            // cap equals the launch speed and the vertical cap comes from gravity.
            Vector3 maxSpeed = PlayerSettings.GRAVITY_MAX + ( speed * Vector3.UnitX );
            fx.Throw( speed, maxSpeed );
            
            // if not bouncy, correct number of bounce
            if( !bouncy ) {
                fx.MaxBounceTimes = 0;
            }
            
            fx.Animator.AnimationSetPath = animationPath;
            fx.Animator.CurrentAnimation = anim;
            fx.flashDuration = flashDuration;
            // The countdown starts full, so the overlay begins fully opaque.
            fx.flashTimer = flashDuration;

            return fx;
        }

        public override void Init() {
            base.Init();

            string animPath = BodyPartFX.DEBRIS_ANIM_SET_PATH;
            AnimatedObject2dData animSet = ContextManager.Singleton.LoadContent<AnimatedObject2dData>( animPath );
            if( animSet != null && animSet.AnimationList.Count > 0 ) { 
                // Cuts the path after its last backslash, giving the folder that holds the set,
                // which is where its textures are loaded from.
                string rootFolder = animPath.Substring( 0, animPath.LastIndexOf( '\\' ) + 1 );
                animSet.LoadTextures( rootFolder );
            }
        }

        public override void Throw( Vector3 impulse, Vector3 maxSpeed ) {
            base.Throw( impulse, maxSpeed );
            
            // A random whole number of quarter turns, so the piece does not always land the same
            // way up.
            Animator.Rotation = ParisMath.GetRandom(0,3) * (float)Math.PI / 2.0f;
            Animator.HorizontalFlipped = ParisMath.GetRandom() < 0.5;
        }
        
        public override void Render() {
            base.Render();

            // The overlay's opacity is the share of the flash time still left: flashDuration 2
            // with flashTimer 0.5 gives 0.25, which becomes alpha 63. A duration of zero or less
            // means no overlay at all.
            float alpha = flashDuration > 0? ParisMath.Clamp(flashTimer / flashDuration, 0, 1) : 0;
            if( alpha > 0 ) {
                Animator.Render( GetRenderPriority(), Animator.CurrentAnimation, Animator.CurrentFrameID, 1, new Color(255,255,255,(int)(255*alpha)) );
            }
        }
        
        public override void Tick( float deltaTime ) {
            base.Tick( deltaTime );
            
            flashTimer -= deltaTime;

            // The piece spins only while it has bounces left and moves at a speed of at least 50.
            // It turns 90 degrees every 0.1 seconds. Otherwise it is reset to upright so it comes
            // to rest level.
            if( currentBounceCount > 0 && BodyComponent.Displacement.Speed.Length() >= 50 ) {
                rotationTimer += deltaTime;
                if( rotationTimer >= ROTATION_FRAME_DELAY ) {
                    Animator.Rotation += (float)Math.PI / 2.0f;
                    rotationTimer = 0;
                }
            } else {
                Animator.Rotation = 0;
            }
        }
    }
}
