/*
 * Builds the settings view for one filter. It picks a model class by filter type, wraps it in a
 * FilterViewModel and asks the view factory for a view, but gives no view when the view model has
 * no items. Views go through a FiltersViewCache keyed by filter type, by whether the active layout
 * is an image layer, and by whether it is raw. A later layer of the same kind can therefore get an
 * existing view instance. Reset marks the cached views as free to hand out once more; until it is
 * called, a repeated key builds a fresh view.
 */
using System;
using Common.Filters.Interfaces;
using Common.Filters.Interfaces.Effects;
using Common.Infrastructure.Enums;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar4.Filters.Interfaces;
using Luminar4.Filters.Models.Filters;
using Luminar4.Filters.Models.Filters.Sky;
using Luminar4.Filters.ViewModels;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using FilterModel = Luminar4.Filters.Models.Filters.FilterModel;

namespace Luminar4.Filters.Factories
{
    public class FiltersFactory : IFiltersFactory
    {
        private readonly IEffectsFactory _effectsFactory;
        private readonly IFilterViewFactory _filterViewFactory;
        private readonly IDispatcher _dispatcher;
        private readonly IPathsProvider _pathsProvider;
        /// <summary>
        /// One cache per factory, shared by every GetView call. Reset only clears its record of
        /// which keys were handed out and never drops stored views.
        /// </summary>
        private readonly FiltersViewCache _viewsCache = new FiltersViewCache();

        public FiltersFactory(IEffectsFactory effectsFactory,
            IFilterViewFactory filterViewFactory,
            IDispatcher dispatcher,
            IPathsProvider pathsProvider)
        {
            _effectsFactory = effectsFactory;
            _filterViewFactory = filterViewFactory;
            _dispatcher = dispatcher;
            _pathsProvider = pathsProvider;
        }

        /// <summary>
        /// The layout only decides the cache key and is not passed to the model. The model and view
        /// are built from the other arguments, and only when the cache runs the delegate. The
        /// result can be null when the filter has nothing to show.
        /// </summary>
        public IFilterView GetView(FiltersGroupModel parent, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, ILayout activeLayout, Action<ILayout> layoutChanged)
        {
            var key = GetKey(filter.FilterType, activeLayout);
            return _viewsCache.GetOrAdd(key, () => CreateFilterView(parent, filter, document, renderManager, layoutChanged));
        }
        
        /// <summary>
        /// Example: a Vignette filter on a raw image layer gives "Vignette|Img|Raw". A layout that
        /// is not an ILayer, or a layer of another type, gets "Adj". A null or non-layer layout
        /// always counts as NonRaw.
        /// </summary>
        private static string GetKey(FilterType filterType, ILayout layout)
        {
            var layer = layout as ILayer;
            var key = layer != null && layer.LayerType == LayerTypeEnum.Image ? "Img" : "Adj";
            var isRaw = layer?.IsRaw ?? false;
            var isRawKey = isRaw ? "Raw" : "NonRaw";
            return $"{filterType}|{key}|{isRawKey}";
        }

        /// <summary>
        /// Returns null when the view model reports no items, so a filter with no controls gets no
        /// view, and the cache does not store that null.
        /// </summary>
        private IFilterView CreateFilterView(FiltersGroupModel parent, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, Action<ILayout> layoutChanged)
        {
            var viewModel = new FilterViewModel(CreateFilterModel(parent, filter, document, renderManager, layoutChanged));
            if (!viewModel.HasItems())
            {
                return null;
            }
            return _filterViewFactory.GetFilterView(filter.FilterType, viewModel);
        }

        /// <summary>
        /// Colour types are checked first and all share ColorFilterModel. The other types map one
        /// to one, except the two texture overlay kinds, which share a model. Any unlisted type
        /// falls back to the plain FilterModel. Only some models receive the dispatcher, the paths
        /// provider or the layout callback.
        /// </summary>
        private FilterModel CreateFilterModel(FiltersGroupModel parent, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, Action<ILayout> layoutChanged)
        {
            if (IsColorFilter(filter.FilterType))
            {
                return new ColorFilterModel(parent, filter, document, renderManager, _effectsFactory);
            }

            switch (filter.FilterType)
            {
                case FilterType.AGradient:
                    return new AdjustableGradientFilterModel(parent, filter, document, renderManager, _effectsFactory);
                case FilterType.LensGeometry:
                    return new LensGeometryFilterModel(parent, filter, document, renderManager, _effectsFactory);
                case FilterType.SplitToning:
                    return new SplitToningFilterModel(parent, filter, document, renderManager, _effectsFactory);
                case FilterType.TextureOverlay:
                case FilterType.TextureOverlayLocal:
                    return new TextureOverlayFilterModel(parent, filter, document, renderManager, _effectsFactory);
                case FilterType.AugmentedSky:
                    return new AugmentedSkyFilterModel(parent, filter, document, renderManager, _effectsFactory, _dispatcher, _pathsProvider);
                case FilterType.SkyReplacement:
                    return new SkyReplacementFilterModel(parent, filter, document, renderManager, _effectsFactory, _dispatcher, _pathsProvider);
                case FilterType.Vignette:
                    return new VignetteFilterModel(parent, filter, document, renderManager, _effectsFactory, layoutChanged);
                case FilterType.LutMapping:
                    return new LutMappingFilterModel(parent, filter, document, renderManager, _effectsFactory, _pathsProvider);
                case FilterType.DodgeBurn:
                    return new DodgeBurnFilterModel(parent, filter, document, renderManager, _effectsFactory);
                case FilterType.SunRays:
                    return new SunRaysFilterModel(parent, filter, document, renderManager, _effectsFactory);
                case FilterType.BiColorTonning:
                    return new BiColorToningFilterModel(parent, filter, document, renderManager, _effectsFactory, layoutChanged);
                case FilterType.CameraLensCalibration:
                    return new RemoveColorCastModel(parent, filter, document, renderManager, _effectsFactory);
                case FilterType.LocalDev:
                    return new DevelopFilterModel(parent, filter, document, renderManager, _effectsFactory, _dispatcher);
                case FilterType.BlackAndWhite:
                    return new BWConversionFilterModel(parent, filter, document, renderManager, _effectsFactory);
                case FilterType.PortraitEnhancerPlus:
                    return new PortraitEnhancerFilterModel(parent, filter, document, renderManager, _effectsFactory, _dispatcher);
                case FilterType.SkinEnhancer:
                    return new SkinEnhancerFilterModel(parent, filter, document, renderManager, _effectsFactory, _dispatcher);
                case FilterType.SkinSoftener:
                    return new SkinSoftenerFilterModel(parent, filter, document, renderManager, _effectsFactory);
                case FilterType.PeopleSlimFilter:
                    return new SlimPeopleFilterModel(parent, filter, document, renderManager, _effectsFactory);
                default:
                    return new FilterModel(parent, filter, document, renderManager, _effectsFactory);
            }
        }

        /// <summary>
        /// Clears only the used-key marks, so the next GetView for each key returns its stored view
        /// instead of building a new one.
        /// </summary>
        public void Reset()
        {
            _viewsCache.Reset();
        }

        /// <summary>
        /// These three types go to ColorFilterModel before the main switch is reached.
        /// </summary>
        private static bool IsColorFilter(FilterType filterType)
        {
            switch (filterType)
            {
                case FilterType.Color3DLut:
                case FilterType.ColorBW:
                case FilterType.ColorBasic:
                    return true;
                default:
                    return false;
            }
        }
    }
}
