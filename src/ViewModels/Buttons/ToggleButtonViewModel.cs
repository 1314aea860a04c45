/*
 * Check button for an effect whose value acts as on/off. Its caption is the effect's name, and a
 * click flips the value between 0 and 1. IsChecked follows the effect, including changes made
 * elsewhere that arrive through ValueChanged.
 */
using Luminar.Filters.Models;
using Common.Infrastructure.Extensions;

namespace Luminar4.Filters.ViewModels.Buttons
{
    public class ToggleButtonViewModel : CheckButtonViewModel
    {
        private readonly EffectModel _effectModel;

        public ToggleButtonViewModel(EffectModel effectModel)
            : base(effectModel.Name)
        {
            _effectModel = effectModel;
            effectModel.ValueChanged += UpdateIsChecked;
            Reinit();
        }

        protected override void CheckCommandExecute()
        {
            // A value close to 1 becomes 0 and any other value becomes 1.
            double newValue = _effectModel.Value.IsCloseTo(1d) ? 0d : 1d;
            _effectModel.UpdateValue(newValue, true);
            UpdateIsChecked();
        }

        public void Reinit()
        {
            UpdateIsChecked();
        }

        private void UpdateIsChecked()
        {
            IsChecked = _effectModel.Value.ToBool();
        }
    }
}
