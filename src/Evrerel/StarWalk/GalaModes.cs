/*
 * Observation bands ordered from gamma ray to radio, each with an explicit value from 0 to 6.
 */
namespace Evrerel.StarWalk
{
    public enum GalaModes
    {
        GammaRay = 0,
        XRay = 1,
        Visible = 2,
        HAlpha = 3,
        Infrared = 4,
        Microwave = 5,
        Radio = 6,
    }
}
