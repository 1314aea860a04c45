/*
 * Checks the panel items built for three filters. Split Toning must show its sliders in a set
 * order with set captions. The Develop color picker must handle white-balance presets: picking one
 * sends only the effects it changes, and its name tracks manual edits. The Sky Replacement texture
 * menu is built from real folders under a temporary directory, and picking an entry must set the
 * texture.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Documents;
using Common.Core.DTO;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.MenuItems;
using Luminar.Filters.Models;
using Luminar.Filters.ViewModels.BaseEffects;
using Luminar4.Filters.Factories;
using Luminar4.Filters.Models.Filters;
using Luminar4.Filters.ViewModels;
using Luminar4.Filters.ViewModels.Sliders;
using Luminar4.Filters.ViewModels.Textures;
using Xunit;

namespace Luminar4.Filters.Tests
{
    public class PanelItemsTests
    {
        private readonly RecordingViewFactory _viewFactory = new RecordingViewFactory();

        [Fact]
        public void SplitToning_ShowsAmountGroupsAndBalanceBetweenSeparators()
        {
            var factory = TestFilters.CreateFactory(_viewFactory);

            var view = (RecordedView)factory.GetView(new FiltersGroupModel(), TestFilters.SplitToning(), new ImageDocument(), null, null, null);

            var items = view.ViewModel.Items;
            // Six slider effects become seven items. The four hue and saturation sliders merge
            // into two groups, and separators sit between Amount, each group and Balance.
            Assert.Equal(new[] { typeof(SliderViewModel), typeof(FilterSeparatorViewModel), typeof(SplitToningGroupEffectViewModel), typeof(FilterSeparatorViewModel),
                typeof(SplitToningGroupEffectViewModel), typeof(FilterSeparatorViewModel), typeof(BalanceSliderViewModel) }, items.Select(x => x.GetType()));
            Assert.Equal("Amount", ((SliderViewModel)items[0]).Effect.ParamName);
            var highlights = (SplitToningGroupEffectViewModel)items[2];
            var shadows = (SplitToningGroupEffectViewModel)items[4];
            Assert.Equal(new[] { "Highlights", "HighlightsHue", "HighlightsSaturation" }, new[] { highlights.Title, highlights.Hue.Effect.ParamName, highlights.Saturation.Effect.ParamName });
            Assert.Equal(new[] { "Shadows", "ShadowsHue", "ShadowsSaturation" }, new[] { shadows.Title, shadows.Hue.Effect.ParamName, shadows.Saturation.Effect.ParamName });
            var balance = (BalanceSliderViewModel)items[6];
            // Balance is captioned Shadows on the left and Highlights on the right, the reverse of
            // the group order above it.
            Assert.Equal(new[] { "Balance", "Shadows", "Highlights" }, new[] { balance.MainCaption, balance.LeftCaption, balance.RightCaption });
        }

        [Fact]
        public void Develop_ChoosingAPreset_SendsChangedEffectsAndTheNameFollows()
        {
            var document = new ImageDocument(new Layer { LayerType = LayerTypeEnum.Background });
            var filter = TestFilters.Create(FilterType.LocalDev, TestFilters.Slider("Temperature", 5000), TestFilters.Slider("Tint", 0));
            // Each preset maps parameter names to values. As Shot maps Temperature to null and
            // leaves Tint out.
            filter.ExpandedData["Presets"] = new Dictionary<string, Dictionary<string, double?>>
            {
                ["As Shot"] = new Dictionary<string, double?> { ["Temperature"] = null },
                ["Daylight"] = new Dictionary<string, double?> { ["Temperature"] = 5500, ["Tint"] = 0 }
            };
            var dispatcher = new ApplicationDispatcher();
            var model = new DevelopFilterModel(new FiltersGroupModel(), filter, document, null, new EffectsFactory(dispatcher), dispatcher);
            var picker = new ColorPickerViewModel(model);
            var service = (FiltersService)document.FiltersService;
            var names = new List<string>();
            // Logs the preset name at every property change, so names must end up with exactly
            // three entries, one per switch.
            picker.PropertyChanged += (sender, e) => names.Add(picker.CurrentPresetName);

            // The starting name must be As Shot, with Temperature at 5000.
            var initial = picker.CurrentPresetName;
            picker.CurrentPresetName = "Daylight";
            // Daylight sets Temperature to 5500 and Tint to 0. Tint is already 0, so only
            // Temperature must be sent.
            var sent = service.UpdatedEffects.ToList();
            // A manual change to 6000 must turn the name into Custom.
            model.Temperature.UpdateValue(6000, true);
            picker.CurrentPresetName = "As Shot";

            Assert.Equal("As Shot", initial);
            Assert.Equal(new[] { "Temperature" }, sent.Select(x => x.ParamName));
            Assert.Equal(new[] { "Daylight", "Custom", "As Shot" }, names);
            // Picking As Shot, whose Temperature is null, must bring Temperature back to 5000, its
            // starting and default value.
            Assert.Equal(5000, model.Temperature.Value);
        }

        [Fact]
        public async Task SkyReplacement_MenuListsBuiltInAndCustomSkiesAndPickingOneSetsTheTexture()
        {
            // A random folder under the temp path keeps runs apart, and the finally block removes
            // it with all its contents.
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                var paths = new PathsProvider(Path.Combine(root, "resources"), Path.Combine(root, "user"));
                // The built-in sky sits in a subfolder of resources/Skies, while the custom files
                // sit directly in user/Skies.
                var builtIn = CreateFile(paths.ResourcesFolder, "Skies", "Blue", "Clear.jpg");
                CreateFile(paths.UserContentFolder, "Skies", "Mine.png");
                CreateFile(paths.UserContentFolder, "Skies", "notes.txt");
                var factory = TestFilters.CreateFactory(_viewFactory, paths);
                var filter = TestFilters.Create(FilterType.SkyReplacement, TestFilters.HiddenTexture());

                var view = (RecordedView)factory.GetView(new FiltersGroupModel(), filter, new ImageDocument(), null, null, null);
                var textures = (SkyReplacementTexturesViewModel)view.ViewModel.Items[0];
                var headerBefore = textures.Title;
                var selectedBeforeOpening = textures.IsAnyTextureSelected;
                // Completes once MenuItems is reported changed, which lets the test await the
                // rebuild instead of sleeping.
                var rebuilt = new TaskCompletionSource<bool>();
                textures.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(textures.MenuItems))
                    {
                        rebuilt.TrySetResult(true);
                    }
                };
                textures.IsOpen = true;
                // The first check of the custom folder rebuilds the menu.
                Assert.Same(rebuilt.Task, await Task.WhenAny(rebuilt.Task, Task.Delay(5000)));
                view.ViewModel.ResetCommand.Execute();
                var selectedAfterReset = textures.IsAnyTextureSelected;
                // Only entries that carry ItemData are compared, leaving the rest of the menu out
                // of the check.
                var menu = textures.MenuItems.Where(x => x.ItemData != null).ToList();
                var clear = menu.Single(x => x.Name == "Clear.jpg");
                clear.Command.Execute(null);

                Assert.Equal("Sky Selection", headerBefore);
                Assert.False(selectedBeforeOpening);
                Assert.False(selectedAfterReset);
                // The custom Mine.png must come before the built-in Clear.jpg, and notes.txt must
                // not be listed.
                Assert.Equal(new[] { "Mine.png", "Clear.jpg" }, menu.Select(x => x.Name));
                // Picking an entry must store the full built-in path as OptionalData, and the
                // title must switch to the file name.
                Assert.Equal(builtIn, filter.Effects[0].OptionalData);
                Assert.Equal("Clear.jpg", textures.Title);
                Assert.True(clear.IsChecked);
                Assert.True(textures.IsAnyTextureSelected);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// Creates an empty file at the combined path, creating its folders first, and returns the
        /// path so a test can compare it with the stored texture.
        /// </summary>
        private static string CreateFile(params string[] parts)
        {
            var path = Path.Combine(parts);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, string.Empty);
            return path;
        }
    }
}
