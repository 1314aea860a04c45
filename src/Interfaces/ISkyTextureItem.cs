/*
 * Extends a sky entry with normal and selected preview images, a command that applies the sky, and
 * asynchronous thumbnail preloading.
 */
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Prism.Commands;

namespace Luminar4.Filters.Interfaces
{
    public interface ISkyTextureItem : ISkyItem
    {
        BitmapSource SkyTexturePreview { get; }
        BitmapSource SkyTextureSelectedPreview { get; }

        DelegateCommand ChangeSkyCommand { get; }
        Task PreloadTextureThumbnailsAsync();
    }
}
