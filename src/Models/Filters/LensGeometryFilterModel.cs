/*
 * Lens geometry filter that hides its menu and masking, shows none of its effects on a lens blur
 * layer, and hides the automatic lens correction and chromatic aberration switches when the
 * current layer is not raw. Every slider except the two vignette sliders is drawn as a grid
 * slider.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Luminar.Filters.Models;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.ViewModels.Sliders;

namespace Luminar4.Filters.Models.Filters
{
    public class LensGeometryFilterModel : FilterModel
    {
        public LensGeometryFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
        }

        public override bool IsMenuVisible => false;

        public override bool IsMaskingEnabled => false;

        protected override bool CheckCondition(IEffectModel effectModel)
        {
            var layerType = GetCurrentLayer()?.LayerType;
            var isRaw = IsCurrentLayerRaw();
            // A lens blur layer hides every effect, whether the layer is raw or not.
            if (layerType == LayerTypeEnum.LensBlur)
            {
                return false;
            }
            return isRaw ? base.CheckCondition(effectModel) : GetNotRawCondition(effectModel);
        }

        private bool GetNotRawCondition(IEffectModel effectModel)
        {
            return base.CheckCondition(effectModel) &&
                   effectModel.ParamName != "AutoLensCorrectionOn" &&
                   effectModel.ParamName != "ChromaticAberrationOn";
        }

        private bool IsVignette(ISliderEffectModel sliderModel)
        {
            return sliderModel.ParamName == "Vignette" ||
                   sliderModel.ParamName == "Vignette Midpoint";
        }

        protected override SliderViewModel CreateSliderViewModel(ISliderEffectModel slider)
        {
            // Vignette and Vignette Midpoint keep the standard slider; all other sliders use
            // GridSliderViewModel.
            return IsVignette(slider) 
                   ? base.CreateSliderViewModel(slider) 
                   : new GridSliderViewModel(slider);
        }
    }
}
