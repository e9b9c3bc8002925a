/*
 * Serializes Pickup actors after the Actor2d base fields, using a layout that depends on
 * Paris.Engine.ParisObject.SerializingInstances. In instance mode it adds AlignmentPreference (an
 * int) before the shared block and SingleItem's key string after it; otherwise only the shared
 * block of Bouncing, Floating, IsTreasure and the PickupZone rectangle is stored. Reader and
 * writer must run under the same flag value, or every later field is misread.
 */
using System.IO;

namespace ParisSerializer
{
    public class PickupReadWriter : Actor2dReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Actor.Pickup";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null) { obj = new Paris.Game.Actor.Pickup(); }
            base.Read(reader, ref obj);

            var _object = (Paris.Game.Actor.Pickup)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                    // The enum is stored as its int value, 4 bytes; an out-of-range int still
                    // casts without error.
                    _object.AlignmentPreference = (Paris.Game.HUD.ItemInfoRenderer.AlignmentPreference)reader.ReadInt32();

                    _object.Bouncing = (bool)reader.ReadBoolean();

                    _object.Floating = (bool)reader.ReadBoolean();

                    _object.IsTreasure = (bool)reader.ReadBoolean();

                    // PickupZone is stored as four ints, X, Y, Width and Height, 16 bytes in all,
                    // and rebuilt as a new Rectangle.
                    int pickupZoneX = reader.ReadInt32();
                    int pickupZoneY = reader.ReadInt32();
                    int pickupZoneW = reader.ReadInt32();
                    int pickupZoneH = reader.ReadInt32();
                    _object.PickupZone = new Microsoft.Xna.Framework.Rectangle(pickupZoneX, pickupZoneY, pickupZoneW, pickupZoneH);

                    // BinaryReader.ReadString reads a length-prefixed string, matching
                    // BinaryWriter.Write(string) in Write; a new ItemIdentifier is then built from
                    // it.
                    _object.SingleItem = new Paris.Game.Data.ItemIdentifier(reader.ReadString());
            }
            else
            {
                    // Non-instance layout: three bools then 16 rectangle bytes, 19 bytes in all.
                    // AlignmentPreference and SingleItem keep whatever values the object already
                    // had.
                    _object.Bouncing = (bool)reader.ReadBoolean();

                    _object.Floating = (bool)reader.ReadBoolean();

                    _object.IsTreasure = (bool)reader.ReadBoolean();

                    int pickupZoneX = reader.ReadInt32();
                    int pickupZoneY = reader.ReadInt32();
                    int pickupZoneW = reader.ReadInt32();
                    int pickupZoneH = reader.ReadInt32();
                    _object.PickupZone = new Microsoft.Xna.Framework.Rectangle(pickupZoneX, pickupZoneY, pickupZoneW, pickupZoneH);
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);

            var _object = (Paris.Game.Actor.Pickup)obj;

            if(Paris.Engine.ParisObject.SerializingInstances)
            {
                writer.Write((int)_object.AlignmentPreference);

                writer.Write((bool)_object.Bouncing);

                writer.Write((bool)_object.Floating);

                writer.Write((bool)_object.IsTreasure);

                writer.Write((int)_object.PickupZone.X);
                writer.Write((int)_object.PickupZone.Y);
                writer.Write((int)_object.PickupZone.Width);
                writer.Write((int)_object.PickupZone.Height);

                // The key is written as its string form, which Read passes back to the
                // ItemIdentifier constructor.
                writer.Write(_object.SingleItem.Key.ToString());
            }
            else
            {
                writer.Write((bool)_object.Bouncing);

                writer.Write((bool)_object.Floating);

                writer.Write((bool)_object.IsTreasure);

                writer.Write((int)_object.PickupZone.X);
                writer.Write((int)_object.PickupZone.Y);
                writer.Write((int)_object.PickupZone.Width);
                writer.Write((int)_object.PickupZone.Height);
            }
        }

        public override System.Collections.Generic.List<string> GetDendencies(object obj)
        {
            var _object = (Paris.Game.Actor.Pickup)obj;

            System.Collections.Generic.List<string> result = base.GetDendencies(obj);
                result.Add("ParisSerializer.PickupReadWriter");
                result.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Actor\\PickupSerializer.cs");
                // The '+' names a nested type, the CLR form for AlignmentPreference declared
                // inside ItemInfoRenderer, which this type serializes as an int.
                result.Add("Paris.Game.HUD.ItemInfoRenderer+AlignmentPreference");

            return result;
        }
    }
}
