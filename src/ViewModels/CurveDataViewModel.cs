/*
 * Turns one channel's tone curve into bindable state for a curve editor and writes the user's
 * edits back. The curve arrives from the shared model as a flat float list (power first, then x/y
 * pairs per knot), is parsed into knots on a private curve data object, and is drawn as knot
 * handles plus a polyline in display pixels. Mouse commands pick, add, drag and reset knots, and
 * slider commands move black, white and power. Each edit re-renders and then either previews or
 * commits the list rebuilt from the knots. The data object reports adjuster changes through events
 * that keep Black, White and Gray in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Filters.Helpers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Luminar.Filters.Models.Effects;
using Luminar.Filters.ViewModels.Filters.CurvesHelpers;
using Luminar4.Filters.DataModels;
using Prism.Commands;

namespace Luminar4.Filters.ViewModels
{
    /// <summary>
    /// One instance per channel; mouse-down handlers set _draggingKnotIndex and mouse moves read
    /// it, so a drag only works as that sequence of calls.
    /// </summary>
    public class CurveDataViewModel : ObservableItem
    {
        /// <summary>
        /// Holds the flat list; read at construction and on its change and recreate events, written
        /// only by Update and PreviewUpdate.
        /// </summary>
        private readonly OptionalDataModel<List<float>> _model;
        /// <summary>
        /// Knots and adjusters live here; it is the sole source for rendering and for GetCurve.
        /// </summary>
        private readonly CurveDataModel _data;
        /// <summary>
        /// Pixel size of the plot, used both to map unit coordinates to the container and to size
        /// the 9-pixel hit area.
        /// </summary>
        private readonly double _displayWidth;
        private readonly double _displayHeight;

        /// <summary>
        /// Power value, written as the first entry of every list sent to the model and compared
        /// against the incoming power in ReadDataFromModel.
        /// </summary>
        private double _gray = CurveDataModel.Middle;
        private double _black;
        private double _white = CurveDataModel.Maximum;
        private Point _startPoint;
        private PathSegmentCollection _lineSegments;
        private ObservableCollection<ObservablePoint> _visiblePoints;
        private bool _isChanged;
        private RectangleGeometry _rect;

        /// <summary>
        /// Index into _data.Knots of the knot being dragged, or -1 when none is.
        /// </summary>
        private int _draggingKnotIndex = -1;

        /// <summary>
        /// The data object's events are hooked before ReadDataFromModel runs, so adjuster changes
        /// made while reading the first curve already reach Black, White and Gray.
        /// </summary>
        public CurveDataViewModel(OptionalDataModel<List<float>> model, Color color, HistogramEnum histogramType,
            double displayWidth, double displayHeight, double lineThickness)
        {
            _model = model;
            _data = new CurveDataModel();
            _data.MinXChanged += OnMinXChanged;
            _data.MaxXChanged += OnMaxXChanged;
            _data.PowerChanged += OnPowerChanged;
            Color = new SolidColorBrush(color);
            _displayWidth = displayWidth;
            _displayHeight = displayHeight;
            // Clip shape matching the plot size, with corner radii of 6.
            Rect = new RectangleGeometry(new Rect{X = 0, Y = 0, Width = _displayWidth, Height=_displayHeight}, 6, 6);
            HistogramType = histogramType;
            LineThickness = lineThickness;
            ContainerMouseMoveCommand = new DelegateCommand<Point?>(ContainerMouseMoveCommandExecute);
            ContainerMouseDownCommand = new DelegateCommand<Point?>(ContainerMouseDownCommandExecute);           
            KnotMouseDownCommand = new DelegateCommand<Point?>(KnotMouseDownCommandExecute);
            KnotMouseUpCommand = new DelegateCommand<Point?>(KnotMouseUpCommandExecute);
            KnotMouseDoubleClickCommand = new DelegateCommand<Point?>(KnotMouseDoubleClickCommandExecute);

            // Model events are hooked last, then the current value is read once so the view starts
            // in step with the model.
            _model.ValueChanged += OnValueChanged;
            _model.ValueRecreated += OnValueReset;
            ReadDataFromModel();
        }

        /// <summary>
        /// Writes the backing field directly, so the notification is raised even when the value has
        /// not changed, unlike the Black setter.
        /// </summary>
        private void OnMinXChanged(double newX)
        {
            _black = newX;
            RaisePropertyChanged(nameof(Black));
        }

        private void OnMaxXChanged(double newX)
        {
            _white = newX;
            RaisePropertyChanged(nameof(White));
        }

        private void OnPowerChanged(double power)
        {
            _gray = power;
            RaisePropertyChanged(nameof(Gray));
        }

        public SolidColorBrush Color { get; set; }

        public HistogramEnum HistogramType { get; }

        public double LineThickness { get; }

        public ObservableCollection<ObservablePoint> VisiblePoints
        {
            get => _visiblePoints;
            set { _visiblePoints = value;
                RaisePropertyChanged(nameof(VisiblePoints));
            }
        }

        public RectangleGeometry Rect
        {
            get => _rect;
            set
            {
                _rect = value;
                RaisePropertyChanged(nameof(Rect));
            }
        }
   
        /// <summary>
        /// The private setters skip notification when the new value is close to the current one, so
        /// a commit with an unchanged slider value raises nothing.
        /// </summary>
        public double Gray
        {
            get => _gray;
            private set
            {
                if (_gray.IsCloseTo(value))
                    return;
                _gray = value;
                RaisePropertyChanged(nameof(Gray));
            }
        }

        public double Black
        {
            get => _black;
            private set
            {
                if (_black.IsCloseTo(value))
                    return;
                _black = value;
                RaisePropertyChanged(nameof(Black));
            }
        }

        public double White
        {
            get => _white;
            private set
            {
                if (_white.IsCloseTo(value))
                    return;
                _white = value;
                RaisePropertyChanged(nameof(White));
            }
        }

        public Point StartPoint
        {
            get => _startPoint;
            set
            {
                _startPoint = value;
                RaisePropertyChanged(nameof(StartPoint));
            }
        }

        public PathSegmentCollection LineSegments
        {
            get => _lineSegments;
            set
            {
                _lineSegments = value;
                RaisePropertyChanged(nameof(LineSegments));
            }
        }

        /// <summary>
        /// Set from !_data.IsDefault() by SetIsChanged on every render and forced to false at the
        /// end of SetDefaultValues.
        /// </summary>
        public bool IsChanged
        {
            get => _isChanged;
            private set
            {
                _isChanged = value;
                RaisePropertyChanged(nameof(IsChanged));
            }
        }

        /// <summary>
        /// Every handler returns early on a null point, so a binding that passes no position does
        /// nothing.
        /// </summary>
        public DelegateCommand<Point?> ContainerMouseMoveCommand { get; set; }
        public DelegateCommand<Point?> ContainerMouseDownCommand { get; set; }
        public DelegateCommand<Point?> KnotMouseDownCommand { get; set; }
        public DelegateCommand<Point?> KnotMouseUpCommand { get; set; }
        public DelegateCommand<Point?> KnotMouseDoubleClickCommand { get; set; }

        /// <summary>
        /// Each command is created on first read and cached; the preview ones only move the
        /// adjuster and preview, the plain ones also set the property and commit.
        /// </summary>
        public DelegateCommand<double?> WhiteValuePreviewUpdateCommand => _whiteValuePreviewUpdateCommand ?? ( _whiteValuePreviewUpdateCommand = new DelegateCommand<double?>(WhiteValuePreviewUpdateCommandExecute));
        public DelegateCommand<double?> BlackValuePreviewUpdateCommand => _blackValuePreviewUpdateCommand ?? ( _blackValuePreviewUpdateCommand = new DelegateCommand<double?>(BlackValuePreviewUpdateCommandExecute));
        public DelegateCommand<double?> GrayValuePreviewUpdateCommand => _grayValuePreviewUpdateCommand ?? ( _grayValuePreviewUpdateCommand = new DelegateCommand<double?>(GrayValuePreviewUpdateCommandExecute));
        public DelegateCommand<double?> WhiteValueUpdateCommand => _whiteValueUpdateCommand ?? ( _whiteValueUpdateCommand = new DelegateCommand<double?>(WhiteValueUpdateCommandExecute));
        public DelegateCommand<double?> BlackValueUpdateCommand => _blackValueUpdateCommand ?? ( _blackValueUpdateCommand = new DelegateCommand<double?>(BlackValueUpdateCommandExecute));
        public DelegateCommand<double?> GrayValueUpdateCommand => _grayValueUpdateCommand ?? ( _grayValueUpdateCommand = new DelegateCommand<double?>(GrayValueUpdateCommandExecute));

        private DelegateCommand<double?> _whiteValuePreviewUpdateCommand;
        private DelegateCommand<double?> _blackValuePreviewUpdateCommand;
        private DelegateCommand<double?> _grayValuePreviewUpdateCommand;

        private DelegateCommand<double?> _whiteValueUpdateCommand;
        private DelegateCommand<double?> _blackValueUpdateCommand;
        private DelegateCommand<double?> _grayValueUpdateCommand;

        /// <summary>
        /// RenderCurve ends in SetIsChanged, so IsChanged is cleared after it; Black is set to
        /// 0.025 here rather than read from _data, while Gray is taken from _data.Power.
        /// </summary>
        private void SetDefaultValues()
        {
            _data.SetDefault();

            _gray = _data.Power;
            _black = 0.025;
            _white = CurveDataModel.Maximum;

            RaisePropertyChanged(nameof(Gray));
            RaisePropertyChanged(nameof(Black));
            RaisePropertyChanged(nameof(White));

            RenderCurve();

            IsChanged = false;
        }

        private void SetIsChanged()
        {
            IsChanged = !_data.IsDefault();
        }

        /// <summary>
        /// Parses [power, x0, y0, x1, y1, ...]; for [0.5, 0, 0, 1, 1] power is 0.5 and the knots
        /// are (0,0) and (1,1). A null list or fewer than 5 entries (fewer than two knots) falls
        /// back to defaults. The loop stops at Count-1, so with 6 entries i takes only 1 and 3 and
        /// the trailing value is dropped.
        /// </summary>
        private void ReadDataFromModel()
        {
            var curve = _model.Value;
            if (curve == null || curve.Count < 5)
            {
                SetDefaultValues();
                return;
            }
            
            var power = curve[0];
            var knots = new List<Point>();
            for (var i = 1; i < curve.Count-1; i += 2)
            {
                var p = new Point(curve[i], curve[i + 1]);
                // Knot coordinates are clamped to the unit square, so 1.2 becomes 1 and -0.1
                // becomes 0.
                p.X = Math.Max(0, Math.Min(p.X, 1));
                p.Y = Math.Max(0, Math.Min(p.Y, 1));
                knots.Add(p);
            }

            // When the power and the knots already match, nothing is reassigned or redrawn, so a
            // model event carrying the curve already held leaves the view untouched; power is
            // compared exactly, not with IsCloseTo.
            if (_data.Knots != null && power == _gray && _data.Knots.Count == knots.Count)
            {
                if (AreEqual(_data.Knots, knots))
                {
                    return;
                }
            }
 
               
            _data.Knots = knots;

            // Black and white follow the first and last knot's x before the power is applied.
            SetWhiteBlack();
            // The power adjuster is set only when the incoming power differs from _gray.
            if (power != _gray)
            {
                _data.SetPowerAdjuster(power);
                SetIsChanged();
            }
            RenderCurve();
        }

        /// <summary>
        /// Needs at least two knots; with none or one the adjusters keep their current values.
        /// </summary>
        private void SetWhiteBlack()
        {
            if (_data.Knots == null)
            {
                return;    
            }
            if (_data.Knots.Count <= 1)
            {
                return;
            }
            _data.SetBlackAdjuster(_data.Knots[0].X);
            _data.SetWhiteAdjuster(_data.Knots[_data.Knots.Count - 1].X);
        }

        /// <summary>
        /// Inverse of the parsing in ReadDataFromModel: [gray, x0, y0, ...] with values narrowed to
        /// float; the power comes from _gray, so it must already reflect the last adjuster change.
        /// </summary>
        private List<float> GetCurve()
        {
            var curve = new List<float>() {(float) _gray};
            foreach (var knot in _data.Knots)
            {
                curve.Add((float)knot.X);
                curve.Add((float)knot.Y);
            }
            return curve;
        }

        private void OnValueReset()
        {
            SetDefaultValues();
        }

        private void OnValueChanged()
        {
            ReadDataFromModel();
        }

        /// <summary>
        /// Rebuilds all handles and the polyline; each ObservablePoint's Index equals its knot's
        /// position in _data.Knots. The spline is built from the same shifted points as the
        /// handles, so the line passes through them. StartPoint reads splinePoints[0], so the
        /// spline must not be empty.
        /// </summary>
        private void RenderCurve()
        {
            var points = new ObservableCollection<ObservablePoint>();
            var index = 0;
            List<Point> baseSplinePoints = new List<Point>();
            foreach (var point in _data.Knots)
            {
                var p = ModifyPoint(point);
                baseSplinePoints.Add(p);
                var observablePoint = new ObservablePoint(p.X, p.Y, _displayWidth, _displayHeight);
                observablePoint.Index = index++;
                points.Add(observablePoint);
            }
            VisiblePoints = points;

            var splinePoints = CalculateSpline(baseSplinePoints, _data.Bend);
            LineSegments = GetPolyLineSegments(splinePoints);
            StartPoint = MapPointToContainer(splinePoints[0]);
            
            SetIsChanged();
        }

        /// <summary>
        /// Only exact 0 or 1 on an axis is moved, to 0.025 or 0.975; (0, 1) becomes (0.025, 0.975)
        /// while (0.3, 0.7) is returned unchanged.
        /// </summary>
        private Point ModifyPoint(Point point)
        {
            var newX = point.X;
            var newY = point.Y;

            if (point.X == 0)
            {
                newX = 0.025;
            }

            if (point.Y == 0)
            {
                newY = 0.025;
            }

            if (point.X == 1)
            {
                newX = 0.975;
            }

            if (point.Y == 1)
            {
                newY = 0.975;
            }

            return new Point(newX, newY);
        }

        /// <summary>
        /// Moves one handle and rebuilds the spline from the raw knots, without the ModifyPoint
        /// shift; StartPoint is refreshed only when the first knot moved.
        /// </summary>
        private void RenderKnotAtIndex(int index)
        {
            var point = _data.Knots[index];
            VisiblePoints[index].MoveTo(point);
            var splinePoints = CalculateSpline(_data.Knots, _data.Bend);
            LineSegments = GetPolyLineSegments(splinePoints);
           
            if (index == 0)
            {
                StartPoint = MapPointToContainer(splinePoints[0]);
            }
            SetIsChanged();
        }

        /// <summary>
        /// Delegates to SplineHelper with 1000 and a power function of the given value; callers
        /// pass _data.Bend here.
        /// </summary>
        private List<Point> CalculateSpline(List<Point> points, double power)
        {
            return SplineHelper.CreatePreparedSplineCurve(points, CurveDataModel.SplineSegmentsCount, SplineHelper.PowerFunction(power));
        }

        /// <summary>
        /// Every spline point, the first included, is mapped to pixels and placed in one stroked
        /// PolyLineSegment; StartPoint is published separately.
        /// </summary>
        private PathSegmentCollection GetPolyLineSegments(List<Point> splinePoints)
        {
            var segments = new PathSegmentCollection();
            var points = new List<Point>();
            foreach (var splinePoint in splinePoints)
            {
                points.Add(MapPointToContainer(splinePoint));
            }
            
            var polyLine = new PolyLineSegment(points, true);
            segments.Add(polyLine);
            return segments;
        }

        /// <summary>
        /// Hit test in unit coordinates: the gap, scaled to pixels, must be under 9 on both axes,
        /// and the first matching knot in list order wins. With width 240 and a knot at x 0.5,
        /// pointer x 0.53 gives 7.2 and hits, 0.54 gives 9.6 and misses.
        /// </summary>
        private int GetKnotIndexFromPoint(Point point)
        {
            var index = 0;
            foreach (var knot in _data.Knots)
            {
                if (Math.Abs(point.X - knot.X) * _displayWidth < CurveDataModel.KnotHitRadius && Math.Abs(point.Y - knot.Y) * _displayHeight < CurveDataModel.KnotHitRadius)
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Y is flipped because the container's origin is top-left; on 240 by 240, (0.25, 0.75)
        /// maps to (60, 60).
        /// </summary>
        private Point MapPointToContainer(Point point)
        {
            return new Point
            {
                X = point.X * _displayWidth,
                Y = (1 - point.Y) * _displayHeight
            };
        }

        /// <summary>
        /// Moves only while a drag is active; MoveKnotToPoint returns the index the knot now has,
        /// which is stored so later moves keep following it. Moves only preview; the commit comes
        /// on mouse up.
        /// </summary>
        private void ContainerMouseMoveCommandExecute(Point? point)
        {
            if (point == null)
            {
                return;
            }
            if (_draggingKnotIndex == -1)
            {
                return;
            }
            _draggingKnotIndex = _data.MoveKnotToPoint(_draggingKnotIndex, point.Value);
            PreviewUpdate();
        }

        /// <summary>
        /// A press on a knot starts dragging it. A press on empty space adds a knot, commits, and
        /// drags it, unless 10 knots exist, in which case nothing is added and the index stays -1.
        /// </summary>
        private void ContainerMouseDownCommandExecute(Point? point)
        {
            if (point == null)
            {
                return;
            }

            _draggingKnotIndex = GetKnotIndexFromPoint(point.Value);
            if (_draggingKnotIndex == -1)
            {
                if (_data.Knots.Count >= CurveDataModel.MaxKnotsCount)
                {
                    return;
                }

                _draggingKnotIndex = _data.AddKnot(point.Value);
                Update();
            }
        }

        private void KnotMouseDownCommandExecute(Point? point)
        {
            if (point == null)
            {
                return;
            }
            _draggingKnotIndex = GetKnotIndexFromPoint(point.Value);
        }

        /// <summary>
        /// Commits whatever the drag left in _data and ends the drag.
        /// </summary>
        private void KnotMouseUpCommandExecute(Point? point)
        {
            if (point == null)
            {
                return;
            }
            _draggingKnotIndex = -1;
            Update();
        }

        /// <summary>
        /// Resets the knot under the pointer through ResetKnotAt and commits; a double click that
        /// hits no knot does nothing.
        /// </summary>
        private void KnotMouseDoubleClickCommandExecute(Point? point)
        {
            if (point == null)
            {
                return;
            }

            var index =GetKnotIndexFromPoint(point.Value);
            if (index == -1)
            {
                return;
            }
            _data.ResetKnotAt(index);
            Update();
        }

        /// <summary>
        /// Skips values close to White; only the adjuster moves here, so later previews keep
        /// comparing against the last committed or event-updated White.
        /// </summary>
        private void WhiteValuePreviewUpdateCommandExecute(double? value)
        {
            if (value == null || value.Value.IsCloseTo(White))
            {
                return;
            }
            _data.SetWhiteAdjuster(value.Value);
            
            PreviewUpdate();
        }

        /// <summary>
        /// White is set before the adjuster, so its notification fires only when the committed
        /// value differs from the current one.
        /// </summary>
        private void WhiteValueUpdateCommandExecute(double? value)
        {
            if (value == null)
            {
                return;
            }
            White = value.Value;
            _data.SetWhiteAdjuster(value.Value);
            Update();
        }

        private void GrayValuePreviewUpdateCommandExecute(double? value)
        {
            if (value == null || value.Value.IsCloseTo(Gray))
            {
                return;
            }
            _data.SetPowerAdjuster(value.Value);
            
            PreviewUpdate();
        }

        private void GrayValueUpdateCommandExecute(double? value)
        {
            if (value == null)
            {
                return;
            }

            Gray = value.Value;
            _data.SetPowerAdjuster(value.Value);
            Update();
        }

        private void BlackValuePreviewUpdateCommandExecute(double? value)
        {
            if (value == null|| value.Value.IsCloseTo(Black))
            {
                return;
            }
            _data.SetBlackAdjuster(value.Value);
            
            PreviewUpdate();
        }

        private void BlackValueUpdateCommandExecute(double? value)
        {
            if (value == null)
            {
                return;
            }
            Black = value.Value;
            _data.SetBlackAdjuster(value.Value);
            Update();
        }

        /// <summary>
        /// Commit path: redraw, rebuild the list, and pass it to UpdateValue with true.
        /// </summary>
        private void Update()
        {
            RenderCurve();
            var curve = GetCurve();
            _model.UpdateValue(curve, true);
        }

        /// <summary>
        /// Preview path: the same list goes to SetValue and then to PreviewUpdateValue.
        /// </summary>
        private void PreviewUpdate()
        {
            RenderCurve();
            var curve = GetCurve();

            _model.SetValue(curve);
            
            _model.PreviewUpdateValue(curve);
        }

        /// <summary>
        /// Compares as sets through Except, so order and repeats are ignored: [(0,0), (1,1)] equals
        /// [(1,1), (0,0)]. The caller checks the counts first.
        /// </summary>
        private static bool AreEqual(List<Point> a, List<Point> b)
        {
            var noAInB = a.Except(b).ToList();
            var noBInA = b.Except(a).ToList();
            return !noAInB.Any() && !noBInA.Any();
        }

    }
}
