/*
 * Tests when three filters count as applicable. Portrait and skin enhancers read their feature
 * from the image layer, and sky replacement reads it from the adjustment layer. CheckFilterEnable
 * clears CanEnableFilter at once and posts the real check to the dispatcher. Only when that posted
 * action runs, and only for a true answer, is FilterApplicableChanged raised.
 */
using System.Collections.Generic;
using Common.Core.Documents;
using Common.Core.DTO;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Luminar.Filters.Models;
using FilterModel = Luminar4.Filters.Models.Filters.FilterModel;
using Luminar4.Filters.Factories;
using Luminar4.Filters.Models.Filters;
using Luminar4.Filters.Models.Filters.Sky;
using Xunit;

namespace Luminar4.Filters.Tests
{
    public class FilterApplicabilityTests
    {
        private readonly QueueDispatcher _dispatcher = new QueueDispatcher();
        /// <summary>
        /// CreateFilter changes these layers' flags; xUnit builds a new test-class instance per
        /// test, so the flags do not carry over between rows.
        /// </summary>
        private readonly Layer _lastImageLayer = new Layer { LayerType = LayerTypeEnum.Image };
        private readonly Layer _currentLayer = new Layer { LayerType = LayerTypeEnum.Adjustment };
        private readonly ImageDocument _document;

        public FilterApplicabilityTests()
        {
            // The image layer comes first and the adjustment layer second.
            _document = new ImageDocument(_lastImageLayer, _currentLayer);
        }

        // Only the layer the filter should ask about has its feature; the other layer has every feature.
        private FilterModel CreateFilter(string kind, bool askedLayerHasFeature)
        {
            var askedLayer = kind == "Sky" ? _currentLayer : _lastImageLayer;
            var otherLayer = askedLayer == _currentLayer ? _lastImageLayer : _currentLayer;
            otherLayer.HasSky = otherLayer.HasSkin = otherLayer.HasPortrait = true;
            // Only the feature of this kind is set on the asked layer; the other two are cleared,
            // so a filter that read a different feature would see false.
            askedLayer.HasPortrait = askedLayerHasFeature && kind == "Portrait";
            askedLayer.HasSkin = askedLayerHasFeature && kind == "Skin";
            askedLayer.HasSky = askedLayerHasFeature && kind == "Sky";

            var dto = new MainFilterDTO { Name = kind };
            var factory = new EffectsFactory(_dispatcher);
            switch (kind)
            {
                case "Portrait":
                    return new PortraitEnhancerFilterModel(new FiltersGroupModel(), dto, _document, null, factory, _dispatcher);
                case "Skin":
                    return new SkinEnhancerFilterModel(new FiltersGroupModel(), dto, _document, null, factory, _dispatcher);
                default:
                    return new SkyReplacementFilterModel(new FiltersGroupModel(), dto, _document, null, factory, _dispatcher, new PathsProvider("/r", "/u"));
            }
        }

        [Theory]
        [InlineData("Portrait")]
        [InlineData("Skin")]
        [InlineData("Sky")]
        public void CheckFilterEnable_AskedLayerHasFeature_RaisesApplicableThroughDispatcher(string kind)
        {
            var filter = CreateFilter(kind, true);
            var raised = new List<bool>();
            filter.FilterApplicableChanged += raised.Add;

            filter.CheckFilterEnable(_document);
            // The action is taken out before it runs, so the empty check below proves the event is
            // not raised synchronously.
            var dispatched = _dispatcher.TakeNext();
            Assert.Empty(raised);
            dispatched();

            Assert.Equal(new[] { true }, raised);
            Assert.True(filter.CanEnableFilter);
        }

        [Theory]
        [InlineData("Portrait")]
        [InlineData("Skin")]
        [InlineData("Sky")]
        public void CheckFilterEnable_OnlyOtherLayerHasFeature_StaysNotApplicableWithoutEvent(string kind)
        {
            var filter = CreateFilter(kind, false);
            var raised = new List<bool>();
            filter.FilterApplicableChanged += raised.Add;

            filter.CheckFilterEnable(_document);
            // The posted check still runs, but a false answer raises nothing.
            _dispatcher.TakeNext()();

            // A filter that read the wrong layer would find the feature there and fail this row.
            Assert.Empty(raised);
            Assert.False(filter.CanEnableFilter);
        }

        [Theory]
        [InlineData("Portrait")]
        [InlineData("Skin")]
        [InlineData("Sky")]
        public void CheckFilterEnable_ClearsFlagSoSameAnswerIsRaisedAgain(string kind)
        {
            var filter = CreateFilter(kind, true);
            var raised = new List<bool>();
            filter.FilterApplicableChanged += raised.Add;
            filter.CheckFilterEnable(_document);
            _dispatcher.TakeNext()();

            filter.CheckFilterEnable(_document);
            // The second call resets the flag before its check runs, so the repeated true counts
            // as a change and is raised again.
            Assert.False(filter.CanEnableFilter);
            _dispatcher.TakeNext()();

            Assert.Equal(new[] { true, true }, raised);
            Assert.True(filter.CanEnableFilter);
        }
    }
}
