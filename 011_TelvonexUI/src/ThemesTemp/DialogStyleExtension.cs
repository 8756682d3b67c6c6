/*
 * Lets XAML apply the dialog window style by looking up the DialogWindow key as a dynamic
 * resource.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace Telvonex.UI.ThemesTemp
{
    [MarkupExtensionReturnType(typeof(Style))]
    public class DialogStyleExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A dynamic lookup makes the style update whenever the resource under that key is
            // replaced at runtime.
            return new DynamicResourceExtension(TelvonexStyles.DialogWindowStyleKey).ProvideValue(serviceProvider);
        }
    }
}
