/*
 * Serializes a LeaderboardDisplayControl, adding one 4-byte integer, VerticalPadding, after the
 * base MenuObjectReadWriter data while ParisObject.SerializingInstances is true.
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

namespace ParisSerializer
{
    public class LeaderboardDisplayControlReadWriter : MenuObjectReadWriter
    {
        public override string LinkedClass()
        {
            return "Paris.Game.Menu.Control.LeaderboardDisplayControl";
        }

        /// <summary>
        /// Creates the control when obj is null and returns it through ref. The base step must run
        /// first to match the order Write uses.
        /// </summary>
        public override void Read(BinaryReader reader, ref object obj)
        {
            if (obj == null)
            {
                obj = new LeaderboardDisplayControl();
            }

            base.Read(reader, ref obj);
            LeaderboardDisplayControl leaderboarddisplayControl = (LeaderboardDisplayControl)obj;
            if (ParisObject.SerializingInstances)
            {
                leaderboarddisplayControl.VerticalPadding = reader.ReadInt32();
            }
        }

        public override void Write(BinaryWriter writer, object obj)
        {
            base.Write(writer, obj);
            LeaderboardDisplayControl leaderboarddisplayControl = (LeaderboardDisplayControl)obj;
            if (ParisObject.SerializingInstances)
            {
                // The padding is the only own value, so this type adds exactly four bytes per
                // serialized instance.
                writer.Write((Int32)leaderboarddisplayControl.VerticalPadding);
            }
        }

        /// <summary>
        /// Returns the base entries plus this read-writer and its serializer source path; no assets
        /// or enums are involved.
        /// </summary>
        public override List<string> GetDendencies(object obj)
        {
            LeaderboardDisplayControl leaderboarddisplayControl = (LeaderboardDisplayControl)obj;
            List<string> list = base.GetDendencies(obj);
            list.Add("ParisSerializer.LeaderboardDisplayControlReadWriter");
            list.Add("Paris\\Game\\ParisSerializer\\Paris\\Game\\Menu\\Control\\LeaderboardDisplayControlSerializer.cs");
            return list;
        }

    }

}
