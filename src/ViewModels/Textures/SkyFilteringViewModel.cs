/*
 * Sky version of the texture filtering view model. It supplies translated labels for the
 * show-custom and show-all entries and passes the model and sky collection to the base.
 */
using Common.Localizer.Helpers;
using Luminar4.Filters.Models.Textures;

namespace Luminar4.Filters.ViewModels.Textures
{
    public class SkyFilteringViewModel : BaseTextureFilteringViewModel
    {
        protected override string ShowCustomText => TranslatorExtension.Translate("Show Custom Skies...");
        protected override string ShowAllText => TranslatorExtension.Translate("All Skies");

        public SkyFilteringViewModel(ITexturesModel model, BaseTextureItemsCollectionViewModel skyTexturesCollection)
            : base(model, skyTexturesCollection)
        {
        }
    }
}
