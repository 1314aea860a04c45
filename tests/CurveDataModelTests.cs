/*
 * Tests the curve model, whose knots are points in the unit square ordered by X, with an edge knot
 * at each end. The knot tests cover adding, moving, resetting and IsDefault. The adjuster tests
 * cover the black, white and Power settings, which move the edge knots and Power together and
 * refit the interior knots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Luminar4.Filters.DataModels;
using Xunit;

namespace Luminar4.Filters.Tests
{
    public class CurveDataModelTests
    {
        /// <summary>
        /// Used for rounding knot Xs and also as the digit count when Assert.Equal compares
        /// doubles.
        /// </summary>
        private const int Precision = 6;

        private static CurveDataModel CreateCurve(params double[] knotXs)
        {
            var curve = new CurveDataModel();
            curve.SetDefault();
            // Knots are set directly after SetDefault, so every knot lies on the diagonal and
            // AddKnot's checks are bypassed.
            curve.Knots = knotXs.Select(x => new Point(x, x)).ToList();
            return curve;
        }

        private static CurveDataModel CreateCurveWithPower(double power, double black, double white)
        {
            var curve = CreateCurve(0, 1);
            curve.SetPowerAdjuster(power);
            // Power is set while the edges are still 0 and 1, so it keeps the requested value;
            // swapping the knots afterwards lets a test start from any black, white and Power.
            curve.Knots = new List<Point> { new Point(black, black), new Point(white, white) };
            return curve;
        }

        private static double[] Xs(CurveDataModel curve)
        {
            // Rounding keeps floating residue out of exact array equality.
            return curve.Knots.Select(k => Math.Round(k.X, Precision)).ToArray();
        }

        [Fact]
        public void AddKnot_InsideCurve_ReturnsItsSortedIndex()
        {
            var curve = CreateCurve(0, 0.5, 1);

            int index = curve.AddKnot(new Point(0.3, 0.4));

            // Index 1 is the new knot's place after sorting by X, between 0 and 0.5.
            Assert.Equal(1, index);
            Assert.Equal(new[] { 0, 0.3, 0.5, 1 }, Xs(curve));
        }

        [Theory]
        [InlineData(-0.1, 0.5)]
        [InlineData(1.1, 0.5)]
        [InlineData(0.5, -0.1)]
        [InlineData(0.5, 1.1)]
        [InlineData(0.1, 0.5)]
        [InlineData(0.9, 0.5)]
        public void AddKnot_OutsideUnitSquareOrBeyondEdgeKnots_ReturnsMinusOneAndAddsNothing(double x, double y)
        {
            var curve = CreateCurve(0.2, 0.8);

            int index = curve.AddKnot(new Point(x, y));

            // A point outside the square, or left of the black knot or right of the white knot, is
            // rejected.
            Assert.Equal(-1, index);
            Assert.Equal(new[] { 0.2, 0.8 }, Xs(curve));
        }

        [Theory]
        [InlineData(1, 0.35, 1, new[] { 0, 0.35, 0.6, 1 })]
        [InlineData(1, 0.7, 2, new[] { 0, 0.6, 0.7, 1 })]
        [InlineData(2, 0.2, 1, new[] { 0, 0.2, 0.3, 1 })]
        public void MoveKnotToPoint_InteriorKnot_MovesOrPassesNeighbourAndReturnsNewIndex(int index, double x, int expectedIndex, double[] expectedXs)
        {
            var curve = CreateCurve(0, 0.3, 0.6, 1);

            // A knot may pass one neighbour: index 1 moved to 0.7 jumps over 0.6 and becomes index
            // 2, and index 2 moved to 0.2 becomes index 1.
            int newIndex = curve.MoveKnotToPoint(index, new Point(x, 0.5));

            Assert.Equal(expectedIndex, newIndex);
            Assert.Equal(expectedXs, Xs(curve));
        }

        // Next to an edge knot, within MinGap of the neighbour reached, or past two knots.
        [Theory]
        [InlineData(1, 0.02)]
        [InlineData(3, 0.97)]
        [InlineData(1, 0.47)]
        [InlineData(1, 0.52)]
        [InlineData(1, 0.66)]
        [InlineData(1, 0.8)]
        [InlineData(3, 0.32)]
        public void MoveKnotToPoint_WouldBreakOrderOrMinGap_IsRefused(int index, double x)
        {
            var curve = CreateCurve(0, 0.3, 0.5, 0.7, 1);

            int newIndex = curve.MoveKnotToPoint(index, new Point(x, 0.5));

            // A refused move returns the unchanged index, not -1 as AddKnot does.
            Assert.Equal(index, newIndex);
            Assert.Equal(new[] { 0, 0.3, 0.5, 0.7, 1 }, Xs(curve));
        }

        [Theory]
        [InlineData(-0.5, CurveDataModel.MinGap / 2)]
        [InlineData(1.5, 1)]
        public void MoveKnotToPoint_ClampsYBetweenHalfMinGapAndOne(double y, double expectedY)
        {
            var curve = CreateCurve(0, 0.5, 1);

            // Only Y is clamped; X 0.4 is kept.
            curve.MoveKnotToPoint(1, new Point(0.4, y));

            Assert.Equal(new Point(0.4, expectedY), curve.Knots[1]);
        }

        [Theory]
        [InlineData(0, new[] { 0, 0, 0.5, 0.5, 0.8, 0.9 })]
        [InlineData(2, new[] { 0.2, 0.1, 0.5, 0.5, 1, 1 })]
        [InlineData(1, new[] { 0.2, 0.1, 0.8, 0.9 })]
        public void ResetKnotAt_PutsEdgeBackOrRemovesInteriorKnot(int index, double[] expectedCoordinates)
        {
            var curve = new CurveDataModel();
            curve.SetDefault();
            curve.Knots = new List<Point> { new Point(0.2, 0.1), new Point(0.5, 0.5), new Point(0.8, 0.9) };

            // An edge knot goes back to its corner, (0,0) or (1,1); an interior knot is removed.
            curve.ResetKnotAt(index);

            Assert.Equal(expectedCoordinates, curve.Knots.SelectMany(k => new[] { k.X, k.Y }).ToArray());
        }

        [Fact]
        public void ResetKnotAt_WithTwoKnots_ChangesNothing()
        {
            var curve = new CurveDataModel();
            curve.SetDefault();
            curve.Knots = new List<Point> { new Point(0.2, 0.1), new Point(0.8, 0.9) };

            // With only two knots, even the edge reset does nothing.
            curve.ResetKnotAt(0);

            Assert.Equal(new[] { new Point(0.2, 0.1), new Point(0.8, 0.9) }, curve.Knots);
        }

        [Fact]
        public void IsDefault_TrueOnlyForTheUntouchedDiagonal()
        {
            var curve = CreateCurve(0, 1);
            // The result is read before AddKnot, because the same curve is then changed.
            bool isDefault = curve.IsDefault();

            curve.AddKnot(new Point(0.3, 0.4));

            Assert.True(isDefault);
            Assert.False(curve.IsDefault());
        }

        // Case 2 keeps the ratio of Power to the edges; case 1 drags Power along, and a
        // request that would push Power past white is capped at Power - MinGap before the drag.
        [Theory]
        [InlineData(0, 0.4, 0.1, 0.1, 0.46)]
        [InlineData(0.1, 0.5, 0.47, 0.47, 0.87)]
        [InlineData(0, 0.4, 0.6, 0.35, 0.75)]
        public void SetBlackAdjuster_MovesBlackAndPowerAsStated(double black, double power, double request, double expectedBlack, double expectedPower)
        {
            // Row one keeps the ratio: Power sits at 0.4 of the 0..1 span, so 0.1 + 0.4 × 0.9 =
            // 0.46. Row two: 0.47 comes close to Power 0.5, so Power moves by the same 0.37 as
            // black, to 0.87.
            var curve = CreateCurveWithPower(power, black, 1);

            curve.SetBlackAdjuster(request);

            Assert.Equal(expectedBlack, curve.Knots[0].X, Precision);
            Assert.Equal(expectedPower, curve.Power, Precision);
        }

        [Theory]
        [InlineData(0.2, 1, 0.5, 0.8, 0.8, 0.425)]
        [InlineData(0.2, 0.9, 0.6, 0.62, 0.62, 0.32)]
        [InlineData(0.2, 1, 0.7, 0.4, 0.75, 0.45)]
        public void SetWhiteAdjuster_MovesWhiteAndPowerAsStated(double black, double white, double power, double request, double expectedWhite, double expectedPower)
        {
            // This mirrors the black case. Row one: (0.5 − 0.2) / 0.8 = 0.375, so 0.2 + 0.375 ×
            // 0.6 = 0.425. Row two drags Power down by 0.28, to 0.32. Row three caps white at
            // Power + 0.05 = 0.75, then drags Power down by 0.25, to 0.45.
            var curve = CreateCurveWithPower(power, black, white);

            curve.SetWhiteAdjuster(request);

            Assert.Equal(expectedWhite, curve.Knots.Last().X, Precision);
            Assert.Equal(expectedPower, curve.Power, Precision);
        }

        // The new Power (0.6 or 0.4) first bends the knot at 0.5 to that value, then the knot is
        // stretched into the new edge box; the black knot itself is lifted to Y = MinGap / 2.
        [Theory]
        [InlineData(true, 0.68, 0.5125)]
        [InlineData(false, 0.32, 0.5)]
        public void EdgeAdjusters_BendThenStretchInteriorKnotsIntoNewRange(bool black, double expectedX, double expectedY)
        {
            // Black row: X 0.5 becomes 0.6, then 0.2 + 0.6 × 0.8 = 0.68; Y is refitted between
            // MinGap / 2 and 1, giving 0.5125. White row: 0.4 × 0.8 = 0.32, and Y keeps its 0..1
            // range.
            var curve = CreateCurve(0, 0.5, 1);

            if (black)
            {
                curve.SetBlackAdjuster(0.2);
            }
            else
            {
                curve.SetWhiteAdjuster(0.8);
            }

            Assert.Equal(expectedX, curve.Knots[1].X, Precision);
            Assert.Equal(expectedY, curve.Knots[1].Y, Precision);
        }

        [Theory]
        [InlineData(0, 1, 0.02, 0, 1, 0.05)]
        [InlineData(0, 1, 0.99, 0, 1, 0.95)]
        [InlineData(0.3, 1, 0.32, 0.27, 1, 0.32)]
        [InlineData(0, 0.7, 0.68, 0, 0.73, 0.68)]
        public void SetPowerAdjuster_StaysMinGapInsideEdges(double black, double white, double request, double expectedBlack, double expectedWhite, double expectedPower)
        {
            // Near an outer edge, Power is clamped inside it (0.02 becomes 0.05). Near an inner
            // edge, the edge knot is pushed instead: with black at 0.3 and a request of 0.32,
            // black moves to 0.27.
            var curve = CreateCurve(black, white);

            curve.SetPowerAdjuster(request);

            Assert.Equal(expectedPower, curve.Power, Precision);
            Assert.Equal(expectedBlack, curve.Knots[0].X, Precision);
            Assert.Equal(expectedWhite, curve.Knots.Last().X, Precision);
        }
    }
}
