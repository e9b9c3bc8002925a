/*
 * Converts a Paris.Game.Actor.BossVonGuuMachine to and from a flat binary stream of tuning values.
 * Read creates an instance when it is handed null and lets SPActorReadWriter fill the inherited
 * part. It then reads this class's own fields. Write mirrors this: it calls the base first, then
 * writes the same fields in the same order, with each vector split into its components. Both
 * methods branch on the static ParisObject.SerializingInstances flag, but here the two branches
 * use one identical sequence. GetDendencies extends the base list with two strings that name this
 * reader-writer.
 */
using System.Collections.Generic;
using System.IO;
using Paris;
using Paris.Engine;
using Paris.Game;
using Paris.Game.Actor;


 namespace ParisSerializer
 {
    /// <summary>
    /// The reader-writer for one game type; since it extends SPActorReadWriter and calls the base
    /// first in both directions, the inherited SPActor data sits in front of this type's fields in
    /// the stream.
    /// </summary>
    public class BossVonGuuMachineReadWriter : SPActorReadWriter
    {
        /// <summary>
        /// Returns the fully qualified name of the game type handled here, the same type that Read
        /// constructs and that the casts below expect.
        /// </summary>
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.BossVonGuuMachine";
        }
    
        /// <summary>
        /// Fills obj from the stream; obj is passed by ref so that an instance created here can be
        /// handed back to a caller that supplied none.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            // A null obj means the caller has no instance yet, so one is created before the base
            // reader runs; a non-null obj is filled in place.
            if (obj == null)
            {
                obj = new Paris.Game.Actor.BossVonGuuMachine();
            }
            // The base reader runs first because Write emits the base data first; reading this
            // class's fields earlier would shift every later value by the size of the base block.
            base.Read(reader, ref obj);
            // The cast throws InvalidCastException if the caller passed an object that is neither
            // this type nor derived from it.
            BossVonGuuMachine item = (BossVonGuuMachine)obj;
        
            // Both branches read the same 62 floats in the same order, so the flag does not change
            // the layout for this class; a field added to one branch must also be added to the
            // other and to the matching branch of Write.
            if (ParisObject.SerializingInstances)
            {
    
                // C# evaluates constructor arguments left to right, so the first float read
                // becomes X and the second becomes Y, which matches Write emitting X before Y.
                item.BeamEndRenderOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.BeamExpandDuration = reader.ReadSingle();
                item.BeamRetractDuration = reader.ReadSingle();
                item.BeamShootOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.BeamWarningDuration = reader.ReadSingle();
                item.BottomCrusherOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                // Each Vector3 consumes three floats, 12 bytes in all, taken in the order X, Y, Z.
                item.BottomLeftWarningSmokePosition = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.BottomRightWarningSmokePosition = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                // Each plain scalar takes one 4-byte float; from here to DisabledFadeDuration,
                // seven of them are read back to back.
                item.BulletAngle = reader.ReadSingle();
                item.CrashedAcceleration = reader.ReadSingle();
                item.CrashedMaxSpeed = reader.ReadSingle();
                item.CrashedSpeed = reader.ReadSingle();
                item.CrusherExpandDuration = reader.ReadSingle();
                item.CrusherRetractDuration = reader.ReadSingle();
                item.DisabledFadeDuration = reader.ReadSingle();
                item.DoorOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                // DustOffset is a Vector3 between two Vector2 fields, so the component count
                // changes from entry to entry; the stream carries no markers, so only this order
                // tells the fields apart.
                item.DustOffset = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.ExplosionFlashedDuration = reader.ReadSingle();
                item.ExplosionFlashingInDuration = reader.ReadSingle();
                item.ExplosionFlashingOutDuration = reader.ReadSingle();
                item.GotoMiddleDuration = reader.ReadSingle();
                item.IntroPositionOffset = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.LeftBellowsOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.LoweredAcceleration = reader.ReadSingle();
                item.LoweredMaxSpeed = reader.ReadSingle();
                item.LoweredPauseDuration = reader.ReadSingle();
                item.LoweredSpeed = reader.ReadSingle();
                item.MachineExplosionDuration = reader.ReadSingle();
                item.MiddlePauseDuration = reader.ReadSingle();
                item.RaisedAcceleration = reader.ReadSingle();
                item.RaisedMaxSpeed = reader.ReadSingle();
                item.RaisedPauseDuration = reader.ReadSingle();
                item.RaisedSpeed = reader.ReadSingle();
                // RawDamage is read as a float like its neighbours; a change to its type needs
                // this call and both Write branches changed together.
                item.RawDamage = reader.ReadSingle();
                item.RightBellowsOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.SineBulletSpeed = reader.ReadSingle();
                item.SineShootOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.TopCrusherOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.TopLeftWarningSmokePosition = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.TopRightWarningSmokePosition = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                // TrackOffset is the last value; after it, the reader has consumed 248 bytes
                // beyond the base data (62 floats of 4 bytes each).
                item.TrackOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
            }
            else
            {
    
                // This branch repeats the sequence above field for field, so data written under
                // either flag setting reads back identically.
                item.BeamEndRenderOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.BeamExpandDuration = reader.ReadSingle();
                item.BeamRetractDuration = reader.ReadSingle();
                item.BeamShootOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.BeamWarningDuration = reader.ReadSingle();
                item.BottomCrusherOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.BottomLeftWarningSmokePosition = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.BottomRightWarningSmokePosition = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.BulletAngle = reader.ReadSingle();
                item.CrashedAcceleration = reader.ReadSingle();
                item.CrashedMaxSpeed = reader.ReadSingle();
                item.CrashedSpeed = reader.ReadSingle();
                item.CrusherExpandDuration = reader.ReadSingle();
                item.CrusherRetractDuration = reader.ReadSingle();
                item.DisabledFadeDuration = reader.ReadSingle();
                item.DoorOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.DustOffset = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.ExplosionFlashedDuration = reader.ReadSingle();
                item.ExplosionFlashingInDuration = reader.ReadSingle();
                item.ExplosionFlashingOutDuration = reader.ReadSingle();
                item.GotoMiddleDuration = reader.ReadSingle();
                item.IntroPositionOffset = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.LeftBellowsOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.LoweredAcceleration = reader.ReadSingle();
                item.LoweredMaxSpeed = reader.ReadSingle();
                item.LoweredPauseDuration = reader.ReadSingle();
                item.LoweredSpeed = reader.ReadSingle();
                item.MachineExplosionDuration = reader.ReadSingle();
                item.MiddlePauseDuration = reader.ReadSingle();
                item.RaisedAcceleration = reader.ReadSingle();
                item.RaisedMaxSpeed = reader.ReadSingle();
                item.RaisedPauseDuration = reader.ReadSingle();
                item.RaisedSpeed = reader.ReadSingle();
                item.RawDamage = reader.ReadSingle();
                item.RightBellowsOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.SineBulletSpeed = reader.ReadSingle();
                item.SineShootOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.TopCrusherOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.TopLeftWarningSmokePosition = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.TopRightWarningSmokePosition = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.TrackOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
            }
        }
    
        /// <summary>
        /// Writes obj in the layout Read expects: base data first, then this class's values in
        /// alphabetical order of field name, with vectors split into components.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            // Calling the base writer first keeps the byte order aligned with Read, which also
            // consumes the base block before this class's fields.
            base.Write(writer, obj);
            BossVonGuuMachine item = (BossVonGuuMachine)obj;
            // The static flag is checked once per call; as in Read, both branches write the same
            // sequence.
            if (ParisObject.SerializingInstances)
            {
                // Each component goes out as a separate value, X then Y, which is the order in
                // which Read passes them to the Vector2 constructor.
                writer.Write(item.BeamEndRenderOffset.X);
                writer.Write(item.BeamEndRenderOffset.Y);
                writer.Write(item.BeamExpandDuration);
                writer.Write(item.BeamRetractDuration);
                writer.Write(item.BeamShootOffset.X);
                writer.Write(item.BeamShootOffset.Y);
                writer.Write(item.BeamWarningDuration);
                writer.Write(item.BottomCrusherOffset.X);
                writer.Write(item.BottomCrusherOffset.Y);
                writer.Write(item.BottomLeftWarningSmokePosition.X);
                writer.Write(item.BottomLeftWarningSmokePosition.Y);
                writer.Write(item.BottomLeftWarningSmokePosition.Z);
                writer.Write(item.BottomRightWarningSmokePosition.X);
                writer.Write(item.BottomRightWarningSmokePosition.Y);
                writer.Write(item.BottomRightWarningSmokePosition.Z);
                // The overload of Write is chosen by each property's declared type, so these
                // values stay 4 bytes wide only while the properties stay float; a wider type
                // would put Write out of step with Read.
                writer.Write(item.BulletAngle);
                writer.Write(item.CrashedAcceleration);
                writer.Write(item.CrashedMaxSpeed);
                writer.Write(item.CrashedSpeed);
                writer.Write(item.CrusherExpandDuration);
                writer.Write(item.CrusherRetractDuration);
                writer.Write(item.DisabledFadeDuration);
                writer.Write(item.DoorOffset.X);
                writer.Write(item.DoorOffset.Y);
                writer.Write(item.DustOffset.X);
                writer.Write(item.DustOffset.Y);
                writer.Write(item.DustOffset.Z);
                writer.Write(item.ExplosionFlashedDuration);
                writer.Write(item.ExplosionFlashingInDuration);
                writer.Write(item.ExplosionFlashingOutDuration);
                writer.Write(item.GotoMiddleDuration);
                writer.Write(item.IntroPositionOffset.X);
                writer.Write(item.IntroPositionOffset.Y);
                writer.Write(item.IntroPositionOffset.Z);
                writer.Write(item.LeftBellowsOffset.X);
                writer.Write(item.LeftBellowsOffset.Y);
                writer.Write(item.LoweredAcceleration);
                writer.Write(item.LoweredMaxSpeed);
                writer.Write(item.LoweredPauseDuration);
                writer.Write(item.LoweredSpeed);
                writer.Write(item.MachineExplosionDuration);
                writer.Write(item.MiddlePauseDuration);
                writer.Write(item.RaisedAcceleration);
                writer.Write(item.RaisedMaxSpeed);
                writer.Write(item.RaisedPauseDuration);
                writer.Write(item.RaisedSpeed);
                // Count and order must stay in step with Read, since the stream carries no field
                // names or lengths to resynchronise on.
                writer.Write(item.RawDamage);
                writer.Write(item.RightBellowsOffset.X);
                writer.Write(item.RightBellowsOffset.Y);
                writer.Write(item.SineBulletSpeed);
                writer.Write(item.SineShootOffset.X);
                writer.Write(item.SineShootOffset.Y);
                writer.Write(item.TopCrusherOffset.X);
                writer.Write(item.TopCrusherOffset.Y);
                writer.Write(item.TopLeftWarningSmokePosition.X);
                writer.Write(item.TopLeftWarningSmokePosition.Y);
                writer.Write(item.TopLeftWarningSmokePosition.Z);
                writer.Write(item.TopRightWarningSmokePosition.X);
                writer.Write(item.TopRightWarningSmokePosition.Y);
                writer.Write(item.TopRightWarningSmokePosition.Z);
                writer.Write(item.TrackOffset.X);
                // TrackOffset closes the block, matching the last value that Read takes.
                writer.Write(item.TrackOffset.Y);
            }
            else
            {
                // The same sequence as the branch above; a change to one branch needs the same
                // change here and in both Read branches.
                writer.Write(item.BeamEndRenderOffset.X);
                writer.Write(item.BeamEndRenderOffset.Y);
                writer.Write(item.BeamExpandDuration);
                writer.Write(item.BeamRetractDuration);
                writer.Write(item.BeamShootOffset.X);
                writer.Write(item.BeamShootOffset.Y);
                writer.Write(item.BeamWarningDuration);
                writer.Write(item.BottomCrusherOffset.X);
                writer.Write(item.BottomCrusherOffset.Y);
                writer.Write(item.BottomLeftWarningSmokePosition.X);
                writer.Write(item.BottomLeftWarningSmokePosition.Y);
                writer.Write(item.BottomLeftWarningSmokePosition.Z);
                writer.Write(item.BottomRightWarningSmokePosition.X);
                writer.Write(item.BottomRightWarningSmokePosition.Y);
                writer.Write(item.BottomRightWarningSmokePosition.Z);
                writer.Write(item.BulletAngle);
                writer.Write(item.CrashedAcceleration);
                writer.Write(item.CrashedMaxSpeed);
                writer.Write(item.CrashedSpeed);
                writer.Write(item.CrusherExpandDuration);
                writer.Write(item.CrusherRetractDuration);
                writer.Write(item.DisabledFadeDuration);
                writer.Write(item.DoorOffset.X);
                writer.Write(item.DoorOffset.Y);
                writer.Write(item.DustOffset.X);
                writer.Write(item.DustOffset.Y);
                writer.Write(item.DustOffset.Z);
                writer.Write(item.ExplosionFlashedDuration);
                writer.Write(item.ExplosionFlashingInDuration);
                writer.Write(item.ExplosionFlashingOutDuration);
                writer.Write(item.GotoMiddleDuration);
                writer.Write(item.IntroPositionOffset.X);
                writer.Write(item.IntroPositionOffset.Y);
                writer.Write(item.IntroPositionOffset.Z);
                writer.Write(item.LeftBellowsOffset.X);
                writer.Write(item.LeftBellowsOffset.Y);
                writer.Write(item.LoweredAcceleration);
                writer.Write(item.LoweredMaxSpeed);
                writer.Write(item.LoweredPauseDuration);
                writer.Write(item.LoweredSpeed);
                writer.Write(item.MachineExplosionDuration);
                writer.Write(item.MiddlePauseDuration);
                writer.Write(item.RaisedAcceleration);
                writer.Write(item.RaisedMaxSpeed);
                writer.Write(item.RaisedPauseDuration);
                writer.Write(item.RaisedSpeed);
                writer.Write(item.RawDamage);
                writer.Write(item.RightBellowsOffset.X);
                writer.Write(item.RightBellowsOffset.Y);
                writer.Write(item.SineBulletSpeed);
                writer.Write(item.SineShootOffset.X);
                writer.Write(item.SineShootOffset.Y);
                writer.Write(item.TopCrusherOffset.X);
                writer.Write(item.TopCrusherOffset.Y);
                writer.Write(item.TopLeftWarningSmokePosition.X);
                writer.Write(item.TopLeftWarningSmokePosition.Y);
                writer.Write(item.TopLeftWarningSmokePosition.Z);
                writer.Write(item.TopRightWarningSmokePosition.X);
                writer.Write(item.TopRightWarningSmokePosition.Y);
                writer.Write(item.TopRightWarningSmokePosition.Z);
                writer.Write(item.TrackOffset.X);
                writer.Write(item.TrackOffset.Y);
            }
        }
    
    
        /// <summary>
        /// Returns the base class's list with two entries added for this reader-writer; the method
        /// name matches the base declaration so that the override binds.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            BossVonGuuMachine item = (BossVonGuuMachine)obj;
            // The base list is fetched first and then appended to, so inherited entries come
            // before this class's additions; the list returned is the same object the base
            // returned.
            List<string> returnValue = base.GetDendencies(obj);
            // Reference to type
            returnValue.Add("ParisSerializer.BossVonGuuMachineReadWriter");
            // A verbatim string, so the backslashes are literal path separators rather than escape
            // sequences.
            returnValue.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\BossVonGuuMachineSerializer.cs");
            return returnValue;
        }
    }
 }
