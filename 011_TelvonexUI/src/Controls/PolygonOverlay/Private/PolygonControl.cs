/*
 * Renders one polygon view model on a canvas and lets the user edit its corners. Both polygons
 * take their points from the view model, are limited to the overlay's size and share its
 * visibility. Thumbs live in the adorner layer, so they are created on Loaded and removed on
 * Unloaded. They are also rebuilt after each corner insert or removal, keeping each thumb's index
 * matched to its corner.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Telvonex.UI.Controls.PolygonOverlay.Private
{
    /// <summary>
    /// Draws one polygon of the overlay: the area ("polygonArea") and a wide transparent edge ("polygonTouchableEdge"),
    /// both on the view model's point collection, with a <see cref="PolygonAdorner"/> thumb on every corner.
    /// A press on the edge inserts a corner there and drags it; a press on a thumb selects it; the overlay's
    /// remove command removes the selected corner while more than three are left.
    /// </summary>
    internal class PolygonControl : Canvas
    {
        /// <summary>
        /// The transparent stroke is 8 wide, a press counts within 4 of an edge, and each thumb is
        /// 10 by 10.
        /// </summary>
        private const double HalfEdgeWidth = 4;
        /// <summary>
        /// Removal is refused when three or fewer corners are left.
        /// </summary>
        private const int MinimumPointCount = 3;

        private readonly PolygonOverlayControlViewModel overlayViewModel;
        private readonly Polygon area;
        private readonly Polygon edge;
        private readonly ControlTemplate thumbTemplate;
        private readonly List<PolygonAdorner> adorners = new List<PolygonAdorner>();

        public PolygonControl(IPolygonControlViewModel viewModel, PolygonOverlayControlViewModel overlayViewModel)
        {
            ViewModel = viewModel;
            this.overlayViewModel = overlayViewModel;
            DataContext = viewModel;

            area = new Polygon { Name = "polygonArea", Fill = new SolidColorBrush(Color.FromArgb(0x20, 0xFF, 0xFF, 0xFF)), Stroke = Brushes.White };
            // A transparent stroke draws nothing but still takes mouse presses, which makes the
            // edge easier to hit than the thin visible outline.
            edge = new Polygon { Name = "polygonTouchableEdge", Stroke = Brushes.Transparent, StrokeThickness = 2 * HalfEdgeWidth };
            foreach (var polygon in new[] { area, edge })
            {
                polygon.SetBinding(Polygon.PointsProperty, new Binding(nameof(IPolygonControlViewModel.Polygon)));
                polygon.SetBinding(MaxWidthProperty, new Binding(nameof(PolygonOverlayControlViewModel.Width)) { Source = overlayViewModel });
                polygon.SetBinding(MaxHeightProperty, new Binding(nameof(PolygonOverlayControlViewModel.Height)) { Source = overlayViewModel });
                Children.Add(polygon);
            }
            SetBinding(VisibilityProperty, new Binding(nameof(IPolygonControlViewModel.PolygonVisibility)));

            var thumbFace = new FrameworkElementFactory(typeof(Rectangle));
            thumbFace.SetValue(WidthProperty, 2 * HalfEdgeWidth + 2);
            thumbFace.SetValue(HeightProperty, 2 * HalfEdgeWidth + 2);
            thumbFace.SetValue(Shape.FillProperty, Brushes.White);
            thumbFace.SetValue(Shape.StrokeProperty, Brushes.Black);
            // One template is built here and shared by every thumb this control creates.
            thumbTemplate = new ControlTemplate(typeof(System.Windows.Controls.Primitives.Thumb)) { VisualTree = thumbFace };

            edge.PreviewMouseLeftButtonDown += OnEdgePressed;
            // The adorner layer is found only once the polygon is in the visual tree, which is why
            // the thumbs wait for Loaded.
            Loaded += (sender, e) => CreateAdorners();
            Unloaded += (sender, e) => RemoveAdorners();
        }

        public IPolygonControlViewModel ViewModel { get; }

        /// <summary>
        /// Removes the selected corner; false when none is selected or the polygon has no corner to spare.
        /// </summary>
        public bool RemoveSelectedPoint()
        {
            var selected = adorners.FirstOrDefault(a => a.IsSelected);
            // With four corners and one of them selected, that corner goes and three remain; with
            // three corners, nothing changes and false is returned.
            if (selected == null || area.Points.Count <= MinimumPointCount)
            {
                return false;
            }

            area.Points.RemoveAt(selected.PointIndex);
            // Corner indexes after the removed one shift down by one, so every thumb is rebuilt
            // rather than just one removed.
            CreateAdorners();
            overlayViewModel.SelectedAdorner = null;
            return true;
        }

        private void CreateAdorners()
        {
            RemoveAdorners();
            var layer = AdornerLayer.GetAdornerLayer(area);
            if (layer == null || area.Points == null)
            {
                return;
            }

            for (int i = 0; i < area.Points.Count; i++)
            {
                var adorner = new PolygonAdorner(i, area, thumbTemplate, this);
                adorner.PreviewMouseLeftButtonDown += (sender, e) => Select((PolygonAdorner)sender);
                adorner.Attach();
                layer.Add(adorner);
                adorners.Add(adorner);
            }
        }

        private void RemoveAdorners()
        {
            var layer = AdornerLayer.GetAdornerLayer(area);
            foreach (var adorner in adorners)
            {
                adorner.Detach();
                layer?.Remove(adorner);
            }
            adorners.Clear();
        }

        private void Select(PolygonAdorner adorner)
        {
            foreach (var other in adorners)
            {
                // Only the pressed thumb ends up selected; every other thumb of this polygon is
                // cleared.
                other.IsSelected = other == adorner;
            }
            overlayViewModel.SelectedPolygon = this;
            overlayViewModel.SelectedAdorner = adorner;
        }

        private void OnEdgePressed(object sender, MouseButtonEventArgs e)
        {
            var position = e.GetPosition(this);
            var points = area.Points;
            for (int i = 0; i < points.Count; i++)
            {
                // The modulo closes the ring: with four corners, i = 3 pairs the last corner with
                // corner 0.
                var next = points[(i + 1) % points.Count];
                if (PolygonMath.IsPointOnEdge(position, points[i], next, HalfEdgeWidth))
                {
                    // Inserting after i puts the new corner between the edge's two ends; on the
                    // closing edge of four corners it lands at index 4.
                    points.Insert(i + 1, position);
                    CreateAdorners();
                    // The rebuilt thumbs follow corner order, so the new corner's thumb is at i +
                    // 1.
                    var adorner = adorners[i + 1];
                    Select(adorner);
                    adorner.FollowMouseUntilMouseUp();
                    // Marking the press handled and returning ends both the search at the first
                    // edge hit and any further handling of the press.
                    e.Handled = true;
                    return;
                }
            }
        }
    }
}
