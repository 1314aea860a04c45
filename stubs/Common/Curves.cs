/*
 * Stand-in for the host's curve helpers: the spline that draws a tone curve and the knot handle
 * that the curve editor places on its canvas; and for the host's EffectSlider control, a slider
 * that exposes its thumb.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common.MVVM;

namespace Common.Filters.Helpers
{
    public static class SplineHelper
    {
        /// <summary>
        /// The exponent for a midtone placed at the given fraction of the black-to-white span: the
        /// input is raised to 1 / PowerFunction(bend), which sends the midtone to 0.5. A bend of 0.5
        /// gives 1, a straight curve.
        /// </summary>
        public static double PowerFunction(double bend)
        {
            bend = Math.Max(0.001, Math.Min(bend, 0.999));
            return Math.Log(bend) / Math.Log(0.5);
        }

        /// <summary>
        /// Samples a monotone cubic spline through the knots (sorted by X) at segmentsCount + 1
        /// points from the first knot to the last. The spline is laid over the input raised to
        /// 1 / power, so the curve passes through every knot for any power and, with two knots,
        /// is the power curve itself.
        /// </summary>
        public static List<Point> CreatePreparedSplineCurve(List<Point> knots, int segmentsCount, double power)
        {
            var result = new List<Point>();
            double minX = knots.Count > 0 ? knots[0].X : 0;
            double range = knots.Count > 1 ? knots[knots.Count - 1].X - minX : 0;
            if (range <= 0 || segmentsCount < 1)
            {
                result.AddRange(knots);
                return result;
            }

            double exponent = 1.0 / power;
            var u = new double[knots.Count];
            var y = new double[knots.Count];
            for (int i = 0; i < knots.Count; i++)
            {
                u[i] = Math.Pow((knots[i].X - minX) / range, exponent);
                y[i] = knots[i].Y;
            }
            var tangents = GetMonotoneTangents(u, y);

            int segment = 0;
            for (int i = 0; i <= segmentsCount; i++)
            {
                double t = (double)i / segmentsCount;
                double position = Math.Pow(t, exponent);
                while (segment < knots.Count - 2 && position > u[segment + 1])
                {
                    segment++;
                }
                double value = Interpolate(u, y, tangents, segment, position);
                result.Add(new Point(minX + t * range, Math.Max(0, Math.Min(value, 1))));
            }
            return result;
        }

        /// <summary>
        /// Fritsch-Carlson tangents, which keep the spline from overshooting between knots.
        /// </summary>
        private static double[] GetMonotoneTangents(double[] x, double[] y)
        {
            int count = x.Length;
            var slopes = new double[count - 1];
            for (int i = 0; i < count - 1; i++)
            {
                double dx = x[i + 1] - x[i];
                slopes[i] = dx > 0 ? (y[i + 1] - y[i]) / dx : 0;
            }

            var tangents = new double[count];
            tangents[0] = slopes[0];
            tangents[count - 1] = slopes[count - 2];
            for (int i = 1; i < count - 1; i++)
            {
                tangents[i] = slopes[i - 1] * slopes[i] <= 0 ? 0 : (slopes[i - 1] + slopes[i]) / 2;
            }

            for (int i = 0; i < count - 1; i++)
            {
                if (slopes[i] == 0)
                {
                    tangents[i] = 0;
                    tangents[i + 1] = 0;
                    continue;
                }
                double a = tangents[i] / slopes[i];
                double b = tangents[i + 1] / slopes[i];
                double length = a * a + b * b;
                if (length > 9)
                {
                    double scale = 3 / Math.Sqrt(length);
                    tangents[i] = scale * a * slopes[i];
                    tangents[i + 1] = scale * b * slopes[i];
                }
            }
            return tangents;
        }

        private static double Interpolate(double[] x, double[] y, double[] tangents, int i, double position)
        {
            double h = x[i + 1] - x[i];
            if (h <= 0)
            {
                return y[i];
            }
            double t = (position - x[i]) / h;
            double t2 = t * t;
            double t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * y[i]
                   + (t3 - 2 * t2 + t) * h * tangents[i]
                   + (-2 * t3 + 3 * t2) * y[i + 1]
                   + (t3 - t2) * h * tangents[i + 1];
        }
    }
}

namespace Luminar.Filters.ViewModels.Filters.CurvesHelpers
{
    /// <summary>
    /// A knot handle in display pixels, from a knot in the unit square with Y pointing up.
    /// </summary>
    public class ObservablePoint : ObservableItem
    {
        private readonly double _displayWidth;
        private readonly double _displayHeight;
        private double _x;
        private double _y;

        public ObservablePoint(double x, double y, double displayWidth, double displayHeight)
        {
            _displayWidth = displayWidth;
            _displayHeight = displayHeight;
            MoveTo(new Point(x, y));
        }

        public int Index { get; set; }

        public double X
        {
            get => _x;
            private set => SetProperty(ref _x, value);
        }

        public double Y
        {
            get => _y;
            private set => SetProperty(ref _y, value);
        }

        public void MoveTo(Point point)
        {
            X = point.X * _displayWidth;
            Y = (1 - point.Y) * _displayHeight;
        }
    }
}

namespace Common.Filters.UserControls
{
    /// <summary>
    /// The host's effect slider: a slider that exposes the thumb of its track.
    /// </summary>
    public class EffectSlider : System.Windows.Controls.Slider
    {
        public System.Windows.Controls.Primitives.Thumb SliderThumb =>
            (GetTemplateChild("PART_Track") as System.Windows.Controls.Primitives.Track)?.Thumb;
    }
}
