/*
 * Kinds of item a filter's settings list can hold.
 */
namespace Luminar4.Filters.Enums
{
    public enum ItemType
    {
        Slider,
        CheckBox,
        Curves,
        Separator
    }
}
