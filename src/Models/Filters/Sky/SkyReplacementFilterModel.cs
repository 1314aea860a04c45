/*
 * A sky filter whose texture picker lists sky replacement resources, located through the paths
 * provider, and uses the shared common settings. It adds no controls of its own and does nothing
 * when a texture is picked. Its items are therefore the base effects with the picker on top, and
 * its enabling follows the inherited sky check.
 */
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using Luminar4.Filters.Models.Textures;
using Luminar4.Filters.ViewModels.Textures;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages.Files;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Settings;

namespace Luminar4.Filters.Models.Filters.Sky
{
	internal class SkyReplacementFilterModel : SkyFilterModel
	{
		private readonly IPathsProvider _pathsProvider;
		public SkyReplacementFilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document, IRenderManager renderManager, IEffectsFactory effectsFactory, IDispatcher dispatcher, IPathsProvider pathsProvider) : base(filtersGroup, filter, document, renderManager, effectsFactory, dispatcher)
		{
			_pathsProvider = pathsProvider;
		}
		protected override void OnTextureChanged(ResourceInfo resourceInfo)
		{
			//do nothing
		}
		protected override TexturesViewModel GetTexturesViewModel(OptionalDataModel<string> datamodel)
		{
			// A new resources provider and a new textures model are created every time the items
			// are built.
			var skyReplacementResourcesProvider = new SkyReplacementResourcesProvider(_pathsProvider);
			return new SkyReplacementTexturesViewModel(new SkyReplacementTexturesModel(datamodel, CommonSettings.Instance, _pathsProvider, skyReplacementResourcesProvider));
		}
	}
}
