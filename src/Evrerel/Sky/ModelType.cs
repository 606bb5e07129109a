/*
 * Model kinds; None is -1, so Default holds zero, the value of an unset field.
 */
namespace Evrerel.Sky
{
    public enum ModelType
    {
        None = -1,
        Default = 0,
        Custom = 1,
    }
}
