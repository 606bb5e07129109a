/*
 * Sky object kinds; LastSkyObjectType stays last, so its value equals the count of the entries
 * before it.
 */
using UnityEngine;

namespace Evrerel.Sky
{
    public enum SkyObjectType
    {
        None,
        Star,
        Planet,
        Constellation,
        DeepSpace,
        MeteorShower,

        Satellite,
        Asteroid,

        Dwarf,

        Comet,

        Mission,

        UFO,

        LastSkyObjectType
    }
}
