/*
 * Builds the sky replacement texture menu from a textures model, in this order: a download entry,
 * a show-custom-skies entry, the custom items, the model's resources in the order the model
 * returns them, and a custom sky loader, with separators between the groups. The header is
 * translated sky selection text, and the name is the model's name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Core.DataModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.Models.Textures;

namespace Luminar4.Filters.ViewModels.Textures
{
	public class SkyReplacementTexturesViewModel : TexturesViewModel
	{
		/// <summary>
		/// Field initializers translate these captions once per instance, before the constructor
		/// body runs.
		/// </summary>
		private readonly string _loadCustomSkyMenuItemText = "Load Custom Sky Image...".Translate();
		private readonly string _downloadNewSkyMenuItemText = "Download New Sky Images...".Translate();
		private readonly string _showText = "Show Custom Skies...".Translate();


		public SkyReplacementTexturesViewModel(ITexturesModel model)
				: base(model)
		{
		}

		protected override string HeaderText => "Sky Selection".Translate();

		public override string GetName()
		{
			return Model.Name;
		}

		protected override ObservableCollection<ICommonMenuItem> GetMenuItems()
		{
			IReadOnlyCollection<ResourceInfo> resources = Model.GetResources();
			var items = new ObservableCollection<ICommonMenuItem>();
			items.Add(new MenuSelectableItem(_downloadNewSkyMenuItemText, DownloadNewSky));
			items.Add(DropDownButtonViewModel.MenuSeparator);
			items.Add(new MenuSelectableItem(_showText, ShowCustomItems));
			items.Add(DropDownButtonViewModel.MenuSeparator);
			items.AddRange(GetCustomItems());
			// Resources are added unsorted, so the menu keeps the model's own order.
			foreach (ResourceInfo item in resources)
			{
				items.Add(CreateMenuItem(item));
			}
			items.Add(DropDownButtonViewModel.MenuSeparator);
			items.Add(new MenuSelectableItem(_loadCustomSkyMenuItemText, LoadCustomTexture));
			return items;
		}

		private void DownloadNewSky(ICommonMenuItem item)
		{
			// Opens the new-sky-images URL that the shared UrlManager instance supplies.
			UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlGetNewSkyImages());
		}
	}
}
