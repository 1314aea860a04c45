/*
 * Every call creates a new FilterView for the given type and view model; any reuse happens in
 * FiltersViewCache.
 */
using Luminar.Filters.Interfaces;
using Luminar4.Filters.Interfaces;
using Luminar4.Filters.Views;
using Luminar4.Filters.ViewModels;
using CommonFilterType = Common.Infrastructure.Enums.FilterType;

namespace Luminar4.Filters.Factories
{
    public class FilterViewFactory : IFilterViewFactory
    {
        public IFilterView GetFilterView(CommonFilterType filterType, FilterViewModel viewModel)
        {
            return new FilterView(filterType, viewModel);
        }
    }
}
