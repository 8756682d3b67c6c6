/*
 * A parameter made of points for the shape named in ShapeType; its value is all the coordinates as
 * one comma-separated list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace IxtaLin.DeviceFeatureControl
{
    public class ShapeParameter : ParameterBase
    {
        private const string CoordinateSeparator = ",";

        public ShapeParameter(ShapeType type)
        {
            ShapeType = type;
            Coordinates = new List<Point>();
        }

        public ShapeType ShapeType { get; set; }
        /// <summary>
        /// Get-only: the list is created once in the constructor and is filled by adding points to
        /// it.
        /// </summary>
        public IList<Point> Coordinates { get; }

        public override string GetParameterValue()
        {
            var sb = new StringBuilder();
            for (int index = 0; index < Coordinates.Count; index++)
            {
                var point = Coordinates[index];
                sb.Append(point.X);
                sb.Append(CoordinateSeparator);

                sb.Append(point.Y);
                // The separator goes between pairs but not after the last one, so (1,2),(3,4)
                // gives "1,2,3,4", and no points give an empty string.
                if (index + 1 < Coordinates.Count)
                    sb.Append(CoordinateSeparator);
            }
            return sb.ToString();
        }
    }
}
