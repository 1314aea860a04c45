/*
 * Shows the default sun rays controls, with a sun rays painting view model built around this
 * filter inserted at the very top.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using Luminar4.Filters.ViewModels.Buttons;
using Luminar4.Filters.ViewModels.Textures;

namespace Luminar4.Filters.Models.Filters
{
	public class SunRaysFilterModel : FilterModel
	{
		public SunRaysFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory) : base(filtersGroup, filter, document, renderManager, effectsFactory)
		{
		}
		public override List<IFilterItem> GetFilterItems()
		{
			var items = base.GetFilterItems();
			// Each call creates a new painting view model, so separately built item lists do not
			// share one selector instance.
			var spotSelector = new PaintSunRaysViewModel(this);
			items.Insert(0, spotSelector);
			return items;
		}
	}
}
