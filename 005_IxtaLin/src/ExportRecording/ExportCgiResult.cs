/*
 * Pairs a result payload with an optional error; HasError is true whenever Error is set, whatever
 * Data holds.
 */
namespace IxtaLin.ExportRecording
{
    public class ExportCgiResult<T>
    {
        public ExportCgiResult(T data, ExportError error)
        {
            Data = data;
            Error = error;
        }

        public T Data { get; }

        public ExportError Error { get; }

        public bool HasError => Error != null;
    }
}
