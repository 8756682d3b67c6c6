/*
 * One volume's storage limit, checked on construction. A null or blank disk id throws, and a
 * negative size or used size throws, so zero is the smallest value an instance holds.
 */
using Telvonex.Core.Contracts;

namespace IxtaLin.Recordings.Storage
{
    public class StorageLimit
    {
        public StorageLimit(string diskId, long size, long usedSize)
        {
            Parameter.RequiresNotNullOrWhiteSpace(diskId);
            Parameter.Requires(size >= 0L);
            Parameter.Requires(usedSize >= 0L);

            DiskId = diskId;
            Size = size;
            UsedSize = usedSize;
        }

        public string DiskId { get; }

        public long Size { get; }

        public long UsedSize { get; }
    }
}
