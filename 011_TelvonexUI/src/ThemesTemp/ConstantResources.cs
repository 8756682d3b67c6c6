using System.Linq;

namespace Telvonex.UI.ThemesTemp
{
    /// <summary>
    /// Provides string keys to constant resources in Telvonex UI framework that are appropriate for being referenced from within code
    /// </summary>
    public static class ConstantResources
    {
        /// <summary>
        /// Provides the appropriate key for the default (thinckness) margin a control should define between itself and neighbouring controls
        /// </summary>
        public static string DefaultMargin { get { return "DefaultMargin"; } }

        /// <summary>
        /// provides the key for the system standard easing function, for animations
        /// </summary>
        public static string StandardEasingFunction { get { return "StandardEasingFunction"; } }

        /// <summary>
        /// provideds the key for the system's quick animation duration, for animations
        /// </summary>
        public static string QuickAnimationDuration { get { return "QuickAnimationDuration"; } }

        /// <summary>
        /// provdies the key for the <see cref="System.Windows.Media.Animation.KeyTime"/> that indices the completio of a quick aniamtion
        /// </summary>
        public static string QuickAnimationCompletedKeyTime { get { return "QuickAnimationCompletedKeyTime"; } }

    }
}
