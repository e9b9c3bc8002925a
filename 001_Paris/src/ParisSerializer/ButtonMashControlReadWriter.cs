/*
 * Serializes a ButtonMashControl. Read builds one when none is given and lets the base
 * MenuObjectReadWriter fill the shared menu-object data. It then reads the control's twelve own
 * fields, but only when ParisObject.SerializingInstances is set, and Write emits the same fields
 * in the same order. Two of those fields are texture paths, which GetDendencies turns into Data\
 * entries whenever they are non-empty.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Paris;
using Paris.System;
using Paris.Game;
using Paris.Game.Menu.Control;
using Paris.Engine.Graphics;
using Paris.Game.Data;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ParisSerializer
{
    public class ButtonMashControlReadWriter : MenuObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.ButtonMashControl";
        }

        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new ButtonMashControl();
            }

            base.Read(reader, ref obj);
            ButtonMashControl buttonmashControl = (ButtonMashControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // Paths come back as length-prefixed strings. Because Write stores null as an
                // empty string, a control saved with no texture reads back with "" rather than
                // null.
                buttonmashControl.BarTexturePath = reader.ReadString();
                buttonmashControl.Button = (ButtonMashControl.ButtonType)reader.ReadInt32();
                buttonmashControl.DropDelay = reader.ReadSingle();
                buttonmashControl.DropSpeed = reader.ReadSingle();
                buttonmashControl.FillTexturePath = reader.ReadString();
                // GainAmount and TextVerticalMargin are 4-byte integers, while the other numbers
                // are 4-byte floats; changing either encoding on only one side would shift every
                // later field.
                buttonmashControl.GainAmount = reader.ReadInt32();
                buttonmashControl.GamePadButtonType = (GamePadButtonType)reader.ReadInt32();
                buttonmashControl.MaxValue = reader.ReadSingle();
                buttonmashControl.Target = reader.ReadSingle();
                buttonmashControl.TextMessage = (LocID)reader.ReadInt32();
                buttonmashControl.TextVerticalMargin = reader.ReadInt32();
                buttonmashControl.Value = reader.ReadSingle();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            ButtonMashControl buttonmashControl = (ButtonMashControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // Null paths become "" because BinaryWriter.Write(string) throws on null.
                writer.Write(buttonmashControl.BarTexturePath == null ? "" : buttonmashControl.BarTexturePath);
                writer.Write((Int32)buttonmashControl.Button);
                writer.Write((Single)buttonmashControl.DropDelay);
                writer.Write((Single)buttonmashControl.DropSpeed);
                writer.Write(buttonmashControl.FillTexturePath == null ? "" : buttonmashControl.FillTexturePath);
                writer.Write((Int32)buttonmashControl.GainAmount);
                writer.Write((Int32)buttonmashControl.GamePadButtonType);
                writer.Write((Single)buttonmashControl.MaxValue);
                writer.Write((Single)buttonmashControl.Target);
                writer.Write((Int32)buttonmashControl.TextMessage);
                writer.Write((Int32)buttonmashControl.TextVerticalMargin);
                writer.Write((Single)buttonmashControl.Value);
            }
        }

        public override List<string> GetDendencies(object obj)
        {
            ButtonMashControl buttonmashControl = (ButtonMashControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.ButtonMashControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\ButtonMashControlSerializer.cs");
            if (buttonmashControl.BarTexturePath != null && buttonmashControl.BarTexturePath.Length > 0) { list.Add("Data\\" + buttonmashControl.BarTexturePath); }
            if (buttonmashControl.FillTexturePath != null && buttonmashControl.FillTexturePath.Length > 0) { list.Add("Data\\" + buttonmashControl.FillTexturePath); }
            list.Add("Paris.Game.Menu.Control.ButtonMashControl+ButtonType");
            list.Add("Paris.Game.Data.LocID");
            return list;
        }

    }

}
