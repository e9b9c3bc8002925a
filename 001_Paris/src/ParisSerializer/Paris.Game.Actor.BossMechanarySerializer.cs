/*
 * Converts a Paris.Game.Actor.BossMechanary to and from a binary stream, and lists the files it
 * depends on. Read and Write each hand off to the EnemyReadWriter base first and then handle the
 * boss's own fields in one fixed order, so the base's bytes always come before these.
 * Paris.Engine.ParisObject.SerializingInstances picks between two layouts. The instance layout
 * carries CageOpenTimeLimit, TantrumDuration and WanderZone and the other does not, so a stream
 * only reads back correctly when the flag has the same value at read time as it had at write time.
 */
using System.Collections.Generic;
using System.IO;
using Paris;

namespace ParisSerializer
{
    /// <summary>
    /// Holds no state of its own. Everything it reads or writes lives on the BossMechanary passed
    /// in, so one read-writer can serve any number of objects.
    /// </summary>
    public class BossMechanaryReadWriter : EnemyReadWriter
    {
        /// <summary>
        /// Returns the target type's full name as a plain string literal. It does not follow a
        /// rename or move of that class, so it has to be edited by hand.
        /// </summary>
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.BossMechanary";
        }
    
        /// <summary>
        /// Fills obj from the stream, creating a new BossMechanary when the caller passes null and
        /// otherwise overwriting fields on the instance given. The reads must mirror Write exactly
        /// in count, type and order. Reading a float where Write put an int, or skipping a field,
        /// shifts every later value and misplaces the next record too.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            // Creating the object before base.Read means the base reader gets a BossMechanary
            // rather than null, so the base fields land on the same instance that the cast below
            // expects.
            if (obj == null)
            {
                obj = new Paris.Game.Actor.BossMechanary();   
            }
            // Consumes the enemy-level data first; the boss fields start wherever the base leaves
            // the reader.
            base.Read(reader, ref obj);
            
            Paris.Game.Actor.BossMechanary o = (Paris.Game.Actor.BossMechanary)obj;
            // Must evaluate the same way here as it did in Write. The instance branch reads 24
            // more bytes than the other: two Singles (4 each) plus one rectangle (16).
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                // Each rectangle is stored as four Int32 values in X, Y, Width, Height order, 16
                // bytes in all. Each Vector3 is three Singles in X, Y, Z order, 12 bytes. The
                // locals only hold the parts until the struct is built.
                int CageCollisionBoxX = reader.ReadInt32();
                int CageCollisionBoxY = reader.ReadInt32();
                int CageCollisionBoxW = reader.ReadInt32();
                int CageCollisionBoxH = reader.ReadInt32();
                o.CageCollisionBox = new Microsoft.Xna.Framework.Rectangle(CageCollisionBoxX, CageCollisionBoxY, CageCollisionBoxW, CageCollisionBoxH);
                float CageOffsetX = reader.ReadSingle();
                float CageOffsetY = reader.ReadSingle();
                float CageOffsetZ = reader.ReadSingle();
                o.CageOffset = new Microsoft.Xna.Framework.Vector3(CageOffsetX, CageOffsetY, CageOffsetZ);
                int CageOpenCollisionBoxX = reader.ReadInt32();
                int CageOpenCollisionBoxY = reader.ReadInt32();
                int CageOpenCollisionBoxW = reader.ReadInt32();
                int CageOpenCollisionBoxH = reader.ReadInt32();
                o.CageOpenCollisionBox = new Microsoft.Xna.Framework.Rectangle(CageOpenCollisionBoxX, CageOpenCollisionBoxY, CageOpenCollisionBoxW, CageOpenCollisionBoxH);
                // Present only in the instance layout. The other branch never reads it, so there
                // the field keeps whatever value the object already had.
                o.CageOpenTimeLimit = reader.ReadSingle();
                // Length-prefixed string. Write stores a null value as an empty string, so null
                // comes back as "" rather than null.
                o.CrushDebrisAnimationSet = reader.ReadString();
                // A Vector2 is two Singles, X then Y, 8 bytes.
                float DrillArmSpriteSizeX = reader.ReadSingle();
                float DrillArmSpriteSizeY = reader.ReadSingle();
                o.DrillArmSpriteSize = new Microsoft.Xna.Framework.Vector2(DrillArmSpriteSizeX, DrillArmSpriteSizeY);
                o.DrillAttackCooldown = reader.ReadSingle();
                o.DrillAttackDelay = reader.ReadSingle();
                o.DrillAttackFakeoutCooldown = reader.ReadSingle();
                o.DrillAttackOutroDuration = reader.ReadSingle();
                int DrillCollisionBoxX = reader.ReadInt32();
                int DrillCollisionBoxY = reader.ReadInt32();
                int DrillCollisionBoxW = reader.ReadInt32();
                int DrillCollisionBoxH = reader.ReadInt32();
                o.DrillCollisionBox = new Microsoft.Xna.Framework.Rectangle(DrillCollisionBoxX, DrillCollisionBoxY, DrillCollisionBoxW, DrillCollisionBoxH);
                o.DrillImpactDelay = reader.ReadSingle();
                o.DrillLaunchAccel = reader.ReadSingle();
                o.DrillLaunchSpeed = reader.ReadSingle();
                float DrillOffsetX = reader.ReadSingle();
                float DrillOffsetY = reader.ReadSingle();
                float DrillOffsetZ = reader.ReadSingle();
                o.DrillOffset = new Microsoft.Xna.Framework.Vector3(DrillOffsetX, DrillOffsetY, DrillOffsetZ);
                o.DrillReturnAccel = reader.ReadSingle();
                o.DrillReturnSpeed = reader.ReadSingle();
                o.DrillSteamEffectSpawnTime = reader.ReadSingle();
                o.DrillWarningIntroDuration = reader.ReadSingle();
                o.DrillWarningLoopDuration = reader.ReadSingle();
                float HatchOffsetX = reader.ReadSingle();
                float HatchOffsetY = reader.ReadSingle();
                float HatchOffsetZ = reader.ReadSingle();
                o.HatchOffset = new Microsoft.Xna.Framework.Vector3(HatchOffsetX, HatchOffsetY, HatchOffsetZ);
                o.MissileAttackCooldown = reader.ReadSingle();
                float MissileLauncherOffsetX = reader.ReadSingle();
                float MissileLauncherOffsetY = reader.ReadSingle();
                float MissileLauncherOffsetZ = reader.ReadSingle();
                o.MissileLauncherOffset = new Microsoft.Xna.Framework.Vector3(MissileLauncherOffsetX, MissileLauncherOffsetY, MissileLauncherOffsetZ);
                o.MissilePostAttackDelay = reader.ReadSingle();
                o.MissilePreAttackDelay = reader.ReadSingle();
                o.PullSwitchInvulnerableDuration = reader.ReadSingle();
                float PullSwitchOffsetX = reader.ReadSingle();
                float PullSwitchOffsetY = reader.ReadSingle();
                float PullSwitchOffsetZ = reader.ReadSingle();
                o.PullSwitchOffset = new Microsoft.Xna.Framework.Vector3(PullSwitchOffsetX, PullSwitchOffsetY, PullSwitchOffsetZ);
                o.PullSwitchWarningDuration = reader.ReadSingle();
                o.SpreadAttackCooldown = reader.ReadSingle();
                o.SpreadPostAttackDelay = reader.ReadSingle();
                o.SpreadPreAttackDelay = reader.ReadSingle();
                float SpreadShotOffsetX = reader.ReadSingle();
                float SpreadShotOffsetY = reader.ReadSingle();
                float SpreadShotOffsetZ = reader.ReadSingle();
                o.SpreadShotOffset = new Microsoft.Xna.Framework.Vector3(SpreadShotOffsetX, SpreadShotOffsetY, SpreadShotOffsetZ);
                // The second instance-only value; it sits between SpreadShotOffset and WanderSpeed
                // in the stream.
                o.TantrumDuration = reader.ReadSingle();
                o.WanderSpeed = reader.ReadSingle();
                // WanderZone is the last instance-only value. Traced size of this branch after the
                // base data: 236 bytes of fixed-width fields plus the string. That makes 237 bytes
                // when CrushDebrisAnimationSet is empty, since an empty string is a single zero
                // length byte.
                int WanderZoneX = reader.ReadInt32();
                int WanderZoneY = reader.ReadInt32();
                int WanderZoneW = reader.ReadInt32();
                int WanderZoneH = reader.ReadInt32();
                o.WanderZone = new Microsoft.Xna.Framework.Rectangle(WanderZoneX, WanderZoneY, WanderZoneW, WanderZoneH);
            }
            else
            {
                // Non-instance layout: the same sequence with CageOpenTimeLimit, TantrumDuration
                // and WanderZone left out, giving 212 fixed bytes plus the string. Those three
                // fields are not touched on the object.
                int CageCollisionBoxX = reader.ReadInt32();
                int CageCollisionBoxY = reader.ReadInt32();
                int CageCollisionBoxW = reader.ReadInt32();
                int CageCollisionBoxH = reader.ReadInt32();
                o.CageCollisionBox = new Microsoft.Xna.Framework.Rectangle(CageCollisionBoxX, CageCollisionBoxY, CageCollisionBoxW, CageCollisionBoxH);
                float CageOffsetX = reader.ReadSingle();
                float CageOffsetY = reader.ReadSingle();
                float CageOffsetZ = reader.ReadSingle();
                o.CageOffset = new Microsoft.Xna.Framework.Vector3(CageOffsetX, CageOffsetY, CageOffsetZ);
                int CageOpenCollisionBoxX = reader.ReadInt32();
                int CageOpenCollisionBoxY = reader.ReadInt32();
                int CageOpenCollisionBoxW = reader.ReadInt32();
                int CageOpenCollisionBoxH = reader.ReadInt32();
                o.CageOpenCollisionBox = new Microsoft.Xna.Framework.Rectangle(CageOpenCollisionBoxX, CageOpenCollisionBoxY, CageOpenCollisionBoxW, CageOpenCollisionBoxH);
                o.CrushDebrisAnimationSet = reader.ReadString();
                float DrillArmSpriteSizeX = reader.ReadSingle();
                float DrillArmSpriteSizeY = reader.ReadSingle();
                o.DrillArmSpriteSize = new Microsoft.Xna.Framework.Vector2(DrillArmSpriteSizeX, DrillArmSpriteSizeY);
                o.DrillAttackCooldown = reader.ReadSingle();
                o.DrillAttackDelay = reader.ReadSingle();
                o.DrillAttackFakeoutCooldown = reader.ReadSingle();
                o.DrillAttackOutroDuration = reader.ReadSingle();
                int DrillCollisionBoxX = reader.ReadInt32();
                int DrillCollisionBoxY = reader.ReadInt32();
                int DrillCollisionBoxW = reader.ReadInt32();
                int DrillCollisionBoxH = reader.ReadInt32();
                o.DrillCollisionBox = new Microsoft.Xna.Framework.Rectangle(DrillCollisionBoxX, DrillCollisionBoxY, DrillCollisionBoxW, DrillCollisionBoxH);
                o.DrillImpactDelay = reader.ReadSingle();
                o.DrillLaunchAccel = reader.ReadSingle();
                o.DrillLaunchSpeed = reader.ReadSingle();
                float DrillOffsetX = reader.ReadSingle();
                float DrillOffsetY = reader.ReadSingle();
                float DrillOffsetZ = reader.ReadSingle();
                o.DrillOffset = new Microsoft.Xna.Framework.Vector3(DrillOffsetX, DrillOffsetY, DrillOffsetZ);
                o.DrillReturnAccel = reader.ReadSingle();
                o.DrillReturnSpeed = reader.ReadSingle();
                o.DrillSteamEffectSpawnTime = reader.ReadSingle();
                o.DrillWarningIntroDuration = reader.ReadSingle();
                o.DrillWarningLoopDuration = reader.ReadSingle();
                float HatchOffsetX = reader.ReadSingle();
                float HatchOffsetY = reader.ReadSingle();
                float HatchOffsetZ = reader.ReadSingle();
                o.HatchOffset = new Microsoft.Xna.Framework.Vector3(HatchOffsetX, HatchOffsetY, HatchOffsetZ);
                o.MissileAttackCooldown = reader.ReadSingle();
                float MissileLauncherOffsetX = reader.ReadSingle();
                float MissileLauncherOffsetY = reader.ReadSingle();
                float MissileLauncherOffsetZ = reader.ReadSingle();
                o.MissileLauncherOffset = new Microsoft.Xna.Framework.Vector3(MissileLauncherOffsetX, MissileLauncherOffsetY, MissileLauncherOffsetZ);
                o.MissilePostAttackDelay = reader.ReadSingle();
                o.MissilePreAttackDelay = reader.ReadSingle();
                o.PullSwitchInvulnerableDuration = reader.ReadSingle();
                float PullSwitchOffsetX = reader.ReadSingle();
                float PullSwitchOffsetY = reader.ReadSingle();
                float PullSwitchOffsetZ = reader.ReadSingle();
                o.PullSwitchOffset = new Microsoft.Xna.Framework.Vector3(PullSwitchOffsetX, PullSwitchOffsetY, PullSwitchOffsetZ);
                o.PullSwitchWarningDuration = reader.ReadSingle();
                o.SpreadAttackCooldown = reader.ReadSingle();
                o.SpreadPostAttackDelay = reader.ReadSingle();
                o.SpreadPreAttackDelay = reader.ReadSingle();
                float SpreadShotOffsetX = reader.ReadSingle();
                float SpreadShotOffsetY = reader.ReadSingle();
                float SpreadShotOffsetZ = reader.ReadSingle();
                o.SpreadShotOffset = new Microsoft.Xna.Framework.Vector3(SpreadShotOffsetX, SpreadShotOffsetY, SpreadShotOffsetZ);
                // WanderSpeed ends this layout, matching the last value written by Write's
                // non-instance branch.
                o.WanderSpeed = reader.ReadSingle();
            }
        }
    
        /// <summary>
        /// Writes the base enemy data, then the boss fields in the order Read expects. A field
        /// added here has to be added to Read at the same position and in the same branch, or every
        /// value after it is read from the wrong bytes.
        /// </summary>
        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            Paris.Game.Actor.BossMechanary o = (Paris.Game.Actor.BossMechanary)obj;
            // When true, writes the full layout including CageOpenTimeLimit, TantrumDuration and
            // WanderZone. When false, those three are dropped and not saved at all.
            if (Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write(o.CageCollisionBox.X);
                writer.Write(o.CageCollisionBox.Y);
                writer.Write(o.CageCollisionBox.Width);
                writer.Write(o.CageCollisionBox.Height);
                writer.Write(o.CageOffset.X);
                writer.Write(o.CageOffset.Y);
                writer.Write(o.CageOffset.Z);
                writer.Write(o.CageOpenCollisionBox.X);
                writer.Write(o.CageOpenCollisionBox.Y);
                writer.Write(o.CageOpenCollisionBox.Width);
                writer.Write(o.CageOpenCollisionBox.Height);
                writer.Write(o.CageOpenTimeLimit);
                // BinaryWriter.Write(string) throws on null, so a null animation set is swapped
                // for an empty string. Readers therefore never see null here.
                writer.Write(o.CrushDebrisAnimationSet == null ? "" : o.CrushDebrisAnimationSet);
                writer.Write(o.DrillArmSpriteSize.X);
                writer.Write(o.DrillArmSpriteSize.Y);
                writer.Write(o.DrillAttackCooldown);
                writer.Write(o.DrillAttackDelay);
                writer.Write(o.DrillAttackFakeoutCooldown);
                writer.Write(o.DrillAttackOutroDuration);
                writer.Write(o.DrillCollisionBox.X);
                writer.Write(o.DrillCollisionBox.Y);
                writer.Write(o.DrillCollisionBox.Width);
                writer.Write(o.DrillCollisionBox.Height);
                writer.Write(o.DrillImpactDelay);
                writer.Write(o.DrillLaunchAccel);
                writer.Write(o.DrillLaunchSpeed);
                writer.Write(o.DrillOffset.X);
                writer.Write(o.DrillOffset.Y);
                writer.Write(o.DrillOffset.Z);
                writer.Write(o.DrillReturnAccel);
                writer.Write(o.DrillReturnSpeed);
                writer.Write(o.DrillSteamEffectSpawnTime);
                writer.Write(o.DrillWarningIntroDuration);
                writer.Write(o.DrillWarningLoopDuration);
                writer.Write(o.HatchOffset.X);
                writer.Write(o.HatchOffset.Y);
                writer.Write(o.HatchOffset.Z);
                writer.Write(o.MissileAttackCooldown);
                writer.Write(o.MissileLauncherOffset.X);
                writer.Write(o.MissileLauncherOffset.Y);
                writer.Write(o.MissileLauncherOffset.Z);
                writer.Write(o.MissilePostAttackDelay);
                writer.Write(o.MissilePreAttackDelay);
                writer.Write(o.PullSwitchInvulnerableDuration);
                writer.Write(o.PullSwitchOffset.X);
                writer.Write(o.PullSwitchOffset.Y);
                writer.Write(o.PullSwitchOffset.Z);
                writer.Write(o.PullSwitchWarningDuration);
                writer.Write(o.SpreadAttackCooldown);
                writer.Write(o.SpreadPostAttackDelay);
                writer.Write(o.SpreadPreAttackDelay);
                writer.Write(o.SpreadShotOffset.X);
                writer.Write(o.SpreadShotOffset.Y);
                writer.Write(o.SpreadShotOffset.Z);
                // Instance-only, written in the slot Read expects: after SpreadShotOffset, before
                // WanderSpeed.
                writer.Write(o.TantrumDuration);
                writer.Write(o.WanderSpeed);
                // WanderZone is written last in this layout as four Int32 values, matching the
                // final four reads in Read's instance branch.
                writer.Write(o.WanderZone.X);
                writer.Write(o.WanderZone.Y);
                writer.Write(o.WanderZone.Width);
                writer.Write(o.WanderZone.Height);
            }
            else
            {
                // Non-instance layout with the three instance-only fields omitted; the remaining
                // order is identical to the branch above.
                writer.Write(o.CageCollisionBox.X);
                writer.Write(o.CageCollisionBox.Y);
                writer.Write(o.CageCollisionBox.Width);
                writer.Write(o.CageCollisionBox.Height);
                writer.Write(o.CageOffset.X);
                writer.Write(o.CageOffset.Y);
                writer.Write(o.CageOffset.Z);
                writer.Write(o.CageOpenCollisionBox.X);
                writer.Write(o.CageOpenCollisionBox.Y);
                writer.Write(o.CageOpenCollisionBox.Width);
                writer.Write(o.CageOpenCollisionBox.Height);
                // Same null-to-empty substitution as in the instance branch.
                writer.Write(o.CrushDebrisAnimationSet == null ? "" : o.CrushDebrisAnimationSet);
                writer.Write(o.DrillArmSpriteSize.X);
                writer.Write(o.DrillArmSpriteSize.Y);
                writer.Write(o.DrillAttackCooldown);
                writer.Write(o.DrillAttackDelay);
                writer.Write(o.DrillAttackFakeoutCooldown);
                writer.Write(o.DrillAttackOutroDuration);
                writer.Write(o.DrillCollisionBox.X);
                writer.Write(o.DrillCollisionBox.Y);
                writer.Write(o.DrillCollisionBox.Width);
                writer.Write(o.DrillCollisionBox.Height);
                writer.Write(o.DrillImpactDelay);
                writer.Write(o.DrillLaunchAccel);
                writer.Write(o.DrillLaunchSpeed);
                writer.Write(o.DrillOffset.X);
                writer.Write(o.DrillOffset.Y);
                writer.Write(o.DrillOffset.Z);
                writer.Write(o.DrillReturnAccel);
                writer.Write(o.DrillReturnSpeed);
                writer.Write(o.DrillSteamEffectSpawnTime);
                writer.Write(o.DrillWarningIntroDuration);
                writer.Write(o.DrillWarningLoopDuration);
                writer.Write(o.HatchOffset.X);
                writer.Write(o.HatchOffset.Y);
                writer.Write(o.HatchOffset.Z);
                writer.Write(o.MissileAttackCooldown);
                writer.Write(o.MissileLauncherOffset.X);
                writer.Write(o.MissileLauncherOffset.Y);
                writer.Write(o.MissileLauncherOffset.Z);
                writer.Write(o.MissilePostAttackDelay);
                writer.Write(o.MissilePreAttackDelay);
                writer.Write(o.PullSwitchInvulnerableDuration);
                writer.Write(o.PullSwitchOffset.X);
                writer.Write(o.PullSwitchOffset.Y);
                writer.Write(o.PullSwitchOffset.Z);
                writer.Write(o.PullSwitchWarningDuration);
                writer.Write(o.SpreadAttackCooldown);
                writer.Write(o.SpreadPostAttackDelay);
                writer.Write(o.SpreadPreAttackDelay);
                writer.Write(o.SpreadShotOffset.X);
                writer.Write(o.SpreadShotOffset.Y);
                writer.Write(o.SpreadShotOffset.Z);
                writer.Write(o.WanderSpeed);
            }
        }
    
        /// <summary>
        /// Builds the dependency list by extending the base list with this read-writer's type name,
        /// its source path and, when one is set, the debris animation data.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            Paris.Game.Actor.BossMechanary ObjectToSerialize = (Paris.Game.Actor.BossMechanary)obj;
            // Entries are appended to the list the base returns with no duplicate check, and that
            // same list is returned.
            List<string> files = base.GetDendencies(obj);
            // The type name and source path are both fixed literals, with backslash separators in
            // the path.
            files.Add("ParisSerializer.BossMechanaryReadWriter");
            files.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossMechanarySerializer.cs");
            // Only a non-null, non-empty set adds an entry, prefixed with Data\; for example, a
            // set named Debris becomes Data\Debris. A null or empty set adds nothing, which agrees
            // with Write storing null as empty.
            if (ObjectToSerialize.CrushDebrisAnimationSet != null && ObjectToSerialize.CrushDebrisAnimationSet.Length > 0) files.Add("Data\\" + ObjectToSerialize.CrushDebrisAnimationSet);
            return files;
        }
    }
}
