/*
 * A paint-style toggle button, labeled with the translated "Choose Subject" text, that publishes a
 * place-center mode event when painting starts and unchecks itself when Escape is pressed.
 */
using Common.Core.Events.DocumentEvents;
using Common.Core.DataModels.Filters;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Luminar4.Filters.Models.Filters;
using System;
using System.Windows.Input;
using Luminar4.Filters.ViewModels.Buttons;
using Prism.Events;

namespace Luminar4.Filters.Models.Effects
{
	public class PlaceCenterViewModel : PaintButtonViewModel
	{
		public PlaceCenterViewModel(FilterModel model, Action<ILayout> layoutChanged) : base(model, "Choose Subject".Translate(), NavigationToViewEnum.LuminarViewSkyEditorMove)
		{
		}
		protected override void StartPaint()
		{
			// Subscribers receive the filter's current layer and data as they are at the moment
			// painting begins.
			var parameters = new PlaceCenterModeChangedParameters(FilterModel.GetCurrentLayer(), FilterModel.GetDTO());
			EventAggregator.GetEvent<PlaceCenterModeChanged>().Publish(parameters);
		}
		protected override void OnEscapeKeyDownEvent(KeyEventArgs e)
		{
			Uncheck();
		}
	}
}
