/*
 * The host's part, and no more: it creates the document, the services and the module's
 * factories, builds a few filters, asks the module for their settings panels and shows them in
 * one window. Needs Windows to run (WPF).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Documents;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Luminar.Filters.Models;
using Luminar4.Filters.Factories;

namespace Example
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var application = new Application();
            application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/Stubs;component/Luminar/ViewModels.xaml") });
            application.Startup += (sender, e) => application.MainWindow = CreateWindow();
            application.Startup += (sender, e) => application.MainWindow.Show();
            application.Run();
        }

        private static Window CreateWindow()
        {
            var background = new Layer
            {
                LayerType = LayerTypeEnum.Background,
                ImageSource = new LayerImageSource { IsRaw = true, ExifData = new ExifData { CameraName = "Camera", CameraModel = "Model 1" } },
                HasSky = true
            };
            var document = new ImageDocument(background);
            var renderManager = new RenderManager();
            renderManager.ShowImage(CreateImage());

            var dispatcher = new ApplicationDispatcher();
            var contentFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content");
            var userFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FiltersExample");
            var pathsProvider = new PathsProvider(contentFolder, userFolder);
            var filtersFactory = new FiltersFactory(new EffectsFactory(dispatcher), new FilterViewFactory(), dispatcher, pathsProvider);

            var panels = new StackPanel();
            var group = new FiltersGroupModel();
            foreach (var filter in new[] { CreateCurves(), CreateSplitToning(), CreateSkyReplacement(), CreateDevelop() })
            {
                var view = filtersFactory.GetView(group, filter, document, renderManager, background, layout => { });
                if (view is UIElement element)
                {
                    panels.Children.Add(new GroupBox { Header = filter.Name, Content = element, Margin = new Thickness(4) });
                }
            }

            // Selecting the layer lets each filter check whether it applies to it.
            document.CurrentLayer = background;

            return new Window
            {
                Title = "Filters",
                Width = 360,
                Height = 900,
                Content = new ScrollViewer { Content = panels }
            };
        }

        private static MainFilterDTO CreateCurves()
        {
            var filter = CreateFilter(FilterType.Curves, "Curves");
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
            var filter = CreateFilter(FilterType.SplitToning, "Split Toning");
            AddSlider(filter, "Amount", 0, 100, 0);
            AddSlider(filter, "HighlightsHue", 0, 360, 40);
            AddSlider(filter, "HighlightsSaturation", 0, 100, 0);
            AddSlider(filter, "ShadowsHue", 0, 360, 220);
            AddSlider(filter, "ShadowsSaturation", 0, 100, 0);
            AddSlider(filter, "Balance", -100, 100, 0);
            return filter;
        }

        private static MainFilterDTO CreateSkyReplacement()
        {
            var filter = CreateFilter(FilterType.SkyReplacement, "Sky Replacement");
            AddTexture(filter);
            AddSlider(filter, "HorizonBlending", 0, 100, 50);
            AddSlider(filter, "SkyGlobal", 0, 100, 0);
            return filter;
        }

        private static MainFilterDTO CreateDevelop()
        {
            var filter = CreateFilter(FilterType.LocalDev, "Develop");
            AddTexture(filter);
            AddSlider(filter, "Temperature", 2000, 50000, 5000);
            AddSlider(filter, "Tint", -150, 150, 0);
            filter.ExpandedData["Presets"] = new Dictionary<string, Dictionary<string, double?>>
            {
                ["As Shot"] = new Dictionary<string, double?> { ["Temperature"] = null, ["Tint"] = null },
                ["Daylight"] = new Dictionary<string, double?> { ["Temperature"] = 5500, ["Tint"] = 10 }
            };
            return filter;
        }

        private static MainFilterDTO CreateFilter(FilterType filterType, string name)
        {
            return new MainFilterDTO { FilterType = filterType, Name = name, NameOriginal = name };
        }

        private static void AddSlider(IFilterDTO filter, string paramName, double min, double max, double value)
        {
            filter.Effects.Add(new EffectDTO
            {
                EffectType = EffectType.Slider,
                EffectName = "MIPL" + paramName,
                ParamName = paramName,
                Name = paramName,
                Min = min,
                Max = max,
                Value = value,
                DefaultValue = value
            });
        }

        private static void AddTexture(IFilterDTO filter)
        {
            filter.Effects.Add(new EffectDTO { EffectType = EffectType.OptionalData, ParamName = "Texture", Name = "Texture", IsHidden = true });
        }

        /// <summary>
        /// A plain gradient stands in for the photo, for the curves histogram.
        /// </summary>
        private static BitmapSource CreateImage()
        {
            const int width = 256;
            const int height = 64;
            var pixels = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int offset = (y * width + x) * 3;
                    pixels[offset] = (byte)x;
                    pixels[offset + 1] = (byte)(x * 3 / 4 + y);
                    pixels[offset + 2] = (byte)(255 - x);
                }
            }
            return BitmapSource.Create(width, height, 96, 96, PixelFormats.Rgb24, null, pixels, width * 3);
        }
    }
}
