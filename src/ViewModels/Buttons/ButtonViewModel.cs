/*
 * Base for plain command buttons in a filter panel. It holds a fixed caption and an enabled flag
 * that notifies only on a real change. A lazily created command forwards clicks to the subclass's
 * ButtonCommandExecute.
 */
using Common.MVVM;
using Luminar.Filters.Interfaces;
using Prism.Commands;

namespace Luminar4.Filters.ViewModels.Buttons
{
    public abstract class ButtonViewModel : ObservableItem, IFilterItem
    {
        private bool _isEnabled = true;
        private DelegateCommand _buttonCommand;

        public string ButtonText { get; }

        /// <summary>
        /// Built on first access and then cached, so bindings always see the same command instance.
        /// </summary>
        public DelegateCommand ButtonCommand => _buttonCommand ?? (_buttonCommand = new DelegateCommand(ButtonCommandExecute));

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }

        protected ButtonViewModel(string buttonText)
        {
            ButtonText = buttonText;

        }

        protected abstract void ButtonCommandExecute();
    }
}
