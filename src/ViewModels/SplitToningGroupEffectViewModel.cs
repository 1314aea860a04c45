/*
 * A titled pair of sliders for split toning: the hue and the saturation of the highlights or of
 * the shadows.
 */
using Common.Filters.Interfaces;
using Common.Localizer.Helpers;
using Common.MVVM;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.ViewModels.BaseEffects;

namespace Luminar4.Filters.ViewModels
{
    public class SplitToningGroupEffectViewModel : ObservableItem, IFilterItem
    {
        public string Title { get; }
        public SliderViewModel Hue { get; }
        public SliderViewModel Saturation { get; }

        public SplitToningGroupEffectViewModel(string title, EffectModel hue, EffectModel saturation)
        {
            Title = title.Translate();
            Hue = new SliderViewModel((ISliderEffectModel)hue);
            Saturation = new SliderViewModel((ISliderEffectModel)saturation);
        }
    }
}
