/*
 * When attached to an EffectSlider, sends true through ManipulationCommand when the pointer enters
 * or a thumb drag starts. It sends false when the pointer leaves or a drag ends, so a bound model
 * can tell whether the slider is in use. The false on leave is held back while the thumb is being
 * dragged. It is sent at drag completion instead, if the pointer is then outside, so dragging past
 * the slider's edge keeps the in-use state on.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using Common.Filters.UserControls;
using Prism.Commands;

namespace Luminar4.Filters.Behaviors
{
    public class SliderManipulationBehavior : Behavior<EffectSlider>
    {
        public static readonly DependencyProperty ManipulationCommandProperty = DependencyProperty
            .Register(nameof(ManipulationCommand), typeof(DelegateCommand<bool?>), typeof(SliderManipulationBehavior));

        private Thumb _thumb;

        /// <summary>
        /// Receives true for in use and false for no longer in use; while it is null, the events
        /// have no effect.
        /// </summary>
        public DelegateCommand<bool?> ManipulationCommand
        {
            get => (DelegateCommand<bool?>)GetValue(ManipulationCommandProperty);
            set => SetValue(ManipulationCommandProperty, value);
        }

        /// <summary>
        /// The template is applied first so that SliderThumb exists. Without a thumb, only the
        /// hover events are hooked.
        /// </summary>
        protected override void OnAttached()
        {
            // Trigger style template application
            AssociatedObject.ApplyTemplate();

            AssociatedObject.MouseEnter += OnMouseEnter;
            AssociatedObject.MouseLeave += OnMouseLeave;

            _thumb = AssociatedObject.SliderThumb;
            if (_thumb!=null)
            {
                _thumb.DragStarted += OnDragStarted;
                _thumb.DragCompleted += OnDragCompleted;
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseEnter -= OnMouseEnter;
            AssociatedObject.MouseLeave -= OnMouseLeave;
            
            if (_thumb != null)
            {
                _thumb.DragStarted -= OnDragStarted;
                _thumb.DragCompleted -= OnDragCompleted;
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (_thumb == null || !_thumb.IsDragging)
            {
                ManipulationCommand?.Execute(false);
            }
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            ManipulationCommand?.Execute(true);
        }

        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (!AssociatedObject.IsMouseOver)
            {
                ManipulationCommand?.Execute(false);
            }
        }

        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            ManipulationCommand?.Execute(true);
        }
    }
}
