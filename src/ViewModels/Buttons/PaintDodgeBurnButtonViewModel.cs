/*
 * Paint button that enters the dodge-and-burn painting view and publishes
 * DodgeBurnLayerFilterChanged with the filter's current layer and DTO to start painting.
 */
using Common.Core.DataModels.Filters;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Luminar4.Filters.Models.Filters;
using System.Windows.Input;

namespace Luminar4.Filters.ViewModels.Buttons
{
    internal class PaintDodgeBurnButtonViewModel : PaintButtonViewModel
    {
        public PaintDodgeBurnButtonViewModel(FilterModel filterModel)
           : base(filterModel, "Start Painting".Translate(), NavigationToViewEnum.PaintDodgeBurn)
        {
        }

        protected override void StartPaint()
        {
            var options = new DodgeBurnLayerFilterChangedParameters(FilterModel.GetCurrentLayer(), FilterModel.GetDTO());
            EventAggregator.GetEvent<DodgeBurnLayerFilterChanged>().Publish(options);
        }

        /// <summary>
        /// The Escape handler is empty, so this button does not leave the painting view on that
        /// key.
        /// </summary>
        protected override void OnEscapeKeyDownEvent(KeyEventArgs e)
        {
        }
    }
}
