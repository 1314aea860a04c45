/*
 * Paint button that enters the set-orientation view. When it starts, it publishes
 * SetOrientationModeChanged with the filter's current layer and its DTO.
 */
using Common.Core.DataModels.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Luminar4.Filters.Models.Filters;
using System.Windows.Input;

namespace Luminar4.Filters.ViewModels.Buttons
{
    internal class AdjustableGradientButtonViewModel : PaintButtonViewModel
    {
        public AdjustableGradientButtonViewModel(FilterModel model)
           : base(model, "Set Orientation".Translate(), NavigationToViewEnum.SetOrientation)
        {
        }

        protected override void StartPaint()
        {
            var options = new SetOrientationModeChangedParameters(FilterModel.GetCurrentLayer(), FilterModel.GetDTO());
            EventAggregator.GetEvent<SetOrientationModeChanged>().Publish(options);
        }

        /// <summary>
        /// The Escape handler is empty, so this button does not leave the orientation view on that
        /// key.
        /// </summary>
        protected override void OnEscapeKeyDownEvent(KeyEventArgs e)
        {
        }
    }
}
