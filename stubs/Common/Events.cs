/*
 * Stand-in for the host's events, published through the shared event aggregator.
 */
using System.Windows.Input;
using Common.Core.DataModels.Filters;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    public class CurrentLayerChanged : PubSubEvent<ILayer>
    {
    }

    public class SetOrientationModeChanged : PubSubEvent<SetOrientationModeChangedParameters>
    {
    }

    public class DodgeBurnLayerFilterChanged : PubSubEvent<DodgeBurnLayerFilterChangedParameters>
    {
    }

    public class PlaceCenterModeChanged : PubSubEvent<PlaceCenterModeChangedParameters>
    {
    }

    public class AugmentedSkyFilterChanged : PubSubEvent<FilterChangedParameters>
    {
    }

    public class SunLightRaysFilterChanged : PubSubEvent<FilterChangedParameters>
    {
    }
}

namespace Common.Infrastructure.Events.Navigation
{
    public class NavigationToModuleEvent : PubSubEvent<NavigationToViewEnum>
    {
    }
}

namespace Common.Infrastructure.Events.KeyDownEvents
{
    public class EscapeKeyDownEvent : PubSubEvent<KeyEventArgs>
    {
    }
}

namespace Common.Infrastructure.Events.UIEvents
{
    public class ShowGridLines : PubSubEvent<bool>
    {
    }
}
