/*
 * Tests two control view models against their effect models. A toggle button's command flips the
 * effect between 0 and 1, and its IsChecked follows values set on the model directly. A grid
 * slider's manipulation command publishes ShowGridLines on the shared event aggregator, but only
 * when the parameter is true or false.
 */
using System.Collections.Generic;
using Common.Core.DTO;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Luminar.Filters.Models.Effects;
using Luminar4.Filters.ViewModels.Buttons;
using Luminar4.Filters.ViewModels.Sliders;
using Xunit;

namespace Luminar4.Filters.Tests
{
    public class ToggleButtonViewModelTests
    {
        [Theory]
        [InlineData(1, 0)]
        [InlineData(0.4, 1)]
        public void Click_FlipsEffectBetweenZeroAndOne(double value, double expectedValue)
        {
            // The 0.4 row shows that any value other than 1 counts as unchecked, so one click sets
            // it to 1.
            var effect = new ToggleButtonModel(null, new EffectDTO { Name = "Toggle", Value = value });
            var button = new ToggleButtonViewModel(effect);

            button.CheckCommand.Execute();

            Assert.Equal(expectedValue, effect.Value);
            Assert.Equal(expectedValue == 1, button.IsChecked);
        }

        [Fact]
        public void ValueChangedElsewhere_UpdatesIsChecked()
        {
            var effect = new ToggleButtonModel(null, new EffectDTO { Name = "Toggle" });
            var button = new ToggleButtonViewModel(effect);

            // The model is changed without the command, so IsChecked must follow the model itself.
            effect.UpdateValue(1, false);

            Assert.True(button.IsChecked);
        }
    }

    public class GridSliderViewModelTests
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        [InlineData(null)]
        public void ManipulationCommand_PublishesShowGridLinesForTrueOrFalseOnly(bool? value)
        {
            var slider = new GridSliderViewModel(new SliderModel(null, new EffectDTO { Name = "Grid" }));
            var published = new List<bool>();
            var gridEvent = EventContainer.EventInstance.EventAggregator.GetEvent<ShowGridLines>();
            // With keepSubscriberReferenceAlive the stub stores the delegate itself rather than a
            // weak reference to the list.
            var token = gridEvent.Subscribe(published.Add, keepSubscriberReferenceAlive: true);
            try
            {
                slider.ManipulationCommand.Execute(value);
            }
            finally
            {
                // The aggregator is reached through a static member, so the handler is removed
                // even if Execute throws, and later tests see no stale subscriber.
                gridEvent.Unsubscribe(token);
            }

            // A null parameter must publish nothing, so an empty list is expected.
            Assert.Equal(value.HasValue ? new[] { value.Value } : new bool[0], published);
        }
    }
}
