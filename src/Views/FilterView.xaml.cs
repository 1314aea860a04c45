/*
 * Settings panel of one filter over its FilterViewModel. The code here only turns mouse and slider
 * input into the curve editor's commands: pointer positions go to the commands in unit
 * coordinates (Y pointing up), and an adjuster slider previews while it is dragged and commits
 * when it is let go, or at once when a click on its track or a key moves it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Luminar.Filters.Interfaces;
using Luminar.Filters.ViewModels.Filters.CurvesHelpers;
using Luminar4.Filters.ViewModels;
using Prism.Commands;
using CommonFilterType = Common.Infrastructure.Enums.FilterType;

namespace Luminar4.Filters.Views
{
    public partial class FilterView : UserControl, IFilterView
    {
        public FilterView(CommonFilterType filterType, FilterViewModel viewModel)
        {
            FilterType = filterType;
            InitializeComponent();
            DataContext = viewModel;
        }

        public CommonFilterType FilterType { get; }

        private void OnAdvancedExpanded(object sender, RoutedEventArgs e)
        {
            ((FilterViewModel)DataContext).AdvancedSettingsOpenedCommand.Execute();
        }

        #region Curves

        private static Point? GetUnitPoint(FrameworkElement container, MouseEventArgs e)
        {
            var position = e.GetPosition(container);
            return new Point(position.X / container.ActualWidth, 1 - position.Y / container.ActualHeight);
        }

        private void OnCurveMouseDown(object sender, MouseButtonEventArgs e)
        {
            var container = (FrameworkElement)sender;
            if (!(container.DataContext is CurveDataViewModel curve))
            {
                return;
            }

            var point = GetUnitPoint(container, e);
            var isKnot = e.OriginalSource is FrameworkElement element && element.DataContext is ObservablePoint;
            if (isKnot && e.ClickCount == 2)
            {
                curve.KnotMouseDoubleClickCommand.Execute(point);
                return;
            }

            if (isKnot)
            {
                curve.KnotMouseDownCommand.Execute(point);
            }
            else
            {
                curve.ContainerMouseDownCommand.Execute(point);
            }
            container.CaptureMouse();
        }

        private void OnCurveMouseMove(object sender, MouseEventArgs e)
        {
            var container = (FrameworkElement)sender;
            if (container.IsMouseCaptured && container.DataContext is CurveDataViewModel curve)
            {
                curve.ContainerMouseMoveCommand.Execute(GetUnitPoint(container, e));
            }
        }

        private void OnCurveMouseUp(object sender, MouseButtonEventArgs e)
        {
            var container = (FrameworkElement)sender;
            if (container.IsMouseCaptured && container.DataContext is CurveDataViewModel curve)
            {
                container.ReleaseMouseCapture();
                curve.KnotMouseUpCommand.Execute(GetUnitPoint(container, e));
            }
        }

        private void OnAdjusterValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slider = (Slider)sender;
            var thumb = (slider.Template?.FindName("PART_Track", slider) as Track)?.Thumb;
            var adjuster = GetAdjusterCommands(slider);
            if (thumb != null && thumb.IsDragging)
            {
                adjuster.preview?.Execute(e.NewValue);
            }
            else if (adjuster.value != e.NewValue)
            {
                // A value that the binding brings from the curve is not sent back.
                adjuster.update?.Execute(e.NewValue);
            }
        }

        private void OnAdjusterDragCompleted(object sender, DragCompletedEventArgs e)
        {
            var slider = (Slider)sender;
            GetAdjusterCommands(slider).update?.Execute(slider.Value);
        }

        /// <summary>
        /// The slider's Tag names its adjuster of the selected curve: Black, Gray or White, with
        /// the curve's value of it.
        /// </summary>
        private static (DelegateCommand<double?> preview, DelegateCommand<double?> update, double? value) GetAdjusterCommands(Slider slider)
        {
            var curve = (slider.DataContext as CurvesViewModel)?.SelectedCurve;
            switch (curve == null ? null : slider.Tag as string)
            {
                case "Black":
                    return (curve.BlackValuePreviewUpdateCommand, curve.BlackValueUpdateCommand, curve.Black);
                case "Gray":
                    return (curve.GrayValuePreviewUpdateCommand, curve.GrayValueUpdateCommand, curve.Gray);
                case "White":
                    return (curve.WhiteValuePreviewUpdateCommand, curve.WhiteValueUpdateCommand, curve.White);
                default:
                    return (null, null, null);
            }
        }

        #endregion Curves
    }
}
