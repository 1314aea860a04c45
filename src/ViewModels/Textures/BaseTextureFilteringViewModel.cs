/*
 * Builds and maintains the category filter menu for a texture collection: Show All, a separator,
 * one translated entry per category, another separator and a Show Custom entry. Picking a category
 * or Show All filters the collection through it. Show Custom sends an analytics event and asks the
 * model to show custom items. When the categories change, the menu is rebuilt and the previous
 * selection is restored by name where possible. Its command is then run again so the collection's
 * filter matches.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Luminar4.Filters.Models.Textures;
using System.Windows.Input;
using Luminar4.Filters.Interfaces;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Helpers;
using Common.MVVM;

namespace Luminar4.Filters.ViewModels.Textures
{
    public abstract class BaseTextureFilteringViewModel : ObservableItem, IPopupItem
    {
        private readonly ITexturesModel _model;
        private ICommonMenuItem _selectedCategory;
        private ICommonMenuItem _showCustomTexturesMenuItem;
        private ICommonMenuItem _showAllMenuItem;
        private IReadOnlyCollection<ICommonMenuItem> _filteringItems;

        protected BaseTextureItemsCollectionViewModel TexturesCollection { get; }

        protected abstract string ShowCustomText { get; }

        protected abstract string ShowAllText { get; }

        public IReadOnlyCollection<ICommonMenuItem> FilteringItems
        {
            get => _filteringItems;

            private set => SetProperty(ref _filteringItems, value);
        }

        public ICommonMenuItem SelectedCategory
        {
            get => _selectedCategory;
            set => SetProperty(ref _selectedCategory, value);
        }

        protected BaseTextureFilteringViewModel(ITexturesModel model, BaseTextureItemsCollectionViewModel texturesCollection)
        {
            _model = model;
            TexturesCollection = texturesCollection;

            // GetTextureCategories and the abstract labels are called from this constructor, so
            // overrides must not depend on state set later in a derived constructor.
            var textureCategories = GetTextureCategories().ToArray();
            FilteringItems = GetFilteringItems(textureCategories);
        }

        public void UpdateTextureCategories()
        {
            var textureCategories = GetTextureCategories().ToArray();
            // Only string ItemData values are compared, and both sides are sorted, so a change in
            // order alone causes no rebuild, while adding or removing a category does.
            var currentCategories = FilteringItems
                .Select(x => x.ItemData)
                .OfType<string>()
                .OrderBy(x => x);

            var isSameOrder = textureCategories
                .OrderBy(x => x)
                .SequenceEqual(currentCategories);

            if (isSameOrder)
                return;

            SetFilteringItems(textureCategories);
        }

        internal void ResetSelectedCategory()
        {
            // The first item is always the Show All entry that GetFilteringItems adds first.
            SelectedCategory = FilteringItems.First();
        }

        internal void ResetFilteringItems()
        {
            var textureCategories = GetTextureCategories().ToArray();
            SetFilteringItems(textureCategories);
        }

        private void SetFilteringItems(string[] categoriesFromDisk)
        {
            // The name is remembered before the rebuild so the same category can be selected again
            // among the new items; if it is gone, the first item, Show All, is chosen.
            var currentCategory = SelectedCategory.Name;

            FilteringItems = GetFilteringItems(categoriesFromDisk);

            var selectedMenuItem = FindCategoryByName(currentCategory) ?? FilteringItems.FirstOrDefault();
            SelectedCategory = selectedMenuItem;

            // Running the chosen item's command reapplies its filter to the collection for the
            // rebuilt menu.
            ExecuteCommand(selectedMenuItem);
        }

        protected virtual IEnumerable<string> GetTextureCategories()
        {
            // Built-in categories come first, in the order they first appear, then custom
            // categories sorted by name with "Custom" last, since OrderBy on a bool puts false
            // before true.
            return TexturesCollection.AllTextureItems
                .Where(texture => !texture.IsCustom)
                .GroupBy(texture => texture.Category)
                .Concat(TexturesCollection.AllTextureItems
                    .Where(texture => texture.IsCustom)
                    .GroupBy(texture => texture.Category)
                    .OrderBy(x => x.Key.Equals("Custom")) // show custom at last position
                    .ThenBy(x => x.Key)) //sort categories by name
                .Select(x => x.Key);
        }

        private IReadOnlyCollection<ICommonMenuItem> GetFilteringItems(IEnumerable<string> textureCategories)
        {
            var result = new List<ICommonMenuItem>();

            // The Show All and Show Custom items are created once and reused on every rebuild, so
            // they keep their identity across menu updates.
            if (_showAllMenuItem == null)
                _showAllMenuItem = new SelectableMenuItem(ShowAllText, ShowAll);

            if (_showCustomTexturesMenuItem == null)
                _showCustomTexturesMenuItem = new NotSelectableMenuItem(ShowCustomText, ShowCustom);

            result.Add(_showAllMenuItem);
            result.Add(new MenuSeparator());
            foreach (var category in textureCategories)
            {
                result.Add(new SelectableMenuItem(category, TranslatorExtension.Translate(category), FilterTextures));
            }

            result.Add(new MenuSeparator());
            result.Add(_showCustomTexturesMenuItem);

            return result;
        }

        private void FilterTextures(ICommonMenuItem item)
        {
            if (item.ItemData is string category)
                TexturesCollection.FilterTextures(category);
        }

        private void ShowCustom()
        {
            Analytics.Send(AnalyticsEventsEnum.PresetCustomOpen, null, "");
            _model.ShowCustomItems();
        }

        private void ShowAll(ICommonMenuItem _)
        {
            TexturesCollection.ShowAllTextures();
        }

        private ICommonMenuItem FindCategoryByName(string currentCategory) =>
            FilteringItems.FirstOrDefault(x => currentCategory.Equals(x.Name));

        private static void ExecuteCommand(ICommonMenuItem menuItem)
        {
            // A null item, or a command that is not an ICommand, is ignored.
            if (!(menuItem?.Command is ICommand command))
                return;
            command.Execute(menuItem);
        }
    }
}
