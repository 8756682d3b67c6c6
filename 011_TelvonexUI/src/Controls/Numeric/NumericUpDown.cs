using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace Telvonex.UI.Controls.Numeric
{
  #region Usings


  #endregion


  /// <summary>
  /// Provides a <see cref="Control"/> for inputting numerals.
  /// </summary>
  [TemplatePart(Name = "PART_Input", Type = typeof(TextBox))]
  [TemplatePart(Name = "PART_Increase", Type = typeof(RepeatButton))]
  [TemplatePart(Name = "PART_Decrease", Type = typeof(RepeatButton))]
  public class NumericUpDown : Control
  {
    #region Properties

    /// <summary>
    /// Identifies the <see cref="Value"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(NumericUpDown), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));


    /// <summary>
    /// Identifies the <see cref="Minimum"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(NumericUpDown));


    /// <summary>
    /// Identifies the <see cref="Maximum"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(NumericUpDown));


    /// <summary>
    /// Identifies the <see cref="IsValueChanged"/> dependency property key.
    /// </summary>
    private static readonly DependencyPropertyKey IsValueChangedKey = DependencyProperty.RegisterReadOnly("IsValueChanged", typeof(bool), typeof(NumericUpDown), new PropertyMetadata());


    /// <summary>
    /// Identifies the <see cref="IsValueChanged"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsValueChangedProperty = IsValueChangedKey.DependencyProperty;


    /// <summary>
    /// Occurs when the <see cref="Value"/> property changes.
    /// </summary>
    public event RoutedPropertyChangedEventHandler<string> ValueChanged;


    /// <summary>
    /// Gets or sets the <see cref="Value" /> of the NumericUpDown.
    /// </summary>
    /// <value>
    /// The value.
    /// </value>
    public string Value
    {
      get => (string)GetValue(ValueProperty);
      set => SetValue(ValueProperty, value);
    }


    /// <summary>
    /// Gets wether the <see cref="Value" /> has changed.
    /// </summary>
    /// <value>
    /// The IsValueChanged.
    /// </value>
    public bool IsValueChanged
    {
      get => (bool)GetValue(IsValueChangedProperty);
      private set => SetValue(IsValueChangedKey, value);
    }


    /// <summary>
    /// Gets or sets the minimum.
    /// </summary>
    /// <value>
    /// The minimum.
    /// </value>
    public int Minimum
    {
      get => (int)GetValue(MinimumProperty);
      set => SetValue(MinimumProperty, value);
    }


    /// <summary>
    /// Gets or sets the maximum.
    /// </summary>
    /// <value>
    /// The maximum.
    /// </value>
    public int Maximum
    {
      get => (int)GetValue(MaximumProperty);
      set => SetValue(MaximumProperty, value);
    }
    #endregion


    #region Construction

    /// <summary>
    /// Initializes the <see cref="NumericUpDown"/> class.
    /// </summary>
    static NumericUpDown()
    {
      // Points the default style key at this type so the theme's template for NumericUpDown, with
      // its PART_ elements, is applied.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown), new FrameworkPropertyMetadata(typeof(NumericUpDown)));
    }


    /// <summary>
    /// When overridden in a derived class, is invoked whenever application code or internal
    /// processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />.
    /// In simplest terms, this means the method is called just before a UI element displays
    /// in an application. For more information, see Remarks.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // The control must be focusable to receive GotFocus, which is then passed on to the inner
      // text box.
      Focusable = true;
      // Handlers are added each time the template is applied; applying it again adds them again.
      GotFocus += ControlIsFocused;

      // Missing buttons are tolerated; the control still works as a plain text input.
      if (GetTemplateChild("PART_Increase") is RepeatButton increaseRepeatButton)
        increaseRepeatButton.Click += Increase_Click;

      if (GetTemplateChild("PART_Decrease") is RepeatButton decreaseRepeatButton)
        decreaseRepeatButton.Click += Decrease_Click;
    }
    #endregion


    #region Implementation

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (NumericUpDown)d;
      // IsValueChanged is set on any change, including the first binding update, and is never
      // reset here.
      control.IsValueChanged = true;
      control.ValueChanged?.Invoke(control, new RoutedPropertyChangedEventArgs<string>((string)e.OldValue, (string)e.NewValue));
    }


    /// <summary>
    /// Moves keyboard focus from the control into PART_Input so typing goes straight to the text
    /// box.
    /// </summary>
    private void ControlIsFocused(object sender, RoutedEventArgs e)
    {
      ((TextBox)GetTemplateChild("PART_Input")).Focus();
    }


    private void Increase_Click(object sender, RoutedEventArgs e)
    {
      // Text that is not an integer leaves Value untouched; the buttons do nothing until the text
      // parses.
      if (int.TryParse(Value, out var intValue))
        if (intValue < Maximum)
        {
          intValue++;
          Value = intValue.ToString(CultureInfo.CurrentCulture);
        }
    }


    private void Decrease_Click(object sender, RoutedEventArgs e)
    {
      if (int.TryParse(Value, out var intValue))
        if (intValue > Minimum)
        {
          intValue--;
          Value = intValue.ToString(CultureInfo.CurrentCulture);
        }
    }
    #endregion
  }
}
