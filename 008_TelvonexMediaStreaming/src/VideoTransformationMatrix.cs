/*
 * Parses text of three semicolon-separated rows, each of three comma-separated numbers, into a 3x3
 * matrix stored row-major as nine doubles, keeping the source text alongside. Instances come from
 * the parsing factory or from Invert, which formats its computed elements back into text with
 * GetString so the two fields stay matched. TransformPoint applies the matrix to a 2D point in
 * homogeneous coordinates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.Core;

namespace Telvonex.MediaStreaming
{
    public class VideoTransformationMatrix
    {
        readonly string matrixText;
        /// <summary>
        /// Row-major: entry (r, c) sits at index r*3+c, so "1,2,3;4,5,6;7,8,9" puts 6 at index 5.
        /// </summary>
        readonly double[] elements;

        private VideoTransformationMatrix(string matrixText, double[] elements)
        {
            this.matrixText = matrixText;
            this.elements = elements;
        }

        public string MatrixText => matrixText;

        public IEnumerable<double> Elements => elements;

        public static VideoTransformationMatrix CreateVideoTransformationMatrix(string matrix)
        {
            var elements = GetElements(matrix);
            return new VideoTransformationMatrix(matrix, elements);
        }

        public static VideoTransformationMatrix CreateIdentityMatrix()
        {
            return CreateVideoTransformationMatrix("1,0,0;0,1,0;0,0,1");
        }

        public VideoTransformationMatrix Invert()
        {
            var determinant = Determinant();
            // The exact zero test returns null instead of throwing, so callers must check the
            // result; nearly singular matrices pass and yield very large entries.
            if (determinant == 0)
                return null;

            var inverseDeterminant = 1 / determinant;
            // Each entry is a 2x2 cofactor taken from the transposed position (the adjugate),
            // scaled by 1/det; for the identity, det is 1 and the result equals the input.
            var invertedMatrix = new double[9];
            invertedMatrix[0] = inverseDeterminant * (elements[4] * elements[8] - elements[5] * elements[7]);
            invertedMatrix[1] = inverseDeterminant * (elements[2] * elements[7] - elements[1] * elements[8]);
            invertedMatrix[2] = inverseDeterminant * (elements[1] * elements[5] - elements[2] * elements[4]);
            invertedMatrix[3] = inverseDeterminant * (elements[5] * elements[6] - elements[3] * elements[8]);
            invertedMatrix[4] = inverseDeterminant * (elements[0] * elements[8] - elements[2] * elements[6]);
            invertedMatrix[5] = inverseDeterminant * (elements[2] * elements[3] - elements[0] * elements[5]);
            invertedMatrix[6] = inverseDeterminant * (elements[3] * elements[7] - elements[4] * elements[6]);
            invertedMatrix[7] = inverseDeterminant * (elements[1] * elements[6] - elements[0] * elements[7]);
            invertedMatrix[8] = inverseDeterminant * (elements[0] * elements[4] - elements[1] * elements[3]);
            return new VideoTransformationMatrix(GetString(invertedMatrix), invertedMatrix);
        }

        public double Determinant()
        {
            // Rule of Sarrus over the row-major elements: three forward diagonal products minus
            // three backward ones.
            return elements[0] * elements[4] * elements[8] +
                   elements[1] * elements[5] * elements[6] +
                   elements[2] * elements[3] * elements[7] -
                   elements[2] * elements[4] * elements[6] -
                   elements[1] * elements[3] * elements[8] -
                   elements[0] * elements[5] * elements[7];
        }

        public double[] TransformPoint(double x, double y)
        {
            var result = new double[2];
            result[0] = elements[0] * x + elements[1] * y + elements[2];
            result[1] = elements[3] * x + elements[4] * y + elements[5];
            // The third row gives the homogeneous weight; with a last row of 0,0,1 it is 1 and no
            // division happens. For example, "2,0,1;0,2,0;0,0,1" maps (3,4) to (7,8).
            var w = elements[6] * x + elements[7] * y + elements[8];
            if (w == 0)
                throw new MediaException("Illegal transformation. {0}", matrixText);

            // Normalize
            if (w != 1)
            {
                result[0] = result[0] / w;
                result[1] = result[1] / w;
            }

            return result;
        }

        static double[] GetElements(string matrix)
        {
            var rows = matrix.Split(';');
            if (rows.Length != 3)
                throw new MediaException("Matrix does not contain 3 rows. {0}", matrix);

            // The row and column checks run first so each bad shape gets its own message;
            // splitting the whole text on both separators then yields nine values in row order.
            if (rows.Any(row => row.Split(',').Length != 3))
                throw new MediaException("Matrix does not contain 3 elements per row. {0}", matrix);

            return Array.ConvertAll(matrix.Split(',', ';'), value =>
            {
                double result;
                // Invariant culture keeps '.' as the decimal point whatever the locale, so it
                // never clashes with the ',' separator; empty pieces fail and throw.
                if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    throw new MediaException("Badly formatted matrix {0}", matrix);
                return result;
            });
        }

        static string GetString(double[] matrix)
        {
            if (matrix.Length != 9)
                throw new MediaException("Matrix does not contain 9 elements. {0}", matrix);

            // Invariant formatting keeps the text readable by GetElements.
            var strings = matrix.Select(d => d.ToString(CultureInfo.InvariantCulture)).ToArray();

            string row0 = String.Join(",", strings, 0, 3);
            string row1 = String.Join(",", strings, 3, 3);
            string row2 = String.Join(",", strings, 6, 3);
            var rows = new[] { row0, row1, row2 };
            return String.Join(";", rows);
        }
    }
}
