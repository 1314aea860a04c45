/*
 * White balance preset picker of the develop filter. It lists the filter's presets and shows the
 * one the current values match; choosing a preset applies it through the filter.
 */
using System.Collections.Generic;
using Common.Localizer.Helpers;
using Common.MVVM;
using Luminar.Filters.Interfaces;
using Luminar4.Filters.Models.Filters;

namespace Luminar4.Filters.ViewModels
{
    public class ColorPickerViewModel : ObservableItem, IFilterItem
    {
        private readonly DevelopFilterModel _model;

        public ColorPickerViewModel(DevelopFilterModel model)
        {
            _model = model;
            _model.CurrentPresetNameChanged += OnCurrentPresetNameChanged;
        }

        public IEnumerable<string> Presets => _model.Presets.Keys;

        /// <summary>
        /// Setting a preset's name applies that preset; the name read back is the one the values
        /// then match, "Custom" when none does.
        /// </summary>
        public string CurrentPresetName
        {
            get => _model.CurrentPresetName;
            set => _model.ApplyPreset(value, value?.Translate());
        }

        private void OnCurrentPresetNameChanged()
        {
            RaisePropertyChanged(nameof(CurrentPresetName));
        }
    }
}
