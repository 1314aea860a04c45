/*
 * Shared builders for the test classes: filter and effect DTO helpers, a FiltersFactory wired the
 * way the tests need, a view factory that keeps every view it makes, and a dispatcher that only
 * queues work. Tests index effects by position, so the order of helper arguments matters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Core.DTO;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Luminar.Filters.Interfaces;
using Luminar4.Filters.Factories;
using Luminar4.Filters.Interfaces;
using Luminar4.Filters.ViewModels;
using Xunit;

// Several areas share the host's singletons (navigation, event aggregator, settings).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Luminar4.Filters.Tests
{
    /// <summary>
    /// Filter DTOs as the host fills them, and the module's factories joined as the host joins
    /// them, with a view factory that records the view models (WPF views do not load under Mono).
    /// </summary>
    internal static class TestFilters
    {
        public static MainFilterDTO Create(FilterType filterType, params EffectDTO[] effects)
        {
            // Name comes from the enum name, and NameOriginal adds "Original" to it, so LutMapping
            // gives "LutMappingOriginal". The effects are appended in argument order.
            var filter = new MainFilterDTO { FilterType = filterType, Name = filterType.ToString(), NameOriginal = filterType + "Original" };
            filter.Effects.AddRange(effects);
            return filter;
        }

        public static EffectDTO Slider(string paramName, double value = 0)
        {
            // Value and DefaultValue are set to the same number, so each slider starts at its
            // default.
            return new EffectDTO { EffectType = EffectType.Slider, ParamName = paramName, Name = paramName, EffectName = "MIPL" + paramName, Value = value, DefaultValue = value };
        }

        public static EffectDTO HiddenTexture()
        {
            // A hidden OptionalData effect with no data yet, which texture and LUT panels fill in.
            return new EffectDTO { EffectType = EffectType.OptionalData, ParamName = "Texture", Name = "Texture", IsHidden = true };
        }

        public static MainFilterDTO SplitToning()
        {
            // The six sliders come in this order: Amount, two highlight sliders, two shadow
            // sliders, then Balance.
            return Create(FilterType.SplitToning, Slider("Amount"), Slider("HighlightsHue"), Slider("HighlightsSaturation"),
                Slider("ShadowsHue"), Slider("ShadowsSaturation"), Slider("Balance"));
        }

        public static FiltersFactory CreateFactory(RecordingViewFactory viewFactory, IPathsProvider pathsProvider = null)
        {
            var dispatcher = new ApplicationDispatcher();
            // Without a paths provider, the factory falls back to the relative folders "resources"
            // and "user".
            return new FiltersFactory(new EffectsFactory(dispatcher), viewFactory, dispatcher, pathsProvider ?? new PathsProvider("resources", "user"));
        }
    }

    internal class RecordingViewFactory : IFilterViewFactory
    {
        public List<RecordedView> Views { get; } = new List<RecordedView>();

        /// <summary>
        /// Every call builds and appends a new RecordedView, so Views.Count equals the number of
        /// views built.
        /// </summary>
        public IFilterView GetFilterView(FilterType filterType, FilterViewModel viewModel)
        {
            var view = new RecordedView(filterType, viewModel);
            Views.Add(view);
            return view;
        }
    }

    internal class RecordedView : IFilterView
    {
        public RecordedView(FilterType filterType, FilterViewModel viewModel)
        {
            FilterType = filterType;
            ViewModel = viewModel;
        }

        public FilterType FilterType { get; }
        public FilterViewModel ViewModel { get; }
    }

    /// <summary>
    /// Queues dispatched actions; a test takes them and runs them itself.
    /// </summary>
    internal class QueueDispatcher : IDispatcher
    {
        /// <summary>
        /// A BlockingCollection defaults to a ConcurrentQueue, so actions come out in the order
        /// they were dispatched.
        /// </summary>
        private readonly BlockingCollection<Action> _pending = new BlockingCollection<Action>();

        public Task InvokeAsync(Action action)
        {
            _pending.Add(action);
            // Returns a completed task at once, so a caller awaiting it goes on before the action
            // has run.
            return Task.CompletedTask;
        }

        public Action TakeNext(int timeoutMilliseconds = 5000)
        {
            // Returns null when nothing is queued within the timeout, which is 5000 ms by default.
            return _pending.TryTake(out var action, timeoutMilliseconds) ? action : null;
        }
    }
}
