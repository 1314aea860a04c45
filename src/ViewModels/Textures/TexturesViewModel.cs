/*
 * Drives a drop-down of texture menu items over an ITexturesModel. The header title and the
 * checked item both follow the model's texture name. Picking an item pushes its ResourceInfo into
 * the model and raises TextureChanged. One extra item holds the user's own texture file: it is
 * built at construction from the path the model keeps in settings, and it is renamed when a new
 * file is chosen in the open-file dialog. Custom-folder items are listed with a trailing
 * separator, and the list is rebuilt only when the model reports that the custom folder changed.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using Common.MVVM;
using Common.MVVM.DataModels;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.Models.Textures;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Files.Helpers;
using System.Windows.Forms;
using Luminar.Filters.Interfaces;
using Common.Localizer.Helpers;

namespace Luminar4.Filters.ViewModels.Textures
{
    public abstract class TexturesViewModel : DropDownButtonViewModel
    {
        /// <summary>
        /// Raised with the picked ResourceInfo when a listed texture is chosen, and with null when
        /// the original texture is restored.
        /// </summary>
        public event Action<ResourceInfo> TextureChanged;
        /// <summary>
        /// The single menu item for a texture file loaded from disk; it is created once, and later
        /// loads only update its name and data.
        /// </summary>
        private ICommonMenuItem _customTextureMenuItem;

        protected abstract string HeaderText { get; }

        public ITexturesModel Model { get; }

        /// <summary>
        /// True when any item is checked, which UpdateSelection does only for items whose Name
        /// equals the model's texture name.
        /// </summary>
        public bool IsAnyTextureSelected => MenuItems.Any((x) => x.IsChecked);

        protected TexturesViewModel(ITexturesModel model)
        {
            Model = model;

            // Model changes refresh the header and check marks, so every later change goes through
            // the same path as the initial UpdateHeader.
            Model.ValueChanged += OnValueChanged;
            // Runs before UpdateHeader so that the check pass also covers the restored custom
            // item.
            InitCustomTextureMenuItem();
            UpdateHeader();
        }

        private void OnValueChanged()
        {
            UpdateHeader();
        }

        internal void Reset()
        {
            UpdateHeader();
        }

        /// <summary>
        /// The first call creates the item and appends it, skipping the add if MenuItems is null.
        /// Later calls only change its Name and ItemData, so the list keeps one custom entry.
        /// </summary>
        protected void UpdateCustomTextureMenuItem(ResourceInfo resourceInfo)
        {

            if (_customTextureMenuItem is null)
            {
                _customTextureMenuItem = CreateMenuItem(resourceInfo);
                MenuItems?.Add(_customTextureMenuItem);
            }
            else
            {
                _customTextureMenuItem.Name = resourceInfo.Name;
                _customTextureMenuItem.ItemData = resourceInfo;
            }
        }

        private void UpdateHeader()
        {
            string textureOriginName = Model.TextureName;
            // A null or empty name falls back to HeaderText; for example, with TextureName
            // "Clouds" the title becomes "Clouds".
            Title = string.IsNullOrEmpty(textureOriginName)
                ? HeaderText
                : textureOriginName;

            UpdateSelection(textureOriginName);
        }

        private void UpdateSelection(string textureOriginName)
        {
            if (MenuItems != null)
            {
                foreach (ICommonMenuItem item in MenuItems)
                {
                    // Every item whose Name equals the texture name is checked, and all others are
                    // cleared.
                    item.IsChecked = item.Name == textureOriginName;
                }
            }
        }

        private void InitCustomTextureMenuItem()
        {
            var path = Model.GetCustomTextureFilePath();
            // Only a non-empty path to a file that still exists is restored; if the file is
            // missing, no custom item is created.
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                var resourceInfo = Model.CreateCustomResourceInfo(path);
                UpdateCustomTextureMenuItem(resourceInfo);
            }
        }

        protected void LoadOriginal(ICommonMenuItem item)
        {
            // The model clears its path and keeps the name; listeners get null because no file is
            // selected.
            Model.LoadOriginal(item.Name);
            TextureChanged?.Invoke(null);
        }

        protected void LoadCustomTexture(ICommonMenuItem item)
        {
            using OpenFileDialog dialog = FileDialogHelper.CreateLoadDialog(GetTexturesExtensions());
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string path = dialog.FileName;
                // The model builds the ResourceInfo. The menu item is updated before SetTexture,
                // so the item already carries the new name when the model's change refreshes the
                // check marks.
                ResourceInfo resourceInfo = Model.CreateCustomResourceInfo(path);
                UpdateCustomTextureMenuItem(resourceInfo);

                Model.SetTexture(resourceInfo);
                // Stores the path so that InitCustomTextureMenuItem can rebuild this item the next
                // time the view model is created.
                Model.SaveToSettings(resourceInfo.FilePath);
            }
        }

        private string GetTexturesExtensions()
        {
            string filter = FileDialogHelper.CreateFilesFilter(GetSupportedTextureExtensions());
            return $"{filter}|{filter}";
        }

        protected virtual IEnumerable<string> GetSupportedTextureExtensions()
        {
            return Model.GetSupportedTextureExtensions();
        }

        protected override async void OnUpdateItems()
        {
            // The model checks the custom folder's hash off the UI thread, and the menu is rebuilt
            // only when that hash changed.
            bool isCustomItemsChanged = await Model.CheckIsCustomItemsChangedAsync();
            if (isCustomItemsChanged)
                ResetMenuItems();
        }

        protected void ShowCustomItems(ICommonMenuItem item)
        {
            Model.ShowCustomItems();
        }

        protected IEnumerable<ICommonMenuItem> GetCustomItems()
        {
            IEnumerable<ICommonMenuItem> customItems = Enumerable.Empty<ICommonMenuItem>();
            IReadOnlyCollection<ResourceInfo> resources = Model.GetCustomResources();
            if (resources.HasItems())
            {
                customItems = resources
                   .Select(CreateMenuItem)
                   .ToList();

                // The projected items are copied into a list so a separator can follow them; with
                // no custom resources the result is empty and has no separator.
                var items = new List<ICommonMenuItem>(customItems);                
                items.Add(DropDownButtonViewModel.MenuSeparator);
                customItems = items;
            }

            return customItems;
        }

        protected ICommonMenuItem CreateMenuItem(ResourceInfo resourceInfo)
        {
            // Each item carries its ResourceInfo as data and uses LoadFile as its action.
            return new MenuSelectableItem(resourceInfo, resourceInfo.Name, LoadFile);
        }

        private void LoadFile(ICommonMenuItem item)
        {
            // Items whose ItemData is not a ResourceInfo are ignored.
            if (item.ItemData is ResourceInfo resourceInfo)
            {
                Model.SetTexture(resourceInfo);
                TextureChanged?.Invoke(resourceInfo);
            }
        }
    }
}
