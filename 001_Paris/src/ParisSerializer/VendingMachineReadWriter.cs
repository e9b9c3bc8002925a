/*
 * Serializes VendingMachine objects on top of Actor2dReadWriter, with a layout that depends on
 * Paris.Engine.ParisObject.SerializingInstances. In instance mode it writes AlignmentPreference
 * first and ShopType between PickupOffset and TranslucentCoverOffset; the other mode omits both
 * enums but keeps every remaining field in the same order. That makes the payload 81 bytes after
 * the base in instance mode and 73 otherwise, and reader and writer must run under the same flag
 * value to stay aligned.
 */
using System.IO;

namespace ParisSerializer
{
    public class VendingMachineReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Objects.VendingMachine";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            // The VendingMachine is created before base.Read, so base.Read fills this instance and
            // the ref parameter hands it back.
            if (obj == null) { obj = new Paris.Game.Actor.Objects.VendingMachine(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Objects.VendingMachine)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                    // This instance-only leading enum is stored as a 4-byte int; its presence
                    // shifts every later field by 4 bytes compared with the other branch.
                    _object.AlignmentPreference = (Paris.Game.HUD.ItemInfoRenderer.AlignmentPreference)reader.ReadInt32();

                    // DoorOpeningDelay and GamblingItemSwitchTime are floats and GamblingPrice is
                    // an int. All three are 4 bytes, so a type mismatch here would not change the
                    // size but would garble the value.
                    _object.DoorOpeningDelay = (float)reader.ReadSingle();

                    _object.GamblingItemSwitchTime = (float)reader.ReadSingle();

                    _object.GamblingPrice = (int)reader.ReadInt32();

                    // Vector3 fields are stored as X, Y, Z floats, 12 bytes each, in the same
                    // order Write emits them.
                    float glassCoverOffsetX = reader.ReadSingle();
                    float glassCoverOffsetY = reader.ReadSingle();
                    float glassCoverOffsetZ = reader.ReadSingle();
                    _object.GlassCoverOffset = new Microsoft.Xna.Framework.Vector3(glassCoverOffsetX, glassCoverOffsetY, glassCoverOffsetZ);

                    _object.HoverDistance = (float)reader.ReadSingle();

                    _object.HoverSpeed = (float)reader.ReadSingle();

                    // InteractionZone is four ints, X, Y, Width and Height, 16 bytes, rebuilt as a
                    // new Rectangle.
                    int interactionZoneX = reader.ReadInt32();
                    int interactionZoneY = reader.ReadInt32();
                    int interactionZoneW = reader.ReadInt32();
                    int interactionZoneH = reader.ReadInt32();
                    _object.InteractionZone = new Microsoft.Xna.Framework.Rectangle(interactionZoneX, interactionZoneY, interactionZoneW, interactionZoneH);

                    // IsGambling is the only 1-byte value in either layout.
                    _object.IsGambling = (bool)reader.ReadBoolean();

                    float pickupOffsetX = reader.ReadSingle();
                    float pickupOffsetY = reader.ReadSingle();
                    float pickupOffsetZ = reader.ReadSingle();
                    _object.PickupOffset = new Microsoft.Xna.Framework.Vector3(pickupOffsetX, pickupOffsetY, pickupOffsetZ);

                    // The instance-only ShopTypes enum is cast back from int without range
                    // checking; it sits between PickupOffset and TranslucentCoverOffset.
                    _object.ShopType = (Paris.Game.Actor.Objects.VendingMachine.ShopTypes)reader.ReadInt32();

                    float translucentCoverOffsetX = reader.ReadSingle();
                    float translucentCoverOffsetY = reader.ReadSingle();
                    float translucentCoverOffsetZ = reader.ReadSingle();
                    _object.TranslucentCoverOffset = new Microsoft.Xna.Framework.Vector3(translucentCoverOffsetX, translucentCoverOffsetY, translucentCoverOffsetZ);
            }
            else
            {
                    // Non-instance branch: AlignmentPreference and ShopType are not read, so they
                    // keep whatever values the object already had.
                    _object.DoorOpeningDelay = (float)reader.ReadSingle();

                    _object.GamblingItemSwitchTime = (float)reader.ReadSingle();

                    _object.GamblingPrice = (int)reader.ReadInt32();

                    float glassCoverOffsetX = reader.ReadSingle();
                    float glassCoverOffsetY = reader.ReadSingle();
                    float glassCoverOffsetZ = reader.ReadSingle();
                    _object.GlassCoverOffset = new Microsoft.Xna.Framework.Vector3(glassCoverOffsetX, glassCoverOffsetY, glassCoverOffsetZ);

                    _object.HoverDistance = (float)reader.ReadSingle();

                    _object.HoverSpeed = (float)reader.ReadSingle();

                    int interactionZoneX = reader.ReadInt32();
                    int interactionZoneY = reader.ReadInt32();
                    int interactionZoneW = reader.ReadInt32();
                    int interactionZoneH = reader.ReadInt32();
                    _object.InteractionZone = new Microsoft.Xna.Framework.Rectangle(interactionZoneX, interactionZoneY, interactionZoneW, interactionZoneH);

                    _object.IsGambling = (bool)reader.ReadBoolean();

                    float pickupOffsetX = reader.ReadSingle();
                    float pickupOffsetY = reader.ReadSingle();
                    float pickupOffsetZ = reader.ReadSingle();
                    _object.PickupOffset = new Microsoft.Xna.Framework.Vector3(pickupOffsetX, pickupOffsetY, pickupOffsetZ);

                    // Without ShopType, TranslucentCoverOffset follows PickupOffset directly,
                    // matching Write's non-instance branch.
                    float translucentCoverOffsetX = reader.ReadSingle();
                    float translucentCoverOffsetY = reader.ReadSingle();
                    float translucentCoverOffsetZ = reader.ReadSingle();
                    _object.TranslucentCoverOffset = new Microsoft.Xna.Framework.Vector3(translucentCoverOffsetX, translucentCoverOffsetY, translucentCoverOffsetZ);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            // The base Actor2d fields go first so Read can consume them through base.Read before
            // the fields below.
            base.Write(writer, obj);

            var _object = (Paris.Game.Actor.Objects.VendingMachine)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                // This is written first only in instance mode, and Read's instance branch expects
                // it before DoorOpeningDelay.
                writer.Write((int)_object.AlignmentPreference);

                writer.Write((float)_object.DoorOpeningDelay);

                writer.Write((float)_object.GamblingItemSwitchTime);

                writer.Write((int)_object.GamblingPrice);

                writer.Write((float)_object.GlassCoverOffset.X);
                writer.Write((float)_object.GlassCoverOffset.Y);
                writer.Write((float)_object.GlassCoverOffset.Z);

                writer.Write((float)_object.HoverDistance);

                writer.Write((float)_object.HoverSpeed);

                // InteractionZone is written as X, Y, Width, Height ints, the order Read passes to
                // the Rectangle constructor.
                writer.Write((int)_object.InteractionZone.X);
                writer.Write((int)_object.InteractionZone.Y);
                writer.Write((int)_object.InteractionZone.Width);
                writer.Write((int)_object.InteractionZone.Height);

                writer.Write((bool)_object.IsGambling);

                writer.Write((float)_object.PickupOffset.X);
                writer.Write((float)_object.PickupOffset.Y);
                writer.Write((float)_object.PickupOffset.Z);

                // ShopType is written before TranslucentCoverOffset here and must stay there to
                // match Read.
                writer.Write((int)_object.ShopType);

                writer.Write((float)_object.TranslucentCoverOffset.X);
                writer.Write((float)_object.TranslucentCoverOffset.Y);
                writer.Write((float)_object.TranslucentCoverOffset.Z);
            }
            else
            {
                // This is the 73-byte layout: the same fields as above minus AlignmentPreference
                // and ShopType.
                writer.Write((float)_object.DoorOpeningDelay);

                writer.Write((float)_object.GamblingItemSwitchTime);

                writer.Write((int)_object.GamblingPrice);

                writer.Write((float)_object.GlassCoverOffset.X);
                writer.Write((float)_object.GlassCoverOffset.Y);
                writer.Write((float)_object.GlassCoverOffset.Z);

                writer.Write((float)_object.HoverDistance);

                writer.Write((float)_object.HoverSpeed);

                writer.Write((int)_object.InteractionZone.X);
                writer.Write((int)_object.InteractionZone.Y);
                writer.Write((int)_object.InteractionZone.Width);
                writer.Write((int)_object.InteractionZone.Height);

                writer.Write((bool)_object.IsGambling);

                writer.Write((float)_object.PickupOffset.X);
                writer.Write((float)_object.PickupOffset.Y);
                writer.Write((float)_object.PickupOffset.Z);

                // This is the last value in this branch, and Read's non-instance branch ends on
                // the same component.
                writer.Write((float)_object.TranslucentCoverOffset.X);
                writer.Write((float)_object.TranslucentCoverOffset.Y);
                writer.Write((float)_object.TranslucentCoverOffset.Z);
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Objects.VendingMachine)obj;

            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                // Built on the Actor2d list, so the base entries come before these.
                result.Add("ParisSerializer.VendingMachineReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\Objects\\VendingMachineSerializer.cs");
                // Both nested enums are listed with '+', the CLR form for a type declared inside
                // another: ShopTypes lives in VendingMachine and AlignmentPreference in
                // ItemInfoRenderer.
                result.Add("Paris.Game.Actor.Objects.VendingMachine+ShopTypes");
                result.Add("Paris.Game.HUD.ItemInfoRenderer+AlignmentPreference");

            return result;
        }
    }
}
