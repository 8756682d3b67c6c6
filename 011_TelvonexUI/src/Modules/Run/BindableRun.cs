/*
 * Lets a Run's Text be set through a bindable dependency property by copying each new BoundText
 * value into Text.
 */
using System.Windows;
using System.Windows.Documents;

namespace Telvonex.UI.Modules.Run
{
  public class BindableRun: System.Windows.Documents.Run
  {
    public static readonly DependencyProperty BoundTextProperty =
    DependencyProperty.Register("BoundText", typeof(string), typeof(BindableRun), new PropertyMetadata(OnBoundTextChanged));
    // Get the Bound property.
    public string BoundText
    {
      get
      {
        return (string)GetValue(BoundTextProperty);
      }
      // Set the Bound property.
      set
      {
        SetValue(BoundTextProperty, value);
      }
    }

    /// <summary>
    /// Runs on every BoundText change and copies the new string straight into the inherited Text.
    /// </summary>
    private static void OnBoundTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as System.Windows.Documents.Run).Text = (string)e.NewValue;

    }

  }
}
