/*
 * Color cast removal filter that enables the Color effect only when the removal method value is 2,
 * and disables it for values 0 or 1.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Extensions;
using Luminar.Filters.Models;

namespace Luminar4.Filters.Models.Filters
{
    public class RemoveColorCastModel : FilterModel
    {
        public EffectModel RemovalMethod => GetEffect("RemovalMethod");
        public EffectModel Color => GetEffect("Color");

        public RemoveColorCastModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
            // Both effects must exist. The handler also runs once here so that Color starts in the
            // state that matches the current method.
            RemovalMethod.ValueChanged += OnValueChanged;
            OnValueChanged();
        }

        private void OnValueChanged()
        {
            // Values are compared with a 0.00001 tolerance; any other value leaves Color's enabled
            // state unchanged.
            if (RemovalMethod.Value.IsCloseTo(0d, 0.00001) ||
                RemovalMethod.Value.IsCloseTo(1d, 0.00001))
            {
                Color.RaiseIsEnabledChanged(false);
            }
            if (RemovalMethod.Value.IsCloseTo(2d, 0.00001))
            {
                Color.RaiseIsEnabledChanged(true);
            }
        }
    }
}
