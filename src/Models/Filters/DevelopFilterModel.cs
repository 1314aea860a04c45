/*
 * Manages named presets of effect values and, for raw layers, a profile loader item for the filter
 * panel. UpdatePresets runs from the constructor. It loads the preset table from the filter's
 * expanded data, captures Temperature and Tint as the preset effects, subscribes to their changes
 * and computes CurrentPresetName. Each later change to those effects recomputes the name and
 * raises CurrentPresetNameChanged when it differs. ApplyPreset gathers the values that differ from
 * the current ones and sends them in one UpdateEffects call. GetFilterItems and SetDocument both
 * refresh the profile loader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.ViewModels;

namespace Luminar4.Filters.Models.Filters
{
    public class DevelopFilterModel : FilterModel
    {
        private readonly IDispatcher _dispatcher;

        /// <summary>
        /// The effects whose default values form the "As Shot" preset and whose changes trigger a
        /// recount of the preset name; set by UpdatePresets.
        /// </summary>
        private List<EffectModel> _presetEffects;

        public event Action CurrentPresetNameChanged;

        #region Загрузка пресета

        /// <summary>
        /// Maps a preset id to param names and values; a null value makes that param count for
        /// nothing, both when applying and when matching.
        /// </summary>
        public Dictionary<string, Dictionary<string, double?>> Presets { get; protected set; }

        public string CurrentPresetName { get; private set; }

        public EffectModel Temperature
        {
            get { return GetEffect("Temperature"); }
        }

        public EffectModel Tint
        {
            get { return GetEffect("Tint"); }
        }

        #endregion
        #region основные поля

        public override bool IsMenuVisible
        {
            get { return false; }
        }

        public override bool IsMaskingEnabled
        {
            // Masking is offered only on the background layer; a missing document or layer gives
            // false.
            get { return _document?.CurrentLayer?.LayerType == LayerTypeEnum.BackgroundLayer; }
        }

        private string DefaultValuesPresetName
        {
            // This preset's values are never read from Presets; they are built from the preset
            // effects' defaults.
            get { return "As Shot"; }
        }

        private string PresetEffectsGroupName
        {
            get { return "White Balance".Translate(); }
        }
        #endregion

        private ProfileLoaderViewModel _dcpViewModel;

        public DevelopFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
            IRenderManager renderManager, IEffectsFactory effectsFactory, IDispatcher dispatcher)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
            _dispatcher = dispatcher;
            // Runs here so that Presets and _presetEffects are set before ApplyPreset or any value
            // change reads them.
            UpdatePresets();
        }

        public override List<IFilterItem> GetFilterItems()
        {
            var filterItems = base.GetFilterItems();
            // The color picker always comes first, and the profile loader goes at index 1 only
            // when one exists.
            filterItems.Insert(0, new ColorPickerViewModel(this));

            // Refreshed before insertion so the loader reflects the current layer's camera data.
            ReinitDcpViewModel();

            if (_dcpViewModel != null)
                filterItems.Insert(1, _dcpViewModel);

            return filterItems;
        }

        public override void SetDocument(IImageDocument document)
        {
            base.SetDocument(document);
            ReinitDcpViewModel();
        }

        #region Загрузка пресета

        public Dictionary<string, Dictionary<string, double?>> GetPresets()
        {
            // The "as" cast yields null when the data is missing or of another type, and an empty
            // table is used instead.
            return GetExpandedFilterData("Presets") as Dictionary<string, Dictionary<string, double?>> ??
                   new Dictionary<string, Dictionary<string, double?>>();
        }

        internal void ApplyPreset(string presetId, string presetName)
        {
            try
            {
                // Even "As Shot" must have a key in Presets to get past this check.
                if (_document == null || presetId == null || !Presets.ContainsKey(presetId)) return;

                // Default values are read from the effects at call time, not stored with the
                // preset.
                var paramsList = presetId == DefaultValuesPresetName ? GetDefaultValuesPreset() : Presets[presetId];
                var effects = new List<(IEffectDTO effect, double value)>();

                foreach (var pv in paramsList.Where(ec => ec.Value.HasValue))
                {
                    var effect = GetEffectDTO(pv.Key);

                    // Params with no matching effect are skipped without error.
                    if (effect == null) continue;

                    if (pv.Value.HasValue)
                        if (!effect.Value.IsCloseTo(pv.Value.Value))
                            effects.Add((effect, pv.Value.Value));
                }

                // All changes go through one call tagged with the group and preset names; the list
                // may be empty.
                _document.FiltersService.UpdateEffects(_document, PresetEffectsGroupName,
                    presetName, effects);
            }
            catch (OperationCanceledException)
            {
                // это нормальное поведение, просто пропускаем
            }
        }

        protected List<EffectModel> GetPresetEffects()
        {
            return
                new List<EffectModel>()
                {
                    Temperature,
                    Tint
                };
        }

        protected Dictionary<string, double?> GetDefaultValuesPreset()
        {
            var preset = new Dictionary<string, double?>();

            foreach (var effectModel in _presetEffects)
            {
                preset.Add(effectModel.ParamName, effectModel.DefaultValue);
            }

            return preset;
        }

        private bool IsDefaultValuesPreset()
        {
            // True when every preset effect is close to its default; an empty list also gives
            // true.
            return _presetEffects.All(effect => effect.Value.IsCloseTo(effect.DefaultValue));
        }

        protected IEffectDTO GetEffectDTO(string paramName)
        {
            // Case-insensitive lookup over the full effect list; the first match wins, and null
            // means none.
            return GetFullListEffects().FirstOrDefault(e => e.ParamName.EqualsIgnoreCase(paramName));
        }

        internal void UpdatePresets()
        {
            Presets = GetPresets();
            // Must be set before UpdateCurrentPresetName, whose "As Shot" check reads this list.
            _presetEffects = GetPresetEffects();
            SubscribePresetEffectsChanged();
            UpdateCurrentPresetName();
        }

        #endregion

        private void SubscribePresetEffectsChanged()
        {
            foreach (var effect in _presetEffects)
            {
                // Links each later Temperature or Tint change to a recount of the preset name.
                effect.ValueChanged += EffectOnValueChanged;
            }
        }

        private void ReinitDcpViewModel()
        {
            // On non-raw layers nothing happens and any existing loader is left as it is.
            if (IsCurrentLayerRaw())
            {
                var metadata = _document?.CurrentLayer?.ImageSource?.GetExifData();

                if (_dcpViewModel == null)
                {
                    // The loader is created only when the filter has "Texture" data; otherwise it
                    // stays null and is tried again on the next call.
                    var texture = GetOptionalData<string>("Texture");
                    if (texture != null)
                        _dcpViewModel = new ProfileLoaderViewModel(
                            texture,
                            metadata?.CameraName,
                            metadata?.CameraModel);
                }
                else
                    _dcpViewModel.Reinit(
                        metadata?.CameraName,
                        metadata?.CameraModel);
            }
        }

        private bool IsCurrentLayerRaw()
        {
            // Comparing with true turns any null in the chain into false.
            return _document?.CurrentLayer?.ImageSource?.IsRaw == true;
        }

        private void EffectOnValueChanged()
        {
            UpdateCurrentPresetName();
        }

        private void UpdateCurrentPresetName()
        {
            var prevPresetName = CurrentPresetName;
            // "Custom" stands when no preset matches.
            CurrentPresetName = "Custom".Translate();

            foreach (var preset in Presets)
            {
                // "As Shot" matches by comparing to defaults, not to stored values; presets are
                // tried in dictionary order and the first match ends the loop.
                if (preset.Key == DefaultValuesPresetName && IsDefaultValuesPreset())
                {
                    CurrentPresetName = DefaultValuesPresetName.Translate();
                    break;
                }

                if (preset.Value == null) continue;

                // Presets with no non-null values are skipped, so an empty preset never matches.
                var paramsList = preset.Value.Where(ec => ec.Value.HasValue).ToList();

                if (paramsList.Count == 0) continue;

                bool presetLoaded = true;

                foreach (var keyValuePair in paramsList)
                {
                    var effect = GetEffect(keyValuePair.Key);

                    if (effect == null)
                    {
                        // A param the model has no effect for disqualifies the whole preset.
                        presetLoaded = false;
                        break;
                    }

                    // For example, a preset {Temperature: 10, Tint: null} matches whenever
                    // Temperature is close to 10, whatever Tint is.
                    presetLoaded = presetLoaded && effect.Value.IsCloseTo(keyValuePair.Value.Value);

                    if (!presetLoaded) break;
                }

                if (presetLoaded)
                {
                    CurrentPresetName = preset.Key.Translate();
                    break;
                }
            }

            // The event fires only when the translated name actually changes.
            if (prevPresetName != CurrentPresetName)
                RaiseCurrentPresetNameChanged();
        }

        private void RaiseCurrentPresetNameChanged()
        {
            CurrentPresetNameChanged?.Invoke();
        }
    }
}
