using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Telvonex.UI.Controls.PolygonOverlay
{
    /// <summary>
    /// Provides static methods for computationally simple (math-intensive) operations necessary for manipulating a polygon
    /// </summary>
    public static class PolygonMath
    {
        /// <summary>
        /// Whether a given point lies on the edge between startPoint and endPoint within a maximum (perpendicular) difference of halfEdgeWidth from the test point.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="halfEdgeWidth"></param>
        /// <returns></returns>
        public static bool IsPointOnEdge(Point point, Point startPoint, Point endPoint, double halfEdgeWidth)
        {
            // The edge vector runs from startPoint, so a zero-length edge gives an angle of zero
            // and the test then always fails on distanceAlongEdge.
            var edgeVector = new Vector(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y);
            var testPointVector = new Vector(point.X - startPoint.X, point.Y - startPoint.Y);
            // AngleBetween returns signed degrees in (-180, 180]; the absolute value in radians
            // makes the point's side of the edge irrelevant.
            var angle = Math.Abs(Vector.AngleBetween(edgeVector, testPointVector) * Math.PI / 180.0);
            // A point at or behind startPoint (right angle or more) is rejected, so the hit zone
            // never extends past the start of the edge.
            if (angle >= Math.PI / 2)
            {
                return false;
            }
            // Perpendicular and projected distances: a point 5 away at 30 degrees lies 2.5 from
            // the line and about 4.33 along it.
            var distanceFromEdge = Math.Sin(angle) * testPointVector.Length;
            var distanceAlongEdge = Math.Cos(angle) * testPointVector.Length;
            // Both bounds are strict, so a point exactly halfEdgeWidth away or exactly at endPoint
            // is not on the edge.
            if (Math.Abs(distanceFromEdge) < halfEdgeWidth && distanceAlongEdge < edgeVector.Length)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ensures that a value falls within the range [0, maxValue].
        /// </summary>
        /// <param name="testValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public static double GetValueWithinRange(double testValue, double maxValue)
        {
            // If maxValue is below zero, the result is maxValue rather than zero.
            return Math.Min(Math.Max(0.0, testValue), maxValue);
        }

        /// <summary>
        /// Transforms a list of points from computer window coordinates to camera coordinates for a window of given width and height.
        /// </summary>
        /// <param name="points"></param>
        /// <param name="windowWidth"></param>
        /// <param name="windowHeight"></param>
        /// <returns></returns>
        public static IReadOnlyList<Point> TransformToCameraCoordinates(IEnumerable<Point> points, double windowWidth, double windowHeight)
        {
            var transformedPoints = new List<Point>();
            foreach (var point in points)
            {
                transformedPoints.Add(TransformPointToCameraCoordinates(point, windowWidth, windowHeight));
            }
            return transformedPoints;
        }

        /// <summary>
        /// Transforms a list of points from camera coordinates to computer window coordinates for a window of given width and height.
        /// </summary>
        /// <param name="points"></param>
        /// <param name="windowWidth"></param>
        /// <param name="windowHeight"></param>
        /// <returns></returns>
        public static PointCollection TransformToComputerWindowCoordinates(IEnumerable<Point> points, double windowWidth, double windowHeight)
        {
            var transformedPoints = new PointCollection();
            foreach (var point in points)
            {
                transformedPoints.Add(TransformPointToComputerWindowCoordinates(point, windowWidth, windowHeight));
            }
            return transformedPoints;
        }

        /// <summary>
        /// Transforms a point from computer window coordinates to camera coordinates for a window of given width and height.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="windowWidth"></param>
        /// <param name="windowHeight"></param>
        /// <returns></returns>
        public static Point TransformPointToCameraCoordinates(Point point, double windowWidth, double windowHeight)
        {
            // Maps x from [0, windowWidth] to [-1, 1] and flips y so camera y grows upward; in a
            // 200x100 window, (50, 25) becomes (-0.5, 0.5).
            var x = 2.0 * point.X / windowWidth - 1.0;
            // A zero window size divides by zero and yields infinity or NaN.
            var y = -2.0 * point.Y / windowHeight + 1.0;
            return new Point(x, y);
        }

        /// <summary>
        /// Transforms a point from camera coordinates to computer window coordinates for a window of given width and height.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="windowWidth"></param>
        /// <param name="windowHeight"></param>
        /// <returns></returns>
        public static Point TransformPointToComputerWindowCoordinates(Point point, double windowWidth, double windowHeight)
        {
            // Inverse of TransformPointToCameraCoordinates: in a 200x100 window, (-0.5, 0.5) maps
            // back to (50, 25).
            var x = windowWidth * (point.X + 1.0) / 2.0;
            var y = windowHeight * (point.Y - 1.0) / -2.0;
            return new Point(x, y);
        }
    }
}
