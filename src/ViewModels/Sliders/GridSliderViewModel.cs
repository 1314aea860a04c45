/*
 * Slider view model with a manipulation command that takes a nullable flag and publishes it as a
 * ShowGridLines event through the shared Prism event aggregator, so subscribers can show or hide
 * grid lines.
 */
using Common.Filters.Interfaces;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Luminar.Filters.ViewModels.BaseEffects;
using Prism.Commands;
using Prism.Events;

namespace Luminar4.Filters.ViewModels.Sliders
{
    public class GridSliderViewModel : SliderViewModel
    {
        protected DelegateCommand<bool?> _manipulationCommand;

        public GridSliderViewModel(ISliderEffectModel effect)
            :base(effect)
        {

        }

        /// <summary>
        /// The command is created lazily on first read. Subclasses can replace it through the
        /// protected setter, which raises PropertyChanged so bindings pick up the new command.
        /// </summary>
        public virtual DelegateCommand<bool?> ManipulationCommand
        {
            get
            {
                if (_manipulationCommand is null)
                {
                    _manipulationCommand = new DelegateCommand<bool?>(ManipulationCommandExecute);
                }

                return _manipulationCommand;
            }
            protected set
            {
                _manipulationCommand = value;
                RaisePropertyChanged();
            }
        }

        protected virtual void ManipulationCommandExecute(bool? value)
        {
            // A null parameter publishes nothing; true or false is passed through to subscribers
            // unchanged.
            if (value.HasValue)
            {
                EventContainer.EventInstance.EventAggregator.GetEvent<ShowGridLines>().Publish(value.Value);
            }
        }
    }
}
