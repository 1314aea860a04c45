/*
 * A sky texture item that, for built-in textures, takes its square and selected previews from PNG
 * files in the model's default preview folders. It falls back to the base thumbnail generation
 * when the folder is not set or the file is missing. Custom textures always use the base
 * generation. The two folder paths are read once at construction.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Luminar4.Filters.Models.Textures;
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace Luminar4.Filters.ViewModels.Textures
{
    public class AugmentedSkyTextureViewModel : BaseImageTextureViewModel
    {
        private const string _previewFileExtension = ".png";
        private readonly string _defaultPreviewFolderPath;
        private readonly string _defaultSelectedPreviewFolderPath;

        public AugmentedSkyTextureViewModel(
           ITexturesModel model,
           ResourceInfo resourceInfo,
           IPreviewLoader previewLoader)
            : base(model, resourceInfo, previewLoader)
        {
            model.VerifyNotNull(nameof(model));

            _defaultPreviewFolderPath = model.GetDefaultPreviewFolderPath();
            _defaultSelectedPreviewFolderPath = model.GetDefaultSelectedPreviewFolderPath();
        }

        protected override BitmapSource GetTexturePreviw()
        {
            if (!IsCustom && TryGetDefaultPreview(out var result))
                return result;

            return base.GetTexturePreviw();
        }

        protected override BitmapSource GetTextureSelectedPreview()
        {
            if (!IsCustom && TryGetDefaultSelectedPreview(out var result))
                return result;

            return base.GetTextureSelectedPreview();
        }

        private bool TryGetDefaultPreview(out BitmapSource result)
        {
            result = GetPreviewBitmapSource(_defaultPreviewFolderPath);

            return result != null;
        }

        private bool TryGetDefaultSelectedPreview(out BitmapSource result)
        {
            result = GetPreviewBitmapSource(_defaultSelectedPreviewFolderPath);

            return result != null;
        }

        private BitmapSource GetPreviewBitmapSource(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
                return null;

            // The file is looked up by the texture's Name plus ".png", so a texture named "Moon"
            // with folder "Previews" maps to "Previews\Moon.png".
            var combinedPath = Path.Combine(folderPath, Name + _previewFileExtension);
            if (!File.Exists(combinedPath))
                return null;

            var result = new BitmapImage(new Uri(combinedPath));
            // Freezing makes the bitmap immutable so it can be used on the UI thread even when it
            // was built elsewhere, as when the base class computes previews inside Task.Run.
            if (result.CanFreeze)
                result.Freeze();

            return result;
        }
    }
}
