/*
 * Stand-in for the host's filter model base: it builds its effects from the DTO through the
 * effects factory and keeps the document and the DTO. Effect updates go to the document's filters
 * service with a history step name; effects that the service changes are read back; reset, delete
 * and the enabled state work on the DTO. When its document's current layer changes, it checks
 * again whether the filter applies, as the host's layer panel makes every filter do. Also the
 * host's OpacityModel: a filter's overall amount as a slider effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Interfaces.History;
using Common.Infrastructure.Logics;
using Luminar.Filters.Models.Effects;
using Prism.Events;

namespace Luminar.Filters.Models
{
    /// <summary>
    /// A group of filters in the host's panel (a layer's filter list).
    /// </summary>
    public class FiltersGroupModel
    {
    }

    public abstract class FilterModel : IFilterModel
    {
        protected IImageDocument _document;
        protected IFilterDTO _filterDTO;

        protected FilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IEffectsFactory effectsFactory)
        {
            _filterDTO = filter;
            Effects = filter.Effects.Select(x => effectsFactory.CreateEffect(x, document, this)).ToList();
            _document = document;
            Subscribe(document);
            EventContainer.EventInstance.EventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// Raised after an effect of this filter is updated or the DTO is replaced.
        /// </summary>
        public event Action FilterUpdated;

        public List<IEffectModel> Effects { get; }
        public string Name => _filterDTO.Name;

        public virtual bool CanEnableFilter => GetFilterApplicable();

        public IFilterDTO GetDTO()
        {
            return _filterDTO;
        }

        public ILayer GetCurrentLayer()
        {
            return _document?.CurrentLayer;
        }

        public virtual void SetDocument(IImageDocument document)
        {
            Unsubscribe(_document);
            _document = document;
            Subscribe(document);
        }

        /// <summary>
        /// The host calls this when the document or its current layer changes.
        /// </summary>
        public virtual void CheckFilterEnable(IImageDocument document)
        {
            SetDocument(document);
        }

        public virtual void SetDTO(IFilterDTO filter)
        {
            _filterDTO = filter;
            foreach (var effect in Effects)
            {
                effect.UpdateModel(filter.Effects.FirstOrDefault(x => x.ParamName == effect.ParamName), _document);
            }
            FilterUpdated?.Invoke();
        }

        public virtual void UpdateEffect(IEffectDTO effect)
        {
            _document?.FiltersService.UpdateEffect(_document, _filterDTO, effect, GetIHistoryStepBuilder(effect));
            FilterUpdated?.Invoke();
        }

        public void PreviewEffect(IEffectDTO effect)
        {
            _document?.FiltersService.PreviewEffect(_document, _filterDTO, effect);
        }

        public virtual void Reset()
        {
            ResetEffects();
        }

        public virtual void Delete()
        {
            ResetEffects();
            _document?.FiltersService.RemoveFilter(_document, _filterDTO);
        }

        public void AddToDocumentIfNeed()
        {
            _document?.FiltersService.AddFilter(_document, _filterDTO);
        }

        public virtual void PrepareModelForEditMask()
        {
            AddToDocumentIfNeed();
        }

        /// <summary>
        /// The filter whose mask a brush paints.
        /// </summary>
        public virtual IFilterDTO GetBrushFilter()
        {
            return _filterDTO;
        }

        protected virtual bool IsFilterChanged()
        {
            return Effects.Any(x => x.Value != x.DefaultValue);
        }

        protected virtual bool GetFilterApplicable()
        {
            return true;
        }

        protected virtual void UpdateEnabled(bool isEnable)
        {
            _filterDTO.IsEnabled = isEnable;
            FilterUpdated?.Invoke();
        }

        protected virtual IHistoryNameBuilder GetIHistoryStepBuilder(IEffectDTO effect)
        {
            return new EffectHistoryNameBuilder(Name, effect.Name);
        }

        protected object GetExpandedFilterData(string key)
        {
            return _filterDTO.ExpandedData.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// The effects of the filter and of its sub-filters.
        /// </summary>
        protected IEnumerable<IEffectDTO> GetFullListEffects()
        {
            return GetEffects(_filterDTO);
        }

        protected virtual EffectModel GetEffect(string paramName)
        {
            return Effects.OfType<EffectModel>().FirstOrDefault(x => x.ParamName == paramName);
        }

        protected virtual EffectModel GetEffect(string paramName, string effectName)
        {
            return Effects.OfType<EffectModel>().FirstOrDefault(x => x.ParamName == paramName && x.EffectName == effectName);
        }

        protected virtual OptionalDataModel<T> GetOptionalData<T>(string paramName)
        {
            return Effects.OfType<OptionalDataModel<T>>().FirstOrDefault(x => x.ParamName == paramName);
        }

        private static IEnumerable<IEffectDTO> GetEffects(IFilterDTO filter)
        {
            return filter.Effects.Concat(filter.SubFilters.SelectMany(GetEffects));
        }

        private void ResetEffects()
        {
            foreach (var effect in Effects)
            {
                effect.Reset();
            }
            FilterUpdated?.Invoke();
        }

        private void Subscribe(IImageDocument document)
        {
            if (document?.FiltersService != null)
            {
                document.FiltersService.EffectsUpdated += OnEffectsUpdated;
            }
        }

        private void Unsubscribe(IImageDocument document)
        {
            if (document?.FiltersService != null)
            {
                document.FiltersService.EffectsUpdated -= OnEffectsUpdated;
            }
        }

        /// <summary>
        /// A new current layer of this filter's document may change whether the filter applies.
        /// </summary>
        private void OnCurrentLayerChanged(ILayer layer)
        {
            if (_document != null && _document.CurrentLayer == layer)
            {
                CheckFilterEnable(_document);
            }
        }

        private void OnEffectsUpdated(IEnumerable<IEffectDTO> effects)
        {
            var updated = effects.ToList();
            foreach (var effect in Effects.OfType<EffectModel>().Where(x => updated.Contains(x.DTO)))
            {
                effect.UpdateModel(null, _document);
            }
        }

        private class EffectHistoryNameBuilder : IHistoryNameBuilder
        {
            private readonly string _filterName;
            private readonly string _effectName;

            public EffectHistoryNameBuilder(string filterName, string effectName)
            {
                _filterName = filterName;
                _effectName = effectName;
            }

            public string GetStepName()
            {
                return $"{_filterName}: {_effectName}";
            }
        }
    }

    /// <summary>
    /// The filter's overall amount, kept in the filter DTO's opacity, as a slider effect.
    /// </summary>
    public class OpacityModel : SliderModel
    {
        private readonly FilterModel _filter;

        public OpacityModel(FilterModel filter, string name)
            : base(filter, new Common.Core.DTO.EffectDTO { ParamName = "Opacity", Name = name, Min = 0, Max = 100, DefaultValue = 100, Value = filter.GetDTO().Opacity })
        {
            _filter = filter;
        }

        public override void UpdateValue(double value, bool isNeedUpdate)
        {
            _filter.GetDTO().Opacity = value;
            base.UpdateValue(value, isNeedUpdate);
        }

        /// <summary>
        /// Reads the opacity from the filter again.
        /// </summary>
        public override void UpdateModel(IEffectDTO effect, IImageDocument document)
        {
            DTO.Value = _filter.GetDTO().Opacity;
            base.UpdateModel(effect, document);
        }
    }
}
