/*
 * LUT mapping filter that puts a LUT loader item, bound to the filter's Texture string data, in
 * front of the standard item list, and resets that loader whenever the filter is reset or deleted.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.DataModels;

namespace Luminar4.Filters.Models.Filters
{
    internal class LutMappingFilterModel : FilterModel
    {
        private readonly IPathsProvider _pathsProvider;
        /// <summary>
        /// Replaced on each GetFilterItems call; it is null until the first call, hence the null
        /// checks in Reset and Delete.
        /// </summary>
        private LutLoaderViewModel _lutLoaderViewModel;

        public LutMappingFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory, IPathsProvider pathsProvider)
            : base(filtersGroup, filter, document, renderManager, effectsFactory)
        {
            _pathsProvider = pathsProvider;
        }

        public override void Reset()
        {
            base.Reset();
            _lutLoaderViewModel?.Reset();
        }
        public override void Delete()
        {
            base.Delete();
            _lutLoaderViewModel?.Reset();
        }
        public override List<IFilterItem> GetFilterItems()
        {
            var items = base.GetFilterItems();
            var textureModel = GetTextureModel();
            // The loader always goes first in the list. GetTextureModel throws when the filter has
            // no Texture data, so building the items fails in that case.
            _lutLoaderViewModel = new LutLoaderViewModel(textureModel, _pathsProvider, false);
            items.Insert(0, _lutLoaderViewModel);
            return items;
        }

        private OptionalDataModel<string> GetTextureModel()
        {
            var textureModel = GetOptionalData<string>("Texture");
            if (textureModel == null)
            {
                throw new Exception("textureModel is null in LutMappingFilterModel");
            }
            return textureModel;
        }
    }

}
