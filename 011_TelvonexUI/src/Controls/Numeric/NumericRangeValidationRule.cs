using System;
using System.Globalization;
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;


namespace Telvonex.UI.Controls.Numeric
{
  #region Usings


  #endregion


  /// <summary>
  /// Provides a <see cref="ValidationRule"/> for ranges check.
  /// </summary>
  public class NumericRangeValidationRule : ValidationRule, IValidationRule
  {
    /// <summary>
    /// Gets or sets the message.
    /// </summary>
    /// <value>
    /// The message.
    /// </value>
    public string Message { get; set; }


    /// <summary>
    /// Gets a string containing the error message.
    /// </summary>
    /// <value>
    /// The error message.
    /// </value>
    public string ErrorMessage => GetErrorString(CultureInfo.CurrentCulture);


    /// <summary>
    /// When overridden in a derived class, performs validation checks on a value.
    /// </summary>
    /// <param name="value">The value from the binding target to check.</param>
    /// <param name="cultureInfo">The culture to use in this rule.</param>
    /// <returns>
    /// A <see cref="T:System.Windows.Controls.ValidationResult" /> object.
    /// </returns>
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      // A null value fails with the same range message as an unparsable or out-of-range value.
      if (value is null)
        return new ValidationResult(false, GetErrorString(cultureInfo));

      // The text form of the value is parsed, so a boxed int and a numeric string are handled
      // alike; non-integers such as "1.5" fail.
      if (!int.TryParse(value.ToString(), out var intValue))
        return new ValidationResult(false, GetErrorString(cultureInfo));

      // Both bounds are inclusive; with MinValue 1 and MaxValue 10, the values 1 and 10 pass and
      // 11 fails.
      if (intValue < MinValue || intValue > MaxValue)
        return new ValidationResult(false, GetErrorString(cultureInfo));

      return ValidationResult.ValidResult;
    }


    /// <summary>
    /// Gets the minimum allowed value.
    /// </summary>
    /// <value>
    /// The minimum allowed value.
    /// </value>
    public int MinValue { get; set; } = int.MinValue;


    /// <summary>
    /// Gets the maximum allowed value.
    /// </summary>
    /// <value>
    /// The maximum allowed value.
    /// </value>
    public int MaxValue { get; set; } = int.MaxValue;


    /// <summary>
    /// Performs validation checks on a value.
    /// </summary>
    /// <param name="value">The value from the binding target to check.</param>
    /// <returns>
    /// A <see cref="Boolean" /> value. A value object.
    /// </returns>
    public bool Validate(object value)
    {
      return Validate(value, CultureInfo.CurrentCulture).IsValid;
    }


    private string GetErrorString(IFormatProvider cultureInfo)
    {
      // Message is a format string where {0} is MinValue and {1} is MaxValue, e.g. "Between {0}
      // and {1}" gives "Between 1 and 10".
      return string.Format(cultureInfo, Message ?? "Value must be between {0} and {1}.", MinValue, MaxValue);
    }
  }
}
