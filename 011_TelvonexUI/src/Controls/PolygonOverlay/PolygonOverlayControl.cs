/*
 * Hosts a polygon overlay view model. When the data context changes, the control drops its old
 * view model and fills its grid with a shaded path bound to the overlay geometry, then adds one
 * polygon control per exclude polygon and the include polygon last. Changes to the exclude
 * collection rebuild all polygon controls, layout sizes are pushed into the view model, and load,
 * unload and Delete are forwarded to it.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Telvonex.UI.Controls.PolygonOverlay.Private;

namespace Telvonex.UI.Controls.PolygonOverlay
{
    /// <summary>
    /// Shows a <see cref="PolygonOverlayControlViewModel"/> over a picture: the shaded overlay geometry, the include
    /// polygon and the exclude polygons, each editable. Its size is the view model's Width and Height; Delete removes
    /// the selected corner.
    /// </summary>
    public class PolygonOverlayControl : UserControl
    {
        /// <summary>
        /// Once a view model is set, child 0 is the overlay path and every polygon control comes
        /// after it.
        /// </summary>
        private readonly System.Windows.Controls.Grid root = new System.Windows.Controls.Grid();
        private PolygonOverlayControlViewModel viewModel;

        public PolygonOverlayControl()
        {
            Content = root;
            Focusable = true;
            // A data context that is not a PolygonOverlayControlViewModel arrives as null and
            // leaves the grid empty.
            DataContextChanged += (sender, e) => Build(e.NewValue as PolygonOverlayControlViewModel);
            SizeChanged += OnSizeChanged;
            Loaded += (sender, e) => viewModel?.Load();
            Unloaded += (sender, e) => viewModel?.Unload();
            // The relay reads the view model field when Delete is pressed, so it follows later
            // data context swaps; with no view model the key does nothing.
            InputBindings.Add(new KeyBinding { Key = Key.Delete, Command = new Mvvm.RelayCommand(() => viewModel?.RemoveSelectedPointCommand.Execute(null)) });
        }

        private void Build(PolygonOverlayControlViewModel newViewModel)
        {
            if (viewModel != null)
            {
                viewModel.ExcludePolygonViewModels.CollectionChanged -= OnExcludePolygonsChanged;
            }

            viewModel = newViewModel;
            root.Children.Clear();
            if (viewModel == null)
            {
                return;
            }

            var overlay = new Path { Fill = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)), IsHitTestVisible = false };
            overlay.SetBinding(Path.DataProperty, new Binding(nameof(PolygonOverlayControlViewModel.OverlayGeometry)) { Source = viewModel });
            root.Children.Add(overlay);
            viewModel.ExcludePolygonViewModels.CollectionChanged += OnExcludePolygonsChanged;
            // Called once directly so the polygons and the view model's size exist before any
            // change event or resize.
            OnExcludePolygonsChanged(null, null);
            OnSizeChanged(null, null);
        }

        private void OnExcludePolygonsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                // Starting at index 1 spares the overlay path; with only that path present, the
                // count is 0 and nothing is removed.
                root.Children.RemoveRange(1, root.Children.Count - 1);
                foreach (var excludePolygonViewModel in viewModel.ExcludePolygonViewModels)
                {
                    root.Children.Add(new PolygonControl(excludePolygonViewModel, viewModel));
                }
                root.Children.Add(new PolygonControl(viewModel.IncludePolygonViewModel, viewModel));
            });
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A zero size, as before the first layout pass, is never written into the view model.
            if (viewModel != null && ActualWidth > 0 && ActualHeight > 0)
            {
                viewModel.Width = ActualWidth;
                viewModel.Height = ActualHeight;
            }
        }
    }
}
