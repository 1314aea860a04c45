/*
 * The host's part, and no more: it creates the document, the services and the module's
 * factories, builds one filter of each kind that the module tells apart, asks the module for their
 * settings panels and shows them in one window, each under the host's filter header. Escape is
 * published as the host does, and the title shows the current view. Needs Windows to run (WPF).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Documents;
using Common.Core.DTO;
using Common.Core.Enums;
using Common.Core.Interfaces;
using Common.Filters.DataModels;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.KeyDownEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Luminar.Filters.Models;
using Luminar4.Filters.Factories;
using Luminar4.Filters.ViewModels;
using Prism.Events;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// WPF requires its windows and controls to be created on a single-threaded apartment
        /// thread, and Main creates the Application on this one.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var application = new Application();
            // The dictionary is merged before any window exists, so resources the filter panels
            // look up while they load can already be found in the application resources.
            application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/Stubs;component/Luminar/ViewModels.xaml") });
            // Startup handlers run in the order they were added. This one must come first, because
            // the next handler calls Show on the MainWindow that this one assigns.
            application.Startup += (sender, e) => application.MainWindow = CreateWindow();
            application.Startup += (sender, e) => application.MainWindow.Show();
            // Run raises Startup and then blocks until the application shuts down.
            application.Run();
        }

        /// <summary>
        /// The order matters: document and render manager first, then the factory, then the filter
        /// data, then one view per filter, and only then the current layer is selected, so every
        /// view already exists when the layer changes.
        /// </summary>
        private static Window CreateWindow()
        {
            // A lower layer where the image analysis found a portrait, skin and sky, and a raw
            // current layer with sky, so that the panels that depend on them enable.
            var photo = new Layer { LayerType = LayerTypeEnum.Background, HasPortrait = true, HasSkin = true, HasSky = true };
            var current = new Layer { LayerType = LayerTypeEnum.Image, ImageSource = CreateRawSource(), HasSky = true };
            var document = new ImageDocument(photo, current);
            var renderManager = new RenderManager();
            // The render manager is given the generated gradient before any view is built, so a
            // panel that reads the shown image at creation finds one.
            renderManager.ShowImage(CreateImage());

            // One dispatcher is shared by the effects factory and the filters factory.
            var dispatcher = new ApplicationDispatcher();
            var contentFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content");
            // The user folder lies under the local application data folder. A missing folder only
            // means no textures are listed, because the texture providers return an empty list
            // when a folder does not exist.
            var userFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FiltersExample");
            var pathsProvider = new PathsProvider(contentFolder, userFolder);
            var filtersFactory = new FiltersFactory(new EffectsFactory(dispatcher), new FilterViewFactory(), dispatcher, pathsProvider);

            // There is one data object per filter kind. Sliders default to the range 0 to 100 with
            // value 0 unless given. For example, Slider("HorizonBlending", 0, 100, 50) starts at
            // 50 and has 50 as its default. The check boxes of bi-color toning start at 1.
            var filters = new[]
            {
                CreateCurves(),
                CreateFilter(FilterType.AGradient, "Adjustable Gradient", Slider("Exposure", -100, 100), Slider("Contrast", -100, 100)),
                CreateFilter(FilterType.LensGeometry, "Lens Geometry", Slider("Vignette", -100, 100), Slider("Distortion", -100, 100)),
                CreateSplitToning(),
                CreateFilter(FilterType.TextureOverlay, "Texture Overlay", Texture(), Slider("Amount"), Slider("Scale"), Slider("Contrast"), Slider("Saturation")),
                AddNames(CreateFilter(FilterType.AugmentedSky, "Augmented Sky", Texture(), Effect(EffectType.ComboBox, "BlendType"), Effect(EffectType.CheckBox, "UseCorners"), Slider("Haze")),
                    "BlendType", "Lighten", "Alpha Blend", "Multiply", "Add", "Screen"),
                CreateFilter(FilterType.SkyReplacement, "Sky Replacement", Texture(), Slider("HorizonBlending", 0, 100, 50), Slider("SkyGlobal")),
                CreateFilter(FilterType.Vignette, "Vignette", Slider("Amount", -100, 100), Slider("Size")),
                CreateFilter(FilterType.LutMapping, "LUT Mapping", Texture(), Slider("Amount", 0, 100, 100)),
                CreateFilter(FilterType.DodgeBurn, "Dodge & Burn"),
                CreateFilter(FilterType.SunRays, "Sun Rays", Slider("Amount"), Slider("Length")),
                CreateFilter(FilterType.BiColorTonning, "Bi-Color Toning", Slider("Amount"), Slider("HueTop", 0, 360, 40), Slider("SaturationTop"), Slider("LightnessTop", -100, 100),
                    Slider("HueBottom", 0, 360, 220), Slider("SaturationBottom"), Slider("LightnessBottom", -100, 100),
                    Effect(EffectType.CheckBox, "TopColorEnabled", 1), Effect(EffectType.CheckBox, "BottomColorEnabled", 1), Slider("Preset", 0, 10)),
                AddNames(CreateFilter(FilterType.CameraLensCalibration, "Remove Color Cast", Effect(EffectType.ComboBox, "RemovalMethod"), Slider("Color", 0, 360)),
                    "RemovalMethod", "Auto", "Neutral", "Custom Color"),
                CreateDevelop(),
                CreateFilter(FilterType.BlackAndWhite, "B&W Conversion", Effect(EffectType.CheckBox, "Apply"), Slider("Red", -100, 100), Slider("Green", -100, 100), Slider("Blue", -100, 100)),
                CreateFilter(FilterType.PortraitEnhancerPlus, "Portrait Enhancer", Slider("FaceLight"), Slider("EyeWhitening")),
                CreateFilter(FilterType.SkinEnhancer, "Skin Enhancer", Slider("Amount"), Slider("ShineRemoval")),
                CreateFilter(FilterType.SkinSoftener, "Skin Softener", Slider("Amount"), Slider("Detail")),
                CreateFilter(FilterType.PeopleSlimFilter, "Slim People", Slider("Face"), Slider("Body")),
                CreateColor()
            };

            var panels = new StackPanel();
            // A single group model is passed to every view.
            var group = new FiltersGroupModel();
            foreach (var filter in filters)
            {
                // A result that is not a FrameworkElement, null included, fails the pattern, so
                // that filter gets no panel. Layout changes reported through the callback are
                // ignored here.
                if (filtersFactory.GetView(group, filter, document, renderManager, current, layout => { }) is FrameworkElement view)
                {
                    // The cast assumes that every view's DataContext is a FilterViewModel; any
                    // other DataContext would throw InvalidCastException here.
                    var header = CreateHeader(filter.Name, (FilterViewModel)view.DataContext);
                    panels.Children.Add(new GroupBox { Header = header, Content = view, Margin = new Thickness(4) });
                }
            }

            // Selecting the layer lets each filter check whether it applies to it.
            document.CurrentLayer = current;

            // The title is taken from the module current at creation; later changes arrive through
            // the subscription below.
            var window = new Window
            {
                Title = GetTitle(NavigationManager.Instance.CurrentModule),
                Width = 380,
                Height = 900,
                Content = new ScrollViewer { Content = panels }
            };
            // The title shows the current view, so that entering and leaving a tool can be seen.
            var events = EventContainer.EventInstance.EventAggregator;
            // The handler is marshalled to the UI thread, where Title must be set. Passing true
            // keeps a strong reference to the lambda, so the subscription is not lost when the
            // lambda is garbage collected.
            events.GetEvent<NavigationToModuleEvent>().Subscribe(module => window.Title = GetTitle(module), ThreadOption.UIThread, true);
            // Key presses bubble up to the window from the focused control unless a control marks
            // them handled on the way.
            window.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    // The original key event arguments are published as they are.
                    events.GetEvent<EscapeKeyDownEvent>().Publish(e);
                }
            };
            return window;
        }

        private static string GetTitle(NavigationToViewEnum module)
        {
            // The enum value is formatted by its name, for example "Filters: " followed by the
            // module's name.
            return $"Filters: {module}";
        }

        /// <summary>
        /// The host's filter header: the name; Reset and Delete when the filter has a menu; Mask,
        /// enabled when the filter can be masked.
        /// </summary>
        private static UIElement CreateHeader(string name, FilterViewModel viewModel)
        {
            var header = new StackPanel { Orientation = Orientation.Horizontal };
            // The fixed width of 150 lines up the buttons across all headers.
            header.Children.Add(new TextBlock { Text = name, Width = 150, FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center });
            // Reset and Delete are added only when the filter shows a menu; Mask is always added.
            if (viewModel.IsMenuVisible)
            {
                header.Children.Add(new Button { Content = "Reset", Command = viewModel.ResetCommand, Margin = new Thickness(2, 0, 0, 0) });
                header.Children.Add(new Button { Content = "Delete", Command = viewModel.DeleteCommand, Margin = new Thickness(2, 0, 0, 0) });
            }
            // IsMaskingEnabled is read once, when the header is built, so later changes of it do
            // not reach this button.
            header.Children.Add(new Button { Content = "Mask", Command = viewModel.EditMaskCommand, IsEnabled = viewModel.IsMaskingEnabled, Margin = new Thickness(2, 0, 0, 0) });
            return header;
        }

        private static LayerImageSource CreateRawSource()
        {
            // The layer source is flagged as raw and given camera EXIF data.
            return new LayerImageSource { IsRaw = true, ExifData = new ExifData { CameraName = "Camera", CameraModel = "Model 1" } };
        }

        private static MainFilterDTO CreateCurves()
        {
            var filter = CreateFilter(FilterType.Curves, "Curves");
            // Each of the four channels gets its own effect and its own new list, so changing one
            // channel's data leaves the others untouched. All four share the effect name
            // "MIPLCurvesEffect" and differ only in ParamName.
            foreach (var channel in new[] { "RGB", "R", "G", "B" })
            {
                filter.Effects.Add(new EffectDTO
                {
                    EffectType = EffectType.OptionalData,
                    EffectName = "MIPLCurvesEffect",
                    ParamName = channel,
                    Name = channel,
                    OptionalData = new List<float> { 0.5f, 0f, 0f, 1f, 1f }
                });
            }
            return filter;
        }

        private static MainFilterDTO CreateSplitToning()
        {
            // Both hue sliders span 0 to 360, starting at 40 for the highlights and 220 for the
            // shadows. Balance is centred on 0.
            return CreateFilter(FilterType.SplitToning, "Split Toning", Slider("Amount"), Slider("HighlightsHue", 0, 360, 40), Slider("HighlightsSaturation"),
                Slider("ShadowsHue", 0, 360, 220), Slider("ShadowsSaturation"), Slider("Balance", -100, 100));
        }

        private static MainFilterDTO CreateDevelop()
        {
            // Temperature spans 2000 to 50000 and starts at 5000; Tint spans -150 to 150.
            var filter = CreateFilter(FilterType.LocalDev, "Develop", Texture(), Slider("Temperature", 2000, 50000, 5000), Slider("Tint", -150, 150));
            // The keys of the "Presets" entry are the preset names. Each name maps effect
            // parameter names to values: "As Shot" holds null for both, and "Daylight" holds 5500
            // and 10.
            filter.ExpandedData["Presets"] = new Dictionary<string, Dictionary<string, double?>>
            {
                ["As Shot"] = new Dictionary<string, double?> { ["Temperature"] = null, ["Tint"] = null },
                ["Daylight"] = new Dictionary<string, double?> { ["Temperature"] = 5500, ["Tint"] = 10 }
            };
            return filter;
        }

        /// <summary>
        /// A colour filter: hue, saturation and luminance tabs of three channels each, and an
        /// advanced panel group.
        /// </summary>
        private static MainFilterDTO CreateColor()
        {
            var filter = CreateFilter(FilterType.ColorBasic, "Color");
            // For each tab, three sliders are named by joining the tab and the channel, for
            // example "HueRed" or "LuminanceBlue". Together with Smoothing this gives ten effects
            // in four groups.
            foreach (var (tab, color) in new[] { ("Hue", "#D05050"), ("Saturation", "#40A040"), ("Luminance", "#5070D0") })
            {
                AddGroup(filter, new EffectsGroup { GroupName = tab, Color = color, GroupType = EffectsGroupType.Tab },
                    Slider(tab + "Red", -100, 100), Slider(tab + "Green", -100, 100), Slider(tab + "Blue", -100, 100));
            }
            // The last group is flagged advanced and holds only the Smoothing slider.
            AddGroup(filter, new EffectsGroup { GroupName = "Advanced Settings", GroupType = EffectsGroupType.Panel, IsAdvanced = true }, Slider("Smoothing"));
            return filter;
        }

        /// <summary>
        /// The same effect objects are put into both the filter's flat list and the group's list,
        /// so a value set through either one is seen by both.
        /// </summary>
        private static void AddGroup(MainFilterDTO filter, EffectsGroup group, params EffectDTO[] effects)
        {
            filter.Effects.AddRange(effects);
            group.Effects.AddRange(effects);
            filter.EffectsGroups.Add(group);
        }

        private static MainFilterDTO CreateFilter(FilterType filterType, string name, params EffectDTO[] effects)
        {
            // The display name and the original name start out equal.
            var filter = new MainFilterDTO { FilterType = filterType, Name = name, NameOriginal = name };
            filter.Effects.AddRange(effects);
            return filter;
        }

        /// <summary>
        /// The names of a combo box's entries.
        /// </summary>
        private static MainFilterDTO AddNames(MainFilterDTO filter, string paramName, params string[] names)
        {
            // The entry names are stored under the combo box's parameter name, for example
            // "BlendType" with five names. ToList copies the array into a new list.
            filter.ExpandedData[paramName] = names.ToList();
            return filter;
        }

        /// <summary>
        /// The effect name is "MIPL" followed by the parameter name, for example "MIPLExposure".
        /// </summary>
        private static EffectDTO Slider(string paramName, double min = 0, double max = 100, double value = 0)
        {
            var slider = Effect(EffectType.Slider, paramName, value);
            slider.EffectName = "MIPL" + paramName;
            slider.Min = min;
            slider.Max = max;
            return slider;
        }

        private static EffectDTO Effect(EffectType effectType, string paramName, double value = 0)
        {
            // Name repeats ParamName. Value and DefaultValue are set equal, so every effect starts
            // at its default.
            return new EffectDTO { EffectType = effectType, ParamName = paramName, Name = paramName, Value = value, DefaultValue = value };
        }

        private static EffectDTO Texture()
        {
            // The texture effect is hidden and has no value set.
            return new EffectDTO { EffectType = EffectType.OptionalData, ParamName = "Texture", Name = "Texture", IsHidden = true };
        }

        /// <summary>
        /// A plain gradient stands in for the photo, for the curves histogram.
        /// </summary>
        private static BitmapSource CreateImage()
        {
            const int width = 256;
            const int height = 64;
            // The buffer holds three bytes per pixel: 256 × 64 × 3 = 49152 bytes.
            var pixels = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Pixels are stored row by row. For example, x = 10 and y = 2 gives offset (2
                    // × 256 + 10) × 3 = 1566.
                    int offset = (y * width + x) * 3;
                    pixels[offset] = (byte)x;
                    // Green reaches at most 255 × 3 / 4 + 63 = 191 + 63 = 254, so it always fits
                    // in a byte. For example, x = 200 and y = 10 gives the pixel (200, 160, 55).
                    pixels[offset + 1] = (byte)(x * 3 / 4 + y);
                    pixels[offset + 2] = (byte)(255 - x);
                }
            }
            // The stride is 768 bytes, one row of RGB bytes. The palette is null because Rgb24
            // uses none.
            return BitmapSource.Create(width, height, 96, 96, PixelFormats.Rgb24, null, pixels, width * 3);
        }
    }
}
