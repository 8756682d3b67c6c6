namespace Telvonex.UI.Mvvm.Messages
{
    using System;

    /// <summary>
    /// Provides support for converting <see cref="MessageDialog"/> configurations into any that are reachable from this assembly.
    /// </summary>
    internal static class Convert
    {
        /// <summary>
        /// Converts the button configuration and the result to Message Box configuration and result.
        /// </summary>
        /// <param name="buttonConfiguration">The button configuration to convert.</param>
        /// <param name="result">The result to convert</param>
        /// <returns>The converted result</returns>
        public static System.Windows.MessageBoxResult To(System.Windows.MessageBoxButton buttonConfiguration, MessageResult result)
        {
            switch (buttonConfiguration)
            {
                // An OK-only box always gives OK, whatever the result.
                case System.Windows.MessageBoxButton.OK:
                    return System.Windows.MessageBoxResult.OK;

                case System.Windows.MessageBoxButton.OKCancel:
                    // Only Yes maps to OK; No and Cancel both give Cancel.
                    return result == MessageResult.Yes ? System.Windows.MessageBoxResult.OK : System.Windows.MessageBoxResult.Cancel;

                case System.Windows.MessageBoxButton.YesNoCancel:
                    // Cancel is checked first; after it, Yes gives Yes and anything else gives No.
                    if (result == MessageResult.Cancel)
                    {
                        return System.Windows.MessageBoxResult.Cancel;
                    }

                    return result == MessageResult.Yes ? System.Windows.MessageBoxResult.Yes : System.Windows.MessageBoxResult.No;

                case System.Windows.MessageBoxButton.YesNo:
                    // With no Cancel button, Cancel falls through to No.
                    return result == MessageResult.Yes ? System.Windows.MessageBoxResult.Yes : System.Windows.MessageBoxResult.No;

                default:
                    // Other button configurations are rejected instead of given a default result.
                    throw new ArgumentOutOfRangeException("buttonConfiguration", "Unknown button configuration");
            }
        }
    }
}
