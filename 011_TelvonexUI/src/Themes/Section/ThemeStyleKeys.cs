/*
 * Holds three constant string keys for section styles, one per theme; each value equals its
 * property name.
 */
namespace Telvonex.UI.Themes.Section
{
    public static class ThemeStyleKeys
    {
        /// <summary>
        /// Expression-bodied getters return the same literal on every call, so the keys cannot be
        /// reassigned.
        /// </summary>
        public static string LightSectionStyleKey => "LightSectionStyleKey";
        public static string ClassicSectionStyleKey => "ClassicSectionStyleKey";
        public static string DarkSectionStyleKey => "DarkSectionStyleKey";
    }
}
