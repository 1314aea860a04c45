/*
 * Top and bottom colour editor of bi-color toning: hue, saturation and lightness sliders and an
 * on/off switch for each colour, and the preset slider. Every change of these effects is reported
 * to the host through the layout callback with the filter's layout.
 */
using System;
using Common.Core.Interfaces;
using Common.Filters.Interfaces;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.Models.Filters;

namespace Luminar4.Filters.ViewModels
{
    /// <summary>
    /// The editor holds one slider view model per slider effect of the filter model, and exposes
    /// the two on/off switches as booleans.
    /// </summary>
    public class BiColorToningViewModel : ObservableItem, IFilterItem
    {
        private readonly BiColorToningFilterModel _model;
        private readonly Action<ILayout> _layoutChanged;

        /// <summary>
        /// The seven sliders subscribe through CreateSlider and the two switches subscribe
        /// directly, so a change of any of these nine effects ends in OnColorChanged.
        /// </summary>
        public BiColorToningViewModel(BiColorToningFilterModel model, Action<ILayout> layoutChanged)
        {
            _model = model;
            _layoutChanged = layoutChanged;

            TopHue = CreateSlider(model.HueTop);
            TopSaturation = CreateSlider(model.SaturationTop);
            TopLightness = CreateSlider(model.LightnessTop);
            BottomHue = CreateSlider(model.HueBottom);
            BottomSaturation = CreateSlider(model.SaturationBottom);
            BottomLightness = CreateSlider(model.LightnessBottom);
            Preset = CreateSlider(model.Preset);

            model.TopColorEnabled.ValueChanged += OnColorChanged;
            model.BottomColorEnabled.ValueChanged += OnColorChanged;
        }

        public SliderViewModel TopHue { get; }
        public SliderViewModel TopSaturation { get; }
        public SliderViewModel TopLightness { get; }
        public SliderViewModel BottomHue { get; }
        public SliderViewModel BottomSaturation { get; }
        public SliderViewModel BottomLightness { get; }
        public SliderViewModel Preset { get; }

        public bool IsTopColorEnabled
        {
            get => _model.TopColorEnabled.Value.ToBool();
            // The setter only writes 1 or 0 to the effect. The property change is raised later,
            // from OnColorChanged, when the effect reports its new value.
            set => _model.TopColorEnabled.UpdateValue(value ? 1d : 0d, true);
        }

        public bool IsBottomColorEnabled
        {
            get => _model.BottomColorEnabled.Value.ToBool();
            set => _model.BottomColorEnabled.UpdateValue(value ? 1d : 0d, true);
        }

        private SliderViewModel CreateSlider(EffectModel effect)
        {
            effect.ValueChanged += OnColorChanged;
            // The cast throws InvalidCastException if the effect is not a slider effect model.
            return new SliderViewModel((ISliderEffectModel)effect);
        }

        /// <summary>
        /// Both switch properties are raised on every change, a slider move included. Afterwards
        /// the filter's current DTO is passed to the layout callback, which is skipped when the
        /// callback is null.
        /// </summary>
        private void OnColorChanged()
        {
            RaisePropertyChanged(nameof(IsTopColorEnabled));
            RaisePropertyChanged(nameof(IsBottomColorEnabled));
            _layoutChanged?.Invoke(_model.GetDTO());
        }
    }
}
