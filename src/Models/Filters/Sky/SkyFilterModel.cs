/*
 * Base for filters that apply only when the current layer contains sky. CheckFilterEnable clears
 * the sky flag and queries the layers manager in the background. The answer is marshalled to the
 * dispatcher, stored, and announced through FilterApplicableChanged only when it differs from the
 * stored flag. GetFilterItems places a texture picker built by the derived class at the top of the
 * items and forwards its texture changes to that class. Reset, Delete, IsAnyTextureSelected and
 * history naming use that picker, so they rely on GetFilterItems having run first.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces.History;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using Luminar4.Filters.History;
using Luminar4.Filters.Models.Textures;
using Luminar4.Filters.ViewModels.Textures;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Luminar4.Filters.Models.Filters.Sky
{
	public abstract class SkyFilterModel : FilterModel
	{
		private TexturesViewModel _texturesViewModel;
		private readonly IDispatcher _dispatcher;
		private bool _hasSky;

		/// <summary>
		/// Enabling and applicability both report the same cached sky flag, which stays false until
		/// a sky check finishes.
		/// </summary>
		public override bool CanEnableFilter => _hasSky;
		protected bool IsAnyTextureSelected => _texturesViewModel.IsAnyTextureSelected;
		protected abstract void OnTextureChanged(ResourceInfo resourceInfo);
		protected abstract TexturesViewModel GetTexturesViewModel(OptionalDataModel<string> datamodel);

		protected SkyFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
			IRenderManager renderManager, IEffectsFactory effectsFactory,
			IDispatcher dispatcher) : base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
			_dispatcher = dispatcher;
		}
		public override void SetDocument(IImageDocument document)
		{
			// Cleared before the base call so that a new document is not treated as having sky
			// until it has been checked.
			_hasSky = false;
			base.SetDocument(document);
		}
		public override void CheckFilterEnable(IImageDocument document)
		{
			CheckHasSky(document);
		}
		public override List<IFilterItem> GetFilterItems()
		{
			var items = base.GetFilterItems();
			var datamodel = GetTextureModel();
			_texturesViewModel = GetTexturesViewModel(datamodel);
			_texturesViewModel.TextureChanged += OnTextureChanged;
			items.Insert(0, _texturesViewModel);
			return items;
		}
		public override void Reset()
		{
			base.Reset();
			_texturesViewModel.Reset();
		}
		public override void Delete()
		{
			base.Delete();
			_texturesViewModel.Reset();
		}
		private OptionalDataModel<string> GetTextureModel()
		{
			// Every sky filter must define an optional-data effect named "Texture"; without it,
			// building the item list throws.
			var datamodel = GetOptionalData<string>("Texture");
			if (datamodel == null)
			{
				throw new Exception("textureModel is null in SkyFilterModel");
			}
			return datamodel;
		}
		private void CheckHasSky(IImageDocument document)
		{
			// Cleared synchronously before the query runs. Because RaiseIsApplicableChanged
			// compares against this value, a later true result raises the event, while a false
			// result raises nothing.
			_hasSky = false;
			// A token that is already cancelled before the task starts keeps the task from
			// running; with no document, CancellationToken.None is used.
			Task.Run(async () =>
			{
				var layer = document?.CurrentLayer;
				if (layer != null)
				{
					var hasSky = await document.LayersManager.GetLayerHasSkyAsync(document, layer.ID).ConfigureAwait(false);
					// The result is posted to the dispatcher without waiting, so the flag and the
					// event change on the dispatcher's thread.
					_dispatcher.InvokeAsync(() => RaiseIsApplicableChanged(hasSky)).DontAwait();
				}
			}, document?.CancellationToken ?? CancellationToken.None);
		}
		protected override bool GetFilterApplicable()
		{
			return _hasSky;
		}
		protected override IHistoryNameBuilder GetIHistoryStepBuilder(IEffectDTO effect)
		{
			var model = _texturesViewModel.Model;
			// A history step for the texture effect gets a label that includes the texture file
			// name; every other effect uses the default naming.
			if(effect.Name == model.Name)
			{
				return new TextureHistoryNameBuilder(Name, model);
			}
			return base.GetIHistoryStepBuilder(effect);
		}
		private void RaiseIsApplicableChanged(bool hasSky)
		{
			if (_hasSky != hasSky)
			{
				_hasSky = hasSky;
				FilterApplicableChanged?.Invoke(hasSky);
			}
		}

		public override event Action<bool> FilterApplicableChanged;
	}
}
