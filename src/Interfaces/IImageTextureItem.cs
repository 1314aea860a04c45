/*
 * Exposes a texture item's normal and selected previews, a command to change the texture, and
 * asynchronous thumbnail preloading.
 */
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Prism.Commands;

namespace Luminar4.Filters.Interfaces
{
    public interface IImageTextureItem : ITextureItem
    {
        BitmapSource TexturePreview { get; }

        BitmapSource TextureSelectedPreview { get; }

        DelegateCommand ChangeTextureCommand { get; }

        Task PreloadTextureThumbnailsAsync();
    }
}
