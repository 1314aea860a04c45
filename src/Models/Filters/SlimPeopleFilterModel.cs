/*
 * A filter model that passes its group, filter data, document, render manager and effects factory
 * unchanged to FilterModel and reports masking as disabled.
 */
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
            IRenderManager renderManager,
            IEffectsFactory effectsFactory) : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
        }

        /// <summary>
        /// Fixed at false whatever the state, so this filter never reports masking as enabled.
        /// </summary>
        public override bool IsMaskingEnabled => false;
    }
}
