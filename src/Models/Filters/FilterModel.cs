/*
 * Builds the list of UI items (sliders, checkboxes, combo boxes, toggle buttons, curves, tab
 * groups, group headers and separators) for a filter's effects, and is the base class that
 * specific filters override. GetFilterItems reads the filter DTO. When the DTO defines effect
 * groups, non-advanced tab groups come first, then panel groups, each with an optional header and
 * with separators between non-empty groups, then the effects left over. Otherwise all visible
 * effects become items directly. Every path draws effects through CheckCondition, so subclasses
 * change which effects appear by overriding it, and change slider presentation through
 * CreateSliderViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Enums;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.DataModels;
using Common.Filters.Interfaces;
using Common.Infrastructure.Extensions;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar.Filters.ViewModels.Effects;
using Luminar4.Filters.DataModels;
using Luminar4.Filters.ViewModels;
using Luminar4.Filters.ViewModels.Buttons;
using Luminar4.Filters.ViewModels.Sliders;
using EffectModel = Luminar.Filters.Models.EffectModel;
using SliderViewModel = Luminar.Filters.ViewModels.BaseEffects.SliderViewModel;
using CheckboxViewModel = Luminar.Filters.ViewModels.BaseEffects.CheckboxViewModel;
using ComboboxViewModel = Luminar.Filters.ViewModels.BaseEffects.ComboboxViewModel;

namespace Luminar4.Filters.Models.Filters
{
    public class FilterModel : Luminar.Filters.Models.FilterModel
    {
        private readonly IRenderManager _renderManager;
        /// <summary>
        /// One separator instance is shared and added wherever a separator is needed, possibly
        /// several times in one list.
        /// </summary>
        private readonly FilterSeparatorViewModel _separator;

        /// <summary>
        /// Subclasses return false to hide the filter menu or disable masking; this class allows
        /// both.
        /// </summary>
        public virtual bool IsMenuVisible => true;
        public virtual bool IsMaskingEnabled => true;

        /// <summary>
        /// Nothing in this class raises it; subclasses that check image content override and raise
        /// it.
        /// </summary>
        public virtual event Action<bool> FilterApplicableChanged;

        public FilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory)
            : base(filtersGroup, filter, document, effectsFactory)
        {
            _separator = new FilterSeparatorViewModel();
            _renderManager = renderManager;
        }

        /// <summary>
        /// Decides whether an effect becomes an item: by default every effect not marked hidden is
        /// shown, and subclasses narrow this further.
        /// </summary>
        protected virtual bool CheckCondition(IEffectModel effectModel)
        {
            return !effectModel.IsHidden;
        }

        public virtual List<IFilterItem> GetFilterItems()
        {
            var dto = GetDTO();
            // With groups defined, the order of the three appends sets the on-screen order: tabs,
            // then panels, then the remaining effects.
            if (dto.EffectsGroups.HasItems())
            {
                var items = new List<IFilterItem>();

                var effectsGroups = dto.EffectsGroups.Where(x => x.IsAdvanced == false && x.GroupType == EffectsGroupType.Tab);
                // GetTabItems returns null when there are no tabs, so nothing is added in that
                // case.
                items.AddIfNotNull(GetTabItems(effectsGroups));

                var groups = dto.EffectsGroups.Where(x => x.IsAdvanced == false && x.GroupType == EffectsGroupType.Panel);
                items.AddRange(GetFilterItems(groups));

                // Effects matching an entry of the None group by ParamName and Name are dropped;
                // the rest are grouped by runtime type so that curves models merge into one item.
                var defaultGroup = dto.GetGroupedEffects(EffectsGroupType.None);
                var elements = GetFilteredEffects()
                               .Where(x => defaultGroup.Any(y => IsEquals(x, y)) == false)
                               .ToList()
                               .GroupBy(x => x.GetType())
                               .SelectMany(CreateItems);
                items.AddRange(elements);

                return items;
            }
            // Without groups, all visible effects become items, grouped by runtime type so that
            // curves models still merge.
            return GetFilteredEffects()
                   .GroupBy(x => x.GetType())
                   .SelectMany(CreateItems)
                   .ToList();
        }

        private IEnumerable<IEffectModel> GetFilteredEffects()
        {
            return Effects.Where(CheckCondition);
        }

        public virtual List<IFilterItem> GetFilterItemsAdvanced()
        {
            var items = new List<IFilterItem>();

            // Advanced items exist only for a MainFilterDTO that has groups; otherwise the list is
            // empty. Unlike the basic layout, panels come before the tab group here.
            var dto = GetDTO() as MainFilterDTO;
            var groups = dto?.EffectsGroups?.Where(x => x.IsAdvanced && x.GroupType == EffectsGroupType.Panel);
            if (groups != null)
            {
                var effectsGroups = dto.EffectsGroups.Where(x => x.IsAdvanced && x.GroupType == EffectsGroupType.Tab);
                items.AddRange(GetFilterItems(groups));
                items.AddIfNotNull(GetTabItems(effectsGroups));
            }
            return items;
        }

        protected List<IFilterItem> GetFilterItems(EffectsGroup effectsGroup)
        {
            // Items follow the order of the group's DTO entries, and each entry pulls in the
            // visible models with the same ParamName and Name.
            return effectsGroup.Effects
                               .SelectMany(CreateModels)
                               .GroupBy(x => x.GetType())
                               .SelectMany(CreateItems)
                               .ToList();
        }

        protected List<IFilterItem> GetFilterItems(IEnumerable<EffectsGroup> effectsGroups)
        {
            var items = new List<IFilterItem>();
            // Iterates by hand to know whether another group follows. A separator is added after a
            // group only when that group produced items and a next group exists. The loop stops
            // once Current is null. Example: groups A (2 items), B (0 items), C give header A, 2
            // items, separator, header B, header C, then C's items.
            using (var enumerator = effectsGroups.GetEnumerator())
            {
                enumerator.MoveNext();
                while (enumerator.Current != null)
                {
                    items.AddIfNotNull(CreateHeader(enumerator.Current.GroupName));
                    var groupItems = GetFilterItems(enumerator.Current);
                    items.AddRangeIfNotNull(groupItems);
                    if (enumerator.MoveNext() && groupItems.HasItems())
                    {
                        items.Add(_separator);
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Override point for subclasses that need a different tab group view model.
        /// </summary>
        protected virtual TabGroupViewModel GetTabGroupViewModel(List<TabViewModel> tabViewModels)
        {
            return new TabGroupViewModel(tabViewModels);
        }

        private TabGroupViewModel GetTabItems(IEnumerable<EffectsGroup> tabGroup)
        {
            // Builds one tab per tab group, each holding the items of its own effects; returns
            // null instead of an empty group when there are none.
            var tabs = tabGroup.Where(x => x.GroupType == EffectsGroupType.Tab)
                               .Select(tab => new TabViewModel(tab.GroupName, tab.Color, GetFilterItems(tab)))
                               .ToList();
            return tabs.HasItems() ? GetTabGroupViewModel(tabs) : null;
        }

        private IEnumerable<IFilterItem> CreateItems(IGrouping<Type, IEffectModel> group)
        {
            // All curves models of the filter go into a single CurvesViewModel; other types
            // produce one item per effect that passes CheckCondition.
            if (group.Key == typeof(CurvesDataModel))
            {
                var effectModels = group.OfType<CurvesDataModel>();
                return new CurvesViewModel(_renderManager, effectModels).ToSingleItemList();
            }
            return group.Where(CheckCondition).Select(CreateItem);
        }

        protected IFilterItem CreateItem(IEffectModel effect)
        {
            switch (effect)
            {
                case ComboBoxModel comboBox:
                    // The combo box options come from the filter's expanded data under the same
                    // ParamName; the list is null if that data is not a List<string>.
                    var list = GetExpandedFilterData(comboBox.ParamName) as List<string>;
                    return new ComboboxViewModel(comboBox, list);
                case CheckBoxModel checkBox:
                    return new CheckboxViewModel(checkBox);
                case ToggleButtonModel button:
                    return new ToggleButtonViewModel(button);
                case ISliderEffectModel slider:
                    return CreateSliderViewModel(slider);
                // Effects of any other type yield a null item.
                default:
                    return null;
            }
        }

        protected virtual SliderViewModel CreateSliderViewModel(ISliderEffectModel slider)
        {
            return new SliderViewModel(slider);
        }

        protected bool IsCurrentLayerRaw()
        {
            // False when there is no document or no current layer.
            return _document?.CurrentLayer?.IsRaw ?? false;
        }

        protected T GetEffect<T>(string paramName) where T : EffectModel
        {
            return Effects.OfType<T>().FirstOrDefault(x => x.ParamName == paramName);
        }

        protected override EffectModel GetEffect(string paramName)
        {
            // Returns null both when nothing matches and when the match is not an EffectModel.
            return Effects.FirstOrDefault(x => x.ParamName == paramName) as EffectModel;
        }

        protected override EffectModel GetEffect(string paramName, string effectName)
        {
            return Effects.FirstOrDefault(x => x.ParamName == paramName && x.EffectName == effectName) as EffectModel;
        }

        protected override OptionalDataModel<T> GetOptionalData<T>(string paramName)
        {
            return Effects.OfType<OptionalDataModel<T>>().FirstOrDefault(x => x.ParamName == paramName);
        }

        private IEnumerable<IEffectModel> CreateModels(IEffectDTO effectDTO)
        {
            return GetFilteredEffects().Where(model => IsEquals(model, effectDTO));
        }

        private static bool IsEquals(IEffectModel model, IEffectDTO effectDTO)
        {
            return model.ParamName == effectDTO.ParamName && model.Name == effectDTO.Name;
        }

        private static GroupHeaderViewModel CreateHeader(string currentGroupName)
        {
            // A null group name yields no header, which AddIfNotNull then skips.
            return currentGroupName == null ? null : new GroupHeaderViewModel(currentGroupName);
        }

        public void AdvancedSettingsOpened()
        {
            // Notifies the document's filters service, keyed by the filter's original name and the
            // document Guid; does nothing without a document.
            _document?.FiltersService.AdvancedSettingsOpen(_filterDTO.NameOriginal, _document.Guid);
        }
    }
}
