/*
 * Lets a WPF Grid's rows and columns be declared as one comma-separated string of lengths through
 * two attached properties. Each change parses the string into GridLength values and matches the
 * grid's existing definitions to them. Surplus definitions are removed from the end, the rest are
 * resized in place, and missing ones are appended. Rows and columns share the same parsing helper
 * and follow the same steps.
 */
using System.Collections.Generic;
using System.Windows;

namespace Telvonex.UI
{
    public static class Grid
    {
        /// <summary>
        /// Registered with System.Windows.Controls.Grid as owner; setting it on any other element
        /// type is ignored by the change handler.
        /// </summary>
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.RegisterAttached("Rows", typeof(string), typeof(System.Windows.Controls.Grid),
                new PropertyMetadata(OnRowsChanged));

        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.RegisterAttached("Columns", typeof(string), typeof(System.Windows.Controls.Grid),
                new PropertyMetadata(OnColumnsChanged));

        public static string GetRows(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(RowsProperty);
        }

        public static void SetRows(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(RowsProperty, value);
        }

        public static string GetColumns(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(ColumnsProperty);
        }

        public static void SetColumns(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(ColumnsProperty, value);
        }

        /// <summary>
        /// Example: with five existing rows and Rows set to "Auto,*,2*", the while loop removes the
        /// last two rows and the for loop sets the first three heights to Auto, 1* and 2*. A null
        /// or empty string parses to no lengths, so every row definition is removed.
        /// </summary>
        private static void OnRowsChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var grid = dependencyObject as System.Windows.Controls.Grid;
            if (grid == null)
                return;

            var rowsSpec = e.NewValue as string;

            var rows = StringLengthsToGridLengths(rowsSpec);
            while (grid.RowDefinitions.Count > rows.Count)
            {
                var lastIndex = grid.RowDefinitions.Count - 1;

                grid.RowDefinitions.RemoveAt(lastIndex);
            }

            // Existing definitions are updated rather than replaced, so anything else already set
            // on them, such as MinHeight, is kept.
            for (int i = 0; i < rows.Count; i++)
            {
                if (i < grid.RowDefinitions.Count)
                {
                    grid.RowDefinitions[i].Height = rows[i];
                }
                else
                {
                    grid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition {Height = rows[i]});
                }
            }
        }

        private static void OnColumnsChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var grid = dependencyObject as System.Windows.Controls.Grid;
            if (grid == null)
                return;

            var columnsSpec = e.NewValue as string;

            var columns = StringLengthsToGridLengths(columnsSpec);
            while (grid.ColumnDefinitions.Count > columns.Count)
            {
                var lastIndex = grid.ColumnDefinitions.Count - 1;

                grid.ColumnDefinitions.RemoveAt(lastIndex);
            }

            for (int i = 0; i < columns.Count; i++)
            {
                if (i < grid.ColumnDefinitions.Count)
                {
                    grid.ColumnDefinitions[i].Width = columns[i];
                }
                else
                {
                    grid.ColumnDefinitions.Add(
                        new System.Windows.Controls.ColumnDefinition {Width = columns[i]});
                }
            }
        }

        /// <summary>
        /// Splits on commas and lets GridLengthConverter parse each piece, so entries like "Auto",
        /// "*", "3*" or "120" are accepted. A piece the converter turns into null is skipped, so
        /// the list can be shorter than the number of pieces.
        /// </summary>
        private static List<GridLength> StringLengthsToGridLengths(string lengths)
        {
            var gridLengths = new List<GridLength>();

            if (string.IsNullOrEmpty(lengths))
                return gridLengths;

            var lengthStrings = lengths.Split(',');

            var gridLengthConverter = new GridLengthConverter();
            foreach (var lengthString in lengthStrings)
            {
                var gridLength = gridLengthConverter.ConvertFromString(lengthString);
                if (gridLength != null)
                {
                    gridLengths.Add((GridLength)gridLength);
                }
            }

            return gridLengths;
        }
    }
}
