/*
 * Stand-in for the host's document: its layers, the layers manager, the filters service and the
 * renderer's histogram. The host's image analysis (sky, skin and portrait detection) and its
 * renderer are not rebuilt: a layer carries what the analysis found, and the histogram is counted
 * from an image that the host hands over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Events.DocumentEvents;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.History;
using Common.Infrastructure.Logics;

namespace Common.Core.Documents
{
    public class LayerImageSource : IImageSource
    {
        public bool IsRaw { get; set; }
        public ExifData ExifData { get; set; } = new ExifData();

        public ExifData GetExifData()
        {
            return ExifData;
        }
    }

    public class Layer : ILayer
    {
        public Guid ID { get; } = Guid.NewGuid();
        public LayerTypeEnum LayerType { get; set; }
        public IImageSource ImageSource { get; set; }
        public bool IsRaw => ImageSource?.IsRaw ?? false;
        public object Mask { get; set; }

        /// <summary>
        /// What the host's image analysis found on this layer.
        /// </summary>
        public bool HasSky { get; set; }
        public bool HasSkin { get; set; }
        public bool HasPortrait { get; set; }
    }

    public class ImageDocument : IImageDocument
    {
        private readonly List<Layer> _layers;
        private ILayer _currentLayer;

        /// <summary>
        /// Layers from the bottom up; the top one is current.
        /// </summary>
        public ImageDocument(params Layer[] layers)
        {
            _layers = layers.ToList();
            _currentLayer = _layers.LastOrDefault();
        }

        public Guid Guid { get; } = Guid.NewGuid();
        public IEnumerable<ILayer> Layers => _layers;
        public ILayersManager LayersManager { get; } = new LayersManager();
        public IFiltersService FiltersService { get; } = new FiltersService();
        public CancellationToken CancellationToken => CancellationToken.None;

        /// <summary>
        /// Choosing another layer is announced through CurrentLayerChanged.
        /// </summary>
        public ILayer CurrentLayer
        {
            get => _currentLayer;
            set
            {
                _currentLayer = value;
                EventContainer.EventInstance.EventAggregator.GetEvent<CurrentLayerChanged>().Publish(value);
            }
        }
    }

    public class LayersManager : ILayersManager
    {
        private int _updateDepth;

        /// <summary>
        /// True between BeginUpdate and the matching EndUpdate.
        /// </summary>
        public bool IsUpdating => _updateDepth > 0;

        public void BeginUpdate(IImageDocument document)
        {
            _updateDepth++;
        }

        public void EndUpdate(IImageDocument document)
        {
            _updateDepth = Math.Max(0, _updateDepth - 1);
        }

        /// <summary>
        /// The nearest image layer below the current one, or null.
        /// </summary>
        public ILayer GetLastImageLayerBeforeCurrent(IImageDocument document)
        {
            var layers = document.Layers.ToList();
            var index = layers.FindIndex(x => x.ID == document.CurrentLayer?.ID);
            return layers.Take(Math.Max(index, 0)).LastOrDefault(IsImageLayer);
        }

        public Task<bool> GetLayerHasSkyAsync(IImageDocument document, Guid layerId)
        {
            return Task.FromResult(GetLayer(document, layerId)?.HasSky ?? false);
        }

        public Task<bool> GetLayerHasSkinAsync(IImageDocument document, Guid layerId)
        {
            return Task.FromResult(GetLayer(document, layerId)?.HasSkin ?? false);
        }

        public Task<bool> GetLayerHasPortraitAsync(IImageDocument document, Guid layerId)
        {
            return Task.FromResult(GetLayer(document, layerId)?.HasPortrait ?? false);
        }

        private static bool IsImageLayer(ILayer layer)
        {
            return layer.LayerType == LayerTypeEnum.Image || layer.LayerType == LayerTypeEnum.Background || layer.LayerType == LayerTypeEnum.BackgroundLayer;
        }

        private static Layer GetLayer(IImageDocument document, Guid layerId)
        {
            return document.Layers.OfType<Layer>().FirstOrDefault(x => x.ID == layerId);
        }
    }

    /// <summary>
    /// Keeps the document's filters and the history of effect changes; a change of several
    /// effects at once is applied to their DTOs and announced through EffectsUpdated.
    /// </summary>
    public class FiltersService : IFiltersService
    {
        public event Action<IEnumerable<IEffectDTO>> EffectsUpdated;

        public List<IFilterDTO> Filters { get; } = new List<IFilterDTO>();
        public List<string> History { get; } = new List<string>();
        public List<IEffectDTO> UpdatedEffects { get; } = new List<IEffectDTO>();
        public List<IEffectDTO> PreviewedEffects { get; } = new List<IEffectDTO>();
        public List<(string filterName, Guid documentGuid)> OpenedAdvancedSettings { get; } = new List<(string, Guid)>();

        public void AddFilter(IImageDocument document, IFilterDTO filter)
        {
            if (!Filters.Contains(filter))
            {
                Filters.Add(filter);
            }
        }

        public void RemoveFilter(IImageDocument document, IFilterDTO filter)
        {
            Filters.Remove(filter);
        }

        public void UpdateEffect(IImageDocument document, IFilterDTO filter, IEffectDTO effect, IHistoryNameBuilder historyNameBuilder)
        {
            AddFilter(document, filter);
            UpdatedEffects.Add(effect);
            History.Add(historyNameBuilder.GetStepName());
        }

        public void PreviewEffect(IImageDocument document, IFilterDTO filter, IEffectDTO effect)
        {
            PreviewedEffects.Add(effect);
        }

        public void UpdateEffects(IImageDocument document, string groupName, string stepName, List<(IEffectDTO effect, double value)> effects)
        {
            foreach (var (effect, value) in effects)
            {
                effect.Value = value;
                UpdatedEffects.Add(effect);
            }
            History.Add($"{groupName}: {stepName}");
            EffectsUpdated?.Invoke(effects.Select(x => x.effect).ToList());
        }

        public void AdvancedSettingsOpen(string filterName, Guid documentGuid)
        {
            OpenedAdvancedSettings.Add((filterName, documentGuid));
        }
    }

    /// <summary>
    /// Hands out the histogram of the image last shown.
    /// </summary>
    public class RenderManager : IRenderManager
    {
        private IHistogramGenerator _histogramGenerator;

        public event Action<IHistogramGenerator> HistogramChanged;

        public IHistogramGenerator GetHistogramGenerator()
        {
            return _histogramGenerator;
        }

        public void ShowImage(BitmapSource image)
        {
            _histogramGenerator = new HistogramGenerator(image);
            HistogramChanged?.Invoke(_histogramGenerator);
        }
    }

    /// <summary>
    /// Counts the image's luminance and channel values and draws one of the four as bars.
    /// </summary>
    public class HistogramGenerator : IHistogramGenerator
    {
        private const int Height = 100;
        private readonly int[][] _counts = { new int[256], new int[256], new int[256], new int[256] };

        public HistogramGenerator(BitmapSource image)
        {
            var bitmap = new FormatConvertedBitmap(image, PixelFormats.Bgra32, null, 0);
            var pixels = new byte[bitmap.PixelWidth * bitmap.PixelHeight * 4];
            bitmap.CopyPixels(pixels, bitmap.PixelWidth * 4, 0);
            for (int i = 0; i < pixels.Length; i += 4)
            {
                byte b = pixels[i], g = pixels[i + 1], r = pixels[i + 2];
                _counts[(int)HistogramEnum.Luminance][(int)Math.Round(0.2126 * r + 0.7152 * g + 0.0722 * b)]++;
                _counts[(int)HistogramEnum.R][r]++;
                _counts[(int)HistogramEnum.G][g]++;
                _counts[(int)HistogramEnum.B][b]++;
            }
        }

        public IImageControl CreateCurvesHistogram(HistogramEnum histogramType)
        {
            var counts = _counts[(int)histogramType];
            double max = Math.Max(1, counts.Max());
            var pixels = new byte[256 * Height * 4];
            for (int x = 0; x < 256; x++)
            {
                int barHeight = (int)Math.Round(counts[x] / max * Height);
                for (int y = Height - barHeight; y < Height; y++)
                {
                    int offset = (y * 256 + x) * 4;
                    pixels[offset] = pixels[offset + 1] = pixels[offset + 2] = 160;
                    pixels[offset + 3] = 120;
                }
            }
            var source = BitmapSource.Create(256, Height, 96, 96, PixelFormats.Bgra32, null, pixels, 256 * 4);
            source.Freeze();
            return new ImageControl(source);
        }
    }

    public class ImageControl : IImageControl
    {
        public ImageControl(System.Windows.Media.ImageSource source)
        {
            Source = source;
        }

        public System.Windows.Media.ImageSource Source { get; }
    }
}
