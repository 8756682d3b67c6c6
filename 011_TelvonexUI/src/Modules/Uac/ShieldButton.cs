using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xaml;

namespace Telvonex.UI.Modules.Uac
{
  /// <summary>
  /// Use this button to mark the functionality within as requiring UAC.
  /// Visually a security shield is added to the button, as one would expect to see when requiring UAC escalation.
  /// </summary>
  public class ShieldButton : Button
  {
    public static readonly DependencyProperty ShieldIconStyleProperty =
      DependencyProperty.Register("ShieldIconStyle", typeof(Style), typeof(ShieldButton));

    private Image shieldIcon;

    private StackPanel uacPanel;

    public Style ShieldIconStyle
    {
      get { return (Style)GetValue(ShieldIconStyleProperty); }
      set { SetValue(ShieldIconStyleProperty, value); }
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      AddUacShield();
    }

    private static void OnShieldIconStyleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var newStyle = e.NewValue as Style;
      var button = sender as ShieldButton;
      if (newStyle != null && button != null && button.shieldIcon != null)
      {
        button.shieldIcon.Style = newStyle;
      }
    }

    private void AddUacShield()
    {
      // No shield is added when the process already has admin rights or the OS version has no UAC,
      // and in that case the button content is left exactly as set.
      if (UacUtilities.HasAdminPrivileges() || !WindowsVersion.IsUacOS)
      {
        return;
      }

      // OnApplyTemplate can run more than once; this check wraps the content only the first time,
      // so the shield and label are never nested twice.
      if (uacPanel == null)
      {
        // Create a new root panel
        uacPanel = new StackPanel();
        uacPanel.Orientation = Orientation.Horizontal;
        uacPanel.Margin = new Thickness(0);

        // Get the shield icon
        BitmapSource iconSource = UacUtilities.GetShieldIcon();

        // Create the shield icon image
        shieldIcon = new Image();
        shieldIcon.Source = iconSource;
        // The style is read once, when the shield is created; setting ShieldIconStyle afterwards
        // does not change this image.
        shieldIcon.Style = ShieldIconStyle;

        uacPanel.Children.Add(shieldIcon);

        // Take the content of the button and put into a label
        var buttonContent = new Label();
        // Content is captured when the template is applied. Assigning Content later replaces the
        // whole panel, shield included.
        buttonContent.Content = Content;

        // Remove label border and padding
        buttonContent.Padding = new Thickness(0);

        // Tweak margins on button text. This renders it pretty much identical to the button without the shield icon
        buttonContent.Margin = new Thickness(3, 0, 2, 0);

        uacPanel.Children.Add(buttonContent);

        // Set button content to the panel, which now contains the icon and the label
        Content = uacPanel;
      }
    }
  }
}
