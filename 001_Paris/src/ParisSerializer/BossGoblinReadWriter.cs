/*
 * Converts a BossGoblin to and from a flat binary stream, and reports which serializer and type
 * names it depends on. Read and Write each hand the object to EnemyReadWriter first, so the base
 * class's data sits in the stream ahead of the boss's own fields. Both then branch on the shared
 * static flag ParisObject.SerializingInstances, which picks one of two layouts. The instance
 * layout carries one extra bool, so the reader must see the same flag value the writer saw. Values
 * carry no tags or lengths, so Read and Write must list the same fields in the same order with the
 * same types.
 */
using System.IO;
using System.Collections.Generic;

using Paris;
using Paris.Engine;
using Paris.System;


using Microsoft.Xna.Framework;

using Paris.Game.Data;
using Paris.Game.Actor;

namespace ParisSerializer
{
	 				/// <summary>
	 				/// Extends EnemyReadWriter; each override below runs the base version before it
	 				/// handles the boss-only fields.
	 				/// </summary>
	 				public class BossGoblinReadWriter : EnemyReadWriter
				{
					/// <summary>
					/// Fully qualified name of the type this reader-writer handles. It names the
					/// same class that Read constructs and casts to, so the string and those two
					/// places have to change together.
					/// </summary>
					public override string LinkedClass() { return "Paris.Game.Actor.BossGoblin"; }
					
						
					/// <summary>
					/// Fills obj from the stream and creates a fresh BossGoblin when the caller
					/// passes null. The ref parameter carries that new instance back to the caller.
					/// A non-null obj that is not a BossGoblin throws InvalidCastException at the
					/// cast below, unless base.Read has already failed.
					/// </summary>
					public override void Read(BinaryReader reader, ref object obj)
					{
						// Creating the instance before base.Read means the base class is handed
						// the BossGoblin itself to fill, not null, and the cast after it sees that
						// same object.
						if (obj == null)
							obj = new Paris.Game.Actor.BossGoblin();
							
						// Consumes the EnemyReadWriter part of the stream first. The boss fields
						// start exactly where the base data ends, which lines up with the
						// base.Write call at the top of Write.
						base.Read(reader, ref obj);
	
						Paris.Game.Actor.BossGoblin boss_goblin = (Paris.Game.Actor.BossGoblin)(obj);
						
						
												// Instance layout: 72 four-byte floats and ints plus
												// the one-byte FaceDownOnStart, so 289 bytes follow
												// the base data. If the flag differs from when the
												// data was written, every value after DoghouseOffset
												// is read from the wrong offset.
												if (ParisObject.SerializingInstances){
						boss_goblin.Acceleration = (float)(reader.ReadSingle());
	// These three floats are DoghouseOffset's X, Y and Z, in the order Write emits them. They are
	// held in locals until all three are read so the Vector3 can be built in one step.
	float acceleration_x = (float)(reader.ReadSingle());
	float acceleration_y = (float)(reader.ReadSingle());
	float acceleration_z = (float)(reader.ReadSingle());
	boss_goblin.DoghouseOffset = new Microsoft.Xna.Framework. Vector3 ( 
	acceleration_x , 
	acceleration_y , 
	acceleration_z );
	// Present only in the instance layout. ReadBoolean consumes a single byte, the only one-byte
	// value among the boss fields.
	boss_goblin.FaceDownOnStart = (bool)(reader.ReadBoolean());
	// Each setting with an A to D suffix comes in a group of four. Within every group the stream
	// order is A, B, C, D, both here and in Write.
	boss_goblin.GunAttackCooldownA = (float)(reader.ReadSingle());
	boss_goblin.GunAttackCooldownB = (float)(reader.ReadSingle());
	boss_goblin.GunAttackCooldownC = (float)(reader.ReadSingle());
	boss_goblin.GunAttackCooldownD = (float)(reader.ReadSingle());
	boss_goblin.GunDirectionCooldownA = (float)(reader.ReadSingle());
	boss_goblin.GunDirectionCooldownB = (float)(reader.ReadSingle());
	boss_goblin.GunDirectionCooldownC = (float)(reader.ReadSingle());
	boss_goblin.GunDirectionCooldownD = (float)(reader.ReadSingle());
	// Shot counts are Int32 while the timings around them are floats. Both take four bytes, so
	// using the wrong read method would not shift the stream but would misinterpret the value.
	boss_goblin.GunDirectionShotCountA = (int)(reader.ReadInt32());
	boss_goblin.GunDirectionShotCountB = (int)(reader.ReadInt32());
	boss_goblin.GunDirectionShotCountC = (int)(reader.ReadInt32());
	boss_goblin.GunDirectionShotCountD = (int)(reader.ReadInt32());
	// A single float between the direction shot counts and the shot cooldown group, not part of
	// any A to D set.
	boss_goblin.GunInitialCooldown = (float)(reader.ReadSingle());
	boss_goblin.GunShotCooldownA = (float)(reader.ReadSingle());
	boss_goblin.GunShotCooldownB = (float)(reader.ReadSingle());
	boss_goblin.GunShotCooldownC = (float)(reader.ReadSingle());
	boss_goblin.GunShotCooldownD = (float)(reader.ReadSingle());
	boss_goblin.GunShotSpreadAngleA = (float)(reader.ReadSingle());
	boss_goblin.GunShotSpreadAngleB = (float)(reader.ReadSingle());
	boss_goblin.GunShotSpreadAngleC = (float)(reader.ReadSingle());
	boss_goblin.GunShotSpreadAngleD = (float)(reader.ReadSingle());
	boss_goblin.GunShotSpreadCountA = (int)(reader.ReadInt32());
	boss_goblin.GunShotSpreadCountB = (int)(reader.ReadInt32());
	boss_goblin.GunShotSpreadCountC = (int)(reader.ReadInt32());
	boss_goblin.GunShotSpreadCountD = (int)(reader.ReadInt32());
	boss_goblin.HeadSpacing = (float)(reader.ReadSingle());
	boss_goblin.IntroFeedDuration = (float)(reader.ReadSingle());
	// The intro goblin offset is three floats read as X, Y, Z and then combined into one Vector3.
	float intro_goblin_offset_x = (float)(reader.ReadSingle());
	float intro_goblin_offset_y = (float)(reader.ReadSingle());
	float intro_goblin_offset_z = (float)(reader.ReadSingle());
	boss_goblin.IntroGoblinOffset = new Microsoft.Xna.Framework. Vector3 ( 
	intro_goblin_offset_x , 
	intro_goblin_offset_y , 
	intro_goblin_offset_z );
	boss_goblin.IntroHideInHouseDuration = (float)(reader.ReadSingle());
	float intro_meat_offset_x = (float)(reader.ReadSingle());
	float intro_meat_offset_y = (float)(reader.ReadSingle());
	float intro_meat_offset_z = (float)(reader.ReadSingle());
	boss_goblin.IntroMeatOffset = new Microsoft.Xna.Framework. Vector3 ( 
	intro_meat_offset_x , 
	intro_meat_offset_y , 
	intro_meat_offset_z );
	// PartCount and PartHP are taken as read, with no range check, so a zero or negative value
	// reaches the object unchanged.
	boss_goblin.PartCount = (int)(reader.ReadInt32());
	// The enum is stored as its underlying Int32. The cast accepts any number, including one that
	// matches no DropCategoryType member, without throwing.
	boss_goblin.PartDropCategory = (DropCategoryType)(reader.ReadInt32());
	boss_goblin.PartHP = (int)(reader.ReadInt32());
	boss_goblin.PartSpacing = (float)(reader.ReadSingle());
	// These bomb counts are floats, not ints, and are read with ReadSingle to match the float
	// writes in Write.
	boss_goblin.PoopAttackBombCountA = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackBombCountB = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackBombCountC = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackBombCountD = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackCooldownA = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackCooldownB = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackCooldownC = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackCooldownD = (float)(reader.ReadSingle());
	// A lone float between the attack cooldown group and the bomb cooldown group; its position
	// must stay the same in Write.
	boss_goblin.PoopAttackJustRevealedCooldown = (float)(reader.ReadSingle());
	boss_goblin.PoopBombCooldownA = (float)(reader.ReadSingle());
	boss_goblin.PoopBombCooldownB = (float)(reader.ReadSingle());
	boss_goblin.PoopBombCooldownC = (float)(reader.ReadSingle());
	boss_goblin.PoopBombCooldownD = (float)(reader.ReadSingle());
	boss_goblin.PoopBombRandomAngle = (float)(reader.ReadSingle());
	// Four invulnerability durations, A to D, followed by a separate initial duration.
	boss_goblin.PullSwitchInvulnerableDurationA = (float)(reader.ReadSingle());
	boss_goblin.PullSwitchInvulnerableDurationB = (float)(reader.ReadSingle());
	boss_goblin.PullSwitchInvulnerableDurationC = (float)(reader.ReadSingle());
	boss_goblin.PullSwitchInvulnerableDurationD = (float)(reader.ReadSingle());
	boss_goblin.PullSwitchInvulnerableInitialDuration = (float)(reader.ReadSingle());
	float pull_switch_offset_x = (float)(reader.ReadSingle());
	float pull_switch_offset_y = (float)(reader.ReadSingle());
	float pull_switch_offset_z = (float)(reader.ReadSingle());
	boss_goblin.PullSwitchOffset = new Microsoft.Xna.Framework. Vector3 ( 
	pull_switch_offset_x , 
	pull_switch_offset_y , 
	pull_switch_offset_z );
	boss_goblin.PullSwitchWarningDuration = (float)(reader.ReadSingle());
	// Speed and SpeedUpRatio follow the pull-switch warning duration directly in both layouts.
	boss_goblin.Speed = (float)(reader.ReadSingle());
	boss_goblin.SpeedUpRatio = (float)(reader.ReadSingle());
	// TailHookBox is four Int32 values in Rectangle constructor order: X, Y, Width, Height.
	int tail_hook_box_x = (int)(reader.ReadInt32());
	int tail_hook_box_y = (int)(reader.ReadInt32());
	int tail_hook_box_width = (int)(reader.ReadInt32());
	int tail_hook_box_height = (int)(reader.ReadInt32());
	boss_goblin.TailHookBox = new Microsoft.Xna.Framework. Rectangle ( 
	tail_hook_box_x , 
	tail_hook_box_y , 
	tail_hook_box_width , 
	tail_hook_box_height );
	// Last field of the instance layout. This method does not check that the stream ends here, so
	// any trailing bytes are left for the caller.
	boss_goblin.TailRegrowDelay = (float)(reader.ReadSingle());
						
						}
						else {
						// Non-instance layout: the same fields in the same order minus
						// FaceDownOnStart, 72 four-byte values or 288 bytes. FaceDownOnStart
						// therefore keeps whatever value the object already holds.
						boss_goblin.Acceleration = (float)(reader.ReadSingle());
	// As in the instance branch, these locals carry DoghouseOffset's X, Y and Z.
	float acceleration_x = (float)(reader.ReadSingle());
	float acceleration_y = (float)(reader.ReadSingle());
	float acceleration_z = (float)(reader.ReadSingle());
	boss_goblin.DoghouseOffset = new Microsoft.Xna.Framework. Vector3 ( 
	acceleration_x , 
	acceleration_y , 
	acceleration_z );
	// This read follows DoghouseOffset directly. In the instance layout FaceDownOnStart sits
	// between them, and this is the only point where the two layouts differ.
	boss_goblin.GunAttackCooldownA = (float)(reader.ReadSingle());
	boss_goblin.GunAttackCooldownB = (float)(reader.ReadSingle());
	boss_goblin.GunAttackCooldownC = (float)(reader.ReadSingle());
	boss_goblin.GunAttackCooldownD = (float)(reader.ReadSingle());
	boss_goblin.GunDirectionCooldownA = (float)(reader.ReadSingle());
	boss_goblin.GunDirectionCooldownB = (float)(reader.ReadSingle());
	boss_goblin.GunDirectionCooldownC = (float)(reader.ReadSingle());
	boss_goblin.GunDirectionCooldownD = (float)(reader.ReadSingle());
	boss_goblin.GunDirectionShotCountA = (int)(reader.ReadInt32());
	boss_goblin.GunDirectionShotCountB = (int)(reader.ReadInt32());
	boss_goblin.GunDirectionShotCountC = (int)(reader.ReadInt32());
	boss_goblin.GunDirectionShotCountD = (int)(reader.ReadInt32());
	boss_goblin.GunInitialCooldown = (float)(reader.ReadSingle());
	boss_goblin.GunShotCooldownA = (float)(reader.ReadSingle());
	boss_goblin.GunShotCooldownB = (float)(reader.ReadSingle());
	boss_goblin.GunShotCooldownC = (float)(reader.ReadSingle());
	boss_goblin.GunShotCooldownD = (float)(reader.ReadSingle());
	boss_goblin.GunShotSpreadAngleA = (float)(reader.ReadSingle());
	boss_goblin.GunShotSpreadAngleB = (float)(reader.ReadSingle());
	boss_goblin.GunShotSpreadAngleC = (float)(reader.ReadSingle());
	boss_goblin.GunShotSpreadAngleD = (float)(reader.ReadSingle());
	boss_goblin.GunShotSpreadCountA = (int)(reader.ReadInt32());
	boss_goblin.GunShotSpreadCountB = (int)(reader.ReadInt32());
	boss_goblin.GunShotSpreadCountC = (int)(reader.ReadInt32());
	boss_goblin.GunShotSpreadCountD = (int)(reader.ReadInt32());
	boss_goblin.HeadSpacing = (float)(reader.ReadSingle());
	boss_goblin.IntroFeedDuration = (float)(reader.ReadSingle());
	float intro_goblin_offset_x = (float)(reader.ReadSingle());
	float intro_goblin_offset_y = (float)(reader.ReadSingle());
	float intro_goblin_offset_z = (float)(reader.ReadSingle());
	boss_goblin.IntroGoblinOffset = new Microsoft.Xna.Framework. Vector3 ( 
	intro_goblin_offset_x , 
	intro_goblin_offset_y , 
	intro_goblin_offset_z );
	boss_goblin.IntroHideInHouseDuration = (float)(reader.ReadSingle());
	float intro_meat_offset_x = (float)(reader.ReadSingle());
	float intro_meat_offset_y = (float)(reader.ReadSingle());
	float intro_meat_offset_z = (float)(reader.ReadSingle());
	boss_goblin.IntroMeatOffset = new Microsoft.Xna.Framework. Vector3 ( 
	intro_meat_offset_x , 
	intro_meat_offset_y , 
	intro_meat_offset_z );
	boss_goblin.PartCount = (int)(reader.ReadInt32());
	// Same enum handling as the instance layout: any Int32 is accepted as a DropCategoryType.
	boss_goblin.PartDropCategory = (DropCategoryType)(reader.ReadInt32());
	boss_goblin.PartHP = (int)(reader.ReadInt32());
	boss_goblin.PartSpacing = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackBombCountA = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackBombCountB = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackBombCountC = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackBombCountD = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackCooldownA = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackCooldownB = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackCooldownC = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackCooldownD = (float)(reader.ReadSingle());
	boss_goblin.PoopAttackJustRevealedCooldown = (float)(reader.ReadSingle());
	boss_goblin.PoopBombCooldownA = (float)(reader.ReadSingle());
	boss_goblin.PoopBombCooldownB = (float)(reader.ReadSingle());
	boss_goblin.PoopBombCooldownC = (float)(reader.ReadSingle());
	boss_goblin.PoopBombCooldownD = (float)(reader.ReadSingle());
	boss_goblin.PoopBombRandomAngle = (float)(reader.ReadSingle());
	boss_goblin.PullSwitchInvulnerableDurationA = (float)(reader.ReadSingle());
	boss_goblin.PullSwitchInvulnerableDurationB = (float)(reader.ReadSingle());
	boss_goblin.PullSwitchInvulnerableDurationC = (float)(reader.ReadSingle());
	boss_goblin.PullSwitchInvulnerableDurationD = (float)(reader.ReadSingle());
	boss_goblin.PullSwitchInvulnerableInitialDuration = (float)(reader.ReadSingle());
	float pull_switch_offset_x = (float)(reader.ReadSingle());
	float pull_switch_offset_y = (float)(reader.ReadSingle());
	float pull_switch_offset_z = (float)(reader.ReadSingle());
	boss_goblin.PullSwitchOffset = new Microsoft.Xna.Framework. Vector3 ( 
	pull_switch_offset_x , 
	pull_switch_offset_y , 
	pull_switch_offset_z );
	boss_goblin.PullSwitchWarningDuration = (float)(reader.ReadSingle());
	boss_goblin.Speed = (float)(reader.ReadSingle());
	boss_goblin.SpeedUpRatio = (float)(reader.ReadSingle());
	// Four Int32 values rebuilt into TailHookBox as X, Y, Width, Height.
	int tail_hook_box_x = (int)(reader.ReadInt32());
	int tail_hook_box_y = (int)(reader.ReadInt32());
	int tail_hook_box_width = (int)(reader.ReadInt32());
	int tail_hook_box_height = (int)(reader.ReadInt32());
	boss_goblin.TailHookBox = new Microsoft.Xna.Framework. Rectangle ( 
	tail_hook_box_x , 
	tail_hook_box_y , 
	tail_hook_box_width , 
	tail_hook_box_height );
	boss_goblin.TailRegrowDelay = (float)(reader.ReadSingle());
						
						}
												}
						
					/// <summary>
					/// Emits the base enemy data and then the boss fields. The order of writes here
					/// defines the layout Read expects, so a field that is added, removed or moved
					/// must change in both branches of both methods.
					/// </summary>
					public override void Write(BinaryWriter writer, object obj)
					{
						// Base data goes first so that base.Read in Read consumes exactly this
						// part.
						base.Write(writer, obj);
						
						// Throws InvalidCastException for an obj of another type, unless
						// base.Write has already failed.
						Paris.Game.Actor.BossGoblin boss_goblin = (Paris.Game.Actor.BossGoblin)(obj);
						
												// Instance layout, 289 bytes. Vector3 and Rectangle
												// values are split into their components, and
												// FaceDownOnStart is the single bool.
												if (ParisObject.SerializingInstances){
						writer.Write((float)(boss_goblin.Acceleration));
	// Components go out as X, Y, Z, the order Read passes to the Vector3 constructor.
	writer.Write((float)(boss_goblin.DoghouseOffset.X));
	writer.Write((float)(boss_goblin.DoghouseOffset.Y));
	writer.Write((float)(boss_goblin.DoghouseOffset.Z));
	// Only the instance layout writes this flag. BinaryWriter stores a bool as one byte.
	writer.Write((bool)(boss_goblin.FaceDownOnStart));
	writer.Write((float)(boss_goblin.GunAttackCooldownA));
	writer.Write((float)(boss_goblin.GunAttackCooldownB));
	writer.Write((float)(boss_goblin.GunAttackCooldownC));
	writer.Write((float)(boss_goblin.GunAttackCooldownD));
	writer.Write((float)(boss_goblin.GunDirectionCooldownA));
	writer.Write((float)(boss_goblin.GunDirectionCooldownB));
	writer.Write((float)(boss_goblin.GunDirectionCooldownC));
	writer.Write((float)(boss_goblin.GunDirectionCooldownD));
	writer.Write((int)(boss_goblin.GunDirectionShotCountA));
	writer.Write((int)(boss_goblin.GunDirectionShotCountB));
	writer.Write((int)(boss_goblin.GunDirectionShotCountC));
	writer.Write((int)(boss_goblin.GunDirectionShotCountD));
	writer.Write((float)(boss_goblin.GunInitialCooldown));
	writer.Write((float)(boss_goblin.GunShotCooldownA));
	writer.Write((float)(boss_goblin.GunShotCooldownB));
	writer.Write((float)(boss_goblin.GunShotCooldownC));
	writer.Write((float)(boss_goblin.GunShotCooldownD));
	writer.Write((float)(boss_goblin.GunShotSpreadAngleA));
	writer.Write((float)(boss_goblin.GunShotSpreadAngleB));
	writer.Write((float)(boss_goblin.GunShotSpreadAngleC));
	writer.Write((float)(boss_goblin.GunShotSpreadAngleD));
	writer.Write((int)(boss_goblin.GunShotSpreadCountA));
	writer.Write((int)(boss_goblin.GunShotSpreadCountB));
	writer.Write((int)(boss_goblin.GunShotSpreadCountC));
	writer.Write((int)(boss_goblin.GunShotSpreadCountD));
	writer.Write((float)(boss_goblin.HeadSpacing));
	writer.Write((float)(boss_goblin.IntroFeedDuration));
	writer.Write((float)(boss_goblin.IntroGoblinOffset.X));
	writer.Write((float)(boss_goblin.IntroGoblinOffset.Y));
	writer.Write((float)(boss_goblin.IntroGoblinOffset.Z));
	writer.Write((float)(boss_goblin.IntroHideInHouseDuration));
	writer.Write((float)(boss_goblin.IntroMeatOffset.X));
	writer.Write((float)(boss_goblin.IntroMeatOffset.Y));
	writer.Write((float)(boss_goblin.IntroMeatOffset.Z));
	writer.Write((int)(boss_goblin.PartCount));
	// The enum is widened to its Int32 value, which Read casts back.
	writer.Write((int)(boss_goblin.PartDropCategory));
	writer.Write((int)(boss_goblin.PartHP));
	writer.Write((float)(boss_goblin.PartSpacing));
	writer.Write((float)(boss_goblin.PoopAttackBombCountA));
	writer.Write((float)(boss_goblin.PoopAttackBombCountB));
	writer.Write((float)(boss_goblin.PoopAttackBombCountC));
	writer.Write((float)(boss_goblin.PoopAttackBombCountD));
	writer.Write((float)(boss_goblin.PoopAttackCooldownA));
	writer.Write((float)(boss_goblin.PoopAttackCooldownB));
	writer.Write((float)(boss_goblin.PoopAttackCooldownC));
	writer.Write((float)(boss_goblin.PoopAttackCooldownD));
	writer.Write((float)(boss_goblin.PoopAttackJustRevealedCooldown));
	writer.Write((float)(boss_goblin.PoopBombCooldownA));
	writer.Write((float)(boss_goblin.PoopBombCooldownB));
	writer.Write((float)(boss_goblin.PoopBombCooldownC));
	writer.Write((float)(boss_goblin.PoopBombCooldownD));
	writer.Write((float)(boss_goblin.PoopBombRandomAngle));
	writer.Write((float)(boss_goblin.PullSwitchInvulnerableDurationA));
	writer.Write((float)(boss_goblin.PullSwitchInvulnerableDurationB));
	writer.Write((float)(boss_goblin.PullSwitchInvulnerableDurationC));
	writer.Write((float)(boss_goblin.PullSwitchInvulnerableDurationD));
	writer.Write((float)(boss_goblin.PullSwitchInvulnerableInitialDuration));
	writer.Write((float)(boss_goblin.PullSwitchOffset.X));
	writer.Write((float)(boss_goblin.PullSwitchOffset.Y));
	writer.Write((float)(boss_goblin.PullSwitchOffset.Z));
	writer.Write((float)(boss_goblin.PullSwitchWarningDuration));
	writer.Write((float)(boss_goblin.Speed));
	writer.Write((float)(boss_goblin.SpeedUpRatio));
	// The Rectangle is stored as X, Y, Width, Height, each a full Int32.
	writer.Write((int)(boss_goblin.TailHookBox.X));
	writer.Write((int)(boss_goblin.TailHookBox.Y));
	writer.Write((int)(boss_goblin.TailHookBox.Width));
	writer.Write((int)(boss_goblin.TailHookBox.Height));
	writer.Write((float)(boss_goblin.TailRegrowDelay));
						
						}
						else {
						// Non-instance layout, 288 bytes. It is identical to the branch above
						// except that FaceDownOnStart is not written.
						writer.Write((float)(boss_goblin.Acceleration));
	writer.Write((float)(boss_goblin.DoghouseOffset.X));
	writer.Write((float)(boss_goblin.DoghouseOffset.Y));
	writer.Write((float)(boss_goblin.DoghouseOffset.Z));
	// This write follows DoghouseOffset.Z directly, which is where the two layouts diverge.
	writer.Write((float)(boss_goblin.GunAttackCooldownA));
	writer.Write((float)(boss_goblin.GunAttackCooldownB));
	writer.Write((float)(boss_goblin.GunAttackCooldownC));
	writer.Write((float)(boss_goblin.GunAttackCooldownD));
	writer.Write((float)(boss_goblin.GunDirectionCooldownA));
	writer.Write((float)(boss_goblin.GunDirectionCooldownB));
	writer.Write((float)(boss_goblin.GunDirectionCooldownC));
	writer.Write((float)(boss_goblin.GunDirectionCooldownD));
	writer.Write((int)(boss_goblin.GunDirectionShotCountA));
	writer.Write((int)(boss_goblin.GunDirectionShotCountB));
	writer.Write((int)(boss_goblin.GunDirectionShotCountC));
	writer.Write((int)(boss_goblin.GunDirectionShotCountD));
	writer.Write((float)(boss_goblin.GunInitialCooldown));
	writer.Write((float)(boss_goblin.GunShotCooldownA));
	writer.Write((float)(boss_goblin.GunShotCooldownB));
	writer.Write((float)(boss_goblin.GunShotCooldownC));
	writer.Write((float)(boss_goblin.GunShotCooldownD));
	writer.Write((float)(boss_goblin.GunShotSpreadAngleA));
	writer.Write((float)(boss_goblin.GunShotSpreadAngleB));
	writer.Write((float)(boss_goblin.GunShotSpreadAngleC));
	writer.Write((float)(boss_goblin.GunShotSpreadAngleD));
	writer.Write((int)(boss_goblin.GunShotSpreadCountA));
	writer.Write((int)(boss_goblin.GunShotSpreadCountB));
	writer.Write((int)(boss_goblin.GunShotSpreadCountC));
	writer.Write((int)(boss_goblin.GunShotSpreadCountD));
	writer.Write((float)(boss_goblin.HeadSpacing));
	writer.Write((float)(boss_goblin.IntroFeedDuration));
	writer.Write((float)(boss_goblin.IntroGoblinOffset.X));
	writer.Write((float)(boss_goblin.IntroGoblinOffset.Y));
	writer.Write((float)(boss_goblin.IntroGoblinOffset.Z));
	writer.Write((float)(boss_goblin.IntroHideInHouseDuration));
	writer.Write((float)(boss_goblin.IntroMeatOffset.X));
	writer.Write((float)(boss_goblin.IntroMeatOffset.Y));
	writer.Write((float)(boss_goblin.IntroMeatOffset.Z));
	writer.Write((int)(boss_goblin.PartCount));
	writer.Write((int)(boss_goblin.PartDropCategory));
	writer.Write((int)(boss_goblin.PartHP));
	writer.Write((float)(boss_goblin.PartSpacing));
	writer.Write((float)(boss_goblin.PoopAttackBombCountA));
	writer.Write((float)(boss_goblin.PoopAttackBombCountB));
	writer.Write((float)(boss_goblin.PoopAttackBombCountC));
	writer.Write((float)(boss_goblin.PoopAttackBombCountD));
	writer.Write((float)(boss_goblin.PoopAttackCooldownA));
	writer.Write((float)(boss_goblin.PoopAttackCooldownB));
	writer.Write((float)(boss_goblin.PoopAttackCooldownC));
	writer.Write((float)(boss_goblin.PoopAttackCooldownD));
	writer.Write((float)(boss_goblin.PoopAttackJustRevealedCooldown));
	writer.Write((float)(boss_goblin.PoopBombCooldownA));
	writer.Write((float)(boss_goblin.PoopBombCooldownB));
	writer.Write((float)(boss_goblin.PoopBombCooldownC));
	writer.Write((float)(boss_goblin.PoopBombCooldownD));
	writer.Write((float)(boss_goblin.PoopBombRandomAngle));
	writer.Write((float)(boss_goblin.PullSwitchInvulnerableDurationA));
	writer.Write((float)(boss_goblin.PullSwitchInvulnerableDurationB));
	writer.Write((float)(boss_goblin.PullSwitchInvulnerableDurationC));
	writer.Write((float)(boss_goblin.PullSwitchInvulnerableDurationD));
	writer.Write((float)(boss_goblin.PullSwitchInvulnerableInitialDuration));
	writer.Write((float)(boss_goblin.PullSwitchOffset.X));
	writer.Write((float)(boss_goblin.PullSwitchOffset.Y));
	writer.Write((float)(boss_goblin.PullSwitchOffset.Z));
	writer.Write((float)(boss_goblin.PullSwitchWarningDuration));
	writer.Write((float)(boss_goblin.Speed));
	writer.Write((float)(boss_goblin.SpeedUpRatio));
	writer.Write((int)(boss_goblin.TailHookBox.X));
	writer.Write((int)(boss_goblin.TailHookBox.Y));
	writer.Write((int)(boss_goblin.TailHookBox.Width));
	writer.Write((int)(boss_goblin.TailHookBox.Height));
	writer.Write((float)(boss_goblin.TailRegrowDelay));
						
						}
												}
						
					/// <summary>
					/// Builds on the list from the base class and appends this type's entries after
					/// the base entries.
					/// </summary>
					public override List<string> GetDendencies(object obj)
					{
						Paris.Game.Actor.BossGoblin boss_goblin = (Paris.Game.Actor.BossGoblin)(obj);
						// The list returned by the base call is added to directly and returned,
						// not copied.
						List<string> dependentSerializers = base.GetDendencies(obj);
						
						// Adds three entries: this reader-writer's own type name, a source path
						// string, and the DropCategoryType enum. No duplicate check is made.
						dependentSerializers.Add("ParisSerializer.BossGoblinReadWriter");
dependentSerializers.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\BossGoblinSerializer.cs");
// Listed because Read and Write convert PartDropCategory to and from Int32.
dependentSerializers.Add("Paris.Game.Data.DropCategoryType");

						
						return dependentSerializers;
					}
				}
			
}
