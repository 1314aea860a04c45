/*
 * Contract FiltersFactory uses to turn a filter type and its view model into a view.
 */
using Luminar.Filters.Interfaces;
using Luminar4.Filters.ViewModels;
using CommonFilterType = Common.Infrastructure.Enums.FilterType;

namespace Luminar4.Filters.Interfaces
{
    public interface IFilterViewFactory
    {
        IFilterView GetFilterView(CommonFilterType filterType, FilterViewModel viewModel);
    }
}
