using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Telvonex.UI.Controls.Panel
{
    /// <summary>
    /// Represents a <see cref="System.Windows.Controls.Panel"/> for arranging its children in fixed size columns.
    /// </summary>
    public class ColumnPanel : System.Windows.Controls.Panel
    {
        /// <summary>
        /// The dependency property for <see cref="Columns"/>.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(
            nameof(Columns),
            typeof(int),
            typeof(ColumnPanel),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsMeasure),
            o => (int)o >= 1);

        /// <summary>
        /// Row and column maxima computed during measure and reused by ArrangeOverride, so arrange
        /// relies on a measure having run first.
        /// </summary>
        private int rows;
        private Dictionary<int, double> maxChildDesiredWidth;
        private Dictionary<int, double> maxChildDesiredHeight;

        /// <summary>
        /// The number of columns to arrange the children to.
        /// </summary>
        public int Columns
        {
            get => (int)GetValue(ColumnsProperty);
            set => SetValue(ColumnsProperty, value);
        }

        /// <summary>
        /// Measures the layout of its children.  Called by MeasureCore.
        /// </summary>
        /// <param name="availableSize">The size that is available to position child elements.</param>
        /// <returns>The desired size for the panel.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // With no children, the panel takes the available size, using 0 for any infinite
            // dimension.
            if (VisualChildrenCount == 0)
            {
                var width = double.IsInfinity(availableSize.Width) ? 0.0 : availableSize.Width;
                var height = double.IsInfinity(availableSize.Height) ? 0.0 : availableSize.Height;
                return new Size(width, height);
            }

            // Order matters: rows must be known before the maxima are seeded, and the last column
            // is measured after the others because its width depends on their total.
            CalculateRows();
            CreateInitialWidthAndHeightValues();
            MeasureEachChild(availableSize);
            MeasureLastColumnChildren(availableSize);

            // Return our new size.
            return new Size(
                maxChildDesiredWidth.Values.Sum(),
                maxChildDesiredHeight.Values.Sum());
        }

        /// <summary>
        /// When implemented in a derived class, positions child elements and determines a size for a <see cref="FrameworkElement"/> derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>The <see cref="Size"/> that represents the arranged size of this <see cref="ColumnPanel"/> and its children.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Arrange our children
            for (int i = 0; i < base.InternalChildren.Count; ++i)
            {
                // Children fill row by row, so with 3 columns child 7 lands in row 2, column 1.
                int rowIndex = i / Columns;
                int colIndex = i % Columns;

                // Each cell starts after the summed widths of the columns to its left and the
                // heights of the rows above.
                double xPos = maxChildDesiredWidth.Values.Take(colIndex).Sum();
                double yPos = maxChildDesiredHeight.Values.Take(rowIndex).Sum();

                double width = maxChildDesiredWidth[colIndex];
                double height = maxChildDesiredHeight[rowIndex];

                var rect = new Rect(xPos, yPos, width, height);
                base.InternalChildren[i].Arrange(rect);
            }

            return finalSize;
        }

        private void MeasureEachChild(Size availableSize)
        {
            for (int i = 0, cnt = base.InternalChildren.Count; i < cnt; ++i)
            {
                int rowIndex = i / Columns;
                int colIndex = i % Columns;

                // The last column is skipped here so its width can be computed from the others'
                // final widths.
                if (colIndex == Columns - 1)
                {
                    // we will measure the last col of items later because they
                    // have to fit in group of multiple of Columns columns
                    continue;
                }

                UIElement child = base.InternalChildren[i];
                child.Measure(availableSize);
                Size childSize = child.DesiredSize;
                if (maxChildDesiredWidth[colIndex] < childSize.Width)
                {
                    maxChildDesiredWidth[colIndex] = childSize.Width;
                }

                if (maxChildDesiredHeight[rowIndex] < childSize.Height)
                {
                    maxChildDesiredHeight[rowIndex] = childSize.Height;
                }
            }
        }

        private void MeasureLastColumnChildren(Size constraint)
        {
            for (int i = 0, cnt = base.InternalChildren.Count; i < cnt; ++i)
            {
                int colIndex = i % Columns;
                if (colIndex != Columns - 1)
                {
                    // these measurements were done earlier
                    continue;
                }

                UIElement child = base.InternalChildren[i];
                child.Measure(constraint);

                Size childSize = child.DesiredSize;
                double curMaxWidth = maxChildDesiredWidth.Values.Take(colIndex).Sum();
                // An infinite width is treated as 0, so the last column then sizes only to its own
                // content.
                var constraintWidth = double.IsPositiveInfinity(constraint.Width) ? 0 : constraint.Width;
                // The last column stretches to fill the remaining width, e.g. 300 available less
                // 180 for earlier columns gives at least 120.
                childSize.Width = Math.Max(constraintWidth - curMaxWidth, childSize.Width);

                if (maxChildDesiredWidth[colIndex] < childSize.Width)
                {
                    maxChildDesiredWidth[colIndex] = childSize.Width;
                }

                int rowIndex = i / Columns;
                if (maxChildDesiredHeight[rowIndex] < childSize.Height)
                {
                    maxChildDesiredHeight[rowIndex] = childSize.Height;
                }
            }
        }

        /// <summary>
        /// Column keys are seeded once per row but only need to exist once; row keys come from the
        /// child count.
        /// </summary>
        private void CreateInitialWidthAndHeightValues()
        {
            maxChildDesiredWidth = new Dictionary<int, double>();
            maxChildDesiredHeight = new Dictionary<int, double>();
            for (int i = 0; i < rows; i++)
            {
                maxChildDesiredHeight[i] = 0.0;
                for (int j = 0; j < Columns; j++)
                {
                    maxChildDesiredWidth[j] = 0.0;
                }
            }
        }

        /// <summary>
        /// Collapsed children are kept in the row count because measure and arrange still
        /// index them by position.
        /// </summary>
        private void CalculateRows()
        {
            // At least one row is always counted, so even a panel without children gets row 0.
            var items = Math.Max(1, base.InternalChildren.Count);
            // Ceiling division: 7 children in 3 columns give 3 rows.
            rows = (items + (Columns - 1)) / Columns;
        }
    }
}
