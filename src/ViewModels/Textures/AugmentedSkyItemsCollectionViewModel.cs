/*
 * A collection of sky texture items that differs from its base only in the item factory. Each item
 * this override creates is an AugmentedSkyTextureViewModel, which can use ready-made preview
 * images for built-in textures.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Luminar4.Filters.Models.Textures;

namespace Luminar4.Filters.ViewModels.Textures
{
    public class AugmentedSkyItemsCollectionViewModel : BaseTextureItemsCollectionViewModel
    {
        public AugmentedSkyItemsCollectionViewModel(
            ITexturesModel model,
            TextureLoader textureLoader,
            IPreviewLoader previewLoader)
            : base(model, textureLoader, previewLoader) { }

        protected override BaseImageTextureViewModel CreateImageTextureViewModel(
            ITexturesModel model,
            ResourceInfo resourceInfo,
            IPreviewLoader previewLoader)
        {
            return new AugmentedSkyTextureViewModel(
                model,
                resourceInfo,
                previewLoader);
        }
    }
}
