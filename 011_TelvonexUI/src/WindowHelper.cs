using System;
using System.Windows;

namespace Telvonex.UI
{
    public static class WindowHelper
    {
        /// <summary>
        /// Makes the current content size the minimum size, so the user can enlarge the element but
        /// not shrink it below its content.
        /// </summary>
        public static void SetupResizing(FrameworkElement frameworkElement)
        {
            ArgumentNullException.ThrowIfNull(frameworkElement, "frameworkElement");

            // http://stackoverflow.com/questions/2457520/making-a-wpf-window-non-resizable-but-still-fit-its-contents

            // Clear the minimum size so it does not constrain the measure pass.
            frameworkElement.MinWidth = 0;
            // Clearing the old minimums first keeps them from inflating DesiredSize, so the new
            // minimum reflects only the content.
            frameworkElement.MinHeight = 0;

            // Measure the element at its current size to obtain the size
            // needed to display the content.
            frameworkElement.Measure(new Size(frameworkElement.ActualWidth, frameworkElement.ActualHeight));

            // Use the desired size as the new minimum size.
            frameworkElement.MinWidth = frameworkElement.DesiredSize.Width;
            frameworkElement.MinHeight = frameworkElement.DesiredSize.Height;
        }
    }
}
