/*
 * Describes a shape by its ShapeType and an ordered list of (x, y) points. GetParameterValue
 * flattens the points into one comma-separated string, and the JSON form puts that string in
 * quotes under JsonKey.
 */
namespace IxtaLin.OnScreenControls
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    public class ShapeParameter : ParameterBase
    {
        private const string CoordinateSeparator = ",";

        public ShapeParameter(ShapeType type)
        {
            ShapeType = type;
            // Coordinates has no setter, so points are added to this list.
            Coordinates = new List<Tuple<double, double>>();
        }

        public ShapeType ShapeType { get; set; }

        public IList<Tuple<double, double>> Coordinates { get; }

        public override string GetParameterValue()
        {
            var builder = new StringBuilder();

            // Points (1, 2) and (3.5, 4) give "1,2,3.5,4"; an empty list gives an empty string.
            for (int i = 0; i < Coordinates.Count; i++)
            {
                (double x, double y) = Coordinates[i];

                builder.Append(x.ToString(CultureInfo.InvariantCulture));
                builder.Append(CoordinateSeparator);
                builder.Append(y.ToString(CultureInfo.InvariantCulture));

                // Separates pairs, so no comma trails the last y.
                if (i + 1 < Coordinates.Count)
                {
                    builder.Append(CoordinateSeparator);
                }
            }

            return builder.ToString();
        }

        public override string GetJsonParameterValue()
        {
            return string.Format(CultureInfo.InvariantCulture, "\"{0}\":\"{1}\"", JsonKey, GetParameterValue());
        }
    }
}
