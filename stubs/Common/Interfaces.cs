/*
 * Stand-in for the host's interfaces that this module calls: the document and its layers, the
 * filter and effect DTOs and models, the factories the host asks for, the renderer's histogram and
 * the application environment, with the members that the module, the other stand-ins or the
 * example use.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Common.Core.Enums;
using Common.Core.Images.Base;
using Common.Core.Interfaces.Filters;
using Common.Filters.DataModels;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.History;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Anything that can carry a mask: layers and filters.
    /// </summary>
    public interface ILayout
    {
        object Mask { get; }
    }

    public interface ILayer : ILayout
    {
        Guid ID { get; }
        LayerTypeEnum LayerType { get; }
        bool IsRaw { get; }
        IImageSource ImageSource { get; }
    }

    public interface IImageSource
    {
        bool IsRaw { get; }
        ExifData GetExifData();
    }

    public class ExifData
    {
        public string CameraName { get; set; }
        public string CameraModel { get; set; }
    }

    public interface IImageDocument
    {
        Guid Guid { get; }
        ILayer CurrentLayer { get; }
        IEnumerable<ILayer> Layers { get; }
        ILayersManager LayersManager { get; }
        IFiltersService FiltersService { get; }
        CancellationToken CancellationToken { get; }
    }

    public interface ILayersManager
    {
        void BeginUpdate(IImageDocument document);
        void EndUpdate(IImageDocument document);
        ILayer GetLastImageLayerBeforeCurrent(IImageDocument document);
        Task<bool> GetLayerHasSkyAsync(IImageDocument document, Guid layerId);
        Task<bool> GetLayerHasSkinAsync(IImageDocument document, Guid layerId);
        Task<bool> GetLayerHasPortraitAsync(IImageDocument document, Guid layerId);
    }

    public interface IFiltersService
    {
        /// <summary>
        /// Raised with the effects whose values the service has just changed.
        /// </summary>
        event Action<IEnumerable<IEffectDTO>> EffectsUpdated;

        void AddFilter(IImageDocument document, IFilterDTO filter);
        void RemoveFilter(IImageDocument document, IFilterDTO filter);
        void UpdateEffect(IImageDocument document, IFilterDTO filter, IEffectDTO effect, IHistoryNameBuilder historyNameBuilder);
        void PreviewEffect(IImageDocument document, IFilterDTO filter, IEffectDTO effect);
        void UpdateEffects(IImageDocument document, string groupName, string stepName, List<(IEffectDTO effect, double value)> effects);
        void AdvancedSettingsOpen(string filterName, Guid documentGuid);
    }

    public interface IRenderManager
    {
        event Action<IHistogramGenerator> HistogramChanged;
        IHistogramGenerator GetHistogramGenerator();
    }
}

namespace Common.Core.Images.Base
{
    public interface IHistogramGenerator
    {
        IImageControl CreateCurvesHistogram(HistogramEnum histogramType);
    }

    public interface IImageControl
    {
        ImageSource Source { get; }
    }
}

namespace Common.Core.Interfaces.Filters
{
    public interface IEffectDTO
    {
        EffectType EffectType { get; }
        string EffectName { get; }
        string ParamName { get; }
        string Name { get; }
        bool IsHidden { get; }
        double Value { get; set; }
        double DefaultValue { get; }
        double Min { get; }
        double Max { get; }
        object OptionalData { get; set; }
        string OptionalDataInfo { get; set; }
        bool IsEffectChanged();
    }

    public interface IFilterDTO : Common.Core.Interfaces.ILayout
    {
        FilterType FilterType { get; }
        string Name { get; }
        string NameOriginal { get; }
        bool IsEnabled { get; set; }
        double Opacity { get; set; }
        string BlendMode { get; set; }
        List<IEffectDTO> Effects { get; }
        List<EffectsGroup> EffectsGroups { get; }
        List<IFilterDTO> SubFilters { get; }
        Dictionary<string, object> ExpandedData { get; }
        IEnumerable<IEffectDTO> GetGroupedEffects(EffectsGroupType exceptGroupType);
    }
}

namespace Common.Filters.Interfaces
{
    public interface IFilterModel
    {
        void UpdateEffect(IEffectDTO effect);
        void PreviewEffect(IEffectDTO effect);
    }

    public interface IEffectModel
    {
        event Action ValueChanged;
        event Action<bool> IsEnabledChanged;
        string ParamName { get; }
        string Name { get; }
        string EffectName { get; }
        bool IsHidden { get; }
        bool IsEnabled { get; }
        double Value { get; }
        double DefaultValue { get; }
        void UpdateValue(double value, bool isNeedUpdate);
        void Reset();
        void UpdateModel(IEffectDTO effect, Common.Core.Interfaces.IImageDocument document);
    }

    public interface ISliderEffectModel : IEffectModel
    {
        double Min { get; }
        double Max { get; }
        string ValueFormatString { get; }
    }

    public interface IEffectsFactory
    {
        IEffectModel CreateEffect(IEffectDTO effect, Common.Core.Interfaces.IImageDocument document, IFilterModel parent);
    }
}

namespace Common.Filters.Interfaces.Effects
{
    public interface IFiltersFactory
    {
        IFilterView GetView(FiltersGroupModel parent, IFilterDTO filter, Common.Core.Interfaces.IImageDocument document, Common.Core.Interfaces.IRenderManager renderManager, Common.Core.Interfaces.ILayout activeLayout, Action<Common.Core.Interfaces.ILayout> layoutChanged);
        void Reset();
    }
}

namespace Common.Infrastructure.ApplicationEnvironment
{
    public interface IDispatcher
    {
        Task InvokeAsync(Action action);
    }

    public interface IPathsProvider
    {
        /// <summary>
        /// Content that ships with the application (built-in skies, LUTs).
        /// </summary>
        string ResourcesFolder { get; }

        /// <summary>
        /// The user's own content (custom skies and sky objects).
        /// </summary>
        string UserContentFolder { get; }
    }
}

namespace Common.Infrastructure.Interfaces.History
{
    public interface IHistoryNameBuilder
    {
        string GetStepName();
    }
}

namespace Common.Core.Storages.Files
{
    public interface IResourcesProvider
    {
        IReadOnlyCollection<Common.Core.DataModels.ResourceInfo> GetResources();
        IReadOnlyCollection<Common.Core.DataModels.ResourceInfo> GetCustomResources();
        string GetCustomResourcesDirectoryPath();
        IEnumerable<string> GetSupportedTextureExtensions();
    }
}

namespace Luminar.Filters.Interfaces
{
    /// <summary>
    /// One entry of a filter's settings panel.
    /// </summary>
    public interface IFilterItem
    {
    }

    public interface IFilterView
    {
        FilterType FilterType { get; }
    }
}
