/*
 * Holds a tone curve as a list of knots in the unit square, kept sorted by X. The first and last
 * knots act as the black and white handles, and a midtone Power value lies between them. Moving an
 * interior knot keeps MinGap spacing from its neighbours and can reorder it past one. Moving an
 * edge knot first runs CalculateBlackValue or CalculateWhiteValue, which may shift Power, and then
 * stretches all interior knots into the new range. A new Power recomputes Bend, and a changed Bend
 * reshapes interior knot X values through SplineHelper.PowerFunction. Knots is null until
 * SetDefault or the setter supplies a list, so one of them must run before any other call.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using Common.Filters.Helpers;

namespace Luminar4.Filters.DataModels
{
    public class CurveDataModel
    {
        /// <summary>
        /// MinXChanged and MaxXChanged fire only from MoveKnotToPoint on an edge knot, including
        /// through the black and white adjusters, and carry that knot's final X.
        /// </summary>
        public event Action<double> MinXChanged;
        public event Action<double> MaxXChanged;
        public event Action<double> PowerChanged;

        public const int SplineSegmentsCount = 1000;
        public const int MaxKnotsCount = 10;
        /// <summary>
        /// Smallest X spacing, in 0..1 units, kept between neighbouring knots and between Power and
        /// the edge knots. Half of it is the lowest X or Y a moved knot can take.
        /// </summary>
        public const double MinGap = 0.05;

        public const double KnotHitRadius = 9;

        public const double Minimum = 0;
        public const double Maximum = 1.0;
        public const double Middle = 0.5;

        public double Power { get => _power;
            private set => _power = value; }

        private double _power = Middle;
        
        private double _bend = Middle;

        /// <summary>
        /// Power expressed as a fraction of the black-to-white span. Assigning a different value
        /// reshapes the interior knots via SetBend.
        /// </summary>
        public double Bend
        {
            get => _bend;
            private set => SetBend(value);
        }

        private List<Point> _knots;

        public List<Point> Knots
        {
            get => _knots;
            set => _knots = value;
        }
        
        /// <summary>
        /// Returns -1 and changes nothing when the point lies outside the unit square, left of the
        /// first knot or right of the last. Otherwise it returns the knot's index after sorting.
        /// Example: with knots at X 0, 0.5 and 1, adding X 0.3 returns 1.
        /// </summary>
        public int AddKnot(Point knot)
        {
            if (knot.X < Minimum || knot.Y < Minimum || knot.X > Maximum || knot.Y > Maximum)
            {
                return -1;
            }

            Point firstPoint = _knots[0];
            Point lastPoint = _knots.Last();
            if (knot.X < firstPoint.X || knot.X > lastPoint.X)
            {
                return -1;
            }

            // insert knot in proper index by ascending sorting
            _knots.Add(knot);
            _knots.Sort(ComparePointsByX);
            return _knots.IndexOf(knot);
        }

        /// <summary>
        /// With three or more knots, an edge index puts that edge back at (0,0) or (1,1) without
        /// remapping interior knots or raising events. Any other index removes the knot. With two
        /// or fewer knots nothing changes.
        /// </summary>
        public void ResetKnotAt(int index)
        {
            // don't reset knots if only two are left
            if (_knots.Count <= 2)
            {
                return;
            }

            if (index == 0)
            {
                _knots[0] = new Point(Minimum, Minimum);
                return;
            }

            if (index == _knots.Count - 1)
            {
                _knots[_knots.Count - 1] = new Point(Maximum, Maximum);
                return;
            }

            _knots.RemoveAt(index);
        }

        private double SetMinX(double minX)
        {
            minX = Math.Max(Minimum, Math.Min(minX, Maximum));
            MoveKnotToPoint(0, new Point(minX, _knots[0].Y));
            return _knots[0].X;
        }

        private double SetMaxX(double maxX)
        {
            maxX = Math.Max(Minimum, Math.Min(maxX, Maximum));
            MoveKnotToPoint(_knots.Count - 1, new Point(maxX, _knots[_knots.Count - 1].Y));
            return _knots[_knots.Count - 1].X;
        }

        /// <summary>
        /// Both coordinates are first clamped to MinGap/2..1. For an interior knot, the scan runs
        /// from the left and stops at the first other knot that the new X would come within MinGap
        /// of or pass. Example: with knots at X 0, 0.3, 0.5 and 1, moving index 1 to 0.6 stops at
        /// knot 2 (0.6 &gt; 0.45), giving 0, 0.5, 0.6, 1 and returning 2. If that knot is an edge,
        /// the move is refused: moving index 1 to 0.02 clamps to 0.025, which is within MinGap of
        /// the first knot, so nothing moves. It is refused too when the knot would end within MinGap
        /// of that knot or of the next one past it, so the knots stay sorted and MinGap apart:
        /// moving index 1 to 0.47 or to 0.52 leaves it at 0.3.
        /// </summary>
        public int MoveKnotToPoint(int knotIndex, Point point)
        {
            if (knotIndex == -1)
            {
                //invalid knot Index
                return -1;
            }

            point.X = Math.Max(MinGap / 2, Math.Min(point.X, Maximum));
            point.Y = Math.Max(MinGap / 2, Math.Min(point.Y, Maximum));
            // we have a special case for first and last knot.
            if (knotIndex == 0 || knotIndex == _knots.Count - 1)
            {
                MoveEdgeKnotAtIndex(knotIndex, point);
                RaiseMinMaxChanged(knotIndex);
            }
            else
            {
                // search for close knots
                int closeKnot = -1;
                for (int i = 0; i < _knots.Count; ++i)
                {
                    if (i == knotIndex)
                    {
                        continue;
                    }

                    if ((knotIndex > i && point.X < _knots[i].X + MinGap) ||
                        (knotIndex < i && point.X > _knots[i].X - MinGap))
                    {
                        closeKnot = i;
                        break;
                    }
                }
                
                // can't move knot in this case
                if (closeKnot == 0 || closeKnot == _knots.Count - 1
                    || (closeKnot != -1 && Math.Abs(point.X - _knots[closeKnot].X) < MinGap)
                    || (closeKnot > knotIndex && point.X > _knots[closeKnot + 1].X - MinGap))
                {
                    return knotIndex;
                }

                // we move this knot out of its position
                if (closeKnot != -1)
                {
                    // Removing before inserting keeps the list sorted. Callers must continue with
                    // the returned index.
                    _knots.RemoveAt(knotIndex);
                    _knots.Insert(closeKnot, point);
                    knotIndex = closeKnot;
                }
                else
                {
                    _knots[knotIndex] = point;
                }
            }

            return knotIndex;
        }

        /// <summary>
        /// Resets to the diagonal from (0,0) to (1,1) and puts Power back at Middle, which also
        /// raises PowerChanged.
        /// </summary>
        public void SetDefault()
        {
            Knots = new List<Point>()
            {
                new Point(Minimum, Minimum),
                new Point(Maximum, Maximum)
            };

            UpdatePowerAdjuster(Middle);
        }

        public bool IsDefault()
        {
            return Power == Middle && Knots.Count == 2 && Knots[0].X == Minimum && Knots[0].Y == Minimum && Knots[1].X == Maximum && Knots[1].Y == Maximum;
        }

        #region Power, Black, White manipulation

        /// <summary>
        /// Bend is the given value's position between the current edge X values. When the value is
        /// within MinGap of an edge, that edge is widened for this calculation only and clamped to
        /// 0..1. Example: edges at 0.2 and 1 with 0.3 give 0.1/0.8 = 0.125. Edges at 0.28 and 1
        /// with 0.3 use 0.25 instead, giving 0.05/0.75 ≈ 0.067.
        /// </summary>
        private void UpdateBendAdjuster(double newValue)
        {
            double minX = Knots[0].X;
            double maxX = Knots[Knots.Count - 1].X;

            double middle = newValue;

            if (middle < minX + MinGap)
            {
                minX = middle - MinGap;
                if (minX < Minimum)
                {
                    minX = Minimum;
                }
            }
            else if (middle > maxX - MinGap)
            {
                maxX = middle + MinGap;
                if (maxX > Maximum)
                {
                    maxX = Maximum;
                }
            }
            
            Bend = (middle - minX) / (maxX - minX);
        }

        /// <summary>
        /// Power must be stored before UpdateBendAdjuster reads it. PowerChanged is raised only
        /// after the knots have been reshaped.
        /// </summary>
        private void UpdatePowerAdjuster(double newValue)
        {
            Power = newValue;
            UpdateBendAdjuster(Power);

            PowerChanged?.Invoke(newValue);
        }

        public void SetPowerAdjuster(double newValue)
        {
            var newPowerValue = CalculatePowerValue(newValue);
            UpdatePowerAdjuster(newPowerValue);
        }

        /// <summary>
        /// The first pass limits the value with power updates switched off. SetMinX then runs the
        /// full edge move, whose own CalculateBlackValue call is where Power may change.
        /// SetWhiteAdjuster follows the same two passes for the last knot.
        /// </summary>
        public void SetBlackAdjuster(double newValue)
        {
            SetMinX(CalculateBlackValue(newValue, false));
        }

        public void SetWhiteAdjuster(double newValue)
        {
            SetMaxX(CalculateWhiteValue(newValue, false));
        }
        #endregion
        /// <summary>
        /// Keeps the result at least MinGap from both edges. Example: with black at 0, a request of
        /// 0.02 returns 0.05 and black stays put. With black above 0, black is moved to the request
        /// minus MinGap, and the result is MinGap above wherever black settled. White works the
        /// same way from the other side.
        /// </summary>
        private double CalculatePowerValue(double newValue)
        {
            double minX = Knots[0].X;
            double maxX = Knots[Knots.Count - 1].X;

            // check for black limit
            if (minX + MinGap > newValue)
            {
                // keep black value if it is at the left border
                if (minX == Minimum)
                {
                    return minX + MinGap;
                }
                minX = SetMinX(newValue - MinGap);
                return minX + MinGap;
            }

            // check for white limit
            if (maxX - MinGap < newValue)
            {
                // keep white value if it is at the right border
                if (maxX == Maximum)
                {
                    return maxX - MinGap;
                }
                maxX = SetMaxX(newValue + MinGap);
                return maxX - MinGap;
            }

            return newValue;
        }

        /// <summary>
        /// Case 1 moves Power by the same amount black moved, as long as Power stays MinGap below
        /// white; otherwise black is capped at Power - MinGap. Example: black 0.1, Power 0.5, white
        /// 1 and a request of 0.47 move Power by 0.37 to 0.87. Case 2 rescales Power so it keeps
        /// its proportion between black and white, and applies it only when it stays MinGap inside
        /// both edges.
        /// </summary>
        private double CalculateBlackValue(double newValue, bool updatePowerValue = true)
        {
            double minX = Knots[0].X;
            double maxX = Knots[Knots.Count - 1].X;

            // case 1.: black >= power
            if (newValue >= Power - MinGap)
            {
                double diff = newValue - minX;

                // case a: white < 1
                if (Power + diff < maxX - MinGap)
                {
                    if (updatePowerValue)
                    {
                        UpdatePowerAdjuster(Power + diff);
                    }
                    return newValue;
                }
                else // case b: white = 1
                {
                    return Power - MinGap;
                }
            }

            // case 2: black < power
            double newPower = CalculatePowerWhenBlackChanged(newValue);

            if (maxX - MinGap > newPower && newValue + MinGap < newPower && updatePowerValue)
            {
                UpdatePowerAdjuster(newPower);
            }

            return newValue;
        }

        /// <summary>
        /// Mirrors CalculateBlackValue for the last knot. Pulling white down into Power drags Power
        /// along unless Power would come within MinGap of black; in that case white is held at
        /// Power + MinGap.
        /// </summary>
        private double CalculateWhiteValue(double newValue, bool updatePowerValue = true)
        {
            double minX = Knots[0].X;
            double maxX = Knots[Knots.Count - 1].X;

            // case 1.: white <= power
            if (newValue <= Power + MinGap)
            {
                double diff = newValue - maxX;

                // case a: black > 0
                if (Power + diff > minX + MinGap)
                {
                    if (updatePowerValue)
                    {
                        UpdatePowerAdjuster(Power + diff);
                    }
                    return newValue;
                }
                else // case b: black = 0
                {
                    return Power + MinGap;
                }
            }

            // case 2: white > power
            double newPower = CalculatePowerWhenWhiteChanged(newValue);

            if (newValue - MinGap > newPower && minX + MinGap < newPower && updatePowerValue)
            {
                UpdatePowerAdjuster(newPower);
            }

            return newValue;
        }

        /// <summary>
        /// Both helpers keep the ratio (white - power) / (power - black) fixed. Example: black 0,
        /// white 1 and Power 0.5 give coeff 1. A new black of 0.2 then gives (1 + 0.2) / 2 = 0.6,
        /// and a new white of 0.8 gives 0.8 / 2 = 0.4.
        /// </summary>
        private double CalculatePowerWhenBlackChanged(double newBlackValue)
        {
            double oldBlack = Knots[0].X;
            double oldWhite = Knots[Knots.Count - 1].X;

            double coeff = (oldWhite - Power) / (Power - oldBlack);

            return (oldWhite + coeff * newBlackValue) / (1 + coeff);
        }

        private double CalculatePowerWhenWhiteChanged(double newWhiteValue)
        {
            double oldBlack = Knots[0].X;
            double oldWhite = Knots[Knots.Count - 1].X;
            double coeff = (oldWhite - Power) / (Power - oldBlack);

            return (newWhiteValue + coeff * oldBlack) / (1 + coeff);
        }

        // move black or white knot to a new Point. On refreshing, values are clipped to proper limits. This method try
        // to respect aspect ratio of curve in the middle by aplying new range values to middle knots
        private void MoveEdgeKnotAtIndex(int index, Point relativePoint)
        {
            double limitedDest = 0;

            // clip value for black
            if (index == 0)
            {
                // The Calculate call can change Power, and so reshape the interior knots, before
                // the range remap below runs.
                limitedDest = CalculateBlackValue(relativePoint.X);
            }

            // clip value for white
            if (index == _knots.Count - 1)
            {
                limitedDest = CalculateWhiteValue(relativePoint.X);
            }

            var clippedRelativePoint = new Point(limitedDest, relativePoint.Y);
            RemapKnotsRange(index, clippedRelativePoint);
        }

        /// <summary>
        /// oldMin and oldMax are the first and last knots themselves. Interior knots are
        /// mapped linearly from the old edge box to the new one in both X and Y. Example: with
        /// edges (0,0) and (1,1), moving black to (0.2,0) sends an interior knot at (0.5,0.5) to
        /// (0.6,0.5).
        /// </summary>
        private void RemapKnotsRange(int index, Point relativePoint)
        {
            // get range for X or Y
            Point oldMin = _knots[0];
            Point oldMax = _knots[_knots.Count - 1];
            Point newMin = oldMin;
            Point newMax = oldMax;

            if (index == 0)
            {
                newMin = relativePoint;
            }
            else
            {
                newMax = relativePoint;
            }

            // recalculate knots value in list 
            for (int i = 1; i < _knots.Count - 1; ++i)
            {
                Point newKnot = _knots[i];
                newKnot.X = Remap(newKnot.X, oldMin.X, oldMax.X, newMin.X, newMax.X);
                newKnot.Y = Remap(newKnot.Y, oldMin.Y, oldMax.Y, newMin.Y, newMax.Y);
                _knots[i] = newKnot;
            }

            // reset property to last manipulated knot to use same experience as normal knots
            _knots[index] = relativePoint;
        }

        /// <summary>
        /// Undoes the exponent for the old Bend and applies the exponent for the new Bend to each
        /// interior knot's X, normalised to the black-white span. Edge knots and all Y values stay
        /// unchanged. _bend is updated last because the inverse step reads the old value.
        /// </summary>
        private void SetBend(double newBend)
        {
            // returns if value is same
            if (newBend == _bend)
            {
                return;
            }

            double minX = _knots[0].X;
            double maxX = _knots[_knots.Count - 1].X;
            double powFunction = SplineHelper.PowerFunction(newBend);
            double powInvFunction = 1.0 / SplineHelper.PowerFunction(_bend);

            // recalculate all knots
            for (int i = 1; i < _knots.Count - 1; ++i)
            {
                var knot = _knots[i];

                // normalize X value
                double x = (knot.X - minX) / (maxX - minX);
                // apply inverse function
                x = Math.Pow(x, powInvFunction);
                // apply new function
                x = Math.Pow(x, powFunction);
                // remap value
                knot.X = x * (maxX - minX) + minX;

                _knots[i] = knot;
            }

            _bend = newBend;
        }

        private void RaiseMinMaxChanged(int knotIndex)
        {
            if (knotIndex == 0)
            {
                MinXChanged?.Invoke(Knots[knotIndex].X);
            }
            else
            {
                MaxXChanged?.Invoke(Knots[knotIndex].X);
            }
        }

        /// <summary>
        /// A zero-width old span returns the value unchanged instead of dividing by zero. Example:
        /// 0.5 mapped from [0,1] to [0.2,1] gives 0.6.
        /// </summary>
        private static double Remap(double value, double oldMin, double oldMax, double newMin, double newMax)
        {
            double oldRange = (oldMax - oldMin);
            double newRange = (newMax - newMin);

            if (oldRange == 0)
            {
                return value;
            }

            value = (value - oldMin) / oldRange;
            value = (value * newRange) + newMin;

            return value;
        }

        #region Private methods

        private static int ComparePointsByX( Point p1, Point p2)
        {
            return p1.X.CompareTo(p2.X);
        }

        #endregion
    }
}
