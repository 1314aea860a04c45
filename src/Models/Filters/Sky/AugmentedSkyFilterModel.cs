/*
 * Extends the sky filter with a move-texture button, which takes the place of the UseCorners
 * control, and with a haze control whose enabled state follows the blend type. GetFilterItems must
 * run before the other overrides, because it creates the button and looks up the effects they use.
 * Reset, delete and enable changes uncheck the button, and these and new filter data also re-sync
 * its enabled state with whether a texture is selected.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages.Files;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Settings;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using Luminar4.Filters.Models.Textures;
using Luminar4.Filters.ViewModels.Buttons;
using Luminar4.Filters.ViewModels.Textures;
using System.Collections.Generic;

namespace Luminar4.Filters.Models.Filters.Sky
{
	internal class AugmentedSkyFilterModel : SkyFilterModel
	{
		private readonly IPathsProvider _pathsProvider;
		private EffectModel _hazeEffect;
		private ComboBoxModel _blendTypeEffect;
		private MoveTextureButtonViewModel _button;
		private EffectModel _useCornersEffect;
		private AugmentedSkyTexturesModel _model;
		public AugmentedSkyFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory, IDispatcher dispatcher, IPathsProvider pathsProvider) : base(filtersGroup, filter, document, renderManager, effectsFactory, dispatcher)
		{
			_pathsProvider = pathsProvider;
		}
		public override List<IFilterItem> GetFilterItems()
		{
			_hazeEffect = GetEffect("Haze");
			_useCornersEffect = GetEffect("UseCorners");
			_blendTypeEffect = this.GetEffect<ComboBoxModel>("BlendType");
			_blendTypeEffect.ValueChanged += OnBlendTypeChanged;

			_button = new MoveTextureButtonViewModel(this);
			// The base call builds the textures model through GetTexturesViewModel, which needs
			// _blendTypeEffect and _useCornersEffect, so both are fetched before this call.
			var items = base.GetFilterItems();
			// The button takes the slot of the UseCorners item instead of being appended.
			items.ReplaceItemWith(_button, x => x?.GetParamName() == "UseCorners");
			return items;
		}
		protected override TexturesViewModel GetTexturesViewModel(OptionalDataModel<string> datamodel)
		{
			var commonSettings = CommonSettings.Instance;
			var augmentedSkyResourcesProvider = new AugmentedSkyResourcesProvider(_pathsProvider);
			_model = new AugmentedSkyTexturesModel(datamodel, _document, _blendTypeEffect, _useCornersEffect, commonSettings, _pathsProvider, augmentedSkyResourcesProvider);
			return new AugmentedSkyTexturesViewModel(_model);
		}
		protected override void OnTextureChanged(ResourceInfo resourceInfo)
		{
			UpdateButtonEnabled();
			// Picking a new texture immediately enters move mode for that texture.
			_button.StartMoveTexture();
		}
		public override void SetDocument(IImageDocument document)
		{
			base.SetDocument(document);
			// The textures model exists only after the filter items have been built, so it can
			// still be null here.
			_model?.SetDocument(document);
		}
		private void OnBlendTypeChanged()
		{
			var blendType = _blendTypeEffect.Value;
			// Haze is enabled only for blend type values 1 and 4, compared with a tolerance of
			// 1e-05 because the value is a double. For example, 4.000001 counts as 4 and enables
			// haze, while 2 disables it.
			var enable = blendType.IsCloseTo(1d, 1e-05) || blendType.IsCloseTo(4d, 1e-05);
			_hazeEffect.RaiseIsEnabledChanged(enable);
		}
		public override void Reset()
		{
			base.Reset();
			_button.Uncheck();
			UpdateButtonEnabled();
		}
		public override void SetDTO(IFilterDTO filter)
		{
			base.SetDTO(filter);
			UpdateButtonEnabled();
		}
		protected override void UpdateEnabled(bool isEnable)
		{
			base.UpdateEnabled(isEnable);
			_button.Uncheck();
			UpdateButtonEnabled();
		}
		public override void Delete()
		{
			base.Delete();
			_button.Uncheck();
			UpdateButtonEnabled();
		}
		private void UpdateButtonEnabled()
		{
			_button.IsEnabled = IsAnyTextureSelected;
		}
	}
}
