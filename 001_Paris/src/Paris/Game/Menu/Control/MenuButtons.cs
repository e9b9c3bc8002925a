/*
 * Flags for menu buttons, one bit each, combinable with bitwise OR.
 */
using System;

namespace Paris.Game.Menu.Control
{
    [Flags]
    public enum MenuButtons
    {
        Confirm = 1,
        Talk = 2,
        MenuActionX = 4,
        MenuActionY = 8,
        Back = 16,
        RS = 32,
        Cancel = 64,
        MenuActionLB = 128,
        MenuActionRB = 256,
        /// <summary>
        /// All sets every non-sign bit, so it contains every button; None is zero.
        /// </summary>
        All = Int32.MaxValue,
        None = 0
    }
}
