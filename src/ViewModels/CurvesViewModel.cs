/*
 * Hosts the channel curves for the filter panel: one CurveDataViewModel per incoming data model,
 * with colour and histogram type chosen from the model's ParamName. The selected curve decides
 * which histogram image is shown, refreshed on each selection change and whenever the render
 * manager reports a new histogram generator. All curves share the fixed 240 by 240 display size
 * and 0.5 line thickness.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Common.Core.Images.Base;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Luminar.Filters.Interfaces;
using Prism.Commands;

namespace Luminar4.Filters.ViewModels
{
    public class CurvesViewModel : ObservableItem, IFilterItem
    {
        private readonly Common.Core.Interfaces.IRenderManager _renderManager;

        private CurveDataViewModel _selectedCurve;
        private IImageControl _histogramImage;
        private ObservableCollection<CurveDataViewModel> _curves;
        private const double CurvesDisplayWidth = 240;
        private const double CurvesDisplayHeight = 240;
        private const double CurveLineThickness = 0.5;

        /// <summary>
        /// _renderManager is assigned first because the SelectedCurve setter reads it. The Select
        /// is lazy and runs once inside the ObservableCollection constructor; the colour fields are
        /// initialisers, already set before this body runs, so GetColor can use them.
        /// </summary>
        public CurvesViewModel(Common.Core.Interfaces.IRenderManager renderManager, IEnumerable<Luminar.Filters.Models.Effects.OptionalDataModel<List<float>>> dataModels)
        {
            _renderManager = renderManager;
            
            var curves = dataModels.Select(x => CreateCurveDataViewModel(x));
       
            Curves = new ObservableCollection<CurveDataViewModel>(curves);
            SelectedCurve = Curves.FirstOrDefault();
            
            // This call also covers an empty collection: the SelectedCurve setter returns on null,
            // and SetHistogram then clears the image.
            SetHistogram(renderManager.GetHistogramGenerator());
            // From here each new generator rebuilds the histogram for whichever curve is selected
            // at that moment.
            renderManager.HistogramChanged += OnHistogramImagesChanged;
        }

        private void OnHistogramImagesChanged(IHistogramGenerator histogramGenerator)
        {
            SetHistogram(histogramGenerator);
        }

        public CurveDataViewModel RGB { get; set; }
        public CurveDataViewModel Red { get; set; }
        public CurveDataViewModel Green { get; set; }
        public CurveDataViewModel Blue { get; set; }

        /// <summary>
        /// A new geometry is created on every read.
        /// </summary>
        public RectangleGeometry Rect => new RectangleGeometry(new Rect{X = 0, Y = 0, Width = DisplayWidth, Height=DisplayHeight}, 6, 6);
        public double DisplayWidth => CurvesDisplayWidth;
        public double DisplayHeight => CurvesDisplayHeight;
        /// <summary>
        /// The diagonal runs from bottom-left to top-right in pixel coordinates, the identity curve
        /// under the y flip the curves use.
        /// </summary>
        public Point DiagonalStartPoint => new Point(0, DisplayHeight);
        public Point DiagonalEndPoint => new Point(DisplayWidth, 0);
        public double LineThickness => CurveLineThickness;

        /// <summary>
        /// Null and the current value are ignored, so once a curve is selected the selection can't
        /// be cleared.
        /// </summary>
        public CurveDataViewModel SelectedCurve
        {
            get => _selectedCurve;
            set
            {
                if (_selectedCurve == value || value == null)
                {
                    return;
                }
                _selectedCurve = value;
                SetHistogram(_renderManager.GetHistogramGenerator());
                RaisePropertyChanged(nameof(SelectedCurve));
            }
        }

        public ObservableCollection<CurveDataViewModel> Curves
        {
            get => _curves;
            set
            {
                _curves = value;
                RaisePropertyChanged(nameof(Curves));
            }
        }

        public IImageControl HistogramImage
        {
            get => _histogramImage;
            set
            {
                if (_histogramImage != value)
                {
                    _histogramImage = value;
                    RaisePropertyChanged(nameof(HistogramImage));
                }
            }
        }

        /// <summary>
        /// A missing generator or no selected curve clears the image instead of keeping a stale
        /// one.
        /// </summary>
        private void SetHistogram(IHistogramGenerator histogramGenerator)
        {
            if (histogramGenerator == null || SelectedCurve == null)
            {
                HistogramImage = null;
                return;
            }
            HistogramImage = histogramGenerator.CreateCurvesHistogram(SelectedCurve.HistogramType);
        }

        /// <summary>
        /// Each curve gets the shared display size and thickness, plus colour and histogram type
        /// chosen from its ParamName.
        /// </summary>
        private CurveDataViewModel CreateCurveDataViewModel(Luminar.Filters.Models.Effects.OptionalDataModel<List<float>> x)
        {
            return new CurveDataViewModel(x, GetColor(x.ParamName), GetHistogramType(x.ParamName), DisplayWidth, DisplayHeight, LineThickness);
        }

        /// <summary>
        /// "RGB" and any unrecognised name both get the white entry.
        /// </summary>
        private Color GetColor(string paramName)
        {
            switch (paramName)
            {
                case "RGB": return ColorWhite;
                case "G": return ColorGreen;
                case "R": return ColorRed;
                case "B": return ColorBlue;
                default: return ColorWhite;
            }
         
        }

        private readonly Color ColorWhite = (Color)ColorConverter.ConvertFromString("#b3b3b3");
        private readonly Color ColorRed = (Color)ColorConverter.ConvertFromString("#d45144");
        private readonly Color ColorGreen = (Color)ColorConverter.ConvertFromString("#65bc67");
        private readonly Color ColorBlue = (Color)ColorConverter.ConvertFromString("#4775e1");

        /// <summary>
        /// Unrecognised names fall back to Luminance, the same as "RGB".
        /// </summary>
        private HistogramEnum GetHistogramType(string paramName)
        {
            switch (paramName)
            {
                case "RGB": return HistogramEnum.Luminance;
                case "G": return HistogramEnum.G;
                case "R": return HistogramEnum.R;
                case "B": return HistogramEnum.B;
                default: return HistogramEnum.Luminance;
            }
        }
    }
}
