/*
 * Tab group of the colour filters: one tab each for hue, saturation and luminance, drawn with the
 * colour of its group.
 */
using System.Collections.Generic;

namespace Luminar4.Filters.ViewModels
{
    public class HSLTabGroupViewModel : TabGroupViewModel
    {
        public HSLTabGroupViewModel(List<TabViewModel> tabs)
            : base(tabs)
        {
        }
    }
}
