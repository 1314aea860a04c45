/*
 * Presents texture overlay controls that stay disabled until a texture image is loaded. The loader
 * view model is created once in the constructor from the required "Texture" optional data, so
 * construction throws if that effect is missing. Every item in both the basic and the advanced
 * list is wrapped so that its enabled state is re-evaluated whenever the loader's Image property
 * changes.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Luminar4.Filters.Models.Filters
{
	public class TextureOverlayFilterModel : FilterModel
	{
		/// <summary>
		/// Index in the default item list where the blend mode control goes; Insert throws if the
		/// list has fewer than four items.
		/// </summary>
		private const int BlendModePosition = 4;
		/// <summary>
		/// The loader is inserted after the wrapping, so it is not wrapped itself and stays usable
		/// while there is no image.
		/// </summary>
		private const int TextureLoaderPosition = 0;

		private readonly TextureLoaderViewModel _loaderViewModel;

		public TextureOverlayFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory) : base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
			_loaderViewModel = new TextureLoaderViewModel(GetTextureModel());
		}
		public override List<IFilterItem> GetFilterItems()
		{
			var items = base.GetFilterItems();
			var blendModeViewModel = new FilterBlendModeViewModel(this);
			items.Insert(BlendModePosition, blendModeViewModel);
			var updatedItems = items.Select(x => WrapItem(x, _loaderViewModel)).ToList();
			updatedItems.Insert(TextureLoaderPosition, _loaderViewModel);
			return updatedItems;
		}
		public override List<IFilterItem> GetFilterItemsAdvanced()
		{
			return base.GetFilterItemsAdvanced().Select(x => WrapItem(x, _loaderViewModel)).ToList();
		}
		private OptionalDataModel<string> GetTextureModel()
		{
			var datamodel = GetOptionalData<string>("Texture");
			if (datamodel == null)
			{
				throw new Exception("textureModel is null in TextureOverlayFilterModel");
			}
			return datamodel;
		}
		private IFilterItem WrapItem(IFilterItem item, TextureLoaderViewModel loader)
		{
			var result = new ConditionalEnabledItemWrapper(item, () => loader.Image != null);
			// The weak event manager raises the handler only for Image changes, and this
			// subscription does not make the loader keep the wrapper alive.
			PropertyChangedEventManager.AddHandler(loader, result.OnTargetPropertyUpdated, nameof(loader.Image));
			return result;
		}
	}
}
