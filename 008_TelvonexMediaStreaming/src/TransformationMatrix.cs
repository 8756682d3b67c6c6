using Telvonex.MediaStreaming.DotNetVersionUtilities;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;
using System.Globalization;

namespace Telvonex.MediaStreaming;

/// <summary>
/// This class represents the 3x3 transformation matrix that is sent in the meta data media samples.
/// </summary>
public class TransformationMatrix
{
    /// <summary>
    /// Nine little-endian doubles of 8 bytes each: 9 * 8 = 72 bytes, the buffer size used by
    /// Serialize.
    /// </summary>
    public const uint StructureSize = 72;

    /// <summary>
    /// Both separators are used together so a single split yields all nine values in row-major
    /// order once the row and column counts have been checked.
    /// </summary>
    private static readonly char[] Separator = new[] { ',', ';' };

    private readonly string matrixText;
    private readonly double[] elements;

    /// <summary>
    /// Callers must pass nine row-major elements; the text is kept alongside them and is what
    /// VideoInfo serialization uses.
    /// </summary>
    private TransformationMatrix(string matrixText, double[] elements)
    {
        this.matrixText = matrixText;
        this.elements = elements;
    }

    public string MatrixText => matrixText;

    public IEnumerable<double> Elements => elements;

    /// <summary>
    /// Returns null for a null or empty string so an absent matrix stays absent; any other
    /// malformed text throws GeneralMediaException.
    /// </summary>
    public static TransformationMatrix? Create(string matrix)
    {
        if (string.IsNullOrEmpty(matrix))
        {
            return null;
        }

        var elements = GetElements(matrix);

        return new TransformationMatrix(matrix, elements);
    }

    /// <summary>
    /// Creates the 3x3 identity matrix.
    /// </summary>
    /// <returns>The 3x3 transformation matrix.</returns>
    public static TransformationMatrix CreateIdentityMatrix()
    {
        // The literal is well formed, so Create never returns null here.
        return Create("1,0,0;0,1,0;0,0,1")!;
    }

    /// <summary>
    /// Inverts the matrix.
    ///
    /// M^(-1) = 1/det(M) * adj(M)
    /// https://en.wikipedia.org/wiki/Invertible_matrix#Inversion_of_3_%C3%97_3_matrices
    /// </summary>
    /// <returns>The inverted matrix.</returns>
    public TransformationMatrix? Invert()
    {
        var determinant = Determinant();

        // A zero determinant has no inverse; callers get null rather than an exception. Only an
        // exact zero is caught, so a nearly singular matrix still yields very large values.
        if (determinant == 0.0)
        {
            return null;
        }

        var inverseDeterminant = 1.0 / determinant;

        // Each entry is a cofactor of the transposed matrix scaled by 1/det, in row-major order.
        // For example, diag(2,2,1) has det 4 and inverts to diag(0.5,0.5,1).
        var elements = new double[9];
        elements[0] = inverseDeterminant * ((this.elements[4] * this.elements[8]) - (this.elements[5] * this.elements[7]));
        elements[1] = inverseDeterminant * ((this.elements[2] * this.elements[7]) - (this.elements[1] * this.elements[8]));
        elements[2] = inverseDeterminant * ((this.elements[1] * this.elements[5]) - (this.elements[2] * this.elements[4]));
        elements[3] = inverseDeterminant * ((this.elements[5] * this.elements[6]) - (this.elements[3] * this.elements[8]));
        elements[4] = inverseDeterminant * ((this.elements[0] * this.elements[8]) - (this.elements[2] * this.elements[6]));
        elements[5] = inverseDeterminant * ((this.elements[2] * this.elements[3]) - (this.elements[0] * this.elements[5]));
        elements[6] = inverseDeterminant * ((this.elements[3] * this.elements[7]) - (this.elements[4] * this.elements[6]));
        elements[7] = inverseDeterminant * ((this.elements[1] * this.elements[6]) - (this.elements[0] * this.elements[7]));
        elements[8] = inverseDeterminant * ((this.elements[0] * this.elements[4]) - (this.elements[1] * this.elements[3]));
        // The text is regenerated from the computed values, so it can differ in form from the text
        // of a matrix built by Create.
        return new TransformationMatrix(GetString(elements), elements);
    }

    /// <summary>
    /// Calculate determinant of the 3x3 matrix.
    /// </summary>
    /// <returns>The determinant of the 3x3 matrix.</returns>
    public double Determinant()
    {
        return this.elements[0] * this.elements[4] * this.elements[8] +
                this.elements[1] * this.elements[5] * this.elements[6] +
                this.elements[2] * this.elements[3] * this.elements[7] -
                this.elements[2] * this.elements[4] * this.elements[6] -
                this.elements[1] * this.elements[3] * this.elements[8] -
                this.elements[0] * this.elements[5] * this.elements[7];
    }

    /// <summary>
    /// This function returns the transformed 2D (x, y) coordinate that is a result of the given transformation matrix.
    /// Function uses the transformationMatrix parameter as a mathematical transformation matrix.
    /// Transformed coordinates is calculated with the formula:
    ///  X = [transformationMatrix] * [x, y, 1]^(T)
    /// </summary>
    /// <param name="x">X coordinate</param>
    /// <param name="y">Y coordinate</param>
    /// <returns>Returns a converted point by index 0 is X and index 1 is Y.</returns>
    /// <exception cref="MediaExceptions.GeneralMediaException">If the matrix holds illegal values. Only thrown if
    /// unhandled. This function does not perform verification of the matrix values. A GeneralMediaException will
    /// be thrown in the divide by zero case. Calling function is responsible to verify the matrix.</exception>
    public double[] TransformPoint(double x, double y)
    {
        // The point is treated as homogeneous (x, y, 1); rows one and two give the unnormalized X
        // and Y.
        var p = new double[2] {
            this.elements[0] * x + this.elements[1] * y + this.elements[2],
            this.elements[3] * x + this.elements[4] * y + this.elements[5]
        };

        // Normalization
        var v = this.elements[6] * x + this.elements[7] * y + this.elements[8];

        // A zero homogeneous divisor means the point maps to infinity, which is reported as an
        // exception instead of returning infinities.
        if (v == 0.0)
        {
            throw new GeneralMediaException("Illegal transformation. " + matrixText);
        }

        // Division is skipped for the common affine case where the last row is 0,0,1, which makes
        // v exactly 1.
        if (v != 1.0)
        {
            p[0] /= v;
            p[1] /= v;
        }

        return p;
    }

    public override bool Equals(object? obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        var other = obj as TransformationMatrix;
        if (other == null)
        {
            return false;
        }

        // Equality and GetHashCode both use the numeric elements, so "1,0,0;..." and "1.0,0,0;..."
        // are equal and hash alike.
        return this.elements.SequenceEqual(other.elements);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = 17;
            foreach (var element in this.elements)
            {
                hash = (hash * 31) + element.GetHashCode();
            }
            return hash;
        }
    }

    /// <summary>
    /// Reads exactly 72 bytes as nine little-endian 64-bit patterns reinterpreted as doubles, the
    /// mirror of Write.
    /// </summary>
    public static TransformationMatrix? Deserialize(ByteSequenceReader source)
    {
        var elements = new double[9];
        for (int i = 0; i < 9; ++i)
        {
            elements[i] = LittleEndianDeserializer.DeserializeDouble(LittleEndianDeserializer.DeserializeUInt64(source));
        }

        return new TransformationMatrix(GetString(elements), elements);
    }

    public void Write(ByteSequenceWriter target)
    {
        foreach (var element in this.elements)
        {
            LittleEndianSerializer.Serialize(element, target);
        }
    }

    /// <summary>
    /// Write must emit exactly StructureSize bytes, which holds because elements always has nine
    /// entries.
    /// </summary>
    public DataSpan Serialize()
    {
        var result = new byte[StructureSize];
        this.Write(new ByteSequenceWriter(result));
        return new DataSpan(result);
    }

    private static double[] GetElements(string matrix)
    {
        // Rows are checked before columns so each error message names the actual problem; a
        // trailing separator produces an extra empty part and fails the count.
        var rows = matrix.Split(';');
        if (rows.Length != 3)
        {
            throw new GeneralMediaException("Matrix does not contain 3 rows. " + matrix);
        }

        if (rows.Any(row => row.Split(',').Length != 3))
        {
            throw new GeneralMediaException("Matrix does not contain 3 elements per row. " + matrix);
        }

        return Array.ConvertAll(matrix.Split(Separator), value =>
        {
            // The invariant culture keeps '.' as the decimal mark, so ',' can safely serve as the
            // column separator.
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
            {
                throw new GeneralMediaException("Badly formatted matrix " + matrix);
            }
            return result;
        });
    }

    /// <summary>
    /// Produces the same "a,b,c;d,e,f;g,h,i" layout that GetElements parses, so the result can
    /// round-trip through Create.
    /// </summary>
    private static string GetString(double[] matrix)
    {
        if (matrix.Length != 9)
        {
            throw new GeneralMediaException($"Matrix does not contain 9 elements. {matrix}");
        }

        var strings = matrix.Select(d => d.ToString(CultureInfo.InvariantCulture)).ToArray();
        var matrixRows = new string[]
        {
            string.Join(",", strings, 0, 3),
            string.Join(",", strings, 3, 3),
            string.Join(",", strings, 6, 3)
        };
        return string.Join(";", matrixRows);
    }
}
