using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Telvonex.UI.Controls.Passwords.Private
{
    /// <summary>
    /// Represents an <see cref="IMultiValueConverter"/> of strength and parent container width to a percentage width for
    /// display the strength of a password.
    /// </summary>
    internal class StrengthToWidthConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts the <paramref name="values"/> strength and container width to a meter width.
        /// </summary>
        /// <param name="values">The strength and container width.</param>
        /// <param name="targetType">The <see cref="Type"/> to convert the value to.</param>
        /// <param name="parentWidthparameter">A parameter to be used during the conversion.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use during the conversion.</param>
        /// <returns>The <see cref="double"/> with of the password strength meter.</returns>
        public object Convert(object[] values, Type targetType, object parentWidthparameter, CultureInfo culture)
        {
            // Returns Binding.DoNothing while either binding has no value yet, keeping the
            // previous width instead of failing the cast.
            if (values == null ||
                values.Length != 2 ||
                values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            // Both values must be boxed doubles; a boxed int or enum makes the unboxing cast
            // throw.
            double strength = (double)values[0];
            double parentWidth = (double)values[1];
            // The strength is read as a percentage of the container, so 40 with a 250 wide parent
            // gives 100.
            return parentWidth * (strength / 100.0);
        }

        /// <summary>
        /// Converts back the <paramref name="value"/> to a collection of strength and with.
        /// </summary>
        /// <param name="value">The <see cref="double"/> to convert back.</param>
        /// <param name="targetTypes">A collection of <see cref="Type"/> for each value to convert back to.</param>
        /// <param name="parameter">A parameter to be used with the conversion.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use with the conversion back.</param>
        /// <returns>A collection of the strength and width.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The width is display-only and cannot be split back into strength and container
            // width.
            throw new NotSupportedException();
        }
    }
}
