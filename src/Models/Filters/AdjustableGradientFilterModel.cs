/*
 * Filter model for the adjustable gradient. It puts a Set Orientation button ahead of the items
 * the base FilterModel supplies, so the panel lists that button first.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar4.Filters.ViewModels.Buttons;
using System.Collections.Generic;

namespace Luminar4.Filters.Models.Filters
{
    internal class AdjustableGradientFilterModel : FilterModel
    {
        public AdjustableGradientFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
        }

        public override List<IFilterItem> GetFilterItems()
        {
            // A new button is created on every call, and each one subscribes to the layer-change
            // and navigation events.
            var items = new List<IFilterItem>
            {
                new AdjustableGradientButtonViewModel(this),
            };
            items.AddRange(base.GetFilterItems());
            return items;
        }
    }
}
