/*
 * Lists the lore entries: 27 lettered and numbered members hold values 0 to 26, and a None
 * sentinel follows them.
 */
using Microsoft.Xna.Framework;
using System.ComponentModel;

namespace Paris.Game.Data
{
    public enum LoreType
    {
        loreA, // 0

        loreB, // 1

        loreC, // 2

        loreD, // 3

        loreE, // 4

        loreF, // 5

        loreG, // 6

        loreH, // 7

        loreI, // 8

        loreJ, // 9

        loreK, // 10

        loreL, // 11

        loreM, // 12

        loreN, // 13

        loreO, // 14

        loreP, // 15

        loreQ, // 16

        loreR, // 17

        loreS, // 18

        loreT, // 19

        loreU, // 20

        loreV, // 21

        loreW, // 22

        loreX, // 23

        loreY, // 24

        loreZ, // 25

        lore0, // 26

        None, // 27

        /// <summary>
        /// Count shares None's value of 27, which equals the number of real lore entries. It is
        /// hidden from property grids.
        /// </summary>
        [Browsable(false)]
        Count = None,
    }
}
