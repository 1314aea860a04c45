/*
 * Narrows the base filtering menu to the categories of custom sky textures only, with its own
 * translated menu labels.
 */
using Luminar4.Filters.Models.Textures;
using System.Collections.Generic;
using System.Linq;
using Common.Localizer.Helpers;
using Luminar4.Filters.Interfaces;

namespace Luminar4.Filters.ViewModels.Textures
{
    public class AugmentedSkyFilteringViewModel : BaseTextureFilteringViewModel
    {
        protected override string ShowCustomText => TranslatorExtension.Translate("Show Custom Sky Objects...");

        protected override string ShowAllText => TranslatorExtension.Translate("All Sky Objects");

        public AugmentedSkyFilteringViewModel(
            ITexturesModel model,
            BaseTextureItemsCollectionViewModel skyTexturesCollection)
            : base(model, skyTexturesCollection) { }

        protected override IEnumerable<string> GetTextureCategories()
        {
            // OrderBy on a bool puts false first, so "Custom" falls to the end and ThenBy sorts
            // the rest by name: custom categories "Stars", "Custom" and "Moons" come out as Moons,
            // Stars, Custom.
            return TexturesCollection.AllTextureItems
                .Where(texture => texture.IsCustom)
                .GroupBy(texture => texture.Category)
                .OrderBy(x => x.Key.Equals("Custom")) // show custom at last position
                .ThenBy(x => x.Key) //sort categories by name
                .Select(x => x.Key);
        }
    }
}
