/*
 * Sky texture item that adds nothing to BaseImageTextureViewModel. It forwards the model, resource
 * info and preview loader unchanged.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Luminar4.Filters.Models.Textures;

namespace Luminar4.Filters.ViewModels.Textures
{
    public class SkyTextureViewModel : BaseImageTextureViewModel
    {
        public SkyTextureViewModel(ITexturesModel model, ResourceInfo resourceInfo, IPreviewLoader previewLoader) 
            : base(model, resourceInfo, previewLoader)
        {
        }
    }
}
