/*
 * Stand-in for the host's MVVM base classes and menu items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common.Infrastructure.MenuItems;
using Prism.Commands;

namespace Common.MVVM
{
    public abstract class ObservableItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}

namespace Common.Infrastructure.MenuItems
{
    public interface ICommonMenuItem
    {
        string Name { get; set; }
        object ItemData { get; set; }
        bool IsChecked { get; set; }
        ICommand Command { get; }
    }
}

namespace Common.MVVM.DataModels
{
    /// <summary>
    /// A menu entry that passes itself to its action when chosen.
    /// </summary>
    public class MenuSelectableItem : Common.MVVM.ObservableItem, ICommonMenuItem
    {
        private string _name;
        private bool _isChecked;

        public MenuSelectableItem(string name, Action<ICommonMenuItem> action)
            : this(null, name, action)
        {
        }

        public MenuSelectableItem(object itemData, string name, Action<ICommonMenuItem> action)
        {
            ItemData = itemData;
            _name = name;
            Command = action == null ? null : new DelegateCommand(() => action(this));
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public object ItemData { get; set; }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        public ICommand Command { get; }
    }

    /// <summary>
    /// A separator line between menu entries: it has no command and is never checked.
    /// </summary>
    public class MenuSeparatorItem : ICommonMenuItem
    {
        public string Name { get; set; }
        public object ItemData { get; set; }

        public bool IsChecked
        {
            get => false;
            set { }
        }

        public ICommand Command => null;
    }
}
