/*
 * Shows the default vignette controls with a place-center button inserted at the top; the
 * layout-change callback given at construction is passed on to that button.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar4.Filters.Models.Effects;
using System;
using System.Collections.Generic;

namespace Luminar4.Filters.Models.Filters
{
	public class VignetteFilterModel : FilterModel
	{
		private readonly Action<ILayout> _layoutChanged;
		public VignetteFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document,
			IRenderManager renderManager, IEffectsFactory effectsFactory,
			Action<ILayout> layoutChanged) : base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
			_layoutChanged = layoutChanged;
		}
		public override List<IFilterItem> GetFilterItems()
		{
			var items = base.GetFilterItems();
			// A new button is created on each call, so separately built item lists do not share
			// its checked state.
			var placeCenter = new PlaceCenterViewModel(this, _layoutChanged);
			items.Insert(0, placeCenter);
			return items;
		}
	}
}
