/*
 * Check button that switches an effect between 0 and 1 and keeps IsChecked equal to the effect's
 * value read as a bool. Switching it off also navigates back to the main view.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Luminar.Filters.Models;

namespace Luminar4.Filters.ViewModels.Buttons
{
    internal class EnableBWButtonViewModel : CheckButtonViewModel
    {
        private readonly EffectModel _effectModel;

        public EnableBWButtonViewModel(EffectModel effectModel)
            : base("Convert to B&W".Translate())
        {
            _effectModel = effectModel;
            Reinit();
        }

        public void Reinit()
        {
            // Value is a double, so this call picks the double overload, which syncs the check
            // mark with the effect as it is.
            SetEnabled(_effectModel.Value);
        }

        public void SetEnabled(bool isEnabled)
        {
            SetEnabled(isEnabled ? 1.0 : 0.0);
        }

        protected override void CheckCommandExecute()
        {
            // A value close to 1 becomes 0 and anything else becomes 1, so, for example, 0.4 turns
            // into 1.
            double newValue = _effectModel.Value.IsCloseTo(1d) ? 0d : 1d;
            ExitBrushModeIfNeed(newValue);
            SetEnabled(newValue);
        }

        private void SetEnabled(double newValue)
        {
            // The model is updated only when the value really differs, but IsChecked is refreshed
            // on every call.
            if (_effectModel.Value.IsNotCloseTo(newValue))
            {
                _effectModel.UpdateValue(newValue, true);
            }

            IsChecked = _effectModel.Value.ToBool();
        }

        private static void ExitBrushModeIfNeed(double newValue)
        {
            // Only a switch to off leaves the current mode, by navigating to Main.
            if (!newValue.ToBool())
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Main);
            }
        }
    }
}
