/*
 * Converts a Paris.Game.Actor.BossVonGuu to and from a binary stream, stacked on top of
 * EnemyReadWriter. Read creates the instance when given null, runs the base reader, then reads 35
 * values of this class: 28 floats and 7 Int32s, each 4 bytes. Write calls the base writer and then
 * emits the same values in the same order. Both methods branch on
 * ParisObject.SerializingInstances, but the branches are identical. GetDendencies appends two
 * strings naming this reader-writer to the base list.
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
    /// Since it extends EnemyReadWriter, the enemy data always comes first in the stream, ahead of
    /// this type's fields.
    /// </summary>
    public class BossVonGuuReadWriter : EnemyReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.BossVonGuu";
        }
    
        /// <summary>
        /// Takes obj by ref so that an instance created for a null argument reaches the caller.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Only a null obj causes construction; an existing instance is filled in place.
            if (obj == null)
            {
                obj = new Paris.Game.Actor.BossVonGuu();
            }
            // The base block must be consumed before this class's fields because Write emits it
            // first.
            base.Read(reader, ref obj);
            // The cast throws InvalidCastException if obj is not a BossVonGuu or a derived type.
            BossVonGuu item = (BossVonGuu)obj;
        
            // Both branches read the same sequence, so the flag does not change this class's
            // layout; any edit must be made in both branches and in Write.
            if (ParisObject.SerializingInstances)
            {
    
                item.ArmOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                // This count is read as a 4-byte Int32, not a float; reading it with ReadSingle
                // would reinterpret the same bytes and give a different value.
                item.BlackholeEggAllocCount = reader.ReadInt32();
                item.DeadHeadOffset = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.DeathWaitDuration = reader.ReadSingle();
                item.DesperateAfterShootDuration = reader.ReadSingle();
                item.DesperateAppearDuration = reader.ReadSingle();
                item.DesperateShootDelay = reader.ReadSingle();
                item.DesperateTeleportDelay = reader.ReadSingle();
                item.DesperateWaitDelay = reader.ReadSingle();
                item.EnterMachineReactivationDelay = reader.ReadSingle();
                item.EnterMachineWaitDuration = reader.ReadSingle();
                item.ExitMachineDuration = reader.ReadSingle();
                item.FadeoutDuration = reader.ReadSingle();
                // From here to IntroLaughDoorOpening come five consecutive Int32 reads, so this
                // run of values is integer-typed.
                item.IntroCleaning = reader.ReadInt32();
                item.IntroFillingCloseDoor = reader.ReadInt32();
                item.IntroFillingInBeforeClosing = reader.ReadInt32();
                item.IntroLaughBeforeDoor = reader.ReadInt32();
                item.IntroLaughDoorOpening = reader.ReadInt32();
                item.IntroSwitchWarning = reader.ReadSingle();
                item.IntroWaitDuration = reader.ReadSingle();
                item.LaserDamage = reader.ReadSingle();
                item.LaserOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                // LaserRotation is read as an Int32 while the laser values around it are floats;
                // the read call must match the type used on the write side.
                item.LaserRotation = reader.ReadInt32();
                item.LaserScanDuration = reader.ReadSingle();
                item.LaserScanWait = reader.ReadSingle();
                item.LaserScanWarningDuration = reader.ReadSingle();
                item.LoweredStateDuration = reader.ReadSingle();
                item.MiddleStateDuration = reader.ReadSingle();
                item.RaisedStateDuration = reader.ReadSingle();
                item.ShootDamage = reader.ReadSingle();
                // SineShootDelay is the last value; the reader has then consumed 140 bytes past
                // the base data (35 values of 4 bytes each).
                item.SineShootDelay = reader.ReadSingle();
            }
            else
            {
    
                // This branch repeats the sequence above unchanged.
                item.ArmOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.BlackholeEggAllocCount = reader.ReadInt32();
                item.DeadHeadOffset = new Microsoft.Xna.Framework.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                item.DeathWaitDuration = reader.ReadSingle();
                item.DesperateAfterShootDuration = reader.ReadSingle();
                item.DesperateAppearDuration = reader.ReadSingle();
                item.DesperateShootDelay = reader.ReadSingle();
                item.DesperateTeleportDelay = reader.ReadSingle();
                item.DesperateWaitDelay = reader.ReadSingle();
                item.EnterMachineReactivationDelay = reader.ReadSingle();
                item.EnterMachineWaitDuration = reader.ReadSingle();
                item.ExitMachineDuration = reader.ReadSingle();
                item.FadeoutDuration = reader.ReadSingle();
                item.IntroCleaning = reader.ReadInt32();
                item.IntroFillingCloseDoor = reader.ReadInt32();
                item.IntroFillingInBeforeClosing = reader.ReadInt32();
                item.IntroLaughBeforeDoor = reader.ReadInt32();
                item.IntroLaughDoorOpening = reader.ReadInt32();
                item.IntroSwitchWarning = reader.ReadSingle();
                item.IntroWaitDuration = reader.ReadSingle();
                item.LaserDamage = reader.ReadSingle();
                item.LaserOffset = new Microsoft.Xna.Framework.Vector2(reader.ReadSingle(), reader.ReadSingle());
                item.LaserRotation = reader.ReadInt32();
                item.LaserScanDuration = reader.ReadSingle();
                item.LaserScanWait = reader.ReadSingle();
                item.LaserScanWarningDuration = reader.ReadSingle();
                item.LoweredStateDuration = reader.ReadSingle();
                item.MiddleStateDuration = reader.ReadSingle();
                item.RaisedStateDuration = reader.ReadSingle();
                item.ShootDamage = reader.ReadSingle();
                item.SineShootDelay = reader.ReadSingle();
            }
        }
    
        /// <summary>
        /// Writes the base data first, then this class's values in the order Read expects, with
        /// vectors split into components.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            // The base writer runs first so that the byte layout matches Read, which consumes the
            // base block before this class's fields.
            base.Write(writer, obj);
            BossVonGuu item = (BossVonGuu)obj;
            if (ParisObject.SerializingInstances)
            {
                writer.Write(item.ArmOffset.X);
                writer.Write(item.ArmOffset.Y);
                // The Write overload follows the property's declared type; this value matches
                // ReadInt32 only while the property stays a 4-byte integer.
                writer.Write(item.BlackholeEggAllocCount);
                writer.Write(item.DeadHeadOffset.X);
                writer.Write(item.DeadHeadOffset.Y);
                writer.Write(item.DeadHeadOffset.Z);
                writer.Write(item.DeathWaitDuration);
                writer.Write(item.DesperateAfterShootDuration);
                writer.Write(item.DesperateAppearDuration);
                writer.Write(item.DesperateShootDelay);
                writer.Write(item.DesperateTeleportDelay);
                writer.Write(item.DesperateWaitDelay);
                writer.Write(item.EnterMachineReactivationDelay);
                writer.Write(item.EnterMachineWaitDuration);
                writer.Write(item.ExitMachineDuration);
                writer.Write(item.FadeoutDuration);
                // The five intro values written here are the ones Read takes with ReadInt32, so
                // their types must stay 4-byte integers to keep the two sides aligned.
                writer.Write(item.IntroCleaning);
                writer.Write(item.IntroFillingCloseDoor);
                writer.Write(item.IntroFillingInBeforeClosing);
                writer.Write(item.IntroLaughBeforeDoor);
                writer.Write(item.IntroLaughDoorOpening);
                writer.Write(item.IntroSwitchWarning);
                writer.Write(item.IntroWaitDuration);
                writer.Write(item.LaserDamage);
                writer.Write(item.LaserOffset.X);
                writer.Write(item.LaserOffset.Y);
                writer.Write(item.LaserRotation);
                writer.Write(item.LaserScanDuration);
                writer.Write(item.LaserScanWait);
                writer.Write(item.LaserScanWarningDuration);
                writer.Write(item.LoweredStateDuration);
                writer.Write(item.MiddleStateDuration);
                writer.Write(item.RaisedStateDuration);
                writer.Write(item.ShootDamage);
                // The last value, matching the final read in Read.
                writer.Write(item.SineShootDelay);
            }
            else
            {
                // The same sequence as the branch above; both branches need the same edits.
                writer.Write(item.ArmOffset.X);
                writer.Write(item.ArmOffset.Y);
                writer.Write(item.BlackholeEggAllocCount);
                writer.Write(item.DeadHeadOffset.X);
                writer.Write(item.DeadHeadOffset.Y);
                writer.Write(item.DeadHeadOffset.Z);
                writer.Write(item.DeathWaitDuration);
                writer.Write(item.DesperateAfterShootDuration);
                writer.Write(item.DesperateAppearDuration);
                writer.Write(item.DesperateShootDelay);
                writer.Write(item.DesperateTeleportDelay);
                writer.Write(item.DesperateWaitDelay);
                writer.Write(item.EnterMachineReactivationDelay);
                writer.Write(item.EnterMachineWaitDuration);
                writer.Write(item.ExitMachineDuration);
                writer.Write(item.FadeoutDuration);
                writer.Write(item.IntroCleaning);
                writer.Write(item.IntroFillingCloseDoor);
                writer.Write(item.IntroFillingInBeforeClosing);
                writer.Write(item.IntroLaughBeforeDoor);
                writer.Write(item.IntroLaughDoorOpening);
                writer.Write(item.IntroSwitchWarning);
                writer.Write(item.IntroWaitDuration);
                writer.Write(item.LaserDamage);
                writer.Write(item.LaserOffset.X);
                writer.Write(item.LaserOffset.Y);
                writer.Write(item.LaserRotation);
                writer.Write(item.LaserScanDuration);
                writer.Write(item.LaserScanWait);
                writer.Write(item.LaserScanWarningDuration);
                writer.Write(item.LoweredStateDuration);
                writer.Write(item.MiddleStateDuration);
                writer.Write(item.RaisedStateDuration);
                writer.Write(item.ShootDamage);
                writer.Write(item.SineShootDelay);
            }
        }
    
    
        /// <summary>
        /// Extends the base list with two strings naming this reader-writer; the name matches the
        /// base declaration so that the override binds.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            BossVonGuu item = (BossVonGuu)obj;
            // Inherited entries come first, and the list returned is the same one the base
            // produced.
            List<string> returnValue = base.GetDendencies(obj);
            // Reference to type
            returnValue.Add("ParisSerializer.BossVonGuuReadWriter");
            // A verbatim string, so the backslashes are literal path separators.
            returnValue.Add(@"Paris\Game\ParisSerializer\Paris\Game\Actor\BossVonGuuSerializer.cs");
            return returnValue;
        }
    }
 }
