namespace Telvonex.UI.Controls.HelpViewer.Private
{
    /// <summary>
    /// The set of possible commands routed to the browser
    /// </summary>
    internal enum BrowserAction
    {
        /// <summary>
        /// No action.
        /// </summary>
        None = 0,

        /// <summary>
        /// Back to the previous page.
        /// </summary>
        Back = 1,

        /// <summary>
        /// Forward to the next page.
        /// </summary>
        Forward = 2,

        /// <summary>
        /// Print the current page.
        /// </summary>
        Print = 3,

        /// <summary>
        /// Sets Normal Zoom.
        /// </summary>
        ZoomNormal = 4,

        /// <summary>
        /// Sets Large Zoom.
        /// </summary>
        ZoomLarge = 5,

        /// <summary>
        /// Sets Largest Zoom.
        /// </summary>
        ZoomLargest = 6
    }
}
