/*
 * Paint button for placing a texture on the canvas. It enters the move-texture view and publishes
 * AugmentedSkyFilterChanged with the current layer and filter DTO. Escape leaves the view through
 * Uncheck.
 */
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Luminar4.Filters.Models.Filters;
using System.Windows.Input;

namespace Luminar4.Filters.ViewModels.Buttons
{
    public class MoveTextureButtonViewModel : PaintButtonViewModel
    {
        public MoveTextureButtonViewModel(FilterModel filterModel)
            : base(filterModel, "Place Object".Translate(), NavigationToViewEnum.MoveTexture)
        {
        }

        /// <summary>
        /// Can also be called directly to publish the event without going through the check
        /// command.
        /// </summary>
        public void StartMoveTexture()
        {
            var options = new FilterChangedParameters(FilterModel.GetCurrentLayer(), FilterModel.GetDTO());
            EventAggregator.GetEvent<AugmentedSkyFilterChanged>().Publish(options);
        }

        protected override void StartPaint()
        {
            StartMoveTexture();
        }

        protected override void OnEscapeKeyDownEvent(KeyEventArgs e)
        {
            Uncheck();
        }
    }
}
