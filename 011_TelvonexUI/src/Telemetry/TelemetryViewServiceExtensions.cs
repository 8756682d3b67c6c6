/*
 * Wraps the IViewService.ShowMessageBox overloads so that the result the user chose is reported as
 * telemetry under a dialog name the caller gives. Each wrapper passes its arguments to the
 * matching service overload in the same order and takes the returned MessageBoxResult. It then
 * hands that result and the name to UserInteractionTelemetry.SendViewTelemetry and returns the
 * result unchanged. Telemetry is sent only after ShowMessageBox has returned; if the service
 * throws, nothing is sent and the exception goes to the caller.
 */
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Telvonex.UI.Telemetry
{
    /// <summary>
    /// Overloads vary by owner (none, a host view model or a Window), by whether a default result
    /// is given, and by whether custom action and cancel texts are given.
    /// </summary>
    public static class TelemetryViewServiceExtensions
    {
        #region Public Method  

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, IViewModelBase hostViewModel,
            string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult, string dialogTelemetryName)
        {
            // The default result goes to the service as is. Whatever result the service returns,
            // including when the box closes without a button, is the value reported.
            var result = viewService.ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon, defaultResult);
            // For example, a Yes/No box answered with No sends MessageBoxResult.No together with
            // the dialog name, and the same No is returned to the caller.
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, IViewModelBase hostViewModel,
            string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, string dialogTelemetryName)
        {
            var result = viewService.ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon);
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService,
            string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string dialogTelemetryName)
        {
            var result = viewService.ShowMessageBox(messageBoxText, caption, button, icon);
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService,
            string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult, string dialogTelemetryName)
        {
            var result = viewService.ShowMessageBox(messageBoxText, caption, button, icon, defaultResult);
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService,
            string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, 
            string actionText, string cancelText, string dialogTelemetryName)
        {
            // Here the telemetry name comes last, after actionText and cancelText. In the
            // Window-owner overloads further down it comes before them, so positional calls must
            // follow each signature's own order.
            var result = viewService.ShowMessageBox(messageBoxText, caption, button, icon, actionText, cancelText);
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService,
            string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult, string actionText, string cancelText, string dialogTelemetryName)
        {
            var result = viewService.ShowMessageBox(messageBoxText, caption, button, icon, defaultResult,
                actionText, cancelText);
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, IViewModelBase hostViewModel,
            string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon,
            string actionText, string cancelText, string dialogTelemetryName)
        {
            var result = viewService.ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon, actionText, cancelText);
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, IViewModelBase hostViewModel,
            string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult, string actionText, string cancelText, string dialogTelemetryName)
        {
            // This is the fullest host-view-model overload; its service call matches the parameter
            // order one to one, with the telemetry name added at the end.
            var result = viewService.ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon, defaultResult,
                actionText, cancelText);
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }

        /// <summary>
        /// actionText and cancelText are optional and default to null, which is passed on as null.
        /// A call with a Window owner and no texts also fits the overload further down that has no
        /// optional parameters, and C# picks that one because it needs no default arguments filled
        /// in.
        /// </summary>
        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService,
            Window owner, string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, string dialogTelemetryName, string actionText = null, string cancelText = null)
        {
            var result = viewService.ShowMessageBox(owner, messageBoxText, caption, button, icon, actionText, cancelText);
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }

        /// <summary>
        /// This is the same pattern with a default result. A call without button texts resolves to
        /// the shorter default-result overload at the end rather than to this one.
        /// </summary>
        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService,
            Window owner, string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult, string dialogTelemetryName, string actionText = null, string cancelText = null)
        {
            var result = viewService.ShowMessageBox(owner, messageBoxText, caption, button, icon, defaultResult,
                actionText, cancelText);
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }

        /// <summary>
        /// Takes a Window owner, not a view model.
        /// </summary>
        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService,
             Window owner, string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, string dialogTelemetryName)
        {
            var result = viewService.ShowMessageBox(owner, messageBoxText, caption, button, icon);
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }

        /// <summary>
        /// Window owner with a default result.
        /// </summary>
        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService,
            Window owner, string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult, string dialogTelemetryName)
        {
            var result = viewService.ShowMessageBox(owner, messageBoxText, caption, button, icon, defaultResult);
            // Only the value returned by the service is reported, so the default result appears in
            // telemetry only when the service actually returns it.
            UserInteractionTelemetry.SendViewTelemetry(result, dialogTelemetryName);
            return result;
        }
        #endregion
    }
}
