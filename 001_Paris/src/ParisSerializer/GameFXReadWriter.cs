/*
 * Serializes GameFX effects on top of the FX chain. After the base layers, it reads or writes a
 * bounce ratio, a collision box, the flash, fade and gravity settings, the bounce and movement
 * limits, a start animation and a time limit. Read and Write walk the same seventeen wire values
 * in the same order. The two SerializingInstances branches are identical, so this layer is always
 * 53 bytes. BodyPartFXReadWriter builds on it without adding data.
 */
namespace ParisSerializer
{
    using System.IO;
    using System.Collections.Generic;
    using Paris.Engine;
    using Paris.Game.Actor;
    using Paris.Game.Actor.Objects;
    using Paris.Game.Data;
    using Microsoft.Xna.Framework;

    public class GameFXReadWriter : FXReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.GameFX";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // This runs only when no derived reader supplied an object. BodyPartFXReadWriter
            // creates a BodyPartFX first, so this line does not replace it.
            if (obj == null)
                obj = new GameFX();
            base.Read(reader, ref obj);
            GameFX typedObj = (GameFX)obj;
            if(ParisObject.SerializingInstances)
            {
		        // The Vector2 is stored as two floats, X then Y.
		        float BounceRatioX = reader.ReadSingle();
		        float BounceRatioY = reader.ReadSingle();
                typedObj.BounceRatio = new Microsoft.Xna.Framework.Vector2(BounceRatioX, BounceRatioY);
		        // The Rectangle takes four Int32 values in X, Y, Width, Height order, which is 16
		        // bytes.
		        int CollisionBoxX = reader.ReadInt32();
		        int CollisionBoxY = reader.ReadInt32();
		        int CollisionBoxWidth = reader.ReadInt32();
		        int CollisionBoxHeight = reader.ReadInt32();
                typedObj.CollisionBox = new Microsoft.Xna.Framework.Rectangle(CollisionBoxX, CollisionBoxY, CollisionBoxWidth, CollisionBoxHeight);
                typedObj.FadeOnFinish = reader.ReadBoolean();
                typedObj.FlashDuration = reader.ReadSingle();
                typedObj.FlashOnStop = reader.ReadBoolean();
                typedObj.GravityFactor = reader.ReadSingle();
                typedObj.HasDynamicHitboxes = reader.ReadBoolean();
                typedObj.HasGravity = reader.ReadBoolean();
                typedObj.IsCollidingWithPlayfield = reader.ReadBoolean();
                typedObj.MaxBounceTimes = reader.ReadInt32();
                typedObj.MovementDelay = reader.ReadSingle();
                typedObj.StartAnim = reader.ReadInt32();
                // Layer total: 8 (Vector2) + 16 (Rectangle) + 5 bools × 1 + 4 floats × 4 + 2 ints
                // × 4 = 53 bytes.
                typedObj.TimeLimit = reader.ReadSingle();
            }
            else
            {
		        // The non-instance branch reads the identical sequence, so for this layer, data
		        // written under either flag setting reads back under the other.
		        float BounceRatioX = reader.ReadSingle();
		        float BounceRatioY = reader.ReadSingle();
                typedObj.BounceRatio = new Microsoft.Xna.Framework.Vector2(BounceRatioX, BounceRatioY);
		        int CollisionBoxX = reader.ReadInt32();
		        int CollisionBoxY = reader.ReadInt32();
		        int CollisionBoxWidth = reader.ReadInt32();
		        int CollisionBoxHeight = reader.ReadInt32();
                typedObj.CollisionBox = new Microsoft.Xna.Framework.Rectangle(CollisionBoxX, CollisionBoxY, CollisionBoxWidth, CollisionBoxHeight);
                typedObj.FadeOnFinish = reader.ReadBoolean();
                typedObj.FlashDuration = reader.ReadSingle();
                typedObj.FlashOnStop = reader.ReadBoolean();
                typedObj.GravityFactor = reader.ReadSingle();
                typedObj.HasDynamicHitboxes = reader.ReadBoolean();
                typedObj.HasGravity = reader.ReadBoolean();
                typedObj.IsCollidingWithPlayfield = reader.ReadBoolean();
                typedObj.MaxBounceTimes = reader.ReadInt32();
                typedObj.MovementDelay = reader.ReadSingle();
                typedObj.StartAnim = reader.ReadInt32();
                typedObj.TimeLimit = reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            GameFX typedObj = (GameFX)obj;
            // Each value goes through the BinaryWriter overload for its type. Writing an int where
            // Read expects a float would keep the byte count the same but read the bits back as a
            // different value.
            if (ParisObject.SerializingInstances)
            {
                writer.Write(typedObj.BounceRatio.X);
                writer.Write(typedObj.BounceRatio.Y);
                // The Rectangle components are written separately because BinaryWriter has no
                // overload for it. The order matches the constructor arguments in Read.
                writer.Write(typedObj.CollisionBox.X);
                writer.Write(typedObj.CollisionBox.Y);
                writer.Write(typedObj.CollisionBox.Width);
                writer.Write(typedObj.CollisionBox.Height);
                writer.Write(typedObj.FadeOnFinish);
                writer.Write(typedObj.FlashDuration);
                writer.Write(typedObj.FlashOnStop);
                writer.Write(typedObj.GravityFactor);
                writer.Write(typedObj.HasDynamicHitboxes);
                writer.Write(typedObj.HasGravity);
                writer.Write(typedObj.IsCollidingWithPlayfield);
                writer.Write(typedObj.MaxBounceTimes);
                writer.Write(typedObj.MovementDelay);
                // StartAnim is an Int32, not a float, which matches the ReadInt32 call in Read.
                writer.Write(typedObj.StartAnim);
                writer.Write(typedObj.TimeLimit);
            }
            else
            {
                writer.Write(typedObj.BounceRatio.X);
                writer.Write(typedObj.BounceRatio.Y);
                writer.Write(typedObj.CollisionBox.X);
                writer.Write(typedObj.CollisionBox.Y);
                writer.Write(typedObj.CollisionBox.Width);
                writer.Write(typedObj.CollisionBox.Height);
                writer.Write(typedObj.FadeOnFinish);
                writer.Write(typedObj.FlashDuration);
                writer.Write(typedObj.FlashOnStop);
                writer.Write(typedObj.GravityFactor);
                writer.Write(typedObj.HasDynamicHitboxes);
                writer.Write(typedObj.HasGravity);
                writer.Write(typedObj.IsCollidingWithPlayfield);
                writer.Write(typedObj.MaxBounceTimes);
                writer.Write(typedObj.MovementDelay);
                writer.Write(typedObj.StartAnim);
                writer.Write(typedObj.TimeLimit);
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            GameFX typedObj = (GameFX)obj;
            List<string> result = base.GetDendencies(obj);
            // Appends this layer's reader name and serializer path after the FX chain's entries.
            result.Add("ParisSerializer.GameFXReadWriter");
            result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\GameFXSerializer.cs");
            return result;
        }
    }
}
