/*
 * Builds the sky-object texture menu from a textures model, in this order: a download entry, a
 * show-custom-objects entry, the custom items, the model's resources ordered by name, and a
 * custom-image loader, with separators between the groups. Only .jpeg, .jpg and .png extensions
 * are offered for loadable textures. The header is translated text, and the name comes from the
 * model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Core.DataModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.Models.Textures;

namespace Luminar4.Filters.ViewModels.Textures
{
	internal class AugmentedSkyTexturesViewModel : TexturesViewModel
	{
		/// <summary>
		/// These captions are translated once, when the view model is created, and reused each time
		/// the menu is rebuilt.
		/// </summary>
		private readonly string _downloadNewSkyObjectMenuItemText = "Download New Sky Objects...".Translate();
		private readonly string _showText = "Show Custom Sky Objects...".Translate();

		public AugmentedSkyTexturesViewModel(TexturesModel model)
			: base(model)
		{
		}

		protected override ObservableCollection<ICommonMenuItem> GetMenuItems()
		{
			IReadOnlyCollection<ResourceInfo> resources = Model.GetResources();
			var items = new ObservableCollection<ICommonMenuItem>();
			items.Add(new MenuSelectableItem(_downloadNewSkyObjectMenuItemText, OnDownloadNewSkyObject));
			items.Add(DropDownButtonViewModel.MenuSeparator);
			items.Add(new MenuSelectableItem(_showText, ShowCustomItems));
			items.Add(DropDownButtonViewModel.MenuSeparator);
			items.AddRange(GetCustomItems());
			// Sorting by Name ignores the order in which the model returns resources; for example,
			// B then A is listed as A, B.
			foreach (ResourceInfo item in resources.OrderBy(x => x.Name))
			{
				items.Add(CreateMenuItem(item));
			}
			items.Add(DropDownButtonViewModel.MenuSeparator);
			// Unlike the field captions, this caption is translated on every call.
			items.Add(new MenuSelectableItem("Load Custom Image...".Translate(), LoadCustomTexture));
			return items;
		}

		protected override IEnumerable<string> GetSupportedTextureExtensions()
		{
			yield return ".jpeg";
			yield return ".jpg";
			yield return ".png";
		}

		protected override string HeaderText => "Object Selection".Translate();

		private void OnDownloadNewSkyObject(ICommonMenuItem item)
		{
			UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlGetNewAugmentedSkyObjects());
		}

		public override string GetName()
		{
			return Model.Name;
		}
	}
}
