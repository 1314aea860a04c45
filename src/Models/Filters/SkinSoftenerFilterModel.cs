/*
 * Skin softener filter that shows the standard filter items in reverse order, so the last item of
 * the base list appears first.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;

namespace Luminar4.Filters.Models.Filters
{
    internal class SkinSoftenerFilterModel : FilterModel
    {
        public SkinSoftenerFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
                                       IRenderManager renderManager, IEffectsFactory effectsFactory)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
        }

        public override List<IFilterItem> GetFilterItems()
        {
            var items = base.GetFilterItems();
            // Reverses the whole list in place, including any headers, separators and tab groups.
            items.Reverse();
            return items;
        }
    }
}
