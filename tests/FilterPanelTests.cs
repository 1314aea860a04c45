/*
 * Drives FiltersFactory.GetView end to end, with a RecordingViewFactory that keeps every view
 * built so each test can reach the FilterViewModel behind it. The tests cover view caching, where
 * calls made before Reset each build a new view and after Reset the first stored view for that key
 * comes back. Layer type and raw flag tell the keys apart. Other tests check how panel groups
 * split between Items and AdvancedItems, how the Reset, Delete and Edit Mask commands act on LUT
 * and B&W filters, and how a sky filter panel follows the document's current layer.
 */
using System.ComponentModel;
using System.Linq;
using Common.Core.Documents;
using Common.Core.DTO;
using Common.Core.Enums;
using Common.Filters.DataModels;
using Common.Infrastructure.Enums;
using Luminar.Filters.Models;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar.Filters.ViewModels.Effects;
using Luminar4.Filters.ViewModels.Buttons;
using Xunit;

namespace Luminar4.Filters.Tests
{
    public class FilterPanelTests
    {
        /// <summary>
        /// The recorder belongs to this test instance, so Views only counts views built during the
        /// current test.
        /// </summary>
        private readonly RecordingViewFactory _viewFactory = new RecordingViewFactory();

        [Fact]
        public void GetView_FilterWithoutEffects_GivesNoView()
        {
            var factory = TestFilters.CreateFactory(_viewFactory);

            // A Curves filter with no effects must yield null without ever calling the view
            // factory.
            var view = factory.GetView(new FiltersGroupModel(), TestFilters.Create(FilterType.Curves), new ImageDocument(), null, null, null);

            Assert.Null(view);
            Assert.Empty(_viewFactory.Views);
        }

        /// <summary>
        /// All three calls use the same layer and filter kind, so they share one key.
        /// </summary>
        [Fact]
        public void GetView_SameKeyTwice_BuildsTwiceAndResetHandsTheStoredViewBack()
        {
            var factory = TestFilters.CreateFactory(_viewFactory);
            var layer = new Layer { LayerType = LayerTypeEnum.Image };

            var first = factory.GetView(new FiltersGroupModel(), TestFilters.SplitToning(), new ImageDocument(layer), null, layer, null);
            var second = factory.GetView(new FiltersGroupModel(), TestFilters.SplitToning(), new ImageDocument(layer), null, layer, null);
            factory.Reset();
            var afterReset = factory.GetView(new FiltersGroupModel(), TestFilters.SplitToning(), new ImageDocument(layer), null, layer, null);

            // The two calls before Reset must give distinct views. The count of 2 is checked after
            // the third call, so the call after Reset must build nothing and hand back the first
            // view.
            Assert.NotSame(first, second);
            Assert.Equal(2, _viewFactory.Views.Count);
            Assert.Same(first, afterReset);
        }

        /// <summary>
        /// The first case differs only in layer type (Image versus Adjustment) and the second only
        /// in the raw flag. In each case the call after Reset must not return the first view, so
        /// the two layers must map to different keys.
        /// </summary>
        [Theory]
        [InlineData(LayerTypeEnum.Image, false, LayerTypeEnum.Adjustment, false)]
        [InlineData(LayerTypeEnum.Image, false, LayerTypeEnum.Image, true)]
        public void GetView_LayerKindOrRawDiffers_UsesAnotherKey(LayerTypeEnum firstType, bool firstRaw, LayerTypeEnum secondType, bool secondRaw)
        {
            var factory = TestFilters.CreateFactory(_viewFactory);
            var firstLayer = new Layer { LayerType = firstType, ImageSource = new LayerImageSource { IsRaw = firstRaw } };
            var secondLayer = new Layer { LayerType = secondType, ImageSource = new LayerImageSource { IsRaw = secondRaw } };

            var first = factory.GetView(new FiltersGroupModel(), TestFilters.SplitToning(), new ImageDocument(firstLayer), null, firstLayer, null);
            factory.Reset();
            var second = factory.GetView(new FiltersGroupModel(), TestFilters.SplitToning(), new ImageDocument(secondLayer), null, secondLayer, null);

            Assert.NotSame(first, second);
        }

        [Fact]
        public void GetView_PanelGroups_EachStandsOnlyInItsOwnList()
        {
            var factory = TestFilters.CreateFactory(_viewFactory);
            var filter = TestFilters.Create(FilterType.Curves, TestFilters.HiddenTexture());
            // The collection initializer adds into the Effects list the group already holds. Both
            // groups share the one hidden texture effect.
            filter.EffectsGroups.Add(new EffectsGroup { GroupName = "Main", GroupType = EffectsGroupType.Panel, Effects = { filter.Effects[0] } });
            filter.EffectsGroups.Add(new EffectsGroup { GroupName = "More", GroupType = EffectsGroupType.Panel, IsAdvanced = true, Effects = { filter.Effects[0] } });

            // The cast holds because the recording factory always returns a RecordedView.
            var view = (RecordedView)factory.GetView(new FiltersGroupModel(), filter, new ImageDocument(), null, null, null);

            // Only the non-advanced Main header may appear in Items, and only the IsAdvanced More
            // header in AdvancedItems.
            Assert.Equal(new[] { "Main" }, view.ViewModel.Items.OfType<GroupHeaderViewModel>().Select(x => x.Name));
            Assert.Equal(new[] { "More" }, view.ViewModel.AdvancedItems.OfType<GroupHeaderViewModel>().Select(x => x.Name));
        }

        [Fact]
        public void ResetCommand_LutMapping_ClearsTheLoadedFileAndTheTexture()
        {
            var factory = TestFilters.CreateFactory(_viewFactory);
            var filter = TestFilters.Create(FilterType.LutMapping, TestFilters.HiddenTexture());
            var view = (RecordedView)factory.GetView(new FiltersGroupModel(), filter, new ImageDocument(), null, null, null);
            var loader = Assert.IsType<LutLoaderViewModel>(view.ViewModel.Items[0]);

            loader.Load("/luts/Film.cube");
            // The loaded path is captured before Reset, so the test proves the load took effect
            // before the reset cleared it.
            var loaded = loader.Image;
            // Reset must clear the loader image and both OptionalData and OptionalDataInfo on the
            // texture effect.
            view.ViewModel.ResetCommand.Execute();

            Assert.Equal("/luts/Film.cube", loaded);
            Assert.Null(loader.Image);
            Assert.Null(filter.Effects[0].OptionalData);
            Assert.Null(filter.Effects[0].OptionalDataInfo);
        }

        [Fact]
        public void DeleteCommand_LutMapping_RemovesTheFilterFromTheDocument()
        {
            var factory = TestFilters.CreateFactory(_viewFactory);
            var filter = TestFilters.Create(FilterType.LutMapping, TestFilters.HiddenTexture());
            var document = new ImageDocument();
            var view = (RecordedView)factory.GetView(new FiltersGroupModel(), filter, document, null, null, null);
            var loader = Assert.IsType<LutLoaderViewModel>(view.ViewModel.Items[0]);

            loader.Load("/luts/Film.cube");
            // The list is captured once, so the same instance is checked before and after Delete.
            var filters = ((FiltersService)document.FiltersService).Filters;
            var loaded = filters.Contains(filter);
            view.ViewModel.DeleteCommand.Execute();

            // Loading a LUT must have added the filter to the document's filters, and
            // DeleteCommand must remove it and clear the loader image.
            Assert.True(loaded);
            Assert.DoesNotContain(filter, filters);
            Assert.Null(loader.Image);
        }

        [Fact]
        public void EditMaskCommand_BlackAndWhite_SwitchesApplyOn()
        {
            var factory = TestFilters.CreateFactory(_viewFactory);
            var filter = TestFilters.Create(FilterType.BlackAndWhite, new EffectDTO { EffectType = EffectType.CheckBox, ParamName = "Apply", Name = "Apply" });
            var view = (RecordedView)factory.GetView(new FiltersGroupModel(), filter, new ImageDocument(), null, null, null);

            // Opening mask editing must force Apply to 1 and check the button at Items[0].
            view.ViewModel.EditMaskCommand.Execute();

            Assert.Equal(1, filter.Effects[0].Value);
            Assert.True(((CheckButtonViewModel)view.ViewModel.Items[0]).IsChecked);
        }

        [Fact]
        public void Panel_SkyFilter_IsEnabledOnceTheCurrentLayerShowsSky()
        {
            var factory = TestFilters.CreateFactory(_viewFactory);
            var layer = new Layer { LayerType = LayerTypeEnum.Background, HasSky = true };
            var document = new ImageDocument(layer);
            var filter = TestFilters.Create(FilterType.SkyReplacement, TestFilters.HiddenTexture());

            // The layer with HasSky is passed both to the document and to GetView, yet the panel
            // must start out disabled.
            var view = (RecordedView)factory.GetView(new FiltersGroupModel(), filter, document, null, layer, null);
            var enabledBefore = view.ViewModel.IsEnabled;
            var changes = 0;
            ((INotifyPropertyChanged)view.ViewModel).PropertyChanged += (sender, e) => changes++;
            // Reassigning the same layer as current must still raise exactly one PropertyChanged
            // on the view model. SpinUntil allows up to 5000 ms for it, so the notification may
            // arrive after the setter returns.
            document.CurrentLayer = layer;

            Assert.False(enabledBefore);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => changes == 1, 5000));
            Assert.True(view.ViewModel.IsEnabled);
        }
    }
}
