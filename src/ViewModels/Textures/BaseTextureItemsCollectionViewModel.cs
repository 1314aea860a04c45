/*
 * Keeps a master list of texture items, a filtered observable view of it for a popup, and the
 * selected image texture. The list is built once at construction from the model's built-in
 * resources, then its custom resources, then a single add-texture entry kept last. Later additions
 * go just before that entry. Filtering, resets and custom-resource syncs all rebuild TextureItems
 * from the master list, and FilterTextures also re-selects the item whose "Category:Name" matches
 * the model's TextureName.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Luminar4.Filters.Interfaces;
using Luminar4.Filters.Models.Textures;

namespace Luminar4.Filters.ViewModels.Textures
{
    public abstract class BaseTextureItemsCollectionViewModel : ObservableItem, IPopupItem
    {
        private readonly ITexturesModel _model;
        private readonly TextureLoader _textureLoader;
        private readonly IPreviewLoader _previewLoader;

        /// <summary>
        /// Master list that every view is derived from. TextureItems is rebuilt from it.
        /// </summary>
        private List<ITextureItem> _allTextures;
        private IImageTextureItem _selectedItem;
        /// <summary>
        /// Last category key that was applied. It is reused after additions and removals so the
        /// current filter survives them.
        /// </summary>
        private string _selectedCategoryKey;

        /// <summary>
        /// Set by StartFilterExpand, which preloads non-custom thumbnails once.
        /// </summary>
        private bool _areDefaultTexturesInitialized;
        /// <summary>
        /// Set by InitializeDefaultTextures, which preloads custom thumbnails once.
        /// </summary>
        private bool _areCustomTexturesInitialized;

        private AddTextureViewModel _addTextureViewModelItem;

        public event Action SelectedTextureChanged;

        public RangeObservableCollection<ITextureItem> TextureItems { get; }
        public IReadOnlyCollection<ITextureItem> AllTextureItems => _allTextures;

        public IImageTextureItem SelectedImageTexture
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        public BaseTextureItemsCollectionViewModel(ITexturesModel model, TextureLoader textureLoader, IPreviewLoader previewLoader)
        {
            _model = model;
            _textureLoader = textureLoader;
            _previewLoader = previewLoader;

            // Runs inside the base constructor, so the derived CreateImageTextureViewModel is
            // called before any derived constructor body executes.
            _allTextures = GetTextureItems();
            TextureItems = new RangeObservableCollection<ITextureItem>(_allTextures);
        }

        /// <summary>
        /// Looks up the item by its "Category:Name" key, so category Sunsets and name Dawn give
        /// "Sunsets:Dawn". A null, empty or unmatched name leaves the selection null.
        /// SelectedTextureChanged fires on every call, even when the selection did not change.
        /// </summary>
        public void UpdateSelection(string textureName)
        {
            var currentTextureItems = TextureItems;
            if(currentTextureItems == null)
                return;

            if(string.IsNullOrEmpty(textureName))
                SelectedImageTexture = null;

            var newSelectedImageTexture = _allTextures.OfType<IImageTextureItem>().FirstOrDefault(x => $"{x.Category}:{x.Name}" == textureName);
            if(SelectedImageTexture != newSelectedImageTexture)
                SelectedImageTexture = newSelectedImageTexture;

            RaiseSelectedTextureChanged();
        }

        internal void StartFilterExpand()
        {
            if(_areDefaultTexturesInitialized)
                return;

            _areDefaultTexturesInitialized = true;

            var nonCustomTextures = _allTextures.Where(x => !x.IsCustom);
            PreloadTextureThumbnails(nonCustomTextures);
        }

        internal void InitializeDefaultTextures()
        {
            if(_areCustomTexturesInitialized)
                return;

            _areCustomTexturesInitialized = true;

            var customTextures = _allTextures.Where(x => x.IsCustom);
            PreloadTextureThumbnails(customTextures);
        }

        internal bool TryUpdateCustomTextures()
        {
            bool wereCustomTexturesUpdated = false;

            var customResources = _model.GetCustomResources().ToArray();
            // The add-texture entry is left out so it is never counted as a removed custom
            // texture.
            var customTextures = _allTextures.Where(x => x.IsCustom && x != _addTextureViewModelItem);

            // Both differences are materialized with ToArray before either is applied, so the
            // additions below cannot change which textures count as removed.
            var addedCustomResources = customResources.Where(r => !customTextures.Any(t => IsTextureCreatedFromResource(t, r))).ToArray();
            var removedCustomTextures = customTextures.Where(t => !customResources.Any(r => IsTextureCreatedFromResource(t, r))).ToArray();

            if(addedCustomResources.HasItems())
            {
                AddOrReplaceTextures(addedCustomResources);
                wereCustomTexturesUpdated = true;
            }

            if(removedCustomTextures.HasItems())
            {
                RemoveTextures(removedCustomTextures);
                wereCustomTexturesUpdated = true;
            }

            return wereCustomTexturesUpdated;
        }

        private static void PreloadTextureThumbnails(IEnumerable<ITextureItem> textures)
        {
            foreach(var texture in textures)
            {
                if(texture is IImageTextureItem item)
                    item.PreloadTextureThumbnailsAsync();
            }
        }

        [SuppressMessage("ReSharper", "RedundantIfElseBlock")]
        internal void FilterTextures(string key)
        {
            _selectedCategoryKey = key;

            // A null or empty key shows every texture, the add-texture entry included.
            var filteredTextures = key.IsNullOrEmpty() ? _allTextures : _allTextures.Where(texture => texture.Category == key);
            TextureItems.Replace(filteredTextures);

            // Restores the selection from the model's texture name. If that texture is filtered
            // out, the selection becomes null. SelectedTextureChanged is not raised here.
            SelectedImageTexture = TextureItems.OfType<IImageTextureItem>().FirstOrDefault(
                                        item => $"{item.Category}:{item.Name}" == _model.TextureName);
        }

        internal void ShowAllTextures()
        {
            FilterTextures(string.Empty);
        }

        /// <summary>
        /// Clears the filter and the selection and raises SelectedTextureChanged. The model's
        /// texture name is not touched.
        /// </summary>
        internal void Reset()
        {
            _selectedCategoryKey = string.Empty;

            TextureItems.Replace(_allTextures);
            SelectedImageTexture = null;

            RaiseSelectedTextureChanged();
        }

        private List<ITextureItem> GetTextureItems()
        {
            var skyTextures = GetTextureItems(_model.GetResources());

            _addTextureViewModelItem ??= CreateAddTextureViewModel();
            var customTextures = GetTextureItems(_model.GetCustomResources());

            return skyTextures.Concat(customTextures).Concat(_addTextureViewModelItem.AsEnumerable()).ToList();
        }

        private AddTextureViewModel CreateAddTextureViewModel()
        {
            var result = new AddTextureViewModel(_model, _textureLoader);
            result.NewTextureAdded += AddOrReplaceTexture;

            return result;
        }

        private IEnumerable<ITextureItem> GetTextureItems(IEnumerable<ResourceInfo> resources)
        {
            // Select is lazy, so the view models are created when the caller's ToList enumerates
            // the sequence.
            var items = resources.OrEmptyIfNull().Select(item => CreateImageTextureViewModel(_model, item, _previewLoader));
            return items;
        }

        private void AddOrReplaceTexture(ResourceInfo resourceInfo)
        {
            AddOrReplaceTextures(resourceInfo.AsEnumerable());
        }

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        private void AddOrReplaceTextures(IEnumerable<ResourceInfo> resourceInfos)
        {
            // Guards the Last call below, which throws on an empty list.
            if(_allTextures.Count <= 0)
                return;

            foreach(var resourceInfo in resourceInfos)
            {
                // A texture from the same path and category is removed first. A repeated resource
                // therefore replaces the old item and moves it to the end of the custom block.
                var existedTexture = _allTextures.FirstOrDefault(x => IsTextureCreatedFromResource(x, resourceInfo));
                if(existedTexture != null)
                    _allTextures.Remove(existedTexture);

                // Inserting at the last item's index keeps the add-texture entry last: [A, B, Add]
                // gives index 2 and becomes [A, B, New, Add].
                var indexForInsertion = _allTextures.IndexOf(_allTextures.Last());

                var newTexture = CreateImageTextureViewModel(_model, resourceInfo, _previewLoader);
                // New items start their thumbnail preload at once, whatever the preload flags say.
                newTexture.PreloadTextureThumbnailsAsync();

                _allTextures.Insert(indexForInsertion, newTexture);
            }

            FilterTextures(_selectedCategoryKey);
        }

        private void RemoveTextures(IReadOnlyCollection<ITextureItem> textureItems)
        {
            if(_allTextures.Count <= 0 || !textureItems.HasItems())
                return;

            textureItems.ForEachNullSafe(x => _allTextures.Remove(x));

            FilterTextures(_selectedCategoryKey);
        }

        private void RaiseSelectedTextureChanged()
        {
            SelectedTextureChanged?.Invoke();
        }

        /// <summary>
        /// An item matches a resource when its FullName equals the resource's FilePath and the two
        /// categories are equal.
        /// </summary>
        private bool IsTextureCreatedFromResource(ITextureItem texture, ResourceInfo resource)
        {
            return texture.FullName == resource.FilePath && texture.Category == resource.Category;
        }

        protected abstract BaseImageTextureViewModel CreateImageTextureViewModel(ITexturesModel model, ResourceInfo resourceInfo, IPreviewLoader previewLoader);
    }
}
