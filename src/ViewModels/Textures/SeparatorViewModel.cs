/*
 * Marker type with no members that can sit among popup items.
 */
using Luminar4.Filters.Interfaces;

namespace Luminar4.Filters.ViewModels.Textures
{
    public class SeparatorViewModel : IPopupItem
    {
    }
}
