namespace Telvonex.UI.ThemesTemp
{
    /// <summary>
    /// Prvides string keys to styles specific to THE TELVONEX PLATFORM and can be used as such for components when bearing the
    /// system's theme is the intent
    /// </summary>
    public static class TelvonexStyles
    {
        /// <summary>
        /// The resouce key that resolves to the style definition for dialog windows
        /// </summary>
        public static string DialogWindowStyleKey { get { return "DialogWindow"; } }
    }
}
