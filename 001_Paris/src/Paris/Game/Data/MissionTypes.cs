/*
 * Names the kinds of mission: random rooms, the tutorial, boss fights and story missions, with
 * None as value 0.
 */
using System;
using Microsoft.Xna.Framework;
using System.ComponentModel;

namespace Paris.Game.Data
{
    public enum MissionTypes
    {
        None,

        // Random room
        RandomSmall,
        RandomMedium,
        RandomLarge,

        /// <summary>
        /// RandomCount takes value 4, one past RandomLarge, so Tutorial and every later member are
        /// numbered from 5.
        /// </summary>
        [Browsable(false)]
        RandomCount,

        Tutorial,

        // Boss fights
        BossBullseye,
        BossVonGuu,
        BossMechanary,
        BossGwarlock,

        // Story
        Polygon,
        GhostShip,
        DesertLevel,
        BadEnding,
        GoodEnding,
    }

}
