/*
 * Keeps one include polygon and a collection of exclude polygons, each in its own polygon view
 * model, and exposes them to a WPF overlay view. InitializePolygons takes points converted by
 * TransformToComputerWindowCoordinates and stores them that way, while IncludePolygon and
 * ExcludePolygons convert them back with TransformToCameraCoordinates using the current Width and
 * Height. A Width or Height change rescales every polygon by the ratio of new to old size. Any
 * polygon change refreshes OverlayGeometry and re-raises PolygonChanged, but these subscriptions
 * exist only between OnLoaded and OnUnloaded. The selected polygon and adorner, set from outside,
 * drive RemoveSelectedPointCommand.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using static Telvonex.Core.Contracts.Parameter;

namespace Telvonex.UI.Controls.PolygonOverlay
{
    public class PolygonOverlayControlViewModel : ViewModelBase, IPolygonOverlayControlViewModel
    {
        /// <summary>
        /// Factory called once in the constructor for the include polygon and again for each
        /// exclude polygon created in InitializePolygons.
        /// </summary>
        private readonly Func<IPolygonControlViewModel> polygonControlViewModelProvider;
        private double width;
        private double height;

        public PolygonOverlayControlViewModel(Func<IPolygonControlViewModel> polygonControlViewModelProvider)
        {
            RequiresNotNull(polygonControlViewModelProvider);

            this.IncludePolygonViewModel = polygonControlViewModelProvider();

            this.polygonControlViewModelProvider = polygonControlViewModelProvider;

            this.ExcludePolygonViewModels = new ConcurrentObservableCollection<IPolygonControlViewModel>(DispatcherService.Instance);

            this.RemoveSelectedPointCommand = new RelayCommand(RemoveSelectedPoint, CanRemoveSelectedPoint);

            // Starting at 1 rather than 0 lets UpdateWidth and UpdateHeight scale, since they do
            // nothing while the old size is zero or less; the first real width of 640 scales all x
            // values by 640 / 1 = 640.
            this.width = 1;
            this.height = 1;
        }

        public event EventHandler? PolygonChanged;

        /// <summary>
        /// Forwards the handler to the include view model and to each exclude view model in the
        /// collection at the moment of adding; exclude view models created later by
        /// InitializePolygons do not receive it.
        /// </summary>
        public event EventHandler? ReachedMinPointLimit
        {
            add
            {
                this.IncludePolygonViewModel.ReachedMinPointLimit += value;
                foreach (var excludePolygonViewModel in this.ExcludePolygonViewModels)
                {
                    excludePolygonViewModel.ReachedMinPointLimit += value;
                }
            }
            remove
            {
                this.IncludePolygonViewModel.ReachedMinPointLimit -= value;
                foreach (var excludePolygonViewModel in this.ExcludePolygonViewModels)
                {
                    excludePolygonViewModel.ReachedMinPointLimit -= value;
                }
            }
        }

        /// <summary>
        /// Same forwarding as ReachedMinPointLimit, limited to the view models present when the
        /// handler is added or removed.
        /// </summary>
        public event EventHandler? ReachedMaxPointLimit
        {
            add
            {
                this.IncludePolygonViewModel.ReachedMaxPointLimit += value;
                foreach (var excludePolygonViewModel in this.ExcludePolygonViewModels)
                {
                    excludePolygonViewModel.ReachedMaxPointLimit += value;
                }
            }
            remove
            {
                this.IncludePolygonViewModel.ReachedMaxPointLimit -= value;
                foreach (var excludePolygonViewModel in this.ExcludePolygonViewModels)
                {
                    excludePolygonViewModel.ReachedMaxPointLimit -= value;
                }
            }
        }

        public IRelayCommand RemoveSelectedPointCommand { get; }

        public IReadOnlyList<Point> IncludePolygon
        {
            get
            {
                // Builds a new converted list on each read, using the Width and Height current at
                // that moment.
                return PolygonMath.TransformToCameraCoordinates(this.IncludePolygonViewModel.Polygon, this.Width, this.Height);
            }
        }

        public IReadOnlyList<IReadOnlyList<Point>> ExcludePolygons
        {
            get
            {
                // Collapsed exclude polygons are returned too; visibility is not filtered here.
                return this.ExcludePolygonViewModels
                    .Select(excludePolygonViewModel => PolygonMath.TransformToCameraCoordinates(excludePolygonViewModel.Polygon, this.Width, this.Height))
                    .ToList();
            }
        }

        public double Width
        {
            get
            {
                return this.width;
            }
            set
            {
                // Changes of 0.001 or less are ignored, so near-equal layout values do not rescale
                // every polygon.
                if (Math.Abs(value - this.width) > 0.001)
                {
                    UpdateWidth(value);
                }
            }
        }

        public double Height
        {
            get
            {
                return this.height;
            }
            set
            {
                if (Math.Abs(value - this.height) > 0.001)
                {
                    UpdateHeight(value);
                }
            }
        }

        public int NumberOfExcludedAreas
        {
            get
            {
                // Counts only visible view models, so after setting a value larger than the
                // collection, the getter returns the collection size instead.
                return this.ExcludePolygonViewModels.Count(excludedPolygonViewModel => excludedPolygonViewModel.PolygonVisibility == Visibility.Visible);
            }
            set
            {
                for (int i = 0; i < this.ExcludePolygonViewModels.Count(); i++)
                {
                    // The first value entries are shown and the rest collapsed: with four view
                    // models and value 2, indices 0 and 1 are Visible and 2 and 3 Collapsed; a
                    // value of zero or less collapses all of them.
                    this.ExcludePolygonViewModels[i].PolygonVisibility = i < value ? Visibility.Visible : Visibility.Collapsed;
                }
                NotifyAllPropertiesChanged();
            }
        }

        public GeometryGroup OverlayGeometry
        {
            get
            {
                // A new geometry is built on every read, so the view receives a fresh object after
                // each OverlayGeometry notification.
                GeometryGroup overlayGeometry = new GeometryGroup();
                overlayGeometry.Children.Add(FullRectangle);

                // Starts empty and unions in each visible exclude geometry, so with no visible
                // excludes the exclusion below removes nothing.
                Geometry geometry = new GeometryGroup();
                foreach (var excludedPolygonViewModel in ExcludePolygonViewModels)
                {
                    if (excludedPolygonViewModel.PolygonVisibility == Visibility.Visible)
                    {
                        geometry = Geometry.Combine(geometry, excludedPolygonViewModel.Geometry, GeometryCombineMode.Union, default);
                    }
                }

                // The second child is the include area minus the visible excludes. Under
                // GeometryGroup's default even-odd fill rule, area covered by both the full
                // rectangle and this child is left unfilled, so the overlay shades the frame
                // except that remaining include area.
                overlayGeometry.Children.Add(Geometry.Combine(this.IncludePolygonViewModel.Geometry, geometry, GeometryCombineMode.Exclude, default));

                return overlayGeometry;
            }
        }

        public IPolygonControlViewModel IncludePolygonViewModel { get; }

        public IConcurrentObservableCollection<IPolygonControlViewModel> ExcludePolygonViewModels { get; }

        internal Private.PolygonControl? SelectedPolygon { get; set; }

        internal Private.PolygonAdorner? SelectedAdorner { get; set; }

        /// <summary>
        /// Spans from the origin to the current Width and Height, so it follows each resize.
        /// </summary>
        private RectangleGeometry FullRectangle
        {
            get
            {
                return new RectangleGeometry(new Rect(0, 0, this.Width, this.Height));
            }
        }

        /// <summary>
        /// Pairs with OnUnloaded, which removes these handlers. InitializePolygons subscribes new
        /// exclude view models itself only while loaded, so each one is subscribed once.
        /// </summary>
        public override void OnLoaded()
        {
            // Subscribe to the PolygonChanged event of each exclude polygon view model
            foreach (var excludePolygonViewModel in this.ExcludePolygonViewModels)
            {
                excludePolygonViewModel.PolygonChanged += this.OnPolygonChanged;
            }

            // Subscribe to the PolygonChanged event of the include polygon view model
            this.IncludePolygonViewModel.PolygonChanged += this.OnPolygonChanged!;
        }

        public override void OnUnloaded()
        {
            // Set the selected polygon and adorner to null
            this.SelectedPolygon = null;
            this.SelectedAdorner = null;

            // Unsubscribe to the PolygonChanged event of each exclude polygon view model
            foreach (var excludePolygonViewModel in this.ExcludePolygonViewModels)
            {
                excludePolygonViewModel.PolygonChanged -= this.OnPolygonChanged!;
            }

            // Unsubscribe to the PolygonChanged event of the include polygon view model
            this.IncludePolygonViewModel.PolygonChanged -= this.OnPolygonChanged!;
        }

        /// <summary>
        /// The point conversion uses the Width and Height at call time; a later size change then
        /// rescales the stored points by ratio.
        /// </summary>
        public void InitializePolygons(IEnumerable<Point> includePolygon, IEnumerable<IEnumerable<Point>> excludePolygons)
        {
            this.IncludePolygonViewModel.Polygon = PolygonMath.TransformToComputerWindowCoordinates(includePolygon, this.Width, this.Height);

            // Old exclude view models are unsubscribed before the collection is cleared, so a
            // discarded one can no longer refresh OverlayGeometry or raise PolygonChanged through
            // this instance.
            foreach (var excludePolygonViewModel in this.ExcludePolygonViewModels)
            {
                excludePolygonViewModel.PolygonChanged -= this.OnPolygonChanged!;
            }

            this.ExcludePolygonViewModels.Clear();
            foreach (var excludePolygon in excludePolygons)
            {
                var excludePolygonViewModel = polygonControlViewModelProvider();
                excludePolygonViewModel.Polygon = PolygonMath.TransformToComputerWindowCoordinates(excludePolygon, this.Width, this.Height);

                // Before loading, subscription is left to OnLoaded, which walks the collection;
                // subscribing here too would attach the handler twice.
                if (this.IsLoaded)
                {
                    excludePolygonViewModel.PolygonChanged += this.OnPolygonChanged!;
                }

                this.ExcludePolygonViewModels.Add(excludePolygonViewModel);
            }

            // Notifies once, after the whole exclude set is replaced.
            OnPropertiesChanged(() => this.OverlayGeometry);
        }

        public void SetMotionState(bool isMotionTriggered)
        {
            this.IncludePolygonViewModel.IsMotionTriggered = isMotionTriggered;
        }

        private void UpdateWidth(double newWidth)
        {
            if (this.width > 0 && newWidth > 0)
            {
                // Ratio of new to old width: 200 to 300 gives 1.5, applied horizontally only, so
                // points keep their relative position. A new width of zero or less is ignored and
                // the stored width stays unchanged.
                double remainingScale = newWidth / this.width;

                this.IncludePolygonViewModel.Scale(remainingScale, 1);
                foreach (var excludePolygonViewModel in this.ExcludePolygonViewModels)
                {
                    excludePolygonViewModel.Scale(remainingScale, 1);
                }

                this.width = newWidth;
                OnPropertiesChanged(() => this.Width);
                OnPropertiesChanged(() => this.OverlayGeometry);
            }
        }

        private void UpdateHeight(double newHeight)
        {
            if (this.Height > 0 && newHeight > 0)
            {
                // Same as UpdateWidth on the vertical axis; going from 480 to 240 scales every y
                // value by 0.5.
                double remainingScale = newHeight / this.Height;

                this.IncludePolygonViewModel.Scale(1, remainingScale);
                foreach (var excludePolygonViewModel in this.ExcludePolygonViewModels)
                {
                    excludePolygonViewModel.Scale(1, remainingScale);
                }

                this.height = newHeight;
                OnPropertiesChanged(() => this.Height);
                OnPropertiesChanged(() => this.OverlayGeometry);
            }
        }

        /// <summary>
        /// Shared handler for the include view model and every subscribed exclude view model. It
        /// refreshes the overlay first, then re-raises the event from this view model with the
        /// original arguments.
        /// </summary>
        private void OnPolygonChanged(object sender, EventArgs e)
        {
            OnPropertiesChanged(() => this.OverlayGeometry);
            InvokePolygonChanged(e);
        }

        private void InvokePolygonChanged(EventArgs e)
        {
            PolygonChanged?.Invoke(this, e);
        }

        private void RemoveSelectedPoint()
        {
            // Repeats the CanExecute check, so a direct call with no selection does nothing.
            if (!CanRemoveSelectedPoint())
            {
                return;
            }

            Log.Info("ControlEvent - RemoveSelectedPoint");
            // When the polygon control returns true, the selection is cleared, which also makes
            // CanRemoveSelectedPoint false.
            if (this.SelectedPolygon!.RemoveSelectedPoint())
            {
                this.SelectedPolygon = null;
            }
        }

        private bool CanRemoveSelectedPoint()
        {
            return this.SelectedPolygon != null;
        }
    }
}
