using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace Telvonex.UI.MarkupExtensions
{
  /// <summary>
  /// A helper class for determining whether controls in RTL languages should have a FlowDirection of LeftToRight.
  /// This is necessary as certain controls ignore their parent's FlowDirection. This class works by providing a
  /// value for the third variant of the SETTER xaml tag (Setter.Value).
  /// <Setter Property="FlowDirection" Value="{markupExtensions:LocalizedFlowDirectionExtension}" />
  /// </summary>
  public class LocalizedFlowDirectionExtension : MarkupExtension
  {
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // The culture is read when the XAML value is provided. Changing CurrentUICulture later does
      // not update setters that were already applied.
      if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
        return FlowDirection.RightToLeft;
      else
        return FlowDirection.LeftToRight;
    }
  }
}
