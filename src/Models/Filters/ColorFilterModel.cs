/*
 * Filter model that differs from its base only in the tab group it builds: the override wraps the
 * given tab view models in an HSLTabGroupViewModel.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.ViewModels;

namespace Luminar4.Filters.Models.Filters
{
    public class ColorFilterModel : FilterModel
    {
        public ColorFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
            IRenderManager renderManager, IEffectsFactory effectsFactory) : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {

        }

        protected override TabGroupViewModel GetTabGroupViewModel(List<TabViewModel> tabViewModels)
        {
            return new HSLTabGroupViewModel(tabViewModels);
        }
    }
}
