/*
 * Paint button for placing the sun center. It enters the sun-rays move view and publishes
 * SunLightRaysFilterChanged with the current layer and filter DTO.
 */
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Luminar4.Filters.Models.Filters;
using System.Windows.Input;

namespace Luminar4.Filters.ViewModels.Buttons
{
    public class PaintSunRaysViewModel : PaintButtonViewModel
    {
        public PaintSunRaysViewModel(FilterModel filterModel)
            : base(filterModel, "Place Sun Center".Translate(), NavigationToViewEnum.SunRaysMove)
        {
        }

        protected override void StartPaint()
        {
            var options = new FilterChangedParameters(FilterModel.GetCurrentLayer(), FilterModel.GetDTO());
            EventAggregator.GetEvent<SunLightRaysFilterChanged>().Publish(options);
        }

        /// <summary>
        /// Escape leaves the view through Uncheck, which also removes the Escape subscription.
        /// </summary>
        protected override void OnEscapeKeyDownEvent(KeyEventArgs e)
        {
            Uncheck();
        }
    }
}
