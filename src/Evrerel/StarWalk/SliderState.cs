/*
 * Three resting states, followed by transition states named from-state2to-state, such as
 * OPEN2HIDE.
 */
namespace Evrerel.StarWalk
{
    public enum SliderState
    { 
        OPENED,
        CLOSED,
        HIDDEN,

        OPEN2HIDE,
        OPEN2CLOSE,

        CLOSE2HIDE,

        HIDE2OPEN,
        CLOSE2OPEN,

        HIDE2CLOSE
    }
}
