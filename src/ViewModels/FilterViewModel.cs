/*
 * View model of one filter's settings panel. It takes the filter's items and advanced items once,
 * follows whether the filter applies to the current layer, and reports to the filter when the
 * advanced items are opened. The host's filter header resets, deletes and edits the mask of the
 * filter through its commands.
 */
using System.Collections.Generic;
using System.Linq;
using Common.MVVM;
using Luminar.Filters.Interfaces;
using Luminar4.Filters.Models.Filters;
using Prism.Commands;

namespace Luminar4.Filters.ViewModels
{
    public class FilterViewModel : ObservableItem
    {
        private readonly FilterModel _model;
        private bool _isEnabled;
        private DelegateCommand _advancedSettingsOpenedCommand;
        private DelegateCommand _resetCommand;
        private DelegateCommand _deleteCommand;
        private DelegateCommand _editMaskCommand;

        /// <summary>
        /// Null entries, effects that have no control, are left out.
        /// </summary>
        public FilterViewModel(FilterModel model)
        {
            _model = model;
            Items = model.GetFilterItems().Where(x => x != null).ToList();
            AdvancedItems = model.GetFilterItemsAdvanced().Where(x => x != null).ToList();
            IsEnabled = model.CanEnableFilter;
            model.FilterApplicableChanged += OnFilterApplicableChanged;
        }

        public List<IFilterItem> Items { get; }

        public List<IFilterItem> AdvancedItems { get; }

        public bool IsMenuVisible => _model.IsMenuVisible;

        public bool IsMaskingEnabled => _model.IsMaskingEnabled;

        /// <summary>
        /// False while the filter does not apply to the current layer.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            private set => SetProperty(ref _isEnabled, value);
        }

        public DelegateCommand AdvancedSettingsOpenedCommand =>
            _advancedSettingsOpenedCommand ?? (_advancedSettingsOpenedCommand = new DelegateCommand(_model.AdvancedSettingsOpened));

        public DelegateCommand ResetCommand => _resetCommand ?? (_resetCommand = new DelegateCommand(_model.Reset));

        public DelegateCommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new DelegateCommand(_model.Delete));

        public DelegateCommand EditMaskCommand => _editMaskCommand ?? (_editMaskCommand = new DelegateCommand(_model.PrepareModelForEditMask));

        public bool HasItems()
        {
            return Items.Count > 0 || AdvancedItems.Count > 0;
        }

        private void OnFilterApplicableChanged(bool isApplicable)
        {
            IsEnabled = isApplicable;
        }
    }
}
