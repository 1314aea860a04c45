/*
 * Holds one tab's translated caption, its color string and an observable copy of its filter items,
 * all set once in the constructor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Localizer.Helpers;
using Common.MVVM;
using Luminar.Filters.Interfaces;

namespace Luminar4.Filters.ViewModels
{
	public class TabViewModel : ObservableItem, IFilterItem
	{
		public string Caption
		{
			get;
		}

		public string Color
		{
			get;
		}

		public ObservableCollection<IFilterItem> Items
		{
			get;
		}

		public TabViewModel(string caption, string color, IEnumerable<IFilterItem> items)
		{
			Caption = caption.Translate();
			Color = color;
			Items = new ObservableCollection<IFilterItem>(items);
		}
	}
}
