using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Models;

namespace Luminar4.Filters.Models.Filters
{
    public class SlimPeopleFilterModel : FilterModel
    {
        public SlimPeopleFilterModel(
            FiltersGroupModel filtersGroup,
            IFilterDTO filter,
            IImageDocument document,
            IEffectsFactory effectsFactory) : base(filtersGroup, filter, document, effectsFactory)
        {
        }

        public override bool IsMaskingEnabled => false;
    }
}
