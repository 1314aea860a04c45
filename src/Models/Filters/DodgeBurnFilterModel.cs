/*
 * Filter model whose panel holds only a paint button and an "Overall Amount" slider backed by an
 * OpacityModel, with masking turned off. The filter counts as changed only when the brush
 * sub-filter, found inside the mask-group sub-filter, has a mask. After each FilterUpdated event
 * the opacity model is updated with the current document.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.ViewModels.Buttons;

namespace Luminar4.Filters.Models.Filters
{
    internal class DodgeBurnFilterModel : FilterModel
    {
        private readonly OpacityModel _opacityModel;
        private readonly SliderViewModel _amount;

        public override bool IsMaskingEnabled
        {
            get { return false; }
        }

        public DodgeBurnFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
            IRenderManager renderManager, IEffectsFactory effectsFactory) : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
            _opacityModel = new OpacityModel(this, "Overall Amount");
            _amount = new SliderViewModel(_opacityModel);
            // Every FilterUpdated event calls UpdateModel on the opacity model that the slider
            // shows.
            FilterUpdated += OnFilterUpdate;
        }

        public override IFilterDTO GetBrushFilter()
        {
            // Two-step lookup: first the mask group among the sub-filters, then the brush inside
            // it; a missing group gives null.
            var maskGroup = GetDTO().SubFilters?.FirstOrDefault(x => x.FilterType == FilterType.DodgeAndBurnMaskGroup);
            return maskGroup?.SubFilters.FirstOrDefault(x => x.FilterType == FilterType.DodgeAndBurnBrush);
        }

        public override List<IFilterItem> GetFilterItems()
        {
            // Replaces the base item list entirely instead of adding to it.
            return new List<IFilterItem>
            {
                new PaintDodgeBurnButtonViewModel(this),
                _amount
            };
        }

        protected override bool IsFilterChanged()
        {
            // Changed means only that the brush has a mask, whatever the slider value.
            return IsMaskExist();
        }

        private void OnFilterUpdate()
        {
            _opacityModel.UpdateModel(null, _document);
        }

        private bool IsMaskExist()
        {
            return GetBrushFilter()?.Mask != null;
        }
    }
}
