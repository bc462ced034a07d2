/*
 * Kinds of body measurement tracked, from weight and height to girth sites.
 */
namespace FoodApp.Shared.Enums
{
    public enum BodyMeasureType
    {
        Weight,
        Height,
        Belly,
        Waist,
        Hip,
        Chest,
        Arm,
        Leg
    }
}
