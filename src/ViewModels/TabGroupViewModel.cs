/*
 * Wraps the given tab view models in an observable collection so the group can be bound and listed
 * as a filter item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.MVVM;
using Luminar.Filters.Interfaces;

namespace Luminar4.Filters.ViewModels
{
	public class TabGroupViewModel : ObservableItem, IFilterItem
	{
		public ObservableCollection<ObservableItem> Tabs
		{
			get;
		}

		public TabGroupViewModel(List<TabViewModel> tabs)
		{
			Tabs = new ObservableCollection<ObservableItem>(tabs);
		}
	}
}
