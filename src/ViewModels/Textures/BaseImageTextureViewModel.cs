/*
 * One texture entry built from a ResourceInfo, exposing its name, category and path. It generates
 * a 128x128 square thumbnail and a 456x128 selected preview through the preview loader, and its
 * ChangeTextureCommand makes the model apply this texture. PreloadTextureThumbnailsAsync fills the
 * square preview in the background and announces it through a property change. The selected
 * preview is computed lazily on first read. Derived classes can replace either preview by
 * overriding the two virtual getters.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.MVVM;
using Common.UI.Helpers;
using Luminar4.Filters.Interfaces;
using Luminar4.Filters.Models.Textures;
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using MiplWrapper;
using Prism.Commands;

namespace Luminar4.Filters.ViewModels.Textures
{
    public abstract class BaseImageTextureViewModel : ObservableItem, IImageTextureItem, ITextureItem
    {
        private readonly ITexturesModel _model;
        private readonly IPreviewLoader _previewLoader;
        private readonly IntSize _textureSquarePreviewSize = new IntSize(128, 128);
        private readonly IntSize _textureRectanglePreviewSize = new IntSize(456, 128);
        private DelegateCommand _changeTextureCommand;
        private BitmapSource _textureSelectedPreview;
        private BitmapSource _texturePreview;
        private readonly ResourceInfo _resourceInfo;
        private readonly string _customResourcePath;
        private bool _isInitialized;

        public BaseImageTextureViewModel(ITexturesModel model, ResourceInfo resourceInfo, IPreviewLoader previewLoader)
        {
            _model = model;
            _previewLoader = previewLoader;
            _resourceInfo = resourceInfo;

            // Read once here; IsCustom treats any texture whose file path contains this folder
            // path as custom.
            _customResourcePath = _model.GetCustomTextureFolderPath();
        }

        public string FullName => _resourceInfo.FilePath;

        public string Name => _resourceInfo.Name;

        public string Category => _resourceInfo.Category;

        public bool IsCustom => _resourceInfo.FilePath.Contains(_customResourcePath);

        public BitmapSource TexturePreview
        {
            get => _texturePreview;
            set => SetProperty(ref _texturePreview, value);
        }

        /// <summary>
        /// Computed on first read and cached with no change notification, so a null result is
        /// computed again on the next read.
        /// </summary>
        public BitmapSource TextureSelectedPreview => _textureSelectedPreview ?? (_textureSelectedPreview = GetTextureSelectedPreview());

        public DelegateCommand ChangeTextureCommand => _changeTextureCommand ?? (_changeTextureCommand = new DelegateCommand(LoadFile));

        public Task PreloadTextureThumbnailsAsync()
        {
            var resultTask = Task.CompletedTask;

            // Only the first call starts work; later calls return a completed task even if that
            // first load is still running or produced no preview.
            if (!_isInitialized)
            {
                _isInitialized = true;

                resultTask = Task.Run(() => TexturePreview = GetTexturePreviw());
            }

            return resultTask;
        }

        protected virtual BitmapSource GetTextureSelectedPreview()
        {
            return GetBitmapImage(_textureRectanglePreviewSize);
        }

        protected virtual BitmapSource GetTexturePreviw()
        {
            return GetBitmapImage(_textureSquarePreviewSize);
        }

        private BitmapSource GetBitmapImage(IntSize size)
        {
            var preview = _previewLoader.GetThumbnailNative(_resourceInfo.FilePath, size);

            BitmapSource result = null;
            // A missing thumbnail yields null rather than an exception, which lets callers fall
            // back, as the selected bitmap does to its default.
            if (preview != null)
                result = preview.GetData();

            return result;
        }

        private void LoadFile()
        {
            _model.SetTexture(_resourceInfo);
        }
    }
}
