namespace Telvonex.UI.Mvvm
{
    using System.Windows.Input;

    /// <summary>
    /// Base class for view models used for windows in an MVVM environment with support for attached properties.
    /// </summary>
    public abstract class WindowViewModelBase : ViewModelBase, IWindowViewModelBase
    {
        /// <summary>
        /// NaN means no position has been set yet.
        /// </summary>
        protected WindowViewModelBase()
        {
            Top = double.NaN;
            Left = double.NaN;
        }

        /// <summary>
        /// Gets or sets MessageBox close Command
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// Gets or sets Window top property
        /// </summary>
        public double Top
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets window left property
        /// </summary>
        public double Left
        {
            get => Get<double>();
            set => Set(value);
        }
    }
}
