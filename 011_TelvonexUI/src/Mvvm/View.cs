using System.Windows;
using System.Windows.Controls;

using Telvonex.Core.Threading.CrashOnFaulted;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Wraps a view element so view models can find a Window, for example to own a dialog.
    /// </summary>
    public class View : IView
    {
        #region Initialization

        /// <summary>
        /// A null element is accepted; FindOwner then goes straight to the main window.
        /// </summary>
        public View(DependencyObject element)
        {
            Element = element;
        } 
        #endregion


        #region IView Implementation

        /// <summary>
        /// Fixed by the constructor; the private setter is never used in the class shown.
        /// </summary>
        public DependencyObject Element { get; private set; }

        /// <summary>
        /// Order is the element itself, then its containing window, then the application's main
        /// window; null only when no Application exists or it has no main window.
        /// </summary>
        public Window? FindOwner()
        {
            // without an element there is nothing to search from
            if (Element is null)
                return SafeFindOwner();

            // window could be passed as the `Element`
            if (Element is Window ownerWindow)
                return ownerWindow;
            
            // get current associated window - may be null, possibly because the view is not in another window
            ownerWindow = Window.GetWindow(Element);

            // if `ownerWindow is not null`, we're sure the dependency object exist as visual tree
            if (ownerWindow is not null)
                return ownerWindow;

            // finally, fall back to the application's main window -
            // provides a way to get an owner even if the view isn't in a window.
            return SafeFindOwner();
        }

        /// <summary>
        /// Application.Current is null outside a WPF application, such as in tests, so this returns
        /// null there after logging.
        /// </summary>
        private static Window? SafeFindOwner()
        {
            // application must exist
            if (Application.Current is not null)
                return Application.Current.MainWindow;

            // log that we're doomed
            Core.Logging.Log.Error("No application found");
            // Callers must handle a null owner.
            return null;
        }
        #endregion
    }
}
