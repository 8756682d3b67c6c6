/*
 * Adorns a WPF Polygon with a Thumb that marks the vertex at PointIndex and moves that vertex by
 * writing straight into the polygon's Points collection. Attach makes the thumb the single visual
 * child and hooks its drag event, and Detach undoes both. Either a thumb drag or a
 * FollowMouseUntilMouseUp capture, which lasts until the next button release, can move the vertex.
 * Each move bounds the new position with PolygonMath.GetValueWithinRange against MaxWidth and
 * MaxHeight and requests a new arrange so the thumb follows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using static Telvonex.Core.Contracts.Parameter;

namespace Telvonex.UI.Controls.PolygonOverlay.Private
{
    internal class PolygonAdorner : Adorner
    {
        private readonly Polygon polygon;
        private readonly Thumb thumb;
        private readonly VisualCollection visualChildren;


        public PolygonAdorner(int index, Polygon polygon, ControlTemplate adornerTemplate, PolygonControl polygonControl) : base(polygon)
        {
            RequiresNotNull(polygon, nameof(polygon));
            RequiresNotNull(adornerTemplate, nameof(adornerTemplate));

            // The index is checked only here; PointIndex can be set later without any bounds
            // check, and Point then indexes Points with it.
            Requires(polygon.Points.Count > 0, "polygon count");
            Requires(index >= 0 && index < polygon.Points.Count, "polygon count");

            this.PolygonControl = polygonControl;
            this.polygon = polygon;
            this.PointIndex = index;

            // The thumb is created here but joins the visual tree only in Attach, so
            // VisualChildrenCount is zero until then.
            this.visualChildren = new VisualCollection(this);
            this.thumb = new Thumb();
            this.thumb.Template = adornerTemplate;
        }


        /// <summary>
        /// Reads and writes the polygon's own vertex, so setting it reshapes the polygon directly.
        /// </summary>
        public Point Point
        {
            get { return this.polygon.Points[PointIndex]; }
            set { this.polygon.Points[PointIndex] = value; }
        }

        public int PointIndex { get; set; } = 0;

        public PolygonControl PolygonControl { get; }

        public bool IsSelected
        {
            get { return Selector.GetIsSelected(this.thumb); }
            set { Selector.SetIsSelected(this.thumb, value); }
        }

        protected override int VisualChildrenCount
        {
            get { return this.visualChildren.Count; }
        }

        public void Attach()
        {
            this.thumb.DragDelta += OnDragDelta;
            this.visualChildren.Add(this.thumb);
        }

        public void Detach()
        {
            this.thumb.DragDelta -= OnDragDelta;
            this.visualChildren.Remove(thumb);
        }

        public void FollowMouseUntilMouseUp()
        {
            // Capturing keeps MouseMove and MouseUp arriving here even when the pointer leaves the
            // adorner; StopFollowMouseMove releases the capture and removes both handlers.
            this.CaptureMouse();
            this.MouseMove += FollowMouseMove;
            this.MouseUp += StopFollowMouseMove;
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.visualChildren[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Centers the thumb's box on the vertex: a 10 by 10 thumb at (100, 50) gets the rect
            // (95, 45, 10, 10).
            Rect rect = new Rect(Point.X - this.thumb.ActualHeight / 2,
                Point.Y - this.thumb.ActualWidth / 2,
                this.thumb.ActualHeight,
                this.thumb.ActualWidth);

            thumb.Arrange(rect);

            return base.ArrangeOverride(finalSize);
        }

        private void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // The drag delta is added to the current vertex position, not to the thumb's own
            // position.
            var newXPosition = PolygonMath.GetValueWithinRange(this.Point.X + e.HorizontalChange, this.polygon.MaxWidth);
            var newYPosition = PolygonMath.GetValueWithinRange(this.Point.Y + e.VerticalChange, this.polygon.MaxHeight);

            this.Point = new Point(newXPosition, newYPosition);
            this.InvalidateArrange();
        }

        private void FollowMouseMove(object sender, MouseEventArgs e)
        {
            // Uses the absolute pointer position relative to the parent element, not a delta, so
            // the vertex jumps to the pointer.
            Point mousePosition = e.GetPosition((UIElement)this.Parent);
            var newXPosition = PolygonMath.GetValueWithinRange(mousePosition.X, this.polygon.MaxWidth);
            var newYPosition = PolygonMath.GetValueWithinRange(mousePosition.Y, this.polygon.MaxHeight);

            this.Point = new Point(newXPosition, newYPosition);
            this.InvalidateArrange();
        }

        private void StopFollowMouseMove(object sender, MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
            this.MouseMove -= FollowMouseMove;
            this.MouseUp -= StopFollowMouseMove;
        }
    }
}
