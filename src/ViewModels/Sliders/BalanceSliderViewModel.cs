/*
 * Slider view model for a two-sided balance control with a main caption and a caption for each
 * end, all translated once at construction.
 */
using Common.Filters.Interfaces;
using Common.Localizer.Helpers;
using Luminar.Filters.Models;
using Luminar.Filters.ViewModels.BaseEffects;

namespace Luminar4.Filters.ViewModels.Sliders
{
    public class BalanceSliderViewModel : SliderViewModel
    {
        public string MainCaption { get; }
        public string LeftCaption { get; }
        public string RightCaption { get; }

        /// <summary>
        /// The effect is cast to ISliderEffectModel, so an EffectModel that does not implement it
        /// throws InvalidCastException during construction.
        /// </summary>
        public BalanceSliderViewModel(EffectModel effect, string mainCaption, string leftCaption, string rightCaption)
            :base((ISliderEffectModel)effect)
        {
            MainCaption = mainCaption.Translate();
            LeftCaption = leftCaption.Translate();
            RightCaption = rightCaption.Translate();
        }
    }
}
