/*
 * Builds filter views for a document and caches one view per filter type until Reset clears the
 * cache. Filter types are split into two paths: tool types take their view model from the
 * view-model locator, and every other type goes through CreateView. CreateView chooses a filter
 * model by type, attaches an items factory supplied by the subclass, wraps the model in a view
 * model and asks the view factory for the view. The brush, radial and linear settings view models
 * are single instances passed to every filter view model this factory builds.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Helpers.Interfaces;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Shell;
using Common.LinearGradient.ViewModels;
using Common.RadialGradient.ViewModels;
using Common.UI.ViewModels.BrushSettings;
using Common.Brush.ViewModels;
using Luminar.Core.Documents;
using Luminar.DAM.Infrastructure.ViewModels.Locators;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Filters;
using Luminar.Filters.ViewModels;
using Luminar.Filters.ViewModels.Filters;
using Luminar4.Filters.Models.Filters;
using Luminar4.Filters.Models.Filters.Sky;

namespace Luminar4.Filters.Factories
{
    public abstract class FiltersFactoryBase : IFiltersFactory
    {
        #region Private fields

        /// <summary>
        /// Services injected once and handed to the filter models and view models this factory
        /// builds; which model receives which service depends on the filter type.
        /// </summary>
        private readonly IEffectsFactory _effectsFactory;
        private readonly IFilterViewFactory _filterViewFactory;
        private readonly IDispatcher _dispatcher;
        private readonly IPathsProvider _pathsProvider;
        private readonly PaintBrushSettingsViewModel _brushSettingsViewModel;
        private readonly RadialSettingsViewModel _radialSettingsViewModel;
        private readonly IDialogCreator _dialogCreator;
        private readonly INavigationManager _navigationManager;
        private readonly ICollapser _collapser;
        private readonly IOnlineUrls _onlineUrls;
        private readonly IFiltersDTOFactory _filtersDTOFactory;
        private readonly IViewModelsLocator _viewModelsLocator;
        private readonly LinearGradientSettingsViewModel _linearSettingsViewModel;
        private readonly IPreviewLoader _previewLoader;
        private readonly IPathValidator _pathValidator;
        /// <summary>
        /// Each factory instance owns its own cache, so views are shared only among calls made
        /// through the same factory.
        /// </summary>
        private readonly FiltersViewCache _viewsCache = new FiltersViewCache();

        #endregion Private fields
        
        protected FiltersFactoryBase(IEffectsFactory effectsFactory, 
            IFilterViewFactory filterViewFactory,
            IDispatcher dispatcher, 
            IPathsProvider pathsProvider,
            PaintBrushSettingsViewModel brushSettingsViewModel,
            RadialSettingsViewModel radialSettingsViewModel,
            IDialogCreator dialogCreator,
            INavigationManager navigationManager,
            ICollapser collapser,
            IOnlineUrls onlineUrls,
            IFiltersDTOFactory filtersDTOFactory,
            IViewModelsLocator viewModelsLocator,
            LinearGradientSettingsViewModel linearSettingsViewModel,
            IPreviewLoader previewLoader,
            IPathValidator pathValidator)
        {
            _effectsFactory = effectsFactory;
            _filterViewFactory = filterViewFactory;
            _dispatcher = dispatcher;
            _pathsProvider = pathsProvider;
            _brushSettingsViewModel = brushSettingsViewModel;
            _radialSettingsViewModel = radialSettingsViewModel;
            _dialogCreator = dialogCreator;
            _navigationManager = navigationManager;
            _collapser = collapser;
            _onlineUrls = onlineUrls;
            _filtersDTOFactory = filtersDTOFactory;
            _viewModelsLocator = viewModelsLocator;
            _linearSettingsViewModel = linearSettingsViewModel;
            _previewLoader = previewLoader;
            _pathValidator = pathValidator;
        }

        /// <summary>
        /// Hidden filter DTOs are skipped. Each remaining DTO goes through the virtual
        /// GetOrCreateView, so a subclass override also applies here. AddIfNotNull lets a null view
        /// drop out, and the result keeps the order of the input list.
        /// </summary>
        public IEnumerable<IFilterView> GetOrCreateViews(FiltersGroupModel filtersGroupModel, List<IFilterDTO> filters, ILuminarImageDocument document, ILayer layer)
        {
            var result = new List<IFilterView>();
            foreach (var filter in filters.Where(x => !x.IsHidden))
            {
                var view = GetOrCreateView(filtersGroupModel,filter, document);
                result.AddIfNotNull(view);
            }

            return result;
        }

        /// <summary>
        /// Always builds a new view and never consults or fills the cache; GetOrCreateView calls it
        /// only through the cache's creation delegate.
        /// </summary>
        public IFilterView CreateView(FiltersGroupModel parent, IFilterDTO filter,
            IImageDocument document)
        {
            var filterModel = CreateFilterModel(parent, filter, document);

            // The items factory is attached before CreateViewModel runs, so the view model always
            // wraps a model that already has its items factory.
            var filterItemsFactory = GetFilterItemsFactory(filterModel);
            filterModel.SetFilterItemsFactory(filterItemsFactory);
            
            var viewModel = CreateViewModel(filterModel);
            var view = _filterViewFactory.GetFilterView(viewModel);
            return view;
        }

        /// <summary>
        /// Clears the view cache, so the next request for any filter type builds a new view from
        /// the arguments it is given.
        /// </summary>
        public void Reset()
        {
            _viewsCache.Reset();
        }

        /// <summary>
        /// The cache key is the filter type alone. Parent, filter and document reach the cache only
        /// through the creation delegate, so two requests for the same type but different documents
        /// are keyed identically.
        /// </summary>
        public virtual IFilterView GetOrCreateView(FiltersGroupModel parent, IFilterDTO filter,
           IImageDocument document)
        {
            var filterType = filter.FilterType;

            var filterView = _viewsCache.GetOrAdd(
                filterType,
                () => CreateView(parent, filter, document));

            return filterView;
        }

        public IFilterView GetOrCreateView(FiltersGroupModel parent, IImageDocument document, FilterType filterType)
        {
            // These four types are tools rather than DTO-backed filters: they skip DTO, model and
            // items-factory creation and share the same type-keyed cache.
            if (filterType == FilterType.CropTool ||
                filterType == FilterType.BacklitEnhancerMask ||
                filterType == FilterType.SelectionBrushMask ||
                filterType == FilterType.SelectionLinearMask)
            {
                var filterView = _viewsCache.GetOrAdd(filterType, CreateToolView);
                return filterView;
            }

            // A DTO is made from the type alone and then goes through the virtual overload, so
            // subclass overrides apply to both public entry points.
            var filter = _filtersDTOFactory.CreateFilter(filterType);
            var view = GetOrCreateView(parent, filter, document);
            return view;
        }

        /// <summary>
        /// Has the same signature as a cache creation delegate; the filter type is the cache key,
        /// and it picks the view model from the locator.
        /// </summary>
        private IFilterView CreateToolView(FilterType filterType)
        {
            var filterViewModel = _viewModelsLocator.GetInstrumentViewModel(filterType);
            var view = _filterViewFactory.GetFilterView(filterViewModel);
            return view;
        }

        /// <summary>
        /// The filter type picks the model class and the services it receives; unlisted types fall
        /// back to the plain FilterModel. For example, LinearGradientTextureOverlay shares
        /// TextureOverlayFilterModel with TextureOverlay.
        /// </summary>
        private FilterModel CreateFilterModel(FiltersGroupModel parent, IFilterDTO filter, IImageDocument document)
        {
            switch (filter.FilterType)
            {
                case FilterType.Custom:
                    return new AdjustableGradientFilterModel(parent, filter, document, _effectsFactory);
                case FilterType.LensGeometry:
                    return new LensGeometryFilterModel(parent, filter, document, _effectsFactory);
                case FilterType.SplitToning:
                    return new SplitToningFilterModel(parent, filter, document, _effectsFactory);
                case FilterType.TextureOverlay:
                case FilterType.LinearGradientTextureOverlay:
                    return new TextureOverlayFilterModel(parent, filter, document, _effectsFactory, _dialogCreator);
                case FilterType.AugmentedSky:
                    return new AugmentedSkyFilterModel(parent, filter, document, _effectsFactory, 
                        _dispatcher, _pathsProvider, _dialogCreator, _onlineUrls, _pathValidator,_previewLoader);
                case FilterType.SkyReplacement:
                    // Same services as the AugmentedSky case, but the preview loader and the path
                    // validator come in the opposite order, matching this constructor's parameter
                    // list.
                    return new SkyReplacementFilterModel(parent, filter, document, _effectsFactory, 
                        _dispatcher, _pathsProvider, _dialogCreator,  _onlineUrls, _previewLoader, _pathValidator);
                case FilterType.Vignette:
                    return new VignetteFilterModel(parent, filter, document, _effectsFactory);
                case FilterType.LutMapping:
                    return new LutMappingFilterModel(parent, filter, document, _effectsFactory, 
                        _pathsProvider, _dialogCreator, _onlineUrls);
                case FilterType.SunRays:
                    return new SunRaysFilterModel(parent, filter, document, _effectsFactory);
                case FilterType.DevelopRaw:
                    return new DevelopFilterModel(parent, filter, document, _effectsFactory, _dialogCreator);
                case FilterType.BWConversion:
                    return new BWConversionFilterModel(parent, filter, document, _effectsFactory);
                case FilterType.PortraitEnhancer:
                    return new PortraitEnhancerFilterModel(parent, filter, document, _effectsFactory, _dispatcher);
                case FilterType.SkinEnhancer:
                    return new SkinEnhancerFilterModel(parent, filter, document, _effectsFactory, _dispatcher);
                case FilterType.PeopleSlimFilter:
                    return new SlimPeopleFilterModel(parent, filter, document, _effectsFactory);
                default:
                    return new FilterModel(parent, filter, document, _effectsFactory);
            }
        }

        /// <summary>
        /// DevelopRaw and LensGeometry get LayerDependedFilterViewModel; every other type gets the
        /// plain FilterViewModel. Both receive the same shared settings view models in the same
        /// argument order.
        /// </summary>
        private FilterViewModel CreateViewModel(FilterModel filterModel)
        {
            switch (filterModel.FilterType)
            {
                case FilterType.DevelopRaw:
                case FilterType.LensGeometry:
                    return new LayerDependedFilterViewModel(filterModel, _brushSettingsViewModel,
                        _radialSettingsViewModel, _navigationManager, _collapser, _linearSettingsViewModel);
                default:
                    return new FilterViewModel(filterModel, _brushSettingsViewModel,
                        _radialSettingsViewModel, _navigationManager, _collapser, _linearSettingsViewModel);
            }
        }

        /// <summary>
        /// The subclass supplies the items factory for a model. CreateView calls it on every new
        /// view, after the model exists and before its view model is built.
        /// </summary>
        protected abstract IFilterItemsFactory GetFilterItemsFactory(FilterModel filterModel);
    }
}
