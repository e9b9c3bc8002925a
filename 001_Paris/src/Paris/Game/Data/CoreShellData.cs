/*
 * Holds three parallel tables that pair each of the eight core shells with its item key, its
 * pickup animation and its background shell animation. The tables follow the order of Type. It
 * also picks a random shell as an ItemInfo from the game's item list.
 */
using System;

using Paris.AnimationData;

using XnaAudio = Microsoft.Xna.Framework.Audio;

namespace Paris.Game.Data
{
    public static class CoreShellData
    {
        /// <summary>
        /// Each value's position indexes ITEMS, PICKUP_ANIMS and SHELL_ANIMS, so all three arrays
        /// must list the shells in this same order.
        /// </summary>
        public enum Type
        {
            CoreShell01,
            CoreShell02,
            CoreShell03,
            CoreShell04,
            CoreShell05,
            CoreShell06,
            CoreShell07,
            CoreShell08,

            /// <summary>
            /// Count must stay last, because its value of 8 is the number of shells and sets the
            /// upper bound passed to the random pick.
            /// </summary>
            Count
        };

        /// <summary>
        /// Item enum names to refer to GameInfo.Singleton.Items with.
        /// </summary>
        public static readonly string[] ITEMS = new string[] { "CoreShell01", "CoreShell02", "CoreShell03", "CoreShell04", "CoreShell05", "CoreShell06", "CoreShell07", "CoreShell08" };

        /// <summary>
        /// Pickup animation states to set when somebody collects an item.
        /// </summary>
        public static readonly PickupsAnimList[] PICKUP_ANIMS = new PickupsAnimList[] {
            PickupsAnimList.Coreshell01,
            PickupsAnimList.Coreshell02,
            PickupsAnimList.Coreshell03,
            PickupsAnimList.Coreshell04,
            PickupsAnimList.Coreshell05,
            PickupsAnimList.Coreshell06,
            PickupsAnimList.Coreshell07,
            PickupsAnimList.Coreshell08
        };

        /// <summary>
        /// Coreshell states to set when setting up an item in the background.
        /// </summary>
        public static readonly CoresshellAnimList[] SHELL_ANIMS = new CoresshellAnimList[] {
            CoresshellAnimList.Bigcoreshell01,
            CoresshellAnimList.Bigcoreshell02,
            CoresshellAnimList.Bigcoreshell03,
            CoresshellAnimList.Bigcoreshell04,
            CoresshellAnimList.Bigcoreshell05,
            CoresshellAnimList.Bigcoreshell06,
            CoresshellAnimList.Bigcoreshell07,
            CoresshellAnimList.Bigcoreshell08
        };

        public static ItemInfo GetRandomItem()
        {
            // Passes 0 and Count - 1 = 7, the first and last indexes of ITEMS, to choose a shell's
            // item key.
            string itemKey = ITEMS[ParisMath.GetRandom(0, (int)Type.Count - 1)];
            // Turns the enum name into a position in Items through ItemIndexByKey, so every ITEMS
            // entry must name a loaded item.
            return GameInfo.Singleton.Items[GameInfo.Singleton.ItemIndexByKey[itemKey]];
        }
    }
}
