/*
 * Filter model for bi-color toning. It exposes the filter's named effects as properties and builds
 * a panel of an Amount item followed by a BiColorToningViewModel. That view model receives this
 * model and the layout callback given at construction.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar4.Filters.ViewModels;
using System;
using System.Collections.Generic;

namespace Luminar4.Filters.Models.Filters
{
    public class BiColorToningFilterModel : FilterModel
    {
        /// <summary>
        /// Passed on unchanged to each BiColorToningViewModel built in GetFilterItems.
        /// </summary>
        private Action<ILayout> _layoutChanged;
        public BiColorToningFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory, Action<ILayout> layoutChanged)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
            _layoutChanged = layoutChanged;
        }

        /// <summary>
        /// Replaces the base items instead of adding to them, so only these two items appear in the
        /// panel.
        /// </summary>
        public override List<IFilterItem> GetFilterItems()
        {
            return new List<IFilterItem>
            {
                CreateItem(Amount),
                new BiColorToningViewModel(this, _layoutChanged),
            };
        }

        /// <summary>
        /// Each property calls GetEffect with a fixed name on every read instead of caching the
        /// result.
        /// </summary>
        public EffectModel Amount => GetEffect("Amount");
        public EffectModel HueTop => GetEffect("HueTop");
        public EffectModel SaturationTop => GetEffect("SaturationTop");
        public EffectModel LightnessTop => GetEffect("LightnessTop");
        public EffectModel HueBottom => GetEffect("HueBottom");
        public EffectModel SaturationBottom => GetEffect("SaturationBottom");
        public EffectModel LightnessBottom => GetEffect("LightnessBottom");
        public EffectModel TopColorEnabled => GetEffect("TopColorEnabled");
        public EffectModel BottomColorEnabled => GetEffect("BottomColorEnabled");
        public EffectModel Preset => GetEffect("Preset");
    }
}
