/*
 * A base for texture pickers that show a dropdown of image textures. Derived classes supply the
 * default bitmap path. In InitPopupItems they also supply the popup items, together with the item
 * collection and filtering view model that this class drives. Opening the dropdown loads the
 * default textures and refreshes the custom ones and the categories. Selection changes surface as
 * SelectedTextureBitmap, which falls back to the default bitmap. Both abstract members are called
 * from this constructor, so their overrides run before any derived constructor body.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.MVVM;
using Common.UI.Interfaces.MenuItems;
using Luminar4.Filters.Interfaces;
using Luminar4.Filters.Models.Textures;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using Prism.Commands;

namespace Luminar4.Filters.ViewModels.Textures
{
    public abstract class BaseImageTexturesViewModel : TexturesViewModel
    {
        private BitmapSource _selectedTextureBitmap;
        private DelegateCommand _dropDownOpenCommand;

        public ObservableCollection<IPopupItem> PopupItems { get; protected set; }

        protected BaseTextureItemsCollectionViewModel TextureItemsCollection { get; set; }

        protected BaseTextureFilteringViewModel TextureFilteringViewModel { get; set; }

        protected IOnlineUrls OnlineUrls { get; }

        protected BitmapImage DefaultTextureBitmap { get; }

        public override DelegateCommand DropDownOpenCommand => _dropDownOpenCommand ?? (_dropDownOpenCommand = new DelegateCommand(OnDropDownOpen));

        /// <summary>
        /// This is a reference comparison: any bitmap other than the default instance counts as
        /// selected.
        /// </summary>
        public override bool IsTextureObjectSelected => SelectedTextureBitmap != DefaultTextureBitmap;

        public BitmapSource SelectedTextureBitmap
        {
            get => _selectedTextureBitmap;

            set
            {
                SetProperty(ref _selectedTextureBitmap, value);

                // IsTextureObjectSelected depends on this bitmap, so its change is raised here
                // too.
                RaisePropertyChanged(nameof(IsTextureObjectSelected));
            }
        }

        protected abstract string DefaultTextureBitmapPath { get; }

        public BaseImageTexturesViewModel(
            ITexturesModel model,
            IOnlineUrls onlineUrls,
            TextureLoader textureLoader,
            IPreviewLoader previewLoader)
            : base(model, textureLoader)
        {
            OnlineUrls = onlineUrls;
            // The path must form an absolute URI, or the Uri constructor throws.
            DefaultTextureBitmap = new BitmapImage(new Uri(DefaultTextureBitmapPath, UriKind.Absolute));

            InitPopupItems(model, textureLoader, previewLoader);
        }

        protected override ObservableCollection<ICommonMenuItem> GetMenuItems()
        {
            return new ObservableCollection<ICommonMenuItem>();
        }

        protected override void UpdateSelection(string textureName)
        {
            TextureItemsCollection?.UpdateSelection(textureName);
        }

        protected override void ResetSelections()
        {
            TextureItemsCollection?.Reset();
            TextureFilteringViewModel?.ResetSelectedCategory();
        }

        protected void OnSelectedTextureChanged()
        {
            // This is null when nothing is selected or the selection has no preview, and both
            // cases show the default bitmap.
            var textureBitmap = TextureItemsCollection.SelectedImageTexture?.TextureSelectedPreview;

            SelectedTextureBitmap = textureBitmap ?? DefaultTextureBitmap;
        }

        public override void StartExpand()
        {
            TextureItemsCollection.StartFilterExpand();
        }

        private void OnDropDownOpen()
        {
            TextureItemsCollection.InitializeDefaultTextures();

            // When the custom textures report a change, the menu is rebuilt outright; otherwise it
            // is rebuilt only if the set of categories differs.
            if (TextureItemsCollection.TryUpdateCustomTextures())
            {
                TextureFilteringViewModel.ResetFilteringItems();
                return;
            }

            TextureFilteringViewModel.UpdateTextureCategories();
        }

        protected abstract void InitPopupItems(ITexturesModel model, TextureLoader textureLoader, IPreviewLoader previewLoader);
    }
}
