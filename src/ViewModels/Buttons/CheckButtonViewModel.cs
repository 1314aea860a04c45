/*
 * Base for toggle-style filter buttons. It holds a fixed caption, plus a tri-state IsChecked and
 * an IsEnabled flag that raise PropertyChanged only when the value changes. A lazily created
 * CheckCommand hands clicks to the subclass's CheckCommandExecute, which decides the new state.
 */
using Common.MVVM;
using Luminar.Filters.Interfaces;
using Prism.Commands;

namespace Luminar4.Filters.ViewModels.Buttons
{
    public abstract class CheckButtonViewModel : ObservableItem, IFilterItem
    {
        private DelegateCommand _checkCommand;
        private bool _isEnabled = true;
        /// <summary>
        /// Nullable, so it holds neither state until a subclass sets it.
        /// </summary>
        private bool? _isChecked;

        protected abstract void CheckCommandExecute();

        protected CheckButtonViewModel(string buttonText)
        {
            ButtonText = buttonText;
        }

        public string ButtonText { get; }

        /// <summary>
        /// Created on first read and cached, so each button exposes a single command instance.
        /// </summary>
        public DelegateCommand CheckCommand => _checkCommand ?? (_checkCommand = new DelegateCommand(CheckCommandExecute));

        public bool? IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged();
                }
            }
        }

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
    }
}
