/*
 * Lays out the split toning controls as a fixed list that replaces the default one: an Amount
 * slider, a hue and saturation group for highlights, another for shadows, and a balance slider.
 * One shared separator instance goes between the sections. Effects are looked up by composed
 * names, so the highlights group uses "HighlightsHue" and "HighlightsSaturation".
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.ViewModels;
using Luminar4.Filters.ViewModels.Sliders;
using System.Collections.Generic;

namespace Luminar4.Filters.Models.Filters
{
	internal class SplitToningFilterModel : FilterModel
	{
		private readonly FilterSeparatorViewModel _separator;

		public SplitToningFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory) : base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
			_separator = new FilterSeparatorViewModel();
		}
		public override List<IFilterItem> GetFilterItems()
		{
			// The Amount effect is cast to ISliderEffectModel, and the cast throws if the factory
			// produced a non-slider model for it.
			return new List<IFilterItem>
			{
				new SliderViewModel((ISliderEffectModel)GetEffect("Amount")),
				_separator,
				CreateGroup("Highlights"),
				_separator,
				CreateGroup("Shadows"),
				_separator,
				CreateBalanceSlider()
			};
		}
		private BalanceSliderViewModel CreateBalanceSlider()
		{
			var name = "Balance";
			var balanceModel = GetEffect(name);
			// The balance slider is built from the "Balance" effect and gets "Shadows" and
			// "Highlights", in that order, as its two end names.
			return new BalanceSliderViewModel(balanceModel, name, "Shadows", "Highlights");
		}
		private SplitToningGroupEffectViewModel CreateGroup(string name)
		{
			var hue = GetEffect($"{name}Hue");
			var saturation = GetEffect($"{name}Saturation");
			return new SplitToningGroupEffectViewModel(name, hue, saturation);
		}
	}
}
