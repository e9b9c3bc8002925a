/*
 * Converts a Paris.Game.Actor.BossGwarlockFinal to and from a flat binary stream, and reports the
 * names and data paths that object depends on. Read and Write each let the EnemyReadWriter base
 * handle the inherited part first. They then handle this type's own tuning values: floats, two
 * length-prefixed strings, enums cast to int, Rectangles as four ints and Vector3s as three
 * floats. Nothing in the stream tags a field, so Read must consume values in exactly the order and
 * width that Write emits them. Both methods check the static ParisObject.SerializingInstances
 * flag, and in each method the two branches handle the same fields in the same order.
 * GetDendencies builds on the base list and adds the two animation sets when they are set.
 */
#pragma warning disable
using System;
using Paris;
using System.IO;
using ParisSerializer;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace ParisSerializer
{
	/// <summary>
	/// Registered against the actor type named by LinkedClass; it inherits the enemy-level read,
	/// write and dependency logic, and each override here runs that base logic before its own
	/// fields.
	/// </summary>
	public class BossGwarlockFinalReadWriter : EnemyReadWriter
	{
		/// <summary>
		/// Fully qualified name of the type this read-writer handles; Read constructs that exact
		/// type and every method casts to it, so this string and the casts must name the same
		/// class.
		/// </summary>
		public override string LinkedClass() { return "Paris.Game.Actor.BossGwarlockFinal"; }

		/// <summary>
		/// Fills obj from the stream, creating a fresh BossGwarlockFinal when the caller passes
		/// null, and hands the instance back through the ref parameter. The reader must already be
		/// positioned at the start of this object's base-class data.
		/// </summary>
		public override void Read(BinaryReader reader, ref object obj)
		{
			// The instance is created before base.Read so the base class fills inherited fields on
			// the right concrete type; a non-null obj of another type makes the cast below throw
			// InvalidCastException.
			if (obj == null) { obj = new Paris.Game.Actor.BossGwarlockFinal(); }
			// Consumes the inherited enemy fields first, mirroring base.Write being called first
			// in Write, so the boss fields start exactly where the base data ends.
			base.Read(reader, ref obj);
			// Cast only after base.Read, which works through the object reference, so this code
			// can reach the boss-specific properties on the same instance.
			Paris.Game.Actor.BossGwarlockFinal tObj = (Paris.Game.Actor.BossGwarlockFinal)obj;
			// The flag is static and global, so it must hold the same value here as it did when
			// the data was written; both branches below read the same sequence, so the layout does
			// not change with it.
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				// Fields are read in ordinal order of their names, one 4-byte float per plain
				// value. A new field must go at the same position in both Read branches and both
				// Write branches, or every later value is read from the wrong offset.
				tObj.AngryGemShotFinalCooldown = reader.ReadSingle();
				tObj.AngryGemShotNormalShotCooldown = reader.ReadSingle();
				tObj.AngryGemShotRapidShotCooldown = reader.ReadSingle();
				tObj.AngryGemShotWarningDuration = reader.ReadSingle();
				tObj.AttackSpeedup25 = reader.ReadSingle();
				tObj.AttackSpeedup50 = reader.ReadSingle();
				tObj.AttackSpeedup75 = reader.ReadSingle();
				// Length-prefixed string; Write stores null as an empty string, so after a round
				// trip this is never null, only possibly empty.
				tObj.CrushDebrisAnimationSet = reader.ReadString();
				tObj.CrusherAccel = reader.ReadSingle();
				tObj.CrusherActiveDuration = reader.ReadSingle();
				// The four ints come in X, Y, Width, Height order, matching Write; for example,
				// stored values 10, 20, 30, 40 give a box at (10, 20) that is 30 wide and 40 tall.
				var cCrusherCollisionBoxX = reader.ReadInt32();
				var cCrusherCollisionBoxY = reader.ReadInt32();
				var cCrusherCollisionBoxW = reader.ReadInt32();
				var cCrusherCollisionBoxH = reader.ReadInt32();
				// Rectangle is a value type, so the property receives a whole new struct built
				// from the four ints read above.
				tObj.CrusherCollisionBox = new Rectangle(cCrusherCollisionBoxX, cCrusherCollisionBoxY, cCrusherCollisionBoxW, cCrusherCollisionBoxH);
				tObj.CrusherCooldown = reader.ReadSingle();
				tObj.CrusherLongPauseDuration = reader.ReadSingle();
				tObj.CrusherMaxSpeed = reader.ReadSingle();
				tObj.CrusherMediumPauseDuration = reader.ReadSingle();
				tObj.CrusherOffsetX = reader.ReadSingle();
				tObj.CrusherOutwardAttackWarningDuration = reader.ReadSingle();
				// Enum stored as its Int32 value; renumbering Priority members changes what
				// existing data decodes to, and an int with no named member still casts without
				// error.
				tObj.CrusherRenderPriority = (Paris.PrioritySettings.Priority)reader.ReadInt32();
				tObj.CrusherShortPauseDuration = reader.ReadSingle();
				tObj.CrusherStartSpeed = reader.ReadSingle();
				tObj.CrusherWarningDuration = reader.ReadSingle();
				// Vector3 components arrive as three floats in X, Y, Z order, 12 bytes per vector,
				// and are gathered before the constructor call.
				var cDeathGoodGemLandOffsetX = reader.ReadSingle();
				var cDeathGoodGemLandOffsetY = reader.ReadSingle();
				var cDeathGoodGemLandOffsetZ = reader.ReadSingle();
				tObj.DeathGoodGemLandOffset = new Vector3(cDeathGoodGemLandOffsetX, cDeathGoodGemLandOffsetY, cDeathGoodGemLandOffsetZ);
				var cDeathGoodGwarlockLandOffsetX = reader.ReadSingle();
				var cDeathGoodGwarlockLandOffsetY = reader.ReadSingle();
				var cDeathGoodGwarlockLandOffsetZ = reader.ReadSingle();
				tObj.DeathGoodGwarlockLandOffset = new Vector3(cDeathGoodGwarlockLandOffsetX, cDeathGoodGwarlockLandOffsetY, cDeathGoodGwarlockLandOffsetZ);
				tObj.FirstAttackWaitDuration = reader.ReadSingle();
				tObj.GemShotBulletCount = reader.ReadSingle();
				tObj.GemShotCooldown = reader.ReadSingle();
				tObj.GemShotWarningDuration = reader.ReadSingle();
				var cIntroCameraHintOffsetX = reader.ReadSingle();
				var cIntroCameraHintOffsetY = reader.ReadSingle();
				var cIntroCameraHintOffsetZ = reader.ReadSingle();
				tObj.IntroCameraHintOffset = new Vector3(cIntroCameraHintOffsetX, cIntroCameraHintOffsetY, cIntroCameraHintOffsetZ);
				var cIntroGemEndOffsetX = reader.ReadSingle();
				var cIntroGemEndOffsetY = reader.ReadSingle();
				var cIntroGemEndOffsetZ = reader.ReadSingle();
				tObj.IntroGemEndOffset = new Vector3(cIntroGemEndOffsetX, cIntroGemEndOffsetY, cIntroGemEndOffsetZ);
				tObj.IntroGemFallDuration = reader.ReadSingle();
				tObj.IntroGemFallStartDelay = reader.ReadSingle();
				tObj.IntroGemRenderPriority = (Paris.PrioritySettings.Priority)reader.ReadInt32();
				tObj.IntroGemStarInterval = reader.ReadSingle();
				var cIntroGemStartOffsetX = reader.ReadSingle();
				var cIntroGemStartOffsetY = reader.ReadSingle();
				var cIntroGemStartOffsetZ = reader.ReadSingle();
				tObj.IntroGemStartOffset = new Vector3(cIntroGemStartOffsetX, cIntroGemStartOffsetY, cIntroGemStartOffsetZ);
				tObj.IntroGwarlockAppearDelay = reader.ReadSingle();
				tObj.IntroGwarlockAppearDuration = reader.ReadSingle();
				tObj.IntroGwarlockAppearHandExtraDelay = reader.ReadSingle();
				var cIntroGwarlockAppearOffsetX = reader.ReadSingle();
				var cIntroGwarlockAppearOffsetY = reader.ReadSingle();
				var cIntroGwarlockAppearOffsetZ = reader.ReadSingle();
				tObj.IntroGwarlockAppearOffset = new Vector3(cIntroGwarlockAppearOffsetX, cIntroGwarlockAppearOffsetY, cIntroGwarlockAppearOffsetZ);
				tObj.IntroGwarlockDropHandDownDuration = reader.ReadSingle();
				tObj.IntroGwarlockDropHandDownOffset = reader.ReadSingle();
				tObj.IntroGwarlockEyeOpenDelay = reader.ReadSingle();
				tObj.IntroGwarlockFadeInDelay = reader.ReadSingle();
				tObj.IntroGwarlockFadeInDuration = reader.ReadSingle();
				tObj.IntroGwarlockGrabGemDuration = reader.ReadSingle();
				tObj.IntroGwarlockGrabGemPostWaitDuration = reader.ReadSingle();
				var cIntroGwarlockGrabRightHandOffsetX = reader.ReadSingle();
				var cIntroGwarlockGrabRightHandOffsetY = reader.ReadSingle();
				var cIntroGwarlockGrabRightHandOffsetZ = reader.ReadSingle();
				tObj.IntroGwarlockGrabRightHandOffset = new Vector3(cIntroGwarlockGrabRightHandOffsetX, cIntroGwarlockGrabRightHandOffsetY, cIntroGwarlockGrabRightHandOffsetZ);
				tObj.IntroGwarlockLeanDownDelay = reader.ReadSingle();
				tObj.IntroGwarlockLeanDownDuration = reader.ReadSingle();
				tObj.IntroGwarlockLeanDownOffset = reader.ReadSingle();
				tObj.IntroGwarlockLeanDownPostWaitDuration = reader.ReadSingle();
				tObj.IntroGwarlockLiftGemDuration = reader.ReadSingle();
				tObj.IntroGwarlockLiftGemHeadOffset = reader.ReadSingle();
				tObj.IntroGwarlockLiftGemRightHandOffset = reader.ReadSingle();
				tObj.IntroGwarlockRaiseHandUpDuration = reader.ReadSingle();
				tObj.IntroGwarlockRaiseHandUpOffset = reader.ReadSingle();
				tObj.IntroGwarlockRaiseHandUpPostWaitDuration = reader.ReadSingle();
				tObj.IntroGwarlockReleaseDuration = reader.ReadSingle();
				tObj.IntroGwarlockReleasePostWaitDuration = reader.ReadSingle();
				tObj.IntroGwarlockSmashGemPostWaitDuration = reader.ReadSingle();
				// Second string field, with the same empty-string-for-null round trip as the
				// debris animation set.
				tObj.NormalGwarlockAnimationSet = reader.ReadString();
				tObj.SweeperAccel = reader.ReadSingle();
				tObj.SweeperActiveDuration = reader.ReadSingle();
				var cSweeperCollisionBoxX = reader.ReadInt32();
				var cSweeperCollisionBoxY = reader.ReadInt32();
				var cSweeperCollisionBoxW = reader.ReadInt32();
				var cSweeperCollisionBoxH = reader.ReadInt32();
				tObj.SweeperCollisionBox = new Rectangle(cSweeperCollisionBoxX, cSweeperCollisionBoxY, cSweeperCollisionBoxW, cSweeperCollisionBoxH);
				tObj.SweeperCooldown = reader.ReadSingle();
				tObj.SweeperMaxSpeed = reader.ReadSingle();
				var cSweeperMovementZoneX = reader.ReadInt32();
				var cSweeperMovementZoneY = reader.ReadInt32();
				var cSweeperMovementZoneW = reader.ReadInt32();
				var cSweeperMovementZoneH = reader.ReadInt32();
				tObj.SweeperMovementZone = new Rectangle(cSweeperMovementZoneX, cSweeperMovementZoneY, cSweeperMovementZoneW, cSweeperMovementZoneH);
				tObj.SweeperRenderPriority = (Paris.PrioritySettings.Priority)reader.ReadInt32();
				tObj.SweeperStartSpeed = reader.ReadSingle();
				// Last value of this type's block; whatever follows in the stream belongs to the
				// caller, not to this object.
				tObj.SweeperWarningDuration = reader.ReadSingle();
			}
			else
			{
				// Same field sequence as the branch above; a change made to one branch has to be
				// repeated in the other so both paths stay readable.
				tObj.AngryGemShotFinalCooldown = reader.ReadSingle();
				tObj.AngryGemShotNormalShotCooldown = reader.ReadSingle();
				tObj.AngryGemShotRapidShotCooldown = reader.ReadSingle();
				tObj.AngryGemShotWarningDuration = reader.ReadSingle();
				tObj.AttackSpeedup25 = reader.ReadSingle();
				tObj.AttackSpeedup50 = reader.ReadSingle();
				tObj.AttackSpeedup75 = reader.ReadSingle();
				tObj.CrushDebrisAnimationSet = reader.ReadString();
				tObj.CrusherAccel = reader.ReadSingle();
				tObj.CrusherActiveDuration = reader.ReadSingle();
				var cCrusherCollisionBoxX = reader.ReadInt32();
				var cCrusherCollisionBoxY = reader.ReadInt32();
				var cCrusherCollisionBoxW = reader.ReadInt32();
				var cCrusherCollisionBoxH = reader.ReadInt32();
				tObj.CrusherCollisionBox = new Rectangle(cCrusherCollisionBoxX, cCrusherCollisionBoxY, cCrusherCollisionBoxW, cCrusherCollisionBoxH);
				tObj.CrusherCooldown = reader.ReadSingle();
				tObj.CrusherLongPauseDuration = reader.ReadSingle();
				tObj.CrusherMaxSpeed = reader.ReadSingle();
				tObj.CrusherMediumPauseDuration = reader.ReadSingle();
				tObj.CrusherOffsetX = reader.ReadSingle();
				tObj.CrusherOutwardAttackWarningDuration = reader.ReadSingle();
				tObj.CrusherRenderPriority = (Paris.PrioritySettings.Priority)reader.ReadInt32();
				tObj.CrusherShortPauseDuration = reader.ReadSingle();
				tObj.CrusherStartSpeed = reader.ReadSingle();
				tObj.CrusherWarningDuration = reader.ReadSingle();
				var cDeathGoodGemLandOffsetX = reader.ReadSingle();
				var cDeathGoodGemLandOffsetY = reader.ReadSingle();
				var cDeathGoodGemLandOffsetZ = reader.ReadSingle();
				tObj.DeathGoodGemLandOffset = new Vector3(cDeathGoodGemLandOffsetX, cDeathGoodGemLandOffsetY, cDeathGoodGemLandOffsetZ);
				var cDeathGoodGwarlockLandOffsetX = reader.ReadSingle();
				var cDeathGoodGwarlockLandOffsetY = reader.ReadSingle();
				var cDeathGoodGwarlockLandOffsetZ = reader.ReadSingle();
				tObj.DeathGoodGwarlockLandOffset = new Vector3(cDeathGoodGwarlockLandOffsetX, cDeathGoodGwarlockLandOffsetY, cDeathGoodGwarlockLandOffsetZ);
				tObj.FirstAttackWaitDuration = reader.ReadSingle();
				tObj.GemShotBulletCount = reader.ReadSingle();
				tObj.GemShotCooldown = reader.ReadSingle();
				tObj.GemShotWarningDuration = reader.ReadSingle();
				var cIntroCameraHintOffsetX = reader.ReadSingle();
				var cIntroCameraHintOffsetY = reader.ReadSingle();
				var cIntroCameraHintOffsetZ = reader.ReadSingle();
				tObj.IntroCameraHintOffset = new Vector3(cIntroCameraHintOffsetX, cIntroCameraHintOffsetY, cIntroCameraHintOffsetZ);
				var cIntroGemEndOffsetX = reader.ReadSingle();
				var cIntroGemEndOffsetY = reader.ReadSingle();
				var cIntroGemEndOffsetZ = reader.ReadSingle();
				tObj.IntroGemEndOffset = new Vector3(cIntroGemEndOffsetX, cIntroGemEndOffsetY, cIntroGemEndOffsetZ);
				tObj.IntroGemFallDuration = reader.ReadSingle();
				tObj.IntroGemFallStartDelay = reader.ReadSingle();
				tObj.IntroGemRenderPriority = (Paris.PrioritySettings.Priority)reader.ReadInt32();
				tObj.IntroGemStarInterval = reader.ReadSingle();
				var cIntroGemStartOffsetX = reader.ReadSingle();
				var cIntroGemStartOffsetY = reader.ReadSingle();
				var cIntroGemStartOffsetZ = reader.ReadSingle();
				tObj.IntroGemStartOffset = new Vector3(cIntroGemStartOffsetX, cIntroGemStartOffsetY, cIntroGemStartOffsetZ);
				tObj.IntroGwarlockAppearDelay = reader.ReadSingle();
				tObj.IntroGwarlockAppearDuration = reader.ReadSingle();
				tObj.IntroGwarlockAppearHandExtraDelay = reader.ReadSingle();
				var cIntroGwarlockAppearOffsetX = reader.ReadSingle();
				var cIntroGwarlockAppearOffsetY = reader.ReadSingle();
				var cIntroGwarlockAppearOffsetZ = reader.ReadSingle();
				tObj.IntroGwarlockAppearOffset = new Vector3(cIntroGwarlockAppearOffsetX, cIntroGwarlockAppearOffsetY, cIntroGwarlockAppearOffsetZ);
				tObj.IntroGwarlockDropHandDownDuration = reader.ReadSingle();
				tObj.IntroGwarlockDropHandDownOffset = reader.ReadSingle();
				tObj.IntroGwarlockEyeOpenDelay = reader.ReadSingle();
				tObj.IntroGwarlockFadeInDelay = reader.ReadSingle();
				tObj.IntroGwarlockFadeInDuration = reader.ReadSingle();
				tObj.IntroGwarlockGrabGemDuration = reader.ReadSingle();
				tObj.IntroGwarlockGrabGemPostWaitDuration = reader.ReadSingle();
				var cIntroGwarlockGrabRightHandOffsetX = reader.ReadSingle();
				var cIntroGwarlockGrabRightHandOffsetY = reader.ReadSingle();
				var cIntroGwarlockGrabRightHandOffsetZ = reader.ReadSingle();
				tObj.IntroGwarlockGrabRightHandOffset = new Vector3(cIntroGwarlockGrabRightHandOffsetX, cIntroGwarlockGrabRightHandOffsetY, cIntroGwarlockGrabRightHandOffsetZ);
				tObj.IntroGwarlockLeanDownDelay = reader.ReadSingle();
				tObj.IntroGwarlockLeanDownDuration = reader.ReadSingle();
				tObj.IntroGwarlockLeanDownOffset = reader.ReadSingle();
				tObj.IntroGwarlockLeanDownPostWaitDuration = reader.ReadSingle();
				tObj.IntroGwarlockLiftGemDuration = reader.ReadSingle();
				tObj.IntroGwarlockLiftGemHeadOffset = reader.ReadSingle();
				tObj.IntroGwarlockLiftGemRightHandOffset = reader.ReadSingle();
				tObj.IntroGwarlockRaiseHandUpDuration = reader.ReadSingle();
				tObj.IntroGwarlockRaiseHandUpOffset = reader.ReadSingle();
				tObj.IntroGwarlockRaiseHandUpPostWaitDuration = reader.ReadSingle();
				tObj.IntroGwarlockReleaseDuration = reader.ReadSingle();
				tObj.IntroGwarlockReleasePostWaitDuration = reader.ReadSingle();
				tObj.IntroGwarlockSmashGemPostWaitDuration = reader.ReadSingle();
				tObj.NormalGwarlockAnimationSet = reader.ReadString();
				tObj.SweeperAccel = reader.ReadSingle();
				tObj.SweeperActiveDuration = reader.ReadSingle();
				var cSweeperCollisionBoxX = reader.ReadInt32();
				var cSweeperCollisionBoxY = reader.ReadInt32();
				var cSweeperCollisionBoxW = reader.ReadInt32();
				var cSweeperCollisionBoxH = reader.ReadInt32();
				tObj.SweeperCollisionBox = new Rectangle(cSweeperCollisionBoxX, cSweeperCollisionBoxY, cSweeperCollisionBoxW, cSweeperCollisionBoxH);
				tObj.SweeperCooldown = reader.ReadSingle();
				tObj.SweeperMaxSpeed = reader.ReadSingle();
				var cSweeperMovementZoneX = reader.ReadInt32();
				var cSweeperMovementZoneY = reader.ReadInt32();
				var cSweeperMovementZoneW = reader.ReadInt32();
				var cSweeperMovementZoneH = reader.ReadInt32();
				tObj.SweeperMovementZone = new Rectangle(cSweeperMovementZoneX, cSweeperMovementZoneY, cSweeperMovementZoneW, cSweeperMovementZoneH);
				tObj.SweeperRenderPriority = (Paris.PrioritySettings.Priority)reader.ReadInt32();
				tObj.SweeperStartSpeed = reader.ReadSingle();
				tObj.SweeperWarningDuration = reader.ReadSingle();
			}
		}

		/// <summary>
		/// Serialises obj in the layout Read expects: base fields first, then this type's fields.
		/// obj must be a BossGwarlockFinal or the cast throws.
		/// </summary>
		public override void Write(BinaryWriter writer, object obj)
		{
			// Written first so that Read, which calls base.Read first, finds the inherited data at
			// the front of the stream.
			base.Write(writer, obj);
			Paris.Game.Actor.BossGwarlockFinal tObj = (Paris.Game.Actor.BossGwarlockFinal)obj;
			// Must match the value Read will see; the two branches write identical bytes.
			if (Paris.Engine.ParisObject.SerializingInstances)
			{
				writer.Write(tObj.AngryGemShotFinalCooldown);
				writer.Write(tObj.AngryGemShotNormalShotCooldown);
				writer.Write(tObj.AngryGemShotRapidShotCooldown);
				writer.Write(tObj.AngryGemShotWarningDuration);
				writer.Write(tObj.AttackSpeedup25);
				writer.Write(tObj.AttackSpeedup50);
				writer.Write(tObj.AttackSpeedup75);
				// BinaryWriter.Write(string) throws on null, so null is replaced by an empty
				// string; the text gets the length prefix that ReadString consumes.
				writer.Write((String)(tObj.CrushDebrisAnimationSet == null ? "" : tObj.CrushDebrisAnimationSet));
				writer.Write(tObj.CrusherAccel);
				writer.Write(tObj.CrusherActiveDuration);
				// The Rectangle is split into X, Y, Width and Height ints, the order from which
				// Read rebuilds it.
				writer.Write(tObj.CrusherCollisionBox.X);
				writer.Write(tObj.CrusherCollisionBox.Y);
				writer.Write(tObj.CrusherCollisionBox.Width);
				writer.Write(tObj.CrusherCollisionBox.Height);
				writer.Write(tObj.CrusherCooldown);
				writer.Write(tObj.CrusherLongPauseDuration);
				writer.Write(tObj.CrusherMaxSpeed);
				writer.Write(tObj.CrusherMediumPauseDuration);
				writer.Write(tObj.CrusherOffsetX);
				writer.Write(tObj.CrusherOutwardAttackWarningDuration);
				// Cast to int so the enum takes 4 bytes, matching ReadInt32 in Read.
				writer.Write((int)tObj.CrusherRenderPriority);
				writer.Write(tObj.CrusherShortPauseDuration);
				writer.Write(tObj.CrusherStartSpeed);
				writer.Write(tObj.CrusherWarningDuration);
				// Vector3 written component by component, X then Y then Z, for Read to reassemble.
				writer.Write(tObj.DeathGoodGemLandOffset.X);
				writer.Write(tObj.DeathGoodGemLandOffset.Y);
				writer.Write(tObj.DeathGoodGemLandOffset.Z);
				writer.Write(tObj.DeathGoodGwarlockLandOffset.X);
				writer.Write(tObj.DeathGoodGwarlockLandOffset.Y);
				writer.Write(tObj.DeathGoodGwarlockLandOffset.Z);
				writer.Write(tObj.FirstAttackWaitDuration);
				writer.Write(tObj.GemShotBulletCount);
				writer.Write(tObj.GemShotCooldown);
				writer.Write(tObj.GemShotWarningDuration);
				writer.Write(tObj.IntroCameraHintOffset.X);
				writer.Write(tObj.IntroCameraHintOffset.Y);
				writer.Write(tObj.IntroCameraHintOffset.Z);
				writer.Write(tObj.IntroGemEndOffset.X);
				writer.Write(tObj.IntroGemEndOffset.Y);
				writer.Write(tObj.IntroGemEndOffset.Z);
				writer.Write(tObj.IntroGemFallDuration);
				writer.Write(tObj.IntroGemFallStartDelay);
				writer.Write((int)tObj.IntroGemRenderPriority);
				writer.Write(tObj.IntroGemStarInterval);
				writer.Write(tObj.IntroGemStartOffset.X);
				writer.Write(tObj.IntroGemStartOffset.Y);
				writer.Write(tObj.IntroGemStartOffset.Z);
				writer.Write(tObj.IntroGwarlockAppearDelay);
				writer.Write(tObj.IntroGwarlockAppearDuration);
				writer.Write(tObj.IntroGwarlockAppearHandExtraDelay);
				writer.Write(tObj.IntroGwarlockAppearOffset.X);
				writer.Write(tObj.IntroGwarlockAppearOffset.Y);
				writer.Write(tObj.IntroGwarlockAppearOffset.Z);
				writer.Write(tObj.IntroGwarlockDropHandDownDuration);
				writer.Write(tObj.IntroGwarlockDropHandDownOffset);
				writer.Write(tObj.IntroGwarlockEyeOpenDelay);
				writer.Write(tObj.IntroGwarlockFadeInDelay);
				writer.Write(tObj.IntroGwarlockFadeInDuration);
				writer.Write(tObj.IntroGwarlockGrabGemDuration);
				writer.Write(tObj.IntroGwarlockGrabGemPostWaitDuration);
				writer.Write(tObj.IntroGwarlockGrabRightHandOffset.X);
				writer.Write(tObj.IntroGwarlockGrabRightHandOffset.Y);
				writer.Write(tObj.IntroGwarlockGrabRightHandOffset.Z);
				writer.Write(tObj.IntroGwarlockLeanDownDelay);
				writer.Write(tObj.IntroGwarlockLeanDownDuration);
				writer.Write(tObj.IntroGwarlockLeanDownOffset);
				writer.Write(tObj.IntroGwarlockLeanDownPostWaitDuration);
				writer.Write(tObj.IntroGwarlockLiftGemDuration);
				writer.Write(tObj.IntroGwarlockLiftGemHeadOffset);
				writer.Write(tObj.IntroGwarlockLiftGemRightHandOffset);
				writer.Write(tObj.IntroGwarlockRaiseHandUpDuration);
				writer.Write(tObj.IntroGwarlockRaiseHandUpOffset);
				writer.Write(tObj.IntroGwarlockRaiseHandUpPostWaitDuration);
				writer.Write(tObj.IntroGwarlockReleaseDuration);
				writer.Write(tObj.IntroGwarlockReleasePostWaitDuration);
				writer.Write(tObj.IntroGwarlockSmashGemPostWaitDuration);
				// Same null-to-empty substitution as the debris set, for the same reason.
				writer.Write((String)(tObj.NormalGwarlockAnimationSet == null ? "" : tObj.NormalGwarlockAnimationSet));
				writer.Write(tObj.SweeperAccel);
				writer.Write(tObj.SweeperActiveDuration);
				writer.Write(tObj.SweeperCollisionBox.X);
				writer.Write(tObj.SweeperCollisionBox.Y);
				writer.Write(tObj.SweeperCollisionBox.Width);
				writer.Write(tObj.SweeperCollisionBox.Height);
				writer.Write(tObj.SweeperCooldown);
				writer.Write(tObj.SweeperMaxSpeed);
				writer.Write(tObj.SweeperMovementZone.X);
				writer.Write(tObj.SweeperMovementZone.Y);
				writer.Write(tObj.SweeperMovementZone.Width);
				writer.Write(tObj.SweeperMovementZone.Height);
				writer.Write((int)tObj.SweeperRenderPriority);
				writer.Write(tObj.SweeperStartSpeed);
				// Final field of this type; nothing is written after it, so the next data in the
				// stream follows directly.
				writer.Write(tObj.SweeperWarningDuration);
			}
			else
			{
				// Identical to the branch above, field for field; edits must be made in both.
				writer.Write(tObj.AngryGemShotFinalCooldown);
				writer.Write(tObj.AngryGemShotNormalShotCooldown);
				writer.Write(tObj.AngryGemShotRapidShotCooldown);
				writer.Write(tObj.AngryGemShotWarningDuration);
				writer.Write(tObj.AttackSpeedup25);
				writer.Write(tObj.AttackSpeedup50);
				writer.Write(tObj.AttackSpeedup75);
				writer.Write((String)(tObj.CrushDebrisAnimationSet == null ? "" : tObj.CrushDebrisAnimationSet));
				writer.Write(tObj.CrusherAccel);
				writer.Write(tObj.CrusherActiveDuration);
				writer.Write(tObj.CrusherCollisionBox.X);
				writer.Write(tObj.CrusherCollisionBox.Y);
				writer.Write(tObj.CrusherCollisionBox.Width);
				writer.Write(tObj.CrusherCollisionBox.Height);
				writer.Write(tObj.CrusherCooldown);
				writer.Write(tObj.CrusherLongPauseDuration);
				writer.Write(tObj.CrusherMaxSpeed);
				writer.Write(tObj.CrusherMediumPauseDuration);
				writer.Write(tObj.CrusherOffsetX);
				writer.Write(tObj.CrusherOutwardAttackWarningDuration);
				writer.Write((int)tObj.CrusherRenderPriority);
				writer.Write(tObj.CrusherShortPauseDuration);
				writer.Write(tObj.CrusherStartSpeed);
				writer.Write(tObj.CrusherWarningDuration);
				writer.Write(tObj.DeathGoodGemLandOffset.X);
				writer.Write(tObj.DeathGoodGemLandOffset.Y);
				writer.Write(tObj.DeathGoodGemLandOffset.Z);
				writer.Write(tObj.DeathGoodGwarlockLandOffset.X);
				writer.Write(tObj.DeathGoodGwarlockLandOffset.Y);
				writer.Write(tObj.DeathGoodGwarlockLandOffset.Z);
				writer.Write(tObj.FirstAttackWaitDuration);
				writer.Write(tObj.GemShotBulletCount);
				writer.Write(tObj.GemShotCooldown);
				writer.Write(tObj.GemShotWarningDuration);
				writer.Write(tObj.IntroCameraHintOffset.X);
				writer.Write(tObj.IntroCameraHintOffset.Y);
				writer.Write(tObj.IntroCameraHintOffset.Z);
				writer.Write(tObj.IntroGemEndOffset.X);
				writer.Write(tObj.IntroGemEndOffset.Y);
				writer.Write(tObj.IntroGemEndOffset.Z);
				writer.Write(tObj.IntroGemFallDuration);
				writer.Write(tObj.IntroGemFallStartDelay);
				writer.Write((int)tObj.IntroGemRenderPriority);
				writer.Write(tObj.IntroGemStarInterval);
				writer.Write(tObj.IntroGemStartOffset.X);
				writer.Write(tObj.IntroGemStartOffset.Y);
				writer.Write(tObj.IntroGemStartOffset.Z);
				writer.Write(tObj.IntroGwarlockAppearDelay);
				writer.Write(tObj.IntroGwarlockAppearDuration);
				writer.Write(tObj.IntroGwarlockAppearHandExtraDelay);
				writer.Write(tObj.IntroGwarlockAppearOffset.X);
				writer.Write(tObj.IntroGwarlockAppearOffset.Y);
				writer.Write(tObj.IntroGwarlockAppearOffset.Z);
				writer.Write(tObj.IntroGwarlockDropHandDownDuration);
				writer.Write(tObj.IntroGwarlockDropHandDownOffset);
				writer.Write(tObj.IntroGwarlockEyeOpenDelay);
				writer.Write(tObj.IntroGwarlockFadeInDelay);
				writer.Write(tObj.IntroGwarlockFadeInDuration);
				writer.Write(tObj.IntroGwarlockGrabGemDuration);
				writer.Write(tObj.IntroGwarlockGrabGemPostWaitDuration);
				writer.Write(tObj.IntroGwarlockGrabRightHandOffset.X);
				writer.Write(tObj.IntroGwarlockGrabRightHandOffset.Y);
				writer.Write(tObj.IntroGwarlockGrabRightHandOffset.Z);
				writer.Write(tObj.IntroGwarlockLeanDownDelay);
				writer.Write(tObj.IntroGwarlockLeanDownDuration);
				writer.Write(tObj.IntroGwarlockLeanDownOffset);
				writer.Write(tObj.IntroGwarlockLeanDownPostWaitDuration);
				writer.Write(tObj.IntroGwarlockLiftGemDuration);
				writer.Write(tObj.IntroGwarlockLiftGemHeadOffset);
				writer.Write(tObj.IntroGwarlockLiftGemRightHandOffset);
				writer.Write(tObj.IntroGwarlockRaiseHandUpDuration);
				writer.Write(tObj.IntroGwarlockRaiseHandUpOffset);
				writer.Write(tObj.IntroGwarlockRaiseHandUpPostWaitDuration);
				writer.Write(tObj.IntroGwarlockReleaseDuration);
				writer.Write(tObj.IntroGwarlockReleasePostWaitDuration);
				writer.Write(tObj.IntroGwarlockSmashGemPostWaitDuration);
				writer.Write((String)(tObj.NormalGwarlockAnimationSet == null ? "" : tObj.NormalGwarlockAnimationSet));
				writer.Write(tObj.SweeperAccel);
				writer.Write(tObj.SweeperActiveDuration);
				writer.Write(tObj.SweeperCollisionBox.X);
				writer.Write(tObj.SweeperCollisionBox.Y);
				writer.Write(tObj.SweeperCollisionBox.Width);
				writer.Write(tObj.SweeperCollisionBox.Height);
				writer.Write(tObj.SweeperCooldown);
				writer.Write(tObj.SweeperMaxSpeed);
				writer.Write(tObj.SweeperMovementZone.X);
				writer.Write(tObj.SweeperMovementZone.Y);
				writer.Write(tObj.SweeperMovementZone.Width);
				writer.Write(tObj.SweeperMovementZone.Height);
				writer.Write((int)tObj.SweeperRenderPriority);
				writer.Write(tObj.SweeperStartSpeed);
				writer.Write(tObj.SweeperWarningDuration);
			}
		}

		/// <summary>
		/// Returns the base list extended with this read-writer's type name, a serializer source
		/// path, the nested Priority enum type and a data path for each non-empty animation set.
		/// The list instance from the base call is the one extended and returned.
		/// </summary>
		public override List<string> GetDendencies(object obj)
		{
			Paris.Game.Actor.BossGwarlockFinal tObj = (Paris.Game.Actor.BossGwarlockFinal)obj;
			// The base list comes first, so enemy-level entries precede the ones added here.
			List<string> dep = base.GetDendencies(obj);
			dep.Add("ParisSerializer.BossGwarlockFinalReadWriter");
			// Added verbatim; the doubled backslashes are C# escapes, so each separator in the
			// stored path is a single backslash.
			dep.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGwarlockFinalSerializer.cs");
			// The plus sign is the CLR notation for a nested type, here the Priority enum inside
			// PrioritySettings that three fields are cast through.
			dep.Add("Paris.PrioritySettings+Priority");
			// Null and empty names add nothing; otherwise the name gets a Data prefix and a
			// backslash, so a value of Boss\Crush.anim yields Data\Boss\Crush.anim. No step
			// removes duplicates, so equal names for both sets add the same path twice.
			if (tObj.CrushDebrisAnimationSet != null && tObj.CrushDebrisAnimationSet.Length > 0)
			{
				dep.Add("Data\\" + tObj.CrushDebrisAnimationSet);
			}
			if (tObj.NormalGwarlockAnimationSet != null && tObj.NormalGwarlockAnimationSet.Length > 0)
			{
				dep.Add("Data\\" + tObj.NormalGwarlockAnimationSet);
			}
			return dep;
		}
	}
}

#pragma warning restore
